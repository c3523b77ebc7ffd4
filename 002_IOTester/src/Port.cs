/*
 * Binds one I/O connection (TCP client or server, UDP, UDP multicast or serial) to a Display
 * window and routes messages between them through events. The connect methods first stop any
 * replay or recording and tear down the old connection, then build a new IOConnection, start a
 * listen thread running GetData and a send thread running Send, and wire received messages to the
 * display and typed messages to both the display and the connection's send queue. Replay runs in
 * three steps: SetReplayFile prepares an ImportData and an unstarted thread, StartReplay wires it
 * and starts it, and StopReplay unwires and ends it. Record feeds typed and received messages to a
 * RecordData on its own thread. CreateDisplay must run before most other methods, since they
 * dereference the display.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace IOTester
{
    //used for saving and reloading messages when replaying using the context menu
    public class LastReplayedFile
    {
        /// <summary>
        /// Replay settings are kept here so the same file can be replayed again with the same
        /// options.
        /// </summary>
        public string filename;
        public bool bLoop;
        public bool bTimeTag = false;
        public bool bChar = false;
        public bool bBytes = false;
        public sbyte cChar;
        public int iBytes = 0;
        public int iCycle = 0;

        /// <summary>
        /// Fields keep their declared defaults until Init is called.
        /// </summary>
        public LastReplayedFile() { }

        /// <summary>
        /// Init overwrites every field. MarshalAs U1 makes each bool marshal as a single byte when
        /// crossing to unmanaged code.
        /// </summary>
        public void Init(string sFile, [MarshalAs(UnmanagedType.U1)] bool bLoop,
                         [MarshalAs(UnmanagedType.U1)] bool bTimeTag,
                         [MarshalAs(UnmanagedType.U1)] bool bChar,
                         [MarshalAs(UnmanagedType.U1)] bool bBytes,
                         sbyte cChar, int iBytes, int iCycle)
        {
            this.filename = sFile;
            this.bLoop = bLoop;
            this.bTimeTag = bTimeTag;
            this.bChar = bChar;
            this.bBytes = bBytes;
            this.cChar = cChar;
            this.iBytes = iBytes;
            this.iCycle = iCycle;
        }
    }

    public partial class Port : IDisposable
    {
        /// <summary>
        /// StartThreads sets this to true. Nothing in this class sets it back to false.
        /// </summary>
        public bool connected = false;

        public Thread listenThread, sendThread, replayThread, recordThread;

        public PropertiesForm properties = null;

        /// <summary>
        /// The port id also goes into the recording header and is passed to the SerialIO
        /// constructor.
        /// </summary>
        private int m_portId;
        private string m_name;
        /// <summary>
        /// An empty string means the port has never connected. CancelProperties relies on this. A
        /// connect method sets it only after it succeeds.
        /// </summary>
        private string m_connectionType;
        private IOConnection m_ioconnection;
        private Display m_display;
        private ImportData m_importData;
        private RecordData m_recordData;
        /// <summary>
        /// Created in StartReplay. SetInvokeEvent signals it when ImportData raises OnCanInvoke,
        /// and StartReplayFrom blocks on it.
        /// </summary>
        private AutoResetEvent m_canInvokeReplay;
        public LastReplayedFile m_Lrf;

        public delegate void updateRedirectionsHandler();
        public event updateRedirectionsHandler OnUpdateRedirections;

        public delegate void portConnectedHandler();
        public event portConnectedHandler OnPortConnected;

        public delegate void sendDisplayHandler(Display d);
        public event sendDisplayHandler OnSendDisplay;

        /// <summary>
        /// The handler writes its result through IsValid.
        /// </summary>
        public delegate void checkAddressHandler(string type, string ip, int port, ref bool IsValid);
        public event checkAddressHandler OnCheckAddress;

        /// <summary>
        /// Raised from StopReplay with this port as the argument.
        /// </summary>
        public delegate void decrReplayFileCount(Port p);
        public event decrReplayFileCount OnDecrReplayFileCount;

        public delegate void updateComPortHandler();
        public event updateComPortHandler OnUpdateComPort;

        public delegate void updateSerialPortListHandler();
        public event updateSerialPortListHandler OnUpdateSerialPortList;

        /// <summary>
        /// Handlers receive the port name that was selected before the change, passed by reference.
        /// </summary>
        public delegate void updateSerialPortHandler(ref string sPort);
        public event updateSerialPortHandler OnUpdateSerialPort;

        /// <summary>
        /// No display is created here. CreateDisplay must be called before connecting, recording,
        /// replaying or naming the port.
        /// </summary>
        public Port(int portid)
        {
            m_portId = portid;
            properties = new PropertiesForm();
            m_connectionType = "";
            m_Lrf = new LastReplayedFile();
        }

        /// <summary>
        /// Teardown order: unsubscribe display commands, delete the display's temp file, unhook
        /// message routing, stop threads and dispose the connection, dispose the properties form,
        /// end replay and recording, and finally abort any listen or send thread still alive. With
        /// disposing false, nothing is done. Removing with a new delegate works because delegates
        /// compare equal when target and method match.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
        {
            if (disposing)
            {
                m_display.OnRecordPort -= new Display.recordPortHandler(Record);
                m_display.OnStopRecording -= new Display.stopRecordingHandler(StopRecording);
                m_display.OnSetReplayFile -= new Display.setReplayHandler(SetReplayFile);
                m_display.OnStartReplay -= new Display.startReplayHandler(StartReplay);
                m_display.OnPauseReplay -= new Display.pauseReplayHandler(PauseReplay);
                m_display.OnPortProperties -= new Display.portPropertiesHandler(OpenProperties);
                m_display.OnStopReplay -= new Display.stopReplayHandler(StopReplay);
                m_display.OnKeyboardMessage -= new Display.keyboardMessageHandler(m_display.MessageRead);
                m_display.OnChangeBaudRate -= new Display.changeBaudRateHandler(ChangeBaudRate);
                m_display.OnChangePort -= new Display.changePortHandler(ChangePort);
                m_display.DeleteTempFile();

                // Routing is unhooked before the threads stop and the connection is disposed, so
                // the display stops feeding messages to the connection and stops receiving from
                // it.
                if (m_ioconnection != null)
                {
                    m_display.OnKeyboardMessage -= new Display.keyboardMessageHandler(m_ioconnection.QueueMessage);
                    m_ioconnection.OnMessageReceived -= new IOConnection.messageReceivedHandler(m_display.MessageReceived);
                    StopThreads();
                    m_ioconnection.Dispose();
                }

                properties.Dispose();

                if (m_importData != null)
                {
                    StopReplay();
                }

                // replayThread can exist without ever being started, because SetReplayFile creates
                // it without starting it.
                if (replayThread != null)
                {
                    replayThread.Abort();
                }

                if (m_recordData != null)
                {
                    StopRecording();
                }

                if (listenThread != null && listenThread.IsAlive)
                    listenThread.Abort();
                if (sendThread != null && sendThread.IsAlive)
                    sendThread.Abort();
            }
        }

        /// <summary>
        /// Routes the display's record, replay, properties, baud-rate and port-change commands to
        /// this port. CreateDisplay calls it right after building the display, and Dispose removes
        /// the same subscriptions. Keyboard routing is not added here; StartThreads adds it.
        /// </summary>
        public void SetEvents()
        {
            m_display.OnRecordPort += new Display.recordPortHandler(Record);
            m_display.OnStopRecording += new Display.stopRecordingHandler(StopRecording);
            m_display.OnSetReplayFile += new Display.setReplayHandler(SetReplayFile);
            m_display.OnStartReplay += new Display.startReplayHandler(StartReplay);
            m_display.OnPauseReplay += new Display.pauseReplayHandler(PauseReplay);
            m_display.OnStopReplay += new Display.stopReplayHandler(StopReplay);
            m_display.OnPortProperties += new Display.portPropertiesHandler(OpenProperties);
            m_display.OnChangeBaudRate += new Display.changeBaudRateHandler(ChangeBaudRate);
            m_display.OnChangePort += new Display.changePortHandler(ChangePort);
        }

        /// <summary>
        /// Requires m_ioconnection to be set. Any live listen or send thread is aborted first, so
        /// each connection is served by exactly one pair of threads.
        /// </summary>
        public void StartThreads()
        {
            if (listenThread != null && listenThread.IsAlive)
                listenThread.Abort();
            if (sendThread != null && sendThread.IsAlive)
                sendThread.Abort();

            listenThread = new Thread(new ThreadStart(m_ioconnection.GetData));
            listenThread.Start();

            sendThread = new Thread(new ThreadStart(m_ioconnection.Send));
            sendThread.Start();

            // Received data is shown on the display. Each typed message is echoed to the display
            // through MessageRead and queued for sending through QueueMessage.
            m_ioconnection.OnMessageReceived += m_display.MessageReceived;
            m_display.OnKeyboardMessage += new Display.keyboardMessageHandler(m_display.MessageRead);
            m_display.OnKeyboardMessage += new Display.keyboardMessageHandler(m_ioconnection.QueueMessage);

            connected = true;
        }

        /// <summary>
        /// Returns false only when a TCP Open fails. In that case no connect events are raised and
        /// m_connectionType keeps its old value. UDP and multicast ignore Open's result. Example:
        /// "UDP", port 5000, bindPort 6000 builds a UdpIO with SetProperties(ip, 5000, 6000),
        /// starts the threads, opens, raises the events, stores "UDP" and returns true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean ConnectNetwork(string type, string ipaddress, int port, int bindPort,
                                      [MarshalAs(UnmanagedType.U1)] bool bTermChar, sbyte cTermChar)
        {
            // Replay and recording are stopped first because both hold handlers on the current
            // connection: QueueMessage for replay and OnMessageReceived for recording.
            if (m_importData != null)
                StopReplay();

            if (m_recordData != null)
                StopRecording();

            if (m_ioconnection != null)
            {
                m_ioconnection.OnMessageReceived -= new IOConnection.messageReceivedHandler(m_display.MessageReceived);
                m_display.OnKeyboardMessage -= new Display.keyboardMessageHandler(m_display.MessageRead);
                m_display.OnKeyboardMessage -= new Display.keyboardMessageHandler(m_ioconnection.QueueMessage);
                StopThreads();
                m_ioconnection.Dispose();
            }

            // The threads are started before Open, so for TCP they are already running when Open
            // reports failure.
            if (type == "TCP Client")
            {
                m_ioconnection = new TcpClientIO(m_portId, ipaddress, port);
                m_ioconnection.SetTermChar(bTermChar, cTermChar);

                StartThreads();

                if (!m_ioconnection.Open())
                {
                    return false;
                }
            }
            else if (type == "TCP Server")
            {
                m_ioconnection = new TcpServerIO(m_portId, ipaddress, port);
                m_ioconnection.SetTermChar(bTermChar, cTermChar);

                StartThreads();
             
                if (!m_ioconnection.Open())
                {
                    return false;
                }
            }
            else if (type == "UDP")
            {
                m_ioconnection = new UdpIO(m_portId);
                m_ioconnection.SetProperties(ipaddress, port, bindPort);
                m_ioconnection.SetTermChar(bTermChar, cTermChar); 
                StartThreads();

                m_ioconnection.Open();
            }
            else if (type == "UDP Multicast")
            {
                m_ioconnection = new UdpMultiCastIO(m_portId);
                // Multicast passes the same port as both the remote port and the bind port.
                m_ioconnection.SetProperties(ipaddress, port, port);
                m_ioconnection.SetTermChar(bTermChar, cTermChar);
                StartThreads();

                m_ioconnection.Open();
            }
            // These notifications are raised only after a successful setup, after which the
            // display is told it is connected.
            if (OnPortConnected != null)
                OnPortConnected();
            
            m_display.PortConnected();

            if (OnUpdateRedirections != null)
                OnUpdateRedirections();

            // Recorded last, so any early return leaves the previous connection type in place.
            m_connectionType = type;

            return true;
        }

        /// <summary>
        /// Follows the same teardown as ConnectNetwork. If Open fails, the method returns without
        /// raising events or changing m_connectionType. DTR, RTS and XOn/XOff are passed to
        /// SetProperties and then applied again through their own setters. On success the display's
        /// baud-rate combo is synced to the new rate.
        /// </summary>
        public void ConnectSerial(string comport, int baudrate, int databits, 
                                  Parity parity, int stopbits, 
                                  [MarshalAs(UnmanagedType.U1)] bool bTermChar, sbyte cTermChar,
                                  [MarshalAs(UnmanagedType.U1)] bool bDtr,
                                  [MarshalAs(UnmanagedType.U1)] bool bRts,
                                  [MarshalAs(UnmanagedType.U1)] bool bXOnXOff)
        {
            if (m_importData != null)
                StopReplay();

            if (m_recordData != null)
                StopRecording();

            if (m_ioconnection != null)
            {
                m_ioconnection.OnMessageReceived -= new IOConnection.messageReceivedHandler(m_display.MessageReceived);
                m_display.OnKeyboardMessage -= new Display.keyboardMessageHandler(m_display.MessageRead);
                m_display.OnKeyboardMessage -= new Display.keyboardMessageHandler(m_ioconnection.QueueMessage);
                StopThreads();
                m_ioconnection.Dispose();
            }
            
            int buffersize = m_portId;
            m_ioconnection = new SerialIO(buffersize);
            StartThreads();

            m_ioconnection.SetProperties(comport, baudrate, databits, parity, stopbits, bDtr, bRts, bXOnXOff);
            m_ioconnection.SetTermChar(bTermChar: bTermChar, cTermChar:cTermChar);
            m_ioconnection.SetDtr(bDtr);
            m_ioconnection.SetRts(bRts);
            m_ioconnection.SetXOnXOff(bXOnXOff);
            if (!m_ioconnection.Open())
            {
                return;
            }

            if (OnPortConnected != null)
                OnPortConnected();
            
            m_display.PortConnected();

            m_display.UpdateCombo(nBaudRate: baudrate);

            if (OnUpdateRedirections != null)
                OnUpdateRedirections();

            m_connectionType = "Serial";
        }

        /// <summary>
        /// Returns true when the dialog closes with OK. The form is rebuilt if it was disposed. The
        /// first time, it is placed at the sum of the MDI parent's and the display's locations;
        /// after that, at its remembered location. Negative coordinates are clamped to 0. Example:
        /// parent at (-10, 50) and display at (5, 20) give (-5, 70), which is clamped to (0, 70).
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean OpenProperties()
        {
            string comport = null;
            if(properties.IsDisposed)
            {
                properties = new PropertiesForm();
            }

            if (properties.PrevLocation == new Point(0, 0))
            {
                Point point = new Point(m_display.MdiParent.Location.X + m_display.Location.X,
                                        m_display.MdiParent.Location.Y + m_display.Location.Y);
                properties.Location = point;
            }
            else
            {
                properties.Location = properties.PrevLocation;
            }

            if (properties.Location.X < 0)
            {
                properties.Location = new Point(0, properties.Location.Y);
            }
            if (properties.Location.Y < 0)
            {
                properties.Location = new Point(properties.Location.X, 0);
            }

            // The form's connect events are routed to SetProperties and its cancel event to
            // CancelProperties for the time the dialog is open.
            properties.SetParameters(m_connectionType, m_name, m_ioconnection);
            properties.OnConnectNetwork += new PropertiesForm.connectNetworkHandler(SetProperties);
            properties.OnConnectSerial += new PropertiesForm.connectSerialHandler(SetProperties);
            properties.OnCancel += new PropertiesForm.cancelHandler(CancelProperties);

            // The combo text is captured before the dialog opens. If it changed after OK, the
            // serial update events fire, with the old port name passed by reference.
            comport = properties.CmbBoxText;

            if (properties.ShowDialog() == DialogResult.OK)
            {
                if (comport != properties.CmbBoxText)
                {
                    if (OnUpdateSerialPort != null)
                        OnUpdateSerialPort(ref comport);
                    if (OnUpdateSerialPortList != null)
                        OnUpdateSerialPortList();
                    if (OnUpdateComPort != null)
                        OnUpdateComPort();
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Remembers the form's position for the next OpenProperties and removes the handlers that
        /// OpenProperties added.
        /// </summary>
        public void CancelProperties()
        {
            properties.PrevLocation = properties.Location;
            properties.Hide();
            properties.OnConnectNetwork -= new PropertiesForm.connectNetworkHandler(SetProperties);
            properties.OnConnectSerial -= new PropertiesForm.connectSerialHandler(SetProperties);
            properties.OnCancel -= new PropertiesForm.cancelHandler(CancelProperties);


            //not connected yet
            if (m_connectionType.Equals(""))
            {
                if (sendThread != null && sendThread.IsAlive)
                    sendThread.Abort();
                if (listenThread != null && listenThread.IsAlive)
                    listenThread.Abort();
                m_display.Dispose();
            }
        }

        /// <summary>
        /// The display takes the same id as the port. OnSendDisplay hands the new display to the
        /// owner after the command events are wired.
        /// </summary>
        public void CreateDisplay()
        {
            m_display = new Display(m_portId);
            this.SetEvents();

            if (OnSendDisplay != null)
                OnSendDisplay(m_display);
        }

        /// <summary>
        /// Sets the name on both the port and its display. Setting the name property alone leaves
        /// the display unchanged.
        /// </summary>
        public void SetPortName(string name)
        {
            this.m_name = name;
            m_display.name = name;
        }

        /// <summary>
        /// Only two cases do anything: a serial request on a serial connection, or a network
        /// request on a UDP connection. bIncrement is passed to the form unchanged. For serial,
        /// SetProperties is subscribed before the form steps the port. If the form reports no
        /// change, the subscription is removed; otherwise the serial update events fire with the
        /// previous port.
        /// </summary>
        public void ChangePort([MarshalAs(UnmanagedType.U1)] bool bSerial, 
                               [MarshalAs(UnmanagedType.U1)] bool bIncrement)
        {
            string comport = null;
            properties.SetParameters(m_connectionType, m_name, m_ioconnection);

            if (bSerial)
            {
                if (m_connectionType == "Serial")
                {
                    properties.OnConnectSerial += new PropertiesForm.connectSerialHandler(SetProperties);
                    comport = properties.CmbBoxText;

                    if (properties.ChangePort(bSerial: bSerial, bIncrement: bIncrement))
                    {
                        if (OnUpdateSerialPort != null)
                            OnUpdateSerialPort(ref comport);
                        if (OnUpdateSerialPortList != null)
                            OnUpdateSerialPortList();
                        if (OnUpdateComPort != null)
                            OnUpdateComPort();
                    }
                    else
                    {
                        properties.OnConnectSerial -= new PropertiesForm.connectSerialHandler(SetProperties);
                    }
                }
            }

            else //must be ethernet
            {
                if (m_connectionType == "UDP")
                {
                    // For UDP, the subscription lasts only for the duration of the form's
                    // ChangePort call.
                    properties.OnConnectNetwork += new PropertiesForm.connectNetworkHandler(SetProperties);
                    properties.ChangePort(bSerial: false, bIncrement: bIncrement);
                    properties.OnConnectNetwork -= new PropertiesForm.connectNetworkHandler(SetProperties);
                }
            }
        }

        /// <summary>
        /// Saves the options in m_Lrf, then closes any previous import file before replacing it.
        /// </summary>
        public void SetReplayFile(string filename, 
                                  [MarshalAs(UnmanagedType.U1)] bool bLoop, 
                                  [MarshalAs(UnmanagedType.U1)] bool bTimeTag,
                                  [MarshalAs(UnmanagedType.U1)] bool bChar, 
                                  [MarshalAs(UnmanagedType.U1)] bool bBytes, 
                                  sbyte cChar, int iBytes, int iCycle)
        {
            m_Lrf.Init(filename, bLoop, bTimeTag, bChar, bBytes, cChar, iBytes, iCycle);
            if (m_importData != null)
                m_importData.CloseFile();

            m_importData = new ImportData(filename: filename, bLoop: bLoop, bTimeTag: bTimeTag, bChar: bChar, bBytes: bBytes, cChar: cChar, nBytes: iBytes, nCycle: iCycle);
            // The track-bar handler is attached before OpenFile, so any length reported while the
            // file opens reaches the display.
            m_importData.OnLengthRead += new ImportData.lengthReadHandler(m_display.setTrackBar);
            m_importData.OpenFile(filename);

            if (OnUpdateRedirections != null)
                OnUpdateRedirections();

            // The thread is created but not started. A .NET thread can be started only once, so
            // each StartReplay needs a fresh SetReplayFile.
            ThreadStart start = new ThreadStart(m_importData.ProcessFile);
            replayThread = new Thread(start);
        }

        /// <summary>
        /// Requires a prior SetReplayFile and a connection, since replayed messages are both shown
        /// on the display and queued on m_ioconnection for sending. The event is created before the
        /// thread starts, so SetInvokeEvent always has an event to signal. The speed is taken from
        /// the display's current setting once the thread is running.
        /// </summary>
        public void StartReplay()
        {
            m_importData.replay = true;
            m_importData.OnMessageRead += new ImportData.messageReadHandler(m_display.MessageRead);
            m_importData.OnMessageRead += new ImportData.messageReadHandler(m_ioconnection.QueueMessage);
            m_importData.OnDisableTrackBar += new ImportData.disableTrackBarHandler(m_display.DisableTrackBar);
            m_importData.OnEnableTrackBar += new ImportData.enableTrackBarHandler(m_display.EnableTrackBar);
            m_importData.OnIncTrackBar += new ImportData.incTrackBarHandler(m_display.IncTrackBar);
            m_importData.OnCanInvoke += new ImportData.canInvokeHandler(SetInvokeEvent);
            m_importData.OnStopReplay += new ImportData.stopReplayHandler(StopReplay);

            m_display.OnReplayFromMessage += new Display.replayFromMessageHandler(m_importData.StartReplayFrom);
            m_display.OnSetReplaySpeed += new Display.setReplaySpeedHandler(m_importData.SetReplaySpeed);

            m_canInvokeReplay = new AutoResetEvent(false);

            replayThread.Start();

            m_importData.SetReplaySpeed(m_display.GetReplaySpeed());
        }

        /// <summary>
        /// Sets quitThread to halt the replay loop, then blocks until ImportData signals through
        /// SetInvokeEvent. It then repositions and clears quitThread so the replay can continue. An
        /// AutoResetEvent releases one waiter and resets itself, so each jump needs a new signal.
        /// </summary>
        public void StartReplayFrom(int position)
        {
            m_importData.quitThread.Set();
            m_canInvokeReplay.WaitOne();

            m_importData.StartReplayFrom(position);

            m_importData.quitThread.Reset();
        }

        public void PauseReplay()
        {
            // Toggles pause: each call flips the flag, so two calls restore the original state.
            m_importData.pause = (m_importData.pause == true) ? false : true;
        }

        /// <summary>
        /// Errors from closing the file are ignored so the unwiring below still runs. Every handler
        /// added by SetReplayFile and StartReplay is removed. The owner and the display are then
        /// notified, the import data is disposed, and a live replay thread is aborted. Errors from
        /// the abort are also ignored.
        /// </summary>
        public void StopReplay()
        {
            try
            {
                m_importData.replay = false;
                m_importData.CloseFile();
            }
            catch (Exception)
            {
            }
            m_importData.OnLengthRead -= new ImportData.lengthReadHandler(m_display.setTrackBar);
            m_importData.OnMessageRead -= new ImportData.messageReadHandler(m_display.MessageRead);
            m_importData.OnMessageRead -= new ImportData.messageReadHandler(m_ioconnection.QueueMessage);
            m_display.OnReplayFromMessage -= new Display.replayFromMessageHandler(m_importData.StartReplayFrom);
            m_display.OnSetReplaySpeed -= new Display.setReplaySpeedHandler(m_importData.SetReplaySpeed);
            m_importData.OnStopReplay -= new ImportData.stopReplayHandler(StopReplay);
            m_importData.OnDisableTrackBar -= new ImportData.disableTrackBarHandler(m_display.DisableTrackBar);
            m_importData.OnEnableTrackBar -= new ImportData.enableTrackBarHandler(m_display.EnableTrackBar);
            m_importData.OnIncTrackBar -= new ImportData.incTrackBarHandler(m_display.IncTrackBar);

            if (OnDecrReplayFileCount != null)
                OnDecrReplayFileCount(this);
            m_display.StopReplay();
            m_importData.Dispose();
            try
            {
                if (replayThread.IsAlive)
                {
                    replayThread.Abort();
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Attached to ImportData.OnCanInvoke. It releases one waiter blocked in StartReplayFrom.
        /// </summary>
        public void SetInvokeEvent()
        {
            m_canInvokeReplay.Set();
        }

        /// <summary>
        /// Closes any previous recording, then starts a new one whose header entry is id/name/type;
        /// for example, port 3 named "GPS" on "UDP" gives "3/GPS/UDP". Typed and received messages
        /// are both queued to the recorder, which runs on its own thread. Requires a display and a
        /// connection.
        /// </summary>
        public void Record(string filename, List<string> options)
        {
            if (m_recordData != null)
                m_recordData.CloseFile();

            List<string> port = new List<string>();
            port.Add(m_portId + "/" + m_name + "/" + m_connectionType);

            m_recordData = new RecordData(filename, port, options);
            m_recordData.recording = true;

            m_display.OnKeyboardMessage += new Display.keyboardMessageHandler(m_recordData.QueueMessage);
            m_ioconnection.OnMessageReceived += new IOConnection.messageReceivedHandler(m_recordData.QueueMessage);
            recordThread = new Thread(new ThreadStart(m_recordData.Record));
            recordThread.Start();
        }

        /// <summary>
        /// Replacing this event changes what StartReplayFrom waits on and what SetInvokeEvent
        /// signals.
        /// </summary>
        public AutoResetEvent canInvokeReplay
        {
            get
            {
                return m_canInvokeReplay;
            }
            set
            {
                m_canInvokeReplay = value;
            }
        }

        /// <summary>
        /// Changing the id does not change the id the display was created with.
        /// </summary>
        public int portID
        {
            get
            {
                return m_portId;
            }
            set
            {
                m_portId = value;
            }
        }

        /// <summary>
        /// Unlike SetPortName, this setter does not update the display's name.
        /// </summary>
        public string name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }

        /// <summary>
        /// Setting this to an empty string makes CancelProperties treat the port as never
        /// connected.
        /// </summary>
        public string connectionType
        {
            get
            {
                return m_connectionType;
            }
            set
            {
                m_connectionType = value;
            }
        }

        /// <summary>
        /// These setters swap references only. No event wiring is moved to the new object.
        /// </summary>
        public Display display
        {
            get
            {
                return m_display;
            }
            set
            {
                m_display = value;
            }
        }

        public ImportData importData
        {
            get
            {
                return m_importData;
            }
            set
            {
                m_importData = value;
            }
        }

        public RecordData recordData
        {
            get
            {
                return m_recordData;
            }
            set
            {
                m_recordData = value;
            }
        }

        public IOConnection ioconnection
        {
            get
            {
                return m_ioconnection;
            }
            set
            {
                m_ioconnection = value;
            }
        }

        /// <summary>
        /// Runs the managed teardown and suppresses finalization, since all cleanup has already
        /// been done.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
