namespace EvriLio.Logic.Addrbook
{
    /// <summary>
    /// Image indexes of the address book tree's image list.
    /// </summary>
    public enum EAddrbookIcon
    {
        ADDRBOOK = 0,
        ACCOUNT = 1,
        ADDRLIST = 2,
        FOLDER = 3,
        GROUP = 4,
    }
}
