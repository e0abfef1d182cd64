/*
 * Dialog that edits the archive settings of attachments through rows that a SettingRows builds on
 * this form, bound to a copy of the global attachment settings. When locked, a header row comes
 * first and every global row is passed the locked flag, so the values are shown but not edited.
 */
using System.Windows.Forms;
using GlobalAttachment = EvriLio.Settings.Attacher.Global.SecAttachment;
using LocalAttachment = EvriLio.Settings.Attacher.Local.SecAttachment;


namespace EvriLio.Forms.Attacher
{
    /// <summary>
    /// 添付ファイルの圧縮設定
    /// </summary>
    public class FormAttachmentSettings : Form
    {

        /// <summary>編集したグローバル設定（渡されたもののコピー）</summary>
        public GlobalAttachment GAttachmentSetting { get; private set; }

        /// <summary>編集したローカル設定（渡されたもののコピー）</summary>
        public LocalAttachment LAttachmentSetting { get; private set; }

        /// <summary>
        /// The global values are shown read-only when locked.
        /// </summary>
        public FormAttachmentSettings(BizLogic logic, Sealed.ELicenseType run_type, bool locked,
            GlobalAttachment global_attachment, LocalAttachment local_attachment)
        {
            // Copies are made before any row is added, so the rows bind to them and the caller's
            // objects change only if the caller takes these copies back.
            GAttachmentSetting = new GlobalAttachment(global_attachment);
            LAttachmentSetting = new LocalAttachment(local_attachment);

            var rows = new SettingRows(logic, this, "Attachment settings");
            if (locked)
            {
                rows.AddHeader("These settings are locked");
            }
            rows.Add(GAttachmentSetting, nameof(GlobalAttachment.ArchiveType), "Archive type", locked);
            rows.Add(GAttachmentSetting, nameof(GlobalAttachment.CtrlBehavior), "With the Ctrl key", locked);
            rows.Add(GAttachmentSetting, nameof(GlobalAttachment.ConfirmEverytime), "Confirm every time", locked);
            rows.Add(GAttachmentSetting, nameof(GlobalAttachment.ChangeFileExtension), "Change the archive's file extension", locked);
            rows.Add(GAttachmentSetting, nameof(GlobalAttachment.FileExtension), "File extension", locked);
        }
    }
}
