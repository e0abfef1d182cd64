using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EvriLio.Accessor;
using Microsoft.Office.Interop.Outlook;

namespace EvriLio.Tests
{
    /// <summary>Shared setup of the attacher tests: a mail in an open inspector, files, dialog answers.</summary>
    static class Att
    {
        /// <summary>A new mail to two recipients in an open inspector, and the add-in's accessor of it.</summary>
        public static ItemInterfaceAccessor NewMail(AddinFixture fx, out MailItem mail, string to = "alice.johnson@example.com; carol.white@example.com")
        {
            mail = fx.Application.CreateItem(OlItemType.olMailItem);
            mail.To = to;
            mail.Subject = "Hello";
            mail.Body = "Body text";
            return Open(fx, mail);
        }

        public static ItemInterfaceAccessor Open(AddinFixture fx, object item)
        {
            Inspector inspector = fx.Application.Inspectors.Add(item);
            inspector.Display();
            return ((InspectorWrapper)fx.Logic.InspectorsManager.Find(inspector)).CurrentItemInterface;
        }

        public static List<string> Files(AddinFixture fx, params string[] names)
        {
            string dir = Path.Combine(fx.DataHome, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return names.Select(n => { string p = Path.Combine(dir, n); File.WriteAllText(p, "content of " + n); return p; }).ToList();
        }

        /// <summary>
        /// Runs action; each modal form it shows is handed to answer (which must close it; one that
        /// throws cancels the form and fails the call). Returns the forms' titles in order.
        /// </summary>
        public static List<string> Answering(System.Action action, Action<Form> answer)
        {
            var seen = new List<Form>();
            Exception failed = null;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToList())
                {
                    if (f.Modal && f.Visible && !seen.Contains(f))
                    {
                        seen.Add(f);
                        try
                        {
                            answer(f);
                        }
                        catch (Exception ex)
                        {
                            failed = failed ?? ex;
                            f.DialogResult = DialogResult.Cancel;
                        }
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }
            if (failed != null)
                throw new Exception("Answering a dialog failed", failed);
            return seen.Select(f => f.Text).ToList();
        }

        public static T Find<T>(Control parent, Func<T, bool> match = null) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                if (c is T t && (match == null || match(t)))
                    return t;
                T r = Find(c, match);
                if (r != null)
                    return r;
            }
            return null;
        }

        public static void Click(Form f, string text) => Find<Button>(f, b => b.Text == text).PerformClick();
    }
}
