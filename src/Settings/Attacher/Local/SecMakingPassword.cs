namespace EvriLio.Settings.Attacher.Local
{
    /// <summary>
    /// ローカル設定　パスワードの作成
    /// </summary>
    [System.Serializable]
    public class SecMakingPassword
    {
        /// <summary>
        /// 作成したパスワードをクリップボードにコピーする
        /// </summary>
        public bool CopyToClipboard { get; set; } = false;

        /// <summary>
        /// パスワードを伏せ字で表示する
        /// </summary>
        public bool MaskPassword { get; set; } = true;


        public SecMakingPassword()
        {
        }

        /// <summary>
        /// A null src keeps the defaults.
        /// </summary>
        public SecMakingPassword(SecMakingPassword src)
        {
            if (src != null)
            {
                this.CopyToClipboard = src.CopyToClipboard;
                this.MaskPassword = src.MaskPassword;
            }
        }
    }
}
