/*
 * Holds the BizLogic whose add-in name and version make_addin_header reads.
 */
namespace EvriLio.Logic
{
	public partial class MailerAddinHeader
	{
		private BizLogic Logic;
	}
}
