/*
 * Implements the virtual-mode ListView wrapper for an address-book members node, plus two plain
 * holders of settings and password strings. VirtualListView answers RetrieveVirtualItem and
 * CacheVirtualItems from a cache of ListViewItems indexed by display row. It maps each row to a
 * member through ColumnSorter.Index before reading that member's list item. Column clicks toggle
 * the per-column SortOrders, set the sorter's column and order, re-sort, then drop the cache so
 * rows are rebuilt in the new order; binding a node or resizing the list also drops the cache.
 * CryptAttachProperty copies attachment and password settings out of global and local settings
 * once, with some values replaced by a folder's own settings.
 */
using EvriLio.Extensions;
using EvriLio.Forms.Addrbook;
using EvriLio.Logic.Addrbook;
using System.Windows.Forms;

namespace EvriLio
{
    public class VirtualListView : ListViewWrapper
    {
        /// <summary>
        /// Items for display rows FirstItemIndex through FirstItemIndex + Length - 1, already in
        /// sorted order; null when nothing is cached.
        /// </summary>
        internal ListViewItem[] Cache { get; private set; }

        /// <summary>
        /// Display row held in Cache[0].
        /// </summary>
        internal int FirstItemIndex { get; private set; }

        // Column sorter
        public VirtualColumnSorter ColumnSorter { get; private set; }

        /// <summary>
        /// Sort order last set for each column, indexed by ListView column number and sized from
        /// the saved column layout.
        /// </summary>
        SortOrder[] SortOrders;

        /// <summary>
        /// Whether SelectAll may act; SetMembers sets it to false for large editable nodes.
        /// </summary>
        internal bool AllSelectable { get; set; }

        public VirtualListView(BizLogic logic, ListView view, int max_cache)
            : base(logic, view, max_cache)
        {
            this.Cache = null;
            this.FirstItemIndex = 0;

            // The sorter takes max_cache as its limit, the same bound SetMembers uses to disable
            // header clicks, so sorting is offered only where Sort can build an order.
            this.ColumnSorter = new VirtualColumnSorter(this, max_cache);

            // Reads AddrbookColumns from settings directly, so AddrbookOption has to be non-null
            // when this wrapper is built.
            int count = this.Logic.localSettings.Data.AddrbookOption.AddrbookColumns.Count;
            this.SortOrders = new SortOrder[count];

            for (int i = 0; i < count; i++)
            {
                this.SortOrders[i] = SortOrder.None;
            }

            this.AllSelectable = true;
        }

        override internal void SetListViewColumns()
        {
            base.SetListViewColumns();

            this.ResetSortIcon();
        }

        override internal void ResetSortIcon()
        {
            if (this.SortOrders != null)
            {
                for (int i = 0; i < this.SortOrders.Length; i++)
                {
                    // Clears both the stored order and the header icon of every tracked column, so
                    // the next click on any column starts again from Descending.
                    this.SortOrders[i] = SortOrder.None;
                    this.ListView.SetSortIcon(i, this.SortOrders[i]);
                }
            }
        }

        override internal void ClearItems()     // function for deleting items in virtual mode
        {
            try
            {
                // Drops cached items, empties the virtual list and forgets the sort order; any
                // exception thrown on the way is ignored.
                this.Cache = null;
                this.ListView.VirtualListSize = 0;
                this.ColumnSorter.Reset();

                this.Invalidate();
            }
            catch
            {
            }
        }

        override internal void UpdateSize()
        {
            base.UpdateSize();
            // The member count may have changed, so cached rows may no longer match the list.
            this.Cache = null;
        }

        internal bool IsInCache(int startIndex, int endIndex)
        {
            // With FirstItemIndex 20 and 20 cached items, the range 20 to 39 passes and the range
            // 15 to 39 fails.
            if (this.Cache == null)
                return false;

            if (startIndex < this.FirstItemIndex)
                return false;

            // The end index is inclusive, so an end index one past the last cached row is not
            // cached and OnCacheVirtualItems rebuilds the cache for that range.
            if (endIndex >= this.FirstItemIndex + this.Cache.Length)
                return false;

            return true;
        }

        /// <summary>
        /// Bounds check used when a single row is read straight out of Cache.
        /// </summary>
        internal bool IsInRetrieveCache(int startIndex, int endIndex)
        {

            // Same bounds as IsInCache; RetrieveVirtualItem calls it with one row as both ends.
            if (this.Cache == null)
                return false;

            if (startIndex < this.FirstItemIndex)
                return false;

            if (endIndex >= this.FirstItemIndex + this.Cache.Length)
                return false;

            return true;
        }

        override internal void SetMembers(TreeNode node)
        {
            base.SetMembers(node);

            // A new node makes every cached row stale.
            this.Cache = null;

            AbMembersNode memberNode = node as AbMembersNode;
            // A node that is not an AbMembersNode shows an empty list.
            this.ListView.VirtualListSize = memberNode == null ? 0 : memberNode.TotalMemberCount;

            // Header clicks and SelectAll are enabled for nodes with no Items collection and for
            // nodes with at most MaxCacheCount members. They are disabled above that count, where
            // Sort would refuse to build an order.
            if (memberNode == null)
            {
                // Do nothing.
            }
            else if (memberNode.Items == null)
            {
                // Readonly...
                this.ListView.HeaderStyle = ColumnHeaderStyle.Clickable;
                this.AllSelectable = true;
            }
            else if (this.MaxCacheCount < memberNode.TotalMemberCount)
            {
                this.ListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
                this.AllSelectable = false;
            }
            else
            {
                this.ListView.HeaderStyle = ColumnHeaderStyle.Clickable;
                this.AllSelectable = true;
            }

            this.Invalidate();
        }

        override internal ListViewItem Item(int index)
        {
            // Adds nothing to the base lookup, which bounds the row by VirtualListSize.
            return base.Item(index);
        }

        override internal void OnItemDrag(AbMembersNode node, object item)
        {
            // The drag payload carries the source node, this wrapper and the selected display
            // rows; the drop target may move or copy.
            var data = new BizLogic.MembersDragDrop(node, this, this.ListView.SelectedIndices);
            this.ListView.DoDragDrop(data, DragDropEffects.Move | DragDropEffects.Copy);
        }

        // Return one of sorted items.
        public ListViewItem GetSortedItem(int index)
        {
            // Converts the display row to a member index; without a sort order this is the same
            // number.
            int id = this.ColumnSorter.Index(index);

            ListViewItem item = this.GetListViewItem(id);

            return item;
        }

        internal AbTreeNodeProperty GetAddrbookItem(int index)
        {
            AbTreeNodeProperty item = null;

            AbMembersNode memberNode = this.Node as AbMembersNode;

            if (memberNode != null)
            {
                // The index here is absolute, a member position in the node, not a display row.
                item = memberNode.GetMember(index);
            }

            return item;
        }

        public ListViewItem GetListViewItem(int absIndex)
        {
            var item = this.GetAddrbookItem(absIndex);

            // A missing member yields null rather than an item.
            return item == null ? null : item.getListViewItem();
        }

        protected override ListViewItem GetItem(int index)
        {
            return this.GetSortedItem(index);
        }

        override internal void ClearSelectedItems()
        {
            // Clears the control's selection only; cached items are kept.
            this.ListView.SelectedItems.Clear();
        }

        internal void VirtualItemSelectionRangeChanged(object sender, ListViewVirtualItemsSelectionRangeChangedEventArgs e)
        {

            // Mirrors a range selection into SelectedIndices. Selecting replaces any earlier
            // selection with rows StartIndex to EndIndex inclusive, so 3 to 5 gives {3, 4, 5}.
            // Deselecting removes just those rows and ignores failures.
            if (e.IsSelected)
            {
                this.ListView.SelectedIndices.Clear();

                for (int i = e.StartIndex; i <= e.EndIndex; i++)
                {
                    this.ListView.SelectedIndices.Add(i);
                }
            }
            else
            {
                for (int i = e.StartIndex; i <= e.EndIndex; i++)
                {
                    if (this.ListView.SelectedIndices.Contains(i))
                    {
                        try
                        {
                            this.ListView.SelectedIndices.Remove(i);
                        }
                        catch
                        {
                            // Ignore.
                        }
                    }
                }
            }
        }

        override internal void EnsureVisible(int index)
        {
            // Scrolls only for nodes with an Items collection and an index inside it; exceptions
            // from the control are ignored.
            AbMembersNode memberNode = this.Node as AbMembersNode;

            if (memberNode != null)
            {
                // For AB mode
                if (memberNode.Items == null)
                {
                    // don't select items.
                }
                else if ((0 <= index) && (index < memberNode.Items.Count))
                {
                    try
                    {
                        this.ListView.EnsureVisible(index);
                    }
                    catch
                    {
                        // Ignore.
                    }
                }
            }
        }

        override internal void SelectAll()
        {
            // Does nothing when AllSelectable is false, which SetMembers sets for large editable
            // nodes.
            if (this.AllSelectable)
            {
                this.ListView.SelectedIndices.Clear();

                // For AB mode
                AbMembersNode memberNode = this.Node as AbMembersNode;

                if (memberNode != null)
                {
                    if (memberNode.Items == null)
                    {
                        // don't select items.
                    }
                    else
                    {
                        // Adds rows one at a time, so the cost grows with the node's item count.
                        for (int i = 0; i < memberNode.Items.Count; i++)
                        {
                            this.ListView.SelectedIndices.Add(i);
                        }
                    }
                }

                this.Invalidate();
                this.ListView.Focus();
            }
        }

        // 一度にキャッシュされる
        internal override void OnCacheVirtualItems(object sender, CacheVirtualItemsEventArgs e)
        {
            // Skips rebuilding when the requested rows are already cached; otherwise the cache is
            // replaced, not extended.
            if (this.IsInCache(e.StartIndex, e.EndIndex))
            {
                return;
            }

            // Leaves the existing cache untouched when the node has no members to map.
            if (!(this.Node is AbMembersNode))
            {
                return;
            }

            this.FirstItemIndex = e.StartIndex;

            // EndIndex is inclusive: rows 20 to 39 give 20 items, with Cache[0] holding row 20.
            int count = e.EndIndex - e.StartIndex + 1;

            this.Cache = new ListViewItem[count];

            for (int i = 0; i < count; i++)
            {
                int index = this.FirstItemIndex + i;

                // GetItem maps through the sort order, so the cache holds items in display order.
                ListViewItem item = this.GetItem(index);
                this.Cache[i] = item;
            }
        }

        // 仮想モードでのデータ取得
        internal override void RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            // Reads cached rows at an offset from FirstItemIndex, so row 25 with FirstItemIndex 20
            // is Cache[5]; other rows are built on demand without touching the cache.
            if (this.IsInRetrieveCache(e.ItemIndex, e.ItemIndex))
            {
                e.Item = this.Cache[e.ItemIndex - this.FirstItemIndex];
            }
            else
            {
                e.Item = this.GetSortedItem(e.ItemIndex);
            }
        }

        /// <summary>
        /// Turns Descending into Ascending; None and Ascending both become Descending, so a
        /// column's first click sorts descending.
        /// </summary>
        private SortOrder nextSortOrder(SortOrder sortOrder)
        {

            if (sortOrder == SortOrder.Descending)
            {
                sortOrder = SortOrder.Ascending;
            }
            else
            {
                sortOrder = SortOrder.Descending;
            }

            return sortOrder;
        }
        internal override void OnColumnClick(object sender, ColumnClickEventArgs e)
        {
            int columnNumber = e.Column;

            // Each column keeps its own last order: clicking A, then B, then A again gives A
            // Descending, B Descending, then A Ascending.
            SortOrder sortOrder = nextSortOrder(this.SortOrders[columnNumber]);
            this.SortOrders[columnNumber] = sortOrder;
            this.ListView.SetSortIcon(columnNumber, sortOrder);

            // Perform the sorting
            if (columnNumber == this.ColumnSorter.SortColumn)
            {
                // Toggle the Sort Order
                this.ColumnSorter.Order = sortOrder;
            }
            else
            {
                // Set the column number that is to be sorted with its own sort order.
                this.ColumnSorter.SortColumn = columnNumber;

                this.ColumnSorter.Order = this.SortOrders[columnNumber];
            }

            this.ReSort();

            // Cached items were built in the old order, so they are dropped after the re-sort.
            this.Cache = null;
            this.Invalidate();
        }

        override internal void ReSort()
        {
            // We have to disable search indicator when sorting a list.
            FormBizAddrbook form = this.ListView.FindForm() as FormBizAddrbook;
            if (form != null)
            {
                form.SearchFinder.Reset();
            }

            // Shows the wait cursor on the control's parent while sorting; the finally block sets
            // it to Cursors.Default even if sorting throws.
            var cursor = this.ListView.Parent.Cursor;
            this.ListView.Parent.Cursor = Cursors.WaitCursor;

            try
            {
                // With no order set, DisplayOrder is left as it was and no sort runs; above
                // MaxCount Sort leaves DisplayOrder null, so rows stay in member order.
                if (this.ColumnSorter.Order != SortOrder.None)
                {
                    this.BeginUpdate();
                    this.ColumnSorter.Sort();
                    this.EndUpdate();
                }
            }
            finally
            {
                this.ListView.Parent.Cursor = Cursors.Default;
            }
        }

        internal int[] GetDisplayOrder()
        {
            // Returns the display-to-member map only while an order is active; null means rows are
            // in member order or no map was built.
            if (this.ColumnSorter.Order != SortOrder.None)
            {
                return this.ColumnSorter.DisplayOrder;
            }

            return null;
        }
    }

    /// <summary>
    /// Holds a full password string together with a separate random text string; both are set only
    /// at construction.
    /// </summary>
    public class GeneratedPassword
    {
        public string FullPassword { get; private set; }

        public string RandomText { get; private set; }

        public GeneratedPassword(string full, string rv)
        {
            this.FullPassword = full;
            this.RandomText = rv;
        }
    }

    /// <summary>
    /// Snapshot of attachment and password settings taken at construction; setters are protected,
    /// so afterwards only this class and its subclasses can change them.
    /// </summary>
    public class CryptAttachProperty
    {
        public Logic.Attacher.ECtrlBehavior CtrlBehavior { get; protected set; }

        public bool ConfirmEverytime { get; protected set; }

        public EArchiveType ArchiveType { get; protected set; }

        public bool ChangeFileExtension { get; protected set; }

        public string FileExtension { get; protected set; }

        // MakingPassword
        public bool AutoGenerate { get; protected set; }

        public bool ConfirmPassword { get; protected set; }

        public int MinCharacters { get; protected set; }

        public int MaxCharacters { get; protected set; }

        public bool UseAlphabets { get; protected set; }

        public bool UseDigits { get; protected set; }

        public bool UseSymbols { get; protected set; }

        public bool NeedMixed { get; protected set; }

        public string Template { get; protected set; }

        public bool CopyToClipboard { get; protected set; }

        public bool MaskPassword { get; protected set; }

        // ToSendPassword
        public EvriLio.Settings.Attacher.Global.SecToSendPassword.EInsertPasswordType InsertPasswordType { get; protected set; }

        public bool NextMail { get; protected set; }

        public bool NotifyFullPassword { get; protected set; }

        public bool AutoExtract { get; protected set; }

        public byte[] Subject { get; protected set; }

        public byte[] Signature { get; protected set; }

        public byte[] InsertFormat { get; protected set; }

        public EvriLio.Settings.Attacher.Local.SecToSendPassword.EInsertPasswordPosition InsertPasswordPosition { get; protected set; }

        public EvriLio.Settings.Attacher.Local.SecToSendPassword.EInsertPasswordPosition InsertPasswordNoSigunature { get; protected set; }

        public string PictureFileName { get; protected set; }

        public string Font { get; protected set; }

        public double Point { get; protected set; }

        public bool Italic { get; protected set; }

        public bool Bold { get; protected set; }

        public bool AutoSend { get; protected set; }

        public int DelayPasswordMailPerMB { get; protected set; }

        public CryptAttachProperty(BizLogic logic, EvriLio.Logic.Attacher.FolderProperty folder_property)
        {
            // Global sections are read through their Value properties, local sections directly.
            EvriLio.Settings.Attacher.Global.SecAttachment     globalAttach         = logic.globalSettings.Data.Attachment;
            EvriLio.Settings.Attacher.Global.SecMakingPassword globalMakingPassword = logic.globalSettings.Data.MakingPassword;
            EvriLio.Settings.Attacher.Global.SecToSendPassword globalToSendPassword = logic.globalSettings.Data.ToSendPassword;

            EvriLio.Settings.Attacher.Local.SecMakingPassword localMakingPassword = logic.localSettings.Data.MakingPassword;
            EvriLio.Settings.Attacher.Local.SecToSendPassword localToSendPassword = logic.localSettings.Data.ToSendPassword;
            var attacherOption = logic.localSettings.Data.AttacherOption;

            this.CtrlBehavior = globalAttach.CtrlBehavior.Value;
            this.ConfirmEverytime = globalAttach.ConfirmEverytime.Value;
            this.ArchiveType = globalAttach.ArchiveType.Value;
            this.ChangeFileExtension = globalAttach.ChangeFileExtension.Value;
            this.FileExtension = globalAttach.FileExtension.Value;
            this.AutoGenerate = globalMakingPassword.AutoGenerate.Value;
            this.ConfirmPassword = globalMakingPassword.ConfirmPassword.Value;
            this.MinCharacters = globalMakingPassword.MinCharacters.Value;
            this.MaxCharacters = globalMakingPassword.MaxCharacters.Value;
            this.UseAlphabets = globalMakingPassword.UseAlphabets.Value;
            this.UseDigits = globalMakingPassword.UseDigits.Value;
            this.UseSymbols = globalMakingPassword.UseSymbols.Value;
            this.NeedMixed = globalMakingPassword.NeedMixed.Value;
            this.Template = globalMakingPassword.Template.Value;
            this.CopyToClipboard = localMakingPassword.CopyToClipboard;
            this.MaskPassword = localMakingPassword.MaskPassword;
            this.InsertPasswordType = globalToSendPassword.InsertPasswordType.Value;
            this.NextMail = globalToSendPassword.NextMail.Value;
            this.NotifyFullPassword = globalToSendPassword.NotifyFullPassword.Value;
            this.AutoExtract = globalToSendPassword.AutoExtract.Value;
            this.Subject = localToSendPassword.Subject;
            this.Signature = localToSendPassword.Signature;
            this.InsertFormat = localToSendPassword.InsertFormat;
            this.InsertPasswordPosition = localToSendPassword.InsertPasswordPosition;
            this.InsertPasswordNoSigunature = localToSendPassword.InsertPasswordNoSigunature;
            this.PictureFileName = localToSendPassword.PictureFileName;
            this.Font = localToSendPassword.Font;
            this.Point = localToSendPassword.Point;
            this.Italic = localToSendPassword.Italic;
            this.Bold = localToSendPassword.Bold;
            this.AutoSend = localToSendPassword.AutoSend;
            this.DelayPasswordMailPerMB = localToSendPassword.DelayPasswordMailPerMB;

            // Possible to overwrite each folder's saved settings.
            if (folder_property != null)
            {
                this.Template = folder_property.MakingTemplate;
                this.ArchiveType = folder_property.ArchiveType;
                this.NotifyFullPassword = folder_property.NotifyFullPassword;
                this.ConfirmEverytime = folder_property.ConfirmEverytime;
                this.NextMail = folder_property.NextMail;
                this.AutoSend = folder_property.AutoSend;
                this.DelayPasswordMailPerMB = folder_property.DelayPasswordMailPerMB;
                this.AutoExtract = folder_property.AutoExtract;
                this.AutoGenerate = folder_property.AutoGenerate;
                this.ConfirmPassword = folder_property.ConfirmPassword;
                this.InsertPasswordType = folder_property.InsertPasswordType;
                this.ChangeFileExtension = folder_property.ChangeFileExtension;
                this.FileExtension = folder_property.FileExtension;
            }
        }

        public CryptAttachProperty(CryptAttachProperty src)
        {
            // Copies every property from src; the Subject, Signature and InsertFormat arrays are
            // shared with src, not duplicated.
            this.CtrlBehavior = src.CtrlBehavior;
            this.ConfirmEverytime = src.ConfirmEverytime;
            this.ArchiveType = src.ArchiveType;
            this.ChangeFileExtension = src.ChangeFileExtension;
            this.FileExtension = src.FileExtension;
            this.AutoGenerate = src.AutoGenerate;
            this.ConfirmPassword = src.ConfirmPassword;
            this.MinCharacters = src.MinCharacters;
            this.MaxCharacters = src.MaxCharacters;
            this.UseAlphabets = src.UseAlphabets;
            this.UseDigits = src.UseDigits;
            this.UseSymbols = src.UseSymbols;
            this.NeedMixed = src.NeedMixed;
            this.Template = src.Template;
            this.CopyToClipboard = src.CopyToClipboard;
            this.MaskPassword = src.MaskPassword;
            this.InsertPasswordType = src.InsertPasswordType;
            this.NextMail = src.NextMail;
            this.NotifyFullPassword = src.NotifyFullPassword;
            this.AutoExtract = src.AutoExtract;
            this.Subject = src.Subject;
            this.Signature = src.Signature;
            this.InsertFormat = src.InsertFormat;
            this.InsertPasswordPosition = src.InsertPasswordPosition;
            this.InsertPasswordNoSigunature = src.InsertPasswordNoSigunature;
            this.PictureFileName = src.PictureFileName;
            this.Font = src.Font;
            this.Point = src.Point;
            this.Italic = src.Italic;
            this.Bold = src.Bold;
            this.AutoSend = src.AutoSend;
            this.DelayPasswordMailPerMB = src.DelayPasswordMailPerMB;
        }
    }
}
