/*
 * Implements ribbon command handlers and helpers for an Outlook add-in: showing the address book
 * and its options, expanding or undoing templates on the current item, checking template names and
 * passwords against configured rules, remembering the attachment save folder, resolving folder
 * accounts and picking an attachment. The ribbon handlers first pass a licence check, then use
 * getCurrentItem to resolve the item from the active explorer or inspector (chosen by the
 * control's Tag), then act on it. Exceptions are logged and not rethrown. Outlook COM objects
 * fetched here are released in finally blocks, and the persistent options are read from and
 * written to localSettings and globalSettings.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Core;
using Sealed;
using SsOutlook;
using EvriLio.Accessor;
using EvriLio.Forms.Addrbook;
using EvriLio.Forms.Attacher;
using EvriLio.Settings.Addrbook.Local;
using EvriLio.Logic.Addrbook;
using EvriLio.Logic.Attacher;
using Exception = System.Exception;

namespace EvriLio
{
    public partial class BizLogic : LicensedAddinLogic
    {
        /// <summary>
        /// Re-parents srcNode under destNode by removing it from its current AbMembersNode parent
        /// and then adding it, so it ends up under destNode alone. Nothing happens when destNode is
        /// null. A failure is only logged as a warning, so if Add throws after Remove, the node is
        /// left detached.
        /// </summary>
        private void onMovedFolder(AbMembersNode destNode, AbMembersNode srcNode)
        {
            AbMembersNode fromParentNode = srcNode.Parent as AbMembersNode;

            if (destNode != null)
            {
                try
                {
                    if (fromParentNode != null)
                    {
                        fromParentNode.Nodes.Remove(srcNode);
                    }

                    destNode.Nodes.Add(srcNode);

                    // Resets the node's icon once it sits in its new position.
                    srcNode.setIconImage();
                }
                catch (Exception ex)
                {
                    WarningLog("Failed to move folder :" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Only fax entries are refused as recipients; every other property yields true. prop must
        /// not be null.
        /// </summary>
        public static bool EnableRecipient(AbTreeNodeProperty prop)
        {
            if (prop.IsFax)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Opens the address book options dialog seeded with the stored option, using the licence
        /// run type. Only on OK is a new SecAddrbookOption built from the dialog's LOption and
        /// written to disk. Cancel leaves the settings untouched.
        /// </summary>
        public virtual void actionOptionAddrbook(object sender)
        {
            try
            {
                LicenseInfo info = CheckLicense();
                FormAddrbookOptions f = new FormAddrbookOptions(this, info.RunType, localSettings.Data.AddrbookOption);
                if (f.ShowDialog() == DialogResult.OK)
                {
                    localSettings.Data.AddrbookOption = new SecAddrbookOption(f.LOption);
                    localSettings.Write();
                }
            }
            catch (Exception e)
            {
                ErrorLog(e.Message);
            }
        }

        /// <summary>
        /// Runs only when CheckLicenseGuard returns non-null for the address book licence and the
        /// sender is a ribbon control. Any other sender does nothing.
        /// </summary>
        public virtual void actionShowAddrbook(object sender)
        {
            try
            {
                if (CheckLicenseGuard(ELicenseType.etAddrbook) != null)
                {
                    IRibbonControl control = sender as IRibbonControl;
                    if (control != null)
                    {
                        // Any Tag other than "Explorer", null included, is treated as an inspector
                        // window.
                        bool is_inspect = control.Tag != "Explorer";
                        EAddrbookInspectorMode mode = BizLogic.EAddrbookInspectorMode.ELM_NORMAL;
                        // Meeting mode is chosen either by the Tag or by the calendar and task
                        // button Ids. For example, Tag "Explorer" with Id "btnTaskAddrbook" gives
                        // is_inspect false and mode ELM_MEETINGITEM.
                        if (control.Tag == "Meeting" || control.Tag == "Appointment")
                        {
                            mode = BizLogic.EAddrbookInspectorMode.ELM_MEETINGITEM;
                        }
                        else if (control.Id == "btnCalenderAddrbook" || control.Id == "btnTaskAddrbook")
                        {
                            mode = BizLogic.EAddrbookInspectorMode.ELM_MEETINGITEM;
                        }

                        // May be null when no explorer or inspector item can be resolved; it is
                        // passed on as is.
                        ItemPropertyAccessor item_wrapper = getCurrentItem(control);

                        ShowAddressbook(is_inspect, item_wrapper, mode);
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLog(e.Message);
            }
        }

        /// <summary>
        /// Routes by the same Tag test as actionShowAddrbook, so the window type and the item
        /// source always agree.
        /// </summary>
        private ItemPropertyAccessor getCurrentItem(IRibbonControl control)
        {
            if (control.Tag == "Explorer")
            {
                return getExplorerCurrentItem();
            }

            return getInspectorCurrentItem();
        }

        /// <summary>
        /// Returns the inline item accessor of the wrapper registered for the active explorer. The
        /// result is null when there is no explorer, no registered wrapper, or any exception. The
        /// accessor comes from the wrapper, so it stays usable after the Explorer COM reference is
        /// released below.
        /// </summary>
        private ItemPropertyAccessor getExplorerCurrentItem()
        {
            Microsoft.Office.Interop.Outlook.Explorer outlook_explorer = null;
            ItemPropertyAccessor current_item = null;

            try
            {
                outlook_explorer = OutlookApplication.ActiveExplorer();

                if (outlook_explorer != null)
                {
                    ExplorerWrapper explorer_wrapper = ExplorersManager.Find(outlook_explorer) as ExplorerWrapper;

                    if (explorer_wrapper != null)
                    {
                        current_item = explorer_wrapper.ActiveInlineAccessor;
                    }
                }
            }
            catch
            {
                current_item = null;
            }
            finally
            {
                if (outlook_explorer != null)
                {
                    // outlookオブジェクトの解放は必須
                    ReleaseComObject(outlook_explorer, false);
                }
            }

            return current_item;
        }

        /// <summary>
        /// Inspector counterpart of getExplorerCurrentItem: it finds the wrapper for the active
        /// inspector and returns its current item accessor, or null on any miss or exception.
        /// </summary>
        private ItemPropertyAccessor getInspectorCurrentItem()
        {
            Microsoft.Office.Interop.Outlook.Inspector outlook_inspector = null;
            ItemPropertyAccessor current_item = null;

            try
            {
                outlook_inspector = OutlookApplication.ActiveInspector();

                if (outlook_inspector != null)
                {
                    InspectorWrapper inspector_wrapper = InspectorsManager.Find(outlook_inspector) as InspectorWrapper;

                    if (inspector_wrapper != null)
                    {
                        current_item = inspector_wrapper.CurrentItemInterface;
                    }
                }
            }
            catch
            {
                current_item = null;
            }
            finally
            {
                if (outlook_inspector != null)
                {
                    // outlookオブジェクトの解放は必須
                    ReleaseComObject(outlook_inspector, false);
                }
            }

            return current_item;
        }

        /// <summary>
        /// Expands the template on the current item. Items whose accessor is not an
        /// ItemInterfaceAccessor, or that have no TemplateExtender, are skipped silently.
        /// </summary>
        public virtual void actionExtendTemplate(object sender)
        {
            try
            {
                //テンプレート展開
                if (CheckLicenseGuard(ELicenseType.etExtendTemplate) != null)
                {
                    IRibbonControl control = sender as IRibbonControl;
                    if (control != null)
                    {
                        ItemInterfaceAccessor item_wrapper = getCurrentItem(control) as ItemInterfaceAccessor;

                        if (item_wrapper != null)
                        {
                            if (item_wrapper.TemplateExtender != null)
                            {
                                item_wrapper.TemplateExtender.ExchangeTemplate(item_wrapper);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLog(e.Message);
            }
        }

        /// <summary>
        /// Undoes a template expansion through the same extender. It is guarded by the same licence
        /// type as actionExtendTemplate.
        /// </summary>
        public virtual void actionBackTemplate(object sender)
        {
            try
            {
                //テンプレートを元に戻す
                if (CheckLicenseGuard(ELicenseType.etExtendTemplate) != null)
                {
                    IRibbonControl control = sender as IRibbonControl;
                    if (control != null)
                    {
                        ItemInterfaceAccessor item_wrapper = getCurrentItem(control) as ItemInterfaceAccessor;

                        if (item_wrapper != null)
                        {
                            if (item_wrapper.TemplateExtender != null)
                            {
                                item_wrapper.TemplateExtender.UndoTemplate(item_wrapper);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLog(e.Message);
            }
        }

        /// <summary>
        /// Accepts a template only when it is non-empty and has no match for the
        /// UnusableTemplateCharacters pattern. Any regex exception also counts as invalid.
        /// </summary>
        public bool checkTemplate(string template)
        {
            if (string.IsNullOrEmpty(template))
            {
                return false;
            }

            //正規表現でチェックする
            try
            {
                if (Regex.IsMatch(template, UnusableTemplateCharacters))
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates a password against the MakingPassword settings and sets msg to a translated
        /// reason only on failure. password must not be null, because Length is read first.
        /// </summary>
        public bool CheckPasswordRule(string password, ref string msg)
        {
            int password_len = password.Length;

            //長さが有効範囲を超えている場合
            if (password_len < globalSettings.Data.MakingPassword.MinCharacters.Value || globalSettings.Data.MakingPassword.MaxCharacters.Value < password_len)
            {
                msg = tr("Invalid password length");
                return false;
            }

            //使う文字リストを組み立てる
            string word = "";

            int count_types = 0;

            bool use_alpha = false;
            bool use_digit = false;
            bool use_symbol = false;

            if (globalSettings.Data.MakingPassword.UseAlphabets.Value)
            {
                word += UsablePasswordAlphabets;

                // The usable set is placed inside brackets as a character class, so a match means
                // the password holds at least one character of that type.
                Regex regAlpha = new Regex(string.Format("[{0}]", UsablePasswordAlphabets));
                if (regAlpha.IsMatch(password))
                {
                    count_types++;
                    use_alpha = true;
                }
            }

            if (globalSettings.Data.MakingPassword.UseDigits.Value)
            {
                word += UsablePasswordDigits;

                Regex regDigit = new Regex(string.Format("[{0}]", UsablePasswordDigits));
                if (regDigit.IsMatch(password))
                {
                    count_types++;
                    use_digit = true;
                }
            }

            if (globalSettings.Data.MakingPassword.UseSymbols.Value)
            {
                word += UsablePasswordSymbols;

                Regex regSymbol = new Regex(string.Format("[{0}]", UsablePasswordSymbols));
                if (regSymbol.IsMatch(password))
                {
                    count_types++;
                    use_symbol = true;
                }
            }

            // Fails when all three character types are disabled, even if the length is in range.
            if (string.IsNullOrEmpty(word))
            {
                msg = tr("No character types selected");
                return false;
            }

            //指定以外の文字を使ってたらダメ
            foreach (char c in password)
            {
                // Every character must appear in one of the enabled sets. With only alphabets
                // enabled, "abc1" fails at '1'.
                if (word.IndexOf(c) < 0)
                {
                    msg = tr("Invalid password text");
                    return false;
                }
            }

            //複数の種類の文字を混ぜている事を確認
            if (globalSettings.Data.MakingPassword.NeedMixed.Value)
            {
                // Each enabled type must appear at least once. With alphabets and digits enabled,
                // "abcdefgh" fails because use_digit stays false.
                if ((globalSettings.Data.MakingPassword.UseAlphabets.Value && !use_alpha) ||
                    (globalSettings.Data.MakingPassword.UseDigits.Value && !use_digit) ||
                    (globalSettings.Data.MakingPassword.UseSymbols.Value && !use_symbol))
                {
                    msg = tr("Need mixed character types");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the stored attachment save folder, or the user's My Documents folder when the
        /// stored value is null or empty or when the settings or their Data are null.
        /// </summary>
        public string getDefaultPreviousFolder()
        {
            string path = null;

            path = localSettings?.Data?.AttacherOption.AttachSaveFolder;
            if (string.IsNullOrEmpty(path))
            {
                path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            }

            return path;
        }

        /// <summary>
        /// Changes the in-memory setting only; no Write call is made here.
        /// </summary>
        public void setDefaultPreviousFolder(string path)
        {
            localSettings.Data.AttacherOption.AttachSaveFolder = path;
        }

        /// <summary>
        /// Resolves the account that owns the folder's store by StoreID and builds FolderProperties
        /// for it. The result is null if the folder, its store or the account lookup is null.
        /// account_information is overwritten with the lookup result, which may be null, but is
        /// left unchanged when the folder or the store is null.
        /// </summary>
        internal FolderProperties GetCurrentFolderProperties(MAPIFolder current_folder, ref AccountInformation account_information)
        {
            FolderProperties target_folder = null;
            Store store = null;
            Store target_store = null;
            Account target_account = null;

            try
            {
                if (current_folder != null)
                {
                    store = current_folder.Store;

                    if (store != null)
                    {
                        account_information = AccountList.GetAccountForStore(store.StoreID);

                        if (account_information != null)
                        {
                            target_folder = new FolderProperties(this, account_information);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog("Failed to set previous folder" + ex.Message);
            }
            finally
            {
                if (target_account != null)
                {
                    ReleaseComObject(target_account);
                }

                if (target_store != null)
                {
                    ReleaseComObject(target_store);
                }

                // The Store taken from current_folder is released whether or not the lookup
                // succeeded.
                if (store != null)
                {
                    ReleaseComObject(store);
                }
            }

            return target_folder;
        }

        /// <summary>
        /// Drops the leading backslashes and the first path segment, returning the rest from its
        /// leading backslash. For "\\Mailbox\Inbox\Sub", first_backslash is 2 at 'M',
        /// second_backslash stops at index 9, and the result is "\Inbox\Sub". A path with no
        /// further backslash returns "". full_path must contain a character other than a backslash;
        /// otherwise the start index passes the end and Substring throws.
        /// </summary>
        internal string getDisplayFolderPath(string full_path)
        {
            // 残りの区切り文字(\)を探します。
            int first_backslash = 0;
            for (; first_backslash < full_path.Length; first_backslash++)
            {
                if (full_path[first_backslash] != '\\')
                {
                    break;
                }
            }

            int second_backslash = first_backslash + 1;
            for (; second_backslash < full_path.Length; second_backslash++)
            {
                if (full_path[second_backslash] == '\\')
                {
                    break;
                }
            }

            return full_path.Substring(second_backslash);
        }

        /// <summary>
        /// Returns a zero-based attachment index, or -1 when there are no attachments or the choice
        /// dialog is cancelled. A single attachment is picked without any UI. With several, the one
        /// selected in the active window is used, and the dialog is shown only if none is found.
        /// </summary>
        internal int selectAttachmentIndex(ItemInterfaceAccessor item_wrapper)
        {
            int selected_index = -1;

            if (item_wrapper.AttachFiles == null || item_wrapper.AttachFiles.Count < 1)
            {
                return -1;
            }

            if (item_wrapper.AttachFiles.Count == 1)
            {
                selected_index = 0;
            }
            else
            {
                selected_index = getSelectedAttachmentIndex(item_wrapper);

                if (selected_index < 0)
                {
                    FormOpenAttachments form = new FormOpenAttachments(this, item_wrapper.AttachFiles);
                    form.Text = tr("Save and open attachments");
                    if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        selected_index = form.SelectedIndex;
                    }
                }
            }

            return selected_index;
        }

        /// <summary>
        /// Reads the attachment selection of the active window late-bound through dynamic. It
        /// converts the first selected attachment's 1-based Index to a zero-based index, then
        /// confirms that index against the first item selected in the current explorer. It returns
        /// -1 when there is no window, no selection, no explorer wrapper, or no matching attachment
        /// on a MailItem.
        /// </summary>
        private int getSelectedAttachmentIndex(ItemInterfaceAccessor item_wrapper)
        {
            int selected_index = -1;
            Microsoft.Office.Interop.Outlook.Attachment selected_attach = null;
            Microsoft.Office.Interop.Outlook.Selection selected_items = null;
            object selected_item = null;
            dynamic active_window = null;
            dynamic selection = null;
            try
            {
                active_window = OutlookApplication.ActiveWindow();
                if (active_window == null)
                {
                    return -1;
                }

                selection = active_window.AttachmentSelection();
                if (selection == null)
                {
                    return -1;
                }

                // Starts at 0 so that an empty attachment selection still checks whether
                // attachment 1 exists on the selected mail.
                selected_index = 0;

                if (0 < selection.count)
                {
                    // Outlook collections are 1-based, so [1] is the first selected attachment.
                    // Index 3 becomes selected_index 2.
                    selected_attach = selection[1];
                    selected_index = selected_attach.Index - 1;
                }

                if (0 <= selected_index)
                {
                    bool found = false;

                    ExplorerWrapper ew = CurrentExplorer as ExplorerWrapper;
                    if (ew == null)
                    {
                        return -1;
                    }

                    selected_items = ew.Explorer.Selection;

                    if (selected_items != null && 0 < selected_items.Count)
                    {
                        selected_item = selected_items[1];

                        Microsoft.Office.Interop.Outlook.MailItem item = selected_item as Microsoft.Office.Interop.Outlook.MailItem;
                        if (item != null)
                        {
                            foreach (Microsoft.Office.Interop.Outlook.Attachment attach in item.Attachments)
                            {
                                try
                                {
                                    // Compares against the 1-based Index again. For selected_index
                                    // 2, a match needs an attachment with Index 3.
                                    if (attach.Index == selected_index + 1)
                                    {
                                        found = true;
                                        break;
                                    }
                                }
                                finally
                                {
                                    // The finally block also runs on break, so the matched
                                    // attachment is released as well.
                                    ReleaseComObject(attach);
                                }
                            }
                        }
                    }

                    // A non-mail selection, an empty explorer selection or an index that is absent
                    // all reset the result to -1.
                    if (!found)
                    {
                        selected_index = -1;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog(ex.Message);
            }
            finally
            {
                // Releases every COM object obtained above, including the dynamic window and
                // selection, which are cast to object for the call.
                if (selected_attach != null)
                {
                    ReleaseComObject(selected_attach);
                }

                if (selected_items != null)
                {
                    ReleaseComObject(selected_items);
                }

                if (selected_item != null)
                {
                    ReleaseComObject(selected_item);
                }

                if (selection != null)
                {
                    ReleaseComObject((object)selection);
                }

                if (active_window != null)
                {
                    ReleaseComObject((object)active_window);
                }
            }

            return selected_index;
        }

        /// <summary>
        /// Shows the attach dialog for the item's licence run type and, on OK with at least one
        /// file chosen, hands the file list and the combined name to attachFileList. The form is
        /// disposed when the using block ends.
        /// </summary>
        internal void attachFiles(ItemInterfaceAccessor item_wrapper)
        {
            try
            {
                LicenseInfo info = item_wrapper.CheckLicense();

                using (FormAttachFiles form = new FormAttachFiles(this, info.RunType, globalSettings.Locked, localSettings.Data.AttacherOption, true, null))
                {
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        // Holding Ctrl when the dialog returns OK switches attachFileList into its
                        // convert mode.
                        bool action_convert = ((Control.ModifierKeys & Keys.Control) == Keys.Control);

                        string combine_name = form.FileName;

                        if (0 < form.FileNames.Count)
                        {
                            attachFileList(item_wrapper, action_convert, combine_name, form.FileNames);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog(ex.Message);
            }
        }
    }
}
