/*
 * Tests per-folder definitions by driving the folder property dialogs directly rather than through
 * a ribbon click. FormPart loads the folder's properties through BizLogic and builds the
 * association or attach form. A callback answers that form, and FormPart then stores the property
 * on OK or removes it on Abort. Read does a fresh lookup and reports whether the folder has its
 * own entry. The tests check three things: a definition set on a folder is inherited by its
 * subfolder and overrides the global values there, the attach form's save folder reaches the
 * folder's mails, and a folder outside any account brings up only a message.
 */
using System.IO;
using System.Windows.Forms;
using EvriLio.Forms.Attacher;
using EvriLio.Logic.Attacher;
using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace EvriLio.Tests
{
    /// <summary>Issue 5: per-folder definitions, through the form part of attacher_folder_assoc_property.</summary>
    public class FolderPropertyTests
    {
        /// <summary>The code of attacher_folder_assoc_property after its licence guard, on folder.</summary>
        static DialogResult FormPart(AddinFixture fx, MAPIFolder folder, int form_type, System.Action<Form> answer)
        {
            BizLogic L = fx.Logic;
            SsOutlook.AccountInformation account = null;
            // account is filled through ref and its DisplayName is read below, so this helper
            // needs a folder that belongs to an account.
            FolderProperties fps = L.GetCurrentFolderProperties(folder, ref account);
            bool registered = false;
            // registered comes back false when the folder has no entry of its own; the forms
            // receive !registered, and the attach test shows the Remove button is then disabled.
            FolderProperty p = fps.getFolderProperty(folder, ref registered, true);
            string path = L.getDisplayFolderPath(folder.FullFolderPath);
            // A form_type of 0 selects the association form and any other value selects the attach
            // form; both take the same constructor arguments.
            FormFolderProperty form = form_type == 0
                ? (FormFolderProperty)new FormFolderAssocProperty(L, L.CheckLicense().RunType, L.globalSettings.Locked, path, account.DisplayName, p, !registered)
                : new FormFolderAttachProperty(L, L.CheckLicense().RunType, L.globalSettings.Locked, path, account.DisplayName, p, !registered);
            DialogResult r = DialogResult.None;
            // Att.Answering runs the modal ShowDialog while the answer callback acts on the shown
            // form; the result reaches r through the closure.
            Att.Answering(() => r = form.ShowDialog(), answer);
            // The Remove button ends the dialog with Abort, which deletes the folder's entry;
            // Cancel or any other result changes nothing. The asserts make a failed store or
            // removal fail the test.
            if (r == DialogResult.OK)
                Assert.True(fps.setFolderProperty(folder, form.FolderProperty));
            else if (r == DialogResult.Abort)
                Assert.True(fps.removeFolderProperty(folder));
            return r;
        }

        static FolderProperty Read(AddinFixture fx, MAPIFolder folder, out bool registered)
        {
            SsOutlook.AccountInformation account = null;
            registered = false;
            return fx.Logic.GetCurrentFolderProperties(folder, ref account).getFolderProperty(folder, ref registered, true);
        }

        [Fact]
        public void DefinitionIsStoredInheritedByASubfolderAndRemoved()
        {
            using (var fx = new AddinFixture())
            {
                // With the global archive type set to None, any other archive type seen on the
                // mail can only come from the folder definition.
                fx.Logic.globalSettings.Data.Attachment.ArchiveType.Value = EArchiveType.None;
                MAPIFolder inbox = fx.Application.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox);
                MAPIFolder sub = inbox.Folders.Add("Projects");
                // Move returns the item in its new folder, so the mail used below sits in the
                // subfolder, not in the inbox.
                MailItem mail = ((MailItem)fx.Application.CreateItem(OlItemType.olMailItem)).Move(sub);
                // The accessor is opened before the definition exists, and its AttachmentProperty
                // is read again after each change, so the value is taken at read time.
                var acc = Att.Open(fx, mail);
                Assert.Equal(EArchiveType.None, acc.AttachmentProperty.ArchiveType);

                Assert.Equal(DialogResult.OK, FormPart(fx, inbox, 0, f =>
                {
                    // The combo box is found because it lists ZipAes256 among its items, and the
                    // template box is found by its current text "$RV".
                    Att.Find<ComboBox>(f, c => c.Items.Contains(EArchiveType.ZipAes256)).SelectedItem = EArchiveType.ZipAes256;
                    Att.Find<TextBox>(f, t => t.Text == "$RV").Text = "ab$RV";
                    Att.Find<CheckBox>(f, c => c.Text == "Send the password in a next mail").Checked = false;
                    Att.Click(f, "OK");
                }));

                // The inbox has its own entry, while the subfolder has none yet reads the inbox's
                // values.
                FolderProperty own = Read(fx, inbox, out bool registered);
                Assert.True(registered);
                Assert.Equal(EArchiveType.ZipAes256, own.ArchiveType);
                FolderProperty inherited = Read(fx, sub, out registered);
                Assert.False(registered);
                Assert.Equal("ab$RV", inherited.MakingTemplate);
                Assert.False(inherited.NextMail);

                // The folder's values replace the global ones for a mail in the subfolder.
                CryptAttachProperty cap = acc.AttachmentProperty;
                Assert.Equal(EArchiveType.ZipAes256, cap.ArchiveType);
                Assert.Equal("ab$RV", cap.Template);
                Assert.False(cap.NextMail);
                // The folder's NextMail=false leaves the global value true; a folder definition
                // does not write the global settings.
                Assert.True(fx.Logic.globalSettings.Data.ToSendPassword.NextMail.Value);

                // Remove (Abort) on the folder with its own definition.
                Assert.Equal(DialogResult.Abort, FormPart(fx, inbox, 0, f => Att.Click(f, "Remove")));
                // Once the inbox entry is gone, the subfolder falls back to the global archive
                // type None and still has no entry.
                Assert.Equal(EArchiveType.None, Read(fx, sub, out registered).ArchiveType);
                Assert.False(registered);
                Assert.Equal(EArchiveType.None, acc.AttachmentProperty.ArchiveType);
            }
        }

        [Fact]
        public void AttachFormStoresTheSaveFolderUsedByTheFolderMails()
        {
            using (var fx = new AddinFixture())
            {
                MAPIFolder inbox = fx.Application.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox);
                // FullName gives the absolute path, which is compared exactly with what the mail's
                // accessor returns at the end.
                string dir = Directory.CreateDirectory(Path.Combine(fx.DataHome, "saved")).FullName;
                // Without an own definition there is nothing to remove.
                FormPart(fx, inbox, 1, f =>
                {
                    Assert.False(Att.Find<Button>(f, b => b.Text == "Remove").Enabled);
                    // Find without a predicate takes the form's text box for the save directory.
                    Att.Find<TextBox>(f).Text = dir;
                    Att.Find<CheckBox>(f, c => c.Text == "Keep this folder").Checked = true;
                    Att.Click(f, "OK");
                });
                FolderProperty p = Read(fx, inbox, out bool registered);
                Assert.True(registered);
                Assert.True(p.KeepFolder);
                // Outlook collections start at 1, so this is the first mail already in the
                // fixture's inbox.
                var acc = Att.Open(fx, (MailItem)inbox.Items[1]);
                // The stored save directory becomes the previous folder offered for a mail in the
                // inbox.
                Assert.Equal(dir, acc.getPreviousFolder(null, true));
            }
        }

        [Fact]
        public void AFolderWithoutAccountIsNotAssociationable()
        {
            using (var fx = new AddinFixture())
            {
                Explorer explorer = fx.Application.Explorers[1];
                explorer.Display();
                // The "Archive" store's folder has no account, so association should be refused
                // for it.
                explorer.SelectFolder(fx.Application.Session.Folders["Archive"].Folders["Old mail"]);
                // actionAssocFolderProperty works on the folder selected in the explorer; every
                // shown form is answered with OK, and the titles of the shown forms are collected.
                var shown = Att.Answering(() => fx.Logic.actionAssocFolderProperty(null), f => f.DialogResult = DialogResult.OK);
                // Exactly one form titled with the add-in title appears, which is the refusal
                // message rather than a property dialog.
                Assert.Equal(new[] { fx.Logic.Title }, shown);

                explorer.SelectFolder(fx.Application.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox));
                // For the inbox no form title is recorded, so the message appears only for the
                // folder without an account.
                Assert.Empty(Att.Answering(() => fx.Logic.actionAssocFolderProperty(null), f => f.DialogResult = DialogResult.OK));
            }
        }
    }
}
