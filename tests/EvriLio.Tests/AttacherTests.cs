/*
 * Attaches files to a mail in an open inspector through BizLogic and the item's accessor, then
 * checks the outcome on the mail and on the accessor. Most tests first change settings in
 * globalSettings (archive type, file extension, password making, Ctrl behaviour, confirmation) and
 * then open the mail with Att.NewMail. The outcome is read back through mail.Attachments, the
 * accessor's AttachFiles, ArchivedFiles and MeltPassword, and Unzip, which opens an attachment
 * with a password. Dialogs raised on the way are answered through Att.Answering.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using EvriLio.Forms.Attacher;
using EvriLio.Logic.Attacher;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace EvriLio.Tests
{
    /// <summary>Issue 6: attaching files as a password archive (behind the Attache guard).</summary>
    public class AttacherTests
    {
        /// <summary>The entries of attachment i (1-based) of mail, opened with password.</summary>
        static Dictionary<string, string> Unzip(AddinFixture fx, MailItem mail, int i, string password)
        {
            // Each call saves to a fresh file name under DataHome, so repeated unzips of the same
            // attachment do not overwrite each other.
            string path = Path.Combine(fx.DataHome, Guid.NewGuid().ToString("N"));
            mail.Attachments[i].SaveAsFile(path);
            // Every entry must be encrypted. Reading one with the wrong password throws, which the
            // check with an altered password relies on.
            using (var zip = new ZipFile(path) { Password = password })
                return zip.Cast<ZipEntry>().ToDictionary(e => e.Name, e =>
                {
                    Assert.True(e.IsCrypted);
                    using (var r = new StreamReader(zip.GetInputStream(e))) return r.ReadToEnd();
                });
        }

        /// <summary>
        /// With ChangeFileExtension off, a Zip archive keeps ".zip". With it on, the FileExtension
        /// "dat" replaces it. The base name "combined" comes from the attachFileList call.
        /// </summary>
        [Theory]
        [InlineData(EArchiveType.Zip, false, "combined.zip")]
        [InlineData(EArchiveType.ZipAes256, true, "combined.dat")]
        public void TwoFilesBecomeOneArchiveThatOpensWithTheKeptPassword(EArchiveType type, bool change_ext, string name)
        {
            using (var fx = new AddinFixture())
            {
                var attachment = fx.Logic.globalSettings.Data.Attachment;
                attachment.ArchiveType.Value = type;
                attachment.ChangeFileExtension.Value = change_ext;
                attachment.FileExtension.Value = "dat";
                var acc = Att.NewMail(fx, out MailItem mail);
                fx.Logic.attachFileList(acc, false, "combined", Att.Files(fx, "a.txt", "b.txt"));

                // Both files end up in a single attachment.
                Assert.Equal(1, mail.Attachments.Count);
                Assert.Equal(name, mail.Attachments[1].FileName);
                Assert.Equal(new[] { name }, acc.AttachFiles);
                // MeltPassword(0) returns the password of the first archive, and it must equal the
                // one recorded for that archive.
                string password = acc.MeltPassword(0);
                Assert.Equal(password, acc.ArchivedFiles.Single().Password);
                var entries = Unzip(fx, mail, 1, password);
                Assert.Equal(new[] { "a.txt", "b.txt" }, entries.Keys.OrderBy(k => k));
                Assert.Equal("content of b.txt", entries["b.txt"]);
                // An altered password must fail to open the archive.
                Assert.ThrowsAny<System.Exception>(() => Unzip(fx, mail, 1, password + "x"));
            }
        }

        /// <summary>Issue 15: generated passwords pass the add-in's own rule check and span [Min, Max].</summary>
        [Theory]
        [InlineData(false, true, true, 8, 12)]
        [InlineData(true, false, false, 8, 12)]
        [InlineData(true, true, true, 10, 10)]
        public void GeneratedPasswordsFollowTheMakingPasswordSettings(bool letters, bool symbols, bool mixed, int min, int max)
        {
            using (var fx = new AddinFixture())
            {
                var making = fx.Logic.globalSettings.Data.MakingPassword;
                making.UseAlphabets.Value = letters;
                making.UseSymbols.Value = symbols;
                making.NeedMixed.Value = mixed;
                making.MinCharacters.Value = min;
                making.MaxCharacters.Value = max;
                var acc = Att.NewMail(fx, out _);
                var lengths = new HashSet<int>();
                // Two hundred draws are used to reach both ends of the allowed length range. With
                // 10 and 10, every length must be 10.
                for (int i = 0; i < 200; i++)
                {
                    string password = fx.Logic.makePassword(acc.AttachmentProperty).FullPassword, msg = "";
                    // Each password must also pass the add-in's own rule check, and msg carries
                    // the reason when it fails.
                    Assert.True(fx.Logic.CheckPasswordRule(password, ref msg), password + ": " + msg);
                    lengths.Add(password.Length);
                }
                Assert.Equal(min, lengths.Min());
                Assert.Equal(max, lengths.Max());
            }
        }

        /// <summary>Issue 23: a mixed password of one character, which a symbol and a digit both want, is still made.</summary>
        [Fact]
        public void OneCharacterMixedPasswordIsMade()
        {
            using (var fx = new AddinFixture())
            {
                var making = fx.Logic.globalSettings.Data.MakingPassword;
                making.UseSymbols.Value = making.UseDigits.Value = making.NeedMixed.Value = true;
                making.MinCharacters.Value = making.MaxCharacters.Value = 1;
                var acc = Att.NewMail(fx, out _);
                // Runs on a task with a five-second limit, so a generator that never finishes
                // fails the check instead of hanging it.
                var make = System.Threading.Tasks.Task.Run(() => fx.Logic.makePassword(acc.AttachmentProperty).RandomText);
                Assert.True(make.Wait(5000));
                // The random part has exactly one character.
                Assert.Single(make.Result);
            }
        }

        [Fact]
        public void ArchiveTypeNoneAttachesTheFilesAsTheyAre()
        {
            using (var fx = new AddinFixture())
            {
                fx.Logic.globalSettings.Data.Attachment.ArchiveType.Value = EArchiveType.None;
                var acc = Att.NewMail(fx, out MailItem mail);
                fx.Logic.attachFileList(acc, false, "combined", Att.Files(fx, "a.txt", "b.txt"));
                // With no archiving, both files are attached under their own names and no archive
                // is recorded.
                Assert.Equal(new[] { "a.txt", "b.txt" }, acc.AttachFiles);
                Assert.Empty(acc.ArchivedFiles);
                string saved = Path.Combine(fx.DataHome, "b-saved.txt");
                // Attachments is 1-based, so index 2 is b.txt, and its content must come back
                // unchanged.
                mail.Attachments[2].SaveAsFile(saved);
                Assert.Equal("content of b.txt", File.ReadAllText(saved));
            }
        }

        [Fact]
        public void GeneratedPasswordFollowsTheTemplateAndTheRules()
        {
            using (var fx = new AddinFixture())
            {
                fx.Logic.globalSettings.Data.MakingPassword.Template.Value = "$YY-$RV";
                var acc = Att.NewMail(fx, out MailItem mail);
                GeneratedPassword pw = fx.Logic.makePassword(acc.AttachmentProperty);
                // With the template "$YY-$RV", the full password is the current year, a dash, then
                // the random part.
                Assert.Equal(DateTime.Now.Year + "-" + pw.RandomText, pw.FullPassword);
                Assert.InRange(pw.RandomText.Length, 8, 12);
                string msg = null;
                Assert.True(fx.Logic.CheckPasswordRule(pw.RandomText, ref msg), msg);
                // A second builder on the same property produces a different random part.
                Assert.NotEqual(pw.RandomText, new TemplatePasswordBuilder(acc.AttachmentProperty).Create("$RV").RandomText);
            }
        }

        [Fact]
        public void TypedPasswordBreakingTheRulesIsAskedAgain()
        {
            using (var fx = new AddinFixture())
            {
                // Without automatic generation, the password is asked for in a FormShowPassword
                // dialog.
                fx.Logic.globalSettings.Data.MakingPassword.AutoGenerate.Value = false;
                var acc = Att.NewMail(fx, out MailItem mail);
                var typed = new Queue<string>(new[] { "ab2", "Secret2345" });
                // "ab2" breaks the rules, so a warning appears and the prompt comes back.
                // "Secret2345" is accepted, which makes three forms: prompt, warning, prompt.
                var forms = Att.Answering(() => fx.Logic.attachFileList(acc, false, "x", Att.Files(fx, "a.txt")), f =>
                {
                    if (f is FormShowPassword)
                    {
                        Att.Find<TextBox>(f).Text = typed.Dequeue();
                        Att.Click(f, "OK");
                    }
                    else
                        f.Close(); // the rule's warning
                });
                Assert.Equal(3, forms.Count);
                Assert.Equal("Secret2345", acc.MeltPassword(0));
                Assert.Equal("content of a.txt", Unzip(fx, mail, 1, "Secret2345")["a.txt"]);
            }
        }

        [Theory]
        [InlineData(EArchiveType.Zip, ECtrlBehavior.NoArchive, EArchiveType.None)]
        [InlineData(EArchiveType.None, ECtrlBehavior.Archive, EArchiveType.Zip)]
        [InlineData(EArchiveType.ZipAes256, ECtrlBehavior.Archive, EArchiveType.ZipAes256)]
        [InlineData(EArchiveType.Zip, ECtrlBehavior.None, EArchiveType.Zip)]
        public void CtrlSwitchesTheArchiveType(EArchiveType setting, ECtrlBehavior behavior, EArchiveType with_ctrl)
        {
            using (var fx = new AddinFixture())
            {
                fx.Logic.globalSettings.Data.Attachment.ArchiveType.Value = setting;
                fx.Logic.globalSettings.Data.Attachment.CtrlBehavior.Value = behavior;
                var acc = Att.NewMail(fx, out MailItem mail);
                // Without Ctrl, the archive type is the stored setting. The Ctrl result follows
                // the behaviour. NoArchive gives None. Archive turns None into Zip and keeps
                // ZipAes256. None leaves the setting as it is.
                Assert.Equal(setting, acc.ArchiveTypeSetting(false));
                Assert.Equal(with_ctrl, acc.ArchiveTypeSetting(true));
            }
        }

        [Fact]
        public void NewMailAndInlineReplyShowTheDropWindow()
        {
            using (var fx = new AddinFixture())
            {
                Att.NewMail(fx, out MailItem mail);
                // A new mail's inspector shows its own drop window.
                Assert.True(((InspectorWrapper)fx.Logic.InspectorsManager.Items.Last()).FormDropFiles.Visible);
                Explorer explorer = fx.Application.Explorers[1];
                explorer.StartInlineResponse(fx.Application.CreateItem(OlItemType.olMailItem));
                // An inline response uses the logic's drop window, and closing the response clears
                // it.
                Assert.True(fx.Logic.FormDropFiles.Visible);
                explorer.CloseInlineResponse();
                Assert.Null(fx.Logic.FormDropFiles);
            }
        }

        [Fact]
        public void DropWindowArchivesDroppedFilesAndCtrlAttachesThemAsTheyAre()
        {
            using (var fx = new AddinFixture())
            {
                var acc = Att.NewMail(fx, out MailItem mail);
                // A drop window built directly on the mail's accessor, with no licence type.
                var drop = new FormDropFiles(fx.Logic, Sealed.ELicenseType.etNone, false, fx.Logic.localSettings.Data.AttacherOption, acc);
                var files = Att.Files(fx, "report.txt", "notes.txt");
                // The folder in the drop is not archived: the archive, named after the first file,
                // holds only the two files.
                drop.DropFiles(files.Concat(new[] { fx.DataHome }).ToList(), false);
                Assert.Equal(new[] { "report.zip" }, acc.AttachFiles);
                Assert.Equal(2, Unzip(fx, mail, 1, acc.MeltPassword(0)).Count);
                // With Ctrl, the same files are attached as they are, and the single archive
                // record stays.
                drop.DropFiles(files, true);
                Assert.Equal(new[] { "report.zip", "report.txt", "notes.txt" }, acc.AttachFiles);
                Assert.Single(acc.ArchivedFiles);
            }
        }

        [Fact]
        public void ConfirmEverytimeNoAttachesPlainFilesAndCancelAttachesNothing()
        {
            using (var fx = new AddinFixture())
            {
                fx.Logic.globalSettings.Data.Attachment.ConfirmEverytime.Value = true;
                var acc = Att.NewMail(fx, out MailItem mail);
                var files = Att.Files(fx, "a.txt", "b.txt");
                // When asked every time, Cancel attaches nothing.
                Att.Answering(() => fx.Logic.attachFileList(acc, false, "x", files), f => Att.Click(f, "Cancel"));
                Assert.Equal(0, mail.Attachments.Count);
                // When asked every time, No attaches the plain files.
                Att.Answering(() => fx.Logic.attachFileList(acc, false, "x", files), f => Att.Click(f, "No"));
                Assert.Equal(new[] { "a.txt", "b.txt" }, acc.AttachFiles);
            }
        }

        /// <summary>The picture job after the clipboard (Mono's X11 clipboard gives no image back).</summary>
        [Theory]
        [InlineData(EArchiveType.None, "shot.png")]
        [InlineData(EArchiveType.Zip, "shot.zip")]
        public void PictureIsAttachedAsPng(EArchiveType type, string name)
        {
            using (var fx = new AddinFixture())
            {
                fx.Logic.globalSettings.Data.Attachment.ArchiveType.Value = type;
                var acc = Att.NewMail(fx, out MailItem mail);
                // A 30×20 image with one red pixel at (3,4), so the round trip can check the
                // format, the size and the pixel data.
                var img = new Bitmap(30, 20);
                img.SetPixel(3, 4, Color.Red);
                object[] args = { acc, "shot", img, "" };
                // attachPicture is private. Its fourth argument is written back into args, so a
                // failure shows its message in the assertion.
                Assert.True((bool)typeof(BizLogic).GetMethod("attachPicture", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(fx.Logic, args), (string)args[3]);
                Assert.Equal(new[] { name }, acc.AttachFiles);
                string png = Path.Combine(fx.DataHome, "shot.png");
                if (type == EArchiveType.None)
                    mail.Attachments[1].SaveAsFile(png);
                else
                {
                    string zip = Path.Combine(fx.DataHome, "shot.zip");
                    mail.Attachments[1].SaveAsFile(zip);
                    // The zip is extracted into DataHome with the mail's first password, which
                    // yields shot.png there.
                    new FastZip { Password = acc.MeltPassword(0) }.ExtractZip(zip, fx.DataHome, null);
                }
                using (var back = new Bitmap(png))
                {
                    // Whatever the archive type, the attached picture must be PNG data of the same
                    // size and pixels.
                    Assert.Equal(System.Drawing.Imaging.ImageFormat.Png.Guid, back.RawFormat.Guid);
                    Assert.Equal(new Size(30, 20), back.Size);
                    Assert.Equal(Color.Red.ToArgb(), back.GetPixel(3, 4).ToArgb());
                }
            }
        }
    }
}
