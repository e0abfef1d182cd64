/*
 * Declares the fields of the address-book form: the controls for the ribbon, menu bar, context
 * menus, folder tree, member list and the To/Cc/Bcc recipient rows, plus the runtime state shared
 * across the partial class. InitializeComponent creates the controls. buildMenuList then groups
 * the menu-bar, ribbon and context-menu items that run the same command into the Menu* lists.
 * Those lists are collected again into the *SelectedMenus groups, so the menu-state methods can
 * switch one command on or off on every surface at once. The tree and list event handlers read and
 * write CurrentNode and UpdatingTreeView.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Sealed;
using EvriLio.Logic.Addrbook;

namespace EvriLio.Forms.Addrbook
{
	/// <summary>
	/// FormAddressBookの宣言部分
	/// </summary>
	public partial class FormBizAddrbook
	{
		#region declarations

		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
		private System.Windows.Forms.Button buttonTo;
		private System.Windows.Forms.Button buttonCc;
		private System.Windows.Forms.TextBox editTo;
		private System.Windows.Forms.TextBox editCc;
		private System.Windows.Forms.Button buttonBcc;
		private System.Windows.Forms.TextBox editBcc;
		private System.Windows.Forms.Ribbon ribbonAddrbook;
		private System.Windows.Forms.RibbonTab ribbonTabAddrbook;
		private System.Windows.Forms.RibbonPanel ribbonPanelMail;
		private System.Windows.Forms.RibbonButton ribbonButtonSetMail;
		private System.Windows.Forms.RibbonPanel ribbonPanelEdit;
		private System.Windows.Forms.RibbonButton ribbonButtonCopy;
		private System.Windows.Forms.RibbonButton ribbonButtonCut;
		private System.Windows.Forms.RibbonButton ribbonButtonPaste;
		private System.Windows.Forms.RibbonSeparator ribbonSeparator1;
		private System.Windows.Forms.RibbonButton ribbonButtonDelete;
		private System.Windows.Forms.RibbonPanel ribbonPanelContact;
		private System.Windows.Forms.RibbonButton ribbonButtonFromMail;
		private System.Windows.Forms.RibbonButton ribbonButtonNewGroup;
		private System.Windows.Forms.RibbonButton ribbonButtonNewContact;
		private System.Windows.Forms.RibbonButton ribbonButtonProperty;
		private System.Windows.Forms.RibbonPanel ribbonPanelSearch;
		private System.Windows.Forms.RibbonButton ribbonButtonFind;
		/// <summary>
		/// Search condition picker; its three items carry the Tags "0", "1" and "2", which
		/// getSearchType parses into all, name or mail.
		/// </summary>
		private System.Windows.Forms.RibbonComboBox cmbFindCondition;
		private System.Windows.Forms.RibbonButton findAll;
		private System.Windows.Forms.RibbonButton findName;
		private System.Windows.Forms.RibbonButton findMail;
		/// <summary>
		/// Keyword box; setComboBoxHistory rebuilds its drop-down from History.
		/// </summary>
		private System.Windows.Forms.RibbonComboBox cmbFind;
		private System.Windows.Forms.RibbonLabel ribbonLabelDummy;
		private System.Windows.Forms.ContextMenuStrip ListContextMenu;
		private System.Windows.Forms.ToolStripMenuItem listMenuSetRecipient;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
		private System.Windows.Forms.ToolStripMenuItem listNewGroup;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
		private System.Windows.Forms.ToolStripMenuItem listFromMail;
		private System.Windows.Forms.ToolStripMenuItem listNewContact;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
		private System.Windows.Forms.ToolStripMenuItem listDeleteContact;
		private System.Windows.Forms.ToolStripMenuItem listMenuProperty;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator14;
		private System.Windows.Forms.ToolStripMenuItem listMenuCopy;
		private System.Windows.Forms.ToolStripMenuItem listMenuCut;
		private System.Windows.Forms.ToolStripMenuItem listMenuPaste;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator15;
		private System.Windows.Forms.ToolStripMenuItem listMenuSelectAll;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;

		private System.Windows.Forms.Panel listViewPanel;
		/// <summary>
		/// Runs in virtual mode, so the control stores no rows itself; VirtualView supplies them
		/// through the RetrieveVirtualItem and CacheVirtualItems events.
		/// </summary>
		private Seal.Scoal.SsListView listMembers;
		/// <summary>
		/// Left pane of the window; RootNode is its only top-level node.
		/// </summary>
		public System.Windows.Forms.TreeView treeAddrbook;
		private System.Windows.Forms.Splitter splitterView;
		private System.Windows.Forms.ContextMenuStrip TreeContextMenu;
		private System.Windows.Forms.ToolStripMenuItem treeMenuAddFolder;
		private System.Windows.Forms.ToolStripMenuItem treeMenuRenameFolder;
		private System.Windows.Forms.ToolStripMenuItem treeMenuDeleteFolder;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator16;
		private System.Windows.Forms.ToolStripMenuItem treeNewGroup;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
		private System.Windows.Forms.ToolStripMenuItem treeMenuNewContact;
		/// <summary>
		/// Created with Visible = false. Its items are still registered in the Menu* lists, so
		/// their Enabled state is kept in step with the ribbon and the context menus.
		/// </summary>
		private System.Windows.Forms.MenuStrip MenuBar;
		private System.Windows.Forms.ToolStripMenuItem fileFToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem menuSendMail;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem menuAddFolder;
		private System.Windows.Forms.ToolStripMenuItem menuRenameFolder;
		private System.Windows.Forms.ToolStripMenuItem menuDeleteFolder;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem menuNewGroup;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripMenuItem menuNewContact;
		private System.Windows.Forms.ToolStripMenuItem menuDeleteContact;
		private System.Windows.Forms.ToolStripMenuItem menuProperty;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripMenuItem menuExit;
		private System.Windows.Forms.ToolStripMenuItem editEToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem menuCopy;
		private System.Windows.Forms.ToolStripMenuItem menuCut;
		private System.Windows.Forms.ToolStripMenuItem menuPaste;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private System.Windows.Forms.ToolStripMenuItem selectAll;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
		private System.Windows.Forms.ToolStripMenuItem searchNext;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;



		/// <summary>
		/// Members node last handed to setCurrentNode; the folder-change handlers drop its cache
		/// and reselect it to refresh the list.
		/// </summary>
		private AbMembersNode CurrentNode;
		/// <summary>
		/// Emptied by clearProperties. It may be null, and then clearing does nothing.
		/// </summary>
		private List<TextBox> PropertyTextBoxes;

		/// <summary>
		/// Each Menu* list holds the menu items and ribbon buttons that run the same command, so
		/// one Enabled assignment reaches every surface.
		/// </summary>
		private List<Component> MenuAddFolders;
		private List<Component> MenuRenameFolders;
		private List<Component> MenuRemoveFolders;
		private List<Component> MenuNewContacts;
		private List<Component> MenuRemoveContacts;
		private List<Component> MenuProperties;
		private List<Component> MenuCopies;
		private List<Component> MenuCuts;
		private List<Component> MenuPastes;
		private List<Component> MenuSelectAll;
		private List<Component> MenuSearchNext;
		private List<Component> MenuNewGroup;
		/// <summary>
		/// Groups switched together by FolderSelectedMenuState when a folder node is selected.
		/// </summary>
		private List<List<Component>> FolderSelectedMenus;
		/// <summary>
		/// Groups enabled whenever the top selected list row is a contact.
		/// </summary>
		private List<List<Component>> ContactSelectedMenus;
		/// <summary>
		/// Edit commands that are forced off when the selection counts as an Exchange entry.
		/// </summary>
		private List<List<Component>> ExchangeContactSelectedMenus;
		/// <summary>
		/// Paste commands that are forced off for Exchange entries or a global address list node.
		/// </summary>
		private List<List<Component>> ExchangeContactSelectedClipboardMenus;
		/// <summary>
		/// Paste commands that are enabled only while the contact clipboard holds items.
		/// </summary>
		private List<List<Component>> ClipboardSelectedMenus;
		/// <summary>
		/// Items whose Enabled state follows the form's Modal flag in ModalOffMenusStatus.
		/// </summary>
		private List<Component> ModalOffMenus;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// True while expandTreeToFolder drives the tree. During that time the BeforeExpand and
		/// AfterSelect handlers return at once, so the list is not reloaded for every intermediate
		/// node.
		/// </summary>
		private bool UpdatingTreeView;
		/// <summary>
		/// Tree icons at indexes 0 to 4; treeAddrbook uses index 0 unless a node sets another.
		/// </summary>
		private ImageList imageTreeView;


		#endregion declarations
	}
}
