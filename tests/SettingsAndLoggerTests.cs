using System;
using System.Data;
using System.Data.Common;
using System.IO;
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
            settings.SetSetting("/Settings/Analog/Bitrate", 4321000);
            settings.Save();
            Assert.Contains("<Bitrate>4321000</Bitrate>", File.ReadAllText(data + "config.xml"));

            settings.Reload();
            Assert.Equal(4321000, settings.GetSetting("/Settings/Analog/Bitrate", 0));
            Assert.Equal("Default", settings.GetSetting("/Settings/Skin", "none"));
        }

        [Fact]
        public void EmptyOrBrokenConfigIsReplacedFromTheMaster()
        {
            SettingsHelper settings = SettingsHelper.GetInstance();
            File.WriteAllText(data + "config.xml", "");
            settings.Reload();
            Assert.Equal("VBR", settings.GetSetting("/Settings/Analog/BitrateMode", "none"));
            Assert.Contains("zero bytes", settings.GetSetting("/Settings/Error", ""));

            File.Delete(data + "config-broken.xml");
            File.WriteAllText(data + "config.xml", "<Settings><Skin>");
            settings.Reload();
            Assert.True(File.Exists(data + "config-broken.xml"));
            Assert.Equal("Default", settings.GetSetting("/Settings/Skin", "none"));
        }

        [Fact]
        public void LogLineReachesTheLogFile()
        {
            Logger.SetLogFileName(Path.Combine("logs", "tests.log"));
            Logger.Info("a line for the log file");
            Logger.Verbose("a verbose line");

            using (var stream = new FileStream(Path.Combine(data, "logs", "tests.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                string log = new StreamReader(stream).ReadToEnd();
                Assert.Contains("[INFO]", log);
                Assert.Contains("a line for the log file", log);
                Assert.DoesNotContain("a verbose line", log);
            }
        }

        /// <summary>
        /// A data folder without config.xml or its master: loading settings logs the failure,
        /// and the logger must not load settings again while they are being loaded.
        /// </summary>
        [Fact]
        public void MissingConfigDoesNotRecurseBetweenSettingsAndLogger()
        {
            string empty = Path.Combine(Path.GetTempPath(), "telbenor-empty-" + Guid.NewGuid().ToString("N"));
            AppDomain domain = AppDomain.CreateDomain("settings", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.SetData("dir", empty);
                domain.DoCallBack(LoadSettingsWithoutConfig);
                Assert.Equal("logged", domain.GetData("result"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void LoadSettingsWithoutConfig()
        {
            SettingsHelper.DisableRegistryLookup();
            SettingsHelper.SetDataDirectory((string)AppDomain.CurrentDomain.GetData("dir"));
            Logger.Error("no config here");
            SettingsHelper.GetInstance();
            string log = File.ReadAllText(Path.Combine((string)AppDomain.CurrentDomain.GetData("dir"), "logs", "NPVR.log"));
            AppDomain.CurrentDomain.SetData("result", log.Contains("no config here") ? "logged" : log);
        }

        [Fact]
        public void DatabaseHelperRunsParameterisedInsertAndSelect()
        {
            DatabaseHelper helper = DatabaseHelper.GetInstance();
            DbConnection connection = helper.GetConnection();
            try
            {
                helper.CreateCommand(connection, "create table if not exists HELPER_TEST (oid integer primary key autoincrement, name text)").ExecuteNonQuery();
                DbCommand insert = helper.CreateCommand(connection, "insert into HELPER_TEST (name) values (?)");
                insert.Parameters.Add(helper.GetDatabaseParameter("@name", DbType.String));
                insert.Parameters[0].Value = "first";
                insert.ExecuteNonQuery();
                int oid = Convert.ToInt32(helper.GetNewIdentity(connection));

                DbCommand select = helper.CreateCommand(connection, "select name from HELPER_TEST where oid=@oid");
                select.Parameters.Add(helper.GetDatabaseParameter("@oid", DbType.Int32));
                select.Parameters[0].Value = oid;
                Assert.Equal("first", select.ExecuteScalar());
            }
            finally
            {
                helper.FreeConnection(connection);
            }
            Assert.True(File.Exists(data + "capture.db3"));
        }
    }
}
