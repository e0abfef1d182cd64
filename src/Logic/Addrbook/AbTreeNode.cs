/*
 * Base tree node for the address book tree. It records a node type, works out and caches its
 * depth, and builds a path by walking up through its parents; a root node adds nothing to the
 * path, and the global address list starts a path of its own. expandRootNode fills the top level
 * lazily: on the first expansion it swaps the placeholder child for one AbAccountTreeNode per
 * entry in Logic.AccountList, plus the global address list node when that list has members.
 * Derived nodes override setIconImage and ResetFolders.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace EvriLio.Logic.Addrbook
{
    public partial class AbTreeNode : TreeNode
    {
        public ENodeType NodeType { get; private set; }
        public int Nest => getNest();
        private int? _Nest;

        public AbTreeNode(BizLogic logic, ENodeType node_type, string text)
            : base(text)
        {
            this.Logic = logic;
            NodeType = node_type;
            _Nest = null;
        }

        /// <summary>
        /// Depth counts the ancestors. For a root A with child B and grandchild C, the loop visits
        /// C, B and A and ends at 2. The value is cached on first read, so read it only once the
        /// node is in its final place in the tree.
        /// </summary>
        private int getNest()
        {
            if (!_Nest.HasValue)
            {
                int index = -1;
                for (TreeNode node = this; node != null; node = node.Parent)
                {
                    index++;
                }
                _Nest = index;
            }
            return _Nest.Value;
        }

        public virtual void setIconImage()
        {
            this.ImageIndex = (int)EAddrbookIcon.FOLDER;
            this.SelectedImageIndex = (int)EAddrbookIcon.FOLDER;
        }

        /// <summary>
        /// フルパスを返す
        /// </summary>
        /// <returns></returns>
        private static string getFullPathFromNode(TreeNode node)
        {
            // A plain TreeNode, such as a placeholder, has no NodeType and gives only its own
            // text.
            AbTreeNode ab_node = node as AbTreeNode;
            if (ab_node == null)
            {
                return node.Text;
            }
            switch (ab_node.NodeType)
            {
                // A root node returns null, so each of its children starts its path with its own
                // text.
                case ENodeType.ROOT_NODE:
                    return null;
                // The global address list path is just its own text, whatever lies above it.
                case ENodeType.GLOBAL_ADDRLIST:
                    return node.Text;
                default:
                    // A top-level node of any other type has a path only if it carries a Tag;
                    // otherwise it returns null.
                    if (node.Parent == null)
                    {
                        if (node.Tag != null)
                        {
                            return node.Text;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        // Example: account acc sits under the root and folder Contacts sits under
                        // acc. The root gives null, so acc's path is its own text, and the
                        // folder's path is Path.Combine of the two, acc\Contacts.
                        string parent_path = getFullPathFromNode(node.Parent);
                        if (string.IsNullOrEmpty(parent_path))
                        {
                            return node.Text;
                        }
                        else
                        {
                            return Path.Combine(parent_path, node.Text);
                        }
                    }
            }
        }
        public string GetFullPath()
        {
            return getFullPathFromNode(this);
        }

        public virtual void ResetFolders() { }

        /// <summary>
        /// Returns the first direct child that is an AbMembersNode whose text matches exactly, case
        /// included. Other node types and deeper levels are not searched, and null means no match.
        /// </summary>
        internal AbMembersNode findChildNodeText(string folder_name)
        {
            if ((Nodes != null) && (0 < Nodes.Count))
            {
                foreach (var node in Nodes)
                {
                    AbMembersNode folder = node as AbMembersNode;
                    if (folder != null)
                    {
                        if (folder.Text == folder_name)
                        {
                            return folder;
                        }
                    }
                }
            }
            return null;
        }

        public void expandRootNode(bool expand = false)
        {
            try
            {
                // This follows the same lazy pattern as expandAccountNode. No child means nothing
                // was set up to load, and a first child of type AbTreeNode means the level is
                // already loaded.
                if (Nodes.Count <= 0)
                {
                    return;
                }
                if ((0 < Nodes.Count) && (Nodes[0] as AbTreeNode != null))
                {
                    if (expand)
                    {
                        Expand();
                    }
                    return;
                }

                //メールアカウント
                Nodes.Clear();
                // The account count stays 0 when the list or its items are missing, and then only
                // the global address list can be added.
                int account_count = 0;
                if ((this.Logic.AccountList != null) && (this.Logic.AccountList.Items != null))
                {
                    account_count = this.Logic.AccountList.Items.Count;
                }
                for (int index = 0; index < account_count; index++)
                {
                    SsOutlook.AccountInformation account_info = this.Logic.AccountList.Items[index];
                    AbAccountTreeNode root_node = new AbAccountTreeNode(this.Logic, account_info);
                    Nodes.Add(root_node);
                    root_node.setIconImage();

                    //アカウントのフォルダの仮作成
                    if(root_node.ContactFolderList != null)
                    { 
                        // The placeholder is added only when the store was found, that is when
                        // ContactFolderList is not null, and it gives the account an expand mark.
                        root_node.Nodes.Add(new TreeNode());
                    }
                }

                //グローバルアドレス帳
                AbGlobalAddrListTreeNode global_node = new AbGlobalAddrListTreeNode(this.Logic);
                // The global address list node is added only when it reports members, and like the
                // accounts it gets a placeholder child.
                if(0 < global_node.TotalMemberCount)
                {
                    Nodes.Add(global_node);
                    global_node.setIconImage();
                    global_node.Nodes.Add(new TreeNode());
                }
                if(expand)
                {
                    Expand();
                }
            }
            catch (Exception ex)
            {
                // A failure while building is only logged. Children added before the failure stay
                // in place.
                this.Logic.ErrorLog(ex.Message);
            }
        }
    }
}
