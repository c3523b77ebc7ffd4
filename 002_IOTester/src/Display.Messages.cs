using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace IOTester
{
	public partial class Display
	{
		/// <summary>
		/// A message that went out (typed, replayed or redirected) appears in the Transmit pane.
		/// </summary>
		public void DisplaySentMessage(IOMessage m)
		{
			if (this.InvokeRequired)
			{
				this.InvokeMessage(new Display.updateMessagesCallBack(this.DisplaySentMessage), m);
				return;
			}
			this.WriteMessage(this.rtbOutgoing, m);
		}

		/// <summary>
		/// A message that came in appears in the Receive pane.
		/// </summary>
		public void DisplayReceivedMessage(IOMessage m)
		{
			if (this.InvokeRequired)
			{
				this.InvokeMessage(new Display.updateMessagesCallBack(this.DisplayReceivedMessage), m);
				return;
			}
			this.WriteMessage(this.rtbIncoming, m);
		}

		/// <summary>
		/// A window closed while its message thread waits for it drops that message.
		/// </summary>
		private void InvokeMessage(Display.updateMessagesCallBack method, IOMessage m)
		{
			try
			{
				this.Invoke(method, new object[] { m });
			}
			catch (ObjectDisposedException)
			{
			}
			catch (InvalidOperationException)
			{
			}
		}

		/// <summary>
		/// One message as one line: the time tag, port id and length that the display options ask
		/// for, then the content as ASCII, hex or bits, each in its own font and colour. A line that
		/// the highlight drops is left out; one that it marks is written through HighlightText.
		/// </summary>
		private void WriteMessage(RichTextBox box, IOMessage m)
		{
			string content = this.bHex ? this.BytesToHex(m.content) : (this.bBinary ? this.BytesToBits(m.content) : Encoding.ASCII.GetString(m.content, 0, m.length));
			bool highlight = this.displayHighLight != null && this.displayHighLight.SelectedFormat != null;
			if (highlight && this.DropLine(ref content))
			{
				return;
			}
			if (this.bTimeTag)
			{
				Display.AppendText(box, Display.TimeTagText(m) + " ", this.TimeTagFont, this.TimeTagColor);
			}
			if (this.bPortId)
			{
				Display.AppendText(box, m.portID + " ", this.PortIDFont, this.PortIDColor);
			}
			if (this.bLength)
			{
				Display.AppendText(box, m.length + " ", this.LengthFont, this.LengthColor);
			}
			if (this.bContent)
			{
				if (highlight)
				{
					Display.AppendText(box, string.Empty, this.ContentFont, this.ContentColor);
					this.HighlightText(ref box, ref content);
				}
				else
				{
					Display.AppendText(box, content, this.ContentFont, this.ContentColor);
				}
			}
			if (!this.bContent || !content.EndsWith("\n"))
			{
				Display.AppendText(box, "\n", this.ContentFont, this.ContentColor);
			}
			box.ScrollToCaret();
		}

		internal static string TimeTagText(IOMessage m)
		{
			return m.time is DateTime ? ((DateTime)m.time).ToString("HH:mm:ss.fff") : string.Empty;
		}

		internal static void AppendText(RichTextBox box, string text, Font font, Color color)
		{
			box.SelectionStart = box.TextLength;
			box.SelectionLength = 0;
			box.SelectionFont = font;
			box.SelectionColor = color;
			box.SelectedText = text;
		}

		/// <summary>
		/// The window goes (closed, or removed by an import): its message threads end, its port is
		/// told, and its components are released.
		/// </summary>
		private void DisposeComponents()
		{
			if (this.m_sentThread != null && this.m_sentThread.IsAlive)
			{
				this.m_sentThread.Abort();
			}
			if (this.m_receivedThread != null && this.m_receivedThread.IsAlive)
			{
				this.m_receivedThread.Abort();
			}
			this.raise_OnClosePort(this.portID);
			if (this.components != null)
			{
				this.components.Dispose();
			}
		}

		/// <summary>
		/// The highlight settings of this window live in a temporary file until the port goes.
		/// </summary>
		public void DeleteTempFile()
		{
			if (this.HighlightTempFile != null && File.Exists(this.HighlightTempFile))
			{
				File.Delete(this.HighlightTempFile);
			}
			this.HighlightTempFile = null;
		}
	}
}
