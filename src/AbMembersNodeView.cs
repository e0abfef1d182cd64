/*
 * Holds small data types for the address book view and the cursor that steps a search through an
 * address-book tree one member at a time. FinderIndexManager keeps two pieces of state. ChildNodes
 * is a path of nodes entered below StartNode, and its last entry is the node being scanned.
 * NextIndex is the member index last handed out in that node. Each GetNextIndex call advances one
 * member, goes into the first child when a node's members run out, and moves to later siblings or
 * back up the path when a subtree ends. When that forward walk ends, SetRotateIndex restarts at
 * member 0 of StartNode so the search wraps round to the members before StartIndex, and
 * GetCurrentData reads the position reached.
 */
using EvriLio.Logic.Addrbook;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace EvriLio
{
    public partial class ItemRecipient
    {
        /// <summary>
        /// Both constructors set this to 0; TextLength is left at its default of 0.
        /// </summary>
        public int TextPosition { get; set; }
        public int TextLength { get; set; }
        public ItemRecipient() : base()
        {
            this.Property = null;
            this.TextPosition = 0;
        }
        /// <summary>
        /// Binds the recipient to an address-book property; the parameterless constructor sets
        /// Property to null instead.
        /// </summary>
        public ItemRecipient(AbTreeNodeProperty prop) : base()
        {
            this.Property = prop;
            this.TextPosition = 0;
        }
    }
    /// <summary>
    /// Lays out its two int values in declaration order with 4-byte packing, and is marked
    /// serializable so records can be stored through the CacheIndex collection below.
    /// </summary>
    [System.Serializable, System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    public class CacheIndexRecord
    {
        public int PropertyIndex { get; set; }
        public int RecordNo { get; set; }

        /// <summary>
        /// Pairs a property index with a record number; neither value is range-checked here.
        /// </summary>
        public CacheIndexRecord(int propIndex, int recNo)
        {
            this.PropertyIndex = propIndex;
            this.RecordNo = recNo;
        }
    }

    /// <summary>
    /// CacheIndexをCacheIndexRecordのコレクションとして管理するクラスです。
    /// </summary>
    public class CacheIndex : Seal.Collection.SerializeFile<CacheIndexRecord>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="filename">ファイル名</param>
        public CacheIndex(string filename) : base(filename) { }
    }

    /// <summary>
    /// クリップボードが変化した時に発行されるイベントのイベントデータを格納するクラスです。
    /// </summary>
    public class ClipboardChangedEventArgs : EventArgs
    {
        /// <summary>
        /// クリップボードのデータです。
        /// </summary>
        public ContactClipboard Clipboard { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="clipboard">クリップボードのデータ</param>
        public ClipboardChangedEventArgs(ContactClipboard clipboard) : base()
        {
            this.Clipboard = clipboard;
        }
    }


    /// <summary>
    /// Event data for FindingNodeChange, naming the node the search began at and the node now being
    /// scanned; SetRotateIndex passes StartNode for both.
    /// </summary>
    internal class FindingNodeChangeEventArgs : EventArgs
    {
        public TreeNode StartNode { get; set; }
        public TreeNode CurrentNode { get; set; }

        public FindingNodeChangeEventArgs(TreeNode start, TreeNode current)
        {
            StartNode = start;
            CurrentNode = current;
        }
    }

    /// <summary>
    /// Search cursor over an address-book tree; one instance serves a single search and carries its
    /// position between calls.
    /// </summary>
    internal class FinderIndexManager
    {
        public TreeNode StartNode { get; private set; }
        public event FindingNodeChangeEventHandler FindingNodeChange;
        public bool IsRotated { get; set; }
        /// <summary>
        /// Path of nodes entered below StartNode: entry 0 is a child of StartNode and each later
        /// entry is a child of the one before it; null or empty means the cursor is on StartNode
        /// itself.
        /// </summary>
        private List<TreeNode> ChildNodes;
        /// <summary>
        /// Member index the search began at in StartNode; the walk stops before handing it out
        /// again.
        /// </summary>
        private int StartIndex;
        /// <summary>
        /// Member index last returned in the current node; -1 means none yet, so the next call
        /// yields member 0.
        /// </summary>
        private int NextIndex;
        /// <summary>
        /// True until the cursor first leaves StartNode for a child or sibling node; it stays false
        /// afterwards, including after SetRotateIndex.
        /// </summary>
        private bool IsInFirstLevel;

        public FinderIndexManager(TreeNode startNode, int startMemberIndex)
        {
            this.StartNode = startNode;
            this.StartIndex = startMemberIndex;
            this.NextIndex = startMemberIndex;
            this.ChildNodes = null;
            this.IsInFirstLevel = true;
            this.IsRotated = false;
        }

        /// <summary>
        /// Returns the node being scanned, which is the last path entry, and writes its position in
        /// ChildNodes to childIndex; with an empty path it returns StartNode and childIndex stays
        /// -1.
        /// </summary>
        private TreeNode CurrentAddrbookNode(ref int childIndex)
        {
            childIndex = -1;
            if (this.ChildNodes == null || 0 == this.ChildNodes.Count)
            { // 最初のアドレス録
                return StartNode;
            }
            int i = this.ChildNodes.Count - 1;
            if (0 <= i)
            {
                childIndex = i;
                return this.ChildNodes[i];
            }
            return null;
        }

        /// <summary>
        /// Returns the node above the current one on the path: null when the cursor is on
        /// StartNode, StartNode when the path has one entry, otherwise the second-to-last entry.
        /// </summary>
        private TreeNode CurrentParentAddrbookNode()
        {
            if (this.ChildNodes == null || 0 == this.ChildNodes.Count) //下位のアドレス録が無い
            {
                return null;
            }
            int parentIndex = this.ChildNodes.Count - 2;
            if (0 <= parentIndex)
            {
                return this.ChildNodes[parentIndex];
            }
            return StartNode; // 最初のアドレス録
        }

        /// <summary>
        /// 回転して次に表示すべき連絡先のインデックスを取得します
        /// </summary>
        internal bool GetNextIndex(ref TreeNode nextNode, ref int memberIndex, ref bool isInFirstLevel)
        {
            // Advances one member and fills nextNode and memberIndex, or returns false when the
            // walk has ended. On the first call with StartIndex 3, NextIndex goes from 3 to 4, so
            // member 4 of StartNode comes first; members past the last one lead into child nodes.
            int childIndex = -1;
            TreeNode node = CurrentAddrbookNode(ref childIndex);
            int nodeIndex = node.Index;

            if (node == null)
            { // あり得ないが・・・
                return false;
            }
            AbMembersNode members = node as AbMembersNode;
            if (members == null)
            { // あり得ないが・・・
                return false;
            }
            isInFirstLevel = this.IsInFirstLevel;

            // Applies once the cursor has left the first level and come back to StartNode through
            // SetRotateIndex. With StartIndex 3 the wrapped pass yields members 0, 1 and 2; on the
            // next call NextIndex is 2, and 3 <= 3 ends the search before the start member
            // repeats.
            if (this.IsInFirstLevel == false && node == StartNode && this.StartIndex <= (this.NextIndex + 1))
            { // アドレス録が一件しかないのでこれ以上先に行くことはできない。
                return false;
            }
            NextIndex++;
            // Covers the wrap when the cursor never left StartNode: after SetRotateIndex NextIndex
            // climbs from -1, and reaching StartIndex ends the search.
            if (node == StartNode && this.NextIndex == this.StartIndex)
            { // 検索開始のインデックスに戻ってくる。
                return false;
            }
            // The current node still has members left, so this one is handed out.
            if (0 <= this.NextIndex && this.NextIndex < members.TotalMemberCount)
            {
                nextNode = members;
                memberIndex = this.NextIndex;
                return true;
            }
            // Members are used up: the cursor moves into the first child node, and the recursive
            // call starts at that node's member 0.
            if (node.Nodes != null && 0 < node.Nodes.Count)
            {
                TreeNode firstNode = node.Nodes[0];
                ////////////////////////// + ///////////////////////////
                // ◇⇒ アドレス録
                // ◆⇒ 検索開始アドレス録
                // ◎⇒ 連絡先
                // ① ⇒ 検索開始アドレス録の最初の連絡先
                ////////////////////////// + ///////////////////////////
                // ◆
                //  +-◎
                //  +-①
                //  +-◇
                //    +-◎
                if (this.ChildNodes == null)
                {
                    this.ChildNodes = new List<TreeNode>();
                }
                this.ChildNodes.Add(firstNode);
                NextIndex = -1;
                isInFirstLevel = this.IsInFirstLevel = false;
                return GetNextIndex(ref nextNode, ref memberIndex, ref isInFirstLevel);
            }
            ////////////////////////// + ///////////////////////////
            // ◇⇒ アドレス録
            // ◆⇒ 検索開始アドレス録
            // ◎⇒ 連絡先
            // ① ⇒ 検索開始アドレス録の最初の連絡先
            ////////////////////////// + ///////////////////////////
            // ◆
            //  +-◎
            //  +-①
            //  +-◎
            while (0 <= childIndex && this.ChildNodes != null && (childIndex < this.ChildNodes.Count) )
            {
                this.ChildNodes.RemoveAt(childIndex);
                if (0 == this.ChildNodes.Count)
                {
                    this.ChildNodes = null;
                }
            }
            TreeNode parent = null;
            // When the popped node was below the first level, its parent is the path entry before
            // it, and a later sibling under that parent becomes the new current node.
            if (0 < childIndex && this.ChildNodes != null)
            {
                parent = this.ChildNodes[childIndex - 1];
                if (parent != null && nodeIndex < (parent.Nodes.Count - 1))
                { // 次のアドレス録へ
                    nodeIndex++;
                    node = parent.Nodes[nodeIndex];
                    this.ChildNodes.Add(node);
                    NextIndex = -1;
                    isInFirstLevel = this.IsInFirstLevel = false;
                    return GetNextIndex(ref nextNode, ref memberIndex, ref isInFirstLevel);
                }
            }
            ////////////////////////// + ///////////////////////////
            // ◇⇒ アドレス録
            // ◆⇒ 検索開始アドレス録
            // ◎⇒ 連絡先
            // ① ⇒ 検索開始アドレス録の最初の連絡先
            ////////////////////////// + ///////////////////////////
            // ◆
            //  +-◇
            //  | +-◎
            //  +-◇ 
            //  | +-①
            //  +-◇ 
            //  | +-◎
            while (0 < childIndex && this.ChildNodes != null)
            {
                while (childIndex < this.ChildNodes.Count)
                {
                    this.ChildNodes.RemoveAt(childIndex);
                    if (0 == this.ChildNodes.Count)
                    {
                        this.ChildNodes = null;
                    }
                }
                childIndex--;
                if (this.ChildNodes != null)
                {
                    node = this.ChildNodes[childIndex];
                    if (node != null && node != StartNode)
                    {
                        nodeIndex = node.Index;
                        parent = (0 < childIndex) ? this.ChildNodes[childIndex - 1] : StartNode;
                        if (parent != null && nodeIndex < (parent.Nodes.Count - 1))
                        { // 次のアドレス録へ
                            nodeIndex++;
                            node = parent.Nodes[nodeIndex];
                            this.ChildNodes[childIndex] = node;
                            NextIndex = -1;
                            isInFirstLevel = this.IsInFirstLevel = false;
                            return GetNextIndex(ref nextNode, ref memberIndex, ref isInFirstLevel);
                        }
                    }
                }
            }
            ////////////////////////// + ///////////////////////////
            // ◇⇒ アドレス録
            // ◆⇒ 検索開始アドレス録
            // ◎⇒ 連絡先
            // ① ⇒ 検索開始アドレス録の最初の連絡先
            ////////////////////////// + ///////////////////////////
            // ◆
            //  +-◇
            //  | +-◎
            //  | +-◇
            //  |   +-①
            //  |   +-◎
            if (node != null && node != StartNode)
            {
                parent = node.Parent;
                if (parent == StartNode)
                {
                    nodeIndex = node.Index;
                    if (nodeIndex < (parent.Nodes.Count - 1))
                    { // 検索開始アドレス録の次に表示するアドレス録がある。
                        nodeIndex++;
                        node = parent.Nodes[nodeIndex];
                        if (this.ChildNodes == null)
                        {
                            this.ChildNodes = new List<TreeNode>();
                        }
                        this.ChildNodes.Add(node);
                        NextIndex = -1;
                        isInFirstLevel = this.IsInFirstLevel = false;
                        return GetNextIndex(ref nextNode, ref memberIndex, ref isInFirstLevel);
                    }
                    ////////////////////////// + ///////////////////////////
                    // ◇⇒ アドレス録
                    // ◆⇒ 検索開始アドレス録
                    // ◎⇒ 連絡先
                    // ① ⇒ 検索開始アドレス録の最初の連絡先
                    ////////////////////////// + ///////////////////////////
                    // ◆
                    //  +-◇
                    //  | +-◎
                    //  | +-◎
                    //  | +-②
                    //  +-◇
                    //  | +-①
                    //  | +-◎
                    //  | +-◎
                }
            }
            // Nothing is left below StartNode; the caller can wrap round with SetRotateIndex.
            return false;
        }

        internal bool SetRotateIndex()
        { // Set indices before excute Filter() method.
            // Puts the cursor on StartNode before member 0, raises FindingNodeChange with
            // StartNode for both nodes and marks IsRotated. Returns false when StartIndex is 0,
            // since no members lie before the start.
            this.NextIndex = -1;
            this.ChildNodes = null;
            if (FindingNodeChange != null)
            {
                FindingNodeChange(this, new FindingNodeChangeEventArgs(StartNode, StartNode));
            }
            IsRotated = true;
            return 0 < this.StartIndex;
        }

        /// <summary>
        /// 現在の連絡先のデータを取得します
        /// </summary>
        /// <param name="node">人連絡先が含まれるアドレス録がセットされます</param>
        /// <param name="findIndex">連絡先のインデックスがセットされます</param>
        /// <returns>渡されたnode,findIndexが有効な値かどうか</returns>
        internal bool GetCurrentData(ref TreeNode node, ref int findIndex)
        {
            int childIndex = -1;
            // Reads the node and index last handed out without moving; right after SetRotateIndex
            // NextIndex is -1, so it returns false.
            node = CurrentAddrbookNode(ref childIndex);
            findIndex = this.NextIndex;
            return node != null && 0 <= findIndex;
        }
    }
}
