/*
 * A modal dialog that keeps the highlight settings in its Selected properties. Each time it
 * becomes visible it copies those properties into its controls; only OK copies the controls back,
 * so Cancel leaves the settings unchanged. The chosen colour waits in m_color until then. The font
 * list is filled once, from the installed font families. The format choice decides which controls
 * show.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IOTester
{
    /// <summary>
    /// The port window's highlight options: lines holding a text are either dropped (format index
    /// 0) or highlighted (1), the whole line (highlight index 0) or only the text (1), in a
    /// background colour and a font. No text (SelectedFormat null) leaves the window as it is.
    /// </summary>
    public class DisplayHighLight : Form
    {
        private Label lblFormat;
        private ComboBox cmbFormat;
        private TextBox txtText;
        private ComboBox cmbHighlight;
        private Button btnColor;
        private ComboBox cmbFont;
        private Button btnOk;
        private Button btnCancel;
        private ColorDialog colorDialog;
        /// <summary>
        /// The colour picked while the dialog is open; it becomes SelectedColor only on OK.
        /// </summary>
        private Color m_color;

        public DisplayHighLight()
        {
            this.InitializeComponent();
            foreach (FontFamily family in FontFamily.Families)
                this.cmbFont.Items.Add(family.Name);
            // Defaults are to highlight the whole line in yellow with a sans-serif font, but with
            // no text, so the window changes nothing until text is entered.
            this.SelectedFormatIndex = 1;
            this.SelectedFormat = null;
            this.SelectedHighlightIndex = 0;
            this.SelectedColor = Color.Yellow;
            this.SelectedFont = FontFamily.GenericSansSerif.Name;
        }

        public int SelectedFormatIndex { get; set; }

        public string SelectedFormat { get; set; }

        public int SelectedHighlightIndex { get; set; }

        public Color SelectedColor { get; set; }

        /// <summary>The font family of highlighted text.</summary>
        public string SelectedFont { get; set; }

        /// <summary>
        /// Dropping a line needs only the text; colour, font and extent belong to highlighting.
        /// </summary>
        public void ControlVisibility(int formatIndex)
        {
            // Only index 0, "are dropped", hides these controls; no selection (-1) counts as
            // highlighting.
            bool highlight = formatIndex != 0;
            this.cmbHighlight.Visible = highlight;
            this.btnColor.Visible = highlight;
            this.cmbFont.Visible = highlight;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            if (this.Visible)
            {
                this.cmbFormat.SelectedIndex = this.SelectedFormatIndex;
                this.txtText.Text = this.SelectedFormat ?? string.Empty;
                this.cmbHighlight.SelectedIndex = this.SelectedHighlightIndex;
                this.m_color = this.SelectedColor;
                this.btnColor.BackColor = this.m_color;
                this.cmbFont.Text = this.SelectedFont;
                // Setting SelectedIndex above raises cmbFormat_SelectedIndexChanged only when the
                // index changes, so this call covers the case where the index stays the same.
                this.ControlVisibility(this.SelectedFormatIndex);
            }
            base.OnVisibleChanged(e);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            this.SelectedFormatIndex = this.cmbFormat.SelectedIndex;
            // Empty text is stored as null, which turns highlighting off for the port window.
            this.SelectedFormat = this.txtText.Text.Length > 0 ? this.txtText.Text : null;
            this.SelectedHighlightIndex = this.cmbHighlight.SelectedIndex;
            this.SelectedColor = this.m_color;
            // With no font item selected, the previous SelectedFont is kept.
            if (this.cmbFont.SelectedItem != null)
                this.SelectedFont = (string)this.cmbFont.SelectedItem;
        }

        private void btnColor_Click(object sender, EventArgs e)
        {
            // The colour dialog opens on the current pick; cancelling it keeps that pick.
            this.colorDialog.Color = this.m_color;
            if (this.colorDialog.ShowDialog() == DialogResult.OK)
            {
                this.m_color = this.colorDialog.Color;
                this.btnColor.BackColor = this.m_color;
            }
        }

        private void cmbFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ControlVisibility(this.cmbFormat.SelectedIndex);
        }

        private void InitializeComponent()
        {
            this.lblFormat = new Label();
            this.cmbFormat = new ComboBox();
            this.txtText = new TextBox();
            this.cmbHighlight = new ComboBox();
            this.btnColor = new Button();
            this.cmbFont = new ComboBox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.colorDialog = new ColorDialog();
            this.SuspendLayout();
            this.lblFormat.AutoSize = true;
            this.lblFormat.Location = new Point(12, 15);
            this.lblFormat.Text = "Lines containing";
            this.txtText.Location = new Point(110, 12);
            this.txtText.Name = "txtText";
            this.txtText.Size = new Size(170, 20);
            this.cmbFormat.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbFormat.Items.AddRange(new object[] { "are dropped", "are highlighted" });
            this.cmbFormat.Location = new Point(12, 42);
            this.cmbFormat.Name = "cmbFormat";
            this.cmbFormat.Size = new Size(130, 21);
            this.cmbFormat.SelectedIndexChanged += new EventHandler(this.cmbFormat_SelectedIndexChanged);
            this.cmbHighlight.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbHighlight.Items.AddRange(new object[] { "whole line", "text only" });
            this.cmbHighlight.Location = new Point(150, 42);
            this.cmbHighlight.Name = "cmbHighlight";
            this.cmbHighlight.Size = new Size(130, 21);
            this.btnColor.Location = new Point(12, 72);
            this.btnColor.Name = "btnColor";
            this.btnColor.Size = new Size(80, 24);
            this.btnColor.Text = "Colour";
            this.btnColor.Click += new EventHandler(this.btnColor_Click);
            this.cmbFont.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbFont.Location = new Point(100, 74);
            this.cmbFont.Name = "cmbFont";
            this.cmbFont.Size = new Size(180, 21);
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(114, 108);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(80, 24);
            this.btnOk.Text = "OK";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(200, 108);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(80, 24);
            this.btnCancel.Text = "Cancel";
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(292, 144);
            this.Controls.Add(this.lblFormat);
            this.Controls.Add(this.txtText);
            this.Controls.Add(this.cmbFormat);
            this.Controls.Add(this.cmbHighlight);
            this.Controls.Add(this.btnColor);
            this.Controls.Add(this.cmbFont);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DisplayHighLight";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Highlight options";
            this.ResumeLayout(false);
        }
    }
}
