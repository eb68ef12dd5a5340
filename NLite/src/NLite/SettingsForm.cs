using System.Windows.Forms;

namespace NLite
{
    /// <summary>
    /// The Settings… dialog of the system menu. NLite keeps no settings of its own yet
    /// (Properties.Settings is empty), so the dialog only confirms and closes.
    /// </summary>
    public partial class SettingsForm : Form
    {
        public SettingsForm()
        {
            InitializeComponent();
        }
    }
}
