// Stand-in for the add-in framework SsOutlook (Globals: address entry type tests, address parsing, MAPI names): plain code.
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SsOutlook
{
    public static class Globals
    {
        /// <summary>PR_SUBFOLDERS: a folder has sub-folders (boolean).</summary>
        public const string SchemaFolderHasFolders = "http://schemas.microsoft.com/mapi/proptag/0x360A000B";

        /// <summary>An Exchange user, remote user, agent, organization or public folder.</summary>
        public static bool IsExchangeAddressEntry(Outlook.OlAddressEntryUserType type)
        {
            return type == Outlook.OlAddressEntryUserType.olExchangeUserAddressEntry
                || type == Outlook.OlAddressEntryUserType.olExchangeRemoteUserAddressEntry
                || type == Outlook.OlAddressEntryUserType.olExchangeAgentAddressEntry
                || type == Outlook.OlAddressEntryUserType.olExchangeOrganizationAddressEntry
                || type == Outlook.OlAddressEntryUserType.olExchangePublicFolderAddressEntry;
        }

        public static bool IsExchangeDistributionList(Outlook.OlAddressEntryUserType type)
        {
            return type == Outlook.OlAddressEntryUserType.olExchangeDistributionListAddressEntry;
        }

        /// <summary>An Outlook (contacts) or Exchange distribution list.</summary>
        public static bool IsDistributionList(Outlook.OlAddressEntryUserType type)
        {
            return type == Outlook.OlAddressEntryUserType.olOutlookDistributionListAddressEntry
                || type == Outlook.OlAddressEntryUserType.olExchangeDistributionListAddressEntry;
        }

        /// <summary>
        /// Splits "Name &lt;address&gt;" (the name may be quoted) into name and address. Text
        /// without angle brackets is both the name and the address.
        /// </summary>
        public static void getNameAndAddr(string plain, ref string name, ref string addr)
        {
            if (plain == null)
            {
                name = null;
                addr = null;
                return;
            }
            string text = plain.Trim();
            int open = text.LastIndexOf('<');
            int close = text.LastIndexOf('>');
            if (open >= 0 && close > open)
            {
                addr = text.Substring(open + 1, close - open - 1).Trim();
                name = text.Substring(0, open).Trim().Trim('"', '\'').Trim();
                if (name.Length == 0)
                {
                    name = addr;
                }
            }
            else
            {
                name = text;
                addr = text;
            }
        }
    }
}
