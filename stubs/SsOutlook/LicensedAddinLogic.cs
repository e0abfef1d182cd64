// Stand-in for the add-in framework SsOutlook (LicensedAddinLogic: an add-in logic with a licence check): plain code.
using System.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SsOutlook
{
    /// <summary>
    /// An add-in logic whose features are guarded by the Sealed licence check. The check has no
    /// key and always refuses.
    /// </summary>
    public abstract class LicensedAddinLogic : AddinLogic
    {
        /// <summary>When set (tests), a refused guard shows no message box.</summary>
        public static bool Quiet = false;

        /// <summary>The licence inspector: none (null means no licensing service is connected).</summary>
        public object LicenseInspector { get { return null; } }

        protected LicensedAddinLogic(Outlook.Application application, string company, string product, string addin_file_node)
            : base(application, company, product, addin_file_node)
        {
        }

        /// <summary>The licence state of this add-in: never enabled (there is no key).</summary>
        public Sealed.LicenseInfo CheckLicense()
        {
            return new Sealed.LicenseInfo();
        }

        /// <summary>The licence for a guarded feature: always null (refused); the user is told so unless Quiet is set.</summary>
        public Sealed.LicenseInfo CheckLicenseGuard(Sealed.ELicenseType license_type)
        {
            TraceLog("Feature not licensed: " + license_type, "CheckLicenseGuard");
            if (!Quiet)
            {
                MessageBox.Show(tr("This feature is not licensed."), Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            return null;
        }
    }
}
