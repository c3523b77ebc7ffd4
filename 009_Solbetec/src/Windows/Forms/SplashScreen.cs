/*
 * A borderless form that shows a bitmap with transparent magenta areas, a status label, a progress
 * bar and extra text items. Setters that touch controls marshal themselves to the form's thread
 * with BeginInvoke, so they return before the change is made. SetSize, SetStatusTextFont and
 * SetStatusTextColor only store values, which ShowSplashScreen and UpdateStatusText apply later.
 * ShowSplashScreen runs the form's message loop and blocks until CloseSplashScreen lets the form
 * close; any other close is cancelled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Solbetec.Windows.Forms
{
    public class SplashScreen : Form
    {
        private Size windowSize = Size.Empty;
        private string status = string.Empty;
        private Font textFont = Control.DefaultFont;
        private PointF textLocation = new PointF( 0, -15);
        private Color textColor = Color.Black;
        /// <summary>
        /// Static, so it is shared by every instance and stays true after the first
        /// CloseSplashScreen.
        /// </summary>
        private static bool _canClose;
        private List<AdditionalText> additionalTextItems = new List<AdditionalText>();
        private System.ComponentModel.IContainer components;
        private ProgressBar progressBar1;
        private Label labelStatus;
        private Bitmap splashBitmap;

        public SplashScreen(Bitmap bitmap)
        {
            this.InitializeComponent();
            this.FormClosing += this.OnFormClosing;
            this.splashBitmap = bitmap;
            // windowSize is still empty here because only SetSize changes it, so the bitmap size
            // applies when there is a bitmap and the designer size otherwise.
            if (this.windowSize != Size.Empty)
            {
                this.Size = this.windowSize;
            }
            else if (this.splashBitmap != null)
            {
                this.Size = this.splashBitmap.Size;
            }
        }

        public void SetLocation(Point p)
        {
            if (InvokeRequired)
            {
                    BeginInvoke(new Action<Point>((a) => SetLocation(a)), p);
                    return;
            }
            Location = p;
        }
        public void SetSize(Size size)
        {
            // This only records the size; ShowSplashScreen applies it. An empty size with a bitmap
            // present means the bitmap size.
            if (size == Size.Empty && this.splashBitmap != null)
            {
                windowSize = this.splashBitmap.Size;
            }
            else
            {
                this.windowSize = size;
            }
        }
        public void SetStatusTextFont(Font font)
        {
            if (font != null)
            {
                this.textFont = font;
            }
        }
        public void SetStatusTextLocation(PointF point)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<PointF>((p) => SetStatusTextLocation(p)),point);
                return;
            }
            // PointF.IsEmpty is true only at (0, 0), so that point hides the label instead of
            // placing it at the corner.
            if (point.IsEmpty)
            {
                labelStatus.Visible = false;
            }
            else
            {
                labelStatus.Visible = true;
                // Offsets are computed once from the form's Size at call time, and a negative
                // value counts back from the far edge; for example, X -50 on a 448-wide form gives
                // 398. A SetSize value is applied only in ShowSplashScreen, so call this after the
                // form has its final size.
                labelStatus.Left =(int) CalcPosition(point.X,this.Size.Width);
                labelStatus.Top = (int)CalcPosition(point.Y, this.Size.Height);
            }
        }

        /// <summary>
        /// A height of 0 means one line of the label's font plus 2 pixels. A negative height counts
        /// back from the space below the label's top; for example, form height 238, top 180 and
        /// height -10 give 58 - 10 = 48. Call this after SetStatusTextLocation, since the label's
        /// current location is used.
        /// </summary>
        public void SetStatusTextSize(SizeF size)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<SizeF>((s) => SetStatusTextSize(s)),size);
                return;
            }
            if (size.Height == 0)
            {
                labelStatus.Height = labelStatus.Font.Height + 2;
            }
            else
            {
                labelStatus.Height = (int)CalcPosition(size.Height, this.Size.Height - labelStatus.Location.Y);
            }
            if (size.Width == 0)
            {
                // A width of 0 stretches the label to the full form width.
                labelStatus.Width =this.Width; 
            }
            else
            {
                labelStatus.Width =(int)CalcPosition(size.Width, this.Size.Width - labelStatus.Location.X); 
            }
        }

        public void SetStatusTextColor(Color color)
        {
            if (!color.IsEmpty)
            {
                this.textColor = color;
            }
        }

        public void SetProgressBarLocation(PointF point)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<PointF>((p) => SetProgressBarLocation(p)), point);
                return;
            }
            if (point.IsEmpty)
            {
                progressBar1.Visible = false;
            }
            else
            {
                progressBar1.Visible = true;
                progressBar1.Left = (int)CalcPosition(point.X, this.Size.Width);
                progressBar1.Top = (int)CalcPosition(point.Y, this.Size.Height);
            }
        }

        public void SetProgressBarSize(SizeF size)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<SizeF>((s) => SetProgressBarSize(s)), size);
                return;
            }
            if (size.Height == 0)
            {
                // A height of 0 gives a fixed 13-pixel bar; negative sizes count back from the
                // form's edge as they do for the status label.
                progressBar1.Height =13;
            }
            else
            {
                progressBar1.Height = (int)CalcPosition(size.Height, this.Size.Height - progressBar1.Location.Y);
            }
            if (size.Width == 0)
            {
                progressBar1.Width = this.Width;
            }
            else
            {
                progressBar1.Width = (int)CalcPosition(size.Width, this.Size.Width - progressBar1.Location.X);
            }
        }

        public void SetProgressMarquee(bool marquee)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<bool>((m) => SetProgressMarquee(m)), marquee);
                return;
            }
            this.progressBar1.Style = (marquee)?
                ProgressBarStyle.Marquee:ProgressBarStyle.Blocks;
        }

        public void SetProgress(int percentage)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<int>((p) => SetProgress(p)), percentage);
                return;
            }
            // ProgressBar.Value throws ArgumentOutOfRangeException outside Minimum to Maximum,
            // which is 0 to 100 unless changed, so percentage must stay in that range.
            if (this.progressBar1.Value != percentage)
            {
                this.progressBar1.Value = percentage; 
            }
        }

        public void ShowSplashScreen()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => ShowSplashScreen()));
                return;
            }

            if (this.windowSize != Size.Empty)
            {
                this.Size = this.windowSize;
            }
            // Application.Run shows the form and processes its messages on the calling thread
            // until the form closes, so this call blocks. That thread is where BeginInvoke calls
            // from other threads are carried out.
            Application.Run(this);
            this.Focus();
        }
        public void CloseSplashScreen()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(()=>CloseSplashScreen()));
                return;
            }
           // Set before Close so OnFormClosing lets this close through; Dispose then releases the
           // form.
           _canClose=true;
            Close();
            Dispose();
        }

        public void UpdateStatusText(string text)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string>((t) => UpdateStatusText(t)), text);
                return;
            }
            // Unchanged text is skipped, so font or colour changes made through the setters show
            // only with the next different text.
            if (!status.Equals(text))
            {
                String textEdit = String.Copy(text);
                status = textEdit;
                // The status text is drawn in the font and colour that the setters stored.
                labelStatus.Font = this.textFont;
                labelStatus.ForeColor = this.textColor;

                TextRenderer.MeasureText(textEdit, this.labelStatus.Font,
                                                        new Size(this.labelStatus.Width - 10, 0),
                                                        TextFormatFlags.EndEllipsis);
                labelStatus.Text = textEdit;
            }
        }

        

        public List<AdditionalText> AdditionalTextList 
        {
            get { return additionalTextItems; }
            private set { additionalTextItems = value; }
        }
        public void AddAdditionalTextItem(string text, PointF location)
        {
            // Uses the form's Font and black, not the status font or colour, and the item appears
            // only at the next background paint.
            this.AdditionalTextList.Add(new AdditionalText(text, location, this.Font));
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            try
            {
                // The bitmap is stretched to the form's size. Magenta is cleared in first and set
                // as TransparencyKey, so uncovered areas and magenta pixels in the bitmap show
                // what lies behind the form.
                if (this.splashBitmap != null)
                {
                    this.TransparencyKey = Color.Magenta;
                    e.Graphics.Clear(Color.Magenta);
                    e.Graphics.DrawImage(this.splashBitmap, new Rectangle(0, 0, this.Width, this.Height));
                }
                else
                {
                    base.OnPaintBackground(e);
                }

                    // Additional text is drawn after the background so it lies on top of the
                    // bitmap, each item at its own location, font and colour.
                    foreach (AdditionalText additionalTextItem in this.additionalTextItems)
                    {
                    e.Graphics.DrawString(additionalTextItem.Text, additionalTextItem.TextFont,
                    new SolidBrush(additionalTextItem.TextColor), additionalTextItem.TextLocation);
                    } 
            }catch (Exception e2)
            {
                // Painting errors are written to the console and do not leave the paint handler.
                Console.WriteLine(" Error: " + e2.Message);
            }
        }
        

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // Until CloseSplashScreen sets _canClose, every close request, such as Alt+F4, is
            // cancelled.
            if (!_canClose)
            {
                e.Cancel = true;
            }
        }
        /// <summary>
        /// A negative value is an offset back from max; for example, value -20 with max 200 gives
        /// 180. Zero and positive values are returned as they are.
        /// </summary>
        private int CalcPosition(int value, int max)
        {
            return (value < 0) ? max + value : value;
        }

        private double CalcPosition(double value, double max)
        {
            return (value < 0) ? max + value : value;
        }

        private float CalcPosition(float value, float max)
        {
            return (value < 0) ? max + value : value;
        }
        #region Windows Form Designer generated code

       
        #region Protected overrides

        

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.labelStatus = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.progressBar1.Location = new System.Drawing.Point(15, 211);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(423, 15);
            this.progressBar1.TabIndex = 0;
            this.progressBar1.Visible = false;
            // 
            // labelStatus
            // 
            this.labelStatus.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.labelStatus.BackColor = System.Drawing.Color.Transparent;
            this.labelStatus.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.labelStatus.Location = new System.Drawing.Point(12, 180);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(426, 28);
            this.labelStatus.TabIndex = 1;
            this.labelStatus.Text = "Status";
            this.labelStatus.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.labelStatus.UseMnemonic = false;
            // 
            // SplashScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(448, 238);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.progressBar1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SplashScreen";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SplashScreen";
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion
        #endregion
        #endregion
    }
}
