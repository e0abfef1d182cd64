// Stand-in for the Seal utility library (Seal.Win32.WinFunc): path helpers after the Win32 _makepath.
using System.IO;

namespace Seal.Win32
{
    public static class WinFunc
    {
        /// <summary>
        /// Builds a path from drive, directory, file name and extension, as _makepath does;
        /// null or empty parts are skipped. The extension gets a leading '.' when it lacks one.
        /// </summary>
        public static string MakePath(string drive, string dir, string fname, string ext)
        {
            string path = "";
            if (!string.IsNullOrEmpty(drive))
            {
                path = drive.EndsWith(":") ? drive + Path.DirectorySeparatorChar : drive;
            }
            if (!string.IsNullOrEmpty(dir))
            {
                path = path.Length == 0 ? dir : Path.Combine(path, dir.TrimStart('\\', '/'));
            }
            if (!string.IsNullOrEmpty(fname))
            {
                path = path.Length == 0 ? fname : Path.Combine(path, fname);
            }
            if (!string.IsNullOrEmpty(ext))
            {
                path += ext.StartsWith(".") ? ext : "." + ext;
            }
            return path;
        }
    }
}
