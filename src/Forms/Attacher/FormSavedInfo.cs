/*
 * Dialog that lays out label and value pairs for one saved attachment in a two-column, auto-sizing
 * table, with Close and Password buttons below. The Password button is enabled only when the saved
 * info has a password, and it opens a read-only FormShowPassword on that password.
 */
using System.Windows.Forms;
using EvriLio.Accessor;
using EvriLio.Logic.Attacher;
using Microsoft.Office.Interop.Outlook;

namespace EvriLio.Forms.Attacher
{
    /// <summary>
    /// Shows where an attachment was saved: the file, its time, the number of files, and its
    /// password (through FormShowPassword).
    /// </summary>
    public class FormSavedInfo : Form
    {
        private BizLogic Logic;

        public FormSavedInfo(BizLogic logic, ItemInterfaceAccessor item, Attachment attachment, int index, SavedInfo saved_info)
        {
            Logic = logic;

            SettingRows.SetDialogStyle(Logic, this, "Saved file information");
            // GrowAndShrink sizes the window to the table, so long paths widen it rather than
            // being cut off.
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            TableLayoutPanel table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Padding = new Padding(8) };
            addRow(table, "Attachment:", attachment.FileName);
            addRow(table, "Saved file:", saved_info.FileName);
            addRow(table, "Saved time:", saved_info.LastWriteTime.ToString());
            addRow(table, "File count:", saved_info.FileCount.ToString());

            // RightToLeft flow puts Close at the right edge and Password to its left.
            FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            Button buttonClose = new Button { Text = Logic.tr("Close"), DialogResult = DialogResult.Cancel };
            Button buttonPassword = new Button { Text = Logic.tr("Password..."), AutoSize = true, Enabled = saved_info.hasPassword() };
            buttonPassword.Click += (s, e) => new FormShowPassword(Logic, saved_info.Password, false).ShowDialog(this);
            buttons.Controls.AddRange(new Control[] { buttonClose, buttonPassword });
            table.Controls.Add(buttons);
            // The button panel spans both columns, so it takes a row of its own under the pairs.
            table.SetColumnSpan(buttons, 2);

            Controls.Add(table);
            CancelButton = buttonClose;
        }

        private void addRow(TableLayoutPanel table, string label, string value)
        {
            // Controls added to a two-column table fill left then right, so each call yields one
            // row; a null value shows as empty.
            table.Controls.Add(new Label { Text = Logic.tr(label), AutoSize = true });
            table.Controls.Add(new Label { Text = value ?? "", AutoSize = true });
        }
    }
}
