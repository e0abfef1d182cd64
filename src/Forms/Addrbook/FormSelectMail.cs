using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SsOutlook;

namespace EvriLio.Forms.Addrbook
{
    /// <summary>
    /// Picks one of a mail's addresses to make a contact from.
    /// </summary>
    public class FormSelectMail : Form
    {
        private BizLogic Logic;
        private ListBox listAddresses;

        /// <summary>
        /// Index in the list given to the constructor, -1 for none.
        /// </summary>
        public int SelectedIndex { get { return listAddresses.SelectedIndex; } }

        public FormSelectMail(BizLogic logic, List<ContactDetail> list)
        {
            Logic = logic;

            Text = Logic.tr("Select mail address");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(400, 250);

            listAddresses = new ListBox { Location = new Point(10, 10), Size = new Size(380, 195), IntegralHeight = false };
            foreach (ContactDetail detail in list)
            {
                listAddresses.Items.Add(string.IsNullOrEmpty(detail.Name) || detail.Name == detail.Mail
                    ? detail.Mail : detail.Name + " <" + detail.Mail + ">");
            }
            Button buttonOk = new Button { Text = Logic.tr("OK"), Location = new Point(234, 215), Width = 75, DialogResult = DialogResult.OK };
            Button buttonCancel = new Button { Text = Logic.tr("Cancel"), Location = new Point(315, 215), Width = 75, DialogResult = DialogResult.Cancel };
            listAddresses.SelectedIndexChanged += (s, e) => buttonOk.Enabled = 0 <= listAddresses.SelectedIndex;
            listAddresses.DoubleClick += (s, e) =>
            {
                if (0 <= listAddresses.SelectedIndex)
                {
                    DialogResult = DialogResult.OK;
                }
            };
            Controls.AddRange(new Control[] { listAddresses, buttonOk, buttonCancel });
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            if (0 < listAddresses.Items.Count)
            {
                listAddresses.SelectedIndex = 0;
            }
            buttonOk.Enabled = 0 <= listAddresses.SelectedIndex;
        }
    }
}
