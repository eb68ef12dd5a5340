/*
 * Provides a settings panel for an analog capture source. The user picks video input, channel,
 * country, antenna or cable tuning, and bitrate mode and limits, and the bitrate choices are saved
 * to settings as they change. Starting a preview writes the tuning as an XML string into a channel
 * named ANALOG-TEMP, starts a recorder stream to a live .ts file and plays that file in a
 * PlaybackNative window. While that player exists, changing channel, input, country or tuning
 * retunes by switching the recorder to a new file, whereas bitrate changes only reveal a label
 * asking for a preview restart. Recording taps the running stream, so it needs an active preview.
 */
namespace TelbeNor
{
    using NShared;
    using NShared.Visible;
    using NUtility;
    using Native;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;

    public class DeviceSettingsAnalogControl : DeviceSettingsControl
    {
        /// <summary>
        /// Designer component container, disposed in Dispose only when it was created.
        /// </summary>
        private IContainer components;
        private CaptureSource source;
        /// <summary>
        /// Handle returned by the recorder for the live stream; 0 means no stream is running, which
        /// StartRecording and StopPreview test.
        /// </summary>
        private int streamHandle;
        /// <summary>
        /// Non-null only while a preview is playing; the bitrate handlers use it to decide whether
        /// to show the restart label, and ReTune does nothing while it is null.
        /// </summary>
        PlaybackNative playbackNative;

        private ComboBox comboBoxVideoInput;
        private Label label4;
        private RadioButton radioButtonVariable;
        private RadioButton radioButtonConstant;
        private Label label1;
        private NShared.AnalogRecorder recorder;
        private Label labelPeakBitrate;
        private ColorSlider colorSliderBitrate;
        private ColorSlider colorSliderPeakBitrate;
        private Label labelBitrateValue;
        private Label labelPeakBitrateValue;
        private Label labelPreviewRestartRequired;
        private Label label2;
        private NumericUpDown numericUpDownChannel;
        private Label label3;
        private ComboBox comboBoxCountry;
        private Label label5;
        private ComboBox comboBoxTuning;

            /// <summary>
            /// Fields are set before InitializeComponent, and the cast throws InvalidCastException
            /// if the source's recorder is not an NShared.AnalogRecorder.
            /// </summary>
            public DeviceSettingsAnalogControl(CaptureSource source)
        {
            this.source = source;
            this.recorder = (NShared.AnalogRecorder)source.Recorder;
            this.InitializeComponent();
        }

        /// <summary>
        /// XML tuning description filled by BuildTuningString just before a preview starts and
        /// passed into the channel mapping by StartPreviewStream.
        /// </summary>
        private string tuning = "";

        /// <summary>
        /// Maps each country name shown in comboBoxCountry to the number written into the tuning's
        /// country element; the combo is filled only from these keys, so the lookup in
        /// BuildTuningString finds every selectable name.
        /// </summary>
        private Dictionary<string, int> countryCodes = new Dictionary<string,int>();
        /// <summary>
        /// Setting control values here fires their change handlers, but playbackNative is still
        /// null, so every ReTune call made during loading returns without doing anything.
        /// </summary>
        private void DeviceSettingsAnalogControl_Load(object sender, EventArgs e)
        {
            comboBoxTuning.SelectedIndex = 0;
            numericUpDownChannel.Value = 5;
            countryCodes["United States"] = 1;
            countryCodes["Canada"] = 2;
            countryCodes["South Africa"] = 27;
            countryCodes["Greece"] = 30;
            countryCodes["Netherlands"] = 31;
            countryCodes["Belgium"] = 32;
            countryCodes["France"] = 33;
            countryCodes["Spain"] = 34;
            countryCodes["Hungary"] = 36;
            countryCodes["Portugal"] = 351;
            countryCodes["Ireland"] = 353;
            countryCodes["Finland"] = 358;
            countryCodes["Italy"] = 39;
            countryCodes["Romania"] = 40;
            countryCodes["Switzerland"] = 41;
            countryCodes["Czech Republic"] = 420;
            countryCodes["Austria"] = 43;
            countryCodes["United Kingdom"] = 44;
            countryCodes["Denmark"] = 45;
            countryCodes["Sweden"] = 46;
            countryCodes["Norway"] = 47;
            countryCodes["Poland"] = 48;
            countryCodes["Germany"] = 49;
            countryCodes["Mexico"] = 52;
            countryCodes["Argentina"] = 54;
            countryCodes["Brazil"] = 55;
            countryCodes["Chile"] = 56;
            countryCodes["Australia"] = 61;
            countryCodes["Philippines"] = 63;
            countryCodes["New Zealand"] = 64;
            countryCodes["Singapore"] = 65;
            countryCodes["Thailand"] = 66;
            countryCodes["Russia"] = 7;
            countryCodes["Japan"] = 81;
            countryCodes["Korea"] = 82;
            countryCodes["Vietnam"] = 84;
            countryCodes["Hong Kong"] = 852;
            countryCodes["China"] = 86;
            countryCodes["Taiwan"] = 886;
            countryCodes["Turkey"] = 90;
            countryCodes["India"] = 91;
            // Clears the designer's placeholder item, then lists the keys alphabetically because
            // Sorted is set before the items are added.
            comboBoxCountry.Items.Clear();
            comboBoxCountry.Sorted = true;
            foreach (string s in countryCodes.Keys)
            {
                comboBoxCountry.Items.Add(s);
            }
            var country = SettingsHelper.GetInstance().GetCountryName();
            // Falls back to the first country in sorted order unless the saved country name is an
            // exact item; FindString then returns the index of the first item starting with that
            // text.
            comboBoxCountry.SelectedIndex = 0;
            if (comboBoxCountry.Items.Contains(country))
            {
                comboBoxCountry.SelectedIndex = comboBoxCountry.FindString(country);
            }
            comboBoxTuning.SelectedIndex = 0;
            // When the selected country text equals any entry here, tuning becomes Cable (index
            // 1); otherwise it stays Antenna (index 0).
            string[] cableCountries = new string[]
            {
                "USA",
                "United States",
                "Austria",
                "Denmark",
                "Finland",
                "Germany",
                "India",
                "Netherlands",
                "Belgium",
                "Norway",
                "Sweden",
                "Switzerland",
                "Taiwan"
            };
            foreach (string a in cableCountries)
            {
                if (a == comboBoxCountry.Text)
                {
                    comboBoxTuning.SelectedIndex = 1;
                }

            }
            comboBoxVideoInput.SelectedIndex = 0;
            // Overrides the designer range, which ran up to 22000. The sliders work in kbps and
            // settings store bits per second, hence the division by 1000 below. With no stored
            // value the default 6500000 gives 6500, above the 6000 maximum, so the slider keeps
            // 3500.
            colorSliderBitrate.Maximum = 6000;
            colorSliderPeakBitrate.Maximum = 6000;
            colorSliderBitrate.Value = 3500;
            colorSliderPeakBitrate.Value = 4000;
            int bitrate = (SettingsHelper.GetInstance().GetSetting("/Settings/Analog/Bitrate", 6500000) / 1000);
            if (bitrate <= colorSliderBitrate.Maximum && bitrate >= colorSliderBitrate.Minimum)
            {
                colorSliderBitrate.Value = bitrate;
            }
            // Same range check for the peak; a stored value outside the slider range leaves the
            // 4000 default.
            int peakBitrate = (SettingsHelper.GetInstance().GetSetting("/Settings/Analog/BitratePeak", 8000000) / 1000);
            if (peakBitrate <= colorSliderPeakBitrate.Maximum && peakBitrate >= colorSliderPeakBitrate.Minimum)
            {
                colorSliderPeakBitrate.Value = peakBitrate;
            }

            colorSliderBitrate.SmallChange = 100;
            colorSliderBitrate.LargeChange = 100;
            colorSliderBitrate.DrawSemitransparentThumb = false;
            // SmallChange and LargeChange are both 100, so keyboard and click steps move the value
            // in 100 kbps units.
            colorSliderBitrate.Set100Step();

            colorSliderPeakBitrate.SmallChange = 100;
            colorSliderPeakBitrate.LargeChange = 100;
            colorSliderPeakBitrate.DrawSemitransparentThumb = false;
            colorSliderPeakBitrate.Set100Step();

            // Hidden before the bitrate mode is restored; with no player yet, the radio handlers
            // leave it hidden anyway.
            labelPreviewRestartRequired.Visible = false;
            // The saved mode is checked again; its handler saves it back unchanged.
            if (SettingsHelper.GetInstance().GetSetting("/Settings/Analog/BitrateMode", "VBR") == "CBR")
            {
                radioButtonConstant.Checked = true;
            }
            else
            {
                radioButtonVariable.Checked = true;
            }

            // Calling both scroll handlers with null arguments fills the value labels, raises the
            // peak to at least the bitrate, and writes both values back to settings.
            colorSliderBitrate_Scroll(null, null);
            colorSliderPeakBitrate_Scroll(null, null);


        }

        /// <summary>
        /// Shows the peak controls for variable bitrate. The Checked test matters because
        /// CheckedChanged also fires on the button being unchecked, and only the newly checked mode
        /// must be saved.
        /// </summary>
        private void radioButtonVariable_CheckedChanged(object sender, EventArgs e)
        {
            labelPeakBitrate.Visible = true;
            colorSliderPeakBitrate.Visible = true;
            labelPeakBitrateValue.Visible = true;
            if (this.radioButtonVariable.Checked)
            {
                SettingsHelper.GetInstance().SetSetting("/Settings/Analog/BitrateMode", "VBR");
            }
            if (playbackNative != null)
            {
                labelPreviewRestartRequired.Visible = true;
            }
        }

        /// <summary>
        /// Hides the peak controls, since constant bitrate uses only the main value, and saves CBR
        /// when this button becomes checked.
        /// </summary>
        private void radioButtonConstant_CheckedChanged(object sender, EventArgs e)
        {
            labelPeakBitrate.Visible = false;
            colorSliderPeakBitrate.Visible = false;
            labelPeakBitrateValue.Visible = false;
            if (this.radioButtonConstant.Checked)
            {
                SettingsHelper.GetInstance().SetSetting("/Settings/Analog/BitrateMode", "CBR");
            }
            if (playbackNative != null)
            {
                labelPreviewRestartRequired.Visible = true;
            }
        }

        /// <summary>
        /// Keeps peak at least equal to bitrate by raising the peak; for example, a bitrate of 5000
        /// with a peak of 4000 sets the peak to 5000. Both values are saved in bits per second,
        /// 5000 becoming 5000000.
        /// </summary>
        private void colorSliderBitrate_Scroll(object sender, ScrollEventArgs e)
        {
            if (colorSliderPeakBitrate.Value < colorSliderBitrate.Value)
            {
                colorSliderPeakBitrate.Value = colorSliderBitrate.Value;
            }
            labelBitrateValue.Text = colorSliderBitrate.Value + " kbps";
            labelPeakBitrateValue.Text = colorSliderPeakBitrate.Value + " kbps";
            SettingsHelper.GetInstance().SetSetting("/Settings/Analog/Bitrate", colorSliderBitrate.Value * 1000);
            SettingsHelper.GetInstance().SetSetting("/Settings/Analog/BitratePeak", colorSliderPeakBitrate.Value * 1000);
            if (playbackNative != null)
            {
                labelPreviewRestartRequired.Visible = true;
            }
        }

        /// <summary>
        /// Same invariant from the other side: lowering the peak below the bitrate drags the
        /// bitrate down to match.
        /// </summary>
        private void colorSliderPeakBitrate_Scroll(object sender, ScrollEventArgs e)
        {
            if (colorSliderPeakBitrate.Value < colorSliderBitrate.Value)
            {
                colorSliderBitrate.Value = colorSliderPeakBitrate.Value;
            }

            labelBitrateValue.Text = colorSliderBitrate.Value + " kbps";
            labelPeakBitrateValue.Text = colorSliderPeakBitrate.Value + " kbps";
            SettingsHelper.GetInstance().SetSetting("/Settings/Analog/Bitrate", colorSliderBitrate.Value * 1000);
            SettingsHelper.GetInstance().SetSetting("/Settings/Analog/BitratePeak", colorSliderPeakBitrate.Value * 1000);
            if (playbackNative != null)
            {
                labelPreviewRestartRequired.Visible = true;
            }
        }

        /// <summary>
        /// Reads one event from the player and logs it; only code 0x8201 is acted on, updating the
        /// stream info text.
        /// </summary>
        public override void HandleDirectshowEvent()
        {
            if (playbackNative != null)
            {
                #region VMR Events
                uint P1;
                uint P2;
                int eventCode = playbackNative.GetEventCode(out P1, out P2);
                Logger.Debug("eventCode=" + eventCode + " (" + P1 + ", " + P2 + ")");
                switch (eventCode)
                {
                    case 0x8201:
                        // P2 packs the width in bits 16 to 27 and the height in the low 16 bits;
                        // for example, P2 = 0x02D00240 gives width 0x2D0 = 720 and height 0x240 =
                        // 576.
                        int width = (int)(P2 & 0x0FFF0000) >> 16;
                        int height = (int)(P2 & 0x0000FFFF);
                        appControl.SetStreamInfo(comboBoxVideoInput.Text + ", " + width + "x" + height);
                        break;
                }
                #endregion
            }
        }


        /// <summary>
        /// Builds the XML from the current controls. The channel number appears in both the channel
        /// and fixed elements, the tuning choice is lowercased to antenna or cable, and the video
        /// input text is copied as shown.
        /// </summary>
        private void BuildTuningString()
        {
            tuning = "";
            tuning += "<tuning>\r\n";
            tuning += "  <type>Analog</type>\r\n";
            tuning += "  <locator>\r\n";
            tuning += "    <channel>" + Convert.ToInt32(numericUpDownChannel.Value) + "</channel>\r\n";
            tuning += "    <country>" + countryCodes[comboBoxCountry.Text] + "</country>\r\n";
            tuning += "    <input>" + comboBoxTuning.Text.ToLower() + "</input>\r\n";
            tuning += "    <source>" + comboBoxVideoInput.Text + "</source>\r\n";
            tuning += "    <fixed>" + Convert.ToInt32(numericUpDownChannel.Value) + "</fixed>\r\n";
            tuning += "  </locator>\r\n";
            tuning += "</tuning>\r\n";
        }


        /// <summary>
        /// Must run before StartPreviewStream, which reads the tuning field built here.
        /// </summary>
        public override void AboutToStartPreviewStream()
        {
            this.labelPreviewRestartRequired.Visible = false;
            this.BuildTuningString();
        }

        /// <summary>
        /// Reuses the ANALOG-TEMP channel if one is stored, otherwise creates it, and saves the
        /// current tuning as this source's mapping before starting the stream.
        /// </summary>
        public override bool StartPreviewStream(IntPtr window, out string reason)
        {
            this.window = window;
            reason = "";
            Channel channel = null;
            foreach (var chann in Channel.LoadAll())
            {
                if (chann.Name == "ANALOG-TEMP")
                {
                    channel = chann;
                    break;
                }
            }

            if (channel == null)
            {
                channel = new Channel();
                channel.Name = "ANALOG-TEMP";
            }

            int serviceType = 1;
            channel.SetChannelMapping(source.OID, new ChannelMapping(source.OID, 2, tuning, serviceType));
            channel.Save();


            string directory = SettingsHelper.GetInstance().GetSetting("/Settings/Recording/RecordingDirectory", "c:\\temp");
            // Appends a separator only when one is missing. With the default directory and a
            // streamCount of 0, output becomes LIVE&c:\temp\live-analog-1.ts.
            if (!directory.EndsWith(Path.DirectorySeparatorChar.ToString())) directory += Path.DirectorySeparatorChar;

            directory += "live-analog-" + (streamCount + 1) + ".ts";
            string output = "LIVE&" + directory;

            streamHandle = this.recorder.StartStream(channel.GetChannelMapping(source.OID), output, out reason);
                        // A zero handle means the recorder failed; its reason is logged and
                        // returned to the caller.
                        if (streamHandle == 0)
            {
                Logger.Debug("ERROR: " + reason);
                return false;
            }
            // The next retune writes a new file, as the HD PVR control does.
            streamCount++;

            this.playbackNative = new PlaybackNative();
            // Plays the same LIVE&-prefixed output the recorder writes, using the same service
            // type as the mapping.
            if (!this.playbackNative.PlayLiveStream(this.window, output, serviceType, out reason))
            {
                return false;
            }

            playbackNative.GetCurrentMetadata();

            return true;
        }

        public override void Tick()
        {
        }

        /// <summary>
        /// Stops the player before the recorder stream and clears both, so StartRecording fails and
        /// ReTune does nothing until a new preview starts.
        /// </summary>
        public override void StopPreview()
        {
            this.Cursor = Cursors.WaitCursor;
            if (playbackNative != null)
            {
                playbackNative.Stop();
                playbackNative = null;
            }
            {
                if (streamHandle != 0)
                {
                    recorder.StopStream(streamHandle);
                    streamHandle = 0;
                }
            }

            this.labelPreviewRestartRequired.Visible = false;
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Recording is only possible while a stream handle exists; it asks the native recorder to
        /// also write the running stream to filename.
        /// </summary>
        public override bool StartRecording(string filename, out string reason)
        {
            reason = "";
            if (streamHandle != 0)
            {
                Native.AnalogRecorder r = (Native.AnalogRecorder)this.recorder.GetNativeRecorder();
                r.Record2(filename);
                return true;
            }

            reason = "Recording only possible while preview is active";
            return false;
        }

        /// <summary>
        /// Guards on the player rather than the stream handle, so it does nothing once StopPreview
        /// has cleared the player.
        /// </summary>
        public override void StopRecording()
        {
            if (playbackNative != null)
            {
                Native.AnalogRecorder r = (Native.AnalogRecorder)this.recorder.GetNativeRecorder();
                r.StopRecord2();
            }
        }

        /// <summary>
        /// Runs only while a preview is playing. It rewrites the ANALOG-TEMP mapping with tuning
        /// built from the current controls, then switches the existing stream to a new live file
        /// numbered streamCount + 1.
        /// </summary>
        private void ReTune()
        {
            if (playbackNative != null)
            {
                string reason;
                #region re-tune
                Channel channel = null;
                foreach (var chann in Channel.LoadAll())
                {
                    if (chann.Name == "ANALOG-TEMP")
                    {
                        channel = chann;
                        break;
                    }
                }

                if (channel == null)
                {
                    channel = new Channel();
                    channel.Name = "ANALOG-TEMP";
                }

                string tuning = "";
                tuning += "<tuning>\r\n";
                tuning += "  <type>Analog</type>\r\n";
                tuning += "  <locator>\r\n";
                tuning += "    <channel>" + Convert.ToInt32(numericUpDownChannel.Value) + "</channel>\r\n";
                tuning += "    <country>" + countryCodes[comboBoxCountry.Text] + "</country>\r\n";
                tuning += "    <input>" + comboBoxTuning.Text.ToLower() + "</input>\r\n";
                tuning += "    <source>" + comboBoxVideoInput.Text + "</source>\r\n";
                tuning += "    <fixed>" + Convert.ToInt32(numericUpDownChannel.Value) + "</fixed>\r\n";
                tuning += "  </locator>\r\n";
                tuning += "</tuning>\r\n";

                int serviceType = 1;
                channel.SetChannelMapping(source.OID, new ChannelMapping(source.OID, 2, tuning, serviceType));
                channel.Save();
                ChannelMapping mapping = channel.GetChannelMapping(source.OID);

                string directory = SettingsHelper.GetInstance().GetSetting("/Settings/Recording/RecordingDirectory", "c:\\temp");
                if (!directory.EndsWith(Path.DirectorySeparatorChar.ToString())) directory += Path.DirectorySeparatorChar;

                directory += "live-analog-" + (streamCount + 1) + ".ts";
                string output = "LIVE&" + directory;

                // Passes the current handle so the recorder switches that stream, and stores the
                // handle it returns in its place.
                streamHandle = this.source.Recorder.SwitchStream(channel, mapping, streamHandle, output);

                if (this.playbackNative == null)
                {
                    this.playbackNative = new PlaybackNative();
                    this.playbackNative.PlayLiveStream(this.window, output, mapping.serviceType, out reason);
                }
                else
                {
                    // The player is given the plain file path, without the LIVE& prefix used by
                    // the recorder and by PlayLiveStream.
                    string strippedFilename = output.Replace("LIVE&", "");
                    this.playbackNative.SwitchToStream(strippedFilename);
                }

                // Advanced after the switch so the next retune or preview writes a different file.
                streamCount++;
                #endregion
            }
        }

        /// <summary>
        /// Each of these four handlers retunes immediately, unlike the bitrate controls, which only
        /// flag that a restart is needed.
        /// </summary>
        private void numericUpDownChannel_ValueChanged(object sender, EventArgs e)
        {
            ReTune();
        }

        private void comboBoxVideoInput_SelectedIndexChanged(object sender, EventArgs e)
        {
            ReTune();
        }

        private void comboBoxCountry_SelectedIndexChanged(object sender, EventArgs e)
        {
            ReTune();
        }

        private void comboBoxTuning_SelectedIndexChanged(object sender, EventArgs e)
        {
            ReTune();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.comboBoxVideoInput = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.radioButtonVariable = new System.Windows.Forms.RadioButton();
            this.radioButtonConstant = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.labelPeakBitrate = new System.Windows.Forms.Label();
            this.labelBitrateValue = new System.Windows.Forms.Label();
            this.labelPeakBitrateValue = new System.Windows.Forms.Label();
            this.labelPreviewRestartRequired = new System.Windows.Forms.Label();
            this.colorSliderPeakBitrate = new TelbeNor.ColorSlider();
            this.colorSliderBitrate = new TelbeNor.ColorSlider();
            this.label2 = new System.Windows.Forms.Label();
            this.numericUpDownChannel = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.comboBoxCountry = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.comboBoxTuning = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownChannel)).BeginInit();
            this.SuspendLayout();
            // 
            // comboBoxVideoInput
            // 
            this.comboBoxVideoInput.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxVideoInput.FormattingEnabled = true;
            this.comboBoxVideoInput.Items.AddRange(new object[] {
            "Tuner",
            "Composite",
            "Composite2",
            "SVideo",
            "SVideo2"});
            this.comboBoxVideoInput.Location = new System.Drawing.Point(6, 36);
            this.comboBoxVideoInput.Name = "comboBoxVideoInput";
            this.comboBoxVideoInput.Size = new System.Drawing.Size(134, 21);
            this.comboBoxVideoInput.TabIndex = 7;
            this.comboBoxVideoInput.SelectedIndexChanged += new System.EventHandler(this.comboBoxVideoInput_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 20);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(64, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "Video Input:";
            // 
            // radioButtonVariable
            // 
            this.radioButtonVariable.AutoSize = true;
            this.radioButtonVariable.Location = new System.Drawing.Point(6, 157);
            this.radioButtonVariable.Name = "radioButtonVariable";
            this.radioButtonVariable.Size = new System.Drawing.Size(96, 17);
            this.radioButtonVariable.TabIndex = 10;
            this.radioButtonVariable.TabStop = true;
            this.radioButtonVariable.Text = "Variable Bitrate";
            this.radioButtonVariable.UseVisualStyleBackColor = true;
            this.radioButtonVariable.CheckedChanged += new System.EventHandler(this.radioButtonVariable_CheckedChanged);
            // 
            // radioButtonConstant
            // 
            this.radioButtonConstant.AutoSize = true;
            this.radioButtonConstant.Location = new System.Drawing.Point(125, 157);
            this.radioButtonConstant.Name = "radioButtonConstant";
            this.radioButtonConstant.Size = new System.Drawing.Size(100, 17);
            this.radioButtonConstant.TabIndex = 11;
            this.radioButtonConstant.TabStop = true;
            this.radioButtonConstant.Text = "Constant Bitrate";
            this.radioButtonConstant.UseVisualStyleBackColor = true;
            this.radioButtonConstant.CheckedChanged += new System.EventHandler(this.radioButtonConstant_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 186);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(40, 13);
            this.label1.TabIndex = 13;
            this.label1.Text = "Bitrate:";
            // 
            // labelPeakBitrate
            // 
            this.labelPeakBitrate.AutoSize = true;
            this.labelPeakBitrate.Location = new System.Drawing.Point(3, 239);
            this.labelPeakBitrate.Name = "labelPeakBitrate";
            this.labelPeakBitrate.Size = new System.Drawing.Size(68, 13);
            this.labelPeakBitrate.TabIndex = 14;
            this.labelPeakBitrate.Text = "Peak Bitrate:";
            // 
            // labelBitrateValue
            // 
            this.labelBitrateValue.Location = new System.Drawing.Point(165, 186);
            this.labelBitrateValue.Name = "labelBitrateValue";
            this.labelBitrateValue.Size = new System.Drawing.Size(63, 13);
            this.labelBitrateValue.TabIndex = 19;
            this.labelBitrateValue.Text = "12345";
            this.labelBitrateValue.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelPeakBitrateValue
            // 
            this.labelPeakBitrateValue.Location = new System.Drawing.Point(166, 239);
            this.labelPeakBitrateValue.Name = "labelPeakBitrateValue";
            this.labelPeakBitrateValue.Size = new System.Drawing.Size(63, 13);
            this.labelPeakBitrateValue.TabIndex = 20;
            this.labelPeakBitrateValue.Text = "12345";
            this.labelPeakBitrateValue.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelPreviewRestartRequired
            // 
            this.labelPreviewRestartRequired.ForeColor = System.Drawing.Color.Red;
            this.labelPreviewRestartRequired.Location = new System.Drawing.Point(6, 284);
            this.labelPreviewRestartRequired.Name = "labelPreviewRestartRequired";
            this.labelPreviewRestartRequired.Size = new System.Drawing.Size(219, 13);
            this.labelPreviewRestartRequired.TabIndex = 21;
            this.labelPreviewRestartRequired.Text = "Preview Needs Restarting To Take Effect";
            this.labelPreviewRestartRequired.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // colorSliderPeakBitrate
            // 
            this.colorSliderPeakBitrate.BackColor = System.Drawing.Color.Transparent;
            this.colorSliderPeakBitrate.BarInnerColor = System.Drawing.Color.DarkGray;
            this.colorSliderPeakBitrate.BarOuterColor = System.Drawing.Color.DarkGray;
            this.colorSliderPeakBitrate.BarPenColor = System.Drawing.Color.Black;
            this.colorSliderPeakBitrate.BorderRoundRectSize = new System.Drawing.Size(2, 2);
            this.colorSliderPeakBitrate.ElapsedInnerColor = System.Drawing.Color.LightGray;
            this.colorSliderPeakBitrate.ElapsedOuterColor = System.Drawing.Color.LightGray;
            this.colorSliderPeakBitrate.LargeChange = ((uint)(5u));
            this.colorSliderPeakBitrate.Location = new System.Drawing.Point(6, 251);
            this.colorSliderPeakBitrate.Maximum = 22000;
            this.colorSliderPeakBitrate.Minimum = 1500;
            this.colorSliderPeakBitrate.Name = "colorSliderPeakBitrate";
            this.colorSliderPeakBitrate.Size = new System.Drawing.Size(219, 20);
            this.colorSliderPeakBitrate.SmallChange = ((uint)(1u));
            this.colorSliderPeakBitrate.TabIndex = 18;
            this.colorSliderPeakBitrate.Text = "colorSlider1";
            this.colorSliderPeakBitrate.ThumbPenColor = System.Drawing.Color.Gray;
            this.colorSliderPeakBitrate.ThumbRoundRectSize = new System.Drawing.Size(4, 4);
            this.colorSliderPeakBitrate.Value = 8000;
            this.colorSliderPeakBitrate.Scroll += new System.Windows.Forms.ScrollEventHandler(this.colorSliderPeakBitrate_Scroll);
            // 
            // colorSliderBitrate
            // 
            this.colorSliderBitrate.BackColor = System.Drawing.Color.Transparent;
            this.colorSliderBitrate.BarInnerColor = System.Drawing.Color.DarkGray;
            this.colorSliderBitrate.BarOuterColor = System.Drawing.Color.DarkGray;
            this.colorSliderBitrate.BarPenColor = System.Drawing.Color.Black;
            this.colorSliderBitrate.BorderRoundRectSize = new System.Drawing.Size(2, 2);
            this.colorSliderBitrate.ElapsedInnerColor = System.Drawing.Color.LightGray;
            this.colorSliderBitrate.ElapsedOuterColor = System.Drawing.Color.LightGray;
            this.colorSliderBitrate.LargeChange = ((uint)(5u));
            this.colorSliderBitrate.Location = new System.Drawing.Point(6, 199);
            this.colorSliderBitrate.Maximum = 22000;
            this.colorSliderBitrate.Minimum = 1500;
            this.colorSliderBitrate.Name = "colorSliderBitrate";
            this.colorSliderBitrate.Size = new System.Drawing.Size(219, 20);
            this.colorSliderBitrate.SmallChange = ((uint)(1u));
            this.colorSliderBitrate.TabIndex = 17;
            this.colorSliderBitrate.Text = "colorSlider2";
            this.colorSliderBitrate.ThumbPenColor = System.Drawing.Color.Gray;
            this.colorSliderBitrate.ThumbRoundRectSize = new System.Drawing.Size(4, 4);
            this.colorSliderBitrate.Value = 6500;
            this.colorSliderBitrate.Scroll += new System.Windows.Forms.ScrollEventHandler(this.colorSliderBitrate_Scroll);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(166, 20);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(49, 13);
            this.label2.TabIndex = 22;
            this.label2.Text = "Channel:";
            // 
            // numericUpDownChannel
            // 
            this.numericUpDownChannel.Location = new System.Drawing.Point(146, 37);
            this.numericUpDownChannel.Name = "numericUpDownChannel";
            this.numericUpDownChannel.Size = new System.Drawing.Size(76, 20);
            this.numericUpDownChannel.TabIndex = 23;
            this.numericUpDownChannel.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericUpDownChannel.ValueChanged += new System.EventHandler(this.numericUpDownChannel_ValueChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(7, 72);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(46, 13);
            this.label3.TabIndex = 24;
            this.label3.Text = "Country:";
            // 
            // comboBoxCountry
            // 
            this.comboBoxCountry.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCountry.FormattingEnabled = true;
            this.comboBoxCountry.Items.AddRange(new object[] {
            "New Zealand"});
            this.comboBoxCountry.Location = new System.Drawing.Point(6, 88);
            this.comboBoxCountry.Name = "comboBoxCountry";
            this.comboBoxCountry.Size = new System.Drawing.Size(134, 21);
            this.comboBoxCountry.TabIndex = 25;
            this.comboBoxCountry.SelectedIndexChanged += new System.EventHandler(this.comboBoxCountry_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(166, 72);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(43, 13);
            this.label5.TabIndex = 26;
            this.label5.Text = "Tuning:";
            // 
            // comboBoxTuning
            // 
            this.comboBoxTuning.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTuning.FormattingEnabled = true;
            this.comboBoxTuning.Items.AddRange(new object[] {
            "Antenna",
            "Cable"});
            this.comboBoxTuning.Location = new System.Drawing.Point(146, 88);
            this.comboBoxTuning.Name = "comboBoxTuning";
            this.comboBoxTuning.Size = new System.Drawing.Size(76, 21);
            this.comboBoxTuning.TabIndex = 27;
            this.comboBoxTuning.SelectedIndexChanged += new System.EventHandler(this.comboBoxTuning_SelectedIndexChanged);
            // 
            // DeviceSettingsAnalogControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.comboBoxTuning);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.comboBoxCountry);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.numericUpDownChannel);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.labelPreviewRestartRequired);
            this.Controls.Add(this.labelBitrateValue);
            this.Controls.Add(this.colorSliderPeakBitrate);
            this.Controls.Add(this.colorSliderBitrate);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.radioButtonConstant);
            this.Controls.Add(this.radioButtonVariable);
            this.Controls.Add(this.comboBoxVideoInput);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.labelPeakBitrateValue);
            this.Controls.Add(this.labelPeakBitrate);
            this.Name = "DeviceSettingsAnalogControl";
            this.Load += new System.EventHandler(this.DeviceSettingsAnalogControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownChannel)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
