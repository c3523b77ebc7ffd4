using System.Windows.Forms;

namespace IOTester
{
    public class PlayProperties : Form
    {
        public bool ioTesterFile;
        public string fileName;

        public bool loopAll { get; set; }
    }
}
