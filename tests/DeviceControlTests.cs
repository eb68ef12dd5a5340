/*
 * Drives TelbeNor's main window through its device tabs and checks the effects on disk, in the
 * database and in the settings. Each test opens the window with TelbeNorFormTests.ShowForm, picks
 * a tab with Tab, and clicks buttons or sets control values. Dialogs that come up are answered by
 * callbacks passed to TelbeNorFormTests.Answering. Waits go through TelbeNorFormTests.Pump with
 * small condition objects: NewLiveFile for the newest live-*.ts file and Growing for a file
 * passing a size. Results are then read back: program numbers from the transport stream,
 * recordings by file name, channels per capture source, and saved settings after a reload.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NShared;
using NShared.Visible;
using NUtility;
using TelbeNor;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The device controls in TelbeNor's window on the stand-in's devices: channel scans, preview,
    /// channel switches, recording and the analog encoder settings, driven through the window's
    /// and the controls' buttons.
    /// </summary>
    public class DeviceControlTests
    {
        /// <summary>
        /// Folder where live files and recordings are looked for. The tests point the
        /// RecordingDirectory setting back at it after changing it.
        /// </summary>
        private readonly string recordings = Path.Combine(TestData.Directory, "Recordings");

        /// <summary>
        /// xUnit builds a new instance for each test, so database updates run before every test,
        /// not once per class.
        /// </summary>
        public DeviceControlTests()
        {
            UpdateManager.DoDatabaseUpdates();
        }

        private static T Find<T>(Control control, string name) where T : Control
        {
            return TelbeNorFormTests.Find<T>(control, name);
        }

        /// <summary>
        /// Selects the tab of the source type (a string) or of the source's OID (an int).
        /// </summary>
        private static TabPage Tab(TelbeNorForm form, object which)
        {
            // Returns null when no tab matches. Every tab's Tag must be a CaptureSource, because
            // each Tag is cast until a match is found.
            TabControl tabs = Find<TabControl>(form, "tabControlDevices");
            foreach (TabPage page in tabs.TabPages)
            {
                // A string argument only ever equals a tab's text, and a boxed int only ever
                // equals the boxed OID. For example, "DVB-T" picks the tab titled DVB-T, while an
                // int picks the tab whose source has that OID.
                if (which.Equals(page.Text) || which.Equals(((CaptureSource)page.Tag).OID))
                {
                    tabs.SelectedTab = page;
                    // Processes pending messages so the tab's selection handling has run before
                    // the caller touches the controls on it.
                    Application.DoEvents();
                    return page;
                }
            }
            return null;
        }

        private static List<Channel> Channels(TabPage page)
        {
            return Channel.LoadForCaptureSource(((CaptureSource)page.Tag).OID);
        }

        /// <summary>
        /// Answers a scan: the settings form's Scan button where it has one, then the scan to its
        /// end, kept with OK or dropped with Cancel.
        /// </summary>
        private class ScanAnswer
        {
            private readonly bool keep;

            public ScanAnswer(bool keep)
            {
                this.keep = keep;
            }

            /// <summary>
            /// Returns true when it has acted on the form and false when the form is not one it
            /// handles or is not ready yet.
            /// </summary>
            public bool Answer(Form form)
            {
                if (form is DigitalRecorderSettingsForm)
                {
                    // The click is posted with BeginInvoke, so it runs from the form's message
                    // loop after this method returns instead of inside this call.
                    form.BeginInvoke(new MethodInvoker(Find<Button>(form, "buttonScan").PerformClick));
                    return true;
                }
                if (!(form is ChannelScanForm))
                {
                    return false;
                }
                if (Find<Button>(form, "buttonStart").Enabled)
                {
                    Find<Button>(form, "buttonStart").PerformClick();
                }
                // While OK is still disabled the scan has not finished, and the form is left
                // unanswered.
                if (!Find<Button>(form, "buttonOK").Enabled)
                {
                    return false;
                }
                // With keep false, Cancel is clicked, and the test expects the source's channels
                // to stay as they were.
                Find<Button>(form, keep ? "buttonOK" : "buttonCancel").PerformClick();
                return true;
            }
        }

        /// <summary>
        /// The control's Scan button, the scan answered.
        /// </summary>
        private static void Scan(TabPage page, bool keep)
        {
            // The button click and the dialog answers both run inside TelbeNorFormTests.Answering,
            // which is given ScanAnswer.Answer as its handler.
            TelbeNorFormTests.Answering(Find<Button>(page, "buttonScan").PerformClick, new ScanAnswer(keep).Answer);
        }

        /// <summary>
        /// Selects the tab's channel (after a scan, when it has none yet).
        /// </summary>
        private static ListView SelectChannel(TabPage page, int index)
        {
            ListView list = Find<ListView>(page, "listViewChannels");
            // Scans and keeps the result only when the list is empty, so a tab that already has
            // channels is not scanned again.
            if (list.Items.Count == 0)
            {
                Scan(page, true);
            }
            // Clearing first ensures that only the requested item is selected. The index must
            // exist after the scan, because Items[index] throws when it is out of range.
            list.SelectedItems.Clear();
            list.Items[index].Selected = true;
            return list;
        }

        /// <summary>
        /// A wait's condition: the newest live file in the folder is another than the one left.
        /// </summary>
        private class NewLiveFile
        {
            private readonly string folder;
            private readonly string left;
            private string file;

            public NewLiveFile(string folder, string left)
            {
                this.folder = folder;
                this.left = left;
            }

            public string Name
            {
                get { return file; }
            }

            public bool Found()
            {
                // Takes the live file with the latest write time, or null when the folder has
                // none.
                file = Directory.GetFiles(folder, "live-*.ts").OrderBy(File.GetLastWriteTimeUtc).LastOrDefault();
                // With left null, any live file counts. Otherwise the newest file must differ from
                // the one being replaced. Name holds whatever the last call found.
                return file != null && file != left;
            }
        }

        /// <summary>
        /// A wait's condition: the file is there and larger than the size.
        /// </summary>
        internal class Growing
        {
            private readonly string file;
            private readonly long size;

            public Growing(string file, long size)
            {
                this.file = file;
                this.size = size;
            }

            public bool Grown()
            {
                // Stays false while the file does not exist, so it can be polled before the writer
                // creates the file.
                return File.Exists(file) && new FileInfo(file).Length > size;
            }
        }

        /// <summary>
        /// The live file being written, once it grows.
        /// </summary>
        private string GrowingLiveFile(string notThis)
        {
            // Two waits follow: first for a new live file, then for that file to grow past the
            // size it had when found. This shows the stream is really being written, not just that
            // the file was created.
            NewLiveFile newest = new NewLiveFile(recordings, notThis);
            TelbeNorFormTests.Pump(newest.Found, 30);
            string file = newest.Name;
            long size = new FileInfo(file).Length;
            TelbeNorFormTests.Pump(new Growing(file, size).Grown, 30);
            // Repeats the growth check as an assertion, so a stalled stream fails here and names
            // the file.
            Assert.True(new FileInfo(file).Length > size, file);
            return file;
        }

        /// <summary>
        /// Whether the player shows the picture size of what it plays.
        /// </summary>
        private static bool Plays(TelbeNorForm form)
        {
            Label info = Find<Label>(form, "labelStreamInfo");
            // The Pump gives the player time to fill in the label. The regex then demands a real
            // size such as 720x576, not just any text containing an x.
            TelbeNorFormTests.Pump(new TelbeNorFormTests.Watch(info, "x").Shows, 30);
            return System.Text.RegularExpressions.Regex.IsMatch(info.Text, "[0-9]+x[0-9]+");
        }

        /// <summary>
        /// The program number in the PAT at the start of a transport stream.
        /// </summary>
        private static int ProgramNumber(string file)
        {
            byte[] packet = new byte[188];
            // Opened with ReadWrite and Delete sharing because the live file is still being
            // written, and may be removed, while it is read.
            using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                stream.Read(packet, 0, packet.Length);
            }
            // Follows the MPEG transport stream layout. The 4-byte header comes first; when the
            // adaptation-field flag (0x20 in byte 3) is set, byte 4 holds that field's length, and
            // the field plus its length byte are skipped.
            int section = 4 + ((packet[3] & 0x20) != 0 ? packet[4] + 1 : 0);
            // Skips the pointer field and the number of bytes it announces. With no adaptation
            // field and a pointer of 0, section goes from 4 to 5.
            section += 1 + packet[section];
            // Table id 0 marks a PAT, so the file must begin with the PAT.
            Assert.Equal(0, packet[section]);
            // The 8 bytes after table_id, section_length, transport_stream_id, version,
            // section_number and last_section_number lead to the first program entry. Its program
            // number is read big-endian, for example from bytes 13 and 14 when the section starts
            // at 5.
            return (packet[section + 8] << 8) | packet[section + 9];
        }

        [Fact]
        public void EachDevicePreviewsItsLiveFileAndARecordingJoinsTheList()
        {
            using (TelbeNorForm form = TelbeNorFormTests.ShowForm())
            {
                foreach (string kind in new[] { "Analog", "HDPVR", "DVB-T", "HDHomeRun" })
                {
                    TabPage page = Tab(form, kind);
                    // Only tabs that have a channel list get a channel selected. The others
                    // preview whatever their controls are set to.
                    if (page.Controls.Find("listViewChannels", true).Length > 0)
                    {
                        SelectChannel(page, 0);
                    }
                    if (kind == "HDPVR")
                    {
                        // Recorded without a preview and stopped: the recording ends and the inputs
                        // can be switched again.
                        Find<Button>(form, "buttonRecord").PerformClick();
                        // While a recording runs, the video input can no longer be changed.
                        Assert.False(Find<ComboBox>(page, "comboBoxVideoInput").Enabled);
                        // The recording's file name is read from the form's private "recording"
                        // member through TelbeNorFormTests.Member.
                        string alone = ((ScheduledRecording)TelbeNorFormTests.Member(form, "recording")).Filename;
                        ((DeviceSettingsControl)page.Controls[0]).StopRecording();
                        // After the control's own stop, the file must not grow within a pump limit
                        // of 1.
                        Assert.False(TelbeNorFormTests.Pump(new Growing(alone, new FileInfo(alone).Length).Grown, 1), alone);
                        // The form's Record button is clicked once more after the control stopped
                        // the recording. The input combo must be enabled again afterwards.
                        Find<Button>(form, "buttonRecord").PerformClick();
                        Assert.True(Find<ComboBox>(page, "comboBoxVideoInput").Enabled);
                    }
                    Find<Button>(form, "buttonPreview").PerformClick();
                    Assert.True(form.PreviewRunning(), kind + ": " + Find<Label>(form, "labelStatus").Text);
                    GrowingLiveFile(null);
                    Assert.True(Plays(form), kind);
                    // The missing-folder check is skipped for the Analog tab.
                    if (kind != "Analog")
                    {
                        // A recording folder that is not there: the recording fails and says so.
                        SettingsHelper.GetInstance().SetSetting("/Settings/Recording/RecordingDirectory", Path.Combine(recordings, "missing"));
                        Find<Button>(form, "buttonRecord").PerformClick();
                        // The real folder is restored straight after the click, so the later
                        // recordings in this loop land in recordings.
                        SettingsHelper.GetInstance().SetSetting("/Settings/Recording/RecordingDirectory", recordings);
                        Assert.Equal("Record", Find<Button>(form, "buttonRecord").Text);
                        Assert.Contains("missing", Find<Label>(form, "labelStatus").Text);
                    }

                    Find<Button>(form, "buttonRecord").PerformClick();
                    ScheduledRecording started = (ScheduledRecording)TelbeNorFormTests.Member(form, "recording");
                    // Records until the file passes 100000 bytes, then stops with a second click.
                    // The button must read "Record" again.
                    TelbeNorFormTests.Pump(new Growing(started.Filename, 100000).Grown, 30);
                    Find<Button>(form, "buttonRecord").PerformClick();
                    Assert.Equal("Record", Find<Button>(form, "buttonRecord").Text);

                    // The recording is loaded back by its file name. The test checks that it was
                    // kept in the recordings folder, completed, belongs to this tab's source, and
                    // is past 100000 bytes.
                    ScheduledRecording recorded = ScheduledRecording.LoadFromFileName(started.Filename);
                    Assert.Equal(recordings, Path.GetDirectoryName(recorded.Filename));
                    Assert.Equal(RecordingStatus.STATUS_COMPLETED, recorded.Status);
                    Assert.Equal(((CaptureSource)page.Tag).OID, recorded.CaptureSourceOID);
                    Assert.True(new FileInfo(recorded.Filename).Length > 100000, kind);
                    TelbeNorFormTests.Select(form, recorded.Filename);

                    // Preview was still running, so this click turns it off before the next tab.
                    Find<Button>(form, "buttonPreview").PerformClick();
                    Assert.False(form.PreviewRunning());
                }
                form.Close();
            }
        }

        [Fact]
        public void SwitchingChannelsWhilePreviewingMovesTheLiveStreamToTheNewService()
        {
            using (TelbeNorForm form = TelbeNorFormTests.ShowForm())
            {
                foreach (string kind in new[] { "DVB-T", "HDHomeRun" })
                {
                    TabPage page = Tab(form, kind);
                    ListView list = SelectChannel(page, 0);
                    Find<Button>(form, "buttonPreview").PerformClick();
                    string live = GrowingLiveFile(null);
                    // The second service shares the multiplex and service type, the third (HD) is
                    // elsewhere and of another type, so the player is built anew.
                    for (int i = 0; i < 3; i++)
                    {
                        if (i > 0)
                        {
                            // Clearing the label makes Plays wait for the player of the new
                            // channel, instead of matching the size left from the previous one.
                            Find<Label>(form, "labelStreamInfo").Text = "";
                            SelectChannel(page, i);
                            string previous = live;
                            // Each switch must start a new live file and delete the previous one.
                            live = GrowingLiveFile(previous);
                            Assert.False(File.Exists(previous), previous);
                        }
                        // The program number in the PAT of the live file must equal the SID that
                        // this source maps the selected channel to.
                        Assert.Equal(((Channel)list.Items[i].Tag).GetChannelMapping(((CaptureSource)page.Tag).OID).SID, ProgramNumber(live));
                        Assert.True(Plays(form), kind + " " + i);
                    }
                    Find<Button>(form, "buttonPreview").PerformClick();
                }
                form.Close();
            }
        }

        [Fact]
        public void AnHDPVRInputSwitchWhilePreviewingWritesANewLiveFileAndDeletesTheOld()
        {
            using (TelbeNorForm form = TelbeNorFormTests.ShowForm())
            {
                TabPage page = Tab(form, "HDPVR");
                Find<Button>(form, "buttonPreview").PerformClick();
                string live = GrowingLiveFile(null);
                // Input 3 is chosen while previewing. The old live file must be replaced by a new
                // one, and the old one must be deleted.
                Find<ComboBox>(page, "comboBoxVideoInput").SelectedIndex = 3;
                Assert.NotEqual(live, GrowingLiveFile(live));
                Assert.False(File.Exists(live), live);
                Find<Button>(form, "buttonPreview").PerformClick();
                form.Close();
            }
        }

        [Fact]
        public void AnAnalogChannelChangeWhilePreviewingRetunesToANewLiveFile()
        {
            using (TelbeNorForm form = TelbeNorFormTests.ShowForm())
            {
                TabPage page = Tab(form, "Analog");
                Find<Button>(form, "buttonPreview").PerformClick();
                string live = GrowingLiveFile(null);
                // Value is a decimal, so ++ moves one channel up. It throws if the control is
                // already at its Maximum.
                Find<NumericUpDown>(page, "numericUpDownChannel").Value++;
                Assert.NotEqual(live, GrowingLiveFile(live));
                Find<Button>(form, "buttonPreview").PerformClick();
                form.Close();
            }
        }

        private static List<string> Names(List<Channel> channels)
        {
            List<string> names = new List<string>();
            foreach (Channel channel in channels)
            {
                names.Add(channel.Name);
            }
            return names;
        }

        /// <summary>
        /// Each channel's OID and its tuning on the source.
        /// </summary>
        private static List<string> Tunings(List<Channel> channels, int source)
        {
            List<string> tunings = new List<string>();
            foreach (Channel channel in channels)
            {
                // Joins the channel OID with the tuning text, for example OID 7 gives
                // "7<tuning>…". Two lists match only when the same channel rows have the same
                // tuning.
                tunings.Add(channel.OID + channel.GetChannelMapping(source).tuning);
            }
            return tunings;
        }

        private static bool Yes(Form box)
        {
            // Handles only the MessageBoxForm type and leaves every other form unanswered.
            if (box.GetType().Name != "MessageBoxForm")
            {
                return false;
            }
            // Setting DialogResult on a modal form closes it with that result, here Yes.
            box.DialogResult = DialogResult.Yes;
            return true;
        }

        /// <summary>
        /// Runs the SQL with the values as its parameters.
        /// </summary>
        private static void Run(DbConnection connection, string sql, params object[] values)
        {
            DatabaseHelper db = DatabaseHelper.GetInstance();
            DbCommand command = db.CreateCommand(connection, sql);
            foreach (object value in values)
            {
                // Parameters are named by the count so far, @p0, @p1 and so on. An int is typed
                // Int32 and every other value is typed String.
                DbParameter parameter = db.GetDatabaseParameter("@p" + command.Parameters.Count, value is int ? DbType.Int32 : DbType.String);
                parameter.Value = value;
                command.Parameters.Add(parameter);
            }
            command.ExecuteNonQuery();
        }

        [Fact]
        public void AScanAddsTheTunersServicesAsChannelsAndASecondDigitalSourceCopiesThem()
        {
            CaptureSource first;
            using (TelbeNorForm form = TelbeNorFormTests.ShowForm())
            {
                // Cancel leaves the source as it was.
                TabPage hdhr = Tab(form, "HDHomeRun");
                int before = Channels(hdhr).Count;
                // A scan that is cancelled must leave the source's channel count unchanged.
                Scan(hdhr, false);
                Assert.Equal(before, Channels(hdhr).Count);
                Scan(hdhr, true);
                Assert.Equal(new[] { "Stand-in News", "Stand-in Movies", "Stand-in Sport HD" }, Names(Channels(hdhr)));
                Assert.Equal(3, Find<ListView>(hdhr, "listViewChannels").Items.Count);

                // Scanning again finds the same channels.
                TabPage dvbt = Tab(form, "DVB-T");
                // Two kept scans in a row must still leave exactly the three channels, in order.
                Scan(dvbt, true);
                Scan(dvbt, true);
                first = (CaptureSource)dvbt.Tag;
                List<Channel> found = Channels(dvbt);
                Assert.Equal(new[] { "Stand-in One", "Stand-in Two", "Stand-in HD" }, Names(found));
                ChannelMapping one = found[0].GetChannelMapping(first.OID);
                // The tuning XML stored for the first service on this source is compared in full,
                // down to frequency, bandwidth and ids.
                Assert.Equal("<tuning><type>DVB-T</type><locator><frequency>506000</frequency><bandwidth>8</bandwidth></locator>"
                    + "<service_id>4164</service_id><tsid>4164</tsid><onid>9018</onid><service_type>1</service_type></tuning>", one.tuning);
                // Service types 1, 1 and 25 match the loop in the channel-switch test, where the
                // third service is of another type.
                Assert.Equal(new[] { 1, 1, 25 }, new[] { one.serviceType, found[1].GetChannelMapping(first.OID).serviceType,
                    found[2].GetChannelMapping(first.OID).serviceType });
                form.Close();
            }
            ((DigitalRecorder)first.Recorder).IniFile = "UHF-8MHz.ini";
            first.Save();

            // A second source of the same standard offers the first one's setup and channels.
            DatabaseHelper db = DatabaseHelper.GetInstance();
            DbConnection connection = db.GetConnection();
            Run(connection, "insert into CAPTURE_SOURCE (name, source_type, recorder) values (?, ?, ?)", "Second DVB-T Tuner", "DVB-T", "NShared.DigitalRecorder");
            // The identity is read on the same connection that ran the insert.
            int second = Convert.ToInt32(db.GetNewIdentity(connection));
            try
            {
                using (TelbeNorForm form = TelbeNorFormTests.ShowForm())
                {
                    TabPage page = Tab(form, second);
                    // Clicking Scan on the new source asks a question, which Yes accepts. A single
                    // entry comes back from Answering.
                    List<string> told = TelbeNorFormTests.Answering(Find<Button>(page, "buttonScan").PerformClick, Yes);
                    Assert.Single(told);
                    // The second source must map the first source's channel rows, with the same
                    // tunings.
                    Assert.Equal(Tunings(Channel.LoadForCaptureSource(first.OID), first.OID), Tunings(Channels(page), second));
                    Assert.Equal(3, Find<ListView>(page, "listViewChannels").Items.Count);
                    form.Close();
                }
                List<CaptureSource> sources = CaptureSource.LoadAll();
                Assert.Equal(second, sources[sources.Count - 1].OID);
                // The newest source, which is the second, took over the first source's IniFile.
                Assert.Equal("UHF-8MHz.ini", ((DigitalRecorder)sources[sources.Count - 1].Recorder).IniFile);
            }
            finally
            {
                // Rows that point at the second source are deleted before the source itself. The
                // connection is then freed, whether or not the test passed.
                foreach (string table in new[] { "CHANNEL_MAPPING", "DIGITAL_RECORDER", "DIGITAL_RECORDER_LNB" })
                {
                    Run(connection, "delete from " + table + " where capture_source_oid=?", second);
                }
                Run(connection, "delete from CAPTURE_SOURCE where oid=?", second);
                db.FreeConnection(connection);
            }
        }

        [Fact]
        public void TheAnalogBitrateSlidersKeepThePeakAtOrAboveTheBitrateAndSaveBoth()
        {
            SettingsHelper settings = SettingsHelper.GetInstance();
            using (TelbeNorForm form = TelbeNorFormTests.ShowForm())
            {
                TabPage page = Tab(form, "Analog");
                ColorSlider bitrate = Find<ColorSlider>(page, "colorSliderBitrate"), peak = Find<ColorSlider>(page, "colorSliderPeakBitrate");
                // OnKeyDown is protected, so it is called through reflection to feed keys to the
                // sliders.
                MethodInfo keyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);

                keyDown.Invoke(bitrate, new object[] { new KeyEventArgs(Keys.End) });
                // End takes the bitrate to 6000, and the peak is pushed up with it so it never
                // falls below the bitrate.
                Assert.Equal(new[] { 6000, 6000 }, new[] { bitrate.Value, peak.Value });
                keyDown.Invoke(peak, new object[] { new KeyEventArgs(Keys.Home) });
                // Home takes the peak to 1500, and the bitrate is pulled down to match.
                Assert.Equal(new[] { 1500, 1500 }, new[] { bitrate.Value, peak.Value });
                // PageUp raises only the peak. The saved values show it went from 1500 to 1600.
                keyDown.Invoke(peak, new object[] { new KeyEventArgs(Keys.PageUp) });
                Find<RadioButton>(page, "radioButtonConstant").Checked = true;
                form.Close();
            }
            settings.Reload();
            // Saved values are the slider values times 1000, so 1500 becomes 1500000 and 1600
            // becomes 1600000. Choosing Constant saves "CBR".
            Assert.Equal(1500000, settings.GetSetting("/Settings/Analog/Bitrate", 0));
            Assert.Equal(1600000, settings.GetSetting("/Settings/Analog/BitratePeak", 0));
            Assert.Equal("CBR", settings.GetSetting("/Settings/Analog/BitrateMode", ""));
            // The saved mode is the one checked when the control loads again.
            using (TelbeNorForm form = TelbeNorFormTests.ShowForm())
            {
                Assert.True(Find<RadioButton>(Tab(form, "Analog"), "radioButtonConstant").Checked);
                form.Close();
            }
            // Loading the control again must not change the saved mode.
            settings.Reload();
            Assert.Equal("CBR", settings.GetSetting("/Settings/Analog/BitrateMode", ""));
        }
    }
}
