#pragma warning disable 1591

namespace IOTester
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Drawing;
    using global::System.IO;
    using global::System.Reflection;
    using global::System.Windows.Forms;
    using global::System.Xml.Serialization;

    internal class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        internal static int Main(string[] args)
        {
        // Keep these calls ahead of creating any form, because WinForms throws if the text
        // rendering default is set after the first window exists.
        IOTesterCrashHandler.CatchUnhandledException();
        global::System.Windows.Forms.Application.EnableVisualStyles();
        global::System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
        string[] parts;
        string fourthArg;
        string thirdArg;
        int partCount;
        string autoExit;
        string autoStart;
        char[] separators;
        string secondArg;
        string firstArg;
        firstArg = null;
        secondArg = null;
        autoStart = null;
        autoExit = null;
        // Only args[0] is read. For example, "a|b|AutoExit" gives firstArg "a", secondArg "b",
        // autoExit "autoexit" and leaves autoStart null. Empty fields such as "||autostart" yield
        // empty strings, not null.
        if (args.Length > 0)
        {
            separators = new char[1];
            separators[0] = '|';
            parts = args[0].Split(separators);
            partCount = parts.Length;
            if (partCount > 0)
            {
                firstArg = parts[0];
            }
            if (partCount > 1)
            {
                secondArg = parts[1];
            }
            // The third and fourth fields are compared case-insensitively and may come in either
            // order. Any other word is ignored, and each flag is passed on as the lowered word or
            // as null rather than as a bool.
            if (partCount > 2)
            {
                thirdArg = parts[2].ToLower();
                if (thirdArg == "autostart")
                {
                    autoStart = thirdArg;
                }
                else if (thirdArg == "autoexit")
                {
                    autoExit = thirdArg;
                }
            }
            if (parts.Length > 3)
            {
                fourthArg = parts[3].ToLower();
                if (fourthArg == "autostart")
                {
                    autoStart = fourthArg;
                }
                else if (fourthArg == "autoexit")
                {
                    autoExit = fourthArg;
                }
            }
        }
        // Run blocks until the main form closes, and the exit code is 0 whether or not parsing
        // found anything.
        global::System.Windows.Forms.Application.Run(new MainForm(firstArg, secondArg, autoStart, autoExit));
        return 0;
        }
    }

    public class AboutForm : Form
    {
        private PictureBox pictureBox1;
        private Label lbltitle;
        private Label lblVersion;
        private Label lblCopyright;
        private Button btnOk;
        private Container components;

        public AboutForm()
        {
            string version;
            string copyright;
            object[] attributes;
            Assembly assembly;
            copyright = null;
            this.InitializeComponent();
            assembly = base.GetType().Assembly;
            version = assembly.GetName().Version.ToString();
            attributes = assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), true);
            if (attributes.Length > 0)
            {
                copyright = ((AssemblyCopyrightAttribute) attributes[0]).Copyright;
            }
            this.lblVersion.Text = "Version 1.00 (Build" + version + ")";
            this.lblCopyright.Text = copyright;
        }

        /// <summary>
        /// Position, text and image come from the form's resource file through ApplyResources. The
        /// BeginInit and SuspendLayout calls at the top must stay paired with EndInit and
        /// ResumeLayout at the end. Setting equal minimum and maximum sizes pins the OK button at
        /// 80 by 24.
        /// </summary>
        public void InitializeComponent()
        {
            ComponentResourceManager resources;
            Size size1;
            resources = new ComponentResourceManager(typeof(AboutForm));
            this.pictureBox1 = new PictureBox();
            this.lbltitle = new Label();
            this.lblVersion = new Label();
            this.lblCopyright = new Label();
            this.btnOk = new Button();
            ((ISupportInitialize) this.pictureBox1).BeginInit();
            base.SuspendLayout();
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            resources.ApplyResources(this.lbltitle, "lbltitle");
            this.lbltitle.Name = "lbltitle";
            resources.ApplyResources(this.lblVersion, "lblVersion");
            this.lblVersion.Name = "lblVersion";
            resources.ApplyResources(this.lblCopyright, "lblCopyright");
            this.lblCopyright.Name = "lblCopyright";
            resources.ApplyResources(this.btnOk, "btnOk");
            size1 = new Size(80, 24);
            this.btnOk.MaximumSize = size1;
            size1 = new Size(80, 24);
            this.btnOk.MinimumSize = size1;
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            base.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.btnOk);
            base.Controls.Add(this.lblCopyright);
            base.Controls.Add(this.lblVersion);
            base.Controls.Add(this.lbltitle);
            base.Controls.Add(this.pictureBox1);
            this.Name = "AboutForm";
            base.ShowInTaskbar = false;
            base.SizeGripStyle = SizeGripStyle.Hide;
            base.KeyPress += new KeyPressEventHandler(this.AboutForm_KeyPress);
            ((ISupportInitialize) this.pictureBox1).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Close ends the dialog; under Mono, DestroyHandle leaves the other windows disabled.
            base.Close();
        }

        /// <summary>
        /// Both Enter ('\r') and Escape (character 27) take the same path as clicking OK.
        /// </summary>
        private void AboutForm_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                this.btnOk_Click(sender, e);
            }
            if (e.KeyChar == 27)
            {
                this.btnOk_Click(sender, e);
            }
        }

        /// <summary>
        /// The finally block makes sure the base form is disposed even if disposing the components
        /// throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (this.components != null)
                    {
                        this.components.Dispose();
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
    }

    /// <summary>
    /// XmlSerializer needs this public parameterless constructor and writes only the public
    /// read/write properties, so the private fields such as the file path and streams are never
    /// saved.
    /// </summary>
    [Obfuscation(Exclude=true, ApplyToMembers=true)]
    public class ApplicationConfig : IDisposable
    {
        private string m_sConfigFile;
        private XmlSerializer m_serializer;
        private bool m_bRecTimeTag;
        private bool m_bRecPortId;
        private bool m_bRecAscii;
        private bool m_bRecBinary;
        private bool m_bRecIOT;
        private string m_sRecFilename;
        private Point m_recordLocation;
        private Point m_redirectLocation;
        private Point m_location;
        private Size m_size;
        private StreamWriter m_writer;
        private StreamReader m_reader;

        /// <summary>
        /// These defaults apply to a fresh object and also to every deserialized one, because
        /// XmlSerializer runs this constructor before it sets the properties. CreateDirectory does
        /// nothing if the folder already exists. The file is named after the executable, so
        /// IOTester.exe reads and writes IOTester.xml.
        /// </summary>
        public ApplicationConfig()
        {
            string folder;
            Size size1;
            Point point1 = new Point(0, 0);
            this.m_location = point1;
            size1 = new Size(1200, 900);
            this.m_size = size1;
            folder = Path.Combine(Environment.GetEnvironmentVariable("LocalAppData") ?? string.Empty, "SOLBETEC", "IOTester.NET");
            Directory.CreateDirectory(folder);
            this.m_sConfigFile = Path.Combine(folder, Path.GetFileNameWithoutExtension(Application.ExecutablePath) + ".xml");
            this.m_bRecTimeTag = true;
            this.m_bRecPortId = true;
            this.m_bRecAscii = false;
            this.m_bRecBinary = false;
            this.m_bRecIOT = true;
            this.m_sRecFilename = "c:\\test.log";
        }

        /// <summary>
        /// The current instance is left unchanged. If the file is missing, or reading or parsing
        /// throws, the caller gets an object with the constructor defaults instead of an error.
        /// </summary>
        public ApplicationConfig ReadConfiguration()
        {
            ApplicationConfig config1;
            XmlSerializer serializer1;
            config1 = new ApplicationConfig();
            if (!File.Exists(this.m_sConfigFile))
            {
                config1 = new ApplicationConfig();
                return config1;
            }
            try
            {
                this.m_reader = new StreamReader(this.m_sConfigFile);
                serializer1 = new XmlSerializer(base.GetType());
                this.m_serializer = serializer1;
                // The returned object has its own config path, set by its constructor, because
                // that path is not part of the XML.
                config1 = (ApplicationConfig) serializer1.Deserialize(this.m_reader);
                this.m_reader.Close();
            }
            catch (Exception)
            {
                if (this.m_reader != null)
                {
                    this.m_reader.Close();
                }
            }
            return config1;
        }

        /// <summary>
        /// FileMode.Create replaces any existing file. Ten public properties are written, and any
        /// exception is swallowed after the writer, if it was opened, is closed.
        /// </summary>
        public void WriteConfiguration()
        {
            XmlSerializer serializer1;
            StreamWriter writer1;
            try
            {
                writer1 = new StreamWriter(new FileStream(this.m_sConfigFile, FileMode.Create));
                this.m_writer = writer1;
                writer1.Flush();
                serializer1 = new XmlSerializer(base.GetType());
                this.m_serializer = serializer1;
                serializer1.Serialize(this.m_writer, this);
                this.m_writer.Close();
            }
            catch (Exception)
            {
                if (this.m_writer != null)
                {
                    this.m_writer.Close();
                }
            }
        }

        public Point redirectLocation
        {
            get
            {
                return this.m_redirectLocation;
            }
            set
            {
                this.m_redirectLocation = value;
            }
        }

        public Point recordLocation
        {
            get
            {
                return this.m_recordLocation;
            }
            set
            {
                this.m_recordLocation = value;
            }
        }

        public Point location
        {
            get
            {
                return this.m_location;
            }
            set
            {
                this.m_location = value;
            }
        }

        public Size size
        {
            get
            {
                return this.m_size;
            }
            set
            {
                this.m_size = value;
            }
        }

        public string sRecFilename
        {
            get
            {
                return this.m_sRecFilename;
            }
            set
            {
                this.m_sRecFilename = value;
            }
        }

        public bool bRecIOT
        {
            get
            {
                return this.m_bRecIOT;
            }
            set
            {
                this.m_bRecIOT = value;
            }
        }

        public bool bRecBinary
        {
            get
            {
                return this.m_bRecBinary;
            }
            set
            {
                this.m_bRecBinary = value;
            }
        }

        public bool bRecAscii
        {
            get
            {
                return this.m_bRecAscii;
            }
            set
            {
                this.m_bRecAscii = value;
            }
        }

        public bool bRecPortId
        {
            get
            {
                return this.m_bRecPortId;
            }
            set
            {
                this.m_bRecPortId = value;
            }
        }

        public bool bRecTimeTag
        {
            get
            {
                return this.m_bRecTimeTag;
            }
            set
            {
                this.m_bRecTimeTag = value;
            }
        }

        /// <summary>
        /// There is nothing to release; the pair only satisfies IDisposable so instances can sit in
        /// using blocks.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Holds one block of port data, stamped with a time. The payload is copied, so later changes
    /// to the caller's array do not reach the message.
    /// </summary>
    public class IOMessage : IDisposable
    {
        /// <summary>
        /// Typed as ValueType, so a DateTime is stored boxed and readers must cast it back.
        /// </summary>
        private ValueType m_time;
        private int m_length;
        private int m_portID;
        private byte[] m_content;

        public IOMessage(int portid, byte[] data, ValueType time)
        {
            this.m_portID = portid;
            this.m_time = time;
            // Array.Resize on the null field allocates a new array of the given length. An empty
            // input gives a zero-length copy, and a null input throws when Length is read.
            Array.Resize<byte>(ref this.m_content, data.Length);
            Array.Copy(data, this.m_content, data.Length);
            // length and content have separate setters, so assigning a new content array does not
            // update length.
            this.m_length = data.Length;
        }

        /// <summary>
        /// A message stamped with the time it was made, as received or typed.
        /// </summary>
        public IOMessage(int portid, byte[] data) : this(portid, data, DateTime.Now)
        {
        }

        /// <summary>
        /// Typed text, one byte per character.
        /// </summary>
        public IOMessage(int portid, string text) : this(portid, global::System.Text.Encoding.ASCII.GetBytes(text))
        {
        }

        /// <summary>
        /// The getter returns the boxed value; for messages built without an explicit time it holds
        /// the DateTime.Now taken at construction.
        /// </summary>
        public ValueType time
        {
            get
            {
                return this.m_time;
            }
            set
            {
                this.m_time = value;
            }
        }

        public int length
        {
            get
            {
                return this.m_length;
            }
            set
            {
                this.m_length = value;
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

        public byte[] content
        {
            get
            {
                return this.m_content;
            }
            set
            {
                this.m_content = value;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
