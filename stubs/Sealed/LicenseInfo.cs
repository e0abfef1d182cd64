// Stand-in for the licence library (Sealed.LicenseInfo): the result of a licence check. There is no
// licence key here, so a LicenseInfo is never enabled and nothing can make it so.
namespace Sealed
{
    public class LicenseInfo
    {
        public enum ERunType { Free, Standard, Premium }

        public ELicenseType RunType { get; } = ELicenseType.etNone;
        public bool Enabled { get; }
        public string ActivationCode { get; }
        public bool Master { get; }
        public bool SettingLock { get; }
    }
}
