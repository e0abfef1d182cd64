// Stand-in for the add-in framework SsOutlook (MailAddressDetail: the details of one recipient of an item): plain code.
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SsOutlook
{
    /// <summary>
    /// One recipient of an item, with the details of the contact found for its address in the
    /// default Contacts folder (or of its Exchange user).
    /// </summary>
    public class MailAddressDetail : ContactDetail
    {
        /// <summary>A contact of the default Contacts folder has this address.</summary>
        public bool inContact { get; private set; }
        /// <summary>The entry ID of that contact, or null.</summary>
        public string ContactEntryId { get; private set; }
        public string Suffix { get; set; }
        public string JobTitle { get; set; }

        internal MailAddressDetail(AddinLogic logic, Outlook.Recipient recipient, ContactFinder contacts)
            : base(logic, recipient.AddressEntry)
        {
            if (string.IsNullOrEmpty(Mail) || AddressEntry == null)
            {
                Mail = recipient.Address;
            }
            if (!string.IsNullOrEmpty(recipient.Name))
            {
                Name = recipient.Name;
            }
            if (string.IsNullOrEmpty(DisplayName) || AddressEntry == null)
            {
                DisplayName = Name;
            }
            CompleteNames();
            Outlook.ContactItem contact = ContactItem ?? contacts?.Find(Mail);
            if (contact != null)
            {
                if (ContactItem == null)
                {
                    SetContact(contact);
                }
                inContact = true;
                ContactEntryId = contact.EntryID;
            }
        }

        protected override void SetContact(Outlook.ContactItem contact)
        {
            base.SetContact(contact);
            Suffix = contact.Suffix;
            JobTitle = contact.JobTitle;
        }

        protected override void SetExchangeUser(Outlook.ExchangeUser user)
        {
            base.SetExchangeUser(user);
            JobTitle = user.JobTitle;
        }
    }
}
