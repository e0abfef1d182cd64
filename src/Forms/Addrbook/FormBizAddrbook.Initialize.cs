/*
 * Builds and tears down the form's controls and holds the helpers that keep menu states and the
 * three recipient rows in step. InitializeComponent lays the window out as a ribbon row, a
 * tree-and-list row and a To/Cc/Bcc row, and wires each control event to a handler in the main
 * form file. buildMenuList must run after InitializeComponent, because it collects the created
 * items into the groups that the menu-state methods walk. The recipient helpers work on Recipients
 * (0 To, 1 Cc, 2 Bcc). Each ItemRecipient records its TextPosition and TextLength inside its text
 * box, so the key, mouse and drag handlers can map a caret range back to list indices.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Sealed;
using EvriLio.Logic.Addrbook;
using EvriLio.Settings;
using Microsoft.Office.Interop.Outlook;
using SysEx = System.Exception;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace EvriLio.Forms.Addrbook
{
	/// <summary>
	/// FormAddressBookの初期化部分
	/// </summary>
	public partial class FormBizAddrbook
	{
		#region Initialize

		#region Windows フォーム デザイナで生成されたコード

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only managed disposal releases components, which owns the two context menus and the
			// image list created with it in InitializeComponent.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormBizAddrbook));
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
			this.buttonTo = new System.Windows.Forms.Button();
			this.buttonCc = new System.Windows.Forms.Button();
			this.buttonBcc = new System.Windows.Forms.Button();
			this.editTo = new System.Windows.Forms.TextBox();
			this.editCc = new System.Windows.Forms.TextBox();
			this.editBcc = new System.Windows.Forms.TextBox();
			this.ribbonAddrbook = new System.Windows.Forms.Ribbon();
			this.ribbonTabAddrbook = new System.Windows.Forms.RibbonTab();
			this.ribbonPanelMail = new System.Windows.Forms.RibbonPanel();
			this.ribbonButtonSetMail = new System.Windows.Forms.RibbonButton();
			this.ribbonPanelEdit = new System.Windows.Forms.RibbonPanel();
			this.ribbonButtonCopy = new System.Windows.Forms.RibbonButton();
			this.ribbonButtonCut = new System.Windows.Forms.RibbonButton();
			this.ribbonButtonPaste = new System.Windows.Forms.RibbonButton();
			this.ribbonSeparator1 = new System.Windows.Forms.RibbonSeparator();
			this.ribbonButtonDelete = new System.Windows.Forms.RibbonButton();
			this.ribbonPanelContact = new System.Windows.Forms.RibbonPanel();
			this.ribbonButtonFromMail = new System.Windows.Forms.RibbonButton();
			this.ribbonButtonNewGroup = new System.Windows.Forms.RibbonButton();
			this.ribbonButtonNewContact = new System.Windows.Forms.RibbonButton();
			this.ribbonButtonProperty = new System.Windows.Forms.RibbonButton();
			this.ribbonPanelSearch = new System.Windows.Forms.RibbonPanel();
			this.ribbonButtonFind = new System.Windows.Forms.RibbonButton();
			this.cmbFindCondition = new System.Windows.Forms.RibbonComboBox();
			this.findAll = new System.Windows.Forms.RibbonButton();
			this.findName = new System.Windows.Forms.RibbonButton();
			this.findMail = new System.Windows.Forms.RibbonButton();
			this.cmbFind = new System.Windows.Forms.RibbonComboBox();
			this.ribbonLabelDummy = new System.Windows.Forms.RibbonLabel();
			this.listViewPanel = new System.Windows.Forms.Panel();
			this.splitterView = new System.Windows.Forms.Splitter();
			this.listMembers = new Seal.Scoal.SsListView();
			this.ListContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.listMenuSetRecipient = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
			this.listNewGroup = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
			this.listFromMail = new System.Windows.Forms.ToolStripMenuItem();
			this.listNewContact = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
			this.listDeleteContact = new System.Windows.Forms.ToolStripMenuItem();
			this.listMenuProperty = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
			this.listMenuCopy = new System.Windows.Forms.ToolStripMenuItem();
			this.listMenuCut = new System.Windows.Forms.ToolStripMenuItem();
			this.listMenuPaste = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
			this.listMenuSelectAll = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
			this.treeAddrbook = new System.Windows.Forms.TreeView();
			this.TreeContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.treeMenuAddFolder = new System.Windows.Forms.ToolStripMenuItem();
			this.treeMenuRenameFolder = new System.Windows.Forms.ToolStripMenuItem();
			this.treeMenuDeleteFolder = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
			this.treeNewGroup = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
			this.treeMenuNewContact = new System.Windows.Forms.ToolStripMenuItem();
			this.imageTreeView = new System.Windows.Forms.ImageList(this.components);
			this.MenuBar = new System.Windows.Forms.MenuStrip();
			this.fileFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.menuSendMail = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.menuAddFolder = new System.Windows.Forms.ToolStripMenuItem();
			this.menuRenameFolder = new System.Windows.Forms.ToolStripMenuItem();
			this.menuDeleteFolder = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.menuNewGroup = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.menuNewContact = new System.Windows.Forms.ToolStripMenuItem();
			this.menuDeleteContact = new System.Windows.Forms.ToolStripMenuItem();
			this.menuProperty = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.menuExit = new System.Windows.Forms.ToolStripMenuItem();
			this.editEToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.menuCopy = new System.Windows.Forms.ToolStripMenuItem();
			this.menuCut = new System.Windows.Forms.ToolStripMenuItem();
			this.menuPaste = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.selectAll = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.searchNext = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
			this.tableLayoutPanel1.SuspendLayout();
			this.tableLayoutPanel3.SuspendLayout();
			this.listViewPanel.SuspendLayout();
			this.ListContextMenu.SuspendLayout();
			this.TreeContextMenu.SuspendLayout();
			this.MenuBar.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.ribbonAddrbook, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.listViewPanel, 0, 1);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 3;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 132F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 144F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(835, 603);
			this.tableLayoutPanel1.TabIndex = 0;
			// 
			// tableLayoutPanel3
			// 
			this.tableLayoutPanel3.ColumnCount = 2;
			this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
			this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel3.Controls.Add(this.buttonTo, 0, 0);
			this.tableLayoutPanel3.Controls.Add(this.buttonCc, 0, 1);
			this.tableLayoutPanel3.Controls.Add(this.buttonBcc, 0, 2);
			this.tableLayoutPanel3.Controls.Add(this.editTo, 1, 0);
			this.tableLayoutPanel3.Controls.Add(this.editCc, 1, 1);
			this.tableLayoutPanel3.Controls.Add(this.editBcc, 1, 2);
			this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 459);
			this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
			this.tableLayoutPanel3.Name = "tableLayoutPanel3";
			this.tableLayoutPanel3.RowCount = 3;
			this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
			this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
			this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
			this.tableLayoutPanel3.Size = new System.Drawing.Size(835, 144);
			this.tableLayoutPanel3.TabIndex = 2;
			// 
			// buttonTo
			// 
			this.buttonTo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.buttonTo.Font = new System.Drawing.Font("Meiryo UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.buttonTo.Location = new System.Drawing.Point(3, 3);
			this.buttonTo.Name = "buttonTo";
			this.buttonTo.Size = new System.Drawing.Size(114, 42);
			this.buttonTo.TabIndex = 0;
			this.buttonTo.Tag = "0";
			this.buttonTo.Text = "To(&T)";
			this.buttonTo.UseVisualStyleBackColor = true;
			this.buttonTo.Click += new System.EventHandler(this.recipientButtonClick);
			// 
			// buttonCc
			// 
			this.buttonCc.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCc.Font = new System.Drawing.Font("Meiryo UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.buttonCc.Location = new System.Drawing.Point(3, 51);
			this.buttonCc.Name = "buttonCc";
			this.buttonCc.Size = new System.Drawing.Size(114, 42);
			this.buttonCc.TabIndex = 3;
			this.buttonCc.Tag = "1";
			this.buttonCc.Text = "Cc(&C)";
			this.buttonCc.UseVisualStyleBackColor = true;
			this.buttonCc.Click += new System.EventHandler(this.recipientButtonClick);
			// 
			// buttonBcc
			// 
			this.buttonBcc.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.buttonBcc.Font = new System.Drawing.Font("Meiryo UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.buttonBcc.Location = new System.Drawing.Point(3, 99);
			this.buttonBcc.Name = "buttonBcc";
			this.buttonBcc.Size = new System.Drawing.Size(114, 42);
			this.buttonBcc.TabIndex = 0;
			this.buttonBcc.Tag = "2";
			this.buttonBcc.Text = "Bcc(&B)";
			this.buttonBcc.UseVisualStyleBackColor = true;
			this.buttonBcc.Click += new System.EventHandler(this.recipientButtonClick);
			// 
			// editTo
			// 
			this.editTo.AllowDrop = true;
			this.editTo.BackColor = System.Drawing.SystemColors.Window;
			this.editTo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.editTo.Location = new System.Drawing.Point(123, 3);
			this.editTo.Multiline = true;
			this.editTo.Name = "editTo";
			this.editTo.ReadOnly = true;
			this.editTo.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
			this.editTo.Size = new System.Drawing.Size(709, 42);
			this.editTo.TabIndex = 1;
			this.editTo.Tag = "0";
			this.editTo.WordWrap = false;
			this.editTo.DragDrop += new System.Windows.Forms.DragEventHandler(this.recipientsDragDrop);
			this.editTo.DragOver += new System.Windows.Forms.DragEventHandler(this.recipientsDragOver);
			this.editTo.Enter += new System.EventHandler(this.recipientEnterFocus);
			this.editTo.KeyUp += new System.Windows.Forms.KeyEventHandler(this.recipientEditKeyUp);
			this.editTo.MouseDown += new System.Windows.Forms.MouseEventHandler(this.recipientMouseDown);
			this.editTo.MouseMove += new System.Windows.Forms.MouseEventHandler(this.recipientMouseMove);
			this.editTo.MouseUp += new System.Windows.Forms.MouseEventHandler(this.recipientMouseUp);
			// 
			// editCc
			// 
			this.editCc.AllowDrop = true;
			this.editCc.BackColor = System.Drawing.SystemColors.Window;
			this.editCc.Dock = System.Windows.Forms.DockStyle.Fill;
			this.editCc.Location = new System.Drawing.Point(123, 51);
			this.editCc.Multiline = true;
			this.editCc.Name = "editCc";
			this.editCc.ReadOnly = true;
			this.editCc.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
			this.editCc.Size = new System.Drawing.Size(709, 42);
			this.editCc.TabIndex = 4;
			this.editCc.Tag = "1";
			this.editCc.WordWrap = false;
			this.editCc.DragDrop += new System.Windows.Forms.DragEventHandler(this.recipientsDragDrop);
			this.editCc.DragOver += new System.Windows.Forms.DragEventHandler(this.recipientsDragOver);
			this.editCc.Enter += new System.EventHandler(this.recipientEnterFocus);
			this.editCc.KeyUp += new System.Windows.Forms.KeyEventHandler(this.recipientEditKeyUp);
			this.editCc.MouseDown += new System.Windows.Forms.MouseEventHandler(this.recipientMouseDown);
			this.editCc.MouseMove += new System.Windows.Forms.MouseEventHandler(this.recipientMouseMove);
			this.editCc.MouseUp += new System.Windows.Forms.MouseEventHandler(this.recipientMouseUp);
			// 
			// editBcc
			// 
			this.editBcc.AllowDrop = true;
			this.editBcc.BackColor = System.Drawing.SystemColors.Window;
			this.editBcc.Dock = System.Windows.Forms.DockStyle.Fill;
			this.editBcc.Location = new System.Drawing.Point(123, 99);
			this.editBcc.Multiline = true;
			this.editBcc.Name = "editBcc";
			this.editBcc.ReadOnly = true;
			this.editBcc.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
			this.editBcc.Size = new System.Drawing.Size(709, 42);
			this.editBcc.TabIndex = 1;
			this.editBcc.Tag = "2";
			this.editBcc.WordWrap = false;
			this.editBcc.DragDrop += new System.Windows.Forms.DragEventHandler(this.recipientsDragDrop);
			this.editBcc.DragOver += new System.Windows.Forms.DragEventHandler(this.recipientsDragOver);
			this.editBcc.Enter += new System.EventHandler(this.recipientEnterFocus);
			this.editBcc.KeyUp += new System.Windows.Forms.KeyEventHandler(this.recipientEditKeyUp);
			this.editBcc.MouseDown += new System.Windows.Forms.MouseEventHandler(this.recipientMouseDown);
			this.editBcc.MouseMove += new System.Windows.Forms.MouseEventHandler(this.recipientMouseMove);
			this.editBcc.MouseUp += new System.Windows.Forms.MouseEventHandler(this.recipientMouseUp);
			// 
			// ribbonAddrbook
			// 
			this.ribbonAddrbook.CaptionBarVisible = false;
			this.ribbonAddrbook.Font = new System.Drawing.Font("Meiryo UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.ribbonAddrbook.Location = new System.Drawing.Point(3, 3);
			this.ribbonAddrbook.Minimized = false;
			this.ribbonAddrbook.Name = "ribbonAddrbook";
			// 
			// 
			// 
			this.ribbonAddrbook.OrbDropDown.BorderRoundness = 2;
			this.ribbonAddrbook.OrbDropDown.Location = new System.Drawing.Point(0, 0);
			this.ribbonAddrbook.OrbDropDown.Name = "";
			this.ribbonAddrbook.OrbDropDown.Size = new System.Drawing.Size(527, 72);
			this.ribbonAddrbook.OrbDropDown.TabIndex = 0;
			this.ribbonAddrbook.OrbStyle = System.Windows.Forms.RibbonOrbStyle.Office_2013;
			this.ribbonAddrbook.OrbVisible = false;
			this.ribbonAddrbook.RibbonTabFont = new System.Drawing.Font("Meiryo UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.ribbonAddrbook.Size = new System.Drawing.Size(829, 126);
			this.ribbonAddrbook.TabIndex = 3;
			this.ribbonAddrbook.Tabs.Add(this.ribbonTabAddrbook);
			this.ribbonAddrbook.TabSpacing = 4;
			this.ribbonAddrbook.Text = "Biz Addrbook";
			this.ribbonAddrbook.ThemeColor = System.Windows.Forms.RibbonTheme.Blue;
			// 
			// ribbonTabAddrbook
			// 
			this.ribbonTabAddrbook.Name = "ribbonTabAddrbook";
			this.ribbonTabAddrbook.Panels.Add(this.ribbonPanelMail);
			this.ribbonTabAddrbook.Panels.Add(this.ribbonPanelEdit);
			this.ribbonTabAddrbook.Panels.Add(this.ribbonPanelContact);
			this.ribbonTabAddrbook.Panels.Add(this.ribbonPanelSearch);
			this.ribbonTabAddrbook.Text = "Address book";
			// 
			// ribbonPanelMail
			// 
			this.ribbonPanelMail.Items.Add(this.ribbonButtonSetMail);
			this.ribbonPanelMail.Name = "ribbonPanelMail";
			this.ribbonPanelMail.Text = "Mail";
			// 
			// ribbonButtonSetMail
			// 
			this.ribbonButtonSetMail.Image = global::EvriLio.Properties.Resources.send_ps;
			this.ribbonButtonSetMail.LargeImage = global::EvriLio.Properties.Resources.send_ps;
			this.ribbonButtonSetMail.Name = "ribbonButtonSetMail";
			this.ribbonButtonSetMail.SmallImage = global::EvriLio.Properties.Resources.send_ps;
			this.ribbonButtonSetMail.Text = "Set recipients";
			this.ribbonButtonSetMail.ToolTip = "Set the edited recipients to the mail.";
			this.ribbonButtonSetMail.ToolTipImage = global::EvriLio.Properties.Resources.send_ps;
			this.ribbonButtonSetMail.ToolTipTitle = "Set recipients";
			this.ribbonButtonSetMail.Click += new System.EventHandler(this.actionSendMail);
			// 
			// ribbonPanelEdit
			// 
			this.ribbonPanelEdit.Items.Add(this.ribbonButtonCopy);
			this.ribbonPanelEdit.Items.Add(this.ribbonButtonCut);
			this.ribbonPanelEdit.Items.Add(this.ribbonButtonPaste);
			this.ribbonPanelEdit.Items.Add(this.ribbonSeparator1);
			this.ribbonPanelEdit.Items.Add(this.ribbonButtonDelete);
			this.ribbonPanelEdit.Name = "ribbonPanelEdit";
			this.ribbonPanelEdit.Text = "Edit contact";
			// 
			// ribbonButtonCopy
			// 
			this.ribbonButtonCopy.Image = global::EvriLio.Properties.Resources.copy_ps;
			this.ribbonButtonCopy.LargeImage = global::EvriLio.Properties.Resources.copy_ps;
			this.ribbonButtonCopy.Name = "ribbonButtonCopy";
			this.ribbonButtonCopy.SmallImage = global::EvriLio.Properties.Resources.copy_ps;
			this.ribbonButtonCopy.Text = "Copy";
			this.ribbonButtonCopy.ToolTip = "Copy selected contacts to the clipboard.";
			this.ribbonButtonCopy.ToolTipImage = global::EvriLio.Properties.Resources.copy_ps;
			this.ribbonButtonCopy.ToolTipTitle = "Copy";
			this.ribbonButtonCopy.Click += new System.EventHandler(this.actionCopy);
			// 
			// ribbonButtonCut
			// 
			this.ribbonButtonCut.Image = global::EvriLio.Properties.Resources.cut_ps;
			this.ribbonButtonCut.LargeImage = global::EvriLio.Properties.Resources.cut_ps;
			this.ribbonButtonCut.Name = "ribbonButtonCut";
			this.ribbonButtonCut.SmallImage = global::EvriLio.Properties.Resources.cut_ps;
			this.ribbonButtonCut.Text = "Cut";
			this.ribbonButtonCut.ToolTip = "Remove the selected contacts and set to the clipboard.";
			this.ribbonButtonCut.ToolTipImage = global::EvriLio.Properties.Resources.cut_ps;
			this.ribbonButtonCut.ToolTipTitle = "Cut";
			this.ribbonButtonCut.Click += new System.EventHandler(this.actionCut);
			// 
			// ribbonButtonPaste
			// 
			this.ribbonButtonPaste.Image = global::EvriLio.Properties.Resources.paste_ps;
			this.ribbonButtonPaste.LargeImage = global::EvriLio.Properties.Resources.paste_ps;
			this.ribbonButtonPaste.Name = "ribbonButtonPaste";
			this.ribbonButtonPaste.SmallImage = global::EvriLio.Properties.Resources.paste_ps;
			this.ribbonButtonPaste.Text = "Paste";
			this.ribbonButtonPaste.ToolTip = "Paste the copied contacts from clipboard.";
			this.ribbonButtonPaste.ToolTipImage = global::EvriLio.Properties.Resources.paste_ps;
			this.ribbonButtonPaste.ToolTipTitle = "Paste";
			this.ribbonButtonPaste.Click += new System.EventHandler(this.actionPaste);
			// 
			// ribbonSeparator1
			// 
			this.ribbonSeparator1.Name = "ribbonSeparator1";
			// 
			// ribbonButtonDelete
			// 
			this.ribbonButtonDelete.Image = global::EvriLio.Properties.Resources.delete_ps;
			this.ribbonButtonDelete.LargeImage = global::EvriLio.Properties.Resources.delete_ps;
			this.ribbonButtonDelete.Name = "ribbonButtonDelete";
			this.ribbonButtonDelete.SmallImage = global::EvriLio.Properties.Resources.delete_ps;
			this.ribbonButtonDelete.Text = "Delete";
			this.ribbonButtonDelete.ToolTip = "Move to the dustbox folder  selected contacts.";
			this.ribbonButtonDelete.ToolTipImage = global::EvriLio.Properties.Resources.delete_ps;
			this.ribbonButtonDelete.ToolTipTitle = "Delete";
			this.ribbonButtonDelete.Click += new System.EventHandler(this.actionDelete);
			// 
			// ribbonPanelContact
			// 
			this.ribbonPanelContact.Items.Add(this.ribbonButtonFromMail);
			this.ribbonPanelContact.Items.Add(this.ribbonButtonNewGroup);
			this.ribbonPanelContact.Items.Add(this.ribbonButtonNewContact);
			this.ribbonPanelContact.Items.Add(this.ribbonButtonProperty);
			this.ribbonPanelContact.Name = "ribbonPanelContact";
			this.ribbonPanelContact.Text = "Contact";
			// 
			// ribbonButtonFromMail
			// 
			this.ribbonButtonFromMail.Image = global::EvriLio.Properties.Resources.from_mail_ps;
			this.ribbonButtonFromMail.LargeImage = global::EvriLio.Properties.Resources.from_mail_ps;
			this.ribbonButtonFromMail.Name = "ribbonButtonFromMail";
			this.ribbonButtonFromMail.SmallImage = global::EvriLio.Properties.Resources.from_mail_ps;
			this.ribbonButtonFromMail.Text = "From mail";
			this.ribbonButtonFromMail.ToolTip = "Create new contact from current mail.";
			this.ribbonButtonFromMail.ToolTipImage = global::EvriLio.Properties.Resources.from_mail_ps;
			this.ribbonButtonFromMail.ToolTipTitle = "From mail";
			this.ribbonButtonFromMail.Click += new System.EventHandler(this.actionFromMail);
			// 
			// ribbonButtonNewGroup
			// 
			this.ribbonButtonNewGroup.Image = global::EvriLio.Properties.Resources.add_group_ps;
			this.ribbonButtonNewGroup.LargeImage = global::EvriLio.Properties.Resources.add_group_ps;
			this.ribbonButtonNewGroup.Name = "ribbonButtonNewGroup";
			this.ribbonButtonNewGroup.SmallImage = global::EvriLio.Properties.Resources.add_group_ps;
			this.ribbonButtonNewGroup.Text = "New group";
			this.ribbonButtonNewGroup.ToolTip = "Create a new contact group or distribution list to current folder.";
			this.ribbonButtonNewGroup.ToolTipImage = global::EvriLio.Properties.Resources.add_group_ps;
			this.ribbonButtonNewGroup.ToolTipTitle = "New group";
			this.ribbonButtonNewGroup.Click += new System.EventHandler(this.actionNewGroup);
			// 
			// ribbonButtonNewContact
			// 
			this.ribbonButtonNewContact.Image = global::EvriLio.Properties.Resources.add_contact_ps;
			this.ribbonButtonNewContact.LargeImage = global::EvriLio.Properties.Resources.add_contact_ps;
			this.ribbonButtonNewContact.Name = "ribbonButtonNewContact";
			this.ribbonButtonNewContact.SmallImage = global::EvriLio.Properties.Resources.add_contact_ps;
			this.ribbonButtonNewContact.Text = "New contact";
			this.ribbonButtonNewContact.ToolTip = "Create a new contact.";
			this.ribbonButtonNewContact.ToolTipImage = global::EvriLio.Properties.Resources.add_contact_ps;
			this.ribbonButtonNewContact.ToolTipTitle = "New contact";
			this.ribbonButtonNewContact.Click += new System.EventHandler(this.actionNewContact);
			// 
			// ribbonButtonProperty
			// 
			this.ribbonButtonProperty.Image = global::EvriLio.Properties.Resources.property_ps;
			this.ribbonButtonProperty.LargeImage = global::EvriLio.Properties.Resources.property_ps;
			this.ribbonButtonProperty.Name = "ribbonButtonProperty";
			this.ribbonButtonProperty.SmallImage = global::EvriLio.Properties.Resources.property_ps;
			this.ribbonButtonProperty.Text = "Property";
			this.ribbonButtonProperty.ToolTip = "Show selected contact property.";
			this.ribbonButtonProperty.ToolTipImage = global::EvriLio.Properties.Resources.property_ps;
			this.ribbonButtonProperty.ToolTipTitle = "Property";
			this.ribbonButtonProperty.Click += new System.EventHandler(this.actionProperty);
			// 
			// ribbonPanelSearch
			// 
			this.ribbonPanelSearch.Items.Add(this.ribbonButtonFind);
			this.ribbonPanelSearch.Items.Add(this.cmbFindCondition);
			this.ribbonPanelSearch.Items.Add(this.cmbFind);
			this.ribbonPanelSearch.Items.Add(this.ribbonLabelDummy);
			this.ribbonPanelSearch.Name = "ribbonPanelSearch";
			this.ribbonPanelSearch.Text = "Search";
			// 
			// ribbonButtonFind
			// 
			this.ribbonButtonFind.Image = global::EvriLio.Properties.Resources.find_ps;
			this.ribbonButtonFind.LargeImage = global::EvriLio.Properties.Resources.find_ps;
			this.ribbonButtonFind.Name = "ribbonButtonFind";
			this.ribbonButtonFind.SmallImage = global::EvriLio.Properties.Resources.find_ps;
			this.ribbonButtonFind.Text = "Find";
			this.ribbonButtonFind.ToolTip = "Search the contact by specified conditions.";
			this.ribbonButtonFind.ToolTipImage = global::EvriLio.Properties.Resources.find_ps;
			this.ribbonButtonFind.ToolTipTitle = "Find";
			this.ribbonButtonFind.Click += new System.EventHandler(this.actionSearch);
			// 
			// cmbFindCondition
			// 
			this.cmbFindCondition.DropDownItems.Add(this.findAll);
			this.cmbFindCondition.DropDownItems.Add(this.findName);
			this.cmbFindCondition.DropDownItems.Add(this.findMail);
			this.cmbFindCondition.Name = "cmbFindCondition";
			this.cmbFindCondition.SelectedIndex = -1;
			this.cmbFindCondition.Text = "";
			this.cmbFindCondition.TextBoxText = "";
			this.cmbFindCondition.ToolTip = "Select the condition to find contacts.";
			this.cmbFindCondition.ToolTipTitle = "Condition to find";
			// 
			// findAll
			// 
			this.findAll.DrawDropDownIconsBar = false;
			this.findAll.Image = ((System.Drawing.Image)(resources.GetObject("findAll.Image")));
			this.findAll.LargeImage = ((System.Drawing.Image)(resources.GetObject("findAll.LargeImage")));
			this.findAll.Name = "findAll";
			this.findAll.SmallImage = ((System.Drawing.Image)(resources.GetObject("findAll.SmallImage")));
			this.findAll.Tag = "0";
			this.findAll.Text = "All";
			// 
			// findName
			// 
			this.findName.DrawDropDownIconsBar = false;
			this.findName.Image = ((System.Drawing.Image)(resources.GetObject("findName.Image")));
			this.findName.LargeImage = ((System.Drawing.Image)(resources.GetObject("findName.LargeImage")));
			this.findName.Name = "findName";
			this.findName.SmallImage = ((System.Drawing.Image)(resources.GetObject("findName.SmallImage")));
			this.findName.Tag = "1";
			this.findName.Text = "Name";
			// 
			// findMail
			// 
			this.findMail.DrawDropDownIconsBar = false;
			this.findMail.Image = ((System.Drawing.Image)(resources.GetObject("findMail.Image")));
			this.findMail.LargeImage = ((System.Drawing.Image)(resources.GetObject("findMail.LargeImage")));
			this.findMail.Name = "findMail";
			this.findMail.SmallImage = ((System.Drawing.Image)(resources.GetObject("findMail.SmallImage")));
			this.findMail.Tag = "2";
			this.findMail.Text = "Mail";
			// 
			// cmbFind
			// 
			this.cmbFind.Name = "cmbFind";
			this.cmbFind.SelectedIndex = -1;
			this.cmbFind.Text = "";
			this.cmbFind.TextBoxText = "";
			this.cmbFind.TextBoxWidth = 240;
			this.cmbFind.ToolTip = "The history of your searched words.";
			this.cmbFind.ToolTipTitle = "History";
			// 
			// ribbonLabelDummy
			// 
			this.ribbonLabelDummy.Name = "ribbonLabelDummy";
			this.ribbonLabelDummy.Text = "";
			// 
			// listViewPanel
			// 
			this.listViewPanel.Controls.Add(this.splitterView);
			this.listViewPanel.Controls.Add(this.listMembers);
			this.listViewPanel.Controls.Add(this.treeAddrbook);
			this.listViewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewPanel.Location = new System.Drawing.Point(3, 135);
			this.listViewPanel.Name = "listViewPanel";
			this.listViewPanel.Size = new System.Drawing.Size(829, 321);
			this.listViewPanel.TabIndex = 4;
			// 
			// splitterView
			// 
			this.splitterView.Location = new System.Drawing.Point(212, 0);
			this.splitterView.Name = "splitterView";
			this.splitterView.Size = new System.Drawing.Size(4, 321);
			this.splitterView.TabIndex = 4;
			this.splitterView.TabStop = false;
			// 
			// listMembers
			// 
			this.listMembers.ContextMenuStrip = this.ListContextMenu;
			this.listMembers.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listMembers.Font = new System.Drawing.Font("Meiryo UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.listMembers.FullRowSelect = true;
			this.listMembers.GridLines = true;
			this.listMembers.HideSelection = false;
			this.listMembers.Location = new System.Drawing.Point(212, 0);
			this.listMembers.MinimumSize = new System.Drawing.Size(4, 60);
			this.listMembers.Name = "listMembers";
			this.listMembers.Size = new System.Drawing.Size(617, 321);
			this.listMembers.TabIndex = 2;
			this.listMembers.UseCompatibleStateImageBehavior = false;
			this.listMembers.View = System.Windows.Forms.View.Details;
			this.listMembers.VirtualMode = true;
			this.listMembers.CacheVirtualItems += new System.Windows.Forms.CacheVirtualItemsEventHandler(this.cacheVirtualItems);
			this.listMembers.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewColumnClick);
			this.listMembers.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listViewItemDrag);
			this.listMembers.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.retrieveVirtualItem);
			this.listMembers.SelectedIndexChanged += new System.EventHandler(this.listViewSelectedIndexChanged);
			this.listMembers.VirtualItemsSelectionRangeChanged += new System.Windows.Forms.ListViewVirtualItemsSelectionRangeChangedEventHandler(this.listViewVirtualItemsSelectionRangeChanged);
			this.listMembers.DoubleClick += new System.EventHandler(this.actionSetRecipient);
			this.listMembers.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewKeyDown);
			// 
			// ListContextMenu
			// 
			this.ListContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.listMenuSetRecipient,
            this.toolStripSeparator13,
            this.listNewGroup,
            this.toolStripSeparator9,
            this.listFromMail,
            this.listNewContact,
            this.toolStripSeparator8,
            this.listDeleteContact,
            this.listMenuProperty,
            this.toolStripSeparator14,
            this.listMenuCopy,
            this.listMenuCut,
            this.listMenuPaste,
            this.toolStripSeparator15,
            this.listMenuSelectAll,
            this.toolStripMenuItem3});
			this.ListContextMenu.Name = "ListContextMenu";
			this.ListContextMenu.Size = new System.Drawing.Size(201, 276);
			// 
			// listMenuSetRecipient
			// 
			this.listMenuSetRecipient.Image = global::EvriLio.Properties.Resources.send_ps;
			this.listMenuSetRecipient.Name = "listMenuSetRecipient";
			this.listMenuSetRecipient.Size = new System.Drawing.Size(200, 22);
			this.listMenuSetRecipient.Text = "Set recipient";
			this.listMenuSetRecipient.Click += new System.EventHandler(this.actionSetRecipient);
			// 
			// toolStripSeparator13
			// 
			this.toolStripSeparator13.Name = "toolStripSeparator13";
			this.toolStripSeparator13.Size = new System.Drawing.Size(197, 6);
			// 
			// listNewGroup
			// 
			this.listNewGroup.Image = global::EvriLio.Properties.Resources.add_group_ps;
			this.listNewGroup.Name = "listNewGroup";
			this.listNewGroup.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.G | System.Windows.Forms.Keys.Control)));
			this.listNewGroup.Size = new System.Drawing.Size(200, 22);
			this.listNewGroup.Text = "New group(&G)";
			this.listNewGroup.Click += new System.EventHandler(this.actionNewGroup);
			// 
			// toolStripSeparator9
			// 
			this.toolStripSeparator9.Name = "toolStripSeparator9";
			this.toolStripSeparator9.Size = new System.Drawing.Size(197, 6);
			// 
			// listFromMail
			// 
			this.listFromMail.Image = global::EvriLio.Properties.Resources.from_mail_ps;
			this.listFromMail.Name = "listFromMail";
			this.listFromMail.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.B | System.Windows.Forms.Keys.Control)));
			this.listFromMail.Size = new System.Drawing.Size(200, 22);
			this.listFromMail.Text = "From mail";
			this.listFromMail.Click += new System.EventHandler(this.actionFromMail);
			// 
			// listNewContact
			// 
			this.listNewContact.Image = global::EvriLio.Properties.Resources.add_contact_ps;
			this.listNewContact.Name = "listNewContact";
			this.listNewContact.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.N | System.Windows.Forms.Keys.Control)));
			this.listNewContact.Size = new System.Drawing.Size(200, 22);
			this.listNewContact.Text = "New contact(&N)";
			this.listNewContact.Click += new System.EventHandler(this.actionNewContact);
			// 
			// toolStripSeparator8
			// 
			this.toolStripSeparator8.Name = "toolStripSeparator8";
			this.toolStripSeparator8.Size = new System.Drawing.Size(197, 6);
			// 
			// listDeleteContact
			// 
			this.listDeleteContact.Image = global::EvriLio.Properties.Resources.delete_ps;
			this.listDeleteContact.Name = "listDeleteContact";
			this.listDeleteContact.ShortcutKeys = System.Windows.Forms.Keys.Delete;
			this.listDeleteContact.Size = new System.Drawing.Size(200, 22);
			this.listDeleteContact.Text = "Delete contact";
			this.listDeleteContact.Click += new System.EventHandler(this.actionDelete);
			// 
			// listMenuProperty
			// 
			this.listMenuProperty.Image = global::EvriLio.Properties.Resources.property_ps;
			this.listMenuProperty.Name = "listMenuProperty";
			this.listMenuProperty.Size = new System.Drawing.Size(200, 22);
			this.listMenuProperty.Text = "Property(&P)";
			this.listMenuProperty.Click += new System.EventHandler(this.actionProperty);
			// 
			// toolStripSeparator14
			// 
			this.toolStripSeparator14.Name = "toolStripSeparator14";
			this.toolStripSeparator14.Size = new System.Drawing.Size(197, 6);
			// 
			// listMenuCopy
			// 
			this.listMenuCopy.Image = global::EvriLio.Properties.Resources.copy_ps;
			this.listMenuCopy.Name = "listMenuCopy";
			this.listMenuCopy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Control)));
			this.listMenuCopy.Size = new System.Drawing.Size(200, 22);
			this.listMenuCopy.Text = "Copy(&C)";
			this.listMenuCopy.Click += new System.EventHandler(this.actionCopy);
			// 
			// listMenuCut
			// 
			this.listMenuCut.Image = global::EvriLio.Properties.Resources.cut_ps;
			this.listMenuCut.Name = "listMenuCut";
			this.listMenuCut.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.X | System.Windows.Forms.Keys.Control)));
			this.listMenuCut.Size = new System.Drawing.Size(200, 22);
			this.listMenuCut.Text = "Cut(&T)";
			this.listMenuCut.Click += new System.EventHandler(this.actionCut);
			// 
			// listMenuPaste
			// 
			this.listMenuPaste.Image = global::EvriLio.Properties.Resources.paste_ps;
			this.listMenuPaste.Name = "listMenuPaste";
			this.listMenuPaste.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.V | System.Windows.Forms.Keys.Control)));
			this.listMenuPaste.Size = new System.Drawing.Size(200, 22);
			this.listMenuPaste.Text = "Paste(&V)";
			this.listMenuPaste.Click += new System.EventHandler(this.actionPaste);
			// 
			// toolStripSeparator15
			// 
			this.toolStripSeparator15.Name = "toolStripSeparator15";
			this.toolStripSeparator15.Size = new System.Drawing.Size(197, 6);
			// 
			// listMenuSelectAll
			// 
			this.listMenuSelectAll.Name = "listMenuSelectAll";
			this.listMenuSelectAll.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.A | System.Windows.Forms.Keys.Control)));
			this.listMenuSelectAll.Size = new System.Drawing.Size(200, 22);
			this.listMenuSelectAll.Text = "Select all";
			this.listMenuSelectAll.Click += new System.EventHandler(this.actionSelectAll);
			// 
			// toolStripMenuItem3
			// 
			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			this.toolStripMenuItem3.Size = new System.Drawing.Size(200, 22);
			this.toolStripMenuItem3.Text = " ";
			// 
			// treeAddrbook
			// 
			this.treeAddrbook.AllowDrop = true;
			this.treeAddrbook.ContextMenuStrip = this.TreeContextMenu;
			this.treeAddrbook.Dock = System.Windows.Forms.DockStyle.Left;
			this.treeAddrbook.Font = new System.Drawing.Font("Meiryo UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.treeAddrbook.HideSelection = false;
			this.treeAddrbook.ImageIndex = 0;
			this.treeAddrbook.ImageList = this.imageTreeView;
			this.treeAddrbook.Location = new System.Drawing.Point(0, 0);
			this.treeAddrbook.Name = "treeAddrbook";
			this.treeAddrbook.SelectedImageIndex = 0;
			this.treeAddrbook.Size = new System.Drawing.Size(212, 321);
			this.treeAddrbook.TabIndex = 3;
			this.treeAddrbook.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeAddrbook_BeforeExpand);
			this.treeAddrbook.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeItemDrag);
			this.treeAddrbook.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeAddrbook_AfterSelect);
			this.treeAddrbook.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeDragDrop);
			this.treeAddrbook.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeDragEnter);
			this.treeAddrbook.DragOver += new System.Windows.Forms.DragEventHandler(this.treeDragOver);
			// 
			// TreeContextMenu
			// 
			this.TreeContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.treeMenuAddFolder,
            this.treeMenuRenameFolder,
            this.treeMenuDeleteFolder,
            this.toolStripSeparator16,
            this.treeNewGroup,
            this.toolStripSeparator12,
            this.treeMenuNewContact});
			this.TreeContextMenu.Name = "TreeContextMenu";
			this.TreeContextMenu.Size = new System.Drawing.Size(201, 126);
			// 
			// treeMenuAddFolder
			// 
			this.treeMenuAddFolder.Name = "treeMenuAddFolder";
			this.treeMenuAddFolder.Size = new System.Drawing.Size(200, 22);
			this.treeMenuAddFolder.Text = "Add folder(&F)";
			this.treeMenuAddFolder.Click += new System.EventHandler(this.actionAddFolder);
			// 
			// treeMenuRenameFolder
			// 
			this.treeMenuRenameFolder.Name = "treeMenuRenameFolder";
			this.treeMenuRenameFolder.Size = new System.Drawing.Size(200, 22);
			this.treeMenuRenameFolder.Text = "Rename(&A)";
			this.treeMenuRenameFolder.Click += new System.EventHandler(this.actionRenameFolder);
			// 
			// treeMenuDeleteFolder
			// 
			this.treeMenuDeleteFolder.Name = "treeMenuDeleteFolder";
			this.treeMenuDeleteFolder.Size = new System.Drawing.Size(200, 22);
			this.treeMenuDeleteFolder.Text = "Delete folder";
			this.treeMenuDeleteFolder.Click += new System.EventHandler(this.actionDeleteFolder);
			// 
			// toolStripSeparator16
			// 
			this.toolStripSeparator16.Name = "toolStripSeparator16";
			this.toolStripSeparator16.Size = new System.Drawing.Size(197, 6);
			// 
			// treeNewGroup
			// 
			this.treeNewGroup.Image = global::EvriLio.Properties.Resources.add_group_ps;
			this.treeNewGroup.Name = "treeNewGroup";
			this.treeNewGroup.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.G | System.Windows.Forms.Keys.Control)));
			this.treeNewGroup.Size = new System.Drawing.Size(200, 22);
			this.treeNewGroup.Text = "New group(&G)";
			this.treeNewGroup.Click += new System.EventHandler(this.actionNewGroup);
			// 
			// toolStripSeparator12
			// 
			this.toolStripSeparator12.Name = "toolStripSeparator12";
			this.toolStripSeparator12.Size = new System.Drawing.Size(197, 6);
			// 
			// treeMenuNewContact
			// 
			this.treeMenuNewContact.Image = global::EvriLio.Properties.Resources.add_contact_ps;
			this.treeMenuNewContact.Name = "treeMenuNewContact";
			this.treeMenuNewContact.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.N | System.Windows.Forms.Keys.Control)));
			this.treeMenuNewContact.Size = new System.Drawing.Size(200, 22);
			this.treeMenuNewContact.Text = "New contact(&N)";
			this.treeMenuNewContact.Click += new System.EventHandler(this.actionNewContact);
			// 
			// imageTreeView
			// 
			this.imageTreeView.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageTreeView.ImageStream")));
			this.imageTreeView.TransparentColor = System.Drawing.Color.Transparent;
			this.imageTreeView.Images.SetKeyName(0, "addrbook.png");
			this.imageTreeView.Images.SetKeyName(1, "mailbox.png");
			this.imageTreeView.Images.SetKeyName(2, "addrlist.png");
			this.imageTreeView.Images.SetKeyName(3, "folder_ico.png");
			this.imageTreeView.Images.SetKeyName(4, "addrgroup.png");
			// 
			// MenuBar
			// 
			this.MenuBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileFToolStripMenuItem,
            this.editEToolStripMenuItem});
			this.MenuBar.Location = new System.Drawing.Point(0, 0);
			this.MenuBar.Name = "MenuBar";
			this.MenuBar.Size = new System.Drawing.Size(835, 24);
			this.MenuBar.TabIndex = 9;
			this.MenuBar.Text = "menuStrip1";
			this.MenuBar.Visible = false;
			// 
			// fileFToolStripMenuItem
			// 
			this.fileFToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuSendMail,
            this.toolStripSeparator1,
            this.menuAddFolder,
            this.menuRenameFolder,
            this.menuDeleteFolder,
            this.toolStripSeparator2,
            this.menuNewGroup,
            this.toolStripSeparator3,
            this.menuNewContact,
            this.menuDeleteContact,
            this.menuProperty,
            this.toolStripSeparator4,
            this.menuExit});
			this.fileFToolStripMenuItem.Name = "fileFToolStripMenuItem";
			this.fileFToolStripMenuItem.Size = new System.Drawing.Size(51, 20);
			this.fileFToolStripMenuItem.Text = "File(&F)";
			// 
			// menuSendMail
			// 
			this.menuSendMail.Image = global::EvriLio.Properties.Resources.send_ps;
			this.menuSendMail.Name = "menuSendMail";
			this.menuSendMail.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.M | System.Windows.Forms.Keys.Control)));
			this.menuSendMail.Size = new System.Drawing.Size(200, 22);
			this.menuSendMail.Text = "Send mail(&S)";
			this.menuSendMail.Click += new System.EventHandler(this.actionSendMail);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(197, 6);
			// 
			// menuAddFolder
			// 
			this.menuAddFolder.Name = "menuAddFolder";
			this.menuAddFolder.Size = new System.Drawing.Size(200, 22);
			this.menuAddFolder.Text = "Add folder(&F)";
			this.menuAddFolder.Click += new System.EventHandler(this.actionAddFolder);
			// 
			// menuRenameFolder
			// 
			this.menuRenameFolder.Name = "menuRenameFolder";
			this.menuRenameFolder.Size = new System.Drawing.Size(200, 22);
			this.menuRenameFolder.Text = "Rename(&R)";
			this.menuRenameFolder.Click += new System.EventHandler(this.actionRenameFolder);
			// 
			// menuDeleteFolder
			// 
			this.menuDeleteFolder.Name = "menuDeleteFolder";
			this.menuDeleteFolder.Size = new System.Drawing.Size(200, 22);
			this.menuDeleteFolder.Text = "Delete folder";
			this.menuDeleteFolder.Click += new System.EventHandler(this.actionDeleteFolder);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(197, 6);
			// 
			// menuNewGroup
			// 
			this.menuNewGroup.Image = global::EvriLio.Properties.Resources.add_group_ps;
			this.menuNewGroup.Name = "menuNewGroup";
			this.menuNewGroup.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.G | System.Windows.Forms.Keys.Control)));
			this.menuNewGroup.Size = new System.Drawing.Size(200, 22);
			this.menuNewGroup.Text = "New group(&G)";
			this.menuNewGroup.Click += new System.EventHandler(this.actionNewGroup);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(197, 6);
			// 
			// menuNewContact
			// 
			this.menuNewContact.Image = global::EvriLio.Properties.Resources.add_contact_ps;
			this.menuNewContact.Name = "menuNewContact";
			this.menuNewContact.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.N | System.Windows.Forms.Keys.Control)));
			this.menuNewContact.Size = new System.Drawing.Size(200, 22);
			this.menuNewContact.Text = "New contact(&N)";
			this.menuNewContact.Click += new System.EventHandler(this.actionNewContact);
			// 
			// menuDeleteContact
			// 
			this.menuDeleteContact.Image = global::EvriLio.Properties.Resources.delete_ps;
			this.menuDeleteContact.Name = "menuDeleteContact";
			this.menuDeleteContact.Size = new System.Drawing.Size(200, 22);
			this.menuDeleteContact.Text = "Delete contact";
			this.menuDeleteContact.Click += new System.EventHandler(this.actionDelete);
			// 
			// menuProperty
			// 
			this.menuProperty.Image = global::EvriLio.Properties.Resources.property_ps;
			this.menuProperty.Name = "menuProperty";
			this.menuProperty.Size = new System.Drawing.Size(200, 22);
			this.menuProperty.Text = "Property(&P)";
			this.menuProperty.Click += new System.EventHandler(this.actionProperty);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			this.toolStripSeparator4.Size = new System.Drawing.Size(197, 6);
			// 
			// menuExit
			// 
			this.menuExit.Name = "menuExit";
			this.menuExit.Size = new System.Drawing.Size(200, 22);
			this.menuExit.Text = "Exit(&X)";
			this.menuExit.Click += new System.EventHandler(this.actionExit);
			// 
			// editEToolStripMenuItem
			// 
			this.editEToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuCopy,
            this.menuCut,
            this.menuPaste,
            this.toolStripSeparator5,
            this.selectAll,
            this.toolStripSeparator6,
            this.searchNext,
            this.toolStripSeparator7});
			this.editEToolStripMenuItem.Name = "editEToolStripMenuItem";
			this.editEToolStripMenuItem.Size = new System.Drawing.Size(53, 20);
			this.editEToolStripMenuItem.Text = "Edit(&E)";
			// 
			// menuCopy
			// 
			this.menuCopy.Image = global::EvriLio.Properties.Resources.copy_ps;
			this.menuCopy.Name = "menuCopy";
			this.menuCopy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Control)));
			this.menuCopy.Size = new System.Drawing.Size(177, 22);
			this.menuCopy.Text = "Copy(&C)";
			this.menuCopy.Click += new System.EventHandler(this.actionCopy);
			// 
			// menuCut
			// 
			this.menuCut.Image = global::EvriLio.Properties.Resources.cut_ps;
			this.menuCut.Name = "menuCut";
			this.menuCut.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.X | System.Windows.Forms.Keys.Control)));
			this.menuCut.Size = new System.Drawing.Size(177, 22);
			this.menuCut.Text = "Cut(&T)";
			this.menuCut.Click += new System.EventHandler(this.actionCut);
			// 
			// menuPaste
			// 
			this.menuPaste.Image = global::EvriLio.Properties.Resources.paste_ps;
			this.menuPaste.Name = "menuPaste";
			this.menuPaste.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.V | System.Windows.Forms.Keys.Control)));
			this.menuPaste.Size = new System.Drawing.Size(177, 22);
			this.menuPaste.Text = "Paste(&V)";
			this.menuPaste.Click += new System.EventHandler(this.actionPaste);
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			this.toolStripSeparator5.Size = new System.Drawing.Size(174, 6);
			// 
			// selectAll
			// 
			this.selectAll.Name = "selectAll";
			this.selectAll.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.A | System.Windows.Forms.Keys.Control)));
			this.selectAll.Size = new System.Drawing.Size(177, 22);
			this.selectAll.Text = "Select all(&A)";
			this.selectAll.Click += new System.EventHandler(this.actionSelectAll);
			// 
			// toolStripSeparator6
			// 
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			this.toolStripSeparator6.Size = new System.Drawing.Size(174, 6);
			// 
			// searchNext
			// 
			this.searchNext.Name = "searchNext";
			this.searchNext.ShortcutKeys = System.Windows.Forms.Keys.F3;
			this.searchNext.Size = new System.Drawing.Size(177, 22);
			this.searchNext.Text = "Search next(&S)";
			this.searchNext.Click += new System.EventHandler(this.actionSearch);
			// 
			// toolStripSeparator7
			// 
			this.toolStripSeparator7.Name = "toolStripSeparator7";
			this.toolStripSeparator7.Size = new System.Drawing.Size(174, 6);
			this.toolStripSeparator7.Visible = false;
			// 
			// FormBizAddrbook
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(835, 603);
			this.Controls.Add(this.MenuBar);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.MenuBar;
			this.Name = "FormBizAddrbook";
			this.Text = "Biz Addrbook";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormBizAddrbook_FormClosing);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormBizAddrbook_FormClosed);
			this.Load += new System.EventHandler(this.FormBizAddrbook_Load);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel3.ResumeLayout(false);
			this.tableLayoutPanel3.PerformLayout();
			this.listViewPanel.ResumeLayout(false);
			this.ListContextMenu.ResumeLayout(false);
			this.TreeContextMenu.ResumeLayout(false);
			this.MenuBar.ResumeLayout(false);
			this.MenuBar.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Utils

		/// <summary>
		/// Blanks every box in PropertyTextBoxes. It is called on each tree or list selection
		/// change, and any exception is shown in a message box rather than thrown.
		/// </summary>
		private void clearProperties()
		{
			try
			{
				if (PropertyTextBoxes != null)
				{
					foreach (TextBox t in PropertyTextBoxes)
					{
						t.Text = "";
					}
				}
			}
			catch (SysEx exc)
			{
				MessageBox.Show(exc.Message, Logic.tr("Error"), MessageBoxButtons.OK);
			}
		}

		/// <summary>
		/// メニュー集合の登録
		/// </summary>
		private void buildMenuList()
		{
			// Each list pairs a menu-bar item with its ribbon and context-menu twins. One item can
			// sit in several lists.
			MenuAddFolders = new List<Component>();
			MenuAddFolders.Add(this.menuAddFolder);
			MenuAddFolders.Add(this.treeMenuAddFolder);
			MenuRenameFolders = new List<Component>();
			MenuRenameFolders.Add(this.menuRenameFolder);
			MenuRenameFolders.Add(this.treeMenuRenameFolder);
			MenuRemoveFolders = new List<Component>();
			MenuRemoveFolders.Add(this.menuDeleteFolder);
			MenuRemoveFolders.Add(this.treeMenuDeleteFolder);
			MenuNewContacts = new List<Component>();
			MenuNewContacts.Add(this.menuNewContact);
			MenuNewContacts.Add(this.ribbonButtonNewContact);
			MenuNewContacts.Add(this.treeMenuNewContact);
			MenuNewContacts.Add(this.listNewContact);
			MenuRemoveContacts = new List<Component>();
			MenuRemoveContacts.Add(this.menuDeleteContact);
			MenuRemoveContacts.Add(this.ribbonButtonDelete);
			MenuRemoveContacts.Add(this.listDeleteContact);
			MenuProperties = new List<Component>();
			MenuProperties.Add(this.menuProperty);
			MenuProperties.Add(this.ribbonButtonProperty);
			MenuProperties.Add(this.listMenuProperty);
			MenuCopies = new List<Component>();
			MenuCopies.Add(this.menuCopy);
			MenuCopies.Add(this.ribbonButtonCopy);
			MenuCopies.Add(this.listMenuCopy);
			// listMenuSetRecipient is grouped with the copy commands, so it follows the copy rule:
			// it is enabled only when a contact row is selected.
			MenuCopies.Add(this.listMenuSetRecipient);
			MenuCuts = new List<Component>();
			MenuCuts.Add(this.menuCut);
			MenuCuts.Add(this.ribbonButtonCut);
			MenuCuts.Add(this.listMenuCut);
			MenuPastes = new List<Component>();
			MenuPastes.Add(this.menuPaste);
			MenuPastes.Add(this.ribbonButtonPaste);
			MenuPastes.Add(this.listMenuPaste);
			MenuSelectAll = new List<Component>();
			MenuSelectAll.Add(this.selectAll);
			MenuSelectAll.Add(this.listMenuSelectAll);
			MenuSearchNext = new List<Component>();
			MenuSearchNext.Add(this.searchNext);
			MenuSearchNext.Add(this.ribbonButtonFind);
			MenuNewGroup = new List<Component>();
			MenuNewGroup.Add(this.menuNewGroup);
			MenuNewGroup.Add(this.ribbonButtonNewGroup);
			MenuNewGroup.Add(this.treeNewGroup);
			MenuNewGroup.Add(this.listNewGroup);

			// These commands need a selected folder. When the node is fixed,
			// FolderSelectedMenuState switches rename and delete off again afterwards.
			FolderSelectedMenus = new List<List<Component>>();
			FolderSelectedMenus.Add(MenuAddFolders);
			FolderSelectedMenus.Add(MenuRemoveFolders);
			FolderSelectedMenus.Add(MenuRenameFolders);
			FolderSelectedMenus.Add(MenuNewGroup);
			FolderSelectedMenus.Add(MenuNewContacts);

			// Copy needs only a contact row. The group below also requires that the row is not an
			// Exchange entry.
			ContactSelectedMenus = new List<List<Component>>();
			ContactSelectedMenus.Add(MenuCopies);
			ExchangeContactSelectedMenus = new List<List<Component>>();
			ExchangeContactSelectedMenus.Add(MenuRemoveContacts);
			ExchangeContactSelectedMenus.Add(MenuProperties);
			ExchangeContactSelectedMenus.Add(MenuCuts);

			// MenuPastes belongs to two groups: this one forces it off for Exchange, and
			// ClipboardSelectedMenus ties it to the clipboard's contents.
			ExchangeContactSelectedClipboardMenus = new List<List<Component>>();
			ExchangeContactSelectedClipboardMenus.Add(MenuPastes);

			ClipboardSelectedMenus = new List<List<Component>>();
			ClipboardSelectedMenus.Add(MenuPastes);

			// 右クリックメニューから呼ばれるダイアログ類の時に使用不可にするメニューリスト
			ModalOffMenus = new List<Component>();
			// Menu-bar and context-menu entries are ToolStripItems and ribbon entries are
			// RibbonButtons; ModalOffMenusStatus handles both kinds.
			ModalOffMenus.Add(this.menuNewContact);
			ModalOffMenus.Add(this.menuNewGroup);
			ModalOffMenus.Add(this.menuProperty);
			ModalOffMenus.Add(this.ribbonButtonNewContact);
			ModalOffMenus.Add(this.ribbonButtonProperty);
			ModalOffMenus.Add(this.ribbonButtonNewGroup);
			ModalOffMenus.Add(this.treeMenuNewContact);
			ModalOffMenus.Add(this.treeNewGroup);
			ModalOffMenus.Add(this.listNewGroup);
			ModalOffMenus.Add(this.listNewContact);
			ModalOffMenus.Add(this.listMenuProperty);

			ModalOffMenus.Add(this.menuAddFolder);
			ModalOffMenus.Add(this.menuRenameFolder);
			ModalOffMenus.Add(this.menuDeleteFolder);
			ModalOffMenus.Add(this.menuDeleteContact);
			ModalOffMenus.Add(this.menuCopy);
			ModalOffMenus.Add(this.menuCut);
			ModalOffMenus.Add(this.menuPaste);
			ModalOffMenus.Add(this.ribbonButtonCopy);
			ModalOffMenus.Add(this.ribbonButtonCut);
			ModalOffMenus.Add(this.ribbonButtonDelete);
			ModalOffMenus.Add(this.ribbonButtonPaste);
			ModalOffMenus.Add(this.treeMenuAddFolder);
			ModalOffMenus.Add(this.treeMenuRenameFolder);
			ModalOffMenus.Add(this.treeMenuDeleteFolder);
			ModalOffMenus.Add(this.listMenuCopy);
			ModalOffMenus.Add(this.listMenuCut);
			ModalOffMenus.Add(this.listMenuPaste);
			ModalOffMenus.Add(this.listDeleteContact);
		}

		/// <summary>
		/// Sets Enabled on every ModalOffMenus item to the form's Modal flag, so the result depends
		/// on whether the form was shown with ShowDialog. The other menu-state methods run after
		/// this one and may switch items off again.
		/// </summary>
		private void ModalOffMenusStatus()
		{
			bool modal_status = Modal;
			foreach (Component c in ModalOffMenus)
			{
				// A component that is neither a ToolStripItem nor a RibbonButton is skipped.
				ToolStripItem ts_item = c as ToolStripItem;
				if (ts_item != null)
				{
					ts_item.Enabled = modal_status;
				}
				else
				{
					RibbonButton rb_item = c as RibbonButton;
					if (rb_item != null)
					{
						rb_item.Enabled = modal_status;
					}
				}
			}
		}

		/// <summary>
		/// Contactを選択した状態の時のメニュー状態を反映する
		/// </summary>
		/// <param name="enable>メニュー、ボタンが有効ならtrueを設定する</param>
		/// <param name="enable_node>ノードが選択されている</param>
		/// <param name="user_type>受信者の属性</param>
		private void setContactSelectedMenus(bool enable, bool enable_node, OlAddressEntryUserType user_type)
		{
			// Applies three rules in this order. Copy follows enable. Delete, property and cut
			// follow enable unless the entry is Exchange. Paste is off for Exchange; otherwise it
			// is on only when enable_node is true and the clipboard holds items. Example:
			// enable=true, enable_node=true, an SMTP entry and two clipboard items leave every
			// command enabled.
			try
			{
				// An Exchange user or an Exchange distribution list counts as Exchange. The
				// callers in these files pass only olSmtpAddressEntry or olOtherAddressEntry.
				bool exchange = SsOutlook.Globals.IsExchangeAddressEntry(user_type) ||
								SsOutlook.Globals.IsExchangeDistributionList(user_type);

				foreach (List<Component> components in ContactSelectedMenus)
				{
					foreach (Component com in components)
					{
						ToolStripItem ts_item = com as ToolStripItem;
						if (ts_item != null)
						{
							ts_item.Enabled = enable;
						}
						else
						{
							RibbonButton ri_item = com as RibbonButton;
							if (ri_item != null)
							{
								ri_item.Enabled = enable;
							}
						}
					}
				}

				// 編集系コマンド
				foreach (List<Component> components in ExchangeContactSelectedMenus)
				{
					foreach (Component com in components)
					{
						ToolStripItem ts_item = com as ToolStripItem;
						if (ts_item != null)
						{
							// (exchange) ? false : enable gives the same result as enable &&
							// !exchange.
							ts_item.Enabled = (exchange) ? false : enable;
						}
						else
						{
							RibbonButton ri_item = com as RibbonButton;
							if (ri_item != null)
							{
								ri_item.Enabled = (exchange) ? false : enable;
							}
						}
					}
				}
				// EXCHANGE時の編集系クリップボードコマンド
				if (exchange)
				{
					foreach (List<Component> components in ExchangeContactSelectedClipboardMenus)
					{
						foreach (Component com in components)
						{
							ToolStripItem ts_item = com as ToolStripItem;
							if (ts_item != null)
							{
								ts_item.Enabled = false;
							}
							else
							{
								RibbonButton ri_item = com as RibbonButton;
								if (ri_item != null)
								{
									ri_item.Enabled = false;
								}
							}
						}
					}
				}
				else
				{
					// Instance() returns the shared clipboard that actionCopy and actionCut fill.
					ContactClipboard clip = ContactClipboard.Instance();

					// ExchangeではなくかつEXCHANGE以外用に追加
					bool clipboard_selected = enable_node &&
						(clip.SelectedItems != null && 0 < clip.SelectedItems.Count);
					foreach (List<Component> components in ClipboardSelectedMenus)
					{
						foreach (Component com in components)
						{
							ToolStripItem ts_item = com as ToolStripItem;
							if (ts_item != null)
							{
								ts_item.Enabled = clipboard_selected;
							}
							else
							{
								RibbonButton ri_item = com as RibbonButton;
								if (ri_item != null)
								{
									ri_item.Enabled = clipboard_selected;
								}
							}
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
		/// Folderを選択した状態の時のメニュー状態を反映する
		/// </summary>
		/// <param name="selected>選択されていればTrue</param>
		/// <param name="fixed_node>固定ノードならTrue</param>
		private void FolderSelectedMenuState(bool selected, bool fixed_node, bool isEx)
		{
			// First sets every folder command to selected, then applies overrides: fixed_node
			// switches rename and delete off, and isEx switches paste off. Otherwise paste needs
			// selected plus a non-empty clipboard. Example: selected=true, fixed_node=false,
			// isEx=false and an empty clipboard leave every folder command on and paste off.
			try
			{
				foreach (List<Component> components in FolderSelectedMenus)
				{
					foreach (Component com in components)
					{
						ToolStripItem ts_item = com as ToolStripItem;
						if (ts_item != null)
						{
							ts_item.Enabled = selected;
						}
						else
						{
							RibbonButton ri_item = com as RibbonButton;
							if (ri_item != null)
							{
								ri_item.Enabled = selected;
							}
						}
					}
				}

				// 固定フォルダの場合には名称変更と削除を許可しない
				if (fixed_node)
				{
					// This runs after the loop above, so it takes precedence over selected.
					foreach (Component com in MenuRemoveFolders)
					{
						ToolStripItem ts_item = com as ToolStripItem;
						if (ts_item != null)
						{
							ts_item.Enabled = false;
						}
						else
						{
							RibbonButton ri_item = com as RibbonButton;
							if (ri_item != null)
							{
								ri_item.Enabled = false;
							}
						}
					}
					foreach (Component com in MenuRenameFolders)
					{
						ToolStripItem ts_item = com as ToolStripItem;
						if (ts_item != null)
						{
							ts_item.Enabled = false;
						}
						else
						{
							RibbonButton ri_item = com as RibbonButton;
							if (ri_item != null)
							{
								ri_item.Enabled = false;
							}
						}
					}
				}
				// Exchange対応
				if (isEx)
				{
					foreach (List<Component> components2 in ExchangeContactSelectedClipboardMenus)
					{
						foreach (Component com in components2)
						{
							ToolStripItem ts_item = com as ToolStripItem;
							if (ts_item != null)
							{
								ts_item.Enabled = false;
							}
							else
							{
								RibbonButton ri_item = com as RibbonButton;
								if (ri_item != null)
								{
									ri_item.Enabled = false;
								}
							}
						}
					}
				}
				else
				{
					ContactClipboard clip = ContactClipboard.Instance();

					// ExchangeではなくかつEXCHANGE以外用に追加
					bool clipboard_selected = selected &&
						(clip.SelectedItems != null && 0 < clip.SelectedItems.Count);
					foreach (List<Component> components2 in ClipboardSelectedMenus)
					{
						foreach (Component com in components2)
						{
							ToolStripItem ts_item = com as ToolStripItem;
							if (ts_item != null)
							{
								ts_item.Enabled = clipboard_selected;
							}
							else
							{
								RibbonButton ri_item = com as RibbonButton;
								if (ri_item != null)
								{
									ri_item.Enabled = clipboard_selected;
								}
							}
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
		/// Outlook標準の天井を超えた場合には、ダイレクトコピーを禁止し、
		/// アドレスリストコントロールの背景色を変更する
		/// </summary>
		private void ThresholdSelectedMenuState(int itemCount)
		{
			try
			{
				// Select-all is allowed only when the folder has members and fewer than
				// BizLogic.VirtualListThreshold of them; at or above the threshold the list
				// panel's background changes colour. Example with a threshold of 1000: 0 items
				// disables it with the normal colour, 999 enables it, and 1000 disables it and
				// colours the panel.
				bool selected = (0 < itemCount);
				bool overThreshold = (BizLogic.VirtualListThreshold <= itemCount);
				// MenuSelectAll holds only ToolStripItems, so there is no ribbon branch here.
				foreach (Component com in MenuSelectAll)
				{
					ToolStripItem ts_item = com as ToolStripItem;
					if (ts_item != null)
					{
						ts_item.Enabled = ((!overThreshold) && selected);
					}
				}
				// リスト背景色変更
				Color color = Color.YellowGreen;
				if (this.Logic.localSettings != null && this.Logic.localSettings.Data != null &&
					this.Logic.localSettings.Data.AddrbookOption != null)

				{
					color = this.Logic.localSettings.Data.AddrbookOption.AddrbookOverCache.Value;
				}
				listViewPanel.BackColor = (!overThreshold) ? SystemColors.Control : color;
			}
			catch (SysEx x)
			{
				MessageBox.Show(x.Message, Logic.tr("Error"), MessageBoxButtons.OK);
			}
		}

		/// <summary>
		/// Maps a recipient index to its text box: 0 To, 1 Cc, 2 Bcc. Any other value, including -1
		/// for no current row, gives null.
		/// </summary>
		private TextBox getCurrentTextBox(int no)
		{
			TextBox edt = null;
			switch (no)
			{
			case 0:
				edt = editTo;
				break;
			case 1:
				edt = editCc;
				break;
			case 2:
				edt = editBcc;
				break;
			default:
				edt = null;
				break;
			}
			return edt;
		}

		/// <summary>
		/// ミーティングやメールのアイテムに設定されている受信者設定をクリアする
		/// </summary>
		/// <param name="recipients"></param>
		private void clearRecipients(Recipients recipients)
		{
			// Removes the To, Cc and Bcc recipients (Outlook types 1 to 3, which for meetings mean
			// required, optional and resource) and keeps any other type, such as the originator's
			// 0.
			try
			{
				// 恒等性がある受信者をクリアする
				if (recipients != null)
				{
					int count = recipients.Count;
					// 削除した場合は同じ位置に次の受信者が詰められるため
					// 位置を進めずに件数を取り直す
					int i = 1;
					// Outlook collections are 1-based, and after Remove(i) the next recipient
					// moves into slot i, so i stays put and count is read again. Example: types
					// [1,0,2] remove the 1 at i=1, leaving [0,2]; slot 1 now holds 0, so i becomes
					// 2; the 2 there is removed, leaving [0].
					while (i <= count)
					{
						Outlook.Recipient recp = recipients[i];
						if (1 <= recp.Type && recp.Type <= 3)
						{
							recipients.Remove(i);
							count = recipients.Count;
						}
						else
						{
							i++;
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
		/// アイテム受信者コレクションにボタン受信者を追加する
		/// </summary>
		/// <param name="recipients"></param>
		/// <param name="recpType"></param>
		private void setItemRecipients(Recipients recipients, int recpType)
		{
			// Adds each ItemRecipient of Recipients[recpType] to the Outlook collection and gives
			// it Outlook type recpType + 1 (0 To → 1, 1 Cc → 2, 2 Bcc → 3).
			if (recipients == null)
			{
				return;
			}
			try
			{
				foreach (ItemRecipient item in Recipients[recpType])
				{
					AddressEntry resolved = null;
					Outlook.Recipient recipient = null;
					try
					{
						string buriedAddress = null;
						// Addをコールすると自動的にResolve対象になる。
						string s = null;
						if (item.Property != null)
						{
							// If Property is null or BuildDisplayName returns null, the entry is
							// skipped without being added.
							s = Seal.General.Common.BuildDisplayName(item.Property.Name, item.Property.Mail, ref buriedAddress);
						}
						if (s != null)
						{
							recipient = recipients.Add(s);
							// Resolveを実行しないと、現在の選択を上書きできない
							// AddressEntryの属性がRecipientsのResolveAll実施前までは
							// 正しい属性値が取得できない可能性があるためここで Resolveを行う
							try
							{
								// A failed Resolve only leaves resolved null. The recipient is
								// still added and typed, and actionSendMail later calls ResolveAll
								// on the whole collection.
								recipient.Resolve();
								resolved = recipient.AddressEntry;
							}
							catch
							{
								// レゾルースに失敗した場合には、アカウント情報は取得できない。
								resolved = null;
							}
							recipient.Type = recpType + 1;
						}
					}
					finally
					{
						// Both COM references are released for every item, resolved or not, so
						// none are held beyond the current pass of the loop.
						if (resolved != null)
							Logic.ReleaseComObject(resolved);
						if (recipient != null)
							Logic.ReleaseComObject(recipient);
					}
				}
			}
			catch (SysEx x)
			{
				MessageBox.Show(x.Message, Logic.tr("Error"), MessageBoxButtons.OK);
			}
		}

		/// <summary>
		/// アイテムの受信者をクリップボード受信者に取得する
		/// </summary>
		private void getMailItemRecipients()
		{
			// Rebuilds the three lists from TargetItem's current recipients. Every list is emptied
			// first. Each readable entry that BizLogic.EnableRecipient accepts is filed under type
			// - 1, so only Outlook types 1 to 3 land in slots 0 to 2.
			Recipients recipients;
			for (int i = 0; i < 3; i++)
			{
				Recipients[i].Clear();
			}

			// Load calls this method only when TargetItem is not null.
			recipients = TargetItem.getRecipients();
			try
			{
				if (recipients != null)
				{
					foreach (Outlook.Recipient r in recipients)
					{
						try
						{
							Outlook.AddressEntry entry = r.AddressEntry;
							if (entry != null)
							{
								AbTreeNodeProperty property = new AbTreeNodeProperty(
									Logic,
									Logic.localSettings.Data.AddrbookOption,
									entry);

								// Exchange対応
								// 通知受信者、ミーティング送信時の資源
								if (BizLogic.EnableRecipient(property))
								{

									int type = r.Type - 1;
									if (0 <= type && type < 3)
									{
										ItemRecipient newItem = new ItemRecipient(property);
										Recipients[type].Add(newItem);
									}
								}
							}
						}
						catch (SysEx x)
						{
							// A recipient that cannot be read is left out; the ones after it are
							// still read.
							Logic.ErrorLog(x.Message);
						}
						// Each enumerated Recipient is released here, including one whose read
						// failed and was logged.
						Logic.ReleaseComObject(r);
					}
				}
			}
			catch
			{
			}
			finally
			{
				// The collection itself is released last, after its members.
				if (recipients != null)
				{
					Logic.ReleaseComObject(recipients);
				}
			}
		}

		/// <summary>
		/// Recipient配列をRecpTextBoxに表示する
		/// </summary>
		/// <param name="button"></param>
		private void dispRecipients(int button)
		{
			// Rebuilds the box text as the names joined by "; " and records where each item starts
			// and how long it is. Example: To = [Ann, Bob] gives "Ann; Bob", with Ann at 0 length
			// 3 and Bob at 5 length 3. A name is preferred over the mail address.
			try
			{
				TextBox txtBox = getCurrentTextBox(button);
				if (txtBox != null)
				{
					txtBox.Clear();
					string disp = "";
					int index = 0;
					foreach (ItemRecipient item in Recipients[button])
					{
						// The separator goes only before items after the first counted one, so the
						// text never ends with "; ".
						if (index != 0)
						{
							disp += "; ";
						}
						item.TextPosition = disp.Length;

						if (item.Property != null)
						{
							if (item.Property.Name != null)
							{
								disp += item.Property.Name;
								item.TextLength = item.Property.Name.Length;
							}
							else if (item.Property.Mail != null)
							{
								disp += item.Property.Mail;
								item.TextLength = item.Property.Mail.Length;
							}
							index++;
						}
					}
					txtBox.Text = disp;
				}
			}
			catch (SysEx x)
			{
				MessageBox.Show(x.Message, Logic.tr("Error"), MessageBoxButtons.OK);
			}
		}

		/// <summary>
		/// リストビューで選択されたアイテムをCurrentRecipientButtonへ追加する
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void moveToRecipient(object sender, EventArgs e)
		{
			// Appends each selected list row that is a contact accepted by
			// BizLogic.EnableRecipient to the current recipient row, then redraws that row; rows
			// of other kinds are skipped. It relies on CurrentRecipientButton being 0 to 2, which
			// the constructor sets up by choosing 0.
			try
			{
				ListView.SelectedIndexCollection selectedIndices = VirtualView.SelectedIndices();
				int cnt = selectedIndices.Count;
				if (0 < cnt)
				{
					int[] selIndices = new int[cnt];
					selectedIndices.CopyTo(selIndices, 0);
					foreach (int index in selIndices)
					{
						AbTreeNodeProperty property = VirtualView.Item(index).Tag as AbTreeNodeProperty;
						if (property != null && BizLogic.EnableRecipient(property))
						{
							ItemRecipient newItem = new ItemRecipient(property);
							Recipients[CurrentRecipientButton].Add(newItem);
						}
					}
					dispRecipients(CurrentRecipientButton);
				}
			}
			catch (SysEx exc)
			{
				MessageBox.Show(exc.Message, Logic.tr("Error"), MessageBoxButtons.OK);
			}
		}

		/// <summary>
		/// 受信者指定コントロールから、受信者配列の種類を判別する
		/// </summary>
		/// <param name="control"></param>
		/// <returns></returns>
		private int getRecipientTypeNo(Control control)
		{
			// Reads the control's Tag, which the designer sets to "0", "1" or "2" on both the
			// buttons and the text boxes. A null Tag gives -1. A non-numeric Tag gives 0, because
			// TryParse sets its out value to 0 when it fails.
			if (control.Tag != null)
			{
				int tagno = -1;
				Int32.TryParse(control.Tag.ToString(), out tagno);
				return tagno;
			}
			return -1;
		}

		/// <summary>
		/// 挿入操作した場合の動作
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void recipientEditInsert(object sender, KeyEventArgs e)
		{
			// Asks for one address or name in a dialog and appends the trimmed text to the current
			// recipient row; empty or blank input adds nothing.
			Common.FormSingleEdit dlg = new Common.FormSingleEdit(Logic, "Input mail address", "Recipient", "", "");
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				String email = dlg.Word;
				// Exchange対応
				// 入力したものが、メールアドレスなのか受信者名称なのかを
				// ここではチェックしない。
				if (!string.IsNullOrEmpty(email))
					email = email.Trim();
				if (!string.IsNullOrEmpty(email) && 0 < email.Length)
				{
					ItemRecipient newItem = new ItemRecipient(
						new AbTreeNodeProperty(Logic, LocalSettings.Data.AddrbookOption, email));
					Recipients[CurrentRecipientButton].Add(newItem);
					dispRecipients(CurrentRecipientButton);
				}
			}

		}

		/// <summary>
		/// Backspace removes every recipient the selection touches, using the includeTop=false rule
		/// of findTextPositionRecipient, so a bare caret at the start of an item removes the item
		/// before it. The row is then redrawn and the caret is put back at the old selection start.
		/// </summary>
		private void recipientEditBackSpace(object sender, KeyEventArgs e)
		{
			TextBox txtBox = sender as TextBox;
			if (txtBox != null)
			{
				// 現在Editが持つ受信者、受信者位置、受信者長配列の取得
				int recpNo = getRecipientTypeNo(txtBox);
				if (0 <= recpNo)
				{
					int start = txtBox.SelectionStart;
					int len = txtBox.SelectionLength;
					List<int> indexes = findTextPositionRecipient(recpNo, start, len, false);
					// 指定テキスト範囲に影響する受信者リストから削除する
					// findTextPositionRecipientsで TextPositionでソートされた結果が返るので、
					// 削除する位置順は最後尾から削除する。
					foreach (int p in indexes)
					{
						if (0 <= p && p < Recipients[recpNo].Count)
						{
							Recipients[recpNo].RemoveAt(p);
						}
						dispRecipients(recpNo);
						// キャレット位置を戻す
						txtBox.Select(start, 0);
					}
				}
			}
		}

		/// <summary>
		/// Works like Backspace but passes includeTop=true, so a bare caret at an item's start
		/// removes that item itself. The row is redrawn once, after all removals.
		/// </summary>
		private void recipientEditDelete(object sender, KeyEventArgs e)
		{
			TextBox txtBox = sender as TextBox;
			if (txtBox != null)
			{
				// 現在Editが持つ受信者、受信者位置、受信者長配列の取得
				int recpNo = getRecipientTypeNo(txtBox);
				if (0 <= recpNo)
				{
					int start = txtBox.SelectionStart;
					int len = txtBox.SelectionLength;
					List<int> indexes = findTextPositionRecipient(recpNo, start, len, true);
					// 指定テキスト範囲に影響する受信者リストから削除する
					// findTextPositionRecipientsで TextPositionでソートされた結果が返るので、
					// 削除する位置順は最後尾から削除する。
					foreach (int p in indexes)
					{
						if (0 <= p && p < Recipients[recpNo].Count)
						{
							Recipients[recpNo].RemoveAt(p);
						}
					}
					dispRecipients(recpNo);
					// キャレット位置を戻す
					txtBox.Select(start, 0);
				}
			}
		}
		/// <summary>
		/// Returns the indices of recipients whose span overlaps [start, start+length]. Each span
		/// includes the "; " separator, except for the last item. Each index is inserted at the
		/// front, so the result comes back in descending order. Example with "Ann; Bob" and the
		/// caret at 5: includeTop true gives [1] (Bob), false gives [0] (Ann, whose span with
		/// separator ends at 5).
		/// </summary>
		private List<int> findTextPositionRecipient(int recipientType,
			int start_position, int length, bool includeTop)
		{
			bool ret = false;
			List<int> indexes = new List<int>();
			for (int i = 0; i < Recipients[recipientType].Count; i++)
			{
				// Textpositionは受信者アドレステキスト間の「;」も加えられているためここで調整する
				int delta_separator = (i == Recipients[recipientType].Count - 1) ? 0 : 2;
				ItemRecipient item = Recipients[recipientType][i];
				int endPosition = start_position + length;
				int item_end_position = item.TextPosition + item.TextLength + delta_separator;
				if (includeTop)
				{
					ret = ((item_end_position > start_position) && (endPosition >= item.TextPosition));
				}
				else
				{
					ret = ((item_end_position >= start_position) && (endPosition > item.TextPosition));
				}
				if (ret)
					indexes.Insert(0, i);
			}
			return indexes;
		}

		/// <summary>
		/// Converts a client point to a character index and returns the recipient covering that
		/// character. A separator or text past the end maps to Count, which is the append position.
		/// </summary>
		private int findRecipientIndexFromPosition(TextBox edit, int recipientType, Point position)
		{
			int textIndexFromPosX = edit.GetCharIndexFromPosition(position);
			for (int i = 0; i < Recipients[recipientType].Count; i++)
			{
				ItemRecipient item = Recipients[recipientType][i];
				if (item.TextPosition <= textIndexFromPosX &&
					textIndexFromPosX < item.TextPosition + item.TextLength)
				{
					return i;
				}
			}
			return Recipients[recipientType].Count;
		}

		/// <summary>
		/// 受信者リストのコピー
		/// </summary>
		/// <param name="textbox"></param>
		/// <param name="append"></param>
		/// <param name="insert_index"></param>
		/// <param name="data"></param>
		private void copyRecipients(int recpNo, TextBox textbox, bool append, int insert_index, BizLogic.RecipientsDragDrop data)
		{
			// Adds the items in data.Recipients to the target row, appended or inserted at
			// insert_index, leaves the source row unchanged, then redraws the target and makes it
			// current.
			if (0 <= recpNo && data.Recipients != null)
			{
				foreach (ItemRecipient item in data.Recipients)
				{
					if (append)
						Recipients[recpNo].Add(item);
					else
						Recipients[recpNo].Insert(insert_index, item);
				}
				dispRecipients(recpNo);
				setCurrentButton(recpNo);
			}
		}
		/// <summary>
		/// 受信者リストの移動
		/// </summary>
		/// <param name="recpNo"></param>
		/// <param name="textbox"></param>
		/// <param name="append"></param>
		/// <param name="insert_index"></param>
		/// <param name="data"></param>
		private void moveRecipients(int recpNo, TextBox textbox, bool append, int insert_index, BizLogic.RecipientsDragDrop data)
		{
			// Adds the dragged items to the target row, then removes them from row
			// data.RecipientFrom by data.FromIndexes. Those indices must be in descending order so
			// each removal leaves the remaining ones valid. Both rows are redrawn and the target
			// becomes current.
			if (0 <= recpNo && data.Recipients != null)
			{
				// 受信者を移動先リストに追加する
				foreach (ItemRecipient item in data.Recipients)
				{
					if (append)
						Recipients[recpNo].Add(item);
					else
						Recipients[recpNo].Insert(insert_index, item);
				}
				// 受信者を元の受信者リストから削除する(大きい順)
				// data.FromIndexesはすでに大きい順で返可しているため並び替えは不要
				foreach (int i in data.FromIndexes)
					Recipients[data.RecipientFrom].RemoveAt(i);

				dispRecipients(data.RecipientFrom);
				dispRecipients(recpNo);
				setCurrentButton(recpNo);
			}
		}

		/// <summary>
		/// 挿入位置にあるアイテムを選択する
		/// </summary>
		/// <param name="recpNo"></param>
		/// <param name="textBox"></param>
		/// <param name="indexes"></param>
		private void setSelectArea(int recpNo, TextBox textBox, List<int> indexes)
		{
			// indexes is in descending order, so its last entry is the lowest item and its first
			// the highest. The selection starts at the lowest item and covers every item up to the
			// highest, adding 2 characters each for "; ". Example: [1,0] in "Ann; Bob" gives start
			// 0 and length (3+2)+(3+2)=10.
			if (indexes != null && 0 < indexes.Count)
			{
				int min = indexes[indexes.Count - 1];
				int max = indexes[0];
				int length = 0;
				for (int i = min; i <= max; i++)
				{
					// 受信者のテキストポジション幅を加算して選択幅を求める
					length += (Recipients[recpNo][i].TextLength + 2);
				}
				textBox.SelectionStart = Recipients[recpNo][min].TextPosition;
				textBox.SelectionLength = length;
				textBox.Invalidate();
			}
		}

		#endregion Utils

		#endregion Initialize
	}
}
