using System.Text;

namespace IOTester
{
	public partial class DisplayOptionsForm
	{
		/// <summary>
		/// Shows the sample message the way a port window would with the options, fonts and
		/// colours chosen so far.
		/// </summary>
		public void UpdateExample()
		{
			this.rtbExample.Clear();
			if (this.options.Contains("TimeTag"))
			{
				Display.AppendText(this.rtbExample, Display.TimeTagText(this.message) + " ", this.TimeTagFont, this.TimeTagColor);
			}
			if (this.options.Contains("PortID"))
			{
				Display.AppendText(this.rtbExample, this.message.portID + " ", this.PortIDFont, this.PortIDColor);
			}
			if (this.options.Contains("Length"))
			{
				Display.AppendText(this.rtbExample, this.message.length + " ", this.LengthFont, this.LengthColor);
			}
			if (this.options.Contains("Content"))
			{
				string content = this.options.Contains("Hex") ? this.BytesToHex(this.message.content) : (this.options.Contains("Binary") ? this.BytesToBits(this.message.content) : Encoding.ASCII.GetString(this.message.content));
				Display.AppendText(this.rtbExample, content, this.ContentFont, this.ContentColor);
			}
		}
	}
}
