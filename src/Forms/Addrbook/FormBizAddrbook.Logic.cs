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
				WatchedItems.ItemAdd -= OnFolderItemsAdd;
				WatchedItems.ItemChange -= OnFolderItemChange;
				WatchedItems.ItemRemove -= OnFolderItemRemove;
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
					WatchedItems.ItemAdd += OnFolderItemsAdd;
					WatchedItems.ItemChange += OnFolderItemChange;
					WatchedItems.ItemRemove += OnFolderItemRemove;
				}
			}
		}
	}
}
