namespace EvriLio.Logic.Attacher
{
    /// <summary>
    /// 添付時に Ctrl キーを押していた場合の動作
    /// </summary>
    public enum ECtrlBehavior
    {
        /// <summary>Ctrl キーで何も変わらない</summary>
        None,
        /// <summary>Ctrl キーを押していると圧縮しない</summary>
        NoArchive,
        /// <summary>Ctrl キーを押していると圧縮する（設定が None のときは Zip）</summary>
        Archive,
    }
}
