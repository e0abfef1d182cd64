

namespace EvriLio.Settings.Checker.Global
{
    /// <summary>
    /// グローバル設定　送信チェック　送信確認
    /// </summary>
    [System.Serializable]
    public class SecConfirmSending
    {
        public SecConfirmSending()
        {
        }

        /// <summary>
        /// The section holds no values yet; a null src is accepted.
        /// </summary>
        public SecConfirmSending(SecConfirmSending src)
        {
        }
    }
}
