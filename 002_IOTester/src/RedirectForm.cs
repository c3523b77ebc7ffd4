using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace IOTester
{
    public class RedirectForm : Form
    {
        public delegate void cancelHandler();
        public delegate void setRedirectHandler(int[,] redirections);

        public event cancelHandler OnCancel;
        public event setRedirectHandler OnSetRedirect;

        public Point PrevLocation { get; set; }

        public void SetData(List<Port> ports, int[,] redirections)
        {
        }
    }
}
