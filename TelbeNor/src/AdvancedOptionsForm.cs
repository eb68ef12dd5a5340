using System;
using System.IO;
using System.Windows.Forms;
using NUtility;

namespace TelbeNor
{
    /// <summary>
    /// Offered in place of the export entries when no converter is found: tells where TelbeNor
    /// looks for it.
    /// </summary>
    public partial class AdvancedOptionsForm : Form
    {
        public AdvancedOptionsForm()
        {
            InitializeComponent();
            labelFolder.Text = Path.Combine(SettingsHelper.GetInstance().GetDataDirectory(), "3rd Party");
        }
    }
}
