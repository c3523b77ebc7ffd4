/*
 * Keeps settings in a single XML file whose root element holds one child element per named
 * section. Store serializes an object into its section with XmlSerializer, records the type and
 * default namespace as attributes, and then rewrites the whole file. Load reads those attributes
 * back to choose the type and namespace to deserialize with. The file is read only when the
 * instance is built, so every Store saves the in-memory document, including sections stored
 * earlier through the same instance. Serializer errors caught in Load or Store are appended to
 * error.txt in the per-user application folder, and Load then returns null.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using System.Windows.Forms;
using System.IO;

namespace Solbetec.Xml
{
    public class XmlSettingsSerializer
    {
        /// <summary>
        /// The path the document was read from and that Store writes back to.
        /// </summary>
        private string _fileName;
        /// <summary>
        /// The in-memory settings tree; Initialize always leaves it with a document element, so
        /// Load and Store can index DocumentElement directly.
        /// </summary>
        private XmlDocument _xmlDocument;

        /// <summary>
        /// This folder also receives error.txt; it is created when missing, as DefaultFileName
        /// does, since a settings file named by the caller may lie elsewhere.
        /// </summary>
        internal static String ApplicationData
        {
            get
            {
                String appData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                // CreateDirectory does nothing when the folder already exists and returns its
                // information either way, so this one call both creates and resolves the path.
                return Directory.CreateDirectory(Path.Combine(Path.Combine(appData, Application.CompanyName), Application.ProductName)).FullName;
            }
        }

        /// <summary>
        /// default constructor.
        /// </summary>
        public XmlSettingsSerializer()
        {
            this.Initialize(DefaultFileName());
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="fileName">file name</param>
        public XmlSettingsSerializer( string fileName )
        {
            // The file need not exist yet; Initialize starts an empty document and the first Store
            // creates the file.
            this.Initialize( fileName );
        }

        /// <summary>
        /// Builds LocalApplicationData\CompanyName\ProductName\ProductName.config and creates the
        /// folder so that a later Store can write there; for a product named Survey, the file is
        /// Survey.config.
        /// </summary>
        private static string DefaultFileName()
        {
            String appData = Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData );
            String dsFolder = Path.Combine( Path.Combine( appData, Application.CompanyName ), Application.ProductName );
            if ( !Directory.Exists( dsFolder ) )
                Directory.CreateDirectory( dsFolder );
            return Path.Combine( dsFolder, Application.ProductName + ".config" );
        }

        private void Initialize(string fileName)
        {
            _fileName = fileName;
            _xmlDocument = new XmlDocument();
            // A missing, unreadable or malformed file does not stop construction; the failure is
            // swallowed and the check below supplies a root if none was loaded.
            try
            {
                if ( System.IO.File.Exists( _fileName ) )
                {
                    using ( XmlTextReader reader = new XmlTextReader( _fileName ) )
                        _xmlDocument.Load( reader );
                }
            }
            catch ( Exception )
            {
            }
            // Adds a root named Settings when nothing was loaded; a file that did load keeps its
            // own root element name.
            if ( _xmlDocument.DocumentElement == null )
                _xmlDocument.AppendChild( _xmlDocument.CreateElement( "Settings" ) );
        }

        /// <summary>
        /// loads a section from a configuration file and deserialize it into a object
        /// </summary>
        /// <param name="sectionName">section to load</param>
        /// <returns>loaded object, null when load failed</returns>
        public Object Load(string sectionName)
        {
            // The indexer returns the first direct child of the root with exactly this name, or
            // null, so sections are only found as direct children.
            XmlElement xmlElem = _xmlDocument.DocumentElement[sectionName];
            if (xmlElem == null) return null;
            if (!xmlElem.HasAttributes) return null;
            XmlAttribute typeAttribute = xmlElem.Attributes["type"];
            XmlAttribute namespaceAttribute = xmlElem.Attributes["namespace"];
            // Only the inner XML is deserialized: it holds the serialized object, and the section
            // element just wraps it.
            StringReader stream = new StringReader(xmlElem.InnerXml);
            try
            {
                // The type attribute holds "FullName, AssemblyName", as Store writes it, which
                // lets Type.GetType load the named assembly; a type that cannot be resolved falls
                // through to return null.
                Type type = Type.GetType(typeAttribute.Value);
                if (type != null)
                {
                    // The namespace has to match the one given to Store, because the serializer
                    // expects the elements in that default namespace.
                    XmlSerializer x = new XmlSerializer(type, namespaceAttribute.Value);
                    return x.Deserialize(stream);
                }
            }
            catch ( ArgumentNullException )
            {
                // The failure is logged by appending to error.txt, and the method then goes on to
                // return null.
                using ( StreamWriter sw = new StreamWriter( Path.Combine( XmlSettingsSerializer.ApplicationData, "error.txt" ), true ) )
                {
                    sw.WriteLine( "-------------------" );
                    sw.WriteLine( "ArgumentNullException" );
                    sw.WriteLine( "-------------------" );
                }
            }
            catch (ArgumentException ex)
            {
                using (StreamWriter sw = new StreamWriter(Path.Combine(XmlSettingsSerializer.ApplicationData, "error.txt"), true))
                {
                    sw.WriteLine("-------------------");
                    sw.WriteLine(ex.ToString());
                    sw.WriteLine("-------------------");
                }
                // The message and inner exception are also printed to the console.
                Console.WriteLine(ex.Message);
                Console.WriteLine(ex.InnerException);
            }
            catch (InvalidOperationException ex)
            {
                // XmlSerializer wraps content it cannot read, and types it cannot handle, in
                // InvalidOperationException; the error is logged like the one above.
                using (StreamWriter sw = new StreamWriter(Path.Combine(XmlSettingsSerializer.ApplicationData, "error.txt"), true))
                {
                    sw.WriteLine("-------------------");
                    sw.WriteLine(ex.ToString());
                    sw.WriteLine("-------------------");
                }
                Console.WriteLine(ex.Message);
                Console.WriteLine(ex.InnerException);
            }
            // Reached when the type cannot be resolved and after any caught exception.
            return null;
        }

        /// <summary>
        /// serializes an object into a new section
        /// </summary>
        /// <param name="sectionName">name of the new section</param>
        /// <param name="obj">xml serializable object</param>
        public void Store(string sectionName, object obj)
        {
            // Stores with no default namespace.
            Store(sectionName, obj, null);
        }

        /// <summary>
        /// serializes an object into a new section
        /// </summary>
        /// <param name="sectionName">name of the new section</param>
        /// <param name="obj">XmlSerializable object</param>
        /// <param name="defaultNameSpace">default name space (optional)</param>
        public void Store(string sectionName, object obj, string defaultNameSpace)
        {
            try
            {
                // A section that already exists is reused and its content replaced below;
                // otherwise a new section is appended to the root.
                XmlElement xmlElem = _xmlDocument.DocumentElement[sectionName];

                /* add new element */
                XmlNode root;
                if (xmlElem == null)
                {
                    xmlElem = _xmlDocument.CreateElement(sectionName);
                    root = _xmlDocument.DocumentElement;
                    root.AppendChild(xmlElem);
                }
                /* serialize object */
                StringWriter textWriter = new StringWriter();
                // This writer skips WriteStartDocument, so no XML declaration ends up inside the
                // section content.
                XmlTextWriterNoVersion xmlWriter = new XmlTextWriterNoVersion(textWriter);
                XmlSerializer ser = new XmlSerializer(obj.GetType(), defaultNameSpace);

                // Mapping the empty prefix to no namespace stops the serializer from adding its
                // default xsi and xsd namespace declarations.
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                ns.Add("", null);
                ser.Serialize(xmlWriter, obj, ns);

                xmlWriter.Close();
                // Replaces whatever the section held before with the newly serialized object.
                xmlElem.InnerXml = textWriter.ToString(); // store content

                /* add and set type attribute */
                XmlAttribute type = _xmlDocument.CreateAttribute("type");
                Type typeVal = obj.GetType();
                // Stored as "FullName, AssemblyName", for example "Survey.Options, Survey", which
                // is the form Load passes to Type.GetType.
                type.Value = typeVal.FullName + ", " + typeVal.Assembly.GetName().Name;
                // Appending an attribute whose name is already present replaces the existing one,
                // so storing again keeps a single type attribute.
                xmlElem.Attributes.Append(type);
                /* add and set namespace attribute (to load the file explicitely)*/
                XmlAttribute nameSpace = _xmlDocument.CreateAttribute("namespace");
                // Recorded so that Load can build its serializer with the same default namespace.
                nameSpace.Value = defaultNameSpace;
                xmlElem.Attributes.Append(nameSpace);


                // Always true, since Initialize leaves a document element in place; the whole
                // document is written back, not only this section.
                if (_xmlDocument.ChildNodes.Count > 0)
                {
                    // The file is written in Encoding.Default, which depends on the machine,
                    // unlike the fixed UTF-8 used by XmlFormatting.
                    XmlTextWriter tw = new XmlTextWriter(_fileName, Encoding.Default);
                    _xmlDocument.Save(tw);
                    tw.Close();
                }
            }
            catch ( InvalidOperationException ex )
            {
                // Serializer failures, such as a type without a public parameterless constructor,
                // are logged instead of thrown; other exceptions still propagate to the caller.
                using ( StreamWriter sw = new StreamWriter( Path.Combine( XmlSettingsSerializer.ApplicationData, "error.txt" ), true ) )
                {
                    sw.WriteLine( "-------------------" );
                    sw.WriteLine( ex.ToString() );
                    sw.WriteLine( "-------------------" );
                }
                Console.WriteLine( ex.Message );
                Console.WriteLine( ex.InnerException );
            }
        }
    } //class XmlSettingsSerializer

    /// <summary>
    /// An XmlTextWriter that leaves out the XML declaration, used by Store to write a section's
    /// content.
    /// </summary>
    class XmlTextWriterNoVersion : XmlTextWriter
    {
        public XmlTextWriterNoVersion(System.IO.TextWriter w)
            : base(w)
        {}

        /// <summary>
        /// XmlSerializer calls WriteStartDocument on a fresh writer, and this empty override keeps
        /// the declaration out of the section's InnerXml.
        /// </summary>
        public override void WriteStartDocument()
        {}
    }
}
