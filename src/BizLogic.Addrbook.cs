using System.Collections.Generic;
using EvriLio.Forms.Addrbook;
using EvriLio.Logic.Addrbook;
using EvriLio.Settings;

namespace EvriLio
{
    /// <summary>
    /// BizLogic's address book members.
    /// </summary>
    public partial class BizLogic
    {
        /// <summary>
        /// Mail or meeting: which item the address book window writes its recipients to.
        /// </summary>
        public enum EAddrbookInspectorMode
        {
            ELM_NORMAL,
            ELM_MEETINGITEM,
        }

        // Column titles: stored as ColumnLayout.BaseTitle and matched by AbTreeNodeProperty.
        public const string HEADER_NAME = "Name";
        public const string HEADER_MAIL_ADDRESS = "Mail address";
        public const string HEADER_FIRST_NAME = "First name";
        public const string HEADER_LAST_NAME = "Last name";
        public const string HEADER_NICK_NAME = "Nickname";
        public const string HEADER_COMPANY = "Company";
        public const string HEADER_DEPARTMENT = "Department";
        public const string HEADER_COMPANY_PHONE = "Company phone";
        public const string HEADER_HOME_PHONE = "Home phone";
        public const string HEADER_MOBILE_PHONE = "Mobile phone";
        public const string HEADER_NOTE = "Note";
        public const string HEADER_FILE_NAME = "File name";
        public const string HEADER_FILE_SIZE = "File size";

        /// <summary>
        /// Most search words kept in the address book's history.
        /// </summary>
        public const int MAX_HISTORY_COUNT = 20;

        // Set in static BizLogic().
        public static int VirtualListThreshold;
        public static List<ColumnLayout> AddrbookColumnsOriginal;
        public static List<ColumnLayout> CheckerColumnsOriginal;
        public static List<ColumnLayout> AttachColumnsOriginal;

        /// <summary>
        /// The modeless windows opened from the explorer, one per mode; null when closed.
        /// </summary>
        public FormBizAddrbook ExplorerAddressbookForMail { get; set; }
        public FormBizAddrbook ExplorerAddressbookForMeeting { get; set; }

        public AddressListManager AddressListManager { get; set; }

        public partial class MembersDragDrop
        {
            public AbMembersNode SourceNode { get; private set; }
            public List<AbTreeNodeProperty> Properties { get; private set; }
            public bool Enabled { get; private set; }
            public bool IsExchangeAddress { get; private set; }
        }

        public partial class RecipientsDragDrop
        {
            public int RecipientFrom { get; private set; }
            public List<int> FromIndexes { get; private set; }
            public List<ItemRecipient> Recipients { get; private set; }
            public bool Enabled { get; private set; }
        }
    }
}
