// Stand-in for the Outlook object model (Microsoft.Office.Interop.Outlook): AddressLists, AddressList,
// AddressEntries, AddressEntry, ExchangeUser, ExchangeDistributionList, in memory. A contacts folder shown as
// an address book lists one entry per e-mail address and fax number of its contacts and one per distribution
// list, as Outlook's address book does; the Global Address List holds Exchange users and lists.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    public class AddressLists : ModelCollection<AddressList>
    {
        internal AddressLists(NameSpace session, List<AddressList> list)
            : base(session, session, list, "The address list \"{0}\" could not be found.") { }

        internal override bool Matches(AddressList l, string name) => Same(l.Name, name);
    }

    public class AddressList
    {
        readonly MAPIFolder folder;
        internal readonly List<AddressEntry> galEntries;
        readonly Dictionary<string, AddressEntry> cache = new Dictionary<string, AddressEntry>();
        List<AddressEntry> entries;
        int version = -1;
        string name;

        // A contacts folder's list.
        internal AddressList(NameSpace session, MAPIFolder folder)
        {
            Session = session;
            this.folder = folder;
            ID = Model.NewId();
        }

        // The Global Address List.
        internal AddressList(NameSpace session, string name)
        {
            Session = session;
            this.name = name;
            galEntries = new List<AddressEntry>();
            ID = Model.NewId();
        }

        public NameSpace Session { get; }
        public string ID { get; }
        public string Name => folder != null ? folder.Name : name;
        public AddressEntries AddressEntries => new AddressEntries(Session, this, Entries);

        /// <summary>The contacts folder behind the list, or null (Global Address List).</summary>
        public MAPIFolder GetContactsFolder() => folder;

        /// <summary>The entries, by name; rebuilt after a change to the store.</summary>
        internal List<AddressEntry> Entries()
        {
            if (entries != null && version == Model.Version) return entries;
            version = Model.Version;
            var result = new List<AddressEntry>();
            if (folder == null)
            {
                result.AddRange(galEntries);
            }
            else
            {
                var used = new HashSet<string>();
                foreach (OutlookItem item in folder.itemList)
                {
                    if (item is ContactItem c)
                    {
                        // Only Email1 and the business fax give entries in this stub, while
                        // Outlook's address book also lists a contact's Email2 and Email3
                        // addresses and its home and other fax numbers.
                        if (!string.IsNullOrEmpty(c.Email1Address)) result.Add(Cached(c, "Email1", used));
                        if (!string.IsNullOrEmpty(c.BusinessFaxNumber)) result.Add(Cached(c, "BusinessFax", used));
                    }
                    else if (item is DistListItem d)
                    {
                        result.Add(Cached(d, "DL", used));
                    }
                }
                foreach (string stale in cache.Keys.Where(k => !used.Contains(k)).ToList()) cache.Remove(stale);
            }
            result.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.CurrentCultureIgnoreCase));
            entries = result;
            return entries;
        }

        AddressEntry Cached(OutlookItem item, string kind, HashSet<string> used)
        {
            string key = item.GetHashCode() + "/" + kind;
            if (!cache.TryGetValue(key, out AddressEntry e) || e.Item != item)
            {
                e = item is DistListItem d ? (AddressEntry)new DistListAddressEntry(Session, this, d) : new ContactAddressEntry(Session, this, (ContactItem)item, kind);
                cache[key] = e;
            }
            used.Add(key);
            return e;
        }

        public override string ToString() => Name;
    }

    public class AddressEntries : ModelCollection<AddressEntry>
    {
        internal AddressEntries(NameSpace session, object parent, Func<List<AddressEntry>> source)
            : base(session, parent, source, "The entry \"{0}\" could not be found.") { }

        internal override bool Matches(AddressEntry e, string name) => Same(e.Name, name);
    }

    public class AddressEntry
    {
        string name, address, type;

        internal AddressEntry(NameSpace session, object parent, string name, string address, string type, OlAddressEntryUserType userType)
        {
            Session = session;
            Parent = parent;
            this.name = name;
            this.address = address;
            this.type = type;
            AddressEntryUserType = userType;
            ID = Model.NewId();
        }

        public NameSpace Session { get; }
        /// <summary>The address list the entry belongs to (null for a one-off address).</summary>
        public object Parent { get; internal set; }
        public string ID { get; }
        public virtual string Name { get => name; set => name = value; }
        public virtual string Address { get => address; set => address = value; }
        /// <summary>"SMTP", "EX", "FAX" or "MAPIPDL".</summary>
        public virtual string Type { get => type; set => type = value; }
        public OlAddressEntryUserType AddressEntryUserType { get; }

        /// <summary>The members of a distribution list, else null.</summary>
        public virtual AddressEntries Members => null;

        public virtual ExchangeUser GetExchangeUser() => null;
        public virtual ExchangeDistributionList GetExchangeDistributionList() => null;
        public virtual ContactItem GetContact() => null;

        /// <summary>Deletes what the entry stands for (the contact, the list, the Exchange entry).</summary>
        public virtual void Delete() => throw Model.Error("This entry cannot be deleted.");

        /// <summary>Shows the entry's details (the contact's inspector, else the host's details dialog).</summary>
        public virtual void Details(object HWnd = null) => Session.ShowDetails(this);

        internal virtual OutlookItem Item => null;

        internal virtual bool Matches(string text) =>
            string.Equals(Name, text, StringComparison.OrdinalIgnoreCase) || string.Equals(Address, text, StringComparison.OrdinalIgnoreCase);

        public override string ToString() => Name;
    }

    /// <summary>An address book entry of a contact: its e-mail address or its business fax number.</summary>
    internal class ContactAddressEntry : AddressEntry
    {
        readonly ContactItem contact;
        readonly string kind;   // "Email1" or "BusinessFax"

        public ContactAddressEntry(NameSpace session, AddressList list, ContactItem contact, string kind)
            : base(session, list, null, null, null, OlAddressEntryUserType.olOutlookContactAddressEntry)
        {
            this.contact = contact;
            this.kind = kind;
        }

        /// <summary>
        /// Setting Name, Address or Type on a contact's entry is ignored in this stub, while
        /// Outlook's AddressEntry properties can be written and the changes are saved with Update.
        /// </summary>
        public override string Name { get => kind == "Email1" ? contact.Email1DisplayName : contact.FullName + " (Business Fax)"; set { } }
        public override string Address { get => kind == "Email1" ? contact.Email1Address : contact.BusinessFaxNumber; set { } }
        public override string Type { get => kind == "Email1" ? "SMTP" : "FAX"; set { } }
        public override ContactItem GetContact() => contact;
        public override void Delete() => contact.Delete();
        public override void Details(object HWnd = null) => contact.Display();
        internal override OutlookItem Item => contact;
    }

    /// <summary>An address book entry of a distribution list in a contacts folder.</summary>
    internal class DistListAddressEntry : AddressEntry
    {
        readonly DistListItem list;

        public DistListAddressEntry(NameSpace session, AddressList parent, DistListItem list)
            : base(session, parent, null, "", "MAPIPDL", OlAddressEntryUserType.olOutlookDistributionListAddressEntry)
        {
            this.list = list;
        }

        public override string Name { get => list.DLName; set => list.DLName = value; }
        public override AddressEntries Members =>
            new AddressEntries(Session, this, () => list.members.Select(m => m.AddressEntry ?? MemberEntry(m)).ToList());
        public override void Delete() => list.Delete();
        public override void Details(object HWnd = null) => list.Display();
        internal override OutlookItem Item => list;

        AddressEntry MemberEntry(Recipient r)
        {
            r.Resolve();
            return r.AddressEntry ?? new AddressEntry(Session, null, r.Name, r.Address, "SMTP", OlAddressEntryUserType.olSmtpAddressEntry);
        }
    }

    /// <summary>What an Exchange user and an Exchange list share: the Global Address List entry, alias, SMTP address.</summary>
    public abstract class ExchangeAddressEntry : AddressEntry
    {
        /// <summary>
        /// The Address of an Exchange entry is built here from the alias under a fixed organization
        /// path, while in Outlook it is the entry's own legacy Exchange distinguished name from the
        /// directory.
        /// </summary>
        internal ExchangeAddressEntry(NameSpace session, AddressList gal, string name, string alias, string smtp, OlAddressEntryUserType userType)
            : base(session, gal, name, "/o=ExampleOrg/ou=Exchange Administrative Group/cn=Recipients/cn=" + alias, "EX", userType)
        {
            Alias = alias;
            PrimarySmtpAddress = smtp;
        }

        public string Alias { get; set; }
        public string PrimarySmtpAddress { get; set; }

        /// <summary>Removes the entry from the Global Address List.</summary>
        public override void Delete()
        {
            (Parent as AddressList)?.galEntries.Remove(this);
            Model.Changed();
        }

        internal override bool Matches(string text) =>
            base.Matches(text) || string.Equals(PrimarySmtpAddress, text, StringComparison.OrdinalIgnoreCase)
            || string.Equals(Alias, text, StringComparison.OrdinalIgnoreCase);
    }

    public class ExchangeUser : ExchangeAddressEntry
    {
        /// <summary>Host helper: a new Exchange user in the Global Address List.</summary>
        internal ExchangeUser(NameSpace session, AddressList gal, string name, string alias, string smtp)
            : base(session, gal, name, alias, smtp, OlAddressEntryUserType.olExchangeUserAddressEntry) { }

        public string FirstName { get; set; } = "";
        public string LastName { get; set; } = "";
        public string CompanyName { get; set; } = "";
        public string Department { get; set; } = "";
        public string JobTitle { get; set; } = "";
        public string OfficeLocation { get; set; } = "";
        public string BusinessTelephoneNumber { get; set; } = "";
        public string MobileTelephoneNumber { get; set; } = "";

        public override ExchangeUser GetExchangeUser() => this;
    }

    public class ExchangeDistributionList : ExchangeAddressEntry
    {
        internal readonly List<AddressEntry> memberList = new List<AddressEntry>();

        internal ExchangeDistributionList(NameSpace session, AddressList gal, string name, string alias, string smtp)
            : base(session, gal, name, alias, smtp, OlAddressEntryUserType.olExchangeDistributionListAddressEntry) { }

        public override AddressEntries Members => new AddressEntries(Session, this, () => memberList.ToList());
        public override ExchangeDistributionList GetExchangeDistributionList() => this;
    }
}
