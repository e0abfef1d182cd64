/*
 * Tests template expansion in a mail body. Expand makes a mail to the given To list with a fixed
 * Cc and sets the body. It then runs ExchangeTemplate, captures the expanded body and calls
 * UndoTemplate, so every test covers both the expansion and its undo. Expected strings are written
 * with "\n" and converted to Environment.NewLine, because the expanded body holds the platform's
 * line breaks.
 */
using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace EvriLio.Tests
{
    /// <summary>Issue 10: template expansion through the accessor's TemplateExtender (behind the etExtendTemplate guard).</summary>
    public class TemplateTests
    {
        /// <summary>
        /// The default To list has two recipients, so separators between entries are exercised.
        /// </summary>
        const string AC = "alice.johnson@example.com; carol.white@example.com";

        static string Expand(AddinFixture fx, string body, out bool changed, out MailItem mail, string to = AC)
        {
            var acc = Att.NewMail(fx, out mail, to);
            mail.CC = "david.brown@example.com";
            mail.Body = body;
            // changed reports whether any placeholder was replaced.
            changed = acc.TemplateExtender.ExchangeTemplate(acc);
            string expanded = mail.Body;
            // Undo runs on every call, so the tests can check that mail.Body is back to the input.
            acc.TemplateExtender.UndoTemplate(acc);
            return expanded;
        }

        [Fact]
        public void RecipientNamesAreJoinedAndUndone()
        {
            using (var fx = new AddinFixture())
            {
                string body = "Dear $t($n, )\ncc: $c($n)\nthanks";
                // The expected text shows the To list expanded with names joined by ", " and the
                // Cc list expanded on its own line.
                Assert.Equal("Dear Alice Johnson, Carol White\ncc: David Brown\nthanks", Expand(fx, body, out bool changed, out MailItem mail));
                Assert.True(changed);
                // After undo the body is exactly the original template again.
                Assert.Equal(body, mail.Body);
            }
        }

        [Fact]
        public void RepeatedCompanyIsWrittenOnce()
        {
            using (var fx = new AddinFixture())
            {
                Assert.Equal("Dear Example Corp Alice Johnson, Carol White\nthanks", Expand(fx, "Dear $t($o$n, )\nthanks", out _, out _));
                // Here the company is repeated for each recipient on a new line. Only the break
                // before a company line is converted, since only that break comes from the
                // expansion.
                Assert.Equal("Dear Example Corp Alice Johnson \nExample Corp Carol White\nthanks".Replace("\nE", System.Environment.NewLine + "E"),
                             Expand(fx, "Dear $t($O$n)\nthanks", out _, out _));
            }
        }

        /// <summary>Issue 17: a separator is dropped only where it ends an entry: the last recipient's, or at a company change a line break follows.</summary>
        [Theory]
        [InlineData("Dear $t($n, )", "Dear Alice Johnson, Bob Smith", "alice.johnson@example.com; bob.smith@example.org")]
        [InlineData("Hi $t($f$l, )", "Hi Alice Johnson, Carol White", AC)]
        [InlineData("$t($j$n, )", "Sales Manager Alice Johnson, Sales Assistant Carol White", AC)]
        [InlineData("Dear $t($n)", "Dear Alice Johnson Carol White", AC)]
        [InlineData("$t($o$n, )", "Example Corp Alice Johnson, Carol White\nExample Org Bob Smith", AC + "; bob.smith@example.org")]
        public void SeparatorsEndOnlyAnEntry(string body, string expected, string to)
        {
            using (var fx = new AddinFixture())
            {
                // Every "\n" in the expected text stands for a line break made by the expansion.
                Assert.Equal(expected.Replace("\n", System.Environment.NewLine), Expand(fx, body, out _, out _, to));
            }
        }

        /// <summary>Issue 24: a company line breaks only where the company changes; a code's own 'r' breaks the line after it.</summary>
        [Theory]
        [InlineData("$t($O,r$n, )", "Example Corp,\nAlice Johnson, \nExample Corp,Carol White", AC)]
        [InlineData("Dear $t($nr)thanks", "Dear Alice Johnson\nBob Smith\nthanks", "alice.johnson@example.com; bob.smith@example.org")]
        public void LineBreaksFollowTheirCodes(string body, string expected, string to)
        {
            using (var fx = new AddinFixture())
            {
                Assert.Equal(expected.Replace("\n", System.Environment.NewLine), Expand(fx, body, out _, out _, to));
            }
        }

        /// <summary>Issue 24: a marker at the end of the body, after placeholders, leaves the exchange going on to Cc.</summary>
        [Fact]
        public void MarkerAtTheEndOfTheBodyIsLeftAsText()
        {
            using (var fx = new AddinFixture())
            {
                // The trailing "$t" with nothing after it stays as plain text, while the
                // placeholders before it are still expanded and changed is true.
                Assert.Equal("Dear Alice Johnson, Carol White\ncc: David Brown\nsee $t", Expand(fx, "Dear $t($n, )\ncc: $c($n)\nsee $t", out bool changed, out _));
                Assert.True(changed);
            }
        }

        [Fact]
        public void ExpansionAtTheEndOfTheBodyIsUndone()
        {
            using (var fx = new AddinFixture())
            {
                // A placeholder that ends the body is still restored by the undo.
                Expand(fx, "Dear $t($n, )", out _, out MailItem mail);
                Assert.Equal("Dear $t($n, )", mail.Body);
            }
        }

        [Fact]
        public void BodyWithoutPlaceholdersIsLeftUnchanged()
        {
            using (var fx = new AddinFixture())
            {
                // "$x(n)" and "$5" are not placeholders, so the body comes back as it was and
                // changed is false.
                Assert.Equal("Dear all, $x(n) costs $5\nthanks", Expand(fx, "Dear all, $x(n) costs $5\nthanks", out bool changed, out MailItem mail));
                Assert.False(changed);
                Assert.Equal("Dear all, $x(n) costs $5\nthanks", mail.Body);
            }
        }
    }
}
