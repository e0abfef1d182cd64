using System;
using System.Collections.Generic;
using System.Drawing;


namespace EvriLio.Settings.Addrbook.Local
{
    /// <summary>
    /// ローカル設定　アドレス帳基本機能
    /// </summary>
    [Serializable]
    public class SecAddrbookOption
    {
        /// <summary>
        /// アドレス帳の一覧の列フォーマット（空のときは保存前に既定値で埋める）
        /// </summary>
        public List<ColumnLayout> AddrbookColumns { get; set; } = new List<ColumnLayout>();

        /// <summary>
        /// 宛名テンプレートの拡張を使う
        /// </summary>
        public bool UseExtendTemplate { get; set; } = true;

        /// <summary>
        /// 前回開いたフォルダを開く
        /// </summary>
        public bool ExpandPreviousFolder { get; set; } = true;

        /// <summary>
        /// 配布リストの文字色
        /// </summary>
        public SsSettings.SerializableColor AddrbookDistList { get; set; } = new SsSettings.SerializableColor(Color.Firebrick);

        /// <summary>
        /// FAX の文字色
        /// </summary>
        public SsSettings.SerializableColor AddrbookFax { get; set; } = new SsSettings.SerializableColor(Color.Indigo);

        /// <summary>
        /// 一覧が件数の上限を超えたときの背景色
        /// </summary>
        public SsSettings.SerializableColor AddrbookOverCache { get; set; } = new SsSettings.SerializableColor(Color.YellowGreen);

        //-----コンストラクタ---------------------------
        public SecAddrbookOption()
        {
        }

        /// <summary>
        /// Columns are copied item by item, falling back to the defaults when src has none. A null
        /// src keeps the defaults (and an empty column list).
        /// </summary>
        public SecAddrbookOption(SecAddrbookOption src)
        {
            if (src != null)
            {
                var columns = src.AddrbookColumns;
                if (columns == null || columns.Count == 0)
                {
                    //データがない場合はオリジナルを使う
                    columns = BizLogic.AddrbookColumnsOriginal;
                }
                this.AddrbookColumns = new List<ColumnLayout>();
                foreach (var item in columns)
                {
                    this.AddrbookColumns.Add(new ColumnLayout(item));
                }
                this.UseExtendTemplate = src.UseExtendTemplate;
                this.ExpandPreviousFolder = src.ExpandPreviousFolder;
                this.AddrbookDistList = SectionCopy.Of(src.AddrbookDistList, this.AddrbookDistList);
                this.AddrbookFax = SectionCopy.Of(src.AddrbookFax, this.AddrbookFax);
                this.AddrbookOverCache = SectionCopy.Of(src.AddrbookOverCache, this.AddrbookOverCache);
            }
        }

        /// <summary>
        /// Rebuilds the list from the defaults as copies, replacing the old list object.
        /// </summary>
        public void SetDefaultAddrbookColumns()
        {
            this.AddrbookColumns = new List<ColumnLayout>();
            foreach (var item in BizLogic.AddrbookColumnsOriginal)
            {
                this.AddrbookColumns.Add(new ColumnLayout(item));
            }
        }
    }
}
