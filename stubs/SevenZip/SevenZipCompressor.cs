// Stand-in for SevenZipSharp (SevenZip.SevenZipCompressor): writes zip archives, optionally
// password-protected (ZipCrypto or AES-256), handing the work on to SharpZipLib.
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace SevenZip
{
    /// <summary>
    /// This stub's enum has only ZipCrypto and Aes256, while SevenZipSharp's ZipEncryptionMethod
    /// also offers Aes128 and Aes192.
    /// </summary>
    public enum ZipEncryptionMethod { ZipCrypto, Aes256 }

    public class SevenZipCompressor
    {
        // The folder for temporary files (the archive is written there first).
        private readonly string tempFolderPath;

        public ZipEncryptionMethod ZipEncryptionMethod { get; set; } = ZipEncryptionMethod.ZipCrypto;

        public SevenZipCompressor(string temporaryPath)
        {
            tempFolderPath = temporaryPath;
        }

        /// <summary>
        /// Packs the files (by their file names, no folders) into a new archive, encrypted with
        /// the password (ZipEncryptionMethod) unless it is null or empty. An existing archive is replaced.
        /// </summary>
        public void CompressFilesEncrypted(string archiveName, string password, params string[] fileFullNames)
        {
            if (string.IsNullOrEmpty(archiveName))
            {
                throw new ArgumentException("No archive name.", nameof(archiveName));
            }
            if (fileFullNames == null || fileFullNames.Length == 0)
            {
                throw new ArgumentException("No files to compress.", nameof(fileFullNames));
            }
            string tempDir = !string.IsNullOrEmpty(tempFolderPath) ? tempFolderPath : Path.GetTempPath();
            Directory.CreateDirectory(tempDir);
            string tmp = Path.Combine(tempDir, Guid.NewGuid().ToString("N") + ".tmp");
            try
            {
                HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                // This stub always writes a zip archive through SharpZipLib and has no
                // ArchiveFormat property, unlike SevenZipSharp's compressor, whose ArchiveFormat
                // defaults to the 7z format.
                using (ZipOutputStream zos = new ZipOutputStream(File.Create(tmp)))
                {
                    zos.UseZip64 = UseZip64.Dynamic;
                    if (!string.IsNullOrEmpty(password))
                    {
                        zos.Password = password;
                    }
                    byte[] buffer = new byte[81920];
                    foreach (string file in fileFullNames)
                    {
                        FileInfo fi = new FileInfo(file);
                        if (!fi.Exists)
                        {
                            throw new FileNotFoundException("File to compress not found.", file);
                        }
                        string name = UniqueName(names, fi.Name);
                        ZipEntry entry = new ZipEntry(ZipEntry.CleanName(name));
                        entry.DateTime = fi.LastWriteTime;
                        entry.Size = fi.Length;
                        entry.IsUnicodeText = true;
                        if (!string.IsNullOrEmpty(password))
                        {
                            if (ZipEncryptionMethod == ZipEncryptionMethod.Aes256) entry.AESKeySize = 256;
                        }
                        zos.PutNextEntry(entry);
                        using (FileStream fs = fi.OpenRead())
                        {
                            int n;
                            while ((n = fs.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                zos.Write(buffer, 0, n);
                            }
                        }
                        zos.CloseEntry();
                    }
                    zos.Finish();
                }
                string dir = Path.GetDirectoryName(Path.GetFullPath(archiveName));
                if (!string.IsNullOrEmpty(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                if (File.Exists(archiveName))
                {
                    File.Delete(archiveName);
                }
                File.Move(tmp, archiveName);
            }
            finally
            {
                if (File.Exists(tmp))
                {
                    File.Delete(tmp);
                }
            }
        }

        // Two files of the same name get "name (2).ext" and so on.
        private static string UniqueName(HashSet<string> names, string name)
        {
            string result = name;
            int i = 2;
            while (!names.Add(result))
            {
                result = Path.GetFileNameWithoutExtension(name) + " (" + i++ + ")" + Path.GetExtension(name);
            }
            return result;
        }
    }
}
