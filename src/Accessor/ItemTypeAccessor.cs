using Outlook = Microsoft.Office.Interop.Outlook;

namespace EvriLio.Accessor
{
    /// <summary>
    /// Tells which kind of Outlook item an object is, so that only the kinds the add-in handles
    /// get a managing accessor.
    /// </summary>
    public class ItemTypeAccessor
    {
        public enum EItemType
        {
            Other,
            Mail,
            Appointment,
        }

        public EItemType ItemType { get; private set; }

        public ItemTypeAccessor(BizLogic logic, object item, bool is_inline)
        {
            if (item is Outlook.MailItem)
            {
                ItemType = EItemType.Mail;
            }
            else if (item is Outlook.AppointmentItem)
            {
                ItemType = EItemType.Appointment;
            }
            else
            {
                ItemType = EItemType.Other;
            }
        }
    }
}
