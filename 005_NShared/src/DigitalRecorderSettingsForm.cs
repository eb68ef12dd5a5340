using System;
using System.Windows.Forms;

namespace NShared
{
    /// <summary>
    /// The settings of a digital recorder: common interface, DiSEqC and the four LNBs. OK puts
    /// them into the recorder; the caller saves its capture source.
    /// </summary>
    public class DigitalRecorderSettingsForm : Form
    {
        private DigitalRecorder recorder;
        private TextBox textBoxCommonInterface = new TextBox();
        private NumericUpDown numericUpDownInstances = new NumericUpDown();
        private TextBox textBoxIniFile = new TextBox();
        private TextBox textBoxDiSEqC = new TextBox();
        private TextBox[] textBoxLNBs = { new TextBox(), new TextBox(), new TextBox(), new TextBox() };

        public DigitalRecorderSettingsForm(DigitalRecorder recorder)
        {
            this.recorder = recorder;
            Text = recorder.DeviceStandard + " Settings";
            textBoxCommonInterface.Text = recorder.CommonInterface;
            numericUpDownInstances.Value = recorder.CommonInterfaceInstances;
            textBoxIniFile.Text = recorder.IniFile;
            textBoxDiSEqC.Text = recorder.DiSEqC;

            TableLayoutPanel table = SettingsLayout.Table(this, 2);
            SettingsLayout.AddRow(table, "Common Interface:", textBoxCommonInterface);
            SettingsLayout.AddRow(table, "Common Interface Instances:", numericUpDownInstances);
            SettingsLayout.AddRow(table, "INI File:", textBoxIniFile);
            SettingsLayout.AddRow(table, "DiSEqC:", textBoxDiSEqC);
            for (int i = 0; i < textBoxLNBs.Length; i++)
            {
                textBoxLNBs[i].Text = recorder.LNBs[i];
                SettingsLayout.AddRow(table, "LNB " + (i + 1) + ":", textBoxLNBs[i]);
            }
            SettingsLayout.AddButtons(this, table, buttonOK_Click);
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
    }
}
