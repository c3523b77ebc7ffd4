using System;
using System.Windows.Forms;

namespace IOTester
{
    public partial class MainForm
    {
        /// <summary>
        /// The Replay-all toolbar button (checked: start as Replay>Replay all) and Replay>Stop
        /// (stop the log replay, or every port window's own).
        /// </summary>
        private void tsButtonReplayAll_Click(object sender, EventArgs e)
        {
            ToolStripButton button = sender as ToolStripButton;
            if (button != null && button.Checked)
            {
                MenuReplayAll_Click(sender, e);
                return;
            }
            if (playProperties != null && playProperties.ioTesterFile)
            {
                iotest.StopReplayAllPorts();
            }
            else
            {
                foreach (Display d in displays)
                    try { d.StopReplayAll(); } catch (Exception) { }
            }
            stopReplay();
            ButAutoStartSettings(false);
            butAutoStart.Checked = false;
            butAutoStart.Enabled = true;
        }
    }
}
