using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;
using System.Security.Principal;
using NUtility;

namespace NLite
{
    static class Program
    {
        private static Mutex mutex;
        private static FileStream lockFile;
        [DllImport("user32.dll")]
        private static extern bool SetProcessDPIAware();

        [DllImport("User32.dll")]
        private static extern bool SetForegroundWindow(IntPtr handle);
        [DllImport("User32.dll")]
        private static extern bool ShowWindow(IntPtr handle, int nCmdShow);
        [DllImport("User32.dll")]
        private static extern bool IsIconic(IntPtr handle);

        const int SW_RESTORE = 9;

        /// <summary>
        /// Restore first, since a minimized window would otherwise stay hidden after being brought
        /// to the foreground.
        /// </summary>
        private static void BringProcessToFront(Process process)
        {
            IntPtr handle = process.MainWindowHandle;
            ShowWindow(handle, SW_RESTORE);

            SetForegroundWindow(handle);
        }

        /// <summary>
        /// Point d'entrée principal de l'application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Set the landaria userdata to %ProgramData%\Nlite\userdata so settings are shared with the coorindator
            string userDir;
            if (RuntimePlatform.IsWindows())
            {
                DirectoryInfo pd = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
                // The common application data folder is the shared ProgramData root, giving a path
                // such as ProgramData\Nlite\.
                userDir = Path.Combine(pd.FullName, @"Nlite\");
            }
            else
            {
                // No common documents folder exists here: the user's local data folder is used.
                userDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Nlite") + Path.DirectorySeparatorChar;
            }
            Environment.SetEnvironmentVariable("LANDARIA_DATADIR_USERDATA", userDir);

            bool doubleInstance = false;

            // On Windows the switches are read only on Vista or later; older systems ignore both DPI
            // awareness and multi-instance. Other systems have no user32 to make DPI aware.
            if (!RuntimePlatform.IsWindows() || Environment.OSVersion.Version.Major >= 6)
            {
                for (int i = 0; i < args.Length; i++)
                {
                    if (args[i] == "-half" || args[i] == "-dpi")
                    {
                        if (RuntimePlatform.IsWindows())
                        {
                            SetProcessDPIAware();
                        }
                    }
                    else if (args[i] == "-multi" || args[i] == "-multiple")
                    {
                        doubleInstance = true;
                    }
                }
            }

            bool isnew;
            if (RuntimePlatform.IsWindows())
            {
                // The name is under Local, so the single-instance check applies per session only.
                mutex = new Mutex(true, "Local\\single.NLite.exe", out isnew);
            }
            else
            {
                // Mono's named mutexes are seen by this process only: a lock on a file in the user
                // data folder, held until exit, marks the first copy instead.
                Directory.CreateDirectory(userDir);
                lockFile = new FileStream(Path.Combine(userDir, "single.NLite.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                try
                {
                    lockFile.Lock(0, 1);
                    isnew = true;
                }
                catch (IOException)
                {
                    isnew = false;
                }
            }

            // A second copy only brings the first to the front and exits, unless -multi or
            // -multiple was given.
            if(!doubleInstance && !isnew)
            {
                // Lookup is by process name, so a renamed executable will not be found and this
                // copy exits without showing anything.
                Process[] processes = Process.GetProcessesByName("nlite");
                foreach (Process process in processes)
                {
                    if (process.Id != Process.GetCurrentProcess().Id)
                    {
                        BringProcessToFront(process);
                        return; // found one, our job is done.
                    }
                }
                return;
            }


            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm(args));
        }
    }
}
