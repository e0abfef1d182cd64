/*
 * Builds the dialog for the password-sending settings. It copies the global and local sections it
 * is given and lays out one SettingRows row per setting, each bound to a copy by property name.
 * Edits land in GToSendPassword and LToSendPassword, which the caller reads after the dialog
 * closes. When locked is true, a header says so and the four global rows get the locked flag; no
 * local row receives it.
 */
using System.Windows.Forms;
using GlobalToSend = EvriLio.Settings.Attacher.Global.SecToSendPassword;
using LocalToSend = EvriLio.Settings.Attacher.Local.SecToSendPassword;


namespace EvriLio.Forms.Attacher
{
    /// <summary>
    /// パスワードの送付設定
    /// </summary>
    public class FormToSendPassword : Form
    {

        /// <summary>編集したグローバル設定（渡されたもののコピー）</summary>
        public GlobalToSend GToSendPassword { get; private set; }

        /// <summary>編集したローカル設定（渡されたもののコピー）</summary>
        public LocalToSend LToSendPassword { get; private set; }

        /// <summary>
        /// The global values are shown read-only when locked. In the format text,
        /// LocalToSend.PasswordPlaceholder stands for the password.
        /// </summary>
        public FormToSendPassword(BizLogic logic, Sealed.ELicenseType run_type, bool locked,
            GlobalToSend global_to_send, LocalToSend local_to_send)
        {
            // The copies must exist before any row is added, because every row below binds to
            // these properties rather than to the arguments.
            GToSendPassword = new GlobalToSend(global_to_send);
            LToSendPassword = new LocalToSend(local_to_send);

            var rows = new SettingRows(logic, this, "Sending passwords");
            if (locked)
            {
                rows.AddHeader("These settings are locked");
            }
            rows.Add(GToSendPassword, nameof(GlobalToSend.NextMail), "Make a password mail after sending", locked);
            rows.Add(GToSendPassword, nameof(GlobalToSend.InsertPasswordType), "Insert the password as", locked);
            rows.Add(GToSendPassword, nameof(GlobalToSend.NotifyFullPassword), "Notify the full password", locked);
            rows.Add(GToSendPassword, nameof(GlobalToSend.AutoExtract), "Extract automatically", locked);
            rows.AddHeader("Password mail");
            rows.Add(LToSendPassword, nameof(LocalToSend.Subject), "Subject", false, false);
            // The label shows the placeholder token itself, so the user sees exactly what to type
            // in the format.
            rows.Add(LToSendPassword, nameof(LocalToSend.InsertFormat), "Format (" + LocalToSend.PasswordPlaceholder + " is the password)");
            rows.Add(LToSendPassword, nameof(LocalToSend.Signature), "Signature");
            rows.Add(LToSendPassword, nameof(LocalToSend.InsertPasswordPosition), "Position with a signature");
            // nameof binds to the property as it is spelled, so the row still works if the
            // property is renamed through refactoring.
            rows.Add(LToSendPassword, nameof(LocalToSend.InsertPasswordNoSigunature), "Position without a signature");
            rows.Add(LToSendPassword, nameof(LocalToSend.PictureFileName), "Picture file name");
            rows.Add(LToSendPassword, nameof(LocalToSend.Font), "Font");
            rows.Add(LToSendPassword, nameof(LocalToSend.Point), "Size");
            rows.Add(LToSendPassword, nameof(LocalToSend.Bold), "Bold");
            rows.Add(LToSendPassword, nameof(LocalToSend.Italic), "Italic");
            rows.Add(LToSendPassword, nameof(LocalToSend.AutoSend), "Send the password mail automatically");
            rows.Add(LToSendPassword, nameof(LocalToSend.DelayPasswordMailPerMB), "Delay per MB (seconds)");
        }
    }
}
