/*
 * Shows the channels stored for one capture source in a list, and drives live preview and
 * recording of the selected channel through the source's recorder and a native playback object.
 * The Load handler fills the list, and each item's Tag holds its Channel.
 * AboutToStartPreviewStream must run before StartPreviewStream, because it takes the snapshot of
 * the selected channel that StartPreviewStream needs. A live preview streams into a numbered .ts
 * file in the recording directory, and StopPreview or a channel switch deletes that file again.
 * StartRecording opens a second stream on the current channel and succeeds only while a preview
 * stream is running.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Collections.Generic;

using NShared;
using NUtility;
using NShared.Visible;

namespace TelbeNor
{
	public class DeviceSettingsDigitalControl : DeviceSettingsControl
	{
		private CaptureSource source= null;
        private Channel currentChannel = null;
        /// <summary>
        /// Handle of the live preview stream; 0 means no preview is running, and StartRecording
        /// checks this.
        /// </summary>
        private int streamHandle = 0;
        /// <summary>
        /// Handle of the separate recording stream; 0 means no recording is running.
        /// </summary>
        private int recordingStreamHandle = 0;

        private Native.PlaybackNative playbackNative = null;

        private bool recording = false;
        /// <summary>
        /// Path of the current preview .ts file, without the "LIVE&amp;" prefix; StopPreview and
        /// channel switches delete it.
        /// </summary>
        private string targetFile = null;

        /// <summary>
        /// Snapshot of the list selection taken by AboutToStartPreviewStream; it is cleared after a
        /// successful start.
        /// </summary>
        private Channel selectedChannel = null;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ListView listViewChannels;
        private System.Windows.Forms.Label labelType;
        private System.Windows.Forms.Button buttonScan;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;

		public DeviceSettingsDigitalControl(CaptureSource source)
		{
			this.source = source;

			InitializeComponent();
		}

		private void DeviceSettingsDigitalControl_Load(object sender, EventArgs e)
		{
			// The label text comes from the source type, for example "DVB-S Channels:".
			this.LoadChannels();
			this.labelType.Text = source.SourceType + " Channels:";
		}

		private void LoadChannels()
		{
			this.listViewChannels.Items.Clear();

			List<Channel> channels=Channel.LoadForCaptureSource(source.OID);
			foreach(Channel channel in channels)
			{
				ListViewItem item = this.listViewChannels.Items.Add(
					new ListViewItem(new string[] { channel.Number.ToString(), channel.Name }));
				// The selection handlers read the Channel back from this Tag.
				item.Tag = channel;
			}
		}

		private void buttonScan_Click(object sender, EventArgs e)
		{
            // Cloning is offered only while this source has no channels of its own.
            if (Channel.LoadForCaptureSource(source.OID).Count == 0)
            {
                // clone from other device
                List<CaptureSource> captureSources = CaptureSource.LoadAll();
                foreach (CaptureSource otherSource in captureSources)
                {
                    if (otherSource.OID != source.OID)
                    {
                        if (otherSource.Recorder is DigitalRecorder)
                        {
                            // Only another digital recorder with the same DeviceStandard can be a
                            // clone donor.
                            if (((DigitalRecorder)otherSource.Recorder).DeviceStandard == ((DigitalRecorder)source.Recorder).DeviceStandard)
                            {
                                List<Channel> otherChannels = Channel.LoadForCaptureSource(otherSource.OID);
                                if (otherChannels.Count > 0)
                                {
                                    if (MessageBox.Show("This capture device hasnt been scanned yet, but you have other capture sources that have been. " +
                                        "Would you like to copy the configuration and channel mappings from another capture source? " +
                                        "Click 'No' if you want to configure this capture source differently.", "TelbeNor", 
                                        MessageBoxButtons.YesNo) != DialogResult.Yes)
                                    {
                                        // Answering No ends the whole search, so control falls
                                        // through to the normal settings dialog.
                                        break;
                                    }

                                    DigitalRecorder otherRecorder = (DigitalRecorder)otherSource.Recorder;
                                    DigitalRecorder thisRecorder = (DigitalRecorder)source.Recorder;

                                    thisRecorder.CommonInterface = otherRecorder.CommonInterface;
                                    thisRecorder.CommonInterfaceInstances = otherRecorder.CommonInterfaceInstances;
                                    thisRecorder.IniFile = otherRecorder.IniFile;
                                    thisRecorder.DiSEqC = otherRecorder.DiSEqC;
                                    // All four LNB slots are copied, index by index.
                                    thisRecorder.LNBs[0] = otherRecorder.LNBs[0];
                                    thisRecorder.LNBs[1] = otherRecorder.LNBs[1];
                                    thisRecorder.LNBs[2] = otherRecorder.LNBs[2];
                                    thisRecorder.LNBs[3] = otherRecorder.LNBs[3];

                                    List<Channel> channels = Channel.LoadForCaptureSource(otherSource.OID);
                                    foreach (Channel otherChannel in channels)
                                    {
                                        ChannelMapping mapping = otherChannel.GetChannelMapping(otherSource.OID);
                                        // Each donor channel's mapping is retargeted to this
                                        // source and stored under this source's OID, so the
                                        // channel then belongs to both sources.
                                        mapping.captureSourceOID = source.OID;
                                        otherChannel.SetChannelMapping(source.OID, mapping);
                                        otherChannel.Save();
                                    }

                                    source.Save();
                                    this.LoadChannels();
                                    // After a clone the settings dialog is skipped.
                                    return;
                                }
                            }
                        }
                    }
                }
            }

			// Settings are saved and the list reloaded only on OK, and the dialog is disposed
			// either way.
			Form dialog = source.Recorder.GetSettingsForm();
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				source.Save();
				this.LoadChannels();
			}
			dialog.Dispose();
		}

        public override void StopPreview()
        {
            // Playback is stopped before the recorder stream that feeds its file.
            if (this.playbackNative != null)
            {
                this.playbackNative.Stop();
                this.playbackNative = null;
            }

            if (this.streamHandle != 0)
            {
                source.Recorder.StopStream(this.streamHandle);
                source.Recorder.StopAllStreams();
                this.streamHandle = 0;
            }

            try
            {
                // A failed delete is swallowed, and targetFile then keeps its value because the
                // next assignment is skipped.
                if (System.IO.File.Exists(this.targetFile))
                {
                    System.IO.File.Delete(this.targetFile);
                }
                this.targetFile = null;
            }
            catch (Exception)
            {
            }

            this.recording = false;
        }

        public override void AboutToStartPreviewStream()
        {
            this.selectedChannel = null;

            if (this.listViewChannels.SelectedItems.Count > 0)
            {
                this.selectedChannel = (Channel)this.listViewChannels.SelectedItems[0].Tag;
            }
        }

        public override bool StartPreviewStream(IntPtr window, out string reason)
        {
            // The channel comes from the snapshot, not from the live list selection.
            if (this.selectedChannel == null)
            {
                reason = "You need to select a channel. You need to scan for channels if you haven't already.";
                return false;
            }

            this.window = window;

            this.currentChannel = this.selectedChannel;

            ChannelMapping mapping = this.currentChannel.GetChannelMapping(source.OID);

            // Example: with directory "d:\rec" and streamCount 2, temp becomes
            // "d:\rec\live-digital-3.ts" and the recorder gets "LIVE&d:\rec\live-digital-3.ts".
            string temp = SettingsHelper.GetInstance().GetSetting("/Settings/Recording/RecordingDirectory", @"c:\temp");
            if (!temp.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())) temp += System.IO.Path.DirectorySeparatorChar;
            temp += "live-digital-" + (this.streamCount + 1) + ".ts";

            string filename = "LIVE&" + temp;

            this.streamHandle = source.Recorder.StartStream(mapping, filename, out reason);
            // Only the low 16 bits are tested, so a handle such as 0x00010000 counts as a failure
            // here.
            if ((this.streamHandle & 0xffff) == 0) return false;

            // targetFile is set only once the stream has started, so StopPreview deletes only a
            // file that was actually requested.
            this.targetFile = temp;

            try
            {
                try
                {
                    // Errors from the FPU reset are ignored, and preview continues.
                    NShared.FloatingPointControl.FixFPU();
                }
                catch (Exception)
                {
                }

                // Logs a time ten seconds ahead of now.
                DateTime DebugTime = DateTime.Now.AddSeconds(10);
                Logger.Debug("Temp at " + DebugTime);
            }
            catch (Exception)
            {
            }

            this.playbackNative = new Native.PlaybackNative();
            // The player gets the same prefixed name as the recorder, plus the mapping's service
            // type.
            if (!this.playbackNative.PlayLiveStream(window, filename, mapping.serviceType, out reason))
            {
                return false;
            }

            // Incremented only on full success, so the next preview or switch writes to a new file
            // number.
            this.streamCount++;

            this.selectedChannel = null;
            return true;
        }

        public override void Tick()
        {
        }

        public override bool StartRecording(string filename, out string reason)
        {
            reason = "";

            if (this.streamHandle != 0)
            {
                // The recording uses the mapping of the channel currently previewed.
                ChannelMapping mapping = this.currentChannel.GetChannelMapping(source.OID);
                recordingStreamHandle = source.Recorder.StartStream(mapping, filename, out reason);
                // Here any nonzero handle counts as success.
                if (recordingStreamHandle == 0)
                {
                    return false;
                }

                // The channel list stays disabled while recording, so the channel cannot be
                // switched in the middle of a recording.
                this.listViewChannels.Enabled = false;
                return true;
            }
            reason = "Recording is only possible when device is started";
            return false;
        }

        public override void StopRecording()
        {
            // Does nothing when no recording stream is open, so calling it twice is harmless.
            if (this.recordingStreamHandle != 0)
            {
                source.Recorder.StopStream(recordingStreamHandle);
                this.recordingStreamHandle = 0;
                this.listViewChannels.Enabled = true;
            }
        }

        public override void HandleDirectshowEvent()
        {
            if (this.playbackNative != null)
            {
                uint code, param;
                int result = this.playbackNative.GetEventCode(out code, out param);
                // Every event is logged, including the ones the switch below ignores.
                Logger.Debug("eventCode=" + result + " (" + code + ", " + param + ")");

                switch (result)
                {
                    case 0x8101:
                        // Example: param 0x050002D0 gives width 0x500 = 1280 (bits 16 to 27) and
                        // height 0x2D0 = 720 (low 16 bits), shown as "1280x720".
                        int width = (int)((param & 0x0fff0000) >> 16);
                        int height = (int)(param & 0xffff);
                        appControl.SetStreamInfo(width + "x" + height);
                        break;
                }
            }
        }

        private void listViewChannels_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.listViewChannels.SelectedItems.Count > 0)
            {
                // Selection changes switch channels only while playback is active; otherwise the
                // selection waits for AboutToStartPreviewStream.
                if (this.playbackNative == null) return;

                // change channel

                string reason;

                // The old file and handle are kept aside because the switch overwrites both
                // fields.
                string oldTargetFile = this.targetFile;
                int oldStreamHandle = this.streamHandle;

                // The old mapping is read before currentChannel is updated at the end of this
                // method.
                ChannelMapping oldMapping = this.currentChannel.GetChannelMapping(source.OID);
                Channel channel = (Channel)this.listViewChannels.SelectedItems[0].Tag;
                ChannelMapping mapping = channel.GetChannelMapping(source.OID);

                string temp = SettingsHelper.GetInstance().GetSetting("/Settings/Recording/RecordingDirectory", @"c:\temp");
                if (!temp.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())) temp += System.IO.Path.DirectorySeparatorChar;
                temp += "live-digital-" + (this.streamCount + 1) + ".ts";
                this.targetFile = temp;

                string filename = "LIVE&" + temp;
                // The recorder switches to the new channel and returns a new handle, which
                // replaces the old one.
                streamHandle = source.Recorder.SwitchStream(channel, mapping, streamHandle, filename);

                // Playback is rebuilt only when the two service types are not compatible;
                // otherwise the running player just moves to the new file.
                bool restartplayback = !IsCompatibleServiceType(oldMapping.serviceType, mapping.serviceType);

                if (restartplayback)
                {
                    this.playbackNative.Stop();
                    this.playbackNative = null;
                }

                // The old stream is stopped only after the new one has been set up.
                source.Recorder.StopStream(oldStreamHandle);

                try
                {
                    try
                    {
                        NShared.FloatingPointControl.FixFPU();
                    }
                    catch (Exception)
                    {
                    }

                    DateTime DebugTime = DateTime.Now.AddSeconds(10);
                    Logger.Debug("Temp at " + DebugTime);
                }
                catch (Exception)
                {
                }

                if (this.playbackNative == null)
                {
                    this.playbackNative = new Native.PlaybackNative();
                    // A failed restart is reported, and the control still stays on the new
                    // channel.
                    if (!this.playbackNative.PlayLiveStream(this.window, filename, mapping.serviceType, out reason))
                    {
                        appControl.SetStatusInfo(reason);
                    }
                }
                else
                {
                    // The player takes the plain path, without the "LIVE&" prefix used for
                    // PlayLiveStream.
                    string fname = filename.Replace("LIVE&", "");
                    this.playbackNative.SwitchToStream(fname);
                }

                try
                {
                    // The old preview file is deleted after the player has moved on, and delete
                    // errors are ignored.
                    if (System.IO.File.Exists(oldTargetFile))
                    {
                        System.IO.File.Delete(oldTargetFile);
                    }
                    temp = null;
                }
                catch (Exception)
                {
                }

                this.currentChannel = channel;
                // The next switch or preview then writes to a fresh file number.
                this.streamCount++;
            }
        }

        /// <summary>
        /// Starts the preview only when none is running yet.
        /// </summary>
        private void OnChannelDoubleClick(object sender, System.EventArgs e)
        {
            // double click is same as pressing the preview button if it's enabled
            if (!this.appControl.PreviewRunning()) this.appControl.StartPreview();
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer component container, if one exists, before the base control.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the two-column channel list, the type label and the Scan button, and connects the
        /// selection, double-click, click and Load handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.listViewChannels = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.labelType = new System.Windows.Forms.Label();
            this.buttonScan = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // listViewChannels
            // 
            this.listViewChannels.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.listViewChannels.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.listViewChannels.FullRowSelect = true;
            this.listViewChannels.HideSelection = false;
            this.listViewChannels.Location = new System.Drawing.Point(3, 29);
            this.listViewChannels.Name = "listViewChannels";
            this.listViewChannels.Size = new System.Drawing.Size(224, 353);
            this.listViewChannels.TabIndex = 0;
            this.listViewChannels.UseCompatibleStateImageBehavior = false;
            this.listViewChannels.View = System.Windows.Forms.View.Details;
            this.listViewChannels.SelectedIndexChanged += new System.EventHandler(this.listViewChannels_SelectedIndexChanged);
            this.listViewChannels.DoubleClick += new System.EventHandler(this.OnChannelDoubleClick);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "#";
            this.columnHeader1.Width = 47;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Name";
            this.columnHeader2.Width = 153;
            // 
            // labelType
            // 
            this.labelType.AutoSize = true;
            this.labelType.Location = new System.Drawing.Point(3, 9);
            this.labelType.Name = "labelType";
            this.labelType.Size = new System.Drawing.Size(54, 13);
            this.labelType.TabIndex = 7;
            this.labelType.Text = "Channels:";
            // 
            // buttonScan
            // 
            this.buttonScan.Location = new System.Drawing.Point(182, 4);
            this.buttonScan.Name = "buttonScan";
            this.buttonScan.Size = new System.Drawing.Size(45, 23);
            this.buttonScan.TabIndex = 8;
            this.buttonScan.Text = "Scan";
            this.buttonScan.UseVisualStyleBackColor = true;
            this.buttonScan.Click += new System.EventHandler(this.buttonScan_Click);
            // 
            // DeviceSettingsDigitalControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonScan);
            this.Controls.Add(this.labelType);
            this.Controls.Add(this.listViewChannels);
            this.Name = "DeviceSettingsDigitalControl";
            this.Load += new System.EventHandler(this.DeviceSettingsDigitalControl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
	}
}
