/*
 * Starts the application. Main hands the command line to MainApp.Run, which picks the data folder,
 * configures logging and settings, and applies database updates. It then optionally wipes the
 * database and shows the main form. A portable layout is used when data\AnalogDevices.xml sits
 * beside the executable; otherwise a fixed public folder is used.
 */
using System;
using System.Windows.Forms;
using System.IO;

using NUtility;
using NShared;

namespace TelbeNor
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            MainApp main = new MainApp();
            main.Run(args);

        }
    }

    class MainApp
    {
        /// <summary>
        /// Deletes every row from each listed table in list order but keeps the tables. A failing
        /// delete, such as a missing table, is ignored and the next table is tried; any other
        /// failure is only logged.
        /// </summary>
        private void EmptyDatabase()
        {
            try
            {
                Logger.Error("About to empty database");
                DatabaseHelper dbHelper = NUtility.DatabaseHelper.GetInstance();
                System.Data.Common.DbConnection dbCon = dbHelper.GetConnection();

                String[] tables = { "PLAYBACK_POSITION", "RECENTLY_DELETED", "SCHEDULED_RECORDING", 
                                      "RECURRING_RECORDING", "EPG_EVENT", "EPG_GENRE", 
                                      "CHANNEL_MAPPING", "CHANNEL_GROUP",
                                      "CHANNEL", "CHANNEL_GROUP_NAME", 
                                      "DIGITAL_RECORDER_LNB", "DIGITAL_RECORDER", 
                                      "HDPVR_RECORDER", "ANALOG_RECORDER",
                                      "CAPTURE_SOURCE" };
                foreach (String table in tables)
                {
                    Logger.Debug("Emptying table: " + table);
                    try
                    {
                        System.Data.Common.DbCommand cmd = dbCon.CreateCommand();
                        cmd.CommandText = "delete from " + table;
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception e)
                    {
                        // table not there
                    }
                }
                dbCon.Close();
            }
            catch (Exception e)
            {
                Logger.Error("Unexpected error emptying database: " + e.ToString());
            }

        }

        public void Run(String[] args)
        {
            String dataFolder = @"C:\Users\Public\TelbeNor";
            String exePath = System.Reflection.Assembly.GetExecutingAssembly().Location;

            // appDir is forced to end in a separator so that appDir + "data" below names a
            // subfolder. For example, C:\Apps\TelbeNor\TelbeNor.exe gives C:\Apps\TelbeNor\ and
            // then C:\Apps\TelbeNor\data.
            String appDir = Path.GetDirectoryName(exePath);
            if (!appDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                appDir = appDir + Path.DirectorySeparatorChar;
            bool usingInstallDir = false;

            // Portable mode: this file's presence turns off registry lookup, points the data
            // folder beside the executable and later records the install directory.
            if (File.Exists(Path.Combine(appDir, "data", "AnalogDevices.xml")))
            {
                SettingsHelper.DisableRegistryLookup();
                dataFolder = appDir + "data";
                usingInstallDir = true;
            }

            // Logging and settings are all set up before DoDatabaseUpdates and any -emptydb
            // handling, which follow in this order.
            Environment.SetEnvironmentVariable("NEXTAPP", "TELBENOR");
            Logger.SetLogFileName(Path.Combine("logs", "capture.log"));
            SettingsHelper.SetRegistryRoot("TelbeNor");
            SettingsHelper.SetDataDirectory(dataFolder);
            if (usingInstallDir)
                SettingsHelper.SetInstallDirectory(Path.GetDirectoryName(exePath));
            
            SettingsHelper.SetDatabaseFilename("capture.db3");
            Logger.EnableConsoleOutput();
            UpdateManager.DoDatabaseUpdates();

            // Only -emptydb, in any letter case, is recognised and other arguments are ignored.
            // Each repeat of it asks for confirmation again.
            for (int i = 0; i < args.Length; i++)
            {
                String arg = args[i];
                if (arg.ToLower() == "-emptydb")
                {
                    if (MessageBox.Show("Are you sure you want to empty the database?", "Info",
                        MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        EmptyDatabase();
                    }
                }
            }


            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Blocks until the main form closes, after which Run returns.
            Application.Run(new TelbeNorForm());

        }
    }

}
