namespace EvriLio
{
    /// <summary>
    /// 添付ファイルを圧縮する形式
    /// </summary>
    public enum EArchiveType
    {
        /// <summary>圧縮しない</summary>
        None,
        /// <summary>ZIP（ZipCrypto パスワード）</summary>
        Zip,
        /// <summary>ZIP（AES-256 パスワード）</summary>
        ZipAes256,
    }
}
