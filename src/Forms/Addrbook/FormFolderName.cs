using System.Drawing;
using System.Windows.Forms;

namespace EvriLio.Forms.Addrbook
{
    /// <summary>
    /// Asks for a name (of a folder or an address group).
    /// </summary>
    public class FormFolderName : Form
    {
        private BizLogic Logic;
        private TextBox textName;
        private Button buttonOk;

        /// <summary>
        /// The name entered, trimmed.
        /// </summary>
        public string EditValue { get { return textName.Text.Trim(); } }

        public FormFolderName(BizLogic logic, Sealed.ELicenseType run_type, string title, string label, string initial)
        {
            Logic = logic;

            Text = Logic.tr(title);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 90);

            Label labelName = new Label { Text = Logic.tr(label), Location = new Point(10, 14), AutoSize = true };
            textName = new TextBox { Text = initial ?? "", Location = new Point(120, 10), Width = 230 };
            textName.TextChanged += (s, e) => updateButtons();
            buttonOk = new Button { Text = Logic.tr("OK"), Location = new Point(194, 55), Width = 75, DialogResult = DialogResult.OK };
            Button buttonCancel = new Button { Text = Logic.tr("Cancel"), Location = new Point(275, 55), Width = 75, DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { labelName, textName, buttonOk, buttonCancel });
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            updateButtons();
        }

        /// <summary>
        /// OK needs a name.
        /// </summary>
        private void updateButtons()
        {
            buttonOk.Enabled = 0 < EditValue.Length;
        }
    }
}
