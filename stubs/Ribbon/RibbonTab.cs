// Stand-in for the Windows Forms ribbon control library (System.Windows.Forms.RibbonTab): a tab
// holding panels.
using System.ComponentModel;

namespace System.Windows.Forms
{
    public class RibbonTab : Component
    {
        private string text;

        public RibbonTab()
        {
            Panels = new RibbonPanelCollection(this);
        }

        public string Name { get; set; }

        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                if (Owner != null) Owner.ItemChanged();
            }
        }

        public RibbonPanelCollection Panels { get; private set; }

        internal Ribbon Owner { get; set; }

        internal void StructureChanged()
        {
            if (Owner != null) Owner.StructureChanged();
        }

        public override string ToString()
        {
            return text ?? "";
        }
    }
}
