using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace IOTester
{
    public class DisplayHighLight : Form
    {
        public int SelectedFormatIndex { get; set; }
        public string SelectedFormat { get; set; }
        public int SelectedHighlightIndex { get; set; }
        public Color SelectedColor { get; set; }
        public string SelectedFont { get; set; }

        public void ControlVisibility(int formatIndex)
        {
        }
    }

    public class SerializeDisplayHighLight
    {
        public DisplayHighLight Import(string file)
        {
            return null;
        }

        public void Export(string file, DisplayHighLight highlight, int portId)
        {
        }

        public void SerializeToXML(Dictionary<int, DisplayHighLight> highlights)
        {
        }

        public Dictionary<int, DisplayHighLight> DeSerializeXml()
        {
            return null;
        }

        public DisplayHighLight FindForm(Dictionary<int, DisplayHighLight> highlights, int portId)
        {
            return null;
        }
    }
}
