/*
 * Tests that the settings dialogs write what the user changes, that the lock disables the global
 * settings, and that an earlier add-in's settings are imported. RunDialog starts a WinForms timer
 * before calling a ribbon action, so while the modal dialog runs, the timer finds the dialog,
 * applies the edits through Set and presses buttonOK. Set changes a control according to its type,
 * and the control is looked up by the settings member's name. Local and Global reopen the settings
 * files in new stores, so the asserts read what was written to disk. The migration tests write the
 * earlier files through the fixture's setup callback and then start a second time to show the
 * import happens only once.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using EvriLio.Forms.Addrbook;
using EvriLio.Forms.Attacher;
using EvriLio.Logic;
using EvriLio.Logic.Attacher;
using EvriLio.Settings;
using Xunit;
using InsertType = EvriLio.Settings.Attacher.Global.SecToSendPassword.EInsertPasswordType;

namespace EvriLio.Tests
{
    /// <summary>
    /// The settings dialogs store what the user changes, the lock makes them read-only, and the
    /// earlier add-ins' settings are migrated once.
    /// </summary>
    public class SettingsTests
    {
        /// <summary>
        /// Runs a ribbon callback; when its dialog T is shown, edit changes it and OK is pressed.
        /// </summary>
        private static void RunDialog<T>(Action show, Action<T> edit) where T : Form
        {
            bool shown = false;
            // An exception thrown inside Tick would be raised in the dialog's message loop; it is
            // kept here and rethrown only after show() has returned.
            Exception error = null;
            // A Windows Forms timer ticks through the UI thread's message loop, so its ticks keep
            // running during the modal ShowDialog started by show().
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    // Until a visible form of type T exists, the tick does nothing and waits for
                    // the next one.
                    var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                    if (form == null)
                    {
                        return;
                    }
                    // The timer is stopped first, so the edits and the OK click happen only once.
                    timer.Stop();
                    shown = true;
                    try
                    {
                        edit(form);
                        ((Button)Find(form, "buttonOK")).PerformClick();
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    // If the edits threw or OK did not close the dialog with OK, the result is
                    // forced to Cancel, so the modal dialog closes and show() returns instead of
                    // hanging.
                    if (form.DialogResult != DialogResult.OK)
                    {
                        form.DialogResult = DialogResult.Cancel;
                    }
                };
                timer.Start();
                // show() blocks until the dialog closes.
                show();
            }
            if (error != null)
            {
                throw error;
            }
            // A callback that returns without ever showing T fails here.
            Assert.True(shown, typeof(T).Name + " was not shown");
        }

        /// <summary>
        /// The search is recursive, and Single requires exactly one control with that name anywhere
        /// on the form.
        /// </summary>
        private static Control Find(Form form, string name) => form.Controls.Find(name, true).Single();

        /// <summary>Sets the control that edits a section member, as the user would.</summary>
        private static void Set(Form form, string member, object value)
        {
            switch (Find(form, member))
            {
                case CheckBox c: c.Checked = (bool)value; break;
                case NumericUpDown c: c.Value = Convert.ToDecimal(value); break;
                // The index is the value's position in the enum's declared order, so this assumes
                // the combo box lists the values in that order.
                case ComboBox c: c.SelectedIndex = Array.IndexOf(Enum.GetValues(value.GetType()), value); break;
                case TextBox c: c.Text = (string)value; break;
                // Colour settings are edited through a button's BackColor.
                case Button c: c.BackColor = (Color)value; break;
                // The item at the given index is toggled rather than set, so starting from
                // unchecked it ends checked. A control of any type not listed is left unchanged
                // without error.
                case CheckedListBox c: c.SetItemChecked((int)value, !c.GetItemChecked((int)value)); break;
            }
        }

        // A new store on the add-in's files, as after a restart; the file must read without error.
        internal static LocalSetting Local(AddinFixture fx) => Read(new LocalSettings(new SettingsVersionChecker(fx.Logic).NewLocalSettingsFile));
        /// <summary>
        /// As with Local, this opens a new store on the global settings file.
        /// </summary>
        private static GlobalSetting Global(AddinFixture fx) => Read(new GlobalSettings(new SettingsVersionChecker(fx.Logic).NewGlobalSettingsFile));

        /// <summary>
        /// The ErrorMessage assert makes a file that fails to read fail the test instead of quietly
        /// yielding default data.
        /// </summary>
        private static T Read<T>(SsSettings.SsSettings<T> settings) where T : class, new()
        {
            Assert.Null(settings.ErrorMessage);
            return settings.Data;
        }

        [Fact]
        public void SaveAndOpenSettingIsStored()
        {
            using (var fx = new AddinFixture())
            {
                RunDialog<FormSaveAndOpenSetting>(() => fx.Logic.actionAttachmentOpenSetting(null), f => Set(f, "QuickOpen", true));
                Assert.True(Local(fx).AttacherOption.QuickOpen);
            }
        }

        [Fact]
        public void AttachmentSettingsAreStored()
        {
            using (var fx = new AddinFixture())
            {
                RunDialog<FormAttachmentSettings>(() => fx.Logic.actionAttachmentSettings(null), f =>
                {
                    Set(f, "ArchiveType", EArchiveType.ZipAes256);
                    Set(f, "CtrlBehavior", ECtrlBehavior.Archive);
                    Set(f, "FileExtension", "zz_");
                });
                // Global settings members are wrapped values read through .Value, while local ones
                // are plain fields.
                var g = Global(fx).Attachment;
                Assert.Equal(EArchiveType.ZipAes256, g.ArchiveType.Value);
                Assert.Equal(ECtrlBehavior.Archive, g.CtrlBehavior.Value);
                Assert.Equal("zz_", g.FileExtension.Value);
            }
        }

        [Fact]
        public void MakingPasswordIsStored()
        {
            using (var fx = new AddinFixture())
            {
                RunDialog<FormMakingPassword>(() => fx.Logic.actionMakingPassword(null), f =>
                {
                    Set(f, "MinCharacters", 10);
                    Set(f, "MaskPassword", false);
                });
                // One dialog writes both files: MinCharacters goes to the global settings and
                // MaskPassword to the local ones.
                Assert.Equal(10, Global(fx).MakingPassword.MinCharacters.Value);
                Assert.False(Local(fx).MakingPassword.MaskPassword);
            }
        }

        [Fact]
        public void ToSendPasswordIsStored()
        {
            using (var fx = new AddinFixture())
            {
                RunDialog<FormToSendPassword>(() => fx.Logic.actionToSendPassword(null), f =>
                {
                    Set(f, "InsertPasswordType", InsertType.Picture);
                    Set(f, "Subject", "Your password");
                    // 14.5 becomes 14.5m in the NumericUpDown and is read back as the float 14.5f.
                    Set(f, "Point", 14.5);
                });
                Assert.Equal(InsertType.Picture, Global(fx).ToSendPassword.InsertPasswordType.Value);
                var l = Local(fx).ToSendPassword;
                // The local Subject is stored as UTF-8 bytes.
                Assert.Equal("Your password", Encoding.UTF8.GetString(l.Subject));
                Assert.Equal(14.5f, l.Point);
            }
        }

        [Fact]
        public void AttacherOptionsAreStored()
        {
            using (var fx = new AddinFixture())
            {
                RunDialog<FormAttacherOptions>(() => fx.Logic.actionOptionAttacher(null), f =>
                {
                    // Issue 18: the whole label shows, and OK and Cancel stand side by side.
                    Control row = Find(f, "UseDropTargetWindow");
                    // The label is not clipped when its width is at least the width it prefers;
                    // the message shows both numbers.
                    Assert.True(row.Width >= row.PreferredSize.Width, row.Width + " < " + row.PreferredSize.Width);
                    Assert.Equal(Find(f, "buttonOK").Top, Find(f, "buttonCancel").Top);
                    Set(f, "UseDropTargetWindow", false);
                });
                Assert.False(Local(fx).AttacherOption.UseDropTargetWindow);
            }
        }

        [Fact]
        public void AddrbookOptionsAreStored()
        {
            using (var fx = new AddinFixture())
            {
                RunDialog<FormAddrbookOptions>(() => fx.Logic.actionOptionAddrbook(null), f =>
                {
                    Set(f, "ExpandPreviousFolder", false);
                    // Toggling index 2 is expected to leave that column enabled, so it starts
                    // disabled.
                    Set(f, "AddrbookColumns", 2);
                    Set(f, "AddrbookFax", Color.FromArgb(255, 10, 20, 30));
                });
                var o = Local(fx).AddrbookOption;
                Assert.False(o.ExpandPreviousFolder);
                Assert.True(o.AddrbookColumns[2].Enabled);
                // Colours are compared through ToArgb because Color equality also compares whether
                // a colour is named.
                Assert.Equal(Color.FromArgb(255, 10, 20, 30).ToArgb(), o.AddrbookFax.Value.ToArgb());
            }
        }

        [Fact]
        public void LockedSettingsShowTheGlobalValuesReadOnly()
        {
            using (var fx = new AddinFixture())
            {
                var settingLock = fx.Logic.globalSettings.Data.SettingLock;
                // Lockable and Locked are both set, which makes globalSettings.Locked report true.
                settingLock.Lockable = settingLock.Locked = true;
                Assert.True(fx.Logic.globalSettings.Locked);

                // Controls for global values are disabled, while local ones such as MaskPassword
                // and Subject stay editable; RunDialog still presses OK on each dialog.
                RunDialog<FormAttachmentSettings>(() => fx.Logic.actionAttachmentSettings(null), f => Assert.False(Find(f, "ArchiveType").Enabled));
                RunDialog<FormMakingPassword>(() => fx.Logic.actionMakingPassword(null), f =>
                {
                    Assert.False(Find(f, "MinCharacters").Enabled);
                    Assert.True(Find(f, "MaskPassword").Enabled);
                });
                RunDialog<FormToSendPassword>(() => fx.Logic.actionToSendPassword(null), f =>
                {
                    Assert.False(Find(f, "InsertPasswordType").Enabled);
                    Assert.True(Find(f, "Subject").Enabled);
                });
            }
        }

        /// <summary>
        /// Writes an earlier add-in's settings files in the current ApplicationData (the add-ins
        /// share the company folder "EvriLio").
        /// </summary>
        private static string WriteEarlier(string product, Action<LocalSetting> local, Action<GlobalSetting> global = null)
        {
            // The earlier add-in's folder is the product folder under the shared company folder,
            // named by getApplicationDataPath.
            string dir = SsOutlook.AddinLogic.getApplicationDataPath("EvriLio", product);
            // The ".internal" file holds the local settings and the ".external" file the global
            // ones; Write returns false and fills ErrorMessage on failure.
            var l = new LocalSettings(Path.Combine(dir, product + ".internal"));
            local(l.Data);
            Assert.True(l.Write(), l.ErrorMessage);
            if (global != null)
            {
                var g = new GlobalSettings(Path.Combine(dir, product + ".external"));
                global(g.Data);
                Assert.True(g.Write(), g.ErrorMessage);
            }
            return dir;
        }

        [Fact]
        public void AddrbookSettingsAreMigratedOnce()
        {
            string home;
            // The callback writes the earlier files for the fixture, and by the time the body runs
            // the add-in has already imported them.
            using (var fx = new AddinFixture(null, () => WriteEarlier("BizAddrbook", l =>
            {
                l.AddrbookOption.ExpandPreviousFolder = false;
                l.AddressbookWindow.VSplitterDistance = 123;
            })))
            {
                // home is kept so the second fixture starts on the same data folder, where the
                // migration flag is already set.
                home = fx.DataHome;
                var local = Local(fx);
                Assert.True(local.UpgradeInfo.BizAddrbookMigrated);
                Assert.False(local.AddrbookOption.ExpandPreviousFolder);
                Assert.Equal(123, local.AddressbookWindow.VSplitterDistance);
                // The licence's limits apply to migrated settings too.
                Assert.False(fx.Logic.localSettings.Data.AddrbookOption.UseExtendTemplate);
            }
            using (var fx = new AddinFixture(home, () => WriteEarlier("BizAddrbook", l => l.AddressbookWindow.VSplitterDistance = 456)))
            {
                // The earlier file now holds 456, but the value stays 123 because the set flag
                // stops a second migration.
                Assert.Equal(123, Local(fx).AddressbookWindow.VSplitterDistance);
            }
        }

        [Fact]
        public void SecureSettingsAreMigratedOnce()
        {
            string home;
            using (var fx = new AddinFixture(null, () =>
            {
                string dir = WriteEarlier("BizSecure", l => l.ToSendPassword.AutoSend = true,
                    g => g.Attachment.ArchiveType.Value = EArchiveType.ZipAes256);
                // The ExSettings folder with a folder-properties file is placed in the earlier
                // folder and is expected to be copied into the add-in's AppDataPath.
                Directory.CreateDirectory(Path.Combine(dir, "ExSettings"));
                File.WriteAllText(Path.Combine(dir, "ExSettings", "account.xml"), "<FolderProperties/>");
            }))
            {
                home = fx.DataHome;
                Assert.True(Local(fx).UpgradeInfo.BizSecureMigrated);
                Assert.True(Local(fx).ToSendPassword.AutoSend);
                Assert.Equal(EArchiveType.ZipAes256, Global(fx).Attachment.ArchiveType.Value);
                Assert.True(File.Exists(Path.Combine(fx.Logic.AppDataPath, "ExSettings", "account.xml")));
            }
            using (var fx = new AddinFixture(home, () => WriteEarlier("BizSecure", l => l.ToSendPassword.AutoSend = false)))
            {
                // The earlier file now says false, but AutoSend stays true because the import is
                // not repeated.
                Assert.True(Local(fx).ToSendPassword.AutoSend);
            }
        }
    }
}
