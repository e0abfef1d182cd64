// Stand-in for Outlook itself: an inspector window. A mail (or meeting) shows To, Cc, Bcc, Subject, Body, its
// attachments, the add-in's inspector ribbon buttons and Send; other items show their properties and Save.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookHost
{
    class InspectorForm : Form
    {
        readonly Host host;
        readonly Outlook.Inspector inspector;
        readonly Outlook.OutlookItem item;
        readonly TextBox to = new TextBox { Dock = DockStyle.Fill };
        readonly TextBox cc = new TextBox { Dock = DockStyle.Fill };
        readonly TextBox bcc = new TextBox { Dock = DockStyle.Fill };
        readonly TextBox subject = new TextBox { Dock = DockStyle.Fill };
        readonly TextBox body = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Both, AcceptsReturn = true, AcceptsTab = true };
        readonly ListView attachments = new ListView { Dock = DockStyle.Fill, View = View.List, HideSelection = false };
        bool updating;
        bool closedByOutlook;
        bool closing;

        public InspectorForm(Host host, Outlook.Inspector inspector)
        {
            this.host = host;
            this.inspector = inspector;
            item = (Outlook.OutlookItem)inspector.CurrentItem;
            Text = inspector.Caption;
            Size = new Size(760, 600);

            var bar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, WrapContents = true };
            if (item is Outlook.MailItem || item is Outlook.AppointmentItem)
                BuildMessage(bar);
            else
                BuildProperties(bar);
            Controls.Add(bar);

            ((Outlook.InspectorEvents_10_Event)inspector).Close += () =>
            {
                closedByOutlook = true;
                if (!closing && !IsDisposed && IsHandleCreated) BeginInvoke(new Action(Close));
            };
            Activated += (s, e) => { try { if (inspector.IsOpen) inspector.Activate(); } catch (Exception) { } };
            FormClosing += (s, e) =>
            {
                if (closedByOutlook || !inspector.IsOpen) return;
                closing = true;
                Push();
                // Closing the window discards the item's unsaved changes without asking. Outlook
                // instead prompts whether to save changes to a modified item.
                inspector.Close(Outlook.OlInspectorClose.olDiscard);
                closing = false;
                if (inspector.IsOpen) e.Cancel = true;
            };
        }

        string RibbonId
        {
            get
            {
                if (item is Outlook.MailItem m) return m.Sent ? "Microsoft.Outlook.Mail.Read" : "Microsoft.Outlook.Mail.Compose";
                if (item is Outlook.AppointmentItem a)
                    return a.MeetingStatus == Outlook.OlMeetingStatus.olMeeting ? "Microsoft.Outlook.MeetingRequest.Send" : "Microsoft.Outlook.Appointment";
                // Contacts, tasks and other item types get no ribbon id here, so the add-in's
                // ribbon is never asked for them. Outlook has ribbon ids for those inspectors too,
                // such as Microsoft.Outlook.Contact.
                return null;
            }
        }

        void BuildMessage(FlowLayoutPanel bar)
        {
            bool meeting = item is Outlook.AppointmentItem;
            bool readOnly = item is Outlook.MailItem mail && mail.Sent;
            if (!readOnly)
            {
                var send = new Button { Text = "Send", AutoSize = true };
                send.Click += (s, e) => Send();
                bar.Controls.Add(send);
            }
            // The field values go to the item before the add-in's callback, and come back after it.
            bar.Controls.AddRange(host.RibbonButtons(RibbonId, RibbonContext, Push, () => { if (inspector.IsOpen) Pull(); }));

            var fields = new TableLayoutPanel { Dock = DockStyle.Top, ColumnCount = 2, AutoSize = true };
            fields.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            fields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            AddField(fields, meeting ? "Required" : "To", to);
            AddField(fields, meeting ? "Optional" : "Cc", cc);
            AddField(fields, meeting ? "Resources" : "Bcc", bcc);
            AddField(fields, "Subject", subject);
            foreach (TextBox t in new[] { to, cc, bcc, subject, body }) t.ReadOnly = readOnly;

            var attachmentsBox = new GroupBox { Text = "Attachments", Dock = DockStyle.Bottom, Height = 110 };
            attachmentsBox.Controls.Add(attachments);

            Controls.Add(body);
            Controls.Add(attachmentsBox);
            Controls.Add(fields);

            attachments.SelectedIndexChanged += (s, e) =>
            {
                if (!updating) inspector.SelectAttachments(attachments.SelectedItems.Cast<ListViewItem>().Select(i => (Outlook.Attachment)i.Tag));
            };
            attachments.DoubleClick += (s, e) =>
            {
                if (attachments.SelectedItems.Count > 0) host.OpenAttachment((Outlook.Attachment)attachments.SelectedItems[0].Tag);
            };
            item.AttachmentAdd += a => ShowAttachments();
            Pull();
        }

        /// <summary>
        /// Items other than mail and appointments are shown as a bare property grid with a save
        /// button, rather than Outlook's own form for that item type.
        /// </summary>
        void BuildProperties(FlowLayoutPanel bar)
        {
            var save = new Button { Text = "Save and close", AutoSize = true };
            save.Click += (s, e) => inspector.Close(Outlook.OlInspectorClose.olSave);
            bar.Controls.Add(save);
            Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = item, ToolbarVisible = false });
        }

        static void AddField(TableLayoutPanel fields, string label, TextBox box)
        {
            fields.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            fields.Controls.Add(box);
        }

        // The ribbon's context: the selected attachments when there are some, else the inspector.
        object RibbonContext()
        {
            Outlook.AttachmentSelection selection = inspector.AttachmentSelection();
            return selection.Count > 0 ? (object)selection : inspector;
        }

        /// <summary>The fields into the item (only what the user changed).</summary>
        void Push()
        {
            if (item is Outlook.MailItem m && !m.Sent)
            {
                if (to.Text != m.To) m.To = to.Text;
                if (cc.Text != m.CC) m.CC = cc.Text;
                if (bcc.Text != m.BCC) m.BCC = bcc.Text;
            }
            else if (item is Outlook.AppointmentItem a)
            {
                if (to.Text != a.RequiredAttendees) a.RequiredAttendees = to.Text;
                if (cc.Text != a.OptionalAttendees) a.OptionalAttendees = cc.Text;
                if (bcc.Text != a.Resources) a.Resources = bcc.Text;
            }
            else
            {
                return;
            }
            if (subject.Text != item.Subject) item.Subject = subject.Text;
            if (body.Text != (item.Body ?? "").Replace("\r\n", "\n").Replace("\n", "\r\n")) item.Body = body.Text;
        }

        /// <summary>The item into the fields.</summary>
        void Pull()
        {
            if (IsDisposed) return;
            if (item is Outlook.MailItem m)
            {
                to.Text = m.To;
                cc.Text = m.CC;
                bcc.Text = m.BCC;
            }
            else if (item is Outlook.AppointmentItem a)
            {
                to.Text = a.RequiredAttendees;
                cc.Text = a.OptionalAttendees;
                bcc.Text = a.Resources;
            }
            subject.Text = item.Subject;
            body.Text = (item.Body ?? "").Replace("\r\n", "\n").Replace("\n", "\r\n");
            Text = inspector.Caption;
            ShowAttachments();
        }

        void ShowAttachments()
        {
            if (IsDisposed) return;
            updating = true;
            attachments.Items.Clear();
            foreach (Outlook.Attachment a in item.Attachments)
                attachments.Items.Add(new ListViewItem(a.DisplayName + " (" + a.Size + " bytes)") { Tag = a });
            updating = false;
            inspector.SelectAttachments(new Outlook.Attachment[0]);
        }

        /// <summary>The fields into the item, then the item's Send (ItemSend); unless cancelled the inspector
        /// closes (and this window with it).</summary>
        void Send()
        {
            Push();
            try
            {
                if (item is Outlook.MailItem m) m.Send();
                else if (item is Outlook.AppointmentItem a) a.Send();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Outlook", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            if (inspector.IsOpen) Pull();
        }
    }
}
