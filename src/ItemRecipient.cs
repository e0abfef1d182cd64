using EvriLio.Logic.Addrbook;

namespace EvriLio
{
    /// <summary>
    /// One recipient in the address book window's To/Cc/Bcc boxes.
    /// </summary>
    public partial class ItemRecipient
    {
        public AbTreeNodeProperty Property { get; set; }
    }
}
