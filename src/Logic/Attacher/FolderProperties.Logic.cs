/*
 * Declares a private SsOutlook.AddinLogic field for this partial class.
 */
namespace EvriLio.Logic.Attacher
{
	public partial class FolderProperties
	{
		private SsOutlook.AddinLogic Logic;
	}
}
