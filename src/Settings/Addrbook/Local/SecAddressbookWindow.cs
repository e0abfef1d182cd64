using System;
using System.Collections.Generic;


namespace EvriLio.Settings.Addrbook.Local
{
    /// <summary>
    /// ローカル設定　アドレス帳ウィンドウの状態
    /// </summary>
    [Serializable]
    public class SecAddressbookWindow
    {
        /// <summary>
        /// 検索履歴（1語ごとに UTF-8）
        /// </summary>
        public List<byte[]> History { get; set; } = new List<byte[]>();

        /// <summary>
        /// ツリーの幅（0 以下は既定の幅）
        /// </summary>
        public int VSplitterDistance { get; set; } = 0;

        /// <summary>
        /// 最後に開いたフォルダのツリーパス (UTF-8)、ない場合はnull
        /// </summary>
        public byte[] LastFolder { get; set; } = null;

        //-----コンストラクタ---------------------------
        public SecAddressbookWindow()
        {
        }

        /// <summary>
        /// The history entries and the folder path are copied. A null src keeps the defaults.
        /// </summary>
        public SecAddressbookWindow(SecAddressbookWindow src)
        {
            if (src != null)
            {
                this.History = new List<byte[]>();
                if (src.History != null)
                {
                    foreach (var word in src.History)
                    {
                        this.History.Add(SectionCopy.Of(word));
                    }
                }
                this.VSplitterDistance = src.VSplitterDistance;
                this.LastFolder = SectionCopy.Of(src.LastFolder);
            }
        }
    }
}
