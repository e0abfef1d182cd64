// Stand-in for the add-in framework SsOutlook (RibbonTranslator: translates the texts of a form's ribbon): plain code.
using System.Windows.Forms;

namespace SsOutlook
{
    /// <summary>Translates the texts of a ribbon control through the logic's tr().</summary>
    public class RibbonTranslator
    {
        private readonly AddinLogic logic;

        public RibbonTranslator(AddinLogic logic)
        {
            this.logic = logic;
        }

        /// <summary>Translates the texts and tool tips of the ribbon's tabs, panels and items.</summary>
        public void tr_Ribbon(Ribbon ribbon)
        {
            if (ribbon == null)
            {
                return;
            }
            foreach (RibbonTab tab in ribbon.Tabs)
            {
                string text = logic.tr(tab.Text);
                if (text != tab.Text) tab.Text = text;
                foreach (RibbonPanel panel in tab.Panels)
                {
                    text = logic.tr(panel.Text);
                    if (text != panel.Text) panel.Text = text;
                    foreach (RibbonItem item in panel.Items)
                    {
                        tr_Item(item);
                    }
                }
            }
        }

        private void tr_Item(RibbonItem item)
        {
            string text = logic.tr(item.Text);
            if (text != item.Text) item.Text = text;
            text = logic.tr(item.ToolTip);
            if (text != item.ToolTip) item.ToolTip = text;
            text = logic.tr(item.ToolTipTitle);
            if (text != item.ToolTipTitle) item.ToolTipTitle = text;
        }
    }
}
