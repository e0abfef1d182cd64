/*
 * Shows a small fixed layout with one label, one text box and OK and Cancel buttons, with every
 * caption passed through Logic.tr. After the dialog closes, the caller reads Word, which returns
 * the box's current text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace EvriLio.Forms.Common
{
    /// <summary>
    /// Asks for one line of text.
    /// </summary>
    public class FormSingleEdit : Form
    {
        private BizLogic Logic;
        private TextBox textWord;

        /// <summary>
        /// The text entered.
        /// </summary>
        public string Word { get { return textWord.Text; } }

        /// <param name="word">The text the box starts with.</param>
        public FormSingleEdit(BizLogic logic, string title, string label, string word, string note)
        {
            Logic = logic;

            SettingRows.SetDialogStyle(Logic, this, title);
            // The layout below is placed for this area: the Cancel button spans x 275 to 350,
            // leaving a 10-pixel margin on a 360-wide client.
            ClientSize = new Size(360, 110);

            Label labelWord = new Label { Text = Logic.tr(label), Location = new Point(10, 14), AutoSize = true };
            textWord = new TextBox { Text = word ?? "", Location = new Point(120, 10), Width = 230 };
            Button buttonOk = new Button { Text = Logic.tr("OK"), Location = new Point(194, 75), Width = 75, DialogResult = DialogResult.OK };
            Button buttonCancel = new Button { Text = Logic.tr("Cancel"), Location = new Point(275, 75), Width = 75, DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { labelWord, textWord, buttonOk, buttonCancel });
            // Enter and Esc trigger these buttons, and their DialogResult values close a modal
            // dialog.
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
        }
    }
}
