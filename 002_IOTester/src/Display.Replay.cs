using System.Windows.Forms;

namespace IOTester
{
	public partial class Display
	{
		/// <summary>
		/// Replays a file into this port: OK in the replay options, or Replay all with the file
		/// already chosen. The port opens the file and starts its replay thread; Play becomes Stop.
		/// </summary>
		public unsafe void Replay(string filename, bool bLoop, bool bTimeTag, bool bChar, bool bBytes, sbyte cChar, int iBytes, int iCycle)
		{
			this.replayoptions.OnCancel -= new ReplayOptionsForm.cancelHandler(this.CancelReplayOptions);
			this.replayoptions.OnOkReplay -= new ReplayOptionsForm.okReplayHandler(this.Replay);
			if (this.replayoptions.Visible)
			{
				this.replayoptions.PrevLocation = this.replayoptions.Location;
				this.replayoptions.DialogResult = DialogResult.OK;
			}
			this.raise_OnSetReplayFile(filename, bLoop, bTimeTag, bChar, bBytes, cChar, iBytes, iCycle);
			this.raise_OnStartReplay();
			bool bPlay = true;
			bool bPause = true;
			this.SetReplayButtons(&bPlay, &bPause);
			this.ctxtStopReplay.Enabled = true;
			this.tsbuttonPlayReplay.Checked = true;
			this.tsbuttonPlayReplay.Image = this.LoadImage("tsbuttonReplayStop.Image");
			this.tsbuttonPlayReplay.Text = "Stop";
			this.tsbuttonPlayReplay.ToolTipText = "Stop";
		}
	}
}
