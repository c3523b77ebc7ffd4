/*
 * Reads a saved port setup from an XML file and merges it into the program's live port list. A
 * caller opens the file with OpenFile, which scans it once for the highest stored PortID and sizes
 * m_remap from it. GetPorts then walks the elements and hands each port kind to its reader, and
 * GetRedirections rebuilds the source-to-destination matrix, translating ids through m_remap. Each
 * scan of the whole file ends by reopening the reader at the start, so later calls begin from the
 * top again. Helpers such as GetLocation, GetSize and GetTermination read one nested element at
 * the reader's current position and fall back to defaults when it is absent. The duplicate checks
 * and GetNextAvailablePortId look at m_currentports and m_newports together.
 */
namespace IOTester
{
    using DevExpress.XtraEditors;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO.Ports;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Xml;

    public partial class ImportPorts : IDisposable
    {
        /// <summary>
        /// Path used by every method that reopens the reader at the top of the file.
        /// </summary>
        private string m_sFilename;
        /// <summary>
        /// Ports gathered during the current import; cleared when the file is released, and
        /// appended to m_currentports at the end of GetPorts.
        /// </summary>
        private List<Port> m_newports;
        /// <summary>
        /// Ports already in use; GetPorts returns this same list instance after appending the new
        /// ones.
        /// </summary>
        private List<Port> m_currentports;
        private XmlTextReader m_reader;
        /// <summary>
        /// Guards ReleaseFile and CloseFile so the reader is closed only once per open.
        /// </summary>
        private bool m_bFileIsOpen;
        /// <summary>
        /// Indexed by a stored port id; a non-zero entry is the id GetRedirections uses in its
        /// place, and zero keeps the id as stored.
        /// </summary>
        private int[] m_remap;
        private List<string> portsNotFound;

        /// <summary>
        /// Starts with empty lists and no file open; OpenFile must run before any reading method.
        /// </summary>
        public ImportPorts()
        {
            this.m_bFileIsOpen = false;
            List<Port> list = new List<Port>();
            this.m_newports = list;
            list.Clear();
            List<Port> list2 = new List<Port>();
            this.m_currentports = list2;
            list2.Clear();
            this.portsNotFound = new List<string>();
        }

        /// <summary>
        /// Releases the file only on the disposing path; the false path does nothing.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                this.ReleaseFile();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Unlike CloseFile, this also empties m_newports, so ports read but not yet merged are
        /// dropped.
        /// </summary>
        private void ReleaseFile()
        {
            if (this.m_bFileIsOpen)
            {
                this.m_reader.Close();
                this.m_newports.Clear();
                this.m_bFileIsOpen = false;
            }
        }

        /// <summary>
        /// Sets the open flag before the scan because GetMaximumStoredPortId closes and reopens the
        /// reader, leaving it at the start of the file for GetPorts. Example: stored ids 1, 3 and 7
        /// give an eight-entry m_remap, all zero.
        /// </summary>
        public void OpenFile(string filename)
        {
            this.m_sFilename = filename;
            this.m_reader = new XmlTextReader(filename);
            // With no resolver, the reader does not fetch external resources such as a DTD named
            // in the file.
            this.m_reader.XmlResolver = null;
            this.m_bFileIsOpen = true;
            int maximumStoredPortId = this.GetMaximumStoredPortId();
            this.m_remap = new int[maximumStoredPortId + 1];
            for (int i = 0; i <= maximumStoredPortId; i++)
            {
                this.m_remap[i] = 0;
            }
        }

        /// <summary>
        /// Keeps m_newports, unlike ReleaseFile.
        /// </summary>
        public void CloseFile()
        {
            if (this.m_bFileIsOpen)
            {
                this.m_reader.Close();
                this.m_bFileIsOpen = false;
            }
        }

        public List<Port> GetPorts()
        {
            // Building the form runs GetMaximumStoredPortId, which also rewinds the reader, so the
            // loop below starts at the top of the file; the bar's maximum is the highest stored
            // id.
            progressBarForm form = new progressBarForm(this.GetMaximumStoredPortId(), 0, 0);
            try
            {
                form.StartProgressBar();
                while (this.m_reader.Read())
                {
                    // Only start nodes are matched, so the closing tag of a port element does not
                    // trigger a second read.
                    if (this.m_reader.NodeType != XmlNodeType.EndElement)
                    {
                        if (this.m_reader.Name == "Serial")
                        {
                            // Steps past the port's start tag so the matching reader begins on its
                            // first child.
                            this.m_reader.Read();
                            this.GetSerialPort();
                            // One step of the bar per port element read.
                            form.Value++;
                        }
                        else if (this.m_reader.Name == "TCPClient")
                        {
                            this.m_reader.Read();
                            this.GetTcpClientPort();
                            form.Value++;
                        }
                        else if (this.m_reader.Name == "TCPServer")
                        {
                            this.m_reader.Read();
                            this.GetTcpServerPort();
                            form.Value++;
                        }
                        else if (this.m_reader.Name == "UDP")
                        {
                            this.m_reader.Read();
                            this.GetUdpPort();
                            form.Value++;
                        }
                        else if (this.m_reader.Name == "Multicast")
                        {
                            this.m_reader.Read();
                            this.GetUdpMulticastPort();
                            form.Value++;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // Whatever the loop left in m_newports is appended, including when an exception
            // stopped the scan early.
            this.m_currentports.AddRange(this.m_newports);
            form.EndProgressBar();
            return this.m_currentports;
        }

        public int[,] GetRedirections()
        {
            int index;
            // Drops the reader left by GetPorts and opens a fresh one, so redirections are read
            // from the top wherever the reader was.
            if (this.m_reader != null)
            {
                this.m_reader.Close();
            }
            this.m_reader = new XmlTextReader(this.m_sFilename);
            this.m_reader.XmlResolver = null;
            // The Source_ elements are read one after the other, so the indentation between them
            // must not stand in the way.
            this.m_reader.WhitespaceHandling = WhitespaceHandling.None;
            // Sized by the ids in the merged lists, not by stored ids. A cell [s, d] holding d
            // marks a link from s to d, and zero means no link.
            int[,] numArray = new int[this.GetMaximumPortId() + 1, this.GetMaximumPortId() + 1];
            for (int i = 0; i <= numArray.GetUpperBound(1); i++)
            {
                for (int j = 0; j <= numArray.GetUpperBound(1); j++)
                {
                    numArray[i, j] = 0;
                }
            }
            try
            {
                while (this.m_reader.Read())
                {
                    if (this.m_reader.Name == "Redirections")
                    {
                        this.m_reader.Read();
                        int num4 = this.GetMaximumPortId() + 1;
                        // Tries ids in ascending order, and a Source_k element is consumed only
                        // while k is the current index. Source_ elements must therefore appear in
                        // ascending id order, or later ones are skipped.
                        for (int k = 0; k < num4; k++)
                        {
                            index = k;
                            // Repeated Source_k elements, one per destination, are all consumed
                            // here; each ReadElementString moves the reader to the next node.
                            while (this.m_reader.Name == ("Source_" + Convert.ToString(index)))
                            {
                                string str = this.m_reader.ReadElementString("Source_" + Convert.ToString(index));
                                // The destination id is the text after the first underscore, so
                                // "Port_12" gives 12; text with no underscore is parsed whole.
                                int startIndex = str.IndexOf('_') + 1;
                                int length = str.Length - startIndex;
                                int num2 = Convert.ToInt16(str.Substring(startIndex, length));
                                int source = index;
                                // Example: m_remap[2] = 9 and m_remap[5] = 0 turn a stored link 2
                                // → 5 into cell [9, 5] = 5.
                                if (this.m_remap[source] != 0)
                                {
                                    source = this.m_remap[source];
                                }
                                if (this.m_remap[num2] != 0)
                                {
                                    num2 = this.m_remap[num2];
                                }
                                numArray[source, num2] = num2;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // An exception, for instance an id beyond the bounds of m_remap or of the matrix, ends
            // parsing, and the links set so far are returned.
            return numArray;
        }

        /// <summary>
        /// Expects the reader on a Location element with X then Y children. A missing element
        /// yields (0, 0), while a non-numeric value or one outside the Int16 range throws to the
        /// caller.
        /// </summary>
        public Point GetLocation()
        {
            int y;
            int x;
            try
            {
                this.m_reader.ReadStartElement("Location");
                x = Convert.ToInt16(this.m_reader.ReadElementString("X"));
                y = Convert.ToInt16(this.m_reader.ReadElementString("Y"));
                this.m_reader.ReadEndElement();
            }
            catch (XmlException)
            {
                x = 0;
                y = 0;
            }
            Point point = new Point(x, y);
            return point;
        }

        /// <summary>
        /// Same pattern as GetLocation, with a fixed fallback size when the Size element is
        /// missing.
        /// </summary>
        public Size GetSize()
        {
            int num;
            int num2;
            try
            {
                this.m_reader.ReadStartElement("Size");
                num2 = Convert.ToInt16(this.m_reader.ReadElementString("Width"));
                num = Convert.ToInt16(this.m_reader.ReadElementString("Height"));
                this.m_reader.ReadEndElement();
            }
            catch (XmlException)
            {
                num2 = 0x2d7;
                num = 0x210;
            }
            Size size = new Size(num2, num);
            return size;
        }

        /// <summary>
        /// Matching is case-sensitive; null or any other text gives Parity.None.
        /// </summary>
        public Parity GetParity(string s)
        {
            if (s == "Odd")
            {
                return Parity.Odd;
            }
            if (s == "Even")
            {
                return Parity.Even;
            }
            if (s == "Mark")
            {
                return Parity.Mark;
            }
            if (s == "Space")
            {
                return Parity.Space;
            }
            return Parity.None;
        }

        /// <summary>
        /// Returns 0 when both lists are empty.
        /// </summary>
        public int GetMaximumPortId()
        {
            int portID = 0;
            foreach (Port port in this.m_currentports)
            {
                if (port.portID > portID)
                {
                    portID = port.portID;
                }
            }
            foreach (Port port2 in this.m_newports)
            {
                if (port2.portID > portID)
                {
                    portID = port2.portID;
                }
            }
            return portID;
        }

        /// <summary>
        /// Reads every PortID text to the end of the file; a value that does not parse stops the
        /// scan with the maximum found so far. The finally block reopens the reader at the start,
        /// so calling this moves the caller's reading position back to the top.
        /// </summary>
        public int GetMaximumStoredPortId()
        {
            int portid = 0;
            try
            {
                while (this.m_reader.Read())
                {
                    if (this.m_reader.Name == "PortID")
                    {
                        int num2 = Convert.ToInt32(this.m_reader.ReadString());
                        if (num2 > portid)
                        {
                            portid = num2;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                this.m_reader.Close();
                this.m_reader = new XmlTextReader(this.m_sFilename);
                this.m_reader.XmlResolver = null;
            }
            return portid;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool addressAlreadyExists(string comport)
        {
            foreach (Port port in this.m_currentports.ToArray())
            {
                if ((port.connectionType == "Serial") && (((SerialIO) port.ioconnection).comPort == comport))
                {
                    return true;
                }
            }
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool addressAlreadyExists(string ip, int port)
        {
            foreach (Port port2 in this.m_currentports.ToArray())
            {
                if (port2.connectionType == "TCP Client")
                {
                    TcpClientIO ioconnection = (TcpClientIO) port2.ioconnection;
                    if ((ioconnection.ip == ip) && (ioconnection.port == port))
                    {
                        return true;
                    }
                }
                else if (port2.connectionType == "UDP")
                {
                    UdpIO udpio2 = (UdpIO) port2.ioconnection;
                    if ((udpio2.ip == ip) && (udpio2.port == port))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool portIdAlreadyExists(int portId)
        {
            bool flag = false;
            foreach (Port port in this.m_currentports)
            {
                if (port.portID == portId)
                {
                    flag = true;
                }
            }
            foreach (Port port2 in this.m_newports)
            {
                if (port2.portID == portId)
                {
                    flag = true;
                }
            }
            return flag;
        }

        /// <summary>
        /// Returns the smallest positive id not in use: with ids 1, 2 and 4 taken it returns 3, and
        /// with id 1 free it returns 1.
        /// </summary>
        public int GetNextAvailablePortId()
        {
            int num = 1;
            if (this.portIdAlreadyExists(1))
            {
                do
                {
                    num++;
                }
                while (this.portIdAlreadyExists(num));
            }
            return num;
        }

        /// <summary>
        /// Disposes the display of every matching serial port; the method itself leaves the port in
        /// m_currentports.
        /// </summary>
        public void RemovePort(string comport)
        {
            foreach (Port port in this.m_currentports.ToArray())
            {
                if ((port.connectionType == "Serial") && (((SerialIO) port.ioconnection).comPort == comport))
                {
                    port.display.Dispose();
                }
            }
        }

        /// <summary>
        /// A TCP Server entry matches on port alone and ignores the ip argument; TCP Client, UDP
        /// and UDP Multicast entries need both ip and port to match.
        /// </summary>
        public void RemovePort(string ip, int port)
        {
            foreach (Port port2 in this.m_currentports.ToArray())
            {
                if (port2.connectionType == "TCP Client")
                {
                    TcpClientIO ioconnection = (TcpClientIO) port2.ioconnection;
                    if ((ioconnection.ip == ip) && (ioconnection.port == port))
                    {
                        port2.display.Dispose();
                    }
                }
                if (port2.connectionType == "TCP Server")
                {
                    if (((TcpServerIO) port2.ioconnection).port == port)
                    {
                        port2.display.Dispose();
                    }
                    continue;
                }
                if (port2.connectionType == "UDP")
                {
                    UdpIO udpio2 = (UdpIO) port2.ioconnection;
                    if ((udpio2.ip == ip) && (udpio2.port == port))
                    {
                        port2.display.Dispose();
                    }
                    continue;
                }
                if (port2.connectionType == "UDP Multicast")
                {
                    UdpMultiCastIO eio = (UdpMultiCastIO) port2.ioconnection;
                    if ((eio.ip == ip) && (eio.port == port))
                    {
                        port2.display.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Expects a Termination element with UseTermChar and TermChar children; any failure, parse
        /// errors included, gives false and 10. The TermChar text is parsed as Int16 and then
        /// narrowed to sbyte.
        /// </summary>
        public void GetTermination(ref bool bUseTerm, ref sbyte cTerm)
        {
            try
            {
                this.m_reader.ReadStartElement("Termination");
                bUseTerm = Convert.ToBoolean(this.m_reader.ReadElementString("UseTermChar"));
                cTerm = (sbyte) Convert.ToInt16(this.m_reader.ReadElementString("TermChar"));
                this.m_reader.ReadEndElement();
            }
            catch (Exception)
            {
                bUseTerm = false;
                cTerm = 10;
            }
        }

        /// <summary>
        /// Reads UseDtr and UseRts from one Connection element. Only an XmlException resets both to
        /// false, so a value that is not a boolean throws to the caller.
        /// </summary>
        public unsafe void GetDtrRts(bool* bDtr, bool* bRts)
        {
            try
            {
                this.m_reader.ReadStartElement("Connection");
                *bDtr = Convert.ToBoolean(this.m_reader.ReadElementString("UseDtr"));
                *bRts = Convert.ToBoolean(this.m_reader.ReadElementString("UseRts"));
                this.m_reader.ReadEndElement();
            }
            catch (XmlException)
            {
                *bDtr = false;
                *bRts = false;
            }
        }

        /// <summary>
        /// Consumes a whole Connection element, as GetDtrRts does, so each call reads the next
        /// Connection element at the reader's position.
        /// </summary>
        public unsafe void GetXOnXOff(bool* bXOnXOff)
        {
            try
            {
                this.m_reader.ReadStartElement("Connection");
                *bXOnXOff = Convert.ToBoolean(this.m_reader.ReadElementString("XOnXOff"));
                this.m_reader.ReadEndElement();
            }
            catch (XmlException)
            {
                *bXOnXOff = false;
            }
        }

        public string filename
        {
            get
            {
                return this.m_sFilename;
            }
            set
            {
                this.m_sFilename = value;
            }
        }

        public List<Port> newports
        {
            get
            {
                return this.m_newports;
            }
            set
            {
                this.m_newports = value;
            }
        }

        public List<string> PortsNotFound
        {
            get
            {
                return this.portsNotFound;
            }
            set
            {
                this.portsNotFound = value;
            }
        }

        public List<Port> currentports
        {
            get
            {
                return this.m_currentports;
            }
            set
            {
                this.m_currentports = value;
            }
        }

        /// <summary>
        /// Setting this replaces the table GetRedirections consults; its length must exceed every
        /// source and destination id read there.
        /// </summary>
        public int[] remap
        {
            get
            {
                return this.m_remap;
            }
            set
            {
                this.m_remap = value;
            }
        }

        public XmlTextReader reader
        {
            get
            {
                return this.m_reader;
            }
            set
            {
                this.m_reader = value;
            }
        }
    }
}
