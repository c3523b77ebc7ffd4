/*
 * Tests settings storage and the plugin and collection helpers: sectioned XML settings files,
 * including broken files and error logging; a configuration section deserialized as the type it
 * names; an XML difference of two documents; a plugin host loading plugin types from DLLs in a
 * folder; and watchers reporting changes to an observable collection. TidePlugin is a minimal
 * plugin that the host finds once this assembly is copied under a plugin file name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;
using Solbetec.Collections.Generic;
using Solbetec.GenericPlugin;
using Solbetec.Helpers;
using Solbetec.Helpers.ObservableCollectionWrappers;
using Solbetec.IO.Plugin;
using Solbetec.Windows.Forms;
using Solbetec.Xml;
using Xunit;

namespace Tests.Solbetec
{
    /// <summary>A plugin as a plugin DLL would hold one; the test copies this assembly as "*plugin*.dll".</summary>
    public class TidePlugin : IPlugin
    {
        public event EventHandler Canceled, Finished;
        public IPluginHost Host { get; set; }
        public PluginInformation Information { get; set; }
        public PluginCommands Commands { get; set; }
        /// <summary>
        /// The fixed data type lets the plugin test confirm it got this instance.
        /// </summary>
        public PluginDataTypes DataType { get { return PluginDataTypes.SurveyData; } }
        public string OutputFolder { set { } }
        public void ExecuteCommand(IntPtr handleParent, int cmdId) { }
        public bool Load() { return true; }
        public bool Unload() { return true; }
    }

    public class SettingsTests
    {
        [Fact]
        public void SettingsSectionsStoreAndLoadADictionary()
        {
            string file = Path.Combine(Temp.Dir(), "s.xml");
            var values = new SerializeableDictionary<string, double> { { "depth", 12.5 }, { "draught", 3 } };
            // Separate serializer instances share the file, and storing "Other" leaves the
            // "Values" section in place.
            new XmlSettingsSerializer(file).Store("Values", values);
            new XmlSettingsSerializer(file).Store("Other", "text");
            var loaded = (SerializeableDictionary<string, double>)new XmlSettingsSerializer(file).Load("Values");
            Assert.Equal(values, loaded);
            // A file that is not valid XML starts empty, and the next Store overwrites it.
            File.WriteAllText(file, "<Settings><broken");
            new XmlSettingsSerializer(file).Store("Other", "text");
            Assert.Equal("text", new XmlSettingsSerializer(file).Load("Other"));
            // A section that can't be serialized is logged in the application data folder, made when missing.
            string data = Temp.Dir(), home = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            // XmlSerializer cannot handle Tuple, which has no parameterless constructor, so this
            // section fails and is logged.
            try { new XmlSettingsSerializer(file).Store("Pair", Tuple.Create(1, 2)); }
            finally { Environment.SetEnvironmentVariable("XDG_DATA_HOME", home); }
            Assert.Single(Directory.GetFiles(data, "error.txt", SearchOption.AllDirectories));

            XmlConfigSettings.Store("Tests009", values);
            Assert.Equal(values, (SerializeableDictionary<string, double>)XmlConfigSettings.Load("Tests009"));
        }

        [Fact]
        public void ConfigSectionIsDeserializedAsItsNamedType()
        {
            var document = new XmlDocument();
            document.LoadXml("<mainWindow type=\"Solbetec.Windows.Forms.FormPlacement, Solbetec\"><Rectangle><X>10</X><Y>20</Y><Width>640</Width><Height>480</Height></Rectangle><WindowState>Maximized</WindowState></mainWindow>");
            // Follows the IConfigurationSectionHandler form; the type attribute names the type the
            // element is deserialized into.
            var placement = (FormPlacement)new XmlSerializedSectionHandler().Create(null, null, document.DocumentElement);
            Assert.Equal(new System.Drawing.Rectangle(10, 20, 640, 480), placement.Rectangle);
            Assert.Equal(System.Windows.Forms.FormWindowState.Maximized, placement.WindowState);
        }

        [Fact]
        public void DifferenceXmlHoldsOnlyWhatChanged()
        {
            string dir = Temp.Dir(), oldFile = Path.Combine(dir, "old.xml"), newFile = Path.Combine(dir, "new.xml"), diff = Path.Combine(dir, "diff.xml");
            File.WriteAllText(oldFile, "<Survey><Vessel><Name>Sea Star</Name><Speed>8</Speed></Vessel></Survey>");
            File.WriteAllText(newFile, "<Survey><Vessel><Name>Sea Star</Name><Speed>10</Speed></Vessel><Sensor><Type>MBES</Type></Sensor></Survey>");
            // The unchanged Name is left out, the changed Speed is kept along with its parent, and
            // the new Sensor is copied whole.
            XmlFormatting.CreateDifferenceXml(oldFile, newFile, diff, "Difference");
            // EndsWith allows for anything written before the root, such as an XML declaration.
            Assert.EndsWith("<Difference><Vessel><Speed>10</Speed></Vessel><Sensor><Type>MBES</Type></Sensor></Difference>", File.ReadAllText(diff).Trim());
            // Tables in the other order: the moved table is compared, not reported twice.
            File.WriteAllText(oldFile, "<Survey><Vessel><Name>Sea Star</Name><Speed>8</Speed></Vessel><Sensor><Type>MBES</Type></Sensor></Survey>");
            File.WriteAllText(newFile, "<Survey><Sensor><Type>MBES</Type></Sensor><Vessel><Name>Sea Star</Name><Speed>10</Speed></Vessel></Survey>");
            XmlFormatting.CreateDifferenceXml(oldFile, newFile, diff, "Difference");
            Assert.Contains("<Speed>10</Speed>", File.ReadAllText(diff));
            Assert.DoesNotContain("Sensor", File.ReadAllText(diff));
        }

        [Fact]
        public void PluginHostLoadsPluginTypesFromPluginDlls()
        {
            string dir = Temp.Dir();
            File.Copy(typeof(TidePlugin).Assembly.Location, Path.Combine(dir, "tide.plugin.dll"));
            // A file that is not an assembly has to be reported through FailedLoad, not thrown.
            File.WriteAllText(Path.Combine(dir, "broken.plugin.dll"), "not an assembly");
            var failed = new List<string>();
            FailedLoadHandler onFailed = e => failed.Add(Path.GetFileName(e.FileName));
            PluginFinder.FailedLoad += onFailed;
            var host = new PluginHost<IPlugin>();
            host.SearchForPlugins(dir);
            // FailedLoad is static, so the handler is removed to keep it from seeing loads in
            // other tests.
            PluginFinder.FailedLoad -= onFailed;
            // Only the copied assembly yields a plugin, and it holds the one plugin type.
            var plugin = host.LoadedPlugins.Single();
            Assert.Equal("TidePlugin", plugin.Instance.GetType().Name);
            Assert.Equal(PluginDataTypes.SurveyData, plugin.Instance.DataType);
            Assert.Equal(new[] { "broken.plugin.dll" }, failed);
        }

        private class Item : NotifyPropertyChangedAbstract
        {
            private string _name;
            /// <summary>
            /// PropertyChanged is raised on every set, even when the value is unchanged.
            /// </summary>
            public string Name { get { return _name; } set { _name = value; NotifyPropertyChanged("Name"); } }
        }

        [Fact]
        public void CollectionWatcherReportsAddsRemovesAndChanges()
        {
            var items = new ObservableCollection<Item>();
            var seen = new List<string>();
            var watcher = new CollectionWatcher<Item>(items);
            watcher.ItemAdded += (s, e) => seen.Add("added " + e.Item.Name);
            watcher.ItemDeleted += (s, e) => seen.Add("deleted " + e.Item.Name);
            watcher.ItemsChanged += (s, e) => seen.Add(string.Join(",", e.Items.Distinct().Select(i => i.Change + " " + i.PropertyChangedEventArgs.PropertyName)));
            var buoy = new Item { Name = "buoy" };
            items.Add(buoy);
            buoy.Name = "mooring";
            items.Remove(buoy);
            buoy.Name = "gone";
            // Each add fires ItemsChanged before ItemAdded; the rename after removal reports
            // nothing, because the item is no longer watched.
            Assert.Equal(new[] { "Added Added", "added buoy", "Changed Name", "Removed Removed", "deleted mooring" }, seen);

            var detector = new CollectionItemChangedDetector<Item>(new ObservableCollection<Item> { buoy });
            detector.ItemsChanged += (s, e) => seen.Add(e.Items.Distinct().Count() + " distinct");
            // Between BeginUpdate and EndUpdate, changes are held and then delivered at the end,
            // so the two renames collapse to one distinct entry.
            detector.BeginUpdate();
            buoy.Name = "a";
            buoy.Name = "b";
            detector.EndUpdate();
            Assert.Equal("1 distinct", seen.Last());
        }
    }
}
