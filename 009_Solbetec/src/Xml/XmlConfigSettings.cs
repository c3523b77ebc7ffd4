/*
 * Keeps named settings sections in one XML document, ProductName.config, in a
 * CompanyName\ProductName folder under local application data. The static constructor loads or
 * creates the document once. Store serializes an object into a child element of the root with
 * XmlSerializer, records its type and namespace as attributes, and saves the whole file. Load
 * reads those attributes back to deserialize the element's content. All state is static and shared
 * by every caller in the process.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace Solbetec.Xml
{
    public class XmlConfigSettings
    {
        static XmlConfigSettings() 
        {
            _fileName = Path.Combine(UserAppDataPath, Application.ProductName + ".config");
            
            _doc = new XmlDocument();
            // A null XmlResolver keeps the document from fetching external resources such as DTDs
            // while loading.
            _doc.XmlResolver = null;

            if (System.IO.File.Exists(_fileName))
            {
                try
                {
                    _doc.Load(_fileName);
                }
                catch
                {
                    // An unreadable file is replaced in memory by an empty document; the file on
                    // disk stays as it is until the next Store overwrites it.
                    _doc = new XmlDocument();
                }
            }

            if (_doc.DocumentElement == null)
            {
                // The root element is named XmlConfigSettings, and every section lives as one of
                // its children.
                _doc.AppendChild(_doc.CreateElement(typeof(XmlConfigSettings).Name));
            }
        }

        static String _fileName;
        static XmlDocument _doc ;

        static String UserAppDataPath
        { 
            get
            {
                string path=System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                string basepath = Path.Combine(Path.Combine(path,
                                                      Application.CompanyName),
                                                      Application.ProductName);

                if(!Directory.Exists(basepath))
                {
                    Directory.CreateDirectory(basepath);
                }

                return basepath;
            }
        }


        public static object Load(string sectionName)
        {
            // The indexer returns the first child element with that name, or null.
            XmlElement node = _doc.DocumentElement[sectionName];
            if (node == null)
            {
                return null;
            }
            
            // A section without attributes cannot name its type, so null is returned instead.
            if(!node.HasAttributes)
                return null;

            XmlAttribute typeAttr = node.Attributes["type"];
            XmlAttribute namespaceAttr = node.Attributes["namespace"];

            var text = new StringReader(node.InnerXml);
            // The type attribute holds the full type name, a comma and the assembly name, which
            // lets Type.GetType find the type in its own assembly. The namespace attribute gives
            // back the default namespace that Store used.
            var xs = new XmlSerializer(Type.GetType ( typeAttr.Value ), namespaceAttr.Value);

            return xs.Deserialize(text);
        }



        public static void Store(string sectionName, object obj)
        {
            Store (sectionName, obj, null);
        }
        
        public static void Store(string sectionName, object obj, string defaultNameSpace)
        {
            // Storing again under an existing section name reuses that element and overwrites its
            // content.
            XmlElement node = _doc.DocumentElement[sectionName];
            if (node == null)
            {
                node = _doc.CreateElement(sectionName);
                XmlNode newNode = _doc.DocumentElement;
                newNode.AppendChild(node);
            }

            var text = new StringWriter();
            // XmlOnlyTextWriter writes no XML declaration, so the output is a bare element that
            // can be set as InnerXml.
            XmlTextWriter writer=new XmlOnlyTextWriter(text);

            var xs = new XmlSerializer(obj.GetType(), defaultNameSpace);
            
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            // Mapping the empty prefix this way keeps XmlSerializer from adding its xsi and xsd
            // namespace declarations.
            namespaces.Add("", null);

            xs.Serialize(writer, obj,namespaces);
            writer.Close();

            node.InnerXml = text.ToString(); 

            // save type as attribute (used for loading)
            XmlAttribute typeAttr = _doc.CreateAttribute("type");

            Type objectType = obj.GetType();
            typeAttr.Value = objectType.FullName + ", " + objectType.Assembly.GetName().Name;
            // XmlAttributeCollection.Append replaces an attribute of the same name, so repeated
            // stores keep one type attribute and one namespace attribute.
            node.Attributes.Append(typeAttr);

            XmlAttribute etra = _doc.CreateAttribute("namespace");
            etra.Value = defaultNameSpace;
            node.Attributes.Append(etra);

            if (_doc.ChildNodes.Count > 0)
            {
                // The whole document is written to disk on every Store.
                _doc.Save(_fileName);
            }
        }
    }

    /// <summary>
    /// An XmlTextWriter whose WriteStartDocument does nothing, used so that serializing produces a
    /// fragment without a declaration.
    /// </summary>
    internal class XmlOnlyTextWriter:XmlTextWriter 
    {
             public XmlOnlyTextWriter(System.IO.TextWriter w) : base(w)
             {}
       
             public override void  WriteStartDocument()
             {  }
    }
}
