/*
 * Sets up one temporary data folder per test process on first use. It copies the data folder next
 * to the test binaries into a uniquely named temp directory and points SettingsHelper at that
 * copy. Every later read returns the same path.
 */
using System;
using System.IO;
using NUtility;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One data folder for the whole test run, seeded from the shipped data folder, because
    /// SettingsHelper is a process-wide singleton.
    /// </summary>
    public static class TestData
    {
        /// <summary>
        /// Null until the first read of Directory, and afterwards holds the path that
        /// SettingsHelper reports.
        /// </summary>
        private static string directory;

        public static string Directory
        {
            get
            {
                // The lock lets only one caller run the setup, even if several threads read
                // Directory at once.
                lock (typeof(TestData))
                {
                    if (directory == null)
                    {
                        // The "N" format gives 32 hex digits with no hyphens, so each run gets a
                        // fresh folder.
                        directory = Path.Combine(Path.GetTempPath(), "telbenor-tests-" + Guid.NewGuid().ToString("N"));
                        Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"), directory);
                        SettingsHelper.DisableRegistryLookup();
                        SettingsHelper.SetDataDirectory(directory);
                        SettingsHelper.SetDatabaseFilename("capture.db3");
                        // Callers get the path back from SettingsHelper instead of the combined
                        // path built above.
                        directory = SettingsHelper.GetInstance().GetDataDirectory();
                    }
                    return directory;
                }
            }
        }

        /// <summary>
        /// Copies files first and then recurses into subfolders, overwriting files that already
        /// exist. The target folder is created even when the source folder is empty.
        /// </summary>
        public static void Copy(string from, string to)
        {
            System.IO.Directory.CreateDirectory(to);
            foreach (string file in System.IO.Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
            foreach (string sub in System.IO.Directory.GetDirectories(from))
                Copy(sub, Path.Combine(to, Path.GetFileName(sub)));
        }
    }
}
