// Stand-in for the add-in framework SsOutlook (ItemPropertyAccessor: an Outlook item's body, sender, recipients, account): plain code.
using System.Collections.Generic;
using System.Text;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SsOutlook
{
    /// <summary>The properties of an Outlook item: body, sender, recipients by type, account.</summary>
    public class ItemPropertyAccessor : ItemInterface
    {
        private List<MailAddressDetail> toList;
        private List<MailAddressDetail> ccList;
        private List<MailAddressDetail> bccList;

        public ItemPropertyAccessor(AddinLogic logic, object item, bool release_on_close)
            : base(logic, item, release_on_close)
        {
        }

        /// <summary>The body text of the item.</summary>
        public virtual string Body
        {
            get
            {
                dynamic item = Item;
                return item == null ? null : (string)item.Body;
            }
            set
            {
                dynamic item = Item;
                item.Body = value;
            }
        }

        /// <summary>The sender as "Name &lt;address&gt;" (the organizer for an appointment), or null.</summary>
        public virtual string From
        {
            get
            {
                Outlook.MailItem mail = Item as Outlook.MailItem;
                if (mail != null)
                {
                    string name = mail.SenderName;
                    string addr = mail.SenderEmailAddress;
                    if (string.IsNullOrEmpty(addr))
                    {
                        return string.IsNullOrEmpty(name) ? null : name;
                    }
                    if (string.IsNullOrEmpty(name) || name == addr)
                    {
                        return addr;
                    }
                    return name + " <" + addr + ">";
                }
                Outlook.AppointmentItem appointment = Item as Outlook.AppointmentItem;
                if (appointment != null)
                {
                    return appointment.Organizer;
                }
                return null;
            }
        }

        /// <summary>The names of the To (required) recipients joined by "; ".</summary>
        public virtual string To { get { return JoinRecipients(Outlook.OlMailRecipientType.olTo); } }
        /// <summary>The names of the Cc (optional) recipients joined by "; ".</summary>
        public virtual string Cc { get { return JoinRecipients(Outlook.OlMailRecipientType.olCC); } }
        /// <summary>The names of the Bcc (resource) recipients joined by "; ".</summary>
        public virtual string Bcc { get { return JoinRecipients(Outlook.OlMailRecipientType.olBCC); } }

        public virtual List<MailAddressDetail> ToList
        {
            get { return toList ?? (toList = BuildList(Outlook.OlMailRecipientType.olTo)); }
        }

        public virtual List<MailAddressDetail> CcList
        {
            get { return ccList ?? (ccList = BuildList(Outlook.OlMailRecipientType.olCC)); }
        }

        public virtual List<MailAddressDetail> BccList
        {
            get { return bccList ?? (bccList = BuildList(Outlook.OlMailRecipientType.olBCC)); }
        }

        /// <summary>Forgets the recipient lists, so that they are read again from the item.</summary>
        public virtual void ResetRecipientsProperties()
        {
            toList = null;
            ccList = null;
            bccList = null;
        }

        /// <summary>The recipients of the item, or null for an item without any.</summary>
        public virtual Outlook.Recipients getRecipients()
        {
            try
            {
                dynamic item = Item;
                return item == null ? null : (Outlook.Recipients)item.Recipients;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
            {
                return null;
            }
        }

        /// <summary>
        /// The account of the item: a mail's sending account, else the account
        /// whose delivery store holds the item.
        /// </summary>
        public virtual Outlook.Account getAccount()
        {
            Outlook.Account account = null;
            Outlook.MailItem mail = Item as Outlook.MailItem;
            if (mail != null)
            {
                account = mail.SendUsingAccount;
            }
            if (account != null)
            {
                return account;
            }
            try
            {
                dynamic item = Item;
                Outlook.MAPIFolder folder = item.Parent as Outlook.MAPIFolder;
                if (folder == null || Logic.OutlookSession == null)
                {
                    return null;
                }
                string store_id = folder.StoreID;
                Outlook.Accounts accounts = Logic.OutlookSession.Accounts;
                for (int i = 1; i <= accounts.Count; i++)
                {
                    Outlook.Account a = accounts[i];
                    if (a.DeliveryStore != null && a.DeliveryStore.StoreID == store_id)
                    {
                        return a;
                    }
                }
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
            {
            }
            return null;
        }

        /// <summary>Shows the item in an inspector.</summary>
        public virtual void Display()
        {
            dynamic item = Item;
            item.Display();
        }

        private string JoinRecipients(Outlook.OlMailRecipientType type)
        {
            Outlook.Recipients recipients = getRecipients();
            if (recipients == null)
            {
                return null;
            }
            StringBuilder text = new StringBuilder();
            for (int i = 1; i <= recipients.Count; i++)
            {
                Outlook.Recipient r = recipients[i];
                if (r.Type == (int)type)
                {
                    if (text.Length > 0)
                    {
                        text.Append("; ");
                    }
                    text.Append(string.IsNullOrEmpty(r.Name) ? r.Address : r.Name);
                }
            }
            return text.ToString();
        }

        private List<MailAddressDetail> BuildList(Outlook.OlMailRecipientType type)
        {
            List<MailAddressDetail> list = new List<MailAddressDetail>();
            Outlook.Recipients recipients = getRecipients();
            if (recipients == null)
            {
                return list;
            }
            ContactFinder contacts = null;
            for (int i = 1; i <= recipients.Count; i++)
            {
                Outlook.Recipient r = recipients[i];
                if (r.Type == (int)type)
                {
                    if (contacts == null)
                    {
                        contacts = new ContactFinder(Logic);
                    }
                    list.Add(new MailAddressDetail(Logic, r, contacts));
                }
            }
            return list;
        }
    }
}
