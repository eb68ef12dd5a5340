using System;
using System.Windows.Forms;

using NUtility;

namespace NShared
{
    /// <summary>
    /// The HD PVR encoder settings per video mode (1080i, 720p, SD): bitrate mode, bitrate and peak
    /// bitrate, which the device control otherwise sets alike for all modes. OK saves them; they
    /// take effect when the preview restarts.
    /// </summary>
    public partial class HDPVRAdvancedSettingsForm : Form
    {
        private static readonly string[] modes = { "Mode1080i", "Mode720p", "ModeSD" };
        private ComboBox[] comboBoxModes;
        private NumericUpDown[] numericUpDownBitrates;
        private NumericUpDown[] numericUpDownPeaks;

        public HDPVRAdvancedSettingsForm()
        {
            InitializeComponent();
            comboBoxModes = new ComboBox[] { comboBoxMode1080i, comboBoxMode720p, comboBoxModeSD };
            numericUpDownBitrates = new NumericUpDown[] { numericUpDownBitrate1080i, numericUpDownBitrate720p, numericUpDownBitrateSD };
            numericUpDownPeaks = new NumericUpDown[] { numericUpDownPeak1080i, numericUpDownPeak720p, numericUpDownPeakSD };
            SettingsHelper settings = SettingsHelper.GetInstance();
            for (int i = 0; i < modes.Length; i++)
            {
                string path = "/Settings/HDPVR/" + modes[i] + "/";
                comboBoxModes[i].SelectedItem = settings.GetSetting(path + "BitrateMode", "VBR") == "CBR" ? "CBR" : "VBR";
                SetKbps(numericUpDownBitrates[i], settings.GetSetting(path + "Bitrate", 6500000));
                SetKbps(numericUpDownPeaks[i], settings.GetSetting(path + "BitratePeak", 8000000));
            }
        }

        private static void SetKbps(NumericUpDown kbps, int bitsPerSecond)
        {
            kbps.Value = Math.Max(kbps.Minimum, Math.Min(kbps.Maximum, bitsPerSecond / 1000));
        }

        /// <summary>
        /// Settings store bits per second; a peak below the bitrate is raised to it.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            SettingsHelper settings = SettingsHelper.GetInstance();
            for (int i = 0; i < modes.Length; i++)
            {
                string path = "/Settings/HDPVR/" + modes[i] + "/";
                int bitrate = (int)numericUpDownBitrates[i].Value;
                settings.SetSetting(path + "BitrateMode", (string)comboBoxModes[i].SelectedItem);
                settings.SetSetting(path + "Bitrate", bitrate * 1000);
                settings.SetSetting(path + "BitratePeak", Math.Max(bitrate, (int)numericUpDownPeaks[i].Value) * 1000);
            }
            settings.Save();
            DialogResult = DialogResult.OK;
        }
    }
}
