namespace EvriLio.Settings.Attacher.Local
{
    /// <summary>
    /// ローカル設定　添付ファイル基本機能
    /// </summary>
    [System.Serializable]
    public class SecAttacherOption
    {
        /// <summary>
        /// 添付ファイルを保存する時の前回の保存先、ない場合はnull
        /// </summary>
        public string AttachSaveFolder { get; set; } = null;

        /// <summary>
        /// 作成中のメールにドロップ用ウィンドウを表示する
        /// </summary>
        public bool UseDropTargetWindow { get; set; } = true;

        /// <summary>
        /// 保存済みの添付ファイルをすぐに開く
        /// </summary>
        public bool QuickOpen { get; set; } = false;

        /// <summary>
        /// 保存時に圧縮ファイルを展開する
        /// </summary>
        public bool ExtractArchiveOnSave { get; set; } = false;


        public SecAttacherOption()
        {
        }

        /// <summary>
        /// A null src keeps the defaults.
        /// </summary>
        public SecAttacherOption(SecAttacherOption src)
        {
            if (src != null)
            {
                this.AttachSaveFolder = src.AttachSaveFolder;
                this.UseDropTargetWindow = src.UseDropTargetWindow;
                this.QuickOpen = src.QuickOpen;
                this.ExtractArchiveOnSave = src.ExtractArchiveOnSave;
            }
        }
    }
}
