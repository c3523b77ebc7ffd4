using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace IOTester
{
    public class ReplayAllForm : Form
    {
        public delegate void cancelHandler();
        public delegate void setRemapHandler(int[] remap);

        public event cancelHandler OnCancel;
        public event setRemapHandler OnSetRemap;

        public int[] remap;
        public List<int> recordedPortIds;
        public List<string> portinfo;

        public Point PrevLocation { get; set; }

        public ReplayAllForm(List<int> recordedIds, List<string> portinfo, List<Port> ports)
        {
        }
    }
}
