/*
 * Dialog where the user picks where and how a recording is saved: a destination path, one of three
 * formats (ASCII, binary or I/O Tester log) and, for the log format, time-tag and port-ID flags.
 * Control states are mirrored in protected fields. GetProperties copies controls into fields and
 * SetProperties copies fields back, while the radio-button handlers also update the format fields
 * as soon as they change. OK copies the controls and then runs ApplySettings, which probes the
 * file for access, checks the name, asks before overwriting, builds the option list and raises
 * OnOkRecordOptions. Cancel also copies the controls, then raises OnCancelRecordOptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace IOTester
{
    /// <summary>
    /// Summary description for Record.
    /// </summary>
    public class RecordForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.GroupBox gbOptions;
        private System.Windows.Forms.TextBox txtDestFile;
        private System.Windows.Forms.Button btnDestFile;
        private System.Windows.Forms.Label lblDestFile;
        private System.Windows.Forms.GroupBox gbParam;
        private System.Windows.Forms.CheckBox chkPortID;
        private System.Windows.Forms.CheckBox chkTimeTag;
        private System.Windows.Forms.RadioButton rbIOTlog;
        private System.Windows.Forms.RadioButton rbBinary;
        private System.Windows.Forms.RadioButton rbAscii;
        public delegate void cancelRecordOptionsHandler();
        /// <summary>
        /// Raised by the Cancel button after the control states have been copied into the fields.
        /// </summary>
        public event cancelRecordOptionsHandler OnCancelRecordOptions;
        public delegate void okRecordOptionsHandler(string filename, List<string> options);
        /// <summary>
        /// Raised by ApplySettings with the text box path and the option list once the file checks
        /// pass and any overwrite is confirmed.
        /// </summary>
        public event okRecordOptionsHandler OnOkRecordOptions;
        /// <summary>
        /// One list instance reused by every ApplySettings call: it is cleared each time, so a
        /// listener that keeps the reference sees its contents change on the next OK.
        /// </summary>
        protected List<string> m_options;
        protected string m_sFilename;
        protected bool m_bUseTimeTag;
        protected bool m_bUsePortId;
        protected bool m_bAscii;
        protected bool m_bBinary;
        protected bool m_bIOTlog;
        /// <summary>
        /// Only stored and returned through PrevLocation; nothing in this class reads it.
        /// </summary>
        protected Point m_PrevLocation;

        /// <summary>
        /// Defaults are I/O Tester log format with both parameters on, and the parameter group
        /// enabled only because the log format is selected.
        /// </summary>
        public RecordForm()
        {
            m_bUsePortId = true;
            m_bUseTimeTag = true;
            m_bAscii = false;
            m_bBinary = false;
            m_bIOTlog = true;
            m_sFilename = "c:\\test.log";
            m_PrevLocation = new Point(0, 0);
            // Must run before the control assignments below, since the controls do not exist until
            // it creates them.
            InitializeComponent();
            chkPortID.Checked = m_bUsePortId;
            chkTimeTag.Checked = m_bUseTimeTag;
            rbAscii.Checked = m_bAscii;
            rbBinary.Checked = m_bBinary;
            // Checking the radio button can raise its CheckedChanged handler, which writes the
            // same value back into m_bIOTlog.
            rbIOTlog.Checked = m_bIOTlog;
            gbParam.Enabled = m_bIOTlog;
            txtDestFile.Text = m_sFilename;
            m_options = new List<string>();
        }

        /// <summary>
        /// The bool is marshalled as a single byte for interop callers.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ValidFileString(string filename)
        {

            if (filename.Contains("\\"))
            {
                // Keeps everything from the first backslash onward, so a drive prefix is dropped
                // before the check. For example, "c:\test.log" becomes "\test.log", which has no
                // listed character and passes, while "c:\a:b" becomes "\a:b" and fails on the
                // colon.
                filename = filename.Substring(filename.IndexOf("\\"));
            }
            if ((!filename.Contains("?")) && (!filename.Contains(":")) && (!filename.Contains("*")) && (!filename.Contains("<")) && (!filename.Contains(">")) && (!filename.Contains("|")) && (!filename.Contains("\"")))
            {
                return true;
            }
            else
            {
                // Reports the problem to the user and returns false, so the caller raises no
                // event.
                MessageBox.Show("A file name can not contain any of the following characters: \r\n \"\\ / : * ? < > |", "Invalid File Name", MessageBoxButtons.OK);
                return false;
            }
        }

        /// <summary>
        /// The order matters: the path is first proven openable, then validated, then overwrite is
        /// confirmed, and only then is the option list built and the event raised. Any failure ends
        /// the call without raising OnOkRecordOptions.
        /// </summary>
        public void ApplySettings()
        {
            // Captured before the probe so the code can tell afterwards whether the probe itself
            // created the file.
            bool fileExists = System.IO.File.Exists(txtDestFile.Text);
            try
            {
                // Open leaves an existing file's contents alone, while Create makes a new empty
                // file; either way, read/write access is proven.
                System.IO.FileStream fs = new System.IO.FileStream(txtDestFile.Text, fileExists ? System.IO.FileMode.Open : System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
                fs.Close();
                fs = null;
                if (!fileExists)
                {
                    // Removes the empty file the probe created, so the file exists only once the
                    // listener writes it.
                    System.IO.File.Delete(txtDestFile.Text);
                }
            }
            catch (UnauthorizedAccessException)
            {
                MessageBox.Show("Access to the path '" + txtDestFile.Text + "' is denied.");
                if (!fileExists)
                {
                    System.IO.File.Delete(txtDestFile.Text);
                }
                return;
            }
            catch (Exception)
            {
                // Any other failure ends silently with no message and no event, cleaning up a
                // probe-created file if possible.
                if (!fileExists)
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

            // Cleared before validation, so a rejected name or a declined overwrite leaves the
            // list empty.
            m_options.Clear();
            if (ValidFileString(txtDestFile.Text))
            {
                if (fileExists)
                {
                    // Answering No raises no event and leaves the list empty.
                    if (MessageBox.Show("File already exists. Would you like to overwrite it?", "File already exists", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        // Entries go into m_options through the options property in this order:
                        // TimeTag, PortID, ASCII, Binary, IOT. The parameter flags are added
                        // whatever format is selected.
                        if (m_bUseTimeTag)
                        {
                            options.Add("TimeTag");
                        }
                        if (m_bUsePortId)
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
                        if (OnOkRecordOptions != null)
                        {
                            // Passes the shared list itself rather than a copy.
                            OnOkRecordOptions(txtDestFile.Text, m_options);
                        }
                    }
                }
                else
                {
                    if (m_bUseTimeTag)
                    {
                        options.Add("TimeTag");
                    }
                    if (m_bUsePortId)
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
                    if (OnOkRecordOptions != null)
                    {
                        OnOkRecordOptions(txtDestFile.Text, m_options);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the current control states into the fields; both button handlers call it before
        /// acting.
        /// </summary>
        public void GetProperties()
        {
            m_bAscii = rbAscii.Checked;
            m_bBinary = rbBinary.Checked;
            m_bIOTlog = rbIOTlog.Checked;
            m_bUsePortId = chkPortID.Checked;
            m_bUseTimeTag = chkTimeTag.Checked;
            m_sFilename = txtDestFile.Text;
        }
        /// <summary>
        /// Reverse of GetProperties: pushes the fields into the controls, which can raise the
        /// radio-button handlers.
        /// </summary>
        public void SetProperties()
        {
            rbAscii.Checked = m_bAscii;
            rbBinary.Checked = m_bBinary;
            rbIOTlog.Checked = m_bIOTlog;
            chkPortID.Checked = m_bUsePortId;
            chkTimeTag.Checked = m_bUseTimeTag;
            txtDestFile.Text = m_sFilename;
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DisposeComponents();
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

        private void DisposeComponents()
        {
            if (components != null)
            {
                components.Dispose();
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout. Every control is created here, the event handlers are wired up, OK and
        /// Cancel are made the accept and cancel buttons, and the minimum and maximum sizes are set
        /// equal so the window cannot be resized.
        /// </summary>
        protected void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecordForm));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.gbOptions = new System.Windows.Forms.GroupBox();
            this.rbIOTlog = new System.Windows.Forms.RadioButton();
            this.rbBinary = new System.Windows.Forms.RadioButton();
            this.rbAscii = new System.Windows.Forms.RadioButton();
            this.txtDestFile = new System.Windows.Forms.TextBox();
            this.lblDestFile = new System.Windows.Forms.Label();
            this.btnDestFile = new System.Windows.Forms.Button();
            this.gbParam = new System.Windows.Forms.GroupBox();
            this.chkPortID = new System.Windows.Forms.CheckBox();
            this.chkTimeTag = new System.Windows.Forms.CheckBox();
            this.gbOptions.SuspendLayout();
            this.gbParam.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.btnOK.Location = new System.Drawing.Point(104, 174);
            this.btnOK.Margin = new System.Windows.Forms.Padding(2);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 24);
            this.btnOK.TabIndex = 30;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(190, 174);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(2);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 24);
            this.btnCancel.TabIndex = 32;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(276, 174);
            this.btnHelp.Margin = new System.Windows.Forms.Padding(2);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(80, 24);
            this.btnHelp.TabIndex = 33;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.FileName = "test.log";
            this.saveFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.saveFileDialog_FileOk);
            // 
            // gbOptions
            // 
            this.gbOptions.Controls.Add(this.rbIOTlog);
            this.gbOptions.Controls.Add(this.rbBinary);
            this.gbOptions.Controls.Add(this.rbAscii);
            this.gbOptions.Controls.Add(this.txtDestFile);
            this.gbOptions.Controls.Add(this.lblDestFile);
            this.gbOptions.Controls.Add(this.btnDestFile);
            this.gbOptions.Controls.Add(this.gbParam);
            this.gbOptions.Location = new System.Drawing.Point(6, 6);
            this.gbOptions.Margin = new System.Windows.Forms.Padding(2);
            this.gbOptions.Name = "gbOptions";
            this.gbOptions.Padding = new System.Windows.Forms.Padding(2);
            this.gbOptions.Size = new System.Drawing.Size(448, 162);
            this.gbOptions.TabIndex = 0;
            this.gbOptions.TabStop = false;
            this.gbOptions.Text = "Options";
            // 
            // rbIOTlog
            // 
            this.rbIOTlog.AutoSize = true;
            this.rbIOTlog.Checked = true;
            this.rbIOTlog.Location = new System.Drawing.Point(12, 128);
            this.rbIOTlog.Name = "rbIOTlog";
            this.rbIOTlog.Size = new System.Drawing.Size(146, 17);
            this.rbIOTlog.TabIndex = 13;
            this.rbIOTlog.TabStop = true;
            this.rbIOTlog.Text = "Save as I/O Tester logfile";
            this.rbIOTlog.UseVisualStyleBackColor = true;
            this.rbIOTlog.CheckedChanged += new System.EventHandler(this.rbIOTlog_CheckedChanged);
            // 
            // rbBinary
            // 
            this.rbBinary.AutoSize = true;
            this.rbBinary.Location = new System.Drawing.Point(12, 102);
            this.rbBinary.Name = "rbBinary";
            this.rbBinary.Size = new System.Drawing.Size(111, 17);
            this.rbBinary.TabIndex = 12;
            this.rbBinary.Text = "Save as binary file";
            this.rbBinary.UseVisualStyleBackColor = true;
            this.rbBinary.CheckedChanged += new System.EventHandler(this.rbBinary_CheckedChanged);
            // 
            // rbAscii
            // 
            this.rbAscii.AutoSize = true;
            this.rbAscii.Location = new System.Drawing.Point(12, 76);
            this.rbAscii.Name = "rbAscii";
            this.rbAscii.Size = new System.Drawing.Size(110, 17);
            this.rbAscii.TabIndex = 11;
            this.rbAscii.Text = "Save as ASCII file";
            this.rbAscii.UseVisualStyleBackColor = true;
            this.rbAscii.CheckedChanged += new System.EventHandler(this.rbAscii_CheckedChanged);
            // 
            // txtDestFile
            // 
            this.txtDestFile.Location = new System.Drawing.Point(6, 40);
            this.txtDestFile.Margin = new System.Windows.Forms.Padding(2);
            this.txtDestFile.Name = "txtDestFile";
            this.txtDestFile.Size = new System.Drawing.Size(410, 20);
            this.txtDestFile.TabIndex = 2;
            this.txtDestFile.Text = "c:\\test.log";
            // 
            // lblDestFile
            // 
            this.lblDestFile.AutoSize = true;
            this.lblDestFile.Location = new System.Drawing.Point(6, 24);
            this.lblDestFile.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDestFile.Name = "lblDestFile";
            this.lblDestFile.Size = new System.Drawing.Size(79, 13);
            this.lblDestFile.TabIndex = 1;
            this.lblDestFile.Text = "Destination file:";
            // 
            // btnDestFile
            // 
            this.btnDestFile.Location = new System.Drawing.Point(416, 40);
            this.btnDestFile.Margin = new System.Windows.Forms.Padding(2);
            this.btnDestFile.Name = "btnDestFile";
            this.btnDestFile.Size = new System.Drawing.Size(26, 20);
            this.btnDestFile.TabIndex = 3;
            this.btnDestFile.Text = "...";
            this.btnDestFile.UseVisualStyleBackColor = true;
            this.btnDestFile.Click += new System.EventHandler(this.btnDestFile_Click_1);
            // 
            // gbParam
            // 
            this.gbParam.Controls.Add(this.chkPortID);
            this.gbParam.Controls.Add(this.chkTimeTag);
            this.gbParam.Location = new System.Drawing.Point(270, 76);
            this.gbParam.Margin = new System.Windows.Forms.Padding(2);
            this.gbParam.Name = "gbParam";
            this.gbParam.Padding = new System.Windows.Forms.Padding(2);
            this.gbParam.Size = new System.Drawing.Size(150, 80);
            this.gbParam.TabIndex = 20;
            this.gbParam.TabStop = false;
            this.gbParam.Text = "Parameters";
            // 
            // chkPortID
            // 
            this.chkPortID.AutoSize = true;
            this.chkPortID.Checked = true;
            this.chkPortID.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkPortID.Location = new System.Drawing.Point(12, 52);
            this.chkPortID.Margin = new System.Windows.Forms.Padding(2);
            this.chkPortID.Name = "chkPortID";
            this.chkPortID.Size = new System.Drawing.Size(59, 17);
            this.chkPortID.TabIndex = 22;
            this.chkPortID.Text = "Port ID";
            this.chkPortID.UseVisualStyleBackColor = true;
            // 
            // chkTimeTag
            // 
            this.chkTimeTag.AutoSize = true;
            this.chkTimeTag.Checked = true;
            this.chkTimeTag.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkTimeTag.Location = new System.Drawing.Point(12, 26);
            this.chkTimeTag.Margin = new System.Windows.Forms.Padding(2);
            this.chkTimeTag.Name = "chkTimeTag";
            this.chkTimeTag.Size = new System.Drawing.Size(67, 17);
            this.chkTimeTag.TabIndex = 21;
            this.chkTimeTag.Text = "Time tag";
            this.chkTimeTag.UseVisualStyleBackColor = true;
            // 
            // RecordForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(460, 204);
            this.Controls.Add(this.gbOptions);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximumSize = new System.Drawing.Size(476, 242);
            this.MinimumSize = new System.Drawing.Size(476, 242);
            this.Name = "RecordForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Record Options";
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.RecordForm_KeyPress);
            this.gbOptions.ResumeLayout(false);
            this.gbOptions.PerformLayout();
            this.gbParam.ResumeLayout(false);
            this.gbParam.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        /// <summary>
        /// Exposes m_options directly; assigning a new list replaces the one ApplySettings fills
        /// and passes to listeners.
        /// </summary>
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
        public string sFilename
        {
            get
            {
                return m_sFilename;
            }
            set
            {
                m_sFilename = value;
            }
        }
        public bool bTimeTag
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_bUseTimeTag;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_bUseTimeTag = value;
            }
        }
        public bool bPortId
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_bUsePortId;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_bUsePortId = value;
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
        /// <summary>
        /// Control states are copied into the fields even on cancel, so the fields keep the user's
        /// choices. The button's Cancel DialogResult closes the form when it is shown modally.
        /// </summary>
        public void btnCancel_Click(object sender, EventArgs e)
        {
            GetProperties();

            if (OnCancelRecordOptions != null)
            {
                OnCancelRecordOptions();
            }
        }
        /// <summary>
        /// Fields are refreshed from the controls first, because ApplySettings reads the flags from
        /// the fields.
        /// </summary>
        public void btnOK_Click(object sender, EventArgs e)
        {
            GetProperties();
            ApplySettings();
        }

        /// <summary>
        /// Copies the path chosen in the save dialog into the text box, which ApplySettings reads.
        /// </summary>
        public void saveFileDialog_FileOk(object sender, CancelEventArgs e)
        {
            txtDestFile.Text = saveFileDialog.FileName;
        }


        public void btnDestFile_Click(object sender, EventArgs e)
        {
            saveFileDialog.ShowDialog();
        }

        /// <summary>
        /// The handler wired to the "..." button; the chosen path arrives through
        /// saveFileDialog_FileOk.
        /// </summary>
        public void btnDestFile_Click_1(object sender, EventArgs e)
        {
            saveFileDialog.ShowDialog();
        }

        public void btnHelp_Click(object sender, EventArgs e)
        {
            // The topic must be set before ShowHelp so the shared help instance opens the Record
            // page.
            IoTesterHelp.GetInstance().SetHelpTopic(this, "IOTester~Record");
            IoTesterHelp.GetInstance().ShowHelp(this);
        }

        /// <summary>
        /// Only the log format turns the parameter group back on. Because the three radio buttons
        /// share one group box, choosing ASCII or binary unchecks this one and disables the
        /// parameters.
        /// </summary>
        public void rbIOTlog_CheckedChanged(object sender, EventArgs e)
        {
            if (rbIOTlog.Checked == true)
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
            // Selecting this format disables the parameter group. Deselecting leaves re-enabling
            // to the log handler.
            if (rbBinary.Checked == true)
            {
                gbParam.Enabled = false;
                m_bBinary = true;
            }
            else
            {
                m_bBinary = false;
            }
        }

        public void rbAscii_CheckedChanged(object sender, EventArgs e)
        {
            // Same pattern as the binary handler: the parameters apply only to the log format.
            if (rbAscii.Checked == true)
            {
                gbParam.Enabled = false;
                m_bAscii = true;
            }
            else
            {
                m_bAscii = false;
            }
        }

        /// <summary>
        /// Shows help when the user presses 'p'
        /// </summary>
        public void RecordForm_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The comparison is case-sensitive, so only a lowercase p opens help.
            if (e.KeyChar == 'p')
            {
                btnHelp_Click(sender, e);
            }
        }


    }
}
