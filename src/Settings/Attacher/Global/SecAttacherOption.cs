namespace EvriLio.Settings.Attacher.Global
{
    /// <summary>
    /// グローバル設定　添付ファイル基本機能
    /// </summary>
    [System.Serializable]
    public class SecAttacherOption
    {
        public SecAttacherOption()
        {
        }

        /// <summary>
        /// The section holds no values yet; the copy exists so the stores and dialogs can treat it
        /// like every other section. A null src is accepted.
        /// </summary>
        public SecAttacherOption(SecAttacherOption src)
        {
        }
    }
}
