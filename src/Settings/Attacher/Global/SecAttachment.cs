using SsSettings;
using EvriLio.Logic.Attacher;


namespace EvriLio.Settings.Attacher.Global
{
    /// <summary>
    /// グローバル設定　添付ファイルの圧縮
    /// </summary>
    [System.Serializable]
    public class SecAttachment
    {
        /// <summary>
        ///  添付時に Ctrl キーを押していた場合の動作
        /// </summary>
        public SsType<ECtrlBehavior> CtrlBehavior { get; set; } = new SsType<ECtrlBehavior>(ECtrlBehavior.NoArchive);

        /// <summary>
        ///  毎回確認する
        /// </summary>
        public SsType<bool> ConfirmEverytime { get; set; } = new SsType<bool>(false);

        /// <summary>
        ///  圧縮形式
        /// </summary>
        public SsType<EArchiveType> ArchiveType { get; set; } = new SsType<EArchiveType>(EArchiveType.Zip);

        /// <summary>
        ///  圧縮ファイルの拡張子を変更する
        /// </summary>
        public SsType<bool> ChangeFileExtension { get; set; } = new SsType<bool>(false);

        /// <summary>
        ///  変更後の拡張子
        /// </summary>
        public SsType<string> FileExtension { get; set; } = new SsType<string>("zi_");


        public SecAttachment()
        {
        }

        /// <summary>
        /// Values are copied into new SsType instances, so the copy can be edited without touching
        /// src. A null src (or a null value in it) keeps the defaults.
        /// </summary>
        public SecAttachment(SecAttachment src)
        {
            if (src != null)
            {
                this.CtrlBehavior = SectionCopy.Of(src.CtrlBehavior, this.CtrlBehavior);
                this.ConfirmEverytime = SectionCopy.Of(src.ConfirmEverytime, this.ConfirmEverytime);
                this.ArchiveType = SectionCopy.Of(src.ArchiveType, this.ArchiveType);
                this.ChangeFileExtension = SectionCopy.Of(src.ChangeFileExtension, this.ChangeFileExtension);
                this.FileExtension = SectionCopy.Of(src.FileExtension, this.FileExtension);
            }
        }
    }
}
