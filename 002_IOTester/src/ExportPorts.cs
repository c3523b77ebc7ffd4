/*
 * Writes the current port setup to an indented XML file under an IOTester root element. Calls must
 * come in order: OpenFile creates the writer and opens the root, SavePorts and SaveRedirections
 * add their sections, and CloseFile closes the root and the file. Any Save call before OpenFile
 * hits a null writer. SavePorts picks a per-type method from each port's connectionType string.
 * Each of those writes its connection fields and then calls shared helpers that add window
 * locations, size, replay, record, termination and display settings, while display highlights go
 * out separately through SerializeDisplayHighLight.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Drawing;
using System.Xml;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace IOTester
{
    public partial class ExportPorts : IDisposable
    {
        /// <summary>
        /// Set by OpenFile; within this class only the filename property reads it back.
        /// </summary>
        private string m_filename;
        private List<Port> m_ports;
        /// <summary>
        /// Holds the array reference last passed to SaveRedirections; assigning an array does not
        /// copy it.
        /// </summary>
        private int[,] m_redirections;
        /// <summary>
        /// Created in OpenFile and closed in CloseFile; every Save method writes through it, so it
        /// must be open while they run.
        /// </summary>
        private XmlTextWriter m_writer;
        /// <summary>
        /// True from OpenFile until CloseFile; within this class only the bFileOpen property reads
        /// it.
        /// </summary>
        private bool m_bFileOpen;

        public ExportPorts()
        {
            m_ports = new List<Port>();
            m_ports.Clear();
            m_bFileOpen = false;
        }

        public void OpenFile(string filename)
        {
            m_filename = filename;

            // FileMode.Create replaces any existing file of that name, so an earlier save is lost
            // as soon as this runs. The writer owns the FileStream, and closing the writer in
            // CloseFile closes the stream too.
            m_writer = new XmlTextWriter(new FileStream(filename, FileMode.Create, FileAccess.ReadWrite), Encoding.ASCII);

            m_writer.Formatting = Formatting.Indented;
            m_writer.Indentation = 4;

            m_bFileOpen = true;

            m_writer.WriteStartDocument();
            // The root is left open here and closed by the first WriteEndElement in CloseFile, so
            // every section written between the two calls becomes its child.
            m_writer.WriteStartElement("IOTester");
        }

        /// <summary>
        /// Writes a Ports element with one child for each port whose connectionType equals one of
        /// the five exact strings below. Ports of any other type are left out without notice.
        /// </summary>
        public void SavePorts(List<Port> portsToSave)
        {
            try
            {
                // Keeps the caller's list itself, so later changes to that list show through the
                // ports property.
                m_ports = portsToSave;
                Port port;

                // Keyed by display.portID. Dictionary.Add throws on a repeated ID, which sends
                // control to the catch below before the Ports element is started.
                Dictionary<int, DisplayHighLight> dictDHL = new Dictionary<int, DisplayHighLight>();
                foreach (Port p in m_ports)
                {
                    if (p.display.displayHighLight != null)
                    {
                        dictDHL.Add(p.display.portID, p.display.displayHighLight);
                    }//if
                }//foreach
                // The highlight serializer is called only when at least one port has a highlight;
                // with none, it is not called.
                if (dictDHL.Count > 0)
                {
                    new SerializeDisplayHighLight().SerializeToXML(dictDHL);
                }//if

                m_writer.WriteStartElement("Ports");
                for (int i = 0; i < m_ports.Count; i++)
                {
                    port = m_ports[i];
                    if (port.connectionType == "Serial")
                    {
                        SaveSerialPort(port);
                    }
                    else if (port.connectionType == "TCP Client")
                    {
                        SaveTcpClientPort(port);
                    }
                    else if (port.connectionType == "TCP Server")
                    {
                        SaveTcpServerPort(port);
                    }
                    else if (port.connectionType == "UDP")
                    {
                        SaveUdpPort(port);
                    }
                    else if (port.connectionType == "UDP Multicast")
                    {
                        SaveUdpMulticastPort(port);
                    }
                }
                m_writer.WriteEndElement();
            }
            catch (Exception)
            {
                // Every exception from the try block ends here, including a duplicate highlight ID
                // or an InvalidCastException from a Save method, and the message always names
                // permissions. If the failure comes after the Ports element is opened, that
                // element is left open in the writer.
                MessageBox.Show("Could not save ports due to permission problems.", "Save last ports", MessageBoxButtons.OK);
            }

        }

        /// <summary>
        /// The cast throws InvalidCastException if ioconnection is not a SerialIO. Serial entries
        /// get the common sections plus the DTR/RTS and XOn/XOff settings that the network types do
        /// not write.
        /// </summary>
        public void SaveSerialPort(Port p)
        {
            SerialIO sio = (SerialIO)p.ioconnection;

            m_writer.WriteStartElement("Serial");
            int portid = p.portID;
            m_writer.WriteElementString("PortID", portid.ToString());
            m_writer.WriteElementString("Name", p.name);
            int nDriversIo = 0;
            // DriversIoNumber is written as 0 by every port type.
            m_writer.WriteElementString("DriversIoNumber", nDriversIo.ToString());
            m_writer.WriteElementString("COM", sio.comPort);
            int baudrate = sio.baudRate;
            m_writer.WriteElementString("BaudRate", baudrate.ToString());
            int databits = sio.dataBits;
            m_writer.WriteElementString("DataBits", databits.ToString());
            // Parity is written by enum name, for example None or Even, while the other serial
            // values are written as digits.
            m_writer.WriteElementString("Parity", sio.parity.ToString());
            int stopbits = sio.stopBits;
            m_writer.WriteElementString("StopBits", stopbits.ToString());

            SaveLocation(p);
            SaveSize(p);
            SaveProperties(p);
            SaveReplayOptions(p);
            SaveRecordOptions(p);
            SaveTermCharOptions(p);
            SaveDtrRtsOptions(p);
            SaveXOnXOff(p);
            SaveDisplayOptions(p);
            m_writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the destination IP and Port plus the local BindPort; only the UDP element carries
        /// BindPort.
        /// </summary>
        public void SaveUdpPort(Port p)
        {
            UdpIO sio = (UdpIO)p.ioconnection;

            m_writer.WriteStartElement("UDP");
            int portid = p.portID;
            m_writer.WriteElementString("PortID", portid.ToString());
            m_writer.WriteElementString("Name", p.name.ToString());
            int nDriversIo = 0;
            m_writer.WriteElementString("DriversIoNumber", nDriversIo.ToString());
            m_writer.WriteElementString("IP", sio.ip);
            int remoteport = sio.port;
            m_writer.WriteElementString("Port", remoteport.ToString());
            int bindport = sio.bindPort;
            m_writer.WriteElementString("BindPort", bindport.ToString());

            SaveLocation(p);
            SaveSize(p);
            SaveProperties(p);
            SaveReplayOptions(p);
            SaveRecordOptions(p);
            SaveTermCharOptions(p);
            SaveDisplayOptions(p);
            m_writer.WriteEndElement();
        }

        public void SaveUdpMulticastPort(Port p)
        {
            UdpMultiCastIO sio = (UdpMultiCastIO)p.ioconnection;

            m_writer.WriteStartElement("Multicast");
            int portid = p.portID;
            m_writer.WriteElementString("PortID", portid.ToString());
            m_writer.WriteElementString("Name", p.name.ToString());
            int nDriversIo = 0;
            m_writer.WriteElementString("DriversIoNumber", nDriversIo.ToString());
            // The group address and port use the same IP and Port names as the other network
            // types, so a reader can tell them apart only by the Multicast element name.
            m_writer.WriteElementString("IP", sio.grpIp);
            int remoteport = sio.grpPort;
            m_writer.WriteElementString("Port", remoteport.ToString());

            SaveLocation(p);
            SaveSize(p);
            SaveProperties(p);
            SaveReplayOptions(p);
            SaveRecordOptions(p);
            SaveTermCharOptions(p);
            SaveDisplayOptions(p);
            m_writer.WriteEndElement();
        }

        public void SaveTcpServerPort(Port p)
        {
            TcpServerIO sio = (TcpServerIO)p.ioconnection;

            m_writer.WriteStartElement("TCPServer");
            int portid = p.portID;
            m_writer.WriteElementString("PortID", portid.ToString());
            m_writer.WriteElementString("Name", p.name);
            int nDriversIo = 0;
            m_writer.WriteElementString("DriversIoNumber", nDriversIo.ToString());
            TcpServerIO server = (TcpServerIO)p.ioconnection;
            // When the connection is null, no IP element is written.
            if (server != null)
            {
                string s = server.listener.LocalEndpoint.ToString();
                int i = s.IndexOf(":");
                if (i > -1)
                {
                    s = s.Substring(0, i);
                    m_writer.WriteElementString("IP", s);
                }
                else
                {
                    m_writer.WriteElementString("IP", "0.0.0.0");
                }
            }
            int port = sio.port;
            m_writer.WriteElementString("Port", port.ToString());

            SaveLocation(p);
            SaveSize(p);
            SaveProperties(p);
            SaveReplayOptions(p);
            SaveRecordOptions(p);
            SaveTermCharOptions(p);
            SaveDisplayOptions(p);
            m_writer.WriteEndElement();
        }

        public void SaveTcpClientPort(Port p)
        {
            TcpClientIO sio = (TcpClientIO)p.ioconnection;

            m_writer.WriteStartElement("TCPClient");
            int portid = p.portID;
            m_writer.WriteElementString("PortID", portid.ToString());
            m_writer.WriteElementString("Name", p.name);
            int nDriversIo = 0;
            m_writer.WriteElementString("DriversIoNumber", nDriversIo.ToString());
            // The remote IP and port come from the fields kept in TcpClientIO.
            m_writer.WriteElementString("IP", sio.ip);
            int port = sio.port;
            m_writer.WriteElementString("Port", port.ToString());

            SaveLocation(p);
            SaveSize(p);
            SaveProperties(p);
            SaveReplayOptions(p);
            SaveRecordOptions(p);
            SaveTermCharOptions(p);
            SaveDisplayOptions(p);
            m_writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one element for each nonzero matrix entry; zero means no redirection. The element
        /// name carries the row index and the text carries the stored value, not the column index.
        /// For example, r[1,2] = 3 writes an element named Source_1 with the text Destination_3.
        /// </summary>
        public void SaveRedirections(int[,] r)
        {
            m_redirections = r;
            m_writer.WriteStartElement("Redirections");
            // Rows are also walked up to the column bound, so the matrix must be square.
            for (int source = 0; source <= r.GetUpperBound(1); source++)
            {
                for (int destination = 0; destination <= r.GetUpperBound(1); destination++)
                {
                    if (r[source, destination] != 0)
                    {
                        m_writer.WriteElementString("Source_" + System.Convert.ToString(source), "Destination_" + System.Convert.ToString(r[source, destination]));
                    }
                }
            }
            m_writer.WriteEndElement();
        }

        /// <summary>
        /// Must follow OpenFile. The first WriteEndElement closes the IOTester root,
        /// WriteEndDocument closes anything still open, and Close flushes the XML and closes the
        /// file.
        /// </summary>
        public void CloseFile()
        {
            m_writer.WriteEndElement();
            m_writer.WriteEndDocument();
            m_writer.Close();
            m_bFileOpen = false;
        }

        /// <summary>
        /// Writes the display window's position; each window helper below nests X and Y under a
        /// Location element in the same way.
        /// </summary>
        public void SaveLocation(Port p)
        {
            m_writer.WriteStartElement("Location");
            int x = p.display.Location.X;
            m_writer.WriteElementString("X", x.ToString());
            int y = p.display.Location.Y;
            m_writer.WriteElementString("Y", y.ToString());
            m_writer.WriteEndElement();
        }

        public void SaveSize(Port p)
        {
            m_writer.WriteStartElement("Size");
            int width = p.display.Size.Width;
            m_writer.WriteElementString("Width", width.ToString());
            int height = p.display.Size.Height;
            m_writer.WriteElementString("Height", height.ToString());
            m_writer.WriteEndElement();
        }

        public void SaveProperties(Port p)
        {
            // Wraps the properties window's position in a Properties element, which is why two end
            // calls are needed to close it.
            m_writer.WriteStartElement("Properties");
            m_writer.WriteStartElement("Location");
            int x = p.properties.Location.X;
            m_writer.WriteElementString("X", x.ToString());
            int y = p.properties.Location.Y;
            m_writer.WriteElementString("Y", y.ToString());
            m_writer.WriteEndElement();
            m_writer.WriteEndElement();
        }

        public void SaveReplayOptions(Port p)
        {
            // Boolean fields are written with bool.ToString, which gives True or False with a
            // capital letter. nBytes, cChar and Cycle are written as decimal numbers, so a
            // character value of 13 is stored as the text 13.
            m_writer.WriteStartElement("ReplayOptions");

            m_writer.WriteElementString("Filename", p.display.replayoptions.GetFilename());

            bool bLoop = p.display.replayoptions.GetBoolLoop();
            m_writer.WriteElementString("Loop", bLoop.ToString());

            bool T = p.display.replayoptions.GetBoolTimeTag();
            m_writer.WriteElementString("TimeTag", T.ToString());

            bool e = p.display.replayoptions.GetBoolEOL();
            m_writer.WriteElementString("EOL", e.ToString());

            bool bBytes = p.display.replayoptions.GetBoolBytes();
            m_writer.WriteElementString("Bytes", bBytes.ToString());

            int i = p.display.replayoptions.GetIntBytes(false);
            m_writer.WriteElementString("nBytes", i.ToString());

            bool b = p.display.replayoptions.GetBoolChar();
            m_writer.WriteElementString("Char", b.ToString());

            sbyte c = p.display.replayoptions.GetChar();
            m_writer.WriteElementString("cChar", c.ToString());

            int cycle = p.display.replayoptions.GetIntCycle();
            m_writer.WriteElementString("Cycle", cycle.ToString());

            m_writer.WriteStartElement("Location");
            int x = p.display.replayoptions.Location.X;
            m_writer.WriteElementString("X", x.ToString());
            int y = p.display.replayoptions.Location.Y;
            m_writer.WriteElementString("Y", y.ToString());
            m_writer.WriteEndElement();

            m_writer.WriteEndElement();
        }

        public void SaveRecordOptions(Port p)
        {
            m_writer.WriteStartElement("RecordOptions");

            // Record settings are read directly from public fields of recordoptions, while replay
            // settings come through getter methods.
            m_writer.WriteElementString("Filename", p.display.recordoptions.sFilename);

            bool bTimetag = p.display.recordoptions.bTimeTag;
            m_writer.WriteElementString("bTimeTag", bTimetag.ToString());

            bool bPortId = p.display.recordoptions.bPortId;
            m_writer.WriteElementString("bPortId", bPortId.ToString());

            bool bAscii = p.display.recordoptions.bAscii;
            m_writer.WriteElementString("bAscii", bAscii.ToString());

            bool bBinary = p.display.recordoptions.bBinary;
            m_writer.WriteElementString("bBinary", bBinary.ToString());

            bool bIot = p.display.recordoptions.bIOTlog;
            m_writer.WriteElementString("bIOTlog", bIot.ToString());

            m_writer.WriteStartElement("Location");
            int x = p.display.recordoptions.Location.X;
            m_writer.WriteElementString("X", x.ToString());
            int y = p.display.recordoptions.Location.Y;
            m_writer.WriteElementString("Y", y.ToString());
            m_writer.WriteEndElement();

            m_writer.WriteEndElement();
        }

        public void SaveDisplayOptions(Port p)
        {
            // Each flag is true when the options collection contains its keyword; for example, Hex
            // gives bHex. These flags are written in lower case, unlike the True and False from
            // bool.ToString in the other sections, so a reader of the file must accept both
            // casings.
            m_writer.WriteStartElement("DisplayOptions");

            if (p.display.options.Contains("TimeTag"))
            {
                m_writer.WriteElementString("bTimeTag", "true");
            }
            else
            {
                m_writer.WriteElementString("bTimeTag", "false");
            }

            if (p.display.options.Contains("PortID"))
            {
                m_writer.WriteElementString("bPortId", "true");
            }
            else
            {
                m_writer.WriteElementString("bPortId", "false");
            }

            if (p.display.options.Contains("Length"))
            {
                m_writer.WriteElementString("bLength", "true");
            }
            else
            {
                m_writer.WriteElementString("bLength", "false");
            }

            if (p.display.options.Contains("Content"))
            {
                m_writer.WriteElementString("bContent", "true");
            }
            else
            {
                m_writer.WriteElementString("bContent", "false");
            }

            if (p.display.options.Contains("Hex"))
            {
                m_writer.WriteElementString("bHex", "true");
            }
            else
            {
                m_writer.WriteElementString("bHex", "false");
            }

            if (p.display.options.Contains("Binary"))
            {
                m_writer.WriteElementString("bBinary", "true");
            }
            else
            {
                m_writer.WriteElementString("bBinary", "false");
            }

            if (p.display.options.Contains("ASCII"))
            {
                m_writer.WriteElementString("bAscii", "true");
            }
            else
            {
                m_writer.WriteElementString("bAscii", "false");
            }

            // Fonts and colors are stored as the text returned by their ToString.
            m_writer.WriteElementString("TimeTagFont", p.display.TimeTagFont.ToString());
            m_writer.WriteElementString("TimeTagColor", p.display.TimeTagColor.ToString());
            m_writer.WriteElementString("PortIdFont", p.display.PortIDFont.ToString());
            m_writer.WriteElementString("PortIdColor", p.display.PortIDColor.ToString());
            m_writer.WriteElementString("LengthFont", p.display.LengthFont.ToString());
            m_writer.WriteElementString("LengthColor", p.display.LengthColor.ToString());
            m_writer.WriteElementString("ContentFont", p.display.ContentFont.ToString());
            m_writer.WriteElementString("ContentColor", p.display.ContentColor.ToString());

            m_writer.WriteStartElement("Location");
            int x = p.display.displayoptions.Location.X;
            m_writer.WriteElementString("X", x.ToString());
            int y = p.display.displayoptions.Location.Y;
            m_writer.WriteElementString("Y", y.ToString());
            m_writer.WriteEndElement();

            m_writer.WriteEndElement();
        }

        /// <summary>
        /// The termination settings come from the base connection, so every port type writes them.
        /// The character is written as its signed numeric value.
        /// </summary>
        public void SaveTermCharOptions(Port p)
        {
            m_writer.WriteStartElement("Termination");

            bool b = p.ioconnection.bUseTerminationChar;
            m_writer.WriteElementString("UseTermChar", b.ToString());

            sbyte c = p.ioconnection.cTerminationChar;
            m_writer.WriteElementString("TermChar", c.ToString());

            m_writer.WriteEndElement();
        }

        /// <summary>
        /// Only serial ports call this and SaveXOnXOff. Both open an element named Connection, so a
        /// serial entry holds two sibling Connection elements.
        /// </summary>
        public void SaveDtrRtsOptions(Port p)
        {
            m_writer.WriteStartElement("Connection");

            bool usedtr = p.ioconnection.m_bUseDtr;
            m_writer.WriteElementString("UseDtr", usedtr.ToString());

            bool userts = p.ioconnection.m_bUseRts;
            m_writer.WriteElementString("UseRts", userts.ToString());

            m_writer.WriteEndElement();
        }

        public void SaveXOnXOff(Port p)
        {
            m_writer.WriteStartElement("Connection");

            bool Selected = p.ioconnection.m_bXOnXOff;
            m_writer.WriteElementString("XOnXOff", Selected.ToString());

            m_writer.WriteEndElement();
        }

        public string filename
        {
            get
            {
                return m_filename;
            }
            set
            {
                m_filename = value;
            }
        }

        public List<Port> ports
        {
            get
            {
                return m_ports;
            }
            set
            {
                m_ports = value;
            }
        }

        public int[,] redirections
        {
            get
            {
                return m_redirections;
            }
            set
            {
                m_redirections = value;
            }
        }

        /// <summary>
        /// Exposes the writer so callers can add their own content between OpenFile and CloseFile;
        /// replacing it changes the target of all later Save calls.
        /// </summary>
        public XmlTextWriter writer
        {
            get
            {
                return m_writer;
            }
            set
            {
                m_writer = value;
            }
        }

        public bool bFileOpen
        {
            get
            {
                return m_bFileOpen;
            }
            set
            {
                m_bFileOpen = value;
            }
        }
        #region IDisposable Support
        /// <summary>
        /// Cleanup runs only when called through Dispose(); with disposing false, nothing happens.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                fq();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
