/*
 * Holds one address-book contact for list display. It can be built from an Outlook AddressEntry, a
 * ContactItem or a bare mail address. Each constructor stores the address-book option and works
 * out two flags: fax and distribution list. getListViewItem turns the contact into a colored
 * ListViewItem, with columns chosen by the configured layout or BizLogic's default. The item's Tag
 * points back to this object, which is how MembersDragDrop reads selected rows.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using Microsoft.Office.Interop.Outlook;

using Sealed;

using EvriLio.Settings;
using EvriLio.Settings.Addrbook.Local;

namespace EvriLio.Logic.Addrbook
{
    public class AbTreeNodeProperty : SsOutlook.ContactDetail
    {
        public SecAddrbookOption AddrbookOption { get; set; }
        private bool _isFax;
        private bool _isDistributionList;

        public bool IsDistributionList
        {
            get
            {
                return _isDistributionList;
            }
        }

        public bool IsFax
        {
            get
            {
                return _isFax;
            }
        }

        public AbTreeNodeProperty(BizLogic logic, SecAddrbookOption addrbook_option, AddressEntry addr_entry) : base(logic, addr_entry)
        {
            AddrbookOption = addrbook_option;
            AddressEntry = addr_entry;
            // The fax test is a case-insensitive search for "FAX)" in the name. For example,
            // "Sales (Business Fax)" gives true, and an empty or null name gives false.
            _isFax = !String.IsNullOrEmpty(Name) && 0 <= Name.IndexOf("FAX)", StringComparison.OrdinalIgnoreCase);
            if (AddressEntry != null)
            {
                AddressEntryUserType = AddressEntry.AddressEntryUserType;
            }
            // Only the Exchange and Outlook distribution-list user types count as distribution
            // lists.
            _isDistributionList =
                AddressEntryUserType == OlAddressEntryUserType.olExchangeDistributionListAddressEntry
                || AddressEntryUserType == OlAddressEntryUserType.olOutlookDistributionListAddressEntry;
        }


        public AbTreeNodeProperty(BizLogic logic, SecAddrbookOption addrbook_option, ContactItem contact_item) : base(logic, contact_item)
        {
            AddrbookOption = addrbook_option;
            AddressEntry = null;
            _isFax = !String.IsNullOrEmpty(Name) && 0 <= Name.IndexOf("FAX)", StringComparison.OrdinalIgnoreCase);
            if (AddressEntry != null)
            {
                AddressEntryUserType = AddressEntry.AddressEntryUserType;
            }
            _isDistributionList =
                AddressEntryUserType == OlAddressEntryUserType.olExchangeDistributionListAddressEntry
                || AddressEntryUserType == OlAddressEntryUserType.olOutlookDistributionListAddressEntry;
        }

        /// <summary>
        /// With no AddressEntry, the flags depend only on the name and user type that the base
        /// constructor set from the mail address.
        /// </summary>
        public AbTreeNodeProperty(BizLogic logic, SecAddrbookOption addrbook_option, string mail_address) : base(logic, mail_address, null)
        {
            AddrbookOption = addrbook_option;
            AddressEntry = null;
            _isFax = !String.IsNullOrEmpty(Name) && 0 <= Name.IndexOf("FAX)", StringComparison.OrdinalIgnoreCase);
            _isDistributionList =
                AddressEntryUserType == OlAddressEntryUserType.olExchangeDistributionListAddressEntry
                || AddressEntryUserType == OlAddressEntryUserType.olOutlookDistributionListAddressEntry;
        }

        ~AbTreeNodeProperty()
        {
        }

        public ListViewItem getListViewItem()
        {
            var item = new ListViewItem(getListViewColumns());

            // These are the default colors. When an option is present, its configured colors
            // replace them.
            var distList = Color.Firebrick;
            var fax = Color.Indigo;
            if(AddrbookOption != null)
            {
                distList = AddrbookOption.AddrbookDistList.Value;
                fax = AddrbookOption.AddrbookFax.Value;
            }
            // A distribution-list color takes precedence over a fax color when both flags are set.
            // A plain entry keeps the list's default color.
            if (IsDistributionList)
            {
                item.ForeColor = distList;
            }
            else if (IsFax)
            {
                item.ForeColor = fax;
            }

            // Callers read this back from the item's Tag to recover the contact.
            item.Tag = this;
            return item;
        }

        private String[] getListViewColumns()
        {
            var columns = new List<String>();
            List<ColumnLayout>? layout = AddrbookOption?.AddrbookColumns;
            // A missing or empty configured layout falls back to the static default. In that
            // default only the first two entries are enabled.
            if (layout == null || layout.Count < 1)
            {
                layout = BizLogic.AddrbookColumnsOriginal;
            }
            foreach (ColumnLayout colLayout in layout)
            {
                if (colLayout.Enabled)
                {
                    // Matching uses the fixed English base title, not a translated header. A title
                    // that matches no case adds no text, so the array can be shorter than the
                    // number of enabled columns.
                    switch (colLayout.BaseTitle)
                    {
                        case "Name":
                            columns.Add(Name);
                            break;
                        case "Mail address":
                            columns.Add(Mail);
                            break;
                        case "First name":
                            columns.Add(FirstName);
                            break;
                        case "Last name":
                            columns.Add(LastName);
                            break;
                        case "Nickname":
                            columns.Add(NickName);
                            break;
                        case "Company":
                            columns.Add(Company);
                            break;
                        case "Department":
                            columns.Add(Department);
                            break;
                        case "Company phone":
                            columns.Add(CompanyPhone);
                            break;
                        case "Home phone":
                            columns.Add(HomePhone);
                            break;
                        case "Mobile phone":
                            columns.Add(MobilePhone);
                            break;
                        case "Note":
                            columns.Add(Note);
                            break;
                    }
                }
            }
            return columns.ToArray();
        }
    }
}
