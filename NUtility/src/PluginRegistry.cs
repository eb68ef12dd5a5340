/*
 * Discovers plugin assemblies under the data and install Plugins folders, loads each DLL from
 * bytes into the current AppDomain, and sorts its public types into screen, recorder, metadata and
 * event-only plugin tables held by one process-wide instance. LoadPlugins scans both roots
 * whenever it is called, while GetRecorderList scans them once, lazily, when the process name
 * contains nrecord; in that recording process screen and event plugins are not instantiated. Each
 * subfolder that yielded a screen or event plugin is remembered by assembly full name. The
 * AssemblyResolve handler registered in the constructor uses that to find a plugin's missing
 * dependencies next to it, then falls back to the data and install Plugins/common folders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using System.Reflection;

using System.Diagnostics;

namespace NUtility
{
    /// <summary>
    /// Only one instance exists because the constructor is private; callers reach it through
    /// GetInstance.
    /// </summary>
    public class PluginRegistry
    {
        /// <summary>
        /// Returns the instance built by the static field initializer, so the constructor and its
        /// AssemblyResolve hook run once per AppDomain.
        /// </summary>
        public static PluginRegistry GetInstance()
        {
            return singleton;
        }

        /// <summary>
        /// True when the process name contains nrecord in any letter case; it stops screen and
        /// event plugin creation and enables the lazy scan in GetRecorderList.
        /// </summary>
        private bool recordingService = false;
        /// <summary>
        /// Ensures the scan in GetRecorderList happens at most once.
        /// </summary>
        private bool loadedRecordingPlugins = false;

        /// <summary>
        /// Screen plugins keyed by lowercased name; a later plugin with the same name replaces the
        /// earlier one.
        /// </summary>
        private Dictionary<string, IScreenPlugin> screenPlugins = new Dictionary<string, IScreenPlugin>();
        /// <summary>
        /// Recorder plugins are stored as types, not instances, keyed by Type.FullName.
        /// </summary>
        private Dictionary<string, Type> recorderPlugins = new Dictionary<string, Type>();

        /// <summary>
        /// Maps an assembly's FullName to the subfolder it was loaded from;
        /// PluginResolveEventHandler reads it to search the calling plugin's own folder first.
        /// </summary>
        private Dictionary<string, string> pluginDirectories = new Dictionary<string, string>();

        /// <summary>
        /// Event-only plugins keyed by lowercased DLL path, so a second such type in the same DLL
        /// overwrites the first entry.
        /// </summary>
        private Dictionary<string, IEventNotification> eventOnlyPlugins = new Dictionary<string, IEventNotification>();

        private static PluginRegistry singleton = new PluginRegistry();

        /// <summary>
        /// Filled both by discovery and by RegisterPlugin, keyed by lowercased name.
        /// </summary>
        private Dictionary<string, IMetadataPlugin> metadataPlugins = new Dictionary<string, IMetadataPlugin>();
        /// <summary>
        /// Holds only plugins passed to RegisterPlugin(IMetadataPlugin), in call order; discovered
        /// metadata plugins go only into the dictionary.
        /// </summary>
        private List<IMetadataPlugin> orderedMetadataPlugins = new List<IMetadataPlugin>();

        private PluginRegistry()
        {
            // The process name sets the mode: a process named NRecordService lowercases to
            // nrecordservice, which contains nrecord and sets recordingService.
            string pname = System.Diagnostics.Process.GetCurrentProcess().ProcessName;

            if (pname.ToLower().Contains("nrecord"))
            {
                recordingService = true;
            }

            // The hook stays for the instance's lifetime, so every failed assembly load in the
            // AppDomain reaches PluginResolveEventHandler, not only plugin loads.
            AppDomain.CurrentDomain.AssemblyResolve += this.PluginResolveEventHandler;
        }

        /// <summary>
        /// Scans each immediate subfolder of one root for DLLs and registers the plugin types
        /// found; errors are logged per file, so one bad DLL does not stop the rest.
        /// </summary>
        private void LoadPluginsFromRoot(string pluginDirectoryBase)
        {
            bool zipLoading = true;

            // A missing root, such as an absent data-directory Plugins folder, is only logged.
            if (!Directory.Exists(pluginDirectoryBase))
            {
                Logger.Debug("Skipping non-existant plugin directory: " + pluginDirectoryBase);
                return;
            }

            if (zipLoading)
            {
                try
                {
                    Logger.Debug("About to look for plugin directories in: " + pluginDirectoryBase);
                    String[] subDirs = Directory.GetDirectories(pluginDirectoryBase);

                    foreach (string subDir in subDirs)
                    {
                        // The common subfolder holds shared dependencies served on demand by
                        // PluginResolveEventHandler, so its DLLs are not scanned as plugins.
                        if (subDir.ToLower().EndsWith(Path.DirectorySeparatorChar + "common"))
                        {
                            continue;
                        }

                        // This matches a separator and "_" anywhere in the lowercased full path, not
                        // only in the last folder name. A root path that contains an underscore-prefixed
                        // folder therefore skips every subfolder under it.
                        if (subDir.ToLower().Contains(Path.DirectorySeparatorChar + "_"))
                        {
                            Logger.Debug("Skipping directory due to name starting with underscore: " + subDir);
                            continue;
                        }

                        // Only DLLs directly in the subfolder are scanned; nested folders are not
                        // searched.
                        String[] files = Directory.GetFiles(subDir, "*.dll");

                        foreach (string file in files)
                        {
                            bool canCheck = true;

                            // Matched as lowercased path suffixes, so a file such as
                            // mynutility.dll also ends with nutility.dll and is skipped.
                            String[] excludeNames = new String[] { "nutility.dll", "nshared.dll", "unmanaged.dll", "system.dll" };

                            foreach (string exclude in excludeNames)
                            {
                                if (file.ToLower().EndsWith(exclude))
                                {
                                    canCheck = false;
                                    break;
                                }
                            }

                            try
                            {
                                if (canCheck)
                                {
                                    Logger.Debug("About to check for plugin interfaces in: " + file);

                                    Assembly domainAssembly = null;

                                    String filePath = file;
                                    // Loading from a byte array keeps no file handle open and
                                    // gives the assembly no load path, so its dependencies must be
                                    // located through pluginDirectories and the resolve handler.
                                    byte[] dllBytes = LoadToByteArray(filePath);

                                    // Replaces the last three characters: Foo.dll becomes Foo.pdb,
                                    // and a symbols file found beside the DLL is loaded with it.
                                    String debugSymbolsPath = filePath.Substring(0, filePath.Length - 3) + "pdb";

                                    if (File.Exists(debugSymbolsPath))
                                    {
                                        Logger.Debug("Plugin PDB also exists: " + debugSymbolsPath);
                                        byte[] pdbBytes = LoadToByteArray(debugSymbolsPath);
                                        domainAssembly = AppDomain.CurrentDomain.Load(dllBytes, pdbBytes);
                                    }
                                    else
                                    {
                                        domainAssembly = AppDomain.CurrentDomain.Load(dllBytes);
                                    }

                                    if (domainAssembly != null)
                                    {
                                        bool foundScreenPlugin = false;

                                        // If a dependency cannot be resolved, GetTypes throws; the
                                        // per-file catch below logs it and the whole DLL is
                                        // skipped.
                                        Type[] types = domainAssembly.GetTypes();

                                        // Screen plugins are instantiated only outside the
                                        // recording process.
                                        if (!recordingService)
                                        {
                                            foreach (Type type in types)
                                            {

                                                if (type.IsPublic == true)
                                                {
                                                    Type myInterface = type.GetInterface("NUtility.IScreenPlugin");

                                                    if (myInterface != null)
                                                    {
                                                        try
                                                        {
                                                            // A type is instantiated only through a public
                                                            // parameterless constructor; types without one are
                                                            // ignored.
                                                            foreach (ConstructorInfo conInfo in type.GetConstructors())
                                                            {
                                                                if (conInfo.GetParameters().Length == 0)
                                                                {
                                                                    Object myInstance = Activator.CreateInstance(type);

                                                                    IScreenPlugin myPlugin = (IScreenPlugin)myInstance;

                                                                    screenPlugins[myPlugin.GetName().ToLower()] = myPlugin;
                                                                    foundScreenPlugin = true;
                                                                }
                                                            }
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            Logger.Error("Error loading screen plugin: " + filePath);
                                                            Logger.Error(ex.ToString());
                                                        }
                                                    }
                                                }
                                            }
                                        }


                                        // Recorder and metadata types are collected in every mode,
                                        // including the recording process.
                                        types = domainAssembly.GetTypes();

                                        foreach (Type type in types)
                                        {
                                            if (type.IsPublic == true)
                                            {
                                                Type myInterface = type.GetInterface("NUtility.IRecorder");

                                                if (myInterface != null)
                                                {
                                                    try
                                                    {
                                                        // A type with the same FullName from another DLL
                                                        // overwrites this entry.
                                                        recorderPlugins[type.FullName] = type;
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        Logger.Error("Error loading recorder plugin: " + filePath);
                                                        Logger.Error(ex.ToString());
                                                    }
                                                }
                                                else
                                                {
                                                    // A type implementing IRecorder is not also checked
                                                    // for IMetadataPlugin.
                                                    myInterface = type.GetInterface("NUtility.IMetadataPlugin");

                                                    if (myInterface != null)
                                                    {
                                                        try
                                                        {
                                                            foreach (ConstructorInfo conInfo in type.GetConstructors())
                                                            {
                                                                if (conInfo.GetParameters().Length == 0)
                                                                {
                                                                    Object myInstance = Activator.CreateInstance(type);

                                                                    IMetadataPlugin myPlugin = (IMetadataPlugin)myInstance;

                                                                    // Discovered metadata plugins are not added to
                                                                    // orderedMetadataPlugins.
                                                                    metadataPlugins[myPlugin.GetName().ToLower()] = myPlugin;
                                                                  
                                                                    Logger.Debug("Loaded MetadataPlugin: " + myPlugin.GetName());
                                                                }
                                                            }
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            Logger.Error("Error loading metadata plugin: " + filePath);
                                                            Logger.Error(ex.ToString());
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        if (!recordingService)
                                        {
                                            // Event-only listeners are taken only from DLLs that
                                            // had no screen plugin; event types inside a
                                            // screen-plugin DLL are not registered here.
                                            if (!foundScreenPlugin)
                                            {
                                                foreach (Type type in types)
                                                {

                                                    if (type.IsPublic == true)
                                                    {
                                                        Type myInterface = type.GetInterface("NUtility.IEventNotification");

                                                        if (myInterface != null)
                                                        {
                                                            try
                                                            {
                                                                foreach (ConstructorInfo conInfo in type.GetConstructors())
                                                                {
                                                                    if (conInfo.GetParameters().Length == 0)
                                                                    {
                                                                        Object myInstance = Activator.CreateInstance(type);

                                                                        IEventNotification evObj = (IEventNotification)myInstance;

                                                                        eventOnlyPlugins[file.ToLower()] = evObj;
                                                                        // Each instance is also added as a listener on the
                                                                        // EventBus singleton at load time.
                                                                        EventBus.GetInstance().AddListener(evObj);

                                                                        foundScreenPlugin = true;
                                                                    }
                                                                }
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                Logger.Error("Error loading screen plugin: " + filePath);
                                                                Logger.Error(ex.ToString());
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // Recorder-only or metadata-only DLLs are not cached, so
                                        // for their dependencies the resolve handler falls back to
                                        // the common folders unless a cached plugin assembly is
                                        // also on the stack.
                                        if (foundScreenPlugin)
                                        { //cache the directory where this was loaded from
                                            // Keyed by assembly FullName, which is what
                                            // PluginResolveEventHandler compares against stack
                                            // frames.
                                            pluginDirectories[domainAssembly.FullName] = subDir;
                                        }
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                Logger.Error("Unexpected error: " + e.ToString());
                            }
                        }
                    }
                }
                catch (System.IO.DirectoryNotFoundException)
                {
                }
                catch (Exception e)
                {
                    Logger.Error("Unexpected error loading plugins: " + e.ToString());
                }
            }
        }

        /// <summary>
        /// In the recording process the first call scans both roots; any other process gets what
        /// LoadPlugins has already collected, an empty map if it has not run.
        /// </summary>
        public Dictionary<string, Type> GetRecorderList()
        {
            if (recordingService && loadedRecordingPlugins == false)
            {
                // Set before scanning, so a failed scan is not retried by later calls.
                loadedRecordingPlugins = true;

                try
                {
                    // Data directory first, install directory second; for duplicate keys the
                    // install-directory entry, loaded later, wins.
                    LoadPluginsFromRoot(SettingsHelper.GetInstance().GetDataDirectory() + "Plugins");
                    LoadPluginsFromRoot(SettingsHelper.GetInstance().GetInstallDirectory() + "Plugins");
                }
                catch (Exception e)
                {
                    Logger.Error("Unexpected error loading plugins: " + e.ToString());
                }
            }

            return recorderPlugins;
        }

        public Dictionary<string, IScreenPlugin> GetPluginList()
        {
            return this.screenPlugins;
        }

        /// <summary>
        /// Scans both roots on every call; a second call loads each DLL again, replaces entries by
        /// key and adds event listeners to EventBus again.
        /// </summary>
        public void LoadPlugins()
        {
            bool zipLoading = true;

            if (zipLoading)
            {
                try
                {
                    LoadPluginsFromRoot(SettingsHelper.GetInstance().GetDataDirectory() + "Plugins");
                    LoadPluginsFromRoot(SettingsHelper.GetInstance().GetInstallDirectory() + "Plugins");
                }
                catch (Exception e)
                {
                    Logger.Error("Unexpected error loading plugins: " + e.ToString());
                }
            }
        }

        /// <summary>
        /// Reads the whole file into memory; FileShare.ReadWrite lets the open succeed while
        /// another process has the file open for writing.
        /// </summary>
        private byte[] LoadToByteArray(string filename)
        {
            FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            byte[] bytes = new byte[fs.Length];
            fs.Read(bytes, 0, bytes.Length);
            fs.Close();

            return bytes;
        }

        /// <summary>
        /// The lowercased key given here need not match plugin.GetName().
        /// </summary>
        public void RegisterPlugin(String name, IScreenPlugin plugin)
        {
            this.screenPlugins[name.ToLower()] = plugin;
        }

        public void RegisterPlugin(IMetadataPlugin plugin)
        {
            // Keyed in lowercase, as discovered plugins are.
            this.metadataPlugins[plugin.GetName().ToLower()] = plugin;
            // Each call appends, so registering the same plugin twice lists it twice here while
            // the dictionary holds it once.
            this.orderedMetadataPlugins.Add(plugin);
        }

        /// <summary>
        /// Case-insensitive lookup that returns null for unknown names; a null name throws from
        /// ToLower.
        /// </summary>
        public IScreenPlugin GetScreenPlugin(String name)
        {
            if (this.screenPlugins.ContainsKey(name.ToLower()))
            {
                return this.screenPlugins[name.ToLower()];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public List<IMetadataPlugin> GetOrderedMetadataPlugins()
        {
            return this.orderedMetadataPlugins;
        }

        public Dictionary<string, IMetadataPlugin> GetMetadataPlugins()
        {
            return this.metadataPlugins;
        }

        /// <summary>
        /// Tries three places in order: the folder of the nearest cached plugin assembly on the
        /// call stack, then the data directory's Plugins/common, then the install directory's.
        /// Returning null lets the runtime report the load failure.
        /// </summary>
        private Assembly PluginResolveEventHandler(object sender, ResolveEventArgs args)
        {
            Logger.Debug("PluginResolveEventHandler: " + args);

            // A dependency already loaded from bytes is handed out again, so every plugin shares
            // one copy of its types.
            foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (loaded.FullName == args.Name)
                {
                    return loaded;
                }
            }

            Assembly missingAssembly = null;

            Assembly parentAssembly = Assembly.GetExecutingAssembly();

            AssemblyName[] refAssemblies = parentAssembly.GetReferencedAssemblies();

            String filename = "";

            Logger.Debug("Known plugin directories:");
            foreach (string key in this.pluginDirectories.Keys)
            {
                Logger.Debug(" - " + key);
            }

            string foundPluginDir = null;

            // Walks the stack outward from this handler; the first frame whose method belongs to a
            // cached plugin assembly picks the folder.
            StackTrace st = new StackTrace(true);

            foreach (StackFrame frame in st.GetFrames())
            {
                String filePath = frame.GetFileName();

                Assembly currentAssembly = frame.GetMethod().Module.Assembly;

                if (this.pluginDirectories.ContainsKey(currentAssembly.FullName))
                {
                    foundPluginDir = this.pluginDirectories[currentAssembly.FullName];
                    break;
                }
            }

            if (foundPluginDir != null)
            {
                if (!foundPluginDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    foundPluginDir += Path.DirectorySeparatorChar;
                }

                // For args.Name "Foo.Bar, Culture=neutral" the simple name is Foo.Bar, so the file
                // looked for is Foo.Bar.dll in that folder.
                filename = foundPluginDir + new AssemblyName(args.Name).Name + ".dll";

                Logger.Debug("Looking for missing assembly(1): " + filename);

                if (File.Exists(filename))
                {
                    byte[] dllBytes = LoadToByteArray(filename);
                    // Dependencies are loaded from bytes without a PDB.
                    missingAssembly = AppDomain.CurrentDomain.Load(dllBytes);
                }
            }


            // The common folders are tried even when no plugin is on the stack, so any unresolved
            // assembly in the process may be served from them.
            if (missingAssembly == null)
            {

                //for dependant DLLs from common, see if they exist in the main Nova tree
                String basePath = SettingsHelper.GetInstance().GetDataDirectory() + Path.Combine("Plugins", "common") + Path.DirectorySeparatorChar;
                filename = basePath + new AssemblyName(args.Name).Name + ".dll";

                Logger.Debug("Looking for assembly in (2) " + filename);

                if (File.Exists(filename))
                {
                    byte[] dllBytes = LoadToByteArray(filename);
                    missingAssembly = AppDomain.CurrentDomain.Load(dllBytes);
                }
                else
                {
                    // The install directory is checked only when the data-directory file is
                    // absent.
                    basePath = SettingsHelper.GetInstance().GetInstallDirectory() + Path.Combine("Plugins", "common") + Path.DirectorySeparatorChar;
                    filename = basePath + new AssemblyName(args.Name).Name + ".dll";

                    Logger.Debug("Looking for assembly in (3) " + filename);

                    if (File.Exists(filename))
                    {
                        byte[] dllBytes = LoadToByteArray(filename);
                        missingAssembly = AppDomain.CurrentDomain.Load(dllBytes);
                    }
                }                    
            }

            return missingAssembly;
        }



    }
}
