/*
 * Holds the per-user colors for the confirm window, the send-check warning mail and the warning
 * window, plus an optional folder for saving attachments. The default constructor assigns fixed
 * colors. The copy constructor builds a new SerializableColor from each source value, so the copy
 * does not share color objects with src, and later edits to one object's colors do not reach the
 * other.
 */
using System.Drawing;


namespace EvriLio.Settings.Checker.Local
{
    /// <summary>
    /// ローカル設定　送信チェック基本機能　色設定
    /// </summary>
    [System.Serializable]
    public class SecCheckerOption
    {
        /// <summary>
        /// 確認ウィンドウ/確認メッセージチェックボックス文字色
        /// </summary>
        public SsSettings.SerializableColor ConfirmWindowAcceptCheckBox { get; set; }

        /// <summary>
        /// 確認ウィンドウ/確認メッセージチェックボックス文言色
        /// </summary>
        public SsSettings.SerializableColor ConfirmWindowAcceptBody
        {
            get;
            set;
        }

        /// <summary>
        /// 確認ウィンドウ/数値が異常値の時の色
        /// </summary>
        public SsSettings.SerializableColor ConfirmWindowWarningNumber
        {
            get;
            set;
        }

        /// <summary>
        /// 送信チェック警告メールの背景色
        /// </summary>
        public SsSettings.SerializableColor OuterBackColor
        {
            get;
            set;
        }

        /// <summary>
        /// 送信チェック警告メールの文字色
        /// </summary>
        public SsSettings.SerializableColor OuterTextColor
        {
            get;
            set;
        }

        /// <summary>
        /// 警告ウィンドウの背景色
        /// </summary>
        public SsSettings.SerializableColor ErrorBackColor
        {
            get;
            set;
        }

        /// <summary>
        /// 警告ウィンドウの文字色
        /// </summary>
        public SsSettings.SerializableColor ErrorTextColor
        {
            get;
            set;
        }

        /// <summary>
        /// 添付ファイルを操作する時の保存先、ない場合はnull
        /// </summary>
        public string AttachSaveFolder
        {
            get;
            set;
        }

        //-----コンストラクタ---------------------------
        public SecCheckerOption()
        {
            // The properties have no initializers, so this constructor is where a new object gets
            // its colors. Without it, every color would be null.
            this.ConfirmWindowAcceptCheckBox = new SsSettings.SerializableColor(Color.Red);
            this.ConfirmWindowAcceptBody = new SsSettings.SerializableColor(Color.Black);
            this.ConfirmWindowWarningNumber = new SsSettings.SerializableColor(Color.OrangeRed);
            this.OuterBackColor = new SsSettings.SerializableColor(System.Drawing.Color.White);
            this.OuterTextColor = new SsSettings.SerializableColor(System.Drawing.Color.LightCoral);
            this.ErrorBackColor = new SsSettings.SerializableColor(System.Drawing.Color.Red);
            this.ErrorTextColor = new SsSettings.SerializableColor(System.Drawing.Color.White);
            this.AttachSaveFolder = null;
        }

        public SecCheckerOption(SecCheckerOption src)
        {
            // With a null src nothing is assigned, so every color and the folder stay null rather
            // than taking the defaults of the parameterless constructor.
            if (src != null)
            {
                // Each source color is read through .Value without a check, so every color of src
                // must be non-null here.
                this.ConfirmWindowAcceptCheckBox = new SsSettings.SerializableColor(src.ConfirmWindowAcceptCheckBox.Value);
                this.ConfirmWindowAcceptBody = new SsSettings.SerializableColor(src.ConfirmWindowAcceptBody.Value);
                this.ConfirmWindowWarningNumber = new SsSettings.SerializableColor(src.ConfirmWindowWarningNumber.Value);
                this.OuterBackColor = new SsSettings.SerializableColor(src.OuterBackColor.Value);
                this.OuterTextColor = new SsSettings.SerializableColor(src.OuterTextColor.Value);
                this.ErrorBackColor = new SsSettings.SerializableColor(src.ErrorBackColor.Value);
                this.ErrorTextColor = new SsSettings.SerializableColor(src.ErrorTextColor.Value);
                this.AttachSaveFolder = src.AttachSaveFolder;
            }
        }


    }
}
