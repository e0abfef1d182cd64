// Stand-in for the licence library (Sealed.LicenseInfo): the result of a licence check.
namespace Sealed
{
    public class LicenseInfo
    {
        public enum ERunType { Free, Standard, Premium }

        /// <summary>The licensed product kind; etNone when there is no licence.</summary>
        public ELicenseType RunType { get; set; } = ELicenseType.etNone;

        /// <summary>True only for a valid licence.</summary>
        public bool Enabled { get; set; }

        /// <summary>The activation code of the licence; null without one.</summary>
        public string ActivationCode { get; set; }

        /// <summary>True when this client is the master of locked settings.</summary>
        public bool Master { get; set; }

        /// <summary>True when the licence makes the settings lockable.</summary>
        public bool SettingLock { get; set; }
    }
}
