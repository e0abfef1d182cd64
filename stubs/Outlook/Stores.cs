// Stand-in for the Outlook object model (Microsoft.Office.Interop.Outlook): Stores, Store, Accounts, Account, in memory.
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Outlook
{
    public class Stores : ModelCollection<Store>
    {
        internal Stores(NameSpace session, List<Store> list) : base(session, session, list, "The store could not be found.") { }

        internal override bool Matches(Store s, string name) => Same(s.DisplayName, name);
    }

    public class Store
    {
        internal readonly Dictionary<OlDefaultFolders, MAPIFolder> defaultFolders = new Dictionary<OlDefaultFolders, MAPIFolder>();

        /// <summary>Host helper: a new empty store (root folder named after it) added to the session.</summary>
        public Store(NameSpace session, string displayName)
        {
            Session = session;
            DisplayName = displayName;
            StoreID = Model.NewId();
            Root = new MAPIFolder(this, null, displayName, OlItemType.olMailItem);
            session.storeList.Add(this);
        }

        public NameSpace Session { get; }
        public Application Application => Session.Application;
        public string StoreID { get; }
        public string DisplayName { get; set; }

        internal MAPIFolder Root { get; }

        public MAPIFolder GetRootFolder() => Root;

        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
        {
            MAPIFolder f = DefaultFolder(FolderType);
            if (f == null) throw Model.Error("The folder could not be found.");
            return f;
        }

        internal MAPIFolder DefaultFolder(OlDefaultFolders type)
        {
            defaultFolders.TryGetValue(type, out MAPIFolder f);
            return f;
        }

        /// <summary>Host helper: marks a folder as the store's default folder of that kind.</summary>
        public void SetDefaultFolder(OlDefaultFolders type, MAPIFolder folder) => defaultFolders[type] = folder;

        public override string ToString() => DisplayName;
    }

    public class Accounts : ModelCollection<Account>
    {
        internal Accounts(NameSpace session, List<Account> list) : base(session, session, list, "The account could not be found.") { }

        /// <summary>By display name or SMTP address.</summary>
        internal override bool Matches(Account a, string name) => Same(a.DisplayName, name) || Same(a.SmtpAddress, name);
    }

    public class Account
    {
        /// <summary>Host helper: a new account delivering to the store, added to the session.</summary>
        public Account(NameSpace session, string smtpAddress, string displayName, string userName, Store deliveryStore)
        {
            Session = session;
            SmtpAddress = smtpAddress;
            DisplayName = displayName;
            UserName = userName;
            DeliveryStore = deliveryStore;
            session.accountList.Add(this);
        }

        public NameSpace Session { get; }
        public string SmtpAddress { get; }
        public string DisplayName { get; }
        public string UserName { get; }
        public Store DeliveryStore { get; }

        public override string ToString() => DisplayName;
    }
}
