/*
 * Saves port windows' highlight settings as XML lists of HighLight records, using one serializer
 * for List<HighLight>. Import and Export pass a single window through a chosen file.
 * SerializeToXML and DeSerializeXml write and read every window, keyed by port id, in the per-user
 * settings file. ToXml and ToForm convert between DisplayHighLight and the record. Read returns
 * null for a missing or unparseable file, and callers treat that as no settings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;

namespace IOTester
{
    /// <summary>
    /// Highlight settings as XML: one port window's in a file of its own (Import/Export), and all
    /// windows' together in Highlights.xml beside Ports.xml, written with the last ports and read
    /// when they are opened again.
    /// </summary>
    public class SerializeDisplayHighLight
    {
        /// <summary>One window's settings as the XML holds them.</summary>
        public class HighLight
        {
            public int PortId;
            public int FormatIndex;
            public string Format;
            public int HighlightIndex;
            /// <summary>
            /// The colour is stored as its ToArgb integer so that ToForm can rebuild it with
            /// Color.FromArgb; alpha is kept too.
            /// </summary>
            public int Color;
            public string Font;
        }

        private readonly XmlSerializer m_serializer = new XmlSerializer(typeof(List<HighLight>));

        public DisplayHighLight Import(string file)
        {
            List<HighLight> highlights = this.Read(file);
            // A null or empty list gives a default DisplayHighLight rather than null, and any
            // records after the first are ignored.
            return highlights == null || highlights.Count == 0 ? new DisplayHighLight() : ToForm(highlights[0]);
        }

        public void Export(string file, DisplayHighLight displayHighLight, int portId)
        {
            // The PortId in the exported record is written but never read back by Import.
            this.Write(file, new List<HighLight> { ToXml(portId, displayHighLight) });
        }

        public void SerializeToXML(Dictionary<int, DisplayHighLight> highlights)
        {
            List<HighLight> list = new List<HighLight>();
            foreach (KeyValuePair<int, DisplayHighLight> highlight in highlights)
                list.Add(ToXml(highlight.Key, highlight.Value));
            this.Write(SettingsFile(), list);
        }

        /// <summary>
        /// Null when Highlights.xml is missing or unreadable.
        /// </summary>
        public Dictionary<int, DisplayHighLight> DeSerializeXml()
        {
            List<HighLight> list = this.Read(SettingsFile());
            if (list == null)
                return null;
            Dictionary<int, DisplayHighLight> highlights = new Dictionary<int, DisplayHighLight>();
            foreach (HighLight highlight in list)
                highlights[highlight.PortId] = ToForm(highlight);
            return highlights;
        }

        public DisplayHighLight FindForm(Dictionary<int, DisplayHighLight> highlights, int portId)
        {
            DisplayHighLight form;
            // Returns null when the port has no saved settings; the dictionary itself must not be
            // null.
            return highlights.TryGetValue(portId, out form) ? form : null;
        }

        private static string SettingsFile()
        {
            // When LocalAppData is unset, the empty string makes this a path relative to the
            // current directory. CreateDirectory does nothing if the folder exists, and it ensures
            // StreamWriter can create the file.
            string folder = Path.Combine(Environment.GetEnvironmentVariable("LocalAppData") ?? string.Empty, "SOLBETEC", "IOTester.NET");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, "Highlights.xml");
        }

        private static HighLight ToXml(int portId, DisplayHighLight form)
        {
            return new HighLight
            {
                PortId = portId,
                FormatIndex = form.SelectedFormatIndex,
                Format = form.SelectedFormat,
                HighlightIndex = form.SelectedHighlightIndex,
                Color = form.SelectedColor.ToArgb(),
                Font = form.SelectedFont
            };
        }

        private static DisplayHighLight ToForm(HighLight highlight)
        {
            DisplayHighLight form = new DisplayHighLight();
            form.SelectedFormatIndex = highlight.FormatIndex;
            form.SelectedFormat = highlight.Format;
            form.SelectedHighlightIndex = highlight.HighlightIndex;
            form.SelectedColor = Color.FromArgb(highlight.Color);
            form.SelectedFont = highlight.Font;
            return form;
        }

        private void Write(string file, List<HighLight> highlights)
        {
            // StreamWriter overwrites any existing file, and IO or serialization errors propagate
            // to the caller.
            using (StreamWriter writer = new StreamWriter(file))
                this.m_serializer.Serialize(writer, highlights);
        }

        private List<HighLight> Read(string file)
        {
            if (!File.Exists(file))
                return null;
            // Only InvalidOperationException, which XmlSerializer throws for malformed content,
            // becomes null; IO errors such as a locked file still propagate.
            try
            {
                using (StreamReader reader = new StreamReader(file))
                    return (List<HighLight>)this.m_serializer.Deserialize(reader);
            }
            catch (InvalidOperationException)
            {
                // An empty or foreign file, such as the fresh temporary file of a window.
                return null;
            }
        }
    }
}
