using System.Text;


namespace EvriLio.Settings.Attacher.Local
{
    /// <summary>
    /// ローカル設定　パスワード通知メール
    /// </summary>
    [System.Serializable]
    public class SecToSendPassword
    {
        /// <summary>
        /// パスワード通知メール本文でのパスワードの位置
        /// </summary>
        public enum EInsertPasswordPosition
        {
            /// <summary>本文の先頭</summary>
            Top,
            /// <summary>署名の前</summary>
            BeforeSignature,
            /// <summary>本文の末尾</summary>
            Bottom,
        }

        /// <summary>
        /// パスワードを書き込む書式の中で、パスワードに置き換わる文字列
        /// </summary>
        public const string PasswordPlaceholder = "$PW";

        /// <summary>
        /// 件名 (UTF-8)
        /// </summary>
        public byte[] Subject { get; set; } = Encoding.UTF8.GetBytes("Password notice");

        /// <summary>
        /// 署名 (UTF-8)、ない場合は空
        /// </summary>
        public byte[] Signature { get; set; } = new byte[0];

        /// <summary>
        /// パスワードを書き込む書式 (UTF-8)、PasswordPlaceholder がパスワードに置き換わる
        /// </summary>
        public byte[] InsertFormat { get; set; } = Encoding.UTF8.GetBytes("The password for the attached file is: " + PasswordPlaceholder);

        /// <summary>
        /// 署名があるときのパスワードの位置
        /// </summary>
        public EInsertPasswordPosition InsertPasswordPosition { get; set; } = EInsertPasswordPosition.BeforeSignature;

        /// <summary>
        /// 署名がないときのパスワードの位置
        /// </summary>
        public EInsertPasswordPosition InsertPasswordNoSigunature { get; set; } = EInsertPasswordPosition.Bottom;

        /// <summary>
        /// パスワードを画像にするときのファイル名
        /// </summary>
        public string PictureFileName { get; set; } = "password.png";

        /// <summary>
        /// パスワードを画像にするときのフォント名
        /// </summary>
        public string Font { get; set; } = "Arial";

        /// <summary>
        /// パスワードを画像にするときの文字サイズ（ポイント）
        /// </summary>
        public float Point { get; set; } = 12;

        public bool Italic { get; set; } = false;

        public bool Bold { get; set; } = false;

        /// <summary>
        /// パスワード通知メールを自動で送信する
        /// </summary>
        public bool AutoSend { get; set; } = false;

        /// <summary>
        /// パスワード通知メールの送信を遅らせる秒数（添付ファイル 1MB あたり）
        /// </summary>
        public int DelayPasswordMailPerMB { get; set; } = 0;


        public SecToSendPassword()
        {
        }

        /// <summary>
        /// The byte arrays are cloned, so the copy can be edited without touching src. A null src
        /// keeps the defaults.
        /// </summary>
        public SecToSendPassword(SecToSendPassword src)
        {
            if (src != null)
            {
                this.Subject = SectionCopy.Of(src.Subject);
                this.Signature = SectionCopy.Of(src.Signature);
                this.InsertFormat = SectionCopy.Of(src.InsertFormat);
                this.InsertPasswordPosition = src.InsertPasswordPosition;
                this.InsertPasswordNoSigunature = src.InsertPasswordNoSigunature;
                this.PictureFileName = src.PictureFileName;
                this.Font = src.Font;
                this.Point = src.Point;
                this.Italic = src.Italic;
                this.Bold = src.Bold;
                this.AutoSend = src.AutoSend;
                this.DelayPasswordMailPerMB = src.DelayPasswordMailPerMB;
            }
        }
    }
}
