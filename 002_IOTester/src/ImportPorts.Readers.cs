/*
 * Rebuilds saved ports from an XML reader that is positioned inside a port element. It reads that
 * element's children strictly in sequence, because each ReadElementString call needs the current
 * element to have the given name and then moves past it. Each reader pulls the address fields,
 * frees that address, and creates the port and its display through NewPort. It then fills in the
 * window, dialog and display settings before it tries to connect. Connected ports collect in
 * m_newports, renumbered ids in m_remap, and absent COM names in portsNotFound; ParseFont and
 * ParseColor turn saved font and colour text back into objects.
 */
namespace IOTester
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.IO.Ports;
    using System.Text.RegularExpressions;

    public partial class ImportPorts
    {
        /// <summary>
        /// Each reader starts just inside its port element, reads it in the order ExportPorts
        /// writes it, and connects a new port with its window, dialogs and display options as
        /// saved. A port already open at the same address is closed first; a port whose id is taken
        /// gets the next free one, noted in m_remap. A serial port missing on this machine goes to
        /// PortsNotFound; a port that does not connect is dropped.
        /// </summary>
        public unsafe void GetSerialPort()
        {
            // Convert.ToInt32 throws FormatException on text that is not a whole number, and
            // nothing in this method catches it.
            int storedId = Convert.ToInt32(this.m_reader.ReadElementString("PortID"));
            string name = this.m_reader.ReadElementString("Name");
            // Read only to step past the element; its value is not kept.
            this.m_reader.ReadElementString("DriversIoNumber");
            string comport = this.m_reader.ReadElementString("COM");
            int baudrate = Convert.ToInt32(this.m_reader.ReadElementString("BaudRate"));
            int databits = Convert.ToInt32(this.m_reader.ReadElementString("DataBits"));
            Parity parity = this.GetParity(this.m_reader.ReadElementString("Parity"));
            int stopbits = Convert.ToInt32(this.m_reader.ReadElementString("StopBits"));
            // Called before the new port is created, so the COM name is freed by the time
            // SetProperties tries to open it.
            this.RemovePort(comport);
            Port port = this.NewPort(storedId);
            this.GetWindow(port);
            bool bUseTerm = false;
            // Both locals start with these values and keep them unless GetTermination assigns
            // through its ref parameters.
            sbyte cTerm = 10;
            this.GetTermination(ref bUseTerm, ref cTerm);
            bool bDtr = false, bRts = false, bXOnXOff = false;
            // The addresses of stack locals are passed, which is why the method is unsafe; the
            // locals stay in place for the whole call.
            this.GetDtrRts(&bDtr, &bRts);
            this.GetXOnXOff(&bXOnXOff);
            // The remaining elements are all read before the COM check below, so even a dropped
            // port leaves the reader at the end of its own element, ready for the next port.
            this.GetDisplayOptions(port);

            // GetPortNames lists the serial ports present now; IndexOf compares strings exactly,
            // so "com3" does not match "COM3".
            if (Array.IndexOf(SerialPort.GetPortNames(), comport) < 0)
            {
                this.portsNotFound.Add(comport);
                this.DropPort(port);
                return;
            }
            // This SetProperties overload shows a message and returns false when opening the port
            // throws; KeepPort then disposes the port.
            this.KeepPort(port, port.SetProperties(name, comport, baudrate, databits, parity, stopbits, bUseTerm, cTerm, bDtr, bRts, bXOnXOff));
        }

        public void GetTcpClientPort()
        {
            this.GetNetworkPort("TCP Client", false);
        }

        public void GetTcpServerPort()
        {
            this.GetNetworkPort("TCP Server", false);
        }

        public void GetUdpPort()
        {
            // Only a plain UDP port has a BindPort element; the other three types pass false, so
            // no BindPort is read for them.
            this.GetNetworkPort("UDP", true);
        }

        public void GetUdpMulticastPort()
        {
            this.GetNetworkPort("UDP Multicast", false);
        }

        private void GetNetworkPort(string type, bool hasBindPort)
        {
            int storedId = Convert.ToInt32(this.m_reader.ReadElementString("PortID"));
            string name = this.m_reader.ReadElementString("Name");
            this.m_reader.ReadElementString("DriversIoNumber");
            string ip = this.m_reader.ReadElementString("IP");
            int number = Convert.ToInt32(this.m_reader.ReadElementString("Port"));
            // Without that element the bind port copies the port number: a TCP client saved with
            // Port 502 gets bindPort 502.
            int bindPort = hasBindPort ? Convert.ToInt32(this.m_reader.ReadElementString("BindPort")) : number;
            this.RemovePort(ip, number);
            Port port = this.NewPort(storedId);
            this.GetWindow(port);
            bool bUseTerm = false;
            sbyte cTerm = 10;
            this.GetTermination(ref bUseTerm, ref cTerm);
            this.GetDisplayOptions(port);
            // This overload first asks OnCheckAddress whether the type, IP and port are already
            // taken, and returns false if so, which drops the port here as well.
            this.KeepPort(port, port.SetProperties(type, name, ip, number, bindPort, bUseTerm, cTerm));
        }

        /// <summary>
        /// Keeps the saved id when it is free; otherwise takes the next free id and records the
        /// change. For example, if saved id 3 is in use and 5 is free, the port gets 5 and
        /// m_remap[3] = 5. Ids that were kept get no entry.
        /// </summary>
        private Port NewPort(int storedId)
        {
            int portId = storedId;
            if (this.portIdAlreadyExists(portId))
            {
                portId = this.GetNextAvailablePortId();
                this.m_remap[storedId] = portId;
            }
            Port port = new Port(portId);
            // The display must exist before GetWindow and GetDisplayOptions write into
            // port.display.
            port.CreateDisplay();
            return port;
        }

        private void KeepPort(Port port, bool connected)
        {
            if (connected)
                this.m_newports.Add(port);
            else
                this.DropPort(port);
        }

        private void DropPort(Port port)
        {
            // The port is disposed before its display; both were created in NewPort.
            port.Dispose();
            port.display.Dispose();
        }

        /// <summary>
        /// Location, Size, Properties, ReplayOptions and RecordOptions.
        /// </summary>
        private void GetWindow(Port port)
        {
            Display display = port.display;
            display.Location = this.GetLocation();
            display.Size = this.GetSize();
            // The Properties element wraps only the previous location of the properties dialog.
            this.m_reader.ReadStartElement("Properties");
            port.properties.PrevLocation = this.GetLocation();
            this.m_reader.ReadEndElement();

            ReplayOptionsForm replay = display.replayoptions;
            this.m_reader.ReadStartElement("ReplayOptions");
            replay.sSourceFile = this.m_reader.ReadElementString("Filename");
            replay.bUseRepeat = Convert.ToBoolean(this.m_reader.ReadElementString("Loop"));
            replay.bUseTimeTag = Convert.ToBoolean(this.m_reader.ReadElementString("TimeTag"));
            replay.bUseCRLF = Convert.ToBoolean(this.m_reader.ReadElementString("EOL"));
            replay.bUseBytes = Convert.ToBoolean(this.m_reader.ReadElementString("Bytes"));
            replay.nBytes = Convert.ToInt32(this.m_reader.ReadElementString("nBytes"));
            replay.bUseChar = Convert.ToBoolean(this.m_reader.ReadElementString("Char"));
            // cChar is saved as a decimal number; it is read through Int16 and then narrowed to
            // sbyte.
            replay.cEolChar = (sbyte)Convert.ToInt16(this.m_reader.ReadElementString("cChar"));
            replay.nCycleTime = Convert.ToInt32(this.m_reader.ReadElementString("Cycle"));
            replay.PrevLocation = this.GetLocation();
            this.m_reader.ReadEndElement();
            replay.SetProperties();

            RecordForm record = display.recordoptions;
            this.m_reader.ReadStartElement("RecordOptions");
            record.sFilename = this.m_reader.ReadElementString("Filename");
            record.bTimeTag = Convert.ToBoolean(this.m_reader.ReadElementString("bTimeTag"));
            record.bPortId = Convert.ToBoolean(this.m_reader.ReadElementString("bPortId"));
            record.bAscii = Convert.ToBoolean(this.m_reader.ReadElementString("bAscii"));
            record.bBinary = Convert.ToBoolean(this.m_reader.ReadElementString("bBinary"));
            record.bIOTlog = Convert.ToBoolean(this.m_reader.ReadElementString("bIOTlog"));
            record.PrevLocation = this.GetLocation();
            this.m_reader.ReadEndElement();
            record.SetProperties();
        }

        /// <summary>
        /// The seven flags become the display's option names; fonts and colours come back from the
        /// text that Font.ToString and Color.ToString wrote.
        /// </summary>
        private void GetDisplayOptions(Port port)
        {
            // flags and names are parallel: a true flags[i] adds names[i]. The flags must appear
            // in the file in this order. For example, if only bTimeTag and bHex are true, the
            // result is ["TimeTag", "Hex"].
            string[] flags = { "bTimeTag", "bPortId", "bLength", "bContent", "bHex", "bBinary", "bAscii" };
            string[] names = { "TimeTag", "PortID", "Length", "Content", "Hex", "Binary", "ASCII" };
            this.m_reader.ReadStartElement("DisplayOptions");
            List<string> options = new List<string>();
            for (int index = 0; index < flags.Length; index++)
            {
                if (Convert.ToBoolean(this.m_reader.ReadElementString(flags[index])))
                    options.Add(names[index]);
            }
            Font timeTagFont = ParseFont(this.m_reader.ReadElementString("TimeTagFont"));
            Color timeTagColor = ParseColor(this.m_reader.ReadElementString("TimeTagColor"));
            Font portIdFont = ParseFont(this.m_reader.ReadElementString("PortIdFont"));
            Color portIdColor = ParseColor(this.m_reader.ReadElementString("PortIdColor"));
            Font lengthFont = ParseFont(this.m_reader.ReadElementString("LengthFont"));
            Color lengthColor = ParseColor(this.m_reader.ReadElementString("LengthColor"));
            Font contentFont = ParseFont(this.m_reader.ReadElementString("ContentFont"));
            Color contentColor = ParseColor(this.m_reader.ReadElementString("ContentColor"));
            // The options dialog's own location is the last child and is read before the end tag.
            Point location = this.GetLocation();
            this.m_reader.ReadEndElement();

            Display display = port.display;
            // SetParameters takes a font and colour pair for each field, while ApplyDisplayOptions
            // takes all the fonts and then all the colours, so the argument order differs between
            // these two calls.
            display.displayoptions.SetParameters(options, timeTagFont, timeTagColor, portIdFont, portIdColor, lengthFont, lengthColor, contentFont, contentColor);
            display.ApplyDisplayOptions(options, timeTagFont, portIdFont, lengthFont, contentFont, timeTagColor, portIdColor, lengthColor, contentColor);
            display.displayoptions.PrevLocation = location;
        }

        /// <summary>
        /// "[Font: Name=Arial, Size=8.25, Units=3, GdiCharSet=0, GdiVerticalFont=False]", the size
        /// in this machine's number format.
        /// </summary>
        internal static Font ParseFont(string text)
        {
            // The greedy groups still split correctly because each one is followed by a fixed
            // label. "Name=Arial, Size=8.25, Units=3, ..." gives "Arial", "8.25" and 3, which as a
            // GraphicsUnit is Point. The style is always Regular, because it is not read.
            Match match = Regex.Match(text, @"Name=(.*), Size=(.*), Units=(\d+)");
            if (!match.Success)
                return System.Windows.Forms.Control.DefaultFont;
            return new Font(match.Groups[1].Value, float.Parse(match.Groups[2].Value, CultureInfo.CurrentCulture), FontStyle.Regular, (GraphicsUnit)int.Parse(match.Groups[3].Value));
        }

        /// <summary>
        /// "Color [A=255, R=0, G=128, B=0]", or a named colour as in "Color [Black]".
        /// </summary>
        internal static Color ParseColor(string text)
        {
            Match argb = Regex.Match(text, @"A=(\d+), R=(\d+), G=(\d+), B=(\d+)");
            if (argb.Success)
                return Color.FromArgb(int.Parse(argb.Groups[1].Value), int.Parse(argb.Groups[2].Value), int.Parse(argb.Groups[3].Value), int.Parse(argb.Groups[4].Value));
            Match named = Regex.Match(text, @"\[(\w+)\]");
            // "Color [Black]" gives the named colour Black; "Color [Empty]" or text with no
            // bracketed word gives Color.Empty.
            return named.Success && named.Groups[1].Value != "Empty" ? Color.FromName(named.Groups[1].Value) : Color.Empty;
        }
    }
}
