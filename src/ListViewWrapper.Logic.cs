/*
 * Gives derived classes read access to a BizLogic reference that only this class sets.
 */
namespace EvriLio
{
    public abstract partial class ListViewWrapper
    {
        protected BizLogic Logic { get; private set; }
    }
}
