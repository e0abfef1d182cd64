// Stand-in for the Outlook object model (Microsoft.Office.Interop.Outlook): Explorers, Explorer, Inspectors,
// Inspector and Selection, in memory. The host drives them through the helpers marked "Host helper"; each
// raises the events Outlook raises for that user action.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    public class Explorers : ModelCollection<Explorer>
    {
        internal Explorers(Application app) : base(app.Session, app, new List<Explorer>()) { }

        public event ExplorersEvents_NewExplorerEventHandler NewExplorer;

        /// <summary>A new explorer on the folder (not shown until Display); raises NewExplorer.</summary>
        public Explorer Add(object Folder, object DisplayMode = null)
        {
            MAPIFolder folder = Folder as MAPIFolder ?? Session.DefaultStore?.DefaultFolder(OlDefaultFolders.olFolderInbox);
            Explorer e = new Explorer(Application, folder);
            list.Add(e);
            Raise.Each(NewExplorer, h => h(e));
            return e;
        }
    }

    /// <summary>What an explorer and an inspector share: application, activation, closing, the attachment selection.</summary>
    public abstract class ModelWindow
    {
        internal List<Attachment> attachmentSelection = new List<Attachment>();
        readonly string kind;

        internal ModelWindow(Application app, string kind)
        {
            Application = app;
            this.kind = kind;
        }

        public Application Application { get; }
        public NameSpace Session => Application.Session;

        // The open windows of this kind (the Explorers' or Inspectors' list).
        internal abstract IList Windows { get; }

        /// <summary>The attachments selected (the add-in calls it as a method).</summary>
        public AttachmentSelection AttachmentSelection() => new AttachmentSelection(Session, this, attachmentSelection);

        /// <summary>Makes the window the active one (raises Deactivate on the old one, Activate here).</summary>
        public void Activate()
        {
            if (!Windows.Contains(this)) throw Model.Error("The " + kind + " has been closed.");
            Application.ActivateWindow(this);
        }

        /// <summary>Host helper: selects attachments of the item shown; raises AttachmentSelectionChange.</summary>
        public void SelectAttachments(IEnumerable<Attachment> attachments)
        {
            var next = (attachments ?? new Attachment[0]).ToList();
            if (next.SequenceEqual(attachmentSelection)) return;
            attachmentSelection = next;
            RaiseAttachmentSelectionChange();
        }

        // Closes the window: raises Close, then it leaves the open windows.
        internal void CloseWindow()
        {
            if (!Windows.Contains(this)) return;
            RaiseClose();
            Windows.Remove(this);
            Application.RemoveWindow(this);
        }

        internal abstract void RaiseActivate();
        internal virtual void RaiseDeactivate() { }
        internal abstract void RaiseClose();
        internal abstract void RaiseAttachmentSelectionChange();
    }

    public class Explorer : ModelWindow, ExplorerEvents_10_Event
    {
        List<object> selection = new List<object>();
        ExplorerEvents_10_ActivateEventHandler activateHandlers;
        ExplorerEvents_10_CloseEventHandler closeHandlers;

        internal Explorer(Application app, MAPIFolder folder) : base(app, "explorer")
        {
            CurrentFolder = folder;
        }

        internal override IList Windows => Application.Explorers.list;
        public string Caption => CurrentFolder == null ? "Outlook" : CurrentFolder.Name + " - " + CurrentFolder.Store.DisplayName;

        /// <summary>The folder shown; setting it switches folders as SelectFolder does.</summary>
        public MAPIFolder CurrentFolder { get; private set; }

        /// <summary>The selected items (a snapshot).</summary>
        public Selection Selection => new Selection(Session, this, selection);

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

        /// <summary>Starts an inline reply in the reading pane; raises InlineResponse.</summary>
        public void StartInlineResponse(object item) => Raise.Each(InlineResponse, h => h(item));

        /// <summary>Ends the inline reply; raises InlineResponseClose.</summary>
        public void CloseInlineResponse() => Raise.Each(InlineResponseClose, h => h());

        /// <summary>Closes the explorer; raises Close.</summary>
        public void Close()
        {
            if (!Windows.Contains(this)) return;
            CloseWindow();
        }

        /// <summary>Host helper (and Outlook's): shows another folder; raises FolderSwitch, then SelectionChange
        /// (the selection is emptied).</summary>
        public void SelectFolder(MAPIFolder Folder)
        {
            if (Folder == null || Folder == CurrentFolder) return;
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

        internal override void RaiseActivate() => Raise.Each(activateHandlers, h => h());
        internal override void RaiseClose() => Raise.Each(closeHandlers, h => h());
        internal override void RaiseAttachmentSelectionChange() => Raise.Each(AttachmentSelectionChange, h => h());

        public override string ToString() => Caption;
    }

    public class Inspectors : ModelCollection<Inspector>
    {
        internal Inspectors(Application app) : base(app.Session, app, new List<Inspector>()) { }

        public event InspectorsEvents_NewInspectorEventHandler NewInspector;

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
    }

    public class Inspector : ModelWindow, InspectorEvents_10_Event
    {
        internal readonly OutlookItem item;
        InspectorEvents_10_ActivateEventHandler activateHandlers;
        InspectorEvents_10_CloseEventHandler closeHandlers;

        internal Inspector(Application app, OutlookItem item) : base(app, "inspector")
        {
            this.item = item;
        }

        internal override IList Windows => Application.Inspectors.list;
        public string Caption => (string.IsNullOrEmpty(item.Subject) ? "Untitled" : item.Subject) + " - " + item.MessageClass;

        /// <summary>The item shown (MailItem, ContactItem, ...).</summary>
        public dynamic CurrentItem => item;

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

        /// <summary>Closes the inspector: the item's Close event (cancelable), olSave saves the item, then the
        /// inspector's Close event.</summary>
        public void Close(OlInspectorClose SaveMode)
        {
            if (!IsOpen) return;
            if (item.RaiseClose()) return;
            if (SaveMode == OlInspectorClose.olSave) item.Save();
            CloseWindow();
        }

        /// <summary>Is the inspector still open?</summary>
        public bool IsOpen => Windows.Contains(this);

        internal override void RaiseActivate() => Raise.Each(activateHandlers, h => h());
        internal override void RaiseDeactivate() => Raise.Each(Deactivate, h => h());
        internal override void RaiseClose() => Raise.Each(closeHandlers, h => h());
        internal override void RaiseAttachmentSelectionChange() => Raise.Each(AttachmentSelectionChange, h => h());

        public override string ToString() => Caption;
    }

    public class Selection : ModelCollection<object>
    {
        internal Selection(NameSpace session, object parent, IEnumerable<object> items) : base(session, parent, items.ToList()) { }

        /// <summary>The 1-based selected item.</summary>
        public new dynamic this[object Index] => base[Index];
    }
}
