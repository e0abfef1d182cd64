/*
 * Tests how the password of an archive attached by the add-in reaches the recipients when a mail
 * is sent. ArchivedMail makes a new mail, attaches one file with attachFileList so the add-in
 * archives it, and returns that archive's password through MeltPassword(0). After Send, SentItems
 * reads the Sent Mail folder. Depending on AutoSend and NextMail, the password goes out in a
 * second mail to the same recipients, is left in an unsent mail shown in an inspector, or is
 * written into the mail itself. Other tests cover mails without an archive and a cancelled
 * confirmation, and the last test calls the private show-password handler through reflection.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EvriLio.Accessor;
using EvriLio.Forms.Attacher;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace EvriLio.Tests
{
    /// <summary>Issue 7: the send checks deliver the password; Show password.</summary>
    public class SendTests
    {
        /// <summary>
        /// Cast&lt;MailItem&gt; requires every item in Sent Mail to be a mail; the tests only ever
        /// send mails.
        /// </summary>
        static MailItem[] SentItems(AddinFixture fx) =>
            fx.Application.Session.GetDefaultFolder(OlDefaultFolders.olFolderSentMail).Items.Cast<MailItem>().ToArray();

        /// <summary>A mail to two recipients with an archive of one file attached by the add-in; its password.</summary>
        static string ArchivedMail(AddinFixture fx, out MailItem mail)
        {
            var acc = Att.NewMail(fx, out mail);
            // "data" names the archive; the false argument is passed unchanged by every test here.
            fx.Logic.attachFileList(acc, false, "data", Att.Files(fx, "a.txt"));
            // Index 0 is the first archive attached to the mail, the only one here.
            return acc.MeltPassword(0);
        }

        [Fact]
        public void PasswordMailGoesToTheSameRecipients()
        {
            using (var fx = new AddinFixture())
            {
                // With AutoSend set, the password mail is sent without user action; the global
                // NextMail is left at the fixture's value.
                fx.Logic.localSettings.Data.ToSendPassword.AutoSend = true;
                string password = ArchivedMail(fx, out MailItem mail);
                mail.Send();

                var sent = SentItems(fx);
                // Two sent items means the original mail plus exactly one password mail.
                Assert.Equal(2, sent.Length);
                Assert.Contains(mail, sent);
                // The original body is untouched, so the password did not go into the mail itself.
                Assert.Equal("Body text", mail.Body);
                MailItem pass = sent.Single(m => m != mail);
                Assert.Contains(password, pass.Body);
                Assert.Equal(mail.To, pass.To);
                // The password mail carries no attachments, so the archive and its password never
                // travel together.
                Assert.Equal(0, pass.Attachments.Count);
                // Only the end of the subject is checked, so the add-in may put text before the
                // original subject.
                Assert.EndsWith("Hello", pass.Subject);
            }
        }

        /// <summary>Issue 13: the password mail of an inline reply is sent once, unchecked, whatever inspector is open.</summary>
        [Fact]
        public void InlineReplySendsOnePasswordMail()
        {
            using (var fx = new AddinFixture())
            {
                fx.Logic.localSettings.Data.ToSendPassword.AutoSend = true;
                MailItem reply = fx.Application.CreateItem(OlItemType.olMailItem);
                reply.To = "alice.johnson@example.com";
                reply.Subject = "RE: Quarterly figures";
                ((ContactItem)fx.Application.Session.GetDefaultFolder(OlDefaultFolders.olFolderContacts).Items[1]).Display(); // an inspector with no accessor
                Explorer explorer = fx.Application.Explorers[1];
                explorer.Display();
                // The reply is edited inline in the explorer, not in an inspector of its own.
                explorer.StartInlineResponse(reply);
                // The dropped file attaches to the active inline reply, whose accessor is then
                // read from CurrentExplorer.ActiveInlineAccessor.
                fx.Logic.FormDropFiles.DropFiles(Att.Files(fx, "a.txt"), false);
                string password = ((ItemInterfaceAccessor)fx.Logic.CurrentExplorer.ActiveInlineAccessor).MeltPassword(0);
                reply.Send();

                MailItem pass = SentItems(fx).Single(m => m != reply);
                // Exactly two sent items means the password mail went out once and was not
                // duplicated.
                Assert.Equal(2, SentItems(fx).Length);
                Assert.Equal(reply.To, pass.To);
                Assert.Contains(password, pass.Body);
                string zip = Path.Combine(fx.DataHome, "a.zip");
                // The archive is saved and extracted with FastZip using the password, which proves
                // the password sent really opens the attached archive.
                reply.Attachments[1].SaveAsFile(zip);
                new FastZip { Password = password }.ExtractZip(zip, fx.DataHome, null);
                Assert.Equal("content of a.txt", File.ReadAllText(Path.Combine(fx.DataHome, "a.txt")));
            }
        }

        [Fact]
        public void PasswordShownInAMailToSendWhenNotSentAutomatically()
        {
            using (var fx = new AddinFixture())
            {
                string password = ArchivedMail(fx, out MailItem mail);
                mail.Send();
                // Without AutoSend, only the original is sent and the password mail is held back.
                Assert.Single(SentItems(fx));
                // The password mail's inspector may not be open right after Send returns, so the
                // loop pumps messages for up to 20 × 50 ms, about one second.
                for (int i = 0; i < 20 && fx.Application.ActiveInspector() == null; i++)
                {
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }
                MailItem shown = fx.Application.ActiveInspector().CurrentItem;
                // The mail shown is left unsent for the user, yet it already has the password and
                // the same recipients.
                Assert.False(shown.Sent);
                Assert.Contains(password, shown.Body);
                Assert.Equal(mail.To, shown.To);
            }
        }

        [Fact]
        public void PasswordWrittenInTheMailItself()
        {
            using (var fx = new AddinFixture())
            {
                // With NextMail off, the password is put into the mail itself instead of a
                // separate mail.
                fx.Logic.globalSettings.Data.ToSendPassword.NextMail.Value = false;
                string password = ArchivedMail(fx, out MailItem mail);
                mail.Send();
                Assert.Equal(new[] { mail }, SentItems(fx));
                // The original body stays at the start and the password is added after it.
                Assert.StartsWith("Body text", mail.Body);
                Assert.Contains(password, mail.Body);
            }
        }

        [Fact]
        public void MailWithoutArchiveGoesOutUnchanged()
        {
            using (var fx = new AddinFixture())
            {
                // With archive type None the file is attached as it is, so there is no password to
                // deliver even though AutoSend is on.
                fx.Logic.globalSettings.Data.Attachment.ArchiveType.Value = EArchiveType.None;
                fx.Logic.localSettings.Data.ToSendPassword.AutoSend = true;
                var acc = Att.NewMail(fx, out MailItem mail);
                fx.Logic.attachFileList(acc, false, "data", Att.Files(fx, "a.txt"));
                mail.Send();
                Assert.Equal(new[] { mail }, SentItems(fx));
                Assert.Equal("Body text", mail.Body);
                // The attachment keeps the original file name, which confirms that no archive was
                // made.
                Assert.Equal("a.txt", mail.Attachments[1].FileName);
            }
        }

        [Fact]
        public void CancelledConfirmationKeepsTheMailUnsent()
        {
            using (var fx = new AddinFixture())
            {
                // With ConfirmEverytime set, one confirmation appears when attaching, answered
                // Yes, and another when sending.
                fx.Logic.globalSettings.Data.Attachment.ConfirmEverytime.Value = true;
                fx.Logic.localSettings.Data.ToSendPassword.AutoSend = true;
                var acc = Att.NewMail(fx, out MailItem mail);
                Att.Answering(() => fx.Logic.attachFileList(acc, false, "data", Att.Files(fx, "a.txt")), f => Att.Click(f, "Yes"));
                Assert.Single(acc.ArchivedFiles);
                // Exactly one form appears during Send, and Cancel stops the send entirely:
                // nothing reaches Sent Mail and the body is left as it was.
                Assert.Single(Att.Answering(() => mail.Send(), f => Att.Click(f, "Cancel")));
                Assert.False(mail.Sent);
                Assert.Empty(SentItems(fx));
                Assert.Equal("Body text", mail.Body);
            }
        }

        /// <summary>Show password after its licence guard (btnInspectorShowPassword): the chosen attachment's password.</summary>
        [Fact]
        public void ShowPasswordShowsThePasswordOfTheChosenAttachment()
        {
            using (var fx = new AddinFixture())
            {
                var acc = Att.NewMail(fx, out MailItem mail);
                fx.Logic.attachFileList(acc, false, "first", Att.Files(fx, "a.txt"));
                fx.Logic.attachFileList(acc, false, "second", Att.Files(fx, "b.txt"));
                // Different passwords for the two archives make sure a wrong choice would fail the
                // final assert.
                Assert.NotEqual(acc.MeltPassword(0), acc.MeltPassword(1));
                string shown = null;
                // The private handler is invoked through reflection with -1, which makes it first
                // offer a list of the mail's archives to choose from.
                var forms = Att.Answering(() => typeof(BizLogic).GetMethod("btnInspectorShowPassword", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(fx.Logic, new object[] { -1 }), f =>
                {
                    // The first form is the archive chooser; any other form is the password
                    // display, whose text box holds the password.
                    if (f is FormOpenAttachments)
                    {
                        var list = Att.Find<ListBox>(f);
                        Assert.Equal(new[] { "first.zip", "second.zip" }, list.Items.Cast<string>());
                        list.SelectedIndex = 1;
                        Att.Click(f, "OK");
                    }
                    else
                    {
                        shown = Att.Find<TextBox>(f).Text;
                        Att.Click(f, "OK");
                    }
                });
                // Exactly two forms are shown: the chooser, then the password of the chosen
                // archive.
                Assert.Equal(2, forms.Count);
                Assert.Equal(acc.MeltPassword(1), shown);
            }
        }
    }
}
