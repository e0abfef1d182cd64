// Stand-in for the Outlook object model (Microsoft.Office.Interop.Outlook): Items and the items themselves
// (MailItem, ContactItem, DistListItem, AppointmentItem), in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    public class Items : ModelCollection<OutlookItem>, ItemsEvents_Event
    {
        readonly MAPIFolder folder;

        internal Items(MAPIFolder folder) : base(folder.Session, folder, folder.itemList, "The item \"{0}\" could not be found.")
        {
            this.folder = folder;
        }

        public event ItemsEvents_ItemAddEventHandler ItemAdd;
        public event ItemsEvents_ItemChangeEventHandler ItemChange;
        public event ItemsEvents_ItemRemoveEventHandler ItemRemove;

        /// <summary>1-based index, or the subject (a contact's full name, a list's name) of an item.</summary>
        public new dynamic this[object Index] => base[Index];

        internal override bool Matches(OutlookItem i, string name) => Same(i.Subject, name);

        /// <summary>A new unsaved item of the folder's kind, or of the given OlItemType or message class; Save puts it in the folder.</summary>
        public dynamic Add(object Type = null)
        {
            OlItemType type = folder.DefaultItemType;
            if (Type is string cls)
            {
                if (cls.StartsWith("IPM.Contact", StringComparison.OrdinalIgnoreCase)) type = OlItemType.olContactItem;
                else if (cls.StartsWith("IPM.DistList", StringComparison.OrdinalIgnoreCase)) type = OlItemType.olDistributionListItem;
                else if (cls.StartsWith("IPM.Appointment", StringComparison.OrdinalIgnoreCase)) type = OlItemType.olAppointmentItem;
                else type = OlItemType.olMailItem;
            }
            else if (!Model.IsMissing(Type))
            {
                type = (OlItemType)Convert.ToInt32(Type);
            }
            return OutlookItem.Create(folder.Application, type, folder);
        }

        internal void RaiseAdd(object item) => Raise.Each(ItemAdd, h => h(item));
        internal void RaiseChange(object item) => Raise.Each(ItemChange, h => h(item));
        internal void RaiseRemove() => Raise.Each(ItemRemove, h => h());
    }

    /// <summary>What every in-memory item shares: id, folder, subject, body, attachments, properties, events.</summary>
    public abstract class OutlookItem : ItemEvents_10_Event
    {
        internal MAPIFolder parent;
        internal bool InFolder;
        string id;
        Attachments attachments;
        PropertyAccessor accessor;

        protected OutlookItem(Application app, MAPIFolder parent)
        {
            Application = app;
            this.parent = parent;
        }

        internal static OutlookItem Create(Application app, OlItemType type, MAPIFolder folder)
        {
            switch (type)
            {
                case OlItemType.olMailItem: return new MailItem(app, folder);
                case OlItemType.olContactItem: return new ContactItem(app, folder);
                case OlItemType.olDistributionListItem: return new DistListItem(app, folder);
                case OlItemType.olAppointmentItem: return new AppointmentItem(app, folder);
                default: throw Model.Error("This item type is not supported.");
            }
        }

        public Application Application { get; }
        public NameSpace Session => Application.Session;

        /// <summary>The item's folder (for a new item, the folder it will be saved in).</summary>
        public object Parent => parent;

        /// <summary>Empty until the item is saved.</summary>
        public string EntryID => id ?? "";
        public abstract string MessageClass { get; }
        public virtual string Subject { get; set; } = "";
        public string Body { get; set; } = "";
        public bool Saved { get; internal set; }

        public Attachments Attachments => attachments ?? (attachments = new Attachments(this));
        public PropertyAccessor PropertyAccessor => accessor ?? (accessor = new PropertyAccessor(this, ComputedProperty));

        internal virtual object ComputedProperty(string schema)
        {
            switch (PropertyAccessor.Tag(schema))
            {
                case "0x0037001f": case "0x0037001e": return Subject;            // PR_SUBJECT
                case "0x001a001f": case "0x001a001e": return MessageClass;       // PR_MESSAGE_CLASS
                case "0x1000001f": case "0x1000001e": return Body;               // PR_BODY
                default: return PropertyAccessor.NotComputed;
            }
        }

        internal void MarkChanged()
        {
            Saved = false;
        }

        // ---- events

        public event ItemEvents_10_AttachmentAddEventHandler AttachmentAdd;
        public event ItemEvents_10_AttachmentRemoveEventHandler AttachmentRemove;
        public event ItemEvents_10_BeforeAttachmentReadEventHandler BeforeAttachmentRead;
        ItemEvents_10_CloseEventHandler closeHandlers;

        event ItemEvents_10_CloseEventHandler ItemEvents_10_Event.Close
        {
            add { closeHandlers += value; }
            remove { closeHandlers -= value; }
        }

        internal bool RaiseClose() { bool c = false; Raise.Each(closeHandlers, h => h(ref c)); return c; }
        internal bool RaiseBeforeAttachmentRead(Attachment a) { bool c = false; Raise.Each(BeforeAttachmentRead, h => h(a, ref c)); return c; }
        internal void RaiseAttachmentAdd(Attachment a) => Raise.Each(AttachmentAdd, h => h(a));

        // ---- actions

        /// <summary>Saves the item into its folder (a new item into the folder it was made for).</summary>
        public void Save()
        {
            Saved = true;
            MAPIFolder folder = parent ?? DefaultFolder();
            if (folder == null) throw Model.Error("There is no folder to save the item in.");
            EnsureId();
            if (InFolder && folder.itemList.Contains(this))
            {
                Model.Changed();
                folder.Items.RaiseChange(this);
            }
            else
            {
                folder.AddItem(this);
            }
        }

        /// <summary>Opens the item in an inspector (an open one is brought to the front).</summary>
        public void Display(object Modal = null)
        {
            Application.Inspectors.Open(this);
        }


        /// <summary>Moves the item into Deleted Items, or removes it for good when it is there already.</summary>
        public void Delete()
        {
            CloseInspectors();
            if (!InFolder || parent == null) return;
            MAPIFolder deleted = parent.Store.DefaultFolder(OlDefaultFolders.olFolderDeletedItems);
            if (deleted != null && !parent.IsInDeletedItems)
                Move(deleted);
            else
                parent.RemoveItem(this);
        }

        /// <summary>Moves the item into the folder; returns it.</summary>
        public dynamic Move(MAPIFolder DestFldr)
        {
            if (DestFldr == null) throw Model.Error("No destination folder.");
            if (InFolder && parent != null) parent.RemoveItem(this);
            EnsureId();
            Saved = true;
            DestFldr.AddItem(this);
            return this;
        }

        /// <summary>A saved copy of the item in the same folder (an unsaved copy for an unsaved item).</summary>
        public dynamic Copy()
        {
            OutlookItem copy = Clone();
            if (InFolder && parent != null)
            {
                copy.EnsureId();
                copy.Saved = true;
                parent.AddItem(copy);
            }
            return copy;
        }

        /// <summary>Host helper: opens the attachment as the user would: raises BeforeAttachmentRead and, unless
        /// cancelled, saves it to a new temporary file and returns that path; else null.</summary>
        public string OpenAttachment(Attachment attachment)
        {
            if (RaiseBeforeAttachmentRead(attachment)) return null;
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "OutlookStandIn", Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(dir);
            string file = string.IsNullOrEmpty(attachment.FileName) ? "attachment" : attachment.FileName;
            string path = System.IO.Path.Combine(dir, file);
            attachment.SaveAsFile(path);
            return path;
        }

        // ---- internals

        internal void EnsureId()
        {
            if (id == null) id = Model.NewId();
        }

        internal virtual MAPIFolder DefaultFolder() => Session.DefaultStore?.DefaultFolder(OlDefaultFolders.olFolderDrafts);

        internal void CloseInspectors()
        {
            Inspector insp;
            while ((insp = Application.Inspectors.For(this)) != null)
                insp.CloseWindow();
        }

        /// <summary>A copy with a new identity, no handlers, and its own attachments and properties.</summary>
        internal OutlookItem Clone()
        {
            OutlookItem c = (OutlookItem)MemberwiseClone();
            c.id = null;
            c.InFolder = false;
            c.Saved = false;
            c.AttachmentAdd = null; c.AttachmentRemove = null; c.BeforeAttachmentRead = null;
            c.closeHandlers = null;
            c.accessor = null;
            if (accessor != null)
                foreach (var kv in accessor.values) c.PropertyAccessor.values[kv.Key] = kv.Value;
            c.attachments = null;
            if (attachments != null)
                foreach (Attachment a in attachments.list) c.Attachments.list.Add(a.CloneFor(c));
            c.CloneParts(this);
            return c;
        }

        /// <summary>Copies the item's own collections (recipients, members) from the original.</summary>
        internal virtual void CloneParts(OutlookItem original) { }

        /// <summary>A saved copy in the folder (folder copies).</summary>
        internal void CloneInto(MAPIFolder folder)
        {
            OutlookItem c = Clone();
            c.EnsureId();
            c.Saved = true;
            folder.AddItem(c);
        }

        public override string ToString() => Subject;
    }

    public class MailItem : OutlookItem
    {
        Recipients recipients;

        internal MailItem(Application app, MAPIFolder parent) : base(app, parent) { }
        public override string MessageClass => "IPM.Note";

        public Recipients Recipients => recipients ?? (recipients = new Recipients(this));

        /// <summary>The To recipients' names, "; "-separated; setting replaces them.</summary>
        public string To { get => Recipients.Names((int)OlMailRecipientType.olTo); set => Recipients.SetNames((int)OlMailRecipientType.olTo, value); }
        public string CC { get => Recipients.Names((int)OlMailRecipientType.olCC); set => Recipients.SetNames((int)OlMailRecipientType.olCC, value); }
        public string BCC { get => Recipients.Names((int)OlMailRecipientType.olBCC); set => Recipients.SetNames((int)OlMailRecipientType.olBCC, value); }

        public bool Sent { get; internal set; }
        public DateTime SentOn { get; set; } = new DateTime(4501, 1, 1);
        public DateTime ReceivedTime { get; set; } = new DateTime(4501, 1, 1);
        public string SenderName { get; set; } = "";
        public string SenderEmailAddress { get; set; } = "";

        /// <summary>The account the mail goes out through (null: the first account).</summary>
        public Account SendUsingAccount { get; set; }

        internal override object ComputedProperty(string schema)
        {
            switch (PropertyAccessor.Tag(schema))
            {
                case "0x0c1f001f": case "0x0c1f001e": return SenderEmailAddress;  // PR_SENDER_EMAIL_ADDRESS
                case "0x0c1a001f": case "0x0c1a001e": return SenderName;          // PR_SENDER_NAME
                default: return base.ComputedProperty(schema);
            }
        }

        /// <summary>Raises Application.ItemSend; unless cancelled, the mail is marked sent,
        /// its inspector closes and it moves into Sent Items of its store.</summary>
        public void Send()
        {
            if (Sent) throw Model.Error("The item has already been sent.");
            if (Application.RaiseItemSend(this)) return;
            Recipients.ResolveAll();
            Account account = SendUsingAccount ?? Session.accountList.FirstOrDefault();
            Sent = true;
            SentOn = DateTime.Now;
            if (account != null)
            {
                SenderName = string.IsNullOrEmpty(account.UserName) ? account.DisplayName : account.UserName;
                SenderEmailAddress = account.SmtpAddress;
            }
            CloseInspectors();
            Store store = account?.DeliveryStore ?? parent?.Store ?? Session.DefaultStore;
            MAPIFolder sentItems = store?.DefaultFolder(OlDefaultFolders.olFolderSentMail);
            if (sentItems != null)
                Move(sentItems);
        }

        internal override void CloneParts(OutlookItem original)
        {
            recipients = null;
            MailItem m = (MailItem)original;
            if (m.recipients != null) Recipients.CopyFrom(m.recipients);
        }
    }

    public class ContactItem : OutlookItem
    {
        string fullName, firstName = "", lastName = "", email1DisplayName, email1AddressType;

        internal ContactItem(Application app, MAPIFolder parent) : base(app, parent) { }
        public override string MessageClass => "IPM.Contact";

        public override string Subject { get => FullName; set => FullName = value; }

        /// <summary>The set full name, else first and last name.</summary>
        public string FullName
        {
            get => fullName ?? (firstName + " " + lastName).Trim();
            set
            {
                fullName = value ?? "";
                string v = fullName.Trim();
                int sp = v.LastIndexOf(' ');
                if (sp < 0) { firstName = ""; lastName = v; }
                else { firstName = v.Substring(0, sp).Trim(); lastName = v.Substring(sp + 1); }
            }
        }

        public string FirstName { get => firstName; set { firstName = value ?? ""; fullName = null; } }
        public string LastName { get => lastName; set { lastName = value ?? ""; fullName = null; } }
        public string Suffix { get; set; } = "";
        public string NickName { get; set; } = "";
        public string CompanyName { get; set; } = "";
        public string Department { get; set; } = "";
        public string JobTitle { get; set; } = "";

        public string Email1Address { get; set; } = "";
        public string Email1AddressType
        {
            get => email1AddressType ?? (string.IsNullOrEmpty(Email1Address) ? "" : "SMTP");
            set => email1AddressType = value;
        }
        /// <summary>The set display name, else the full name, else the address.</summary>
        public string Email1DisplayName
        {
            get => email1DisplayName ?? (string.IsNullOrEmpty(Email1Address) ? "" : (string.IsNullOrEmpty(FullName) ? Email1Address : FullName));
            set => email1DisplayName = value;
        }

        public string Email2Address { get; set; } = "";
        public string Email3Address { get; set; } = "";

        public string BusinessTelephoneNumber { get; set; } = "";
        public string HomeTelephoneNumber { get; set; } = "";
        public string MobileTelephoneNumber { get; set; } = "";
        public string BusinessFaxNumber { get; set; } = "";

        internal override MAPIFolder DefaultFolder() => Session.DefaultStore?.DefaultFolder(OlDefaultFolders.olFolderContacts);
    }

    public class DistListItem : OutlookItem
    {
        internal List<Recipient> members = new List<Recipient>();

        internal DistListItem(Application app, MAPIFolder parent) : base(app, parent) { }
        public override string MessageClass => "IPM.DistList";

        public string DLName { get; set; } = "";
        public override string Subject { get => DLName; set => DLName = value; }
        public int MemberCount => members.Count;

        /// <summary>Adds a (resolved) recipient as member; a member with the same name and address is kept once.</summary>
        public void AddMember(Recipient Recipient)
        {
            if (Recipient == null) throw Model.Error("No recipient.");
            if (!Recipient.Resolved) Recipient.Resolve();
            Recipient m = Recipient.Copy();
            if (members.Any(x => string.Equals(x.Address, m.Address, StringComparison.OrdinalIgnoreCase)
                              && string.Equals(x.Name, m.Name, StringComparison.OrdinalIgnoreCase))) return;
            members.Add(m);
            MarkChanged();
        }

        internal override MAPIFolder DefaultFolder() => Session.DefaultStore?.DefaultFolder(OlDefaultFolders.olFolderContacts);

        internal override void CloneParts(OutlookItem original)
        {
            members = ((DistListItem)original).members.Select(m => m.Copy()).ToList();
        }
    }

    public class AppointmentItem : OutlookItem
    {
        Recipients recipients;

        internal AppointmentItem(Application app, MAPIFolder parent) : base(app, parent) { }
        public override string MessageClass => "IPM.Appointment";

        public OlMeetingStatus MeetingStatus { get; set; } = OlMeetingStatus.olNonMeeting;
        public Recipients Recipients => recipients ?? (recipients = new Recipients(this));
        public string Organizer => Session.accountList.FirstOrDefault()?.DisplayName ?? "";
        public string RequiredAttendees { get => Recipients.Names((int)OlMeetingRecipientType.olRequired); set => Recipients.SetNames((int)OlMeetingRecipientType.olRequired, value); }
        public string OptionalAttendees { get => Recipients.Names((int)OlMeetingRecipientType.olOptional); set => Recipients.SetNames((int)OlMeetingRecipientType.olOptional, value); }
        public string Resources { get => Recipients.Names((int)OlMeetingRecipientType.olResource); set => Recipients.SetNames((int)OlMeetingRecipientType.olResource, value); }

        /// <summary>Sends the meeting request: raises Application.ItemSend; unless cancelled,
        /// the appointment is saved in its calendar and its inspector closes.</summary>
        public void Send()
        {
            if (Application.RaiseItemSend(this)) return;
            Recipients.ResolveAll();
            CloseInspectors();
            Save();
        }

        internal override MAPIFolder DefaultFolder() => Session.DefaultStore?.DefaultFolder(OlDefaultFolders.olFolderCalendar);

        internal override void CloneParts(OutlookItem original)
        {
            recipients = null;
            AppointmentItem a = (AppointmentItem)original;
            if (a.recipients != null) Recipients.CopyFrom(a.recipients);
        }
    }
}
