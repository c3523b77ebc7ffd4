using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace IOTester
{
	public class RecordMultipleForm : Form
	{
		public delegate void okRecordMultipleOptionsHandler(string filename, List<string> options, List<int> checkedPorts);

		public delegate void cancelRecordOptionsHandler();

		[return: MarshalAs(UnmanagedType.U1)]
		public delegate bool addPortHandler();

		private addPortHandler m_addPortHandler;

		private cancelRecordOptionsHandler m_cancelRecordOptionsHandler;

		private okRecordMultipleOptionsHandler m_okRecordMultipleOptionsHandler;

		protected List<string> m_options;

		protected List<int> m_recordports;

		protected List<Port> m_ports;

		protected bool m_bTimeTag;

		protected bool m_bPortId;

		protected string sFilename;

		protected bool m_bIsOpen;

		protected bool m_bAscii;

		protected bool m_bBinary;

		protected bool m_bIOTlog;

		protected Point m_PrevLocation;

		private Label lblDestFile;

		private TextBox txtDestFile;

		private CheckBox chkTimeTag;

		private CheckBox chkPortID;

		private Button btnOK;

		private Button btnCancel;

		private Button btnHelp;

		private Button btnDestFile;

		private GroupBox gbParam;

		private SaveFileDialog saveFileDialog;

		private TabControl tabRecord;

		private TabPage tabRecordOptions;

		private TabPage tabRecordPorts;

		private CheckedListBox chkBoxPorts;

		private Label lblRecordPorts;

		private RadioButton rbIOTlog;

		private RadioButton rbBinary;

		private RadioButton rbAscii;

		private Container components;

		public string Filename
		{
			get
			{
				return sFilename;
			}
			set
			{
				sFilename = value;
			}
		}

		public bool bIOTlog
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return m_bIOTlog;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				m_bIOTlog = value;
			}
		}

		public bool bBinary
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return m_bBinary;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				m_bBinary = value;
			}
		}

		public bool bAscii
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return m_bAscii;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				m_bAscii = value;
			}
		}

		public bool bPortId
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return m_bPortId;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				m_bPortId = value;
			}
		}

		public bool bTimeTag
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return m_bTimeTag;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				m_bTimeTag = value;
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

		public List<int> recordports
		{
			get
			{
				return m_recordports;
			}
			set
			{
				m_recordports = value;
			}
		}

		public List<string> options
		{
			get
			{
				return m_options;
			}
			set
			{
				m_options = value;
			}
		}

		public bool IsOpen
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return m_bIsOpen;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				m_bIsOpen = value;
			}
		}

		public Point PrevLocation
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

		public event addPortHandler OnAddPort
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_addPortHandler = (addPortHandler)Delegate.Combine(m_addPortHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_addPortHandler = (addPortHandler)Delegate.Remove(m_addPortHandler, value);
			}
		}

		public event cancelRecordOptionsHandler OnCancelRecordOptions
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_cancelRecordOptionsHandler = (cancelRecordOptionsHandler)Delegate.Combine(m_cancelRecordOptionsHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_cancelRecordOptionsHandler = (cancelRecordOptionsHandler)Delegate.Remove(m_cancelRecordOptionsHandler, value);
			}
		}

		public event okRecordMultipleOptionsHandler OnOkRecordMultipleOptions
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_okRecordMultipleOptionsHandler = (okRecordMultipleOptionsHandler)Delegate.Combine(m_okRecordMultipleOptionsHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_okRecordMultipleOptionsHandler = (okRecordMultipleOptionsHandler)Delegate.Remove(m_okRecordMultipleOptionsHandler, value);
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		protected bool raise_OnAddPort()
		{
			addPortHandler onAddPort = m_addPortHandler;
			if (onAddPort != null)
			{
				return onAddPort();
			}
			return false;
		}

		protected void raise_OnCancelRecordOptions()
		{
			cancelRecordOptionsHandler onCancelRecordOptions = m_cancelRecordOptionsHandler;
			if (onCancelRecordOptions != null)
			{
				onCancelRecordOptions();
			}
		}

		protected void raise_OnOkRecordMultipleOptions(string value0, List<string> value1, List<int> value2)
		{
			okRecordMultipleOptionsHandler onOkRecordMultipleOptions = m_okRecordMultipleOptionsHandler;
			if (onOkRecordMultipleOptions != null)
			{
				onOkRecordMultipleOptions(value0, value1, value2);
			}
		}

		public RecordMultipleForm()
		{
			bool flag = false;
			try
			{
				m_options = new List<string>();
				m_ports = new List<Port>();
				m_bTimeTag = true;
				m_bPortId = true;
				m_bIsOpen = false;
				m_bAscii = false;
				m_bBinary = false;
				m_bIOTlog = true;
				sFilename = "c:\\test.log";
				m_options.Clear();
				m_ports.Clear();
				m_options.Clear();
				InitializeComponent();
				chkPortID.Checked = m_bPortId;
				chkTimeTag.Checked = m_bTimeTag;
				Point point = new Point(0, 0);
				m_PrevLocation = point;
				WritePorts();
				flag = true;
			}
			finally
			{
				if (!flag)
				{
					base.Dispose(true);
				}
			}
		}

		public RecordMultipleForm(List<Port> ports)
		{
			bool flag = false;
			try
			{
				m_options = new List<string>();
				m_ports = ports;
				m_bTimeTag = true;
				m_bPortId = true;
				m_bIsOpen = false;
				m_bAscii = false;
				m_bBinary = false;
				m_bIOTlog = true;
				sFilename = "c:\\test.log";
				m_options.Clear();
				InitializeComponent();
				chkPortID.Checked = m_bPortId;
				chkTimeTag.Checked = m_bTimeTag;
				Point point = new Point(0, 0);
				m_PrevLocation = point;
				WritePorts();
				flag = true;
			}
			finally
			{
				if (!flag)
				{
					base.Dispose(true);
				}
			}
		}

		public List<int> GetCheckedPorts()
		{
			List<int> list = new List<int>();
			if (chkBoxPorts.Items.Count > 0)
			{
				IEnumerator enumerator = chkBoxPorts.CheckedItems.GetEnumerator();
				if (enumerator.MoveNext())
				{
					do
					{
						string str = (string)enumerator.Current;
						short num = Convert.ToInt16(str.Substring(0, str.IndexOf(' ')));
						list.Add(num);
					}
					while (enumerator.MoveNext());
				}
			}
			return list;
		}

		public void UpdatePorts(List<Port> newports)
		{
			chkBoxPorts.Items.Clear();
			List<Port>.Enumerator enumerator = newports.GetEnumerator();
			if (enumerator.MoveNext())
			{
				do
				{
					Port current = enumerator.Current;
					if (!chkBoxPorts.Items.Contains(current.portID + " " + current.name + " (" + current.connectionType + ")"))
					{
						chkBoxPorts.Items.Add(current.portID + " " + current.name + " (" + current.connectionType + ")", true);
					}
				}
				while (enumerator.MoveNext());
			}
		}

		public void ApplySettings()
		{
			bool bExisted = System.IO.File.Exists(txtDestFile.Text);
			try
			{
				System.IO.FileStream fileStream = new System.IO.FileStream(txtDestFile.Text, bExisted ? System.IO.FileMode.Open : System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
				fileStream.Close();
				fileStream = null;
				if (!bExisted)
				{
					System.IO.File.Delete(txtDestFile.Text);
				}
			}
			catch (System.UnauthorizedAccessException)
			{
				MessageBox.Show("Access to the path '" + txtDestFile.Text + "' is denied.");
				if (!bExisted)
				{
					System.IO.File.Delete(txtDestFile.Text);
				}
				return;
			}
			catch (Exception)
			{
				if (!bExisted)
				{
					try
					{
						System.IO.File.Delete(txtDestFile.Text);
					}
					catch (Exception)
					{
					}
				}
				return;
			}
			m_options.Clear();
			m_bTimeTag = chkTimeTag.Checked;
			m_bPortId = chkPortID.Checked;
			if (ValidFileString(txtDestFile.Text))
			{
				if (System.IO.File.Exists(txtDestFile.Text))
				{
					DialogResult dialogResult = MessageBox.Show("File already exists. Would you like to overwrite it?", "File already exists", MessageBoxButtons.YesNo);
					try
					{
						if (dialogResult == DialogResult.Yes)
						{
							if (m_bTimeTag)
							{
								options.Add("TimeTag");
							}
							if (m_bPortId)
							{
								options.Add("PortID");
							}
							if (m_bAscii)
							{
								options.Add("ASCII");
							}
							if (m_bBinary)
							{
								options.Add("Binary");
							}
							if (m_bIOTlog)
							{
								options.Add("IOT");
							}
							List<int> list2 = GetCheckedPorts();
							raise_OnOkRecordMultipleOptions(txtDestFile.Text, options, list2);
						}
					}
					catch (Exception)
					{
						MessageBox.Show("Cannot access the file '" + txtDestFile.Text + "' because it is being used by another process.");
					}
					return;
				}
				if (m_bTimeTag)
				{
					options.Add("TimeTag");
				}
				if (m_bPortId)
				{
					options.Add("PortID");
				}
				if (m_bAscii)
				{
					options.Add("ASCII");
				}
				if (m_bBinary)
				{
					options.Add("Binary");
				}
				if (m_bIOTlog)
				{
					options.Add("IOT");
				}
				List<int> list = GetCheckedPorts();
				raise_OnOkRecordMultipleOptions(txtDestFile.Text, options, list);
			}
		}

		public void WritePorts()
		{
			chkBoxPorts.Items.Clear();
			int num = 0;
			List<Port>.Enumerator enumerator = ports.GetEnumerator();
			if (enumerator.MoveNext())
			{
				do
				{
					Port current = enumerator.Current;
					chkBoxPorts.Items.Add(current.portID + " " + current.name + " (" + current.connectionType + ")");
					chkBoxPorts.SetItemChecked(num, true);
					num++;
				}
				while (enumerator.MoveNext());
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool ValidFileString(string filename)
		{
			if (filename.Contains("\\"))
			{
				filename = filename.Substring(filename.IndexOf("\\"));
			}
			if (filename.Contains("\"") || filename.Contains(":") || filename.Contains("*") || filename.Contains("?") || filename.Contains("<") || filename.Contains(">") || filename.Contains("|"))
			{
				MessageBox.Show("A file name can not contain any of the following characters: \r\n \" \\ / : * ? < > |", "Invalid File Name", MessageBoxButtons.OK);
				return false;
			}
			return true;
		}

		public void SetParameters()
		{
			txtDestFile.Text = sFilename;
			chkPortID.Checked = m_bPortId;
			chkTimeTag.Checked = m_bTimeTag;
			rbAscii.Checked = m_bAscii;
			rbBinary.Checked = m_bBinary;
			rbIOTlog.Checked = m_bIOTlog;
		}

		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					if (components != null)
					{
						components.Dispose();
					}
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}

		public void btnCancel_Click(object sender, EventArgs e)
		{
			raise_OnCancelRecordOptions();
		}

		public void btnOK_Click(object sender, EventArgs e)
		{
			ApplySettings();
		}

		public void saveFileDialog_FileOk(object sender, CancelEventArgs e)
		{
			txtDestFile.Text = saveFileDialog.FileName;
		}

		public void btnDestFile_Click(object sender, EventArgs e)
		{
			saveFileDialog.ShowDialog();
		}

		public void btnAddPort_Click(object sender, EventArgs e)
		{
			raise_OnAddPort();
		}

		public void btnHelp_Click(object sender, EventArgs e)
		{
			IoTesterHelp.GetInstance().SetHelpTopic(this, "IOTester~Record");
			IoTesterHelp.GetInstance().ShowHelp(this);
		}

		public void rbIOTlog_CheckedChanged(object sender, EventArgs e)
		{
			if (rbIOTlog.Checked)
			{
				gbParam.Enabled = true;
				m_bIOTlog = true;
			}
			else
			{
				gbParam.Enabled = false;
				m_bIOTlog = false;
			}
		}

		public void rbBinary_CheckedChanged(object sender, EventArgs e)
		{
			if (rbBinary.Checked)
			{
				m_bBinary = true;
			}
			else
			{
				m_bBinary = false;
			}
		}

		public void rbAscii_CheckedChanged(object sender, EventArgs e)
		{
			if (rbAscii.Checked)
			{
				m_bAscii = true;
			}
			else
			{
				m_bAscii = false;
			}
		}

		public void txtDestFile_KeyPress(object sender, KeyPressEventArgs e)
		{
		}

		public void txtDestFile_TextChanged(object sender, EventArgs e)
		{
			sFilename = txtDestFile.Text;
		}

		public void RecordMultipleForm_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == 'p')
			{
				btnHelp_Click(sender, e);
			}
		}

		private void gbParam_Enter(object sender, EventArgs e)
		{
		}

		protected void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(RecordMultipleForm));
			lblDestFile = new Label();
			txtDestFile = new TextBox();
			chkTimeTag = new CheckBox();
			chkPortID = new CheckBox();
			btnOK = new Button();
			btnCancel = new Button();
			btnHelp = new Button();
			btnDestFile = new Button();
			gbParam = new GroupBox();
			saveFileDialog = new SaveFileDialog();
			tabRecord = new TabControl();
			tabRecordOptions = new TabPage();
			rbIOTlog = new RadioButton();
			rbBinary = new RadioButton();
			rbAscii = new RadioButton();
			tabRecordPorts = new TabPage();
			lblRecordPorts = new Label();
			chkBoxPorts = new CheckedListBox();
			gbParam.SuspendLayout();
			tabRecord.SuspendLayout();
			tabRecordOptions.SuspendLayout();
			tabRecordPorts.SuspendLayout();
			SuspendLayout();
			lblDestFile.AutoSize = true;
			lblDestFile.Location = new Point(6, 8);
			lblDestFile.Margin = new Padding(2, 0, 2, 0);
			lblDestFile.Name = "lblDestFile";
			lblDestFile.Size = new Size(79, 13);
			lblDestFile.TabIndex = 1;
			lblDestFile.Text = "Destination file:";
			txtDestFile.Location = new Point(6, 24);
			txtDestFile.Margin = new Padding(2);
			txtDestFile.Name = "txtDestFile";
			txtDestFile.Size = new Size(410, 20);
			txtDestFile.TabIndex = 2;
			txtDestFile.Text = "c:\\test.log";
			txtDestFile.TextChanged += new EventHandler(txtDestFile_TextChanged);
			txtDestFile.KeyPress += new KeyPressEventHandler(txtDestFile_KeyPress);
			chkTimeTag.AutoSize = true;
			chkTimeTag.Checked = true;
			chkTimeTag.CheckState = CheckState.Checked;
			chkTimeTag.Location = new Point(12, 26);
			chkTimeTag.Margin = new Padding(2);
			chkTimeTag.Name = "chkTimeTag";
			chkTimeTag.Size = new Size(67, 17);
			chkTimeTag.TabIndex = 21;
			chkTimeTag.Text = "Time tag";
			chkTimeTag.UseVisualStyleBackColor = true;
			chkPortID.AutoSize = true;
			chkPortID.Checked = true;
			chkPortID.CheckState = CheckState.Checked;
			chkPortID.Location = new Point(12, 52);
			chkPortID.Margin = new Padding(2);
			chkPortID.Name = "chkPortID";
			chkPortID.Size = new Size(59, 17);
			chkPortID.TabIndex = 22;
			chkPortID.Text = "Port ID";
			chkPortID.UseVisualStyleBackColor = true;
			btnOK.Cursor = Cursors.Arrow;
			btnOK.Location = new Point(104, 182);
			btnOK.Margin = new Padding(2);
			btnOK.Name = "btnOK";
			btnOK.Size = new Size(80, 24);
			btnOK.TabIndex = 30;
			btnOK.Text = "OK";
			btnOK.UseVisualStyleBackColor = true;
			btnOK.Click += new EventHandler(btnOK_Click);
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new Point(190, 182);
			btnCancel.Margin = new Padding(2);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(80, 24);
			btnCancel.TabIndex = 31;
			btnCancel.Text = "Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			btnCancel.Click += new EventHandler(btnCancel_Click);
			btnHelp.Location = new Point(276, 182);
			btnHelp.Margin = new Padding(2);
			btnHelp.Name = "btnHelp";
			btnHelp.Size = new Size(80, 24);
			btnHelp.TabIndex = 33;
			btnHelp.Text = "Help";
			btnHelp.UseVisualStyleBackColor = true;
			btnHelp.Click += new EventHandler(btnHelp_Click);
			btnDestFile.Location = new Point(416, 24);
			btnDestFile.Margin = new Padding(2);
			btnDestFile.Name = "btnDestFile";
			btnDestFile.Size = new Size(26, 20);
			btnDestFile.TabIndex = 3;
			btnDestFile.Text = "...";
			btnDestFile.UseVisualStyleBackColor = true;
			btnDestFile.Click += new EventHandler(btnDestFile_Click);
			gbParam.Controls.Add(chkPortID);
			gbParam.Controls.Add(chkTimeTag);
			gbParam.Location = new Point(266, 60);
			gbParam.Margin = new Padding(2);
			gbParam.Name = "gbParam";
			gbParam.Padding = new Padding(2);
			gbParam.Size = new Size(150, 80);
			gbParam.TabIndex = 20;
			gbParam.TabStop = false;
			gbParam.Text = "Parameters";
			gbParam.Enter += new EventHandler(gbParam_Enter);
			saveFileDialog.FileName = "test.log";
			saveFileDialog.FileOk += new CancelEventHandler(saveFileDialog_FileOk);
			tabRecord.Controls.Add(tabRecordOptions);
			tabRecord.Controls.Add(tabRecordPorts);
			tabRecord.Location = new Point(6, 6);
			tabRecord.Margin = new Padding(2);
			tabRecord.Name = "tabRecord";
			tabRecord.SelectedIndex = 0;
			tabRecord.Size = new Size(458, 170);
			tabRecord.TabIndex = 0;
			tabRecordOptions.BackColor = SystemColors.Control;
			tabRecordOptions.Controls.Add(rbIOTlog);
			tabRecordOptions.Controls.Add(rbBinary);
			tabRecordOptions.Controls.Add(rbAscii);
			tabRecordOptions.Controls.Add(txtDestFile);
			tabRecordOptions.Controls.Add(btnDestFile);
			tabRecordOptions.Controls.Add(lblDestFile);
			tabRecordOptions.Controls.Add(gbParam);
			tabRecordOptions.Location = new Point(4, 22);
			tabRecordOptions.Margin = new Padding(2);
			tabRecordOptions.Name = "tabRecordOptions";
			tabRecordOptions.Padding = new Padding(2);
			tabRecordOptions.Size = new Size(450, 144);
			tabRecordOptions.TabIndex = 0;
			tabRecordOptions.Text = "Options";
			rbIOTlog.AutoSize = true;
			rbIOTlog.Checked = true;
			rbIOTlog.Location = new Point(12, 112);
			rbIOTlog.Name = "rbIOTlog";
			rbIOTlog.Size = new Size(146, 17);
			rbIOTlog.TabIndex = 13;
			rbIOTlog.TabStop = true;
			rbIOTlog.Text = "Save as I/O Tester logfile";
			rbIOTlog.UseVisualStyleBackColor = true;
			rbIOTlog.CheckedChanged += new EventHandler(rbIOTlog_CheckedChanged);
			rbBinary.AutoSize = true;
			rbBinary.Location = new Point(12, 86);
			rbBinary.Name = "rbBinary";
			rbBinary.Size = new Size(111, 17);
			rbBinary.TabIndex = 12;
			rbBinary.Text = "Save as binary file";
			rbBinary.UseVisualStyleBackColor = true;
			rbBinary.CheckedChanged += new EventHandler(rbBinary_CheckedChanged);
			rbAscii.AutoSize = true;
			rbAscii.Location = new Point(12, 60);
			rbAscii.Name = "rbAscii";
			rbAscii.Size = new Size(110, 17);
			rbAscii.TabIndex = 11;
			rbAscii.Text = "Save as ASCII file";
			rbAscii.UseVisualStyleBackColor = true;
			rbAscii.CheckedChanged += new EventHandler(rbAscii_CheckedChanged);
			tabRecordPorts.BackColor = SystemColors.Control;
			tabRecordPorts.Controls.Add(lblRecordPorts);
			tabRecordPorts.Controls.Add(chkBoxPorts);
			tabRecordPorts.Location = new Point(4, 22);
			tabRecordPorts.Margin = new Padding(2);
			tabRecordPorts.Name = "tabRecordPorts";
			tabRecordPorts.Padding = new Padding(2);
			tabRecordPorts.Size = new Size(450, 144);
			tabRecordPorts.TabIndex = 1;
			tabRecordPorts.Text = "Ports";
			lblRecordPorts.AutoSize = true;
			lblRecordPorts.Location = new Point(6, 8);
			lblRecordPorts.Margin = new Padding(2, 0, 2, 0);
			lblRecordPorts.Name = "lblRecordPorts";
			lblRecordPorts.Size = new Size(175, 13);
			lblRecordPorts.TabIndex = 1;
			lblRecordPorts.Text = "Select the ports you want to record:";
			chkBoxPorts.BackColor = SystemColors.Control;
			chkBoxPorts.BorderStyle = BorderStyle.None;
			chkBoxPorts.FormattingEnabled = true;
			chkBoxPorts.Location = new Point(12, 30);
			chkBoxPorts.Margin = new Padding(2);
			chkBoxPorts.Name = "chkBoxPorts";
			chkBoxPorts.Size = new Size(425, 105);
			chkBoxPorts.TabIndex = 2;
			AcceptButton = btnOK;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = btnCancel;
			ClientSize = new Size(460, 212);
			Controls.Add(tabRecord);
			Controls.Add(btnHelp);
			Controls.Add(btnCancel);
			Controls.Add(btnOK);
			Icon = (Icon)resources.GetObject("$this.Icon");
			Margin = new Padding(2);
			Name = "RecordMultipleForm";
			StartPosition = FormStartPosition.CenterParent;
			Text = "Record Options";
			KeyPress += new KeyPressEventHandler(RecordMultipleForm_KeyPress);
			gbParam.ResumeLayout(false);
			gbParam.PerformLayout();
			tabRecord.ResumeLayout(false);
			tabRecordOptions.ResumeLayout(false);
			tabRecordOptions.PerformLayout();
			tabRecordPorts.ResumeLayout(false);
			tabRecordPorts.PerformLayout();
			ResumeLayout(false);
		}
	}
}
