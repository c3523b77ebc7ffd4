// Stand-in for DevExpress.XtraEditors.TrackBarControl and its RepositoryItemTrackBar (DevExpress
// WinForms editors, outside code that can't be had here): a WinForms TrackBar with the members the
// port window calls (Value, EditValue, Properties.Minimum/Maximum, ISupportInitialize on both).
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class TrackBarControl : TrackBar
    {
        public TrackBarControl()
        {
            // The maximum is a file length in bytes, far too many for tick marks.
            TickStyle = TickStyle.None;
            Properties = new RepositoryItemTrackBar(this);
        }

        public RepositoryItemTrackBar Properties { get; private set; }

        /// <summary>Kept inside Minimum..Maximum, as the editor does.</summary>
        public new int Value
        {
            get { return base.Value; }
            set { base.Value = Math.Max(Minimum, Math.Min(Maximum, value)); }
        }

        /// <summary>The editor's value as an object; null means Minimum.</summary>
        public object EditValue
        {
            get { return Value; }
            set { Value = value == null ? Minimum : Convert.ToInt32(value); }
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemTrackBar : ISupportInitialize
    {
        private readonly TrackBarControl owner;

        public RepositoryItemTrackBar(TrackBarControl owner)
        {
            this.owner = owner;
        }

        public int Minimum
        {
            get { return owner.Minimum; }
            set { owner.Minimum = value; }
        }

        public int Maximum
        {
            get { return owner.Maximum; }
            set { owner.Maximum = value; }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
