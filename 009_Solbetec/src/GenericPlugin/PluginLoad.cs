/*
 * Loads plugin assemblies and the dependencies they ask for. A static constructor hooks the app
 * domain's AssemblyResolve event, and each lookup it receives is answered by probing for
 * "<name>.dll" in the requesting assembly's folder, with results kept in PluginAssemblyCache keyed
 * by that path. Every resolve outcome is wrapped in PluginResolveEventArgs, logged through
 * WriteError and passed to AssemblyResolved subscribers, who may substitute the assembly returned.
 * FindInDir and FindInFile scan matching files for public concrete types deriving from or
 * implementing T, and report load failures through FailedLoad.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Diagnostics;

namespace Solbetec.GenericPlugin
{
    using Assembly = System.Reflection.Assembly;

    /// <summary>
    /// Carries one resolve outcome to AssemblyResolved handlers; the ResultingAssembly a handler
    /// leaves here is what the resolver caches and returns.
    /// </summary>
    public class PluginResolveEventArgs : ResolveEventArgs
    {
        Assembly resultingAssembly = null;
        public string WantedPath { get; private set;  }
        public string FailedMessage { get; private set; }
        /// <summary>
        /// the return value of the event
        /// </summary>
        public Assembly ResultingAssembly { get { return resultingAssembly; }  set {
                resultingAssembly = value;
                // A handler-set assembly is no longer treated as a cache hit, so the resolver
                // stores it under the probed path.
                FromCache = false;
            } }

        public bool Failed { get { return ResultingAssembly==null; } }
        public bool FromCache { get; private set; }

        public PluginResolveEventArgs(ResolveEventArgs args, string wantedPath, string message, Assembly resultingAssembly, bool fromCache) : base(args.Name, args.RequestingAssembly)
        {
            this.WantedPath = wantedPath;
            this.FailedMessage = message;
            // Assigning through the property resets FromCache, which is why FromCache is set
            // afterwards.
            this.ResultingAssembly = resultingAssembly;
            this.FromCache = fromCache;
        }

        public override string ToString()
        {
            var baseRet = string.Format("assembly '{0}' asked for the load of '{1}' (which was searched at '{2}')",
                RequestingAssembly,
                Name,
                WantedPath);
            // Cache hits are reported first, then disk loads, and only a null assembly shows
            // FailedMessage.
            if (FromCache) return string.Format("{0}, resolved from cache to {1}",
                baseRet,
                ResultingAssembly);
            if (!Failed) return string.Format("{0}, loaded from disk {1}",
                baseRet,
                ResultingAssembly);
            return string.Format("{0}, this failed because {1}",
                baseRet,
                FailedMessage);
        }
    }

    public class FailedLoadEventArgs : EventArgs
    {
        public string FileName { get; private set; }
        public Exception Exception { get; private set; }

        public FailedLoadEventArgs(string FileName, Exception Exception)
        {
            this.FileName = FileName;
            this.Exception = Exception;
        }
    }

    class PluginAssemblyCache
    {
        /// <summary>
        /// Shared by all resolves in the process; a stored null reads the same as a missing key, so
        /// a failed path is probed again on the next request.
        /// </summary>
        static Dictionary<string, Assembly> Cache = new Dictionary<string, Assembly>();
        internal static Assembly Get(string wantedPath)
        {
            Assembly ret = null;
            Cache.TryGetValue(wantedPath, out ret);
            return ret;
        }

        internal static void Set(string wantedPath, Assembly assembly)
        {
            Cache[wantedPath] = assembly;
        }
    }

    public class PluginFinder
    {
		/// <summary>
		/// If an assembly is succesfully resolved
		/// </summary>
		public static event ResolveHandler AssemblyResolved;
		/// <summary>
		/// if the load of an assembly Fails; happens much more often then actually succesful resolves, so subscribe wisely
		/// </summary>
		public static event FailedLoadHandler FailedLoad;

		/// <summary>
		/// set to true to save failures to the %localappdata%/plugin_load_error.txt file
		/// </summary>
		public static bool WriteErrors = false;

		// static constructor
		static PluginFinder()
        {
			/// do this in static constructor so event is resolved as soon as use is possible
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
        }

		/// <summary>
		/// Resolve the load of the assemblies needed by plugins properly
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		/// <returns></returns>
		private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			string message = string.Empty;
			string wantedPath = string.Empty;
			bool fromCache = false;
			Assembly resultingAssembly = null;

			// The checks run in order and the first that matches sets message; wantedPath then
			// stays empty and no load is tried.
			if (args == null)
			{
				message = "args in null; no idea what is required";
			}
			else if (string.IsNullOrWhiteSpace(args.Name))
			{
				message = "args.Name in invalid; no idea what is required";
			}
			else if (args.RequestingAssembly == null)
			{
				message = "args.RequestingAssembly in null; no idea where to get anything";
			}
			else if (args.RequestingAssembly.IsDynamic || string.IsNullOrEmpty(args.RequestingAssembly.Location))
			{
				message = "args.RequestingAssembly has no file; no idea where to get anything";
			}
			else
			{
				var name = new AssemblyName(args.Name).Name;
				var plName = args.RequestingAssembly.Location;

				wantedPath = Path.Combine(Path.GetDirectoryName(plName), name + ".dll");
				resultingAssembly = PluginAssemblyCache.Get(wantedPath);
				fromCache = resultingAssembly != null;

				if (!fromCache)
				{
					try
					{
						resultingAssembly = LoadDLL(wantedPath);
						if (resultingAssembly == null) message = "No dll or exe exists at the search path";
					}
					catch (Exception e)
					{
						message = "Exception while loading assembly " + e;
					}
				}
			}

			// Null args get a placeholder so the event args can still be built and reported.
			var resolveArgs = new PluginResolveEventArgs(args ?? new ResolveEventArgs(string.Empty), wantedPath, message, resultingAssembly, fromCache);
			// Only an unresolved assembly counts as an error for the log file; successes still
			// reach Trace.
			WriteError(wantedPath, resolveArgs, resultingAssembly == null);
			if (AssemblyResolved != null) AssemblyResolved(resolveArgs);
			// Runs after handlers so a substituted assembly, or a null, is what gets stored; cache
			// hits are not rewritten.
			if (!resolveArgs.FromCache) PluginAssemblyCache.Set(wantedPath, resolveArgs.ResultingAssembly);
			return resolveArgs.ResultingAssembly;
		}

		private static Assembly LoadDLL(string wantedPath)
		{
			// A missing file yields null, which the resolver reports as a failure rather than an
			// exception.
			if (!System.IO.File.Exists(wantedPath)) return null;
			// File names starting with "Solbetec." (any case) go through LoadFile. All others use
			// LoadFrom, which can then resolve their dependencies by path.
			if (!Path.GetFileName(wantedPath).StartsWith("Solbetec.", StringComparison.InvariantCultureIgnoreCase))
				return Assembly.LoadFrom(wantedPath);

			return Assembly.LoadFile(wantedPath);
		}


		/// <summary>
		/// given a type T, look in all "*plugin*.dlls" and see if any function inherit from that type
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="FolderPath">if null, defaults to the AppDomain.BaseDirectory</param>
		/// <param name="Mask"></param>
		/// <param name="Recursive"></param>
		public static List<Type> FindInDir<T>(string FolderPath = null, string Mask="*plugin*.dll", bool Recursive=true)
        {
			// Empty as well as null falls back to the application's base directory.
			if (string.IsNullOrEmpty(FolderPath))
			{
				FolderPath = AppDomain.CurrentDomain.BaseDirectory;
			}

			var ret = new List<Type>();
            // A missing folder gives an empty list instead of throwing.
            if (Directory.Exists(FolderPath))
            {
				var files = Directory.GetFiles(FolderPath, Mask, Recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
                foreach (string FileName in files)
                {
                    ret.AddRange(FindInFile<T>(FileName));
                }
            }
            return ret;
        }

		internal static List<Type> FindInFile<T>(string FileName)
        {
            var ret = new List<Type>();
            try
            {
                Assembly tAssembly = null;                
                // LoadFile is used for every scanned file whatever its name, unlike the name-based
                // choice in LoadDLL.
                tAssembly = Assembly.LoadFile(FileName);
                Type interestedType = typeof(T);

                foreach (Type type in tAssembly.GetTypes())
                {
                    if (type.IsPublic && !type.IsAbstract)
                    {
                        // Interfaces are matched by full name among the type's implemented
                        // interfaces and classes by inheritance; since IsSubclassOf is false for
                        // the type itself, a class T is never returned as its own match.
                        if (interestedType.IsInterface)
                        {
                            if (type.GetInterface(interestedType.FullName, false) == null) continue;
                        }
                        else if (!type.IsSubclassOf(interestedType)) continue;
                        ret.Add(tAssembly.GetType(type.ToString()));                         
                    }
                }
                tAssembly = null;
            }
            catch (Exception e)
            {
                // Any failure in loading or scanning is logged and reported, and the types
                // gathered before it are still returned.
                WriteError(FileName, e);

				if (FailedLoad != null) FailedLoad(new FailedLoadEventArgs(FileName, e));
            }
            return ret;
        }

		internal static void WriteError(string FileName, object e, bool isError=true)
        {
			var ss = string.Format("-------------------\r\nError loading {0}\r\n{1}\r\n", FileName, e);
            // For type load failures the individual loader exceptions are appended so each failing
            // dependency appears in the log.
            if (e is ReflectionTypeLoadException)
            {
                var lele = e as ReflectionTypeLoadException;
                if (lele.LoaderExceptions != null)
                {
                    ss += "LoaderExceptions: " + string.Join("\r\n", lele.LoaderExceptions.Select(le => Convert.ToString(le)));    
                }   
            }
			
            try
            {
				// The log file is written only when WriteErrors is set and isError is true; the
				// Trace line is written in every case.
				if (WriteErrors)
				{
					if (isError)
					{ 
						string filenamewithpath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "plugin_load_error.txt");
						System.IO.File.AppendAllText(filenamewithpath, ss);
					}
				}
                System.Diagnostics.Trace.WriteLine(ss);
            }
            catch (Exception eq) { System.Diagnostics.Trace.WriteLine(ss + "Failed to write: " + eq); }
        }

    }
}
