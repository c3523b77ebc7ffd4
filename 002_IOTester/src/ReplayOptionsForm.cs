/*
 * Provides a fixed-size dialog for choosing a source file and how it is replayed. The options are
 * whether to repeat at end of file and whether the file is an I/O Tester logfile. For other files
 * the user also picks whether records end at CR+LF, at a chosen character or after a byte count,
 * and sets an output cycle time. Settings live in m_ fields exposed as properties: GetProperties
 * copies control state into them and SetProperties copies it back. bPressedPlay decides whether OK
 * and Cancel close the form with a DialogResult or keep it open and raise OnOkReplay or OnCancel
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.ComponentModel;

namespace IOTester
{
    public class ReplayOptionsForm : Form
    {
        #region Delegate declarations
        /// <summary>
        /// Arguments in order: file path, repeat flag, logfile flag, read-until-char mode,
        /// read-bytes mode, terminator character, byte count, and cycle time in ms.
        /// </summary>
        public delegate void okReplayHandler(String filename, bool bLoop, bool bTimeTag, bool bChar, bool bBytes, 
            sbyte cChar, int iBytes, int iCycle);
        public delegate void cancelHandler();
        #endregion

        #region Event declarations
        /// <summary>
        /// Raised only by btnOK_Click when bPressedPlay is true; with no subscribers the click does
        /// nothing beyond validation.
        /// </summary>
        public event okReplayHandler OnOkReplay;
        public event cancelHandler OnCancel;
        #endregion

        #region Local Variables
        private bool m_bUseRepeat;
        private bool m_bUseTimeTag;
        private bool m_bUseCRLF;
        private bool m_bUseChar;
        private bool m_bUseBytes;
        private string m_sSourceFile;
        private sbyte m_cEolChar; //end of line terminating character
        private int m_nBytes;
        private int m_nCycleTime;
        private Point m_PrevLocation;
        /// <summary>
        /// Selects between modal-dialog behaviour (false) and event-raising behaviour (true) in the
        /// OK and Cancel handlers.
        /// </summary>
        private bool m_bPressedPlay;
        #endregion

        #region Controls
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.GroupBox gbOptions;
        private System.Windows.Forms.TextBox txtSrcFile;
        private System.Windows.Forms.Button btnSrcFile;
        private System.Windows.Forms.Label lblScrFile;
        private System.Windows.Forms.CheckBox chkLoop;
        private System.Windows.Forms.CheckBox chkTimeTag;
        private System.Windows.Forms.RadioButton rbBytes;
        private System.Windows.Forms.RadioButton rbChar;
        private System.Windows.Forms.GroupBox gbNoTime;
        private System.Windows.Forms.Label lblCycleTime;
        private System.Windows.Forms.TextBox txtCycleTime;
        private System.Windows.Forms.TextBox txtBytes;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.RadioButton rbTextFiles;
        private System.Windows.Forms.ComboBox cmbTermChar;
        private System.ComponentModel.Container components;
        #endregion

        public ReplayOptionsForm()
        {
            // Stays false if any step below throws, so the finally block disposes the half-built
            // form while the exception still propagates.
            bool bInitialized = false;
            try
            {
            //initialize all variables
                bUseRepeat = true; //loop|repeat when reaching end of file
                bUseTimeTag = false; //logger time tag
                bUseCRLF = true; //read until CR+LF (text files)
                bUseChar = false; //read until specific character
                bUseBytes = false; //read number of bytes
                cEolChar = 10;
                nBytes = 40;
                nCycleTime = 500; //in ms
                sSourceFile = @"c:\test.log";
                
                // Within this form PrevLocation is only initialised here; callers read and write
                // it through the property.
                m_PrevLocation = new Point(0, 0);

                InitializeComponent();

                // The designer leaves chkTimeTag checked with its handler attached afterwards, so
                // setting it false here is the first change to fire chkTimeTag_CheckedChanged and
                // enable gbNoTime. Likewise rbTextFiles becoming checked fires its handler and
                // disables cmbTermChar and txtBytes.
                rbTextFiles.Checked = bUseCRLF;
                rbChar.Checked = bUseChar;
                rbBytes.Checked = bUseBytes;
                chkTimeTag.Checked = bUseTimeTag;
                chkLoop.Checked = bUseRepeat;
                // Preselects the default path when the browse dialog opens.
                openFileDialog.FileName = sSourceFile;
                bInitialized = true;
            }
            finally
            {
                if (!bInitialized)
                    base.Dispose(true);
            }
        }

        #region Designer code, form layout
        /// <summary>
        /// Builds the layout. Handlers are attached after each control's initial Checked value, so
        /// designer defaults fire no events. gbNoTime and txtBytes start disabled. Equal minimum
        /// and maximum sizes fix the window size. AcceptButton and CancelButton map Enter and Esc
        /// to OK and Cancel.
        /// </summary>
        public void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReplayOptionsForm));
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.gbOptions = new System.Windows.Forms.GroupBox();
            this.gbNoTime = new System.Windows.Forms.GroupBox();
            this.cmbTermChar = new System.Windows.Forms.ComboBox();
            this.rbTextFiles = new System.Windows.Forms.RadioButton();
            this.txtCycleTime = new System.Windows.Forms.TextBox();
            this.txtBytes = new System.Windows.Forms.TextBox();
            this.lblCycleTime = new System.Windows.Forms.Label();
            this.rbBytes = new System.Windows.Forms.RadioButton();
            this.rbChar = new System.Windows.Forms.RadioButton();
            this.chkTimeTag = new System.Windows.Forms.CheckBox();
            this.chkLoop = new System.Windows.Forms.CheckBox();
            this.lblScrFile = new System.Windows.Forms.Label();
            this.btnSrcFile = new System.Windows.Forms.Button();
            this.txtSrcFile = new System.Windows.Forms.TextBox();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.gbOptions.SuspendLayout();
            this.gbNoTime.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(276, 260);
            this.btnHelp.Margin = new System.Windows.Forms.Padding(2);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(80, 24);
            this.btnHelp.TabIndex = 32;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(190, 260);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(2);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 24);
            this.btnCancel.TabIndex = 31;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.btnOK.Location = new System.Drawing.Point(104, 260);
            this.btnOK.Margin = new System.Windows.Forms.Padding(2);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 24);
            this.btnOK.TabIndex = 30;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // gbOptions
            // 
            this.gbOptions.Controls.Add(this.gbNoTime);
            this.gbOptions.Controls.Add(this.chkTimeTag);
            this.gbOptions.Controls.Add(this.chkLoop);
            this.gbOptions.Controls.Add(this.lblScrFile);
            this.gbOptions.Controls.Add(this.btnSrcFile);
            this.gbOptions.Controls.Add(this.txtSrcFile);
            this.gbOptions.Location = new System.Drawing.Point(6, 6);
            this.gbOptions.Margin = new System.Windows.Forms.Padding(2);
            this.gbOptions.Name = "gbOptions";
            this.gbOptions.Padding = new System.Windows.Forms.Padding(2);
            this.gbOptions.Size = new System.Drawing.Size(448, 248);
            this.gbOptions.TabIndex = 0;
            this.gbOptions.TabStop = false;
            this.gbOptions.Text = "Options";
            // 
            // gbNoTime
            // 
            this.gbNoTime.Controls.Add(this.cmbTermChar);
            this.gbNoTime.Controls.Add(this.rbTextFiles);
            this.gbNoTime.Controls.Add(this.txtCycleTime);
            this.gbNoTime.Controls.Add(this.txtBytes);
            this.gbNoTime.Controls.Add(this.lblCycleTime);
            this.gbNoTime.Controls.Add(this.rbBytes);
            this.gbNoTime.Controls.Add(this.rbChar);
            this.gbNoTime.Enabled = false;
            this.gbNoTime.Location = new System.Drawing.Point(6, 108);
            this.gbNoTime.Margin = new System.Windows.Forms.Padding(2);
            this.gbNoTime.Name = "gbNoTime";
            this.gbNoTime.Padding = new System.Windows.Forms.Padding(2);
            this.gbNoTime.Size = new System.Drawing.Size(436, 134);
            this.gbNoTime.TabIndex = 20;
            this.gbNoTime.TabStop = false;
            this.gbNoTime.Text = "Non-Timed Files";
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
            this.cmbTermChar.Location = new System.Drawing.Point(178, 48);
            this.cmbTermChar.Name = "cmbTermChar";
            this.cmbTermChar.Size = new System.Drawing.Size(80, 21);
            this.cmbTermChar.TabIndex = 24;
            // 
            // rbTextFiles
            // 
            this.rbTextFiles.AutoSize = true;
            this.rbTextFiles.Location = new System.Drawing.Point(12, 24);
            this.rbTextFiles.Margin = new System.Windows.Forms.Padding(2);
            this.rbTextFiles.Name = "rbTextFiles";
            this.rbTextFiles.Size = new System.Drawing.Size(159, 17);
            this.rbTextFiles.TabIndex = 21;
            this.rbTextFiles.TabStop = true;
            this.rbTextFiles.Text = "Read until CR+LF (text files) ";
            this.rbTextFiles.UseVisualStyleBackColor = true;
            this.rbTextFiles.CheckedChanged += new System.EventHandler(this.rbTextFiles_CheckedChanged);
            // 
            // txtCycleTime
            // 
            this.txtCycleTime.Location = new System.Drawing.Point(178, 100);
            this.txtCycleTime.Margin = new System.Windows.Forms.Padding(2);
            this.txtCycleTime.Name = "txtCycleTime";
            this.txtCycleTime.Size = new System.Drawing.Size(80, 20);
            this.txtCycleTime.TabIndex = 28;
            this.txtCycleTime.Text = "500";
            // 
            // txtBytes
            // 
            this.txtBytes.Enabled = false;
            this.txtBytes.Location = new System.Drawing.Point(178, 74);
            this.txtBytes.Margin = new System.Windows.Forms.Padding(2);
            this.txtBytes.Name = "txtBytes";
            this.txtBytes.Size = new System.Drawing.Size(80, 20);
            this.txtBytes.TabIndex = 26;
            this.txtBytes.Text = "40";
            // 
            // lblCycleTime
            // 
            this.lblCycleTime.AutoSize = true;
            this.lblCycleTime.Location = new System.Drawing.Point(12, 104);
            this.lblCycleTime.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblCycleTime.Name = "lblCycleTime";
            this.lblCycleTime.Size = new System.Drawing.Size(125, 13);
            this.lblCycleTime.TabIndex = 27;
            this.lblCycleTime.Text = "Cycle time of output (ms):";
            // 
            // rbBytes
            // 
            this.rbBytes.AutoSize = true;
            this.rbBytes.Location = new System.Drawing.Point(12, 76);
            this.rbBytes.Margin = new System.Windows.Forms.Padding(2);
            this.rbBytes.Name = "rbBytes";
            this.rbBytes.Size = new System.Drawing.Size(132, 17);
            this.rbBytes.TabIndex = 25;
            this.rbBytes.TabStop = true;
            this.rbBytes.Text = "Read number of bytes:";
            this.rbBytes.UseVisualStyleBackColor = true;
            this.rbBytes.CheckedChanged += new System.EventHandler(this.rbBytes_CheckedChanged);
            // 
            // rbChar
            // 
            this.rbChar.AutoSize = true;
            this.rbChar.Location = new System.Drawing.Point(12, 50);
            this.rbChar.Margin = new System.Windows.Forms.Padding(2);
            this.rbChar.Name = "rbChar";
            this.rbChar.Size = new System.Drawing.Size(139, 17);
            this.rbChar.TabIndex = 23;
            this.rbChar.TabStop = true;
            this.rbChar.Text = "Read until specific char:";
            this.rbChar.UseVisualStyleBackColor = true;
            this.rbChar.CheckedChanged += new System.EventHandler(this.rbChar_CheckedChanged);
            // 
            // chkTimeTag
            // 
            this.chkTimeTag.AutoSize = true;
            this.chkTimeTag.Checked = true;
            this.chkTimeTag.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkTimeTag.Location = new System.Drawing.Point(270, 76);
            this.chkTimeTag.Margin = new System.Windows.Forms.Padding(2);
            this.chkTimeTag.Name = "chkTimeTag";
            this.chkTimeTag.Size = new System.Drawing.Size(105, 17);
            this.chkTimeTag.TabIndex = 12;
            this.chkTimeTag.Text = "I/O Tester logfile";
            this.chkTimeTag.UseVisualStyleBackColor = true;
            this.chkTimeTag.CheckedChanged += new System.EventHandler(this.chkTimeTag_CheckedChanged);
            // 
            // chkLoop
            // 
            this.chkLoop.AutoSize = true;
            this.chkLoop.Checked = true;
            this.chkLoop.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkLoop.Location = new System.Drawing.Point(18, 76);
            this.chkLoop.Margin = new System.Windows.Forms.Padding(2);
            this.chkLoop.Name = "chkLoop";
            this.chkLoop.Size = new System.Drawing.Size(183, 17);
            this.chkLoop.TabIndex = 11;
            this.chkLoop.Text = "Repeat when reaching end of file";
            this.chkLoop.UseVisualStyleBackColor = true;
            // 
            // lblScrFile
            // 
            this.lblScrFile.AutoSize = true;
            this.lblScrFile.Location = new System.Drawing.Point(6, 24);
            this.lblScrFile.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblScrFile.Name = "lblScrFile";
            this.lblScrFile.Size = new System.Drawing.Size(60, 13);
            this.lblScrFile.TabIndex = 1;
            this.lblScrFile.Text = "Source file:";
            // 
            // btnSrcFile
            // 
            this.btnSrcFile.Location = new System.Drawing.Point(416, 40);
            this.btnSrcFile.Margin = new System.Windows.Forms.Padding(2);
            this.btnSrcFile.Name = "btnSrcFile";
            this.btnSrcFile.Size = new System.Drawing.Size(26, 20);
            this.btnSrcFile.TabIndex = 3;
            this.btnSrcFile.Text = "...";
            this.btnSrcFile.UseVisualStyleBackColor = true;
            this.btnSrcFile.Click += new System.EventHandler(this.btnSrcFile_Click);
            // 
            // txtSrcFile
            // 
            this.txtSrcFile.Location = new System.Drawing.Point(8, 40);
            this.txtSrcFile.Margin = new System.Windows.Forms.Padding(2);
            this.txtSrcFile.Name = "txtSrcFile";
            this.txtSrcFile.Size = new System.Drawing.Size(410, 20);
            this.txtSrcFile.TabIndex = 2;
            this.txtSrcFile.Text = "c:\\test.log";
            // 
            // openFileDialog
            // 
            this.openFileDialog.Title = "Select a file:";
            this.openFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog_FileOk);
            // 
            // ReplayOptionsForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(460, 290);
            this.Controls.Add(this.gbOptions);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximumSize = new System.Drawing.Size(476, 328);
            this.MinimumSize = new System.Drawing.Size(476, 328);
            this.Name = "ReplayOptionsForm";
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Replay Options";
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ReplayOptionsForm_KeyPress);
            this.gbOptions.ResumeLayout(false);
            this.gbOptions.PerformLayout();
            this.gbNoTime.ResumeLayout(false);
            this.gbNoTime.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
        #region Public Access Variables
        public bool bUseRepeat
        {
            get
            {
                return m_bUseRepeat;
            }
            set
            {
                m_bUseRepeat = value;
            }
        }
        public bool bUseTimeTag
        {
            get
            {
                return m_bUseTimeTag;
            }
            set
            {
                m_bUseTimeTag = value;
            }
        }
        public bool bUseCRLF
        {
            get
            {
                return m_bUseCRLF;
            }
            set
            {
                m_bUseCRLF = value;
            }
        }
        public bool bUseChar
        {
            get
            {
                return m_bUseChar;
            }
            set
            {
                m_bUseChar = value;
            }
        }
        public bool bUseBytes
        {
            get
            {
                return m_bUseBytes;
            }
            set
            {
                m_bUseBytes = value;
            }
        }
        public string sSourceFile
        {
            get
            {
                return m_sSourceFile;
            }
            set
            {
                m_sSourceFile = value;
            }
        }
        public sbyte cEolChar
        {
            get
            {
                return m_cEolChar;
            }
            set
            {
                m_cEolChar = value;
            }
        }
        public int nBytes
        {
            get
            {
                return m_nBytes;
            }
            set
            {
                m_nBytes = value;
            }
        }
        public int nCycleTime
        {
            get
            {
                return m_nCycleTime;
            }
            set
            {
                m_nCycleTime = value;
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
        public bool bPressedPlay
        {
            get
            {
                return m_bPressedPlay;
            }
            set
            {
                m_bPressedPlay = value;
            }
        }
        #endregion
        /// <summary>
        /// The non-timed options only apply when the file is not a logfile, so the whole group is
        /// greyed out while the logfile box is checked.
        /// </summary>
        private void chkTimeTag_CheckedChanged(object sender, EventArgs e)
        {
            if (chkTimeTag.Checked)
                gbNoTime.Enabled = false;
            else
                gbNoTime.Enabled = true;
        }
        /// <summary>
        /// Radio handlers fire for the button losing its check too; each acts only when its own
        /// button becomes checked, so the newly selected mode sets which input is enabled.
        /// </summary>
        private void rbTextFiles_CheckedChanged(object sender, EventArgs e)
        {
            if (rbTextFiles.Checked)
            {
                cmbTermChar.Enabled = false;
                txtBytes.Enabled = false;
            }
        }
        private void rbBytes_CheckedChanged(object sender, EventArgs e)
        {
            if (rbBytes.Checked)
            {
                txtBytes.Enabled = true;
                cmbTermChar.Enabled = false;
            }
        }
        private void rbChar_CheckedChanged(object sender, EventArgs e)
        {
            if (rbChar.Checked)
            {
                txtBytes.Enabled = false;
                cmbTermChar.Enabled = true;
            }
        }
        /// <summary>
        /// In play mode the current control values are captured into the fields before OnCancel is
        /// raised; otherwise setting DialogResult ends a modal dialog.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Fire Event(s)
            if (bPressedPlay)
            {
                GetProperties();

                if (OnCancel != null)
                    OnCancel();
            }
            else
                DialogResult = DialogResult.Cancel;
        }
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Opening the path for reading proves it exists and is readable. Any failure shows
                // the same message and leaves the form open without further checks.
                FileStream fileTest = new FileStream(txtSrcFile.Text, FileMode.Open, FileAccess.Read);
                fileTest.Close();
                fileTest = null;
            }
            catch (UnauthorizedAccessException)
            {
                MessageBox.Show("Access to the path '" + txtSrcFile.Text + "' is denied.");
                return;
            }
            catch (Exception)
            {
                MessageBox.Show("Access to the path '" + txtSrcFile.Text + "' is denied.");
                return;
            }

            if (bPressedPlay)
            {
                // Byte count is validated with warnings shown; a negative result blocks the
                // replay.
                if (GetIntBytes(true) >= 0)
                {
                    // Must run before the event, because nBytes and nCycleTime passed below are
                    // read from the fields it fills, while the other arguments come straight from
                    // the controls.
                    GetProperties();

                    // The file is checked for existence again just before replay starts.
                    if (CheckFile())
                    {
                        if (OnOkReplay != null)
                            OnOkReplay(txtSrcFile.Text, GetBoolLoop(), GetBoolTimeTag(), GetBoolChar(),
                                GetBoolBytes(), GetChar(), nBytes, nCycleTime);
                    }
                    else
                    {
                        MessageBox.Show("The selected file does not exist.", "File error", MessageBoxButtons.OK);
                    }
                }
            }
            else
            {
                // Validation failure leaves the dialog open so the user can correct the byte
                // count.
                if (GetIntBytes(true) < 0)
                    return;
                bPressedPlay = false;
                GetProperties();
                // Assigning DialogResult closes a modal dialog and returns OK to the caller of
                // ShowDialog.
                DialogResult = DialogResult.OK;
            }
        }
        private void btnSrcFile_Click(object sender, EventArgs e)
        {
            openFileDialog.ShowDialog();
        }
        /// <summary>
        /// Runs only when the user confirms a file, so cancelling the browse dialog leaves the text
        /// box unchanged.
        /// </summary>
        private void openFileDialog_FileOk(object sender, CancelEventArgs e)
        {
            txtSrcFile.Text = openFileDialog.FileName;
        }
        private void btnHelp_Click(object sender, EventArgs e)
        {
            IoTesterHelp.GetInstance().SetHelpTopic(this, "IOTester~File~NewPort~ReceiveTransmit");
            IoTesterHelp.GetInstance().ShowHelp(this);
        }
        private void ReplayOptionsForm_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Pressing 'p' opens help; the key arguments are passed as the EventArgs that
            // btnHelp_Click ignores.
            if (e.KeyChar == 'p')
                btnHelp_Click(sender, e);
        }
        #region Public Members
        public bool GetBoolLoop()
        {
            if (chkLoop.Checked == true)
                return true;
            else
                return false;
        }
        public bool GetBoolTimeTag()
        {
            if (chkTimeTag.Checked == true)
                return true;
            else
                return false;
        }
        public bool GetBoolChar()
        {
            if (rbChar.Checked == true)
                return true;
            else
                return false;
        }
        public bool GetBoolBytes()
        {
            if (rbBytes.Checked == true)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Only one-character text is converted, for example "A" yields 65. Any other text,
        /// including the two-letter list entries and empty text, yields 13.
        /// </summary>
        public sbyte GetChar()
        {
            //if ASCII char, convert
            if (cmbTermChar.Text.Length == 1)
            {
                return (sbyte)Convert.ToChar(cmbTermChar.Text);
            }

            //else return <CR>
            return 13;
        }
        /// <summary>
        /// Returns 0 for empty text and 40 whenever the logfile box is checked, also storing 40 in
        /// nBytes. Parsing is to Int16, so "40000" overflows and "abc" fails format; both return -1
        /// and reset nBytes to 40.
        /// </summary>
        public int GetIntBytes(bool bShowWarning)
        {
            int nTemp;

            if (txtBytes.Text.Equals(""))
                return 0;

            //prevent conversion if the logfile option is checked; the
            //number of bytes is limited to 40
            if (chkTimeTag.Checked)
            {
                nBytes = 40;
                return 40;
            }

            //convert from string to int16
            try
            {
                nTemp = Convert.ToInt16(txtBytes.Text);
            }
            catch (OverflowException)
            {
                if (bShowWarning)
                    MessageBox.Show("Value must be between 0 and 32767");

                nBytes = 40;
                return -1;
            }
            catch (FormatException)
            {
                if (bShowWarning)
                    MessageBox.Show("Value is not a valid number");

                nBytes = 40;
                return -1;
            }

            //prevent negative values for bytes
            if (nTemp < 0)
            {
                nBytes = 40;
                if (bShowWarning)
                    MessageBox.Show("Value must be between 0 and 32767");
            }

            return nTemp;
        }
        public int GetIntCycle()
        {
            // Empty or unreadable text falls back to 500 ms, the same as the constructor default.
            short nTemp;
            // Because parsing is to Int16, values above 32767 also fall back to 500, while
            // negative numbers are returned as parsed.
            if (txtCycleTime.Text.Equals("") || !Int16.TryParse(txtCycleTime.Text, out nTemp))
                return 500;
            else
                return nTemp;
        }
        public bool CheckFile()
        {
            // File.Exists returns false rather than throwing for empty or malformed paths.
            if (File.Exists(txtSrcFile.Text))
                return true;
            else
                return false;
        }
        public bool GetBoolEOL()
        {
            if (rbTextFiles.Checked == true)
                return true;
            else
                return false;
        }
        public string GetFilename()
        {
            return txtSrcFile.Text;
        }
        /// <summary>
        /// This function will retrieve values from the dialog box, and update the
        /// internal variables accordingly.
        /// </summary>
        public void GetProperties()
        {
            m_bUseRepeat = GetBoolLoop();
            m_bUseTimeTag = GetBoolTimeTag();
            m_bUseCRLF = GetBoolEOL();
            m_bUseChar = GetBoolChar();
            m_bUseBytes = GetBoolBytes();
            m_sSourceFile = GetFilename();
            m_cEolChar = GetChar();
            // Warnings are suppressed here; the OK handler has already validated the byte count
            // with warnings before calling this.
            m_nBytes = GetIntBytes(false);
            m_nCycleTime = GetIntCycle();

        }
        /// <summary>
        /// This function will set values in the dialog box, using the values
        /// of the internal variables.
        /// </summary>
        public void SetProperties()
        {
            chkLoop.Checked = m_bUseRepeat;
            chkTimeTag.Checked = m_bUseTimeTag;
            rbTextFiles.Checked = m_bUseCRLF;
            rbChar.Checked = m_bUseChar;
            rbBytes.Checked = m_bUseBytes;
            txtSrcFile.Text = m_sSourceFile;
            // A stored terminator becomes a one-character text. The default 10 becomes a bare
            // line-feed character rather than the "LF" entry, and GetChar turns it back into 10.
            cmbTermChar.Text = new String((char)m_cEolChar,1);
            txtBytes.Text = Convert.ToString(m_nBytes);
            txtCycleTime.Text = Convert.ToString(m_nCycleTime);
        }
        #endregion

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The finally block makes base.Dispose run even if disposing the component
                // container throws.
                try
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
            else
            {
                base.Dispose(disposing);
            }
        }
    }
}
