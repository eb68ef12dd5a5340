/*
 * Process-wide settings store that loads config.xml from the data folder into an XmlDocument and
 * answers XPath reads through a cache. The constructor picks a registry root from the process
 * name, reads the data and install folders from the registry, and then calls Reload, which repairs
 * or recreates the config from the master copy. GetSetting checks the file's write time at most
 * every ten seconds and reloads when it changed on disk, carrying MVPMode and ClientIdentifier
 * across the reload. SetSetting changes only the in-memory document and cache, overrides change
 * only the cache, and nothing reaches disk until Save swaps in a new file. GetCountryName maps the
 * Windows GeoID to an English name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using System.Threading;
using System.Xml.XPath;

using Microsoft.Win32;

namespace NUtility {
    public class SettingsHelper {
        /// <summary>
        /// Registry key name under HKLM\Software; the constructor replaces it when the process name
        /// matches one of its known names.
        /// </summary>
        private static string registryRoot = "npvr";
        /// <summary>
        /// Read only by the constructor, so DisableRegistryLookup must run before the first
        /// GetInstance to skip both the registry and the install-folder fallback.
        /// </summary>
        private static bool disableRegistryLookup = false;

        private static string dbFileName = "npvr.db3";
        /// <summary>
        /// Every folder path kept by this class ends with this separator.
        /// </summary>
        private static readonly string separator = Path.DirectorySeparatorChar.ToString();
        // Off Windows the drive-letter defaults cannot exist: the user's local data folder is used.
        private static string dataDirectory = RuntimePlatform.IsWindows() ? "C:\\Users\\Public\\NPVR\\" :
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "NPVR") + separator;
        /// <summary>
        /// Off Windows this is the running program's folder, with all trailing separators trimmed
        /// and exactly one put back.
        /// </summary>
        private static string installDirectory = RuntimePlatform.IsWindows() ? "C:\\Program Files\\NPVR\\" :
            AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + separator;

        /// <summary>
        /// Windows-only kernel32 imports; GetCountryName calls GetUserGeoID only when
        /// RuntimePlatform reports Windows.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetLocaleInfo(int Locale, int LCType, [In()][MarshalAs(UnmanagedType.LPWStr)] string lpLCData, int cchData);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetUserGeoID(int GeoClass);

        const int LOCALE_SENGCOUNTRY = 0x1002;
        /// <summary>
        /// The one instance GetInstance hands out; null until the first call has finished
        /// constructing it.
        /// </summary>
        private static SettingsHelper singleton = null;

        /// <summary>
        /// The parsed config; null after a failed Reload or when the constructor returns early for
        /// LandaRia.
        /// </summary>
        private XmlDocument doc;
        /// <summary>
        /// Path of the config last loaded successfully; CheckForConfigUpdate watches its write
        /// time.
        /// </summary>
        private string filename;

        /// <summary>
        /// Maps an XPath to its text for every value read, set or overridden; a hit here is
        /// returned without touching the document.
        /// </summary>
        private Hashtable settingsCache = new Hashtable();

        /// <summary>
        /// Rebuilt from the registry's data folder, again from the /Settings/Skin setting, and by
        /// SetOverride on that path; off Windows it starts under the local data folder.
        /// </summary>
        String skinDirectory = RuntimePlatform.IsWindows() ? "C:\\Users\\Public\\NPVR\\Skin\\Default\\" : dataDirectory + "skin" + separator + "Default" + separator;
        /// <summary>
        /// Times that drive CheckForConfigUpdate: when the file was last checked, and the write
        /// time of the config last loaded or saved.
        /// </summary>
        DateTime lastFileCheckTime = DateTime.Now;
        DateTime lastFileWriteTime = DateTime.Now;

        /// <summary>
        /// Setting paths that LogUsedSettings sorts and writes out; that method does nothing while
        /// the list is empty.
        /// </summary>
        List<string> usedSettings = new List<string>();

        /// <summary>
        /// GeoID to English country name, filled on the first Windows call to GetCountryName.
        /// </summary>
        Hashtable countryCodes;

        /// <summary>
        /// Set when Reload had to create config.xml from the master; once set it is never cleared.
        /// </summary>
        private bool isFirstRun = false;

        /// <summary>
        /// Folders are resolved in this order: static defaults, then registry values, then the skin
        /// name from the loaded config. A registry DataDirectory or InstallDirectory value
        /// therefore replaces anything set earlier through SetDataDirectory or SetInstallDirectory,
        /// unless DisableRegistryLookup ran first.
        /// </summary>
        private SettingsHelper() {
            // The first matching name wins, and the test ignores case because the name is
            // upper-cased; a process matching none keeps the current registryRoot.
            if (System.Diagnostics.Process.GetCurrentProcess().ProcessName.ToUpper().Contains("CAST4ME")) {
                registryRoot = "Cast4ME";
            }
            else if (System.Diagnostics.Process.GetCurrentProcess().ProcessName.ToUpper().Contains("TELBENOR")) {
                registryRoot = "TelbeNor";
            }
            else if (System.Diagnostics.Process.GetCurrentProcess().ProcessName.ToUpper().Contains("GAMERCAP")) {
                registryRoot = "GamerCap";
            }
            else if (System.Diagnostics.Process.GetCurrentProcess().ProcessName.ToUpper().Contains("TV2HLS")) {
                registryRoot = "TV2HLS";
            }
            else if (System.Diagnostics.Process.GetCurrentProcess().ProcessName.ToUpper().Contains("INDONESIANCLOUD")) {
                registryRoot = "INDONESIANCLOUD";
            }
            if (!disableRegistryLookup) {
                // Opened read-only; the Wow6432Node key is tried only when the plain one is
                // missing, which is where a 32-bit install's keys appear on 64-bit Windows.
                RegistryKey root = Registry.LocalMachine.OpenSubKey("Software\\" + registryRoot, RegistryKeyPermissionCheck.ReadSubTree);
                if (root == null) {
                    root = Registry.LocalMachine.OpenSubKey("Software\\Wow6432Node\\" + registryRoot, RegistryKeyPermissionCheck.ReadSubTree);
                }
                if (root != null) {
                    // A missing registry value keeps the current default.
                    dataDirectory = (String)root.GetValue("DataDirectory", dataDirectory);
                    // Every folder kept here ends in a separator so callers can append file names
                    // directly.
                    if (!dataDirectory.EndsWith(separator)) {
                        dataDirectory += separator;
                    }
                    installDirectory = (String)root.GetValue("InstallDirectory", installDirectory);
                    if (!installDirectory.EndsWith(separator)) {
                        installDirectory += separator;
                    }
                    // A data folder taken from the registry also moves the default skin folder
                    // under it.
                    skinDirectory = dataDirectory + "skin" + separator + "Default" + separator;
                    root.Close();
                }
                try {
                    // The 32-bit Program Files folder is tried only while the default install path
                    // is still in use and absent; any file-system error keeps the current path.
                    if (installDirectory == @"C:\Program Files\NPVR\" && !Directory.Exists(installDirectory) && Directory.Exists(@"C:\Program Files (x86)\NPVR\")) {
                        installDirectory = @"C:\Program Files (x86)\NPVR\";
                    }
                }
                catch (Exception) {
                }
            }
            // In the main LandaRia process a missing KeyMappings.xml ends the application before
            // the config is loaded.
            if (System.Diagnostics.Process.GetCurrentProcess().ProcessName == "LandaRia") {
                String keyMappingsFilename = dataDirectory + "KeyMappings.xml";
                if (!File.Exists(keyMappingsFilename)) {
                    Application.Exit();
                    // Returning here skips Reload, so doc stays null for this instance.
                    return;
                }
            }
            // Off Windows the data folder may not exist yet, and Reload copies config.xml into it.
            if (!RuntimePlatform.IsWindows()) {
                Directory.CreateDirectory(dataDirectory);
            }
            // Must run before the skin lookup below, which reads the loaded document.
            Reload();
            try {
                // The skin folder comes from the config, e.g. Skin "Blue" gives dataDirectory +
                // "skin", "Blue" and a separator. Errors keep the registry-based default.
                skinDirectory = dataDirectory + "skin" + separator + GetSetting("/Settings/Skin", "Default") + separator;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Created lazily on first call and returned unchanged afterwards, so the constructor's
        /// registry and skin choices are made only once per process.
        /// </summary>
        public static SettingsHelper GetInstance() {
            if (singleton == null) {
                singleton = new SettingsHelper();
            }
            return singleton;
        }

        /// <summary>
        /// Has effect only before the first GetInstance, since the constructor is the only reader
        /// of the flag.
        /// </summary>
        public static void DisableRegistryLookup() {
            disableRegistryLookup = true;
        }

        /// <summary>
        /// Reloads config.xml when it has been written on disk since it was last loaded or saved,
        /// keeping two in-memory values across the reload.
        /// </summary>
        private void CheckForConfigUpdate() {
            // Runs at most once per ten seconds of calls; between checks, edits made on disk go
            // unseen.
            if (lastFileCheckTime.AddSeconds(10) < DateTime.Now) {
                FileInfo fi = new FileInfo(filename);
                // The five-second slack keeps a write time close to the recorded one from counting
                // as a change: if t was recorded, a file written at t+4 s causes no reload, while
                // t+6 s does.
                if (lastFileWriteTime.AddSeconds(5) < fi.LastWriteTimeUtc) {
                    bool mvpMode = false;
                    // Reload empties the cache, so these two values are captured first and written
                    // back afterwards with SetSetting, which also updates their nodes when they
                    // exist.
                    if (settingsCache.ContainsKey("/MVPMode") && (string)settingsCache["/MVPMode"] == "true") {
                        mvpMode = true;
                    }
                    String clientId = null;
                    if (settingsCache.ContainsKey("/ClientIdentifier")) {
                        clientId = (String)settingsCache["/ClientIdentifier"];
                    }
                    Reload();
                    if (mvpMode) {
                        GetInstance().SetSetting("/MVPMode", true);
                    }
                    if (clientId != null) {
                        GetInstance().SetSetting("/ClientIdentifier", clientId);
                    }
                    lastFileWriteTime = fi.LastWriteTimeUtc;
                }
                lastFileCheckTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Ignores case: any AppDomain friendly name containing "nrecord" counts.
        /// </summary>
        public bool IsServiceInstance() {
            if (AppDomain.CurrentDomain.FriendlyName.ToLower().Contains("nrecord")) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads config.xml from the data folder into a new document and clears the cache, which
        /// drops every override and cached read. Recovery runs in order: a zero-byte file is
        /// deleted, a missing file is replaced by a copy of the master, and a file that fails to
        /// parse is renamed with "-broken" before the master is copied in. Any other error is
        /// logged.
        /// </summary>
        public void Reload() {
            string configFilename = GetDataDirectory() + "config.xml";
            // A data folder without the master (a client's own) takes the one beside the program.
            string defaultConfigFilename = GetDataDirectory() + "Config-master-dont-edit.xml";
            if (!System.IO.File.Exists(defaultConfigFilename)) {
                defaultConfigFilename = GetInstallDirectory() + "Config-master-dont-edit.xml";
            }
            try {
                bool repaired = false;
                if (System.IO.File.Exists(configFilename) && new FileInfo(configFilename).Length == 0) {
                    System.IO.File.Delete(configFilename);
                    repaired = true;
                }
                // Also reached after a zero-byte file is deleted, so that case counts as a first
                // run too; File.Copy throws if the master is missing, which the outer catch logs.
                if (!System.IO.File.Exists(configFilename)) {
                    isFirstRun = true;
                    System.IO.File.Copy(defaultConfigFilename, configFilename);
                }
                doc = new XmlDocument();
                try {
                    doc.Load(configFilename);
                }
                catch (Exception) {
                    // File.Move throws if the -broken file already exists; the outer catch then
                    // logs and doc ends up null.
                    System.IO.File.Move(configFilename, configFilename.Replace(".xml", "-broken.xml"));
                    System.IO.File.Copy(defaultConfigFilename, configFilename);
                    doc.Load(configFilename);
                }
                filename = configFilename;
                settingsCache = new Hashtable();

                // Starting the watch from the file's current write time stops the next check from
                // reloading the same file again.
                FileInfo fi = new FileInfo(filename);
                lastFileWriteTime = fi.LastWriteTimeUtc;
                lastFileCheckTime = DateTime.Now;
                if (repaired) {
                    // This instance, since during construction the singleton is not yet assigned.
                    SetSetting("/Settings/Error", "Config.xml was zero bytes long. A new file has been created.");
                }
            }
            catch (Exception ex) {
                // After this doc is null, and the typed GetSetting overloads log and return their
                // defaults for paths not in the cache.
                Logger.Error("Unexpected error loading (" + configFilename + "): " + ex.ToString());
                doc = null;
            }
        }

        public bool IsFirstRun() {
            return isFirstRun;
        }

        public string GetDataDirectory() {
            return dataDirectory;
        }

        /// <summary>
        /// The per-user folder a host hands in through LANDARIA_DATADIR_USERDATA, else the data
        /// folder; it ends with a separator and exists.
        /// </summary>
        public string GetUserDataDirectory() {
            string directory = Environment.GetEnvironmentVariable("LANDARIA_DATADIR_USERDATA");
            if (string.IsNullOrEmpty(directory)) {
                return dataDirectory;
            }
            if (!directory.EndsWith(separator)) {
                directory += separator;
            }
            Directory.CreateDirectory(directory);
            return directory;
        }

        /// <summary>
        /// Static and applied at once: later Reload and Save calls use the new folder, but
        /// skinDirectory keeps the folder it already holds until a skin override rebuilds it.
        /// </summary>
        public static void SetDataDirectory(string directory) {
            if (!directory.EndsWith(separator)) {
                directory += separator;
            }
            dataDirectory = directory;
        }

        /// <summary>
        /// Read only by the constructor, which replaces it when the process name matches one of its
        /// known names.
        /// </summary>
        public static void SetRegistryRoot(string keyName) {
            registryRoot = keyName;
        }

        /// <summary>
        /// Adds a trailing separator if it is missing; a registry InstallDirectory value read at
        /// construction replaces it.
        /// </summary>
        public static void SetInstallDirectory(string directory) {
            if (!directory.EndsWith(separator)) {
                directory += separator;
            }
            installDirectory = directory;
        }

        public static void SetDatabaseFilename(string databaseFileName) {
            dbFileName = databaseFileName;
        }

        public string GetDatabaseFilename() {
            return dbFileName;
        }

        public string GetInstallDirectory() {
            return installDirectory;
        }

        public string GetSkinDirectory() {
            return skinDirectory;
        }

        /// <summary>
        /// Returns the node's inner text, or defaultValue when no node matches.
        /// </summary>
        public string GetSetting(String xpath, String defaultValue) {
            // In MVP mode animation is reported as off whatever the config holds; this test reads
            // the cache before any reload check.
            if (xpath == "/Settings/General/EnableAnimation") {
                if (settingsCache.ContainsKey("/MVPMode") && (string)settingsCache["/MVPMode"] == "true") {
                    return "false";
                }
            }
            // Checked before the cache, so a reload from disk clears stale entries before they can
            // be returned.
            CheckForConfigUpdate();
            if (settingsCache.Contains(xpath)) {
                return (String)settingsCache[xpath];
            }
            String current = defaultValue;
            XmlNode node = doc.SelectSingleNode(xpath);
            if (node != null) {
                current = node.InnerText;
            }
            // A missing node caches defaultValue itself: GetSetting("/X", "a") with no /X node
            // stores "a", and a later GetSetting("/X", "b") returns "a".
            settingsCache[xpath] = current;
            return current;
        }

        /// <summary>
        /// Shares the string cache and passes the default as text, so a missing node parses back to
        /// it. Parsing uses the current culture: "42" gives 42, while "abc" or "" is logged and
        /// gives defaultValue.
        /// </summary>
        public int GetSetting(String xpath, int defaultValue) {
            int current = defaultValue;
            try {
                String settingText = GetSetting(xpath, defaultValue.ToString());
                current = int.Parse(settingText);
            }
            catch (Exception ex) {
                Logger.Error("Unexpected error parsing int setting: " + ex.ToString());
                return defaultValue;
            }
            return current;
        }

        /// <summary>
        /// Uses the invariant culture both ways, so "1.5" reads as 1.5 whatever the machine's
        /// decimal separator; a parse failure is logged and returns defaultValue.
        /// </summary>
        public float GetSetting(String xpath, float defaultValue) {
            float current = defaultValue;
            try {
                String settingText = GetSetting(xpath, defaultValue.ToString(NumberFormatInfo.InvariantInfo));
                current = float.Parse(settingText, NumberFormatInfo.InvariantInfo);
            }
            catch (Exception ex) {
                Logger.Error("Unexpected error parsing int setting: " + ex.ToString());
                return defaultValue;
            }
            return current;
        }

        /// <summary>
        /// Only the exact texts "true" and "false" count, and anything else, such as "True" or "1",
        /// yields defaultValue. The default is passed as bool.ToString(), which gives "True" or
        /// "False", so a missing node also falls through to defaultValue.
        /// </summary>
        public bool GetSetting(String xpath, bool defaultValue) {
            bool current = defaultValue;
            try {
                String settingText = GetSetting(xpath, defaultValue.ToString());
                if (settingText == "true") {
                    current = true;
                }
                else if (settingText == "false") {
                    current = false;
                }
                else {
                    current = defaultValue;
                }
            }
            catch (Exception ex) {
                Logger.Error("Unexpected error parsing int setting: " + ex.ToString());
                return defaultValue;
            }
            return current;
        }

        /// <summary>
        /// Writes config.xml.new first, then swaps it in and keeps the previous file as
        /// config.xml.old, so a failed write leaves the live file untouched. Every error is
        /// logged, and with no existing config.xml the first Move throws and nothing is saved.
        /// </summary>
        public void Save() {
            try {
                string configFilename = GetDataDirectory() + "config.xml";
                if (System.IO.File.Exists(configFilename + ".new")) {
                    System.IO.File.Delete(configFilename + ".new");
                }
                doc.Save(configFilename + ".new");
                if (System.IO.File.Exists(configFilename + ".old")) {
                    System.IO.File.Delete(configFilename + ".old");
                }
                System.IO.File.Move(configFilename, configFilename + ".old");
                System.IO.File.Move(configFilename + ".new", configFilename);
                // Recording the new write time keeps CheckForConfigUpdate from reloading the file
                // that this instance just wrote.
                lastFileWriteTime = new FileInfo(configFilename).LastWriteTimeUtc;
                Thread.Sleep(10);
            }
            catch (Exception ex) {
                Logger.Error("Unexpected error saving settings: " + ex.ToString());
            }
        }

        /// <summary>
        /// Drops only the cached value, so the next GetSetting reads the document again; a value
        /// set by SetSetting on a path with no node is lost here.
        /// </summary>
        public void RemoveOverride(String xpath) {
            if (settingsCache.ContainsKey(xpath)) {
                settingsCache.Remove(xpath);
            }
        }

        /// <summary>
        /// Changes the cached value alone: the document and file are untouched, and any Reload,
        /// including an automatic one after an edit on disk, discards it.
        /// </summary>
        public void SetOverride(String xpath, String settingValue) {
            settingsCache[xpath] = settingValue;
            // Matched ignoring case; the skin folder is rebuilt from the data folder, so "Dark"
            // gives dataDirectory + "skin", "Dark" and a separator.
            if (xpath.ToLower() == "/settings/skin") {
                skinDirectory = dataDirectory + "skin" + separator + settingValue + separator;
            }
        }

        /// <summary>
        /// Updates the in-memory document and the cache, and nothing reaches disk until Save. An
        /// XPath with no matching node is never created in the document, so its value lives only in
        /// the cache and is lost on Reload. Unlike SetOverride, a skin change made here leaves the
        /// skin folder unchanged.
        /// </summary>
        public void SetSetting(String xpath, String settingValue) {
            XmlNode node = doc.SelectSingleNode(xpath);
            if (node != null) {
                node.InnerText = settingValue;
            }
            settingsCache[xpath] = settingValue;
        }

        /// <summary>
        /// Writes lowercase text, the only form the bool reader accepts.
        /// </summary>
        public void SetSetting(String xpath, bool settingValue) {
            if (settingValue) {
                SetSetting(xpath, "true");
            }
            else {
                SetSetting(xpath, "false");
            }
        }

        /// <summary>
        /// Both node getters skip the cache and return live nodes of doc: edits to them reach the
        /// file on Save but do not change values already cached.
        /// </summary>
        public XmlNode GetSettingsNode(String xpath) {
            CheckForConfigUpdate();
            return doc.SelectSingleNode(xpath);
        }
        public XmlNodeList GetSettingsNodes(String xpath) {
            CheckForConfigUpdate();
            return doc.SelectNodes(xpath);
        }

        /// <summary>
        /// Writes Config-master-dont-edit-trimmed.xml in the data folder from lines of config.xml,
        /// for each distinct used path in sorted order. Sorting groups paths that share a parent,
        /// so each parent's opening line is written once, after the closing line of the previous
        /// parent. For every path, the first config line containing its opening tag is copied, and
        /// matching is by plain text.
        /// </summary>
        public void LogUsedSettings() {
            if (usedSettings.Count > 0) {
                Logger.Debug("Used Settings:");
                usedSettings.Sort();
                // Lines come from config.xml as it is on disk, not from the in-memory document, so
                // unsaved SetSetting changes do not appear.
                string configFilename = GetDataDirectory() + "config.xml";
                String[] configFile = File.ReadAllLines(configFilename);
                string trimmedConfigFilename = GetDataDirectory() + "Config-master-dont-edit-trimmed.xml";
                StreamWriter sw = File.CreateText(trimmedConfigFilename);
                sw.WriteLine("<Settings>");
                List<string> doneSettings = new List<string>();
                string prev = "";
                foreach (string s in usedSettings) {
                    // doneSettings skips repeated paths, which sit next to each other after the
                    // sort.
                    if (!doneSettings.Contains(s)) {
                        doneSettings.Add(s);
                        Logger.Debug(s);
                        // For example, "/Settings/General/Skin" splits into "", "Settings",
                        // "General" and "Skin", giving the parent "General" and the setting name
                        // "Skin".
                        String[] pieces = s.Split('/');
                        String parent = pieces[pieces.Length - 2];
                        // A direct child of Settings is given a different parent name, so the
                        // <Settings> line written above is not searched for and copied again.
                        if (parent == "Settings") {
                            parent = "sdsdsd";
                        }
                        // On a new parent, the first line closing the previous parent is written,
                        // followed by the first line opening the new one.
                        if (parent != prev) {
                            foreach (String l in configFile) {
                                if (l.Contains("</" + prev + ">")) {
                                    sw.WriteLine(l);
                                    break;
                                }
                            }

                            foreach (String l in configFile) {
                                if (l.Contains("<" + parent + ">")) {
                                    sw.WriteLine(l);
                                    break;
                                }
                            }
                            prev = parent;
                        }
                        String setting = s.Substring(s.LastIndexOf('/') + 1);
                        foreach (String l in configFile) {
                            if (l.Contains("<" + setting + ">")) {
                                sw.WriteLine(l);
                                break;
                            }
                        }
                    }
                }
                // Closes the last parent group before the root closing tag.
                foreach (String l in configFile) {
                    if (l.Contains("</" + prev + ">")) {
                        sw.WriteLine(l);
                        break;
                    }
                }
                sw.WriteLine("</Settings>");
                sw.Close();
            }
        }

        /// <summary>
        /// Returns the live document rather than a copy, so changes made through it bypass the
        /// cache and are written by Save.
        /// </summary>
        public XmlDocument GetBackingDocument() {
            return doc;
        }

        /// <summary>
        /// Stores the number as current-culture text, which the int reader parses back.
        /// </summary>
        public void SetSetting(String xpath, int settingValue) {
            SetSetting(xpath, settingValue.ToString());
        }

        /// <summary>
        /// On Windows, returns an English country name from the table below, with "other" for any
        /// GeoID not in it; elsewhere, the current region names the country.
        /// </summary>
        public string GetCountryName() {
            // Off Windows there is no GeoID to ask for: the current region names the country.
            if (!RuntimePlatform.IsWindows()) {
                return RegionInfo.CurrentRegion.EnglishName;
            }
            // GetUserGeoID with 16 (GEOCLASS_NATION) returns the user's nation GeoID.
            int geoId = GetUserGeoID(16);
            // Built once per instance on first use; keys are compared with the value GetUserGeoID
            // returned, so 244 gives "United States".
            if (countryCodes == null) {
                countryCodes = new Hashtable();
                countryCodes[2] = "Antigua and Barbuda";
                countryCodes[3] = "Afghanistan";
                countryCodes[4] = "Algeria";
                countryCodes[5] = "Azerbaijan";
                countryCodes[6] = "Albania";
                countryCodes[7] = "Armenia";
                countryCodes[8] = "Andorra";
                countryCodes[9] = "Angola";
                countryCodes[10] = "American Samoa";
                countryCodes[11] = "Argentina";
                countryCodes[12] = "Australia";
                countryCodes[14] = "Austria";
                countryCodes[17] = "Bahrain";
                countryCodes[18] = "Barbados";
                countryCodes[19] = "Botswana";
                countryCodes[20] = "Bermuda";
                countryCodes[21] = "Belgium";
                countryCodes[22] = "Bahamas, The";
                countryCodes[23] = "Bangladesh";
                countryCodes[24] = "Belize";
                countryCodes[25] = "Bosnia and Herzegovina";
                countryCodes[26] = "Bolivia";
                countryCodes[27] = "Myanmar";
                countryCodes[28] = "Benin";
                countryCodes[29] = "Belarus";
                countryCodes[30] = "Solomon Islands";
                countryCodes[32] = "Brazil";
                countryCodes[34] = "Bhutan";
                countryCodes[35] = "Bulgaria";
                countryCodes[37] = "Brunei";
                countryCodes[38] = "Burundi";
                countryCodes[39] = "Canada";
                countryCodes[40] = "Cambodia";
                countryCodes[41] = "Chad";
                countryCodes[42] = "Sri Lanka";
                countryCodes[43] = "Congo";
                countryCodes[44] = "Congo (DRC)";
                countryCodes[45] = "China";
                countryCodes[46] = "Chile";
                countryCodes[49] = "Cameroon";
                countryCodes[50] = "Comoros";
                countryCodes[51] = "Colombia";
                countryCodes[54] = "Costa Rica";
                countryCodes[55] = "Central African Republic";
                countryCodes[56] = "Cuba";
                countryCodes[57] = "Cape Verde";
                countryCodes[59] = "Cyprus";
                countryCodes[61] = "Denmark";
                countryCodes[62] = "Djibouti";
                countryCodes[63] = "Dominica";
                countryCodes[65] = "Dominican Republic";
                countryCodes[66] = "Ecuador";
                countryCodes[67] = "Egypt";
                countryCodes[68] = "Ireland";
                countryCodes[69] = "Equatorial Guinea";
                countryCodes[70] = "Estonia";
                countryCodes[71] = "Eritrea";
                countryCodes[72] = "El Salvador";
                countryCodes[73] = "Ethiopia";
                countryCodes[75] = "Czech Republic";
                countryCodes[77] = "Finland";
                countryCodes[78] = "Fiji Islands";
                countryCodes[80] = "Micronesia";
                countryCodes[81] = "Faroe Islands";
                countryCodes[84] = "France";
                countryCodes[86] = "Gambia, The";
                countryCodes[87] = "Gabon";
                countryCodes[88] = "Georgia";
                countryCodes[89] = "Ghana";
                countryCodes[90] = "Gibraltar";
                countryCodes[91] = "Grenada";
                countryCodes[93] = "Greenland";
                countryCodes[94] = "Germany";
                countryCodes[98] = "Greece";
                countryCodes[99] = "Guatemala";
                countryCodes[100] = "Guinea";
                countryCodes[101] = "Guyana";
                countryCodes[103] = "Haiti";
                countryCodes[104] = "Hong Kong SAR";
                countryCodes[106] = "Honduras";
                countryCodes[108] = "Croatia";
                countryCodes[109] = "Hungary";
                countryCodes[110] = "Iceland";
                countryCodes[111] = "Indonesia";
                countryCodes[113] = "India";
                countryCodes[114] = "British Indian Ocean Territory";
                countryCodes[116] = "Iran";
                countryCodes[117] = "Israel";
                countryCodes[118] = "Italy";
                countryCodes[119] = "Côte d'Ivoire";
                countryCodes[121] = "Iraq";
                countryCodes[122] = "Japan";
                countryCodes[124] = "Jamaica";
                countryCodes[125] = "Jan Mayen";
                countryCodes[126] = "Jordan";
                countryCodes[127] = "Johnston Atoll";
                countryCodes[129] = "Kenya";
                countryCodes[130] = "Kyrgyzstan";
                countryCodes[131] = "North Korea";
                countryCodes[133] = "Kiribati";
                countryCodes[134] = "Korea";
                countryCodes[136] = "Kuwait";
                countryCodes[137] = "Kazakhstan";
                countryCodes[138] = "Laos";
                countryCodes[139] = "Lebanon";
                countryCodes[140] = "Latvia";
                countryCodes[141] = "Lithuania";
                countryCodes[142] = "Liberia";
                countryCodes[143] = "Slovakia";
                countryCodes[145] = "Liechtenstein";
                countryCodes[146] = "Lesotho";
                countryCodes[147] = "Luxembourg";
                countryCodes[148] = "Libya";
                countryCodes[149] = "Madagascar";
                countryCodes[151] = "Macao SAR";
                countryCodes[152] = "Moldova";
                countryCodes[154] = "Mongolia";
                countryCodes[156] = "Malawi";
                countryCodes[157] = "Mali";
                countryCodes[158] = "Monaco";
                countryCodes[159] = "Morocco";
                countryCodes[160] = "Mauritius";
                countryCodes[162] = "Mauritania";
                countryCodes[163] = "Malta";
                countryCodes[164] = "Oman";
                countryCodes[165] = "Maldives";
                countryCodes[166] = "Mexico";
                countryCodes[167] = "Malaysia";
                countryCodes[168] = "Mozambique";
                countryCodes[173] = "Niger";
                countryCodes[174] = "Vanuatu";
                countryCodes[175] = "Nigeria";
                countryCodes[176] = "Netherlands";
                countryCodes[177] = "Norway";
                countryCodes[178] = "Nepal";
                countryCodes[180] = "Nauru";
                countryCodes[181] = "Suriname";
                countryCodes[182] = "Nicaragua";
                countryCodes[183] = "New Zealand";
                countryCodes[184] = "Palestinian Authority";
                countryCodes[185] = "Paraguay";
                countryCodes[187] = "Peru";
                countryCodes[190] = "Pakistan";
                countryCodes[191] = "Poland";
                countryCodes[192] = "Panama";
                countryCodes[193] = "Portugal";
                countryCodes[194] = "Papua New Guinea";
                countryCodes[195] = "Palau";
                countryCodes[196] = "Guinea-Bissau";
                countryCodes[197] = "Qatar";
                countryCodes[198] = "Reunion";
                countryCodes[199] = "Marshall Islands";
                countryCodes[200] = "Romania";
                countryCodes[201] = "Philippines";
                countryCodes[202] = "Puerto Rico";
                countryCodes[203] = "Russia";
                countryCodes[204] = "Rwanda";
                countryCodes[205] = "Saudi Arabia";
                countryCodes[206] = "St. Pierre and Miquelon";
                countryCodes[207] = "St. Kitts and Nevis";
                countryCodes[208] = "Seychelles";
                countryCodes[209] = "South Africa";
                countryCodes[210] = "Senegal";
                countryCodes[212] = "Slovenia";
                countryCodes[213] = "Sierra Leone";
                countryCodes[214] = "San Marino";
                countryCodes[215] = "Singapore";
                countryCodes[216] = "Somalia";
                countryCodes[217] = "Spain";
                countryCodes[218] = "St. Lucia";
                countryCodes[219] = "Sudan";
                countryCodes[220] = "Svalbard";
                countryCodes[221] = "Sweden";
                countryCodes[222] = "Syria";
                countryCodes[223] = "Switzerland";
                countryCodes[224] = "United Arab Emirates";
                countryCodes[225] = "Trinidad and Tobago";
                countryCodes[227] = "Thailand";
                countryCodes[228] = "Tajikistan";
                countryCodes[231] = "Tonga";
                countryCodes[232] = "Togo";
                countryCodes[233] = "São Tomé and Príncipe";
                countryCodes[234] = "Tunisia";
                countryCodes[235] = "Turkey";
                countryCodes[236] = "Tuvalu";
                countryCodes[237] = "Taiwan";
                countryCodes[238] = "Turkmenistan";
                countryCodes[239] = "Tanzania";
                countryCodes[240] = "Uganda";
                countryCodes[241] = "Ukraine";
                countryCodes[242] = "United Kingdom";
                countryCodes[244] = "United States";
                countryCodes[245] = "Burkina Faso";
                countryCodes[246] = "Uruguay";
                countryCodes[247] = "Uzbekistan";
                countryCodes[248] = "St. Vincent and the Grenadines";
                countryCodes[249] = "Venezuela";
                countryCodes[251] = "Vietnam";
                countryCodes[252] = "Virgin Islands";
                countryCodes[253] = "Vatican City";
                countryCodes[254] = "Namibia";
                countryCodes[258] = "Wake Island";
                countryCodes[259] = "Samoa";
                countryCodes[260] = "Swaziland";
                countryCodes[261] = "Yemen";
                countryCodes[263] = "Zambia";
                countryCodes[264] = "Zimbabwe";
                countryCodes[269] = "Serbia";
                countryCodes[300] = "Anguilla";
                countryCodes[301] = "Antarctica";
                countryCodes[302] = "Aruba";
                countryCodes[303] = "Ascension Island";
                countryCodes[304] = "Ashmore and Cartier Islands";
                countryCodes[305] = "Baker Island";
                countryCodes[306] = "Bouvet Island";
                countryCodes[307] = "Cayman Islands";
                countryCodes[308] = "Channel Islands";
                countryCodes[309] = "Christmas Island";
                countryCodes[310] = "Clipperton Island";
                countryCodes[311] = "Cocos (Keeling) Islands";
                countryCodes[312] = "Cook Islands";
                countryCodes[313] = "Coral Sea Islands";
                countryCodes[314] = "Diego Garcia";
                countryCodes[315] = "Falkland Islands (Islas Malvinas)";
                countryCodes[317] = "French Guiana";
                countryCodes[318] = "French Polynesia";
                countryCodes[319] = "French Southern and Antarctic Lands";
                countryCodes[321] = "Guadeloupe";
                countryCodes[322] = "Guam";
                countryCodes[323] = "Guantanamo Bay";
                countryCodes[324] = "Guernsey";
                countryCodes[325] = "Heard Island and McDonald Islands";
                countryCodes[326] = "Howland Island";
                countryCodes[327] = "Jarvis Island";
                countryCodes[328] = "Jersey";
                countryCodes[329] = "Kingman Reef";
                countryCodes[330] = "Martinique";
                countryCodes[331] = "Mayotte";
                countryCodes[332] = "Montserrat";
                countryCodes[333] = "Netherlands Antilles";
                countryCodes[334] = "New Caledonia";
                countryCodes[335] = "Niue";
                countryCodes[336] = "Norfolk Island";
                countryCodes[337] = "Northern Mariana Islands";
                countryCodes[338] = "Palmyra Atoll";
                countryCodes[339] = "Pitcairn Islands";
                countryCodes[340] = "Rota Island";
                countryCodes[341] = "Saipan";
                countryCodes[342] = "South Georgia and the South Sandwich Islands";
                countryCodes[343] = "St. Helena";
                countryCodes[346] = "Tinian Island";
                countryCodes[347] = "Tokelau";
                countryCodes[348] = "Tristan da Cunha";
                countryCodes[349] = "Turks and Caicos Islands";
                countryCodes[351] = "Virgin Islands, British";
                countryCodes[352] = "Wallis and Futuna";
                countryCodes[15126] = "Isle of Man";
                countryCodes[19618] = "Macedonia, FYROM";
                countryCodes[21242] = "Midway Islands";
                countryCodes[7299303] = "Timor-Leste";
            }
            if (countryCodes.ContainsKey(geoId)) {
                return (string)countryCodes[geoId];
            }
            else {
                return "other";
            }
        }
    }
}
