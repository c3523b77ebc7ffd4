/*
 * Hosts one Display child window per port inside an MDI container and connects the menu and
 * toolbar to an IOTest object, which owns the ports, recording, replay and redirection. The
 * constructor subscribes to IOTest events, so IOTest creates and closes the child windows, and the
 * form keeps its own displays list alongside the MDI children. Window placement and recording
 * options are loaded from ApplicationConfig at startup and written back once, in
 * SaveSettingsAndCleanUp, which Dispose guards with m_bCleanedUp because the close path can
 * dispose the form twice. The startup arguments choose what MainForm_Shown does: import a port
 * configuration, replay it automatically, and close once every replay file has finished (tracked
 * by decrFileCount). The record and redirect dialogs get their handlers on each open and lose them
 * on OK or Cancel, so the handlers never pile up.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.Resources;
using System.IO;
using Timer = System.Windows.Forms.Timer;

namespace IOTester
{

	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public partial class MainForm : Form
    {
		public IOTest iotest;	//This is a class that handles ports and redirection

		public AboutForm aboutform;
		public RecordMultipleForm recordoptions;
		public RedirectForm redirectoptions;

		/// <summary>
		/// Lets stopReplay re-invoke itself on the UI thread when it is called from another thread.
		/// </summary>
		public delegate void setReplayButtonsCallBack();

		//data
		private List<Display> m_displays;

		//Configuration
		private ApplicationConfig m_config;
        private PictureBox pictureBox1;
        /// <summary>
        /// The display most recently passed to addDisplay. AddNewPort reads it after
        /// iotest.OpenNewPort returns and treats it as the new port's window.
        /// </summary>
        private Display m_lastAdded;
		/// <summary>
		/// Each flag is set once OnClickScan has attached iotest.RescanPorts to the toolbar button
		/// or the menu item. The next click detaches that handler first, so only one subscription
		/// exists per control.
		/// </summary>
		bool bRemoveEvents, m_bRemEvPrtScn;
		/// <summary>
		/// Created lazily by MenuReplayAll_Click or autoPlay. Its ioTesterFile flag later decides
		/// how MenuReplayPause_Click pauses.
		/// </summary>
		PlayProperties playProperties;
		ReplayAllForm replayAllForms;
		IoTesterHelp ioTestHelp;
        private ToolStripButton tsButtonNewSerial;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton tsButtonRecordAll;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripButton tsButtonReplayAll;
        private ToolStripButton tsButtonPauseReplayAll;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripButton tsButtonRedirect;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton tsButtonCascade;
        private ToolStripButton tsButtonTileVertical;
        private ToolStripButton tsButtonTilehorizontal;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripButton tsButtonHelp;
        private ToolStrip toolStrip1;
        private ToolStripButton tsBusCleanAll;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripButton tsButDisconnectAll;
        private ToolStripMenuItem mnuFileImportDb;
        private ToolStripSeparator toolStripSeparator9;
		private ToolStripProgressBar tsProgressComPort;
		private ToolStripStatusLabel tsLblcomPortStatus;
		private ToolStripButton tsbutScanSerial;
		private ToolStripMenuItem MenuPort;
		private ToolStripMenuItem MenuPortConnection;
		private ToolStripMenuItem MenuPortRedirect;
		private ToolStripMenuItem MenuPortScan;
		private ToolStripMenuItem MenuViewCleanAll;
        private ToolStripMenuItem minimizeToTrayToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator10;
        private ToolStripButton tsButToTray;
        private ToolStripSeparator toolStripSeparator11;
        private NotifyIcon niMinimizeToTray;
        private ToolStripButton butAutoStart;
		/// <summary>
		/// Null when the startup file did not exist, so later code tests for null instead of
		/// checking the file again.
		/// </summary>
		private String m_StartupPortConfigFile;
		private String m_DefaultLoggingFolder;
		/// <summary>
		/// Only tested against null: any non-null value turns automatic replay on.
		/// </summary>
		private String m_AutoPlay;
		private ToolStripButton butReplayOptions;
		private ToolStripMenuItem MenuPortReplayOption;
        /// <summary>
        /// Only tested against null: any non-null value makes the form close when the last replay
        /// file ends, and it is also passed to the replay options as the quit flag.
        /// </summary>
        private string m_AutoExit;
        private ToolStripMenuItem MenuHelp;
        private ToolStripMenuItem MenuHelpHelp;
        private ToolStripMenuItem MenuWindow;
        private ToolStripMenuItem MenuView;
        private ToolStripMenuItem MenuViewCascade;
        private ToolStripMenuItem MenuViewTileH;
        private ToolStripMenuItem MenuViewTileV;
        private ToolStripMenuItem MenuRecord;
        private ToolStripMenuItem MenuReplay;
        private ToolStripMenuItem MenuRecordAll;
        private ToolStripMenuItem MenuRecordStopAll;
        private ToolStripMenuItem MenuHelpAbout;
        private OpenFileDialog openPortsDialog;
        private SaveFileDialog savePortsDialog;
        private ToolStripMenuItem MenuReplayAll;
        private ToolStripMenuItem MenuReplayPause;
        private ToolStripMenuItem MenuReplayStop;
        private OpenFileDialog openFileDialogMain;
        private StatusStrip statusStrip1;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem MenuFile;
        private ToolStripMenuItem MenuFileNew;
        private ToolStripMenuItem MenuFileImportPorts;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem MenuFileExit;
        private System.ComponentModel.IContainer components;
        private ToolStripMenuItem MenuFileExportPorts;
        private ToolStripSeparator toolStripSeparator2;
      

		public MainForm(String StartupPortConfigFile, String DefaultLoggingFolder, String AutoPlay, String AutoExit)
		{
            InitializeComponent();
            IoTesterHelp.GetInstance().SetHelpTopic(this, "IOTester");

			playProperties = null;

			// The form stays hidden while a background thread shows the splash screen.
			// MainForm_Load closes the splash after its delay. IsBackground means the splash
			// thread cannot keep the process alive.
			Hide();
            new Splash();
            Thread splash_thread = new Thread(new ThreadStart(SplashScreenThread.ShowSplashScreen));
			splash_thread.IsBackground = true;
            splash_thread.Start();


			m_config = new ApplicationConfig();

			m_displays = new List<Display>();
			displays.Clear();

			this.IsMdiContainer = true;

			// These subscriptions let IOTest drive the UI. SaveSettingsAndCleanUp removes them
			// before IOTest is disposed.
			iotest = new IOTest();
			iotest.OnPortAdded += PortAdded;
			iotest.OnSendDisplay += addDisplay;
			iotest.OnCloseDisplay += closeDisplay;
			iotest.OnStopReplay += stopReplay;
            iotest.OnUpdateSerialPortList += UpdateSerialPortCmb;
			iotest.OnSendHighlightDisplay += addHighlightForm;
            iotest.OnToggleRemapButton += toggleRemapButton;
			bRemoveEvents = false;
			m_bRemEvPrtScn = false;
			redirectoptions = new RedirectForm();
            // The redirect dialog receives IOTest's live port and redirection collections.
            redirectoptions.SetData(iotest.ports, iotest.redirections);
			recordoptions = new RecordMultipleForm();
			recordoptions.UpdatePorts(iotest.ports);

			//Add StartupPortConfigFile path to the application settings
			m_StartupPortConfigFile = File.Exists(StartupPortConfigFile) ? StartupPortConfigFile : null;
			// A folder that does not exist becomes null, so only an existing folder can redirect
			// the log file.
			m_DefaultLoggingFolder = Directory.Exists(DefaultLoggingFolder) ? DefaultLoggingFolder : null;
			m_AutoPlay = AutoPlay;
            m_AutoExit = AutoExit;

			// Read IOTester config file
			m_config = m_config.ReadConfiguration();

			// Assigning Location and Size raises LocationChanged and SizeChanged, which store the
			// same values back into the configuration just read.
			Location = m_config.location;
			Size = m_config.size;
			recordoptions.PrevLocation = m_config.recordLocation;
			redirectoptions.PrevLocation = m_config.redirectLocation;
			// Screen.FromPoint returns the nearest screen even when the point lies on none. If the
			// saved top-left corner is outside that screen's bounds, the window is moved to (5,5)
			// and maximized. Example: X=3000 with one screen 1920 wide gives 3000 > Right, so the
			// window is reset.
			Screen gm = Screen.FromPoint(new Point(m_config.location.X, m_config.location.Y));
			Point p = new Point(m_config.location.X, m_config.location.Y);
			if (p.X < gm.Bounds.Left || p.X > gm.Bounds.Right || p.Y < gm.Bounds.Top || p.Y > gm.Bounds.Bottom)
			{
				Point NewPosition = new Point(5, 5);
				Location = NewPosition;
				WindowState = FormWindowState.Maximized;
			}

			// With a startup port file, the recording defaults are fixed rather than restored. The
			// log is named after the config file with a .log extension and placed in the logging
			// folder if one exists. For example, rig.xml with folder D:\logs gives
			// D:\logs\rig.log. Time tag, port id and IOT log are on; ASCII and binary are off.
			if (m_StartupPortConfigFile != null)
			{
				recordoptions.Filename = Path.ChangeExtension(m_StartupPortConfigFile, "log");

				if (m_DefaultLoggingFolder != null)
				{
					recordoptions.Filename = Path.Combine(m_DefaultLoggingFolder,
															Path.GetFileName(recordoptions.Filename));
				}

				recordoptions.bTimeTag = true;
				recordoptions.bPortId = true;
				recordoptions.bAscii = false;
				recordoptions.bBinary = false;
				recordoptions.bIOTlog = true;
			}
			else
			{
				// Without a startup file, the recording options saved at the last exit are
				// restored.
				recordoptions.Filename = m_config.sRecFilename;
				recordoptions.bTimeTag = m_config.bRecTimeTag;
				recordoptions.bPortId = m_config.bRecPortId;
				recordoptions.bAscii = m_config.bRecAscii;
				recordoptions.bBinary = m_config.bRecBinary;
				recordoptions.bIOTlog = m_config.bRecIOT;
			}

            // Added to prevent the niMinimizeToTray icon from staying in the taskbar
            niMinimizeToTray.Visible = false;
		}

       
        /// <summary>
        /// Raised through iotest.OnSendDisplay. The display's threads start here only when
        /// AddNewPort set ButtonOpenNewPort. The flag is cleared at once, so displays added later
        /// by other paths are not started here. Each call blocks the calling thread for 100 ms, so
        /// n displays add n × 100 ms.
        /// </summary>
        public void addDisplay(Display display)
		{
			display.MdiParent = this;
			display.Show();
			displays.Add(display);
			m_lastAdded = display;
			if (iotest.ButtonOpenNewPort) {
				display.StartThreads();
				iotest.ButtonOpenNewPort = false;
			}
			Thread.Sleep(100);
		}

		/// <summary>
		/// Removes the window from the form's controls and from the displays list. It does not
		/// dispose the window.
		/// </summary>
		public void closeDisplay(Display d)
		{
			Controls.Remove(d);
			displays.Remove(d);
		}

		/// <summary>
		/// When the record dialog is open, it is hidden, its port list is refreshed and it is shown
		/// modally again, so a port added from inside the dialog appears in it.
		/// </summary>
		public void PortAdded()
		{
            if (recordoptions.IsOpen)
            {
                recordoptions.Hide();
                recordoptions.UpdatePorts(iotest.ports);
                recordoptions.ShowDialog();
            }
		}

		/// <summary>
		/// Can arrive from another thread through OnStopReplay or decrFileCount. Invoke runs the
		/// body synchronously on the UI thread, which returns the replay menu items and toolbar
		/// buttons to their idle state.
		/// </summary>
		public void stopReplay()
		{
			if (InvokeRequired)
			{
				Invoke(new setReplayButtonsCallBack(stopReplay));
			}
			else
			{
				MenuReplayAll.Enabled = true;
				MenuReplayPause.Enabled = false;
				MenuReplayStop.Enabled = false;
				tsButtonReplayAll.Enabled = true;
				tsButtonPauseReplayAll.Enabled = false;
				tsButtonReplayAll.Image = LoadImage("tsbuttonPlayReplay.Image");
				tsButtonReplayAll.Text = "Replay All";
				tsButtonReplayAll.ToolTipText = "Replay All";
				tsButtonReplayAll.CheckState = CheckState.Unchecked;
			}
		}

		/// <summary>
		/// Detaches the three handlers that OpenRecordOptions attached. It also unchecks the
		/// toolbar button, which CheckOnClick or MenuRecordAll_Click had checked.
		/// </summary>
		public void CancelRecord()
		{
			recordoptions.IsOpen = false;
			recordoptions.PrevLocation = recordoptions.Location;
			recordoptions.Hide();
			recordoptions.OnAddPort -= iotest.OpenNewPort;
			recordoptions.OnCancelRecordOptions -= CancelRecord;
			recordoptions.OnOkRecordMultipleOptions -= Record;
			tsButtonRecordAll.CheckState = CheckState.Unchecked;
		}

		/// <summary>
		/// OK handler of the record dialog. Setting DialogResult ends its ShowDialog, and the
		/// handlers are detached before recording starts on the chosen ports. The toolbar button
		/// stays checked and becomes a stop button, so its next click takes the stop branch of
		/// tsButtonRecordAll_Click.
		/// </summary>
		public void Record(String filename, List<String> options, List<int> ports)
		{
			MenuRecordAll.Enabled = false;
			MenuRecordStopAll.Enabled = true;
			recordoptions.IsOpen = false;
			recordoptions.PrevLocation = recordoptions.Location;
			// Ends the dialog; under Mono, Hide leaves the other windows disabled.
			recordoptions.DialogResult = DialogResult.OK;
			recordoptions.OnAddPort -= iotest.OpenNewPort;
			recordoptions.OnCancelRecordOptions -= CancelRecord;
			recordoptions.OnOkRecordMultipleOptions -= Record;
			iotest.RecordMultiplePorts(filename, options, ports);
			tsButtonRecordAll.Image = LoadImage("tsbuttonRecordStop.Image");
			tsButtonRecordAll.Text = "Stop Recording";
			tsButtonRecordAll.ToolTipText = "Stop Recording";
		}

		public void OpenRecordOptions()
		{
			// List with number of ports in use
			var portIdUserList = new List<int>();
			foreach (Display d in displays)
				portIdUserList.Add(d.portID);

			// A dialog closed through its window frame is disposed and must be rebuilt. Otherwise
			// only its port list is refreshed.
			if (recordoptions.IsDisposed)
			{
				recordoptions = new RecordMultipleForm(iotest.ports);
			}
			else
			{
				recordoptions.UpdatePorts(iotest.ports);
			}

			// (0,0) is treated as "never placed", and the dialog opens 20 px right and 60 px below
			// the main form's corner. Negative coordinates are then clamped to 0 so the dialog
			// stays reachable.
			if (recordoptions.PrevLocation == new Point(0, 0))
			{
				recordoptions.Location = new Point(Location.X + 20, Location.Y + 60);
			}
			else
			{
				recordoptions.Location = recordoptions.PrevLocation;
			}
			if (recordoptions.Location.X < 0)
			{
				recordoptions.Location = new Point(0, recordoptions.Location.Y);
			}
			if (recordoptions.Location.Y < 0)
			{
				recordoptions.Location = new Point(recordoptions.Location.X, 0);
			}
			// Attached on every open. Both Record and CancelRecord detach them, and every close
			// path must do the same or each later event would fire once per earlier open.
			recordoptions.OnAddPort += iotest.OpenNewPort;
			recordoptions.OnCancelRecordOptions += CancelRecord;
			recordoptions.OnOkRecordMultipleOptions += Record;

			recordoptions.IsOpen = true;
			recordoptions.SetParameters();
			// Blocks until Record sets DialogResult or CancelRecord hides the dialog.
			recordoptions.ShowDialog();
		}

		public void OpenRedirectForm()
		{
			// Same rebuild, placement and clamping rules as OpenRecordOptions. The data is
			// reloaded on each open so the dialog shows the current ports and redirections.
			if (redirectoptions.IsDisposed)
			{
				redirectoptions = new RedirectForm();
			}

			if (redirectoptions.PrevLocation == new Point(0, 0))
			{
				redirectoptions.Location = new Point(Location.X + 20, Location.Y + 60);
			}
			else
			{
				redirectoptions.Location = redirectoptions.PrevLocation;
			}
			if (redirectoptions.Location.X < 0)
			{
				redirectoptions.Location = new Point(0, redirectoptions.Location.Y);
			}
			if (redirectoptions.Location.Y < 0)
			{
				redirectoptions.Location = new Point(redirectoptions.Location.X, 0);
			}

			redirectoptions.SetData(iotest.ports, iotest.redirections);
			// Attached per open and detached by both CancelRedirectForm and SetRedirect.
			redirectoptions.OnCancel += CancelRedirectForm;
			redirectoptions.OnSetRedirect += SetRedirect;
			redirectoptions.ShowDialog();
		}

		public void CancelRedirectForm()
		{
			redirectoptions.PrevLocation = redirectoptions.Location;
			redirectoptions.Hide();
			redirectoptions.OnCancel -= CancelRedirectForm;
			redirectoptions.OnSetRedirect -= SetRedirect;
		}

		/// <summary>
		/// Clears IOTest's existing redirections before applying the matrix from the dialog. It
		/// then stores the dialog position and detaches the handlers exactly as a cancel would.
		/// </summary>
		public void SetRedirect(int[,] redirections)
		{
			iotest.CancelRedirections();
			iotest.SetRedirections(redirections);
			redirectoptions.PrevLocation = redirectoptions.Location;
			redirectoptions.Hide();
			redirectoptions.OnCancel -= CancelRedirectForm;
			redirectoptions.OnSetRedirect -= SetRedirect;
		}

		/// <summary>
		/// One-shot handler that detaches itself. Each replay start must subscribe it again, as
		/// MenuReplayAll_Click and openFileDialogMain_FileOk do.
		/// </summary>
		public void ReplayStarted()
		{
			MenuReplayAll.Enabled = false;
			MenuReplayPause.Enabled = true;
			MenuReplayStop.Enabled = true;
			tsButtonPauseReplayAll.Enabled = true;
			iotest.OnReplayStarted -= ReplayStarted;
		}

		/// <summary>
		/// Loads the saved highlight settings from XML. Each display whose portID has an entry gets
		/// that entry; displays without one keep their current settings. Nothing happens when
		/// deserialisation gives null or no displays are open.
		/// </summary>
		public void addHighlightForm()
		{
			var myHighlights = new SerializeDisplayHighLight();
			Dictionary<int, DisplayHighLight> highlightdictnr = myHighlights.DeSerializeXml();

			if (highlightdictnr != null && displays.Count > 0)
			{
				foreach (Display d in displays)
				{
					DisplayHighLight form = myHighlights.FindForm(highlightdictnr, d.portID);
					if (form != null) d.displayHighLight = form;
				}
			}
		}

		// Members

		public List<Display> displays
		{
			get { return m_displays; }
			set { m_displays = value; }
		}

		// Functions
		void SaveSettingsAndCleanUp()
		{
			// Copies the dialog positions and recording options into the configuration and writes
			// it while IOTest is still alive. It then detaches the IOTest events and disposes
			// IOTest, the components, the help window and the MDI children, and ends the
			// application.
			m_config.redirectLocation = redirectoptions.PrevLocation;
			m_config.recordLocation = recordoptions.PrevLocation;
			m_config.sRecFilename = recordoptions.Filename;
			m_config.bRecTimeTag = recordoptions.bTimeTag;
			m_config.bRecPortId = recordoptions.bPortId;
			m_config.bRecAscii = recordoptions.bAscii;
			m_config.bRecBinary = recordoptions.bBinary;
			m_config.bRecIOT = recordoptions.bIOTlog;
			m_config.WriteConfiguration();

			iotest.OnPortAdded -= PortAdded;
			iotest.OnSendDisplay -= addDisplay;
			iotest.OnStopReplay -= stopReplay;
			iotest.OnCloseDisplay -= closeDisplay;
			iotest.OnUpdateSerialPortList -= UpdateSerialPortCmb;
			iotest.OnSendHighlightDisplay -= addHighlightForm;
			iotest.Dispose();
            if (components != null)
            {
                components.Dispose();
            }
			IoTesterHelp.GetInstance().Close();
			// The port windows go before this form: Mono's Application.Exit would close them after it.
			foreach (Form child in MdiChildren)
				child.Dispose();
			Application.Exit();
		}

        // Set once the settings are saved: Application.Exit in SaveSettingsAndCleanUp closes and
        // disposes this form again under Mono.
        private bool m_bCleanedUp;

        /// <summary>
        /// Reached from MainForm_FormClosing and again when Application.Exit closes the form. The
        /// flag is set before the cleanup call, so that nested second pass skips straight to
        /// base.Dispose, which the finally block runs even if saving throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && !m_bCleanedUp)
                {
                    m_bCleanedUp = true;
                    SaveSettingsAndCleanUp();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		protected void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.tsProgressComPort = new System.Windows.Forms.ToolStripProgressBar();
            this.tsLblcomPortStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.MenuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuFileNew = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.MenuFileImportPorts = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuFileExportPorts = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuFileImportDb = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.MenuFileExit = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuRecord = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuRecordAll = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuRecordStopAll = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuReplay = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuReplayAll = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuReplayPause = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuReplayStop = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuPort = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuPortConnection = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuPortRedirect = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuPortScan = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuPortReplayOption = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuView = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuViewCleanAll = new System.Windows.Forms.ToolStripMenuItem();
            this.minimizeToTrayToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.MenuViewCascade = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuViewTileH = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuViewTileV = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuWindow = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuHelpHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.openPortsDialog = new System.Windows.Forms.OpenFileDialog();
            this.savePortsDialog = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialogMain = new System.Windows.Forms.OpenFileDialog();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.tsButtonNewSerial = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsButtonRecordAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.tsButtonReplayAll = new System.Windows.Forms.ToolStripButton();
            this.tsButtonPauseReplayAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.tsButtonRedirect = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsButtonCascade = new System.Windows.Forms.ToolStripButton();
            this.tsButtonTileVertical = new System.Windows.Forms.ToolStripButton();
            this.tsButtonTilehorizontal = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.tsButtonHelp = new System.Windows.Forms.ToolStripButton();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsBusCleanAll = new System.Windows.Forms.ToolStripButton();
            this.tsButToTray = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.tsButDisconnectAll = new System.Windows.Forms.ToolStripButton();
            this.tsbutScanSerial = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.butAutoStart = new System.Windows.Forms.ToolStripButton();
            this.butReplayOptions = new System.Windows.Forms.ToolStripButton();
            this.niMinimizeToTray = new System.Windows.Forms.NotifyIcon(this.components);
            this.statusStrip1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsProgressComPort,
            this.tsLblcomPortStatus});
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Name = "statusStrip1";
            // 
            // tsProgressComPort
            // 
            this.tsProgressComPort.Name = "tsProgressComPort";
            resources.ApplyResources(this.tsProgressComPort, "tsProgressComPort");
            // 
            // tsLblcomPortStatus
            // 
            this.tsLblcomPortStatus.Name = "tsLblcomPortStatus";
            resources.ApplyResources(this.tsLblcomPortStatus, "tsLblcomPortStatus");
            // 
            // menuStrip1
            // 
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuFile,
            this.MenuRecord,
            this.MenuReplay,
            this.MenuPort,
            this.MenuView,
            this.MenuWindow,
            this.MenuHelp});
            this.menuStrip1.MdiWindowListItem = this.MenuWindow;
            this.menuStrip1.Name = "menuStrip1";
            // 
            // MenuFile
            // 
            this.MenuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuFileNew,
            this.toolStripSeparator2,
            this.MenuFileImportPorts,
            this.MenuFileExportPorts,
            this.toolStripSeparator1,
            this.mnuFileImportDb,
            this.toolStripSeparator9,
            this.MenuFileExit});
            this.MenuFile.Name = "MenuFile";
            resources.ApplyResources(this.MenuFile, "MenuFile");
            // 
            // MenuFileNew
            // 
            resources.ApplyResources(this.MenuFileNew, "MenuFileNew");
            this.MenuFileNew.Name = "MenuFileNew";
            this.MenuFileNew.Click += new System.EventHandler(this.MenuFileNew_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // MenuFileImportPorts
            // 
            this.MenuFileImportPorts.Name = "MenuFileImportPorts";
            resources.ApplyResources(this.MenuFileImportPorts, "MenuFileImportPorts");
            this.MenuFileImportPorts.Click += new System.EventHandler(this.MenuFileImportPorts_Click);
            // 
            // MenuFileExportPorts
            // 
            this.MenuFileExportPorts.Name = "MenuFileExportPorts";
            resources.ApplyResources(this.MenuFileExportPorts, "MenuFileExportPorts");
            this.MenuFileExportPorts.Click += new System.EventHandler(this.MenuFileExportPorts_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // mnuFileImportDb
            // 
            this.mnuFileImportDb.Name = "mnuFileImportDb";
            resources.ApplyResources(this.mnuFileImportDb, "mnuFileImportDb");
            this.mnuFileImportDb.Click += new System.EventHandler(this.mnuFileImportDb_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
            // 
            // MenuFileExit
            // 
            this.MenuFileExit.Name = "MenuFileExit";
            resources.ApplyResources(this.MenuFileExit, "MenuFileExit");
            this.MenuFileExit.Click += new System.EventHandler(this.MenuFileExit_Click);
            // 
            // MenuRecord
            // 
            this.MenuRecord.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuRecordAll,
            this.MenuRecordStopAll});
            this.MenuRecord.Name = "MenuRecord";
            resources.ApplyResources(this.MenuRecord, "MenuRecord");
            // 
            // MenuRecordAll
            // 
            resources.ApplyResources(this.MenuRecordAll, "MenuRecordAll");
            this.MenuRecordAll.Name = "MenuRecordAll";
            this.MenuRecordAll.Click += new System.EventHandler(this.MenuRecordAll_Click);
            // 
            // MenuRecordStopAll
            // 
            resources.ApplyResources(this.MenuRecordStopAll, "MenuRecordStopAll");
            this.MenuRecordStopAll.Name = "MenuRecordStopAll";
            this.MenuRecordStopAll.Click += new System.EventHandler(this.MenuRecordStopAll_Click);
            // 
            // MenuReplay
            // 
            this.MenuReplay.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuReplayAll,
            this.MenuReplayPause,
            this.MenuReplayStop});
            this.MenuReplay.Name = "MenuReplay";
            resources.ApplyResources(this.MenuReplay, "MenuReplay");
            // 
            // MenuReplayAll
            // 
            resources.ApplyResources(this.MenuReplayAll, "MenuReplayAll");
            this.MenuReplayAll.Name = "MenuReplayAll";
            this.MenuReplayAll.Click += new System.EventHandler(this.MenuReplayAll_Click);
            // 
            // MenuReplayPause
            // 
            resources.ApplyResources(this.MenuReplayPause, "MenuReplayPause");
            this.MenuReplayPause.Name = "MenuReplayPause";
            this.MenuReplayPause.Click += new System.EventHandler(this.MenuReplayPause_Click);
            // 
            // MenuReplayStop
            // 
            resources.ApplyResources(this.MenuReplayStop, "MenuReplayStop");
            this.MenuReplayStop.Name = "MenuReplayStop";
            this.MenuReplayStop.Click += new System.EventHandler(this.MenuReplayStop_Click);
            // 
            // MenuPort
            // 
            this.MenuPort.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuPortConnection,
            this.MenuPortRedirect,
            this.MenuPortScan,
            this.MenuPortReplayOption});
            this.MenuPort.Name = "MenuPort";
            resources.ApplyResources(this.MenuPort, "MenuPort");
            // 
            // MenuPortConnection
            // 
            resources.ApplyResources(this.MenuPortConnection, "MenuPortConnection");
            this.MenuPortConnection.CheckOnClick = true;
            this.MenuPortConnection.Name = "MenuPortConnection";
            this.MenuPortConnection.Click += new System.EventHandler(this.MenuPortConnection_Click);
            // 
            // MenuPortRedirect
            // 
            resources.ApplyResources(this.MenuPortRedirect, "MenuPortRedirect");
            this.MenuPortRedirect.Name = "MenuPortRedirect";
            this.MenuPortRedirect.Click += new System.EventHandler(this.MenuPortRedirect_Click);
            // 
            // MenuPortScan
            // 
            resources.ApplyResources(this.MenuPortScan, "MenuPortScan");
            this.MenuPortScan.Name = "MenuPortScan";
            this.MenuPortScan.Click += new System.EventHandler(this.MenuPortScan_Click);
            // 
            // MenuPortReplayOption
            // 
            resources.ApplyResources(this.MenuPortReplayOption, "MenuPortReplayOption");
            this.MenuPortReplayOption.Name = "MenuPortReplayOption";
            this.MenuPortReplayOption.Click += new System.EventHandler(this.replayOptionToolStripMenuItem_Click);
            // 
            // MenuView
            // 
            this.MenuView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuViewCleanAll,
            this.minimizeToTrayToolStripMenuItem,
            this.toolStripSeparator10,
            this.MenuViewCascade,
            this.MenuViewTileH,
            this.MenuViewTileV});
            this.MenuView.Name = "MenuView";
            resources.ApplyResources(this.MenuView, "MenuView");
            // 
            // MenuViewCleanAll
            // 
            resources.ApplyResources(this.MenuViewCleanAll, "MenuViewCleanAll");
            this.MenuViewCleanAll.Name = "MenuViewCleanAll";
            this.MenuViewCleanAll.Click += new System.EventHandler(this.MenuViewCleanAll_Click);
            // 
            // minimizeToTrayToolStripMenuItem
            // 
            resources.ApplyResources(this.minimizeToTrayToolStripMenuItem, "minimizeToTrayToolStripMenuItem");
            this.minimizeToTrayToolStripMenuItem.Name = "minimizeToTrayToolStripMenuItem";
            this.minimizeToTrayToolStripMenuItem.Click += new System.EventHandler(this.minimizeToTrayToolStripMenuItem_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            resources.ApplyResources(this.toolStripSeparator10, "toolStripSeparator10");
            // 
            // MenuViewCascade
            // 
            resources.ApplyResources(this.MenuViewCascade, "MenuViewCascade");
            this.MenuViewCascade.Name = "MenuViewCascade";
            this.MenuViewCascade.Click += new System.EventHandler(this.MenuViewCascade_Click);
            // 
            // MenuViewTileH
            // 
            resources.ApplyResources(this.MenuViewTileH, "MenuViewTileH");
            this.MenuViewTileH.Name = "MenuViewTileH";
            this.MenuViewTileH.Click += new System.EventHandler(this.MenuViewTileH_Click);
            // 
            // MenuViewTileV
            // 
            resources.ApplyResources(this.MenuViewTileV, "MenuViewTileV");
            this.MenuViewTileV.Name = "MenuViewTileV";
            this.MenuViewTileV.Click += new System.EventHandler(this.MenuViewTileV_Click);
            // 
            // MenuWindow
            // 
            this.MenuWindow.Name = "MenuWindow";
            resources.ApplyResources(this.MenuWindow, "MenuWindow");
            // 
            // MenuHelp
            // 
            this.MenuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuHelpHelp,
            this.MenuHelpAbout});
            this.MenuHelp.Name = "MenuHelp";
            resources.ApplyResources(this.MenuHelp, "MenuHelp");
            // 
            // MenuHelpHelp
            // 
            resources.ApplyResources(this.MenuHelpHelp, "MenuHelpHelp");
            this.MenuHelpHelp.Name = "MenuHelpHelp";
            this.MenuHelpHelp.Click += new System.EventHandler(this.MenuHelpHelp_Click);
            // 
            // MenuHelpAbout
            // 
            resources.ApplyResources(this.MenuHelpAbout, "MenuHelpAbout");
            this.MenuHelpAbout.Name = "MenuHelpAbout";
            this.MenuHelpAbout.Click += new System.EventHandler(this.MenuHelpAbout_Click);
            // 
            // openPortsDialog
            // 
            this.openPortsDialog.DefaultExt = "XML";
            this.openPortsDialog.FileName = "PortSettings.xml";
            resources.ApplyResources(this.openPortsDialog, "openPortsDialog");
            this.openPortsDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.openPortsDialog_FileOk);
            // 
            // savePortsDialog
            // 
            this.savePortsDialog.DefaultExt = "XML";
            this.savePortsDialog.FileName = "PortSettings.xml";
            resources.ApplyResources(this.savePortsDialog, "savePortsDialog");
            this.savePortsDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.savePortsDialog_FileOk);
            // 
            // openFileDialogMain
            // 
            this.openFileDialogMain.DefaultExt = "LOG";
            resources.ApplyResources(this.openFileDialogMain, "openFileDialogMain");
            this.openFileDialogMain.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialogMain_FileOk);
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // tsButtonNewSerial
            // 
            this.tsButtonNewSerial.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsButtonNewSerial, "tsButtonNewSerial");
            this.tsButtonNewSerial.Name = "tsButtonNewSerial";
            this.tsButtonNewSerial.Click += new System.EventHandler(this.tsButtonNewSerial_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // tsButtonRecordAll
            // 
            this.tsButtonRecordAll.CheckOnClick = true;
            this.tsButtonRecordAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsButtonRecordAll, "tsButtonRecordAll");
            this.tsButtonRecordAll.Name = "tsButtonRecordAll";
            this.tsButtonRecordAll.Click += new System.EventHandler(this.tsButtonRecordAll_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // tsButtonReplayAll
            // 
            this.tsButtonReplayAll.CheckOnClick = true;
            this.tsButtonReplayAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsButtonReplayAll, "tsButtonReplayAll");
            this.tsButtonReplayAll.Name = "tsButtonReplayAll";
            this.tsButtonReplayAll.Click += new System.EventHandler(this.tsButtonReplayAll_Click);
            // 
            // tsButtonPauseReplayAll
            // 
            this.tsButtonPauseReplayAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsButtonPauseReplayAll, "tsButtonPauseReplayAll");
            this.tsButtonPauseReplayAll.Name = "tsButtonPauseReplayAll";
            this.tsButtonPauseReplayAll.Click += new System.EventHandler(this.tsButtonPauseReplayAll_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // tsButtonRedirect
            // 
            this.tsButtonRedirect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsButtonRedirect, "tsButtonRedirect");
            this.tsButtonRedirect.Name = "tsButtonRedirect";
            this.tsButtonRedirect.Click += new System.EventHandler(this.tsButtonRedirect_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // tsButtonCascade
            // 
            this.tsButtonCascade.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsButtonCascade, "tsButtonCascade");
            this.tsButtonCascade.Name = "tsButtonCascade";
            this.tsButtonCascade.Click += new System.EventHandler(this.tsButtonCascade_Click);
            // 
            // tsButtonTileVertical
            // 
            this.tsButtonTileVertical.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsButtonTileVertical, "tsButtonTileVertical");
            this.tsButtonTileVertical.Name = "tsButtonTileVertical";
            this.tsButtonTileVertical.Click += new System.EventHandler(this.tsButtonTileVertical_Click);
            // 
            // tsButtonTilehorizontal
            // 
            this.tsButtonTilehorizontal.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsButtonTilehorizontal, "tsButtonTilehorizontal");
            this.tsButtonTilehorizontal.Name = "tsButtonTilehorizontal";
            this.tsButtonTilehorizontal.Click += new System.EventHandler(this.tsButtonTilehorizontal_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            // 
            // tsButtonHelp
            // 
            this.tsButtonHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsButtonHelp, "tsButtonHelp");
            this.tsButtonHelp.Name = "tsButtonHelp";
            this.tsButtonHelp.Click += new System.EventHandler(this.tsButtonHelp_Click);
            // 
            // toolStrip1
            // 
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsButtonNewSerial,
            this.toolStripSeparator4,
            this.tsButtonRecordAll,
            this.toolStripSeparator5,
            this.tsButtonReplayAll,
            this.tsButtonPauseReplayAll,
            this.toolStripSeparator6,
            this.tsButtonRedirect,
            this.toolStripSeparator3,
            this.tsButtonCascade,
            this.tsButtonTileVertical,
            this.tsButtonTilehorizontal,
            this.toolStripSeparator7,
            this.tsBusCleanAll,
            this.tsButToTray,
            this.toolStripSeparator11,
            this.tsButDisconnectAll,
            this.tsbutScanSerial,
            this.toolStripSeparator8,
            this.tsButtonHelp,
            this.butAutoStart,
            this.butReplayOptions});
            this.toolStrip1.Name = "toolStrip1";
            // 
            // tsBusCleanAll
            // 
            this.tsBusCleanAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsBusCleanAll, "tsBusCleanAll");
            this.tsBusCleanAll.Name = "tsBusCleanAll";
            this.tsBusCleanAll.Click += new System.EventHandler(this.tsBusCleanAll_Click);
            // 
            // tsButToTray
            // 
            this.tsButToTray.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsButToTray, "tsButToTray");
            this.tsButToTray.Name = "tsButToTray";
            this.tsButToTray.Click += new System.EventHandler(this.tsButToTray_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            resources.ApplyResources(this.toolStripSeparator11, "toolStripSeparator11");
            // 
            // tsButDisconnectAll
            // 
            this.tsButDisconnectAll.CheckOnClick = true;
            this.tsButDisconnectAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsButDisconnectAll, "tsButDisconnectAll");
            this.tsButDisconnectAll.Name = "tsButDisconnectAll";
            this.tsButDisconnectAll.Click += new System.EventHandler(this.tsButDisconnectAll_Click);
            // 
            // tsbutScanSerial
            // 
            this.tsbutScanSerial.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsbutScanSerial, "tsbutScanSerial");
            this.tsbutScanSerial.Name = "tsbutScanSerial";
            this.tsbutScanSerial.Click += new System.EventHandler(this.tsbutScanSerial_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
            // 
            // butAutoStart
            // 
            this.butAutoStart.CheckOnClick = true;
            this.butAutoStart.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.butAutoStart, "butAutoStart");
            this.butAutoStart.Name = "butAutoStart";
            this.butAutoStart.Click += new System.EventHandler(this.butAutoStart_Click);
            // 
            // butReplayOptions
            // 
            this.butReplayOptions.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.butReplayOptions, "butReplayOptions");
            this.butReplayOptions.Name = "butReplayOptions";
            this.butReplayOptions.Click += new System.EventHandler(this.butReplayOptions_Click);
            // 
            // niMinimizeToTray
            // 
            resources.ApplyResources(this.niMinimizeToTray, "niMinimizeToTray");
            this.niMinimizeToTray.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.niMinimizeToTray_MouseDoubleClick);
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.LocationChanged += new System.EventHandler(this.MainForm_LocationChanged);
            this.SizeChanged += new System.EventHandler(this.MainForm_SizeChanged);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		/// <summary>
		/// Creates a ResourceManager on every call and looks up the named object in the embedded
		/// IOTesterResources. ResourceManager.GetObject gives null for an unknown name.
		/// </summary>
		private Image LoadImage(String image)
		{
			// Set image
			var rm = new ResourceManager("IOTester.IOTesterResources", Assembly.GetExecutingAssembly());
			return ((Image)rm.GetObject(image));
		}
		
		#endregion

		#region Menu event handlers

		/// <summary>
		/// Closing raises MainForm_FormClosing, which runs the save-and-exit sequence through
		/// Dispose.
		/// </summary>
		private void MenuFileExit_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void MenuFileNewSerial_Click(object sender, EventArgs e)
		{
			AddNewPort();
		}

		private void MenuHelpHelp_Click(object sender, EventArgs e)
		{
			IoTesterHelp.GetInstance().SetHelpTopic(this, "IOTester");
			IoTesterHelp.GetInstance().ShowHelp(this);
		}

		private void tsButtonHelp_Click(object sender, EventArgs e)
		{
			MenuHelpHelp_Click(sender, e);
		}

		/// <summary>
		/// A new About window is created for each click and shown modally.
		/// </summary>
		private void MenuHelpAbout_Click(object sender, EventArgs e)
		{
			aboutform = new AboutForm();
			aboutform.ShowDialog();
		}

		private void MenuViewCascade_Click(object sender, EventArgs e)
		{
			LayoutMdi(MdiLayout.Cascade);
		}

		private void MenuViewTileH_Click(object sender, EventArgs e)
		{
			LayoutMdi(MdiLayout.TileHorizontal);
		}

		private void MenuViewTileV_Click(object sender, EventArgs e)
		{
			LayoutMdi(MdiLayout.TileVertical);
		}

		/// <summary>
		/// Checks the toolbar button first so it matches the open dialog. CancelRecord unchecks it
		/// and Record keeps it checked.
		/// </summary>
		private void MenuRecordAll_Click(object sender, EventArgs e)
		{
			tsButtonRecordAll.Checked = true;
			OpenRecordOptions();
		}

		/// <summary>
		/// The menu item has no CheckOnClick, so its Checked is false and the shared handler takes
		/// the stop branch.
		/// </summary>
		private void MenuRecordStopAll_Click(object sender, EventArgs e)
		{
			tsButtonRecordAll_Click(sender, e);
		}

		/// <summary>
		/// The sender is either the toolbar button, whose CheckOnClick has already flipped Checked,
		/// or a menu item. The first cast throws for a menu item and the catch reads the menu item
		/// instead. The finally block then opens the dialog when checked and stops all recording
		/// when unchecked.
		/// </summary>
		private void tsButtonRecordAll_Click(object sender, EventArgs e)
		{
			bool bCheck = false;
			try
			{
				bCheck = ((ToolStripButton)sender).Checked;
			}
			catch (Exception ) 
			{
				// This portion was added to correct the problem where the MenuViewRecordAll 
				// is used instead of the tsButtonRecordAll when pulling up a record form. 
				// The MenuViewRecordAll  has a CheckBox version instead of ToolStripButton

				bCheck = ((ToolStripMenuItem)sender).Checked;
			}
			finally
			{
				if (bCheck == true)
				{
					OpenRecordOptions();
				}
				else
				{
					// Stops recording on every port and returns both the menu and the toolbar
					// button to the start state.
					iotest.StopRecordAllPorts();
					MenuRecordAll.Enabled = true;
					MenuRecordStopAll.Enabled = false;
					tsButtonRecordAll.Image = LoadImage("tsbuttonRecord.Image");
					tsButtonRecordAll.Text = "Start Recording";
					tsButtonRecordAll.ToolTipText = "Start Recording";
					tsButtonRecordAll.Checked = false;
				}
			}
		}

		private void tsButtonCascade_Click(object sender, EventArgs e)
		{
			LayoutMdi(MdiLayout.Cascade);
		}

		private void tsButtonTileVertical_Click(object sender, EventArgs e)
		{
			LayoutMdi(MdiLayout.TileVertical);
		}

		private void tsButtonTilehorizontal_Click(object sender, EventArgs e)
		{
			LayoutMdi(MdiLayout.TileHorizontal);
		}

        private void MenuFileImportPorts_Click(object sender, EventArgs e)
        {
            openPortsDialog.ShowDialog();
        }

        /// <summary>
        /// FileOk fires only when the user confirms a file, so the import never runs on cancel.
        /// </summary>
        private void openPortsDialog_FileOk(object sender, CancelEventArgs e)
        {
            var sPath = openPortsDialog.FileName;
            iotest.ImportPortSettings(sPath);
        }

        private void MenuFileExportPorts_Click(object sender, EventArgs e)
        {
            savePortsDialog.ShowDialog();
        }

        /// <summary>
        /// Writes the current port settings to the confirmed path, like the import above.
        /// </summary>
        private void savePortsDialog_FileOk(object sender, CancelEventArgs e)
        {
            var sPath = savePortsDialog.FileName;
            iotest.ExportPortSettings(sPath);
        }

		private void MenuFileNew_Click(object sender, EventArgs e)
		{
			AddNewPort();
		}

		private void tsButtonNewSerial_Click(object sender, EventArgs e)
		{
			AddNewPort();
		}

		/// <summary>
		/// The PlayProperties dialog chooses between two modes. With ioTesterFile set, one IOTester
		/// log is replayed across all ports by IOTest. Otherwise autoPlay replays each display's
		/// own source file. In both modes, per-display replays still running are stopped first, and
		/// cancelling the dialog unchecks both controls.
		/// </summary>
		private void MenuReplayAll_Click(object sender, EventArgs e)
		{
			if (playProperties == null) playProperties = new PlayProperties();
			if (playProperties.ShowDialog() == DialogResult.OK)
			{
				// Stop fast replay, if still running..
				foreach (Display d in displays)
					try { d.StopReplayAll(); } catch (Exception) { }

				if (playProperties.ioTesterFile)
				{
					iotest.OnReplayStarted += ReplayStarted;
					tsButtonReplayAll.CheckState = CheckState.Checked;
					MenuReplayAll.CheckState = CheckState.Checked;
					foreach (Display d in displays)
						d.replayoptions.bUseRepeat = playProperties.loopAll;

					// On success the replay button becomes a stop button and the remap options are
					// enabled. On failure the check is undone and ReplayStarted is detached, since
					// the replay never began.
					if (iotest.ReplayAllPorts(playProperties.fileName, playProperties.loopAll))
					{
						tsButtonReplayAll.Image = LoadImage("tsbuttonReplayStop.Image");
						tsButtonReplayAll.Text = "Stop Replay";
						tsButtonReplayAll.ToolTipText = "Stop Replay";
						butAutoStart.Enabled = false;
						toggleRemapButton(true);
					}
					else
					{
						tsButtonReplayAll.CheckState = CheckState.Unchecked;
						iotest.OnReplayStarted -= ReplayStarted;
						toggleRemapButton(false);
					}
				}
				else
				{
					// autoPlay returns true when at least one display accepted its replay options,
					// and then the controls switch to the running state.
					if (autoPlay())
					{
						ButAutoStartSettings(true);

					}
					else
					{
						tsButtonReplayAll.CheckState = CheckState.Unchecked;
					}
					toggleRemapButton(false);
				}
			}
			else
			{
				tsButtonReplayAll.CheckState = CheckState.Unchecked;
				MenuReplayAll.CheckState = CheckState.Unchecked;
			}
		}

		/// <summary>
		/// Replays the chosen log across all ports without looping and subscribes ReplayStarted
		/// first, like the IOTester-file branch of MenuReplayAll_Click.
		/// </summary>
		private void openFileDialogMain_FileOk(object sender, CancelEventArgs e)
		{
			iotest.OnReplayStarted += ReplayStarted;
			String sPath = openFileDialogMain.FileName;
			if (iotest.ReplayAllPorts(sPath, false))
			{
				tsButtonReplayAll.Image = LoadImage("tsbuttonReplayStop.Image");
				tsButtonReplayAll.Text = "Stop Replay";
				tsButtonReplayAll.ToolTipText = "Stop Replay";
				butAutoStart.Enabled = false;
			}
			else
			{
				tsButtonReplayAll.CheckState = CheckState.Unchecked;
			}
		}

		/// <summary>
		/// Pauses through IOTest for a combined IOTester file, or display by display for
		/// per-display replay, following the mode last chosen in PlayProperties.
		/// </summary>
		private void MenuReplayPause_Click(object sender, EventArgs e)
		{
			if (playProperties.ioTesterFile)
			{
				iotest.PauseReplayAllPorts();
			}
			else
			{
				foreach (var display in displays)
					display.PauseReplayAll();
			}
		}

		private void MenuReplayStop_Click(object sender, EventArgs e)
		{
			tsButtonReplayAll_Click(sender, e);
		}

		private void tsButtonPauseReplayAll_Click(object sender, EventArgs e)
		{
			MenuReplayPause_Click(sender, e);
		}

		private void tsButtonRedirect_Click(object sender, EventArgs e)
		{
			OpenRedirectForm();
		}

		/// <summary>
		/// The null test covers the event firing before the constructor has created m_config. Any
		/// position is stored here, including off-screen ones; the constructor's bounds check
		/// handles those on the next start.
		/// </summary>
		private void MainForm_LocationChanged(object sender, EventArgs e)
		{
			if (m_config != null)
				m_config.location = Location;
		}

		private void MainForm_SizeChanged(object sender, EventArgs e)
		{
			if (m_config != null)
				m_config.size = Size;
		}

		#endregion

		/// <summary>
		/// Disposing here runs SaveSettingsAndCleanUp. Once m_bCleanedUp is set, the later close
		/// started by Application.Exit passes through.
		/// </summary>
		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (!m_bCleanedUp)
				Dispose();
		}

		/// <summary>
		/// Three startup cases. With AutoPlay set, the startup file is imported, the children are
		/// tiled and replay starts. With only a startup file, it is imported and tiled. Otherwise
		/// IOTest reopens its last ports. The file name without extension is appended to the title,
		/// for example "rig.xml" adds " - rig".
		/// </summary>
		private void MainForm_Shown(object sender, EventArgs e)
		{
			if (m_AutoPlay != null)
			{
				iotest.ImportPortSettings(m_StartupPortConfigFile);
				Text += " - " + Path.GetFileNameWithoutExtension(m_StartupPortConfigFile);
				Activate();
				LayoutMdi(MdiLayout.TileVertical);
				if (autoPlay())
				{
					ButAutoStartSettings(true);
				}
			}
			else if (m_StartupPortConfigFile != null)
			{
				iotest.ImportPortSettings(m_StartupPortConfigFile);
				Text += " - " + Path.GetFileNameWithoutExtension(m_StartupPortConfigFile);
				Activate();
				LayoutMdi(MdiLayout.TileVertical);
			}
			else
			{
				Activate();
				iotest.OpenLastPorts();
			}
		}

		/// <summary>
		/// Clicking the picture starts an external browser process with a fixed address.
		/// </summary>
		private void pictureBox1_Click(Object sender, EventArgs e)
		{
			System.Diagnostics.Process.Start("iexplore.exe", "http://www.vendor.example");
		}

		/// <summary>
		/// Empties the incoming and outgoing text of every display. The ports are not touched.
		/// </summary>
		private void tsBusCleanAll_Click(object sender, EventArgs e)
		{
			foreach (var display in displays)
			{
				display.incomingText = String.Empty;
				display.outgoingText = String.Empty;
			}
		}

		/// <summary>
		/// With no displays it returns before doing anything. Otherwise Disconnect is called on
		/// every display's port whichever way the control switches, and the check state only
		/// chooses the images and texts. The toolbar button and menu item both have CheckOnClick,
		/// and the one clicked copies its state to the other. Checked means the ports were
		/// disconnected, so the controls offer reconnect.
		/// </summary>
		private void tsButDisconnectAll_Click(object sender, EventArgs e)
		{
			if (displays.Count == 0) return;
			bool bCheck = false;
			EnableDisableAllPorts();
			try
			{
				bCheck = ((ToolStripButton)sender).Checked;
				MenuPortConnection.Checked = bCheck;
			}
			catch (Exception)
			{
				// This portion was added to correct the problem of having two 
				// widgets to control the behavior of the Disconnect and Reconnect 
				// operations.  The menu item has a CheckBox while the tool bar 
				// button has a ToolStripButton
				bCheck = ((ToolStripMenuItem)sender).Checked;
				tsButDisconnectAll.Checked = bCheck;
			}
			finally
			{
				if (bCheck == true)
				{
					tsButDisconnectAll.Image = LoadImage("tsButtonReconnect.Image");
					tsButDisconnectAll.Text = "Reconnect all ports";
					tsButDisconnectAll.ToolTipText = "Reconnect all ports";
					MenuPortConnection.Image = LoadImage("tsButtonReconnect.Image");
					MenuPortConnection.Text = "Connect";
				}
				else
				{
					tsButDisconnectAll.Image = LoadImage("tsButtonDisconnect.Image");
					tsButDisconnectAll.Text = "Disconnect all ports";
					tsButDisconnectAll.ToolTipText = "Disconnect all ports";
					MenuPortConnection.Image = LoadImage("tsButtonDisconnect.Image");
					MenuPortConnection.Text = "Disconnect";
				}
			}
		}

		/// <summary>
		/// Resolves each display's port through its portID and calls Disconnect on it.
		/// </summary>
		private void EnableDisableAllPorts()
		{
			foreach (var d in displays)
			{
				var pIndex = d.portID;
				iotest.GetPort(pIndex).Disconnect();
			}
		}

		private void mnuFileImportDb_Click(object sender, EventArgs e)
		{ }

		/// <summary>
		/// Detaches the previous RescanPorts subscription before OnClickScan attaches a new one, so
		/// the button never has two.
		/// </summary>
		private void tsbutScanSerial_Click(object sender, EventArgs e)
		{
			if (bRemoveEvents)
				tsbutScanSerial.Click -= iotest.RescanPorts;
			OnClickScan(false);
		}

		/// <summary>
		/// Fed by iotest.onEventUpdateProgress. The value must lie within the bar's
		/// Minimum..Maximum, or the setter throws ArgumentOutOfRangeException.
		/// </summary>
		private void UpdateProgressBar(int Percentage)
		{
			this.tsProgressComPort.Value = Percentage;
		}

		/// <summary>
		/// Runs when IOTest reports that the scan finished. It informs the user, resets the bar,
		/// refreshes the port flags and lets IOTest update its COM port data.
		/// </summary>
		private void DisplayWorkCompleted()
		{
			MessageBox.Show("Finished scanning serial ports", "Scan Finished");
			this.tsProgressComPort.Value = 0;
			//Update the existing serialports
			this.UpdateSerialPortCmb();
			//Update the Main IOTest form; Checks redirections data structure
			this.iotest.UpdateComPorts();
		}

		private void UpdateSerialPortCmb()
		{
			// Set the 'mine' flag of all COM-ports to false. This is needed
			// because serialports of type 'USB Serial Port' are removed by
			// the... 	
			// RescanForSerialPorts();`(in the IOTest class)
			foreach (Display d in displays)
			{
				// Displays with a null address are skipped. An address missing from the dictionary
				// is added with false, so every open display's address ends up present.
				if (d.address != null && iotest.serialPorts.ContainsKey(d.address))
					iotest.serialPorts[d.address] = false;
				else if (d.address != null)
					this.iotest.serialPorts.Add(d.address, false);

			}
		}

		/// <summary>
		/// Setting ButtonOpenNewPort makes addDisplay start the new display's threads. The port
		/// flags are refreshed before opening so that serial ports already in use are marked.
		/// </summary>
		private void AddNewPort()
		{
			iotest.ButtonOpenNewPort = true;
			//Check to prevent selecting the same serial port from the comboxbox
			//and thereby creating two seperate ports for the same serialport...
			this.UpdateSerialPortCmb();
			//Open a new port and update m_lastAdded
			if (iotest.OpenNewPort())
			{
				//Set m_lastAdded to used (ie. switch the flag in List iotest.serialPorts)
				if (m_lastAdded.address.ToLower().Contains("com") && iotest.serialPorts.ContainsKey(m_lastAdded.address))	//avoids losing track of the port when a new COM port is closed immediately
				{
					iotest.serialPorts[m_lastAdded.address] = false;	//Means serialport is available again...
				}
			}
			else
			{
				//Serialport/TcpPort couldnt be opened so the m_lastAdded display was removed by OpenNewPort() method.
				displays.Remove(m_lastAdded);	//For some reason the Display from the port is not removed here
				
			}
		}

		private void MenuPortConnection_Click(object sender, EventArgs e)
		{
			tsButDisconnectAll_Click(sender, e);
		}

		private void MenuPortRedirect_Click(object sender, EventArgs e)
		{
			OpenRedirectForm();
		}

		/// <summary>
		/// Same as the toolbar scan, with its own flag for the menu item's subscription.
		/// </summary>
		private void MenuPortScan_Click(object sender, EventArgs e)
		{
			//For now use the same scanning progress bar to report the progress of the scanning
			if (m_bRemEvPrtScn)
				MenuPortScan.Click -= iotest.RescanPorts;
			OnClickScan(true);
		}

		private void MenuViewCleanAll_Click(object sender, EventArgs e)
		{
			this.tsBusCleanAll_Click(sender, e);
		}

		/// <summary>
		/// Removing the progress and finished handlers before adding them keeps exactly one of
		/// each, however often scanning is clicked. RescanPorts is attached to the control that was
		/// clicked, and the matching flag records it for the next click.
		/// </summary>
		void OnClickScan(bool bMenu)
		{
			iotest.onEventUpdateProgress -= UpdateProgressBar;
			iotest.OnEventWorkerFinished -= DisplayWorkCompleted;
			if (bMenu)
				MenuPortScan.Click += iotest.RescanPorts;
			else
				tsbutScanSerial.Click += iotest.RescanPorts;
			iotest.onEventUpdateProgress += UpdateProgressBar;
			iotest.OnEventWorkerFinished += DisplayWorkCompleted;
			if (bMenu == true)
				m_bRemEvPrtScn = true;
			else
				bRemoveEvents = true;
		}

        private void tsButToTray_Click(object sender, EventArgs e)
        {
            this.MinimizeToTray();
        }

        /// <summary>
        /// Hides the form and shows the tray icon with a balloon tip whose timeout is 3000 ms.
        /// Double-clicking the icon restores the form and hides the icon again.
        /// </summary>
        private void MinimizeToTray()
        {
            Hide();
            niMinimizeToTray.Visible = true;
            niMinimizeToTray.BalloonTipTitle = "IOTester";
            niMinimizeToTray.BalloonTipText = "The IOTester has been minimized to the taskbar.";
            niMinimizeToTray.ShowBalloonTip(3000);
        }

        private void niMinimizeToTray_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            Show();
            WindowState = FormWindowState.Normal;
            niMinimizeToTray.Visible = false;
        }

        private void minimizeToTrayToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.MinimizeToTray();
        }

        /// <summary>
        /// Blocks the UI thread for 4.5 s while the splash thread runs, then shows the form and
        /// closes the splash. Load runs before the first display, so the window stays hidden for
        /// that time.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            Thread.Sleep(4500);

            Show();

            SplashScreenThread.CloseSplashScreen();
            Activate();
        }

		private void addPortToolStripMenuItem_Click(object sender, EventArgs e)
		{
			AddNewPort();
		}

		private void diagnosticToolStripMenuItem_Click(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// CheckOnClick has already flipped the button. When checked and no displays are open, the
		/// startup port file is imported and tiled before replay starts. When unchecked, the replay
		/// controls are reset and each display's replay is stopped.
		/// </summary>
		private void butAutoStart_Click(object sender, EventArgs e)
		{
			bool bCheck = false;
			try
			{
				bCheck = ((ToolStripButton)sender).Checked;
			}
			catch (Exception)
			{
				bCheck = ((ToolStripMenuItem)sender).Checked;
			}
			finally
			{
				if (bCheck)
				{   //load last saved Port configuration file if there are no open displays
					if (displays.Count == 0)
					{
						iotest.ImportPortSettings(m_StartupPortConfigFile);
						Text += " - " + Path.GetFileNameWithoutExtension(m_StartupPortConfigFile);
						Activate();
						LayoutMdi(MdiLayout.TileVertical);
					}
					// Play here
					if (autoPlay())
					{
						ButAutoStartSettings(true);
					}
				}
				else
				{
					ButAutoStartSettings(false);
					// Stop fast replay, if still running
					foreach (Display d in displays)
						try { d.StopReplayAll(); } catch (Exception) { }

				}
			}
		}
		/// <summary>
		/// Starts per-display replay and counts in iotest.Replaying the displays whose source file
		/// exists. Each counted display's port gets decrFileCount, which counts down to the end. x
		/// counts displays whose setup threw, and their file names are listed in one message. The
		/// result is x &lt; displays.Count: three displays with one failure gives true, and zero
		/// displays gives false. The finally block leaves the auto-start button checked either way.
		/// </summary>
		private bool autoPlay()
		{
            uint x = 0;
            String errorMessage = "Cannot play the following file(s):" + Environment.NewLine;
			//Stop all manual replays before replayAll
			foreach (Display d in displays)
				try { d.StopReplayAll(); }
				catch (Exception) { }
			try
			{
				// Set replaying port count to 0
				iotest.Replaying = 0;
				if (playProperties == null)
				{
					playProperties = new PlayProperties();
					playProperties.loopAll = false;
				}
				foreach (Port port in iotest.ports)
				{
		            // Handlers left from an earlier run are removed. A port is subscribed to
		            // decrFileCount below only when its display has a replay file.
		            port.OnDecrReplayFileCount -= decrFileCount;
				}
				// bQuit is true when either AutoPlay or AutoExit was given and is passed on to the
				// display's replay options. A display without an existing source file is neither
				// counted nor subscribed.
				foreach (Display display in displays)
				{
                    try
                    {
                        display.replayoptions.bPressedPlay = true;
                        display.replayoptions.bUseRepeat = playProperties.loopAll;

                        bool bQuit = ((m_AutoPlay != null) || (m_AutoExit != null)) ? true : false;
                        display.OpenReplayOptions(bQuit);
                        if (!string.IsNullOrEmpty(display.replayoptions.sSourceFile) && File.Exists(display.replayoptions.sSourceFile))
                        {
                            var n = iotest.Replaying;
                            n++;
                            iotest.Replaying = n;
                            iotest.GetPort(display.portID).OnDecrReplayFileCount += decrFileCount;
                        }
                    }
                    catch (Exception)
                    {
                        x++;
                        errorMessage += display.replayoptions.sSourceFile + Environment.NewLine;
                    }
				}
			}
			catch (Exception)
			{ }
			finally
			{
				butAutoStart.Checked = true;
			}

            // Errormessage
            if (x > 0)
            {
                MessageBox.Show(errorMessage);
            }

            return (x < displays.Count);
		}

		private void ButAutoStartSettings(bool bPlay)
		{
			if (bPlay == true)
			{
                tsButtonPauseReplayAll.Enabled = true;
				MenuReplayPause.Enabled = true;
				MenuReplayStop.Enabled = true;
				tsButtonReplayAll.Image = LoadImage("tsbuttonReplayStop.Image");
				tsButtonReplayAll.Text = "Stop Replay";
				tsButtonReplayAll.ToolTipText = "Stop Replay";
				tsButtonReplayAll.CheckState = CheckState.Checked;
				MenuReplayAll.CheckState = CheckState.Checked;
			}
			else
			{
				MenuReplayPause.Enabled = false;
				MenuReplayStop.Enabled = false;
                tsButtonPauseReplayAll.Enabled = false;
				tsButtonReplayAll.CheckState = CheckState.Unchecked;
				MenuReplayAll.CheckState = CheckState.Unchecked;
			}
		}

        /// <summary>
        /// Raised once per port when its replay file ends. The counter drops only while positive,
        /// and the handler detaches so each port counts once. At zero, replay is stopped, and with
        /// AutoExit set Close is posted through BeginInvoke so it runs on the UI thread after this
        /// handler returns. Example: two files go 2→1, then 1→0 and stop.
        /// </summary>
        private void decrFileCount(Port p)
        {
            if (iotest.Replaying > 0)
            {
                iotest.Replaying--;
                p.OnDecrReplayFileCount -= this.decrFileCount;
            }
            if (0 == iotest.Replaying)
            {
                stopReplay();
                if (m_AutoExit != null)
                    BeginInvoke(new MethodInvoker(Close));
                    
            }
        }

		/// <summary>
		/// Passes IOTest's current remap, recorded port ids and port info to the remap dialog. Only
		/// on OK are the dialog's values assigned back to IOTest. Nothing happens when IOTest has
		/// no remap form.
		/// </summary>
		private void butReplayOptions_Click(object sender, EventArgs e)
		{
			int[] remap = iotest.LastRemap;
			if (iotest.remapForm != null)
			{
				iotest.remapForm.remap = remap;
				iotest.remapForm.recordedPortIds = iotest.RecordedPortIds;
				iotest.remapForm.portinfo = iotest.RecordedPortInfo;
				var dlg = iotest.remapForm.ShowDialog();
				if (dlg == DialogResult.OK)
				{
					iotest.LastRemap = iotest.remapForm.remap;
					iotest.RecordedPortIds = iotest.remapForm.recordedPortIds;
					iotest.RecordedPortInfo = iotest.remapForm.portinfo;
				}
			}
		}

		/// <summary>
		/// Keeps the toolbar button and the menu item in step. They are enabled after a successful
		/// IOTester-file replay, disabled otherwise, and IOTest can also switch them through
		/// OnToggleRemapButton.
		/// </summary>
		public void toggleRemapButton(bool bEnable) 
		{
			butReplayOptions.Enabled = bEnable;
			MenuPortReplayOption.Enabled = bEnable;
		}

		/// <summary>
		/// The null sender and args are never read by butReplayOptions_Click.
		/// </summary>
		private void replayOptionToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.butReplayOptions_Click(null, null);
		}

	}
}
