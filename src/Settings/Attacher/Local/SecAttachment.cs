namespace EvriLio.Settings.Attacher.Local
{
    /// <summary>
    /// ローカル設定　添付ファイルの圧縮
    /// </summary>
    [System.Serializable]
    public class SecAttachment
    {
        public SecAttachment()
        {
        }

        /// <summary>
        /// The section holds no values yet; a null src is accepted.
        /// </summary>
        public SecAttachment(SecAttachment src)
        {
        }
    }
}
