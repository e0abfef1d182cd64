// Stand-in for the Outlook object model (Microsoft.Office.Interop.Outlook): Explorers, Explorer, Inspectors,
// Inspector and Selection, in memory. The host drives them through the helpers marked "Host helper"; each
// raises the events Outlook raises for that user action.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    public class Explorers : IEnumerable, ExplorersEvents_Event
    {
        internal readonly List<Explorer> list = new List<Explorer>();

        internal Explorers(Application app)
        {
            Application = app;
        }

        public Application Application { get; }
        public NameSpace Session => Application.Session;
        public object Parent => Application;
        public int Count => list.Count;

        public event ExplorersEvents_NewExplorerEventHandler NewExplorer;

        public Explorer this[object Index]
        {
            get
            {
                int i = Convert.ToInt32(Index);
                if (i < 1 || i > list.Count) throw new IndexOutOfRangeException("Array index out of bounds.");
                return list[i - 1];
            }
        }

        /// <summary>A new explorer on the folder (not shown until Display); raises NewExplorer.</summary>
        public Explorer Add(object Folder, object DisplayMode = null)
        {
            MAPIFolder folder = Folder as MAPIFolder ?? Session.DefaultStore?.DefaultFolder(OlDefaultFolders.olFolderInbox);
            Explorer e = new Explorer(Application, folder);
            list.Add(e);
            Raise.Each(NewExplorer, h => h(e));
            return e;
        }

        public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();
    }

    public class Explorer : ExplorerEvents_10_Event
    {
        List<object> selection = new List<object>();
        List<Attachment> attachmentSelection = new List<Attachment>();
        ExplorerEvents_10_ActivateEventHandler activateHandlers;
        ExplorerEvents_10_CloseEventHandler closeHandlers;

        internal Explorer(Application app, MAPIFolder folder)
        {
            Application = app;
            CurrentFolder = folder;
        }

        public Application Application { get; }
        public NameSpace Session => Application.Session;
        public object Parent => Application;
        public string Caption => CurrentFolder == null ? "Outlook" : CurrentFolder.Name + " - " + CurrentFolder.Store.DisplayName;

        /// <summary>The folder shown; setting it switches folders as SelectFolder does.</summary>
        public MAPIFolder CurrentFolder { get; private set; }

        /// <summary>The selected items (a snapshot).</summary>
        public Selection Selection => new Selection(this, selection);

        /// <summary>The attachments selected in the reading pane (the add-in calls it as a method).</summary>
        public AttachmentSelection AttachmentSelection() => new AttachmentSelection(this, attachmentSelection);

        /// <summary>The inline reply being written in the reading pane, or null.</summary>
        public object ActiveInlineResponse { get; private set; }

        public event ExplorerEvents_10_DeactivateEventHandler Deactivate;
        public event ExplorerEvents_10_SelectionChangeEventHandler SelectionChange;
        public event ExplorerEvents_10_FolderSwitchEventHandler FolderSwitch;
        public event ExplorerEvents_10_AttachmentSelectionChangeEventHandler AttachmentSelectionChange;
        public event ExplorerEvents_10_InlineResponseEventHandler InlineResponse;
        public event ExplorerEvents_10_InlineResponseCloseEventHandler InlineResponseClose;

        event ExplorerEvents_10_ActivateEventHandler ExplorerEvents_10_Event.Activate
        {
            add { activateHandlers += value; }
            remove { activateHandlers -= value; }
        }

        event ExplorerEvents_10_CloseEventHandler ExplorerEvents_10_Event.Close
        {
            add { closeHandlers += value; }
            remove { closeHandlers -= value; }
        }

        /// <summary>Shows the explorer and makes it the active window.</summary>
        public void Display() => Activate();

        /// <summary>Makes the explorer the active window (raises Deactivate on the old one, Activate here).</summary>
        public void Activate()
        {
            if (!Application.Explorers.list.Contains(this)) throw Model.Error("The explorer has been closed.");
            Application.ActivateWindow(this);
        }

        /// <summary>Closes the explorer; raises Close.</summary>
        public void Close()
        {
            if (!Application.Explorers.list.Contains(this)) return;
            if (ActiveInlineResponse != null) CloseInlineResponse();
            Raise.Each(closeHandlers, h => h());
            Application.Explorers.list.Remove(this);
            Application.RemoveWindow(this);
        }

        /// <summary>Host helper (and Outlook's): shows another folder; raises FolderSwitch, then SelectionChange
        /// (the selection is emptied).</summary>
        public void SelectFolder(MAPIFolder Folder)
        {
            if (Folder == null || Folder == CurrentFolder) return;
            if (ActiveInlineResponse != null) CloseInlineResponse();
            CurrentFolder = Folder;
            Raise.Each(FolderSwitch, h => h());
            SetSelection(new object[0]);
        }

        /// <summary>Host helper: selects these items (raises SelectionChange; the attachment selection is emptied).</summary>
        public void Select(IEnumerable<object> items) => SetSelection(items);

        void SetSelection(IEnumerable<object> items)
        {
            var next = (items ?? new object[0]).Where(i => i != null).ToList();
            bool changed = !next.SequenceEqual(selection);
            selection = next;
            if (attachmentSelection.Count > 0) SelectAttachments(new Attachment[0]);
            if (changed) Raise.Each(SelectionChange, h => h());
        }

        /// <summary>Host helper: selects attachments of the selected item in the reading pane; raises AttachmentSelectionChange.</summary>
        public void SelectAttachments(IEnumerable<Attachment> attachments)
        {
            var next = (attachments ?? new Attachment[0]).ToList();
            if (next.SequenceEqual(attachmentSelection)) return;
            attachmentSelection = next;
            Raise.Each(AttachmentSelectionChange, h => h());
        }

        /// <summary>Host helper: starts an inline reply in the reading pane; raises InlineResponse.</summary>
        public void StartInlineResponse(object item)
        {
            if (ActiveInlineResponse != null) CloseInlineResponse();
            ActiveInlineResponse = item;
            Raise.Each(InlineResponse, h => h(item));
        }

        /// <summary>Host helper: ends the inline reply; raises InlineResponseClose.</summary>
        public void CloseInlineResponse()
        {
            if (ActiveInlineResponse == null) return;
            ActiveInlineResponse = null;
            Raise.Each(InlineResponseClose, h => h());
        }

        internal void RaiseActivate() => Raise.Each(activateHandlers, h => h());
        internal void RaiseDeactivate() => Raise.Each(Deactivate, h => h());

        public override string ToString() => Caption;
    }

    public class Inspectors : IEnumerable, InspectorsEvents_Event
    {
        internal readonly List<Inspector> list = new List<Inspector>();

        internal Inspectors(Application app)
        {
            Application = app;
        }

        public Application Application { get; }
        public NameSpace Session => Application.Session;
        public object Parent => Application;
        public int Count => list.Count;

        public event InspectorsEvents_NewInspectorEventHandler NewInspector;

        public Inspector this[object Index]
        {
            get
            {
                int i = Convert.ToInt32(Index);
                if (i < 1 || i > list.Count) throw new IndexOutOfRangeException("Array index out of bounds.");
                return list[i - 1];
            }
        }

        /// <summary>A new inspector on the item (not shown until Display); raises NewInspector.</summary>
        public Inspector Add(object Item)
        {
            if (!(Item is OutlookItem item)) throw Model.Error("The item cannot be shown in an inspector.");
            Inspector i = new Inspector(Application, item);
            list.Add(i);
            Raise.Each(NewInspector, h => h(i));
            return i;
        }

        /// <summary>Host helper (what MailItem.Display does): the item's open inspector, else a new one
        /// (NewInspector), shown and made the active window.</summary>
        public Inspector Open(object Item)
        {
            Inspector i = For(Item) ?? Add(Item);
            i.Display();
            return i;
        }

        internal Inspector For(object item) => list.FirstOrDefault(i => i.item == item);

        public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();
    }

    public class Inspector : InspectorEvents_10_Event
    {
        internal readonly OutlookItem item;
        List<Attachment> attachmentSelection = new List<Attachment>();
        InspectorEvents_10_ActivateEventHandler activateHandlers;
        InspectorEvents_10_CloseEventHandler closeHandlers;

        internal Inspector(Application app, OutlookItem item)
        {
            Application = app;
            this.item = item;
        }

        public Application Application { get; }
        public NameSpace Session => Application.Session;
        public object Parent => Application;
        public string Caption => (string.IsNullOrEmpty(item.Subject) ? "Untitled" : item.Subject) + " - " + item.MessageClass;

        /// <summary>The item shown (MailItem, ContactItem, ...).</summary>
        public dynamic CurrentItem => item;

        /// <summary>The attachments selected in the inspector (the add-in calls it as a method).</summary>
        public AttachmentSelection AttachmentSelection() => new AttachmentSelection(this, attachmentSelection);

        public event InspectorEvents_10_DeactivateEventHandler Deactivate;
        public event InspectorEvents_10_AttachmentSelectionChangeEventHandler AttachmentSelectionChange;

        event InspectorEvents_10_ActivateEventHandler InspectorEvents_10_Event.Activate
        {
            add { activateHandlers += value; }
            remove { activateHandlers -= value; }
        }

        event InspectorEvents_10_CloseEventHandler InspectorEvents_10_Event.Close
        {
            add { closeHandlers += value; }
            remove { closeHandlers -= value; }
        }

        /// <summary>Shows the inspector and makes it the active window.</summary>
        public void Display(object Modal = null) => Activate();

        /// <summary>Makes the inspector the active window (raises Deactivate on the old one, Activate here).</summary>
        public void Activate()
        {
            if (!Application.Inspectors.list.Contains(this)) throw Model.Error("The inspector has been closed.");
            Application.ActivateWindow(this);
        }

        /// <summary>Closes the inspector: the item's Close event (cancelable), olSave saves the item, then the
        /// inspector's Close event.</summary>
        public void Close(OlInspectorClose SaveMode)
        {
            if (!Application.Inspectors.list.Contains(this)) return;
            if (item.RaiseClose()) return;
            if (SaveMode == OlInspectorClose.olSave) item.Save();
            CloseWindow();
        }

        /// <summary>Host helper: selects attachments of the item; raises AttachmentSelectionChange.</summary>
        public void SelectAttachments(IEnumerable<Attachment> attachments)
        {
            var next = (attachments ?? new Attachment[0]).ToList();
            if (next.SequenceEqual(attachmentSelection)) return;
            attachmentSelection = next;
            Raise.Each(AttachmentSelectionChange, h => h());
        }

        /// <summary>Is the inspector still open?</summary>
        public bool IsOpen => Application.Inspectors.list.Contains(this);

        // Closes without asking the item (after Send, or when the item is deleted).
        internal void CloseWindow()
        {
            if (!Application.Inspectors.list.Contains(this)) return;
            Raise.Each(closeHandlers, h => h());
            Application.Inspectors.list.Remove(this);
            Application.RemoveWindow(this);
        }

        internal void RaiseActivate() => Raise.Each(activateHandlers, h => h());
        internal void RaiseDeactivate() => Raise.Each(Deactivate, h => h());

        public override string ToString() => Caption;
    }

    public class Selection : IEnumerable
    {
        readonly List<object> list;

        internal Selection(object parent, IEnumerable<object> items)
        {
            Parent = parent;
            list = items.ToList();
        }

        public object Parent { get; }
        public int Count => list.Count;

        /// <summary>The 1-based selected item.</summary>
        public dynamic this[object Index]
        {
            get
            {
                int i = Convert.ToInt32(Index);
                if (i < 1 || i > list.Count) throw new IndexOutOfRangeException("Array index out of bounds.");
                return list[i - 1];
            }
        }

        public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();
    }
}
