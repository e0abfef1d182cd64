/*
 * Builds the address book tree node for one mail account. It finds the account's delivery store in
 * the Outlook session and keeps that store's default contacts folder in a list. When the node is
 * expanded, expandAccountNode replaces the blank placeholder child with one folder node per listed
 * folder, and a folder node that reports subfolders gets a placeholder of its own. The finalizer
 * hands the COM objects it holds back to Logic for release.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;

namespace EvriLio.Logic.Addrbook
{
    public class AbAccountTreeNode : AbTreeNode
    {
        public Store Store { get; private set; }
        public MAPIFolder AccountFolder { get; private set; }
        public bool HasFolders { get; private set; }
        internal Folders Folders { get; private set; }
        public List<MAPIFolder> ContactFolderList { get; private set; }

        /// <summary>
        /// The node text is the account's SMTP address. A store or folder error is only logged. If
        /// the store lookup fails, ContactFolderList stays null; if the failure comes after the
        /// list is created, the list stays empty.
        /// </summary>
        public AbAccountTreeNode(BizLogic logic, SsOutlook.AccountInformation acc_info) 
            : base(logic, ENodeType.ACCOUNT, acc_info.SmtpAddress)
        {
            ContactFolderList = null;
            try
            {
                //アカウント情報取得
                Store = this.Logic.OutlookSession.GetStoreFromID(acc_info.DeliveryStoreId);
                // When no store is found, ContactFolderList stays null. expandRootNode reads that
                // null as no placeholder, so the account shows no expand mark.
                if (Store != null)
                {
                    //連絡先フォルダを収集する
                    ContactFolderList = new List<MAPIFolder>();
                    MAPIFolder contacts_folder = Store.GetDefaultFolder(OlDefaultFolders.olFolderContacts);
                    if (contacts_folder != null)
                    {
                        ContactFolderList.Add(contacts_folder);
                    }
                }
            }
            catch (System.Exception ex)
            {
                this.Logic.ErrorLog(ex.Message);
            }
        }

        /// <summary>
        /// Each folder in the list is released through Logic, and so are Folders, AccountFolder and
        /// Store when they are set. Only Folders is released with finalize_mode set.
        /// </summary>
        ~AbAccountTreeNode()
        {
            if (ContactFolderList != null)
            {
                foreach (var folder in ContactFolderList)
                {
                    this.Logic.ReleaseComObject(folder);
                }
            }
            if (Folders != null)
            {
                this.Logic.ReleaseComObject(Folders, finalize_mode: true);
            }
            if (AccountFolder != null)
            {
                this.Logic.ReleaseComObject(AccountFolder);
            }
            if (Store != null)
            {
                this.Logic.ReleaseComObject(Store);
            }
        }

        /// <summary>
        /// アイコン変更
        /// </summary>
        public override void setIconImage()
        {
            this.ImageIndex = (int)EAddrbookIcon.ACCOUNT;
            this.SelectedImageIndex = (int)EAddrbookIcon.ACCOUNT;
        }

        /// <summary>
        /// フォルダの更新
        /// </summary>
        public override void ResetFolders()
        {
            // Clearing first drops the placeholder and any earlier children, so a second call
            // rebuilds the level instead of adding duplicates.
            Nodes.Clear();

            if (ContactFolderList != null)
            {
                foreach (var folder in ContactFolderList)
                {
                    AbAccountFolderTreeNode new_node = new AbAccountFolderTreeNode(this.Logic, folder);
                    Nodes.Add(new_node);
                    new_node.setIconImage();
                    // A blank TreeNode goes under a folder that has subfolders, so the tree shows
                    // an expand mark before that level is loaded.
                    if (new_node.HasFolders)
                    {
                        new_node.Nodes.Add(new TreeNode());
                    }
                }
            }
        }

        /// <summary>
        /// アカウントノードを展開する
        /// </summary>
        /// <param name="expand"></param>
        public void expandAccountNode(bool expand = false)
        {
            try
            {
                // A node with no children was never given a placeholder, so nothing is loaded.
                if (Nodes.Count <= 0)
                {
                    return;
                }
                // A first child of type AbTreeNode means the level is already loaded. Only a plain
                // placeholder TreeNode leads on to ResetFolders.
                if ((0 < Nodes.Count) && (Nodes[0] as AbTreeNode != null))
                {
                    if (expand)
                    {
                        Expand();
                    }
                    return;
                }
                ResetFolders();
                if (expand)
                {
                    Expand();
                }
            }
            catch (System.Exception ex)
            {
                this.Logic.ErrorLog(ex.Message);
            }
        }
    }
}
