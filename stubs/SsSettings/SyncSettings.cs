// Stand-in for the settings library (SsSettings.SyncSettings<T>): settings that the original also
// synchronises with a settings server. Only the file part is here; there is no server.
using System;

namespace SsSettings
{
    [Serializable]
    public class SyncSettings<T> : SsSettings<T> where T : class, new()
    {
        /// <summary>The file is read as by SsSettings; server is not used.</summary>
        public SyncSettings(string file, object server = null) : base(file)
        {
        }
    }
}
