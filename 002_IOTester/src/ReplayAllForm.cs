/*
 * Dialog that maps each port recorded in a log to an open port. The constructor proposes a match
 * by id. Each time the form shows, FillRows turns remap into one label and one drop-down per
 * recorded port. OK reads the drop-downs back into remap and raises OnSetRemap. The lists are
 * indexed together: row i shows portinfo[i] and stands for recordedPortIds[i], and its drop-down
 * lists "(not replayed)" followed by m_ports in order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace IOTester
{
    /// <summary>
    /// Replay all from an I/O Tester log: each port recorded in the log (one row, "id/name/type")
    /// is replayed on the open port chosen beside it, or not at all. remap[i] is the id of the port
    /// that replays recordedPortIds[i]; 0 means none.
    /// </summary>
    public class ReplayAllForm : Form
    {
        public delegate void cancelHandler();

        public delegate void setRemapHandler(int[] remap);

        public event cancelHandler OnCancel;

        public event setRemapHandler OnSetRemap;

        /// <summary>
        /// OK replaces the whole array, with one entry per recorded port.
        /// </summary>
        public int[] remap;
        public List<int> recordedPortIds;
        public List<string> portinfo;

        /// <summary>
        /// Its order must stay as FillRows saw it, because OK turns a drop-down index back into a
        /// port by position.
        /// </summary>
        private List<Port> m_ports;
        private TableLayoutPanel tblRemap;
        private Button btnOk;
        private Button btnCancel;

        public ReplayAllForm(List<int> recordedIds, List<string> portinfo, List<Port> ports)
        {
            this.recordedPortIds = recordedIds;
            this.portinfo = portinfo;
            this.m_ports = ports;
            // A recorded port starts on the open port with its own id, if there is one.
            this.remap = new int[recordedIds.Count];
            for (int index = 0; index < recordedIds.Count; index++)
            {
                // A recorded port with no open port of the same id stays 0, meaning not replayed.
                if (ports.Exists(port => port.portID == recordedIds[index]))
                    this.remap[index] = recordedIds[index];
            }
            this.InitializeComponent();
        }

        public Point PrevLocation { get; set; }

        /// <summary>
        /// The rows are built each time the form shows, from the fields as they are then.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if (this.Visible)
                this.FillRows();
            base.OnVisibleChanged(e);
        }

        private void FillRows()
        {
            this.tblRemap.Controls.Clear();
            this.tblRemap.RowCount = this.recordedPortIds.Count;
            for (int index = 0; index < this.recordedPortIds.Count; index++)
            {
                Label label = new Label();
                label.AutoSize = true;
                // When portinfo has fewer entries than there are ids, the row shows the bare
                // recorded id.
                label.Text = index < this.portinfo.Count ? this.portinfo[index] : this.recordedPortIds[index].ToString();
                ComboBox target = new ComboBox();
                target.DropDownStyle = ComboBoxStyle.DropDownList;
                target.Width = 180;
                target.Items.Add("(not replayed)");
                foreach (Port port in this.m_ports)
                {
                    target.Items.Add(port.portID + " - " + port.name);
                    // The guard keeps a remap shorter than recordedPortIds from being indexed past
                    // its end.
                    if (index < this.remap.Length && port.portID == this.remap[index])
                        target.SelectedIndex = target.Items.Count - 1;
                }
                // A remap id that matches no open port shows as not replayed.
                if (target.SelectedIndex < 0)
                    target.SelectedIndex = 0;
                this.tblRemap.Controls.Add(label, 0, index);
                this.tblRemap.Controls.Add(target, 1, index);
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            this.remap = new int[this.recordedPortIds.Count];
            for (int index = 0; index < this.recordedPortIds.Count; index++)
            {
                // Needs FillRows to have run, which happens when the form becomes visible; column
                // 1 holds the drop-downs.
                int selected = ((ComboBox)this.tblRemap.GetControlFromPosition(1, index)).SelectedIndex;
                // Item 0 is "(not replayed)", so item k is m_ports[k - 1]. With ports 1 and 3
                // open, index 2 gives 3, and index 0 gives 0.
                this.remap[index] = selected > 0 ? this.m_ports[selected - 1].portID : 0;
            }
            if (this.OnSetRemap != null)
                this.OnSetRemap(this.remap);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (this.OnCancel != null)
                this.OnCancel();
        }

        private void InitializeComponent()
        {
            this.tblRemap = new TableLayoutPanel();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.tblRemap.AutoScroll = true;
            this.tblRemap.ColumnCount = 2;
            this.tblRemap.Location = new Point(12, 12);
            this.tblRemap.Name = "tblRemap";
            this.tblRemap.Size = new Size(400, 160);
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(246, 182);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(80, 24);
            this.btnOk.Text = "OK";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(332, 182);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(80, 24);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(424, 218);
            this.Controls.Add(this.tblRemap);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReplayAllForm";
            this.ShowInTaskbar = false;
            this.Text = "Replay all: recorded port -> port";
            this.ResumeLayout(false);
        }
    }
}
