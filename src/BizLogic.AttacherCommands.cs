/*
 * Ribbon command handlers for the add-in's attachment features. Five settings commands check the
 * license and open a dialog that gets the global section, the global Locked flag and the local
 * section. On OK they replace the sections with new ones built from the dialog's results and write
 * each store. The folder commands read the definition for the Explorer's current folder, show an
 * association or attach form, and then save or remove the definition depending on the dialog
 * result. The show-password, attach-files and paste-picture commands route by the ribbon control's
 * Tag to an Explorer or Inspector variant. Each variant finds the add-in's wrapper for the active
 * window, acts on its current item accessor and releases the Outlook window object in finally.
 */
using System;
using System.Windows.Forms;

using MSOutlook = Microsoft.Office.Interop.Outlook;
using MSOffice = Microsoft.Office.Core;

using Sealed;



namespace EvriLio
{
    /// <summary>
    /// ビジネスロジック
    /// </summary>
    public partial class BizLogic : SsOutlook.LicensedAddinLogic
    {
        /// <summary>
        /// 保存と開くを設定を行います。
        /// </summary>
        public virtual void actionAttachmentOpenSetting(object sender)
        {
            // CheckLicense, the dialog and both writes share one try, so any exception from them
            // is only logged and the handler returns normally to the ribbon.
            try
            {
                LicenseInfo info = CheckLicense();

                // Both levels of the option go to the form, together with the license RunType and
                // the global Locked flag.
                Forms.Attacher.FormSaveAndOpenSetting form = new Forms.Attacher.FormSaveAndOpenSetting(
                    this, info.RunType, globalSettings.Locked,
                    globalSettings.Data.AttacherOption, localSettings.Data.AttacherOption);

                if (form.ShowDialog() == DialogResult.OK)
                {
                    // The local section is replaced and written first. If that write throws, the
                    // global section is neither replaced nor written.
                    localSettings.Data.AttacherOption = new Settings.Attacher.Local.SecAttacherOption(form.LAttacherOption);
                    localSettings.Write();

                    globalSettings.Data.AttacherOption = new Settings.Attacher.Global.SecAttacherOption(form.GAttacherOption);
                    globalSettings.Write();
                }
            }
            catch (Exception ee)
            {
                // Only the exception's message text is logged, not its type or stack trace.
                ErrorLog(ee.Message);
            }
        }
        /// <summary>
        /// 添付ファイル設定を行います。
        /// </summary>
        public virtual void actionAttachmentSettings(object sender)
        {
            try
            {
                LicenseInfo info = CheckLicense();

                // Same pattern as the save-and-open setting: global and local attachment sections
                // go in, and the Locked flag and RunType go alongside.
                Forms.Attacher.FormAttachmentSettings form = new Forms.Attacher.FormAttachmentSettings(
                    this, info.RunType, globalSettings.Locked,
                    globalSettings.Data.Attachment, localSettings.Data.Attachment);

                if (form.ShowDialog() == DialogResult.OK)
                {
                    // Local is written before global here too, so a failing local write leaves the
                    // global store unchanged.
                    localSettings.Data.Attachment = new Settings.Attacher.Local.SecAttachment(form.LAttachmentSetting);
                    localSettings.Write();

                    globalSettings.Data.Attachment = new Settings.Attacher.Global.SecAttachment(form.GAttachmentSetting);
                    globalSettings.Write();
                }
            }
            catch (Exception ee)
            {
                ErrorLog(ee.Message);
            }
        }
        /// <summary>
        /// 添付ファイル作成パスワードを設定します。
        /// </summary>
        public virtual void actionMakingPassword(object sender)
        {
            try
            {
                LicenseInfo info = CheckLicense();

                // The form edits both levels of the making-password settings at once.
                Forms.Attacher.FormMakingPassword form = new Forms.Attacher.FormMakingPassword(
                    this, info.RunType, globalSettings.Locked,
                    globalSettings.Data.MakingPassword, localSettings.Data.MakingPassword);

                if (form.ShowDialog() == DialogResult.OK)
                {
                    // The local section is written before the global one, in the same order as the
                    // two commands above.
                    localSettings.Data.MakingPassword = new Settings.Attacher.Local.SecMakingPassword(form.LMakingPassword);
                    localSettings.Write();

                    globalSettings.Data.MakingPassword = new Settings.Attacher.Global.SecMakingPassword(form.GMakingPassword);
                    globalSettings.Write();
                }
            }
            catch (Exception ee)
            {
                ErrorLog(ee.Message);
            }
        }
        /// <summary>
        /// 添付ファイル送信パスワードを設定します。
        /// </summary>
        public virtual void actionToSendPassword(object sender)
        {
            try
            {
                LicenseInfo info = CheckLicense();

                // The send-password form receives both levels in the same way as the other
                // settings forms.
                Forms.Attacher.FormToSendPassword form = new Forms.Attacher.FormToSendPassword(
                    this, info.RunType, globalSettings.Locked,
                    globalSettings.Data.ToSendPassword, localSettings.Data.ToSendPassword);

                if (form.ShowDialog() == DialogResult.OK)
                {
                    // Here the order is reversed: the global section is replaced and written
                    // before the local one. A failing global write therefore leaves the local
                    // send-password settings untouched.
                    globalSettings.Data.ToSendPassword = new Settings.Attacher.Global.SecToSendPassword(form.GToSendPassword);
                    globalSettings.Write();

                    localSettings.Data.ToSendPassword = new Settings.Attacher.Local.SecToSendPassword(form.LToSendPassword);
                    localSettings.Write();
                }
            }
            catch (Exception ee)
            {
                ErrorLog(ee.Message);
            }
        }
        /// <summary>
        /// 添付ファイルのオプションを設定します。
        /// </summary>
        public virtual void actionOptionAttacher(object sender)
        {
            try
            {
                LicenseInfo info = CheckLicense();

                // Unlike the other settings dialogs, this one also receives the local Attachment
                // section, and on OK it hands back two local sections.
                Forms.Attacher.FormAttacherOptions form = new Forms.Attacher.FormAttacherOptions(this, info.RunType, globalSettings.Locked,
                                                                                                    globalSettings.Data.AttacherOption,
                                                                                                    localSettings.Data.AttacherOption,
                                                                                                    localSettings.Data.Attachment);
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // Global is written first. Both local sections are then replaced before a
                    // single local Write, so they are stored by the same write call.
                    globalSettings.Data.AttacherOption = new Settings.Attacher.Global.SecAttacherOption(form.GOption);
                    globalSettings.Write();

                    localSettings.Data.AttacherOption = new Settings.Attacher.Local.SecAttacherOption(form.LOption);
                    localSettings.Data.Attachment = new Settings.Attacher.Local.SecAttachment(form.LAttachmentSetting);
                    localSettings.Write();
                }
            }
            catch (Exception ee)
            {
                ErrorLog(ee.Message);
            }
        }
        /// <summary>
        /// フォルダー定義設定
        /// </summary>
        public virtual void actionAssocFolderProperty(object sender)
        {
            // form_type 0 selects the folder association form and its license check.
            attacher_folder_assoc_property(sender, 0);
        }
        /// <summary>
        /// フォルダー添付設定
        /// </summary>
        public virtual void actionAttachFolderProperty(object sender)
        {
            // form_type 1, like any non-zero value, selects the folder attach form.
            attacher_folder_assoc_property(sender, 1);
        }
        /// <summary>
        /// フォルダー定義設定
        /// </summary>
        public virtual void attacher_folder_assoc_property(object sender, int form_type)
        {
            try
            {
                // These variables are declared outside the inner try because the form and the save
                // and remove steps after it use them.
                MSOutlook.MAPIFolder folder = null;
                SsOutlook.AccountInformation account = null;
                Logic.Attacher.FolderProperties folder_properties = null;

                bool result = true;
                bool is_inherited = false;

                Logic.Attacher.FolderProperty folder_property = null;

                try
                {
                    // Only the Explorer's current folder is considered. GetCurrentFolderProperties
                    // also fills account through its ref argument.
                    folder = CurrentExplorer.CurrentFolder;
                    folder_properties = GetCurrentFolderProperties(folder, ref account);
                    // A folder without an account or without a property set cannot hold a
                    // definition, so the user is told and nothing else runs.
                    if (account == null || folder_properties == null)
                    {
                        result = false;
                    }
                    if (!result)
                    {
                        MessageBox.Show(tr("This folder is not associationable"), Title, MessageBoxButtons.OK);
                        return;
                    }

                    bool registered = false;
                    // registered reports whether the lookup found an entry for this folder. When
                    // it did not, the property passed to the form is marked as inherited.
                    folder_property = folder_properties.getFolderProperty(folder, ref registered, recursive: true);
                    is_inherited = !registered;
                }
                catch (Exception ee)
                {
                    // If the lookup throws, the error is logged and no form opens, so no folder
                    // definition is saved over.
                    ErrorLog(ee.Message);
                    return;
                }

                // The form shows the display path produced from FullFolderPath, not the raw folder
                // path.
                string folder_path = getDisplayFolderPath(folder.FullFolderPath);
                string account_name = account.DisplayName;

                // CheckLicense runs only after the folder lookup has succeeded. Each form branch
                // below adds a guard for its own license type.
                Sealed.LicenseInfo info = CheckLicense();
                Form form = null;
                // form_type 0 requires the Attache license type and builds the association form.
                // Any other value requires Attach and builds the attach form. A null guard result
                // returns before any form is opened.
                if (form_type == 0)
                {
                    if (CheckLicenseGuard(ELicenseType.Attache) == null)
                    {
                        return;
                    }

                    form = new Forms.Attacher.FormFolderAssocProperty(this, info.RunType, globalSettings.Locked,
                                                                        folder_path, account_name, folder_property, is_inherited);
                }
                else
                {
                    if (CheckLicenseGuard(ELicenseType.Attach) == null)
                    {
                        return;
                    }

                    form = new Forms.Attacher.FormFolderAttachProperty(this, info.RunType, globalSettings.Locked,
                                                                        folder_path, account_name, folder_property, is_inherited);
                }

                // The dialog result chooses the action. OK saves the form's property and Abort
                // removes the folder's definition. Any other result, such as Cancel, changes
                // nothing.
                DialogResult dialog_result = form.ShowDialog();

                if (dialog_result == DialogResult.OK)
                {
                    Logic.Attacher.FolderProperty set_directory_property = null;
                    if (form_type == 0)
                    {
                        // The cast matches the form built above for the same form_type, so each
                        // branch casts to the type it created.
                        set_directory_property = ((Forms.Attacher.FormFolderAssocProperty)form).FolderProperty;
                    }
                    else
                    {
                        set_directory_property = ((Forms.Attacher.FormFolderAttachProperty)form).FolderProperty;
                    }

                    // A false return from setFolderProperty is shown to the user as a warning, not
                    // logged.
                    if (folder_properties.setFolderProperty(folder, set_directory_property) == false)
                    {
                        MessageBox.Show(tr("Failed to save folder definition."), tr("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                else if (dialog_result == DialogResult.Abort)
                {
                    // Abort removes the folder's definition, and a false return is reported with a
                    // warning.
                    if (folder_properties.removeFolderProperty(folder) == false)
                    {
                        MessageBox.Show(tr("Failed to remove folder definition."), tr("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            catch (Exception ee)
            {
                ErrorLog(ee.Message);
            }
        }
        /// <summary>
        /// パスワードを表示。
        /// </summary>
        public virtual void actionShowPassword(object sender)
        {
            // The Attach license guard is checked before anything else. A null result ends the
            // command here.
            if (CheckLicenseGuard(ELicenseType.Attach) == null)
            {
                return;
            }

            // Both COM objects are declared outside the try so that the finally block can release
            // whichever ones were obtained.
            MSOutlook.Attachment attachment = null;
            MSOutlook.AttachmentSelection att_selection = null;

            try
            {
                MSOffice.IRibbonControl ribbon = sender as MSOffice.IRibbonControl;
                if (ribbon != null)
                {
                    object selection = ribbon.Context;

                    // -1 means no attachment came from the ribbon context. The variants then use
                    // the item's own password or pick an attachment themselves.
                    int att_index = -1;
                    att_selection = selection as MSOutlook.AttachmentSelection;
                    if (att_selection != null)
                    {
                        // att_index is set to 0 only to test that Count is above 0. The selection
                        // is indexed from 1, and attachment.Index is also 1-based, so subtracting
                        // 1 gives a 0-based index. Example: a selected third attachment has Index
                        // 3 and gives att_index 2. Only the first selected attachment is used.
                        att_index = 0;
                        if (att_index < att_selection.Count)
                        {
                            attachment = att_selection[1];
                            if (attachment != null)
                            {
                                att_index = attachment.Index - 1;
                            }
                        }
                    }

                    // The Tag "Explorer" routes to the Explorer variant. Any other tag, including
                    // null, goes to the Inspector variant.
                    if (ribbon.Tag == "Explorer")
                    {
                        btnExplorerShowPassword(att_index);
                    }
                    else
                    {
                        btnInspectorShowPassword(att_index);
                    }
                }
            }
            catch (Exception ee)
            {
                ErrorLog(ee.Message);
            }
            finally
            {
                // Only the objects that were actually obtained are released, including after an
                // exception.
                if (attachment != null)
                {
                    ReleaseComObject(attachment);
                }
                if (att_selection != null)
                {
                    ReleaseComObject(att_selection);
                }
            }
        }
        /// <summary>
        /// インスペクターのパスワードを表示。-1 の場合は、[ユーザー定義プロパティ]の最初のパスワード情報を表示
        /// </summary>
        private void btnInspectorShowPassword(int attachment_index)
        {
            MSOutlook.Inspector inspector = null;
            try
            {
                inspector = OutlookApplication.ActiveInspector();
                if (inspector != null)
                {
                    // InspectorsManager maps the Outlook inspector to the add-in's wrapper. A
                    // window without a wrapper yields null, and nothing happens.
                    InspectorWrapper iw = InspectorsManager.Find(inspector) as InspectorWrapper;
                    if (iw != null)
                    {
                        Accessor.ItemInterfaceAccessor item_wrapper = iw.CurrentItemInterface;
                        if (item_wrapper != null)
                        {
                            // The password is resolved in order: first the item's full password,
                            // then, if that is empty, the password for an attachment index. An
                            // index is chosen first when none was given. Example: with index -1
                            // and no PasswordInfo, if selectAttachmentIndex returns 2,
                            // MeltPassword(2) supplies the password. If it returns -1, nothing is
                            // shown.
                            string password = "";
                            if (item_wrapper.PasswordInfo != null)
                            {
                                password = item_wrapper.PasswordInfo.FullPassword;
                            }

                            if (attachment_index < 0 && String.IsNullOrEmpty(password))
                            {
                                attachment_index = selectAttachmentIndex(item_wrapper);
                            }
                            if (0 <= attachment_index && String.IsNullOrEmpty(password))
                            {
                                password = item_wrapper.MeltPassword(attachment_index);
                            }
                            // An empty result shows no dialog and no message.
                            if (!String.IsNullOrEmpty(password))
                            {
                                showPassword(password);
                            }
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                ErrorLog("Failed to show password : " + ee.Message);
            }
            finally
            {
                if (inspector != null)
                {
                    // Only the inspector obtained from ActiveInspector is released. The wrapper
                    // and accessor are left as they are.
                    ReleaseComObject(inspector);
                }
            }
        }
        /// <summary>
        /// エクスプローラーのパスワードを表示。-1 の場合は、[ユーザー定義プロパティ]の最初のパスワード情報を表示
        /// </summary>
        private void btnExplorerShowPassword(int attachment_index)
        {
            MSOutlook.Explorer explorer = null;
            try
            {
                explorer = OutlookApplication.ActiveExplorer();
                if (explorer != null)
                {
                    ExplorerWrapper ew = ExplorersManager.Find(explorer) as ExplorerWrapper;
                    if (ew != null)
                    {
                        // The Explorer's current accessor is cast. A current accessor of another
                        // kind gives null, and the command does nothing.
                        Accessor.ItemInterfaceAccessor item_wrapper = ew.GetCurrentAccessor() as Accessor.ItemInterfaceAccessor;
                        if (item_wrapper != null)
                        {
                            // Same resolution order as the Inspector variant: the item's password
                            // first, then the password of the given or chosen attachment.
                            string password = "";
                            if (item_wrapper.PasswordInfo != null)
                            {
                                password = item_wrapper.PasswordInfo.FullPassword;
                            }
                            if (attachment_index < 0 && String.IsNullOrEmpty(password))
                            {
                                attachment_index = selectAttachmentIndex(item_wrapper);
                            }
                            if (0 <= attachment_index && String.IsNullOrEmpty(password))
                            {
                                password = item_wrapper.MeltPassword(attachment_index);
                            }
                            if (!String.IsNullOrEmpty(password))
                            {
                                showPassword(password);
                            }
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                ErrorLog("Failed to show password : " + ee.Message);
            }
            finally
            {
                if (explorer != null)
                {
                    // The explorer obtained from ActiveExplorer is released on every path,
                    // including after an exception.
                    ReleaseComObject(explorer);
                }
            }
        }
        /// <summary>
        /// パスワードを表示
        /// </summary>
        internal void showPassword(string password)
        {
            // A null or empty password opens no form.
            if (String.IsNullOrEmpty(password))
            {
                return;
            }
            // The form is shown modally, so the command returns only after the user closes it.
            Forms.Attacher.FormShowPassword form = new Forms.Attacher.FormShowPassword(this, password, false);
            form.ShowDialog();
        }
        /// <summary>
        /// ファイルを添付。
        /// </summary>
        public virtual void actionAttachFiles(object sender)
        {
            // Attaching files is gated by the Attache license type, while showing a password uses
            // Attach.
            if (CheckLicenseGuard(ELicenseType.Attache) == null)
            {
                return;
            }

            try
            {
                MSOffice.IRibbonControl ribbon = sender as MSOffice.IRibbonControl;
                if (ribbon != null)
                {
                    // Routing by Tag works as in the show-password command: "Explorer" or any
                    // other value.
                    if (ribbon.Tag == "Explorer")
                    {
                        btnExplorerAttachFiles();
                    }
                    else
                    {
                        btnInspectorAttachFiles();
                    }
                }
            }
            catch (Exception ee)
            {
                ErrorLog(ee.Message);
            }
        }
        /// <summary>
        /// インスペクターのファイルを添付
        /// </summary>
        private void btnInspectorAttachFiles()
        {
            MSOutlook.Inspector inspector = null;
            try
            {
                inspector = OutlookApplication.ActiveInspector();
                if (inspector != null)
                {
                    // attachFiles does the actual work. This variant only resolves the accessor of
                    // the open item window.
                    InspectorWrapper iw = InspectorsManager.Find(inspector) as InspectorWrapper;
                    if (iw != null)
                    {
                        Accessor.ItemInterfaceAccessor item_wrapper = iw.CurrentItemInterface;
                        if (item_wrapper != null)
                        {
                            attachFiles(item_wrapper);
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                ErrorLog("Failed to show password : " + ee.Message);
            }
            finally
            {
                if (inspector != null)
                {
                    // The inspector is released even when attachFiles throws.
                    ReleaseComObject(inspector);
                }
            }
        }
        /// <summary>
        /// エクスプローラーのファイルを添付
        /// </summary>
        private void btnExplorerAttachFiles()
        {
            MSOutlook.Explorer explorer = null;
            try
            {
                explorer = OutlookApplication.ActiveExplorer();
                if (explorer != null)
                {
                    ExplorerWrapper ew = ExplorersManager.Find(explorer) as ExplorerWrapper;
                    if (ew != null)
                    {
                        // In the Explorer, files are attached to the current item of the list view
                        // through its accessor.
                        Accessor.ItemInterfaceAccessor item_wrapper = ew.GetCurrentAccessor() as Accessor.ItemInterfaceAccessor;
                        if (item_wrapper != null)
                        {
                            attachFiles(item_wrapper);
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                ErrorLog("Failed to show password : " + ee.Message);
            }
            finally
            {
                if (explorer != null)
                {
                    ReleaseComObject(explorer);
                }
            }
        }
        /// <summary>
        /// クリップボードの画像を添付。
        /// </summary>
        public virtual void actionPastePic(object sender)
        {
            // Pasting a picture is gated by the Attache license type, like attaching files.
            if (CheckLicenseGuard(ELicenseType.Attache) == null)
            {
                return;
            }

            try
            {
                MSOffice.IRibbonControl ribbon = sender as MSOffice.IRibbonControl;
                if (ribbon != null)
                {
                    if (ribbon.Tag == "Explorer")
                    {
                        btnExplorerPastePic();
                    }
                    else
                    {
                        btnInspectorPastePic();
                    }
                }
            }
            catch (Exception ee)
            {
                ErrorLog(ee.Message);
            }
        }
        /// <summary>
        /// インスペクターにクリップボードの画像を添付
        /// </summary>
        private void btnInspectorPastePic()
        {
            MSOutlook.Inspector inspector = null;
            try
            {
                inspector = OutlookApplication.ActiveInspector();
                if (inspector != null)
                {
                    InspectorWrapper iw = InspectorsManager.Find(inspector) as InspectorWrapper;
                    if (iw != null)
                    {
                        Accessor.ItemInterfaceAccessor item_wrapper = iw.CurrentItemInterface;
                        if (item_wrapper != null)
                        {
                            // attachClipboardPicture checks the clipboard and shows a preview
                            // before anything is attached.
                            attachClipboardPicture(item_wrapper);
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                ErrorLog("Failed to show password : " + ee.Message);
            }
            finally
            {
                if (inspector != null)
                {
                    ReleaseComObject(inspector);
                }
            }
        }
        /// <summary>
        /// エクスプローラーの選択アイテムにクリップボードの画像を添付
        /// </summary>
        private void btnExplorerPastePic()
        {
            MSOutlook.Explorer explorer = null;
            try
            {
                explorer = OutlookApplication.ActiveExplorer();
                if (explorer != null)
                {
                    ExplorerWrapper ew = ExplorersManager.Find(explorer) as ExplorerWrapper;
                    if (ew != null)
                    {
                        // Only accessors of the ItemInterfaceAccessor kind can take the picture.
                        // Any other kind makes the command do nothing.
                        Accessor.ItemInterfaceAccessor item_wrapper = ew.GetCurrentAccessor() as Accessor.ItemInterfaceAccessor;
                        if (item_wrapper != null)
                        {
                            attachClipboardPicture(item_wrapper);
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                ErrorLog("Failed to show password : " + ee.Message);
            }
            finally
            {
                if (explorer != null)
                {
                    // The explorer is released whether or not the paste succeeded.
                    ReleaseComObject(explorer);
                }
            }
        }
    }
}
