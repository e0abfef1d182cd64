using EvriLio.Logic.Addrbook;
using Microsoft.Office.Interop.Outlook;

namespace EvriLio.Forms.Addrbook
{
	/// <summary>
	/// FormBizAddrbook's logic, mode and the node whose folder it watches.
	/// </summary>
	public partial class FormBizAddrbook
	{
		public BizLogic Logic { get; private set; }

		public BizLogic.EAddrbookInspectorMode Mode { get; private set; }

		/// <summary>
		/// The Items whose events call OnFolderItemsAdd, OnFolderItemChange and OnFolderItemRemove.
		/// </summary>
		private ItemsEvents_Event WatchedItems;
		private bool WatchingClose;

		/// <summary>
		/// Makes node the current node (null for none) and moves the folder item events to its
		/// items, so the list follows additions, changes and removals in the folder.
		/// </summary>
		private void setCurrentNode(AbMembersNode node)
		{
			if (WatchedItems != null)
			{
				WatchedItems.ItemAdd -= folderItemsAdd;
				WatchedItems.ItemChange -= folderItemChange;
				WatchedItems.ItemRemove -= folderItemRemove;
				WatchedItems = null;
			}
			CurrentNode = node;
			if (node != null)
			{
				WatchedItems = node.FolderItems as ItemsEvents_Event;
				if (WatchedItems != null)
				{
					if (!WatchingClose)
					{
						// A closed window stops watching.
						FormClosed += (sender, e) => setCurrentNode(null);
						WatchingClose = true;
					}
					WatchedItems.ItemAdd += folderItemsAdd;
					WatchedItems.ItemChange += folderItemChange;
					WatchedItems.ItemRemove += folderItemRemove;
				}
			}
		}

		// Outlook delivers folder notifications through the message loop, after the operation
		// that caused them (a paste or delete finishes and counts its items first), so the
		// reload is posted too.
		private void folderItemsAdd(object Item)
		{
			post(() => OnFolderItemsAdd(Item));
		}

		private void folderItemChange(object Item)
		{
			post(() => OnFolderItemChange(Item));
		}

		private void folderItemRemove()
		{
			post(() => OnFolderItemRemove());
		}

		private void post(System.Action action)
		{
			if (IsHandleCreated && !IsDisposed)
			{
				BeginInvoke(action);
			}
		}
	}
}
