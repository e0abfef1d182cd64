/*
 * Dialog that edits attacher options on copies of the three settings objects it receives, which
 * the caller reads back from the properties. A SettingRows built on this form supplies the rows,
 * and here it gets a single row bound to the local UseDropTargetWindow flag.
 */
using System.Windows.Forms;
using GlobalOption = EvriLio.Settings.Attacher.Global.SecAttacherOption;
using LocalOption = EvriLio.Settings.Attacher.Local.SecAttacherOption;
using LocalAttachment = EvriLio.Settings.Attacher.Local.SecAttachment;


namespace EvriLio.Forms.Attacher
{
    /// <summary>
    /// 添付ファイル機能のオプション
    /// </summary>
    public class FormAttacherOptions : Form
    {

        /// <summary>編集したグローバル設定（渡されたもののコピー）</summary>
        public GlobalOption GOption { get; private set; }

        /// <summary>編集したローカル設定（渡されたもののコピー）</summary>
        public LocalOption LOption { get; private set; }

        /// <summary>編集したローカルの添付設定（渡されたもののコピー）</summary>
        public LocalAttachment LAttachmentSetting { get; private set; }

        public FormAttacherOptions(BizLogic logic, Sealed.ELicenseType run_type, bool locked,
            GlobalOption global_option, LocalOption local_option, LocalAttachment local_attachment)
        {
            // Copies are taken before the rows are built, so the rows bind to the copies and not
            // to the caller's objects.
            GOption = new GlobalOption(global_option);
            LOption = new LocalOption(local_option);
            LAttachmentSetting = new LocalAttachment(local_attachment);

            var rows = new SettingRows(logic, this, "Attacher options");
            rows.Add(LOption, nameof(LocalOption.UseDropTargetWindow), "Show the drop window on new mails");
        }
    }
}
