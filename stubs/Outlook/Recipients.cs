// Stand-in for the Outlook object model (Microsoft.Office.Interop.Outlook): Recipients and Recipient, in memory
// (resolved against the session's address lists, else as one-off SMTP addresses).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Outlook
{
    public class Recipients : ModelCollection<Recipient>
    {
        internal readonly OutlookItem owner;

        internal Recipients(OutlookItem owner)
            : base(owner.Session, owner, new List<Recipient>(), "The recipient \"{0}\" could not be found.")
        {
            this.owner = owner;
        }

        internal override bool Matches(Recipient r, string name) => Same(r.Name, name);

        /// <summary>A new To (or Required) recipient, not yet resolved.</summary>
        public Recipient Add(string Name)
        {
            Recipient r = new Recipient(Session, Name, (int)OlMailRecipientType.olTo);
            list.Add(r);
            owner.MarkChanged();
            return r;
        }

        public void Remove(int Index)
        {
            if (Index < 1 || Index > list.Count) throw new IndexOutOfRangeException("Array index out of bounds.");
            list.RemoveAt(Index - 1);
            owner.MarkChanged();
        }

        /// <summary>Resolves every recipient; true when all are resolved.</summary>
        public bool ResolveAll()
        {
            bool all = true;
            foreach (Recipient r in list.ToArray())
                if (!r.Resolved && !r.Resolve()) all = false;
            return all;
        }

        internal string Names(int type) => string.Join("; ", list.Where(r => r.Type == type).Select(r => r.Name));

        internal void SetNames(int type, string value)
        {
            list.RemoveAll(r => r.Type == type);
            foreach (string part in (value ?? "").Split(';'))
            {
                string name = part.Trim();
                if (name.Length == 0) continue;
                Recipient r = Add(name);
                r.Type = type;
                r.Resolve();
            }
            owner.MarkChanged();
        }

        internal void CopyFrom(Recipients other)
        {
            foreach (Recipient r in other.list)
                list.Add(r.Copy());
        }
    }

    public class Recipient
    {
        string name, address;
        AddressEntry entry;

        internal Recipient(NameSpace session, string name, int type)
        {
            Session = session;
            this.name = name ?? "";
            Type = type;
            var m = Regex.Match(this.name, @"^\s*(.*?)\s*<\s*([^<>\s]+@[^<>\s]+)\s*>\s*$");
            if (m.Success)
            {
                this.name = m.Groups[1].Value.Trim('"', ' ');
                if (this.name.Length == 0) this.name = m.Groups[2].Value;
                address = m.Groups[2].Value;
            }
            else if (this.name.Contains("@"))
            {
                address = this.name.Trim();
            }
        }

        public NameSpace Session { get; }

        public string Name => name;
        public string Address => address ?? "";
        /// <summary>OlMailRecipientType (To 1, Cc 2, Bcc 3) or OlMeetingRecipientType.</summary>
        public int Type { get; set; }
        public bool Resolved { get; private set; }

        /// <summary>The address entry the recipient resolved to; setting it resolves the recipient to that entry.</summary>
        public AddressEntry AddressEntry
        {
            get => entry;
            set
            {
                entry = value;
                if (value != null)
                {
                    name = value.Name;
                    address = value.Address;
                    Resolved = true;
                }
            }
        }

        /// <summary>Resolves the name against the address lists (name, address, SMTP address or alias),
        /// else a "name &lt;address&gt;" or an address becomes a one-off SMTP entry.</summary>
        public bool Resolve()
        {
            AddressEntry found = Session.FindEntry(address) ?? Session.FindEntry(name);
            if (found == null && !string.IsNullOrEmpty(address))
                found = new AddressEntry(Session, null, string.IsNullOrEmpty(name) ? address : name, address, "SMTP", OlAddressEntryUserType.olSmtpAddressEntry);
            if (found == null) return false;
            AddressEntry = found;
            return true;
        }

        internal Recipient Copy() => (Recipient)MemberwiseClone();

        public override string ToString() => Name;
    }

    public partial class NameSpace
    {
        /// <summary>The first address-list entry whose name, address, SMTP address or alias is the text.</summary>
        internal AddressEntry FindEntry(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            text = text.Trim();
            foreach (AddressList list in AddressLists)
                foreach (AddressEntry e in list.Entries())
                    if (e.Matches(text)) return e;
            return null;
        }
    }
}
