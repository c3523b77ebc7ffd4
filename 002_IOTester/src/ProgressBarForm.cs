/*
 * Shows a small, always-on-top window with one progress bar, which a long import drives from the
 * caller's thread. StartProgressBar shows it centred on its parent and starts a helper thread that
 * calls Application.DoEvents once. The caller then sets Value after each step and calls
 * EndProgressBar, which aborts that thread and closes the window.
 */
namespace IOTester
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows.Forms;

    public class progressBarForm : Form
    {
        private ProgressBar progressBar1;
        private Container components;
        private Thread progressBarThread;
        private ThreadStart ts;

        /// <summary>
        /// nMax and nMin set the bar's range and nInCrement its starting value; if setup throws,
        /// the form is disposed before the exception leaves.
        /// </summary>
        public progressBarForm(int nMax, int nMin, int nInCrement)
        {
            bool constructed = false;
            try
            {
                this.progressBarThread = null;
                this.InitializeComponent();
                this.progressBar1.Minimum = nMin;
                this.progressBar1.Maximum = nMax;
                this.progressBar1.Value = nInCrement;
                this.TopMost = true;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    base.Dispose(true);
                }
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                try
                {
                    this.DisposeComponents();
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
            Container components = this.components;
            if (components != null)
            {
                components.Dispose();
            }
        }

        /// <summary>
        /// Minimum and maximum size are equal and the control box is off, so the window cannot be
        /// resized or closed by the user.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(progressBarForm));
            this.progressBar1 = new ProgressBar();
            base.SuspendLayout();
            this.progressBar1.Location = new Point(6, 6);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new Size(0x114, 0x18);
            this.progressBar1.TabIndex = 1;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x120, 0x24);
            base.ControlBox = false;
            base.Controls.Add(this.progressBar1);
            base.Icon = (Icon) manager.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.MaximumSize = new Size(0x130, 0x4a);
            base.MinimizeBox = false;
            base.MinimumSize = new Size(0x130, 0x4a);
            base.Name = "progressBarForm";
            base.ShowInTaskbar = false;
            base.SizeGripStyle = SizeGripStyle.Hide;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Import progress...";
            base.TopMost = true;
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Works only on the first call; later calls find the thread set and do nothing.
        /// </summary>
        public void StartProgressBar()
        {
            if (this.progressBarThread == null)
            {
                base.Show();
                this.CenterToParent();
                this.progressBarThread = new Thread(new ThreadStart(this.ProgressBarThread));
                this.progressBarThread.Start();
            }
        }

        /// <summary>
        /// Does nothing if StartProgressBar was never called.
        /// </summary>
        public void EndProgressBar()
        {
            if (this.progressBarThread != null)
            {
                this.progressBarThread.Abort();
                this.Close();
            }
        }

        private void ProgressBarThread()
        {
            Application.DoEvents();
        }

        /// <summary>
        /// Setting a value outside Minimum to Maximum makes the ProgressBar throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public int Value
        {
            get
            {
                return this.progressBar1.Value;
            }
            set
            {
                this.progressBar1.Value = value;
            }
        }
    }
}
