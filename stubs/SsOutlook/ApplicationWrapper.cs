// Stand-in for the add-in framework SsOutlook (ApplicationWrapper: the Outlook application's events): plain code.
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SsOutlook
{
    /// <summary>Hooks Application.ItemSend into OnItemSend.</summary>
    public class ApplicationWrapper
    {
        public AddinLogic Logic { get; private set; }
        private Outlook.Application application;

        public ApplicationWrapper(AddinLogic logic, Outlook.Application application)
        {
            Logic = logic;
            this.application = application;
            application.ItemSend += Application_ItemSend;
        }

        private void Application_ItemSend(object Item, ref bool Cancel)
        {
            OnItemSend(Item, ref Cancel);
        }

        /// <summary>Called before an item is sent; setting Cancel stops the send.</summary>
        protected virtual void OnItemSend(object Item, ref bool Cancel)
        {
        }

        /// <summary>Unhooks the events.</summary>
        public void Release()
        {
            if (application != null)
            {
                application.ItemSend -= Application_ItemSend;
                application = null;
            }
        }
    }
}
