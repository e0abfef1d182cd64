// Stand-in for the Office shared library (Microsoft.Office.Core): the ribbon callback interfaces.
namespace Microsoft.Office.Core
{
    /// <summary>The control whose callback runs: its id, tag and context (the window or the attachment selection).</summary>
    public interface IRibbonControl
    {
        string Id { get; }
        object Context { get; }
        string Tag { get; }
    }

    /// <summary>Gives the ribbon XML (customUI) for a ribbon id such as "Microsoft.Outlook.Explorer".</summary>
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }
}
