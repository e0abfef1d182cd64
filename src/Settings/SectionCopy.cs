using SsSettings;


namespace EvriLio.Settings
{
    /// <summary>
    /// 設定セクションのコピーコンストラクタ用：値を新しいインスタンスに複製する
    /// </summary>
    internal static class SectionCopy
    {
        /// <summary>
        /// A null source gives the fallback (the section's default) instead of null.
        /// </summary>
        public static SsType<T> Of<T>(SsType<T> src, SsType<T> fallback)
        {
            return (src == null) ? fallback : new SsType<T>(src.Value);
        }

        public static SerializableColor Of(SerializableColor src, SerializableColor fallback)
        {
            return (src == null) ? fallback : new SerializableColor(src.Value);
        }

        public static byte[] Of(byte[] src)
        {
            return (byte[])src?.Clone();
        }
    }
}
