using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;

namespace EvriLio
{
    /// <summary>
    /// The class Outlook loads: Startup with the Outlook application, Shutdown when it closes.
    /// The add-in's logic also serves the ribbon and its callbacks.
    /// </summary>
    public class ThisAddIn
    {
        internal BizLogic Logic { get; private set; }

        public IRibbonExtensibility RibbonExtensibility { get { return Logic; } }

        public void Startup(Application application)
        {
            Logic = new BizLogic(new EvriLioProduct(), application);
            Logic.Startup();
        }

        public void Shutdown()
        {
            Logic?.Shutdown();
        }
    }
}
