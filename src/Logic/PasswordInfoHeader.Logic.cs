/*
 * Declares a private BizLogic field for the PasswordInfoHeader partial class.
 */
namespace EvriLio.Logic
{
	public partial class PasswordInfoHeader
	{
		private BizLogic Logic;
	}
}
