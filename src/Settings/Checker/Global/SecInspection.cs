

namespace EvriLio.Settings.Checker.Global
{
    /// <summary>
    /// グローバル設定　送信チェック　検査
    /// </summary>
    [System.Serializable]
    public class SecInspection
    {
        public SecInspection()
        {
        }

        /// <summary>
        /// The section holds no values yet; a null src is accepted.
        /// </summary>
        public SecInspection(SecInspection src)
        {
        }
    }
}
