/*
 * Drives the address book window through its private handlers and fields, reached by reflection,
 * on the sample store that AddinFixture starts. Open shows the window from the explorer, Go
 * expands and selects a tree path, Select picks members by name prefix, and Do runs a handler,
 * pumps the message loop and hands any modal dialog to Att.Answering. Assertions read back the
 * member list through the form's virtual view, the three recipient boxes, the store's folders and
 * items, new inspectors and the saved settings. Handlers act on whatever node and members are
 * selected at the time, so the order of steps in each test matters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using EvriLio.Forms.Addrbook;
using EvriLio.Logic.Addrbook;
using Microsoft.Office.Interop.Outlook;
using Xunit;
using Mode = EvriLio.BizLogic.EAddrbookInspectorMode;

namespace EvriLio.Tests
{
    /// <summary>
    /// Issue 9: the address book window on the sample store, driven through its own handlers
    /// (opened as ShowAddressbook does behind the etAddrbook guard, which refuses here).
    /// </summary>
    public class AddrbookTests
    {
        /// <summary>
        /// Node-text paths below the root for Go: the store's Contacts folder and its Partners
        /// subfolder.
        /// </summary>
        static readonly string[] Contacts = { "user@example.com", "Contacts" };
        static readonly string[] Partners = { "user@example.com", "Contacts", "Partners" };

        /// <summary>
        /// DoEvents runs queued window messages, so the events raised by expanding, selecting or
        /// closing are handled before the next step reads the form.
        /// </summary>
        static void Pump()
        {
            for (int i = 0; i < 5; i++)
                System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Reads a private instance field of the form by name; a misspelt name gives a null
        /// FieldInfo and so a NullReferenceException, and a wrong T gives an InvalidCastException.
        /// </summary>
        static T F<T>(FormBizAddrbook f, string field) => (T)typeof(FormBizAddrbook).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);

        static FormBizAddrbook Open(AddinFixture fx, Mode mode = Mode.ELM_NORMAL)
        {
            // With false and no item accessor, this opens the modeless window that belongs to the
            // explorer.
            fx.Logic.ShowAddressbook(false, null, mode);
            Pump();
            // The form is read back from the logic rather than from the call, so a second Open
            // returns the same instance while the window stays open. The mode picks which of the
            // two properties holds it.
            return mode == Mode.ELM_NORMAL ? fx.Logic.ExplorerAddressbookForMail : fx.Logic.ExplorerAddressbookForMeeting;
        }

        /// <summary>Runs a handler of the form; a dialog it shows is given to answer (none expected by default). Gives the dialogs' titles.</summary>
        static List<string> Do(FormBizAddrbook f, string handler, object sender = null, EventArgs e = null, Action<Form> answer = null)
            => Att.Answering(() => { Call(f, handler, sender, e); Pump(); }, answer ?? (d => throw new Exception("unexpected dialog " + d.Text)));

        /// <summary>
        /// Invokes a private (sender, EventArgs) handler, with the form as the default sender and
        /// EventArgs.Empty as the default argument. An exception in the handler comes out wrapped
        /// by reflection's Invoke.
        /// </summary>
        static void Call(FormBizAddrbook f, string handler, object sender = null, EventArgs e = null)
            => typeof(FormBizAddrbook).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new[] { sender ?? f, e ?? EventArgs.Empty });

        /// <summary>
        /// Answer for a name prompt: writes text into the first TextBox found in the dialog and
        /// clicks its OK button.
        /// </summary>
        static Action<Form> Type(string text) => d => { Att.Find<TextBox>(d).Text = text; Att.Click(d, "OK"); };

        /// <summary>Expands the tree along the node texts and selects the last one.</summary>
        static AbTreeNode Go(FormBizAddrbook f, params string[] path)
        {
            // Starts at the first root node, so Go with no path selects the root itself.
            TreeNode n = f.treeAddrbook.Nodes[0];
            foreach (string p in path)
            {
                // Expanding first loads the children, so the exact-text match on the next line can
                // find them. First throws when no child has the text.
                n.Expand();
                Pump();
                n = n.Nodes.Cast<TreeNode>().First(c => c.Text == p);
            }
            f.treeAddrbook.SelectedNode = n;
            Pump();
            // The cast assumes that every node in this tree is an AbTreeNode.
            return (AbTreeNode)n;
        }

        /// <summary>The listed members' names, in display order.</summary>
        static List<string> Members(FormBizAddrbook f)
        {
            // The list is virtual, so its rows are not in Items. The count comes from
            // VirtualListSize and each text comes from the view's sorted order, so the result
            // follows the current column sort.
            var view = F<VirtualListView>(f, "VirtualView");
            return Enumerable.Range(0, F<ListView>(f, "listMembers").VirtualListSize).Select(i => view.GetSortedItem(i).Text).ToList();
        }

        /// <summary>
        /// Selected indices point into the same sorted order, so they are mapped through Members
        /// rather than through ListView.Items.
        /// </summary>
        static List<string> Selected(FormBizAddrbook f) => F<ListView>(f, "listMembers").SelectedIndices.Cast<int>().Select(i => Members(f)[i]).ToList();

        static void Select(FormBizAddrbook f, params string[] names)
        {
            var list = F<ListView>(f, "listMembers");
            // Clearing first means that Select with no names leaves nothing selected, which the
            // typed Bcc recipient step relies on.
            list.SelectedIndices.Clear();
            var all = Members(f);
            foreach (string n in names)
                list.SelectedIndices.Add(all.FindIndex(m => m.StartsWith(n)));
            Pump();
        }

        /// <summary>
        /// The index i maps through a fixed array: 0 is To, 1 is Cc, 2 is Bcc.
        /// </summary>
        static string Box(FormBizAddrbook f, int i) => F<TextBox>(f, new[] { "editTo", "editCc", "editBcc" }[i]).Text;

        /// <summary>Adds the members to box i (0 To, 1 Cc, 2 Bcc) with its button.</summary>
        static void AddTo(FormBizAddrbook f, int i, params string[] names)
        {
            Select(f, names);
            // The box's own button is passed as sender to the shared handler, using the same index
            // mapping as Box.
            Do(f, "recipientButtonClick", F<Button>(f, new[] { "buttonTo", "buttonCc", "buttonBcc" }[i]));
        }

        static List<string> Search(FormBizAddrbook f, string word, Action<Form> answer = null)
        {
            // Puts the word into the search box, then runs the search. The result lists the titles
            // of any dialogs shown, such as "Not found".
            F<RibbonComboBox>(f, "cmbFind").TextBoxText = word;
            return Do(f, "actionSearch", answer: answer);
        }

        [Fact]
        public void BrowseListsFoldersAndTheGalAndRestoresTheLastFolder()
        {
            using (var fx = new AddinFixture())
            {
                var f = Open(fx);
                Assert.True(f.Visible);
                // A second Open gives the window that is already open, not a new one.
                Assert.Same(f, Open(fx));
                var root = Go(f);
                root.Expand();
                // Below the root sit the store and the Global Address List, in this order.
                Assert.Equal(new[] { "user@example.com", "Global Address List" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Go(f, Contacts);
                Assert.Equal(new[] { "Alice Johnson", "Bob Smith", "Carol White", "David Brown", "Erin Green", "Example Corp Reception (Business Fax)", "Sales Team" }, Members(f));
                // Clicking the name column again reverses the order, so "Sales Team", last of the
                // seven, comes first.
                Do(f, "listViewColumnClick", e: new ColumnClickEventArgs(0));
                Assert.Equal("Sales Team", Members(f)[0]);
                Do(f, "actionSelectAll");
                Assert.Equal(7, Selected(f).Count);
                Go(f, Partners);
                Assert.Equal(new[] { "Frank Miller" }, Members(f));
                Go(f, "Global Address List").Expand();
                // The member order of the Global Address List is not fixed here, so the names are
                // compared after sorting.
                Assert.Equal(new[] { "All Engineering", "Grace Lee", "Henry Clark", "Ivy Walker" }, Members(f).OrderBy(m => m));

                Go(f, Partners);
                f.Close();
                Pump();
                // Closing the window clears the logic's reference to it, so the next Open builds a
                // new form.
                Assert.Null(fx.Logic.ExplorerAddressbookForMail);
                f = Open(fx);
                // The new form starts on the folder that was selected when the window closed.
                Assert.Equal("Partners", f.treeAddrbook.SelectedNode?.Text);
                Assert.Equal(new[] { "Frank Miller" }, Members(f));
                string log = System.IO.Path.Combine(fx.Logic.AppDataPath, fx.Logic.AddinFileNode + ".log");
                // The log path is AppDataPath plus AddinFileNode plus ".log". A missing log counts
                // as having no errors.
                Assert.DoesNotContain("[ERROR]", System.IO.File.Exists(log) ? System.IO.File.ReadAllText(log) : "");
            }
        }

        [Fact]
        public void SearchFindsTheNextMatchingMemberOrSaysNotFound()
        {
            using (var fx = new AddinFixture())
            {
                var f = Open(fx);
                Go(f, Contacts);
                Search(f, "Frank");
                // Searching from Contacts reaches Frank in Partners and moves the tree selection
                // there, so the search is not limited to the selected folder.
                Assert.Equal("Partners", f.treeAddrbook.SelectedNode.Text);
                Assert.Equal(new[] { "Frank Miller" }, Selected(f));

                Go(f, Contacts);
                Search(f, "example corp");
                Assert.Equal(new[] { "Alice Johnson" }, Selected(f));
                // The same word again moves on to the next match after the selected member: Alice
                // Johnson first, then Carol White.
                Search(f, "example corp");
                Assert.Equal(new[] { "Carol White" }, Selected(f));

                Go(f, Contacts);
                // A word that matches no one shows a single "Not found" box, which the answer
                // closes with OK.
                Assert.Equal(new[] { "Not found" }, Search(f, "zzz-nobody", d => Att.Click(d, "OK")));
                // History holds each searched word once, newest first.
                Assert.Equal(new[] { "zzz-nobody", "example corp", "Frank" }, f.History);
            }
        }

        [Fact]
        public void RecipientsAreAddedTypedRefusedForFaxAndDeleted()
        {
            using (var fx = new AddinFixture())
            {
                var f = Open(fx);
                Go(f, Contacts);
                // Several members added together land in one box joined by "; ".
                AddTo(f, 0, "Alice", "Bob");
                AddTo(f, 1, "Carol");
                Select(f);
                // With no member selected, the Bcc button asks for a typed address, and the answer
                // supplies one.
                Do(f, "recipientButtonClick", F<Button>(f, "buttonBcc"), answer: Type("typed@example.net"));
                Assert.Equal(new[] { "Alice Johnson; Bob Smith", "Carol White", "typed@example.net" }, new[] { Box(f, 0), Box(f, 1), Box(f, 2) });

                // The fax entry is refused: Cc stays as it was, and no dialog is shown, because
                // the default answer would fail on one.
                AddTo(f, 1, "Example Corp Reception");
                Assert.Equal("Carol White", Box(f, 1));

                var to = F<TextBox>(f, "editTo");
                // With the caret at the end of To, Backspace removes the last entry, "Bob Smith",
                // and leaves "Alice Johnson".
                to.Select(to.Text.Length, 0);
                Do(f, "recipientEditKeyUp", to, new KeyEventArgs(Keys.Back));
                Assert.Equal("Alice Johnson", Box(f, 0));
                // With the caret at the start, Delete removes the first remaining entry, which
                // empties the box.
                to.Select(0, 0);
                Do(f, "recipientEditKeyUp", to, new KeyEventArgs(Keys.Delete));
                Assert.Equal("", Box(f, 0));
            }
        }

        /// <summary>
        /// Reads Recipients dynamically, so mails and appointments share one helper. Each entry
        /// becomes "Type:Address", sorted so the order of adding does not matter. Type is Outlook's
        /// recipient type: 1 is To or required, 2 is Cc or optional, 3 is Bcc.
        /// </summary>
        static string[] Recipients(object item) => ((Recipients)((dynamic)item).Recipients).Cast<Recipient>().Select(r => r.Type + ":" + r.Address).OrderBy(s => s).ToArray();

        /// <summary>
        /// Alice goes to To, Bob to Cc and Carol to Bcc, as the fill step below adds them.
        /// </summary>
        static readonly string[] Expected = { "1:alice.johnson@example.com", "2:bob.smith@example.org", "3:carol.white@example.com" };

        [Fact]
        public void SetRecipientsWritesTheBoxesIntoTheMailOrANewOne()
        {
            using (var fx = new AddinFixture())
            {
                Action<FormBizAddrbook> fill = f =>
                {
                    Go(f, Contacts);
                    AddTo(f, 0, "Alice");
                    AddTo(f, 1, "Bob");
                    AddTo(f, 2, "Carol");
                    // actionSendMail writes the three boxes to an item and closes the window.
                    Call(f, "actionSendMail");
                };
                // From the explorer: a new mail, displayed.
                int inspectors = fx.Application.Inspectors.Count;
                fill(Open(fx));
                Pump();
                Assert.Null(fx.Logic.ExplorerAddressbookForMail);
                // From the explorer, actionSendMail opens exactly one new inspector. Inspectors is
                // 1-based, so inspectors + 1 is the new one.
                Assert.Equal(inspectors + 1, fx.Application.Inspectors.Count);
                Assert.Equal(Expected, Recipients(fx.Application.Inspectors[inspectors + 1].CurrentItem));

                // From a mail's inspector: a modal editor that starts with the mail's recipients and writes them back.
                Att.NewMail(fx, out MailItem mail, "david.brown@example.com");
                string shown = null;
                // With true and an accessor of the mail, the window is shown modally. Answering
                // therefore receives it as a dialog and fills it, and the call returns once
                // actionSendMail closes it.
                var forms = Att.Answering(() => fx.Logic.ShowAddressbook(true, new SsOutlook.ItemPropertyAccessor(fx.Logic, mail, false), Mode.ELM_NORMAL), d =>
                {
                    var f = (FormBizAddrbook)d;
                    shown = Box(f, 0);
                    fill(f);
                });
                Assert.Single(forms);
                // The modal editor starts with the mail's existing recipient in the To box.
                Assert.StartsWith("David Brown", shown);
                // The mail keeps David Brown as a To recipient and gains the three added
                // recipients.
                Assert.Equal(Expected.Append("1:david.brown@example.com").OrderBy(r => r), Recipients(mail));
            }
        }

        /// <summary>Issue 22: a box entry without a property adds nothing, and the entries after it still reach the mail.</summary>
        [Fact]
        public void AnEntryWithoutAPropertyLeavesTheNextRecipientsOnTheMail()
        {
            using (var fx = new AddinFixture())
            {
                var f = Open(fx);
                Go(f, Contacts);
                // Puts an empty ItemRecipient into the private per-box lists (index 0 is To),
                // ahead of the real entries added next.
                F<List<ItemRecipient>[]>(f, "Recipients")[0].Add(new ItemRecipient());
                AddTo(f, 0, "Alice");
                AddTo(f, 1, "Bob");
                AddTo(f, 2, "Carol");
                int inspectors = fx.Application.Inspectors.Count;
                Do(f, "actionSendMail");
                // Only the three real recipients reach the new mail, each with its box's type.
                Assert.Equal(Expected, Recipients(fx.Application.Inspectors[inspectors + 1].CurrentItem));
            }
        }

        [Fact]
        public void AnAppointmentsAddressBookSetsItsAttendees()
        {
            using (var fx = new AddinFixture())
            {
                AppointmentItem appointment = fx.Application.CreateItem(OlItemType.olAppointmentItem);
                // The required attendee set here becomes the window's first box. Bob added to box
                // 1 comes back as recipient type 2, next to Erin as type 1.
                appointment.RequiredAttendees = "erin.green@example.org";
                var acc = Att.Open(fx, appointment);
                Att.Answering(() => fx.Logic.ShowAddressbook(true, acc, Mode.ELM_MEETINGITEM), d =>
                {
                    var f = (FormBizAddrbook)d;
                    Go(f, Contacts);
                    AddTo(f, 1, "Bob");
                    Call(f, "actionSendMail");
                });
                Assert.Equal(new[] { "1:erin.green@example.org", "2:bob.smith@example.org" }, Recipients(appointment));
            }
        }

        /// <summary>
        /// Issue 22: a contacts folder that is no address list, with groups between its contacts,
        /// lists each contact once and in order when the list is read past its first window.
        /// </summary>
        [Fact]
        public void AFolderWithGroupsListsItsContactsInOrderPastTheFirstWindow()
        {
            using (var fx = new AddinFixture())
            {
                MAPIFolder folder = fx.Application.Session.GetDefaultFolder(OlDefaultFolders.olFolderContacts).Folders.Add("Many");
                var names = new List<string>();
                // Makes VirtualListThreshold + 100 contacts, so the list is read past its first
                // window, with a group before every tenth contact. For i = 0: "Group 0", then
                // "Contact 0000".
                for (int i = 0; i < BizLogic.VirtualListThreshold + 100; i++)
                {
                    if (i % 10 == 0)
                    {
                        DistListItem group = folder.Items.Add(OlItemType.olDistributionListItem);
                        group.DLName = "Group " + i;
                        group.Save();
                    }
                    ContactItem contact = folder.Items.Add(OlItemType.olContactItem);
                    // The zero-padded "D4" numbers make name order equal creation order, so the
                    // expected list needs no sorting.
                    contact.FullName = "Contact " + i.ToString("D4");
                    contact.Save();
                    names.Add(contact.FullName);
                }
                var f = Open(fx);
                Go(f, "user@example.com", "Contacts", "Many");
                // The listing holds exactly the contacts, each once and in order, with none of the
                // groups.
                Assert.Equal(names, Members(f));
            }
        }

        [Fact]
        public void PasteAfterCopyAddsTheContactAndAfterCutMovesIt()
        {
            using (var fx = new AddinFixture())
            {
                var f = Open(fx);
                Go(f, Contacts);
                Select(f, "Alice");
                Do(f, "actionCopy");
                // After Copy, pasting into Partners adds Alice there: the folder then holds two
                // items.
                var partners = (AbMembersNode)Go(f, Partners);
                Do(f, "actionPaste");
                Assert.Equal(new[] { "Alice Johnson", "Frank Miller" }, Members(f));
                Assert.Equal(2, partners.Folder.Items.Count);

                Select(f, "Frank");
                // After Cut, pasting into Contacts moves Frank: Partners keeps only Alice, and
                // Contacts holds exactly one contact named Frank.
                Do(f, "actionCut");
                var contacts = (AbMembersNode)Go(f, Contacts);
                Do(f, "actionPaste");
                Assert.Contains("Frank Miller", Members(f));
                Assert.Contains("Alice Johnson", Members(f));
                Go(f, Partners);
                Assert.Equal(new[] { "Alice Johnson" }, Members(f));
                Assert.Single(contacts.Folder.Items.Cast<object>().OfType<ContactItem>(), c => c.FirstName == "Frank");
            }
        }

        [Fact]
        public void ContactsGroupsAndFoldersAreMade()
        {
            using (var fx = new AddinFixture())
            {
                var f = Open(fx);
                var contacts = (AbMembersNode)Go(f, Contacts);
                int inspectors = fx.Application.Inspectors.Count;
                // A new contact opens exactly one new inspector that holds a ContactItem.
                Do(f, "actionNewContact");
                Assert.Equal(inspectors + 1, fx.Application.Inspectors.Count);
                Assert.IsType<ContactItem>(fx.Application.Inspectors[inspectors + 1].CurrentItem);

                Do(f, "actionNewGroup", answer: Type("New Group"));
                Assert.Contains("New Group", Members(f));
                Assert.Contains(contacts.Folder.Items.Cast<object>().OfType<DistListItem>(), d => d.DLName == "New Group");

                Select(f, "Erin");
                // Deleting asks once for confirmation, and Yes removes the member.
                Assert.Single(Do(f, "actionDelete", answer: d => Att.Click(d, "Yes")));
                Assert.DoesNotContain("Erin Green", Members(f));

                Do(f, "actionAddFolder", answer: Type("Friends"));
                // Going to the new folder selects it, and the rename and delete handlers then act
                // on that selected node.
                var friends = Go(f, "user@example.com", "Contacts", "Friends");
                Do(f, "actionRenameFolder", answer: Type("Pals"));
                Assert.Equal("Pals", friends.Text);
                Assert.Equal(new[] { "Pals", "Partners" }, contacts.Folder.Folders.Cast<MAPIFolder>().Select(x => x.Name).OrderBy(x => x));
                Do(f, "actionDeleteFolder", answer: d => Att.Click(d, "Yes"));
                Assert.Equal(new[] { "Partners" }, contacts.Folder.Folders.Cast<MAPIFolder>().Select(x => x.Name));
                // Deleting the folder removes its node from the tree as well as from the store.
                Assert.DoesNotContain(friends, contacts.Nodes.Cast<TreeNode>());
            }
        }

        [Fact]
        public void AFolderMadeInTheWindowListsAGroupMadeInIt()
        {
            using (var fx = new AddinFixture())
            {
                var f = Open(fx);
                Go(f, Contacts);
                Do(f, "actionAddFolder", answer: Type("Friends"));
                Go(f, "user@example.com", "Contacts", "Friends");
                Do(f, "actionNewGroup", answer: Type("Team"));
                // The new folder's member list shows the group that was just made in it.
                Assert.Equal(new[] { "Team" }, Members(f));
            }
        }

        [Fact]
        public void HistorySplitterAndLastFolderAreSaved()
        {
            using (var fx = new AddinFixture())
            {
                var f = Open(fx);
                Go(f, Contacts);
                Search(f, "Carol");
                Go(f, Partners);
                f.treeAddrbook.Width = 211;
                f.Close();
                Pump();
                // Closing the window writes its state to the local settings, which are read back
                // here.
                var w = SettingsTests.Local(fx).AddressbookWindow;
                // History entries are stored as UTF-8 byte arrays.
                Assert.Equal(new[] { "Carol" }, w.History.Select(b => Encoding.UTF8.GetString(b)));
                Assert.Equal(211, w.VSplitterDistance);
                // LastFolder is a byte path whose last part is the selected folder, Partners.
                Assert.EndsWith("Partners", Encoding.UTF8.GetString(w.LastFolder));
            }
        }

        [Fact]
        public void WindowSizeAndColumnWidthsSurviveARestart()
        {
            string home;
            using (var fx = new AddinFixture())
            {
                // Keeps the data folder, so the second fixture starts on the settings the first
                // one saved.
                home = fx.DataHome;
                var f = Open(fx);
                f.Size = new Size(720, 530);
                F<ListView>(f, "listMembers").Columns[0].Width = 123;
                Pump();
                // The window is closed before the first fixture shuts down, and its size and
                // column width then show up in the next run.
                f.Close();
            }
            using (var fx = new AddinFixture(home))
            {
                var f = Open(fx);
                Assert.Equal(new Size(720, 530), f.Size);
                Assert.Equal(123, F<ListView>(f, "listMembers").Columns[0].Width);
            }
        }
    }
}
