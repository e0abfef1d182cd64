/*
 * Holds the global settings for making attachment passwords, each value wrapped in an SsType with
 * a default: auto-generate on, no confirmation, 8 to 12 characters, letters and digits but no
 * symbols, all chosen kinds mixed, and the template "$RV". The copy constructor duplicates a
 * section property by property.
 */
using SsSettings;


namespace EvriLio.Settings.Attacher.Global
{
    /// <summary>
    /// グローバル設定　パスワードの作成
    /// </summary>
    [System.Serializable]
    public class SecMakingPassword
    {
        /// <summary>
        ///  パスワードを自動生成する
        /// </summary>
        public SsType<bool> AutoGenerate { get; set; } = new SsType<bool>(true);

        /// <summary>
        ///  パスワードを確認する
        /// </summary>
        public SsType<bool> ConfirmPassword { get; set; } = new SsType<bool>(false);

        /// <summary>
        ///  最小文字数
        /// </summary>
        public SsType<int> MinCharacters { get; set; } = new SsType<int>(8);

        /// <summary>
        ///  最大文字数
        /// </summary>
        public SsType<int> MaxCharacters { get; set; } = new SsType<int>(12);

        /// <summary>
        ///  英字を使う
        /// </summary>
        public SsType<bool> UseAlphabets { get; set; } = new SsType<bool>(true);

        /// <summary>
        ///  数字を使う
        /// </summary>
        public SsType<bool> UseDigits { get; set; } = new SsType<bool>(true);

        /// <summary>
        ///  記号を使う
        /// </summary>
        public SsType<bool> UseSymbols { get; set; } = new SsType<bool>(false);

        /// <summary>
        ///  使う文字の種類をすべて混ぜる
        /// </summary>
        public SsType<bool> NeedMixed { get; set; } = new SsType<bool>(true);

        /// <summary>
        ///  自動生成のテンプレート（$RV などのマクロ、TemplatePasswordBuilder を参照）
        /// </summary>
        public SsType<string> Template { get; set; } = new SsType<string>("$RV");


        /// <summary>
        /// Leaves every property at its initializer value.
        /// </summary>
        public SecMakingPassword()
        {
        }

        /// <summary>
        /// Values are copied into new SsType instances. A null src keeps the defaults.
        /// </summary>
        public SecMakingPassword(SecMakingPassword src)
        {
            if (src != null)
            {
                // Each call passes this instance's freshly initialized value as the second
                // argument, so the defaults shown above are what SectionCopy.Of receives alongside
                // the source value.
                this.AutoGenerate = SectionCopy.Of(src.AutoGenerate, this.AutoGenerate);
                this.ConfirmPassword = SectionCopy.Of(src.ConfirmPassword, this.ConfirmPassword);
                // MinCharacters and MaxCharacters are copied separately. This constructor does not
                // compare them, so keeping the minimum (default 8) at or below the maximum
                // (default 12) is up to whoever sets them.
                this.MinCharacters = SectionCopy.Of(src.MinCharacters, this.MinCharacters);
                this.MaxCharacters = SectionCopy.Of(src.MaxCharacters, this.MaxCharacters);
                this.UseAlphabets = SectionCopy.Of(src.UseAlphabets, this.UseAlphabets);
                this.UseDigits = SectionCopy.Of(src.UseDigits, this.UseDigits);
                this.UseSymbols = SectionCopy.Of(src.UseSymbols, this.UseSymbols);
                this.NeedMixed = SectionCopy.Of(src.NeedMixed, this.NeedMixed);
                // The template is copied as one string, with its "$RV" default passed alongside.
                this.Template = SectionCopy.Of(src.Template, this.Template);
            }
        }
    }
}
