// Stand-in for the Outlook object model (Microsoft.Office.Interop.Outlook): loads the in-memory stores from an
// XML file (the format is described in stubs/OutlookHost/store.xml, the sample).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// Builds the in-memory Outlook session from an XML document. Each account element yields a
    /// store and an Account, and each bare store element yields a store. An optional
    /// globalAddressList element fills the session's global list with Exchange users and
    /// distribution lists, whose members are matched by SMTP address or alias among the entries
    /// read before them. Folders are read recursively, and their mail, contact and distList
    /// children become saved items with ids. Each store then gains any missing standard folder,
    /// reusing a top-level folder of that name or creating one. Personal distribution-list members
    /// are resolved only after every store and the global list are loaded, so they can match
    /// entries from any address list, else they become one-off SMTP entries; Model.Changed is then
    /// called once. LoadSample prefers a store.xml in the program's base directory to the embedded
    /// sample, and throws when it falls back to the sample and that resource is missing.
    /// </summary>
    public static class StoreLoader
    {
        /// <summary>The sample store's resource name in this assembly.</summary>
        public const string SampleResource = "Microsoft.Office.Interop.Outlook.store.xml";

        /// <summary>Loads store.xml beside the program if there is one, else the built-in sample.</summary>
        public static void LoadSample(Application app)
        {
            string beside = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "store.xml");
            if (File.Exists(beside))
            {
                Load(app, beside);
                return;
            }
            using (Stream s = typeof(StoreLoader).Assembly.GetManifestResourceStream(SampleResource))
            {
                if (s == null) throw new InvalidOperationException("The sample store resource is missing.");
                Load(app, XDocument.Load(s));
            }
        }

        public static void Load(Application app, string xmlPath) => Load(app, XDocument.Load(xmlPath));

        public static void Load(Application app, XDocument doc)
        {
            NameSpace ns = app.Session;
            var lists = new List<(DistListItem, XElement)>();
            XElement root = doc.Root;
            foreach (XElement a in root.Elements("account"))
            {
                string smtp = (string)a.Attribute("smtp") ?? "";
                XElement se = a.Element("store");
                Store store = LoadStore(app, se, (string)se?.Attribute("name") ?? smtp, lists);
                new Account(ns, smtp, (string)a.Attribute("displayName") ?? smtp, (string)a.Attribute("userName") ?? "", store);
            }
            foreach (XElement se in root.Elements("store"))
                LoadStore(app, se, (string)se.Attribute("name") ?? "Outlook Data File", lists);

            XElement gal = root.Element("globalAddressList");
            if (gal != null)
            {
                AddressList list = new AddressList(ns, (string)gal.Attribute("name") ?? "Global Address List");
                ns.globalAddressList = list;
                foreach (XElement u in gal.Elements("exchangeUser"))
                {
                    list.galEntries.Add(new ExchangeUser(ns, list, (string)u.Attribute("name"), (string)u.Attribute("alias"), (string)u.Attribute("smtp"))
                    {
                        FirstName = Str(u, "firstName"),
                        LastName = Str(u, "lastName"),
                        CompanyName = Str(u, "company"),
                        Department = Str(u, "department"),
                        JobTitle = Str(u, "jobTitle"),
                        OfficeLocation = Str(u, "office"),
                        BusinessTelephoneNumber = Str(u, "businessPhone"),
                        MobileTelephoneNumber = Str(u, "mobilePhone"),
                    });
                }
                foreach (XElement l in gal.Elements("exchangeList"))
                {
                    var dl = new ExchangeDistributionList(ns, list, (string)l.Attribute("name"), (string)l.Attribute("alias"), (string)l.Attribute("smtp"));
                    list.galEntries.Add(dl);
                    foreach (XElement m in l.Elements("member"))
                    {
                        string key = (string)m.Attribute("smtp") ?? (string)m.Attribute("alias");
                        AddressEntry e = list.galEntries.FirstOrDefault(x => x != dl && x.Matches(key));
                        if (e != null) dl.memberList.Add(e);
                    }
                }
            }

            // Distribution list members resolve against the loaded address lists.
            foreach (var (dl, xe) in lists)
            {
                foreach (XElement m in xe.Elements("member"))
                {
                    string name = (string)m.Attribute("name") ?? "";
                    string address = (string)m.Attribute("address") ?? "";
                    Recipient r = ns.CreateRecipient(address.Length > 0 ? address : name);
                    r.Resolve();
                    if (!r.Resolved || (name.Length > 0 && r.AddressEntry?.AddressEntryUserType == OlAddressEntryUserType.olSmtpAddressEntry))
                        r.AddressEntry = new AddressEntry(ns, null, name.Length > 0 ? name : address, address, "SMTP", OlAddressEntryUserType.olSmtpAddressEntry);
                    dl.AddMember(r);
                }
                dl.Saved = true;
            }
            Model.Changed();
        }

        static Store LoadStore(Application app, XElement se, string name, List<(DistListItem, XElement)> lists)
        {
            Store store = new Store(app.Session, name);
            if (se != null)
                foreach (XElement fe in se.Elements("folder"))
                    LoadFolder(app, store, store.Root, fe, lists);

            // The standard folders every mailbox has.
            Ensure(store, OlDefaultFolders.olFolderInbox, "Inbox", OlItemType.olMailItem);
            Ensure(store, OlDefaultFolders.olFolderDrafts, "Drafts", OlItemType.olMailItem);
            Ensure(store, OlDefaultFolders.olFolderSentMail, "Sent Items", OlItemType.olMailItem);
            Ensure(store, OlDefaultFolders.olFolderDeletedItems, "Deleted Items", OlItemType.olMailItem);
            Ensure(store, OlDefaultFolders.olFolderOutbox, "Outbox", OlItemType.olMailItem);
            Ensure(store, OlDefaultFolders.olFolderCalendar, "Calendar", OlItemType.olAppointmentItem);
            MAPIFolder contacts = Ensure(store, OlDefaultFolders.olFolderContacts, "Contacts", OlItemType.olContactItem);
            if (se == null || !se.Descendants("folder").Any(f => (string)f.Attribute("default") == "olFolderContacts"))
                contacts.ShowAsOutlookAB = true;
            return store;
        }

        static MAPIFolder Ensure(Store store, OlDefaultFolders kind, string name, OlItemType type)
        {
            MAPIFolder f = store.DefaultFolder(kind);
            if (f != null) return f;
            f = store.Root.folderList.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase))
                ?? store.Root.Folders.AddFolder(name, type);
            store.SetDefaultFolder(kind, f);
            return f;
        }

        static void LoadFolder(Application app, Store store, MAPIFolder parent, XElement fe, List<(DistListItem, XElement)> lists)
        {
            string def = (string)fe.Attribute("default");
            OlDefaultFolders kind = 0;
            bool isDefault = def != null && Enum.TryParse(def, out kind);
            OlItemType type = parent.DefaultItemType;
            if (isDefault)
                type = kind == OlDefaultFolders.olFolderContacts ? OlItemType.olContactItem
                    : kind == OlDefaultFolders.olFolderCalendar ? OlItemType.olAppointmentItem : OlItemType.olMailItem;
            if (Enum.TryParse((string)fe.Attribute("itemType") ?? "", out OlItemType t)) type = t;
            if (parent == store.Root && !isDefault && fe.Attribute("itemType") == null) type = OlItemType.olMailItem;

            MAPIFolder folder = parent.Folders.AddFolder((string)fe.Attribute("name"), type);
            if (isDefault) store.SetDefaultFolder(kind, folder);
            folder.ShowAsOutlookAB = Bool(fe, "showAsAddressBook", type == OlItemType.olContactItem);

            foreach (XElement e in fe.Elements())
            {
                switch (e.Name.LocalName)
                {
                    case "folder": LoadFolder(app, store, folder, e, lists); break;
                    case "mail": Add(folder, LoadMail(app, folder, e)); break;
                    case "contact": Add(folder, LoadContact(app, folder, e)); break;
                    case "distList":
                        var dl = new DistListItem(app, folder) { DLName = (string)e.Attribute("name") ?? "", Body = Str(e, "note") };
                        Add(folder, dl);
                        lists.Add((dl, e));
                        break;
                }
            }
        }

        static void Add(MAPIFolder folder, OutlookItem item)
        {
            item.EnsureId();
            item.Saved = true;
            folder.AddItem(item);
        }

        static MailItem LoadMail(Application app, MAPIFolder folder, XElement e)
        {
            var m = new MailItem(app, folder)
            {
                Subject = Str(e, "subject"),
                Body = Text(e.Element("body")),
                SenderName = Str(e, "from"),
                SenderEmailAddress = Str(e, "fromAddress"),
            };
            if (DateTime.TryParse((string)e.Attribute("received"), out DateTime received)) m.ReceivedTime = received;
            if (DateTime.TryParse((string)e.Attribute("sent"), out DateTime sent)) { m.SentOn = sent; }
            m.Sent = Bool(e, "isSent", true);
            foreach (XElement r in e.Elements().Where(x => x.Name.LocalName == "to" || x.Name.LocalName == "cc" || x.Name.LocalName == "bcc"))
            {
                string name = Str(r, "name"), address = Str(r, "address");
                Recipient rc = m.Recipients.Add(address.Length > 0 ? address : name);
                rc.Type = (int)(r.Name.LocalName == "to" ? OlMailRecipientType.olTo : r.Name.LocalName == "cc" ? OlMailRecipientType.olCC : OlMailRecipientType.olBCC);
                rc.Resolve();
                if (name.Length > 0 && (!rc.Resolved || rc.AddressEntry.AddressEntryUserType == OlAddressEntryUserType.olSmtpAddressEntry))
                    rc.AddressEntry = new AddressEntry(app.Session, null, name, address, "SMTP", OlAddressEntryUserType.olSmtpAddressEntry);
            }
            foreach (XElement h in e.Elements("header"))
                m.PropertyAccessor.values["http://schemas.microsoft.com/mapi/string/{00020386-0000-0000-C000-000000000046}/" + (string)h.Attribute("name")] = h.Value;
            foreach (XElement a in e.Elements("attachment"))
            {
                byte[] data = (string)a.Attribute("encoding") == "base64"
                    ? Convert.FromBase64String(a.Value.Trim())
                    : Encoding.UTF8.GetBytes(Text(a));
                m.Attachments.list.Add(new Attachment(m.Attachments, (string)a.Attribute("fileName") ?? "attachment", data));
            }
            return m;
        }

        static ContactItem LoadContact(Application app, MAPIFolder folder, XElement e)
        {
            var c = new ContactItem(app, folder)
            {
                CompanyName = Str(e, "company"),
                Department = Str(e, "department"),
                JobTitle = Str(e, "jobTitle"),
                NickName = Str(e, "nickName"),
                Suffix = Str(e, "suffix"),
                Email1Address = Str(e, "email"),
                Email2Address = Str(e, "email2"),
                BusinessTelephoneNumber = Str(e, "businessPhone"),
                HomeTelephoneNumber = Str(e, "homePhone"),
                MobileTelephoneNumber = Str(e, "mobilePhone"),
                BusinessFaxNumber = Str(e, "businessFax"),
                Body = Str(e, "note"),
            };
            if (e.Attribute("firstName") != null || e.Attribute("lastName") != null)
            {
                c.FirstName = Str(e, "firstName");
                c.LastName = Str(e, "lastName");
            }
            if (e.Attribute("fullName") != null) c.FullName = Str(e, "fullName");
            if (e.Attribute("emailDisplayName") != null) c.Email1DisplayName = Str(e, "emailDisplayName");
            return c;
        }

        static string Str(XElement e, string name) => (string)e.Attribute(name) ?? "";

        static bool Bool(XElement e, string name, bool def) =>
            e.Attribute(name) == null ? def : string.Equals((string)e.Attribute(name), "true", StringComparison.OrdinalIgnoreCase);

        // Element text with the indentation of the XML removed.
        static string Text(XElement e)
        {
            if (e == null) return "";
            var lines = e.Value.Replace("\r\n", "\n").Split('\n').ToList();
            while (lines.Count > 0 && lines[0].Trim().Length == 0) lines.RemoveAt(0);
            while (lines.Count > 0 && lines[lines.Count - 1].Trim().Length == 0) lines.RemoveAt(lines.Count - 1);
            int indent = lines.Where(l => l.Trim().Length > 0).Select(l => l.Length - l.TrimStart().Length).DefaultIfEmpty(0).Min();
            return string.Join("\r\n", lines.Select(l => l.Length >= indent ? l.Substring(indent) : l.TrimStart()));
        }
    }
}
