/*
 * Relays Outlook explorer-window events to the add-in logic. Each override first runs the base
 * wrapper's handling and then calls the matching BizLogic handler, passing this wrapper. The
 * folder and inline-response overrides also pass along the new folder or the response accessor.
 */
using SsOutlook;
using Microsoft.Office.Interop.Outlook;

namespace EvriLio
{
    public class ExplorerWrapper : SsOutlook.ExplorerWrapper
    {
        public ExplorerWrapper(BizLogic logic, Microsoft.Office.Interop.Outlook.Explorer explorer) : base(logic, explorer)
        {
        }

        protected override void OnExplorerActivate()
        {
            // The conditional call skips the handler when Logic is null, because casting null
            // gives null.
            base.OnExplorerActivate();
            ((BizLogic)Logic)?.OnExplorerActivate(this);
        }

        protected override void ExplorerSelectionChange()
        {
            base.ExplorerSelectionChange();
            ((BizLogic)Logic)?.OnExplorerSelectionChange(this);
        }

        protected override void ExplorerCurrentFolderChange(MAPIFolder? folder)
        {
            base.ExplorerCurrentFolderChange(folder);
            ((BizLogic)Logic)?.OnExplorerCurrentFolderChange(this, folder);
        }

        protected override void ExplorerAttachmentSelectionChange()
        {
            base.ExplorerAttachmentSelectionChange();
            ((BizLogic)Logic)?.OnExplorerAttachmentSelectionChange(this);
        }

        protected override void ExplorerInlineResponse(ItemEventAccessor accessor)
        {
            base.ExplorerInlineResponse(accessor);
            ((BizLogic)Logic)?.OnExplorerInlineResponse(this, accessor);
        }

        protected override void ExplorerInlineResponseClose()
        {
            base.ExplorerInlineResponseClose();
            ((BizLogic)Logic)?.OnExplorerInlineResponseClose(this);
        }
    }
}
