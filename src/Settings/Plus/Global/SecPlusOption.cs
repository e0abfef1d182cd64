/*
 * Holds the global on/off switches for the SsPlus features, each an SsType<bool> that starts as
 * true. GlobalSettings.update_setting_data switches UseChecker and UseFilter off for run types
 * below Premium.
 */
using SsSettings;


namespace EvriLio.Settings.Plus.Global
{
    /// <summary>
    /// グローバル設定　ＳｓＰｌｕｓオプション
    /// </summary>
    [System.Serializable]
    public class SecPlusOption
    {
        /// <summary>
        ///  通常宛名表示で添付する(検証用...Falseなら添付せず)
        /// </summary>
        public SsType<bool> UseAttacher { get; set; } = new SsType<bool>(true);

        /// <summary>
        ///  送信チェック機能を使う
        /// </summary>
        public SsType<bool> UseChecker { get; set; } = new SsType<bool>(true);

        /// <summary>
        ///  アドレスブックを使う
        /// </summary>
        public SsType<bool> UseAddrbook { get; set; } = new SsType<bool>(true);

        /// <summary>
        ///  上司未フィルター
        /// </summary>
        public SsType<bool> UseFilter { get; set; } = new SsType<bool>(true);


        public SecPlusOption()
        {
        }

        public SecPlusOption(SecPlusOption src)
        {
            // The copy shares src's SsType objects, so a .Value change through either object is
            // seen by both. A null src leaves all four properties null.
            this.UseAttacher = src?.UseAttacher;
            this.UseChecker = src?.UseChecker;
            this.UseAddrbook=src?.UseAddrbook;
            this.UseFilter = src?.UseFilter;
        }

    }
}
