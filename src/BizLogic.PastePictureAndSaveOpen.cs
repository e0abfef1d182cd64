/*
 * Attaches a clipboard picture to an item and saves attachments to disk before opening them. A
 * clipboard image passes through a preview form that supplies its name and is written as a PNG
 * into the work folder. It is then attached directly or through attachFileList when an archive
 * type applies, and the temporary file is deleted. To open an attachment, the quick-open option
 * with Ctrl not held opens an earlier saved copy that still passes its file-time check. Otherwise
 * the user picks a folder, the file is saved plainly or extracted, saved info is merged into the
 * item, and the file opened.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

using MSOutlook = Microsoft.Office.Interop.Outlook;

using Sealed;

using Seal.Win32;


namespace EvriLio
{
    /// <summary>
    /// ビジネスロジック
    /// </summary>
    public partial class BizLogic : SsOutlook.LicensedAddinLogic
    {
        /// <summary>
        /// クリップボードにコピーされた画像を添付
        /// </summary>
        internal void attachClipboardPicture(Accessor.ItemInterfaceAccessor item_wrapper)
        {
            // Nothing happens when the clipboard holds no image.
            if (Clipboard.ContainsImage())
            {
                Image img = Clipboard.GetImage();
                if (img != null)
                {
                    // The image is disposed in finally whether the preview is cancelled, attaching
                    // fails or an exception propagates.
                    try
                    {
                        string filename = "";
                        // Cancelling the preview attaches nothing. On OK, filename holds the name
                        // from the form, to which attachPicture appends .png.
                        if (showPicturePreview(img, ref filename) == DialogResult.OK)
                        {
                            string error_message = "";
                            if (!attachPicture(item_wrapper, filename, img, ref error_message))
                            {
                                // Attach failures are shown to the user with the message that
                                // attachPicture set.
                                MessageBox.Show(error_message, Title, MessageBoxButtons.OK);
                            }
                        }
                    }
                    finally
                    {
                        img.Dispose();
                    }
                }
            }
        }
        /// <summary>
        /// 画像のプレビュー
        /// </summary>
        private DialogResult showPicturePreview(Image img, ref string filename)
        {
            // The preview form is disposed on return. filename is set only on OK, so after a
            // cancel the caller's value stays unchanged.
            using (Forms.Attacher.FormPreviewPicture preview_form = new Forms.Attacher.FormPreviewPicture(this, img))
            {
                DialogResult result = preview_form.ShowDialog();
                if (result == DialogResult.OK)
                {
                    filename = preview_form.Filename;
                }
                return result;
            }
        }
        /// <summary>
        /// 指定イメージからファイルを作成して添付
        /// </summary>
        private bool attachPicture(Accessor.ItemInterfaceAccessor wrapper, string filename, Image img, ref string errmsg)
        {
            if (wrapper == null)
            {
                // A null wrapper is reported through errmsg before any file is written.
                errmsg = tr("Invalid inspector object");
                return false;
            }

            // The temporary file name is the user's name plus .png, placed in AppWorkPath.
            // Example: the name "shot" gives shot.png in the work folder.
            string pic_filename = filename + ".png";
            string tmp_fn = WinFunc.MakePath(null, AppWorkPath, pic_filename, null);

            // Ctrl is read once, before saving, so the same state decides the archive type and is
            // passed to attachFileList.
            bool ctrl_pressed = (Control.ModifierKeys & Keys.Control) == Keys.Control;

            try
            {
                // A failed save returns its message and attaches nothing. The deleting finally
                // below is not yet entered, so no delete is attempted.
                img.Save(tmp_fn, System.Drawing.Imaging.ImageFormat.Png);
            }
            catch (Exception e)
            {
                errmsg = e.Message;
                return false;
            }

            try
            {
                // From here on, the temporary file is deleted in the outer finally on every path,
                // including the null-attachments return.
                MSOutlook.Attachments attachments = wrapper.getAttachments();
                if (attachments == null)
                {
                    errmsg = tr("Invalid inspector object");
                    return false;
                }

                try
                {
                    // A non-None archive type sends the single PNG through attachFileList under
                    // the user's name. None adds the PNG to the item's attachments directly.
                    EArchiveType attach_type = wrapper.ArchiveTypeSetting(ctrl_pressed);
                    if (attach_type != EArchiveType.None)
                    {
                        List<string> file_list = new List<string>();
                        file_list.Add(tmp_fn);
                        attachFileList(wrapper, ctrl_pressed, filename, file_list);
                    }
                    else
                    {
                        // When attachment event handlers are hooked, they are detached around Add
                        // so that adding this file does not fire the item's own attachment
                        // handling. They are re-attached afterwards, even when Add throws.
                        bool del = wrapper.OnAttachmentEventsHandled;
                        if (del)
                        {
                            wrapper.resetAttachmentDelegates();
                        }
                        try
                        {
                            attachments.Add(tmp_fn, Type.Missing, Type.Missing, Type.Missing);
                        }
                        finally
                        {
                            if (del)
                            {
                                wrapper.setAttachmentDelegates();
                            }
                        }
                    }
                    // Both branches count as success once they return without throwing.
                    return true;
                }
                catch (Exception e)
                {
                    errmsg = e.Message;
                    return false;
                }
                finally
                {
                    // ChangedAttachmentsProperties runs on every path after the attachments
                    // collection is obtained, including failures, so the item's attachment state
                    // is refreshed even when the attach failed.
                    if (attachments != null)
                    {
                        ReleaseComObject(attachments);
                    }

                    wrapper.ChangedAttachmentsProperties();
                }
            }
            finally
            {
                try
                {
                    // Delete errors are swallowed so that the attach result already chosen is not
                    // replaced by an exception.
                    if (String.IsNullOrEmpty(tmp_fn) == false)
                    {
                        File.Delete(tmp_fn);
                    }
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// 添付ファイルを保存して開く
        /// </summary>
        internal void onSaveOpenAttachments(Accessor.ItemInterfaceAccessor item_wrapper, int attachment_index)
        {
            try
            {
                // Holding Ctrl bypasses the quick-open path, so the save dialog always appears.
                bool ctrl_pressed = (Control.ModifierKeys & Keys.Control) == Keys.Control;

                int att_index = attachment_index;
                // A negative index lets selectAttachmentIndex choose the attachment.
                if (att_index < 0)
                {
                    att_index = selectAttachmentIndex(item_wrapper);
                }

                Logic.Attacher.SavedInfo saved_info = null;

                if (localSettings.Data.AttacherOption.QuickOpen && !ctrl_pressed)
                {
                    // The saved info header is cached on the accessor and created on first use. It
                    // is reloaded from the item before each lookup.
                    if (item_wrapper._savedInfoHeader == null)
                    {
                        item_wrapper._savedInfoHeader = new Logic.Attacher.SavedInfoHeader();
                    }
                    if (item_wrapper._savedInfoHeader.Load(item_wrapper))
                    {
                        saved_info = item_wrapper._savedInfoHeader.Find(att_index, false);
                    }
                    // The earlier file is opened only when an entry exists and CheckFileTime
                    // accepts it. Otherwise a found entry is still passed on, so its folder and
                    // password can be reused.
                    if (saved_info != null && saved_info.CheckFileTime())
                    {
                        ShellOpen(saved_info.FileName);
                        return;
                    }
                }
                MSOutlook.Attachment att = null;
                try
                {
                    // The attachment COM object is released in finally whether saving succeeds or
                    // throws.
                    att = item_wrapper.getAttachment(att_index);
                    if (att != null)
                    {
                        saveOpenAttachment(item_wrapper, att, att_index, saved_info);
                    }
                }
                finally
                {
                    if (att != null)
                    {
                        ReleaseComObject(att);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are only logged, and the user sees no message.
                ErrorLog("Failed to save and open function : " + e.Message);
            }

            return;
        }
        /// <summary>
        /// 添付ファイルを保存する
        /// </summary>
        internal void saveOpenAttachment(Accessor.ItemInterfaceAccessor item, MSOutlook.Attachment attachment, int att_index, Logic.Attacher.SavedInfo saved_info)
        {
            string saveFileName = null;

            FolderBrowserDialog dialog = new FolderBrowserDialog();

            // The dialog starts in the previous folder derived from saved info and the item,
            // falling back to a default folder when that is empty.
            string pre_path = item.getPreviousFolder(saved_info, false);
            if (String.IsNullOrEmpty(pre_path))
            {
                pre_path = getDefaultPreviousFolder();
            }

            dialog.SelectedPath = pre_path;
            dialog.ShowNewFolderButton = true;
            dialog.Description = tr("Select folder for saving attachment file");

            // Cancel returns before anything is saved, remembered or recorded.
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            pre_path = dialog.SelectedPath;
            // The chosen folder is stored on the item before saving, so it is kept even if saving
            // fails.
            item.setPreviousFolder(pre_path);

            bool result = false;
            bool error = false;
            bool extract = localSettings.Data.AttacherOption.ExtractArchiveOnSave;

            // Extraction also needs the Attache license on the item. Without it a warning is
            // logged and the plain save is used.
            if (extract && !item.CheckLicenseGuard(ELicenseType.Attache))
            {
                WarningLog("Auto extract option was denyed by license guard.");
                extract = false;
            }
            string password = "";
            // Password order: the saved info's password, then the item's full password, else
            // empty. saveExtract may change it through ref.
            if (saved_info != null && !String.IsNullOrEmpty(saved_info.Password))
            {
                password = saved_info.Password;
            }
            if (String.IsNullOrEmpty(password))
            {
                password = item.PasswordInfo != null ? item.PasswordInfo.FullPassword : "";
            }
            // file_count stays 1 for a plain save. saveExtract can change it through ref.
            int file_count = 1;
            if (!extract)
            {
                result = saveNormal(item, pre_path, attachment, ref saveFileName);
            }
            else
            {
                result = saveExtract(item, pre_path, attachment, ref saveFileName, ref file_count, ref password, ref error);
                // An extract that fails without setting error falls back to a plain save. When
                // error is set, nothing is recorded or opened.
                if (!result && !error)
                {
                    result = saveNormal(item, pre_path, attachment, ref saveFileName);
                }
            }
            if (result && !error)
            {
                // The file opens only after updateSavedInfo has merged the entry into the item
                // successfully.
                if (updateSavedInfo(item, att_index, saveFileName, file_count, password))
                {
                    ShellOpen(saveFileName);
                }
            }
        }
        /// <summary>
        /// saved infoを更新します。
        /// </summary>
        private bool updateSavedInfo(Accessor.ItemInterfaceAccessor item, int att_index, string saveFileName, int file_count, string password)
        {
            if (item._savedInfoHeader == null)
            {
                item._savedInfoHeader = new Logic.Attacher.SavedInfoHeader();
            }
            // An existing entry is updated in place, and its LastWriteTime is read from the saved
            // file. Otherwise a new entry is built from the same values.
            Logic.Attacher.SavedInfo saved_info = item._savedInfoHeader.Find(att_index, true);
            if (saved_info == null)
            {
                saved_info = new Logic.Attacher.SavedInfo(att_index, saveFileName, file_count, password);
            }
            else
            {
                saved_info.FileCount = file_count;
                saved_info.FileName = saveFileName;
                saved_info.LastWriteTime = File.GetLastWriteTime(saveFileName);
                saved_info.Password = password;
            }
            // Merge's result decides whether the caller opens the file.
            return item._savedInfoHeader.Merge(item, saved_info);
        }
        /// <summary>
        /// 保存情報を表示します。
        /// </summary>
        internal void showSavedInfo(Accessor.ItemInterfaceAccessor item_wrapper, int attachment_index)
        {
            Logic.Attacher.SavedInfo saved_info = null;

            if (item_wrapper._savedInfoHeader == null)
            {
                item_wrapper._savedInfoHeader = new Logic.Attacher.SavedInfoHeader();
            }
            // If Load fails or finds no entry, saved_info stays null and the user is told the file
            // was not saved locally.
            if (item_wrapper._savedInfoHeader.Load(item_wrapper))
            {
                saved_info = item_wrapper._savedInfoHeader.Find(attachment_index, false);
            }
            if (saved_info == null)
            {
                MessageBox.Show(tr("The file selected was not saved on local disk."), Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            MSOutlook.Attachment att = null;
            try
            {
                att = item_wrapper.getAttachment(attachment_index);
                // A saved entry whose attachment cannot be fetched gets a warning instead of the
                // info form.
                if (att == null)
                {
                    MessageBox.Show(tr("Cannot find attachment."), tr("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // The form is disposed when it closes, and the attachment is released in the
                // finally below.
                using (Forms.Attacher.FormSavedInfo info_form = new Forms.Attacher.FormSavedInfo(this, item_wrapper, att, attachment_index, saved_info))
                {
                    info_form.ShowDialog();
                }
            }
            finally
            {
                if (att != null)
                {
                    ReleaseComObject(att);
                }
            }
        }
    }
}
