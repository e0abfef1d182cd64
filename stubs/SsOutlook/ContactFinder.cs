// Stand-in for the add-in framework SsOutlook (a look-up of the default Contacts folder by mail address): plain code.
using System;
using System.Collections.Generic;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SsOutlook
{
    /// <summary>The contacts of the default Contacts folder by mail address (read once, on first use).</summary>
    internal class ContactFinder
    {
        private readonly AddinLogic logic;
        private Dictionary<string, Outlook.ContactItem> byAddress;

        public ContactFinder(AddinLogic logic)
        {
            this.logic = logic;
        }

        /// <summary>The contact with this mail address (case ignored), or null.</summary>
        public Outlook.ContactItem Find(string mail)
        {
            if (string.IsNullOrEmpty(mail))
            {
                return null;
            }
            if (byAddress == null)
            {
                byAddress = Read();
            }
            Outlook.ContactItem contact;
            return byAddress.TryGetValue(mail.ToLowerInvariant(), out contact) ? contact : null;
        }

        private Dictionary<string, Outlook.ContactItem> Read()
        {
            var map = new Dictionary<string, Outlook.ContactItem>();
            try
            {
                Outlook.NameSpace session = logic?.OutlookSession;
                Outlook.MAPIFolder folder = session?.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderContacts);
                if (folder == null)
                {
                    return map;
                }
                Outlook.Items items = folder.Items;
                for (int i = 1; i <= items.Count; i++)
                {
                    Outlook.ContactItem contact = items[i] as Outlook.ContactItem;
                    if (contact != null)
                    {
                        Add(map, contact.Email1Address, contact);
                        Add(map, contact.Email2Address, contact);
                        Add(map, contact.Email3Address, contact);
                    }
                }
            }
            catch (Exception e)
            {
                logic?.ErrorLog(e.Message, "ContactFinder");
            }
            return map;
        }

        private static void Add(Dictionary<string, Outlook.ContactItem> map, string mail, Outlook.ContactItem contact)
        {
            if (!string.IsNullOrEmpty(mail) && !map.ContainsKey(mail.ToLowerInvariant()))
            {
                map.Add(mail.ToLowerInvariant(), contact);
            }
        }
    }
}
