/*
 * A dialog that collects the settings for one serial or network port and passes them to
 * subscribers through events. The constructor picks the default selections. SetParameters fills
 * the controls from an existing connection. When OK is pressed, the designer half validates the
 * input with CheckSerialAddress or CheckNetworkAddress and then raises OnConnectSerial or
 * OnConnectNetwork; a true return sets DialogResult to OK. GetParity and GetTerminationChar turn
 * control contents into the values those events carry. Two shared lists feed the address combo:
 * m_lSerialCmb for serial ports and m_NIC for TCP Server addresses.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;

namespace IOTester
{
    public partial class PropertiesForm : Form
    {
        /// <summary>
        /// Set to (0,0) by the constructor and otherwise only read or written through PrevLocation.
        /// </summary>
        protected System.Drawing.Point m_PrevLocation;
        /// <summary>
        /// Port names that SetCmbBox loads into comboxCOM whenever "Serial" is selected; callers
        /// replace it through propSerialList.
        /// </summary>
        private List<string> m_lSerialCmb = new List<string>();
        /// <summary>
        /// RemovePort appends every name it is given here, even when that name was not in
        /// comboxCOM.
        /// </summary>
        public List<string> removedPorts = new List<string>();
        /// <summary>
        /// Refilled by InitNIC with distinct IPv4 unicast addresses of interfaces that are up and
        /// not loopback.
        /// </summary>
        private List<IPAddress> m_NIC = new List<IPAddress>();
        public event workerFinishedHandler OnWorkerFinished;
        public event cancelHandler OnCancel;
        public event connectSerialHandler OnConnectSerial;
        public event connectNetworkHandler OnConnectNetwork;

        /// <summary>
        /// The handler is copied into a local first, so an unsubscribe between the null check and
        /// the call cannot null it out. Returns false when there are no subscribers.
        /// </summary>
        protected bool raise_OnWorkerFinished()
        {
            workerFinishedHandler handler = OnWorkerFinished;
            if (handler != null)
            {
                return handler();
            }
            return false;
        }

        /// <summary>
        /// Reached from the Cancel button and from FormClosing, so closing the dialog by any route
        /// notifies subscribers.
        /// </summary>
        protected void raise_OnCancel()
        {
            cancelHandler handler = OnCancel;
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// With no subscriber this returns false, and btnOk_Click then sets DialogResult to None so
        /// the dialog stays open.
        /// </summary>
        protected bool raise_OnConnectSerial(string name, string comport, int baudrate, int databits, Parity parity, int stopbits, bool bTermChar, sbyte cTermChar, bool bDtr, bool bRts, bool bXOnXOff)
        {
            connectSerialHandler handler = OnConnectSerial;
            if (handler != null)
            {
                return handler(name, comport, baudrate, databits, parity, stopbits, bTermChar, cTermChar, bDtr, bRts, bXOnXOff);
            }
            return false;
        }

        /// <summary>
        /// A false result leaves DialogResult untouched in btnOk_Click, so the dialog stays open
        /// for correction.
        /// </summary>
        protected bool raise_OnConnectNetwork(string type, string name, string ip, int port, int bindPort, bool bTermChar, sbyte cTermChar)
        {
            connectNetworkHandler handler = OnConnectNetwork;
            if (handler != null)
            {
                return handler(type, name, ip, port, bindPort, bTermChar, cTermChar);
            }
            return false;
        }

        public PropertiesForm()
        {
            // Must run first because every field used below is created here.
            InitializeComponent();

            // Index 0 is "LF", so the default termination code is 10.
            cmbTermChar.SelectedIndex = 0;

            // Selecting index 0 ("Serial") fires comboxConnectTo_SelectedIndexChanged. That
            // handler runs the serial layout and loads comboxCOM from m_lSerialCmb, which is still
            // the empty list from the field initializer at this point.
            comboxConnectTo.SelectedIndex = 0;
            // Index 6 of the designer list is "9600".
            comboxBaudRate.SelectedIndex = 6;

            comboxParity.SelectedIndex = 0;
            System.Drawing.Point p1 = new System.Drawing.Point(0, 0);
            m_PrevLocation = p1;
            removedPorts = new List<string>();
            bool flag;
            // chkTermChar starts unchecked, so the termination combo starts disabled until
            // chkTermChar_Click enables it.
            if (this.chkTermChar.Checked)
            {
                flag = true;
            }
            else
            {
                flag = false;
            }
            this.cmbTermChar.Enabled = flag;
            // Replaces the lists after the index change above has already read them; subscribers
            // fill m_lSerialCmb later through propSerialList.
            this.m_lSerialCmb = new List<string>();
            this.m_NIC = new List<IPAddress>();

        }

        /// <summary>
        /// The list is only read, never reassigned, despite being passed by ref.
        /// BeginUpdate/EndUpdate batch the repaint. A null list leaves the combo empty; a non-empty
        /// list selects its first name.
        /// </summary>
        public void SetCmbBox(ref List<string> cmb)
        {
            comboxCOM.BeginUpdate();
            comboxCOM.Items.Clear();
            List<string> cmbList = cmb;
            if (cmbList != null)
            {
                foreach (string portName in cmbList)
                {
                    comboxCOM.Items.Add(portName);
                }
            }

            comboxCOM.EndUpdate();

            if (cmbList != null)
            {
                if (comboxCOM.Items.Count > 0)
                {
                    comboxCOM.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Returns true only when every check below passes; each failure returns false immediately.
        /// </summary>
        public bool CheckSerialAddress()
        {
            bool check = true;

            if (this.comboxConnectTo.Text.Equals("Serial") == false)
                return false;

            // Needs a selected item; btnOk_Click calls this only when comboxCOM has items, and
            // SetCmbBox then selects the first.
            if (this.comboxCOM.Items.Contains(this.comboxCOM.SelectedItem.ToString()) == false)
                return false;

            try
            {
                Int32.Parse(this.comboxBaudRate.Text);
            }
            catch (Exception)
            {
                check = false;
                return false;
            }
            // Round-trips the text through an int, so "9600" passes but text outside the designer
            // list fails.
            if (this.comboxBaudRate.Items.Contains(Int32.Parse(this.comboxBaudRate.Text).ToString()) == false)
            {
                check = false;
                return false;
            }

            try
            {
                Int32.Parse(numDataBits.Text);
            }
            catch (Exception)
            {
                check = false;
                return false;
            }
            // The 5–8 range matches the numDataBits Minimum and Maximum.
            if (Int32.Parse(numDataBits.Text) < 5 || Int32.Parse(numDataBits.Text) > 8)
            {
                check = false;
                return false;
            }

            // Accepts exactly the five designer items; GetParity maps them to the Parity enum.
            if (comboxParity.Text.Equals("Odd") == false && comboxParity.Text.Equals("Even") == false && comboxParity.Text.Equals("None") == false && comboxParity.Text.Equals("Mark") == false && comboxParity.Text.Equals("Space") == false)
            {
                return false;
            }

            try
            {
                Int32.Parse(numStopBits.Text);
            }
            catch (Exception)
            {
                check = false;
                return false;
            }
            // Int32.Parse rejects any non-integer text, so only 1 or 2 pass.
            if (Int32.Parse(numStopBits.Text) < 1 || Int32.Parse(numStopBits.Text) > 2)
            {
                check = false;
                return false;
            }


            return check;
        }

        /// <summary>
        /// Only the four network types pass the first check; "Serial" returns false.
        /// </summary>
        public bool CheckNetworkAddress()
        {
            string text = comboxConnectTo.Text;
            if ((text != "UDP") && (text != "TCP Server") && (text != "TCP Client") && (text != "UDP Multicast"))
            {
                return false;
            }

            // Plain UDP skips this parse, so any txtIP text is accepted for it. For TCP Server,
            // btnOk_Click copies the chosen address into txtIP only after this method returns
            // true.
            if ((text.Equals("TCP Server") || (text == "TCP Client") || (text == "UDP Multicast")))
            {
                try
                {
                    IPAddress ip1 = IPAddress.Parse(this.txtIP.Text);
                }
                catch (Exception)
                {
                    return false;
                }
            }

            if (text.Equals("UDP Multicast"))
            {

                // IPAddress.Parse also accepts shorter forms, so the four-part split is checked
                // separately.
                char[] delimiter = ".".ToCharArray();
                string[] splitIP = this.txtIP.Text.Split(delimiter);
                if (splitIP.Length != 4)
                {
                    return false;
                }

                if (Convert.ToInt32(splitIP[0]) >= 224 && Convert.ToInt32(splitIP[0]) <= 239)
                {
                    if ((Convert.ToInt32(splitIP[0]) == 224) && (Convert.ToInt32(splitIP[1]) == 0) && (Convert.ToInt32(splitIP[2]) < 1))
                        return false;
                }
                else
                    return false;
            }
            // The port must be 20–65535; numPort already caps at 65535, so in effect this rejects
            // 0–19. The default 1001 passes.
            return (((Convert.ToInt32(this.numPort.Value) >= 20) && (Convert.ToInt32(this.numPort.Value) <= 0xffff)) ? true : false);
        }

        /// <summary>
        /// comboxConnectTo and comboxCOM are DropDownList combos, so setting Text only selects an
        /// existing matching item. Switching to "Serial" also fires the layout handler.
        /// </summary>
        public void InitSerialParameters()
        {
            txtName.Text = "Port";
            comboxConnectTo.Text = "Serial";
            comboxCOM.Text = "COM1";
            comboxBaudRate.Text = "9600";
            numDataBits.Text = "8";
            comboxParity.Text = "None";
            numStopBits.Text = "1";
            chkTermChar.Checked = false;
            chkDtr.Checked = false;
            chkRts.Checked = false;
            chkXonXoff.Checked = false;
        }

        /// <summary>
        /// Called from the "UDP" branch of the layout handler. Setting Text to "UDP" there does not
        /// change the index, so the handler does not run again.
        /// </summary>
        public void InitNetworkParameters()
        {
            txtName.Text = "Port";
            comboxConnectTo.Text = "UDP";
            txtIP.Text = "255.255.255.255";
            numPort.Text = "1001";
            chkTermChar.Checked = false;
        }

        public System.Drawing.Point PrevLocation
        {
            get
            {
                return m_PrevLocation;
            }
            set
            {
                m_PrevLocation = value;
            }
        }

        /// <summary>
        /// The setters of these control properties only swap the field reference; the new control
        /// is not added to the form's Controls.
        /// </summary>
        public TextBox tName
        {
            get
            {
                return txtName;
            }
            set
            {
                txtName = value;
            }
        }

        public ComboBox cbConnectTo
        {
            get
            {
                return comboxConnectTo;
            }
            set
            {
                comboxConnectTo = value;
            }
        }

        public ComboBox cbCOM
        {
            get
            {
                return comboxCOM;
            }
            set
            {
                comboxCOM = value;
            }
        }

        public ComboBox cbBaudRate
        {
            get
            {
                return comboxBaudRate;
            }
            set
            {
                comboxBaudRate = value;
            }
        }

        public NumericUpDown nDataBits
        {
            get
            {
                return numDataBits;
            }
            set
            {
                numDataBits = value;
            }
        }

        public ComboBox cbParity
        {
            get
            {
                return comboxParity;
            }
            set
            {
                comboxParity = value;
            }
        }

        public NumericUpDown nStopBits
        {
            get
            {
                return numStopBits;
            }
            set
            {
                numStopBits = value;
            }
        }

        public TextBox tIP
        {
            get
            {
                return txtIP;
            }
            set
            {
                txtIP = value;
            }
        }

        public NumericUpDown nPort
        {
            get
            {
                return numPort;
            }
            set
            {
                numPort = value;
            }
        }

        /// <summary>
        /// connType decides the cast, so a connection of another type throws InvalidCastException.
        /// comboxConnectTo.Text is set first in each branch because the layout handler it fires can
        /// reset other fields. For example, the "UDP" branch calls InitNetworkParameters, so name,
        /// IP and port must be assigned after it.
        /// </summary>
        public void SetParameters(string connType, string name, IOConnection ioconnection)
        {
            string caption = null;
            if (connType == "TCP Client")
            {
                TcpClientIO connection = (TcpClientIO)ioconnection;
                comboxConnectTo.Text = connType;

                txtName.Text = name;
                txtIP.Text = connection.ip;
                numPort.Value = (decimal)connection.port;
                caption = txtIP.Text + ":" + connection.port;
            }
            else if (connType == "TCP Server")
            {
                TcpServerIO connection = (TcpServerIO)ioconnection;
                comboxConnectTo.Text = connType;

                txtName.Text = name;
                numPort.Value = (decimal)connection.port;

                string text = connection.listener.LocalEndpoint.ToString();
                int indexOfColon = text.IndexOf(":");
                if (indexOfColon > -1)
                {
                    text = text.Substring(0, indexOfColon);
                    comboxCOM.Text = text;
                }
                else
                {
                    comboxCOM.SelectedIndex = 0;
                }
                caption = text;
            }
            else if (connType == "UDP")
            {
                UdpIO connection = (UdpIO)ioconnection;
                comboxConnectTo.Text = connType;

                txtName.Text = name;
                txtIP.Text = connection.ip;
                numPort.Value = (decimal)connection.port;
                numericUpDownBindPort.Value = (decimal)connection.bindPort;
                // A bind port that differs from the port checks the override box, and its
                // CheckedChanged handler shows the bind port controls.
                byte overrideBind = (connection.bindPort == connection.port) ? (byte)0 : (byte)1;
                checkBoxOverrideBind.Checked = overrideBind != 0;
                caption = connection.ip + ":" + connection.port;
            }
            else if (connType == "Serial")
            {
                SerialIO connection = (SerialIO)ioconnection;
                comboxConnectTo.Text = connType;
                numDataBits.Value = (decimal)connection.dataBits;
                comboxBaudRate.Text = Convert.ToString(connection.baudRate);
                comboxParity.Text = Convert.ToString(connection.parity);
                numStopBits.Value = (decimal)connection.stopBits;
                txtName.Text = name;
                comboxCOM.Text = connection.comPort;
                chkDtr.Checked = connection.m_bUseDtr;
                chkRts.Checked = connection.m_bUseRts;
                chkXonXoff.Checked = connection.m_bXOnXOff;
                caption = connection.comPort;
            }
            else if (connType == "UDP Multicast")
            {
                UdpMultiCastIO connection = (UdpMultiCastIO)ioconnection;
                comboxConnectTo.Text = connType;
                txtName.Text = name;
                txtIP.Text = connection.grpIp;
                numPort.Value = (decimal)connection.grpPort;
                caption = connection.grpIp + ":" + connection.grpPort;
            }
            if (ioconnection != null)
            {
                int termCode = ioconnection.cTerminationChar;
                // 10 maps to "LF" and 13 to "CR"; any other code maps to its character, for
                // example 35 to "#".
                cmbTermChar.SelectedItem = (termCode == 10) ? "LF" : (termCode == 13) ? "CR" : ((char)termCode).ToString();
                chkTermChar.Checked = ioconnection.bUseTerminationChar;
                chkDtr.Checked = ioconnection.m_bUseDtr;
                chkRts.Checked = ioconnection.m_bUseRts;
                chkXonXoff.Checked = ioconnection.m_bXOnXOff;
                Text = ioconnection.portID.ToString() + " - " + name + " - " + caption;
            }
        }

        /// <summary>
        /// Swaps in place and returns the same array; an index out of range throws.
        /// </summary>
        public string[] Swap(string[] arr, int a, int b)
        {
            string temp = arr[a];
            arr[a] = arr[b];
            arr[b] = temp;
            return arr;
        }

        /// <summary>
        /// Any text other than the four named values yields Parity.None.
        /// </summary>
        public Parity GetParity()
        {
            if (comboxParity.Text == "Odd")
            {
                return Parity.Odd;
            }
            else if (comboxParity.Text == "Even")
            {
                return Parity.Even;
            }
            else if (comboxParity.Text == "Mark")
            {
                return Parity.Mark;
            }
            else if (comboxParity.Text == "Space")
            {
                return Parity.Space;
            }
            else
            {
                return Parity.None;
            }
        }

        /// <summary>
        /// All items except LF and CR are single ASCII characters, so Convert.ToChar returns that
        /// character and the value fits an sbyte. For example, "#" gives 35.
        /// </summary>
        public sbyte GetTerminationChar()
        {
            if (cmbTermChar.SelectedItem.ToString() == "LF")
            {
                return 10;
            }
            else if (cmbTermChar.SelectedItem.ToString() == "CR")
            {
                return 13;
            }
            else
            {
                return (sbyte)Convert.ToChar(cmbTermChar.SelectedItem);
            }
        }
    } //end of Form1
}
