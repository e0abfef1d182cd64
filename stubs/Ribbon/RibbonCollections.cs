// Stand-in for the Windows Forms ribbon control library (System.Windows.Forms ribbon types): the
// tab, panel and item collections. Each change is passed on to the owning Ribbon for a new layout.
using System.Collections.ObjectModel;

namespace System.Windows.Forms
{
    public class RibbonTabCollection : Collection<RibbonTab>
    {
        private readonly Ribbon owner;

        internal RibbonTabCollection(Ribbon owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, RibbonTab item)
        {
            base.InsertItem(index, item);
            item.Owner = owner;
            owner.StructureChanged();
        }

        protected override void SetItem(int index, RibbonTab item)
        {
            this[index].Owner = null;
            base.SetItem(index, item);
            item.Owner = owner;
            owner.StructureChanged();
        }

        protected override void RemoveItem(int index)
        {
            this[index].Owner = null;
            base.RemoveItem(index);
            owner.StructureChanged();
        }

        protected override void ClearItems()
        {
            foreach (RibbonTab t in this) t.Owner = null;
            base.ClearItems();
            owner.StructureChanged();
        }
    }

    public class RibbonPanelCollection : Collection<RibbonPanel>
    {
        private readonly RibbonTab owner;

        internal RibbonPanelCollection(RibbonTab owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, RibbonPanel item)
        {
            base.InsertItem(index, item);
            item.OwnerTab = owner;
            owner.StructureChanged();
        }

        protected override void SetItem(int index, RibbonPanel item)
        {
            this[index].OwnerTab = null;
            base.SetItem(index, item);
            item.OwnerTab = owner;
            owner.StructureChanged();
        }

        protected override void RemoveItem(int index)
        {
            this[index].OwnerTab = null;
            base.RemoveItem(index);
            owner.StructureChanged();
        }

        protected override void ClearItems()
        {
            foreach (RibbonPanel p in this) p.OwnerTab = null;
            base.ClearItems();
            owner.StructureChanged();
        }
    }

    /// <summary>The items of a panel, or the drop-down items of a combo box.</summary>
    public class RibbonItemCollection : Collection<RibbonItem>
    {
        private readonly RibbonPanel ownerPanel;
        private readonly RibbonComboBox ownerComboBox;

        internal RibbonItemCollection(RibbonPanel owner)
        {
            ownerPanel = owner;
        }

        internal RibbonItemCollection(RibbonComboBox owner)
        {
            ownerComboBox = owner;
        }

        protected override void InsertItem(int index, RibbonItem item)
        {
            base.InsertItem(index, item);
            attach(item);
            changed();
        }

        protected override void SetItem(int index, RibbonItem item)
        {
            detach(this[index]);
            base.SetItem(index, item);
            attach(item);
            changed();
        }

        protected override void RemoveItem(int index)
        {
            detach(this[index]);
            base.RemoveItem(index);
            changed();
        }

        protected override void ClearItems()
        {
            foreach (RibbonItem i in this) detach(i);
            base.ClearItems();
            changed();
        }

        private void attach(RibbonItem item)
        {
            item.OwnerPanel = ownerPanel;
            item.OwnerComboBox = ownerComboBox;
        }

        private void detach(RibbonItem item)
        {
            item.OwnerPanel = null;
            item.OwnerComboBox = null;
        }

        private void changed()
        {
            if (ownerPanel != null)
            {
                ownerPanel.StructureChanged();
            }
            else
            {
                ownerComboBox.DropDownItemsChanged();
            }
        }
    }
}
