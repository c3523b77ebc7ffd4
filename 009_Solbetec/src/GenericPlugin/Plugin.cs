using System;
using System.Collections.Generic;
using System.Reflection;
using System.Collections.Concurrent;
using System.Linq;
using System.Windows.Forms;

namespace Solbetec.GenericPlugin
{
    /// <summary>
    /// Wrapper around a plugin, so that we can check if it loads without
    /// throwing exceptions.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public sealed class Plugin<T>
    {
        /// <summary>
        /// Pairs an instance with the file of the module its type came from.
        /// </summary>
        public T Instance { get; private set; }
        public string AssemblyPath { get; private set; }

        public Plugin(string FileName, T instance)
        {
            AssemblyPath = FileName;
            Instance = instance;
        }
    }

    /// <summary>
    /// The basic class that handles plugin management. It is capeable of loading additional
    /// plugin assemblies during apllication runtime.
    /// </summary>
    /// <typeparam name="T">The main plugin type all instances that will be searched in the 
    /// Plugin folders are derived from.</typeparam>
    public class PluginHost<T>
    {
        /// <summary>
        /// Holds at most one instance per concrete type; see AddPlugin(Type, object[]).
        /// </summary>
        protected List<Plugin<T>> _loaded_plugins = new List<Plugin<T>>();

        /// <summary>
        /// Exposes the live list, not a copy. Enumerating it while plugins are added or removed
        /// throws InvalidOperationException.
        /// </summary>
        public IEnumerable<Plugin<T>> LoadedPlugins { get { return _loaded_plugins; } }

        /// <summary>
        /// Searches for plugins in a given folder or subfolders.
        /// All plugins are instantiated and the default constructor will be called.
        /// </summary>
        /// <param name="FolderPath">If this parameter is not set, then the path specified in the app.exe.config
        /// file is used. If this parameter is set to an explicit value and this folder cannot be found and
        /// no ddefault value exists in the app.exe.config, then an exception will be raised. </param>
        public void SearchForPlugins(string FolderPath = null, string Mask = "*plugin*.dll", bool Recursive = true, object[] Args = null)
        {
            // Existing instances are dropped first, so a search replaces the set rather than
            // extending it.
            RemovePlugins();

            var plugins = PluginFinder.FindInDir<T>(FolderPath, Mask, Recursive);
            foreach(var p in plugins)
            {
                AddPlugin(p, Args);
            }
        }

        /// <summary>
        /// Adds one plugin providing its full file path. The plugin dll will be searched for plugin
        /// types. As some plugin dlls provide more than a single plugin (such as the standard plugins),
        /// multiple instances may be created.
        /// </summary>
        /// <param name="FileName">The full path to the dll, that should be searched for plugins.
        /// The constructor of all plugin instances there can be called with any number of arguments
        /// supplied in the args array</param>
        /// <returns>A list of all Plugin instances created</returns>
        public List<Plugin<T>> AddPlugin(string FileName, object[] args = null)
        {
            List<Plugin<T>> plugins = new List<Plugin<T>>();
            // Returns only instances newly created by this call.
            var p_types = PluginFinder.FindInFile<T>(FileName);
            foreach (var p_type in p_types)
            {
                plugins.AddRange(AddPlugin(p_type, args));
            }
            return plugins;
        }

        /// <summary>
        /// Will instantiate the type provided in the <paramref name="pluginType">pluginType</paramref> parameter
        /// If an instance of this type has already been created, this function will return an empty list
        /// and the constructor wil not be called.
        /// </summary>
        /// <param name="pluginType">The type to be instantiated.</param>
        /// <param name="args">The arguments to the plugin constructor (if any)</param>
        /// <returns></returns>
        protected List<Plugin<T>> AddPlugin(Type pluginType, object[] args)
        {
            List<Plugin<T>> instances = new List<Plugin<T>>();
            // Exact runtime type match: a type already loaded yields an empty list, and its
            // constructor is not called again.
            if (_loaded_plugins.Any<Plugin<T>>(p => p.Instance.GetType() == pluginType)) return instances;
            var assembly = pluginType.Module.FullyQualifiedName;
            try
            {
                // With null args the parameterless constructor is used. A failing constructor, or
                // a type that cannot be cast to T, is reported through PluginFinder.WriteError and
                // skipped, so one bad plugin does not stop the rest.
                var pi = (T)Activator.CreateInstance(pluginType, args);
                Plugin<T> p = new Plugin<T>(assembly, pi);
                _loaded_plugins.Add(p);
                instances.Add(p);
                p = null;
            }
            catch (Exception e)
            {
                PluginFinder.WriteError(assembly, e, true);
            }
            return instances;
        }

        public bool RemovePlugin(Plugin<T> plugin)
        {
            return _loaded_plugins.Remove(plugin);
        }

        public void RemovePlugins()
        {
            _loaded_plugins.Clear();
        }
    }

}
