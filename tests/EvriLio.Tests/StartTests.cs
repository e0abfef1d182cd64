/*
 * Start-up checks for the add-in fixture: a too-short password is refused with its length message,
 * and a new mail opened in an inspector is wrapped by the add-in. Sending that mail passes through
 * the add-in's ItemSend handler, which writes an entry to the log file.
 */
using System.Linq;
using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace EvriLio.Tests
{
    public class StartTests
    {
        [Fact]
        public void PasswordBreakingTheLengthRuleIsRefused()
        {
            using (var fx = new AddinFixture())
            {
                string msg = null;
                // "ab2" has three characters, which breaks the length rule; the message comes back
                // through ref.
                Assert.False(fx.Logic.CheckPasswordRule("ab2", ref msg));
                Assert.Equal("Invalid password length", msg);
            }
        }

        [Fact]
        public void NewMailIsManagedAndSentThroughTheAddin()
        {
            using (var fx = new AddinFixture())
            {
                // At start the one explorer is wrapped by an ExplorerWrapper.
                Assert.Single(fx.Logic.ExplorersManager.Items);
                Assert.IsType<ExplorerWrapper>(fx.Logic.ExplorersManager.Items[0]);

                MailItem mail = fx.Application.CreateItem(OlItemType.olMailItem);
                mail.To = "someone@example.com";
                mail.Subject = "Hello";
                Inspector inspector = fx.Application.Inspectors.Add(mail);
                inspector.Display();
                // Find returns the manager's item type; the as cast gives null, failing the next
                // assert, when the item is not an InspectorWrapper.
                var wrapper = fx.Logic.InspectorsManager.Find(inspector) as InspectorWrapper;
                Assert.NotNull(wrapper);
                Assert.NotNull(wrapper.CurrentItemInterface);
                Assert.Same(mail, wrapper.CurrentItemInterface.OutlookItem);

                mail.Send();
                Assert.True(mail.Sent);
                // The log entry shows the add-in's ItemSend handler ran during Send.
                Assert.Contains("ApplicationWrapper::OnItemSend", System.IO.File.ReadAllText(System.IO.Path.Combine(fx.Logic.AppDataPath, "EvriLio.log")));
                MAPIFolder sent = fx.Application.Session.GetDefaultFolder(OlDefaultFolders.olFolderSentMail);
                Assert.Contains(mail, sent.Items.Cast<object>());
            }
        }
    }
}
