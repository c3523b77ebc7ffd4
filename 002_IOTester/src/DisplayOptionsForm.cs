/*
 * Lets the user choose which parts of a message line are shown (time tag, port ID, length,
 * content), how content is shown (ASCII, binary or hex), and a font and color for each part, then
 * reports the choice through two events. The state lives in the options list of flag strings plus
 * four font fields and four color fields. Checkbox and radio handlers add or remove flags and call
 * UpdateExample after every change. A caller seeds the form with SetParameters, then listens for
 * OnApplyOptions (raised by OK) or OnCancelOptions (raised by Cancel or Escape).
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace IOTester
{
	public partial class DisplayOptionsForm : Form
	{
		public delegate void cancelOptionsHandler();

		private cancelOptionsHandler cancelOptionsDelegate;

		public event cancelOptionsHandler OnCancelOptions
		{
			// Lock-free add: combines the new handler into a snapshot and retries whenever another
			// thread changed the field between the read and the CompareExchange, so no concurrent
			// subscription is lost.
			add
			{
				cancelOptionsHandler cancelOptionsHandler = this.cancelOptionsDelegate;
				cancelOptionsHandler cancelOptionsHandler2;
				do
				{
					cancelOptionsHandler2 = cancelOptionsHandler;
					cancelOptionsHandler = Interlocked.CompareExchange<cancelOptionsHandler>(ref this.cancelOptionsDelegate, (cancelOptionsHandler)global::System.Delegate.Combine(cancelOptionsHandler2, value), cancelOptionsHandler);
				}
				while (cancelOptionsHandler != cancelOptionsHandler2);
			}
			// Same retry loop as add, using Delegate.Remove on the snapshot.
			remove
			{
				cancelOptionsHandler cancelOptionsHandler = this.cancelOptionsDelegate;
				cancelOptionsHandler cancelOptionsHandler2;
				do
				{
					cancelOptionsHandler2 = cancelOptionsHandler;
					cancelOptionsHandler = Interlocked.CompareExchange<cancelOptionsHandler>(ref this.cancelOptionsDelegate, (cancelOptionsHandler)global::System.Delegate.Remove(cancelOptionsHandler2, value), cancelOptionsHandler);
				}
				while (cancelOptionsHandler != cancelOptionsHandler2);
			}
		}

		protected void raise_OnCancelOptions()
		{
			// Reading the field once into a local means an unsubscribe between the null check and
			// the call cannot leave a null delegate to invoke.
			cancelOptionsHandler handler = this.cancelOptionsDelegate;
			if (handler != null)
			{
				handler();
			}
		}

		/// <summary>
		/// Fonts come first and colors after, each in time, port, length, content order;
		/// SetParameters instead interleaves font and color per part.
		/// </summary>
		public delegate void applyOptionsHandler(List<string> options, Font ftime, Font fport, Font flength, Font fcontent, Color ctime, Color cport, Color clength, Color ccontent);

		private applyOptionsHandler applyOptionsDelegate;

		/// <summary>
		/// Uses the same CompareExchange retry pattern as OnCancelOptions.
		/// </summary>
		public event applyOptionsHandler OnApplyOptions
		{
			add
			{
				applyOptionsHandler applyOptionsHandler = this.applyOptionsDelegate;
				applyOptionsHandler applyOptionsHandler2;
				do
				{
					applyOptionsHandler2 = applyOptionsHandler;
					applyOptionsHandler = Interlocked.CompareExchange<applyOptionsHandler>(ref this.applyOptionsDelegate, (applyOptionsHandler)global::System.Delegate.Combine(applyOptionsHandler2, value), applyOptionsHandler);
				}
				while (applyOptionsHandler != applyOptionsHandler2);
			}
			remove
			{
				applyOptionsHandler applyOptionsHandler = this.applyOptionsDelegate;
				applyOptionsHandler applyOptionsHandler2;
				do
				{
					applyOptionsHandler2 = applyOptionsHandler;
					applyOptionsHandler = Interlocked.CompareExchange<applyOptionsHandler>(ref this.applyOptionsDelegate, (applyOptionsHandler)global::System.Delegate.Remove(applyOptionsHandler2, value), applyOptionsHandler);
				}
				while (applyOptionsHandler != applyOptionsHandler2);
			}
		}

		protected void raise_OnApplyOptions(List<string> value0, Font value1, Font value2, Font value3, Font value4, Color value5, Color value6, Color value7, Color value8)
		{
			applyOptionsHandler handler = this.applyOptionsDelegate;
			if (handler != null)
			{
				handler(value0, value1, value2, value3, value4, value5, value6, value7, value8);
			}
		}

		public IOMessage message;

		public Point PrevLocation;

		/// <summary>
		/// Holds zero or more of TimeTag, PortID, Length, Content, plus the data format flag ASCII,
		/// Binary or Hex; the control handlers keep it in step with the controls through Add and
		/// Remove.
		/// </summary>
		public List<string> options;

		public Color TimeTagColor;

		public Color PortIDColor;

		public Color LengthColor;

		public Color ContentColor;

		public Font TimeTagFont;

		public Font PortIDFont;

		public Font LengthFont;

		public Font ContentFont;

		protected ColorDialog colorDialogContent;

		private Label lblTitle;

		private GroupBox gboxParameters;

		private Button btnOK;

		private Button btnCancel;

		private Button btnHelp;

		private GroupBox gboxExample;

		public GroupBox gbData;

		private Button btnColorTime;

		private Button btnFontTime;

		private FontDialog fontDialog;

		public FontDialog fontDialogTime;

		public FontDialog fontDialogPort;

		public FontDialog fontDialogLength;

		public FontDialog fontDialogContent;

		private Button btnColorContent;

		private Button btnFontContent;

		private Button btnColorLength;

		private Button btnFontLength;

		private Button btnColorID;

		private Button btnFontID;

		public CheckBox chkLength;

		public CheckBox chkContent;

		public CheckBox chkPortID;

		public CheckBox chkTimeTag;

		private ColorDialog colorDialog;

		public ColorDialog colorDialogTime;

		public ColorDialog colorDialogPort;

		public ColorDialog colorDialogLength;

		public RadioButton rbHex;

		public RadioButton rbBinary;

		public RadioButton rbASCII;

		public RichTextBox rtbExample;

		private Container components;

		public DisplayOptionsForm()
		{
			try
			{
				// Sample message that the preview is built from.
				this.message = new IOMessage(1, new byte[]
				{
					84,
					101,
					115,
					116,
					32,
					49,
					50,
					51
				});
				this.PortIDColor = (this.TimeTagColor = (this.LengthColor = (this.ContentColor = System.Drawing.Color.Black)));
				// Seeded with Content and ASCII because InitializeComponent checks those two
				// controls before attaching their CheckedChanged handlers, so no handler adds
				// these flags.
				List<string> list = new List<string>();
				this.options = list;
				list.Add("Content");
				this.options.Add("ASCII");
				this.InitializeComponent();
				// Must follow InitializeComponent, since rtbExample exists only after it; all four
				// parts start with the same font object.
				this.TimeTagFont = this.rtbExample.SelectionFont;
				this.PortIDFont = this.rtbExample.SelectionFont;
				this.LengthFont = this.rtbExample.SelectionFont;
				this.ContentFont = this.rtbExample.SelectionFont;
				this.PrevLocation = default(global::System.Drawing.Point);
				this.UpdateExample();
			}
			catch
			{
				// Releases whatever InitializeComponent already created before the exception
				// propagates.
				base.Dispose(true);
				throw;
			}
		}

		/// <summary>
		/// Copies the caller's flags, fonts and colors in, syncs the controls, then rebuilds the
		/// preview. The fonts and colors are stored before any control changes, so the
		/// UpdateExample calls made by the handlers already use the new values.
		/// </summary>
		public void SetParameters(List<string> options, Font TimeTagFont, Color TimeTagColor, Font PortIDFont, Color PortIDColor, Font LengthFont, Color LengthColor, Font ContentFont, Color ContentColor)
		{
			this.options.Clear();
			using (List<string>.Enumerator enumerator = options.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string item = enumerator.Current;
					this.options.Add(item);
				}
			}
			this.TimeTagColor = TimeTagColor;
			this.PortIDColor = PortIDColor;
			this.LengthColor = LengthColor;
			this.ContentColor = ContentColor;
			this.TimeTagFont = TimeTagFont;
			this.PortIDFont = PortIDFont;
			this.LengthFont = LengthFont;
			this.ContentFont = ContentFont;
			// Changing Checked raises CheckedChanged, and those handlers add or remove flags in
			// this.options; checking a radio button also unchecks its siblings, which fires their
			// handlers too.
			if (options.Contains("TimeTag"))
			{
				this.chkTimeTag.Checked = true;
			}
			else
			{
				this.chkTimeTag.Checked = false;
			}
			if (options.Contains("PortID"))
			{
				this.chkPortID.Checked = true;
			}
			else
			{
				this.chkPortID.Checked = false;
			}
			if (options.Contains("Length"))
			{
				this.chkLength.Checked = true;
			}
			else
			{
				this.chkLength.Checked = false;
			}
			if (options.Contains("Content"))
			{
				this.chkContent.Checked = true;
			}
			else
			{
				this.chkContent.Checked = false;
			}
			if (options.Contains("ASCII"))
			{
				this.rbASCII.Checked = true;
			}
			else
			{
				this.rbASCII.Checked = false;
			}
			if (options.Contains("Binary"))
			{
				this.rbBinary.Checked = true;
			}
			else
			{
				this.rbBinary.Checked = false;
			}
			if (options.Contains("Hex"))
			{
				this.rbHex.Checked = true;
			}
			else
			{
				this.rbHex.Checked = false;
			}
			// Discards the handlers' edits. For example, if the copied list already holds TimeTag
			// and chkTimeTag was unchecked, checking it adds a second TimeTag; this reset leaves
			// exactly the caller's list.
			this.options.Clear();
			this.options.AddRange(options);
			this.UpdateExample();
		}

		/// <summary>
		/// Returns two uppercase hex digits and a space for each byte. For example, 200 gives
		/// 200/16 = 12 → 'C' and 200%16 = 8 → '8', so "C8 ". An empty array gives "", and non-empty
		/// output always ends with a space.
		/// </summary>
		public string BytesToHex(byte[] bytes)
		{
			char[] array = new char[]
			{
				'0',
				'1',
				'2',
				'3',
				'4',
				'5',
				'6',
				'7',
				'8',
				'9',
				'A',
				'B',
				'C',
				'D',
				'E',
				'F'
			};
			string text = "";
			for (int i = 0; i < bytes.Length; i++)
			{
				byte value = bytes[i];
				// High nibble, 0–15, used to index the digit table; the next line takes the low
				// nibble.
				int num = (int)(Convert.ToInt16(value) / 16);
				int num2 = (int)(Convert.ToInt16(value) % 16);
				text = text + Convert.ToChar((int)array[num]) + Convert.ToChar((int)array[num2]);
				text += " ";
			}
			return text;
		}

		/// <summary>
		/// Writes eight 0/1 digits per byte, most significant bit first, each byte followed by a
		/// space. For example, 5 divides to 0 for 128 down to 8, then 1 for 4 (remainder 1), 0 for
		/// 2 and 1 for 1, giving "00000101 ".
		/// </summary>
		public string BytesToBits(byte[] bytes)
		{
			int[] array = new int[]
			{
				128,
				64,
				32,
				16,
				8,
				4,
				2,
				1
			};
			string text = "";
			for (int i = 0; i < bytes.Length; i++)
			{
				int num = (int)Convert.ToInt16(bytes[i]);
				for (int j = 0; j < 8; j++)
				{
					// The quotient is 0 or 1 because num is already reduced below twice this place
					// value.
					int num2 = num / array[j];
					text += num2.ToString();
					num %= array[j];
				}
				text += " ";
			}
			return text;
		}

		/// <summary>
		/// The base dispose runs in finally, so the form is released even if disposing components
		/// throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					Container container = this.components;
					if (container != null)
					{
						container.Dispose();
					}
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

		/// <summary>
		/// Builds and lays out the controls. The time, port and length Font and Color buttons start
		/// disabled to match their unchecked boxes, while the content buttons start enabled. Equal
		/// minimum and maximum sizes keep the window at a fixed size.
		/// </summary>
		protected void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(DisplayOptionsForm));
			this.lblTitle = new Label();
			this.gboxParameters = new GroupBox();
			this.btnColorContent = new Button();
			this.btnFontContent = new Button();
			this.btnColorLength = new Button();
			this.btnFontLength = new Button();
			this.btnColorID = new Button();
			this.btnFontID = new Button();
			this.btnColorTime = new Button();
			this.btnFontTime = new Button();
			this.chkLength = new CheckBox();
			this.chkContent = new CheckBox();
			this.chkPortID = new CheckBox();
			this.chkTimeTag = new CheckBox();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.btnHelp = new Button();
			this.gboxExample = new GroupBox();
			this.rtbExample = new RichTextBox();
			this.fontDialogTime = new FontDialog();
			this.fontDialogPort = new FontDialog();
			this.fontDialogLength = new FontDialog();
			this.fontDialogContent = new FontDialog();
			this.colorDialogTime = new ColorDialog();
			this.colorDialogPort = new ColorDialog();
			this.colorDialogLength = new ColorDialog();
			this.colorDialogContent = new ColorDialog();
			this.gbData = new GroupBox();
			this.rbHex = new RadioButton();
			this.rbBinary = new RadioButton();
			this.rbASCII = new RadioButton();
			this.gboxParameters.SuspendLayout();
			this.gboxExample.SuspendLayout();
			this.gbData.SuspendLayout();
			base.SuspendLayout();
			this.lblTitle.AutoSize = true;
			this.lblTitle.Location = new global::System.Drawing.Point(6, 6);
			this.lblTitle.Margin = new Padding(2, 0, 2, 0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new global::System.Drawing.Size(227, 13);
			this.lblTitle.TabIndex = 1;
			this.lblTitle.Text = "Display options for incoming and outgoing data";
			this.gboxParameters.Controls.Add(this.btnColorContent);
			this.gboxParameters.Controls.Add(this.btnFontContent);
			this.gboxParameters.Controls.Add(this.btnColorLength);
			this.gboxParameters.Controls.Add(this.btnFontLength);
			this.gboxParameters.Controls.Add(this.btnColorID);
			this.gboxParameters.Controls.Add(this.btnFontID);
			this.gboxParameters.Controls.Add(this.btnColorTime);
			this.gboxParameters.Controls.Add(this.btnFontTime);
			this.gboxParameters.Controls.Add(this.chkLength);
			this.gboxParameters.Controls.Add(this.chkContent);
			this.gboxParameters.Controls.Add(this.chkPortID);
			this.gboxParameters.Controls.Add(this.chkTimeTag);
			this.gboxParameters.Location = new global::System.Drawing.Point(6, 32);
			this.gboxParameters.Margin = new Padding(2);
			this.gboxParameters.Name = "gboxParameters";
			this.gboxParameters.Padding = new Padding(2);
			this.gboxParameters.Size = new global::System.Drawing.Size(276, 122);
			this.gboxParameters.TabIndex = 10;
			this.gboxParameters.TabStop = false;
			this.gboxParameters.Text = "Parameters";
			this.btnColorContent.Location = new global::System.Drawing.Point(184, 92);
			this.btnColorContent.Margin = new Padding(2);
			this.btnColorContent.Name = "btnColorContent";
			this.btnColorContent.Size = new global::System.Drawing.Size(80, 20);
			this.btnColorContent.TabIndex = 22;
			this.btnColorContent.Text = "Color";
			this.btnColorContent.UseVisualStyleBackColor = true;
			this.btnColorContent.Click += new global::System.EventHandler(this.btnColorContent_Click);
			this.btnFontContent.Location = new global::System.Drawing.Point(98, 92);
			this.btnFontContent.Margin = new Padding(2);
			this.btnFontContent.Name = "btnFontContent";
			this.btnFontContent.Size = new global::System.Drawing.Size(80, 20);
			this.btnFontContent.TabIndex = 21;
			this.btnFontContent.Text = "Font";
			this.btnFontContent.UseVisualStyleBackColor = true;
			this.btnFontContent.Click += new global::System.EventHandler(this.btnFontContent_Click);
			this.btnColorLength.Enabled = false;
			this.btnColorLength.Location = new global::System.Drawing.Point(184, 70);
			this.btnColorLength.Margin = new Padding(2);
			this.btnColorLength.Name = "btnColorLength";
			this.btnColorLength.Size = new global::System.Drawing.Size(80, 20);
			this.btnColorLength.TabIndex = 19;
			this.btnColorLength.Text = "Color";
			this.btnColorLength.UseVisualStyleBackColor = true;
			this.btnColorLength.Click += new global::System.EventHandler(this.btnColorLength_Click);
			this.btnFontLength.Enabled = false;
			this.btnFontLength.Location = new global::System.Drawing.Point(98, 68);
			this.btnFontLength.Margin = new Padding(2);
			this.btnFontLength.Name = "btnFontLength";
			this.btnFontLength.Size = new global::System.Drawing.Size(80, 20);
			this.btnFontLength.TabIndex = 18;
			this.btnFontLength.Text = "Font";
			this.btnFontLength.UseVisualStyleBackColor = true;
			this.btnFontLength.Click += new global::System.EventHandler(this.btnFontLength_Click);
			this.btnColorID.Enabled = false;
			this.btnColorID.Location = new global::System.Drawing.Point(184, 44);
			this.btnColorID.Margin = new Padding(2);
			this.btnColorID.Name = "btnColorID";
			this.btnColorID.Size = new global::System.Drawing.Size(80, 20);
			this.btnColorID.TabIndex = 16;
			this.btnColorID.Text = "Color";
			this.btnColorID.UseVisualStyleBackColor = true;
			this.btnColorID.Click += new global::System.EventHandler(this.btnColorID_Click);
			this.btnFontID.Enabled = false;
			this.btnFontID.Location = new global::System.Drawing.Point(98, 44);
			this.btnFontID.Margin = new Padding(2);
			this.btnFontID.Name = "btnFontID";
			this.btnFontID.Size = new global::System.Drawing.Size(80, 20);
			this.btnFontID.TabIndex = 15;
			this.btnFontID.Text = "Font";
			this.btnFontID.UseVisualStyleBackColor = true;
			this.btnFontID.Click += new global::System.EventHandler(this.btnFontID_Click);
			this.btnColorTime.Enabled = false;
			this.btnColorTime.Location = new global::System.Drawing.Point(184, 20);
			this.btnColorTime.Margin = new Padding(2);
			this.btnColorTime.Name = "btnColorTime";
			this.btnColorTime.Size = new global::System.Drawing.Size(80, 20);
			this.btnColorTime.TabIndex = 13;
			this.btnColorTime.Text = "Color";
			this.btnColorTime.UseVisualStyleBackColor = true;
			this.btnColorTime.Click += new global::System.EventHandler(this.btnColorTime_Click);
			this.btnFontTime.Enabled = false;
			this.btnFontTime.Location = new global::System.Drawing.Point(98, 20);
			this.btnFontTime.Margin = new Padding(2);
			this.btnFontTime.Name = "btnFontTime";
			this.btnFontTime.Size = new global::System.Drawing.Size(80, 20);
			this.btnFontTime.TabIndex = 12;
			this.btnFontTime.Text = "Font";
			this.btnFontTime.UseVisualStyleBackColor = true;
			this.btnFontTime.Click += new global::System.EventHandler(this.btnFontTime_Click);
			this.chkLength.AutoSize = true;
			this.chkLength.Location = new global::System.Drawing.Point(12, 70);
			this.chkLength.Margin = new Padding(2);
			this.chkLength.Name = "chkLength";
			this.chkLength.Size = new global::System.Drawing.Size(59, 17);
			this.chkLength.TabIndex = 17;
			this.chkLength.Text = "Length";
			this.chkLength.UseVisualStyleBackColor = true;
			this.chkLength.CheckedChanged += new global::System.EventHandler(this.chkLength_CheckedChanged);
			this.chkContent.AutoSize = true;
			this.chkContent.Checked = true;
			this.chkContent.CheckState = CheckState.Checked;
			this.chkContent.Location = new global::System.Drawing.Point(12, 94);
			this.chkContent.Margin = new Padding(2);
			this.chkContent.Name = "chkContent";
			this.chkContent.Size = new global::System.Drawing.Size(63, 17);
			this.chkContent.TabIndex = 20;
			this.chkContent.Text = "Content";
			this.chkContent.UseVisualStyleBackColor = true;
			this.chkContent.CheckedChanged += new global::System.EventHandler(this.chkContent_CheckedChanged);
			this.chkPortID.AutoSize = true;
			this.chkPortID.Location = new global::System.Drawing.Point(12, 46);
			this.chkPortID.Margin = new Padding(2);
			this.chkPortID.Name = "chkPortID";
			this.chkPortID.Size = new global::System.Drawing.Size(59, 17);
			this.chkPortID.TabIndex = 14;
			this.chkPortID.Text = "Port ID";
			this.chkPortID.UseVisualStyleBackColor = true;
			this.chkPortID.CheckedChanged += new global::System.EventHandler(this.chkPortID_CheckedChanged);
			this.chkTimeTag.AutoSize = true;
			this.chkTimeTag.Location = new global::System.Drawing.Point(12, 22);
			this.chkTimeTag.Margin = new Padding(2);
			this.chkTimeTag.Name = "chkTimeTag";
			this.chkTimeTag.Size = new global::System.Drawing.Size(67, 17);
			this.chkTimeTag.TabIndex = 11;
			this.chkTimeTag.Text = "Time tag";
			this.chkTimeTag.UseVisualStyleBackColor = true;
			this.chkTimeTag.CheckedChanged += new global::System.EventHandler(this.chkTimeTag_CheckedChanged);
			this.btnOK.Location = new global::System.Drawing.Point(18, 296);
			this.btnOK.Margin = new Padding(2);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new global::System.Drawing.Size(80, 24);
			this.btnOK.TabIndex = 50;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new global::System.EventHandler(this.btnOK_Click);
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new global::System.Drawing.Point(104, 296);
			this.btnCancel.Margin = new Padding(2);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new global::System.Drawing.Size(80, 24);
			this.btnCancel.TabIndex = 51;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new global::System.EventHandler(this.btnCancel_Click);
			this.btnHelp.Location = new global::System.Drawing.Point(190, 297);
			this.btnHelp.Margin = new Padding(2);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new global::System.Drawing.Size(80, 24);
			this.btnHelp.TabIndex = 52;
			this.btnHelp.Text = "Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new global::System.EventHandler(this.btnHelp_Click);
			this.gboxExample.Controls.Add(this.rtbExample);
			this.gboxExample.Location = new global::System.Drawing.Point(6, 216);
			this.gboxExample.Margin = new Padding(2);
			this.gboxExample.Name = "gboxExample";
			this.gboxExample.Padding = new Padding(2);
			this.gboxExample.Size = new global::System.Drawing.Size(276, 74);
			this.gboxExample.TabIndex = 40;
			this.gboxExample.TabStop = false;
			this.gboxExample.Text = "Example";
			this.rtbExample.BackColor = SystemColors.MenuBar;
			this.rtbExample.BorderStyle = BorderStyle.None;
			this.rtbExample.Location = new global::System.Drawing.Point(12, 22);
			this.rtbExample.Margin = new Padding(2);
			this.rtbExample.Name = "rtbExample";
			this.rtbExample.ReadOnly = true;
			this.rtbExample.Size = new global::System.Drawing.Size(252, 44);
			this.rtbExample.TabIndex = 41;
			this.rtbExample.Text = "";
			this.gbData.Controls.Add(this.rbHex);
			this.gbData.Controls.Add(this.rbBinary);
			this.gbData.Controls.Add(this.rbASCII);
			this.gbData.Location = new global::System.Drawing.Point(6, 160);
			this.gbData.Margin = new Padding(2);
			this.gbData.Name = "gbData";
			this.gbData.Padding = new Padding(2);
			this.gbData.Size = new global::System.Drawing.Size(276, 50);
			this.gbData.TabIndex = 30;
			this.gbData.TabStop = false;
			this.gbData.Text = "Display Data";
			this.rbHex.AutoSize = true;
			this.rbHex.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.rbHex.Location = new global::System.Drawing.Point(184, 22);
			this.rbHex.Margin = new Padding(2);
			this.rbHex.Name = "rbHex";
			this.rbHex.Size = new global::System.Drawing.Size(86, 17);
			this.rbHex.TabIndex = 33;
			this.rbHex.TabStop = true;
			this.rbHex.Text = "Hexadecimal";
			this.rbHex.UseVisualStyleBackColor = true;
			this.rbHex.CheckedChanged += new global::System.EventHandler(this.rbHex_CheckedChanged);
			this.rbBinary.AutoSize = true;
			this.rbBinary.Location = new global::System.Drawing.Point(98, 22);
			this.rbBinary.Margin = new Padding(2);
			this.rbBinary.Name = "rbBinary";
			this.rbBinary.Size = new global::System.Drawing.Size(54, 17);
			this.rbBinary.TabIndex = 32;
			this.rbBinary.TabStop = true;
			this.rbBinary.Text = "Binary";
			this.rbBinary.UseVisualStyleBackColor = true;
			this.rbBinary.CheckedChanged += new global::System.EventHandler(this.rbBinary_CheckedChanged);
			this.rbASCII.AutoSize = true;
			this.rbASCII.Checked = true;
			this.rbASCII.Location = new global::System.Drawing.Point(12, 22);
			this.rbASCII.Margin = new Padding(2);
			this.rbASCII.Name = "rbASCII";
			this.rbASCII.Size = new global::System.Drawing.Size(52, 17);
			this.rbASCII.TabIndex = 31;
			this.rbASCII.TabStop = true;
			this.rbASCII.Text = "ASCII";
			this.rbASCII.UseVisualStyleBackColor = true;
			this.rbASCII.CheckedChanged += new global::System.EventHandler(this.rbASCII_CheckedChanged);
			this.AcceptButton = this.btnOK;
			base.AutoScaleDimensions = new global::System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			base.ClientSize = new global::System.Drawing.Size(288, 326);
			base.Controls.Add(this.gbData);
			base.Controls.Add(this.gboxExample);
			base.Controls.Add(this.btnHelp);
			base.Controls.Add(this.btnCancel);
			base.Controls.Add(this.btnOK);
			base.Controls.Add(this.gboxParameters);
			base.Controls.Add(this.lblTitle);
			base.Icon = (global::System.Drawing.Icon)componentResourceManager.GetObject("$this.Icon");
			base.Margin = new Padding(2);
			base.MaximumSize = new global::System.Drawing.Size(304, 364);
			base.MinimumSize = new global::System.Drawing.Size(304, 364);
			base.Name = "DisplayOptionsForm";
			base.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Display options";
			base.KeyPress += new global::System.Windows.Forms.KeyPressEventHandler(this.DisplayOptionsForm_KeyPress);
			this.gboxParameters.ResumeLayout(false);
			this.gboxParameters.PerformLayout();
			this.gboxExample.ResumeLayout(false);
			this.gbData.ResumeLayout(false);
			this.gbData.PerformLayout();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		/// <summary>
		/// Each part checkbox enables or disables that part's Font and Color buttons, toggles its
		/// flag and refreshes the preview; the next three handlers repeat this for port ID, length
		/// and content.
		/// </summary>
		private void chkTimeTag_CheckedChanged(object sender, EventArgs e)
		{
			if (this.chkTimeTag.Checked)
			{
				this.btnFontTime.Enabled = true;
				this.btnColorTime.Enabled = true;
				this.options.Add("TimeTag");
				this.UpdateExample();
				return;
			}
			this.btnFontTime.Enabled = false;
			this.btnColorTime.Enabled = false;
			this.options.Remove("TimeTag");
			this.UpdateExample();
		}

		private void chkPortID_CheckedChanged(object sender, EventArgs e)
		{
			if (this.chkPortID.Checked)
			{
				this.btnFontID.Enabled = true;
				this.btnColorID.Enabled = true;
				this.options.Add("PortID");
				this.UpdateExample();
				return;
			}
			this.btnFontID.Enabled = false;
			this.btnColorID.Enabled = false;
			this.options.Remove("PortID");
			this.UpdateExample();
		}

		private void chkLength_CheckedChanged(object sender, EventArgs e)
		{
			if (this.chkLength.Checked)
			{
				this.btnFontLength.Enabled = true;
				this.btnColorLength.Enabled = true;
				this.options.Add("Length");
				this.UpdateExample();
				return;
			}
			this.btnFontLength.Enabled = false;
			this.btnColorLength.Enabled = false;
			this.options.Remove("Length");
			this.UpdateExample();
		}

		private void chkContent_CheckedChanged(object sender, EventArgs e)
		{
			if (this.chkContent.Checked)
			{
				this.btnFontContent.Enabled = true;
				this.btnColorContent.Enabled = true;
				this.options.Add("Content");
				this.UpdateExample();
				return;
			}
			this.btnFontContent.Enabled = false;
			this.btnColorContent.Enabled = false;
			this.options.Remove("Content");
			this.UpdateExample();
		}

		/// <summary>
		/// On OK the dialog's font replaces the part's font. The preview is refreshed even when the
		/// dialog is cancelled. The other font and color buttons follow the same pattern.
		/// </summary>
		private void btnFontTime_Click(object sender, EventArgs e)
		{
			if (this.fontDialogTime.ShowDialog() == DialogResult.OK)
			{
				this.TimeTagFont = this.fontDialogTime.Font;
			}
			this.UpdateExample();
		}

		private void btnFontID_Click(object sender, EventArgs e)
		{
			if (this.fontDialogPort.ShowDialog() == DialogResult.OK)
			{
				this.PortIDFont = this.fontDialogPort.Font;
			}
			this.UpdateExample();
		}

		private void btnFontLength_Click(object sender, EventArgs e)
		{
			if (this.fontDialogLength.ShowDialog() == DialogResult.OK)
			{
				this.LengthFont = this.fontDialogLength.Font;
			}
			this.UpdateExample();
		}

		private void btnFontContent_Click(object sender, EventArgs e)
		{
			if (this.fontDialogContent.ShowDialog() == DialogResult.OK)
			{
				this.ContentFont = this.fontDialogContent.Font;
			}
			this.UpdateExample();
		}

		private void btnColorTime_Click(object sender, EventArgs e)
		{
			if (this.colorDialogTime.ShowDialog() == DialogResult.OK)
			{
				global::System.Drawing.Color color = this.colorDialogTime.Color;
				this.TimeTagColor = color;
			}
			this.UpdateExample();
		}

		private void btnColorID_Click(object sender, EventArgs e)
		{
			if (this.colorDialogPort.ShowDialog() == DialogResult.OK)
			{
				global::System.Drawing.Color color = this.colorDialogPort.Color;
				this.PortIDColor = color;
			}
			this.UpdateExample();
		}

		private void btnColorLength_Click(object sender, EventArgs e)
		{
			if (this.colorDialogLength.ShowDialog() == DialogResult.OK)
			{
				global::System.Drawing.Color color = this.colorDialogLength.Color;
				this.LengthColor = color;
			}
			this.UpdateExample();
		}

		private void btnColorContent_Click(object sender, EventArgs e)
		{
			if (this.colorDialogContent.ShowDialog() == DialogResult.OK)
			{
				global::System.Drawing.Color color = this.colorDialogContent.Color;
				this.ContentColor = color;
			}
			this.UpdateExample();
		}

		/// <summary>
		/// btnCancel's DialogResult and the form's CancelButton mean that, when the form is shown
		/// modally, it also closes.
		/// </summary>
		private void btnCancel_Click(object sender, EventArgs e)
		{
			this.raise_OnCancelOptions();
		}

		/// <summary>
		/// Passes this.options itself rather than a copy, along with the current fonts and colors.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			this.raise_OnApplyOptions(this.options, this.TimeTagFont, this.PortIDFont, this.LengthFont, this.ContentFont, this.TimeTagColor, this.PortIDColor, this.LengthColor, this.ContentColor);
		}

		private void DisplayOptionsForm_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\u001b')
			{
				this.raise_OnCancelOptions();
			}
			// A lowercase 'p' opens help, the same as the Help button.
			if (e.KeyChar == 'p')
			{
				this.btnHelp_Click(sender, e);
			}
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			// The topic is set on the shared help instance before it is shown, so ShowHelp opens
			// that topic.
			IoTesterHelp.GetInstance().SetHelpTopic(this, "IOTester~File~NewPort~ReceiveTransmit");
			IoTesterHelp.GetInstance().ShowHelp(this);
		}

		/// <summary>
		/// Switching formats fires two handlers, one for the button losing its check and one for
		/// the button gaining it. For example, moving from ASCII to Hex removes "ASCII", adds "Hex"
		/// and calls UpdateExample twice.
		/// </summary>
		private void rbASCII_CheckedChanged(object sender, EventArgs e)
		{
			if (this.rbASCII.Checked)
			{
				this.options.Add("ASCII");
			}
			else
			{
				this.options.Remove("ASCII");
			}
			this.UpdateExample();
		}

		private void rbBinary_CheckedChanged(object sender, EventArgs e)
		{
			if (this.rbBinary.Checked)
			{
				this.options.Add("Binary");
			}
			else
			{
				this.options.Remove("Binary");
			}
			this.UpdateExample();
		}

		private void rbHex_CheckedChanged(object sender, EventArgs e)
		{
			if (this.rbHex.Checked)
			{
				this.options.Add("Hex");
			}
			else
			{
				this.options.Remove("Hex");
			}
			this.UpdateExample();
		}
	}
}
