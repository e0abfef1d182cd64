namespace EvriLio.Settings.Attacher.Local
{
    /// <summary>
    /// ローカル設定　圧縮ライブラリ
    /// </summary>
    [System.Serializable]
    public class SecSevenZipSharp
    {
        public SecSevenZipSharp()
        {
        }

        /// <summary>
        /// The section holds no values yet; a null src is accepted.
        /// </summary>
        public SecSevenZipSharp(SecSevenZipSharp src)
        {
        }
    }
}
