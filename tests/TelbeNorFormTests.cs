/*
 * Drives the application's main window through its buttons, its recordings list's context menu and
 * its private members, which are reached by reflection. Recording captures one short master file
 * on first use and keeps it in a static field, then copies it with its timing stream and saves it
 * as a completed recording for each case. Answering runs a job while a Windows Forms timer offers
 * each newly shown window to an answer function, and it collects the text of the message boxes it
 * closes. Server starts the version and upload HTTP server on a loopback port. MainRun starts the
 * program's Main in a separate application domain.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Native;
using NShared;
using NUtility;
using TelbeNor;
using Xunit;

namespace Tests
{
    /// <summary>
    /// TelbeNor's main window as Main builds it, driven through its buttons and the recordings
    /// list's menu; the dialogs a job opens are answered as a user would.
    /// </summary>
    public class TelbeNorFormTests
    {
        /// <summary>
        /// Folder that holds the master capture, the per-case recording copies, config.xml, the
        /// upload folder and the program copy used by EmptyDbAsksThenEmptiesTheDatabase.
        /// </summary>
        private readonly string data = TestData.Directory;
        /// <summary>
        /// Path of the captured master file. It is null until the first call to Recording and is
        /// static, so every later case in the same application domain copies the same capture.
        /// </summary>
        private static string master;

        /// <summary>
        /// xUnit creates a new instance for each case, so the database updates run before every
        /// case.
        /// </summary>
        public TelbeNorFormTests()
        {
            UpdateManager.DoDatabaseUpdates();
        }

        /// <summary>
        /// A recording as the HD PVR makes one (timing lines at 0, 1, 2 and 3 s), copied with its
        /// timing info for each test and saved as a completed recording.
        /// </summary>
        private ScheduledRecording Recording(string name)
        {
            // Only the first call records; later calls just copy master.ts.
            if (master == null)
            {
                string message;
                AnalogHDRecorder recorder = new AnalogHDRecorder();
                // The out message from BuildGraph becomes the assertion's failure text, so a graph
                // that can't be built reports why.
                Assert.True(recorder.BuildGraph("Stand-in Colossus Crossbar", 0, 0, out message), message);
                Assert.True(recorder.Tune("<tuning><type>HDPVR</type></tuning>"));
                // The first output goes to live-form.ts, and Record2 writes master.ts, which is
                // the only file kept.
                Assert.True(recorder.Record("LIVE&" + Path.Combine(data, "live-form.ts")));
                Assert.True(recorder.Record2(Path.Combine(data, "master.ts")));
                // This waits up to 60 s, with messages pumped, until the timing stream has its
                // 3000 ms line. The assertion fails the case if the capture never gets that far.
                Assert.True(Pump(ThreeSecondsRecorded, 60));
                recorder.StopRecord2();
                recorder.Stop();
                // This is set only after a full capture, so a failed capture is tried again by the
                // next call.
                master = Path.Combine(data, "master.ts");
            }
            string file = Path.Combine(data, "Recordings", name + ".ts");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // The copy overwrites, so a file left over from an earlier run under the same name is
            // replaced by a fresh copy of the master.
            File.Copy(master, file, true);
            // The timing lines live in the ':timing.info' stream of the file, and they are copied
            // explicitly so that Offset and the cutter find them on the copy.
            File.Copy(master + ":timing.info", file + ":timing.info", true);
            ScheduledRecording recording = new ScheduledRecording();
            recording.Name = name;
            recording.Filename = file;
            recording.Status = RecordingStatus.STATUS_COMPLETED;
            // A fixed start time, with an end time three seconds later to match the timing lines,
            // lets CutFromStartCutFromEndAndSplitAtThePlayersPosition work out cut start and end
            // seconds relative to it.
            recording.StartTime = new DateTime(2024, 5, 1, 20, 0, 0, DateTimeKind.Utc);
            recording.EndTime = recording.StartTime.AddSeconds(3);
            recording.Save();
            return recording;
        }

        private static bool ThreeSecondsRecorded()
        {
            string timing = Path.Combine(TestData.Directory, "master.ts:timing.info");
            // Before the recorder creates the stream there is nothing to read, so the wait goes
            // on.
            if (!File.Exists(timing))
            {
                return false;
            }
            // FileShare.ReadWrite lets the stream be opened while the recorder still has it open
            // for writing.
            using (StreamReader reader = new StreamReader(new FileStream(timing, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                // The stream holds "ms,offset" lines. A line "3000,…" that follows a newline means
                // three seconds have been written. The first line, "0,0", has no newline before
                // it.
                return reader.ReadToEnd().Contains("\n3000,");
            }
        }

        private static long Offset(string file, int ms)
        {
            // Reads the whole timing stream on each call, so offsets always reflect the file as it
            // is on disk now.
            foreach (string line in File.ReadAllLines(file + ":timing.info"))
            {
                // Matches on the milliseconds plus a comma. For example, with ms 2000, the line
                // "2000,188000" gives 188000, and a line "20000,…" does not match.
                if (line.StartsWith(ms + ","))
                {
                    return long.Parse(line.Split(',')[1]);
                }
            }
            // A time with no timing line fails loudly instead of returning 0.
            throw new KeyNotFoundException(ms + " ms");
        }

        internal static T Find<T>(Control form, string name) where T : Control
        {
            // Searches nested containers too, and Single throws unless exactly one control has
            // that name, so a missing or doubled name fails the case at once.
            return (T)form.Controls.Find(name, true).Single();
        }

        internal static object Member(object control, string name)
        {
            // Reads a private instance field. GetField looks only at the runtime type with these
            // flags, so a private field declared on a base class isn't found, and GetValue is then
            // called on null.
            return control.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control);
        }

        internal static TelbeNorForm ShowForm()
        {
            TelbeNorForm form = new TelbeNorForm();
            form.Show();
            // Pumps the queued messages once, so the window's load and show handlers have run
            // before the caller touches its controls.
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// A wait's condition on a control: it shows the text, or (a track bar) it has moved.
        /// </summary>
        internal class Watch
        {
            private readonly Control control;
            private readonly string text;

            /// <summary>
            /// Pass a null text only when Moved is used. Shows would throw on Contains(null).
            /// </summary>
            public Watch(Control control, string text)
            {
                this.control = control;
                this.text = text;
            }

            public bool Shows()
            {
                return control.Text.Contains(text);
            }

            public bool Moved()
            {
                // The position bar starts at 0, so any positive value means playback has advanced.
                return ((TrackBar)control).Value > 0;
            }
        }

        private static bool Never()
        {
            return false;
        }

        /// <summary>
        /// Never is never satisfied, so Pump runs the full second. This keeps the window's messages
        /// flowing between jobs.
        /// </summary>
        private static void PumpASecond()
        {
            Pump(Never, 1);
        }

        /// <summary>
        /// Runs the window's messages until the condition holds or the seconds have gone by;
        /// whether it holds.
        /// </summary>
        internal static bool Pump(Func<bool> done, double seconds)
        {
            // The condition is checked before each round, so a condition already true returns at
            // once without pumping.
            Stopwatch clock = Stopwatch.StartNew();
            while (!done() && clock.Elapsed.TotalSeconds < seconds)
            {
                Application.DoEvents();
                // The 20 ms sleep keeps the loop from spinning. The timeout is measured on the
                // stopwatch, so a slow condition still ends after the given seconds.
                Thread.Sleep(20);
            }
            // The condition is checked once more after the loop, so the result reflects the final
            // state even when the time ran out.
            return done();
        }

        /// <summary>
        /// Selects the recording with this file, as the arrow keys do.
        /// </summary>
        internal static CustomRecordingList Select(TelbeNorForm form, string file)
        {
            // Only Down is pressed, so the target must be at or below the current selection. The
            // walk stops after 500 presses, or once the list has no selection.
            CustomRecordingList list = Find<CustomRecordingList>(form, "customRecordingList1");
            for (int i = 0; i < 500 && list.Selected != null && list.Selected.Filename != file; i++)
            {
                list.OnKeyDown(list, new KeyEventArgs(Keys.Down));
            }
            // If the file was never reached, the assertion names the file that ended up selected.
            Assert.Equal(file, list.Selected.Filename);
            return list;
        }

        /// <summary>
        /// Right-clicks the list (away from the rows, so the selection stays) and clicks the entry.
        /// </summary>
        private static void Menu(CustomRecordingList list, string item)
        {
            // The private mouse-down handler is called directly with a right click at (-5, -5).
            // That point lies outside every row, so the selection made by Select is kept.
            list.GetType().GetMethod("OnListMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(list, new object[] { list, new MouseEventArgs(MouseButtons.Right, 1, -5, -5, 0) });
            ToolStripMenuItem menuItem = (ToolStripMenuItem)Member(list, item);
            // An entry the menu does not offer fails with the entry's field name as the message,
            // rather than being clicked while hidden.
            Assert.True(menuItem.Available, item);
            // The context menu is closed after the click, so it doesn't stay open for the next
            // Menu call.
            menuItem.PerformClick();
            ((ContextMenuStrip)Member(list, "contextMenuStrip1")).Close();
        }

        /// <summary>
        /// An entry of the recordings list's menu, as a job: Menu clicks it.
        /// </summary>
        private class MenuEntry
        {
            /// <summary>
            /// Holds the list and the menu field name, so a menu click can be passed to Answering,
            /// which takes a parameterless Action.
            /// </summary>
            private readonly CustomRecordingList list;
            private readonly string item;

            public MenuEntry(CustomRecordingList list, string item)
            {
                this.list = list;
                this.item = item;
            }

            public void Click()
            {
                Menu(list, item);
            }
        }

        private static string MessageText(Form box)
        {
            // The message of a message box is read from the private field msgbox_text when its
            // type has one. Other windows give an empty message after their caption.
            FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return box.Text + ": " + (text == null ? "" : text.GetValue(box));
        }

        /// <summary>
        /// On each tick, hands each open window to answer until it takes it (closes it), and keeps
        /// "caption: message" of the message boxes answered.
        /// </summary>
        private class Answerer
        {
            /// <summary>
            /// Windows already taken, so a window that is still visible while its close is being
            /// processed isn't handed to answer a second time.
            /// </summary>
            private readonly List<Form> answered = new List<Form>();
            private readonly Func<Form, bool> answer;
            private readonly List<string> messages;

            public Answerer(Func<Form, bool> answer, List<string> messages)
            {
                this.answer = answer;
                this.messages = messages;
            }

            public void Tick(object sender, EventArgs e)
            {
                // The open windows are copied to a list first, because answering can close windows
                // and change Application.OpenForms during the loop.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Hidden windows are skipped. answer returning false means "not mine", and
                    // that window is offered again on the next tick.
                    if (form.Visible && !answered.Contains(form) && answer(form))
                    {
                        answered.Add(form);
                        // Only windows whose type is named MessageBoxForm add an entry, so
                        // answered dialogs of other types leave no trace in the messages.
                        if (form.GetType().Name == "MessageBoxForm")
                        {
                            messages.Add(MessageText(form));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the job; each window that opens meanwhile is handed to answer until it takes it
        /// (closes it). Returns "caption: message" of the message boxes answered.
        /// </summary>
        public static List<string> Answering(Action job, Func<Form, bool> answer)
        {
            List<string> messages = new List<string>();
            // A Windows Forms timer raises Tick through the message loop on this thread. Windows
            // are therefore answered only while the job pumps messages, for example inside a modal
            // dialog or in Pump.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            // Every 50 ms a newly shown window is offered to answer.
            timer.Interval = 50;
            timer.Tick += new EventHandler(new Answerer(answer, messages).Tick);
            timer.Start();
            try
            {
                job();
            }
            finally
            {
                // The timer is stopped and disposed even if the job throws, so it doesn't go on
                // answering windows in later cases.
                timer.Stop();
                timer.Dispose();
            }
            return messages;
        }

        private static bool ClickOK(Form form)
        {
            // The main window is never taken, so a job can't close it by accident.
            if (form is TelbeNorForm)
            {
                return false;
            }
            // Setting DialogResult on a modal dialog closes it.
            form.DialogResult = DialogResult.OK;
            return true;
        }

        [Fact]
        public void ARecordingInTheDatabaseShowsInTheListAndPlaysToItsEnd()
        {
            // The same recording object is also used below to fill the list with many rows.
            ScheduledRecording recording = Recording("Play");
            using (TelbeNorForm form = ShowForm())
            {
                Select(form, recording.Filename);
                // Mute with nothing playing is kept for the next file.
                Find<CheckBox>(form, "checkBoxMute").Checked = true;
                // Play starts the file with the mute that was set beforehand already applied.
                Find<Button>(form, "buttonPlay").PerformClick();
                Assert.Equal("Playing Play.ts", Find<Label>(form, "labelStatus").Text);
                Assert.True(((PlaybackNative)Member(Member(form, "videoPlayer"), "playbackNative")).IsMuted());
                // Paused, stopped and played again: the first Pause pauses.
                Button play = Find<Button>(form, "buttonPlay");
                // The sequence is pause, stop, play and pause. The button reading "Play" at the
                // end shows that the last click paused playback rather than stopping it.
                play.PerformClick();
                Find<Button>(form, "buttonStop").PerformClick();
                play.PerformClick();
                play.PerformClick();
                Assert.Equal("Play", play.Text);
                // This resumes playback, then waits up to 5 s for the position bar to move off 0.
                play.PerformClick();
                Pump(new Watch(Find<TrackBar>(form, "trackBarPosition"), null).Moved, 5);
                Assert.InRange(Find<TrackBar>(form, "trackBarPosition").Value, 1, 1000);

                // The recording is three seconds long, so the 10 s wait leaves room for it to play
                // out.
                Pump(new Watch(Find<Label>(form, "labelStatus"), "Playback ended").Shows, 10);
                Assert.Equal("Playback ended", Find<Label>(form, "labelStatus").Text);
                Assert.Equal("Play", Find<Button>(form, "buttonPlay").Text);

                // More recordings than the scroll track has pixels: the grab dragged to the bottom
                // shows the last rows, the arrows scroll a row; an empty list's Play plays nothing.
                CustomRecordingList list = Find<CustomRecordingList>(form, "customRecordingList1");
                // height is the scroll track in pixels. The list gets height × 3 rows, so there
                // are more rows than pixels.
                int height = Find<Control>(list, "panelScroll").Height;
                list.SetRecordingList(Enumerable.Repeat(recording, height * 3).ToList());
                // last is the index of the first visible row when the list is scrolled to the
                // bottom. For example, with 300 rows and 12 visible, it is 288.
                int last = height * 3 - (int)Member(list, "visibleListItems");
                // The grab is pressed at y 15 and dragged to y height − 15. The expected result is
                // the bottom of the list, with the grab's top at height − 20.
                OnScrollBar(list, "OnScrollMouseDown", 15);
                OnScrollBar(list, "OnScrollMouseMove", height - 15);
                OnScrollBar(list, "OnScrollMouseUp", 0);
                Assert.Equal(new[] { last, height - 20 }, new[] { (int)Member(list, "visibleItemIndex"), (int)Member(list, "grabOffsetY") });
                // The pointer is moved to y 5 before the press there, as a real mouse would be.
                // The press is expected to scroll up exactly one row.
                OnScrollBar(list, "OnScrollMouseMove", 5);
                OnScrollBar(list, "OnScrollMouseDown", 5);
                Assert.Equal(last - 1, (int)Member(list, "visibleItemIndex"));
                // Two presses at y height − 5 start from last − 1. The first press scrolls down to
                // last, and the second press must stay there, so scrolling stops at the bottom.
                OnScrollBar(list, "OnScrollMouseMove", height / 2);
                OnScrollBar(list, "OnScrollMouseMove", height - 5);
                OnScrollBar(list, "OnScrollMouseDown", height - 5);
                OnScrollBar(list, "OnScrollMouseDown", height - 5);
                Assert.Equal(new[] { last, height - 20 }, new[] { (int)Member(list, "visibleItemIndex"), (int)Member(list, "grabOffsetY") });
                list.SetRecordingList(new List<ScheduledRecording>());
                // With no rows, the grab returns to the top of the track, at offset 10.
                Assert.Equal(10, (int)Member(list, "grabOffsetY"));
                // Play from the menu on an empty list leaves the status unchanged.
                Menu(list, "playToolStripMenuItem");
                Assert.Equal("Playback ended", Find<Label>(form, "labelStatus").Text);
                form.Close();
            }
        }

        private static void OnScrollBar(CustomRecordingList list, string handler, int y)
        {
            // The private scroll handlers are called directly with a left button at x 7 and the
            // given y.
            list.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(list, new object[] { list, new MouseEventArgs(MouseButtons.Left, 1, 7, y, 0) });
        }

        [Fact]
        public void CutFromStartCutFromEndAndSplitAtThePlayersPosition()
        {
            ScheduledRecording recording = Recording("Cut");
            string file = recording.Filename;
            // second2 is the byte offset of the 2000 ms timing line. Every expected cut length
            // below is either second2 or the length minus second2.
            long length = new FileInfo(file).Length, second2 = Offset(file, 2000);
            using (TelbeNorForm form = ShowForm())
            {
                Select(form, file);
                Button play = Find<Button>(form, "buttonPlay");
                play.PerformClick();
                // The second click pauses, so the seek below moves a paused player.
                play.PerformClick();
                // The seek bar to the middle of the second second: the player seeks to that second.
                TrackBar seek = Find<TrackBar>(form, "trackBarPosition");
                // Setting Value does not raise Scroll, so OnScroll is invoked by reflection the
                // way a drag would. On this three-second recording, 500 is 1.5 s, and the player
                // lands at 1.0, the start of that second.
                seek.Value = 500;
                seek.GetType().GetMethod("OnScroll", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(seek, new object[] { EventArgs.Empty });
                Assert.Equal(1.0, ((VideoPlayer)Member(form, "videoPlayer")).GetPosition(), 3);

                // Cuts go to the first timing line after the cut second, on a whole packet.
                Find<Button>(form, "buttonCutStart").PerformClick();
                Find<Button>(form, "buttonCutEnd").PerformClick();
                Find<Button>(form, "buttonSplit").PerformClick();
                Assert.Equal("Cut complete", Find<Label>(form, "labelStatus").Text);
                Assert.Equal(100, Find<ProgressBar>(form, "progressBarCutter").Value);
                form.Close();
            }
            // The cut recordings keep the name "Cut". Sorting by OID gives a fixed order, with the
            // source recording first.
            SortedDictionary<int, ScheduledRecording> cuts = new SortedDictionary<int, ScheduledRecording>();
            foreach (ScheduledRecording each in ScheduledRecording.LoadAll())
            {
                if (each.Name == "Cut")
                {
                    cuts.Add(each.OID, each);
                }
            }
            List<string> files = new List<string>();
            List<long> lengths = new List<long>();
            List<int> starts = new List<int>(), ends = new List<int>();
            foreach (ScheduledRecording cut in cuts.Values)
            {
                files.Add(cut.Filename);
                lengths.Add(new FileInfo(cut.Filename).Length);
                // The cast truncates to whole seconds relative to the source's start time.
                starts.Add((int)(cut.StartTime - recording.StartTime).TotalSeconds);
                ends.Add((int)(cut.EndTime - recording.StartTime).TotalSeconds);
            }
            // The original is followed by -A (cut from start), -A2 (cut from end), -A3 and -B (the
            // two halves of the split).
            Assert.Equal(new[] { file, file.Replace(".ts", "-A.ts"), file.Replace(".ts", "-A2.ts"), file.Replace(".ts", "-A3.ts"), file.Replace(".ts", "-B.ts") },
                files);
            // Cut from start keeps the bytes from second2 on. Cut from end keeps the bytes before
            // second2. The split produces one file of each.
            Assert.Equal(new[] { length, length - second2, second2, second2, length - second2 }, lengths);
            Assert.Equal(new[] { 0, 1, 0, 0, 1 }, starts);
            Assert.Equal(new[] { 3, 3, 1, 1, 3 }, ends);
            // -A's timing is rebased: the 2000 ms line becomes "0,0", and the 3000 ms line becomes
            // 1000 with second2 taken off its offset.
            Assert.Equal("0,0\r\n1000," + (Offset(file, 3000) - second2) + "\r\n", File.ReadAllText(file.Replace(".ts", "-A.ts") + ":timing.info"));
            Assert.Equal("0,0\r\n", File.ReadAllText(file.Replace(".ts", "-A2.ts") + ":timing.info"));
            // The second half of the split is the source's bytes from second2 on, unchanged.
            Assert.Equal(File.ReadAllBytes(file).Skip((int)second2), File.ReadAllBytes(file.Replace(".ts", "-B.ts")));
        }

        private static bool RenameToRenamed(Form dialog)
        {
            // Only the rename dialog is taken. Any other window is left to the next tick.
            if (!(dialog is RenameForm))
            {
                return false;
            }
            // The name box must start out holding the recording's name.
            Assert.Equal("Rename", Find<TextBox>(dialog, "textBoxName").Text);
            Find<TextBox>(dialog, "textBoxName").Text = "Renamed";
            Find<Button>(dialog, "buttonOK").PerformClick();
            return true;
        }

        [Fact]
        public void RenameMovesTheFileWithItsTimingAndKeepsTheRecording()
        {
            ScheduledRecording recording = Recording("Rename");
            string renamed = Path.Combine(Path.GetDirectoryName(recording.Filename), "Renamed.ts");
            using (TelbeNorForm form = ShowForm())
            {
                CustomRecordingList list = Select(form, recording.Filename);
                // The menu click opens the rename dialog, which RenameToRenamed fills in and
                // confirms from the timer.
                Answering(new MenuEntry(list, "renameToolStripMenuItem").Click, RenameToRenamed);
                // Selecting by the new path shows that the list now holds the renamed file.
                Select(form, renamed);
                form.Close();
            }
            Assert.False(File.Exists(recording.Filename));
            Assert.True(File.Exists(renamed + ":timing.info"));
            // The same database row, looked up by OID, now points to the new path. No new
            // recording is created.
            Assert.Equal(renamed, ScheduledRecording.LoadByOID(recording.OID).Filename);
        }

        [Fact]
        public void DeleteRemovesTheFileItsTimingAndTheRow()
        {
            ScheduledRecording recording = Recording("Delete");
            using (TelbeNorForm form = ShowForm())
            {
                // The playing recording, deleted after the list was loaded again, stops playing.
                Select(form, recording.Filename);
                // Playback starts, and LoadRecordings reloads the list, so the list's row is not
                // the object that was started.
                Find<Button>(form, "buttonPlay").PerformClick();
                form.GetType().GetMethod("LoadRecordings", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
                CustomRecordingList list = Select(form, recording.Filename);
                Menu(list, "deleteRecordingToolStripMenuItem");
                // Deleting the playing recording from the reloaded list still clears the form's
                // playingFile flag.
                Assert.False((bool)Member(form, "playingFile"));
                List<string> files = new List<string>();
                // The check reads the list's private rows, so a filtered view can't hide a row
                // that is still there.
                foreach (ScheduledRecording shown in (List<ScheduledRecording>)Member(list, "recordings"))
                {
                    files.Add(shown.Filename);
                }
                Assert.DoesNotContain(recording.Filename, files);
                form.Close();
            }
            Assert.False(File.Exists(recording.Filename));
            Assert.False(File.Exists(recording.Filename + ":timing.info"));
            // LoadByOID gives null once the row is gone.
            Assert.Null(ScheduledRecording.LoadByOID(recording.OID));
        }

        internal static int FreePort()
        {
            // Port 0 lets the system choose a free port. The listener is stopped right away so the
            // server can bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static void RunServer(object args)
        {
            VersionServer.Program.Main((string[])args);
        }

        /// <summary>
        /// The stand-in for the version and upload servers, on a free loopback port.
        /// </summary>
        private static string Server(string version, string uploads)
        {
            int port = FreePort();
            // The background thread does not keep the process alive after the cases finish.
            Thread server = new Thread(new ParameterizedThreadStart(RunServer));
            server.IsBackground = true;
            // The server's arguments are the port, the version it reports and the folder uploads
            // are written to.
            server.Start(new[] { port.ToString(), version, uploads });
            string url = "http://127.0.0.1:" + port + "/";
            Stopwatch clock = Stopwatch.StartNew();
            // GET requests to the root are polled for up to 10 s. Any WebException, including an
            // error status, counts as "not up yet". The URL is returned even if the server never
            // answered.
            while (clock.Elapsed.TotalSeconds < 10)
            {
                try
                {
                    new WebClient().DownloadString(url);
                    break;
                }
                catch (WebException)
                {
                    Thread.Sleep(20);
                }
            }
            return url;
        }

        [Fact]
        public void TheUserIsToldOfANewVersionOnceAndNotOfTheSameOne()
        {
            SettingsHelper settings = SettingsHelper.GetInstance();
            string url = Server("2.0.0", Path.Combine(data, "uploads"));
            using (TelbeNorForm form = ShowForm())
            {
                // VersionChecker.GetInstance(form) is expected to return the checker the form has
                // already used, so its private thread field is the check started by ShowForm.
                VersionChecker checker = VersionChecker.GetInstance(form);
                // The check the form started, with the settings as they were, has run first.
                Thread started = (Thread)Member(checker, "versionCheckerThread");
                if (started != null)
                {
                    // Waiting for that check first stops it from running against the settings
                    // changed below.
                    started.Join();
                }
                settings.SetSetting("/Settings/Version/OnlineVersionCheckURL", url + "version.xml");
                // The server reports 2.0.0 while the last notified version is 1.0.0, so the first
                // check has a version to report.
                settings.SetSetting("/Settings/Version/LastNotifiedVersion", "1.0.0");
                try
                {
                    // Two checks run in order, with a second of message pumping after each. The
                    // second check finds the last notified version already equal to the server's
                    // and stays silent, so exactly one message is expected.
                    Action job = checker.WebUpdaterThread;
                    job += PumpASecond;
                    job += checker.WebUpdaterThread;
                    job += PumpASecond;
                    List<string> told = Answering(job, ClickOK);
                    Assert.Equal(new[] { "New Version: Version 2.0.0 of TelbeNor is available." }, told);
                    Assert.Equal("2.0.0", settings.GetSetting("/Settings/Version/LastNotifiedVersion", ""));
                }
                finally
                {
                    // The check URL is cleared even on failure, so later cases and later window
                    // opens don't reach this server.
                    settings.SetSetting("/Settings/Version/OnlineVersionCheckURL", "");
                }
                // The time of the check is saved with the settings when the window closes.
                string config = Path.Combine(data, "config.xml");
                // Before the window closes, config.xml still has LastChecked 0. Closing saves the
                // time of the check.
                Assert.Contains("<LastChecked>0</LastChecked>", File.ReadAllText(config));
                form.Close();
                Assert.DoesNotContain("<LastChecked>0</LastChecked>", File.ReadAllText(config));
            }
        }

        /// <summary>
        /// Takes the export dialog once it shows its result (or after a minute), and the Advanced
        /// Options dialog; keeps the result and the folder that dialog names.
        /// </summary>
        private class Results
        {
            /// <summary>
            /// The minute counts from when this Results object was made, not from when each dialog
            /// opened. Once it has passed, any export dialog is taken even while its result is
            /// still empty.
            /// </summary>
            private readonly Stopwatch clock = Stopwatch.StartNew();
            private readonly List<string> results;

            public Results(List<string> results)
            {
                this.results = results;
            }

            public bool Export(Form dialog)
            {
                // Windows that are not export dialogs are left alone. An export dialog is kept
                // open until its result label has text.
                Label result = dialog is ExportForm ? Find<Label>(dialog, "labelResult") : null;
                if (result == null || (result.Text == "" && clock.Elapsed.TotalSeconds < 60))
                {
                    return false;
                }
                results.Add(result.Text);
                dialog.Close();
                return true;
            }

            public bool Folder(Form dialog)
            {
                // The folder label is recorded before the dialog is confirmed. ClickOK then takes
                // any window except the main one.
                if (dialog is AdvancedOptionsForm)
                {
                    results.Add(Find<Label>(dialog, "labelFolder").Text);
                }
                return ClickOK(dialog);
            }
        }

        [Fact]
        public void ExportRemuxesIntoEachContainerWhenTheConverterIsFound()
        {
            ScheduledRecording recording = Recording("Export");
            // The converter is looked for in the "3rd Party" folder under the data folder. Moving
            // that folder away below is what makes the menu change.
            string thirdParty = Path.Combine(data, "3rd Party");
            using (TelbeNorForm form = ShowForm())
            {
                CustomRecordingList list = Select(form, recording.Filename);
                List<string> results = new List<string>();
                Results finished = new Results(results);
                // Each export opens a dialog that Results.Export closes once it shows a result, so
                // the three results arrive in menu order.
                Answering(new MenuEntry(list, "remuxTomp4ToolStripMenuItem").Click, finished.Export);
                Answering(new MenuEntry(list, "remuxTomkvToolStripMenuItem").Click, finished.Export);
                Answering(new MenuEntry(list, "exportm2tsFileToolStripMenuItem").Click, finished.Export);
                Assert.Equal(new[] { "Export complete: " + Path.ChangeExtension(recording.Filename, ".mp4"),
                    "Export complete: " + Path.ChangeExtension(recording.Filename, ".mkv"),
                    "Export complete: " + Path.ChangeExtension(recording.Filename, ".m2ts") }, results);

                // A recording the converter cannot read: its message is shown.
                File.WriteAllText(recording.Filename, "not a recording");
                Answering(new MenuEntry(list, "remuxTomp4ToolStripMenuItem").Click, finished.Export);
                Assert.StartsWith("Export failed: ", results[3]);
                Assert.Contains("Invalid data found when processing input", results[3]);

                // Without the converter's folder the menu offers Advanced Options instead.
                Directory.Move(thirdParty, thirdParty + "-away");
                try
                {
                    // results[4] is the folder that the Advanced Options dialog names, which is
                    // the missing converter folder.
                    Answering(new MenuEntry(list, "advancedOptionsToolStripMenuItem").Click, finished.Folder);
                    Assert.Equal(thirdParty, results[4]);
                    Assert.False(((ToolStripItem)Member(list, "remuxTomp4ToolStripMenuItem")).Available);
                }
                finally
                {
                    // The folder is moved back even if an assertion fails, so later cases find the
                    // converter.
                    Directory.Move(thirdParty + "-away", thirdParty);
                }
                form.Close();
            }
            byte[] mp4 = File.ReadAllBytes(Path.ChangeExtension(recording.Filename, ".mp4"));
            // In the .mp4 file, bytes 4 to 7 must read "ftyp". The .mkv file must begin with the
            // fixed four bytes below.
            Assert.Equal("ftyp", System.Text.Encoding.ASCII.GetString(mp4, 4, 4));
            Assert.Equal(new byte[] { 0x1A, 0x45, 0xDF, 0xA3 }, File.ReadAllBytes(Path.ChangeExtension(recording.Filename, ".mkv")).Take(4));
            // 192-byte packets: a 4-byte time code before each sync byte.
            byte[] m2ts = File.ReadAllBytes(Path.ChangeExtension(recording.Filename, ".m2ts"));
            Assert.Equal(0, m2ts.Length % 192);
            // Each packet's sync byte sits at offset 4, so the first three packets have it at 4,
            // 196 and 388.
            Assert.Equal(new byte[] { 0x47, 0x47, 0x47 }, new[] { m2ts[4], m2ts[196], m2ts[388] });
        }

        [Fact]
        public void UploadSendsTheRecordingByteForByteAndReportsARefusal()
        {
            ScheduledRecording recording = Recording("Upload");
            string uploads = Path.Combine(data, "uploads");
            string url = Server("1.0.0", uploads);
            SettingsHelper settings = SettingsHelper.GetInstance();
            using (TelbeNorForm form = ShowForm())
            {
                CustomRecordingList list = Select(form, recording.Filename);
                // The first upload goes to the server's upload path and succeeds. The second goes
                // to a path the server answers with 404, and that error text is shown in the
                // message box.
                settings.SetSetting("/Settings/YouTube/UploadURL", url + "upload");
                MenuEntry upload = new MenuEntry(list, "uploadToYouTubeToolStripMenuItem");
                List<string> told = Answering(upload.Click, ClickOK);
                settings.SetSetting("/Settings/YouTube/UploadURL", url + "refused");
                // The messages from both uploads are gathered in one list, in order.
                told.AddRange(Answering(upload.Click, ClickOK));
                // The URL is cleared, so later cases don't upload to this server.
                settings.SetSetting("/Settings/YouTube/UploadURL", "");
                Assert.Equal(new[] { "Upload To YouTube: Upload.ts was uploaded.",
                    "Upload To YouTube: Unable to upload Upload.ts: The remote server returned an error: (404) Not Found." }, told);
                form.Close();
            }
            // The server wrote the received bytes to the uploads folder under the file's name, and
            // they match the recording exactly.
            Assert.Equal(File.ReadAllBytes(recording.Filename), File.ReadAllBytes(Path.Combine(uploads, "Upload.ts")));
        }

        /// <summary>
        /// Runs TelbeNor's Main in an application domain of its own, from a copy of the program
        /// with its own data folder.
        /// </summary>
        public class MainRun : MarshalByRefObject
        {
            /// <summary>
            /// Main of the loaded program, found as a private static method. It is called with args
            /// from Main below.
            /// </summary>
            private MethodInfo main;
            private string[] args;

            private void Main()
            {
                main.Invoke(null, new object[] { args });
            }

            /// <summary>
            /// Every window is answered Yes and closed, the main window included.
            /// </summary>
            private static bool Yes(Form form)
            {
                form.DialogResult = DialogResult.Yes;
                form.Close();
                return true;
            }

            public int RecordingsAfter(string exe, params string[] args)
            {
                // The program is loaded from the copied exe inside the application domain that
                // this object lives in.
                main = Assembly.LoadFrom(exe).GetType("TelbeNor.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
                this.args = args;
                List<string> told = Answering(Main, Yes);
                // A run with no arguments shows no message boxes. A run with -emptydb shows
                // exactly the confirmation.
                Assert.Equal(args.Length == 0 ? new string[0] : new[] { "Info: Are you sure you want to empty the database?" }, told);
                // A pending recording for the next day is saved after counting. This gives the
                // next run one row that an emptied database would lose.
                ScheduledRecording recording = new ScheduledRecording();
                recording.Name = "Pending";
                recording.Filename = "Pending.ts";
                recording.StartTime = DateTime.UtcNow.AddDays(1);
                recording.EndTime = recording.StartTime.AddHours(1);
                // The count is taken before the save, so it reports what the program's run left in
                // the database.
                int count = ScheduledRecording.LoadAll().Count;
                recording.Save();
                return count;
            }
        }

        [Fact]
        public void EmptyDbAsksThenEmptiesTheDatabase()
        {
            string folder = Path.Combine(data, "program");
            // The program's data folder and exe are copied into a folder of their own, so the
            // emptied database is not the one the other cases use.
            TestData.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"), Path.Combine(folder, "data"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TelbeNor.exe"), Path.Combine(folder, "TelbeNor.exe"));
            // The new domain uses this domain's setup, so it can load this class's assembly and
            // its references.
            AppDomain domain = AppDomain.CreateDomain("TelbeNor", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // MainRun derives from MarshalByRefObject, so this is a proxy, and RecordingsAfter
                // runs inside the new domain.
                MainRun program = (MainRun)domain.CreateInstanceAndUnwrap(typeof(MainRun).Assembly.FullName, typeof(MainRun).FullName);
                string exe = Path.Combine(folder, "TelbeNor.exe");
                // The first run finds no recordings and saves one. The second run still finds that
                // one. The run with -emptydb, answered Yes, leaves none.
                Assert.Equal(0, program.RecordingsAfter(exe));
                Assert.Equal(1, program.RecordingsAfter(exe));
                Assert.Equal(0, program.RecordingsAfter(exe, "-emptydb"));
            }
            finally
            {
                // The domain is unloaded even when an assertion fails, releasing what it loaded.
                AppDomain.Unload(domain);
            }
            Assert.True(File.Exists(Path.Combine(folder, "data", "capture.db3")));
        }
    }
}
