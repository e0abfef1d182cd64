using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using EvriLio.Logic;
using EvriLio.Logic.Attacher;
using Sealed;
using SsOutlook;
using Outlook = Microsoft.Office.Interop.Outlook;
using LocalSecToSendPassword = EvriLio.Settings.Attacher.Local.SecToSendPassword;
using GlobalSecToSendPassword = EvriLio.Settings.Attacher.Global.SecToSendPassword;

namespace EvriLio.Accessor
{
    /// <summary>
    /// The accessor of a mail the add-in manages: its attachment settings (from the settings and
    /// the definition of its folder), the archives the add-in attached with their passwords,
    /// the attachment events, the send checks that deliver the password, and the saved-file
    /// records of its attachments.
    /// </summary>
    public class ItemInterfaceAccessor : ItemEventAccessor
    {
        /// <summary>
        /// An archive the add-in attached to this mail, and its password.
        /// </summary>
        public class ArchivedFile
        {
            /// <summary>The attachment's file name.</summary>
            public string FileName { get; set; }
            public string Password { get; set; }
            /// <summary>The part of the password that is notified when not the full one.</summary>
            public string RandomText { get; set; }
        }

        private BizLogic Biz { get { return (BizLogic)Logic; } }

        /// <summary>The template expansion of this mail (its undo records stay with it).</summary>
        public TemplateExtender TemplateExtender { get; private set; }

        /// <summary>The password header read from the mail (written by the send checks).</summary>
        public PasswordInfoHeader PasswordInfo { get; private set; }

        /// <summary>The saved-file records of the attachments (X-BizAttacher-SavedInfo).</summary>
        internal SavedInfoHeader _savedInfoHeader;

        /// <summary>The file names of the mail's attachments, in order (index 0 is Attachments[1]).</summary>
        public List<string> AttachFiles { get; private set; }

        /// <summary>The archives attached by the add-in, kept for sending.</summary>
        public List<ArchivedFile> ArchivedFiles { get; private set; }

        /// <summary>True while the attachment event handlers are hooked.</summary>
        public bool OnAttachmentEventsHandled { get; private set; }

        private Outlook.ItemEvents_10_Event attachmentEvents;

        public ItemInterfaceAccessor(BizLogic logic, object item, bool is_inline, bool release_on_close,
                                     bool inspector_child, bool manage_reply, bool manage_attachments)
            : base(logic, item, is_inline, release_on_close, inspector_child, manage_reply, manage_attachments)
        {
            TemplateExtender = new TemplateExtender();
            AttachFiles = new List<string>();
            ArchivedFiles = new List<ArchivedFile>();
            PasswordInfo = new PasswordInfoHeader(logic);
            PasswordInfo.Load(this);
            _savedInfoHeader = new SavedInfoHeader();
            _savedInfoHeader.Load(this);
            ChangedAttachmentsProperties();
            if (manage_attachments)
            {
                setAttachmentDelegates();
            }
        }

        public override void Close()
        {
            resetAttachmentDelegates();
            base.Close();
        }

        #region Item
        /// <summary>
        /// The mail has been sent (a received mail counts as sent, as in Outlook).
        /// </summary>
        public bool Sent
        {
            get
            {
                Outlook.MailItem mail = Item as Outlook.MailItem;
                return mail != null && mail.Sent;
            }
        }

        public LicenseInfo CheckLicense()
        {
            return Biz.CheckLicense();
        }

        public bool CheckLicenseGuard(ELicenseType license_type)
        {
            return Biz.CheckLicenseGuard(license_type) != null;
        }

        /// <summary>The folder that holds the mail (Drafts for a new one), or null.</summary>
        private Outlook.MAPIFolder getFolder()
        {
            try
            {
                dynamic item = Item;
                return item.Parent as Outlook.MAPIFolder;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>The folder definitions of the mail's account, or null.</summary>
        private FolderProperties getFolderProperties(Outlook.MAPIFolder folder)
        {
            AccountInformation account = null;
            return folder == null ? null : Biz.GetCurrentFolderProperties(folder, ref account);
        }
        #endregion

        #region Attachment settings
        /// <summary>
        /// The attachment settings for this mail: the settings with the definition of its folder
        /// (its own or its nearest parent's) laid over them.
        /// </summary>
        public CryptAttachProperty AttachmentProperty
        {
            get
            {
                FolderProperty folder_property = null;
                try
                {
                    Outlook.MAPIFolder folder = getFolder();
                    FolderProperties properties = getFolderProperties(folder);
                    if (properties != null)
                    {
                        bool registered = false;
                        folder_property = properties.getFolderProperty(folder, ref registered, true);
                    }
                }
                catch (Exception e)
                {
                    Logic.ErrorLog("Failed to read the folder definition : " + e.Message);
                }
                return new CryptAttachProperty(Biz, folder_property);
            }
        }

        /// <summary>
        /// The archive type to use; with Ctrl held, CtrlBehavior switches it (NoArchive: none;
        /// Archive: the setting, or Zip when the setting is none).
        /// </summary>
        public EArchiveType ArchiveTypeSetting(bool ctrl)
        {
            CryptAttachProperty property = AttachmentProperty;
            EArchiveType type = property.ArchiveType;
            if (ctrl)
            {
                if (property.CtrlBehavior == ECtrlBehavior.NoArchive)
                {
                    type = EArchiveType.None;
                }
                else if (property.CtrlBehavior == ECtrlBehavior.Archive && type == EArchiveType.None)
                {
                    type = EArchiveType.Zip;
                }
            }
            return type;
        }

        /// <summary>Keeps the password of an archive just attached, for sending.</summary>
        internal void AddArchivedFile(string file_name, GeneratedPassword password)
        {
            ArchivedFiles.RemoveAll(a => string.Equals(a.FileName, file_name, StringComparison.OrdinalIgnoreCase));
            ArchivedFiles.Add(new ArchivedFile { FileName = file_name, Password = password.FullPassword, RandomText = password.RandomText });
        }

        /// <summary>
        /// The password of attachment index0: the one kept when the add-in archived it, else the
        /// mail's password header, else the one recorded when it was saved; "" when none.
        /// </summary>
        public string MeltPassword(int index0)
        {
            if (0 <= index0 && index0 < AttachFiles.Count)
            {
                ArchivedFile archived = ArchivedFiles.FirstOrDefault(a => string.Equals(a.FileName, AttachFiles[index0], StringComparison.OrdinalIgnoreCase));
                if (archived != null)
                {
                    return archived.Password;
                }
            }
            if (PasswordInfo != null && !string.IsNullOrEmpty(PasswordInfo.FullPassword))
            {
                return PasswordInfo.FullPassword;
            }
            SavedInfoHeader header = _savedInfoHeader ?? new SavedInfoHeader();
            if (header.Load(this))
            {
                _savedInfoHeader = header;
            }
            SavedInfo saved = header.Find(index0, false);
            return saved != null && saved.hasPassword() ? saved.Password : "";
        }
        #endregion

        #region Attachments
        public Outlook.Attachments getAttachments()
        {
            try
            {
                dynamic item = Item;
                return item == null ? null : (Outlook.Attachments)item.Attachments;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Attachment index0 (0-based), or null.</summary>
        public Outlook.Attachment getAttachment(int index0)
        {
            Outlook.Attachments attachments = getAttachments();
            if (attachments == null || index0 < 0 || attachments.Count <= index0)
            {
                return null;
            }
            return attachments[index0 + 1];
        }

        /// <summary>
        /// Reads the mail's attachments again (AttachFiles), and forgets kept archives that were
        /// removed from the mail.
        /// </summary>
        public void ChangedAttachmentsProperties()
        {
            List<string> names = new List<string>();
            Outlook.Attachments attachments = getAttachments();
            if (attachments != null)
            {
                for (int i = 1; i <= attachments.Count; i++)
                {
                    names.Add(attachments[i].FileName);
                }
            }
            AttachFiles = names;
            ArchivedFiles.RemoveAll(a => !names.Contains(a.FileName, StringComparer.OrdinalIgnoreCase));
        }

        /// <summary>Hooks the mail's attachment events.</summary>
        public void setAttachmentDelegates()
        {
            if (OnAttachmentEventsHandled)
            {
                return;
            }
            attachmentEvents = Item as Outlook.ItemEvents_10_Event;
            if (attachmentEvents != null)
            {
                attachmentEvents.AttachmentAdd += onAttachmentAdd;
                attachmentEvents.AttachmentRemove += onAttachmentRemove;
                attachmentEvents.BeforeAttachmentRead += onBeforeAttachmentRead;
                OnAttachmentEventsHandled = true;
            }
        }

        /// <summary>Unhooks the mail's attachment events.</summary>
        public void resetAttachmentDelegates()
        {
            if (attachmentEvents != null)
            {
                attachmentEvents.AttachmentAdd -= onAttachmentAdd;
                attachmentEvents.AttachmentRemove -= onAttachmentRemove;
                attachmentEvents.BeforeAttachmentRead -= onBeforeAttachmentRead;
                attachmentEvents = null;
            }
            OnAttachmentEventsHandled = false;
        }

        private void onAttachmentAdd(Outlook.Attachment attachment)
        {
            ChangedAttachmentsProperties();
        }

        private void onAttachmentRemove(Outlook.Attachment attachment)
        {
            ChangedAttachmentsProperties();
        }

        /// <summary>
        /// The user opens an attachment of a sent or received mail: the add-in saves and opens it
        /// (onSaveOpenAttachments) instead of Outlook.
        /// </summary>
        private void onBeforeAttachmentRead(Outlook.Attachment attachment, ref bool Cancel)
        {
            if (Cancel || !Sent)
            {
                return;
            }
            Cancel = true;
            Biz.onSaveOpenAttachments(this, attachment.Index - 1);
        }
        #endregion

        #region Saved files
        /// <summary>
        /// The folder to save this mail's attachments in: the folder of the saved file, else the
        /// previous folder of the mail's folder definition; with use_default, the default previous
        /// folder when there is none.
        /// </summary>
        public string getPreviousFolder(SavedInfo saved_info, bool use_default)
        {
            string path = null;
            if (saved_info != null && !string.IsNullOrEmpty(saved_info.FileName))
            {
                string dir = Path.GetDirectoryName(saved_info.FileName);
                if (Directory.Exists(dir))
                {
                    path = dir;
                }
            }
            if (string.IsNullOrEmpty(path))
            {
                Outlook.MAPIFolder folder = getFolder();
                FolderProperties properties = getFolderProperties(folder);
                if (properties != null)
                {
                    path = properties.getPreviousFolder(folder);
                }
            }
            if (string.IsNullOrEmpty(path) && use_default)
            {
                path = Biz.getDefaultPreviousFolder();
            }
            return path;
        }

        /// <summary>
        /// Remembers the folder attachments were saved in: in the definition of the mail's folder
        /// when it has one of its own (unless it keeps its folder), else as the default folder.
        /// </summary>
        public void setPreviousFolder(string path)
        {
            Outlook.MAPIFolder folder = getFolder();
            FolderProperties properties = getFolderProperties(folder);
            if (properties != null)
            {
                bool registered = false;
                properties.getFolderProperty(folder, ref registered, false);
                if (registered)
                {
                    properties.setPreviousFolder(folder, path, false);
                    return;
                }
            }
            Biz.setDefaultPreviousFolder(path);
            Biz.localSettings.Write();
        }
        #endregion

        #region Send
        /// <summary>
        /// The send checks: for a mail with archives attached by the add-in, the password is
        /// delivered as the settings say (in the mail itself, or in a password mail to the same
        /// recipients, sent or shown), and the password, mail and mailer headers are saved on the
        /// mail. A mail without archives goes out unchanged. Cancel stops the send.
        /// </summary>
        public void ItemSend(ref bool Cancel)
        {
            Outlook.MailItem mail = Item as Outlook.MailItem;
            if (mail == null)
            {
                return;
            }
            MailItemInfoHeader mail_info = new MailItemInfoHeader(Biz);
            mail_info.Load(this);
            // A password mail made here is not handled again.
            if (mail_info.PassMail || mail_info.IgnoreItemSend)
            {
                return;
            }
            ChangedAttachmentsProperties();
            if (ArchivedFiles.Count == 0)
            {
                return;
            }

            CryptAttachProperty property = AttachmentProperty;
            string full_password = joinPasswords(false);
            string notify_password = property.NotifyFullPassword ? full_password : joinPasswords(true);
            bool deliver = property.InsertPasswordType != GlobalSecToSendPassword.EInsertPasswordType.None;

            if (property.ConfirmEverytime)
            {
                string how = !deliver ? Logic.tr("The password is not sent.")
                           : property.NextMail ? Logic.tr("The password is sent in a separate mail.")
                           : Logic.tr("The password is written in this mail.");
                if (MessageBox.Show(how + Environment.NewLine + Logic.tr("Send the mail?"), Logic.Title,
                                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                {
                    Cancel = true;
                    return;
                }
            }

            if (deliver)
            {
                if (property.NextMail)
                {
                    sendPasswordMail(mail, property, notify_password);
                }
                else
                {
                    insertPassword(mail, property, notify_password);
                }
            }

            PasswordInfoHeader password_info = new PasswordInfoHeader(Biz);
            password_info.FullPassword = full_password;
            password_info.NotifyPassword = notify_password;
            password_info.From = From ?? "";
            string sender = mail.SenderEmailAddress ?? "";
            password_info.Domain = sender.Contains("@") ? sender.Substring(sender.IndexOf('@') + 1) : "";
            password_info.Extension = Path.GetExtension(ArchivedFiles[0].FileName).TrimStart('.');
            password_info.PictureFileName = property.InsertPasswordType == GlobalSecToSendPassword.EInsertPasswordType.Picture ? property.PictureFileName : "";
            password_info.Save(this);
            PasswordInfo = password_info;

            mail_info.AttachedOnce = true;
            mail_info.Save(this);
            new MailerAddinHeader(Biz).Save(this);
        }

        /// <summary>
        /// The password of the only archive, or "name: password" lines for several; with
        /// notify, the notified part of each password.
        /// </summary>
        private string joinPasswords(bool notify)
        {
            Func<ArchivedFile, string> pick = a => notify && !string.IsNullOrEmpty(a.RandomText) ? a.RandomText : a.Password;
            if (ArchivedFiles.Count == 1)
            {
                return pick(ArchivedFiles[0]);
            }
            return string.Join(Environment.NewLine, ArchivedFiles.Select(a => a.FileName + ": " + pick(a)));
        }

        private static string text(byte[] bytes)
        {
            return bytes == null ? "" : Encoding.UTF8.GetString(bytes);
        }

        /// <summary>The password text to insert: the format with its placeholder replaced.</summary>
        private static string passwordText(CryptAttachProperty property, string password)
        {
            string format = text(property.InsertFormat);
            if (format.Contains(LocalSecToSendPassword.PasswordPlaceholder))
            {
                return format.Replace(LocalSecToSendPassword.PasswordPlaceholder, password);
            }
            return string.IsNullOrEmpty(format) ? password : format + " " + password;
        }

        /// <summary>
        /// Puts insert into body at the position the settings give: at the top, before the
        /// signature (when the body has it), or at the bottom.
        /// </summary>
        private static string insertText(string body, string insert, CryptAttachProperty property)
        {
            body = body ?? "";
            string signature = text(property.Signature);
            int sig_pos = string.IsNullOrEmpty(signature) ? -1 : body.LastIndexOf(signature, StringComparison.Ordinal);
            LocalSecToSendPassword.EInsertPasswordPosition position = sig_pos >= 0 ? property.InsertPasswordPosition : property.InsertPasswordNoSigunature;
            string nl = Environment.NewLine;
            switch (position)
            {
                case LocalSecToSendPassword.EInsertPasswordPosition.Top:
                    return insert + nl + nl + body;
                case LocalSecToSendPassword.EInsertPasswordPosition.BeforeSignature:
                    if (sig_pos >= 0)
                    {
                        return body.Substring(0, sig_pos) + insert + nl + nl + body.Substring(sig_pos);
                    }
                    break;
            }
            return body.Length == 0 ? insert : body + nl + nl + insert;
        }

        /// <summary>Writes the password into the mail itself (text, or a picture attached).</summary>
        private void insertPassword(Outlook.MailItem mail, CryptAttachProperty property, string password)
        {
            if (property.InsertPasswordType == GlobalSecToSendPassword.EInsertPasswordType.Picture)
            {
                attachPasswordPicture(mail, property, password);
            }
            else
            {
                mail.Body = insertText(mail.Body, passwordText(property, password), property);
            }
        }

        /// <summary>
        /// Makes the password mail to the same recipients, marked so that it is not handled
        /// again, and sends it (AutoSend; after DelayPasswordMailPerMB seconds per MB of
        /// attachments) or shows it to the user.
        /// </summary>
        private void sendPasswordMail(Outlook.MailItem mail, CryptAttachProperty property, string password)
        {
            Outlook.MailItem next_mail = Biz.OutlookApplication.CreateItem(Outlook.OlItemType.olMailItem) as Outlook.MailItem;
            if (next_mail == null)
            {
                throw new InvalidOperationException("Cannot create the password mail.");
            }
            Outlook.Recipients recipients = mail.Recipients;
            for (int i = 1; i <= recipients.Count; i++)
            {
                Outlook.Recipient r = recipients[i];
                Outlook.Recipient added = next_mail.Recipients.Add(string.IsNullOrEmpty(r.Address) ? r.Name : r.Address);
                added.Type = r.Type;
            }
            next_mail.Recipients.ResolveAll();
            string subject = text(property.Subject);
            next_mail.Subject = string.IsNullOrEmpty(mail.Subject) ? subject : subject + " - " + mail.Subject;
            next_mail.Body = text(property.Signature);
            insertPassword(next_mail, property, password);

            ItemInterface next_interface = new ItemInterface(Logic, next_mail, false);
            MailItemInfoHeader next_info = new MailItemInfoHeader(Biz);
            next_info.PassMail = true;
            next_info.Save(next_interface);
            new MailerAddinHeader(Biz).Save(next_interface);

            if (property.AutoSend)
            {
                long size = 0;
                Outlook.Attachments attachments = mail.Attachments;
                for (int i = 1; i <= attachments.Count; i++)
                {
                    size += attachments[i].Size;
                }
                int delay_ms = (int)Math.Min(int.MaxValue, (long)property.DelayPasswordMailPerMB * 1000L * size / (1024 * 1024));
                if (delay_ms <= 0)
                {
                    next_mail.Send();
                }
                else
                {
                    Seal.General.DelayEvent delay = new Seal.General.DelayEvent(delay_ms);
                    delay.OnDelay += (sender, e) =>
                    {
                        try
                        {
                            ((Outlook.MailItem)sender).Send();
                        }
                        catch (Exception ex)
                        {
                            Logic.ErrorLog("Failed to send the password mail : " + ex.Message);
                        }
                    };
                    delay.Delay(next_mail);
                }
            }
            else
            {
                Biz.DelayedDisplay(next_mail);
            }
        }

        /// <summary>
        /// Draws the password text as a PNG (PictureFileName, in the font the settings give) and
        /// attaches it to mail.
        /// </summary>
        private void attachPasswordPicture(Outlook.MailItem mail, CryptAttachProperty property, string password)
        {
            string caption = passwordText(property, password);
            FontStyle style = (property.Bold ? FontStyle.Bold : FontStyle.Regular) | (property.Italic ? FontStyle.Italic : FontStyle.Regular);
            string name = string.IsNullOrEmpty(property.PictureFileName) ? "password.png" : Path.GetFileName(property.PictureFileName);
            string dir = Path.Combine(Logic.AppWorkPath, Guid.NewGuid().ToString("N"));
            string path = Path.Combine(dir, name);
            Directory.CreateDirectory(dir);
            try
            {
                using (Font font = new Font(string.IsNullOrEmpty(property.Font) ? "Arial" : property.Font, (float)(property.Point > 0 ? property.Point : 12), style))
                {
                    Size size;
                    using (Bitmap measure = new Bitmap(1, 1))
                    using (Graphics g = Graphics.FromImage(measure))
                    {
                        size = Size.Ceiling(g.MeasureString(caption, font));
                    }
                    using (Bitmap bitmap = new Bitmap(size.Width + 20, size.Height + 20))
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        g.Clear(Color.White);
                        g.DrawString(caption, font, Brushes.Black, 10, 10);
                        bitmap.Save(path, ImageFormat.Png);
                    }
                }
                bool own = ReferenceEquals(mail, Item) && OnAttachmentEventsHandled;
                if (own)
                {
                    resetAttachmentDelegates();
                }
                try
                {
                    mail.Attachments.Add(path, Type.Missing, Type.Missing, Type.Missing);
                }
                finally
                {
                    if (own)
                    {
                        setAttachmentDelegates();
                    }
                }
            }
            finally
            {
                try
                {
                    Directory.Delete(dir, true);
                }
                catch
                {
                }
            }
        }
        #endregion
    }
}
