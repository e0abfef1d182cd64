using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EvriLio.Accessor;
using EvriLio.Forms.Attacher;
using EvriLio.Logic.Attacher;
using Seal.Win32;
using MSOutlook = Microsoft.Office.Interop.Outlook;

namespace EvriLio
{
    /// <summary>
    /// ビジネスロジック (attaching files as a password archive, saving and opening attachments)
    /// </summary>
    public partial class BizLogic
    {
        /// <summary>
        /// The drop window of the inline response being written in the explorer.
        /// </summary>
        internal FormDropFiles FormDropFiles;

        /// <summary>
        /// Mail and appointment (meeting request) items are managed by the add-in.
        /// </summary>
        public bool IsTargetItemType(ItemTypeAccessor.EItemType item_type)
        {
            return item_type != ItemTypeAccessor.EItemType.Other;
        }

        /// <summary>
        /// Attaches files to the item. With an archive type other than None (after Ctrl and the
        /// confirmation the settings ask for), the files are packed into one password-protected
        /// archive named combine_name; its password is kept in the accessor for sending.
        /// Otherwise each file is attached as it is.
        /// </summary>
        internal void attachFileList(ItemInterfaceAccessor item_wrapper, bool ctrl, string combine_name, List<string> files)
        {
            if (item_wrapper == null || files == null || files.Count == 0)
            {
                return;
            }

            CryptAttachProperty property = item_wrapper.AttachmentProperty;
            EArchiveType archive_type = item_wrapper.ArchiveTypeSetting(ctrl);

            if (property.ConfirmEverytime)
            {
                DialogResult answer = MessageBox.Show(tr("Attach the files as a password-protected archive?"), Title,
                                                      MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (answer == DialogResult.Cancel)
                {
                    return;
                }
                if (answer == DialogResult.No)
                {
                    archive_type = EArchiveType.None;
                }
                else if (archive_type == EArchiveType.None)
                {
                    archive_type = EArchiveType.Zip;
                }
            }

            GeneratedPassword password = null;
            string archive_dir = null;
            string archive_file = null;
            if (archive_type != EArchiveType.None)
            {
                password = makePassword(property);
                if (password == null)
                {
                    return;
                }

                string name = string.IsNullOrEmpty(combine_name) ? Path.GetFileNameWithoutExtension(files[0]) : combine_name;
                string ext = "zip";
                if (property.ChangeFileExtension && !string.IsNullOrEmpty(property.FileExtension))
                {
                    ext = property.FileExtension.TrimStart('.');
                }
                // A folder of its own keeps the archive's file name as it is.
                archive_dir = Path.Combine(AppWorkPath, Guid.NewGuid().ToString("N"));
                archive_file = WinFunc.MakePath(null, archive_dir, name, ext);

                SevenZip.SevenZipCompressor zipper = CreateCompressor(AppWorkPath);
                if (zipper == null)
                {
                    throw new InvalidOperationException(tr("Cannot create the archive."));
                }
                zipper.ZipEncryptionMethod = archive_type == EArchiveType.ZipAes256 ? SevenZip.ZipEncryptionMethod.Aes256 : SevenZip.ZipEncryptionMethod.ZipCrypto;
                zipper.CompressFilesEncrypted(archive_file, password.FullPassword, files.ToArray());
            }

            MSOutlook.Attachments attachments = item_wrapper.getAttachments();
            if (attachments == null)
            {
                throw new InvalidOperationException(tr("Invalid inspector object"));
            }
            // The accessor's own attachment handlers are detached around Add, so these
            // attachments are not handled twice.
            bool del = item_wrapper.OnAttachmentEventsHandled;
            try
            {
                if (del)
                {
                    item_wrapper.resetAttachmentDelegates();
                }
                if (archive_file != null)
                {
                    attachments.Add(archive_file, Type.Missing, Type.Missing, Type.Missing);
                    item_wrapper.AddArchivedFile(Path.GetFileName(archive_file), password);
                    if (property.CopyToClipboard)
                    {
                        try
                        {
                            Clipboard.SetText(password.FullPassword);
                        }
                        catch (Exception e)
                        {
                            WarningLog("Cannot copy the password : " + e.Message);
                        }
                    }
                }
                else
                {
                    foreach (string file in files)
                    {
                        attachments.Add(file, Type.Missing, Type.Missing, Type.Missing);
                    }
                }
            }
            finally
            {
                if (del)
                {
                    item_wrapper.setAttachmentDelegates();
                }
                ReleaseComObject(attachments);
                item_wrapper.ChangedAttachmentsProperties();
                if (archive_dir != null)
                {
                    try
                    {
                        Directory.Delete(archive_dir, true);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// The password of a new archive: generated from the template when AutoGenerate is on
        /// (shown for confirmation when ConfirmPassword is on), else typed by the user and checked
        /// against the password rules. Null when the user cancels.
        /// </summary>
        internal GeneratedPassword makePassword(CryptAttachProperty property)
        {
            GeneratedPassword generated = null;
            string password = "";
            if (property.AutoGenerate)
            {
                generated = new TemplatePasswordBuilder(property).Create(property.Template);
                if (!property.ConfirmPassword && !string.IsNullOrEmpty(generated.FullPassword))
                {
                    return generated;
                }
                password = generated.FullPassword;
            }

            while (true)
            {
                FormShowPassword form = new FormShowPassword(this, password, true);
                form.MaskPassword = !property.AutoGenerate && property.MaskPassword;
                if (form.ShowDialog() != DialogResult.OK)
                {
                    return null;
                }
                password = form.Password;
                // The generated password is taken as it is; a typed one must follow the rules.
                if (generated != null && password == generated.FullPassword)
                {
                    return generated;
                }
                string msg = "";
                if (CheckPasswordRule(password, ref msg))
                {
                    return new GeneratedPassword(password, password);
                }
                MessageBox.Show(msg, Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// A free file name in dir for name: "name (2).ext" and so on when name is taken.
        /// </summary>
        private static string uniquePath(string dir, string name)
        {
            string path = Path.Combine(dir, name);
            for (int i = 2; File.Exists(path) || Directory.Exists(path); i++)
            {
                path = Path.Combine(dir, Path.GetFileNameWithoutExtension(name) + " (" + i + ")" + Path.GetExtension(name));
            }
            return path;
        }

        /// <summary>
        /// Saves the attachment in dir as it is (under a free name).
        /// </summary>
        internal bool saveNormal(ItemInterfaceAccessor item, string dir, MSOutlook.Attachment attachment, ref string saved_path)
        {
            try
            {
                string path = uniquePath(dir, attachment.FileName);
                attachment.SaveAsFile(path);
                saved_path = path;
                return true;
            }
            catch (Exception e)
            {
                ErrorLog("Failed to save attachment : " + e.Message);
                MessageBox.Show(e.Message, tr("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
        }

        /// <summary>
        /// Extracts an archive attachment into a new folder in dir, with the password (asked for
        /// when it is missing or wrong). False with error false: not an archive that can be
        /// extracted, so the caller saves it as it is. False with error true: the user cancelled
        /// or the extraction failed. saved_path is the only file extracted, else the folder.
        /// </summary>
        internal bool saveExtract(ItemInterfaceAccessor item, string dir, MSOutlook.Attachment attachment, ref string saved_path,
                                  ref int file_count, ref string password, ref bool error)
        {
            error = false;
            string name = attachment.FileName;
            string ext = Path.GetExtension(name).ToLowerInvariant();
            string sent_ext = item.PasswordInfo != null ? item.PasswordInfo.Extension : null;
            bool supported = SupportExtractArchiveExtensions.Contains(ext) ||
                             (!string.IsNullOrEmpty(sent_ext) && string.Equals(ext.TrimStart('.'), sent_ext.TrimStart('.'), StringComparison.OrdinalIgnoreCase));
            if (!supported)
            {
                return false;
            }

            string temp_dir = Path.Combine(AppWorkPath, Guid.NewGuid().ToString("N"));
            string temp_file = Path.Combine(temp_dir, name);
            string target = null;
            try
            {
                Directory.CreateDirectory(temp_dir);
                attachment.SaveAsFile(temp_file);

                // Opening fails when the file is no archive the extractor reads: saved as it is.
                try
                {
                    using (new SevenZip.SevenZipExtractor(temp_file))
                    {
                    }
                }
                catch (Exception)
                {
                    return false;
                }

                while (true)
                {
                    target = uniquePath(dir, Path.GetFileNameWithoutExtension(name));
                    try
                    {
                        using (SevenZip.SevenZipExtractor extractor = new SevenZip.SevenZipExtractor(temp_file, password))
                        {
                            List<string> names = extractor.ArchiveFileNames.ToList();
                            extractor.ExtractArchive(target);
                            file_count = names.Count;
                            saved_path = names.Count == 1 ? Path.Combine(target, names[0].Replace('/', Path.DirectorySeparatorChar)) : target;
                        }
                        return true;
                    }
                    catch (Exception e)
                    {
                        WarningLog("Cannot extract " + name + " : " + e.Message);
                        try
                        {
                            if (Directory.Exists(target))
                            {
                                Directory.Delete(target, true);
                            }
                        }
                        catch
                        {
                        }
                    }

                    // Wrong or missing password: ask for it.
                    FormShowPassword form = new FormShowPassword(this, "", true);
                    form.Text = tr("Password of") + " " + name;
                    if (form.ShowDialog() != DialogResult.OK)
                    {
                        error = true;
                        return false;
                    }
                    password = form.Password;
                }
            }
            catch (Exception e)
            {
                ErrorLog("Failed to extract attachment : " + e.Message);
                error = true;
                return false;
            }
            finally
            {
                try
                {
                    Directory.Delete(temp_dir, true);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Opens a file or folder with the desktop's handler (xdg-open outside Windows).
        /// </summary>
        internal void ShellOpen(string path)
        {
            try
            {
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
                }
                else
                {
                    Process.Start(new ProcessStartInfo("xdg-open", "\"" + path.Replace("\"", "\\\"") + "\"") { UseShellExecute = false });
                }
            }
            catch (Exception e)
            {
                ErrorLog("Cannot open " + path + " : " + e.Message, "ShellOpen");
            }
        }
    }
}
