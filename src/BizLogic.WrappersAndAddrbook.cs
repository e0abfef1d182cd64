/*
 * Supplies the add-in's Outlook wrappers and runs the business address book. Factory overrides
 * build explorer, inspector and item accessor objects with this BizLogic as their owner. Two
 * lookups return an accessor only when it is bound to the very item reference asked about.
 * Explorer events open a file drop window for inline replies, and the address book opens either as
 * a reused modeless window per mode or as a modal dialog per call. The drop window and the two
 * modeless address books are each held in a field that a FormClosed handler clears. Address
 * entries and folders are copied, moved or deleted by dispatching on entry type, and failures are
 * logged and reported as false.
 */
using System;
using Microsoft.Office.Interop.Outlook;
using Outlook = Microsoft.Office.Interop.Outlook;
using SsOutlook;
using Sealed;
using System.Windows.Forms;
using EvriLio.Accessor;
using EvriLio.Forms.Attacher;
using Exception = System.Exception;

namespace EvriLio
{
    public partial class BizLogic
    {
        /// <summary>
        /// Create item interface accessor
        /// </summary>
        /// <param name="item">Microsoft.Office.Interop.Outlook.MailItem or
        /// Microsoft.Office.Interop.Outlook.AppointmentItem or Microsoft.Office.Interop.Outlook.MeetingItem</param>
        /// <param name="is_inline">Mail is inline mail or not.</param>
        /// <param name="release_on_close">If true, release item on accessor Close() method.</param>
        /// <param name="inspector_child">From inspector or not.</param>
        /// <param name="manage_reply">If true, the methods of this class manage the reply data.
        /// If false, the controller must supply the reply data.</param>
        /// <param name="manage_attachments">If true, the methods of this class manage the attachment data.
        /// If false, the controller must supply the attachment data.</param>
        public override SsOutlook.ItemEventAccessor CreateManagingAccessor(
                                                                    object item,
                                                                    bool is_inline,
                                                                    bool release_on_close,
                                                                    bool inspector_child,
                                                                    bool manage_reply,
                                                                    bool manage_attachments)
        {
            // All six flags go to the accessor unchanged, and this BizLogic is passed in as its
            // owner.
            return new ItemInterfaceAccessor(this, item, is_inline, release_on_close, inspector_child, manage_reply, manage_attachments);
        }

        /// <summary>
        /// Explorer のアクセスラッパーを生成する。
        /// </summary>
        /// <param name="explorer">Microsoft.Office.Interop.Outlook.Explorer</param>
        /// <returns>SsOutlook.ExplorerWrapper</returns>
        public override SsOutlook.ExplorerWrapper CreateExplorerWrapper(Outlook.Explorer explorer)
        {
            // The wrapper receives this BizLogic so its explorer events can call back into the On*
            // handlers below.
            return new ExplorerWrapper(this, explorer);
        }

        /// <summary>
        /// Explorer のアイテム アクセサを返す。
        /// </summary>
        /// <param name="explorer">explorer :Microsoft.Office.Interop.Outlook.Explorer</param>
        /// <param name="item">Microsoft.Office.Interop.Outlook.MailItem or
        /// Microsoft.Office.Interop.Outlook.AppointmentItem or Microsoft.Office.Interop.Outlook.MeetingItem</param>
        /// <returns>EvriLio.Accessor.ItemInterfaceAccessor</returns>
        internal ItemInterfaceAccessor FindExplorerItemAccessor(Outlook.Explorer explorer, object item)
        {
            // The as casts and ?. let a missing wrapper, or a wrapper or accessor of another type,
            // fall through to null instead of throwing.
            ExplorerWrapper wexplorer = ExplorersManager.Find(explorer) as ExplorerWrapper;
            ItemInterfaceAccessor proper = wexplorer?.GetCurrentAccessor() as ItemInterfaceAccessor;
            // Both sides are typed object, so == compares references. The accessor is returned
            // only if it holds the same object instance passed in, not just an equal item.
            if (proper != null && proper.OutlookItem == item)
            {
                return proper;
            }

            return null;
        }

        /// <summary>
        /// Outlook のエクスプローラのアクティベーションイベント。
        /// </summary>
        /// <param name="wexplorer">wexplorer :EvriLio.ExplorerWrapper</param>
        public virtual void OnExplorerActivate(ExplorerWrapper wexplorer)
        {
            // Runs on every activation, so the enabled state is checked again each time the
            // explorer gains focus.
            CheckAddinEnabled();
        }

        /// <summary>
        /// This hook and the next three have empty bodies here. They are virtual, so a derived
        /// class can react to these explorer events.
        /// </summary>
        public virtual void OnExplorerSelectionChange(ExplorerWrapper wexplorer)
        {
        }

        public virtual void OnExplorerCurrentFolderChange(ExplorerWrapper wexplorer, Outlook.MAPIFolder folder)
        {
        }

        public virtual void OnExplorerAttachmentSelectionChange(ExplorerWrapper wexplorer)
        {

        }

        /// <summary>
        /// This event occurs when new mail is edited for reply / forward.
        /// </summary>
        /// <param name="wexplorer">wexplorer :EvriLio.ExplorerWrapper</param>
        /// <param name="accessor">accessor :SsOutlook.ItemEventAccessor</param>
        public virtual void OnExplorerInlineResponse(ExplorerWrapper wexplorer, SsOutlook.ItemEventAccessor accessor)
        {
            // if use drop window
            if (localSettings.Data.AttacherOption.UseDropTargetWindow)
            {
                // Accessors of any other type get no drop window.
                ItemInterfaceAccessor pacc = accessor as ItemInterfaceAccessor;
                if (pacc != null)
                {
                    // A null attachment property means there are no attachment settings for this
                    // item, so nothing is shown.
                    CryptAttachProperty pty = pacc.AttachmentProperty;
                    if (pty != null)
                    {
                        // use window only when explicitly you want to confirm and 
                        // you use compression or encryption of the attachment file
                        if (pty.ConfirmEverytime || pty.ArchiveType != EArchiveType.None)
                        {
                            // The license run type is read before each new window and passed to
                            // the form.
                            LicenseInfo info = CheckLicense();
                            // Only one drop window is tracked. Opening a new one closes the
                            // previous form first, whose FormClosed clears the reference.
                            FormDropFiles?.Close();
                            // The form gets this BizLogic, the global locked flag, the attacher
                            // options and the item accessor, so it acts on the reply being edited.
                            FormDropFiles = new FormDropFiles(this, info.RunType, globalSettings.Locked, localSettings.Data.AttacherOption, pacc);
                            // Without this handler the field would keep pointing at a closed form,
                            // and the next ?.Close() would act on it.
                            FormDropFiles.FormClosed += new System.Windows.Forms.FormClosedEventHandler(FormDropFilesClosed);
                            FormDropFiles.Show();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Clears the field whenever a drop window closes, whether the user closed it or the code
        /// did. The sender is not checked, because only one drop window is held at a time.
        /// </summary>
        void FormDropFilesClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            if (FormDropFiles != null)
            {
                FormDropFiles = null;
            }
        }

        /// <summary>
        /// This event occurs when the action of inline was finished.
        /// </summary>
        /// <param name="wexplorer">wexplorer :EvriLio.ExplorerWrapper</param>
        public virtual void OnExplorerInlineResponseClose(ExplorerWrapper wexplorer)
        {
            // Close raises FormClosed, which already clears the field through FormDropFilesClosed.
            // Setting it to null here as well leaves it cleared either way.
            if (FormDropFiles != null)
            {
                FormDropFiles.Close();
                FormDropFiles = null;
            }
        }

        /// <summary>
        /// Inspectors のアクセスラッパーを生成する。
        /// </summary>
        /// <param name="inspectors">inspectors :Microsoft.Office.Interop.Outlook.Inspectors</param>
        /// <returns>SsOutlook.InspectorsWrapper</returns>
        public override SsOutlook.InspectorsWrapper CreateInspectorsWrapper(Outlook.Inspectors inspectors)
        {
            // Same pattern as CreateExplorerWrapper: the wrapper keeps this BizLogic for its
            // callbacks.
            return new InspectorsWrapper(this, inspectors);
        }

        /// <summary>
        /// Inspector のアクセスラッパーを生成する。
        /// </summary>
        /// <param name="inspector">Microsoft.Office.Interop.Outlook.Inspector</param>
        /// <returns>SsOutlook.InspectorWrapper</returns>
        public override SsOutlook.InspectorWrapper CreateInspectorWrapper(Outlook.Inspector inspector)
        {
            // Each Outlook inspector gets its own wrapper, with this BizLogic as owner.
            return new InspectorWrapper(this, inspector);
        }

        /// <summary>
        /// インスペクタのアイテム アクセサを返す。
        /// </summary>
        /// <param name="inspector">inspector :Microsoft.Office.Interop.Outlook.Inspector</param>
        /// <param name="item">Microsoft.Office.Interop.Outlook.MailItem or
        /// Microsoft.Office.Interop.Outlook.AppointmentItem or Microsoft.Office.Interop.Outlook.MeetingItem</param>
        /// <returns>EvriLio.Accessor.ItemInterfaceAccessor</returns>
        internal ItemInterfaceAccessor FindInspectorItemAccessor(Outlook.Inspector inspector, object item)
        {
            // As in FindExplorerItemAccessor, the match is by reference against the wrapper's
            // current accessor. A wrapper of another type, or a missing one, yields null.
            InspectorWrapper winspector = InspectorsManager.Find(inspector) as InspectorWrapper;
            if (winspector != null && winspector.CurrentItemInterface?.OutlookItem == item)
            {
                return winspector.CurrentItemInterface;
            }

            return null;
        }
        /// <summary>
        /// Empty virtual hook for attachment selection changes in an inspector.
        /// </summary>
        public virtual void OnInspectorAttachmentSelectionChange(InspectorWrapper winspector)
        {
        }

        #region Addressbook
        /// <summary>
        /// ビジネスアドレス帳を表示する。
        /// </summary>
        /// <param name="inspector_menu">インスペクタ用メニューの場合、メンバの追加が有効になる。</param>
        public void ShowAddressbook(bool inspector_menu, SsOutlook.ItemPropertyAccessor item, EvriLio.BizLogic.EAddrbookInspectorMode mode)
        {
            // The license is checked on every call, and its run type is handed to any form created
            // here.
            LicenseInfo info = CheckLicense();
            Form form = null;
            // From the explorer, one modeless window per mode is kept and reused. ELM_NORMAL uses
            // the mail field, and any other mode uses the meeting field. A reused window keeps the
            // item and mode it was created with, so the arguments of later calls do not reach it.
            if (!inspector_menu)
            {
                if (mode == EAddrbookInspectorMode.ELM_NORMAL)
                {
                    if (ExplorerAddressbookForMail == null)
                    {
                        ExplorerAddressbookForMail = new Forms.Addrbook.FormBizAddrbook(this, info.RunType, localSettings, item, mode);
                        // AddrbookFormClosed clears this field, so the next call builds a new
                        // window instead of showing a closed one.
                        ExplorerAddressbookForMail.FormClosed += new FormClosedEventHandler(AddrbookFormClosed);
                    }
                    form = ExplorerAddressbookForMail;
                }
                else
                {
                    if (ExplorerAddressbookForMeeting == null)
                    {
                        ExplorerAddressbookForMeeting = new Forms.Addrbook.FormBizAddrbook(this, info.RunType, localSettings, item, mode);
                        ExplorerAddressbookForMeeting.FormClosed += new FormClosedEventHandler(AddrbookFormClosed);
                    }
                    form = ExplorerAddressbookForMeeting;
                }
                // Show alone would not bring an already open window to the front, so Activate
                // follows it.
                form.Show();
                form.Activate();
            }
            else
            {
                // From an inspector, a new modal window is built on every call. ShowDialog blocks
                // until the user closes it.
                form = new Forms.Addrbook.FormBizAddrbook(this, info.RunType, localSettings, item, mode);
                form.ShowDialog();
                // A form shown with ShowDialog is not disposed when it closes, so it is disposed
                // here.
                form.Dispose();
            }
        }

        /// <summary>
        /// form was closed.
        /// </summary>
        void AddrbookFormClosed(object sender, FormClosedEventArgs e)
        {
            // The field to clear is chosen by the form's Mode, following the same split as
            // ShowAddressbook: ELM_NORMAL clears the mail window, and every other mode clears the
            // meeting window.
            Forms.Addrbook.FormBizAddrbook form = sender as Forms.Addrbook.FormBizAddrbook;
            if (form != null)
            {
                if (form.Mode == EAddrbookInspectorMode.ELM_NORMAL)
                {
                    ExplorerAddressbookForMail = null;
                }
                else
                {
                    ExplorerAddressbookForMeeting = null;
                }
            }
        }

        internal global::Microsoft.Office.Interop.Outlook.AddressList FindFolderAddressList(global::Microsoft.Office.Interop.Outlook.MAPIFolder folder)
        {
            // A null folder returns null without calling AddressListManager.
            if (folder == null) return null;
            return AddressListManager.GetAddressList(folder);
        }

        /// <summary>
        /// Rebuid address structure
        /// </summary>
        public void RebuildAddressbookStructure()
        {
        }

        /// <summary>
        /// Move properties
        /// </summary>
        /// <param name="is_move">true: move, false: copy</param>
        /// <param name="node">parent node</param>
        /// <param name="prop">target node</param>
        public bool MoveAddrbookProperty(Boolean is_move, EvriLio.Logic.Addrbook.AbMembersNode node, EvriLio.Logic.Addrbook.AbTreeNodeProperty prop)
        {
            // Dispatch order: an Exchange user is copied as a contact, and an Exchange group as a
            // distribution list, both even when is_move is true. Next a local distribution list is
            // moved or copied, and anything else is treated as a contact and moved or copied. For
            // example, is_move=true with an Exchange user entry ends in ExchangeItemCopyFunction.
            Boolean result = false;
            try
            {
                if (SsOutlook.Globals.IsExchangeAddressEntry(prop.AddressEntryUserType))
                {
                    result = ExchangeItemCopyFunction(node, prop);
                }
                else if (SsOutlook.Globals.IsExchangeDistributionList(prop.AddressEntryUserType))
                {
                    result = ExchangeGroupCopyFunction(node, prop);
                }
                else if (prop.IsDistributionList)
                {
                    if (is_move)
                    {
                        result = GroupMoveFunction(node, prop);
                    }
                    else
                    {
                        result = GroupCopyFunction(node, prop);
                    }
                }
                else if (is_move)
                {
                    result = ItemMoveFunction(node, prop);
                }
                else
                {
                    result = ItemCopyFunction(node, prop);
                }

                if (result)
                {
                    // The node's member count goes up by one only when the helper reports success,
                    // so a false result leaves the count unchanged.
                    node.TotalMemberCount++;
                }
            }
            catch (Exception e)
            {
                // Only logged here, with no message box, so callers see just the false result.
                ErrorLog(e.Message, "MoveAddrbookProperty");
            }

            return result;
        }

        internal void DropAddrbookProperties(bool is_move, EvriLio.Logic.Addrbook.AbMembersNode abNode, EvriLio.BizLogic.MembersDragDrop data)
        {
            try
            {
                // A null target node makes the whole drop a no-op.
                if (abNode != null)
                {
                    // A new checker is made for each drop, so ids seen in one drop do not affect
                    // the next. A property is handled only when dup.Add(prop.Id) returns true.
                    Seal.Collection.DuplicateChecker dup = new Seal.Collection.DuplicateChecker();

                    foreach (EvriLio.Logic.Addrbook.AbTreeNodeProperty prop in data.Properties)
                    {
                        if (dup.Add(prop.Id))
                        {
                            // The bool result is ignored, because each helper logs its own
                            // failure. One failed entry does not stop the others.
                            MoveAddrbookProperty(is_move, abNode, prop);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An exception here ends the loop, so the remaining properties are skipped, and
                // the user is also shown the message.
                ErrorLog(e.Message, "DropAddrbookProperties");
                MessageBox.Show(e.Message, tr("Error"), MessageBoxButtons.OK);
            }
        }
        /// <summary>
        /// Exchange用通常アドレス コピー関数
        /// </summary>
        /// <param name="node">nodeを貼り付けるtreeノード</param>
        /// <param name="prop">nodeを貼り付けるtreeノードにbingingされているアドレスエントリプロパティ</param>
        /// <returns>成功した場合true</returns>
        private bool ExchangeItemCopyFunction(EvriLio.Logic.Addrbook.AbMembersNode node, EvriLio.Logic.Addrbook.AbTreeNodeProperty prop)
        {
            // Every copy and move helper returns false at once when the target node, its folder or
            // the property is null.
            if (node == null || node.Folder == null || prop == null) return false;

            try
            {
                // copy contact item
                ContactItem cItem = node.Folder.Items.Add() as ContactItem;
                // Items.Add() with no type creates the folder's default item type. If that is not
                // a ContactItem, the as cast gives null, and the first assignment throws. The
                // catch below then logs it and returns false.
                cItem.Email1Address = prop.Mail;
                cItem.Email1DisplayName = prop.Name;
                cItem.FullName = prop.Name;
                cItem.CompanyName = prop.Company;
                cItem.Department = prop.Department;
                cItem.Body = prop.Note;
                cItem.NickName = prop.NickName;
                cItem.BusinessTelephoneNumber = prop.CompanyPhone;
                cItem.HomeTelephoneNumber = prop.HomePhone;
                cItem.MobileTelephoneNumber = prop.MobilePhone;
                cItem.BusinessFaxNumber = prop.CompanyFaxNumber;
                // The contact is written to the target folder only here. If a setter above throws,
                // Save is skipped and the method returns false.
                cItem.Save();
            }
            catch (Exception e)
            {
                ErrorLog("Failed to copy exchange contact item :" + e.Message, "ExchangeItemCopyFunction");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Exchange用グループメール アドレス コピー関数
        /// </summary>
        /// <param name="node">nodeを貼り付けるtreeノード</param>
        /// <param name="prop">nodeを貼り付けるtreeノードにbingingされているアドレスエントリプロパティ</param>
        /// <returns>成功した場合true</returns>
        private bool ExchangeGroupCopyFunction(EvriLio.Logic.Addrbook.AbMembersNode node, EvriLio.Logic.Addrbook.AbTreeNodeProperty prop)
        {
            // Same guard as the other copy helpers.
            if (node == null || node.Folder == null || prop == null) return false;

            Boolean bSessionStatus = true;
            DistListItem dItem = null;

            try
            {
                // When the property has no AddressEntry, nothing is created and the method still
                // returns true.
                Outlook.AddressEntry abEntry = prop.AddressEntry;

                if (abEntry != null)
                {
                    // copy distribution list item
                    dItem = node.Folder.Items.Add(OlItemType.olDistributionListItem);
                    // The new list takes the source entry's Name as its DLName.
                    dItem.DLName = abEntry.Name;

                    if (abEntry.Members != null)
                    {
                        foreach (Outlook.AddressEntry entry in abEntry.Members)
                        {
                            // Each member is added under its display name. When the name is null
                            // or empty, its address is used instead. For example, a member with
                            // Name "" and Address "a@b" is created as recipient "a@b".
                            string address = entry.Name;
                            if (string.IsNullOrEmpty(address))
                            {
                                address = entry.Address;
                            }

                            Outlook.Recipient rcp = null;
                            try
                            {
                                // The recipient's AddressEntry is set to the source member after
                                // creation, so the new list member is tied to that entry and not
                                // only to the text used to create it.
                                rcp = OutlookSession.CreateRecipient(address);
                                rcp.AddressEntry = entry;
                                dItem.AddMember(rcp);
                            }
                            finally
                            {
                                // Each recipient is released in finally, so it is freed even when
                                // AddMember throws.
                                if (rcp != null)
                                    ReleaseComObject(rcp);
                            }
                        }
                    }

                    // Save runs once, after every member has been added. An exception partway
                    // through skips it, and the unsaved list is still released below.
                    dItem.Save();
                }
            }
            catch (Exception e)
            {
                ErrorLog("Failed to copy exchange group :" + e.Message, "ExchangeGroupCopyFunction");
                bSessionStatus = false;
            }
            finally
            {
                // The list item is released whether it was saved or not.
                if (dItem != null)
                    ReleaseComObject(dItem);
            }

            return bSessionStatus;
        }

        /// <summary>
        /// ローカル データファイルの連絡先グループ アドレス 移動関数
        /// </summary>
        /// <param name="node">nodeを貼り付けるtreeノード</param>
        /// <param name="prop">nodeを貼り付けるtreeノードにbingingされているアドレスエントリプロパティ</param>
        /// <returns>成功した場合true</returns>
        private bool GroupMoveFunction(EvriLio.Logic.Addrbook.AbMembersNode node, EvriLio.Logic.Addrbook.AbTreeNodeProperty prop)
        {
            // Same guard as the other copy and move helpers.
            if (node == null || node.Folder == null || prop == null) return false;

            Boolean bSessionStatus = true;
            Outlook.MAPIFolder folder = null;
            try
            {
                if (prop.AddressEntry != null)
                {
                    // move distribution list item
                    folder = prop.GetParentFolder();
                    if (folder != null)
                    {
                        object obj = folder.Items[prop.AddressEntry.Name];
                        // If no item is found for that name, or it is not a DistListItem, nothing
                        // moves and the result stays true.
                        if (obj != null)
                        {
                            DistListItem dItem = obj as DistListItem;
                            if (dItem != null)
                            {
                                dItem.Move(node.Folder);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLog("Failed to move group :" + e.Message, "GroupMoveFunction");
                bSessionStatus = false;
            }
            finally
            {
                // The parent folder obtained from GetParentFolder is released on every path.
                if (folder != null)
                    ReleaseComObject(folder);
            }

            return bSessionStatus;
        }

        /// <summary>
        /// ローカル データファイルの連絡先グループ アドレス コピー関数
        /// </summary>
        /// <param name="node">nodeを貼り付けるtreeノード</param>
        /// <param name="prop">nodeを貼り付けるtreeノードにbingingされているアドレスエントリプロパティ</param>
        /// <returns>成功した場合true</returns>
        private bool GroupCopyFunction(EvriLio.Logic.Addrbook.AbMembersNode node, EvriLio.Logic.Addrbook.AbTreeNodeProperty prop)
        {
            // Builds a new list in the target folder the same way ExchangeGroupCopyFunction does,
            // and the source list is left in place.
            if (node == null || node.Folder == null || prop == null) return false;

            Boolean bSessionStatus = true;
            DistListItem dItem = null;
            try
            {
                // copy distribution list item
                if (prop.AddressEntry != null)
                {
                    dItem = node.Folder.Items.Add(OlItemType.olDistributionListItem);

                    // The copy takes the source entry's Name as its DLName.
                    dItem.DLName = prop.AddressEntry.Name;

                    if (prop.AddressEntry.Members != null)
                    {
                        foreach (Outlook.AddressEntry entry in prop.AddressEntry.Members)
                        {
                            // Name first, then Address when the name is empty, as in the Exchange
                            // group copy.
                            string address = entry.Name;
                            if (string.IsNullOrEmpty(address))
                            {
                                address = entry.Address;
                            }

                            Outlook.Recipient rcp = null;
                            try
                            {
                                rcp = OutlookSession.CreateRecipient(address);
                                rcp.AddressEntry = entry;
                                dItem.AddMember(rcp);
                            }
                            finally
                            {
                                if (rcp != null)
                                    ReleaseComObject(rcp);
                                // Unlike the Exchange version, each enumerated member entry is
                                // also released after use.
                                if (entry != null)
                                    ReleaseComObject(entry);
                            }
                        }
                    }
                    // Saved after all members. A failure before this point returns false without
                    // saving.
                    dItem.Save();
                }
            }
            catch (Exception e)
            {
                ErrorLog("Failed to copy group :" + e.Message, "GroupCopyFunction");
                bSessionStatus = false;
            }
            finally
            {
                // The new list item is released on every path.
                if (dItem != null)
                    ReleaseComObject(dItem);
            }

            return bSessionStatus;
        }

        /// <summary>
        /// ローカル データファイルの連絡先アドレス 移動関数
        /// </summary>
        /// <param name="node">nodeを貼り付けるtreeノード</param>
        /// <param name="prop">nodeを貼り付けるtreeノードにbingingされているアドレスエントリプロパティ</param>
        /// <returns>成功した場合true</returns>
        private bool ItemMoveFunction(EvriLio.Logic.Addrbook.AbMembersNode node, EvriLio.Logic.Addrbook.AbTreeNodeProperty prop)
        {
            // A property without a ContactItem cannot be moved, so it returns false.
            if (node == null || node.Folder == null || prop == null || prop.ContactItem == null) return false;

            Boolean bSessionStatus = true;
            try
            {
                // When the target is the global address list node, the move is skipped and the
                // result stays true. Otherwise the result is true only if Move returns a non-null
                // item.
                if (!(node is EvriLio.Logic.Addrbook.AbGlobalAddrListTreeNode))// transfer to Global Address List is not accept.
                {
                    // move contact item
                    bSessionStatus = (prop.ContactItem.Move(node.Folder) != null);
                }
            }
            catch (Exception e)
            {
                ErrorLog("Failed to move contact item :" + e.Message, "ItemMoveFunction");
                bSessionStatus = false;
            }

            return bSessionStatus;
        }

        /// <summary>
        /// ローカル データファイルの連絡先アドレス コピー関数
        /// </summary>
        /// <param name="node">nodeを貼り付けるtreeノード</param>
        /// <param name="prop">nodeを貼り付けるtreeノードにbingingされているアドレスエントリプロパティ</param>
        /// <returns>成功した場合true</returns>
        private bool ItemCopyFunction(EvriLio.Logic.Addrbook.AbMembersNode node, EvriLio.Logic.Addrbook.AbTreeNodeProperty prop)
        {
            // Same guard as ItemMoveFunction, including a null ContactItem.
            if (node == null || node.Folder == null || prop == null || prop.ContactItem == null) return false;

            Boolean bSessionStatus = true;
            ContactItem cItem = null;
            try
            {
                if (!(node is EvriLio.Logic.Addrbook.AbGlobalAddrListTreeNode))// transfer to Global Address List is not accept.
                {
                    // Copy makes a duplicate in the source folder, and Move then sends that
                    // duplicate to the target. The original stays where it was.
                    cItem = prop.ContactItem.Copy() as ContactItem;
                    cItem.Move(node.Folder);
                }
            }
            catch (Exception e)
            {
                ErrorLog("Failed to copy contact item :" + e.Message, "ItemCopyFunction");
                bSessionStatus = false;
            }
            finally
            {
                // The copy's reference is released on every path. The item returned by Move is not
                // kept.
                if (cItem != null)
                    ReleaseComObject(cItem);
            }

            return bSessionStatus;
        }
        #endregion

        #region node delete
        /// <summary>
        /// Dispatch order for deletion: an Exchange user, then an Exchange group, then a
        /// distribution list, and otherwise a contact. The node is only null-checked and is not
        /// used by the helpers.
        /// </summary>
        internal bool DeleteAddressbookProperty(EvriLio.Logic.Addrbook.AbMembersNode node, EvriLio.Logic.Addrbook.AbTreeNodeProperty prop)
        {
            if (node == null || prop == null) return false;

            Boolean result = false;
            try
            {
                if (SsOutlook.Globals.IsExchangeAddressEntry(prop.AddressEntryUserType))
                {
                    result = DeleteExchangeUser(node, prop);
                }
                else if (SsOutlook.Globals.IsExchangeDistributionList(prop.AddressEntryUserType))
                {
                    result = DeleteExchangeDistributionList(node, prop);
                }
                else if (SsOutlook.Globals.IsDistributionList(prop.AddressEntryUserType))// check first because distribution list has address of exchange
                {
                    result = DeleteDistributionList(node, prop);
                }
                else
                {
                    result = DeleteContact(node, prop);
                }
            }
            catch (Exception e)
            {
                // The helpers catch and report their own errors, so this catch logs only what
                // escapes the type checks.
                ErrorLog(e.Message, "DeleteAddressbookProperty");
            }
            return result;
        }

        /// <summary>
        /// Exchangeサーバの通常アドレスの削除
        /// </summary>
        /// <param name="node">delete node</param>
        /// <param name="prop">delete property</param>
        /// <returns>成功した場合true</returns>
        private Boolean DeleteExchangeUser(EvriLio.Logic.Addrbook.AbMembersNode node, EvriLio.Logic.Addrbook.AbTreeNodeProperty prop)
        {
            // Returns false without a message when the entry is missing or GetExchangeUser returns
            // null, such as for an entry that is not an Exchange user.
            Boolean ret = false;
            Outlook.ExchangeUser o_user = null;
            try
            {
                Outlook.AddressEntry abEntry = prop.AddressEntry;
                if (abEntry != null)
                {
                    o_user = abEntry.GetExchangeUser();
                    if (o_user != null)
                    {
                        o_user.Delete();
                        ret = true;
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLog(e.Message, "DeleteExchangeUser");
                // Unlike the copy helpers, deletion failures are shown to the user as well as
                // logged.
                MessageBox.Show(e.Message, tr("Error"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                ret = false;
            }
            finally
            {
                // The ExchangeUser object is released on every path.
                if (o_user != null)
                    ReleaseComObject(o_user);
            }

            return ret;
        }

        /// <summary>
        /// Exchangeサーバのグループアドレスアドレスの削除
        /// </summary>
        /// <param name="node">delete node</param>
        /// <param name="prop">delete property</param>
        /// <returns>成功した場合true</returns>
        private Boolean DeleteExchangeDistributionList(EvriLio.Logic.Addrbook.AbMembersNode node, EvriLio.Logic.Addrbook.AbTreeNodeProperty prop)
        {
            // Mirrors DeleteExchangeUser, but uses GetExchangeDistributionList. A null result
            // means false without a message.
            Boolean ret = false;
            Outlook.ExchangeDistributionList o_list = null;
            try
            {
                Outlook.AddressEntry abEntry = prop.AddressEntry;
                if (abEntry != null)
                {
                    o_list = abEntry.GetExchangeDistributionList();
                    if (o_list != null)
                    {
                        o_list.Delete();
                        ret = true;
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLog(e.Message, "DeleteExchangeDistributionList");
                MessageBox.Show(e.Message, tr("Error"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// ローカル データファイルのグループアドレスアドレスの削除
        /// </summary>
        /// <param name="node">delete node</param>
        /// <param name="prop">delete property</param>
        /// <returns>成功した場合true</returns>
        private Boolean DeleteDistributionList(EvriLio.Logic.Addrbook.AbMembersNode node, EvriLio.Logic.Addrbook.AbTreeNodeProperty prop)
        {
            Boolean ret = false;
            try
            {
                // A local list is deleted through its AddressEntry, and the entry's COM reference
                // is then released.
                if (prop.AddressEntry != null)
                {
                    prop.AddressEntry.Delete();
                    ReleaseComObject(prop.AddressEntry);
                    ret = true;
                }
            }
            catch (Exception e)
            {
                ErrorLog(e.Message, "DeleteDistributionList");
                MessageBox.Show(e.Message, tr("Error"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// ローカル データファイルの連絡先アドレスの削除
        /// </summary>
        /// <param name="node">delete node</param>
        /// <param name="prop">delete property</param>
        /// <returns>成功した場合true</returns>
        private Boolean DeleteContact(EvriLio.Logic.Addrbook.AbMembersNode node, EvriLio.Logic.Addrbook.AbTreeNodeProperty prop)
        {
            Boolean ret = false;
            try
            {
                // Deletes the contact item itself. With no ContactItem the method returns false
                // silently.
                if (prop.ContactItem != null)
                {
                    prop.ContactItem.Delete();
                    ret = true;
                }
            }
            catch (Exception e)
            {
                ErrorLog(e.Message, "DeleteContact");
                MessageBox.Show(e.Message, tr("Error"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                ret = false;
            }

            return ret;
        }
        #endregion

        #region folder function
        /// <summary>
        /// Copies the source folder into the destination folder and adds a tree node for the copy.
        /// </summary>
        internal void CopyFolder(EvriLio.Logic.Addrbook.AbMembersNode destNode, EvriLio.Logic.Addrbook.AbMembersNode srcNode)
        {
            if (srcNode == null || destNode == null) return;

            var srcFolder = srcNode.Folder;
            var destFolder = destNode.Folder;
            // Nothing happens when either folder is missing or both nodes refer to the same folder
            // by EntryID.
            if (srcFolder == null || destFolder == null || srcFolder.EntryID == destFolder.EntryID) return;

            Outlook.MAPIFolder outFolder = null;
            try
            {
                outFolder = srcFolder.CopyTo(destFolder);
                if (outFolder != null)
                {
                    // The copied folder is marked ShowAsOutlookAB so Outlook lists it as an
                    // address book.
                    outFolder.ShowAsOutlookAB = true;
                }
                // Called even when CopyTo returns null, so onAddedFolder receives the null folder.
                onAddedFolder(outFolder, destNode);
            }
            catch (Exception e)
            {
                // Folder errors are shown to the user but not logged.
                System.Windows.Forms.MessageBox.Show(e.Message, tr("Error"), System.Windows.Forms.MessageBoxButtons.OK);
            }
        }
        /// <summary>
        /// Registers a folder with AddressListManager, then adds a node for it under destNode. The
        /// registration happens outside the try, so an exception from it reaches the caller.
        /// </summary>
        internal void onAddedFolder(Outlook.MAPIFolder new_folder, EvriLio.Logic.Addrbook.AbMembersNode destNode)
        {
            AddressListManager.AddFolder(this, new_folder);
            if (destNode != null)
            {
                try
                {
                    // Builds the node for the new folder. Any failure in this block only logs a
                    // warning, and the folder stays registered.
                    EvriLio.Logic.Addrbook.AbAccountFolderTreeNode nd = new EvriLio.Logic.Addrbook.AbAccountFolderTreeNode(this, new_folder);
                    //increase node
                    if (nd.HasFolders)
                    {
                        // An empty child node is added when the folder has subfolders, so the tree
                        // shows the node as expandable.
                        nd.Nodes.Add(new TreeNode());
                    }
                    destNode.Nodes.Add(nd);
                    // The icon is set after the node is added to the tree.
                    nd.setIconImage();
                }
                catch (System.Exception ex)
                {
                    WarningLog("Failed to add new folder :" + ex.Message, "onAddedFolder");
                }
            }
        }
        /// <summary>
        /// Moves the source folder under the destination folder, then calls onMovedFolder with both
        /// nodes.
        /// </summary>
        internal void MoveFolder(EvriLio.Logic.Addrbook.AbMembersNode destNode, EvriLio.Logic.Addrbook.AbMembersNode srcNode)
        {
            if (srcNode == null || destNode == null) return;

            var srcFolder = srcNode.Folder;
            var destFolder = destNode.Folder;
            // The same guards as CopyFolder: missing folders, or a source and target with the same
            // EntryID, make this a no-op.
            if (srcFolder == null || destFolder == null || srcFolder.EntryID == destFolder.EntryID) return;

            try
            {
                srcFolder.MoveTo(destFolder);
                onMovedFolder(destNode, srcNode);
            }
            catch (Exception e)
            {
                // As in CopyFolder, errors are shown in a message box and not logged.
                System.Windows.Forms.MessageBox.Show(e.Message, tr("Error"), System.Windows.Forms.MessageBoxButtons.OK);
            }
        }

        #endregion
    }
}
