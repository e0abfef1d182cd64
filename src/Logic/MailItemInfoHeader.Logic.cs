/*
 * Holds the BizLogic passed to the constructor in this class's other part.
 */
namespace EvriLio.Logic
{
	public partial class MailItemInfoHeader
	{
		private BizLogic Logic;
	}
}
