// Stand-in for the Outlook object model (Microsoft.Office.Interop.Outlook): Attachments, Attachment and
// AttachmentSelection, in memory (an attachment keeps the file's bytes).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    public class Attachments : ModelCollection<Attachment>
    {
        internal readonly OutlookItem owner;

        internal Attachments(OutlookItem owner)
            : base(owner.Session, owner, new List<Attachment>(), "The attachment \"{0}\" could not be found.")
        {
            this.owner = owner;
        }

        internal override bool Matches(Attachment a, string name) => Same(a.FileName, name);

        /// <summary>Attaches a copy of the file (its bytes are read now), by value; Position is 1-based (missing: at
        /// the end). Raises AttachmentAdd.</summary>
        public Attachment Add(object Source, object Type = null, object Position = null, object DisplayName = null)
        {
            string path = Source as string;
            if (path == null) throw Model.Error("The attachment source is not a file path.");
            if (!File.Exists(path)) throw Model.Error("Cannot find this file. Verify the path and file name are correct: " + path);
            Attachment a = new Attachment(this, Path.GetFileName(path), File.ReadAllBytes(path));
            if (!Model.IsMissing(DisplayName)) a.DisplayName = DisplayName.ToString();
            int pos = Model.IsMissing(Position) ? list.Count + 1 : Convert.ToInt32(Position);
            if (pos < 1 || pos > list.Count + 1) pos = list.Count + 1;
            list.Insert(pos - 1, a);
            owner.MarkChanged();
            owner.RaiseAttachmentAdd(a);
            return a;
        }
    }

    public class Attachment
    {
        Attachments parent;
        byte[] data;
        string displayName;

        internal Attachment(Attachments parent, string fileName, byte[] data)
        {
            this.parent = parent;
            FileName = fileName;
            this.data = data;
        }

        /// <summary>The item the attachment belongs to.</summary>
        public object Parent => parent.owner;

        /// <summary>1-based position in the item's attachments (0 once removed).</summary>
        public int Index => parent.list.IndexOf(this) + 1;
        public string FileName { get; set; }
        public string DisplayName { get => displayName ?? FileName; set => displayName = value; }
        public int Size => data.Length;

        /// <summary>Writes the attachment's bytes to the file.</summary>
        public void SaveAsFile(string Path)
        {
            File.WriteAllBytes(Path, data);
        }

        internal Attachment CloneFor(OutlookItem owner)
        {
            Attachment a = (Attachment)MemberwiseClone();
            a.parent = owner.Attachments;
            return a;
        }

        public override string ToString() => DisplayName;
    }

    public class AttachmentSelection : ModelCollection<Attachment>
    {
        internal AttachmentSelection(NameSpace session, object parent, IEnumerable<Attachment> attachments)
            : base(session, parent, attachments.ToList()) { }

        // The add-in reads it through dynamic in this spelling.
        public int count => Count;
    }
}
