using System;
using System.Windows.Forms;
using EvriLio.Logic.Addrbook;

namespace EvriLio.Forms.Addrbook
{
    /// <summary>
    /// Finds the next member of the address book that holds a keyword. The walk over the tree
    /// starts after the selected member of the selected node, covers the node's subfolders and
    /// wraps round to the node's first member (FinderIndexManager).
    /// </summary>
    public class FormFinder
    {
        public enum SEARCH_TYPE
        {
            SEARCH_BY_ALL,
            SEARCH_BY_NAME,
            SEARCH_BY_MAIL,
        }

        private BizLogic Logic;
        private FinderIndexManager IndexManager;
        private string Keyword;
        private int StartIndex;
        private TreeNode FoundNode;
        private int FoundIndex;

        /// <summary>
        /// True while FindNextMember runs.
        /// </summary>
        public bool Finding { get; private set; }

        public FormFinder(BizLogic logic)
        {
            Logic = logic;
            Reset();
        }

        /// <summary>
        /// Forgets the search, so the next one starts at the selected member again.
        /// </summary>
        public void Reset()
        {
            IndexManager = null;
            Keyword = null;
            FoundNode = null;
            FoundIndex = -1;
        }

        /// <summary>
        /// Gives the member the last search stopped at.
        /// </summary>
        public bool FindIndex(ref TreeNode node, ref int index)
        {
            if (FoundNode == null || FoundIndex < 0)
            {
                return false;
            }
            node = FoundNode;
            index = FoundIndex;
            return true;
        }

        /// <summary>
        /// A new keyword, or a search after Reset, starts a new walk from the start node's member
        /// at topIndex; the same keyword again goes on from the last member found.
        /// </summary>
        public void SetKeyword(string keyword, TreeNode start, int topIndex)
        {
            if (IndexManager != null && Keyword == keyword)
            {
                return;
            }
            Reset();
            Keyword = keyword;
            if (start != null)
            {
                loadSubfolders(start);
                StartIndex = topIndex;
                IndexManager = new FinderIndexManager(start, topIndex);
            }
        }

        /// <summary>
        /// Walks to the next member holding the keyword. Returns true with node and index set
        /// (index is the row in the list: for the list's own node, through displayOrder when it
        /// is sorted). When nothing else matches but the member where the search started does,
        /// restarted is set and FindIndex gives that member.
        /// </summary>
        public bool FindNextMember(VirtualListView view, int total, SEARCH_TYPE type, int lastIndex,
            int[] displayOrder, ref TreeNode node, ref int index, ref bool restarted)
        {
            restarted = false;
            if (IndexManager == null || string.IsNullOrEmpty(Keyword))
            {
                return false;
            }
            Finding = true;
            try
            {
                TreeNode nextNode = null;
                int nextIndex = -1;
                bool inFirstLevel = true;
                while (true)
                {
                    if (IndexManager.GetNextIndex(ref nextNode, ref nextIndex, ref inFirstLevel))
                    {
                        if (isMatch(view, nextNode, nextIndex, displayOrder, type))
                        {
                            FoundNode = nextNode;
                            FoundIndex = nextIndex;
                            node = nextNode;
                            index = nextIndex;
                            return true;
                        }
                        continue;
                    }
                    // The end is reached: wrap round once to the members before the start.
                    if (IndexManager.IsRotated || !IndexManager.SetRotateIndex())
                    {
                        break;
                    }
                }

                // Nothing else matches: the member found last, or else the member where the walk
                // started, when it matches, is the one to show again.
                if (FoundNode == null && isMatch(view, IndexManager.StartNode, StartIndex, displayOrder, type))
                {
                    FoundNode = IndexManager.StartNode;
                    FoundIndex = StartIndex;
                }
                restarted = (FoundNode != null && 0 <= FoundIndex);
                // The next search starts a new walk.
                IndexManager = null;
                return false;
            }
            catch (System.Exception ex)
            {
                Logic.ErrorLog(ex.Message);
                return false;
            }
            finally
            {
                Finding = false;
            }
        }

        private bool isMatch(VirtualListView view, TreeNode node, int index, int[] displayOrder, SEARCH_TYPE type)
        {
            AbMembersNode members = node as AbMembersNode;
            if (members == null)
            {
                return false;
            }
            int memberIndex = index;
            if (node == view.Node && displayOrder != null && 0 <= index && index < displayOrder.Length)
            {
                memberIndex = displayOrder[index];
            }
            AbTreeNodeProperty member = members.GetMember(memberIndex);
            if (member == null)
            {
                return false;
            }
            switch (type)
            {
            case SEARCH_TYPE.SEARCH_BY_NAME:
                return contains(member.Name);
            case SEARCH_TYPE.SEARCH_BY_MAIL:
                return contains(member.Mail);
            default:
                return contains(member.Name) || contains(member.Mail) || contains(member.DisplayName) ||
                    contains(member.FirstName) || contains(member.LastName) || contains(member.NickName) ||
                    contains(member.Company) || contains(member.Department);
            }
        }

        private bool contains(string text)
        {
            return text != null && 0 <= text.IndexOf(Keyword, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Loads the subfolders under the node that are not loaded yet, so the walk can go into
        /// them.
        /// </summary>
        private static void loadSubfolders(TreeNode node)
        {
            AbMembersNode members = node as AbMembersNode;
            if (members != null && 0 < members.Nodes.Count && !(members.Nodes[0] is AbTreeNode))
            {
                members.expandContactFolder(false, false);
            }
            foreach (TreeNode child in node.Nodes)
            {
                loadSubfolders(child);
            }
        }
    }
}
