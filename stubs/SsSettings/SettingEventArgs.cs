// Stand-in for the settings library (SsSettings.SettingEventArgs / SettingEventHandler): the
// notification after settings were written or checked.
using System;

namespace SsSettings
{
    public delegate void SettingEventHandler(object sender, SettingEventArgs e);

    public class SettingEventArgs : EventArgs
    {
        /// <summary>Null when the operation succeeded, else the error text.</summary>
        public string Message { get; set; }

        /// <summary>An operation-specific flag (for example: an update is needed).</summary>
        public bool Flag { get; set; }
    }
}
