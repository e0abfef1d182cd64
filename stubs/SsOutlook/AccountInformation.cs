// Stand-in for the add-in framework SsOutlook (AccountInformation: one mail account of the session): plain code.
namespace SsOutlook
{
    public class AccountInformation
    {
        public string DisplayName { get; private set; }
        public string SmtpAddress { get; private set; }
        /// <summary>The StoreID of the store that receives the account's mail.</summary>
        public string DeliveryStoreId { get; private set; }

        public AccountInformation(string display_name, string smtp_address, string delivery_store_id)
        {
            DisplayName = display_name;
            SmtpAddress = smtp_address;
            DeliveryStoreId = delivery_store_id;
        }
    }
}
