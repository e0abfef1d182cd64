/*
 * Dialog with a single password box that is read-only unless editable, a Show check box that
 * toggles masking, a Copy button and OK. In editable mode a Cancel button is added and OK refuses
 * an empty box. Otherwise OK takes Cancel's place and Escape also runs it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvriLio.Forms.Attacher
{
    /// <summary>
    /// Shows a password; when editable, the user may type or change it (OK/Cancel).
    /// </summary>
    public class FormShowPassword : Form
    {
        private BizLogic Logic;
        private TextBox textPassword;
        private CheckBox checkShow;
        private bool Editable;

        /// <summary>
        /// The password in the box (read it after OK).
        /// </summary>
        public string Password { get { return textPassword.Text; } }

        /// <summary>
        /// Masks the password (the "Show" box unmasks it).
        /// </summary>
        public bool MaskPassword
        {
            get { return textPassword.UseSystemPasswordChar; }
            // Setting the check box raises its CheckedChanged, which sets masking to the same
            // value again, so the box and the masking stay in step.
            set { textPassword.UseSystemPasswordChar = value; checkShow.Checked = !value; }
        }

        public FormShowPassword(BizLogic logic, string password, bool editable)
        {
            Logic = logic;
            Editable = editable;

            SettingRows.SetDialogStyle(Logic, this, "Password");
            ClientSize = new Size(360, 110);

            Label label = new Label { Text = Logic.tr(editable ? "Enter the password:" : "Password:"), Location = new Point(10, 12), AutoSize = true };
            textPassword = new TextBox { Location = new Point(10, 32), Width = 340, Text = password ?? "", ReadOnly = !editable };
            // Starting checked leaves the password visible until MaskPassword is set.
            checkShow = new CheckBox { Text = Logic.tr("Show"), Location = new Point(10, 64), AutoSize = true, Checked = true };
            checkShow.CheckedChanged += (s, e) => textPassword.UseSystemPasswordChar = !checkShow.Checked;
            Button buttonCopy = new Button { Text = Logic.tr("Copy"), Location = new Point(100, 74), Width = 80 };
            // Clipboard.SetText throws on an empty string, hence the length test.
            buttonCopy.Click += (s, e) => { if (textPassword.Text.Length > 0) Clipboard.SetText(textPassword.Text); };
            Button buttonOk = new Button { Text = Logic.tr("OK"), Location = new Point(190, 74), Width = 75 };
            buttonOk.Click += buttonOk_Click;
            Controls.AddRange(new Control[] { label, textPassword, checkShow, buttonCopy, buttonOk });
            AcceptButton = buttonOk;
            if (editable)
            {
                Button buttonCancel = new Button { Text = Logic.tr("Cancel"), Location = new Point(275, 74), Width = 75, DialogResult = DialogResult.Cancel };
                Controls.Add(buttonCancel);
                CancelButton = buttonCancel;
            }
            else
            {
                buttonOk.Location = new Point(275, 74);
                // With no Cancel button, Escape clicks OK, which closes with DialogResult.OK
                // because the empty-box check applies only when editable.
                CancelButton = buttonOk;
            }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // Only an editable dialog demands a password; a read-only one closes even when the box
            // is empty.
            if (Editable && textPassword.Text.Length == 0)
            {
                MessageBox.Show(Logic.tr("Enter the password."), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
