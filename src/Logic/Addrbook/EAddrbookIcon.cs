namespace EvriLio.Logic.Addrbook
{
    /// <summary>
    /// Image indexes of the address book tree's image list.
    /// </summary>
    public enum EAddrbookIcon
    {
        ACCOUNT = 1,
        FOLDER = 3,
    }
}
