// Stand-in for Outlook itself: the explorer window (folder tree, item list, the selected item's attachments,
// the add-in's explorer ribbon buttons and "New mail"). User actions go through the object model's explorer,
// which raises Outlook's events.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookHost
{
    class ExplorerForm : Form
    {
        readonly Host host;
        readonly Outlook.Explorer explorer;
        readonly TreeView tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
        readonly ListView items = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false };
        readonly ListView attachments = new ListView { Dock = DockStyle.Fill, View = View.List, HideSelection = false };
        readonly HashSet<Outlook.Folders> hookedFolders = new HashSet<Outlook.Folders>();
        Outlook.Items hookedItems;
        Outlook.OutlookItem shownItem;
        bool updating;
        bool closing;

        public ExplorerForm(Host host, Outlook.Explorer explorer)
        {
            this.host = host;
            this.explorer = explorer;
            Text = "Outlook - " + explorer.Session.Accounts.Cast<Outlook.Account>().FirstOrDefault()?.SmtpAddress;
            Size = new Size(1000, 650);

            var bar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, WrapContents = true };
            var newMail = new Button { Text = "New mail", AutoSize = true };
            newMail.Click += (s, e) => ((Outlook.MailItem)host.App.CreateItem(Outlook.OlItemType.olMailItem)).Display();
            bar.Controls.Add(newMail);
            bar.Controls.AddRange(host.RibbonButtons("Microsoft.Outlook.Explorer", RibbonContext));

            items.Columns.Add("From / Name", 200);
            items.Columns.Add("Subject", 380);
            items.Columns.Add("Date", 150);

            var right = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            right.Panel1.Controls.Add(items);
            var attachmentsBox = new GroupBox { Text = "Attachments", Dock = DockStyle.Fill };
            attachmentsBox.Controls.Add(attachments);
            right.Panel2.Controls.Add(attachmentsBox);

            var split = new SplitContainer { Dock = DockStyle.Fill };
            split.Panel1.Controls.Add(tree);
            split.Panel2.Controls.Add(right);

            Controls.Add(split);
            Controls.Add(bar);
            Load += (s, e) =>
            {
                split.SplitterDistance = 240;
                right.SplitterDistance = Math.Max(100, right.Height - 150);
            };

            tree.AfterSelect += (s, e) =>
            {
                if (!updating && e.Node?.Tag is Outlook.MAPIFolder f) explorer.SelectFolder(f);
            };
            items.SelectedIndexChanged += (s, e) =>
            {
                if (updating) return;
                explorer.Select(items.SelectedItems.Cast<ListViewItem>().Select(i => i.Tag).ToList());
                ShowAttachments();
            };
            items.DoubleClick += (s, e) =>
            {
                if (items.SelectedItems.Count > 0) ((Outlook.OutlookItem)items.SelectedItems[0].Tag).Display();
            };
            attachments.SelectedIndexChanged += (s, e) =>
            {
                if (!updating) explorer.SelectAttachments(attachments.SelectedItems.Cast<ListViewItem>().Select(i => (Outlook.Attachment)i.Tag));
            };
            attachments.DoubleClick += (s, e) =>
            {
                if (attachments.SelectedItems.Count > 0) host.OpenAttachment((Outlook.Attachment)attachments.SelectedItems[0].Tag);
            };
            explorer.FolderSwitch += () => { SelectTreeNode(); ShowItems(); };
            ((Outlook.ExplorerEvents_10_Event)explorer).Close += () => { if (!closing && IsHandleCreated) BeginInvoke(new Action(Close)); };
            FormClosing += (s, e) => closing = true;
            Activated += (s, e) => { try { explorer.Activate(); } catch (Exception) { } };

            BuildTree();
            ShowItems();
        }

        // The ribbon's context: the selected attachments when there are some, else the explorer.
        object RibbonContext()
        {
            Outlook.AttachmentSelection selection = explorer.AttachmentSelection();
            return selection.Count > 0 ? (object)selection : explorer;
        }

        void BuildTree()
        {
            updating = true;
            tree.BeginUpdate();
            tree.Nodes.Clear();
            foreach (Outlook.Store store in explorer.Session.Stores)
            {
                TreeNode node = AddFolder(tree.Nodes, store.GetRootFolder());
                node.Text = store.DisplayName;
                node.Expand();
            }
            tree.EndUpdate();
            updating = false;
            SelectTreeNode();
        }

        TreeNode AddFolder(TreeNodeCollection nodes, Outlook.MAPIFolder folder)
        {
            var node = new TreeNode(folder.Name) { Tag = folder };
            nodes.Add(node);
            Outlook.Folders folders = folder.Folders;
            if (hookedFolders.Add(folders))
            {
                folders.FolderAdd += f => BuildTree();
                folders.FolderRemove += () => BuildTree();
                folders.FolderChange += f => BuildTree();
            }
            foreach (Outlook.MAPIFolder sub in folders)
                AddFolder(node.Nodes, sub);
            return node;
        }

        void SelectTreeNode()
        {
            TreeNode found = Find(tree.Nodes, explorer.CurrentFolder);
            if (found == null || tree.SelectedNode == found) return;
            updating = true;
            tree.SelectedNode = found;
            updating = false;
        }

        static TreeNode Find(TreeNodeCollection nodes, Outlook.MAPIFolder folder)
        {
            foreach (TreeNode n in nodes)
            {
                if (n.Tag == folder) return n;
                TreeNode f = Find(n.Nodes, folder);
                if (f != null) return f;
            }
            return null;
        }

        void ShowItems()
        {
            Outlook.MAPIFolder folder = explorer.CurrentFolder;
            if (hookedItems != null)
            {
                hookedItems.ItemAdd -= OnItemsChanged;
                hookedItems.ItemChange -= OnItemsChanged;
                hookedItems.ItemRemove -= OnItemRemoved;
            }
            hookedItems = folder?.Items;
            if (hookedItems != null)
            {
                hookedItems.ItemAdd += OnItemsChanged;
                hookedItems.ItemChange += OnItemsChanged;
                hookedItems.ItemRemove += OnItemRemoved;
            }

            var selected = explorer.Selection.Cast<object>().ToList();
            updating = true;
            items.BeginUpdate();
            items.Items.Clear();
            if (folder != null)
            {
                // Rows keep the order of folder.Items and the list offers no sorting by column,
                // unlike Outlook's views, which sort and can be re-sorted by clicking a column
                // header.
                foreach (Outlook.OutlookItem item in folder.Items)
                {
                    var row = new ListViewItem(new[] { Who(item), What(item), When(item) }) { Tag = item };
                    items.Items.Add(row);
                    row.Selected = selected.Contains(item);
                }
            }
            items.EndUpdate();
            updating = false;
            // Items that left the folder leave the selection.
            var still = items.SelectedItems.Cast<ListViewItem>().Select(i => i.Tag).ToList();
            if (!still.SequenceEqual(selected)) explorer.Select(still);
            ShowAttachments();
        }

        void OnItemsChanged(object item) => ShowItems();
        void OnItemRemoved() => ShowItems();

        void ShowAttachments()
        {
            Outlook.OutlookItem item = items.SelectedItems.Count == 1 ? (Outlook.OutlookItem)items.SelectedItems[0].Tag : null;
            if (shownItem != null) shownItem.AttachmentAdd -= OnAttachmentsChanged;
            shownItem = item;
            if (item != null) item.AttachmentAdd += OnAttachmentsChanged;
            updating = true;
            attachments.Items.Clear();
            if (item != null)
                foreach (Outlook.Attachment a in item.Attachments)
                    attachments.Items.Add(new ListViewItem(a.DisplayName + " (" + a.Size + " bytes)") { Tag = a });
            updating = false;
            explorer.SelectAttachments(new Outlook.Attachment[0]);
        }

        void OnAttachmentsChanged(Outlook.Attachment a) => ShowAttachments();

        static string Who(Outlook.OutlookItem item)
        {
            switch (item)
            {
                case Outlook.MailItem m:
                    bool inSentItems = m.Parent is Outlook.MAPIFolder f && f == f.Store.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderSentMail);
                    return m.Sent && !inSentItems ? m.SenderName : "To: " + m.To;
                case Outlook.ContactItem c: return c.FullName;
                case Outlook.DistListItem d: return d.DLName;
                default: return "";
            }
        }

        static string What(Outlook.OutlookItem item)
        {
            switch (item)
            {
                case Outlook.ContactItem c: return string.Join("  ", new[] { c.Email1Address, c.CompanyName, c.BusinessFaxNumber }.Where(x => !string.IsNullOrEmpty(x)));
                case Outlook.DistListItem d: return d.MemberCount + " members";
                default: return item.Subject;
            }
        }

        static string When(Outlook.OutlookItem item)
        {
            switch (item)
            {
                case Outlook.MailItem m: return m.ReceivedTime.Year < 4000 ? m.ReceivedTime.ToString("g") : m.SentOn.Year < 4000 ? m.SentOn.ToString("g") : "";
                default: return "";
            }
        }
    }
}
