// Stand-in for the Outlook object model (Microsoft.Office.Interop.Outlook): MAPIFolder, Folders and
// PropertyAccessor, in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    public class MAPIFolder
    {
        internal readonly List<OutlookItem> itemList = new List<OutlookItem>();
        internal readonly List<MAPIFolder> folderList = new List<MAPIFolder>();
        internal MAPIFolder parentFolder;
        string name;
        Items items;
        Folders folders;
        PropertyAccessor accessor;

        internal MAPIFolder(Store store, MAPIFolder parent, string name, OlItemType type)
        {
            Store = store;
            parentFolder = parent;
            this.name = name;
            DefaultItemType = type;
            EntryID = Model.NewId();
        }

        public Application Application => Store.Application;
        public NameSpace Session => Store.Session;
        public string EntryID { get; }
        public string StoreID => Store.StoreID;
        public Store Store { get; internal set; }

        /// <summary>The parent folder, or the NameSpace for a store's root folder.</summary>
        public object Parent => (object)parentFolder ?? Session;

        public string Name
        {
            get => name;
            set
            {
                if (name == value) return;
                if (parentFolder != null && parentFolder.folderList.Any(f => f != this && string.Equals(f.name, value, StringComparison.OrdinalIgnoreCase)))
                    throw Model.Error("Cannot rename the folder: a folder with that name already exists.");
                name = value;
                Model.Changed();
                parentFolder?.Folders.RaiseChange(this);
            }
        }

        public OlItemType DefaultItemType { get; internal set; }

        /// <summary>"\\store\Inbox\Sub".</summary>
        public string FullFolderPath => parentFolder == null ? "\\\\" + name : parentFolder.FullFolderPath + "\\" + name;

        public bool ShowAsOutlookAB { get; set; }

        public Items Items => items ?? (items = new Items(this));
        public Folders Folders => folders ?? (folders = new Folders(this));
        public PropertyAccessor PropertyAccessor => accessor ?? (accessor = new PropertyAccessor(this, FolderProperty));

        // Computed MAPI properties of a folder.
        object FolderProperty(string schema)
        {
            // Only these four tags are computed. Any other proptag, such as PR_ENTRYID, throws in
            // GetProperty unless SetProperty stored it first, whereas Outlook reads any property
            // the folder actually has.
            switch (PropertyAccessor.Tag(schema))
            {
                case "0x360a000b": return folderList.Count > 0;                  // PR_SUBFOLDERS
                case "0x36020003": return itemList.Count;                        // PR_CONTENT_COUNT
                case "0x3001001f": case "0x3001001e": return name;              // PR_DISPLAY_NAME
                case "0x3613001f": case "0x3613001e":                            // PR_CONTAINER_CLASS
                    // Task, note and journal folders report IPF.Note here, while Outlook gives
                    // them IPF.Task, IPF.StickyNote and IPF.Journal. Only contact and calendar
                    // folders get their own class in this stub.
                    return DefaultItemType == OlItemType.olContactItem ? "IPF.Contact"
                        : DefaultItemType == OlItemType.olAppointmentItem ? "IPF.Appointment" : "IPF.Note";
                default: return PropertyAccessor.NotComputed;
            }
        }

        /// <summary>Copies the folder with its items and subfolders into the destination; returns the copy.</summary>
        public MAPIFolder CopyTo(MAPIFolder DestinationFolder)
        {
            if (DestinationFolder == null) throw Model.Error("No destination folder.");
            if (DestinationFolder == this || DestinationFolder.IsUnder(this)) throw Model.Error("Cannot copy the folder into itself.");
            MAPIFolder copy = DestinationFolder.Folders.AddFolder(UniqueName(DestinationFolder, name), DefaultItemType);
            copy.ShowAsOutlookAB = ShowAsOutlookAB;
            foreach (OutlookItem item in itemList.ToArray())
                item.CloneInto(copy);
            foreach (MAPIFolder sub in folderList.ToArray())
                sub.CopyTo(copy);
            return copy;
        }

        /// <summary>Moves the folder (with everything in it) under the destination.</summary>
        public void MoveTo(MAPIFolder DestinationFolder)
        {
            if (DestinationFolder == null) throw Model.Error("No destination folder.");
            if (parentFolder == null) throw Model.Error("Cannot move the root folder.");
            if (DestinationFolder == this || DestinationFolder.IsUnder(this)) throw Model.Error("Cannot move the folder into itself.");
            if (DestinationFolder == parentFolder) return;
            if (DestinationFolder.folderList.Any(f => string.Equals(f.name, name, StringComparison.OrdinalIgnoreCase)))
                throw Model.Error("A folder with that name already exists.");
            MAPIFolder old = parentFolder;
            old.folderList.Remove(this);
            parentFolder = DestinationFolder;
            DestinationFolder.folderList.Add(this);
            foreach (MAPIFolder f in AllFolders()) f.Store = DestinationFolder.Store;
            Model.Changed();
            old.Folders.RaiseRemove();
            DestinationFolder.Folders.RaiseAdd(this);
        }

        /// <summary>Moves the folder into Deleted Items, or removes it for good when it is there already.</summary>
        public void Delete()
        {
            if (parentFolder == null) throw Model.Error("Cannot delete the root folder.");
            if (Store.defaultFolders.ContainsValue(this)) throw Model.Error("Cannot delete a default folder.");
            MAPIFolder deleted = Store.DefaultFolder(OlDefaultFolders.olFolderDeletedItems);
            if (deleted != null && !IsInDeletedItems)
            {
                if (deleted.folderList.Any(f => string.Equals(f.name, name, StringComparison.OrdinalIgnoreCase)))
                    Name = UniqueName(deleted, name);
                MoveTo(deleted);
                return;
            }
            MAPIFolder old = parentFolder;
            old.folderList.Remove(this);
            parentFolder = null;
            Model.Changed();
            old.Folders.RaiseRemove();
        }

        internal bool IsUnder(MAPIFolder ancestor)
        {
            for (MAPIFolder f = parentFolder; f != null; f = f.parentFolder)
                if (f == ancestor) return true;
            return false;
        }

        internal bool IsInDeletedItems
        {
            get
            {
                MAPIFolder deleted = Store.DefaultFolder(OlDefaultFolders.olFolderDeletedItems);
                return deleted != null && (this == deleted || IsUnder(deleted));
            }
        }

        /// <summary>This folder and every folder under it.</summary>
        internal IEnumerable<MAPIFolder> AllFolders()
        {
            yield return this;
            foreach (MAPIFolder sub in folderList.ToArray())
                foreach (MAPIFolder f in sub.AllFolders())
                    yield return f;
        }

        internal void AddItem(OutlookItem item)
        {
            item.parent = this;
            if (itemList.Contains(item)) return;
            itemList.Add(item);
            item.InFolder = true;
            Model.Changed();
            Items.RaiseAdd(item);
        }

        internal void RemoveItem(OutlookItem item)
        {
            if (!itemList.Remove(item)) return;
            item.InFolder = false;
            Model.Changed();
            Items.RaiseRemove();
        }

        static string UniqueName(MAPIFolder dest, string name)
        {
            string n = name;
            for (int i = 1; dest.folderList.Any(f => string.Equals(f.name, n, StringComparison.OrdinalIgnoreCase)); i++)
                n = name + " (" + i + ")";
            return n;
        }

        public override string ToString() => FullFolderPath;
    }

    public class Folders : ModelCollection<MAPIFolder>
    {
        const string NotFound = "The folder \"{0}\" could not be found.";
        readonly MAPIFolder owner;

        internal Folders(MAPIFolder owner) : base(owner.Session, owner, owner.folderList, NotFound)
        {
            this.owner = owner;
        }

        // The session's root folders.
        internal Folders(NameSpace session, List<MAPIFolder> roots) : base(session, session, roots, NotFound) { }

        public event FoldersEvents_FolderAddEventHandler FolderAdd;
        public event FoldersEvents_FolderChangeEventHandler FolderChange;
        public event FoldersEvents_FolderRemoveEventHandler FolderRemove;

        internal override bool Matches(MAPIFolder f, string name) => Same(f.Name, name);

        /// <summary>A new subfolder; Type is an OlDefaultFolders value (contacts, calendar, inbox...), else the parent's kind.</summary>
        public MAPIFolder Add(string Name, object Type = null)
        {
            OlItemType type = owner?.DefaultItemType ?? OlItemType.olMailItem;
            if (!Model.IsMissing(Type))
            {
                switch ((OlDefaultFolders)Convert.ToInt32(Type))
                {
                    case OlDefaultFolders.olFolderContacts: type = OlItemType.olContactItem; break;
                    case OlDefaultFolders.olFolderCalendar: type = OlItemType.olAppointmentItem; break;
                    case OlDefaultFolders.olFolderTasks: type = OlItemType.olTaskItem; break;
                    case OlDefaultFolders.olFolderNotes: type = OlItemType.olNoteItem; break;
                    case OlDefaultFolders.olFolderJournal: type = OlItemType.olJournalItem; break;
                    default: type = OlItemType.olMailItem; break;
                }
            }
            return AddFolder(Name, type);
        }

        internal MAPIFolder AddFolder(string name, OlItemType type)
        {
            if (owner == null) throw Model.Error("Cannot add a folder here.");
            if (string.IsNullOrWhiteSpace(name)) throw Model.Error("A folder name is required.");
            if (owner.folderList.Any(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)))
                throw Model.Error("Cannot create the folder: a folder named \"" + name + "\" already exists.");
            MAPIFolder folder = new MAPIFolder(owner.Store, owner, name, type);
            owner.folderList.Add(folder);
            Model.Changed();
            RaiseAdd(folder);
            return folder;
        }

        internal void RaiseAdd(MAPIFolder f) => Raise.Each(FolderAdd, h => h(f));
        internal void RaiseChange(MAPIFolder f) => Raise.Each(FolderChange, h => h(f));
        internal void RaiseRemove() => Raise.Each(FolderRemove, h => h());
    }

    /// <summary>MAPI properties by schema name: computed ones of the owner, else the values set on it.</summary>
    public class PropertyAccessor
    {
        internal static readonly object NotComputed = new object();
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        readonly Func<string, object> computed;

        internal PropertyAccessor(object parent, Func<string, object> computed = null)
        {
            Parent = parent;
            this.computed = computed;
        }

        public object Parent { get; }

        /// <summary>The property's value; throws as Outlook does when the property does not exist.</summary>
        public dynamic GetProperty(string SchemaName)
        {
            if (computed != null)
            {
                object v = computed(SchemaName);
                if (v != NotComputed) return v;
            }
            if (values.TryGetValue(SchemaName, out object value)) return value;
            throw Model.Error("The property \"" + SchemaName + "\" is unknown or cannot be found.");
        }

        public void SetProperty(string SchemaName, object Value)
        {
            // The value is stored under the schema name as given. For a tag the owner computes,
            // such as PR_SUBJECT on an item, GetProperty keeps returning the computed value and
            // Subject does not change, whereas in Outlook setting that property changes the
            // subject.
            values[SchemaName] = Value;
            (Parent as OutlookItem)?.MarkChanged();
        }

        /// <summary>The lower-case property tag ("0x360a000b") of a proptag schema name, else the name.</summary>
        internal static string Tag(string schema)
        {
            const string prefix = "http://schemas.microsoft.com/mapi/proptag/";
            if (schema != null && schema.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                return schema.Substring(prefix.Length).ToLowerInvariant();
            return schema;
        }
    }
}
