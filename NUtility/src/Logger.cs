using System;
using System.IO;
using System.Threading;

namespace NUtility
{
    public class Logger
    {
        private static bool initialised = false;
        private static bool doConsoleOutput = false;
        //At the moment this really is for debugging and therefore not translated
        private static string logFileName = Path.Combine("logs", "NPVR.log");
        private static bool disableLogging = false;
        private static bool verboseLogging = false;
        /// <summary>
        /// Set while the first write reads its settings, so a settings load that logs does not
        /// start another one.
        /// </summary>
        private static bool initialising = false;
        /// <summary>
        /// Rollover threshold in characters counted by logLength, not bytes on disk.
        /// </summary>
        private const int maxLogLength = 2000000;
        private static StreamWriter writer = null;
        private static int logLength = 0;
        /// <summary>
        /// Messages below this level are dropped. It is read from settings on first use, so
        /// messages logged before then are compared with DEBUG.
        /// </summary>
        private static int loggingLevel = 0; //0=DEBUG|1=INFO|2=WARN|3=ERROR 
        /// <summary>
        /// Guards the writer, logLength and the initialisation flags.
        /// </summary>
        private static readonly object locker = new object(); //lock object

        private Logger()
        {
        }

        public static void SetLogFileName(String name)
        {
            // The new name takes effect at the next write, which reinitialises and rotates files
            // under this name.
            logFileName = name;
            try
            {
                //reset the logging
                if (initialised)
                {
                    // Closing and resetting under the lock keeps a concurrent first write from
                    // using a half-closed writer.
                    lock (locker)
                    {
                        try { writer.Close(); }
                        catch (Exception) { /* ignore exception */ }
                        writer = null;
                        logLength = 0;
                        initialised = false;
                    }
                }
            }
            catch (Exception) { /* ignore exception */ }
        }


        /// <summary>
        /// This method will cause the log messages to be echoed to standard output 
        /// **This will cause errors in a SERVICE**
        /// </summary>
        public static void EnableConsoleOutput()
        {
            doConsoleOutput = true;
        }

        /// <summary> Explicitly turns off the logging, this overfules the logging level </summary>
        public static void DisableLogging()
        {
            disableLogging = true;
        }

        /// <summary> Undoes DisableLogging </summary>
        public static void EnableLogging()
        {
            disableLogging = false;
        }

        /// <summary> Lets Verbose messages through </summary>
        public static void EnableVerboseLogging()
        {
            verboseLogging = true;
        }

        /// <summary> Writes out what is buffered; each later line is flushed as it is written </summary>
        public static void AutoFlush()
        {
            lock (locker)
            {
                if (writer != null)
                {
                    writer.Flush();
                }
            }
        }

        /// <summary>
        /// Use this method to write a debug or a trace log message
        /// </summary>
        private static void WriteMessage(int msgLevel, String level, String message)
        {
            if (disableLogging)
                return;
            // This check runs before initialisation has read the configured level.
            if (msgLevel < loggingLevel)
                return;

            try
            {
                // Initialising, writing and rolling over all run under the lock, so only the first
                // message reads settings and rotates the files, and no line is written while another
                // thread replaces the writer.
                lock (locker)
                {
                    if (!initialised)
                    {
                        if (initialising)
                        {
                            return;
                        }
                        initialising = true;
                        String sLevel = "DEBUG";
                        try { sLevel = SettingsHelper.GetInstance().GetSetting("/Settings/General/LogLevel", "DEBUG"); }
                        catch (Exception) { /* no settings: keep DEBUG */ }
                        finally { initialising = false; }
                        // An unrecognised level string keeps the previous loggingLevel.
                        switch (sLevel)
                        {
                            case "DEBUG":
                                loggingLevel = 0;
                                break;
                            case "INFO":
                                loggingLevel = 1;
                                break;
                            case "WARN":
                                loggingLevel = 2;
                                break;
                            case "ERROR":
                                loggingLevel = 3;
                                break;
                        }
                        // Set before the file is opened, so if opening fails, or the vhost return
                        // is taken, writer stays null and later calls write nothing to the file.
                        initialised = true;

                        try
                        {
                            //Dont attempt to log from a vhost
                            if (AppDomain.CurrentDomain.FriendlyName.ToLower().Contains("vhost"))
                            {
                                return;
                            }

                            String fqpn = SettingsHelper.GetInstance().GetDataDirectory() + logFileName;
                            Directory.CreateDirectory(Path.GetDirectoryName(fqpn));
                            // Rotation keeps three old files: .2 becomes .3, .1 becomes .2, and
                            // the current log becomes .1. Each step is independent, so a missing
                            // file is skipped.
                            try { File.Delete(fqpn + ".3"); }
                            catch (Exception) { /* ignore exception */ }
                            try { File.Move(fqpn + ".2", fqpn + ".3"); }
                            catch (Exception) { /* ignore exception */ }
                            try { File.Move(fqpn + ".1", fqpn + ".2"); }
                            catch (Exception) { /* ignore exception */ }
                            try { File.Move(fqpn, fqpn + ".1"); }
                            catch (Exception) { /* ignore exception */ }
                            writer = File.CreateText(SettingsHelper.GetInstance().GetDataDirectory() + logFileName);
                            writer.WriteLine("[...startup]");
                        }
                        catch (Exception) { /* ignore exception */ }
                    }
                    if (writer != null)
                    {
                        DateTime dt = DateTime.Now;
                        String line = dt.ToString("yyyy-MM-dd HH:mm:ss") + "." + dt.Millisecond.ToString("000") + "\t[" + level + "][" + Thread.CurrentThread.ManagedThreadId + "]\t" + message;
                        // The +2 counts the CRLF that WriteLine appends.
                        logLength += line.Length + 2;

                        //If we have reached the maximum size of the file then close and open a new file
                        if (logLength > maxLogLength)
                        {
                            // The writer must be closed before the current file can be moved to .1.
                            writer.Close();
                            String fqpn = SettingsHelper.GetInstance().GetDataDirectory() + logFileName;
                            try { File.Delete(fqpn + ".3"); }
                            catch (Exception) { /* ignore exception */ }
                            try { File.Move(fqpn + ".2", fqpn + ".3"); }
                            catch (Exception) { /* ignore exception */ }
                            try { File.Move(fqpn + ".1", fqpn + ".2"); }
                            catch (Exception) { /* ignore exception */ }
                            try { File.Move(fqpn, fqpn + ".1"); }
                            catch (Exception) { /* ignore exception */ }
                            writer = File.CreateText(fqpn);
                            writer.WriteLine("[...rollover]");
                            // The rollover marker line is not counted in logLength.
                            logLength = 0;
                        }

                        //write the log message
                        writer.WriteLine(line);
                        // Flushing after every line keeps the log complete if the process dies, at the
                        // cost of throughput.
                        writer.Flush();
                    }
                }

                // The console echo still runs when no log file could be opened.
                if (doConsoleOutput)  //for debugging !
                    Console.WriteLine("[" + Thread.CurrentThread.ManagedThreadId + "] " + message);

            }
            catch (Exception) { /* ignore exception */ }
        }

        public static void Verbose(String message)
        {
            if (verboseLogging)
            {
                WriteMessage(0, "VERBOSE", message);
            }
        }

        public static void Debug(String message)
        {
            WriteMessage(0, "DEBUG", message);
        }

        public static void Info(String message)
        {
            WriteMessage(1, "INFO", message);
        }

        public static void Warn(String message)
        {
            WriteMessage(2, "WARN", message);
        }

        public static void Error(String message)
        {
            WriteMessage(3, "ERROR", message);
        }
    }
}
