/*
 * Each public cut method opens the source recording into the originalFile field and passes it to
 * one or both private copy routines. Each routine reads the source's timing index, picks a byte
 * offset for the cut, copies whole 188-byte packets into a new file and returns the index text for
 * that new file. The caller then closes the files, saves a new completed ScheduledRecording for
 * each output and writes its index with WriteTimingInfo. The two FileStream fields carry the open
 * files between these methods, so the private routines only work after a public method has opened
 * originalFile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Data;
using System.IO;
using System.Diagnostics;
using NUtility;
using System.Windows.Forms;
using Microsoft.Win32.SafeHandles;

namespace TelbeNor
{
    /// <summary>
    /// Copies part of a transport-stream recording to a new file and rebuilds its "timing.info"
    /// alternate data stream, whose lines are "milliseconds,byteOffset".
    /// </summary>
    public class VideoCutterTS
    {

        /// <summary>
        /// Opened by the public methods and read, seeked and closed through this field; CloseFiles
        /// or SplitRecordingAtSeconds set it back to null.
        /// </summary>
        FileStream originalFile;
        /// <summary>
        /// Set by a copy routine and nulled as soon as that copy finishes, so a non-null value
        /// means a copy stopped partway.
        /// </summary>
        FileStream newFile;

        // CreateFile constants
        const uint GENERIC_WRITE = 0x40000000;
        /// <summary>
        /// Access masks are single bits, so they can be combined with |.
        /// </summary>
        const uint GENERIC_READ = 0x80000000;
        /// <summary>
        /// The share flags let other handles read or write the same stream while this one is open.
        /// </summary>
        const uint FILE_SHARE_READ      = 0x00000001;
        const uint FILE_SHARE_WRITE      = 0x00000002;
        /// <summary>
        /// GetADS uses OPEN_EXISTING, so a missing stream gives an invalid handle rather than a new
        /// empty stream; WriteTimingInfo uses CREATE_ALWAYS so any old stream is truncated.
        /// </summary>
        const uint CREATE_NEW = 1;
        const uint CREATE_ALWAYS = 2;
        const uint OPEN_EXISTING = 3;
        const uint OPEN_ALWAYS = 4;

        /// <summary>
        /// On failure CreateFile returns an invalid handle, which callers detect with
        /// SafeFileHandle.IsInvalid.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        static extern SafeFileHandle CreateFile(
            string filename,
            uint desiredAccess,
            uint shareMode,
            IntPtr attributes,
            uint creationDisposition,
            uint flagsAndAttributes,
            IntPtr templateFile);

        /// <summary>
        /// A zero lpOverlapped makes the write synchronous; the count actually written comes back
        /// through the ref argument.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool WriteFile(
            [In] SafeFileHandle hFile,
            byte[] lpBuffer,
            uint nNumberOfBytesToWrite,
            ref uint lpNumberOfBytesWritten,
            [In] IntPtr lpOverlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool CloseHandle([In] SafeFileHandle hFile);

        /// <summary>
        /// Reads a whole alternate data stream such as "file.ts:timing.info"; returns null when it
        /// cannot be opened or read.
        /// </summary>
        public String GetADS(String filename)
        {
            // Off Windows the stream's name is an ordinary file.
            if (!RuntimePlatform.IsWindows())
            {
                try
                {
                    // ReadAllText detects a byte-order mark and otherwise reads UTF-8.
                    return File.ReadAllText(filename);
                }
                catch (Exception e)
                {
                    return null;
                }
            }

            // CreateFile is used because FileStream paths do not accept the ":stream" suffix.
            SafeFileHandle hFile = CreateFile(filename, GENERIC_READ,
                 FILE_SHARE_READ | FILE_SHARE_WRITE,
                 IntPtr.Zero,
                 OPEN_EXISTING,
                 0,
                 IntPtr.Zero);

            // An invalid handle, for example when the file has no timing stream, falls through to
            // the final null.
            if (!hFile.IsInvalid)
            {

                try
                {
                    String result = "";
                    // The FileStream takes over the raw handle and reads from its start, since the
                    // handle was just opened.
                    FileStream strm = new FileStream(hFile, FileAccess.Read);
                    StreamReader myStream = new StreamReader(strm);
                    result = myStream.ReadToEnd();
                    hFile.Close();
                    return result;
                }
                catch (Exception e)
                {
                }
            }
            // Reached when CreateFile failed or the read threw.
            return null;
        }

        /// <summary>
        /// Requires originalFile to be open; returns the rebased timing text, or null when the
        /// source has no timing stream.
        /// </summary>
        private String CutSecondsFromStartInternal(IVideoCutterProgress callback, String sourceFile, String destFile, double reportedDuration, int cutSeconds)
        {

            // The index is read before the destination is opened, so a missing stream only means
            // the byte estimate is used.
            String timingInfo = GetADS(sourceFile + ":timing.info");
            String[] timingEntries = null;
            // Splitting on both "\r" and "\n" with empty entries removed accepts CRLF or LF line
            // ends and drops blank lines.
            if (timingInfo != null)
                timingEntries = timingInfo.Split(new String[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);


            Logger.Debug("Cut from start of: " + sourceFile + ". New file " + destFile);
            // The shared stream may be left at any position by earlier work, so reading starts
            // again at zero.
            originalFile.Seek(0, SeekOrigin.Begin);
            newFile = File.OpenWrite(destFile);


            // Byte estimate assumes a constant bitrate: a 1,000,000,000-byte file of 3600 s cut at
            // 60 s gives 16,666,666 bytes.
            long bytesToCut = (long)((originalFile.Length / reportedDuration) * cutSeconds);
            Logger.Debug("Estimated cut position: " + bytesToCut);
            // Only used to scale progress, so it stays based on the estimate even when the index
            // moves the cut.
            long bytesToCopy = originalFile.Length - bytesToCut;
            List<String> newTiming = null;
            if (timingEntries != null)
            {

                // First pass over the index only finds the cut point; entries are assumed to be in
                // rising time order, since the first match wins.
                foreach (String timingEntry in timingEntries)
                {
                    // Lines that do not split into exactly two fields are ignored; a non-numeric
                    // field makes long.Parse throw out of this method.
                    String[] entries = timingEntry.Split(new char[] { ',' });
                    if (entries.Length == 2)
                    {
                        long timestampMs = long.Parse(entries[0]);
                        long timestampBytes = long.Parse(entries[1]);
                        // The first index entry after the cut replaces the estimate, and
                        // cutSeconds is moved to that entry's whole second so times and bytes
                        // agree.
                        if (timestampMs > cutSeconds * 1000)
                        {
                            // Example: cutSeconds 60 and entries "59500,11200000" then
                            // "60400,11360000": the second is the first past 60000 ms, so
                            // bytesToCut becomes 11360000 and cutSeconds stays 60 (60400 / 1000).
                            bytesToCut = timestampBytes;
                            cutSeconds = (int)(timestampMs / 1000L);
                            break;
                        }
                        
                    }
                }

                Logger.Debug("Loaded timing info present (" + timingEntries.Length + " entries");
                // The second-last entry is logged, guarded so a one-entry index does not index
                // below zero.
                if (timingEntries.Length > 1)
                    Logger.Debug(" originally " + timingEntries[timingEntries.Length - 2] + "ms");

                // Offsets are rounded down to a 188-byte packet boundary so the new file starts on
                // a whole packet.
                bytesToCut = (bytesToCut / 188) * 188;

                newTiming = new List<String>();
                // The new index starts at zero time and zero offset, then each later entry is
                // shifted by the cut time and bytes.
                newTiming.Add("0,0\r\n");
                // Second pass builds the rebased index with the possibly adjusted cutSeconds and
                // bytesToCut.
                foreach (String timingEntry in timingEntries)
                {
                    String[] entries = timingEntry.Split(new char[] { ',' });
                    if (entries.Length == 2)
                    {
                        long timestampMs = long.Parse(entries[0]);
                        long timestampBytes = long.Parse(entries[1]);
                        if (timestampMs > cutSeconds * 1000)
                        {
                            // Continuing the example, bytesToCut is rounded to 11359900, so
                            // "60400,11360000" becomes "400,100" in the new file.
                            String entry = (timestampMs - (cutSeconds * 1000)) + "," + (timestampBytes - bytesToCut) + "\r\n";
                            newTiming.Add(entry);
                        }

                    }
                }

                if (newTiming.Count > 0)
                    Logger.Debug(" new: " + newTiming[newTiming.Count - 1]);
            }

            // Repeated so the estimate path, without timing info, is also packet-aligned.
            bytesToCut = (bytesToCut / 188) * 188;
            // Copying starts at the packet-aligned cut and runs to the end of the source.
            originalFile.Seek(bytesToCut, SeekOrigin.Begin);

            Logger.Debug("Actual cut position: " + bytesToCut);

            Logger.Debug("CutSecondsFromStart copy byte range: " + bytesToCut + " - " + originalFile.Length);
            // The buffer holds exactly 200 transport packets, 37,600 bytes.
            byte[] buffer = new byte[188 * 200];
            long totalBytesRead = 0;
            int bytesRead;
            // The loop runs while each read fills the buffer; a short or empty read ends it.
            do
            {
                Logger.Debug("About to read " + buffer.Length + 
                    " bytes from " + originalFile.Position + ".(2) handle:" + originalFile.SafeFileHandle.DangerousGetHandle().ToInt32());
                bytesRead = originalFile.Read(buffer, 0, buffer.Length);
                if (bytesRead < buffer.Length)
                    Logger.Debug("Only got " + bytesRead + " bytes");
                // A zero-byte read means end of file, so nothing is written or reported.
                if (bytesRead == 0)
                    break;

                newFile.Write(buffer, 0, bytesRead);
                totalBytesRead += bytesRead;
                // Progress uses the estimated byte count, so it can pass or fall short of 100.
                callback.CutterProgress(100.0 / bytesToCopy * totalBytesRead, false);

            } while (bytesRead >= buffer.Length);
            Logger.Debug("Finished copying data to new file");
            newFile.Close();
            newFile = null;

            // String += treats null as empty, so this joins the entries; when an index existed the
            // result always holds at least the "0,0" line, and it stays null when there was none.
            String tsInfo = null;
            if (newTiming != null)
            {
                try
                {
                    foreach (String entry in newTiming)
                    {
                        tsInfo += entry;
                    }
                }
                catch (Exception e)
                {
                }
            }
            return tsInfo;

        }

        /// <summary>
        /// The new recording starts cutSeconds later and keeps the remaining duration.
        /// </summary>
        public ScheduledRecording CutSecondsFromStart(IVideoCutterProgress callback, ScheduledRecording recording, double reportedDuration, int cutSeconds)
        {
            // The output name is picked before any file is opened.
            String fileA = GetAvailableFilename(recording.Filename, "A");
            // Opened outside the try, so if opening fails there is nothing for CloseFiles to
            // close.
            originalFile = File.OpenRead(recording.Filename);

            String tsInfo;
            try
            {
                tsInfo = CutSecondsFromStartInternal(callback, recording.Filename, fileA, reportedDuration, cutSeconds);
            }
            finally
            {
                // CloseFiles runs whether or not the copy throws; an exception still propagates,
                // and no new recording is made.
                CloseFiles();
            }

            ScheduledRecording newRecording = new ScheduledRecording();
            newRecording.CachedEventDetails = "";
            newRecording.Filename = fileA;
            newRecording.Name = recording.Name;
            newRecording.Status = RecordingStatus.STATUS_COMPLETED;
            // cutSeconds is passed by value, so the whole second the index chose inside the copy
            // does not reach these times.
            newRecording.StartTime = recording.StartTime.AddSeconds(cutSeconds);
            // Example: reportedDuration 3600 and cutSeconds 60 give an end time 3540 seconds after
            // the new start.
            newRecording.EndTime = newRecording.StartTime.AddSeconds(reportedDuration - cutSeconds);
            newRecording.ChannelName = "HauppaugeCapture";
            // The recording is saved before its timing stream is written.
            newRecording.Save();

            WriteTimingInfo(fileA, tsInfo);

            // The final call passes true to mark the cut as finished.
            callback.CutterProgress(100.0, true);
            return newRecording;

        }

        /// <summary>
        /// Requires originalFile to be open; keeps bytes from 0 up to the cut and only index
        /// entries earlier than it.
        /// </summary>
        private String CutSecondsFromEndInternal(IVideoCutterProgress callback, String sourceFile, String destFile, double reportedDuration, int cutSeconds)
        {

            // Reading starts at zero because the kept part is the beginning of the source.
            originalFile.Seek(0, SeekOrigin.Begin);
            newFile = File.OpenWrite(destFile);

            String timingInfo = GetADS(sourceFile + ":timing.info");
            String[] timingEntries = null;
            if (timingInfo != null)
                timingEntries = timingInfo.Split(new String[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);


            // Here the estimate is the length of the part kept: a 1,000,000,000-byte, 3600 s file
            // cut at 600 s keeps 166,666,666 bytes.
            long bytesToCut = (long)((originalFile.Length / reportedDuration) * cutSeconds);
            // Progress is measured against the estimated length, so it need not end at exactly
            // 100.
            long bytesToCopy = bytesToCut;
            List<String> newTiming = null;
            if (timingEntries != null)
            {
                foreach (String timingEntry in timingEntries)
                {
                    String[] entries = timingEntry.Split(new char[] { ',' });
                    if (entries.Length == 2)
                    {
                        long timestampMs = long.Parse(entries[0]);
                        long timestampBytes = long.Parse(entries[1]);
                        // The first entry after the cut time becomes the end offset; cutSeconds
                        // itself is not moved here.
                        if (timestampMs > cutSeconds * 1000)
                        {
                            // Example: cutSeconds 600 and first later entry "600300,166900000"
                            // make that entry's offset the end of the kept bytes.
                            bytesToCut = timestampBytes;
                            break;
                        }
                    }
                }

                Logger.Debug("Loaded timing info present (" + timingEntries.Length + " entries");
                if (timingEntries.Length > 1)
                    Logger.Debug(" originally " + timingEntries[timingEntries.Length - 2] + "ms");

                // Kept entries are copied unchanged because both files start at the same byte and
                // time; no leading "0,0" line is added.
                newTiming = new List<String>();
                foreach (String timingEntry in timingEntries)
                {
                    String[] entries = timingEntry.Split(new char[] { ',' });
                    if (entries.Length == 2)
                    {
                        long timestampMs = long.Parse(entries[0]);
                        long timestampBytes = long.Parse(entries[1]);
                        // Only entries strictly before the cut time are kept, so an entry exactly
                        // at the cut is dropped.
                        if (timestampMs < cutSeconds * 1000)
                        {
                            newTiming.Add(timingEntry + "\r\n");
                        }

                    }
                }

                if (newTiming.Count > 0)
                    Logger.Debug(" new: " + newTiming[newTiming.Count - 1]);

            }

            // Rounding down keeps the last copied packet whole.
            bytesToCut = (bytesToCut / 188) * 188;
            // The source is rewound because the copy always starts at byte zero.
            originalFile.Seek(0, SeekOrigin.Begin);

            Logger.Debug("CutSecondsFromEnd copy byte range: 0 - " + bytesToCut);
            byte[] buffer = new byte[188 * 200];
            long bytesCopied = 0;
            long bytesRead = 0;

            do
            {
                int amountLeft = buffer.Length;
                // The last read is shortened so exactly bytesToCut bytes are requested.
                if (bytesRead + amountLeft > bytesToCut)
                    amountLeft = (int)(bytesToCut - bytesRead);
                // Stops at once when the cut length is zero, or when the requested bytes reach
                // bytesToCut.
                if (amountLeft <= 0)
                    break;
                Logger.Debug("About to read " + amountLeft + 
                    " bytes from " + originalFile.Position + ". handle:" + originalFile.SafeFileHandle.DangerousGetHandle().ToInt32());
                int bytesRead2 = originalFile.Read(buffer, 0, amountLeft);
                if (bytesRead2 < amountLeft)
                    Logger.Debug("Only got " + bytesRead2 + " bytes");
                newFile.Write(buffer, 0, bytesRead2);

                bytesCopied += bytesRead2;
                // Progress uses bytes actually written, against the estimated total.
                callback.CutterProgress(100.0 / bytesToCopy * bytesCopied, false);
                // bytesRead counts bytes requested rather than bytes returned, and decides when
                // the loop ends.
                bytesRead += amountLeft;
            } while (bytesRead < bytesToCut);

            Logger.Debug("Finished copying data to new file");
            newFile.Close();
            newFile = null;

            // Same null-to-text joining as in the start cut; null only when the source had no
            // index.
            String tsInfo = null;
            if (newTiming != null)
            {
                try
                {
                    foreach (String entry in newTiming)
                    {
                        tsInfo += entry;
                    }
                }
                catch (Exception e)
                {
                }
            }
            return tsInfo;

        }

        /// <summary>
        /// Inserts "-A" or similar before ".ts", then tries suffixes 2 to 998; if all exist the
        /// first name is returned even though it exists.
        /// </summary>
        private String GetAvailableFilename(String filename, String extra)
        {
            // Replace acts on every ".ts" in the path, not only the extension.
            String fileA = filename.Replace(".ts", "-"+extra+".ts");
            // The first candidate is used if free; otherwise numbered names are tried in order.
            if (File.Exists(fileA))
            {
                for (int i = 2; i < 999; i++)
                {
                    // Example: "show.ts" with extra "A" tries "show-A.ts", then "show-A2.ts",
                    // "show-A3.ts" and so on.
                    String newFileA = filename.Replace(".ts", "-" + extra + i + ".ts");
                    if (!File.Exists(newFileA))
                    {
                        fileA = newFileA;
                        break;
                    }
                }
            }
            return fileA;
        }

        /// <summary>
        /// Keeps the first cutSeconds of the recording in a new "-A" file and drops the rest,
        /// following the same open, copy, close, save and write-index order as CutSecondsFromStart.
        /// </summary>
        public ScheduledRecording CutSecondsFromEnd(IVideoCutterProgress callback, ScheduledRecording recording, double reportedDuration, int cutSeconds)
        {

            String fileA = GetAvailableFilename(recording.Filename, "A");


            originalFile = File.OpenRead(recording.Filename);

            String tsInfo;
            try
            {
                tsInfo = CutSecondsFromEndInternal(callback, recording.Filename, fileA, reportedDuration, cutSeconds);
            }
            finally
            {
                // Closes the source and any half-written destination even when the copy throws.
                CloseFiles();
            }

            ScheduledRecording newRecording = new ScheduledRecording();
            newRecording.CachedEventDetails = "";
            newRecording.Filename = fileA;
            newRecording.Name = recording.Name;
            newRecording.Status = RecordingStatus.STATUS_COMPLETED;
            newRecording.StartTime = recording.StartTime;
            // The new end time is the requested cut, not the time of the index entry used for the
            // byte offset.
            newRecording.EndTime = newRecording.StartTime.AddSeconds(cutSeconds);
            newRecording.ChannelName = "HauppaugeCapture";
            newRecording.Save();

            WriteTimingInfo(fileA, tsInfo);

            callback.CutterProgress(100.0, true);
            return newRecording;
        }

        /// <summary>
        /// Closes the source and the destination when a failed copy left it open.
        /// </summary>
        private void CloseFiles()
        {
            // Non-null only when a copy threw before closing its destination.
            if (newFile != null)
            {
                newFile.Close();
                newFile = null;
            }
            if (originalFile != null)
            {
                originalFile.Close();
                originalFile = null;
            }
        }

        /// <summary>
        /// Writes the timing text as UTF-8 into the "timing.info" stream, replacing any existing
        /// one; null writes nothing.
        /// </summary>
        private void WriteTimingInfo(String destFile, String timingInfo)
        {
            if (timingInfo != null || timingInfo == "")
            {
                // Off Windows the ":timing.info" name is an ordinary file beside the recording.
                if (!RuntimePlatform.IsWindows())
                {
                    File.WriteAllText(destFile + ":timing.info", timingInfo);
                    return;
                }
                // Only write sharing is granted, so other readers cannot open the stream while it
                // is written.
                SafeFileHandle hFile = CreateFile(destFile + ":timing.info", GENERIC_WRITE,
                     FILE_SHARE_WRITE,
                     IntPtr.Zero,
                     CREATE_ALWAYS,
                     0,
                     IntPtr.Zero);

                if (hFile.IsInvalid)
                {
                    Logger.Debug("Unable to create ADS: " + destFile + ":timing.info");
                    return;
                }

                Logger.Debug("Writing timing info to: " + destFile + ":timing.info");

                // Encoding.GetBytes emits no byte-order mark, so the stream holds only the entry
                // text.
                byte[] tsInfoBuffer = System.Text.UTF8Encoding.UTF8.GetBytes(timingInfo);
                uint bytesWritten = 0;
                WriteFile(hFile, tsInfoBuffer, (uint)tsInfoBuffer.Length, ref bytesWritten, IntPtr.Zero);
                // The SafeFileHandle owns the handle, so it closes it, and only once.
                hFile.Close();
            }
        


        }

        /// <summary>
        /// Both parts are copied from one open source, first A up to the cut, then B after it; on
        /// error the original recording is returned.
        /// </summary>
        public ScheduledRecording SplitRecordingAtSeconds(IVideoCutterProgress callback, ScheduledRecording recording, double reportedDuration, int cutSeconds)
        {
            // B's name is chosen first; the different suffixes keep the two names apart.
            String fileB = GetAvailableFilename(recording.Filename, "B");
            String fileA = GetAvailableFilename(recording.Filename, "A");

            String tsInfoA;
            String tsInfoB;
            try
            {

                // Opened inside the try, so a failure to open is also reported by the catch below.
                originalFile = File.OpenRead(recording.Filename);
                 // Part A runs first, keeping bytes up to the cut with its index entries
                 // unchanged.
                 tsInfoA = CutSecondsFromEndInternal(callback, recording.Filename, fileA, reportedDuration, cutSeconds);
                 // CutSecondsFromStartInternal seeks itself, so the position left by the first
                 // part does not matter.
                 tsInfoB = CutSecondsFromStartInternal(callback, recording.Filename, fileB, reportedDuration, cutSeconds);
                // The source is closed before writing the index streams, which only touch the new
                // files.
                originalFile.Close();
                originalFile = null;

                WriteTimingInfo(fileA, tsInfoA);
                WriteTimingInfo(fileB, tsInfoB);

            }
            catch (Exception e)
            {
                // Closes whatever the failed step left open; output files already written are left
                // on disk.
                CloseFiles();
                MessageBox.Show("Error cutting files: " + e.ToString());
                // The original recording is returned unchanged and no new recordings are saved.
                return recording;
            }

            // Part A covers the start of the recording up to cutSeconds.
            ScheduledRecording rec1 = new ScheduledRecording();
            rec1.CachedEventDetails = "";
            rec1.Filename = fileA;
            rec1.Name = recording.Name;
            rec1.Status = RecordingStatus.STATUS_COMPLETED;
            rec1.StartTime = recording.StartTime;
            rec1.EndTime = rec1.StartTime.AddSeconds(cutSeconds);
            rec1.ChannelName = "HauppaugeCapture";
            rec1.Save();

            ScheduledRecording rec2 = new ScheduledRecording();
            rec2.CachedEventDetails = "";
            rec2.Filename = fileB;
            rec2.Name = recording.Name;
            rec2.Status = RecordingStatus.STATUS_COMPLETED;
            rec2.StartTime = recording.StartTime.AddSeconds(cutSeconds);
            // Example: a 3600 s recording split at 1200 s gives part B 2400 seconds, starting 1200
            // s after the original start.
            rec2.EndTime = rec2.StartTime.AddSeconds(reportedDuration - cutSeconds);
            rec2.ChannelName = "HauppaugeCapture";
            rec2.Save();

            callback.CutterProgress(100.0, true);
            // Both parts are saved, but only part A is returned to the caller.
            return rec1;
        }

    }
}
