/*
 * Delegate types that let Display methods such as UpdateStatusBar and setTrackBar re-call
 * themselves through Invoke when reached from a non-UI thread.
 */
using System.IO.Ports;
using System.Resources;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace IOTester
{
	public partial class Display : Form
	{
		public delegate void updateStatusBarCallBack(string val);

		public delegate void updateUICallBack();

		public delegate void updateMessagesCallBack(IOMessage m);

		public delegate void updateTrackBarCallBack(int i);

		public delegate void setTrackBarCallBack(int i);

		public delegate void setReplayButtonsCallBack();
	}
}
