/*
 * Opens the folder tree along a saved path, such as the one registLastFolder stores, expanding
 * each level it walks through. The path is split on the platform directory separator. Its first
 * part is matched against the account and global address list nodes under RootNode, and later
 * parts against child node text. UpdatingTreeView stays true throughout, so the expand and select
 * handlers do nothing until the single selection made in finally.
 */
using System.Windows.Forms;
using Sealed;
using EvriLio.Logic.Addrbook;
using SysEx = System.Exception;


namespace EvriLio.Forms.Addrbook
{
	/// <summary>
	/// treeview action
	/// </summary>
	public partial class FormBizAddrbook
	{
		/// <summary>
		/// 連絡先 ツリービュー展開処理
		/// </summary>
		/// <param name="folder"></param>
		internal void expandTreeToFolder(string folder)
		{
			if (string.IsNullOrEmpty(folder))
			{
				return;
			}

			TreeNode selected = null;
			try
			{
				UpdatingTreeView = true;
				listMembers.BeginUpdate();
				treeAddrbook.BeginUpdate();
				string[] list = folder.Split(System.IO.Path.DirectorySeparatorChar);
				if (list == null || list.Length == 0)
				{
					return;
				}

				// The root's children must be loaded before they can be matched by text.
				RootNode.expandRootNode(true);
				AbAccountTreeNode account = null;
				AbGlobalAddrListTreeNode globalAddrList = null;
				string root = list[0];
				foreach (TreeNode t in RootNode.Nodes)
				{
					AbAccountTreeNode a = t as AbAccountTreeNode;
					if (a != null && a.Text == root)
					{
						account = a;
						break;
					}
					AbGlobalAddrListTreeNode g = t as AbGlobalAddrListTreeNode;
					if (g != null && g.Text == root)
					{
						globalAddrList = g;
						break;
					}
				}

				// An unknown first part leaves the root selected.
				if (account == null && globalAddrList == null)
				{
					selected = RootNode;
					return;
				}

				int count = list.Length;
				int n = 1;
				AbMembersNode nextNode = null;
				// ドメインノードで選択する。
				if (account != null)
				{
					account.expandAccountNode(true);
					selected = account;
					if (n < count)
					{
						nextNode = account.findChildNodeText(list[n]);
					}
					if (nextNode != null)
					{
						selected = nextNode;
					}
				}
				else
				{
					globalAddrList.expandContactFolder(true, false);
					selected = globalAddrList;
					if (n < count)
					{
						nextNode = globalAddrList.findChildNodeText(list[n]);
						if (nextNode != null)
						{
							selected = nextNode;
						}
					}
				}

				// ++n moves past the part just matched. If a later part is missing, nextNode ends
				// up null and the selection stays at the second-level match. Example: "A\B\C\D"
				// with D missing selects B, while a full match selects D.
				while (nextNode != null && ++n < count)
				{
					nextNode.expandContactFolder(true, false);
					nextNode = nextNode.findChildNodeText(list[n]);
				}

				// 中間ノードだった場合には、トップノードを選択する
				if (nextNode != null)
					selected = nextNode;
			}
			catch (SysEx x)
			{
				Logic.ErrorLog(x.Message);
			}
			finally
			{
				UpdatingTreeView = false;
				treeAddrbook.EndUpdate();
				listMembers.EndUpdate();
				if (selected != null)
					treeAddrbook.SelectedNode = selected;
			}
		}
	}
}
