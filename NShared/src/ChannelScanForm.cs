/*
 * Builds one drop-down per scan parameter, and Start hands the chosen values to the source to get
 * a scanner and start it. A 250 ms timer then polls that scanner for its status and its growing
 * channel list until it reports completion, which enables OK. OK merges each found channel into
 * any saved channel with the same tuning, then saves. Closing the form by any route stops the
 * timer and any running scanner.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using NUtility;

namespace NShared
{
    /// <summary>
    /// The channel scan of a recorder: its scan parameters, each a list to choose from, progress
    /// until the scan is complete and the channels found. OK saves them (a channel that already
    /// has the same tuning gets the mapping instead); Cancel stops the scan and saves nothing.
    /// </summary>
    public partial class ChannelScanForm : Form
    {
        private IChannelScannerSource source;
        private IChannelScanner scanner;
        /// <summary>
        /// The scanner's latest full channel list, replaced on every tick.
        /// </summary>
        private List<Channel> channels = new List<Channel>();
        /// <summary>
        /// Parameter name to its combo box; a repeated name replaces the earlier box here, though
        /// both stay on screen.
        /// </summary>
        private Dictionary<string, ComboBox> parameters = new Dictionary<string, ComboBox>();

        public ChannelScanForm(IChannelScannerSource source, string deviceName)
        {
            this.source = source;
            InitializeComponent();
            Text = deviceName + " Channel Scan";
            // Each parameter's name and the label it is shown with.
            foreach (KeyValuePair<string, string> parameter in source.GetChannelScannerParameters())
            {
                string name = parameter.Key;
                Label label = new Label();
                label.Text = parameter.Value + ":";
                label.AutoSize = true;
                label.Anchor = AnchorStyles.Left;
                ComboBox comboBox = new ComboBox();
                comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                comboBox.Width = 150;
                comboBox.Items.AddRange(source.GetChannelScannerParameterOptions(name).ToArray());
                // A parameter with no options has no selection, so Start passes null for it.
                if (comboBox.Items.Count > 0)
                {
                    comboBox.SelectedIndex = 0;
                }
                tableLayoutPanelParameters.Controls.Add(label);
                tableLayoutPanelParameters.Controls.Add(comboBox);
                parameters[name] = comboBox;
            }
        }

        private void buttonStart_Click(object sender, EventArgs e)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            foreach (KeyValuePair<string, ComboBox> parameter in parameters)
            {
                values[parameter.Key] = parameter.Value.SelectedItem;
            }
            string reason;
            scanner = source.GetChannelScanner(values, out reason);
            // When GetChannelScanner returns null, its reason is shown; otherwise StartScan's
            // reason is shown.
            if (scanner == null || !scanner.StartScan(out reason))
            {
                // Cleared so that closing the form does not call StopScan on a scanner that never
                // started.
                scanner = null;
                MessageBox.Show(this, reason, Text);
                return;
            }
            buttonStart.Enabled = false;
            tableLayoutPanelParameters.Enabled = false;
            timerScan.Start();
        }

        private void timerScan_Tick(object sender, EventArgs e)
        {
            // Completion is read before the channels, so the tick that sees completion still lists
            // the last channels before OK is enabled.
            bool complete = scanner.IsScanComplete();
            labelStatus.Text = scanner.GetStatusDescription();
            channels = scanner.CheckForChannels();
            // Only rows beyond the current count are added, which relies on the scanner keeping
            // earlier channels at the same indexes.
            for (int i = listViewChannels.Items.Count; i < channels.Count; i++)
            {
                ChannelMapping mapping = channels[i].Mappings[0];
                listViewChannels.Items.Add(new ListViewItem(new string[] { channels[i].Number.ToString(), channels[i].Name, mapping.ReadableSummary() }));
            }
            if (complete)
            {
                timerScan.Stop();
                buttonOK.Enabled = true;
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            List<Channel> toSave = new List<Channel>();
            foreach (Channel channel in channels)
            {
                ChannelMapping mapping = channel.Mappings[0];
                // E.g. a found channel whose tuning matches a saved channel: the saved one takes
                // the new mapping for that capture source and is saved in its place.
                Channel existing = Channel.LoadForFromTuning(mapping.tuning);
                if (existing != null)
                {
                    existing.SetChannelMapping(mapping.captureSourceOID, mapping);
                }
                toSave.Add(existing ?? channel);
            }
            Channel.SaveAll(toSave);
            // Setting DialogResult closes the dialog, so FormClosing then stops the timer and the
            // scanner.
            DialogResult = DialogResult.OK;
        }

        private void ChannelScanForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            timerScan.Stop();
            if (scanner != null)
            {
                scanner.StopScan();
            }
        }
    }
}
