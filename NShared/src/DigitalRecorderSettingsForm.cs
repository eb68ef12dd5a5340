using System;
using System.Windows.Forms;

namespace NShared
{
    /// <summary>
    /// The settings of a digital recorder: common interface, DiSEqC and the four LNBs, and its
    /// channel scan. OK puts them into the recorder; the caller saves its capture source.
    /// </summary>
    public partial class DigitalRecorderSettingsForm : Form
    {
        private DigitalRecorder recorder;
        private TextBox[] textBoxLNBs;

        public DigitalRecorderSettingsForm(DigitalRecorder recorder)
        {
            InitializeComponent();
            this.recorder = recorder;
            textBoxLNBs = new TextBox[] { textBoxLNB1, textBoxLNB2, textBoxLNB3, textBoxLNB4 };
            Text = recorder.DeviceStandard + " Settings";
            textBoxCommonInterface.Text = recorder.CommonInterface;
            numericUpDownInstances.Value = recorder.CommonInterfaceInstances;
            textBoxIniFile.Text = recorder.IniFile;
            textBoxDiSEqC.Text = recorder.DiSEqC;
            for (int i = 0; i < textBoxLNBs.Length; i++)
            {
                textBoxLNBs[i].Text = recorder.LNBs[i];
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            recorder.CommonInterface = textBoxCommonInterface.Text;
            recorder.CommonInterfaceInstances = (int)numericUpDownInstances.Value;
            recorder.IniFile = textBoxIniFile.Text;
            recorder.DiSEqC = textBoxDiSEqC.Text;
            for (int i = 0; i < textBoxLNBs.Length; i++)
            {
                recorder.LNBs[i] = textBoxLNBs[i].Text;
            }
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Keeping the channels a scan found keeps these settings too.
        /// </summary>
        private void buttonScan_Click(object sender, EventArgs e)
        {
            if (recorder.GetScanningForm().ShowDialog(this) == DialogResult.OK)
            {
                buttonOK_Click(sender, e);
            }
        }
    }
}
