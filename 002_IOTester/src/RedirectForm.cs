/*
 * Dialog that turns the current redirect table into a list of source-to-destination tick boxes and
 * then back into a table. SetData builds the list and m_pairs side by side. OK builds a fresh
 * table from the ticked rows and raises OnSetRedirect.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace IOTester
{
    /// <summary>
    /// Port>Redirect: one tick box per pair of ports, "source -> destination". A ticked pair sends
    /// what the source receives out of the destination. The table it hands on is square, indexed by
    /// port id, and holds the destination id in [source, destination]; 0 means none.
    /// </summary>
    public class RedirectForm : Form
    {
        /// <summary>
        /// OnCancel reports Cancel to the owner; OnSetRedirect hands over the new table.
        /// </summary>
        public delegate void cancelHandler();

        public delegate void setRedirectHandler(int[,] redirections);

        public event cancelHandler OnCancel;

        public event setRedirectHandler OnSetRedirect;

        private CheckedListBox chkListRedirections;
        private Button btnOk;
        private Button btnCancel;
        private Button btnHelp;
        /// <summary>
        /// Entry i holds the source and destination ids of list item i.
        /// </summary>
        private List<int[]> m_pairs;
        /// <summary>
        /// Side length of the square table that OK creates; it is at least one more than the
        /// highest port id listed.
        /// </summary>
        private int m_nSize;

        public RedirectForm()
        {
            this.m_pairs = new List<int[]>();
            this.InitializeComponent();
        }

        public Point PrevLocation { get; set; }

        /// <summary>
        /// Lists every ordered pair of the ports and ticks those the table already links.
        /// </summary>
        public void SetData(List<Port> ports, int[,] redirections)
        {
            this.chkListRedirections.Items.Clear();
            this.m_pairs.Clear();
            // Starts at the old table's column count and grows to fit newer ports: a 3 by 3 table
            // with ports 1, 2 and 5 gives 6.
            this.m_nSize = redirections.GetUpperBound(1) + 1;
            foreach (Port source in ports)
            {
                this.m_nSize = Math.Max(this.m_nSize, source.portID + 1);
                foreach (Port destination in ports)
                {
                    if (source == destination)
                        continue;
                    // Ports whose ids lie beyond the old table count as unlinked, instead of
                    // indexing past its bounds.
                    bool linked = source.portID <= redirections.GetUpperBound(0) && destination.portID <= redirections.GetUpperBound(1)
                                  && redirections[source.portID, destination.portID] > 0;
                    this.m_pairs.Add(new int[] { source.portID, destination.portID });
                    this.chkListRedirections.Items.Add(source.portID + " " + source.name + " -> " + destination.portID + " " + destination.name, linked);
                }
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // A fresh table, so every unticked pair, and every pair involving a port that is not
            // listed, is 0.
            int[,] redirections = new int[this.m_nSize, this.m_nSize];
            foreach (int index in this.chkListRedirections.CheckedIndices)
            {
                int[] pair = this.m_pairs[index];
                // Ticking 2 -> 4 stores 4 at [2, 4].
                redirections[pair[0], pair[1]] = pair[1];
            }
            if (this.OnSetRedirect != null)
                this.OnSetRedirect(redirections);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (this.OnCancel != null)
                this.OnCancel();
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            IoTesterHelp.GetInstance().SetHelpTopic(this, "IOTester");
            IoTesterHelp.GetInstance().ShowHelp(this);
        }

        private void InitializeComponent()
        {
            this.chkListRedirections = new CheckedListBox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.btnHelp = new Button();
            this.SuspendLayout();
            this.chkListRedirections.CheckOnClick = true;
            this.chkListRedirections.Location = new Point(12, 12);
            this.chkListRedirections.Name = "chkListRedirections";
            this.chkListRedirections.Size = new Size(260, 184);
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(284, 12);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(80, 24);
            this.btnOk.Text = "OK";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(284, 42);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(80, 24);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.btnHelp.Location = new Point(284, 72);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new Size(80, 24);
            this.btnHelp.Text = "Help";
            this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(376, 208);
            this.Controls.Add(this.chkListRedirections);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnHelp);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RedirectForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "Redirect ports";
            this.ResumeLayout(false);
        }
    }
}
