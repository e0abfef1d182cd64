// Stand-in for SevenZipSharp (SevenZip.SevenZipExtractor): lists and extracts zip archives,
// optionally password-protected, handing the work on to SharpZipLib.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace SevenZip
{
    public class SevenZipExtractor : IDisposable
    {
        private ZipFile zip;

        public SevenZipExtractor(string archiveFullName) : this(archiveFullName, null)
        {
        }

        /// <summary>Opens the archive; throws when it is not a zip archive.</summary>
        public SevenZipExtractor(string archiveFullName, string password)
        {
            zip = new ZipFile(archiveFullName);
            if (!string.IsNullOrEmpty(password))
            {
                zip.Password = password;
            }
        }

        /// <summary>The names (with inner folders) of the files in the archive.</summary>
        public ReadOnlyCollection<string> ArchiveFileNames
        {
            get
            {
                List<string> names = new List<string>();
                foreach (ZipEntry e in zip)
                {
                    if (e.IsFile)
                    {
                        names.Add(e.Name);
                    }
                }
                return names.AsReadOnly();
            }
        }

        /// <summary>
        /// Extracts every file below directory, keeping the archive's folders. An entry that would
        /// land outside the directory is refused. A wrong password throws.
        /// </summary>
        public void ExtractArchive(string directory)
        {
            string root = Path.GetFullPath(directory);
            Directory.CreateDirectory(root);
            string rootWithSep = root.EndsWith(Path.DirectorySeparatorChar.ToString()) ? root : root + Path.DirectorySeparatorChar;
            byte[] buffer = new byte[81920];
            foreach (ZipEntry e in zip)
            {
                string relative = e.Name.Replace('\\', '/').Replace('/', Path.DirectorySeparatorChar);
                string target = Path.GetFullPath(Path.Combine(root, relative));
                if (!target.StartsWith(rootWithSep, StringComparison.OrdinalIgnoreCase))
                {
                    throw new IOException("Archive entry outside the target folder: " + e.Name);
                }
                if (e.IsDirectory)
                {
                    Directory.CreateDirectory(target);
                    continue;
                }
                if (!e.IsFile)
                {
                    continue;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                using (Stream s = zip.GetInputStream(e))
                using (FileStream fs = File.Create(target))
                {
                    int n;
                    while ((n = s.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        fs.Write(buffer, 0, n);
                    }
                }
                File.SetLastWriteTime(target, e.DateTime);
            }
        }

        public void Dispose()
        {
            if (zip != null)
            {
                zip.Close();
                zip = null;
            }
        }
    }
}
