/*
 * Declares a private BizLogic field for the Migrator partial class.
 */
namespace EvriLio.Logic.Addrbook
{
  public partial class Migrator
  {
    private BizLogic Logic;
  }
}
