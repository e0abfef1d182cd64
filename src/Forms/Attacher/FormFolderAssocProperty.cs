/*
 * Adds the sending-related controls for one folder to the base folder-property form, each
 * pre-filled from the FolderProperty the base holds. SaveValues overrides the base's save step: it
 * refuses an invalid password template when automatic generation is on, and otherwise copies every
 * control back into that same FolderProperty object.
 */
using System;
using System.Windows.Forms;
using EvriLio.Logic.Attacher;
using EvriLio.Settings.Attacher.Global;

namespace EvriLio.Forms.Attacher
{
    /// <summary>
    /// The folder definition for sending: how attachments of mails of this folder are archived,
    /// how the password is made and how it is sent.
    /// </summary>
    public class FormFolderAssocProperty : FormFolderProperty
    {
        private ComboBox comboArchiveType;
        private CheckBox checkConfirmEverytime;
        private CheckBox checkChangeFileExtension;
        private TextBox textFileExtension;
        private CheckBox checkAutoGenerate;
        private TextBox textTemplate;
        private CheckBox checkConfirmPassword;
        private ComboBox comboInsertPasswordType;
        private CheckBox checkNextMail;
        private CheckBox checkNotifyFullPassword;
        private CheckBox checkAutoSend;
        private NumericUpDown numericDelay;
        private CheckBox checkAutoExtract;

        public FormFolderAssocProperty(BizLogic logic, Sealed.ELicenseType run_type, bool locked,
            string folder_path, string account_name, FolderProperty folder_property, bool is_inherited)
            : base(logic, run_type, locked, folder_path, account_name, folder_property, is_inherited, "Folder definition")
        {
            // p is a local alias for the base's FolderProperty, and each control starts from its
            // current value.
            FolderProperty p = FolderProperty;
            comboArchiveType = AddEnumCombo("Archive type:", p.ArchiveType);
            checkConfirmEverytime = AddCheck("Confirm every time", p.ConfirmEverytime);
            checkChangeFileExtension = AddCheck("Change the file extension", p.ChangeFileExtension);
            textFileExtension = AddLabeled("File extension:", new TextBox { Text = p.FileExtension, Width = 100 });
            checkAutoGenerate = AddCheck("Generate the password automatically", p.AutoGenerate);
            textTemplate = AddLabeled("Password template:", new TextBox { Text = p.MakingTemplate, Width = 200 });
            checkConfirmPassword = AddCheck("Confirm the password", p.ConfirmPassword);
            comboInsertPasswordType = AddEnumCombo("Send the password:", p.InsertPasswordType);
            checkNextMail = AddCheck("Send the password in a next mail", p.NextMail);
            checkNotifyFullPassword = AddCheck("Notify the full password", p.NotifyFullPassword);
            checkAutoSend = AddCheck("Send the password mail automatically", p.AutoSend);
            // The stored delay is clamped to 0..3600 first because NumericUpDown throws when Value
            // lies outside Minimum and Maximum: a stored 5000 shows as 3600, and a stored -5 shows
            // as 0.
            numericDelay = AddLabeled("Delay of the password mail per MB (s):", new NumericUpDown { Minimum = 0, Maximum = 3600, Value = Math.Max(0, Math.Min(3600, p.DelayPasswordMailPerMB)), Width = 80 });
            checkAutoExtract = AddCheck("Recipient extracts automatically", p.AutoExtract);
        }

        protected override bool SaveValues()
        {
            // The template is checked only when passwords are generated automatically; returning
            // false before any assignment leaves FolderProperty untouched.
            if (checkAutoGenerate.Checked && !Logic.checkTemplate(textTemplate.Text))
            {
                MessageBox.Show(Logic.tr("Invalid password template"), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            FolderProperty p = FolderProperty;
            // Relies on the combo holding EArchiveType values as its items, since SelectedItem is
            // unboxed directly.
            p.ArchiveType = (EArchiveType)comboArchiveType.SelectedItem;
            p.ConfirmEverytime = checkConfirmEverytime.Checked;
            p.ChangeFileExtension = checkChangeFileExtension.Checked;
            // The extension is trimmed, while the template below is stored as typed, spaces
            // included.
            p.FileExtension = textFileExtension.Text.Trim();
            p.AutoGenerate = checkAutoGenerate.Checked;
            p.MakingTemplate = textTemplate.Text;
            p.ConfirmPassword = checkConfirmPassword.Checked;
            p.InsertPasswordType = (SecToSendPassword.EInsertPasswordType)comboInsertPasswordType.SelectedItem;
            p.NextMail = checkNextMail.Checked;
            p.NotifyFullPassword = checkNotifyFullPassword.Checked;
            p.AutoSend = checkAutoSend.Checked;
            // The control has no decimal places and stays within 0..3600, so the int cast keeps
            // the value exactly.
            p.DelayPasswordMailPerMB = (int)numericDelay.Value;
            p.AutoExtract = checkAutoExtract.Checked;
            return true;
        }
    }
}
