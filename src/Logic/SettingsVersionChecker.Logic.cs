/*
 * Holds the AddinLogic given to the constructor, which builds the settings paths.
 */
namespace EvriLio.Logic
{
	public partial class SettingsVersionChecker
	{
		private SsOutlook.AddinLogic Logic;
	}
}
