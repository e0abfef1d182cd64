// Stand-in for the Outlook object model (Microsoft.Office.Interop.Outlook): the event delegates and event
// interfaces, named as in the interop assembly, and the in-memory raising helper (a handler's exception is
// caught and written to Console.Error, as Outlook does).
using System;

namespace Microsoft.Office.Interop.Outlook
{
    // Application
    public delegate void ApplicationEvents_11_ItemSendEventHandler(object Item, ref bool Cancel);

    // Explorers / Inspectors
    public delegate void ExplorersEvents_NewExplorerEventHandler(Explorer Explorer);
    public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);

    // Explorer
    public delegate void ExplorerEvents_10_ActivateEventHandler();
    public delegate void ExplorerEvents_10_SelectionChangeEventHandler();
    public delegate void ExplorerEvents_10_FolderSwitchEventHandler();
    public delegate void ExplorerEvents_10_AttachmentSelectionChangeEventHandler();
    public delegate void ExplorerEvents_10_InlineResponseEventHandler(object Item);
    public delegate void ExplorerEvents_10_InlineResponseCloseEventHandler();
    public delegate void ExplorerEvents_10_CloseEventHandler();

    /// <summary>
    /// Outlook's interface also has Deactivate, BeforeFolderSwitch and more events. This stub
    /// declares only these seven, so the others cannot be handled through it.
    /// </summary>
    public interface ExplorerEvents_10_Event
    {
        event ExplorerEvents_10_ActivateEventHandler Activate;
        event ExplorerEvents_10_SelectionChangeEventHandler SelectionChange;
        event ExplorerEvents_10_FolderSwitchEventHandler FolderSwitch;
        event ExplorerEvents_10_AttachmentSelectionChangeEventHandler AttachmentSelectionChange;
        event ExplorerEvents_10_InlineResponseEventHandler InlineResponse;
        event ExplorerEvents_10_InlineResponseCloseEventHandler InlineResponseClose;
        event ExplorerEvents_10_CloseEventHandler Close;
    }

    // Inspector
    public delegate void InspectorEvents_10_ActivateEventHandler();
    public delegate void InspectorEvents_10_DeactivateEventHandler();
    public delegate void InspectorEvents_10_CloseEventHandler();
    public delegate void InspectorEvents_10_AttachmentSelectionChangeEventHandler();

    /// <summary>
    /// Outlook's interface also has BeforeMaximize, BeforeMinimize, BeforeMove, BeforeSize and
    /// PageChange. Only four events are declared here.
    /// </summary>
    public interface InspectorEvents_10_Event
    {
        event InspectorEvents_10_ActivateEventHandler Activate;
        event InspectorEvents_10_DeactivateEventHandler Deactivate;
        event InspectorEvents_10_CloseEventHandler Close;
        event InspectorEvents_10_AttachmentSelectionChangeEventHandler AttachmentSelectionChange;
    }

    // Items / Folders
    public delegate void ItemsEvents_ItemAddEventHandler(object Item);
    public delegate void ItemsEvents_ItemChangeEventHandler(object Item);
    public delegate void ItemsEvents_ItemRemoveEventHandler();

    public interface ItemsEvents_Event
    {
        event ItemsEvents_ItemAddEventHandler ItemAdd;
        event ItemsEvents_ItemChangeEventHandler ItemChange;
        event ItemsEvents_ItemRemoveEventHandler ItemRemove;
    }

    public delegate void FoldersEvents_FolderAddEventHandler(MAPIFolder Folder);
    public delegate void FoldersEvents_FolderChangeEventHandler(MAPIFolder Folder);
    public delegate void FoldersEvents_FolderRemoveEventHandler();

    // Items (mail, contact, appointment, distribution list)
    public delegate void ItemEvents_10_AttachmentAddEventHandler(Attachment Attachment);
    public delegate void ItemEvents_10_AttachmentRemoveEventHandler(Attachment Attachment);
    public delegate void ItemEvents_10_BeforeAttachmentReadEventHandler(Attachment Attachment, ref bool Cancel);
    public delegate void ItemEvents_10_CloseEventHandler(ref bool Cancel);

    /// <summary>
    /// Outlook's item events also include Open, Write, Send, PropertyChange, BeforeDelete and many
    /// others. This stub declares just these four.
    /// </summary>
    public interface ItemEvents_10_Event
    {
        event ItemEvents_10_AttachmentAddEventHandler AttachmentAdd;
        event ItemEvents_10_AttachmentRemoveEventHandler AttachmentRemove;
        event ItemEvents_10_BeforeAttachmentReadEventHandler BeforeAttachmentRead;
        event ItemEvents_10_CloseEventHandler Close;
    }

    /// <summary>Raises an event handler by handler; an exception from one is written to Console.Error.</summary>
    internal static class Raise
    {
        public static void Each<T>(T handlers, Action<T> call) where T : Delegate
        {
            if (handlers == null) return;
            foreach (Delegate d in handlers.GetInvocationList())
            {
                try
                {
                    call((T)d);
                }
                catch (System.Exception e)
                {
                    Console.Error.WriteLine("Outlook: an add-in event handler failed: " + e);
                }
            }
        }
    }
}
