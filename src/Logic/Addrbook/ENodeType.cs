namespace EvriLio.Logic.Addrbook
{
    /// <summary>
    /// Kind of a node in the address book tree.
    /// </summary>
    public enum ENodeType
    {
        ROOT_NODE,
        ACCOUNT,
        CONTACT_FOLDER,
        GLOBAL_ADDRLIST,
    }
}
