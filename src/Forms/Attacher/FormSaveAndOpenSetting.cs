/*
 * Dialog that edits saving and opening of attachments on copies of the settings it receives. Its
 * three rows, built by a SettingRows on this form, all bind to the local copy, and none of them is
 * given the locked flag.
 */
using System.Windows.Forms;
using GlobalOption = EvriLio.Settings.Attacher.Global.SecAttacherOption;
using LocalOption = EvriLio.Settings.Attacher.Local.SecAttacherOption;


namespace EvriLio.Forms.Attacher
{
    /// <summary>
    /// 添付ファイルの保存と開く設定
    /// </summary>
    public class FormSaveAndOpenSetting : Form
    {

        /// <summary>編集したグローバル設定（渡されたもののコピー）</summary>
        public GlobalOption GAttacherOption { get; private set; }

        /// <summary>編集したローカル設定（渡されたもののコピー）</summary>
        public LocalOption LAttacherOption { get; private set; }

        public FormSaveAndOpenSetting(BizLogic logic, Sealed.ELicenseType run_type, bool locked,
            GlobalOption global_option, LocalOption local_option)
        {
            // Copies are made before the rows bind to them, leaving the caller's objects as they
            // were.
            GAttacherOption = new GlobalOption(global_option);
            LAttacherOption = new LocalOption(local_option);

            var rows = new SettingRows(logic, this, "Save and open attachments");
            rows.Add(LAttacherOption, nameof(LocalOption.AttachSaveFolder), "Save folder");
            rows.Add(LAttacherOption, nameof(LocalOption.QuickOpen), "Open saved attachments without asking");
            rows.Add(LAttacherOption, nameof(LocalOption.ExtractArchiveOnSave), "Extract archives when saving");
        }
    }
}
