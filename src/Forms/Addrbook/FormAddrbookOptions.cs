using System.Windows.Forms;
using EvriLio.Settings.Addrbook.Local;


namespace EvriLio.Forms.Addrbook
{
    /// <summary>
    /// アドレス帳のオプション
    /// </summary>
    public class FormAddrbookOptions : Form
    {

        /// <summary>編集したローカル設定（渡されたもののコピー）</summary>
        public SecAddrbookOption LOption { get; private set; }

        /// <summary>
        /// The column list shows the saved columns (the defaults when none are saved); the check
        /// mark is each column's Enabled flag.
        /// </summary>
        public FormAddrbookOptions(BizLogic logic, Sealed.ELicenseType run_type, SecAddrbookOption option)
        {
            LOption = new SecAddrbookOption(option ?? new SecAddrbookOption());

            var rows = new SettingRows(logic, this, "Address book options");
            rows.Add(LOption, nameof(SecAddrbookOption.ExpandPreviousFolder), "Open the previous folder");
            // Below Premium the licence turns this option off (LocalSettings.UpdateLicenseSettings).
            rows.Add(LOption, nameof(SecAddrbookOption.UseExtendTemplate), "Use the extended address template",
                (int)run_type < (int)Sealed.LicenseInfo.ERunType.Premium);
            rows.Add(LOption, nameof(SecAddrbookOption.AddrbookColumns), "Columns");
            rows.Add(LOption, nameof(SecAddrbookOption.AddrbookDistList), "Distribution list colour");
            rows.Add(LOption, nameof(SecAddrbookOption.AddrbookFax), "Fax colour");
            rows.Add(LOption, nameof(SecAddrbookOption.AddrbookOverCache), "Background when the list is too long");
        }
    }
}
