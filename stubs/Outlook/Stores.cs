// Stand-in for the Outlook object model (Microsoft.Office.Interop.Outlook): Stores, Store, Accounts, Account, in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    public class Stores : IEnumerable
    {
        readonly List<Store> list;

        internal Stores(NameSpace session, List<Store> list)
        {
            Session = session;
            this.list = list;
        }

        public NameSpace Session { get; }
        public Application Application => Session.Application;
        public object Parent => Session;
        public int Count => list.Count;

        /// <summary>1-based index, or a store's display name.</summary>
        public Store this[object Index]
        {
            get
            {
                if (Index is string name)
                    return list.FirstOrDefault(s => string.Equals(s.DisplayName, name, StringComparison.OrdinalIgnoreCase))
                        ?? throw Model.Error("The store could not be found.");
                int i = Convert.ToInt32(Index);
                if (i < 1 || i > list.Count) throw new IndexOutOfRangeException("Array index out of bounds.");
                return list[i - 1];
            }
        }

        public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();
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
        public object Parent => Session;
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

    public class Accounts : IEnumerable
    {
        readonly List<Account> list;

        internal Accounts(NameSpace session, List<Account> list)
        {
            Session = session;
            this.list = list;
        }

        public NameSpace Session { get; }
        public Application Application => Session.Application;
        public object Parent => Session;
        public int Count => list.Count;

        /// <summary>1-based index, or an account's display name or SMTP address.</summary>
        public Account this[object Index]
        {
            get
            {
                if (Index is string name)
                    return list.FirstOrDefault(a => string.Equals(a.DisplayName, name, StringComparison.OrdinalIgnoreCase)
                                                 || string.Equals(a.SmtpAddress, name, StringComparison.OrdinalIgnoreCase))
                        ?? throw Model.Error("The account could not be found.");
                int i = Convert.ToInt32(Index);
                if (i < 1 || i > list.Count) throw new IndexOutOfRangeException("Array index out of bounds.");
                return list[i - 1];
            }
        }

        public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();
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
        public Application Application => Session.Application;
        public object Parent => Session;
        public string SmtpAddress { get; }
        public string DisplayName { get; }
        public string UserName { get; }
        public Store DeliveryStore { get; }

        public override string ToString() => DisplayName;
    }
}
