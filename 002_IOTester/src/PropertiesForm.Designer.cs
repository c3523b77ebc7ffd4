using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Net;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace IOTester
{
    public partial class PropertiesForm
    {
        public delegate void cancelHandler();

        public delegate bool connectNetworkHandler(string type, string name, string ip, int port, int bindPort, bool bTermChar, sbyte cTermChar);

        public delegate bool connectSerialHandler(string name, string comport, int baudrate, int databits, Parity parity, int stopbits, bool bTermChar, sbyte cTermChar, bool bDtr, bool bRts, bool bXOnXOff);

        /// <summary>
        /// Handler for worker completion event.
        /// </summary>
        public delegate bool workerFinishedHandler();

        protected Label lblCOM;
        protected Label lblDataBits;
        protected Label lblBaudRate;
        protected Label lblParity;
        protected Label lblBindPort;
        protected Label lblStopbits;
        protected NumericUpDown numDataBits;
        protected ComboBox comboxBaudRate;
        protected ComboBox comboxParity;
        protected NumericUpDown numStopBits;
        protected Button btnOk;
        protected Button btnCancel;
        protected Button btnHelp;
        protected Label lblName;
        protected TextBox txtName;
        protected StatusStrip statusStrip1;
        protected ComboBox comboxCOM;
        protected ComboBox comboxConnectTo;
        protected TextBox txtIP;

        // Required designer variable.
        private System.ComponentModel.IContainer components;
        private Label lblConnectTo;
        private Label lblIP;
        private Label lblPort;
        private CheckBox chkTermChar;
        private ComboBox cmbTermChar;
        private CheckBox chkDtr;
        private CheckBox chkRts;
        private GroupBox groupBox1;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStripStatusLabel toolStripStatusLabel2;
        private CheckBox chkXonXoff;
        private ToolTip ttLabel;
        protected NumericUpDown numericUpDownBindPort;
        private Label label1;
        private CheckBox checkBoxOverrideBind;
        protected NumericUpDown numPort;

        protected override void Dispose(bool A_0)
        {
            if (A_0)
            {
                try
                {
                    components?.Dispose();
                }
                finally
                {
                    base.Dispose(true);
                }
                return;
            }
            base.Dispose(false);
        }

        protected void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertiesForm));
            this.lblCOM = new System.Windows.Forms.Label();
            this.lblDataBits = new System.Windows.Forms.Label();
            this.lblBaudRate = new System.Windows.Forms.Label();
            this.lblParity = new System.Windows.Forms.Label();
            this.lblBindPort = new System.Windows.Forms.Label();
            this.lblStopbits = new System.Windows.Forms.Label();
            this.numDataBits = new System.Windows.Forms.NumericUpDown();
            this.comboxBaudRate = new System.Windows.Forms.ComboBox();
            this.comboxParity = new System.Windows.Forms.ComboBox();
            this.numStopBits = new System.Windows.Forms.NumericUpDown();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.lblName = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.comboxCOM = new System.Windows.Forms.ComboBox();
            this.lblConnectTo = new System.Windows.Forms.Label();
            this.comboxConnectTo = new System.Windows.Forms.ComboBox();
            this.lblIP = new System.Windows.Forms.Label();
            this.txtIP = new System.Windows.Forms.TextBox();
            this.lblPort = new System.Windows.Forms.Label();
            this.numPort = new System.Windows.Forms.NumericUpDown();
            this.chkTermChar = new System.Windows.Forms.CheckBox();
            this.cmbTermChar = new System.Windows.Forms.ComboBox();
            this.chkDtr = new System.Windows.Forms.CheckBox();
            this.chkRts = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkXonXoff = new System.Windows.Forms.CheckBox();
            this.ttLabel = new System.Windows.Forms.ToolTip(this.components);
            this.numericUpDownBindPort = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.checkBoxOverrideBind = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.numDataBits)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numStopBits)).BeginInit();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numPort)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBindPort)).BeginInit();
            this.SuspendLayout();
            // 
            // lblCOM
            // 
            this.lblCOM.AutoSize = true;
            this.lblCOM.Location = new System.Drawing.Point(16, 81);
            this.lblCOM.Name = "lblCOM";
            this.lblCOM.Size = new System.Drawing.Size(72, 17);
            this.lblCOM.TabIndex = 5;
            this.lblCOM.Text = "COM port:";
            // 
            // lblDataBits
            // 
            this.lblDataBits.AutoSize = true;
            this.lblDataBits.Location = new System.Drawing.Point(16, 145);
            this.lblDataBits.Name = "lblDataBits";
            this.lblDataBits.Size = new System.Drawing.Size(68, 17);
            this.lblDataBits.TabIndex = 13;
            this.lblDataBits.Text = "Data bits:";
            // 
            // lblBaudRate
            // 
            this.lblBaudRate.AutoSize = true;
            this.lblBaudRate.Location = new System.Drawing.Point(16, 113);
            this.lblBaudRate.Name = "lblBaudRate";
            this.lblBaudRate.Size = new System.Drawing.Size(74, 17);
            this.lblBaudRate.TabIndex = 9;
            this.lblBaudRate.Text = "Baud rate:";
            // 
            // lblParity
            // 
            this.lblParity.AutoSize = true;
            this.lblParity.Location = new System.Drawing.Point(16, 178);
            this.lblParity.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblParity.Name = "lblParity";
            this.lblParity.Size = new System.Drawing.Size(48, 17);
            this.lblParity.TabIndex = 15;
            this.lblParity.Text = "Parity:";
            this.lblParity.Visible = false;
            // 
            // lblBindPort
            // 
            this.lblBindPort.AutoSize = true;
            this.lblBindPort.Location = new System.Drawing.Point(16, 178);
            this.lblBindPort.Name = "lblBindPort";
            this.lblBindPort.Size = new System.Drawing.Size(69, 17);
            this.lblBindPort.TabIndex = 15;
            this.lblBindPort.Text = "Bind port:";
            this.lblBindPort.Visible = false;
            // 
            // lblStopbits
            // 
            this.lblStopbits.AutoSize = true;
            this.lblStopbits.Location = new System.Drawing.Point(16, 209);
            this.lblStopbits.Name = "lblStopbits";
            this.lblStopbits.Size = new System.Drawing.Size(67, 17);
            this.lblStopbits.TabIndex = 17;
            this.lblStopbits.Text = "Stop bits:";
            // 
            // numDataBits
            // 
            this.numDataBits.Location = new System.Drawing.Point(112, 143);
            this.numDataBits.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.numDataBits.Maximum = new decimal(new int[] {
            8,
            0,
            0,
            0});
            this.numDataBits.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numDataBits.Name = "numDataBits";
            this.numDataBits.Size = new System.Drawing.Size(133, 22);
            this.numDataBits.TabIndex = 14;
            this.numDataBits.Value = new decimal(new int[] {
            8,
            0,
            0,
            0});
            // 
            // comboxBaudRate
            // 
            this.comboxBaudRate.DropDownHeight = 500;
            this.comboxBaudRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboxBaudRate.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.comboxBaudRate.FormattingEnabled = true;
            this.comboxBaudRate.IntegralHeight = false;
            this.comboxBaudRate.Items.AddRange(new object[] {
            "100",
            "300",
            "600",
            "1200",
            "2400",
            "4800",
            "9600",
            "14400",
            "19200",
            "38400",
            "56000",
            "57600",
            "115200",
            "128000"});
            this.comboxBaudRate.Location = new System.Drawing.Point(112, 111);
            this.comboxBaudRate.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.comboxBaudRate.Name = "comboxBaudRate";
            this.comboxBaudRate.Size = new System.Drawing.Size(132, 24);
            this.comboxBaudRate.TabIndex = 10;
            // 
            // comboxParity
            // 
            this.comboxParity.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.comboxParity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboxParity.FormattingEnabled = true;
            this.comboxParity.Items.AddRange(new object[] {
            "None",
            "Odd",
            "Even",
            "Mark",
            "Space"});
            this.comboxParity.Location = new System.Drawing.Point(112, 175);
            this.comboxParity.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.comboxParity.Name = "comboxParity";
            this.comboxParity.Size = new System.Drawing.Size(132, 24);
            this.comboxParity.TabIndex = 16;
            // 
            // numStopBits
            // 
            this.numStopBits.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.numStopBits.Location = new System.Drawing.Point(112, 207);
            this.numStopBits.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.numStopBits.Maximum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.numStopBits.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numStopBits.Name = "numStopBits";
            this.numStopBits.Size = new System.Drawing.Size(133, 22);
            this.numStopBits.TabIndex = 18;
            this.numStopBits.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(269, 15);
            this.btnOk.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(107, 30);
            this.btnOk.TabIndex = 51;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(269, 52);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(107, 30);
            this.btnCancel.TabIndex = 52;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(269, 89);
            this.btnHelp.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(107, 30);
            this.btnHelp.TabIndex = 53;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(16, 17);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(49, 17);
            this.lblName.TabIndex = 1;
            this.lblName.Text = "Name:";
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(112, 15);
            this.txtName.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(132, 22);
            this.txtName.TabIndex = 2;
            this.txtName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtName_KeyPress);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.toolStripStatusLabel2});
            this.statusStrip1.Location = new System.Drawing.Point(0, 345);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Padding = new System.Windows.Forms.Padding(1, 0, 13, 0);
            this.statusStrip1.Size = new System.Drawing.Size(381, 25);
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.TabIndex = 40;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(0, 20);
            // 
            // toolStripStatusLabel2
            // 
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            this.toolStripStatusLabel2.Size = new System.Drawing.Size(151, 20);
            this.toolStripStatusLabel2.Text = "toolStripStatusLabel2";
            // 
            // comboxCOM
            // 
            this.comboxCOM.DropDownHeight = 500;
            this.comboxCOM.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboxCOM.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.comboxCOM.IntegralHeight = false;
            this.comboxCOM.Location = new System.Drawing.Point(112, 79);
            this.comboxCOM.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.comboxCOM.Name = "comboxCOM";
            this.comboxCOM.Size = new System.Drawing.Size(132, 24);
            this.comboxCOM.TabIndex = 6;
            // 
            // lblConnectTo
            // 
            this.lblConnectTo.AutoSize = true;
            this.lblConnectTo.Location = new System.Drawing.Point(16, 49);
            this.lblConnectTo.Name = "lblConnectTo";
            this.lblConnectTo.Size = new System.Drawing.Size(80, 17);
            this.lblConnectTo.TabIndex = 3;
            this.lblConnectTo.Text = "Connect to:";
            // 
            // comboxConnectTo
            // 
            this.comboxConnectTo.DropDownHeight = 500;
            this.comboxConnectTo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboxConnectTo.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.comboxConnectTo.IntegralHeight = false;
            this.comboxConnectTo.Items.AddRange(new object[] {
            "Serial",
            "UDP",
            "TCP Client",
            "TCP Server",
            "UDP Multicast"});
            this.comboxConnectTo.Location = new System.Drawing.Point(112, 47);
            this.comboxConnectTo.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.comboxConnectTo.Name = "comboxConnectTo";
            this.comboxConnectTo.Size = new System.Drawing.Size(132, 24);
            this.comboxConnectTo.TabIndex = 4;
            this.comboxConnectTo.SelectedIndexChanged += new System.EventHandler(this.comboxConnectTo_SelectedIndexChanged);
            // 
            // lblIP
            // 
            this.lblIP.AutoSize = true;
            this.lblIP.Location = new System.Drawing.Point(16, 81);
            this.lblIP.Name = "lblIP";
            this.lblIP.Size = new System.Drawing.Size(79, 17);
            this.lblIP.TabIndex = 7;
            this.lblIP.Text = "IP address:";
            this.lblIP.Visible = false;
            // 
            // txtIP
            // 
            this.txtIP.Location = new System.Drawing.Point(112, 79);
            this.txtIP.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.txtIP.Name = "txtIP";
            this.txtIP.Size = new System.Drawing.Size(132, 22);
            this.txtIP.TabIndex = 8;
            this.txtIP.Text = "255.255.255.255";
            this.txtIP.Visible = false;
            // 
            // lblPort
            // 
            this.lblPort.AutoSize = true;
            this.lblPort.Location = new System.Drawing.Point(16, 113);
            this.lblPort.Name = "lblPort";
            this.lblPort.Size = new System.Drawing.Size(90, 17);
            this.lblPort.TabIndex = 11;
            this.lblPort.Text = "Port number:";
            this.lblPort.Visible = false;
            // 
            // numPort
            // 
            this.numPort.Location = new System.Drawing.Point(112, 111);
            this.numPort.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.numPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.numPort.Name = "numPort";
            this.numPort.Size = new System.Drawing.Size(133, 22);
            this.numPort.TabIndex = 12;
            this.numPort.Value = new decimal(new int[] {
            1001,
            0,
            0,
            0});
            this.numPort.Visible = false;
            // 
            // chkTermChar
            // 
            this.chkTermChar.AutoSize = true;
            this.chkTermChar.Location = new System.Drawing.Point(24, 318);
            this.chkTermChar.Margin = new System.Windows.Forms.Padding(4);
            this.chkTermChar.Name = "chkTermChar";
            this.chkTermChar.Size = new System.Drawing.Size(218, 21);
            this.chkTermChar.TabIndex = 31;
            this.chkTermChar.Text = "Read until specified character";
            this.chkTermChar.UseVisualStyleBackColor = true;
            this.chkTermChar.Click += new System.EventHandler(this.chkTermChar_Click);
            // 
            // cmbTermChar
            // 
            this.cmbTermChar.FormattingEnabled = true;
            this.cmbTermChar.Items.AddRange(new object[] {
            "LF",
            "CR",
            "A",
            "B",
            "C",
            "D",
            "E",
            "F",
            "G",
            "H",
            "I",
            "J",
            "K",
            "L",
            "M",
            "N",
            "O",
            "P",
            "Q",
            "R",
            "S",
            "T",
            "U",
            "V",
            "W",
            "X",
            "Y",
            "Z",
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "*",
            "+",
            "-",
            "/",
            "\\",
            "=",
            "+",
            ")",
            "(",
            "&",
            "^",
            "%",
            "$",
            "#",
            "@",
            "!",
            "`",
            "~",
            ";",
            ":",
            "\'",
            "\"",
            ">",
            "<",
            "?",
            ".",
            ","});
            this.cmbTermChar.Location = new System.Drawing.Point(269, 315);
            this.cmbTermChar.Margin = new System.Windows.Forms.Padding(4);
            this.cmbTermChar.Name = "cmbTermChar";
            this.cmbTermChar.Size = new System.Drawing.Size(105, 24);
            this.cmbTermChar.TabIndex = 32;
            // 
            // chkDtr
            // 
            this.chkDtr.AutoSize = true;
            this.chkDtr.Location = new System.Drawing.Point(16, 27);
            this.chkDtr.Margin = new System.Windows.Forms.Padding(4);
            this.chkDtr.Name = "chkDtr";
            this.chkDtr.Size = new System.Drawing.Size(59, 21);
            this.chkDtr.TabIndex = 21;
            this.chkDtr.Text = "DTR";
            this.chkDtr.UseVisualStyleBackColor = true;
            // 
            // chkRts
            // 
            this.chkRts.AutoSize = true;
            this.chkRts.Location = new System.Drawing.Point(104, 27);
            this.chkRts.Margin = new System.Windows.Forms.Padding(4);
            this.chkRts.Name = "chkRts";
            this.chkRts.Size = new System.Drawing.Size(58, 21);
            this.chkRts.TabIndex = 22;
            this.chkRts.Text = "RTS";
            this.chkRts.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkXonXoff);
            this.groupBox1.Controls.Add(this.chkDtr);
            this.groupBox1.Controls.Add(this.chkRts);
            this.groupBox1.Location = new System.Drawing.Point(8, 241);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox1.Size = new System.Drawing.Size(368, 62);
            this.groupBox1.TabIndex = 20;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Flow Control";
            // 
            // chkXonXoff
            // 
            this.chkXonXoff.AutoSize = true;
            this.chkXonXoff.Location = new System.Drawing.Point(192, 27);
            this.chkXonXoff.Margin = new System.Windows.Forms.Padding(4);
            this.chkXonXoff.Name = "chkXonXoff";
            this.chkXonXoff.Size = new System.Drawing.Size(80, 21);
            this.chkXonXoff.TabIndex = 23;
            this.chkXonXoff.Text = "XonXoff";
            this.chkXonXoff.UseVisualStyleBackColor = true;
            this.chkXonXoff.Visible = false;
            this.chkXonXoff.CheckedChanged += new System.EventHandler(this.chkXonXoff_CheckedChanged);
            // 
            // numericUpDownBindPort
            // 
            this.numericUpDownBindPort.Location = new System.Drawing.Point(112, 176);
            this.numericUpDownBindPort.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.numericUpDownBindPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.numericUpDownBindPort.Name = "numericUpDownBindPort";
            this.numericUpDownBindPort.Size = new System.Drawing.Size(133, 22);
            this.numericUpDownBindPort.TabIndex = 55;
            this.numericUpDownBindPort.Value = new decimal(new int[] {
            1001,
            0,
            0,
            0});
            this.numericUpDownBindPort.Visible = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 114);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(90, 17);
            this.label1.TabIndex = 54;
            this.label1.Text = "Port number:";
            this.label1.Visible = false;
            // 
            // checkBoxOverrideBind
            // 
            this.checkBoxOverrideBind.AutoSize = true;
            this.checkBoxOverrideBind.Location = new System.Drawing.Point(19, 144);
            this.checkBoxOverrideBind.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxOverrideBind.Name = "checkBoxOverrideBind";
            this.checkBoxOverrideBind.Size = new System.Drawing.Size(136, 21);
            this.checkBoxOverrideBind.TabIndex = 24;
            this.checkBoxOverrideBind.Text = "Specify bind port";
            this.checkBoxOverrideBind.UseVisualStyleBackColor = true;
            this.checkBoxOverrideBind.CheckedChanged += new System.EventHandler(this.checkBoxOverrideBind_CheckedChanged);
            // 
            // PropertiesForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(381, 370);
            this.Controls.Add(this.checkBoxOverrideBind);
            this.Controls.Add(this.numericUpDownBindPort);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.cmbTermChar);
            this.Controls.Add(this.chkTermChar);
            this.Controls.Add(this.numPort);
            this.Controls.Add(this.lblPort);
            this.Controls.Add(this.txtIP);
            this.Controls.Add(this.lblIP);
            this.Controls.Add(this.comboxConnectTo);
            this.Controls.Add(this.lblConnectTo);
            this.Controls.Add(this.comboxCOM);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.numStopBits);
            this.Controls.Add(this.comboxParity);
            this.Controls.Add(this.comboxBaudRate);
            this.Controls.Add(this.numDataBits);
            this.Controls.Add(this.lblStopbits);
            this.Controls.Add(this.lblParity);
            this.Controls.Add(this.lblBindPort);
            this.Controls.Add(this.lblBaudRate);
            this.Controls.Add(this.lblDataBits);
            this.Controls.Add(this.lblCOM);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(399, 415);
            this.MinimumSize = new System.Drawing.Size(399, 415);
            this.Name = "PropertiesForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Port Properties";
            this.TopMost = true;
            this.Activated += new System.EventHandler(this.PropertiesForm_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PropertiesForm_FormClosing);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.PropertiesForm_KeyPress);
            this.MouseHover += new System.EventHandler(this.PropertiesForm_MouseHover);
            ((System.ComponentModel.ISupportInitialize)(this.numDataBits)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numStopBits)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numPort)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBindPort)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        protected void PropertiesForm_Load(object sender, EventArgs e)
        {

        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            raise_OnCancel();
        }

        protected void btnHelp_Click(object sender, EventArgs e)
        {
            IoTesterHelp.GetInstance().SetHelpTopic(this, "IOTester~File~NewPort");
            IoTesterHelp.GetInstance().ShowHelp(this);
        }

        protected void btnOk_Click(object sender, EventArgs e)
        {
            string str;
            if (txtName.Text.Equals(""))
                str = "Untitled";
            else
                str = txtName.Text;

            if (comboxConnectTo.Text == "Serial")
            {
                if (this.comboxCOM.Items.Count > 0)
                {
                    if (CheckSerialAddress() == true)
                    {
                        if (raise_OnConnectSerial(str, comboxCOM.SelectedItem.ToString(), Convert.ToInt32(comboxBaudRate.Text), Convert.ToInt32(numDataBits.Text), GetParity(), Convert.ToInt32(numStopBits.Text), this.chkTermChar.Checked, this.GetTerminationChar(), this.chkDtr.Checked, this.chkRts.Checked, this.chkXonXoff.Checked) == false)
                            DialogResult = DialogResult.None;
                        else
                            DialogResult = DialogResult.OK;
                    }
                    else
                        MessageBox.Show("Invalid parameter", "Connection failed", MessageBoxButtons.OK);
                }
                else
                    MessageBox.Show("There are no more COM ports available.", "Connection Failed", MessageBoxButtons.OK);
            }
            else
            {
                if (CheckNetworkAddress() == true)
                {
                    if (this.comboxConnectTo.Text == "TCP Server")
                    {
                        this.txtIP.Text = comboxCOM.Text;
                    }
                    int bindPort = Convert.ToInt32(numPort.Value);
                    if (checkBoxOverrideBind.Visible && checkBoxOverrideBind.Checked)
                    {
                        bindPort = Convert.ToInt32(numericUpDownBindPort.Value);
                    }
                    if (raise_OnConnectNetwork(comboxConnectTo.Text, str, this.txtIP.Text, Convert.ToInt32(numPort.Value),bindPort, this.chkTermChar.Checked, GetTerminationChar()) == true)
                    {
                        DialogResult = DialogResult.OK;
                    }
                }
                else
                    MessageBox.Show("Invalid parameters", "Connection failed", MessageBoxButtons.OK);
            }
        }

        protected void comboxConnectTo_SelectedIndexChanged(object sender, EventArgs e)
        {
            ttLabel.RemoveAll();
            ttLabel.IsBalloon = true;
            if (comboxConnectTo.Text == "Serial")
            {
                SetCmbBox(ref m_lSerialCmb);
                lblCOM.Visible = true;
                lblDataBits.Visible = true;
                lblBaudRate.Visible = true;
                lblParity.Visible = true;
                lblStopbits.Visible = true;
                comboxCOM.Visible = true;
                numDataBits.Visible = true;
                comboxBaudRate.Visible = true;
                comboxParity.Visible = true;
                numStopBits.Visible = true;
                chkDtr.Visible = true;
                chkRts.Visible = true;
                groupBox1.Visible = true;

                lblIP.Visible = false;
                lblPort.Visible = false;
                txtIP.Visible = false;
                numPort.Visible = false;

                checkBoxOverrideBind.Visible = false;
                lblBindPort.Visible = false;
                numericUpDownBindPort.Visible = false;
            }
            else if ((comboxConnectTo.Text == "TCP Server"))
            {
                lblCOM.Visible = false;
                lblDataBits.Visible = false;
                lblBaudRate.Visible = false;
                lblParity.Visible = false;
                lblStopbits.Visible = false;
                numDataBits.Visible = false;
                comboxBaudRate.Visible = false;
                comboxParity.Visible = false;
                numStopBits.Visible = false;
                chkDtr.Visible = false;
                chkRts.Visible = false;
                groupBox1.Visible = false;

                lblIP.Visible = true;
                lblPort.Visible = true;
                txtIP.Visible = false;
                numPort.Visible = true;
                comboxCOM.Visible = true;

                comboxCOM.Items.Clear();

                checkBoxOverrideBind.Visible = false;
                lblBindPort.Visible = false;
                numericUpDownBindPort.Visible = false;

                InitNIC();
                foreach (IPAddress ip in m_NIC)
                {
                    comboxCOM.Items.Add(ip.ToString());
                }
                if (comboxCOM.Items.Count > 0)
                    comboxCOM.SelectedIndex = 0;
                this.ttLabel.SetToolTip(this.comboxCOM, "Specify the server's ip address you want to connect to.");
            }
            else if (comboxConnectTo.Text == "UDP Multicast")
            {
                lblCOM.Visible = false;
                lblDataBits.Visible = false;
                lblBaudRate.Visible = false;
                lblParity.Visible = false;
                lblStopbits.Visible = false;
                comboxCOM.Visible = false;
                numDataBits.Visible = false;
                comboxBaudRate.Visible = false;
                comboxParity.Visible = false;
                numStopBits.Visible = false;
                chkDtr.Visible = false;
                chkRts.Visible = false;
                groupBox1.Visible = false;

                lblIP.Visible = true;
                lblPort.Visible = true;
                txtIP.Visible = true;
                txtIP.Text = "224.3.4.5";
                numPort.Visible = true;

                checkBoxOverrideBind.Visible = false;
                lblBindPort.Visible = false;
                numericUpDownBindPort.Visible = false;

                this.ttLabel.SetToolTip(this.txtIP, "Valid range between 224.0.1.0 - 239.255.255.255");
            }
            else
            {
                if (comboxConnectTo.Text == "UDP")
                {
                    this.ttLabel.SetToolTip(this.txtIP, "Specify the broadcast address. This address is used to transmit and listen on for data.");
                    InitNetworkParameters();
                    checkBoxOverrideBind.Visible = true;
                    lblBindPort.Visible = checkBoxOverrideBind.Checked;
                    numericUpDownBindPort.Visible = checkBoxOverrideBind.Checked;
                }
                else if (comboxConnectTo.Text == "TCP Client")
                {
                    this.ttLabel.SetToolTip(this.txtIP, "Specify the server's ip address.");
                    checkBoxOverrideBind.Visible = false;
                    lblBindPort.Visible = false;
                    numericUpDownBindPort.Visible = false;

                }
                lblCOM.Visible = false;
                lblDataBits.Visible = false;
                lblBaudRate.Visible = false;
                lblParity.Visible = false;
                lblStopbits.Visible = false;
                comboxCOM.Visible = false;
                numDataBits.Visible = false;
                comboxBaudRate.Visible = false;
                comboxParity.Visible = false;
                numStopBits.Visible = false;
                chkDtr.Visible = false;
                chkRts.Visible = false;
                groupBox1.Visible = false;

                lblIP.Visible = true;
                lblPort.Visible = true;
                txtIP.Visible = true;
                numPort.Visible = true;
                txtIP.Text = "255.255.255.255";

            }
        }

        protected void txtName_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                btnOk_Click(sender, e);
            }
        }

        protected void PropertiesForm_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                btnOk_Click(sender, e);
            }
            if (e.KeyChar == (char)Keys.Escape)
            {
                // The button's DialogResult ends the dialog; under Mono, Hide alone leaves the
                // other windows disabled.
                btnCancel.PerformClick();
            }
        }

        protected void PropertiesForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            btnCancel_Click(sender, e);
        }

        private void chkTermChar_Click(object sender, EventArgs e)
        {
            if (chkTermChar.Checked)
            {
                this.cmbTermChar.Enabled = true;
            }
            else
            {
                this.cmbTermChar.Enabled = false;
            }
        }


        private void PropertiesForm_MouseHover(object sender, System.EventArgs e)
        {
            UpdateToolStrip();
        }

        private void PropertiesForm_Activated(object sender, System.EventArgs e)
        {
            this.UpdateToolStrip();
        }

        private void UpdateToolStrip()
        {
            if (this.comboxConnectTo.Text == "Serial")
            {
                this.toolStripStatusLabel2.Text = String.Format("{0} com ports available", this.comboxCOM.Items.Count);
            }
            else
            {
                this.toolStripStatusLabel2.Text = String.Empty;
            }
        }

        private void chkXonXoff_CheckedChanged(object sender, EventArgs e)
        {
            if (chkXonXoff.CheckState == CheckState.Checked)
            {
                chkDtr.Enabled = false;
                chkRts.Enabled = false;
            }
            else
            {
                chkDtr.Enabled = true;
                chkRts.Enabled = true;
            }
        }



        public List<string> propSerialList
        {
            get { return m_lSerialCmb; }
            set { m_lSerialCmb = value; }
        }

        public void RemovePort(ref string port)
        {
            this.comboxCOM.Items.Remove(port);
            this.removedPorts.Add(port);
            if (this.comboxCOM.Items.Count > 0)
            {
                this.comboxCOM.SelectedIndex = 0;
            }
        }

        public bool ChangePort(bool bSerial, bool bIncrement)
        {
            switch ((bSerial ? 1 : 0))
            {
                case 1:
                    if (!bIncrement)
                    {
                        if (this.comboxCOM.SelectedIndex <= 0)
                        {
                            return false;
                        }
                        this.comboxCOM.SelectedIndex--;
                    }
                    else
                    {
                        if ((this.comboxCOM.SelectedIndex + 1) >= this.comboxCOM.Items.Count)
                        {
                            return false;
                        }
                        this.comboxCOM.SelectedIndex++;
                    }
                    break;

                default:
                    if (!bIncrement)
                    {
                        if (this.numPort.Value <= this.numPort.Minimum)
                        {
                            return false;
                        }
                        NumericUpDown down = this.numPort;
                        down.Value -= (decimal)1M;
                    }
                    else
                    {
                        if (this.numPort.Value >= this.numPort.Maximum)
                        {
                            return false;
                        }
                        NumericUpDown down2 = this.numPort;
                        down2.Value += (decimal)1M;
                    }

                    break;
            }
            this.btnOk_Click(null, null);
            return true;
        }


        public int CmbBoxIndex
        {
            get
            {
                return this.comboxCOM.SelectedIndex;
            }
        }


        public string CmbBoxText
        {
            get
            {
                return this.comboxCOM.Text;
            }
        }

        public void InitNIC()
        {
            m_NIC.Clear();
            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
            for (int i = 0; i < nics.Length; i++)
            {
                NetworkInterface ni = nics[i];

                if (ni.OperationalStatus == OperationalStatus.Up && ni.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                {

                    foreach (IPAddress ip in ni.GetIPProperties().UnicastAddresses.Select(x => x.Address))
                    {

                        if (!m_NIC.Contains(ip))
                        {

                            if (ip.AddressFamily == AddressFamily.InterNetwork)
                                m_NIC.Add(ip);
                        }

                    }
                }
            }

        }

        private void checkBoxOverrideBind_CheckedChanged(object sender, EventArgs e)
        {
            lblBindPort.Visible = checkBoxOverrideBind.Checked;
            numericUpDownBindPort.Visible = checkBoxOverrideBind.Checked;
        }
    }
}
