/*
 * Dialog for Replay>Replay all. The public fields are copied into the controls each time the
 * dialog becomes visible, and are copied back only by OK, so Cancel leaves them as they were.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace IOTester
{
    /// <summary>
    /// Replay>Replay all: either one I/O Tester log replayed on all the ports it recorded
    /// (ioTesterFile, with fileName), or each port window replaying its own replay file; loopAll
    /// starts again at the end.
    /// </summary>
    public class PlayProperties : Form
    {
        /// <summary>
        /// True selects log mode; false means each port window replays its own file.
        /// </summary>
        public bool ioTesterFile;
        public string fileName;

        private RadioButton rbIOTesterFile;
        private RadioButton rbPortFiles;
        private TextBox txtFile;
        private Button btnFile;
        private CheckBox chkLoop;
        private Button btnOk;
        private Button btnCancel;
        private OpenFileDialog openFileDialog;

        public PlayProperties()
        {
            this.InitializeComponent();
            this.ioTesterFile = false;
            this.fileName = string.Empty;
        }

        public bool loopAll { get; set; }

        /// <summary>
        /// Reloading on each show discards any edits a cancelled opening left in the controls.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if (this.Visible)
            {
                this.rbIOTesterFile.Checked = this.ioTesterFile;
                this.rbPortFiles.Checked = !this.ioTesterFile;
                this.txtFile.Text = this.fileName;
                this.chkLoop.Checked = this.loopAll;
            }
            base.OnVisibleChanged(e);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The file must exist only in log mode; in per-port mode the text box's contents are
            // still kept in fileName.
            if (this.rbIOTesterFile.Checked && !File.Exists(this.txtFile.Text))
            {
                MessageBox.Show("The selected file does not exist.", "File error", MessageBoxButtons.OK);
                return;
            }
            this.ioTesterFile = this.rbIOTesterFile.Checked;
            this.fileName = this.txtFile.Text;
            this.loopAll = this.chkLoop.Checked;
            // Setting DialogResult closes the form when it is shown modally; after the error
            // above, the form stays open.
            this.DialogResult = DialogResult.OK;
        }

        private void btnFile_Click(object sender, EventArgs e)
        {
            if (this.openFileDialog.ShowDialog() == DialogResult.OK)
                this.txtFile.Text = this.openFileDialog.FileName;
        }

        /// <summary>
        /// The two radio buttons share this form, so checking either one fires this handler, and
        /// the path controls follow the log choice.
        /// </summary>
        private void rbIOTesterFile_CheckedChanged(object sender, EventArgs e)
        {
            this.txtFile.Enabled = this.rbIOTesterFile.Checked;
            this.btnFile.Enabled = this.rbIOTesterFile.Checked;
        }

        private void InitializeComponent()
        {
            this.rbIOTesterFile = new RadioButton();
            this.rbPortFiles = new RadioButton();
            this.txtFile = new TextBox();
            this.btnFile = new Button();
            this.chkLoop = new CheckBox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.openFileDialog = new OpenFileDialog();
            this.SuspendLayout();
            this.rbIOTesterFile.AutoSize = true;
            this.rbIOTesterFile.Location = new Point(12, 12);
            this.rbIOTesterFile.Name = "rbIOTesterFile";
            this.rbIOTesterFile.Text = "I/O Tester log, replayed on its ports:";
            this.rbIOTesterFile.CheckedChanged += new EventHandler(this.rbIOTesterFile_CheckedChanged);
            this.txtFile.Location = new Point(30, 36);
            this.txtFile.Name = "txtFile";
            this.txtFile.Size = new Size(300, 20);
            this.btnFile.Location = new Point(336, 34);
            this.btnFile.Name = "btnFile";
            this.btnFile.Size = new Size(30, 24);
            this.btnFile.Text = "...";
            this.btnFile.Click += new EventHandler(this.btnFile_Click);
            this.rbPortFiles.AutoSize = true;
            this.rbPortFiles.Location = new Point(12, 66);
            this.rbPortFiles.Name = "rbPortFiles";
            this.rbPortFiles.Text = "Each port's own replay file";
            this.chkLoop.AutoSize = true;
            this.chkLoop.Location = new Point(12, 94);
            this.chkLoop.Name = "chkLoop";
            this.chkLoop.Text = "Loop";
            this.btnOk.Location = new Point(206, 124);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(80, 24);
            this.btnOk.Text = "OK";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(292, 124);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(80, 24);
            this.btnCancel.Text = "Cancel";
            this.openFileDialog.Filter = "Log files (*.log)|*.log|All files (*.*)|*.*";
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(384, 160);
            this.Controls.Add(this.rbIOTesterFile);
            this.Controls.Add(this.txtFile);
            this.Controls.Add(this.btnFile);
            this.Controls.Add(this.rbPortFiles);
            this.Controls.Add(this.chkLoop);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PlayProperties";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Replay all";
            this.ResumeLayout(false);
        }
    }
}
