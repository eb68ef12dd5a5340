/*
 * Runs the converter as a child process that copies a recording's streams into a new container
 * file beside it, and shows its progress in a fixed dialog. The constructor picks the target file,
 * and Load starts the process and a background thread. That thread reads the converter's error
 * stream, turns its "time=" values into a percentage of the recording's scheduled span and stores
 * the final result. Every 200 ms the form's timer reads percentage and finished and updates the
 * controls on the form's thread. Closing the dialog before finished is set kills the converter.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using NUtility;

namespace TelbeNor
{
    /// <summary>
    /// Remuxes a recording with the converter into the chosen container beside it, showing the
    /// converter's progress and its result.
    /// </summary>
    public partial class ExportForm : Form
    {
        private ScheduledRecording recording;
        private String ffmpegPath;
        private String targetFilename;
        private Process process;
        /// <summary>
        /// Set by the thread reading the converter's output and shown by the timer.
        /// </summary>
        private double percentage;
        private bool finished;
        private String result;

        public ExportForm(ScheduledRecording recording, ExportType exportType, String ffmpegPath)
        {
            InitializeComponent();
            this.recording = recording;
            this.ffmpegPath = ffmpegPath;
            // Any export type other than EXPORT_MKV and EXPORT_M2TS falls back to .mp4.
            String extension = ".mp4";
            if (exportType == ExportType.EXPORT_MKV)
            {
                extension = ".mkv";
            }
            else if (exportType == ExportType.EXPORT_M2TS)
            {
                extension = ".m2ts";
            }
            // ChangeExtension keeps the folder and base name, so rec/show.ts with EXPORT_MKV
            // becomes rec/show.mkv; the -y argument below lets the converter overwrite a file
            // already there.
            targetFilename = Path.ChangeExtension(recording.Filename, extension);
            labelFile.Text = "Exporting " + Path.GetFileName(recording.Filename) + " to " + Path.GetFileName(targetFilename);
        }

        private void ExportForm_Load(object sender, EventArgs e)
        {
            process = new Process();
            process.StartInfo.FileName = ffmpegPath;
            // The streams are copied into the new container as they are, without re-encoding.
            process.StartInfo.Arguments = "-y -i \"" + recording.Filename + "\" -c copy \"" + targetFilename + "\"";
            // Shell execution must be off for standard error to be redirected, and the converter's
            // progress is read from that stream.
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.RedirectStandardError = true;
            process.StartInfo.CreateNoWindow = true;
            // The timer starts before the process so that a failed start still reaches a tick that
            // shows the result and the Close caption.
            timerProgress.Start();
            try
            {
                process.Start();
            }
            catch (Exception ex)
            {
                result = "Export failed: " + ex.Message;
                finished = true;
                return;
            }
            Thread thread = new Thread(new ThreadStart(ReadConverterOutput));
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Reads the converter's "time=" progress lines and keeps its last message for a failure.
        /// </summary>
        private void ReadConverterOutput()
        {
            // Progress is measured against the scheduled span, not the file's own length: for a
            // 1800 s span, a line holding "time=00:15:00.00 bitrate=..." gives 900 s and so 50%.
            double duration = (recording.EndTime - recording.StartTime).TotalSeconds;
            String message = "";
            String line;
            while ((line = process.StandardError.ReadLine()) != null)
            {
                int index = line.IndexOf("time=");
                TimeSpan time;
                // The text after "time=" up to the next space is parsed as a TimeSpan; any other
                // non-blank line replaces message, so the last such line becomes the failure text.
                if (index != -1 && TimeSpan.TryParse(line.Substring(index + 5).Split(' ')[0], CultureInfo.InvariantCulture, out time))
                {
                    percentage = 100.0 * time.TotalSeconds / duration;
                }
                else if (line.Trim() != "")
                {
                    message = line;
                }
            }
            // ReadLine returns null once the stream ends, and WaitForExit makes ExitCode readable.
            process.WaitForExit();
            Logger.Debug("Export of " + recording.Filename + " ended with " + process.ExitCode + ": " + message);
            if (process.ExitCode == 0)
            {
                // A success sets 100 even when the last "time=" value fell short of the scheduled
                // span.
                percentage = 100;
                result = "Export complete: " + targetFilename;
            }
            else
            {
                result = "Export failed: " + message;
            }
            // finished is set after result, so the tick that sees finished reads the final text.
            finished = true;
        }

        private void timerProgress_Tick(object sender, EventArgs e)
        {
            // The clamp keeps the value within the bar's 0 to 100 range, which percentage can
            // leave, for example when the file runs past the scheduled span.
            progressBarExport.Value = Math.Max(0, Math.Min(100, (int)percentage));
            if (finished)
            {
                timerProgress.Stop();
                labelResult.Text = result;
                buttonClose.Text = "Close";
            }
        }

        private void ExportForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            timerProgress.Stop();
            // finished is checked first: it is also set when Start failed, and HasExited on a
            // process that never started throws.
            if (!finished && !process.HasExited)
            {
                process.Kill();
            }
        }
    }
}
