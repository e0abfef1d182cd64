/*
 * Hands Outlook's item-send event to the accessor that manages the mail being sent. The accessor
 * is looked up first through the active inspector, then through the active explorer, and it may
 * set Cancel to stop the send. The COM window objects fetched for the lookup are released whatever
 * the outcome.
 */
using EvriLio.Accessor;

namespace EvriLio
{
    public class ApplicationWrapper : SsOutlook.ApplicationWrapper
    {
        public ApplicationWrapper(SsOutlook.AddinLogic logic, Microsoft.Office.Interop.Outlook.Application application) : base(logic, application)
        {
        }

        /// <summary>
        /// Cancel is passed by reference, so the accessor's choice goes back to Outlook. An
        /// exception is logged and not rethrown, so Outlook continues with whatever value Cancel
        /// holds at that point.
        /// </summary>
        protected override void OnItemSend(object Item, ref bool Cancel)
        {
            Logic.DebugLog("ApplicationWrapper::OnItemSend");

            Microsoft.Office.Interop.Outlook.Inspector? inspector = null;
            Microsoft.Office.Interop.Outlook.Explorer? explorer = null;
            try
            {
                ItemInterfaceAccessor? itemAccessor = null;
                inspector = ((BizLogic)Logic).OutlookApplication.ActiveInspector();
                if (inspector != null)
                {
                    itemAccessor = ((BizLogic)Logic).FindInspectorItemAccessor(inspector, Item);
                }
                // If no inspector is open, or the inspector does not hold this item, the lookup
                // falls back to the explorer.
                if (itemAccessor == null)
                {
                    explorer = ((BizLogic)Logic).OutlookApplication.ActiveExplorer();
                    if (explorer != null)
                    {
                        itemAccessor = ((BizLogic)Logic).FindExplorerItemAccessor(explorer, Item);
                    }
                }
                if (itemAccessor != null)
                {
                    itemAccessor.ItemSend(ref Cancel);
                }
                else
                {
                    Logic.WarningLog("Cannot find sending message item");
                }
            }
            catch (System.Exception e)
            {
                Logic.ErrorLog("Failed to send item event" + e.Message);
            }
            finally
            {
                // Both objects were obtained here and are released here, including after a failed
                // lookup.
                if (explorer != null)
                {
                    Logic.ReleaseComObject(explorer);
                }
                if (inspector != null)
                {
                    Logic.ReleaseComObject(inspector);
                }
            }
        }
    }
}
