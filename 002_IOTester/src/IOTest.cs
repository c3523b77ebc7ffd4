/*
 * Manages the program's list of I/O ports and what moves data between them. It hands out port ids
 * and rejects duplicate addresses. It records the traffic of chosen ports to a file on a recording
 * thread, and replays such a file on a replay thread, using a remap the user picks in a dialog. It
 * forwards messages from port to port according to a redirection matrix, and saves or loads port
 * settings and redirections as XML, including a last-ports file that is kept between runs.
 * Notifications reach the main form through events, and a background worker scans serial ports at
 * startup and on each rescan. Disposal saves the open ports, then stops recording and replay, then
 * disposes every port.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.ComponentModel;
using System.Net.Sockets;

namespace IOTester
{
    public partial class IOTest : IDisposable
    {
        /// <summary>
        /// The live port list. GetPort, the address checks, recording, replay and redirections all
        /// search it, and a successful import replaces it with the list the importer returns.
        /// </summary>
        private List<Port> m_ports;
        /// <summary>
        /// The settings importer. ReplayAllPorts also reads its filename to tell whether the port
        /// set has changed since the last replay.
        /// </summary>
        private ImportPorts m_importPorts;
        private ExportPorts m_exportPorts;

        /// <summary>
        /// Handler types for the events below. Each event is raised by copying it to a local and
        /// invoking that copy only when it is not null.
        /// </summary>
        public delegate void closeDisplayHandler(Display d);
        public delegate void sendDisplayToMainFormHandler(Display display);
        public delegate void sendHighlightFormToMainFormHandler();
        public delegate void updateSerialToMainFormHandler();
        public delegate void decrDisplayCountHandler();
        public delegate void portAddedHandler();

        /// <summary>
        /// The next port id to hand out. It starts at 1, and after an import it becomes the last
        /// imported port's id plus one.
        /// </summary>
        private int m_portIDindex;
        
        /// <summary>
        /// Ids passed to RecordMultiplePorts. StopRecordAllPorts reads the same list to unhook
        /// exactly those ports.
        /// </summary>
        private List<int> m_recordedPorts;
        /// <summary>
        /// The remap chosen for the current replay. ExistsInRemap searches it, so
        /// StartReplayAllPorts must set it before that method is called.
        /// </summary>
        private int[] m_replayRemap;
        /// <summary>
        /// Row index is the source port id and each cell holds a destination port id; only values
        /// above 0 count as links. SetRedirections and CancelRedirections take the row bound from
        /// dimension 0 and the column bound from dimension 1.
        /// </summary>
        private int[,] m_redirections;
        
        /// <summary>
        /// The active recorder. It is created by RecordMultiplePorts and then closed, disposed and
        /// left referenced by StopRecordAllPorts.
        /// </summary>
        private RecordData m_recordData;
        /// <summary>
        /// The active replay reader. Each ReplayAllPorts call replaces it, and StopReplayAllPorts
        /// and CancelReplayAll close it.
        /// </summary>
        private ImportData m_importData;
        /// <summary>
        /// The last replayed file. Together with the last port-settings file name, ReplayAllPorts
        /// uses it to decide whether to skip the remap dialog.
        /// </summary>
        private string m_sLastPlayed;
        private string m_sLastPorts;
        private bool buttonOpenNewPort;
        /// <summary>
        /// Maps serial port names to an availability flag, which SetSerialPortAvailability writes.
        /// </summary>
        private Dictionary<string, bool> m_lSerialPort;

        /// <summary>
        /// Handler types for worker progress, worker completion, replay start and stop, and
        /// enabling the remap button.
        /// </summary>
        public delegate void backgroundProgressHandler(int percentage);
        public delegate void workerCompletedWorkHandler();
        public delegate void stopReplayHandler();
        public delegate void replayStartedHandler();
        public delegate void toggleRemapButton(bool bEnable);
        
        /// <summary>
        /// An unsigned counter of replays, lowered by DecrReplayFileCount and exposed as an int
        /// through Replaying.
        /// </summary>
        private uint m_nReplaying;
        // Keeps the last remap.
        private int[] m_LastRemap;
        // List containing the portIds and the corresponding port information. 
        private List<int> m_RecordedPortIds;
        /// <summary>
        /// Filled from the remap form only when its dialog closes with OK.
        /// </summary>
        private List<string> m_RecordedPortInfo;

        /// <summary>
        /// Public so the form can inspect the threads; StopReplayAllPorts and StopRecordAllPorts
        /// abort them.
        /// </summary>
        public Thread replayThread;
        public Thread recordThread;
        /// <summary>
        /// Kept between ReplayAllPorts calls so that a repeat replay can reuse it without showing
        /// the dialog again.
        /// </summary>
        public ReplayAllForm remapForm;

        /// <summary>
        /// Raised with true when a new remap form is created and with false when its dialog closes
        /// without OK.
        /// </summary>
        public event IOTest.toggleRemapButton OnToggleRemapButton;

        /// <summary>
        /// The handler is copied to a local first, so an unsubscribe on another thread between the
        /// null check and the call cannot leave a null to invoke.
        /// </summary>
        protected void raise_OnToggleRemapButton(bool value0)
        {
            IOTest.toggleRemapButton toggleRemapButton = this.OnToggleRemapButton;
            if (toggleRemapButton != null)
            {
                toggleRemapButton(value0);
            }
        }
        
        /// <summary>
        /// Raised only through worker_RunWorkerCompleted, which only the RescanPorts workers hook;
        /// the constructor's startup scan never raises it.
        /// </summary>
        public event IOTest.workerCompletedWorkHandler OnEventWorkerFinished;

        protected void raise_OnEventWorkerFinished()
        {
            IOTest.workerCompletedWorkHandler workerCompletedWorkHandler = this.OnEventWorkerFinished;
            if (workerCompletedWorkHandler != null)
            {
                workerCompletedWorkHandler();
            }
        }
        
        /// <summary>
        /// Carries the percentage from the serial scan worker's progress reports.
        /// </summary>
        public event IOTest.backgroundProgressHandler onEventUpdateProgress;

        protected void raise_onEventUpdateProgress(int value0)
        {
            IOTest.backgroundProgressHandler backgroundProgressHandler = this.onEventUpdateProgress;
            if (backgroundProgressHandler != null)
            {
                backgroundProgressHandler(value0);
            }
        }
        
        /// <summary>
        /// Raised from StopReplayAllPorts after the reader is closed but before it is disposed.
        /// </summary>
        public event IOTest.stopReplayHandler OnStopReplay;

        protected void raise_OnStopReplay()
        {
            IOTest.stopReplayHandler stopReplayHandler = this.OnStopReplay;
            if (stopReplayHandler != null)
            {
                stopReplayHandler();
            }
        }
        
        /// <summary>
        /// Raised through PortAdded.
        /// </summary>
        public event IOTest.portAddedHandler OnPortAdded;

        protected void raise_OnPortAdded()
        {
            IOTest.portAddedHandler portAddedHandler = this.OnPortAdded;
            if (portAddedHandler != null)
            {
                portAddedHandler();
            }
        }
        
        /// <summary>
        /// Raised once the replay thread has been started.
        /// </summary>
        public event IOTest.replayStartedHandler OnReplayStarted;

        protected void raise_OnReplayStarted()
        {
            IOTest.replayStartedHandler replayStartedHandler = this.OnReplayStarted;
            if (replayStartedHandler != null)
            {
                replayStartedHandler();
            }
        }
        
        public event IOTest.closeDisplayHandler OnCloseDisplay;

        protected void raise_OnCloseDisplay(Display value0)
        {
            IOTest.closeDisplayHandler closeDisplayHandler = this.OnCloseDisplay;
            if (closeDisplayHandler != null)
            {
                closeDisplayHandler(value0);
            }
        }
        
        /// <summary>
        /// Raised by SendDisplayToMainForm and, during an import, once for each newly created port.
        /// </summary>
        public event IOTest.sendDisplayToMainFormHandler OnSendDisplay;

        protected void raise_OnSendDisplay(Display value0)
        {
            IOTest.sendDisplayToMainFormHandler sendDisplayToMainFormHandler = this.OnSendDisplay;
            if (sendDisplayToMainFormHandler != null)
            {
                sendDisplayToMainFormHandler(value0);
            }
        }
        
        /// <summary>
        /// Raised after OpenLastPorts has imported the saved ports.
        /// </summary>
        public event IOTest.sendHighlightFormToMainFormHandler OnSendHighlightDisplay;

        protected void raise_OnSendHighlightDisplay()
        {
            IOTest.sendHighlightFormToMainFormHandler sendHighlightFormToMainFormHandler = this.OnSendHighlightDisplay;
            if (sendHighlightFormToMainFormHandler != null)
            {
                sendHighlightFormToMainFormHandler();
            }
        }
        
        public event IOTest.updateSerialToMainFormHandler OnUpdateSerialPortList;

        protected void raise_OnUpdateSerialPortList()
        {
            IOTest.updateSerialToMainFormHandler updateSerialToMainFormHandler = this.OnUpdateSerialPortList;
            if (updateSerialToMainFormHandler != null)
            {
                updateSerialToMainFormHandler();
            }
        }
        
        public event IOTest.decrDisplayCountHandler OnDecrDisplayCount;

        protected void raise_OnDecrDisplayCount()
        {
            IOTest.decrDisplayCountHandler decrDisplayCountHandler = this.OnDecrDisplayCount;
            if (decrDisplayCountHandler != null)
            {
                decrDisplayCountHandler();
            }
        }
        
        /// <summary>
        /// Sets up empty state and starts a serial port scan in the background. Only progress is
        /// hooked for this first scan, not completion.
        /// </summary>
        public IOTest()
        {
            this.m_ports = new List<Port>();
            this.m_ports.Clear();
            // Port ids start at 1.
            this.m_portIDindex = 1;

            // A 0 by 0 matrix has an upper bound of -1 in each dimension, so the redirection loops
            // skip it without needing a null check.
            this.m_redirections = new int[0, 0];
            this.m_sLastPlayed = null;
            this.m_sLastPorts = null;


            this.m_lSerialPort = new Dictionary<string, bool>();
            this.m_RecordedPortInfo = new List<string>();
            this.m_RecordedPortIds = new List<int>();
            this.m_nReplaying = 0U;

            // DoWork runs FillComboboxPort on a thread-pool thread, and ProgressChanged passes its
            // percentages on through onEventUpdateProgress.
            BackgroundWorker worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            worker.DoWork += new DoWorkEventHandler(this.worker_DoWork);
            worker.ProgressChanged += new ProgressChangedEventHandler(this.worker_ProgressChanged);
            worker.RunWorkerAsync();
        }
        
        /// <summary>
        /// The ports are saved first, while they are still open, so the last-ports file lists them.
        /// Recording and replay are stopped next, and the ports are disposed last.
        /// </summary>
        private void Cleanup()
        {
            this.SaveLastPorts();
            // When no recording was ever started, m_recordData is null. The exception that follows
            // is swallowed so the rest of the cleanup still runs.
            try
            {
                this.m_recordData.CloseFile();
                this.recordThread.Abort();
            }
            catch (Exception)
            {
            }
            // Also guarded, so a failure while stopping replay does not keep the ports from being
            // disposed.
            try
            {
                this.StopReplayAllPorts();
            }
            catch (Exception)
            {
            }
            int num = this.m_ports.Count - 1;
            for (int index = 0; index <= num; ++index)
                this.ports[index].Dispose();
            // Disposed ports leave the list, so their windows closing after this close nothing twice.
            this.m_ports.Clear();
        }

        /// <summary>
        /// Lets other classes raise OnSendDisplay, which is protected.
        /// </summary>
        public void SendDisplayToMainForm(Display d)
        {
            IOTest.sendDisplayToMainFormHandler sendDisplayToMainFormHandler = this.OnSendDisplay;
            if (sendDisplayToMainFormHandler == null)
                return;
            sendDisplayToMainFormHandler(d);
        }
        
        public void UpdateSerialPortAvailabilityList()
        {
            IOTest.updateSerialToMainFormHandler updateSerialToMainFormHandler = this.OnUpdateSerialPortList;
            if (updateSerialToMainFormHandler == null)
                return;
            updateSerialToMainFormHandler();
        }

        public void DecrementDisplayCount()
        {
            IOTest.decrDisplayCountHandler decrDisplayCountHandler = this.OnDecrDisplayCount;
            if (decrDisplayCountHandler == null)
                return;
            decrDisplayCountHandler();
        }
        
        /// <summary>
        /// Only Serial ports are compared, by an exact, case-sensitive match on comPort; "COM3" and
        /// "com3" count as different.
        /// </summary>
        public bool addressAlreadyExists(string comport)
        {
            foreach (Port _port in this.m_ports)
            {
                if (_port.connectionType == "Serial" && ((SerialIO)_port.ioconnection).comPort == comport)
                    return true;
            }
            return false;
        }
        
        /// <summary>
        /// TCP Client and UDP ports count as a match only when both ip and port are equal. TCP
        /// Server ports are not checked here; ValidAddress covers them.
        /// </summary>
        public bool addressAlreadyExists(string ip, int port)
        {
            foreach (Port _port in this.m_ports)
            {
                if (_port.connectionType == "TCP Client")
                {
                    TcpClientIO ioconnection = (TcpClientIO)_port.ioconnection;
                    if (ioconnection.ip == ip && ioconnection.port == port)
                        return true;
                }
                else if (_port.connectionType == "UDP")
                {
                    UdpIO ioconnection = (UdpIO)_port.ioconnection;
                    if (ioconnection.ip == ip && ioconnection.port == port)
                        return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// The id must belong to a listed port: GetPort returns null for an unknown id, and
        /// Disconnect is then called on that null.
        /// </summary>
        public void DisconnectPort(int portID)
        {
            this.GetPort(portID).Disconnect();
        }
        
        /// <summary>
        /// A linear search that returns the first port with the id, or null if none has it.
        /// </summary>
        public Port GetPort(int PortId)
        {
            foreach (Port _port in this.m_ports)
            {
                if (_port.portID == PortId)
                    return _port;
            }
            return (Port)null;
        }
        
        public void PortAdded()
        {
            IOTest.portAddedHandler portAddedHandler = this.OnPortAdded;
            if (portAddedHandler == null)
                return;
            portAddedHandler();
        }
        
        // Record the selected ports.
        // Port ids passed on to the recorder is a list of portids of all the selected ports. 
        public void RecordMultiplePorts(string filename, List<string> options, List<int> recordports)
        {
            // Stores the caller's list reference, not a copy, so later changes by the caller also
            // change which ports StopRecordAllPorts unhooks.
            m_recordedPorts = recordports;
            int portIndex;
            string portInfo;
            List<string> ports = new List<string>();
            foreach (Port port in m_ports)
            {
                // Redundant check for just in case
                if (m_recordedPorts.Contains(port.portID))
                {
                    portIndex = port.portID;
                    // Builds one header entry per port; port 2 named Scale over Serial gives
                    // "2/Scale/Serial".
                    portInfo = portIndex.ToString() + "/" + port.name + "/" + port.connectionType;
                    ports.Add(portInfo);
                }
            }

            // The recorder gets the file name, the header entries and the caller's options, and
            // its Record loop runs on its own thread.
            RecordData recordData = new RecordData(filename, ports, options);
            m_recordData = recordData;
            Thread thread = new Thread(new ThreadStart(recordData.Record));
            this.recordThread = thread;
            // The thread starts before any port is hooked, so only messages received after a
            // port's subscription below reach the recorder.
            thread.Start();
            
            foreach (Port port in m_ports)
            {
                if (m_recordedPorts.Contains(port.portID))
                {
                    RecordData recorder = m_recordData;
                    // Each recorded port's incoming messages are queued to the one shared
                    // recorder.
                    port.ioconnection.OnMessageReceived += new IOConnection.messageReceivedHandler(recorder.QueueMessage);
                }
            }
        }

        /// <summary>
        /// RecordMultiplePorts must have run first, since this reads m_recordedPorts, m_recordData
        /// and recordThread.
        /// </summary>
        public void StopRecordAllPorts() {
            int num = m_ports.Count - 1;
            for (int index = 0; index <= num; ++index)
            {
                Port port = m_ports[index];
                // Port id check for just in case something is wrong
                // otherwise it would result in a null object exception during port informations
                // update in the record class.
                if (m_recordedPorts.Contains(port.portID))
                {
                    RecordData recorder = m_recordData;
                    // A new delegate for the same target and method compares equal, so it removes
                    // the subscription that RecordMultiplePorts added.
                    port.ioconnection.OnMessageReceived -= new IOConnection.messageReceivedHandler(recorder.QueueMessage);
                }
            }
            // The file is closed and the recorder disposed before the thread is aborted.
            m_recordData.CloseFile();
            m_recordData.Dispose();
            recordThread.Abort();
        }

        /// <summary>
        /// Loads ports from an XML settings file and applies them. The importer is told the current
        /// ports, new ports are configured and shown, any ports that could not be found are
        /// reported, and the saved redirections are applied.
        /// </summary>
        public void ImportPortSettings(string filename)
        {
            // Reads all the ports on the specified machine on to the ports variable
            m_importPorts = new ImportPorts();
            m_importPorts.OpenFile(filename);
            // Gives the importer the ports already open, so the list it returns can include them
            // next to the ports it creates.
            m_importPorts.currentports = m_ports;
            
            int[,] redirections;
            bool parseError = false;
            string invalidPortMsg;
            try
            {
                List<Port> ports = new List<Port>();
                ports = m_importPorts.GetPorts();
                // An empty result leaves the current ports in place and counts as a parse error.
                if (ports.Count > 0)
                {
                    this.m_ports = ports;
                    // Only the ports read from the file are new; those open before are already
                    // shown and wired, and wiring them twice would toggle Disconnect twice.
                    foreach (Port port in m_importPorts.newports)
                    {
                        // Manual placement lets the display keep a position set by the import
                        // rather than a default one.
                        port.display.StartPosition = FormStartPosition.Manual;

                        IOConnection ioconnection = port.ioconnection;
                        if (port.connectionType == "Serial")
                        {
                            // Only serial ports get an enabled baud-rate box. Their item list
                            // starts empty, goes by ref through TrimCmbBoxItems and then
                            // SetCmbBox, and is stored as propSerialList.
                            port.display.EnableBaudRateCmbBox(true);
                            List<string> lCmbItems = new List<string>();
                            TrimCmbBoxItems(ref lCmbItems);
                            port.properties.SetCmbBox(ref lCmbItems);
                            port.properties.propSerialList = lCmbItems;
                        }
                        else
                            port.display.EnableBaudRateCmbBox(false);
                        // For a port that is not serial, the as cast yields null, so -1 is passed
                        // in place of a baud rate.
                        port.display.UpdateCombo((ioconnection as SerialIO)?.baudRate ?? -1);
                        this.raise_OnSendDisplay(port.display);
                        this.WirePort(port);
                    }
                    
                    // Display threads start only after every new display has been sent to the main
                    // form and wired.
                    foreach (Port port in m_importPorts.newports)
                    port.display.StartThreads();
                    // Uses the id of the last port in the list, not the highest id; if the list
                    // ends with port 4, the next id is 5.
                    this.m_portIDindex = this.m_ports[this.m_ports.Count - 1].portID + 1;
                }
                else
                {
                    // Marking a parse error keeps the not-found warning below from being shown on
                    // top of this message.
                    parseError = true;
                    MessageBox.Show("There were no valid port settings in the XML file or the port(s) do not exists.", "Import Settings Error", MessageBoxButtons.OK);
                }
            }
            catch (System.Xml.XmlException)
            {
                parseError = true;
                MessageBox.Show("Invalid XML settings file.", "Import Settings Error", MessageBoxButtons.OK);
            }

            // The wording follows the count: one missing port gives "port was", two or more give
            // "ports were", and each name follows on its own line.
            if (m_importPorts.PortsNotFound.Count > 0 && !parseError)
            {
                string verb;
                string noun;
                if (m_importPorts.PortsNotFound.Count > 1)
                {
                    verb = "were";
                } else
                {
                    verb = "was";
                }

                if (m_importPorts.PortsNotFound.Count > 1)
                {
                    noun = "ports";
                } else
                {
                    noun = "port";
                }

                invalidPortMsg = String.Format("The following {0} {1} not found on the current machine:", noun, verb);
                invalidPortMsg += Environment.NewLine;
                foreach (string port in m_importPorts.PortsNotFound)
                {
                    invalidPortMsg += Environment.NewLine;
                    invalidPortMsg += port;
                }
                MessageBox.Show(invalidPortMsg, "Warning", MessageBoxButtons.OK);
            }
            // Reached after a parse error too, so redirections are read and applied even when no
            // ports were loaded.
            redirections = m_importPorts.GetRedirections();
            SetRedirections(redirections);
            m_importPorts.CloseFile();
        }

        /// <summary>
        /// Writes the current ports and the redirection matrix. An IOException closes the file if
        /// it is open and shows a message; other exceptions are not caught here.
        /// </summary>
        public void ExportPortSettings(string filename) {
            try
            {
                m_exportPorts = new ExportPorts();
                m_exportPorts.OpenFile(filename);
                List<Port> ports = m_ports;
                m_exportPorts.SavePorts(ports);
                int[,] redirections = m_redirections;
                m_exportPorts.SaveRedirections(redirections);
                m_exportPorts.CloseFile();
            }
            catch (IOException)
            {
                if (m_exportPorts.bFileOpen)
                    m_exportPorts.CloseFile();
                
                MessageBox.Show("Could not save the port settings. Destination file might be in use.", "Export port settings", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Opens a recording for replay and returns whether replay goes ahead. If the file and the
        /// port-settings file are both unchanged since the last call, the saved remap is reused and
        /// no dialog is shown. Otherwise the user picks a remap, and the form's OnSetRemap starts
        /// the replay.
        /// </summary>
        public bool ReplayAllPorts(string filename, bool bLoop = true)
        {
            // Local variable
            // Already replaying any file previously in the instance.
            // Not replaying the same xml file as previously.
            bool bAlreadyReplaying;
            List<int> m_ReplayingPortIds;

            // With no import yet, an importer with an empty filename stands in, so the
            // port-settings comparison below always has a value.
            if (m_importPorts == null)
            {
                m_importPorts = new ImportPorts();
                m_importPorts.currentports = m_ports;
                m_importPorts.filename = string.Empty;
            }

            if (m_sLastPlayed == null)
            {
                // Very first playback
                m_sLastPlayed = filename;
            }
            else
            {
                // A different recording clears the remembered port-settings name, which forces the
                // dialog below.
                if (filename != m_sLastPlayed)
                {
                    // New file to playback
                    m_sLastPlayed = filename;
                    m_sLastPorts = null;
                }
            }

            // Trace: the first call with file A and settings S stores both and shows the dialog. A
            // second call with A and S again finds them equal and reuses the remap. If S has
            // changed to T, T is stored, the last played file is cleared, and the dialog is shown.
            if (m_sLastPorts == null)
            {
                m_sLastPorts = m_importPorts.filename;
                bAlreadyReplaying = false;
            }
            else
            {
                if (m_sLastPorts == m_importPorts.filename)
                {
                    bAlreadyReplaying = true;
                }
                else
                {
                    m_sLastPorts = m_importPorts.filename;
                    m_sLastPlayed = null;
                    bAlreadyReplaying = false;
                }
            }

            ImportData importData = new ImportData(filename, bLoop, true, false, false, 10, 40, 500);
            m_importData = importData;
            // Lets the reader stop the replay by calling StopReplayAllPorts when it ends on its
            // own.
            importData.OnStopReplay += new ImportData.stopReplayHandler(this.StopReplayAllPorts);
            m_importData.OpenFile(filename);
            m_ReplayingPortIds = m_importData.GetPorts();
            List<string> portinfo = m_importData.GetPortInfo();
            // A file with no port ids cannot be remapped. The last-file bookkeeping above has
            // already been updated at this point.
            if (m_ReplayingPortIds.Count < 1)
            {
                MessageBox.Show("The file format is not valid for replay on multiple ports.", "Replay Error", MessageBoxButtons.OK);
                return false;
            }
            
            if (!bAlreadyReplaying)
            {
                
                remapForm = new ReplayAllForm(m_ReplayingPortIds,
                                                      portinfo,
                                                      this.m_ports);

                if (this.OnToggleRemapButton != null)
                {
                    toggleRemapButton enableHandler = this.OnToggleRemapButton;
                    enableHandler(true);
                }
            }
            // Subscribed on every call. StartReplayAllPorts and CancelReplayAll each unsubscribe,
            // so whichever runs leaves the form without these handlers.
            remapForm.OnCancel += new ReplayAllForm.cancelHandler(this.CancelReplayAll);
            remapForm.OnSetRemap += new ReplayAllForm.setRemapHandler(this.StartReplayAllPorts);
            remapForm.StartPosition = FormStartPosition.CenterParent;
            if (!bAlreadyReplaying)
            {
                // The remap itself arrives through OnSetRemap while the dialog is open; OK here
                // only copies the recorded port info and ids out of the form.
                if (remapForm.ShowDialog() == DialogResult.OK)
                {
                    this.m_RecordedPortInfo.Clear();
                    this.m_RecordedPortIds.Clear();
                    foreach (string info in remapForm.portinfo)
                        this.m_RecordedPortInfo.Add(info);
                    foreach (int portid in remapForm.recordedPortIds)
                        this.m_RecordedPortIds.Add(portid);
                    return true;
                }

                // Finish up the replay
                if (this.OnToggleRemapButton != null)
                {
                    toggleRemapButton disableHandler = this.OnToggleRemapButton;
                    disableHandler(false);
                }

                // Clearing both names makes the next call show the dialog again.
                m_sLastPlayed = null;
                m_sLastPorts = null;

                return false;
            }
            // Reuses the remap form from an earlier call and the last remap, with no dialog.
            StartReplayAllPorts(m_LastRemap);
            return true;
        }

        /// <summary>
        /// Starts the replay with the chosen remap. It hides and unhooks the form, locks the
        /// controls of ports in the remap, hooks DistributeMessage, and then starts the reader
        /// thread.
        /// </summary>
        public void StartReplayAllPorts(int[] remap)
        {
            // Kept in two fields: the last remap is for reuse by a later replay of the same file,
            // and the replay remap is for ExistsInRemap.
            this.m_LastRemap = remap;
            this.m_replayRemap = remap;
            // Remembers where the form was before hiding it.
            this.remapForm.PrevLocation = this.remapForm.Location;
            this.remapForm.Hide();
            this.remapForm.OnCancel -= new ReplayAllForm.cancelHandler(this.CancelReplayAll);
            this.remapForm.OnSetRemap -= new ReplayAllForm.setRemapHandler(this.StartReplayAllPorts);
            foreach (Port port in this.m_ports)
            {
                if (this.ExistsInRemap(port.portID))
                {
                    // Ports that take part in the replay have their track bar and play button
                    // disabled until StopReplayAllPorts enables the play buttons again.
                    port.display.DisableTrackBar();
                    port.display.EnablePlayButton(false);
                }
            }
            // Hooked before the thread starts, so the first message read is distributed.
            this.m_importData.OnMessageRead += new ImportData.messageReadHandler(this.DistributeMessage);
            Thread thread = new Thread(new ThreadStart(this.m_importData.ProcessFile));
            this.replayThread = thread;
            thread.Start();
            if (this.OnReplayStarted == null)
                return;
            IOTest.replayStartedHandler replayStartedHandler = this.OnReplayStarted;
            replayStartedHandler();
        }
        
        /// <summary>
        /// Runs when the remap form is cancelled. It unhooks and disposes the form and closes and
        /// disposes the reader opened by ReplayAllPorts.
        /// </summary>
        public void CancelReplayAll()
        {
            this.remapForm.OnCancel -= new ReplayAllForm.cancelHandler(this.CancelReplayAll);
            this.remapForm.OnSetRemap -= new ReplayAllForm.setRemapHandler(this.StartReplayAllPorts);
            this.remapForm.PrevLocation = this.remapForm.Location;
            this.remapForm.Dispose();
            this.m_importData.CloseFile();
            this.m_importData.Dispose();
        }
        
        /// <summary>
        /// Flips the reader's pause flag, so each call switches between paused and running.
        /// </summary>
        public void PauseReplayAllPorts()
        {
            ImportData importData = this.m_importData;
            if (importData.pause)
                importData.pause = false;
            else
                importData.pause = true;
        }
        
        /// <summary>
        /// Safe to reach with no replay: with a null reader and a null thread, only the play
        /// buttons are enabled again. That is how Cleanup can always call it.
        /// </summary>
        public void StopReplayAllPorts()
        {
            if (this.m_importData != null)
            {
                // Clearing replay before unhooking and closing signals the reader thread to stop.
                this.m_importData.replay = false;
                this.m_importData.OnMessageRead -= new ImportData.messageReadHandler(this.DistributeMessage);
                this.m_importData.OnStopReplay -= new ImportData.stopReplayHandler(this.StopReplayAllPorts);
                this.m_importData.CloseFile();
                // Listeners are told while m_importData is still undisposed.
                if (this.OnStopReplay != null)
                {
                    IOTest.stopReplayHandler stopReplayHandler = this.OnStopReplay;
                    stopReplayHandler();
                }
                this.m_importData.Dispose();
            }
            if (this.replayThread != null)
                this.replayThread.Abort();
            // Enables the play button on every port, not only on the ports in the remap.
            foreach (Port port in this.m_ports)
                port.display.EnablePlayButton(true);
        }
        
        /// <summary>
        /// A linear search of the current remap; with remap {3,5}, port 5 gives true, port 4 gives
        /// false, and an empty remap gives false.
        /// </summary>
        public bool ExistsInRemap(int portid)
        {
            int[] replayRemap = this.m_replayRemap;
            if (replayRemap.Length <= 0)
                return false;
            for (int index = 0; index < replayRemap.Length; ++index)
            {
                if (replayRemap[index] == portid)
                    return true;
            }
            return false;
        }
        
        /// <summary>
        /// Stores the matrix and wires each link in it. For cell [1,0] = 2, messages received on
        /// port 1 are queued for sending on port 2 and shown on port 2's display. A cell whose port
        /// id is not listed is skipped silently. A link with a disconnected end shows one message
        /// box per cell. Calling it twice without CancelRedirections adds the handlers twice.
        /// </summary>
        public void SetRedirections(int[,] redirections)
        {
            this.m_redirections = redirections;
            int index1 = 0;
            // Each do-while is guarded by an upper-bound check, so a matrix with an empty
            // dimension wires nothing.
            if (0 <= redirections.GetUpperBound(0))
            {
                do
                {
                    int index2 = 0;
                    if (0 <= redirections.GetUpperBound(1))
                    {
                        do
                        {
                            if (redirections[index1, index2] > 0)
                            {
                                // The row index itself is used as the source port id.
                                Port port1 = this.GetPort(index1);
                                Port port2 = this.GetPort(redirections[index1, index2]);
                                if (port1 != null && port2 != null)
                                {
                                    if (port1.connected && port2.connected)
                                    {
                                        port1.ioconnection.OnMessageReceived += new IOConnection.messageReceivedHandler(port2.ioconnection.QueueMessage);
                                        port1.ioconnection.OnMessageReceived += new IOConnection.messageReceivedHandler(port2.display.MessageRead);
                                    }
                                    else
                                        MessageBox.Show("Could not load the redirections because either the\n source port or the destination port is disconnected.", "Redirection Error", MessageBoxButtons.OK);
                                }
                            }
                            ++index2;
                        }
                        while (index2 <= redirections.GetUpperBound(1));
                    }
                    ++index1;
                }
                while (index1 <= redirections.GetUpperBound(0));
            }
        }
        
        /// <summary>
        /// Mirrors SetRedirections but unsubscribes. It only unhooks links whose two ports are
        /// connected now, and removing a handler that was never added has no effect.
        /// </summary>
        public void CancelRedirections()
        {
            int index1 = 0;
            // The row bound is read again after each row.
            int m_redirection = this.m_redirections.GetUpperBound(0);
            if (0 <= m_redirection)
            {
                do
                {
                    int index2 = 0;
                    if (0 <= this.m_redirections.GetUpperBound(1))
                    {
                        do
                        {
                            if (this.m_redirections[index1, index2] > 0)
                            {
                                Port port1 = this.GetPort(index1);
                                Port port2 = this.GetPort(this.m_redirections[index1, index2]);
                                if (port1 != null && port2 != null)
                                {
                                    if (port1.connected && port2.connected)
                                    {
                                        port1.ioconnection.OnMessageReceived -= new IOConnection.messageReceivedHandler(port2.ioconnection.QueueMessage);
                                        port1.ioconnection.OnMessageReceived -= new IOConnection.messageReceivedHandler(port2.display.MessageRead);
                                    }
                                    else
                                        MessageBox.Show("Could not load the redirections because either the\n source port or the destination port is disconnected.", "Redirection Error", MessageBoxButtons.OK);
                                }
                            }
                            ++index2;
                        }
                        while (index2 <= this.m_redirections.GetUpperBound(1));
                    }
                    ++index1;
                    m_redirection = this.m_redirections.GetUpperBound(0);
                }
                while (index1 <= m_redirection);
            }
        }
        
        /// <summary>
        /// Removes the current wiring and then applies the same matrix again, which picks up ports
        /// whose connection state has changed.
        /// </summary>
        public void UpdateRedirections()
        {
            this.CancelRedirections();
            this.SetRedirections(this.m_redirections);
        }
        
        /// <summary>
        /// Offers to reopen the ports saved in Ports.xml in a fixed folder under LocalAppData. The
        /// question is asked only if that file exists. If the variable is unset, the path becomes
        /// relative.
        /// </summary>
        public void OpenLastPorts()
        {
            string path1 = Path.Combine(Environment.GetEnvironmentVariable("LocalAppData") ?? string.Empty, "SOLBETEC", "IOTester.NET");
            // CreateDirectory creates the folder when it is missing and does nothing when it
            // already exists.
            DirectoryInfo directoryInfo = Directory.CreateDirectory(path1);
            string path2 = Path.Combine(path1, "Ports.xml");
            if (File.Exists(path2) && 
                MessageBox.Show("Do you want to open the last used ports?", 
                "I/O Test Utility", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                this.ImportPortSettings(path2);
                if (this.OnSendHighlightDisplay == null)
                    return;
                sendHighlightFormToMainFormHandler highlightFormHandler = this.OnSendHighlightDisplay;
                highlightFormHandler();
            }
        }
        
        /// <summary>
        /// Writes the last-ports file only when at least one port is open, so closing with no ports
        /// leaves the previous file as it was.
        /// </summary>
        public void SaveLastPorts()
        {
            string path1 = Path.Combine(Environment.GetEnvironmentVariable("LocalAppData") ?? string.Empty, "SOLBETEC", "IOTester.NET");
            DirectoryInfo directoryInfo = Directory.CreateDirectory(path1);
            string path2 = Path.Combine(path1, "Ports.xml");
            if (this.m_ports.Count <= 0)
                return;
            this.ExportPortSettings(path2);
        }
        
        public void ValidAddress(string type, string ip, int port, ref bool IsValid)
        {
            foreach (Port _port in this.m_ports)
            {
                string str;
                if (type.Contains("Server") && _port.connectionType.Contains("Server"))
                {
                    str = ip + ":" + port;
                    if (((TcpServerIO)_port.ioconnection).listener.LocalEndpoint.ToString() == str)
                    {
                        IsValid = false;
                        return;
                    }
                }
            }
            IsValid = true;
        }
        
        /// <summary>
        /// At zero the unsigned counter wraps in an unchecked context, and Replaying then reports
        /// -1.
        /// </summary>
        public void DecrReplayFileCount()
        {
            --this.m_nReplaying;
        }
        
        /// <summary>
        /// The setter only replaces the matrix; SetRedirections is what wires it.
        /// </summary>
        public int[,] redirections
        {
            get
            {
                return this.m_redirections;
            }
            set
            {
                this.m_redirections = value;
            }
        }
        
        public string LastPlayed
        {
            get
            {
                return this.m_sLastPlayed;
            }
            set
            {
                this.m_sLastPlayed = value;
            }
        }
        
        public int[] replayRemap
        {
            get
            {
                return this.m_replayRemap;
            }
            set
            {
                this.m_replayRemap = value;
            }
        }
        
        public List<int> recordedPorts
        {
            get
            {
                return this.m_recordedPorts;
            }
            set
            {
                this.m_recordedPorts = value;
            }
        }
        
        /// <summary>
        /// The setter replaces the list without disposing the ports it held.
        /// </summary>
        public List<Port> ports
        {
            get
            {
                return this.m_ports;
            }
            set
            {
                this.m_ports = value;
            }
        }
        
        public RecordData recordData
        {
            get
            {
                return this.m_recordData;
            }
            set
            {
                this.m_recordData = value;
            }
        }
        
        public ImportData importData
        {
            get
            {
                return this.m_importData;
            }
            set
            {
                this.m_importData = value;
            }
        }
        
        public bool ButtonOpenNewPort
        {
            get
            {
                return this.buttonOpenNewPort;
            }
            set
            {
                this.buttonOpenNewPort = value;
            }
        }
        
        public Dictionary<string, bool> serialPorts
        {
            get
            {
                return this.m_lSerialPort;
            }
            set
            {
                this.m_lSerialPort = value;
            }
        }
        
        /// <summary>
        /// Converts between the unsigned counter and int with unchecked casts.
        /// </summary>
        public int Replaying
        {
            get
            {
                return (int)this.m_nReplaying;
            }
            set
            {
                this.m_nReplaying = (uint)value;
            }
        }

        public ImportPorts importPorts
        {
            get
            {
                return this.m_importPorts;
            }

            set
            {
                m_importPorts = value;
            }
        }

        public ExportPorts exportPorts
        {
            get
            {
                return this.m_exportPorts;
            }

            set
            {
                this.m_exportPorts = value;
            }
        }

        public List<int> RecordedPortIds
        {
            get
            {
                return this.m_RecordedPortIds;
            }
            set
            {
                this.m_RecordedPortIds = value;
            }
        }

        public List<string> RecordedPortInfo
        {
            get
            {
                return this.m_RecordedPortInfo;
            }
            set
            {
                this.m_RecordedPortInfo = value;
            }
        }

        public int[] LastRemap
        {
            get
            {
                return this.m_LastRemap;
            }
            set
            {
                this.m_LastRemap = value;
            }
        }
        
        /// <summary>
        /// Hooked only by the workers that RescanPorts creates.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            IOTest.workerCompletedWorkHandler workerCompletedWorkHandler = this.OnEventWorkerFinished;
            if (workerCompletedWorkHandler == null)
                return;
            workerCompletedWorkHandler();
        }
        
        /// <summary>
        /// Runs on a thread-pool thread, and passes its worker on so FillComboboxPort can report
        /// progress.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            this.FillComboboxPort(sender as BackgroundWorker);
        }

        /// <summary>
        /// BackgroundWorker raises this on the synchronization context captured when RunWorkerAsync
        /// was called, which is the UI thread when started from it.
        /// </summary>
        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            int progressPercentage = e.ProgressPercentage;
            IOTest.backgroundProgressHandler backgroundProgressHandler = this.onEventUpdateProgress;
            if (backgroundProgressHandler == null)
                return;
            backgroundProgressHandler(progressPercentage);
        }

        /// <summary>
        /// Stores whether the name was already a key: an existing key is set to true, and a missing
        /// one such as "COM5" is added as false. The ref string is not changed, and a null
        /// dictionary is left alone.
        /// </summary>
        public void SetSerialPortAvailability(ref string scmbItem)
        {
            Dictionary<string, bool> serialPortList = this.m_lSerialPort;
            if (serialPortList == null)
                return;
            bool available = serialPortList.ContainsKey(scmbItem);
            this.m_lSerialPort[scmbItem] = available;
        }
        
        /// <summary>
        /// Its signature lets it be attached directly to a UI event. Each call creates a new
        /// worker, which unlike the startup one also raises OnEventWorkerFinished when done.
        /// </summary>
        public void RescanPorts(object sender, EventArgs e)
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            worker.DoWork += new DoWorkEventHandler(this.worker_DoWork);
            worker.ProgressChanged += new ProgressChangedEventHandler(this.worker_ProgressChanged);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
            worker.RunWorkerAsync();
        }
        
        /// <summary>
        /// Only the disposing path does work; Dispose(false) releases nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                this.Cleanup();
        }
        
        /// <summary>
        /// A second call runs Cleanup again, but the port list is empty by then, so SaveLastPorts
        /// returns before it can overwrite the saved file.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
