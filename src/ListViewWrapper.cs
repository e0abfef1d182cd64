/*
 * Provides the base wrapper that drives a WinForms ListView listing the members of an address-book
 * tree node, plus the column sorter that orders those members for virtual mode. ListViewWrapper
 * keeps the bound node, a nested update counter and the column setup read from settings, and
 * leaves item access, selection, sorting and caching to subclasses. VirtualColumnSorter builds
 * DisplayOrder, a map from display row to member index, by sorting indices with NodeCompare, which
 * compares the text of one column of each member's list item. When a node has more members than
 * MaxCount, Sort leaves the map null and rows show in member order.
 */
using EvriLio.Logic.Addrbook;
using EvriLio.Settings;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System;

namespace EvriLio
{
    public abstract partial class ListViewWrapper
    {
        /// <summary>
        /// Address-book node whose members are listed; SetMembers sets it, FreeMembers clears it,
        /// and it is null at construction.
        /// </summary>
        public TreeNode Node { get; protected set; }

        internal abstract void OnItemDrag(AbMembersNode node, object item);

        internal abstract void ClearItems();
        protected abstract ListViewItem GetItem(int index);
        internal abstract void ClearSelectedItems();
        internal abstract void SelectAll();

        internal abstract void OnColumnClick(object sender, ColumnClickEventArgs e);

        internal abstract void RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e);
        internal abstract void EnsureVisible(int index);
        internal abstract void ReSort();

        protected System.Windows.Forms.ListView ListView;
        /// <summary>
        /// Depth of nested BeginUpdate calls; IsUpdating reports true while it is above 0.
        /// </summary>
        private int UpdatingCount;

        /// <summary>
        /// Upper bound on member count for caching and sorting, given by the creator.
        /// </summary>
        protected int MaxCacheCount;
        public ListViewWrapper(BizLogic logic, ListView view, int max_cache)
        {
            this.Logic = logic;
            MaxCacheCount = max_cache;
            ListView = view;
            Node = null;
        }
        internal bool IsVirtualMode()
        {
            return ListView.VirtualMode;
        }
        internal void SetVisible(bool visible)
        {
            ListView.Visible = visible;
        }

        internal void Invalidate()
        {
            ListView.Invalidate();
        }
        public void BeginUpdate()
        {
            // Counts nesting so IsUpdating stays true until the matching EndUpdate: after two
            // BeginUpdate calls and one EndUpdate it still returns true.
            UpdatingCount++;

            ListView.BeginUpdate();
        }
        public void EndUpdate()
        {
            ListView.EndUpdate();
            UpdatingCount--;
            // Clamps at 0. Without the clamp, an unmatched EndUpdate would leave -1, and the next
            // BeginUpdate would bring the count back to 0, so IsUpdating would report false during
            // a real update.
            if (0 > UpdatingCount)
            {
                UpdatingCount = 0;
            }
        }
        public bool IsUpdating()
        {
            return 0 < UpdatingCount;
        }
        internal virtual void UpdateSize()
        {
            // Sizes the virtual list to the bound node's member count, or to 0 when no node is
            // bound or the node is not an AbMembersNode.
            int size = 0;
            if (Node != null)
            {
                AbMembersNode members = Node as AbMembersNode;
                if (members != null)
                {
                    size = members.TotalMemberCount;
                }
            }
            ListView.VirtualListSize = size;
        }

        internal virtual ListViewItem Item(int index)
        {
            // Bounds the index by VirtualListSize and returns null for rows out of range; in
            // virtual mode, reading Items asks the control's item retrieval for the row.
            if (ListView != null && 0 <= index && index < ListView.VirtualListSize)
            {
                return ListView.Items[index];
            }
            return null;
        }
        internal virtual void SetListViewColumns()
        {
            ListView.View = System.Windows.Forms.View.Details;
            ListView.Columns.Clear();

            List<ColumnLayout> columns = null;
            // Uses the column layout saved in local settings when it has at least one column,
            // otherwise the built-in layout from BizLogic.
            if (Logic.localSettings.Data.AddrbookOption != null
                && 0 < Logic.localSettings.Data.AddrbookOption.AddrbookColumns.Count)
            {
                columns = Logic.localSettings.Data.AddrbookOption.AddrbookColumns;
            }
            else
            {
                columns = BizLogic.AddrbookColumnsOriginal;
            }
            foreach (ColumnLayout col in columns)
            {
                // Disabled columns get no header, so ListView column numbers count only enabled
                // columns.
                if (col.Enabled)
                {
                    ListView.Columns.Add(Logic.tr(col.BaseTitle));
                }
            }
        }
        internal virtual void RegistListViewColumns()
        {
            // Hands the control to the ListViewKeeper held by the logic object.
            Logic.ListViewKeeper.Regist(ListView);
        }
        /// <summary>
        /// No-op here; VirtualListView overrides it to clear the column sort icons.
        /// </summary>
        internal virtual void ResetSortIcon()
        {
        }

        internal void OnResize(object sender, EventArgs e)
        {
        }

        internal void OnColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
        }
        internal int listViewTopIndex()
        {
            // Returns the first entry of SelectedIndices, or -1 when nothing is selected.
            int topIndex = -1;
            ListView.SelectedIndexCollection collection = ListView.SelectedIndices;
            if (collection != null && 0 < collection.Count)
            {
                topIndex = collection[0];
            }
            return topIndex;
        }
        internal int listViewLastIndex()
        {
            // Returns the last entry of SelectedIndices, or -1 when nothing is selected.
            int lastIndex = -1;
            ListView.SelectedIndexCollection collection = ListView.SelectedIndices;
            if (collection != null && 0 < collection.Count)
            {
                lastIndex = collection[collection.Count - 1];
            }
            return lastIndex;
        }

        internal System.Windows.Forms.ListView.SelectedIndexCollection SelectedIndices()
        {
            return ListView.SelectedIndices;
        }

        internal void Select()
        {
            ListView.Select();
        }

        internal void Focus()
        {
            ListView.Focus();
        }

        internal virtual void SetMembers(TreeNode node)
        {
            // Only records the node; VirtualListView's override also drops its cache and resizes
            // the list.
            Node = node;
        }

        internal virtual void FreeMembers()
        {
            Node = null;
        }

        internal virtual void OnCacheVirtualItems(object sender, CacheVirtualItemsEventArgs e) { }
        internal void SetSelectedIndices(int index)
        {
            // Replaces any existing selection with the single row given.
            ListView.SelectedIndices.Clear();
            ListView.SelectedIndices.Add(index);
        }
    } // class ListViewWrapper

    /// <summary>
    /// 仮想リストビューコントロールのリストビュー項目を並び替えるクラスです。
    /// このクラスは<see cref="ListViewColumnSorter"/>クラスを継承し、
    /// Sortメソッドを追加しています。@n
    /// 全件数がMaxCountを超えた場合はSortメソッドは何もせず、false(このクラス実装で追加しました)を返します。@n
    /// MaxCountは仮想リストビューコントロールの建値としている為、
    /// 項目の並び替えに時間が掛かる場合にインターフェイスが固まることを防止しています。@n
    /// This class sorts items of VirtualListView. Gives VirtualListView.Sort() method.
    /// </summary>
    /// <seealso cref="VirtualListView"/> 
    /// <seealso cref="ListView"/>
    public class VirtualColumnSorter : ListViewColumnSorter
    {
        /// <summary>
        /// 並び替えの対象になる仮想リストビューコントロールです。
        /// The VirtualListView that is to be sorted.
        /// </summary>
        private VirtualListView Parent;

        /// <summary>
        /// ソート表示する最大件数です。
        /// Max count is sorted to display.
        /// </summary>
        private int MaxCount;

        /// <summary>
        /// ソートされた順に表示インデックスが格納されます。
        /// DisplayOrder[0] には一番上に表示するインデックスが入っている。
        /// </summary>
        internal int[] DisplayOrder { get; private set; }

        /// <summary>
        /// 仮想リストビューコントロールのリストビュー項目を並び替えるクラスのコンストラクタです。
        /// The constructor of the VirtualColumnSorteter class.
        /// </summary>
        /// <param name="parent">並び替えをする仮想リストビューコントロールを指定してください。
        /// Enter the instance of the VirtualListView class
        /// to sort items.</param>
        /// <param name="max_count">最大の件数を指定してください。
        /// Enter max count to display.</param>
        public VirtualColumnSorter(VirtualListView parent, int max_count)
          : base()
        {
            this.Parent = parent;
            this.DisplayOrder = null;
            this.MaxCount = max_count;
        }

        /// <summary>
        /// Maps a display row to a member index through DisplayOrder; when no order is built or the
        /// row is past its end, the row number comes back unchanged. With DisplayOrder {2, 0, 1},
        /// Index(0) is 2 and Index(5) is 5.
        /// </summary>
        public int Index(int index)
        {
            if (DisplayOrder != null && 0 <= index && index < DisplayOrder.Length)
            {
                return DisplayOrder[index];
            }
            return index;
        }
        public void Reset()
        {
            // Drops the ordering so Index falls back to identity and members show in stored order.
            this.Order = SortOrder.None;
            this.DisplayOrder = null;
        }
        /// <summary>
        /// 引数で指定された、コントロールの特定の列でリストビューの項目を並び替えます。
        /// The function to sort the items in the column specified by the argument.
        /// </summary>
        /// <returns>ソートに成功した場合はtrue、
        /// 失敗した場合はfalseを返します。
        /// 失敗した原因としてMaxCountを超えた仕様/
        /// true is returned when sorting is successful,
        /// and false is return when failred.
        /// The cause of failure is the specification which exceeded MaxCount.
        /// </returns>
        public bool Sort()
        {
            // Clears the old map first, so each early false return leaves rows in member order.
            this.DisplayOrder = null;
            if (Parent == null)
            {
                return false;
            }
            AbMembersNode members = Parent.Node as AbMembersNode;
            if (members == null)
            {
                return false;
            }
            int totalCount = members.TotalMemberCount;
            // Above MaxCount no map is built: with MaxCount 1000 and 1500 members, Sort returns
            // false and Index stays the identity.
            if (MaxCount < totalCount)
            {
                return false;
            }

            // Starts from the identity order, which is also the result when Order is None.
            this.DisplayOrder = new int[totalCount];
            for (int i = 0; i < totalCount; i++)
            {
                this.DisplayOrder[i] = i;
            }
            if (this.Order == SortOrder.None)
            {
                return true;
            }
            // Sorts member indices, not items; NodeCompare fetches each member's list item by
            // absolute index and compares the text of one column.
            Array.Sort(this.DisplayOrder, new NodeCompare(Parent, this.SortColumn));

            // Descending reuses the ascending sort and reverses it, so {2, 0, 1} becomes {1, 0,
            // 2}.
            if (this.Order == SortOrder.Ascending)
            {
                // 小さいものから大きなもの
            }
            else
            {
                // 大きいものから小さい
                Array.Reverse(this.DisplayOrder);
            }
            return true;
        }
        /// <summary>
        /// VirtualListViewの項目を比較して、
        /// 順序を返します。@n
        /// This class compares VirtualListView's items to
        /// sort with Array.Sort function.
        /// </summary>
        /// <seealso cref="System.Array"/>
        public class NodeCompare : IComparer
        {
            private VirtualListView Parent;
            private int SortColumn;

            /// <summary>
            /// 項目を比較して、順序を返すクラスのコンストラクタです。
            /// This construcotor of this class.
            /// </summary>
            /// <param name="parent">
            /// 比較する仮想リストビューコントロールを指定してください
            /// Specify the instance of the VirtualListView class
            /// to compare items.
            /// </param>
            /// <param name="sortColumn">
            /// ソートの対象とする列のインデックスを指定してください
            /// Specify the column index to sort
            /// </param>
            public NodeCompare(VirtualListView parent, int sortColumn)
            {
                this.Parent = parent;
                this.SortColumn = sortColumn;
            }
            public int Compare(object x, object y)
            {
                // Compares the two boxed int indices by the text of their SortColumn subitem,
                // using culture-sensitive string.Compare. A missing item counts as an empty
                // string, and any exception, such as a column index past the subitems, makes the
                // pair equal.
                try
                {
                    string xtext = "";
                    string ytext = "";
                    int x_index = (int)x;
                    int y_index = (int)y;

                    ListViewItem xItem = Parent.GetListViewItem(x_index);
                    if (xItem != null)
                    {
                        xtext = xItem.SubItems[this.SortColumn].Text;
                    }
                    ListViewItem yItem = Parent.GetListViewItem(y_index);
                    if (yItem != null)
                    {
                        ytext = yItem.SubItems[this.SortColumn].Text;
                    }

                    return string.Compare(xtext, ytext);
                }
                catch
                {
                    return 0;
                }
            }
        } // class NodeCompare
    } // class VirtualColumnSorter
} // namespace EvriLio
