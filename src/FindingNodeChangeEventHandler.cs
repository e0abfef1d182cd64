namespace EvriLio
{
    /// <summary>
    /// Raised by FinderIndexManager when the search moves to another address book node.
    /// </summary>
    internal delegate void FindingNodeChangeEventHandler(object sender, FindingNodeChangeEventArgs e);
}
