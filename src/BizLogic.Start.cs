/*
 * Builds the add-in's runtime state in order: settings chosen by a version checker, the address
 * list manager, one-time migrations, the licence check, then Outlook's wrappers. Shutdown undoes
 * this by closing windows, stopping the wrappers and releasing the application wrapper. The static
 * fields below are shared by every BizLogic instance, including the started flags and the licence
 * state that CheckAddinEnabled compares against. GetRibbonResourceName maps Outlook ribbon IDs to
 * embedded ribbon XML under the product's resource namespace.
 */
using System.Collections.Generic;
using System.Linq;

using Seal.General;

using EvriLio.Logic;
using EvriLio.Logic.Addrbook;
using EvriLio.Settings;

namespace EvriLio
{
    public partial class BizLogic : SsOutlook.LicensedAddinLogic
    {
        internal LocalSettings localSettings;
        internal GlobalSettings globalSettings;
        internal BizProduct Product;
        private ApplicationWrapper applicationWrapper;

        public BizLogic(BizProduct product, Microsoft.Office.Interop.Outlook.Application application)
            : base(application, "EvriLio", "EvriLio", "EvriLio")
        {
            Product = product;
        }

        /// <summary>
        /// Reads the settings, checks the licence, runs the migrations from the earlier add-ins
        /// once, and hooks Outlook's application, explorers and inspectors.
        /// </summary>
        internal void Startup()
        {
            // Both settings objects are built from the files the checker picks, and each is
            // checked before anything reads it.
            SettingsVersionChecker checker = new SettingsVersionChecker(this);
            localSettings = new LocalSettings(checker.NewLocalSettingsFile);
            globalSettings = new GlobalSettings(checker.NewGlobalSettingsFile);
            localSettings.Check();
            globalSettings.Check();
            AddressListManager = new AddressListManager(this);

            // The migrator is only built and run while the flag is false. The flag is set and
            // written only when Execute returns true, so a failed migration is tried again on the
            // next startup.
            if (!localSettings.Data.UpgradeInfo.BizAddrbookMigrated && new Logic.Addrbook.Migrator(this).Execute())
            {
                localSettings.Data.UpgradeInfo.BizAddrbookMigrated = true;
                localSettings.Write();
            }
            if (!localSettings.Data.UpgradeInfo.BizSecureMigrated && new Logic.Secure.Migrator(this).Execute())
            {
                localSettings.Data.UpgradeInfo.BizSecureMigrated = true;
                localSettings.Write();
            }
            // After the migrations, so the licence's limits apply to migrated settings too.
            CheckAddinEnabled();

            applicationWrapper = new ApplicationWrapper(this, OutlookApplication);
            // The started flags are set only after the wrappers are running.
            StartWrappers();
            AddinStarted = true;
            LogicInitialized = true;
        }

        /// <summary>
        /// Closes the add-in's open windows and releases the wrappers.
        /// </summary>
        internal void Shutdown()
        {
            FormDropFiles?.Close();
            // The loop works on a list copied before any window closes.
            foreach (InspectorWrapper inspector in InspectorsManager.Items.OfType<InspectorWrapper>().ToList())
            {
                inspector.FormDropFiles?.Close();
            }
            ExplorerAddressbookForMail?.Close();
            ExplorerAddressbookForMeeting?.Close();
            CloseAllForms();
            StopWrappers();
            // The wrapper is null if Startup never reached it. Setting it to null afterwards keeps
            // a second Shutdown from releasing it twice.
            applicationWrapper?.Release();
            applicationWrapper = null;
            AddinStarted = false;
        }

        protected override string GetRibbonResourceName(string ribbonID)
        {
            // Compose and read windows share one ribbon file. For example,
            // "Microsoft.Outlook.Mail.Read" with a namespace name of "EvriLio" gives
            // "EvriLio.Ribbon.Mail.xml".
            switch (ribbonID)
            {
                case "Microsoft.Outlook.Explorer":
                    return Product.ResourceNamespaceName + ".Ribbon.Explorer.xml";
                case "Microsoft.Outlook.Mail.Compose":
                case "Microsoft.Outlook.Mail.Read":
                    return Product.ResourceNamespaceName + ".Ribbon.Mail.xml";
                case "Microsoft.Outlook.Appointment":
                    return Product.ResourceNamespaceName + ".Ribbon.Appointment.xml";
                case "Microsoft.Outlook.MeetingRequest.Send":
                    return Product.ResourceNamespaceName + ".Ribbon.Meeting.xml";
            }
            // Any other ribbon ID gets null.
            return null;
        }

        /// <summary>
        /// These statics live for the whole process, not for one BizLogic.
        /// </summary>
        public static int ProcessorCount;
        public static int MAX_RULES;
        public static int MAX_SAMETIME_MAILS;
        public static string UnusableTemplateCharacters;
        public static string UsablePasswordDigits;
        public static string UsablePasswordAlphabets;
        public static string UsablePasswordSymbols;
        public static string UsablePasswordCharacters;
        public static string MAIL_DELIMITER;
        public static string ApplicationName;
        public static bool ASYNC_SEVENZIP_SHARP;
        public static bool ENABLE_REGEXP;
        public static bool ENABLE_SELECT_OTHER_ACCOUNT;
        public static bool license_initialized;
        public static bool AddinStarted;
        public static bool LogicInitialized;
        public static string[] SupportExtractArchiveExtensions;
        public static IsEMail MailChecker;
        public static Sealed.LicenseInfo InitialLicenseInfo;
        internal static Dictionary<string, OemProduct> OemProducts;

        internal enum ETokenType
        {
            IsTextPart,
            IsToken,
        }

        internal partial class PullToken
        {
            public string Token;
            public ETokenType TokenType;
        }

        internal partial class OemProduct
        {
            public uint OemId;
            public uint ProductId;
        }

        /// <summary>
        /// Checks the licence again: it is read once at the start and re-read when Outlook
        /// activates an explorer or opens an inspector.
        /// </summary>
        public void CheckAddinEnabled()
        {
            Sealed.LicenseInfo info = CheckLicense();
            // The first call always stores the licence and pushes it into both settings. Later
            // calls do so only when Enabled flips: true then true again changes nothing, while
            // true then false updates both settings. Changes to the licence's other fields alone
            // are not applied.
            if (!license_initialized || InitialLicenseInfo == null || info.Enabled != InitialLicenseInfo.Enabled)
            {
                InitialLicenseInfo = info;
                license_initialized = true;
                globalSettings.UpdateLicenseSettings(info);
                localSettings.UpdateLicenseSettings(info);
            }
        }
    }
}
