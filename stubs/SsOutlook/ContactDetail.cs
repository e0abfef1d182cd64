// Stand-in for the add-in framework SsOutlook (ContactDetail: the details of an address book entry or contact): plain code.
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SsOutlook
{
    /// <summary>
    /// The name, address and details of one address: from an address entry, a contact item or a
    /// plain address.
    /// </summary>
    public class ContactDetail
    {
        protected AddinLogic Logic { get; private set; }

        /// <summary>The identity of the address (entry ID, else the mail address): the key for duplicates.</summary>
        public string Id { get; protected set; }
        public string Name { get; set; }
        public string Mail { get; set; }
        public string DisplayName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string NickName { get; set; }
        public string Company { get; set; }
        public string Department { get; set; }
        public string CompanyPhone { get; set; }
        public string HomePhone { get; set; }
        public string MobilePhone { get; set; }
        public string CompanyFaxNumber { get; set; }
        public string Note { get; set; }

        public Outlook.AddressEntry AddressEntry { get; set; }
        public Outlook.OlAddressEntryUserType AddressEntryUserType { get; set; }
        public Outlook.ContactItem ContactItem { get; protected set; }
        public Outlook.ExchangeUser ExchangeUser { get; protected set; }
        public Outlook.ExchangeDistributionList ExchangeDistributionList { get; protected set; }

        /// <summary>An address book entry: an Exchange user or list, a contact, a distribution list, an address.</summary>
        public ContactDetail(AddinLogic logic, Outlook.AddressEntry entry)
        {
            Logic = logic;
            SetAddressEntry(entry);
        }

        /// <summary>A contact item.</summary>
        public ContactDetail(AddinLogic logic, Outlook.ContactItem contact)
        {
            Logic = logic;
            AddressEntryUserType = Outlook.OlAddressEntryUserType.olOutlookContactAddressEntry;
            if (contact != null)
            {
                SetContact(contact);
                Name = string.IsNullOrEmpty(contact.FullName) ? contact.Email1DisplayName : contact.FullName;
                Mail = contact.Email1Address;
                DisplayName = string.IsNullOrEmpty(contact.Email1DisplayName) ? Name : contact.Email1DisplayName;
                Id = contact.EntryID;
            }
            CompleteNames();
        }

        /// <summary>A plain mail address, with a display name when name is not null.</summary>
        public ContactDetail(AddinLogic logic, string mail, string name)
        {
            Logic = logic;
            AddressEntryUserType = Outlook.OlAddressEntryUserType.olSmtpAddressEntry;
            Mail = mail;
            Name = name;
            CompleteNames();
        }

        /// <summary>A sender: its name, its address and the plain "name &lt;address&gt;" text.</summary>
        public ContactDetail(AddinLogic logic, string name, string mail, string plain)
        {
            Logic = logic;
            AddressEntryUserType = Outlook.OlAddressEntryUserType.olSmtpAddressEntry;
            Name = name;
            Mail = mail;
            DisplayName = string.IsNullOrEmpty(name) ? plain : name;
            CompleteNames();
        }

        /// <summary>Fills the empty Name, DisplayName and Id from the address.</summary>
        protected void CompleteNames()
        {
            if (string.IsNullOrEmpty(Name))
            {
                Name = Mail;
            }
            if (string.IsNullOrEmpty(DisplayName))
            {
                DisplayName = Name;
            }
            if (string.IsNullOrEmpty(Id))
            {
                Id = string.IsNullOrEmpty(Mail) ? Name : Mail.ToLowerInvariant();
            }
        }

        /// <summary>Fills the details from an address entry (and the contact or Exchange object behind it).</summary>
        protected void SetAddressEntry(Outlook.AddressEntry entry)
        {
            AddressEntry = entry;
            if (entry == null)
            {
                CompleteNames();
                return;
            }
            AddressEntryUserType = entry.AddressEntryUserType;
            Name = entry.Name;
            Mail = entry.Address;
            Id = entry.ID;
            if (Globals.IsExchangeAddressEntry(AddressEntryUserType))
            {
                ExchangeUser = entry.GetExchangeUser();
                if (ExchangeUser != null)
                {
                    SetExchangeUser(ExchangeUser);
                }
            }
            else if (Globals.IsExchangeDistributionList(AddressEntryUserType))
            {
                ExchangeDistributionList = entry.GetExchangeDistributionList();
                if (ExchangeDistributionList != null && !string.IsNullOrEmpty(ExchangeDistributionList.PrimarySmtpAddress))
                {
                    Mail = ExchangeDistributionList.PrimarySmtpAddress;
                }
            }
            else if (AddressEntryUserType == Outlook.OlAddressEntryUserType.olOutlookContactAddressEntry)
            {
                Outlook.ContactItem contact = entry.GetContact();
                if (contact != null)
                {
                    SetContact(contact);
                }
            }
            CompleteNames();
        }

        /// <summary>Fills the details from a contact item.</summary>
        protected virtual void SetContact(Outlook.ContactItem contact)
        {
            ContactItem = contact;
            FirstName = contact.FirstName;
            LastName = contact.LastName;
            NickName = contact.NickName;
            Company = contact.CompanyName;
            Department = contact.Department;
            CompanyPhone = contact.BusinessTelephoneNumber;
            HomePhone = contact.HomeTelephoneNumber;
            MobilePhone = contact.MobileTelephoneNumber;
            CompanyFaxNumber = contact.BusinessFaxNumber;
            Note = contact.Body;
        }

        /// <summary>Fills the details from an Exchange user.</summary>
        protected virtual void SetExchangeUser(Outlook.ExchangeUser user)
        {
            ExchangeUser = user;
            if (!string.IsNullOrEmpty(user.PrimarySmtpAddress))
            {
                Mail = user.PrimarySmtpAddress;
            }
            FirstName = user.FirstName;
            LastName = user.LastName;
            Company = user.CompanyName;
            Department = user.Department;
            CompanyPhone = user.BusinessTelephoneNumber;
            MobilePhone = user.MobileTelephoneNumber;
        }

        /// <summary>
        /// The folder that holds this contact or distribution list, or null (Exchange entries and
        /// plain addresses have none).
        /// </summary>
        public Outlook.MAPIFolder GetParentFolder()
        {
            if (ContactItem != null)
            {
                return ContactItem.Parent as Outlook.MAPIFolder;
            }
            if (AddressEntry != null)
            {
                Outlook.AddressList list = AddressEntry.Parent as Outlook.AddressList;
                if (list != null)
                {
                    return list.GetContactsFolder();
                }
            }
            return null;
        }
    }
}
