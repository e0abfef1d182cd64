/*
 * Declares a private BizLogic field for this Migrator partial class.
 */
namespace EvriLio.Logic.Secure
{
	public partial class Migrator
	{
		private BizLogic Logic;
	}
}
