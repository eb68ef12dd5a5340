/*
 * Joins the recordings list, a video player, one capture-device control per source and the cutter
 * in the main window, and answers the callbacks those parts make into it. Three pieces of state
 * drive it: playingFile for file playback, previewControl for the device shown in the video
 * window, and recordingControl with recording for a capture in progress. Starting playback stops
 * the preview and starting a preview ends playback, and stopping a preview also ends any
 * recording. Load fills the list and the device tabs and starts the version check. Closing stops
 * both timers, playback and the preview, then saves the settings.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using NShared;
using NShared.Visible;
using NUtility;

namespace TelbeNor
{
    /// <summary>
    /// The main window: the recordings list beside the video window, the player's controls under
    /// it, a device control for each capture source with its preview and record commands, and the
    /// cutter and version checker the window drives.
    /// </summary>
    public partial class TelbeNorForm : Form, IAppControl, IVideoCutterProgress
    {
        /// <summary>
        /// The settings key under which the recording folder is kept; LoadDevices, StartRecording
        /// and their fallbacks all read it.
        /// </summary>
        private const string RecordingDirectorySetting = "/Settings/Recording/RecordingDirectory";
        private VideoPlayer videoPlayer;
        /// <summary>
        /// True from PlayScheduledRecording until PlaybackEnded; it routes events to the player and
        /// gates Play/Pause and the cut buttons.
        /// </summary>
        private bool playingFile;
        /// <summary>
        /// The device control whose preview runs, and the one recording with the start of its
        /// recording.
        /// </summary>
        private DeviceSettingsControl previewControl;
        private DeviceSettingsControl recordingControl;
        /// <summary>
        /// Filled in by StartRecording and completed and saved by StopRecording.
        /// </summary>
        private ScheduledRecording recording;

        public TelbeNorForm()
        {
            InitializeComponent();
            // The player, the video window and the list each get this form as the controller they
            // call back into.
            videoPlayer = new VideoPlayer(this);
            videoWindow.appControl = this;
            customRecordingList1.SetAppController(this);
        }

        private void TelbeNorForm_Load(object sender, EventArgs e)
        {
            LoadRecordings();
            LoadDevices();
            VersionChecker.GetInstance(this);
        }

        /// <summary>
        /// A tab with the device control of each capture source, chosen by its recorder; the live
        /// files and recordings go to the recording folder, until one is set the controls' default
        /// c:\temp (off Windows, where that cannot be, a folder in the data folder).
        /// </summary>
        private void LoadDevices()
        {
            SettingsHelper settings = SettingsHelper.GetInstance();
            if (settings.GetSetting(RecordingDirectorySetting, "") == "")
            {
                // A folder already set is kept; only an empty setting is filled in.
                settings.SetSetting(RecordingDirectorySetting, RuntimePlatform.IsWindows() ? @"c:\temp" : Path.Combine(settings.GetDataDirectory(), "Recordings"));
            }
            // CreateDirectory does nothing when the folder already exists, so this is safe to run
            // on each start.
            Directory.CreateDirectory(settings.GetSetting(RecordingDirectorySetting, @"c:\temp"));
            foreach (CaptureSource source in CaptureSource.LoadAll())
            {
                DeviceSettingsControl control;
                // The type tests run in order and the first match picks the control.
                if (source.Recorder is NShared.AnalogRecorder)
                {
                    control = new DeviceSettingsAnalogControl(source);
                }
                else if (source.Recorder is HDPVRRecorder)
                {
                    control = new DeviceSettingsHDPVRControl(source);
                }
                else if (source.Recorder is HDHomeRunRecorder)
                {
                    control = new DeviceSettingsHDHomeRunControl(source);
                }
                else if (source.Recorder is DigitalRecorder)
                {
                    control = new DeviceSettingsDigitalControl(source);
                }
                else
                {
                    // A source whose recorder matches none of the four types gets no tab.
                    continue;
                }
                control.SetAppControl(this);
                control.Dock = DockStyle.Fill;
                TabPage page = new TabPage(source.SourceType);
                // Tag keeps the source so StartRecording can read its OID from the control's
                // parent page, and each page's Controls[0] is the device control that StartPreview
                // and StartRecording cast to.
                page.Tag = source;
                page.Controls.Add(control);
                tabControlDevices.TabPages.Add(page);
            }
            // Every 500 ms the tick calls Tick on the previewing control only.
            timerDevices.Start();
        }

        private void TelbeNorForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            timerPosition.Stop();
            timerDevices.Stop();
            videoPlayer.Stop();
            // StopPreview also stops a recording, so a running capture is saved as completed
            // before the window closes.
            StopPreview();
            SettingsHelper.GetInstance().Save();
        }

        private void LoadRecordings()
        {
            customRecordingList1.SetRecordingList(ScheduledRecording.LoadAll());
        }

        public void SetStreamInfo(String streamInfo)
        {
            labelStreamInfo.Text = streamInfo;
        }

        public void SetStatusInfo(String status)
        {
            labelStatus.Text = status;
        }

        /// <summary>
        /// A DirectShow event goes to the player while a file plays, otherwise to the previewing
        /// device; with neither it is dropped.
        /// </summary>
        public void HandleEvent()
        {
            if (playingFile)
            {
                videoPlayer.HandleDirectshowEvent();
            }
            else if (previewControl != null)
            {
                previewControl.HandleDirectshowEvent();
            }
        }

        public void PlayScheduledRecording(ScheduledRecording scheduledRecording)
        {
            // Both playback and preview render into the same window handle, so the preview, and
            // with it any recording, ends first.
            StopPreview();
            String reason;
            videoPlayer.PlayFile(videoWindow.Handle, scheduledRecording, out reason);
            // Mute is applied after PlayFile so the newly built playback follows the check box.
            videoPlayer.SetMute(checkBoxMute.Checked);
            playingFile = true;
            buttonPlay.Text = "Pause";
            // A non-empty reason from PlayFile replaces the playing message, but the playback
            // state is set either way.
            SetStatusInfo(reason != null && reason != "" ? reason : "Playing " + Path.GetFileName(scheduledRecording.Filename));
            timerPosition.Start();
        }

        public void PlaybackEnded()
        {
            timerPosition.Stop();
            videoPlayer.Stop();
            playingFile = false;
            buttonPlay.Text = "Play";
            trackBarPosition.Value = 0;
            SetStatusInfo("Playback ended");
        }

        /// <summary>
        /// Previews the device of the selected tab in the video window.
        /// </summary>
        public void StartPreview()
        {
            // A second preview is ignored while one runs, and there is nothing to preview without
            // a tab.
            if (previewControl != null || tabControlDevices.SelectedTab == null)
            {
                return;
            }
            if (playingFile)
            {
                PlaybackEnded();
            }
            DeviceSettingsControl control = (DeviceSettingsControl)tabControlDevices.SelectedTab.Controls[0];
            String reason;
            control.AboutToStartPreviewStream();
            // On failure the control's StopPreview undoes any partial start, and previewControl
            // stays null, so the button still offers Preview.
            if (!control.StartPreviewStream(videoWindow.Handle, out reason))
            {
                control.StopPreview();
                SetStatusInfo(reason);
                return;
            }
            previewControl = control;
            buttonPreview.Text = "Stop Preview";
            SetStatusInfo("Previewing " + tabControlDevices.SelectedTab.Text);
        }

        /// <summary>
        /// Ends the preview and the recording with it.
        /// </summary>
        public void StopPreview()
        {
            StopRecording();
            if (previewControl == null)
            {
                return;
            }
            previewControl.StopPreview();
            previewControl = null;
            buttonPreview.Text = "Preview";
            SetStreamInfo("");
            SetStatusInfo("");
        }

        public bool PreviewRunning()
        {
            return previewControl != null;
        }

        /// <summary>
        /// Records the previewing device, else the selected one (when it can record without a
        /// preview), to a new file in the recording folder.
        /// </summary>
        private void StartRecording()
        {
            // The previewing device takes precedence over the selected tab.
            DeviceSettingsControl control = previewControl;
            if (control == null && tabControlDevices.SelectedTab != null)
            {
                control = (DeviceSettingsControl)tabControlDevices.SelectedTab.Controls[0];
            }
            if (control == null)
            {
                return;
            }
            CaptureSource source = (CaptureSource)control.Parent.Tag;
            ScheduledRecording started = new ScheduledRecording();
            // The name is the tab text plus the local time, with hyphens in place of colons; it
            // also becomes the file name with a .ts extension.
            started.Name = control.Parent.Text + " " + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");
            started.Filename = Path.Combine(SettingsHelper.GetInstance().GetSetting(RecordingDirectorySetting, @"c:\temp"), started.Name + ".ts");
            // StartTime is in UTC like the EndTime set in StopRecording, and their difference is
            // the span the export dialog measures progress against.
            started.StartTime = DateTime.UtcNow;
            started.CaptureSourceOID = source.OID;
            started.ChannelName = control.Parent.Text;
            String reason;
            // On failure nothing is stored and recordingControl stays null, so the Record button
            // still starts a recording.
            if (!control.StartRecording(started.Filename, out reason))
            {
                SetStatusInfo(reason);
                return;
            }
            recordingControl = control;
            recording = started;
            buttonRecord.Text = "Stop Recording";
            SetStatusInfo("Recording " + Path.GetFileName(recording.Filename));
        }

        /// <summary>
        /// The finished recording becomes a completed recording in the list; a device started
        /// only for the recording stops with it.
        /// </summary>
        private void StopRecording()
        {
            // StopPreview calls this on every stop, so it must do nothing when no recording runs.
            if (recordingControl == null)
            {
                return;
            }
            recordingControl.StopRecording();
            // A device that was started only for the recording, not previewed, is stopped here.
            if (recordingControl != previewControl)
            {
                recordingControl.StopPreview();
            }
            recordingControl = null;
            recording.EndTime = DateTime.UtcNow;
            recording.Status = RecordingStatus.STATUS_COMPLETED;
            recording.Save();
            buttonRecord.Text = "Record";
            SetStatusInfo("Recorded " + Path.GetFileName(recording.Filename));
            // The list is reloaded so the saved recording appears in it.
            LoadRecordings();
        }

        private void buttonPreview_Click(object sender, EventArgs e)
        {
            if (previewControl == null)
            {
                StartPreview();
            }
            else
            {
                StopPreview();
            }
        }

        private void buttonRecord_Click(object sender, EventArgs e)
        {
            if (recordingControl == null)
            {
                StartRecording();
            }
            else
            {
                StopRecording();
            }
        }

        private void timerDevices_Tick(object sender, EventArgs e)
        {
            if (previewControl != null)
            {
                previewControl.Tick();
            }
        }

        /// <summary>
        /// Called on the version checker's thread: the user is told on the window's thread.
        /// </summary>
        public void NotifyUserOfNewVersion()
        {
            // BeginInvoke queues ShowNewVersion on the window's thread and returns without
            // waiting.
            this.BeginInvoke(new MethodInvoker(ShowNewVersion));
        }

        private void ShowNewVersion()
        {
            MessageBox.Show(this, "Version " + VersionChecker.GetInstance(this).CurrentOnlineVersion() + " of TelbeNor is available.", "New Version");
        }

        /// <summary>
        /// Deletes the selected recording's file and row.
        /// </summary>
        public void DeleteRecording()
        {
            ScheduledRecording recording = customRecordingList1.Selected;
            if (recording == null)
            {
                return;
            }
            // If the recording being deleted is playing (matched by OID), playback ends before its
            // file is deleted.
            if (videoPlayer.GetRecording() != null && recording.OID == videoPlayer.GetRecording().OID)
            {
                PlaybackEnded();
            }
            try
            {
                File.Delete(recording.Filename);
                // Off Windows the timing.info stream is a file of its own.
                if (!RuntimePlatform.IsWindows())
                {
                    File.Delete(recording.Filename + ":timing.info");
                }
                // The row is removed only after the file deletes succeed; an exception leaves the
                // row and reports the error in the status line.
                recording.Delete();
                SetStatusInfo("Deleted " + Path.GetFileName(recording.Filename));
            }
            catch (Exception ex)
            {
                SetStatusInfo("Unable to delete " + recording.Filename + ": " + ex.Message);
            }
            // The list is reloaded whether or not the delete succeeded.
            LoadRecordings();
        }

        /// <summary>
        /// Sends the selected recording's file to the upload address in the settings and tells the
        /// user the result.
        /// </summary>
        public void UploadToYoutube()
        {
            ScheduledRecording recording = customRecordingList1.Selected;
            if (recording == null)
            {
                return;
            }
            String name = Path.GetFileName(recording.Filename);
            String uploadUrl = SettingsHelper.GetInstance().GetSetting("/Settings/YouTube/UploadURL", "");
            this.Cursor = Cursors.WaitCursor;
            try
            {
                // The file name goes in the query string, escaped so that spaces and symbols
                // survive.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uploadUrl + "?name=" + Uri.EscapeDataString(name));
                request.Method = "POST";
                request.ContentType = "video/mp2t";
                // With buffering off, the body is streamed from the file instead of being held in
                // memory, which requires ContentLength to be set before GetRequestStream.
                request.AllowWriteStreamBuffering = false;
                using (FileStream file = File.OpenRead(recording.Filename))
                {
                    request.ContentLength = file.Length;
                    using (Stream body = request.GetRequestStream())
                    {
                        file.CopyTo(body);
                    }
                }
                // GetResponse throws on an error status, so a rejected upload reaches the catch
                // and is reported.
                request.GetResponse().Close();
                MessageBox.Show(this, name + " was uploaded.", "Upload To YouTube");
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Unable to upload " + name + ": " + ex.Message, "Upload To YouTube");
            }
            // The cursor is reset after either outcome.
            this.Cursor = Cursors.Default;
        }

        private void buttonPlay_Click(object sender, EventArgs e)
        {
            // The button plays the selected recording when nothing is playing, and otherwise
            // toggles between pause and resume.
            if (!playingFile)
            {
                if (customRecordingList1.Selected != null)
                {
                    PlayScheduledRecording(customRecordingList1.Selected);
                }
            }
            else if (videoPlayer.IsPaused())
            {
                videoPlayer.Play();
                buttonPlay.Text = "Pause";
            }
            else
            {
                videoPlayer.Pause();
                buttonPlay.Text = "Play";
            }
        }

        private void buttonStop_Click(object sender, EventArgs e)
        {
            PlaybackEnded();
            SetStatusInfo("");
        }

        private void checkBoxMute_CheckedChanged(object sender, EventArgs e)
        {
            videoPlayer.SetMute(checkBoxMute.Checked);
        }

        private void timerPosition_Tick(object sender, EventArgs e)
        {
            // The bar runs from 0 to 1000: at 450 s of 1800 s, 450 / 1800 * 1000 gives 250,
            // clamped to the bar's range.
            int value = (int)(videoPlayer.GetPosition() / videoPlayer.GetDuration() * trackBarPosition.Maximum);
            trackBarPosition.Value = Math.Max(0, Math.Min(trackBarPosition.Maximum, value));
        }

        private void trackBarPosition_Scroll(object sender, EventArgs e)
        {
            // This is the inverse mapping: value 250 of 1000 on an 1800 s recording seeks to 450
            // s.
            videoPlayer.SetPosition(videoPlayer.GetDuration() * trackBarPosition.Value / trackBarPosition.Maximum);
        }

        private void buttonCutStart_Click(object sender, EventArgs e)
        {
            Cut(CutType.CUT_BEFORE);
        }

        private void buttonCutEnd_Click(object sender, EventArgs e)
        {
            Cut(CutType.CUT_AFTER);
        }

        private void buttonSplit_Click(object sender, EventArgs e)
        {
            Cut(CutType.CUT_SPLIT_AB);
        }

        /// <summary>
        /// Cuts the playing recording at the player's position into new recordings beside it.
        /// </summary>
        private void Cut(CutType cutType)
        {
            if (!playingFile)
            {
                return;
            }
            ScheduledRecording recording = videoPlayer.GetRecording();
            double duration = videoPlayer.GetDuration();
            // The cut point is truncated to whole seconds, so 125.8 s cuts at 125.
            int seconds = (int)videoPlayer.GetPosition();
            VideoCutterTS cutter = new VideoCutterTS();
            // The wait cursor stays up while the cutter call runs and is reset once it returns.
            this.Cursor = Cursors.WaitCursor;
            switch (cutType)
            {
                case CutType.CUT_BEFORE:
                    cutter.CutSecondsFromStart(this, recording, duration, seconds);
                    break;
                case CutType.CUT_AFTER:
                    cutter.CutSecondsFromEnd(this, recording, duration, seconds);
                    break;
                case CutType.CUT_SPLIT_AB:
                    cutter.SplitRecordingAtSeconds(this, recording, duration, seconds);
                    break;
            }
            this.Cursor = Cursors.Default;
        }

        public bool CutterProgress(double percentage, bool complete)
        {
            // Update repaints the bar immediately instead of waiting for the message loop.
            progressBarCutter.Value = Math.Max(0, Math.Min(100, (int)percentage));
            progressBarCutter.Update();
            if (complete)
            {
                SetStatusInfo("Cut complete");
                // When the cut completes, the list is reloaded to show the new recordings.
                LoadRecordings();
            }
            return true;
        }
    }
}
