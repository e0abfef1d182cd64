using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace EvriLio.Tests
{
    /// <summary>Issue 10: template expansion through the accessor's TemplateExtender (behind the etExtendTemplate guard).</summary>
    public class TemplateTests
    {
        static string Expand(AddinFixture fx, string body, out bool changed, out MailItem mail)
        {
            var acc = Att.NewMail(fx, out mail);
            mail.CC = "david.brown@example.com";
            mail.Body = body;
            changed = acc.TemplateExtender.ExchangeTemplate(acc);
            string expanded = mail.Body;
            acc.TemplateExtender.UndoTemplate(acc);
            return expanded;
        }

        [Fact]
        public void RecipientNamesAreJoinedAndUndone()
        {
            using (var fx = new AddinFixture())
            {
                string body = "Dear $t($n, )\ncc: $c($n)\nthanks";
                Assert.Equal("Dear Alice Johnson, Carol White\ncc: David Brown\nthanks", Expand(fx, body, out bool changed, out MailItem mail));
                Assert.True(changed);
                Assert.Equal(body, mail.Body);
            }
        }

        [Fact]
        public void RepeatedCompanyIsWrittenOnce()
        {
            using (var fx = new AddinFixture())
            {
                Assert.Equal("Dear Example Corp Alice Johnson, Carol White\nthanks", Expand(fx, "Dear $t($o$n, )\nthanks", out _, out _));
                Assert.Equal("Dear Example Corp Alice Johnson\nExample Corp Carol White\nthanks".Replace("\nE", System.Environment.NewLine + "E"),
                             Expand(fx, "Dear $t($O$n)\nthanks", out _, out _));
            }
        }

        [Fact]
        public void BodyWithoutPlaceholdersIsLeftUnchanged()
        {
            using (var fx = new AddinFixture())
            {
                Assert.Equal("Dear all, $x(n) costs $5\nthanks", Expand(fx, "Dear all, $x(n) costs $5\nthanks", out bool changed, out MailItem mail));
                Assert.False(changed);
                Assert.Equal("Dear all, $x(n) costs $5\nthanks", mail.Body);
            }
        }
    }
}
