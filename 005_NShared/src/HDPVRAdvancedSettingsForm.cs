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
    public class HDPVRAdvancedSettingsForm : Form
    {
        private static readonly string[] modes = { "Mode1080i", "Mode720p", "ModeSD" };
        private ComboBox[] comboBoxModes = new ComboBox[modes.Length];
        private NumericUpDown[] numericUpDownBitrates = new NumericUpDown[modes.Length];
        private NumericUpDown[] numericUpDownPeaks = new NumericUpDown[modes.Length];

        public HDPVRAdvancedSettingsForm()
        {
            Text = "HD PVR Advanced Settings";
            SettingsHelper settings = SettingsHelper.GetInstance();
            TableLayoutPanel table = SettingsLayout.Table(this, 4);
            SettingsLayout.AddRow(table, "", new Label { Text = "Mode", AutoSize = true }, new Label { Text = "Bitrate (kbps)", AutoSize = true }, new Label { Text = "Peak (kbps)", AutoSize = true });
            for (int i = 0; i < modes.Length; i++)
            {
                string path = "/Settings/HDPVR/" + modes[i] + "/";
                comboBoxModes[i] = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 60 };
                comboBoxModes[i].Items.AddRange(new object[] { "VBR", "CBR" });
                comboBoxModes[i].SelectedItem = settings.GetSetting(path + "BitrateMode", "VBR") == "CBR" ? "CBR" : "VBR";
                numericUpDownBitrates[i] = Kbps(settings.GetSetting(path + "Bitrate", 6500000));
                numericUpDownPeaks[i] = Kbps(settings.GetSetting(path + "BitratePeak", 8000000));
                SettingsLayout.AddRow(table, modes[i].Substring(4) + ":", comboBoxModes[i], numericUpDownBitrates[i], numericUpDownPeaks[i]);
            }
            SettingsLayout.AddButtons(this, table, buttonOK_Click);
        }

        private static NumericUpDown Kbps(int bitsPerSecond)
        {
            NumericUpDown kbps = new NumericUpDown { Minimum = 500, Maximum = 60000, Increment = 100, Width = 80 };
            kbps.Value = Math.Max(kbps.Minimum, Math.Min(kbps.Maximum, bitsPerSecond / 1000));
            return kbps;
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
