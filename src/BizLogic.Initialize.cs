/*
 * Sets up the shared add-in logic: translation helpers for Windows Forms controls, a static
 * constructor that fills the class-wide defaults, and constructors for small helper types. The
 * defaults include column layouts, password and template character sets, archive extensions,
 * limits and flags. AbTreeNodeProperty uses AddrbookColumnsOriginal as its fallback column layout.
 * MembersDragDrop and RecipientsDragDrop record what a drag started with, and set Enabled only
 * when something usable was collected.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Seal.General;

using EvriLio.Logic.Addrbook;
using EvriLio.Settings;

namespace EvriLio
{
    public partial class BizLogic : SsOutlook.LicensedAddinLogic
    {
        /// <summary>
        /// Each tr_ helper replaces the control's current text with tr of that text, so the text
        /// set in the designer works as the translation key.
        /// </summary>
        public void tr_Label(Label ctl)
        {
            ctl.Text = tr(ctl.Text);
        }

        public void tr_Button(Button ctl)
        {
            ctl.Text = tr(ctl.Text);
        }

        public void tr_RadioButton(RadioButton ctl)
        {
            ctl.Text = tr(ctl.Text);
        }

        public void tr_CheckBox(CheckBox ctl)
        {
            ctl.Text = tr(ctl.Text);
        }

        /// <summary>
        /// The translated items are gathered first and then swapped in, because a collection cannot
        /// be changed while it is being enumerated.
        /// </summary>
        public void tr_ComboBox(ComboBox ctl)
        {
            ctl.Text = tr(ctl.Text);
            List<string> items = new List<string>();
            foreach (string item in ctl.Items)
            {
                string line_tr = tr(item);
                items.Add(line_tr);
            }
            ctl.Items.Clear();
            foreach (string item in items)
            {
                ctl.Items.Add(item);
            }
        }

        public void tr_GroupBox(GroupBox ctl)
        {
            ctl.Text = tr(ctl.Text);
        }

        public void tr_TextBox(TextBox ctl)
        {
            ctl.Text = tr(ctl.Text);
        }

        public void tr_ListBox(ListBox ctl)
        {
            ctl.Text = tr(ctl.Text);
        }

        public void tr_ListView(ListView ctl)
        {
            ctl.Text = tr(ctl.Text);
        }

        static BizLogic()
        {
            // Each entry is an enabled flag and a header title. Only the first two entries start
            // enabled.
            AddrbookColumnsOriginal = new List<ColumnLayout>()
            {
                new ColumnLayout(true, HEADER_NAME, null),
                new ColumnLayout(true, HEADER_MAIL_ADDRESS, null),
                new ColumnLayout(false, HEADER_FIRST_NAME, null),
                new ColumnLayout(false, HEADER_LAST_NAME, null),
                new ColumnLayout(false, HEADER_COMPANY, null),
                new ColumnLayout(false, HEADER_DEPARTMENT, null),
                new ColumnLayout(false, HEADER_COMPANY_PHONE, null),
                new ColumnLayout(false, HEADER_HOME_PHONE, null),
                new ColumnLayout(false, HEADER_MOBILE_PHONE, null),
                new ColumnLayout(false, HEADER_NICK_NAME, null),
                new ColumnLayout(false, HEADER_NOTE, null),
            };
            ProcessorCount = Environment.ProcessorCount;
            VirtualListThreshold = 500;
            // The string is a regular-expression character class. It covers control characters and
            // space (0x00 to 0x20) plus the listed punctuation.
            UnusableTemplateCharacters = "[\\x00-\\x20<>:\"/\\\\;'\\^~&`|?*]";
            UsablePasswordDigits = "23456789";
            UsablePasswordAlphabets = "abcdefghijkmnopqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ";
            UsablePasswordSymbols = "!#%@_";
            UsablePasswordCharacters = UsablePasswordDigits + UsablePasswordAlphabets + UsablePasswordSymbols;
            ASYNC_SEVENZIP_SHARP = false;
            SupportExtractArchiveExtensions = new string[] { ".zip", ".gz", ".7z", ".lzh", ".arj", ".bz2", ".tar", ".xz", ".cab", ".rar" };
            MAIL_DELIMITER = " ()<>";
            MailChecker = new IsEMail();
            MAX_RULES = 1;
            ENABLE_REGEXP = false;
            MAX_SAMETIME_MAILS = 4096;
            ENABLE_SELECT_OTHER_ACCOUNT = false;
            license_initialized = false;
            AddinStarted = false;
            LogicInitialized = false;
            // Maps a product name to a pair of OEM id and product id.
            OemProducts = new Dictionary<string, OemProduct>()
            {
                { "Biz Attacher", new OemProduct(2u, 6u) },
                { "Biz Checker", new OemProduct(2u, 10u) },
                { "Biz Addrbook", new OemProduct(2u, 8u) },
                { "Biz Filter", new OemProduct(2u, 12u) },
                { "Biz Secure", new OemProduct(2u, 15u) },
            };
            InitialLicenseInfo = null;
            ApplicationName = null;
            CheckerColumnsOriginal = new List<ColumnLayout>()
            {
                new ColumnLayout(true, HEADER_NAME, null),
                new ColumnLayout(true, HEADER_MAIL_ADDRESS, null),
                new ColumnLayout(false, HEADER_FIRST_NAME, null),
                new ColumnLayout(false, HEADER_LAST_NAME, null),
                new ColumnLayout(false, HEADER_COMPANY, null),
                new ColumnLayout(false, HEADER_DEPARTMENT, null),
                new ColumnLayout(false, HEADER_COMPANY_PHONE, null),
                new ColumnLayout(false, HEADER_HOME_PHONE, null),
                new ColumnLayout(false, HEADER_MOBILE_PHONE, null),
                new ColumnLayout(false, HEADER_NICK_NAME, null),
                new ColumnLayout(false, HEADER_NOTE, null),
            };
            AttachColumnsOriginal = new List<ColumnLayout>()
            {
                new ColumnLayout(true, HEADER_FILE_NAME, null),
                new ColumnLayout(true, HEADER_FILE_SIZE, null),
            };
        }

        public partial class MembersDragDrop
        {
            public MembersDragDrop()
            {
                SourceNode = null;
                Properties = null;
                Enabled = false;
                IsExchangeAddress = false;
            }

            /// <summary>
            /// Captures the address-book rows selected when a drag begins. It keeps only rows whose
            /// Tag holds an AbTreeNodeProperty.
            /// </summary>
            public MembersDragDrop(AbMembersNode treeNode, VirtualListView listView, ListView.SelectedIndexCollection collection)
            {
                SourceNode = treeNode;
                Properties = new List<AbTreeNodeProperty>();

                IsExchangeAddress = false;

                // The selected indexes are copied to an array so that the loop works on a snapshot
                // of the selection.
                int[] indexes = new int[collection.Count];
                collection.CopyTo(indexes, 0);
                foreach (var index in indexes)
                {
                    // GetSortedItem resolves the index against the list's sorted order. A null
                    // result is skipped.
                    ListViewItem listViewItem = listView.GetSortedItem(index);
                    if (listViewItem != null)
                    {
                        AbTreeNodeProperty? property = listViewItem.Tag as AbTreeNodeProperty;
                        if (property != null)
                        {
                            Microsoft.Office.Interop.Outlook.OlAddressEntryUserType address_type = property.AddressEntryUserType;
                            // A single Exchange entry or Exchange distribution list in the
                            // selection marks the whole drag as Exchange.
                            if (SsOutlook.Globals.IsExchangeAddressEntry(address_type) || SsOutlook.Globals.IsExchangeDistributionList(address_type))
                            {
                                IsExchangeAddress = true;
                            }
                            Properties.Add(property);
                        }
                    }
                }

                // Enabled stays false when the tree node is null or no row yielded a property. For
                // example, three selected rows that have no tagged property give Enabled false.
                Enabled = SourceNode != null && Properties != null && 0 < Properties.Count;
            }
        }

        public partial class RecipientsDragDrop
        {
            public RecipientsDragDrop()
            {
                Recipients = null;
                Enabled = false;
            }

            /// <summary>
            /// Each value in indexes is a position in recipients. An out-of-range value throws
            /// ArgumentOutOfRangeException.
            /// </summary>
            public RecipientsDragDrop(int recpNo, List<ItemRecipient> recipients, List<int> indexes)
            {
                RecipientFrom = recpNo;
                FromIndexes = indexes;
                Recipients = new List<ItemRecipient>();
                foreach (var index in indexes)
                {
                    ItemRecipient recipient = recipients[index];
                    Recipients.Add(recipient);
                }

                // An empty indexes list leaves Enabled false.
                Enabled = 0 < Recipients.Count;
            }
        }

        internal partial class PullToken
        {
            public PullToken()
            {
                Token = null;
                TokenType = ETokenType.IsTextPart;
            }
            public PullToken(string token, ETokenType token_type = ETokenType.IsTextPart)
            {
                Token = token;
                TokenType = token_type;
            }
        }

        internal partial class OemProduct
        {
            public OemProduct(uint oemId, uint productId)
            {
                OemId = oemId;
                ProductId = productId;
            }
        }
    }
}
