/*
 * Provides one shared object that saves and restores form placement in FormDisplaySettings.xml,
 * kept in a CompanyName\ProductName folder under local application data. The static constructor
 * builds the instance, which opens the file through XmlSettingsSerializer. SaveSettings captures a
 * form into a FormPlacement and stores it under the form's name. LoadSettings reads that entry
 * back and applies it to the form.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Solbetec.Xml;
using System.Xml;

namespace Solbetec.Windows.Forms
{
    public class FormPlacementSettings
    {

        private static FormPlacementSettings _instance;
        private XmlSettingsSerializer _xmlSerializer;

        static FormPlacementSettings()
        {
            _instance = new FormPlacementSettings();
        }

        private String _fileName = "FormDisplaySettings.xml";
        
        private String ApplicationData
        {
            get
            {
                // The folder is created when missing, so the returned path can be used at once.
                string path=Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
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

        private FormPlacementSettings()
        {
            string xmlFileName = this.ApplicationData;
            xmlFileName = Path.Combine(xmlFileName , _fileName);
            Initialize(xmlFileName);
        }

        private void Initialize(String xmlFileName)
        {
            try
            {
                _xmlSerializer = new XmlSettingsSerializer(xmlFileName);
            }
            catch
            {
                // On a load failure, the file has its extension replaced by _corrupt_ plus a
                // yyyyMMddHHmmss timestamp, which keeps it aside, and the parameterless serializer
                // is used instead.
                String newFileName=Path.ChangeExtension(xmlFileName,("_corrupt_"+DateTime.Now.ToString("yyyyMMddHHmmss")+".XML"));
                System.IO.File.Move(xmlFileName, newFileName);
                _xmlSerializer = new XmlSettingsSerializer();
             }
        }

        public static FormPlacementSettings Instance
        {
            get { return _instance; }
        }

        public XmlSettingsSerializer XmlSerializer
        {
            get { return _xmlSerializer; }
        }

        public void SaveSettings(Form form)
        {
            this.SaveSettings(form, form.Name);
        }

        public void SaveSettings(Form form, String name)
        {
            FormPlacement fp = new FormPlacement();
            fp.FromForm(form);
            // EncodeName turns the name into a valid XML name; for example, "Main Form" becomes
            // "Main_x0020_Form". Forms that share a name share one entry.
            _xmlSerializer.Store(System.Xml.XmlConvert.EncodeName(name), fp);
        }

        public void LoadSettings(Form form)
        {
            this.LoadSettings(form, form.Name);
        }
        public void LoadSettings(Form form, string name)
        {
            // The as cast gives null for a missing entry or one of another type, and the form is
            // then left untouched.
            FormPlacement fp = _xmlSerializer.Load(System.Xml.XmlConvert.EncodeName(name)) as FormPlacement;
            if (fp != null)
            {
                fp.ToForm(form);
                // Runs after ToForm and replaces whichever start position ToForm chose.
                form.StartPosition = FormStartPosition.Manual;
            }
        }
    }

}
