/*
 * Adds to the base folder-property form a save-folder text box with a Browse button and a
 * keep-folder check box, both pre-filled from the base's FolderProperty. SaveValues writes both
 * values back and never refuses.
 */
using System.Windows.Forms;
using EvriLio.Logic.Attacher;

namespace EvriLio.Forms.Attacher
{
    /// <summary>
    /// The folder definition for saving attachments of mails of this folder: the folder they are
    /// saved to, and whether it is kept (not changed by later saves).
    /// </summary>
    public class FormFolderAttachProperty : FormFolderProperty
    {
        private TextBox textPreviousFolder;
        private CheckBox checkKeepFolder;

        public FormFolderAttachProperty(BizLogic logic, Sealed.ELicenseType run_type, bool locked,
            string folder_path, string account_name, FolderProperty folder_property, bool is_inherited)
            : base(logic, run_type, locked, folder_path, account_name, folder_property, is_inherited, "Folder attachment definition")
        {
            textPreviousFolder = AddLabeled("Save folder:", new TextBox { Text = FolderProperty.PreviousFolder, Width = 260 });
            Button buttonBrowse = new Button { Text = Logic.tr("Browse...") };
            buttonBrowse.Click += (s, e) =>
            {
                // The browser opens at the folder currently typed, and only a confirmed choice
                // replaces the text.
                using (FolderBrowserDialog dialog = new FolderBrowserDialog { SelectedPath = textPreviousFolder.Text, ShowNewFolderButton = true })
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        textPreviousFolder.Text = dialog.SelectedPath;
                    }
                }
            };
            // The Browse button goes straight into the base's Body panel rather than through
            // AddLabeled.
            Body.Controls.Add(buttonBrowse);
            checkKeepFolder = AddCheck("Keep this folder", FolderProperty.KeepFolder);
        }

        protected override bool SaveValues()
        {
            // Surrounding spaces are removed, and an empty box is stored as an empty path.
            FolderProperty.PreviousFolder = textPreviousFolder.Text.Trim();
            FolderProperty.KeepFolder = checkKeepFolder.Checked;
            return true;
        }
    }
}
