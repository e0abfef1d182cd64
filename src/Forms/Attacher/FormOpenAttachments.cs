/*
 * Dialog listing the given names in their order, so SelectedIndex maps back to the position in
 * attach_files; FormSelectMail reuses it for mail addresses.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace EvriLio.Forms.Attacher
{
    /// <summary>
    /// Lets the user choose one of a mail's attachments; SelectedIndex is 0-based.
    /// </summary>
    public class FormOpenAttachments : Form
    {
        private BizLogic Logic;
        private ListBox listAttachments;

        public int SelectedIndex { get { return listAttachments.SelectedIndex; } }

        public FormOpenAttachments(BizLogic logic, List<string> attach_files)
        {
            Logic = logic;

            SettingRows.SetDialogStyle(Logic, this, "Attachments");
            ClientSize = new Size(360, 240);

            listAttachments = new ListBox { Location = new Point(10, 10), Size = new Size(340, 186), IntegralHeight = false };
            foreach (string name in attach_files)
            {
                listAttachments.Items.Add(name);
            }
            if (listAttachments.Items.Count > 0)
            {
                // Preselecting the first row lets OK return 0 without a click.
                listAttachments.SelectedIndex = 0;
            }
            // A double-click closes with OK only when a row is selected.
            listAttachments.DoubleClick += (s, e) => { if (SelectedIndex >= 0) { DialogResult = DialogResult.OK; Close(); } };

            // OK closes through its DialogResult even with an empty list, so a caller can get OK
            // with SelectedIndex -1 and must check it.
            Button buttonOk = new Button { Text = Logic.tr("OK"), Location = new Point(194, 206), Width = 75, DialogResult = DialogResult.OK };
            Button buttonCancel = new Button { Text = Logic.tr("Cancel"), Location = new Point(275, 206), Width = 75, DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { listAttachments, buttonOk, buttonCancel });
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
        }
    }
}
