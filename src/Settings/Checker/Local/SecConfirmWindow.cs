/*
 * Holds the per-user column layouts of the confirm window and the attachment window as lists of
 * ColumnLayout. The copy constructor and both SetDefault methods fill these lists with new
 * ColumnLayout copies, taken either from src or from BizLogic's original column lists, so items
 * are not shared with either source.
 */
using System;
using System.Collections.Generic;


namespace EvriLio.Settings.Checker.Local
{
    /// <summary>
    /// ローカル設定 確認ウィンドウのフォーム情報
    /// </summary>
    [Serializable]
    public class SecConfirmWindow
    {
        #region プロパティ


        /// <summary>
        /// ＣＣ、ＦＣＣ、上司の宛先を表示する確認ウィンドウの列フォーマット
        /// </summary>
        public List<ColumnLayout> ConfirmColumns { get; set; } = new List<ColumnLayout>();


        /// <summary>
        /// 添付ファイルに関する確認ウィンドウの列フォーマット
        /// </summary>
        public List<ColumnLayout> AttachFileColumns { get; set; } = new List<ColumnLayout>();

        #endregion

        #region コンストラクタ

        public SecConfirmWindow()
        {
        }

        public SecConfirmWindow(SecConfirmWindow src)
        {
            // With a null src both lists stay the empty lists from their initializers.
            if (src != null)
            {
                {
                    //確認ウィンドウ
                    this.ConfirmColumns.Clear();
                    var confirmColumns = src.ConfirmColumns;
                    // A null or empty source list falls back to BizLogic.CheckerColumnsOriginal,
                    // so the copy gets the default columns rather than none.
                    if (confirmColumns == null || confirmColumns.Count == 0)
                    {
                        //データがない場合はオリジナルを使う
                        confirmColumns = BizLogic.CheckerColumnsOriginal;
                    }
                    foreach (var item in confirmColumns)
                    {
                        var newItem = new ColumnLayout(item);
                        this.ConfirmColumns.Add(newItem);
                    }
                }
                {
                    //添付ファイルウィンドウ
                    this.AttachFileColumns = new List<ColumnLayout>();
                    var attachFileColumns = src.AttachFileColumns;
                    // Here the fallback applies only when the list is null, so an empty source
                    // list stays empty. LocalSettings.BeforeWrite refills an empty list with
                    // defaults before saving.
                    if (attachFileColumns == null)
                    {
                        //データがない場合はオリジナルを使う
                        attachFileColumns = BizLogic.AttachColumnsOriginal;
                    }
                    foreach (var item in attachFileColumns)
                    {
                        var newItem = new ColumnLayout(item);
                        this.AttachFileColumns.Add(newItem);
                    }
                }

            }
        }
        /// <summary>
        /// Replaces the current list with fresh copies of the original columns, discarding any user
        /// layout. LocalSettings.BeforeWrite calls this, and SetDefaultAttachFileColumns, when the
        /// matching list is null or empty.
        /// </summary>
        public void SetDefaultConfirmColumns()
        {
            this.ConfirmColumns = new List<ColumnLayout>();
            foreach (var item in BizLogic.CheckerColumnsOriginal)
            {
                var newItem = new ColumnLayout(item);
                this.ConfirmColumns.Add(newItem);
            }
        }
        public void SetDefaultAttachFileColumns()
        {
            this.AttachFileColumns = new List<ColumnLayout>();
            foreach (var item in BizLogic.AttachColumnsOriginal)
            {
                var newItem = new ColumnLayout(item);
                this.AttachFileColumns.Add(newItem);
            }
        }
        #endregion

    }
}
