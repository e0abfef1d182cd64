// Stand-in for the add-in framework SsOutlook (ItemEventAccessor: the accessor of an item the add-in manages): plain code.
using System;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SsOutlook
{
    /// <summary>
    /// The accessor of an item the add-in manages (an item open in an inspector, an inline
    /// response, the selected item). With release_on_close, the item's Close event closes it.
    /// </summary>
    public class ItemEventAccessor : ItemPropertyAccessor
    {
        private Outlook.ItemEvents_10_Event itemEvents;

        public ItemEventAccessor(AddinLogic logic, object item, bool is_inline, bool release_on_close,
            bool inspector_child = false, bool manage_reply = true, bool manage_attachments = true)
            : base(logic, item, release_on_close)
        {
            if (release_on_close)
            {
                itemEvents = item as Outlook.ItemEvents_10_Event;
                if (itemEvents != null)
                {
                    itemEvents.Close += Item_Close;
                }
            }
        }

        private void Item_Close(ref bool Cancel)
        {
            try
            {
                Close();
            }
            catch (Exception e)
            {
                Logic.ErrorLog(e.Message, "ItemEventAccessor.Close");
            }
        }

        /// <summary>Unhooks the item's events and ends the wrapping.</summary>
        public override void Close()
        {
            if (itemEvents != null)
            {
                itemEvents.Close -= Item_Close;
                itemEvents = null;
            }
            base.Close();
        }
    }
}
