/*
 * Dialog that edits password generation through rows that a SettingRows builds on this form. The
 * generation rules go to a copy of the global settings and are read-only when locked, while
 * clipboard and masking go to a copy of the local settings and stay editable. CheckValues is
 * handed to the rows as their Validate callback and reads the global copy the rows edit.
 */
using System.Windows.Forms;
using GlobalMaking = EvriLio.Settings.Attacher.Global.SecMakingPassword;
using LocalMaking = EvriLio.Settings.Attacher.Local.SecMakingPassword;


namespace EvriLio.Forms.Attacher
{
    /// <summary>
    /// パスワードの作成設定
    /// </summary>
    public class FormMakingPassword : Form
    {
        private BizLogic Logic;

        /// <summary>編集したグローバル設定（渡されたもののコピー）</summary>
        public GlobalMaking GMakingPassword { get; private set; }

        /// <summary>編集したローカル設定（渡されたもののコピー）</summary>
        public LocalMaking LMakingPassword { get; private set; }

        /// <summary>
        /// The global values are shown read-only when locked. OK is refused while the lengths or
        /// the template are invalid.
        /// </summary>
        public FormMakingPassword(BizLogic logic, Sealed.ELicenseType run_type, bool locked,
            GlobalMaking global_making, LocalMaking local_making)
        {
            Logic = logic;
            GMakingPassword = new GlobalMaking(global_making);
            LMakingPassword = new LocalMaking(local_making);

            var rows = new SettingRows(logic, this, "Making passwords");
            if (locked)
            {
                rows.AddHeader("These settings are locked");
            }
            rows.Add(GMakingPassword, nameof(GlobalMaking.AutoGenerate), "Generate passwords automatically", locked);
            rows.Add(GMakingPassword, nameof(GlobalMaking.Template), "Template", locked);
            rows.Add(GMakingPassword, nameof(GlobalMaking.MinCharacters), "Minimum characters", locked);
            rows.Add(GMakingPassword, nameof(GlobalMaking.MaxCharacters), "Maximum characters", locked);
            rows.Add(GMakingPassword, nameof(GlobalMaking.UseAlphabets), "Use letters", locked);
            rows.Add(GMakingPassword, nameof(GlobalMaking.UseDigits), "Use digits", locked);
            rows.Add(GMakingPassword, nameof(GlobalMaking.UseSymbols), "Use symbols", locked);
            rows.Add(GMakingPassword, nameof(GlobalMaking.NeedMixed), "Mix the character types", locked);
            rows.Add(GMakingPassword, nameof(GlobalMaking.ConfirmPassword), "Confirm the password", locked);
            rows.Add(LMakingPassword, nameof(LocalMaking.CopyToClipboard), "Copy the password to the clipboard");
            rows.Add(LMakingPassword, nameof(LocalMaking.MaskPassword), "Mask the password");
            rows.Validate = CheckValues;
        }

        private bool CheckValues()
        {
            // msg stays null while every check passes, and a non-null msg is what makes the method
            // return false; only the first failing check is reported.
            string msg = null;
            // The minimum must be at least 1 and the maximum not below it: 8 and 6 fails, 0 and 6
            // fails, 6 and 6 passes.
            if (GMakingPassword.MinCharacters.Value < 1 || GMakingPassword.MaxCharacters.Value < GMakingPassword.MinCharacters.Value)
            {
                msg = Logic.tr("Invalid password length");
            }
            else if (!(GMakingPassword.UseAlphabets.Value || GMakingPassword.UseDigits.Value || GMakingPassword.UseSymbols.Value))
            {
                // Reached only when the lengths are valid; with letters, digits and symbols all
                // off there is nothing to build a password from.
                msg = Logic.tr("No character types selected");
            }
            else if (!Logic.checkTemplate(GMakingPassword.Template.Value))
            {
                // The template is checked even when automatic generation is off.
                msg = Logic.tr("Invalid template");
            }
            if (msg != null)
            {
                // The warning is owned by this dialog, so it stays above it.
                MessageBox.Show(this, msg, Logic.tr("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }
    }
}
