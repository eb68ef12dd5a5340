/*
 * Tests for SettingsHelper and Logger, run against the shared test data folder. One test saves a
 * setting to config.xml and reads it back after a reload. Another replaces an empty or malformed
 * config.xml from the master and records the error. A third checks that logged lines reach the log
 * file whole, even with several writers at once. Private time fields are set by reflection to
 * control when settings are reread. The last test runs in a separate AppDomain, so its static
 * directory setters and the settings it loads stay inside that domain.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using NUtility;
using Xunit;

namespace Tests
{
    public class SettingsAndLoggerTests
    {
        private readonly string data = TestData.Directory;

        [Fact]
        public void SettingIsSavedToConfigXmlAndReadBack()
        {
            SettingsHelper settings = SettingsHelper.GetInstance();
            // Loaded long ago: the program's own save is no outside edit, so what is set after it
            // stays when the file is next checked.
            Backdate(settings, "lastFileWriteTime");
            settings.SetSetting("/Settings/Analog/Bitrate", 4321000);
            settings.Save();
            Assert.Contains("<Bitrate>4321000</Bitrate>", File.ReadAllText(data + "config.xml"));
            settings.SetSetting("/Settings/Analog/BitrateMode", "CBR");
            // With the check time backdated, the next GetSetting looks at config.xml again, and
            // the BitrateMode set just before must survive that look.
            Backdate(settings, "lastFileCheckTime");
            Assert.Equal("CBR", settings.GetSetting("/Settings/Analog/BitrateMode", ""));

            // Reload rereads the file. Bitrate was saved, so it comes back. Skin was never set
            // here, so "Default" must come from the file and not from the "none" fallback.
            settings.Reload();
            Assert.Equal(4321000, settings.GetSetting("/Settings/Analog/Bitrate", 0));
            Assert.Equal("Default", settings.GetSetting("/Settings/Skin", "none"));
        }

        private static void Backdate(SettingsHelper settings, string time)
        {
            // The named private field is set to DateTime.MinValue. If no field has that name,
            // GetField returns null and the SetValue call throws.
            typeof(SettingsHelper).GetField(time, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(settings, DateTime.MinValue);
        }

        [Fact]
        public void EmptyOrBrokenConfigIsReplacedFromTheMaster()
        {
            SettingsHelper settings = SettingsHelper.GetInstance();
            // A zero-length file. After the reload the master's value VBR is read, and the reason
            // is stored under /Settings/Error.
            File.WriteAllText(data + "config.xml", "");
            settings.Reload();
            Assert.Equal("VBR", settings.GetSetting("/Settings/Analog/BitrateMode", "none"));
            Assert.Contains("zero bytes", settings.GetSetting("/Settings/Error", ""));

            // Removing any earlier copy means the Exists check can only pass if this reload wrote
            // the broken copy.
            File.Delete(data + "config-broken.xml");
            // Truncated XML that cannot parse.
            File.WriteAllText(data + "config.xml", "<Settings><Skin>");
            settings.Reload();
            Assert.True(File.Exists(data + "config-broken.xml"));
            Assert.Equal("Default", settings.GetSetting("/Settings/Skin", "none"));
        }

        [Fact]
        public void LogLineReachesTheLogFile()
        {
            // The name is relative: the reads below find the file under the data folder.
            Logger.SetLogFileName(Path.Combine("logs", "tests.log"));
            Logger.Info("a line for the log file");
            Logger.Verbose("a verbose line");

            // FileShare.ReadWrite allows the read while the logger may still hold the file open
            // for writing.
            using (FileStream stream = new FileStream(Path.Combine(data, "logs", "tests.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                string log = new StreamReader(stream).ReadToEnd();
                Assert.Contains("[INFO]", log);
                Assert.Contains("a line for the log file", log);
                Assert.DoesNotContain("a verbose line", log);
            }

            // Four threads logging at once: every line arrives whole.
            Thread[] threads = new Thread[4];
            for (int i = 0; i < threads.Length; i++)
            {
                threads[i] = new Thread(LogLines);
                threads[i].Start();
            }
            foreach (Thread thread in threads)
                thread.Join();
            string[] lines = File.ReadAllLines(Path.Combine(data, "logs", "tests.log"));
            // Four threads times 1000 lines gives 4000. A line that is torn or merged with another
            // fails IsThreadLine, so it does not count.
            Assert.Equal(4000, Array.FindAll(lines, IsThreadLine).Length);
        }

        private static void LogLines()
        {
            for (int i = 0; i < 1000; i++)
                Logger.Info("a line from one of four threads");
        }

        private static bool IsThreadLine(string line)
        {
            // A whole line has a tab before "[INFO][" and ends with "]", a tab and the message.
            return line.Contains("\t[INFO][") && line.EndsWith("]\ta line from one of four threads");
        }

        /// <summary>
        /// A data folder, also the install folder, without config.xml or its master, with the shipped
        /// skin: loading settings logs the failure (the logger must not load settings again while
        /// they are being loaded), and the skin folder is the default one, where the skin ships.
        /// </summary>
        [Fact]
        public void WithoutConfigTheLogWorksAndTheSkinIsTheShippedDefault()
        {
            // A fresh folder each run, so no config.xml or master can be found in it.
            string empty = Path.Combine(Path.GetTempPath(), "telbenor-empty-" + Guid.NewGuid().ToString("N"));
            TestData.Copy(Path.Combine(data, "skin"), Path.Combine(empty, "skin"));
            // The new domain copies the current setup, so it loads the same assemblies.
            AppDomain domain = AppDomain.CreateDomain("settings", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // The folder path crosses into the domain through its data slots. The results come
                // back the same way.
                domain.SetData("dir", empty);
                domain.DoCallBack(LoadSettingsWithoutConfig);
                Assert.Equal("logged", domain.GetData("result"));
                Assert.True(Directory.Exists((string)domain.GetData("skin")));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void LoadSettingsWithoutConfig()
        {
            // Registry lookup is turned off first, so only the two folders set here are used.
            SettingsHelper.DisableRegistryLookup();
            SettingsHelper.SetDataDirectory((string)AppDomain.CurrentDomain.GetData("dir"));
            SettingsHelper.SetInstallDirectory((string)AppDomain.CurrentDomain.GetData("dir"));
            // Logging before GetInstance means the logger starts up while no settings exist yet.
            Logger.Error("no config here");
            SettingsHelper.GetInstance();
            // NPVR.log under the folder's logs directory is where the message must land.
            string log = File.ReadAllText(Path.Combine((string)AppDomain.CurrentDomain.GetData("dir"), "logs", "NPVR.log"));
            // On failure the whole log is returned, so the assertion shows what was written.
            AppDomain.CurrentDomain.SetData("result", log.Contains("no config here") ? "logged" : log);
            AppDomain.CurrentDomain.SetData("skin", SettingsHelper.GetInstance().GetSkinDirectory());
        }
    }
}
