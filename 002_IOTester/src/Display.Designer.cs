using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace IOTester
{
	[global::System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=false)]
	public partial class Display : Form
	{
		public delegate bool portPropertiesHandler();

		public delegate void closePortHandler(int portID);

		public delegate void recordPortHandler(string filename, List<string> options);

		public delegate void stopRecordingHandler();

		public delegate void setReplayHandler(string filename, bool bLoop, bool bTimeTag, bool bChar, bool bBytes, sbyte cChar, int iBytes, int iCycle);

		public delegate void startReplayHandler();

		public delegate void pauseReplayHandler();

		public delegate void stopReplayHandler();

		public delegate void replayFromMessageHandler(int position);

		public delegate void setReplaySpeedHandler(int speed);

		public delegate void keyboardMessageHandler(IOMessage message);

		public delegate void disconnectPortHandler(int portID);

		public delegate void changeBaudRateHandler(int nBaudRate);

		public delegate void changePortHandler(bool bSerial, bool bIncrement);

		public RecordForm recordoptions;

		public DisplayOptionsForm displayoptions;

		public ReplayOptionsForm replayoptions;

		public Font TimeTagFont;

		public Font PortIDFont;

		public Font LengthFont;

		public Font ContentFont;

		public Color TimeTagColor;

		public Color PortIDColor;

		public Color LengthColor;

		public Color ContentColor;

		private int m_portID;

		private Queue<IOMessage> m_ReceivedMessages;

		private Queue<IOMessage> m_SentMessages;

		private AutoResetEvent m_MessageReceivedEvent;

		private AutoResetEvent m_MessageSentEvent;

		private Thread m_sentThread;

		private Thread m_receivedThread;

		private string m_name;

		private string m_address;

		private List<string> m_options;

		private bool bTimeTag;

		private bool bPortId;

		private bool bLength;

		private bool bContent;

		private bool bBinary;

		private bool bHex;

		private bool bAscii;

		private int m_nBaudRate;

		private string HighlightTempFile;

		public DisplayHighLight displayHighLight;

		private ContextMenuStrip contextMenuStrip1;

		private ToolStripStatusLabel ssStatus;

		private ToolStripButton tsbuttonDisplayOptions;

		protected StatusStrip ssDisplay;

		private ToolStripButton tsButtonHelp;

		private ToolStripSeparator toolStripSeparator3;

		private ToolStripButton tsButtonClean;

		private SplitContainer ReceiveContainer;

		private SplitContainer SendContainer;

		private ToolStripContainer toolStripContainer1;

		private SplitContainer MainSplitcontainer;

		private RichTextBox rtbIncoming;

		private ToolStrip tsDisplay;

		private Label lblIncoming;

		private Label lblOutgoing;

		private SplitContainer SendPanes;

		private RichTextBox rtbOutgoing;

		private ToolStripButton tsbuttonRecord;

		private ToolStripButton tsbuttonPlayReplay;

		private ToolStripButton tsbuttonPauseReplay;

		private ToolStripSeparator toolStripSeparator1;

		private SplitContainer UserInteractionPanes;

		private RichTextBox rtbUserCommand;

		private ToolStripComboBox toolStripComboBox1;

		private ToolStripMenuItem ctxtSettings;

		private ToolStripMenuItem ctxtProperties;

		private ToolStripMenuItem ctxtDisplayOptions;

		private ToolStripMenuItem ctxtClean;

		private ToolStripMenuItem ctxtRecord;

		private ToolStripMenuItem ctxtStartRecord;

		private ToolStripMenuItem ctxtStopRecord;

		private ToolStripMenuItem ctxtReplay;

		private ToolStripMenuItem ctxtStartReplay;

		private ToolStripMenuItem ctxtPauseReplay;

		private ToolStripMenuItem ctxtStopReplay;

		private ToolStripMenuItem ctxtHelp;

		private ToolStripButton tsButtonReconnect;

		private ToolStripSeparator toolStripSeparator5;

		private ToolStripSeparator toolStripSeparator4;

		private ToolStripMenuItem ctxtDisconnect;

		private TrackBarControl trackBar;

		private NumericUpDown numSpeed;

		private Label lblSpeed;

		private ToolStripButton tsButtonProps;

		private ToolStripSeparator toolStripSeparator2;

		private ToolStripButton tsButHighlight;

		private ToolStripButton tsButShowReceive;

		private ToolStripButton tsbutShowTransmit;

		private ToolStripButton butReplayOptions;

		private IContainer components;

		private Display.portPropertiesHandler onPortProperties;
		public event Display.portPropertiesHandler OnPortProperties
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.onPortProperties = (Display.portPropertiesHandler)Delegate.Combine(this.onPortProperties, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.onPortProperties = (Display.portPropertiesHandler)Delegate.Remove(this.onPortProperties, value);
			}
		}

		protected bool raise_OnPortProperties()
		{
			Display.portPropertiesHandler portPropertiesHandler = this.onPortProperties;
			bool result;
			if (portPropertiesHandler == null)
			{
				result = false;
			}
			else
			{
				result = portPropertiesHandler();
			}
			return result;
		}

		private Display.closePortHandler onClosePort;
		public event Display.closePortHandler OnClosePort
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.onClosePort = (Display.closePortHandler)Delegate.Combine(this.onClosePort, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.onClosePort = (Display.closePortHandler)Delegate.Remove(this.onClosePort, value);
			}
		}

		protected void raise_OnClosePort(int portID)
		{
			Display.closePortHandler closePortHandler = this.onClosePort;
			if (closePortHandler != null)
			{
				closePortHandler(portID);
			}
		}

		private Display.recordPortHandler onRecordPort;
		public event Display.recordPortHandler OnRecordPort
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.onRecordPort = (Display.recordPortHandler)Delegate.Combine(this.onRecordPort, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.onRecordPort = (Display.recordPortHandler)Delegate.Remove(this.onRecordPort, value);
			}
		}

		protected void raise_OnRecordPort(string filename, List<string> options)
		{
			Display.recordPortHandler recordPortHandler = this.onRecordPort;
			if (recordPortHandler != null)
			{
				recordPortHandler(filename, options);
			}
		}

		private Display.stopRecordingHandler onStopRecording;
		public event Display.stopRecordingHandler OnStopRecording
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.onStopRecording = (Display.stopRecordingHandler)Delegate.Combine(this.onStopRecording, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.onStopRecording = (Display.stopRecordingHandler)Delegate.Remove(this.onStopRecording, value);
			}
		}

		protected void raise_OnStopRecording()
		{
			Display.stopRecordingHandler stopRecordingHandler = this.onStopRecording;
			if (stopRecordingHandler != null)
			{
				stopRecordingHandler();
			}
		}

		private Display.setReplayHandler onSetReplayFile;
		public event Display.setReplayHandler OnSetReplayFile
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.onSetReplayFile = (Display.setReplayHandler)Delegate.Combine(this.onSetReplayFile, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.onSetReplayFile = (Display.setReplayHandler)Delegate.Remove(this.onSetReplayFile, value);
			}
		}

		protected void raise_OnSetReplayFile(string filename, bool bLoop, bool bTimeTag, bool bChar, bool bBytes, sbyte cChar, int iBytes, int iCycle)
		{
			Display.setReplayHandler setReplayHandler = this.onSetReplayFile;
			if (setReplayHandler != null)
			{
				setReplayHandler(filename, bLoop, bTimeTag, bChar, bBytes, cChar, iBytes, iCycle);
			}
		}

		private Display.startReplayHandler onStartReplay;
		public event Display.startReplayHandler OnStartReplay
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.onStartReplay = (Display.startReplayHandler)Delegate.Combine(this.onStartReplay, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.onStartReplay = (Display.startReplayHandler)Delegate.Remove(this.onStartReplay, value);
			}
		}

		protected void raise_OnStartReplay()
		{
			Display.startReplayHandler startReplayHandler = this.onStartReplay;
			if (startReplayHandler != null)
			{
				startReplayHandler();
			}
		}

		private Display.pauseReplayHandler onPauseReplay;
		public event Display.pauseReplayHandler OnPauseReplay
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.onPauseReplay = (Display.pauseReplayHandler)Delegate.Combine(this.onPauseReplay, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.onPauseReplay = (Display.pauseReplayHandler)Delegate.Remove(this.onPauseReplay, value);
			}
		}

		protected void raise_OnPauseReplay()
		{
			Display.pauseReplayHandler pauseReplayHandler = this.onPauseReplay;
			if (pauseReplayHandler != null)
			{
				pauseReplayHandler();
			}
		}

		private Display.stopReplayHandler onStopReplay;
		public event Display.stopReplayHandler OnStopReplay
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.onStopReplay = (Display.stopReplayHandler)Delegate.Combine(this.onStopReplay, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.onStopReplay = (Display.stopReplayHandler)Delegate.Remove(this.onStopReplay, value);
			}
		}

		protected void raise_OnStopReplay()
		{
			Display.stopReplayHandler stopReplayHandler = this.onStopReplay;
			if (stopReplayHandler != null)
			{
				stopReplayHandler();
			}
		}

		private Display.replayFromMessageHandler onReplayFromMessage;
		public event Display.replayFromMessageHandler OnReplayFromMessage
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.onReplayFromMessage = (Display.replayFromMessageHandler)Delegate.Combine(this.onReplayFromMessage, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.onReplayFromMessage = (Display.replayFromMessageHandler)Delegate.Remove(this.onReplayFromMessage, value);
			}
		}

		protected void raise_OnReplayFromMessage(int position)
		{
			Display.replayFromMessageHandler replayFromMessageHandler = this.onReplayFromMessage;
			if (replayFromMessageHandler != null)
			{
				replayFromMessageHandler(position);
			}
		}

		private Display.setReplaySpeedHandler onSetReplaySpeed;
		public event Display.setReplaySpeedHandler OnSetReplaySpeed
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.onSetReplaySpeed = (Display.setReplaySpeedHandler)Delegate.Combine(this.onSetReplaySpeed, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.onSetReplaySpeed = (Display.setReplaySpeedHandler)Delegate.Remove(this.onSetReplaySpeed, value);
			}
		}

		protected void raise_OnSetReplaySpeed(int speed)
		{
			Display.setReplaySpeedHandler setReplaySpeedHandler = this.onSetReplaySpeed;
			if (setReplaySpeedHandler != null)
			{
				setReplaySpeedHandler(speed);
			}
		}

		private Display.keyboardMessageHandler onKeyboardMessage;
		public event Display.keyboardMessageHandler OnKeyboardMessage
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.onKeyboardMessage = (Display.keyboardMessageHandler)Delegate.Combine(this.onKeyboardMessage, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.onKeyboardMessage = (Display.keyboardMessageHandler)Delegate.Remove(this.onKeyboardMessage, value);
			}
		}

		protected void raise_OnKeyboardMessage(IOMessage message)
		{
			Display.keyboardMessageHandler keyboardMessageHandler = this.onKeyboardMessage;
			if (keyboardMessageHandler != null)
			{
				keyboardMessageHandler(message);
			}
		}

		private Display.disconnectPortHandler onDisconnectPort;
		public event Display.disconnectPortHandler OnDisconnectPort
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.onDisconnectPort = (Display.disconnectPortHandler)Delegate.Combine(this.onDisconnectPort, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.onDisconnectPort = (Display.disconnectPortHandler)Delegate.Remove(this.onDisconnectPort, value);
			}
		}

		protected void raise_OnDisconnectPort(int portID)
		{
			Display.disconnectPortHandler disconnectPortHandler = this.onDisconnectPort;
			if (disconnectPortHandler != null)
			{
				disconnectPortHandler(portID);
			}
		}

		private Display.changeBaudRateHandler onChangeBaudRate;
		public event Display.changeBaudRateHandler OnChangeBaudRate
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.onChangeBaudRate = (Display.changeBaudRateHandler)Delegate.Combine(this.onChangeBaudRate, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.onChangeBaudRate = (Display.changeBaudRateHandler)Delegate.Remove(this.onChangeBaudRate, value);
			}
		}

		protected void raise_OnChangeBaudRate(int nBaudRate)
		{
			Display.changeBaudRateHandler changeBaudRateHandler = this.onChangeBaudRate;
			if (changeBaudRateHandler != null)
			{
				changeBaudRateHandler(nBaudRate);
			}
		}

		private Display.changePortHandler onChangePort;
		public event Display.changePortHandler OnChangePort
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.onChangePort = (Display.changePortHandler)Delegate.Combine(this.onChangePort, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.onChangePort = (Display.changePortHandler)Delegate.Remove(this.onChangePort, value);
			}
		}

		protected void raise_OnChangePort(bool bSerial, bool bIncrement)
		{
			Display.changePortHandler changePortHandler = this.onChangePort;
			if (changePortHandler != null)
			{
				changePortHandler(bSerial, bIncrement);
			}
		}

		public void OpenPortProperties()
		{
			this.raise_OnPortProperties();
		}

		public void SentThread()
		{
			while (true)
			{
				this.MessageSentEvent.WaitOne();
				if (this.SentMessages.Count > 0)
				{
					do
					{
						Monitor.Enter(this.SentMessages);
						IOMessage message = this.SentMessages.Dequeue();
						Monitor.Exit(this.SentMessages);
						this.DisplaySentMessage(message);
					}
					while (this.SentMessages.Count > 0);
				}
			}
		}

		public void ReceivedThread()
		{
			while (true)
			{
				this.MessageReceivedEvent.WaitOne();
				if (this.ReceivedMessages.Count > 0)
				{
					do
					{
						Monitor.Enter(this.ReceivedMessages);
						IOMessage message = this.ReceivedMessages.Dequeue();
						Monitor.Exit(this.ReceivedMessages);
						this.DisplayReceivedMessage(message);
					}
					while (this.ReceivedMessages.Count > 0);
				}
			}
		}

		public void UpdateStatusBar(string val)
		{
			Display.updateStatusBarCallBack updateStatusBarCallBack = new Display.updateStatusBarCallBack(this.UpdateStatusBar);
			if (this.InvokeRequired)
			{
				object[] args = new object[1];
				args[0] = val;
				this.Invoke(updateStatusBarCallBack, args);
			}
			else
			{
				this.ssStatus.Text = val;
				if (val.CompareTo("Connected") == 0)
				{
					this.tsButtonReconnect.Image = this.LoadImage("tsButtonDisconnect.Image");
					this.tsButtonReconnect.Text = "Disconnect";
					this.tsButtonReconnect.ToolTipText = "Disconnect (Ctrl+ space)";
				}
				else
				{
					this.tsButtonReconnect.Image = this.LoadImage("tsButtonReconnect.Image");
					this.tsButtonReconnect.Text = "Reconnect";
					this.tsButtonReconnect.ToolTipText = "Reconnect (Ctrl+ space)";
				}
			}
		}

		public unsafe void UpdateDisplay(string sName, string sAddress, int* nBaudRate, int* nDataBits, Parity parity, int* nStopBits)
		{
			this.name = sName;
			this.address = sAddress;
			int stopBits = *nStopBits;
			int dataBits = *nDataBits;
			int baudRate = *nBaudRate;
			string separator = " - ";
			this.Text = string.Concat(new string[]
			{
				(this.portID).ToString(),
				separator,
				sName,
				separator,
				sAddress,
				separator,
				baudRate.ToString(),
				" - ",
				dataBits.ToString(),
				" - ",
				parity.ToString(),
				" - ",
				stopBits.ToString()
			});
			this.SendPanes.Panel1Collapsed = false;
			this.SendPanes.Panel2Collapsed = false;
		}

		public void UpdateDisplay(string name, string address)
		{
			this.name = name;
			this.address = address;
			string separator = " - ";
			this.Text = string.Concat(new string[]
			{
				(this.portID).ToString(),
				separator,
				name,
				separator,
				address
			});
			this.SendPanes.Panel1Collapsed = false;
			this.SendPanes.Panel2Collapsed = false;
		}

		public void DisableTrackBar()
		{
			if (this.InvokeRequired)
			{
				Display.updateUICallBack method = new Display.updateUICallBack(this.DisableTrackBar);
				this.Invoke(method);
			}
			else
			{
				this.UserInteractionPanes.Panel2Collapsed = true;
				this.trackBar.Enabled = false;
				this.trackBar.Visible = false;
			}
		}

		public void EnableTrackBar()
		{
			if (this.InvokeRequired)
			{
				Display.updateUICallBack method = new Display.updateUICallBack(this.EnableTrackBar);
				this.Invoke(method);
			}
			else
			{
				this.UserInteractionPanes.Panel2Collapsed = false;
				this.trackBar.Enabled = true;
				this.trackBar.Visible = true;
			}
		}

		public void IncTrackBar(int val)
		{
			Display.updateTrackBarCallBack updateTrackBarCallBack = new Display.updateTrackBarCallBack(this.IncTrackBar);
			if (this.InvokeRequired)
			{
				object[] args = new object[1];
				args[0] = val;
				this.Invoke(updateTrackBarCallBack, args);
			}
			else
			{
				if (this.trackBar.Value + val > this.trackBar.Properties.Maximum)
				{
					this.trackBar.Properties.Maximum = this.trackBar.Value + val;
				}
				this.trackBar.Value += val;
			}
		}

		public void MessageRead(IOMessage m)
		{
			Monitor.Enter(this.m_SentMessages);
			this.m_SentMessages.Enqueue(m);
			Monitor.Exit(this.m_SentMessages);
			this.m_MessageSentEvent.Set();
		}

		public void MessageReceived(IOMessage m)
		{
			Monitor.Enter(this.m_ReceivedMessages);
			this.m_ReceivedMessages.Enqueue(m);
			Monitor.Exit(this.m_ReceivedMessages);
			this.m_MessageReceivedEvent.Set();
		}

		public void setTrackBar(int length)
		{
			if (this.InvokeRequired)
			{
				Display.setTrackBarCallBack method = new Display.setTrackBarCallBack(this.setTrackBar);
				object[] args = new object[1];
				args[0] = length;
				this.Invoke(method, args);
			}
			else
			{
				this.trackBar.Properties.Minimum = 0;
				this.trackBar.Properties.Maximum = length;
				this.trackBar.Value = 0;
			}
		}

		public void Record(string filename, List<string> options)
		{
			this.raise_OnRecordPort(filename, options);
			this.ctxtStopRecord.Enabled = true;
			this.ctxtStartRecord.Enabled = false;
			Point location = this.recordoptions.Location;
			this.recordoptions.PrevLocation = location;
			this.recordoptions.OnCancelRecordOptions -= new RecordForm.cancelRecordOptionsHandler(this.CancelRecord);
			this.recordoptions.OnOkRecordOptions -= new RecordForm.okRecordOptionsHandler(this.Record);
			// Ends the dialog; under Mono, Hide leaves the other windows disabled.
			this.recordoptions.DialogResult = DialogResult.OK;
			this.tsbuttonRecord.Image = this.LoadImage("tsbuttonRecordStop.Image");
			this.tsbuttonRecord.Text = "Stop Recording";
			this.tsbuttonRecord.ToolTipText = "Stop Recording";
		}

		public void OpenRecordOptions()
		{
			if (this.recordoptions.IsDisposed)
			{
				this.recordoptions = new RecordForm();
			}
			if (this.recordoptions.PrevLocation == new Point(0, 0))
			{
				this.recordoptions.Location = new Point(base.MdiParent.Location.X + base.Location.X, base.MdiParent.Location.Y + base.Location.Y);
			}
			else
			{
				this.recordoptions.Location = this.recordoptions.PrevLocation;
			}
			if (this.recordoptions.Location.X < 0)
			{
				this.recordoptions.Location = new Point(0, this.recordoptions.Location.Y);
			}
			if (this.recordoptions.Location.Y < 0)
			{
				this.recordoptions.Location = new Point(this.recordoptions.Location.X, 0);
			}
			this.recordoptions.OnCancelRecordOptions += new RecordForm.cancelRecordOptionsHandler(this.CancelRecord);
			this.recordoptions.OnOkRecordOptions += new RecordForm.okRecordOptionsHandler(this.Record);
			this.recordoptions.SetProperties();
			this.recordoptions.ShowDialog();
		}

		public void CancelRecord()
		{
			Point location = this.recordoptions.Location;
			this.recordoptions.PrevLocation = location;
			this.recordoptions.Hide();
			this.recordoptions.OnCancelRecordOptions -= new RecordForm.cancelRecordOptionsHandler(this.CancelRecord);
			this.recordoptions.OnOkRecordOptions -= new RecordForm.okRecordOptionsHandler(this.Record);
			this.tsbuttonRecord.CheckState = CheckState.Unchecked;
		}

		public void OpenDisplayOptions()
		{
			bool isDisposed = this.displayoptions.IsDisposed;
			if (isDisposed)
			{
				this.displayoptions = new DisplayOptionsForm();
				this.displayoptions.SetParameters(this.m_options, this.TimeTagFont, this.TimeTagColor, this.PortIDFont, this.PortIDColor, this.LengthFont, this.LengthColor, this.ContentFont, this.ContentColor);
			}
			bool atOrigin = this.displayoptions.Location == new Point(0, 0);
			if (atOrigin)
			{
				Point value = new Point(base.MdiParent.Location.X + base.Location.X, base.MdiParent.Location.Y + base.Location.Y);
				this.displayoptions.Location = value;
			}
			else
			{
				this.displayoptions.Location = this.displayoptions.PrevLocation;
			}
			bool leftOffScreen = this.displayoptions.Location.X < 0;
			if (leftOffScreen)
			{
				Point value = new Point(0, this.displayoptions.Location.Y);
				this.displayoptions.Location = value;
			}
			bool topOffScreen = this.displayoptions.Location.Y < 0;
			if (topOffScreen)
			{
				Point value = new Point(this.displayoptions.Location.X, 0);
				this.displayoptions.Location = value;
			}
			this.displayoptions.OnCancelOptions += new DisplayOptionsForm.cancelOptionsHandler(this.CancelDisplayOptions);
			this.displayoptions.OnApplyOptions += new DisplayOptionsForm.applyOptionsHandler(this.ApplyDisplayOptions);
			this.displayoptions.ShowDialog();
		}

		public void CancelDisplayOptions()
		{
			Point location = this.displayoptions.Location;
			this.displayoptions.PrevLocation = location;
			this.displayoptions.Hide();
			this.displayoptions.OnCancelOptions -= new DisplayOptionsForm.cancelOptionsHandler(this.CancelDisplayOptions);
			this.displayoptions.OnApplyOptions -= new DisplayOptionsForm.applyOptionsHandler(this.ApplyDisplayOptions);
		}

		public void OpenReplayOptions(bool bCmbArg)
		{
			if (this.replayoptions.IsDisposed)
			{
				this.replayoptions = new ReplayOptionsForm();
			}
			if (this.replayoptions.bPressedPlay)
			{
				if (!string.IsNullOrEmpty(this.replayoptions.sSourceFile) && File.Exists(this.replayoptions.sSourceFile))
				{
					this.Replay(this.replayoptions.sSourceFile, this.replayoptions.bUseRepeat, this.replayoptions.bUseTimeTag, this.replayoptions.bUseChar, this.replayoptions.bUseBytes, this.replayoptions.cEolChar, this.replayoptions.nBytes, this.replayoptions.nCycleTime);
				}
				else
				{
					this.replayoptions.bPressedPlay = true;
					if (this.replayoptions.PrevLocation == new Point(0, 0))
					{
						this.replayoptions.Location = new Point(base.MdiParent.Location.X + base.Location.X, base.MdiParent.Location.Y + base.Location.Y);
					}
					else
					{
						this.replayoptions.Location = this.replayoptions.PrevLocation;
					}
					if (this.replayoptions.Location.X < 0)
					{
						this.replayoptions.Location = new Point(0, this.replayoptions.Location.Y);
					}
					if (this.replayoptions.Location.Y < 0)
					{
						this.replayoptions.Location = new Point(this.replayoptions.Location.X, 0);
					}
					this.replayoptions.OnCancel += new ReplayOptionsForm.cancelHandler(this.CancelReplayOptions);
					this.replayoptions.OnOkReplay += new ReplayOptionsForm.okReplayHandler(this.Replay);
					this.replayoptions.SetProperties();
					if (!bCmbArg)
					{
						this.replayoptions.ShowDialog();
					}
					this.replayoptions.bPressedPlay = false;
				}
			}
			else
			{
				this.replayoptions.bPressedPlay = false;
				this.replayoptions.SetProperties();
				if (!bCmbArg)
				{
					this.replayoptions.ShowDialog();
				}
			}
		}

		public void CancelReplayOptions()
		{
			Point location = this.replayoptions.Location;
			this.replayoptions.PrevLocation = location;
			this.replayoptions.Hide();
			this.replayoptions.OnCancel -= new ReplayOptionsForm.cancelHandler(this.CancelReplayOptions);
			this.replayoptions.OnOkReplay -= new ReplayOptionsForm.okReplayHandler(this.Replay);
			this.tsbuttonPlayReplay.CheckState = CheckState.Unchecked;
		}

		public void StopReplay()
		{
			bool invokeRequired = this.InvokeRequired;
			if (invokeRequired)
			{
				Display.setReplayButtonsCallBack method = new Display.setReplayButtonsCallBack(this.StopReplay);
				this.Invoke(method);
			}
			else
			{
				this.tsbuttonPlayReplay.Enabled = true;
				this.tsbuttonPauseReplay.Enabled = false;
				this.ctxtStartReplay.Enabled = true;
				this.ctxtPauseReplay.Enabled = false;
				this.ctxtStopReplay.Enabled = false;
				this.tsbuttonPlayReplay.Image = this.LoadImage("tsbuttonPlayReplay.Image");
				this.tsbuttonPlayReplay.Text = "Play";
				this.tsbuttonPlayReplay.ToolTipText = "Play";
				this.tsbuttonPlayReplay.Checked = false;
			}
		}

		public void PortConnected()
		{
			this.tsDisplay.Enabled = true;
			this.tsButtonProps.Enabled = true;
			this.tsbuttonDisplayOptions.Enabled = true;
			this.tsButtonClean.Enabled = true;
			this.tsbuttonRecord.Enabled = true;
			this.tsbuttonPlayReplay.Enabled = true;
		}

		public void ApplyDisplayOptions(List<string> options, Font ftime, Font fport, Font flength, Font fcontent, Color ctime, Color cport, Color clength, Color ccontent)
		{
			Point location = this.displayoptions.Location;
			this.displayoptions.PrevLocation = location;
			// Ends the dialog; under Mono, Hide leaves the other windows disabled.
			this.displayoptions.DialogResult = DialogResult.OK;
			this.displayoptions.OnCancelOptions -= new DisplayOptionsForm.cancelOptionsHandler(this.CancelDisplayOptions);
			this.displayoptions.OnApplyOptions -= new DisplayOptionsForm.applyOptionsHandler(this.ApplyDisplayOptions);
			this.m_options.Clear();
			foreach (string item in options)
			{
				string value = item;
				this.m_options.Add(value);
			}
			bool hasTimeTag = this.options.Contains("TimeTag");
			if (hasTimeTag)
			{
				this.bTimeTag = true;
			}
			else
			{
				this.bTimeTag = false;
			}
			bool hasPortId = this.options.Contains("PortID");
			if (hasPortId)
			{
				this.bPortId = true;
			}
			else
			{
				this.bPortId = false;
			}
			bool hasLength = this.options.Contains("Length");
			if (hasLength)
			{
				this.bLength = true;
			}
			else
			{
				this.bLength = false;
			}
			bool hasContent = this.options.Contains("Content");
			if (hasContent)
			{
				this.bContent = true;
			}
			else
			{
				this.bContent = false;
			}
			bool hasBinary = this.options.Contains("Binary");
			if (hasBinary)
			{
				this.bBinary = true;
			}
			else
			{
				this.bBinary = false;
			}
			bool hasHex = this.options.Contains("Hex");
			if (hasHex)
			{
				this.bHex = true;
			}
			else
			{
				this.bHex = false;
			}
			bool hasAscii = this.options.Contains("ASCII");
			if (hasAscii)
			{
				this.bAscii = true;
			}
			else
			{
				this.bAscii = false;
			}
			this.TimeTagFont = ftime;
			this.TimeTagColor = ctime;
			this.PortIDFont = fport;
			this.PortIDColor = cport;
			this.LengthFont = flength;
			this.LengthColor = clength;
			this.ContentFont = fcontent;
			this.ContentColor = ccontent;
		}

		public Display(int portID)
		{
			bool initialized = false;
			try
			{
				this.portID = portID;
				this.InitDisplay();
				this.rtbUserCommand.Focus();
				initialized = true;
			}
			finally
			{
				if (!initialized)
				{
					base.Dispose(true);
				}
			}
		}

		public Display(int PortID, string name, string address)
		{
			bool initialized = false;
			try
			{
				this.m_name = name;
				this.m_portID = PortID;
				this.m_address = address;
				this.InitDisplay();
				initialized = true;
			}
			finally
			{
				if (!initialized)
				{
					base.Dispose(true);
				}
			}
		}

		public string BytesToBits(byte[] bytes)
		{
			string text = "";
			int[] bitValues = new int[8];
			bitValues[0] = 128;
			bitValues[1] = 64;
			bitValues[2] = 32;
			bitValues[3] = 16;
			bitValues[4] = 8;
			bitValues[5] = 4;
			bitValues[6] = 2;
			bitValues[7] = 1;
			int index = 0;
			if (index < bytes.Length)
			{
				do
				{
					int value = (int)Convert.ToInt16(bytes[index]);
					int bit = 0;
					do
					{
						int digit = value / bitValues[bit];
						text += digit.ToString();
						value %= bitValues[bit];
						bit++;
					}
					while (bit < bitValues.Length);
					text += " ";
					index++;
				}
				while (index < bytes.Length);
			}
			return text;
		}

		public string BytesToHex(byte[] bytes)
		{
			string text = "";
			char[] hexDigits = new char[16];
			hexDigits[0] = '0';
			hexDigits[1] = '1';
			hexDigits[2] = '2';
			hexDigits[3] = '3';
			hexDigits[4] = '4';
			hexDigits[5] = '5';
			hexDigits[6] = '6';
			hexDigits[7] = '7';
			hexDigits[8] = '8';
			hexDigits[9] = '9';
			hexDigits[10] = 'A';
			hexDigits[11] = 'B';
			hexDigits[12] = 'C';
			hexDigits[13] = 'D';
			hexDigits[14] = 'E';
			hexDigits[15] = 'F';
			int index = 0;
			if (index < bytes.Length)
			{
				do
				{
					byte value = bytes[index];
					int number = Convert.ToInt16(value);
					int high = number / 16;
					int low = number % 16;
					text += Convert.ToChar(hexDigits[high]);
					text += Convert.ToChar(hexDigits[low]);
					text += " ";
					index++;
				}
				while (index < bytes.Length);
			}
			return text;
		}

		public void ResetRecordBtns()
		{
			this.tsbuttonRecord.Enabled = true;
			this.ctxtStartRecord.Enabled = true;
			this.ctxtStopRecord.Enabled = false;
		}

		public int GetReplaySpeed()
		{
			return (int)this.numSpeed.Value;
		}

		public void ChangeBaudRate(int nBaudRate)
		{
			this.raise_OnChangeBaudRate(nBaudRate);
		}

		public void EnableBaudRateCmbBox(bool bEnable)
		{
			this.toolStripComboBox1.ComboBox.Enabled = bEnable;
		}

		public void ChangePort(bool bSerial, bool bIncrement)
		{
			this.raise_OnChangePort(bSerial, bIncrement);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(Display));
			this.ssDisplay = new StatusStrip();
			this.contextMenuStrip1 = new ContextMenuStrip(this.components);
			this.ctxtSettings = new ToolStripMenuItem();
			this.ctxtProperties = new ToolStripMenuItem();
			this.ctxtDisplayOptions = new ToolStripMenuItem();
			this.ctxtClean = new ToolStripMenuItem();
			this.toolStripSeparator5 = new ToolStripSeparator();
			this.ctxtDisconnect = new ToolStripMenuItem();
			this.ctxtRecord = new ToolStripMenuItem();
			this.ctxtStartRecord = new ToolStripMenuItem();
			this.ctxtStopRecord = new ToolStripMenuItem();
			this.ctxtReplay = new ToolStripMenuItem();
			this.ctxtStartReplay = new ToolStripMenuItem();
			this.ctxtPauseReplay = new ToolStripMenuItem();
			this.ctxtStopReplay = new ToolStripMenuItem();
			this.ctxtHelp = new ToolStripMenuItem();
			this.ssStatus = new ToolStripStatusLabel();
			this.toolStripContainer1 = new ToolStripContainer();
			this.MainSplitcontainer = new SplitContainer();
			this.SendPanes = new SplitContainer();
			this.ReceiveContainer = new SplitContainer();
			this.lblIncoming = new Label();
			this.rtbIncoming = new RichTextBox();
			this.SendContainer = new SplitContainer();
			this.lblOutgoing = new Label();
			this.rtbOutgoing = new RichTextBox();
			this.UserInteractionPanes = new SplitContainer();
			this.rtbUserCommand = new RichTextBox();
			this.trackBar = new TrackBarControl();
			this.lblSpeed = new Label();
			this.numSpeed = new NumericUpDown();
			this.tsDisplay = new ToolStrip();
			this.tsButtonProps = new ToolStripButton();
			this.butReplayOptions = new ToolStripButton();
			this.tsbuttonDisplayOptions = new ToolStripButton();
			this.tsButtonClean = new ToolStripButton();
			this.toolStripSeparator2 = new ToolStripSeparator();
			this.tsbuttonRecord = new ToolStripButton();
			this.toolStripSeparator1 = new ToolStripSeparator();
			this.tsbuttonPlayReplay = new ToolStripButton();
			this.tsbuttonPauseReplay = new ToolStripButton();
			this.toolStripSeparator3 = new ToolStripSeparator();
			this.toolStripSeparator4 = new ToolStripSeparator();
			this.toolStripComboBox1 = new ToolStripComboBox();
			this.tsButtonReconnect = new ToolStripButton();
			this.tsButtonHelp = new ToolStripButton();
			this.tsButHighlight = new ToolStripButton();
			this.tsButShowReceive = new ToolStripButton();
			this.tsbutShowTransmit = new ToolStripButton();
			this.ssDisplay.SuspendLayout();
			this.contextMenuStrip1.SuspendLayout();
			this.toolStripContainer1.BottomToolStripPanel.SuspendLayout();
			this.toolStripContainer1.ContentPanel.SuspendLayout();
			this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
			this.toolStripContainer1.SuspendLayout();
			((ISupportInitialize)this.MainSplitcontainer).BeginInit();
			this.MainSplitcontainer.Panel1.SuspendLayout();
			this.MainSplitcontainer.Panel2.SuspendLayout();
			this.MainSplitcontainer.SuspendLayout();
			((ISupportInitialize)this.SendPanes).BeginInit();
			this.SendPanes.Panel1.SuspendLayout();
			this.SendPanes.Panel2.SuspendLayout();
			this.SendPanes.SuspendLayout();
			((ISupportInitialize)this.ReceiveContainer).BeginInit();
			this.ReceiveContainer.Panel1.SuspendLayout();
			this.ReceiveContainer.Panel2.SuspendLayout();
			this.ReceiveContainer.SuspendLayout();
			((ISupportInitialize)this.SendContainer).BeginInit();
			this.SendContainer.Panel1.SuspendLayout();
			this.SendContainer.Panel2.SuspendLayout();
			this.SendContainer.SuspendLayout();
			((ISupportInitialize)this.UserInteractionPanes).BeginInit();
			this.UserInteractionPanes.Panel1.SuspendLayout();
			this.UserInteractionPanes.Panel2.SuspendLayout();
			this.UserInteractionPanes.SuspendLayout();
			((ISupportInitialize)this.trackBar).BeginInit();
			((ISupportInitialize)this.trackBar.Properties).BeginInit();
			((ISupportInitialize)this.numSpeed).BeginInit();
			this.tsDisplay.SuspendLayout();
			base.SuspendLayout();
			this.ssDisplay.ContextMenuStrip = this.contextMenuStrip1;
			this.ssDisplay.Dock = DockStyle.None;
			this.ssDisplay.GripStyle = ToolStripGripStyle.Visible;
			this.ssDisplay.Items.AddRange(new ToolStripItem[]
			{
				this.ssStatus
			});
			this.ssDisplay.Location = new Point(0, 0);
			this.ssDisplay.Name = "ssDisplay";
			this.ssDisplay.RightToLeft = RightToLeft.Yes;
			this.ssDisplay.Size = new Size(714, 22);
			this.ssDisplay.TabIndex = 1;
			this.ssDisplay.Text = "statusStrip1";
			this.contextMenuStrip1.Items.AddRange(new ToolStripItem[]
			{
				this.ctxtSettings,
				this.ctxtRecord,
				this.ctxtReplay,
				this.ctxtHelp
			});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new Size(119, 92);
			this.ctxtSettings.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.ctxtProperties,
				this.ctxtDisplayOptions,
				this.ctxtClean,
				this.toolStripSeparator5,
				this.ctxtDisconnect
			});
			this.ctxtSettings.Name = "ctxtSettings";
			this.ctxtSettings.Size = new Size(118, 22);
			this.ctxtSettings.Text = "Settings";
			this.ctxtProperties.Name = "ctxtProperties";
			this.ctxtProperties.ShortcutKeys = (Keys.G | Keys.Control);
			this.ctxtProperties.Size = new Size(242, 22);
			this.ctxtProperties.Text = "Properties";
			this.ctxtProperties.Click += new EventHandler(this.ctxtProperties_Click);
			this.ctxtDisplayOptions.Name = "ctxtDisplayOptions";
			this.ctxtDisplayOptions.ShortcutKeys = (Keys.H | Keys.Control);
			this.ctxtDisplayOptions.Size = new Size(242, 22);
			this.ctxtDisplayOptions.Text = "Display Options";
			this.ctxtDisplayOptions.Click += new EventHandler(this.ctxtDisplayOptions_Click);
			this.ctxtClean.Name = "ctxtClean";
			this.ctxtClean.ShortcutKeys = (Keys.I | Keys.Control);
			this.ctxtClean.Size = new Size(242, 22);
			this.ctxtClean.Text = "Clean Display";
			this.ctxtClean.Click += new EventHandler(this.ctxtClean_Click);
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			this.toolStripSeparator5.Size = new Size(239, 6);
			this.ctxtDisconnect.Name = "ctxtDisconnect";
			this.ctxtDisconnect.ShortcutKeys = (Keys.D | Keys.Control);
			this.ctxtDisconnect.Size = new Size(242, 22);
			this.ctxtDisconnect.Text = "Disconnect / Reconnect";
			this.ctxtRecord.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.ctxtStartRecord,
				this.ctxtStopRecord
			});
			this.ctxtRecord.Name = "ctxtRecord";
			this.ctxtRecord.Size = new Size(118, 22);
			this.ctxtRecord.Text = "Record";
			this.ctxtStartRecord.Name = "ctxtStartRecord";
			this.ctxtStartRecord.ShortcutKeys = (Keys.A | Keys.Control);
			this.ctxtStartRecord.Size = new Size(198, 22);
			this.ctxtStartRecord.Text = "Start Recording";
			this.ctxtStartRecord.Click += new EventHandler(this.ctxtStartRecord_Click);
			this.ctxtStopRecord.Enabled = false;
			this.ctxtStopRecord.Name = "ctxtStopRecord";
			this.ctxtStopRecord.ShortcutKeys = (Keys.O | Keys.Control);
			this.ctxtStopRecord.Size = new Size(198, 22);
			this.ctxtStopRecord.Text = "Stop Recording";
			this.ctxtStopRecord.Click += new EventHandler(this.ctxtStopRecord_Click);
			this.ctxtReplay.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.ctxtStartReplay,
				this.ctxtPauseReplay,
				this.ctxtStopReplay
			});
			this.ctxtReplay.Name = "ctxtReplay";
			this.ctxtReplay.Size = new Size(118, 22);
			this.ctxtReplay.Text = "Replay";
			this.ctxtStartReplay.Name = "ctxtStartReplay";
			this.ctxtStartReplay.ShortcutKeys = (Keys.S | Keys.Control);
			this.ctxtStartReplay.Size = new Size(184, 22);
			this.ctxtStartReplay.Text = "Start Replay";
			this.ctxtStartReplay.Click += new EventHandler(this.ctxtStartReplay_Click);
			this.ctxtPauseReplay.Enabled = false;
			this.ctxtPauseReplay.Name = "ctxtPauseReplay";
			this.ctxtPauseReplay.ShortcutKeys = (Keys.P | Keys.Control);
			this.ctxtPauseReplay.Size = new Size(184, 22);
			this.ctxtPauseReplay.Text = "Pause Replay";
			this.ctxtPauseReplay.Click += new EventHandler(this.ctxtPauseReplay_Click);
			this.ctxtStopReplay.Enabled = false;
			this.ctxtStopReplay.Name = "ctxtStopReplay";
			this.ctxtStopReplay.ShortcutKeys = (Keys.T | Keys.Control);
			this.ctxtStopReplay.Size = new Size(184, 22);
			this.ctxtStopReplay.Text = "Stop Replay";
			this.ctxtStopReplay.Click += new EventHandler(this.ctxtStopReplay_Click);
			this.ctxtHelp.Name = "ctxtHelp";
			this.ctxtHelp.ShortcutKeys = Keys.F1;
			this.ctxtHelp.Size = new Size(118, 22);
			this.ctxtHelp.Text = "Help";
			this.ctxtHelp.Click += new EventHandler(this.ctxtHelp_Click);
			this.ssStatus.Name = "ssStatus";
			this.ssStatus.Size = new Size(79, 17);
			this.ssStatus.Text = "Disconnected";
			this.ssStatus.RightToLeft = RightToLeft.No;
			this.toolStripContainer1.BottomToolStripPanel.Controls.Add(this.ssDisplay);
			this.toolStripContainer1.ContentPanel.AutoScroll = true;
			this.toolStripContainer1.ContentPanel.Controls.Add(this.MainSplitcontainer);
			this.toolStripContainer1.ContentPanel.Size = new Size(714, 449);
			this.toolStripContainer1.Dock = DockStyle.Fill;
			this.toolStripContainer1.LeftToolStripPanelVisible = false;
			this.toolStripContainer1.Location = new Point(0, 0);
			this.toolStripContainer1.Name = "toolStripContainer1";
			this.toolStripContainer1.RightToolStripPanelVisible = false;
			this.toolStripContainer1.Size = new Size(714, 496);
			this.toolStripContainer1.TabIndex = 0;
			this.toolStripContainer1.TabStop = false;
			this.toolStripContainer1.Text = "toolStripContainer1";
			this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.tsDisplay);
			this.MainSplitcontainer.Dock = DockStyle.Fill;
			this.MainSplitcontainer.Location = new Point(0, 0);
			this.MainSplitcontainer.Name = "MainSplitcontainer";
			this.MainSplitcontainer.Orientation = Orientation.Horizontal;
			this.MainSplitcontainer.Panel1.Controls.Add(this.SendPanes);
			this.MainSplitcontainer.Panel1.RightToLeft = RightToLeft.No;
			this.MainSplitcontainer.Panel2.Controls.Add(this.UserInteractionPanes);
			this.MainSplitcontainer.Panel2.RightToLeft = RightToLeft.No;
			this.MainSplitcontainer.Size = new Size(714, 449);
			this.MainSplitcontainer.SplitterDistance = 344;
			this.MainSplitcontainer.TabIndex = 0;
			this.MainSplitcontainer.TabStop = false;
			this.SendPanes.Dock = DockStyle.Fill;
			this.SendPanes.Location = new Point(0, 0);
			this.SendPanes.Name = "SendPanes";
			this.SendPanes.Panel1.Controls.Add(this.ReceiveContainer);
			this.SendPanes.Panel1.RightToLeft = RightToLeft.No;
			this.SendPanes.Panel2.Controls.Add(this.SendContainer);
			this.SendPanes.Panel2.RightToLeft = RightToLeft.No;
			this.SendPanes.Size = new Size(714, 344);
			this.SendPanes.SplitterDistance = 357;
			this.SendPanes.TabIndex = 0;
			this.SendPanes.TabStop = false;
			this.ReceiveContainer.Dock = DockStyle.Fill;
			this.ReceiveContainer.Location = new Point(0, 0);
			this.ReceiveContainer.Name = "ReceiveContainer";
			this.ReceiveContainer.Orientation = Orientation.Horizontal;
			this.ReceiveContainer.Panel1.ContextMenuStrip = this.contextMenuStrip1;
			this.ReceiveContainer.Panel1.Controls.Add(this.lblIncoming);
			this.ReceiveContainer.Panel1.RightToLeft = RightToLeft.No;
			this.ReceiveContainer.Panel2.Controls.Add(this.rtbIncoming);
			this.ReceiveContainer.Panel2.RightToLeft = RightToLeft.No;
			this.ReceiveContainer.Size = new Size(357, 344);
			this.ReceiveContainer.SplitterDistance = 25;
			this.ReceiveContainer.TabIndex = 0;
			this.ReceiveContainer.TabStop = false;
			this.lblIncoming.AutoSize = true;
			this.lblIncoming.BackColor = Color.Transparent;
			this.lblIncoming.Font = new Font("Arial", 10.2f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.lblIncoming.ForeColor = Color.Maroon;
			this.lblIncoming.Location = new Point(12, 1);
			this.lblIncoming.Name = "lblIncoming";
			this.lblIncoming.Size = new Size(66, 16);
			this.lblIncoming.TabIndex = 0;
			this.lblIncoming.Text = "Receive";
			this.rtbIncoming.BackColor = SystemColors.MenuBar;
			this.rtbIncoming.ContextMenuStrip = this.contextMenuStrip1;
			this.rtbIncoming.Cursor = Cursors.IBeam;
			this.rtbIncoming.Dock = DockStyle.Fill;
			this.rtbIncoming.ForeColor = Color.Black;
			this.rtbIncoming.HideSelection = false;
			this.rtbIncoming.Location = new Point(0, 0);
			this.rtbIncoming.Name = "rtbIncoming";
			this.rtbIncoming.ReadOnly = true;
			this.rtbIncoming.Size = new Size(357, 315);
			this.rtbIncoming.TabIndex = 0;
			this.rtbIncoming.TabStop = false;
			this.rtbIncoming.Text = "";
			this.SendContainer.Dock = DockStyle.Fill;
			this.SendContainer.Location = new Point(0, 0);
			this.SendContainer.Name = "SendContainer";
			this.SendContainer.Orientation = Orientation.Horizontal;
			this.SendContainer.Panel1.ContextMenuStrip = this.contextMenuStrip1;
			this.SendContainer.Panel1.Controls.Add(this.lblOutgoing);
			this.SendContainer.Panel1.RightToLeft = RightToLeft.No;
			this.SendContainer.Panel2.Controls.Add(this.rtbOutgoing);
			this.SendContainer.Panel2.RightToLeft = RightToLeft.No;
			this.SendContainer.Size = new Size(353, 344);
			this.SendContainer.SplitterDistance = 25;
			this.SendContainer.TabIndex = 0;
			this.SendContainer.TabStop = false;
			this.lblOutgoing.AutoSize = true;
			this.lblOutgoing.BackColor = Color.Transparent;
			this.lblOutgoing.Font = new Font("Arial", 10.2f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.lblOutgoing.ForeColor = Color.OliveDrab;
			this.lblOutgoing.Location = new Point(3, 1);
			this.lblOutgoing.Name = "lblOutgoing";
			this.lblOutgoing.Size = new Size(67, 16);
			this.lblOutgoing.TabIndex = 0;
			this.lblOutgoing.Text = "Transmit";
			this.rtbOutgoing.BackColor = SystemColors.MenuBar;
			this.rtbOutgoing.ContextMenuStrip = this.contextMenuStrip1;
			this.rtbOutgoing.Dock = DockStyle.Fill;
			this.rtbOutgoing.HideSelection = false;
			this.rtbOutgoing.ImeMode = ImeMode.NoControl;
			this.rtbOutgoing.Location = new Point(0, 0);
			this.rtbOutgoing.Name = "rtbOutgoing";
			this.rtbOutgoing.ReadOnly = true;
			this.rtbOutgoing.Size = new Size(353, 315);
			this.rtbOutgoing.TabIndex = 0;
			this.rtbOutgoing.TabStop = false;
			this.rtbOutgoing.Text = "";
			this.UserInteractionPanes.Dock = DockStyle.Fill;
			this.UserInteractionPanes.Location = new Point(0, 0);
			this.UserInteractionPanes.Name = "UserInteractionPanes";
			this.UserInteractionPanes.Orientation = Orientation.Horizontal;
			this.UserInteractionPanes.Panel1.Controls.Add(this.rtbUserCommand);
			this.UserInteractionPanes.Panel1.RightToLeft = RightToLeft.No;
			this.UserInteractionPanes.Panel2.ContextMenuStrip = this.contextMenuStrip1;
			this.UserInteractionPanes.Panel2.Controls.Add(this.trackBar);
			this.UserInteractionPanes.Panel2.Controls.Add(this.lblSpeed);
			this.UserInteractionPanes.Panel2.Controls.Add(this.numSpeed);
			this.UserInteractionPanes.Panel2.RightToLeft = RightToLeft.No;
			this.UserInteractionPanes.Size = new Size(714, 101);
			this.UserInteractionPanes.SplitterDistance = 30;
			this.UserInteractionPanes.TabIndex = 0;
			this.UserInteractionPanes.TabStop = false;
			this.rtbUserCommand.ContextMenuStrip = this.contextMenuStrip1;
			this.rtbUserCommand.Dock = DockStyle.Fill;
			this.rtbUserCommand.Location = new Point(0, 0);
			this.rtbUserCommand.Name = "rtbUserCommand";
			this.rtbUserCommand.Size = new Size(714, 30);
			this.rtbUserCommand.TabIndex = 1;
			this.rtbUserCommand.Text = "";
			this.rtbUserCommand.KeyPress += new KeyPressEventHandler(this.rtbUserCommand_KeyPress);
			this.trackBar.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right);
			this.trackBar.EditValue = null;
			this.trackBar.Location = new Point(0, 2);
			this.trackBar.Name = "trackBar";
			this.trackBar.Size = new Size(623, 45);
			this.trackBar.TabIndex = 3;
			this.lblSpeed.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.lblSpeed.AutoSize = true;
			this.lblSpeed.Location = new Point(629, 2);
			this.lblSpeed.Name = "lblSpeed";
			this.lblSpeed.Size = new Size(55, 13);
			this.lblSpeed.TabIndex = 0;
			this.lblSpeed.Text = "Speed (%)";
			this.numSpeed.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.numSpeed.Increment = new decimal(new int[]
			{
				10,
				0,
				0,
				0
			});
			this.numSpeed.Location = new Point(632, 20);
			this.numSpeed.Maximum = new decimal(new int[]
			{
				500,
				0,
				0,
				0
			});
			this.numSpeed.Minimum = new decimal(new int[]
			{
				10,
				0,
				0,
				0
			});
			this.numSpeed.Name = "numSpeed";
			this.numSpeed.Size = new Size(72, 20);
			this.numSpeed.TabIndex = 2;
			this.numSpeed.Value = new decimal(new int[]
			{
				100,
				0,
				0,
				0
			});
			this.numSpeed.ValueChanged += new EventHandler(this.numSpeed_ValueChanged);
			this.tsDisplay.ContextMenuStrip = this.contextMenuStrip1;
			this.tsDisplay.Dock = DockStyle.None;
			this.tsDisplay.Items.AddRange(new ToolStripItem[]
			{
				this.tsButtonProps,
				this.butReplayOptions,
				this.tsbuttonDisplayOptions,
				this.tsButtonClean,
				this.toolStripSeparator2,
				this.tsbuttonRecord,
				this.toolStripSeparator1,
				this.tsbuttonPlayReplay,
				this.tsbuttonPauseReplay,
				this.toolStripSeparator3,
				this.toolStripSeparator4,
				this.toolStripComboBox1,
				this.tsButtonReconnect,
				this.tsButtonHelp,
				this.tsButHighlight,
				this.tsButShowReceive,
				this.tsbutShowTransmit
			});
			this.tsDisplay.Location = new Point(0, 0);
			this.tsDisplay.Name = "tsDisplay";
			this.tsDisplay.Size = new Size(714, 25);
			this.tsDisplay.Stretch = true;
			this.tsDisplay.TabIndex = 3;
			this.tsButtonProps.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tsButtonProps.Enabled = false;
			this.tsButtonProps.Image = (Image)componentResourceManager.GetObject("tsButtonProps.Image");
			this.tsButtonProps.ImageTransparentColor = SystemColors.ActiveCaptionText;
			this.tsButtonProps.Name = "tsButtonProps";
			this.tsButtonProps.Size = new Size(23, 22);
			this.tsButtonProps.Text = "Properties";
			this.tsButtonProps.Click += new EventHandler(this.tsButtonProps_Click);
			this.butReplayOptions.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.butReplayOptions.Image = (Image)componentResourceManager.GetObject("butReplayOptions.Image");
			this.butReplayOptions.ImageTransparentColor = Color.Magenta;
			this.butReplayOptions.Name = "butReplayOptions";
			this.butReplayOptions.Size = new Size(23, 22);
			this.butReplayOptions.Text = "Replay Options";
			this.butReplayOptions.Click += new EventHandler(this.butReplayOptions_Click);
			this.tsbuttonDisplayOptions.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tsbuttonDisplayOptions.Enabled = false;
			this.tsbuttonDisplayOptions.Image = (Image)componentResourceManager.GetObject("tsbuttonDisplayOptions.Image");
			this.tsbuttonDisplayOptions.ImageTransparentColor = SystemColors.ActiveCaptionText;
			this.tsbuttonDisplayOptions.Name = "tsbuttonDisplayOptions";
			this.tsbuttonDisplayOptions.Size = new Size(23, 22);
			this.tsbuttonDisplayOptions.Text = "Display Options";
			this.tsbuttonDisplayOptions.Click += new EventHandler(this.tsbuttonDisplayOptions_Click);
			this.tsButtonClean.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tsButtonClean.Enabled = false;
			this.tsButtonClean.Image = (Image)componentResourceManager.GetObject("tsButtonClean.Image");
			this.tsButtonClean.ImageTransparentColor = SystemColors.ActiveCaptionText;
			this.tsButtonClean.Name = "tsButtonClean";
			this.tsButtonClean.Size = new Size(23, 22);
			this.tsButtonClean.Text = "Clean Display";
			this.tsButtonClean.Click += new EventHandler(this.tsButtonClean_Click);
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new Size(6, 25);
			this.tsbuttonRecord.CheckOnClick = true;
			this.tsbuttonRecord.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tsbuttonRecord.Enabled = false;
			this.tsbuttonRecord.Image = (Image)componentResourceManager.GetObject("tsbuttonRecord.Image");
			this.tsbuttonRecord.ImageTransparentColor = SystemColors.Window;
			this.tsbuttonRecord.Name = "tsbuttonRecord";
			this.tsbuttonRecord.Size = new Size(23, 22);
			this.tsbuttonRecord.Text = "Start Recording";
			this.tsbuttonRecord.Click += new EventHandler(this.tsbuttonRecord_Click);
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new Size(6, 25);
			this.tsbuttonPlayReplay.CheckOnClick = true;
			this.tsbuttonPlayReplay.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tsbuttonPlayReplay.Enabled = false;
			this.tsbuttonPlayReplay.Image = (Image)componentResourceManager.GetObject("tsbuttonPlayReplay.Image");
			this.tsbuttonPlayReplay.ImageTransparentColor = SystemColors.Window;
			this.tsbuttonPlayReplay.Name = "tsbuttonPlayReplay";
			this.tsbuttonPlayReplay.Size = new Size(23, 22);
			this.tsbuttonPlayReplay.Text = "P&lay";
			this.tsbuttonPlayReplay.ToolTipText = "Play";
			this.tsbuttonPlayReplay.Click += new EventHandler(this.tsbuttonPlayReplay_Click);
			this.tsbuttonPauseReplay.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tsbuttonPauseReplay.Enabled = false;
			this.tsbuttonPauseReplay.Image = (Image)componentResourceManager.GetObject("tsbuttonPauseReplay.Image");
			this.tsbuttonPauseReplay.ImageTransparentColor = SystemColors.Window;
			this.tsbuttonPauseReplay.Name = "tsbuttonPauseReplay";
			this.tsbuttonPauseReplay.Size = new Size(23, 22);
			this.tsbuttonPauseReplay.Text = "Pause";
			this.tsbuttonPauseReplay.Click += new EventHandler(this.tsbuttonPauseReplay_Click);
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new Size(6, 25);
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			this.toolStripSeparator4.Size = new Size(6, 25);
			this.toolStripComboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
			this.toolStripComboBox1.FlatStyle = FlatStyle.Standard;
			this.toolStripComboBox1.Name = "toolStripComboBox1";
			this.toolStripComboBox1.Size = new Size(75, 25);
			this.toolStripComboBox1.ToolTipText = "Increase/Decrease baudrate (Ctrl+ Up/Down)";
			this.toolStripComboBox1.SelectedIndexChanged += new EventHandler(this.toolStripComboBox1_SelectedIndexChanged);
			this.tsButtonReconnect.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tsButtonReconnect.Image = (Image)componentResourceManager.GetObject("tsButtonReconnect.Image");
			this.tsButtonReconnect.ImageTransparentColor = Color.Magenta;
			this.tsButtonReconnect.Name = "tsButtonReconnect";
			this.tsButtonReconnect.Size = new Size(23, 22);
			this.tsButtonReconnect.Text = "Reconnect";
			this.tsButtonReconnect.Click += new EventHandler(this.tsButtonReconnect_Click);
			this.tsButtonHelp.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tsButtonHelp.Image = (Image)componentResourceManager.GetObject("tsButtonHelp.Image");
			this.tsButtonHelp.ImageTransparentColor = Color.Magenta;
			this.tsButtonHelp.Name = "tsButtonHelp";
			this.tsButtonHelp.Size = new Size(23, 22);
			this.tsButtonHelp.Text = "Help";
			this.tsButtonHelp.Click += new EventHandler(this.tsButtonHelp_Click);
			this.tsButHighlight.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tsButHighlight.Image = (Image)componentResourceManager.GetObject("tsButHighlight.Image");
			this.tsButHighlight.ImageTransparentColor = Color.Magenta;
			this.tsButHighlight.Name = "tsButHighlight";
			this.tsButHighlight.Size = new Size(23, 22);
			this.tsButHighlight.Text = "Highlight Options";
			this.tsButHighlight.Click += new EventHandler(this.tsButHighlight_Click);
			this.tsButShowReceive.Checked = true;
			this.tsButShowReceive.CheckOnClick = true;
			this.tsButShowReceive.CheckState = CheckState.Indeterminate;
			this.tsButShowReceive.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tsButShowReceive.Image = (Image)componentResourceManager.GetObject("tsButShowReceive.Image");
			this.tsButShowReceive.ImageTransparentColor = Color.Magenta;
			this.tsButShowReceive.Name = "tsButShowReceive";
			this.tsButShowReceive.Size = new Size(23, 22);
			this.tsButShowReceive.Text = "Show/Hide Receive Window";
			this.tsButShowReceive.Click += new EventHandler(this.tsButShowReceive_Click);
			this.tsbutShowTransmit.Checked = true;
			this.tsbutShowTransmit.CheckOnClick = true;
			this.tsbutShowTransmit.CheckState = CheckState.Checked;
			this.tsbutShowTransmit.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tsbutShowTransmit.Image = (Image)componentResourceManager.GetObject("tsbutShowTransmit.Image");
			this.tsbutShowTransmit.ImageTransparentColor = Color.Magenta;
			this.tsbutShowTransmit.Name = "tsbutShowTransmit";
			this.tsbutShowTransmit.Size = new Size(23, 22);
			this.tsbutShowTransmit.Text = "toolStripButton2";
			this.tsbutShowTransmit.ToolTipText = "Show/Hide Transmit Window";
			this.tsbutShowTransmit.Click += new EventHandler(this.tsbutShowTransmit_Click);
			this.AutoScaleMode = AutoScaleMode.None;
			this.ClientSize = new Size(714, 496);
			this.ContextMenuStrip = this.contextMenuStrip1;
			base.Controls.Add(this.toolStripContainer1);
			this.Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
			this.KeyPreview = true;
			base.Name = "Display";
			this.RightToLeft = RightToLeft.No;
			this.SizeGripStyle = SizeGripStyle.Show;
			base.KeyDown += new KeyEventHandler(this.Display_KeyDown);
			base.KeyPress += new KeyPressEventHandler(this.Display_KeyPress);
			base.KeyUp += new KeyEventHandler(this.Display_KeyUp);
			base.PreviewKeyDown += new PreviewKeyDownEventHandler(this.Display_PreviewKeyDown);
			base.SystemColorsChanged += new EventHandler(this.Display_SystemColorsChanged);
			this.ssDisplay.ResumeLayout(false);
			this.ssDisplay.PerformLayout();
			this.contextMenuStrip1.ResumeLayout(false);
			this.toolStripContainer1.BottomToolStripPanel.ResumeLayout(false);
			this.toolStripContainer1.BottomToolStripPanel.PerformLayout();
			this.toolStripContainer1.ContentPanel.ResumeLayout(false);
			this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
			this.toolStripContainer1.TopToolStripPanel.PerformLayout();
			this.toolStripContainer1.ResumeLayout(false);
			this.toolStripContainer1.PerformLayout();
			this.MainSplitcontainer.Panel1.ResumeLayout(false);
			this.MainSplitcontainer.Panel2.ResumeLayout(false);
			((ISupportInitialize)this.MainSplitcontainer).EndInit();
			this.MainSplitcontainer.ResumeLayout(false);
			this.SendPanes.Panel1.ResumeLayout(false);
			this.SendPanes.Panel2.ResumeLayout(false);
			((ISupportInitialize)this.SendPanes).EndInit();
			this.SendPanes.ResumeLayout(false);
			this.ReceiveContainer.Panel1.ResumeLayout(false);
			this.ReceiveContainer.Panel1.PerformLayout();
			this.ReceiveContainer.Panel2.ResumeLayout(false);
			((ISupportInitialize)this.ReceiveContainer).EndInit();
			this.ReceiveContainer.ResumeLayout(false);
			this.SendContainer.Panel1.ResumeLayout(false);
			this.SendContainer.Panel1.PerformLayout();
			this.SendContainer.Panel2.ResumeLayout(false);
			((ISupportInitialize)this.SendContainer).EndInit();
			this.SendContainer.ResumeLayout(false);
			this.UserInteractionPanes.Panel1.ResumeLayout(false);
			this.UserInteractionPanes.Panel2.ResumeLayout(false);
			this.UserInteractionPanes.Panel2.PerformLayout();
			((ISupportInitialize)this.UserInteractionPanes).EndInit();
			this.UserInteractionPanes.ResumeLayout(false);
			((ISupportInitialize)this.trackBar.Properties).EndInit();
			((ISupportInitialize)this.trackBar).EndInit();
			((ISupportInitialize)this.numSpeed).EndInit();
			this.tsDisplay.ResumeLayout(false);
			this.tsDisplay.PerformLayout();
			base.ResumeLayout(false);
		}

		public Thread receivedThread
		{
			get
			{
				return this.m_receivedThread;
			}
			set
			{
				this.m_receivedThread = value;
			}
		}

		public Thread sentThread
		{
			get
			{
				return this.m_sentThread;
			}
			set
			{
				this.m_sentThread = value;
			}
		}

		public Queue<IOMessage> ReceivedMessages
		{
			get
			{
				return this.m_ReceivedMessages;
			}
			set
			{
				this.m_ReceivedMessages = value;
			}
		}

		public Queue<IOMessage> SentMessages
		{
			get
			{
				return this.m_SentMessages;
			}
			set
			{
				this.m_SentMessages = value;
			}
		}

		public AutoResetEvent MessageReceivedEvent
		{
			get
			{
				return this.m_MessageReceivedEvent;
			}
			set
			{
				this.m_MessageReceivedEvent = value;
			}
		}

		public AutoResetEvent MessageSentEvent
		{
			get
			{
				return this.m_MessageSentEvent;
			}
			set
			{
				this.m_MessageSentEvent = value;
			}
		}

		public List<string> options
		{
			get
			{
				return this.m_options;
			}
			set
			{
				this.m_options = value;
			}
		}

		public string name
		{
			get
			{
				return this.m_name;
			}
			set
			{
				this.m_name = value;
			}
		}

		public int portID
		{
			get
			{
				return this.m_portID;
			}
			set
			{
				this.m_portID = value;
			}
		}

		public string address
		{
			get
			{
				return this.m_address;
			}
			set
			{
				this.m_address = value;
			}
		}

		public int trackBarValue
		{
			get
			{
				return this.trackBar.Value;
			}
			set
			{
				this.trackBar.Value = value;
			}
		}

		public int trackBarMax
		{
			get
			{
				return this.trackBar.Properties.Maximum;
			}
			set
			{
				this.trackBar.Properties.Maximum = value;
			}
		}

		public string outgoingText
		{
			get
			{
				return this.rtbOutgoing.Text;
			}
			set
			{
				this.rtbOutgoing.Text = value;
			}
		}

		public string incomingText
		{
			get
			{
				return this.rtbIncoming.Text;
			}
			set
			{
				this.rtbIncoming.Text = value;
			}
		}

		public unsafe void SetReplayButtons(bool* bPlay, bool* bPause)
		{
			this.tsbuttonPlayReplay.Enabled = (*(byte*)bPlay != 0);
			this.tsbuttonPauseReplay.Enabled = (*(byte*)bPause != 0);
			this.ctxtStartReplay.Enabled = (*(byte*)bPlay != 0);
			this.ctxtPauseReplay.Enabled = (*(byte*)bPause != 0);
		}

		public void UpdateCombo(int nBaudRate)
		{
			int index = this.toolStripComboBox1.ComboBox.FindStringExact(Convert.ToString(nBaudRate));
			bool found = index > -1;
			if (found)
			{
				this.toolStripComboBox1.SelectedIndex = index;
			}
		}

		public void StartThreads()
		{
			bool notRunning = this.sentThread.ThreadState != System.Threading.ThreadState.Running;
			if (notRunning)
			{
				this.sentThread = new Thread(new ThreadStart(this.SentThread));
				this.receivedThread = new Thread(new ThreadStart(this.ReceivedThread));
				this.sentThread.Start();
				this.receivedThread.Start();
			}
		}

		public void tsbuttonRecord_Click(object sender, EventArgs e)
		{
			bool @checked = ((ToolStripButton)sender).Checked;
			if (@checked)
			{
				this.OpenRecordOptions();
			}
			else
			{
				this.ctxtStartRecord.Enabled = true;
				this.ctxtStopRecord.Enabled = false;
				this.raise_OnStopRecording();
				this.tsbuttonRecord.Image = this.LoadImage("tsbuttonRecord.Image");
				this.tsbuttonRecord.Text = "Start Recording";
				this.tsbuttonRecord.ToolTipText = "Start Recording";
			}
		}

		public void tsbuttonStopRecord_Click(object sender, EventArgs e)
		{
		}

		public void tsbuttonPlayReplay_Click(object sender, EventArgs e)
		{
			bool @checked = ((ToolStripButton)sender).Checked;
			if (@checked)
			{
				ReplayOptionsForm replayOptionsForm = this.replayoptions;
				if (replayOptionsForm != null)
				{
					replayOptionsForm.bPressedPlay = true;
				}
				this.OpenReplayOptions(false);
			}
			else
			{
				this.raise_OnStopReplay();
				this.tsbuttonPlayReplay.Enabled = true;
				this.tsbuttonPauseReplay.Enabled = false;
				this.ctxtStartReplay.Enabled = true;
				this.ctxtPauseReplay.Enabled = false;
				this.ctxtStopReplay.Enabled = false;
				this.tsbuttonPlayReplay.Image = this.LoadImage("tsbuttonPlayReplay.Image");
				this.tsbuttonPlayReplay.Text = "Play";
				this.tsbuttonPlayReplay.ToolTipText = "Play";
			}
		}

		public void tsbuttonPauseReplay_Click(object sender, EventArgs e)
		{
			this.raise_OnPauseReplay();
		}

		public void MenuRecordPause_Click(object sender, EventArgs e)
		{
			this.raise_OnPauseReplay();
		}

		public void trackBar_MouseUp(object sender, MouseEventArgs e)
		{
			this.raise_OnReplayFromMessage(this.trackBar.Value);
		}

		public void numSpeed_ValueChanged(object sender, EventArgs e)
		{
			decimal value = this.numSpeed.Value;
			this.raise_OnSetReplaySpeed((int)value);
		}

		public void tsButtonProps_Click(object sender, EventArgs e)
		{
			this.OpenPortProperties();
		}

		public void trackBar_Scroll(object sender, EventArgs e)
		{
		}

		public void tsbuttonDisplayOptions_Click(object sender, EventArgs e)
		{
			this.OpenDisplayOptions();
		}

		public void rtbUserCommand_KeyPress(object sender, KeyPressEventArgs e)
		{
			bool enterPressed = e.KeyChar == '\r' && this.rtbUserCommand.Text.Length > 0;
			if (enterPressed)
			{
				int newLineIndex = this.rtbUserCommand.Text.IndexOf('\n');
				string text = newLineIndex >= 0 ? this.rtbUserCommand.Text.Remove(newLineIndex, 1) : this.rtbUserCommand.Text;
				text += "\r\n";
				IOMessage message = new IOMessage(this.portID, text);
				this.raise_OnKeyboardMessage(message);
				this.rtbUserCommand.Text = "";
			}
		}

		public void tsButtonClean_Click(object sender, EventArgs e)
		{
			this.rtbIncoming.Text = "";
			this.rtbOutgoing.Text = "";
		}

		public void tsButtonHelp_Click(object sender, EventArgs e)
		{
			IoTesterHelp instance = IoTesterHelp.GetInstance();
			instance.SetHelpTopic(this, "IOTester~Window");
			instance.ShowHelp(this);
		}

		public void Display_KeyPress(object sender, KeyPressEventArgs e)
		{
		}

		public void Display_KeyDown(object sender, KeyEventArgs e)
		{
			bool disconnectKey = e.Control && e.KeyCode == Keys.Space;
			if (disconnectKey)
			{
				this.raise_OnDisconnectPort(this.portID);
			}
			else
			{
				bool upKey = e.Control && e.KeyCode == Keys.Up;
				if (upKey)
				{
					bool canDecrease = this.toolStripComboBox1.ComboBox.Enabled && this.toolStripComboBox1.SelectedIndex > 0;
					if (canDecrease)
					{
						this.toolStripComboBox1.SelectedIndex--;
					}
				}
				else
				{
					bool downKey = e.Control && e.KeyCode == Keys.Down;
					if (downKey)
					{
						bool canIncrease = this.toolStripComboBox1.ComboBox.Enabled && this.toolStripComboBox1.SelectedIndex + 1 < this.toolStripComboBox1.Items.Count;
						if (canIncrease)
						{
							this.toolStripComboBox1.SelectedIndex++;
						}
					}
					else
					{
						bool leftKey = e.Control && e.KeyCode == Keys.Left;
						if (leftKey)
						{
							this.ChangePort(this.toolStripComboBox1.ComboBox.Enabled, false);
						}
						else
						{
							bool rightKey = e.Control && e.KeyCode == Keys.Right;
							if (rightKey)
							{
								this.ChangePort(this.toolStripComboBox1.ComboBox.Enabled, true);
							}
						}
					}
				}
			}
		}

		public void Display_KeyUp(object sender, KeyEventArgs e)
		{
		}

		public void Display_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			bool helpKey = e.KeyCode == Keys.F1;
			if (helpKey)
			{
				this.tsButtonHelp_Click(sender, e);
			}
		}

		public void ctxtProperties_Click(object sender, EventArgs e)
		{
			this.tsButtonProps_Click(sender, e);
		}

		public void ctxtDisplayOptions_Click(object sender, EventArgs e)
		{
			this.tsbuttonDisplayOptions_Click(sender, e);
		}

		public void ctxtClean_Click(object sender, EventArgs e)
		{
			this.tsButtonClean_Click(sender, e);
		}

		public void ctxtStartRecord_Click(object sender, EventArgs e)
		{
			this.tsbuttonRecord.PerformClick();
		}

		public void ctxtStopRecord_Click(object sender, EventArgs e)
		{
			this.tsbuttonRecord.PerformClick();
		}

		public void ctxtStartReplay_Click(object sender, EventArgs e)
		{
			this.tsbuttonPlayReplay.PerformClick();
		}

		public void ctxtPauseReplay_Click(object sender, EventArgs e)
		{
			this.tsbuttonPauseReplay_Click(sender, e);
		}

		public void ctxtStopReplay_Click(object sender, EventArgs e)
		{
			this.tsbuttonPlayReplay.PerformClick();
		}

		public void ctxtHelp_Click(object sender, EventArgs e)
		{
			this.tsButtonHelp_Click(sender, e);
		}

		public void tsButtonReconnect_Click(object sender, EventArgs e)
		{
			this.raise_OnDisconnectPort(this.portID);
		}

		public void cmb_MouseWheel(object sender, MouseEventArgs e)
		{
			this.UpdateBaudRate();
		}

		private void toolStripComboBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.UpdateBaudRate();
		}

		private void UpdateBaudRate()
		{
			bool changed = SystemInformation.MouseWheelPresent && this.toolStripComboBox1.SelectedIndex != -1 && this.m_nBaudRate != Convert.ToInt32(this.toolStripComboBox1.Text);
			if (changed)
			{
				int baudRate = Convert.ToInt32(this.toolStripComboBox1.Text);
				this.m_nBaudRate = baudRate;
				this.ChangeBaudRate(baudRate);
			}
		}

		private void InitBaudRateComboBox()
		{
			int[] baudRates = new int[12];
			baudRates[0] = 100;
			baudRates[1] = 300;
			baudRates[2] = 600;
			baudRates[3] = 1200;
			baudRates[4] = 2400;
			baudRates[5] = 4800;
			baudRates[6] = 9600;
			baudRates[7] = 19200;
			baudRates[8] = 38400;
			baudRates[9] = 57600;
			baudRates[10] = 115200;
			baudRates[11] = 128000;
			int index = 0;
			if (index < baudRates.Length)
			{
				do
				{
					int baudRate = baudRates[index];
					this.toolStripComboBox1.Items.Add(baudRate);
					index++;
				}
				while (index < baudRates.Length);
			}
		}

		private void InitDisplay()
		{
			List<string> list = new List<string>();
			this.m_options = list;
			list.Clear();
			this.m_options.Add("ASCII");
			this.m_options.Add("Content");
			this.m_MessageReceivedEvent = new AutoResetEvent(false);
			this.m_MessageSentEvent = new AutoResetEvent(false);
			this.m_ReceivedMessages = new Queue<IOMessage>();
			this.m_SentMessages = new Queue<IOMessage>();
			this.displayoptions = new DisplayOptionsForm();
			this.replayoptions = new ReplayOptionsForm();
			this.recordoptions = new RecordForm();
			this.InitializeComponent();
			this.KeyPreview = true;
			this.TimeTagFont = this.rtbOutgoing.SelectionFont;
			this.TimeTagColor = this.rtbOutgoing.SelectionColor;
			this.PortIDFont = this.rtbOutgoing.SelectionFont;
			this.PortIDColor = this.rtbOutgoing.SelectionColor;
			this.LengthFont = this.rtbOutgoing.SelectionFont;
			this.LengthColor = this.rtbOutgoing.SelectionColor;
			this.ContentFont = this.rtbOutgoing.SelectionFont;
			this.ContentColor = this.rtbOutgoing.SelectionColor;
			this.UserInteractionPanes.Panel2Collapsed = true;
			this.bTimeTag = false;
			this.bPortId = false;
			this.bLength = false;
			this.bContent = true;
			this.bBinary = false;
			this.bHex = false;
			this.bAscii = true;
			this.m_nBaudRate = -1;
			this.HighlightTempFile = null;
			this.displayHighLight = null;
			this.InitBaudRateComboBox();
			this.rtbOutgoing.ScrollToCaret();
			this.rtbIncoming.ScrollToCaret();
			this.toolStripComboBox1.ComboBox.MouseWheel += new MouseEventHandler(this.cmb_MouseWheel);
			this.sentThread = new Thread(new ThreadStart(this.SentThread));
			this.receivedThread = new Thread(new ThreadStart(this.ReceivedThread));
			this.SetTextBoxColor();
		}

		private bool DropLine(ref string sCurrentLine)
		{
			bool dropFormat = this.displayHighLight.SelectedFormatIndex == 0;
			if (dropFormat)
			{
				string pattern = Regex.Escape(this.displayHighLight.SelectedFormat);
				bool matches = Regex.IsMatch(sCurrentLine, pattern, RegexOptions.IgnoreCase);
				if (matches)
				{
					return true;
				}
			}
			return false;
		}

		private void HighlightText(ref RichTextBox textbox, ref string sCurrentLine)
		{
			bool hasHighlight = this.displayHighLight != null;
			if (hasHighlight)
			{
				bool noFormat = this.displayHighLight.SelectedFormat == null;
				if (noFormat)
				{
					textbox.SelectedText = sCurrentLine;
					Color controlColor = SystemColors.Control;
					textbox.SelectionBackColor = controlColor;
				}
				else
				{
					string pattern = Regex.Escape(this.displayHighLight.SelectedFormat);
					bool wholeLine = this.displayHighLight.SelectedHighlightIndex == 0;
					if (wholeLine)
					{
						bool matches = Regex.IsMatch(sCurrentLine, pattern, RegexOptions.IgnoreCase);
						if (matches)
						{
							Color selectedColor = this.displayHighLight.SelectedColor;
							textbox.SelectionBackColor = selectedColor;
							textbox.SelectionFont = new Font(this.displayHighLight.SelectedFont, this.ContentFont.Size, FontStyle.Regular);
							textbox.SelectedText = sCurrentLine;
						}
						else
						{
							textbox.SelectedText = sCurrentLine;
						}
						Color controlColor2 = SystemColors.Control;
						textbox.SelectionBackColor = controlColor2;
					}
					else
					{
						bool matches = Regex.IsMatch(sCurrentLine, pattern, RegexOptions.IgnoreCase);
						if (matches)
						{
							List<string> list = new List<string>(new Regex(string.Format("{0}{1}{2}", "(", pattern, ")")).Split(sCurrentLine));
							foreach (string text in list)
							{
								bool isMatch = text.CompareTo(pattern) == 0;
								if (isMatch)
								{
									Color selectedColor2 = this.displayHighLight.SelectedColor;
									textbox.SelectionBackColor = selectedColor2;
									textbox.SelectionFont = new Font(this.displayHighLight.SelectedFont, this.ContentFont.Size, FontStyle.Regular);
								}
								else
								{
									Color controlColor3 = SystemColors.Control;
									textbox.SelectionBackColor = controlColor3;
								}
								textbox.SelectedText = text;
							}
						}
						else
						{
							textbox.SelectedText = sCurrentLine;
						}
						Color controlColor4 = SystemColors.Control;
						textbox.SelectionBackColor = controlColor4;
					}
				}
			}
		}

		private void tsButHighlight_Click(object sender, EventArgs e)
		{
			bool noHighlight = this.displayHighLight == null;
			if (noHighlight)
			{
				this.displayHighLight = new DisplayHighLight();
			}
			SerializeDisplayHighLight serializeDisplayHighLight = new SerializeDisplayHighLight();
			bool hasTempFile = this.HighlightTempFile != null;
			if (hasTempFile)
			{
				DisplayHighLight imported = serializeDisplayHighLight.Import(this.HighlightTempFile);
				this.displayHighLight = imported;
				this.displayHighLight.ControlVisibility(imported.SelectedFormatIndex);
			}
			bool accepted = this.displayHighLight.ShowDialog() == DialogResult.OK;
			if (accepted)
			{
				bool noTempFile = this.HighlightTempFile == null;
				if (noTempFile)
				{
					this.HighlightTempFile = Path.GetTempFileName();
				}
				serializeDisplayHighLight.Export(this.HighlightTempFile, this.displayHighLight, this.portID);
			}
		}

		private void tsButShowReceive_Click(object sender, EventArgs e)
		{
			object sc = this.ReceiveContainer;
			this.PanelVisibility(((ToolStripButton)sender).Checked, ref sc);
		}

		private void tsbutShowTransmit_Click(object sender, EventArgs e)
		{
			object sc = this.SendContainer;
			this.PanelVisibility(((ToolStripButton)sender).Checked, ref sc);
		}

		private void PanelVisibility(bool visible, ref object sc)
		{
			((SplitContainer)sc).Visible = visible;
			bool anyVisible = this.ReceiveContainer.Visible || this.SendContainer.Visible;
			if (anyVisible)
			{
				bool onlySend = !this.ReceiveContainer.Visible && this.SendContainer.Visible;
				if (onlySend)
				{
					this.SendPanes.SplitterDistance = 0;
				}
				else
				{
					bool onlyReceive = this.ReceiveContainer.Visible && !this.SendContainer.Visible;
					if (onlyReceive)
					{
						this.SendPanes.SplitterDistance = base.Width;
					}
					else
					{
						this.SendPanes.SplitterDistance = base.Width / 2;
					}
				}
			}
		}

		private Image LoadImage(string name)
		{
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			executingAssembly.GetManifestResourceNames();
			ResourceManager resourceManager = new ResourceManager("IOTester.IOTesterResources", Assembly.GetExecutingAssembly());
			return (Image)resourceManager.GetObject(name);
		}

		private void butReplayOptions_Click(object sender, EventArgs e)
		{
			this.replayoptions.bPressedPlay = false;
			this.OpenReplayOptions(false);
		}

		public void StopReplayAll()
		{
			this.raise_OnStopReplay();
		}

		public void PauseReplayAll()
		{
			this.raise_OnPauseReplay();
		}

		public void EnablePlayButton(bool bEnable)
		{
			this.tsbuttonPlayReplay.Enabled = bEnable;
		}

		private void Display_SystemColorsChanged(object sender, EventArgs e)
		{
			this.SetTextBoxColor();
		}

		private void SetTextBoxColor()
		{
			Color white = Color.White;
			Color windowColor = Color.FromArgb(SystemColors.Window.ToArgb());
			Color whiteColor = Color.FromArgb(white.ToArgb());
			bool isWhite = windowColor == whiteColor;
			if (isWhite)
			{
				this.rtbOutgoing.BackColor = SystemColors.MenuBar;
				this.rtbIncoming.BackColor = SystemColors.MenuBar;
			}
			else
			{
				this.rtbOutgoing.BackColor = SystemColors.Window;
				this.rtbOutgoing.SelectionColor = SystemColors.ControlText;
				this.rtbIncoming.BackColor = SystemColors.Window;
				this.rtbIncoming.SelectionColor = SystemColors.ControlText;
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.DisposeComponents();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
