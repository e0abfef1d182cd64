/*
 * Holds the two global switches for the send-check warning window and confirm window, each an
 * SsType<bool> that starts as true. The copy constructor assigns src's SsType references, so the
 * copy and src share them, and a null src leaves both properties null.
 */
using SsSettings;


namespace EvriLio.Settings.Checker.Global
{
    /// <summary>
    /// グローバル設定　送信チェック基本機能
    /// </summary>
    [System.Serializable]
    public class SecCheckerOption
    {
        /// <summary>
        ///  送信チェック警告ウィンドウを使う
        /// </summary>
        public SsType<bool> UseWarningWindow { get; set; } = new SsType<bool>(true);

        /// <summary>
        ///  メール確認ウィンドウを使う
        /// </summary>
        public SsType<bool> UseConfirmWindow { get; set; } = new SsType<bool>(true);


        public SecCheckerOption()
        {
        }

        public SecCheckerOption(SecCheckerOption src)
        {
            this.UseWarningWindow = src?.UseWarningWindow;
            this.UseConfirmWindow = src?.UseConfirmWindow;
        }

    }
}
