/*
 * Hosts the address book window: a folder tree, a virtual list of the selected folder's members,
 * and three recipient rows that are written back to an Outlook mail or meeting item. The
 * constructor loads settings and search history, creates the controls, builds the menu groups and
 * adds the root node. Load restores the columns, reads the target item's recipients and reopens
 * the last folder. Selecting a tree node resets the list and reapplies the menu states; the list,
 * clipboard and drag handlers call into BizLogic and ContactClipboard and then invalidate the
 * view. On close, the history, splitter width and column layout are saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Sealed;
using Seal.Collection;
using EvriLio.Logic.Addrbook;
using EvriLio.Settings;
using SsOutlook;
using Microsoft.Office.Interop.Outlook;
using SysEx = System.Exception;

namespace EvriLio.Forms.Addrbook
{
	/// <summary>
	/// Summary description for FormBizAddrbook.
	/// </summary>
	public partial class FormBizAddrbook : Form
	{
		private Sealed.ELicenseType RunType;
		private LocalSettings LocalSettings = null;
		/// <summary>
		/// Item whose recipients are edited; when it is null, actionSendMail creates a new mail or
		/// meeting instead.
		/// </summary>
		private ItemPropertyAccessor TargetItem = null;

		/// <summary>
		/// Wraps listMembers; all row lookups, selection and sorting go through it.
		/// </summary>
		private VirtualListView VirtualView;

		/// <summary>
		/// Each list is redrawn into its text box by dispRecipients after every change.
		/// </summary>
		private List<ItemRecipient>[] Recipients;	// 0:To, 1:Cc 2:Bcc
		/// <summary>
		/// Search words, newest first, capped by InsertHistory; the settings store them as UTF-8
		/// byte arrays.
		/// </summary>
		public List<string> History { get; private set; }

		private int CurrentRecipientButton = -1;// 0:To, 1:Cc 2:Bcc -1:none

		/// <summary>
		/// Single top node of the tree; its children are the account and global address list nodes
		/// that expandTreeToFolder searches.
		/// </summary>
		private AbTreeNode RootNode;

		/// <summary>
		/// Keeps the keyword and the last hit between searches; selection changes that move away
		/// from the hit reset it.
		/// </summary>
		public FormFinder SearchFinder { get; private set; }

		/// <summary>
		/// Set on a left mouse press in a recipient box and cleared on mouse up or once a drag
		/// starts; -1 and Point.Empty mean no drag is pending.
		/// </summary>
		private int mouseTextBoxNo = -1;
		private Point mouseDownPoint = Point.Empty;

		/// <summary>
		/// Order matters here: History is read before InitializeComponent but put into the combo
		/// only at Load, and buildMenuList runs only after the controls exist.
		/// </summary>
		public FormBizAddrbook(BizLogic logic, ELicenseType run_type, LocalSettings local_settings,
			ItemPropertyAccessor item, BizLogic.EAddrbookInspectorMode mode)
		{
			Logic = logic;
			RunType = run_type;
			LocalSettings = local_settings;
			TargetItem = item;
			Mode = mode;

			int width;

			History = new List<string>();

			// Each saved history entry is a UTF-8 byte array decoded back into a string.
			foreach (var encoded in LocalSettings.Data.AddressbookWindow.History)
			{
				History.Add(Encoding.UTF8.GetString(encoded));
			}

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			if (AddinLogic.SupportVSTOVersion < 15)
			{
				// VSTO3.0(.NET Framwork 2.0)の場合には、リボンを標準リボンにする必要がある
				ribbonAddrbook.OrbStyle = RibbonOrbStyle.Office_2010_Extended;
			}

			// A saved width that is zero, negative or wider than the form falls back to 30% of the
			// form width, truncated; for a form 1000 pixels wide that is 300.
			width = LocalSettings.Data.AddressbookWindow.VSplitterDistance;
			if (width <= 0 || Width < width)
			{
				width = (int)(Width * 0.3);
			}
			treeAddrbook.Width = width;

			VirtualView = new VirtualListView(Logic, listMembers, BizLogic.VirtualListThreshold);

			// 受信者編集リスト初期化
			CurrentRecipientButton = -1;
			Recipients = new List<ItemRecipient>[3];
			Recipients[0] = new List<ItemRecipient>();	// 0:To
			Recipients[1] = new List<ItemRecipient>();	// 1:CC
			Recipients[2] = new List<ItemRecipient>();	// 2:BCC

			// 指定した単語を含む
			cmbFindCondition.SelectedItem = cmbFindCondition.DropDownItems[0];

			// Must run before setCurrentButton and Load, because every menu-state method walks the
			// lists built here.
			buildMenuList();

			setCurrentButton(0);
			// The result is discarded; the call matters only for what Instance() does on first
			// use.
			ContactClipboard.Instance();

			// Meeting mode relabels the three rows as required, optional and resources, the
			// meanings of Outlook meeting recipient types 1 to 3 that the rows map to.
			if (Mode == BizLogic.EAddrbookInspectorMode.ELM_MEETINGITEM)
			{
				buttonTo.Text = Logic.tr("Required(&Q)");
				buttonCc.Text = Logic.tr("Optional(&O)");
				buttonBcc.Text = Logic.tr("Resources(&R)");
			}

			// Host Address tree root initialize
			RootNode = new AbTreeNode(Logic, ENodeType.ROOT_NODE, Logic.tr("Address Tree"));
			// An empty child makes the root show as expandable; BeforeExpand then asks the node to
			// load its real children.
			RootNode.Nodes.Add(new TreeNode());
			treeAddrbook.Nodes.Add(RootNode);

			SearchFinder = new FormFinder(logic);
		}

		/// <summary>
		/// The column widths are restored before the last column is stretched, and recipients are
		/// read only when a target item exists.
		/// </summary>
		private void FormBizAddrbook_Load(object sender, EventArgs e)
		{
			Logic.OnFormLoad(this, true);

			Logic.RibbonTranslator.tr_Ribbon(ribbonAddrbook);

			ribbonAddrbook.Theme.RendererColorTable = new RibbonProfesionalRendererColorTableBlue();

			setComboBoxHistory();

			// コントロールを初期化
			VirtualView.SetListViewColumns();
			Logic.ListViewKeeper.Restore(listMembers);

			// Width -2 makes the last column fill the remaining width of the list. (Mono cannot
			// measure it on an empty virtual list: it throws, so there the width stays.)
			if (0 < listMembers.Columns.Count && (0 < listMembers.VirtualListSize || Type.GetType("Mono.Runtime") == null))
			{
				listMembers.Columns[listMembers.Columns.Count - 1].Width = -2;
			}

			// 現在選択されているアイテムを設定
			if (TargetItem != null)
			{
				getMailItemRecipients();

				for (int i = 0; i < 3; i++)
				{
					dispRecipients(i);
				}
			}

			// Modal is known only once the form is shown, so the title is set here.
			string title_head = Text;
			if (Modal)
			{
				title_head += " " + Logic.tr("- Recipient editor mode -");
				Text = title_head;
			}

			ModalOffMenusStatus();

			// Subscribed here and removed again in FormClosing, so the shared clipboard stops
			// calling this form once it closes.
			ContactClipboard.Instance().OnChangedClipboard += (OnChangedClipboard);

			// 最後に開いたフォルダを選択する
			if (LocalSettings.Data.AddrbookOption.ExpandPreviousFolder)
			{
				string lastfolder = null;
				try
				{
					// A missing or undecodable saved path is ignored, and the tree then stays at
					// the root.
					lastfolder = Encoding.UTF8.GetString(LocalSettings.Data.AddressbookWindow.LastFolder);
				}
				catch
				{
				}
				if (!string.IsNullOrEmpty(lastfolder))
				{
					expandTreeToFolder(lastfolder);
				}
			}
		}

		/// <summary>
		/// Replaces the stored history in Logic.localSettings with the current words encoded as
		/// UTF-8.
		/// </summary>
		private void FormBizAddrbook_FormClosing(object sender, FormClosingEventArgs e)
		{
			ContactClipboard.Instance().OnChangedClipboard -= (OnChangedClipboard);

			if (History != null)
			{
				Logic.localSettings.Data.AddressbookWindow.History = new List<byte[]>();

				foreach (string s in History)
				{
					Logic.localSettings.Data.AddressbookWindow.History.Add(Encoding.UTF8.GetBytes(s));
				}
			}
		}

		/// <summary>
		/// Saves the tree width as the splitter distance, writes the settings and records the list
		/// columns for the Restore call in Load.
		/// </summary>
		private void FormBizAddrbook_FormClosed(object sender, FormClosedEventArgs e)
		{
			LocalSettings.Data.AddressbookWindow.VSplitterDistance = treeAddrbook.Width;
			LocalSettings.Write();
			Logic.ListViewKeeper.Regist(listMembers);

			Logic.OnFormClosed(this, true);
		}

		/// <summary>
		/// Raised by the shared clipboard. It switches paste on or off everywhere, based only on
		/// whether the clipboard now holds any item.
		/// </summary>
		private void OnChangedClipboard(object sender, ClipboardChangedEventArgs e)
		{
			try
			{
				ContactClipboard c = e.Clipboard;
				bool enableClipboardCommand = (0 < c.SelectedItems.Count);
				foreach (List<Component> components in ClipboardSelectedMenus)
				{
					foreach (Component com in components)
					{
						ToolStripItem ts_item = com as ToolStripItem;
						if (ts_item != null)
						{
							ts_item.Enabled = enableClipboardCommand;
						}
						else
						{
							RibbonItem ri_item = com as RibbonItem;
							if (ri_item != null)
							{
								ri_item.Enabled = enableClipboardCommand;
							}
						}
					}
				}
			}
			catch (SysEx exc)
			{
				MessageBox.Show(exc.Message, Logic.tr("Error"), MessageBoxButtons.OK);
			}
		}

		#region Events of treeview action

		/// <summary>
		/// Loads a node's children on demand according to its NodeType; other node types expand
		/// without loading. It does nothing while expandTreeToFolder runs, because that method
		/// expands the nodes itself.
		/// </summary>
		private void treeAddrbook_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			if (UpdatingTreeView)
				return;

			AbTreeNode node = e.Node as AbTreeNode;
			if (node == null)
				return;

			try
			{
				listMembers.BeginUpdate();
				treeAddrbook.BeginUpdate();
				switch (node.NodeType)
				{
				case ENodeType.ROOT_NODE:
					node.expandRootNode(false);
					break;
				case ENodeType.ACCOUNT:
					((AbAccountTreeNode)node).expandAccountNode(false);
					break;
				case ENodeType.CONTACT_FOLDER:
					((AbAccountFolderTreeNode)node).expandContactFolder(false, false);
					break;
				case ENodeType.GLOBAL_ADDRLIST:
					((AbGlobalAddrListTreeNode)node).expandContactFolder(false, false);
					break;
				}
			}
			catch (SysEx exc)
			{
				Logic.ErrorLog(exc.Message);
			}
			finally
			{
				treeAddrbook.EndUpdate();
				listMembers.EndUpdate();
				System.Windows.Forms.Application.DoEvents();
			}
		}

		/// <summary>
		/// treeview selection changed event handler
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void treeAddrbook_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// On each selection it remembers the node's path, clears the properties and the list,
			// and then sets the menu states. ModalOffMenusStatus comes first because the later
			// calls may switch off items it switched on. A node that is not a members node, such
			// as the root, leaves the list empty with the folder commands off.
			if (UpdatingTreeView)
				return;

			AbTreeNode selected_node = e.Node as AbTreeNode;	// アドレス帳のルート、アカウント、連絡先フォルダ、リストのいずれか
			AbMembersNode memberNode = e.Node as AbMembersNode; // フォルダ、全体アドレスリストのいずれか
			try
			{
				registLastFolder(selected_node);
				listMembers.BeginUpdate();
				setCurrentNode(memberNode);
				clearProperties();
				VirtualView.ResetSortIcon();
				// 左リストをクリアする
				VirtualView.ClearItems();

				if (memberNode == null)
				{
					// メンバーがない場合にはリストを無効にする
					ModalOffMenusStatus();
					setContactSelectedMenus(false, false, OlAddressEntryUserType.olOtherAddressEntry);
					ThresholdSelectedMenuState(0);
					FolderSelectedMenuState(false, true, false);

					return;
				}

				// ModalOffMenus によりダイアログが開始されてからメニューの無効化を行う
				ModalOffMenusStatus();
				setContactSelectedMenus(false, true, OlAddressEntryUserType.olOtherAddressEntry);
				ThresholdSelectedMenuState(memberNode.TotalMemberCount);
				// A members node with no Outlook folder counts as fixed, so rename and delete stay
				// off for it.
				bool isFixed = (memberNode.Folder == null);
				FolderSelectedMenuState(memberNode.Folder != null, isFixed, memberNode is AbGlobalAddrListTreeNode);

				// メンバーがある場合はリストに登録する
				if (memberNode != null)
				{
					try
					{
						// A load failure is only logged, and the list then stays empty.
						VirtualView.SetMembers(memberNode);
						// 先頭位置に移動
						VirtualView.EnsureVisible(0);
					}
					catch (SysEx x)
					{
						Logic.WarningLog(string.Format("raised exception MSG:{0}", x.Message));
					}
				}
			}
			finally
			{
				listMembers.EndUpdate();
			}
		}

		/// <summary>
		/// Setting SelectedNode to null and then back makes AfterSelect fire again, which reloads
		/// the list after the cache has been dropped.
		/// </summary>
		private void OnFolderItemsAdd(object Item)
		{
			if (CurrentNode != null)
			{
				treeAddrbook.SelectedNode = null;
				CurrentNode.ResetCache();
				VirtualView.ClearItems();
				treeAddrbook.SelectedNode = CurrentNode;
			}
		}

		/// <summary>
		/// Same refresh as OnFolderItemsAdd.
		/// </summary>
		private void OnFolderItemChange(object Item)
		{
			if (CurrentNode != null)
			{
				treeAddrbook.SelectedNode = null;
				CurrentNode.ResetCache();
				VirtualView.ClearItems();
				treeAddrbook.SelectedNode = CurrentNode;
			}
		}

		/// <summary>
		/// Same refresh as OnFolderItemsAdd.
		/// </summary>
		private void OnFolderItemRemove()
		{
			if (CurrentNode != null)
			{
				treeAddrbook.SelectedNode = null;
				CurrentNode.ResetCache();
				VirtualView.ClearItems();
				treeAddrbook.SelectedNode = CurrentNode;
			}
		}

		/// <summary>
		/// 起動時に最後に開いたフォルダを開くために
		/// 最後に開いたフォルダを登録する
		/// </summary>
		/// <param name="ab_node"></param>
		private void registLastFolder(AbTreeNode ab_node)
		{
			// Stores the node's full path as UTF-8 in the settings. At the next Load,
			// expandTreeToFolder splits it on the directory separator and matches each part
			// against node text. Failures are ignored.
			if (ab_node != null)
			{
				string folder = ab_node.GetFullPath();
				try
				{
					if (folder != null)
						LocalSettings.Data.AddressbookWindow.LastFolder = Encoding.UTF8.GetBytes(folder);
				}
				catch
				{
				}
			}
		}

		private void treeItemDrag(object sender, ItemDragEventArgs e)
		{
			// The drag data is the selected TreeNode; treeDragDrop accepts it through its
			// AbAccountFolderTreeNode branch.
			treeAddrbook.DoDragDrop(treeAddrbook.SelectedNode, DragDropEffects.Copy | DragDropEffects.Move);
		}

		/// <summary>
		/// The drop target is SelectedNode rather than a hit test, because treeDragOver selects the
		/// node under the cursor during the drag. A folder drag copies or moves the folder. A
		/// member drag copies or moves contacts: Exchange entries are always copied, and a drop
		/// onto the source node does nothing.
		/// </summary>
		private void treeDragDrop(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(AbAccountFolderTreeNode)))
			{
				AbMembersNode node = treeAddrbook.SelectedNode as AbMembersNode;
				if (node == null)
					return;

				AbMembersNode sourceNode = e.Data.GetData(typeof(AbAccountFolderTreeNode)) as AbMembersNode;
				if (sourceNode == null)
					return;

				Cursor backCursor = Cursor;
				Cursor = Cursors.WaitCursor;
				treeAddrbook.BeginUpdate();
				try
				{
					if (e.Effect == DragDropEffects.Copy)
						Logic.CopyFolder(node, sourceNode);
					else if (e.Effect == DragDropEffects.Move)
						Logic.MoveFolder(node, sourceNode);
				}
				finally
				{
					treeAddrbook.EndUpdate();
					Cursor = backCursor;
					// Null and then the node again makes AfterSelect fire, so the list reloads.
					treeAddrbook.SelectedNode = null;
					treeAddrbook.SelectedNode = node;
				}
			}
			else if (e.Data.GetDataPresent(typeof(BizLogic.MembersDragDrop)))
			{
				AbMembersNode toNode = treeAddrbook.SelectedNode as AbMembersNode;
				if (toNode == null)
					return;

				BizLogic.MembersDragDrop data = e.Data.GetData(typeof(BizLogic.MembersDragDrop)) as BizLogic.MembersDragDrop;
				if (data == null || toNode == data.SourceNode)
					return;

				Cursor backCursor = Cursor;
				Cursor = Cursors.WaitCursor;
				VirtualView.BeginUpdate();
				try
				{
					if (data.IsExchangeAddress || e.Effect == DragDropEffects.Copy)
						Logic.DropAddrbookProperties(false, toNode, data);
					else if (e.Effect == DragDropEffects.Move)
					{
						Logic.DropAddrbookProperties(true, toNode, data);
						if (data.SourceNode != null)
						{	// 移動先ノードが更新されるのでリセット
							data.SourceNode.ResetCache();
						}
					}
				}
				catch (SysEx x)
				{
					Logic.ErrorLog(x.Message);
				}
				finally
				{
					VirtualView.EndUpdate();
					Cursor = backCursor;
					// リスト、削除したフォルダならツリーを全部更新する
					VirtualView.Invalidate();
				}
			}
		}

		/// <summary>
		/// KeyState bit 8 is the Ctrl key: with Ctrl the drag copies, without it the drag moves. A
		/// member drag that contains Exchange entries always copies.
		/// </summary>
		private void treeDragEnter(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(AbAccountFolderTreeNode)))
			{
				// コピー、移動、CTRL=コピー、無し=移動
				if ((e.KeyState & 8/*CTRL KEY DOWN*/) != 0)
					e.Effect = DragDropEffects.Copy;
				else
					e.Effect = DragDropEffects.Move;
			}
			else if (e.Data.GetDataPresent(typeof(BizLogic.MembersDragDrop)))
			{
				BizLogic.MembersDragDrop data = e.Data.GetData(typeof(BizLogic.MembersDragDrop)) as BizLogic.MembersDragDrop;
				if (data != null)
				{
					// Exchange対応
					// 交換連絡先を含む場合にはメール、Ctrlキーはコピー
					// それ以外はコピー、移動、CTRL=コピー、無し=移動
					if (data.IsExchangeAddress ||
						(e.KeyState & 8/*CTRL KEY DOWN*/) != 0)
						e.Effect = DragDropEffects.Copy;
					else
						e.Effect = DragDropEffects.Move;
				}
			}
			else if (e.Data.GetDataPresent(typeof(BizLogic.RecipientsDragDrop)))
			{   // 受信者リストのドラック
				if ((e.KeyState & 8/*CTRL KEY DOWN*/) != 0)
					e.Effect = DragDropEffects.Copy;
				else
					e.Effect = DragDropEffects.Move;
			}
		}

		/// <summary>
		/// Follows the cursor: it selects the node under it, scrolls the previous visible node into
		/// view and expands a collapsed node that has children, so the drop lands on SelectedNode.
		/// Data of any other kind, including recipient drags, gets None here.
		/// </summary>
		private void treeDragOver(object sender, DragEventArgs e)
		{
			Point pos = treeAddrbook.PointToClient(new Point(e.X, e.Y));
			TreeNode targetNode = treeAddrbook.GetNodeAt(pos.X, pos.Y);
			if (targetNode == null)
				return;

			if (e.Data.GetDataPresent(typeof(AbAccountFolderTreeNode)))
			{
				// コピー、移動、CTRL=コピー、無し=移動
				treeAddrbook.SelectedNode = targetNode;
				TreeNode pNode = targetNode.PrevVisibleNode;
				if (pNode != null)
					pNode.EnsureVisible();
				if (targetNode.Nodes != null && 0 < targetNode.Nodes.Count &&
					!targetNode.IsExpanded)
					targetNode.Expand();
				if ((e.KeyState & 8/*CTRL KEY DOWN*/) != 0)
					e.Effect = DragDropEffects.Copy;
				else
					e.Effect = DragDropEffects.Move;
			}
			else if (e.Data.GetDataPresent(typeof(BizLogic.MembersDragDrop)))
			{
				treeAddrbook.SelectedNode = targetNode;
				TreeNode pNode = targetNode.PrevVisibleNode;
				if (pNode != null)
					pNode.EnsureVisible();
				if (targetNode.Nodes != null && 0 < targetNode.Nodes.Count &&
					!targetNode.IsExpanded)
					targetNode.Expand();
				BizLogic.MembersDragDrop data = e.Data.GetData(typeof(BizLogic.MembersDragDrop)) as BizLogic.MembersDragDrop;
				// Exchange対応
				// 交換連絡先を含む場合にはメール、Ctrlキーはコピー
				// それ以外はコピー、移動、CTRL=コピー、無し=移動
				if (data.IsExchangeAddress ||
					(e.KeyState & 8/*CTRL KEY DOWN*/) != 0)
					e.Effect = DragDropEffects.Copy;
				else
					e.Effect = DragDropEffects.Move;
			}
			else
				e.Effect = DragDropEffects.None;
		}

		#endregion Events of treeview action

		#region Events of virtualivew action

		/// <summary>
		/// リストビューキャッシュイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void cacheVirtualItems(object sender, CacheVirtualItemsEventArgs e)
		{
			VirtualView.OnCacheVirtualItems(sender, e);
		}

		/// <summary>
		/// リストビュー列クリック時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void listViewColumnClick(object sender, ColumnClickEventArgs e)
		{
			// ソートが終わるまでマウスカーソルを砂時計にする
			Cursor backCursor = Cursor;
			Cursor = Cursors.WaitCursor;
			try
			{
				VirtualView.OnColumnClick(sender, e);
			}
			catch (SysEx x)
			{
				Logic.WarningLog("Failed to sort list members :" + x.Message);
			}
			finally
			{
				Cursor = backCursor;
			}
		}

		private void listViewItemDrag(object sender, ItemDragEventArgs e)
		{
			// Passes the selected tree node and the dragged row to VirtualView, which starts the
			// drag.
			VirtualView.OnItemDrag(treeAddrbook.SelectedNode as AbMembersNode, e.Item);
		}

		/// <summary>
		/// リストビュー　Item情報要求ハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void retrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
		{
			VirtualView.RetrieveVirtualItem(sender, e);
		}


		#endregion Events of virtualivew action

		/// <summary>
		/// listview key down event handler
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void listViewKeyDown(object sender, KeyEventArgs e)
		{
		}


		/// <summary>
		/// listview selection changed event handler
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void listViewSelectedIndexChanged(object sender, EventArgs e)
		{
			// 以下、多数選択時メニュー状態
			clearProperties();
			// ti, from VirtualView.listViewTopIndex, is negative when there is no row to use. The
			// finder is reset unless the selection is exactly its last hit, so moving the
			// selection by hand starts a new search, while a jump made by the search itself keeps
			// it.
			int ti = VirtualView.listViewTopIndex();
			AbMembersNode memberNode = treeAddrbook.SelectedNode as AbMembersNode;

			// 次検索ヒット状態からの連続検索かの判定
			if (SearchFinder != null && 0 <= ti)
			{
				TreeNode findNode = null;
				int findIndex = -1;
				if (!SearchFinder.FindIndex(ref findNode, ref findIndex) ||
					memberNode != findNode || findIndex != ti)
				{
					SearchFinder.Reset();
				}
			}

			// ModalOffMenus によるモード状態の反映
			ModalOffMenusStatus();

			bool is_folder = false;
			if (memberNode != null)
			{
				is_folder = (memberNode.Folder != null);
			}
			// Only a row whose Tag is an AbTreeNodeProperty enables the contact commands, and that
			// row is passed as an SMTP entry, so the Exchange rules of setContactSelectedMenus are
			// not triggered from here.
			if (ti < 0)
			{
				// メンバーがない場合にはリストを無効にする
				setContactSelectedMenus(false, is_folder, OlAddressEntryUserType.olOtherAddressEntry);
			}
			else if (VirtualView.Item(ti).Tag is AbTreeNodeProperty)
			{
				setContactSelectedMenus(true, is_folder, OlAddressEntryUserType.olSmtpAddressEntry);
			}
			else
			{
				// エントリ属性は取得できない状態なので、代表しての受信者はユーザエントリタイプにしておく
				setContactSelectedMenus(false, is_folder, OlAddressEntryUserType.olOtherAddressEntry);
			}
		}

		private void listViewVirtualItemsSelectionRangeChanged(object sender, ListViewVirtualItemsSelectionRangeChangedEventArgs e)
		{
			// In virtual mode a range selection raises this event. It applies the same menu rules
			// as SelectedIndexChanged but leaves the finder as it is.
			VirtualView.VirtualItemSelectionRangeChanged(sender, e);
			clearProperties();

			// 連続検索中かの判定の為SearchFinderリセットしない

			// ModalOffMenus によるモード状態を反映する
			ModalOffMenusStatus();

			int ti = VirtualView.listViewTopIndex();
			AbMembersNode memberNode = treeAddrbook.SelectedNode as AbMembersNode;
			bool is_folder = false;
			if (memberNode != null)
			{
				is_folder = (memberNode.Folder != null);
			}
			if (ti < 0)
			{
				// メンバーがない場合にはリストを無効にする
				setContactSelectedMenus(false, is_folder, OlAddressEntryUserType.olOtherAddressEntry);
			}
			else if (VirtualView.Item(ti).Tag is AbTreeNodeProperty)
			{
				setContactSelectedMenus(true, is_folder, OlAddressEntryUserType.olSmtpAddressEntry);
			}
			else
			{
				// エントリ属性は取得できない状態なので、代表しての受信者はユーザエントリタイプにしておく
				setContactSelectedMenus(false, is_folder, OlAddressEntryUserType.olOtherAddressEntry);
			}
		}

		#region Events of Actions

		/// <summary>
		/// 終了アクション
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void actionExit(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// 受信者設定アクション
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void actionSetRecipient(object sender, EventArgs e)
		{
			// A double-click on the list also comes here.
			moveToRecipient(sender, e);
		}

		/// <summary>
		/// メール送信アクション
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void actionSendMail(object sender, EventArgs e)
		{
			// With no target item, creates a new mail in normal mode or a meeting in meeting mode.
			// It then clears the item's To/Cc/Bcc, adds the three rows in order, resolves them all
			// and closes the form; a newly created item is then displayed. The created item and
			// the recipients are released in finally.
			MailItem new_item = null;
			AppointmentItem new_appointment = null;
			Recipients recipients = null;

			ItemPropertyAccessor item = TargetItem;

			try
			{
				// アイテムが指定されていなければ、新規メールを作成する
				if (item == null)
				{
					if (Mode == BizLogic.EAddrbookInspectorMode.ELM_NORMAL)
					{
						new_item = (MailItem)Logic.OutlookApplication.CreateItem(OlItemType.olMailItem);
						if (new_item != null)
						{
							item = new ItemPropertyAccessor(Logic, new_item, false);
						}
					}
					else if (Mode == BizLogic.EAddrbookInspectorMode.ELM_MEETINGITEM)
					{
						new_appointment = (AppointmentItem)Logic.OutlookApplication.CreateItem(OlItemType.olAppointmentItem);
						if (new_appointment != null)
						{
							new_appointment.MeetingStatus = OlMeetingStatus.olMeeting;
							item = new ItemPropertyAccessor(Logic, new_appointment, false);
						}
					}
				}

				if (item != null)
				{
					recipients = item.getRecipients();
					clearRecipients(recipients);
					setItemRecipients(recipients, 0);
					setItemRecipients(recipients, 1);
					setItemRecipients(recipients, 2);
					recipients.ResolveAll();

					// メール作成の場合FormをCloseしてからInspectorを開く
					Close();
					if (TargetItem == null)
					{
						// FormBizAddrbookを閉じてから表示しないとFormBizAddrbook.Disaplseによる
						// System.Runtime.InteropServices.COMExceptionが発生する
						item.Display();
					}
				}
			}
			finally
			{
				if (recipients != null)
				{
					Logic.ReleaseComObject(recipients);
				}
				if (new_item != null)
				{
					Logic.ReleaseComObject(new_item);
				}
				if (new_appointment != null)
				{
					Logic.ReleaseComObject(new_appointment);
				}
			}
		}

		/// <summary>
		/// アドレス情報コピー アクション
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void actionCopy(object sender, EventArgs e)
		{
			// Empties the clipboard first, so copying with no selection or no members node leaves
			// it empty. Otherwise it stores the source node and every selected row that is a
			// contact.
			try
			{
				ContactClipboard clipboard = ContactClipboard.Instance();

				// 現在のクリアを削除する
				clipboard.Clear();
				// リストビューの選択Indexを取得
				ListView.SelectedIndexCollection selectedIndices = VirtualView.SelectedIndices();
				if (selectedIndices != null)
				{
					int count = selectedIndices.Count;

					if (0 < count)
					{
						int[] selected = new int[count];
						selectedIndices.CopyTo(selected, 0);
						// 選択リストと列ソート情報からContactプロパティを取得して設定する

						clipboard.AbNode = treeAddrbook.SelectedNode as AbMembersNode;
						if (clipboard.AbNode != null)
						{
							// 何らかの理由でフォルダが選択されていない場合は、コピーしない
							for (int i = 0; i < selected.Length; i++)
							{
								int selIndex = selected[i];
								AbTreeNodeProperty property = VirtualView.Item(selIndex).Tag as AbTreeNodeProperty;
								if (property != null)
								{
									clipboard.Add(property);
								}
							}
						}
					}
				}
			}
			catch (SysEx exc)
			{
				MessageBox.Show(exc.Message, Logic.tr("Error"), MessageBoxButtons.OK);
			}
		}

		/// <summary>
		/// アドレス情報切り取りアクション
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void actionCut(object sender, EventArgs e)
		{
			// Same as copy, but marks the clipboard as cutting once at least one contact has been
			// taken; nothing is removed until paste.
			try
			{
				ContactClipboard clipboard = ContactClipboard.Instance();
				// 現在のクリアを削除する
				clipboard.Clear();
				// リストビューの選択Indexを取得
				ListView.SelectedIndexCollection selectedIndices = VirtualView.SelectedIndices();
				if (selectedIndices != null)
				{
					int count = selectedIndices.Count;

					if (0 < count)
					{
						int[] selected = new int[count];
						selectedIndices.CopyTo(selected, 0);
						// 選択リストと列ソート情報からContactプロパティを取得して設定する
						clipboard.AbNode = treeAddrbook.SelectedNode as AbMembersNode;
						if (clipboard.AbNode != null)
						{
							for (int i = 0; i < selected.Length; i++)
							{
								int selIndex = selected[i];
								AbTreeNodeProperty property = VirtualView.Item(selIndex).Tag as AbTreeNodeProperty;
								if (property != null)
								{
									clipboard.Add(property);
								}
							}
							if (0 < clipboard.SelectedItems.Count)
							{
								clipboard.IsCutting = true;
							}
						}
					}
				}
			}
			catch (SysEx exc)
			{
				MessageBox.Show(exc.Message, Logic.tr("Error"), MessageBoxButtons.OK);
			}
		}

		/// <summary>
		/// クリップボードからペーストアクション
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void actionPaste(object sender, EventArgs e)
		{
			// Pastes only into a members node other than the clipboard's source. Items are
			// processed from last to first, and duplicates by Id are skipped. A cut moves the
			// contacts, drops the source node's cache and empties the clipboard, so a second paste
			// does nothing; a copy keeps the clipboard for further pastes.
			try
			{
				// フォルダを選択している場合
				AbMembersNode toFolder = null;
				ContactClipboard clipboard = ContactClipboard.Instance();
				if (0 < clipboard.SelectedItems.Count)
				{
					DuplicateChecker checker = new DuplicateChecker();
					Cursor backCursor = Cursor;
					Cursor = Cursors.WaitCursor;
					VirtualView.BeginUpdate();
					try
					{
						toFolder = treeAddrbook.SelectedNode as AbMembersNode;
						if (toFolder != null && toFolder != clipboard.AbNode)
						{
							for (int i = clipboard.SelectedItems.Count - 1; 0 <= i; i--)
							{
								AbTreeNodeProperty srcProperty = clipboard.SelectedItems[i];
								// 重複排除
								if (checker.Add(srcProperty.Id))
								{
									Logic.MoveAddrbookProperty(clipboard.IsCutting, toFolder, srcProperty);
								}
							}
							if (clipboard.IsCutting)
							{
								// 移動の場合は、クリップボードをクリアする
								AbMembersNode node_clip = clipboard.AbNode;
								if (node_clip != null)
								{
									node_clip.ResetCache();
								}
								clipboard.Clear();
							}
						}
					}
					catch (SysEx x)
					{
						Logic.ErrorLog("Failed to paste clipbord :" + x.Message);
						// Rethrown after logging so the outer catch shows it to the user.
						throw x;
					}
					finally
					{
						VirtualView.EndUpdate();
						Cursor = backCursor;
						VirtualView.Invalidate();
					}
				}
			}
			catch (SysEx exc)
			{
				MessageBox.Show(exc.Message, Logic.tr("Error"), MessageBoxButtons.OK);
			}
		}

		/// <summary>
		/// 対象フォルダから対象アイテムを削除するアクション
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void actionDelete(object sender, EventArgs e)
		{
			// Asks once for confirmation, collects the selected contacts without duplicate Ids and
			// deletes them from the last collected to the first. An error is logged and stops the
			// remaining deletions.
			ListView.SelectedIndexCollection selectedIndices = VirtualView.SelectedIndices();
			AbMembersNode selectedFolder = treeAddrbook.SelectedNode as AbMembersNode;
			if (selectedIndices == null || selectedIndices.Count == 0 || selectedFolder == null)
			{
				return;
			}
			if (MessageBox.Show(string.Format(Logic.tr("Are you sure to delete contact ?")),
				Logic.tr("Confirm to delete"), MessageBoxButtons.YesNo) != DialogResult.Yes)
			{
				return;
			}

			List<AbTreeNodeProperty> deletelist = new List<AbTreeNodeProperty>();
			int cnt = selectedIndices.Count;
			DuplicateChecker checker = new DuplicateChecker();
			int[] selected = new int[cnt];
			selectedIndices.CopyTo(selected, 0);
			// 選択リストと列ソート情報からContactプロパティを取得する
			for (int i = 0; i < selected.Length; i++)
			{
				int selIndex = selected[i];
				// Rows are shown in sorted order, so the display index is turned into the member
				// index before GetMember is called.
				int sortedIndex = VirtualView.ColumnSorter.Index(selIndex);
				AbTreeNodeProperty property = selectedFolder.GetMember(sortedIndex);
				if (property != null && checker.Add(property.Id))
				{
					deletelist.Add(property);
				}
			}
			Cursor backCursor = Cursor;
			Cursor = Cursors.WaitCursor;
			VirtualView.BeginUpdate();
			try
			{
				for (int i = deletelist.Count - 1; 0 <= i; i--)
				{
					AbTreeNodeProperty property = deletelist[i];
					Logic.DeleteAddressbookProperty(selectedFolder, property);
				}
			}
			catch (SysEx x)
			{
				Logic.ErrorLog("raised exception on delete" + x.Message);
			}
			finally
			{
				VirtualView.EndUpdate();
				Cursor = backCursor;
				VirtualView.Invalidate();
			}
		}

		/// <summary>
		/// フォルダを新規作成アクション
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void actionAddFolder(object sender, EventArgs e)
		{
			// Works only on a node backed by an Outlook folder. The new subfolder is marked to
			// show as an Outlook address book and handed to Logic.onAddedFolder.
			AbMembersNode selectedFolder = treeAddrbook.SelectedNode as AbMembersNode;
			if (selectedFolder == null || selectedFolder.Folder == null)
			{
				return;
			}

			treeAddrbook.BeginUpdate();
			{
				try
				{
					LicenseInfo license = Logic.CheckLicense();
					FormFolderName dlg = new FormFolderName(Logic, license.RunType, "Input folder name", "Folder name", null);
					if (dlg.ShowDialog() == DialogResult.OK)
					{
						string foldername = dlg.EditValue;
						try
						{
							MAPIFolder new_folder = selectedFolder.Folder.Folders.Add(foldername, Type.Missing);
							if (new_folder != null)
							{
								new_folder.ShowAsOutlookAB = true;
								// 一時的にリストビューのアイテムを無効にしているため、
								// 選択しなおしてイベントを発生させる
								Logic.onAddedFolder(new_folder, selectedFolder);
							}
						}
						catch (SysEx x)
						{
							MessageBox.Show(x.Message, Logic.tr("Error"), MessageBoxButtons.OK);
						}
					}
					dlg.Dispose();
				}
				catch (SysEx x)
				{
					Logic.ErrorLog(x.Message);
				}
				finally
				{
					treeAddrbook.EndUpdate();
				}
			}
		}

		/// <summary>
		/// フォルダ名称を変更するアクション
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void actionRenameFolder(object sender, EventArgs e)
		{
			// Renames only when the name has changed. The Outlook folder is renamed first and the
			// tree text after it, so a failed Outlook rename leaves the tree as it was.
			AbMembersNode selectedFolder = treeAddrbook.SelectedNode as AbMembersNode;
			if (selectedFolder == null || selectedFolder.Folder == null)
			{
				return;
			}

			treeAddrbook.BeginUpdate();
			{
				try
				{

					LicenseInfo license = Logic.CheckLicense();
					FormFolderName dlg = new FormFolderName(Logic, license.RunType, "Input folder name", "Folder name", selectedFolder.Text);

					if (dlg.ShowDialog() == DialogResult.OK)
					{
						string foldername = dlg.EditValue;
						try
						{
							if (selectedFolder.Folder.Name != foldername)
							{
								selectedFolder.Folder.Name = foldername;
								selectedFolder.Text = foldername;
							}
						}
						catch (SysEx x)
						{
							MessageBox.Show(x.Message, Logic.tr("Error"), MessageBoxButtons.OK);
						}
					}
					dlg.Dispose();
				}
				catch (SysEx x)
				{
					Logic.ErrorLog(x.Message);
				}
				finally
				{
					treeAddrbook.EndUpdate();
				}
			}
		}

		/// <summary>
		/// アドレスフォルダを削除するアクション
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void actionDeleteFolder(object sender, EventArgs e)
		{
			// After confirmation, deletes the Outlook folder and then removes the node from its
			// parent in the tree.
			AbMembersNode selectedFolder = treeAddrbook.SelectedNode as AbMembersNode;
			if (selectedFolder == null || selectedFolder.Folder == null)
			{
				return;
			}

			treeAddrbook.BeginUpdate();
			{
				try
				{
					string folderName = selectedFolder.Text;
					if (MessageBox.Show(string.Format(Logic.tr("Are you sure to delete folder [{0}] ?"), folderName),
						Logic.tr("Confirm to delete"), MessageBoxButtons.YesNo) == DialogResult.Yes)
					{
						try
						{
							selectedFolder.Folder.Delete();
							// ローカル上のリストからフォルダを削除する
							AbMembersNode parentNode = selectedFolder.Parent as AbMembersNode;
							if (parentNode != null)
							{
								parentNode.Nodes.Remove(selectedFolder);
							}
						}
						catch (SysEx x)
						{
							MessageBox.Show(x.Message, Logic.tr("Error"), MessageBoxButtons.OK);
						}
					}
				}
				catch (SysEx x)
				{
					Logic.ErrorLog(x.Message);
				}
				finally
				{
					treeAddrbook.EndUpdate();
				}
			}
		}

		/// <summary>
		/// 全体を選択するアクション
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void actionSelectAll(object sender, EventArgs e)
		{
			VirtualView.SelectAll();
		}

		/// <summary>
		/// 連絡先属性表示アクション
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void actionProperty(object sender, EventArgs e)
		{
			// リストビューの選択Indexを取得
			ListView.SelectedIndexCollection selectedIndices = VirtualView.SelectedIndices();
			// Opens a details window for each selected row in turn, choosing by entry type:
			// Exchange user, Exchange list, distribution list, another address entry, and
			// otherwise the contact item. An error on one row is shown and the remaining rows are
			// still opened.
			int cnt = selectedIndices != null ? selectedIndices.Count : 0;
			if (0 < cnt)
			{
				int[] selIndices = new int[cnt];
				selectedIndices.CopyTo(selIndices, 0);
				foreach (int index in selIndices)
				{
					try
					{
						// The display index is mapped through the column sorter, as in
						// actionDelete.
						int sortedIndex = VirtualView.ColumnSorter.Index(index);
						AbTreeNodeProperty member = VirtualView.GetAddrbookItem(sortedIndex);
						if (member != null)
						{
							if (SsOutlook.Globals.IsExchangeAddressEntry(member.AddressEntryUserType))
							{
								if (member.ExchangeUser != null)
								{
									member.ExchangeUser.Details();
								}
							}
							else if (SsOutlook.Globals.IsExchangeDistributionList(member.AddressEntryUserType))
							{
								if (member.ExchangeDistributionList != null)
								{
									member.ExchangeDistributionList.Details();
								}
							}
							else if (SsOutlook.Globals.IsDistributionList(member.AddressEntryUserType))
							{
								if (member.AddressEntry != null)
								{
									member.AddressEntry.Details();
								}
							}
							else if (member.AddressEntry != null)
							{
								member.AddressEntry.Details();
							}
							else if (member.ContactItem != null)
							{
								member.ContactItem.Display();
							}
						}
					}
					catch (SysEx x)
					{
						MessageBox.Show(x.Message, Logic.tr("Error"), MessageBoxButtons.OK);
					}
				}
			}
		}

		/// <summary>
		/// 連絡先を新規作成アクション
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void actionNewContact(object sender, EventArgs e)
		{
			// Exchange用新規メール対応
			ContactItem newContactItem = null;
			// Creates a new contact in the selected Outlook folder and opens it. The local
			// reference is released afterwards.
			try
			{
				AbMembersNode selectedFolder = treeAddrbook.SelectedNode as AbMembersNode;
				if (selectedFolder != null && selectedFolder.Folder != null && selectedFolder.FolderItems != null)
				{
					try
					{
						newContactItem = selectedFolder.FolderItems.Add() as ContactItem;
						newContactItem.Display();
					}
					catch (SysEx x)
					{
						MessageBox.Show(x.Message, Logic.tr("Error"), MessageBoxButtons.OK);
					}
				}
			}
			catch (SysEx x)
			{
				Logic.ErrorLog(x.Message);
			}
			finally
			{
				if (newContactItem != null)
				{
					Logic.ReleaseComObject(newContactItem);
				}
			}
		}

		/// <summary>
		/// 連絡先グループまたは配布リストを新規作成アクション
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void actionNewGroup(object sender, EventArgs e)
		{
			// Asks for a name and saves a new distribution list with that name into the selected
			// folder at once, instead of opening it.
			AbMembersNode selectedFolder = treeAddrbook.SelectedNode as AbMembersNode;
			if (selectedFolder != null)
			{
				DistListItem distListItem = null;
				try
				{
					if (selectedFolder.Folder != null && selectedFolder.FolderItems != null)
					{
						LicenseInfo license = Logic.CheckLicense();
						FormFolderName dlg = new FormFolderName(Logic, license.RunType, "Input address group name", "Address group", null);
						if (dlg.ShowDialog() == DialogResult.OK)
						{
							try
							{
								distListItem = selectedFolder.FolderItems.Add(OlItemType.olDistributionListItem) as DistListItem;
								distListItem.DLName = dlg.EditValue;
								distListItem.Save();
							}
							catch (SysEx x)
							{
								MessageBox.Show(x.Message, Logic.tr("Error"), MessageBoxButtons.OK);
							}
						}
						dlg.Dispose();
					}
				}
				finally
				{
					if (distListItem != null)
					{
						Logic.ReleaseComObject(distListItem);
					}
				}
			}
		}

		/// <summary>
		/// 現在開いているメールの情報を元に新規に連絡先を作成する
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void actionFromMail(object sender, EventArgs e)
		{
			// Collects candidate addresses from the current mail: first the sender unless it is
			// the account's own address, then the To, Cc and Bcc entries that are not yet contacts
			// and are not the account address. With no candidates it returns, with one it uses it
			// directly, and with several it asks through selectFromMail. The chosen entry becomes
			// a new SMTP contact in the selected folder and is opened for editing.
			ItemPropertyAccessor cur_item = Logic.CurrentExplorer.GetCurrentAccessor();
			if (cur_item == null)
			{
				return;
			}
			Account account = null;
			try
			{
				account = cur_item.getAccount();
				// An account with no address compares as empty text.
				string account_addr = (account == null) ? "" : account.SmtpAddress;

				// 送信者は自分で含む場合があるため、送信者を最初に追加する
				// 無限ループを防ぐためこの関数内でLogic.ContactBookMapper を使用しない
				string sender_name = "";
				string sender_email = "";
				string sender_plain_addr = cur_item.From;
				SsOutlook.Globals.getNameAndAddr(sender_plain_addr, ref sender_name, ref sender_email);
				// 送信者名称が取得できて、送信者アドレスが自分のメールアドレスと異なる場合だけリストに入れる
				// cn.xx:などがSMTP:扱いされるため、自分のSMTPアドレスも比較してみる
				ContactDetail senderDetail = null;
				if (sender_name != null && sender_email != account_addr)
				{
					senderDetail = new ContactDetail(Logic, sender_name, sender_email, sender_plain_addr);
				}
				// 受信者リストを作成する
				List<ContactDetail> addrlist = new List<ContactDetail>();
				// リストに送信者を追加
				if (senderDetail != null)
				{
					addrlist.Add(senderDetail);
				}
				if (cur_item.To != null)
				{
					foreach (MailAddressDetail d in cur_item.ToList)
					{
						if (!d.inContact && d.ContactEntryId == null && d.Mail != account_addr)
						{
							addrlist.Add(d);
						}
					}
				}

				if (cur_item.Cc != null)
				{
					foreach (MailAddressDetail d in cur_item.CcList)
					{
						if (!d.inContact && d.ContactEntryId == null && d.Mail != account_addr)
						{
							addrlist.Add(d);
						}
					}
				}
				if (cur_item.Bcc != null)
				{
					foreach (MailAddressDetail d in cur_item.BccList)
					{
						if (!d.inContact && d.ContactEntryId == null && d.Mail != account_addr)
						{
							addrlist.Add(d);
						}
					}
				}

				if (addrlist.Count == 0)
				{
					return;
				}
				int selected = -1;
				// ダイアログを表示して、連絡先を作成するアドレスを取得する
				if ((selected = selectFromMail(addrlist)) < 0)
				{
					return;
				}

				// 名前の英語と日本語のスペースを区切りとして、姓、名に分割したかった試みだが、
				// 名前の形式として、姓名と名前が逆に属性にセットされるため、無効化する。
				// FirstName LastName表示の場合のみ有効
				bool reverse = false;
				// reverse is false, so a name of exactly two parts is read as last then first: "A
				// B" gives LastName A and FirstName B. Any other number of parts keeps the entry's
				// own first and last names.
				string first = addrlist[selected].FirstName;
				string last = addrlist[selected].LastName;
				string s = addrlist[selected].Name;
				s = s.Trim();
				s = Regex.Replace(s, @"^[　]+", "");
				s = Regex.Replace(s, @"[　]+$", "");
				// Splits on both ASCII and full-width spaces. Consecutive spaces produce empty
				// parts, and those change the count.
				char[] spaces = new char[] { ' ', '　' };
				string[] names = s.Split(spaces);
				if (names.Length == 2)
				{
					first = (reverse) ? names[0] : names[1];
					last = (reverse) ? names[1] : names[0];
				}

				ContactItem newContactItem = null;
				try
				{
					AbMembersNode selectedFolder = treeAddrbook.SelectedNode as AbMembersNode;

					if (selectedFolder != null && selectedFolder.Folder != null && selectedFolder.FolderItems != null)
					{
						try
						{
							newContactItem = selectedFolder.FolderItems.Add();
							newContactItem.Email1Address = addrlist[selected].Mail;

							// 連絡先のメールアドレスは、SMTPで固定する
							newContactItem.Email1AddressType = "SMTP";

							newContactItem.Email1DisplayName = addrlist[selected].DisplayName;
							// With no first or last name at all, the whole trimmed name goes into
							// LastName.
							if (string.IsNullOrEmpty(first) && string.IsNullOrEmpty(last))
							{
								newContactItem.LastName = s;
							}
							else
							{
								newContactItem.FirstName = first;
								newContactItem.LastName = last;
							}
							newContactItem.Display();
						}
						catch (SysEx x)
						{
							MessageBox.Show(x.Message, Logic.tr("Error"), MessageBoxButtons.OK);
						}
					}
				}
				catch (SysEx y)
				{
					Logic.ErrorLog(y.Message);
				}
				finally
				{
					if (newContactItem != null)
					{
						Logic.ReleaseComObject(newContactItem);
					}
				}
			}
			catch (SysEx x)
			{
				Logic.ErrorLog(x.Message);
			}
			finally
			{
				if (account != null)
				{
					Logic.ReleaseComObject(account);
				}
			}
		}

		/// <summary>
		/// アドレスが複数あるときに選択するダイアログを表示する
		/// </summary>
		/// <param name="list"></param>
		/// <returns>-1の場合はユーザのキャンセル</returns>
		private int selectFromMail(List<ContactDetail> list)
		{
			// -1 means there is nothing to choose or the user cancelled; a single candidate is
			// returned as 0 without a dialog.
			if (list.Count <= 0)
			{
				return -1;
			}
			if (list.Count == 1)
			{
				return 0;
			}

			using (FormSelectMail dlg = new FormSelectMail(Logic, list))
			{
				if (dlg.ShowDialog() != DialogResult.OK)
				{
					return -1;
				}
				return dlg.SelectedIndex;
			}
		}

		/// <summary>
		/// 検索アクション
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void actionSearch(object sender, EventArgs e)
		{
			// Ignores an empty keyword and any call made while a search is running. The keyword
			// moves to the front of History, then the finder searches the selected members node
			// from the current position. A hit jumps to it. A search that wrapped around without a
			// new hit jumps back to the finder's stored hit. Only when neither happened is "not
			// found" shown.
			string keyword = cmbFind.TextBoxText;
			if (string.IsNullOrEmpty(keyword))
			{
				return;
			}
			if (SearchFinder.Finding)
			{
				return;
			}

			// 履歴に同じ単語があるか
			int historyIndex = -1;
			int count = 0;
			if (History != null)
			{
				foreach (string word in History)
				{
					if (word == keyword)
					{
						historyIndex = count;
						break;
					}
					count++;
				}
			}
			// historyIndex is the word's existing position or -1, so a repeated word is moved
			// rather than added twice.
			InsertHistory(keyword, historyIndex);

			int topIndex = VirtualView.listViewTopIndex();
			SearchFinder.SetKeyword(keyword, treeAddrbook.SelectedNode, topIndex);

			AbMembersNode memberNode = treeAddrbook.SelectedNode as AbMembersNode;
			bool found = false;
			bool restarted = false;
			TreeNode foundNode = treeAddrbook.SelectedNode;
			int foundIndex = VirtualView.listViewTopIndex();
			if (memberNode != null)
			{
				int lastIndex = VirtualView.listViewLastIndex();
				// The display order follows the current column sort, so "next" follows the order
				// the user sees.
				int[] displayOrder = VirtualView.GetDisplayOrder();
				FormFinder.SEARCH_TYPE searchType = getSearchType();
				listMembers.Focus();
				found = SearchFinder.FindNextMember(VirtualView, memberNode.TotalMemberCount, searchType,
					lastIndex, displayOrder, ref foundNode, ref foundIndex, ref restarted);
			}

			if (found)
			{
				jumpMember(foundNode, foundIndex);
			}
			else if (restarted)
			{
				TreeNode firstNode = null;
				int firstIndex = -1;
				if (SearchFinder.FindIndex(ref firstNode, ref firstIndex))
				{
					jumpMember(firstNode, firstIndex);
				}
			}

			if (!found && !restarted)
			{
				MessageBox.Show(Logic.tr("The next item wasn't found"), Logic.tr("Not found"), MessageBoxButtons.OK);
			}
		}

		/// <summary>
		/// 検索履歴の先頭に単語を追加する
		/// </summary>
		/// <param name="text"></param>
		/// <param name="index">既存の位置、無ければ-1</param>
		private void InsertHistory(string text, int index)
		{
			// Moves or inserts the word at index 0, then removes the item at MAX_HISTORY_COUNT - 1
			// until fewer than MAX_HISTORY_COUNT remain. Example with a cap of 10: inserting into
			// 9 words gives 10, so index 9 is removed and 9 words remain.
			if (History == null)
			{
				History = new List<string>();
			}
			if (0 <= index)
			{
				History.RemoveAt(index);
			}
			History.Insert(0, text);
			while (BizLogic.MAX_HISTORY_COUNT <= History.Count)
			{
				History.RemoveAt(BizLogic.MAX_HISTORY_COUNT - 1);
			}
			setComboBoxHistory();
		}

		/// <summary>
		/// 検索履歴をコンボに設定する
		/// </summary>
		private void setComboBoxHistory()
		{
			// Rebuilds the drop-down from scratch as read-only text items, one per word, newest
			// first.
			cmbFind.DropDownItems.Clear();
			cmbFind.DropDownResizable = false;
			if (History != null)
			{
				foreach (string word in History)
				{
					RibbonTextBox item = new RibbonTextBox();
					item.AllowTextEdit = false;
					item.Enabled = true;
					item.Text = word;
					item.TextBoxText = word;
					item.TextBoxWidth = cmbFind.ContentBounds.Width;
					cmbFind.DropDownItems.Add(item);
				}
			}
		}

		/// <summary>
		/// 検索条件コンボから検索種別を取得する
		/// </summary>
		/// <returns></returns>
		private FormFinder.SEARCH_TYPE getSearchType()
		{
			// Maps the selected condition's Tag: "1" searches by name and "2" by mail; "0", a
			// non-numeric Tag or no selection searches all fields.
			FormFinder.SEARCH_TYPE type = FormFinder.SEARCH_TYPE.SEARCH_BY_ALL;
			RibbonItem item = cmbFindCondition.SelectedItem;
			if (item != null)
			{
				int no = -1;
				int.TryParse(item.Tag.ToString(), out no);
				switch (no)
				{
				case 1:
					type = FormFinder.SEARCH_TYPE.SEARCH_BY_NAME;
					break;
				case 2:
					type = FormFinder.SEARCH_TYPE.SEARCH_BY_MAIL;
					break;
				default:
					type = FormFinder.SEARCH_TYPE.SEARCH_BY_ALL;
					break;
				}
			}
			return type;
		}

		/// <summary>
		/// 指定ノードのメンバー位置を選択表示する
		/// </summary>
		/// <param name="node"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		private bool jumpMember(TreeNode node, int index)
		{
			// Switches the tree to the hit's node first, which reloads the list through
			// AfterSelect, then selects, scrolls to and focuses the row. Any exception makes it
			// return false.
			bool result = true;
			try
			{
				if (treeAddrbook.SelectedNode != node)
				{
					treeAddrbook.SelectedNode = node;
				}
				VirtualView.SetSelectedIndices(index);
				VirtualView.EnsureVisible(index);
				VirtualView.Select();
				VirtualView.Focus();
			}
			catch
			{
				result = false;
			}
			return result;
		}

		#endregion Events of Actions

		#region Events of Dragdrop action

		/// <summary>
		/// Same mapping as getCurrentTextBox, but returning the buttons.
		/// </summary>
		private Button getCurrentButton(int no)
		{
			Button btn = null;
			switch (no)
			{
			case 0:
				btn = buttonTo;
				break;
			case 1:
				btn = buttonCc;
				break;
			case 2:
				btn = buttonBcc;
				break;
			default:
				btn = null;
				break;
			}
			return btn;
		}

		/// <summary>
		/// Marks the current recipient row: the old button's background goes back to Control and
		/// the new one gets ActiveBorder. An out-of-range value is stored but highlights no button.
		/// </summary>
		private void setCurrentButton(int nextButton)
		{
			Button lastButton = null;
			try
			{
				if (0 <= CurrentRecipientButton)
				{
					lastButton = getCurrentButton(CurrentRecipientButton);
					if (lastButton != null)
					{
						lastButton.BackColor = SystemColors.Control;
					}
				}
				CurrentRecipientButton = nextButton;
				lastButton = getCurrentButton(CurrentRecipientButton);
				if (lastButton != null)
				{
					lastButton.BackColor = SystemColors.ActiveBorder;
				}
			}
			catch (SysEx e)
			{
				MessageBox.Show(e.Message, Logic.tr("Error"), MessageBoxButtons.OK);
			}
		}

		/// <summary>
		/// 受信者アクションボタンクリック時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void recipientButtonClick(object sender, EventArgs e)
		{
			// The clicked To/Cc/Bcc button first becomes current. Then the selected list rows are
			// added to that row, or, if no row is selected, the manual entry dialog opens.
			try
			{
				Button button = sender as Button;
				if (button != null)
				{
					int index = getRecipientTypeNo(button);
					if (0 <= index)
					{
						setCurrentButton(index);
						// リストビューが選択されているか
						ListView.SelectedIndexCollection selectedIndices = VirtualView.SelectedIndices();
						if (selectedIndices != null && 0 < selectedIndices.Count)
						{
							moveToRecipient(sender, e);
						}
						else
						{
							// 手入力受信者を追加
							recipientEditInsert(sender, null);
						}
					}
				}
			}
			catch (SysEx x)
			{
				MessageBox.Show(x.Message, Logic.tr("Error"), MessageBoxButtons.OK);
			}
		}

		/// <summary>
		/// 受信者編集到着キーイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void recipientEditKeyUp(object sender, KeyEventArgs e)
		{
			// The boxes are read-only, so Backspace, Insert and Delete are handled here against
			// the recipient lists rather than the text.
			if (e.KeyCode == Keys.Back)
				recipientEditBackSpace(sender, e);
			else if (e.KeyCode == Keys.Insert)
				recipientEditInsert(sender, e);
			else if (e.KeyCode == Keys.Delete)
				recipientEditDelete(sender, e);
		}

		/// <summary>
		/// DragDrop時イベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void recipientsDragDrop(object sender, DragEventArgs e)
		{
			// Contacts dragged from the list are filtered by EnableRecipient and appended to the
			// row they are dropped on. Recipients dragged from another row are copied or moved
			// there, depending on the effect recipientsDragOver chose. A drop onto the row the
			// recipients came from is ignored.
			if (e.Data.GetDataPresent(typeof(BizLogic.MembersDragDrop)))
			{
				// アドレスリストコントロールから追加
				TextBox textbox = sender as TextBox;
				if (textbox != null)
				{
					// 現在Editが持つ受信者、受信者位置、受信者長配列の取得
					int recpNo = getRecipientTypeNo(textbox);
					if (0 <= recpNo)
					{
						Point pos = textbox.PointToClient(new Point(e.X, e.Y));
						int insert_index = findRecipientIndexFromPosition(textbox, recpNo, pos);
						bool append = true;// 常に後方に追加
						BizLogic.MembersDragDrop data = e.Data.GetData(typeof(BizLogic.MembersDragDrop)) as BizLogic.MembersDragDrop;
						foreach (AbTreeNodeProperty property in data.Properties)
						{
							if (property != null && BizLogic.EnableRecipient(property))
							{
								ItemRecipient newItem = new ItemRecipient(property);
								if (append)
									Recipients[recpNo].Add(newItem);
								else
									Recipients[recpNo].Insert(insert_index, newItem);
							}
						}
						dispRecipients(recpNo);
						setCurrentButton(recpNo);
					}
				}
			}
			else if (e.Data.GetDataPresent(typeof(BizLogic.RecipientsDragDrop)))
			{
				// 受信者リストから移動、コピー
				BizLogic.RecipientsDragDrop data = e.Data.GetData(typeof(BizLogic.RecipientsDragDrop)) as BizLogic.RecipientsDragDrop;
				if (data != null)
				{
					TextBox textbox = sender as TextBox;
					if (textbox != null)
					{
						// 現在Editが持つ受信者、受信者位置、受信者長配列の取得
						int recpNo = getRecipientTypeNo(textbox);
						if (recpNo != data.RecipientFrom)
						{
							Point pos = textbox.PointToClient(new Point(e.X, e.Y));
							int insert_index = findRecipientIndexFromPosition(textbox, recpNo, pos);
							bool append = true;// 常に後方に追加
							if (e.Effect == DragDropEffects.Copy)
							{
								// 受信者リストドラッグ＆ドロップでは常にAppendとする
								copyRecipients(recpNo, textbox, append, insert_index, data);
							}
							else if (e.Effect == DragDropEffects.Move)
							{
								moveRecipients(recpNo, textbox, append, insert_index, data);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// ドラッグが受信者コントール上に来た
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void recipientsDragOver(object sender, DragEventArgs e)
		{
			// Contacts from the list always copy. A recipient drag onto a different row moves, or
			// copies with Ctrl (KeyState bit 8); over its own row no effect is set.
			if (e.Data.GetDataPresent(typeof(BizLogic.MembersDragDrop)))
			{
				// アドレスリストコントロールから追加
				e.Effect = DragDropEffects.Copy;
			}
			else if (e.Data.GetDataPresent(typeof(BizLogic.RecipientsDragDrop)))
			{
				// 受信者リストから移動、コピー
				BizLogic.RecipientsDragDrop data = e.Data.GetData(typeof(BizLogic.RecipientsDragDrop)) as BizLogic.RecipientsDragDrop;
				if (data != null)
				{
					TextBox textbox = sender as TextBox;
					if (textbox != null && getRecipientTypeNo(textbox) != data.RecipientFrom)
					{
						if ((e.KeyState & 8/*CTRL KEY DOWN*/) != 0)
							e.Effect = DragDropEffects.Copy;
						else
							e.Effect = DragDropEffects.Move;
					}
				}
			}
		}

		#endregion Events of Dragdrop action

		#region Events of Recipient Editbox action

		/// <summary>
		/// Recipientコントロールにフォーカスした
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void recipientEnterFocus(object sender, EventArgs e)
		{
			// Focusing a row's text box makes that row current, so double-clicks and Set recipient
			// add to it.
			TextBox textBox = sender as TextBox;
			if (textBox != null)
			{
				int index = getRecipientTypeNo(textBox);
				setCurrentButton(index);
			}
		}

		/// <summary>
		/// Recipientコントロールにマウスが重なった
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void recipientMouseDown(object sender, MouseEventArgs e)
		{
			// Only the left button records a possible drag start. The point is in the text box's
			// client coordinates, the same coordinates as the MouseMove points it is later
			// compared with.
			if (e.Button == MouseButtons.Left)
			{
				TextBox textBox = sender as TextBox;
				if (textBox != null)
				{
					int index = getRecipientTypeNo(textBox);
					if (0 <= index)
					{
						mouseTextBoxNo = index;
					}
				}
				mouseDownPoint = new Point(e.X, e.Y);
			}
		}

		/// <summary>
		/// Recipientコントロールからマウスが移動した時にドラッグ開始
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void recipientMouseMove(object sender, MouseEventArgs e)
		{
			// 左ボタンが押されていて、現在位置が開始位置から少し離れていたら、ドラッグを開始する
			if (mouseDownPoint != Point.Empty && mouseTextBoxNo != -1)
			{
				// The drag starts only once the pointer leaves a system drag rectangle centred on
				// the press point. With a 4×4 DragSize and a press at (10,10), the rectangle
				// covers x 8 to 11, so a move to x 12 starts the drag.
				Rectangle moveRc = new Rectangle(
					mouseDownPoint.X - SystemInformation.DragSize.Width / 2,
					mouseDownPoint.Y - SystemInformation.DragSize.Height / 2,
					SystemInformation.DragSize.Width,
					SystemInformation.DragSize.Height);
				// ドラッグ開始位置から移動したか
				if (!moveRc.Contains(e.X, e.Y))
				{
					TextBox textBox = getCurrentTextBox(mouseTextBoxNo);
					if (textBox != null)
					{
						int recipientType = getRecipientTypeNo(textBox);
						if (recipientType < 0)
						{
							return;
						}
						int startPosition = textBox.SelectionStart;
						int length = textBox.SelectionLength;
						// The recipients the selection touches are widened to whole items and
						// dragged together; DoDragDrop returns only when the drop has finished.
						List<int> indexes = findTextPositionRecipient(recipientType, startPosition, length, false);
						// 選択位置から解釈される受信者エリアを選択する
						setSelectArea(recipientType, textBox, indexes);
						BizLogic.RecipientsDragDrop data = new BizLogic.RecipientsDragDrop(recipientType, Recipients[recipientType], indexes);
						textBox.DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move);
					}
					// Cleared after the drag so the next mouse move does not start another one.
					mouseDownPoint = Point.Empty;
					mouseTextBoxNo = -1;
				}
			}
		}

		/// <summary>
		/// Recipientコントロールからマウス解除
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void recipientMouseUp(object sender, MouseEventArgs e)
		{
			mouseDownPoint = Point.Empty;
			mouseTextBoxNo = -1;
		}

		#endregion Events of Recipient Editbox action

	}
}
