using SsSettings;


namespace EvriLio.Settings.Attacher.Global
{
    /// <summary>
    /// グローバル設定　パスワードの送付
    /// </summary>
    [System.Serializable]
    public class SecToSendPassword
    {
        /// <summary>
        /// パスワード通知メールへのパスワードの入れ方
        /// </summary>
        public enum EInsertPasswordType
        {
            /// <summary>パスワードを入れない</summary>
            None,
            /// <summary>本文にテキストで入れる</summary>
            Text,
            /// <summary>画像にして入れる（フォント・サイズはローカル設定）</summary>
            Picture,
        }

        /// <summary>
        ///  パスワードの入れ方
        /// </summary>
        public SsType<EInsertPasswordType> InsertPasswordType { get; set; } = new SsType<EInsertPasswordType>(EInsertPasswordType.Text);

        /// <summary>
        ///  送信後にパスワード通知メールを作る
        /// </summary>
        public SsType<bool> NextMail { get; set; } = new SsType<bool>(true);

        /// <summary>
        ///  パスワード全体を通知する
        /// </summary>
        public SsType<bool> NotifyFullPassword { get; set; } = new SsType<bool>(true);

        /// <summary>
        ///  受信側で自動展開する
        /// </summary>
        public SsType<bool> AutoExtract { get; set; } = new SsType<bool>(false);


        public SecToSendPassword()
        {
        }

        /// <summary>
        /// Values are copied into new SsType instances. A null src keeps the defaults.
        /// </summary>
        public SecToSendPassword(SecToSendPassword src)
        {
            if (src != null)
            {
                this.InsertPasswordType = SectionCopy.Of(src.InsertPasswordType, this.InsertPasswordType);
                this.NextMail = SectionCopy.Of(src.NextMail, this.NextMail);
                this.NotifyFullPassword = SectionCopy.Of(src.NotifyFullPassword, this.NotifyFullPassword);
                this.AutoExtract = SectionCopy.Of(src.AutoExtract, this.AutoExtract);
            }
        }
    }
}
