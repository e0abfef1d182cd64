/*
 * Exposes a BizLogic reference publicly; only this class can assign it.
 */
namespace EvriLio.Logic.Addrbook
{
    public partial class AbTreeNode
    {
        public BizLogic Logic { get; private set; }
    }
}
