/*
 * Checks a configured web address in the background for a newly published version and notifies the
 * application when the reported version changes. The only instance is built when the class is
 * first used. Its constructor starts a low-priority background thread if online checks are
 * enabled, and GetInstance sets the callback that thread later calls. The thread waits five
 * seconds and skips the check if the configured interval has not passed. Otherwise it requests the
 * XML with a hashed machine identifier, compares the reported version with the last notified one,
 * and records the outcome in settings.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;
using NUtility;
using System.Threading;
using System.Xml;
using System.Management;
using System.Windows.Forms;


namespace TelbeNor
{
    /// <summary>
    /// Check for new versions of the application on the nominated server.
    /// Runs in a thread so does not delay normal operation of app.
    /// </summary>
    public class VersionChecker
    {
        /// <summary>
        /// Created during static initialisation, so the constructor, and possibly the checker
        /// thread, runs on the first use of VersionChecker.
        /// </summary>
        private static VersionChecker singleton = new VersionChecker();
        /// <summary>
        /// Last version string fetched online; stays empty until a fetch succeeds.
        /// </summary>
        private string currentVersion = "";
        /// <summary>
        /// Set true when the fetched version differs from the last notified one; it is never reset
        /// to false.
        /// </summary>
        private bool newVersionAvailable;
        /// <summary>
        /// Written by GetInstance and read by the thread only when a new version must be reported.
        /// </summary>
        private IAppControl callback;
        Thread versionCheckerThread;
        private VersionChecker()
        {
            SettingsHelper settings = SettingsHelper.GetInstance();
            // The setting defaults to enabled. When it is disabled no thread is created, and both
            // getters keep returning their initial values.
            if (settings.GetSetting("/Settings/Version/OnlineVersionCheck", true))
            {
                versionCheckerThread = new Thread(new ThreadStart(WebUpdaterThread));
                versionCheckerThread.Name = "Online Version Checker Thread";
                versionCheckerThread.IsBackground = true;
                versionCheckerThread.Priority = ThreadPriority.BelowNormal;
                versionCheckerThread.Start();
            }
        }

        /// <summary>
        /// Each call replaces the stored callback, so the most recent caller receives any later
        /// notification.
        /// </summary>
        public static VersionChecker GetInstance(IAppControl callback)
        {
            singleton.callback = callback;
            return singleton;
        }

        public bool NewVersionAvailable() { return newVersionAvailable; }

        public string CurrentOnlineVersion()
        {
            return currentVersion;
        }

        /// <summary>
        /// Returns 32 uppercase hex digits, two per byte of the 16-byte MD5 digest; for example, a
        /// byte of 10 becomes 0A.
        /// </summary>
        public string CalculateMD5Hash(string input)
        {
            // step 1, calculate MD5 hash from input
            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
            // ASCII encoding turns each non-ASCII character into '?', so strings differing only in
            // such characters hash alike.
            byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
            byte[] hash = md5.ComputeHash(inputBytes);

            // step 2, convert byte array to hex string
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("X2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Hashes a disk serial number, or the computer name if the WMI query throws, so only the
        /// hash leaves this method.
        /// </summary>
        private String GetUniqueIdentifier()
        {
            String serialNumbers = "";
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMedia"))
                using (ManagementObjectCollection drives = searcher.Get())
                {
                    foreach (ManagementObject wmi_HD in drives)
                    {
                        if (wmi_HD["SerialNumber"] != null)
                        {
                            // Each media entry with a serial overwrites the previous one, so the
                            // last non-null serial wins. With none found, the empty string is
                            // hashed.
                            serialNumbers = wmi_HD["SerialNumber"].ToString();
                        }
                        wmi_HD.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                serialNumbers = SystemInformation.ComputerName;
            }
            return CalculateMD5Hash(serialNumbers);
        }
        /// <summary>
        /// Check online for new versions.
        /// Sample response:
        /// <code>
        /// &lt;version&gt;
        ///    &lt;component name="Core" version="0.0.1"  updateURL="..." /&gt;
        /// &lt;/version&gt;
        /// </code>
        /// </summary>
        public void WebUpdaterThread()
        {
            // Delays the check five seconds after the thread starts; the enable setting is then
            // read again before anything else happens.
            Thread.Sleep(5000);
            SettingsHelper settings = SettingsHelper.GetInstance();
            if (settings.GetSetting("/Settings/Version/OnlineVersionCheck", true))
            {
                Logger.Info("Checking online for updated versions...");
                try
                {
                    // A missing setting yields "0", tick zero, which equals DateTime.MinValue. An
                    // unparsable value also leaves MinValue, so both cases force a check.
                    DateTime lastChecked = DateTime.MinValue;
                    String checkTime;
                    try
                    {
                        checkTime = settings.GetSetting("/Settings/Version/LastChecked", "0");
                        lastChecked = new DateTime(Int64.Parse(checkTime));
                    } catch (Exception e)
                    {
                        Logger.Error("Unexpected error parsing LastChecked setting: " + e.ToString());
                    }
                    // With the default of 0 days a check runs on every start. With 7, a check
                    // recorded three days ago is skipped, while one recorded eight days ago runs.
                    int days = settings.GetSetting("/Settings/Version/DaysBetweenChecks", 0);
                    if (lastChecked.AddDays(days) < DateTime.Now)
                    {
                        String onlineCheckUrl = settings.GetSetting("/Settings/Version/OnlineVersionCheckURL", "");
                        // Case-insensitive prefix test, so both http and https addresses pass. An
                        // empty or other URL skips the request and leaves LastChecked unchanged.
                        if (onlineCheckUrl.ToLower().StartsWith("http"))
                        {
                            Logger.Info("Web@1");
                            XmlDocument doc = new XmlDocument();
                            // The query carries the current tick count, the hashed identifier and
                            // the installed version setting. The changing ts value makes every
                            // request URL distinct.
                            doc.Load(onlineCheckUrl + "?ts=" + DateTime.Now.Ticks + "&id=" + GetUniqueIdentifier() + "&current=" + settings.GetSetting("/Settings/Version/CurrentVersion", "0.0.1"));
                            Logger.Info("Online check reports version info:\r\n" + doc.InnerXml);
                            // A response lacking /version/component or its version attribute
                            // throws here. The outer catch then logs it without updating
                            // LastChecked.
                            String onlineVersion = doc.SelectSingleNode("/version/component").Attributes.GetNamedItem("version").InnerText;
                            string lastNotifiedVersion = settings.GetSetting("/Settings/Version/LastNotifiedVersion", "0.0.1");
                            // The value none means nothing has been notified yet, so the installed
                            // version becomes the comparison base.
                            if (lastNotifiedVersion == "none")
                                lastNotifiedVersion = settings.GetSetting("/Settings/Version/CurrentVersion", "0.0.1");
                            Logger.Info("current online version: " + onlineVersion);
                            Logger.Info("last notified version: " + lastNotifiedVersion);
                            currentVersion = onlineVersion;
                            // Plain string inequality, not an ordering, so any different version,
                            // even an older one, counts as new. It is stored and saved before the
                            // callback, so the next run compares equal and does not announce it
                            // again.
                            if (onlineVersion != lastNotifiedVersion)
                            {
                                newVersionAvailable = true;
                                settings.SetSetting("/Settings/Version/LastNotifiedVersion", onlineVersion);
                                settings.Save();
                                callback.NotifyUserOfNewVersion();
                            }
                            // Stored as ticks to match the parse above. It is written only after a
                            // fetch that reached this point without throwing.
                            settings.SetSetting("/Settings/Version/LastChecked", DateTime.Now.Ticks.ToString());
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.Error("Unexpected error check for new versions: " + e.ToString());
                }
            }
        }

    }
}
