using System;
using System.Windows.Forms;

namespace TelbeNor
{
    /// <summary>
    /// Asks for a recording's new name, without folder or extension; on OK the name is in
    /// targetName.
    /// </summary>
    public partial class RenameForm : Form
    {
        public String targetName;

        public RenameForm(String name)
        {
            InitializeComponent();
            textBoxName.Text = name;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            targetName = textBoxName.Text;
        }
    }
}
