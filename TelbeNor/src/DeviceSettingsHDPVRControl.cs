/*
 * Configures and runs an HD capture source: it picks the video inputs, audio inputs and bitrate
 * limits from the crossbar filter name, saves each choice through SettingsHelper, and drives a
 * live preview and recordings. The Load handler fills the lists and restores saved values, and the
 * change handlers save edits. An input change arms a countdown that Tick turns into a ReTune,
 * which restarts capture into a new numbered .ts file. The shared state is playbackNative
 * (non-null while a preview plays), streamHandle (non-zero while the device streams) and
 * targetFile (the live file, deleted on a switch or a stop); AboutToStartPreviewStream must build
 * the tuning string before any stream starts.
 */
using System;
using System.IO;
using System.Windows.Forms;
using NShared;
using NUtility;

namespace TelbeNor
{
	public partial class DeviceSettingsHDPVRControl : DeviceSettingsControl
	{
		/// <summary>
		/// Non-null only while a preview is playing; handlers test it to decide whether to retune
		/// or to show the restart warning.
		/// </summary>
		private Native.PlaybackNative playbackNative = null;
		/// <summary>
		/// Countdown of Tick calls before a pending ReTune runs; 0 means none is pending.
		/// </summary>
		private int retune = 0;
		private NShared.Visible.CaptureSource source = null;
		/// <summary>
		/// Handle returned by hdpvrRecorder.StartStream; 0 means the device is not streaming.
		/// </summary>
		private int streamHandle = 0;
		NShared.HDPVRRecorder hdpvrRecorder;
		/// <summary>
		/// True while the video handler rebuilds the audio list, so the audio handler's own retune
		/// is skipped.
		/// </summary>
		private bool blockRetune = false;
		/// <summary>
		/// Text of the chosen video input, shown in the waiting message when a stream starts.
		/// </summary>
		private String selectedInput = "";
		/// <summary>
		/// XML locator written by BuildTuningString and stored in the temporary channel mapping.
		/// </summary>
		private String tuning;
		/// <summary>
		/// Path of the .ts file the device is writing now; a later switch or stop deletes it.
		/// </summary>
		private String targetFile;

		public DeviceSettingsHDPVRControl(NShared.Visible.CaptureSource source)
		{
			this.source = source;
			// The cast throws InvalidCastException if the source's recorder is of another type.
			this.hdpvrRecorder = (NShared.HDPVRRecorder)source.Recorder;

			InitializeComponent();
		}

		private void DeviceSettingsHDPVRControl_Load(object sender, EventArgs e)
		{
			// These fallbacks apply only when nothing has been saved yet.
			String lastVideoInput = SettingsHelper.GetInstance().GetSetting("/Settings/HDPVR/LastVideoInput", "Component");
			String lastAudioInput = SettingsHelper.GetInstance().GetSetting("/Settings/HDPVR/LastAudioInput", "RCA");

			NShared.HDPVRRecorder recorder = (NShared.HDPVRRecorder)source.Recorder;

			// The branches are tested in order and only the first name that matches is used, so a
			// name holding two of these strings gets the earlier branch. Each branch sets the
			// slider ranges before any saved value is applied, because the value is checked
			// against these bounds below.
			if (recorder.CrossbarFilter.Contains("Siena"))
			{
				comboBoxVideoInput.Items.Add("Composite");
				comboBoxVideoInput.Items.Add("SVideo");
				comboBoxVideoInput.Items.Add("Component");
				comboBoxVideoInput.Items.Add("HDMI");
				comboBoxVideoInput.SelectedIndex = 2;
				colorSliderBitrate.Minimum = 700;
				colorSliderBitrate.Maximum = 14000;
				colorSliderPeakBitrate.Minimum = 700;
				colorSliderPeakBitrate.Maximum = 14000;
			}
            else if (recorder.CrossbarFilter.Contains("Roxio"))
            {
                comboBoxVideoInput.Items.Add("Composite");
                comboBoxVideoInput.Items.Add("Component");
                comboBoxVideoInput.Items.Add("HDMI");
                comboBoxVideoInput.SelectedIndex = 1;
                colorSliderBitrate.Minimum = 700;
                colorSliderBitrate.Maximum = 14000;
                colorSliderPeakBitrate.Minimum = 700;
                colorSliderPeakBitrate.Maximum = 14000;
            }
            else if (recorder.CrossbarFilter.Contains("Colossus"))
			{
				comboBoxVideoInput.Items.Add("Composite");
				comboBoxVideoInput.Items.Add("SVideo");
				comboBoxVideoInput.Items.Add("Component");
				comboBoxVideoInput.Items.Add("HDMI");
				comboBoxVideoInput.SelectedIndex = 2;
				colorSliderBitrate.Maximum = 20000;
				colorSliderPeakBitrate.Maximum = 24000;
				buttonAdvancedSettings.Enabled = true;
			}
			else if (recorder.CrossbarFilter.Contains("IT99"))
			{
				comboBoxVideoInput.Items.Add("Component");
				comboBoxVideoInput.Items.Add("HDMI");
				comboBoxVideoInput.SelectedIndex = 0;
				colorSliderBitrate.Maximum = 18600;
				colorSliderPeakBitrate.Maximum = 18600;
				buttonAdvancedSettings.Enabled = true;
			}
			else if (recorder.CrossbarFilter.Contains("HD PVR 60"))
			{
				comboBoxVideoInput.Items.Add("HDMI");
				comboBoxVideoInput.SelectedIndex = 0;
				colorSliderBitrate.Minimum = 2500;
				colorSliderBitrate.Maximum = 18600;
				colorSliderPeakBitrate.Maximum = 18600;
				colorSliderPeakBitrate.Minimum = 2500;
				buttonAdvancedSettings.Enabled = true;
			}
			else if (recorder.CrossbarFilter.Contains("AVerMedia"))
			{
				comboBoxVideoInput.Items.Add("HDMI");
				comboBoxVideoInput.SelectedIndex = 0;
				colorSliderBitrate.Minimum = 500;
				colorSliderBitrate.Maximum = 60000;
				colorSliderPeakBitrate.Minimum = 500;
				colorSliderPeakBitrate.Maximum = 60000;
				buttonAdvancedSettings.Enabled = true;
			}
			else
			{
				comboBoxVideoInput.Items.Add("Composite");
				comboBoxVideoInput.Items.Add("SVideo");
				comboBoxVideoInput.Items.Add("Component");
				comboBoxVideoInput.SelectedIndex = 2;
				colorSliderBitrate.Maximum = 20000;
				colorSliderPeakBitrate.Maximum = 20000;
				buttonAdvancedSettings.Enabled = false;
			}

			// Changing SelectedIndex raises the video handler, which rebuilds the audio list, so
			// the saved audio input can only be matched after this step.
			if(comboBoxVideoInput.FindStringExact(lastVideoInput) != -1)
			{
				comboBoxVideoInput.SelectedIndex = comboBoxVideoInput.FindStringExact(lastVideoInput);
			}

			if (comboBoxAudioInput.FindStringExact(lastAudioInput) != -1)
			{
				comboBoxAudioInput.SelectedIndex = comboBoxAudioInput.FindStringExact(lastAudioInput);
			}

			// If no audio entry is selected, the first one is used.
			if (comboBoxAudioInput.SelectedIndex == -1)
			{
				comboBoxAudioInput.SelectedIndex = 0;
			}


			// Settings hold bits per second and the sliders show kbps: 6500000 / 1000 = 6500. A
			// stored value outside the current range is ignored and the slider keeps its designer
			// value.
			int bitrate = SettingsHelper.GetInstance().GetSetting("/Settings/HDPVR/Mode1080i/Bitrate", 6500000) / 1000;
			if ( bitrate <= colorSliderBitrate.Maximum && bitrate >= colorSliderBitrate.Minimum)
			{
				colorSliderBitrate.Value = bitrate;
			}

			int peakBitrate = SettingsHelper.GetInstance().GetSetting("/Settings/HDPVR/Mode1080i/BitratePeak", 8000000) / 1000;
			if (peakBitrate <= colorSliderPeakBitrate.Maximum && peakBitrate >= colorSliderPeakBitrate.Minimum)
			{
				colorSliderPeakBitrate.Value = peakBitrate;
			}


			// Both sliders then move in steps of 100 kbps.
			colorSliderBitrate.SmallChange = 100;
			colorSliderBitrate.LargeChange = 100;
			colorSliderBitrate.DrawSemitransparentThumb = false;
			colorSliderBitrate.Set100Step();

			colorSliderPeakBitrate.SmallChange = 100;
			colorSliderPeakBitrate.LargeChange = 100;
			colorSliderPeakBitrate.DrawSemitransparentThumb = false;
			colorSliderPeakBitrate.Set100Step();



			// No preview runs yet, so the restart warning starts hidden.
			labelPreviewRestartRequired.Visible = false;

			// For this filter only constant bitrate is allowed. Setting Checked raises
			// CheckedChanged, which saves the mode and shows or hides the peak controls.
			if (recorder.CrossbarFilter.Contains("IT99"))
			{
				radioButtonConstant.Checked = true;
				radioButtonVariable.Enabled = false;
			}
			else if (SettingsHelper.GetInstance().GetSetting("/Settings/HDPVR/Mode1080i/BitrateMode", "VBR") == "CBR")
			{
				radioButtonConstant.Checked = true;
			}
			else
			{
				radioButtonVariable.Checked = true;
			}


			// Both handlers are called here so the value labels are filled and the settings hold
			// the current, ordered pair.
			colorSliderBitrate_Scroll(null, null);
			colorSliderPeakBitrate_Scroll(null, null);
		}

		private void comboBoxVideoInput_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The flag stays set until the new audio list has a selection, so one delayed retune
			// follows instead of one per change.
			blockRetune = true;
			selectedInput = comboBoxVideoInput.Text;

			// The audio choices depend on both the filter name and the chosen video input; HDMI
			// video adds an HDMI audio entry where the branch supports it.
			comboBoxAudioInput.Items.Clear();

			NShared.HDPVRRecorder recorder = (NShared.HDPVRRecorder)source.Recorder;
			if (recorder.CrossbarFilter.Contains("Siena") || recorder.CrossbarFilter.Contains("Colossus") || recorder.CrossbarFilter.Contains("IT99"))
			{
				comboBoxAudioInput.Items.Add("RCA");
				if (comboBoxVideoInput.Text == "HDMI")
				{
					comboBoxAudioInput.Items.Add("SPDIF");
					comboBoxAudioInput.Items.Add("HDMI");
					comboBoxAudioInput.SelectedIndex = 2;
				}
				else
				{
					comboBoxAudioInput.Items.Add("SPDIF");
					comboBoxAudioInput.SelectedIndex = 0;
				}
			}
			else if (recorder.CrossbarFilter.Contains("Roxio"))
			{
				comboBoxAudioInput.Items.Add("RCA");
                comboBoxAudioInput.Items.Add("HDMI");
				if (comboBoxVideoInput.Text == "HDMI")
				{
					comboBoxAudioInput.SelectedIndex = 1;
				}
                else
                {
                    comboBoxAudioInput.SelectedIndex = 0;
                }
			}
			else if (recorder.CrossbarFilter.Contains("HD PVR 60"))
			{
				comboBoxAudioInput.Items.Add("HDMI");
				comboBoxAudioInput.SelectedIndex = 0;				
			}
			else if (recorder.CrossbarFilter.Contains("AVerMedia"))
			{
				comboBoxAudioInput.Items.Add("HDMI");
				comboBoxAudioInput.SelectedIndex = 0;
			}
			else
			{
				comboBoxAudioInput.Items.Add("Front RCA");
				comboBoxAudioInput.Items.Add("Rear RCA");
				comboBoxAudioInput.Items.Add("SPDIF");
				comboBoxAudioInput.SelectedIndex = 1;
			}
			blockRetune = false;

			// With a preview running, retune = 2 makes the second following Tick call ReTune,
			// outside this event handler.
			if (playbackNative != null)
			{
				appControl.SetStatusInfo("Please wait. Switching inputs.");
				appControl.SetStreamInfo("");
				retune = 2;
			}

			// The setting is saved at once, so the choice persists even if no preview runs.
			SettingsHelper.GetInstance().SetSetting("/Settings/HDPVR/LastVideoInput", comboBoxVideoInput.Text);
			SettingsHelper.GetInstance().Save();
		}

		private void comboBoxAudioInput_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Audio-only changes retune at once; changes made while the video handler rebuilds the
			// list are skipped.
			if (playbackNative != null && !blockRetune)
			{
				ReTune();
			}

			SettingsHelper.GetInstance().SetSetting("/Settings/HDPVR/LastAudioInput", comboBoxAudioInput.Text);
			SettingsHelper.GetInstance().Save();

		}

		private void ReTune()
		{
			if (playbackNative != null)
			{
				playbackNative.Stop();
				playbackNative = null;

				String error;

				// The old path is kept because targetFile is replaced below, and the old file is
				// deleted only after the new recording has begun.
				String toDelete = targetFile;

                Channel replacementChannel = null;
				// One channel named HDPVR-TEMP is reused for every tuning, so repeated switches do
				// not add channels.
				foreach(Channel channel in Channel.LoadAll())
				{
					if (channel.Name == "HDPVR-TEMP")
					{
                        replacementChannel = channel;
						break;
					}
				}

				if (replacementChannel == null)
				{
					replacementChannel = new Channel();
					replacementChannel.Name = "HDPVR-TEMP";
				}

				// The tuning is rebuilt from the current combo boxes before the mapping is
				// written.
				BuildTuningString();
				int type = 25;
				NShared.HDPVRRecorder recorder = (NShared.HDPVRRecorder)source.Recorder;
				if (recorder.CrossbarFilter.Contains("Siena") || recorder.CrossbarFilter.Contains("Colossus") || recorder.CrossbarFilter.Contains("AVerMedia"))
				{
					type = 4121;
				}

				// The mapping type is 4121 for three of the filter names and 25 for all others;
				// the channel number is fixed at 2.
				replacementChannel.SetChannelMapping(source.OID, new ChannelMapping(source.OID, 2, tuning, type));
				replacementChannel.Save();

				ChannelMapping mapping = replacementChannel.GetChannelMapping(source.OID);

				// A separator is appended only if missing, so "c:\temp" and "c:\temp\" both give
				// "c:\temp\live-hdpvr-N.ts". With streamCount 2, N is 3.
				String toSave = SettingsHelper.GetInstance().GetSetting("/Settings/Recording/RecordingDirectory", "c:\\temp");
				if (!toSave.EndsWith(Path.DirectorySeparatorChar.ToString()))
				{
					toSave += Path.DirectorySeparatorChar;
				}
				toSave += "live-hdpvr-" + (streamCount + 1) + ".ts";
				targetFile = toSave;

				String uri = "LIVE&" + toSave;

				Native.AnalogHDRecorder nativeRecorder = (Native.AnalogHDRecorder)hdpvrRecorder.GetNativeRecorder();

				// The device is tuned to the new inputs before it records to the new live file.
				nativeRecorder.Tune(this.tuning);
				nativeRecorder.Record(uri);

				// A failed delete is ignored so the input switch still goes ahead.
				try
				{
					if(File.Exists(toDelete))
					{
						File.Delete(toDelete);
					}					
					toSave = null;
				}
				catch(Exception)
				{
				}

				// A new player is started on the new live URI, and streamCount then moves on so
				// the next switch uses a fresh file name.
				appControl.SetStreamInfo("Waiting for " + comboBoxVideoInput.Text + " video signal");
				if (playbackNative == null)
				{
					playbackNative = new Native.PlaybackNative();
					playbackNative.PlayLiveStream(window, uri, mapping.serviceType, out error);
				}
				else
				{
					string filename = uri.Replace("LIVE&", "");
					playbackNative.SwitchToStream(filename);
				}

				streamCount++;
				appControl.SetStatusInfo("");
			}
		}

		private void radioButtonVariable_CheckedChanged(object sender, EventArgs e)
		{
			// Visibility is set whether this button became checked or unchecked; only the newly
			// checked button saves the mode, for all three video modes.
			labelPeakBitrate.Visible = true;
			colorSliderPeakBitrate.Visible = true;
			labelPeakBitrateValue.Visible = true;
			if (radioButtonVariable.Checked)
			{
				SettingsHelper.GetInstance().SetSetting("/Settings/HDPVR/Mode1080i/BitrateMode", "VBR");
				SettingsHelper.GetInstance().SetSetting("/Settings/HDPVR/Mode720p/BitrateMode", "VBR");
				SettingsHelper.GetInstance().SetSetting("/Settings/HDPVR/ModeSD/BitrateMode", "VBR");

			}
			// A running preview does not pick up the new mode, so the warning is shown instead.
			if (playbackNative != null)
			{
				labelPreviewRestartRequired.Visible = true;
			}
		}

		private void radioButtonConstant_CheckedChanged(object sender, EventArgs e)
		{
			labelPeakBitrate.Visible = false;
			colorSliderPeakBitrate.Visible = false;
			labelPeakBitrateValue.Visible = false;
			if (radioButtonConstant.Checked)
			{
				SettingsHelper.GetInstance().SetSetting("/Settings/HDPVR/Mode1080i/BitrateMode", "CBR");
				SettingsHelper.GetInstance().SetSetting("/Settings/HDPVR/Mode720p/BitrateMode", "CBR");
				SettingsHelper.GetInstance().SetSetting("/Settings/HDPVR/ModeSD/BitrateMode", "CBR");
			}
			if (playbackNative != null)
			{
				labelPreviewRestartRequired.Visible = true;
			}
		}

		private void colorSliderBitrate_Scroll(object sender, ScrollEventArgs e)
		{
			// The peak is never allowed below the average: with a bitrate of 9000 and a peak of
			// 8000, moving the bitrate raises the peak to 9000.
			if (colorSliderPeakBitrate.Value < colorSliderBitrate.Value)
			{
				colorSliderPeakBitrate.Value = colorSliderBitrate.Value;
			}
			labelBitrateValue.Text = colorSliderBitrate.Value + " kbps";
			labelPeakBitrateValue.Text = colorSliderPeakBitrate.Value + " kbps";

			// One value is written for all three video modes, in bits per second: 9000 kbps is
			// saved as 9000000.
			SettingsHelper.GetInstance().SetSetting("/Settings/HDPVR/Mode1080i/Bitrate", colorSliderBitrate.Value * 1000);
			SettingsHelper.GetInstance().SetSetting("/Settings/HDPVR/Mode720p/Bitrate", colorSliderBitrate.Value * 1000);
			SettingsHelper.GetInstance().SetSetting("/Settings/HDPVR/ModeSD/Bitrate", colorSliderBitrate.Value * 1000);

			SettingsHelper.GetInstance().SetSetting("/Settings/HDPVR/Mode1080i/BitratePeak", colorSliderPeakBitrate.Value * 1000);
			SettingsHelper.GetInstance().SetSetting("/Settings/HDPVR/Mode720p/BitratePeak", colorSliderPeakBitrate.Value * 1000);
			SettingsHelper.GetInstance().SetSetting("/Settings/HDPVR/ModeSD/BitratePeak", colorSliderPeakBitrate.Value * 1000);

			if (playbackNative != null)
			{
				labelPreviewRestartRequired.Visible = true;
			}

		}

		private void colorSliderPeakBitrate_Scroll(object sender, ScrollEventArgs e)
		{
			// The same ordering rule from the other side: dragging the peak below the average
			// lowers the average with it.
			if (colorSliderPeakBitrate.Value < colorSliderBitrate.Value)
			{
				colorSliderBitrate.Value = colorSliderPeakBitrate.Value;
			}
			labelBitrateValue.Text = colorSliderBitrate.Value + " kbps";
			labelPeakBitrateValue.Text = colorSliderPeakBitrate.Value + " kbps";

			SettingsHelper.GetInstance().SetSetting("/Settings/HDPVR/Mode1080i/Bitrate", colorSliderBitrate.Value * 1000);
			SettingsHelper.GetInstance().SetSetting("/Settings/HDPVR/Mode720p/Bitrate", colorSliderBitrate.Value * 1000);
			SettingsHelper.GetInstance().SetSetting("/Settings/HDPVR/ModeSD/Bitrate", colorSliderBitrate.Value * 1000);

			SettingsHelper.GetInstance().SetSetting("/Settings/HDPVR/Mode1080i/BitratePeak", colorSliderPeakBitrate.Value * 1000);
			SettingsHelper.GetInstance().SetSetting("/Settings/HDPVR/Mode720p/BitratePeak", colorSliderPeakBitrate.Value * 1000);
			SettingsHelper.GetInstance().SetSetting("/Settings/HDPVR/ModeSD/BitratePeak", colorSliderPeakBitrate.Value * 1000);
			if (playbackNative != null)
			{
				labelPreviewRestartRequired.Visible = true;
			}

		}

		public override void HandleDirectshowEvent()
		{
			if(playbackNative != null)
			{
				uint eventCode = 0;
				uint eventParam1 = 0;

				// One event is read per call, and only the result code 0x8101 is handled.
				long eventResult = playbackNative.GetEventCode(out eventCode, out eventParam1);
				Logger.Debug("eventCode=" + eventResult + " (" + eventCode + ", " + eventParam1 + ")");

				switch ((int)eventResult)
				{
					case 0x8101:
						// The width comes from bits 16 to 27 and the height from the low 16 bits;
						// a value of 0x07800440 gives 1920 by 1088, which is shown as 1920x1080.
						int w = (((int)eventParam1 & 0x0fff0000) >> 16);
						int h= ((int)eventParam1 & 0xffff);
						if (h == 1088)
						{
							h = 1080;
						}
						appControl.SetStreamInfo(comboBoxVideoInput.Text + ", " + w + "x" + h);
						break;
				}
			}
		}

		private void BuildTuningString()
		{
			String input = "0";

			// Video text that matches none of these names keeps input "0".
			if (comboBoxVideoInput.Text == "HDMI")
			{
				input = "3";
			}
			else if (comboBoxVideoInput.Text == "Component")
			{
				input = "0";
			}
			else if (comboBoxVideoInput.Text == "SVideo")
			{
				input = "1";
			}
			else if (comboBoxVideoInput.Text == "Composite")
			{
				input = "2";
			}

			Logger.Debug("Selected Video Input: " + comboBoxVideoInput.Text);

			String audioInput = "0";

			// "RCA" is not matched here, so it keeps the default "0", the same code as "Rear RCA".
			if (comboBoxAudioInput.Text == "HDMI")
			{
				audioInput = "3";
			}
			if (comboBoxAudioInput.Text == "SPDIF")
			{
				audioInput = "2";
			}
			if (comboBoxAudioInput.Text == "Front RCA")
			{
				audioInput = "1";
			}
			if (comboBoxAudioInput.Text == "Rear RCA")
			{
				audioInput = "0";
			}
			Logger.Debug("Selected Audio Input: " + comboBoxAudioInput.Text);

			// With HDMI video and SPDIF audio the locator holds input 3 and audio_input 2; the
			// channel stays 2 and both blaster fields stay empty.
			tuning = "";
			tuning += "<tuning>\r\n";
			tuning += "  <type>HDPVR</type>\r\n";
			tuning += "  <locator>\r\n";
			tuning += "    <channel>2</channel>\r\n";
			tuning += "    <input>" + input + "</input>\r\n";
			tuning += "    <audio_input>" + audioInput + "</audio_input>\r\n";
			tuning += "    <blaster_executable></blaster_executable>\r\n";
			tuning += "    <blaster_args></blaster_args>\r\n";
			tuning += "  </locator>\r\n";
			tuning += "</tuning>\r\n";
		}

		public override void AboutToStartPreviewStream()
		{
			// StartStream reads the tuning field, so it has to be rebuilt here before
			// StartPreviewStream runs.
			labelPreviewRestartRequired.Visible = false;
			BuildTuningString();
		}

		public override bool StartPreviewStream(IntPtr window, out String reason)
		{
			// If a recording has already started the device, only a new player is attached to the
			// current live file.
			if (streamHandle != 0)
			{
				int type = 25;
				NShared.HDPVRRecorder recorder = (NShared.HDPVRRecorder)source.Recorder;
				if (recorder.CrossbarFilter.Contains("Siena") || recorder.CrossbarFilter.Contains("Colossus"))
				{
					type = 4121;
				}

				String uri = "LIVE&" + targetFile;

				playbackNative = new Native.PlaybackNative();
				if (!playbackNative.PlayLiveStream(window, uri, type, out reason))
				{
					return false;
				}
			}
			else
			{
				// Otherwise the device is started, with a preview, through StartStream.
				return StartStream(true, window, out reason);
			}
			return true;
		}


		public bool StartStream(bool showPreview, IntPtr window, out String reason)
		{
			// The window is kept so that ReTune can later play into the same window.
			this.window = window;

			Channel replacementChannel = null;
			foreach (Channel channel in Channel.LoadAll())
			{
				if (channel.Name == "HDPVR-TEMP")
				{
					replacementChannel = channel;
					break;
				}
			}

			if (replacementChannel == null)
			{
				replacementChannel = new Channel();
				replacementChannel.Name = "HDPVR-TEMP";
			}

			int type = 25;
			NShared.HDPVRRecorder recorder = (NShared.HDPVRRecorder)source.Recorder;
			if (recorder.CrossbarFilter.Contains("Siena") || recorder.CrossbarFilter.Contains("Colossus") || recorder.CrossbarFilter.Contains("AVerMedia"))
			{
				type = 4121;
			}

			// The temporary channel is saved before StartStream reads the mapping back from it.
			replacementChannel.SetChannelMapping(source.OID, new ChannelMapping(source.OID, 2, tuning, type));
			replacementChannel.Save();

			String toSave = SettingsHelper.GetInstance().GetSetting("/Settings/Recording/RecordingDirectory", "c:\\temp");
			if (!toSave.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				toSave += Path.DirectorySeparatorChar;
			}
			toSave += "live-hdpvr-" + (streamCount + 1) + ".ts";
			targetFile = toSave;

			String uri = "LIVE&" + toSave;

			// A zero handle means failure; reason then holds the recorder's message and no file
			// counter is used up.
			streamHandle = hdpvrRecorder.StartStream(replacementChannel.GetChannelMapping(source.OID), uri, out reason);
			if (streamHandle == 0)
			{
				Logger.Debug("ERROR: " + reason);
				return false;
			}
			// The next input switch writes a new file, so the one the device writes now is the one
			// it deletes.
			streamCount++;

			// When showPreview is false, as for a recording started without a preview, the device
			// streams but no player is made.
			if(showPreview)
			{
				appControl.SetStreamInfo("Waiting for " + selectedInput + " video signal");
				playbackNative = new Native.PlaybackNative();
				if (!playbackNative.PlayLiveStream(window, uri, type, out reason))
				{
					return false;
				}

				// Any error while reading metadata is ignored and does not fail the start.
				try
				{
					playbackNative.GetCurrentMetadata();
				}
				catch(Exception)
				{
				}
			}

			return true;
		}

		public override void Tick()
		{
			// Each call counts down once; ReTune runs only on the call that reaches zero.
			if (retune > 0)
			{
				retune--;
				if (retune == 0)
				{
					ReTune();
				}
			}
		}

		public override void StopPreview()
		{
			if (playbackNative != null)
			{
				playbackNative.Stop();
				playbackNative = null;
			}

			// The stream is stopped after the player so that nothing is left reading the live
			// file.
			if (streamHandle != 0)
			{
				hdpvrRecorder.StopStream(streamHandle);
				streamHandle = 0;
			}

			// A delete failure is ignored; targetFile is cleared either way below.
			try
			{
				if (File.Exists(targetFile))
				{
					File.Delete(targetFile);
				}
				targetFile = null;
			}
			catch (Exception)
			{
			}

			targetFile = null;
			labelPreviewRestartRequired.Visible = false;
		}

		public override bool StartRecording(String filename, out String reason)
		{
			reason = "";
			// With no stream running, the device is started without a preview, but only if the
			// setting allows it (it defaults to true).
			if (streamHandle == 0 && SettingsHelper.GetInstance().GetSetting("/Settings/General/AllowRecordWithoutPreview", true))
			{
				appControl.SetStatusInfo("Please wait. Starting device");
				BuildTuningString();
				if (!StartStream(false, IntPtr.Zero, out reason))
				{
					appControl.SetStatusInfo("");
					return false;
				}
			}
			if (streamHandle != 0)
			{
				Native.AnalogHDRecorder nativeRecorder = (Native.AnalogHDRecorder)hdpvrRecorder.GetNativeRecorder();
				// Record2 writes the given file alongside the live stream; on failure the reason
				// names that file.
				if (!nativeRecorder.Record2(filename))
				{
					// A device started only for this recording stops again.
					if (playbackNative == null)
					{
						StopPreview();
					}
					reason = "Unable to record to " + filename;
					return false;
				}

				// Inputs stay locked until StopRecording, because a retune would restart the
				// stream.
				comboBoxVideoInput.Enabled = false;
				comboBoxAudioInput.Enabled = false;
				return true;
			}

			reason = "Recording only possible while preview is active";
			return false;
		}

		public override void StopRecording()
		{
			// StopRecording unlocks the inputs even when no stream is running.
			if (streamHandle != 0)
			{
				Native.AnalogHDRecorder nativeRecorder = (Native.AnalogHDRecorder)hdpvrRecorder.GetNativeRecorder();
				nativeRecorder.StopRecord2();
			}
			comboBoxVideoInput.Enabled = true;
			comboBoxAudioInput.Enabled = true;
		}

		private void buttonAdvancedSettings_Click(object sender, EventArgs e)
		{
			NShared.HDPVRAdvancedSettingsForm f = new NShared.HDPVRAdvancedSettingsForm();
			// Only OK shows the restart warning; the dialog's values take effect the next time a
			// preview starts.
			if (f.ShowDialog() == DialogResult.OK)
			{
				labelPreviewRestartRequired.Visible = true;
			}
		}
	}
}
