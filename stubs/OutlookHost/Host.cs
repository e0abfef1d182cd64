// Stand-in for Outlook itself: what the host's windows share: the add-in's ribbon (buttons from its customUI
// XML, callbacks invoked by reflection), the inspector windows, opening saved attachments.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookHost
{
    /// <summary>The control handed to a ribbon callback.</summary>
    class RibbonControl : IRibbonControl
    {
        public RibbonControl(string id, string tag, object context)
        {
            Id = id;
            Tag = tag;
            Context = context;
        }

        public string Id { get; }
        public object Context { get; }
        public string Tag { get; }
    }

    class Host
    {
        readonly Dictionary<string, string> customUI = new Dictionary<string, string>();
        readonly Dictionary<Outlook.Inspector, InspectorForm> forms = new Dictionary<Outlook.Inspector, InspectorForm>();

        public Host(Outlook.Application app, IRibbonExtensibility ribbon)
        {
            App = app;
            Ribbon = ribbon;
            // An inspector gets its window when it is shown (activated) the first time.
            app.Inspectors.NewInspector += inspector =>
                ((Outlook.InspectorEvents_10_Event)inspector).Activate += () => ShowInspector(inspector);
            foreach (Outlook.Inspector inspector in app.Inspectors)
                ShowInspector(inspector);
            app.DetailsRequested += o => MessageBox.Show(Describe(o), "Details");
        }

        public Outlook.Application App { get; }
        public IRibbonExtensibility Ribbon { get; }

        /// <summary>The ribbon buttons (elements with onAction) the add-in's customUI gives for the ribbon id;
        /// before and after run around each callback.</summary>
        public Control[] RibbonButtons(string ribbonId, Func<object> context, Action before = null, Action after = null)
        {
            var buttons = new List<Control>();
            string xml = GetCustomUI(ribbonId);
            if (string.IsNullOrEmpty(xml)) return buttons.ToArray();
            // Each element with onAction becomes a plain button labelled from its label attribute.
            // Dynamic attributes such as getLabel, getVisible or getEnabled are never called here,
            // unlike the Office ribbon.
            foreach (XElement e in XDocument.Parse(xml).Descendants().Where(x => x.Attribute("onAction") != null))
            {
                string id = (string)e.Attribute("id") ?? "";
                string tag = (string)e.Attribute("tag") ?? "";
                string action = (string)e.Attribute("onAction");
                var button = new Button { Text = (string)e.Attribute("label") ?? id, AutoSize = true, Tag = id };
                button.Click += (s, a) =>
                {
                    before?.Invoke();
                    Invoke(action, new RibbonControl(id, tag, context()));
                    after?.Invoke();
                };
                buttons.Add(button);
            }
            return buttons.ToArray();
        }

        string GetCustomUI(string ribbonId)
        {
            if (!customUI.TryGetValue(ribbonId, out string xml))
            {
                try { xml = Ribbon?.GetCustomUI(ribbonId); }
                catch (Exception e) { Console.Error.WriteLine("GetCustomUI(" + ribbonId + "): " + e); }
                customUI[ribbonId] = xml;
            }
            return xml;
        }

        /// <summary>Calls the public method named in onAction on the ribbon object with the control.</summary>
        public void Invoke(string action, IRibbonControl control)
        {
            // Only one-parameter callbacks are found, so an onAction with the toggle button's
            // signature (control plus a bool for pressed), which Office accepts, is reported as
            // missing here.
            MethodInfo method = Ribbon?.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == action && m.GetParameters().Length == 1
                                     && m.GetParameters()[0].ParameterType.IsAssignableFrom(typeof(RibbonControl)));
            if (method == null)
            {
                MessageBox.Show("The add-in has no callback " + action + ".", "Outlook");
                return;
            }
            try
            {
                method.Invoke(Ribbon, new object[] { control });
            }
            catch (TargetInvocationException e)
            {
                MessageBox.Show(e.InnerException?.ToString() ?? e.ToString(), "Outlook", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        void ShowInspector(Outlook.Inspector inspector)
        {
            if (forms.ContainsKey(inspector) || !inspector.IsOpen) return;
            var form = new InspectorForm(this, inspector);
            forms[inspector] = form;
            form.FormClosed += (s, e) => forms.Remove(inspector);
            form.Show();
        }

        public void CloseInspectors()
        {
            foreach (InspectorForm form in forms.Values.ToList())
                form.Close();
        }

        /// <summary>Opens the attachment as Outlook does: the item's BeforeAttachmentRead, then (unless cancelled)
        /// a temporary copy opened with the desktop's handler.</summary>
        public void OpenAttachment(Outlook.Attachment attachment)
        {
            var item = (Outlook.OutlookItem)attachment.Parent;
            string path = item.OpenAttachment(attachment);
            if (path == null) return;
            // Outlook opens the temporary copy with the file type's registered program. Here only
            // xdg-open at these two fixed paths is tried; without it, only the saved path is
            // shown.
            string opener = new[] { "/usr/bin/xdg-open", "/usr/local/bin/xdg-open" }.FirstOrDefault(File.Exists);
            if (opener == null)
            {
                MessageBox.Show("Saved to " + path, "Outlook");
                return;
            }
            try
            {
                Process.Start(new ProcessStartInfo(opener, "\"" + path + "\"") { UseShellExecute = false });
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Outlook");
            }
        }

        static string Describe(object o)
        {
            if (o is Outlook.ExchangeUser u)
                return string.Join(Environment.NewLine, u.Name, u.PrimarySmtpAddress, u.JobTitle, u.Department, u.CompanyName, u.BusinessTelephoneNumber);
            if (o is Outlook.ExchangeDistributionList l)
                return l.Name + Environment.NewLine + l.PrimarySmtpAddress + Environment.NewLine
                     + string.Join(Environment.NewLine, l.Members.Cast<Outlook.AddressEntry>().Select(m => "  " + m.Name));
            if (o is Outlook.AddressEntry a)
                return a.Name + Environment.NewLine + a.Address;
            return o?.ToString() ?? "";
        }
    }
}
