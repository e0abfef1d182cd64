// Stand-in for the licence library (Sealed licence check). There is no licence key here, so every
// check refuses: the result is never enabled.
namespace Sealed
{
    public static class LicenseChecker
    {
        /// <summary>
        /// Checks the licence of a product. Always refuses: Enabled=false, RunType=etNone,
        /// ActivationCode=null, Master=false, SettingLock=false.
        /// </summary>
        public static LicenseInfo Check(string product)
        {
            return new LicenseInfo
            {
                Enabled = false,
                RunType = ELicenseType.etNone,
                ActivationCode = null,
                Master = false,
                SettingLock = false,
            };
        }
    }
}
