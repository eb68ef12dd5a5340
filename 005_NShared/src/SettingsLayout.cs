using System;
using System.Windows.Forms;

namespace NShared
{
    /// <summary>
    /// The layout of NShared's settings dialogs: labelled rows in a table, OK and Cancel below.
    /// </summary>
    internal static class SettingsLayout
    {
        public static TableLayoutPanel Table(Form form, int columns)
        {
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.StartPosition = FormStartPosition.CenterParent;
            form.AutoSize = true;
            form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            TableLayoutPanel table = new TableLayoutPanel { ColumnCount = columns, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(8) };
            form.Controls.Add(table);
            return table;
        }

        public static void AddRow(TableLayoutPanel table, string label, params Control[] controls)
        {
            table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            foreach (Control control in controls)
            {
                table.Controls.Add(control);
            }
        }

        public static void AddButtons(Form form, TableLayoutPanel table, EventHandler ok)
        {
            Button buttonOK = new Button { Text = "OK" };
            Button buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            buttonOK.Click += ok;
            FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
            buttons.Controls.Add(buttonCancel);
            buttons.Controls.Add(buttonOK);
            table.Controls.Add(buttons);
            table.SetColumnSpan(buttons, table.ColumnCount);
            form.AcceptButton = buttonOK;
            form.CancelButton = buttonCancel;
        }
    }
}
