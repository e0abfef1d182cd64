// Stand-in for the add-in framework SsOutlook (AccountList: the mail accounts of the session): plain code.
using System;
using System.Collections.Generic;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SsOutlook
{
    public class AccountList
    {
        public IList<AccountInformation> Items { get; private set; }

        /// <summary>Reads the accounts of the logic's session.</summary>
        public AccountList(AddinLogic logic)
        {
            var items = new List<AccountInformation>();
            try
            {
                Outlook.Accounts accounts = logic.OutlookSession.Accounts;
                for (int i = 1; i <= accounts.Count; i++)
                {
                    Outlook.Account account = accounts[i];
                    Outlook.Store store = account.DeliveryStore;
                    items.Add(new AccountInformation(account.DisplayName, account.SmtpAddress, store?.StoreID));
                }
            }
            catch (Exception e)
            {
                logic.ErrorLog(e.Message, "AccountList");
            }
            Items = items;
        }

        /// <summary>The account whose mail is delivered to this store, or null.</summary>
        public AccountInformation GetAccountForStore(string storeId)
        {
            foreach (AccountInformation info in Items)
            {
                if (info.DeliveryStoreId != null && info.DeliveryStoreId == storeId)
                {
                    return info;
                }
            }
            return null;
        }
    }
}
