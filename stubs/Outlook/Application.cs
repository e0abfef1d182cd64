// Stand-in for the Outlook object model (Microsoft.Office.Interop.Outlook): Application and NameSpace, in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    public class Application
    {
        // Open windows (Explorer / Inspector), the most recently activated last.
        readonly List<object> windows = new List<object>();

        /// <summary>An Application on the sample store (store.xml beside the program, else the built-in copy).</summary>
        public Application() : this(null) { }

        /// <summary>An Application on the store described by the XML file (null: the sample store).</summary>
        public Application(string storeXmlPath)
        {
            Session = new NameSpace(this);
            Explorers = new Explorers(this);
            Inspectors = new Inspectors(this);
            if (storeXmlPath == null)
                StoreLoader.LoadSample(this);
            else
                StoreLoader.Load(this, storeXmlPath);
        }

        public NameSpace Session { get; }

        public Explorers Explorers { get; }
        public Inspectors Inspectors { get; }

        public event ApplicationEvents_11_ItemSendEventHandler ItemSend;

        /// <summary>Host helper: called by AddressEntry.Details() and similar dialogs (the host shows them).</summary>
        public event Action<object> DetailsRequested;

        public Explorer ActiveExplorer() => windows.OfType<Explorer>().LastOrDefault();

        public Inspector ActiveInspector() => windows.OfType<Inspector>().LastOrDefault();

        /// <summary>The active window: an Inspector or an Explorer, or null.</summary>
        public dynamic ActiveWindow() => windows.LastOrDefault();

        /// <summary>A new, unsaved item (MailItem, AppointmentItem, ContactItem or DistListItem).</summary>
        public dynamic CreateItem(OlItemType ItemType)
        {
            OlDefaultFolders def;
            switch (ItemType)
            {
                case OlItemType.olMailItem: def = OlDefaultFolders.olFolderDrafts; break;
                case OlItemType.olAppointmentItem: def = OlDefaultFolders.olFolderCalendar; break;
                case OlItemType.olContactItem:
                case OlItemType.olDistributionListItem: def = OlDefaultFolders.olFolderContacts; break;
                // Only mail, appointment, contact and distribution list items can be created in
                // this stub, while Outlook's CreateItem also makes task, note, journal and post
                // items; the other types throw here.
                default: throw Model.Error("This item type is not supported.");
            }
            MAPIFolder folder = Session.DefaultStore?.DefaultFolder(def);
            return OutlookItem.Create(this, ItemType, folder);
        }

        internal bool RaiseItemSend(object item)
        {
            bool cancel = false;
            Raise.Each(ItemSend, h => h(item, ref cancel));
            return cancel;
        }

        internal void RaiseDetails(object o)
        {
            if (DetailsRequested != null)
                Raise.Each(DetailsRequested, h => h(o));
            else
                Console.Error.WriteLine("Outlook: details of " + o);
        }

        // Window activation: Deactivate on the old active window, then Activate on the new one.
        internal void ActivateWindow(object window)
        {
            object old = windows.LastOrDefault();
            windows.Remove(window);
            windows.Add(window);
            if (old == window) return;
            (old as ModelWindow)?.RaiseDeactivate();
            (window as ModelWindow)?.RaiseActivate();
        }

        // A closed window leaves; the next one becomes active.
        internal void RemoveWindow(object window)
        {
            bool wasActive = windows.LastOrDefault() == window;
            windows.Remove(window);
            object next = windows.LastOrDefault();
            if (wasActive && next != null)
                (next as ModelWindow)?.RaiseActivate();
        }
    }

    public partial class NameSpace
    {
        internal readonly List<Store> storeList = new List<Store>();
        internal readonly List<Account> accountList = new List<Account>();
        internal AddressList globalAddressList;
        readonly Dictionary<MAPIFolder, AddressList> folderLists = new Dictionary<MAPIFolder, AddressList>();

        internal NameSpace(Application app)
        {
            Application = app;
        }

        public Application Application { get; }

        public Stores Stores => new Stores(this, storeList);
        public Accounts Accounts => new Accounts(this, accountList);
        /// <summary>
        /// The first store loaded stands as the default store in this stub, while Outlook returns
        /// the default delivery store of the profile, whatever its position in Stores.
        /// </summary>
        public Store DefaultStore => storeList.FirstOrDefault();

        /// <summary>The root folders of the stores.</summary>
        public Folders Folders => new Folders(this, storeList.Select(s => s.Root).ToList());

        /// <summary>Global Address List first, then one list per contacts folder shown as an address book.</summary>
        public AddressLists AddressLists
        {
            get
            {
                var lists = new List<AddressList>();
                // Only the Global Address List and the contacts folders give lists in this stub,
                // while an Exchange account in Outlook also lists its other server address lists,
                // such as All Users.
                if (globalAddressList != null) lists.Add(globalAddressList);
                foreach (Store s in storeList)
                    foreach (MAPIFolder f in s.Root.AllFolders())
                    {
                        if (f.DefaultItemType != OlItemType.olContactItem || !f.ShowAsOutlookAB || f.IsInDeletedItems) continue;
                        if (!folderLists.TryGetValue(f, out AddressList list))
                        {
                            list = new AddressList(this, f);
                            folderLists[f] = list;
                        }
                        lists.Add(list);
                    }
                return new AddressLists(this, lists);
            }
        }

        public AddressList GetGlobalAddressList()
        {
            if (globalAddressList == null) throw Model.Error("The Global Address List is not available.");
            return globalAddressList;
        }

        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
        {
            Store s = DefaultStore;
            if (s == null) throw Model.Error("There is no default store.");
            return s.GetDefaultFolder(FolderType);
        }

        public Store GetStoreFromID(string ID)
        {
            Store s = storeList.FirstOrDefault(x => x.StoreID == ID);
            if (s == null) throw Model.Error("The store could not be found.");
            return s;
        }

        public MAPIFolder GetFolderFromID(string EntryIDFolder, object EntryIDStore = null)
        {
            foreach (Store s in StoresFor(EntryIDStore))
                foreach (MAPIFolder f in s.Root.AllFolders())
                    if (f.EntryID == EntryIDFolder) return f;
            throw Model.Error("The folder could not be found.");
        }

        /// <summary>The item (MailItem, ContactItem, ...) with that entry id.</summary>
        public dynamic GetItemFromID(string EntryIDItem, object EntryIDStore = null)
        {
            foreach (Store s in StoresFor(EntryIDStore))
                foreach (MAPIFolder f in s.Root.AllFolders())
                    foreach (OutlookItem i in f.itemList)
                        if (i.EntryID == EntryIDItem) return i;
            throw Model.Error("The item could not be found.");
        }

        public Recipient CreateRecipient(string RecipientName)
        {
            return new Recipient(this, RecipientName, (int)OlMailRecipientType.olTo);
        }

        IEnumerable<Store> StoresFor(object storeId)
        {
            string id = Model.IsMissing(storeId) ? null : storeId as string;
            return string.IsNullOrEmpty(id) ? storeList : storeList.Where(s => s.StoreID == id);
        }

        internal void ShowDetails(object o) => Application.RaiseDetails(o);
    }
}
