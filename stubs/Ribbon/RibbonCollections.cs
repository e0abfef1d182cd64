// Stand-in for the Windows Forms ribbon control library (System.Windows.Forms ribbon types): the
// tab, panel and item collections. Each change is passed on to the owning Ribbon for a new layout.
using System.Collections.ObjectModel;

namespace System.Windows.Forms
{
    /// <summary>What the collections share: an item put in is attached to the owner, one taken out is detached,
    /// and each change is passed on.</summary>
    public abstract class RibbonOwnedCollection<T> : Collection<T>
    {
        internal abstract void Attach(T item, bool attach);

        internal abstract void Changed();

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            Attach(item, true);
            Changed();
        }

        protected override void SetItem(int index, T item)
        {
            Attach(this[index], false);
            base.SetItem(index, item);
            Attach(item, true);
            Changed();
        }

        protected override void RemoveItem(int index)
        {
            Attach(this[index], false);
            base.RemoveItem(index);
            Changed();
        }

        protected override void ClearItems()
        {
            foreach (T i in this) Attach(i, false);
            base.ClearItems();
            Changed();
        }
    }

    public class RibbonTabCollection : RibbonOwnedCollection<RibbonTab>
    {
        private readonly Ribbon owner;

        internal RibbonTabCollection(Ribbon owner)
        {
            this.owner = owner;
        }

        internal override void Attach(RibbonTab item, bool attach)
        {
            item.Owner = attach ? owner : null;
        }

        internal override void Changed()
        {
            owner.StructureChanged();
        }
    }

    public class RibbonPanelCollection : RibbonOwnedCollection<RibbonPanel>
    {
        private readonly RibbonTab owner;

        internal RibbonPanelCollection(RibbonTab owner)
        {
            this.owner = owner;
        }

        internal override void Attach(RibbonPanel item, bool attach)
        {
            item.OwnerTab = attach ? owner : null;
        }

        internal override void Changed()
        {
            owner.StructureChanged();
        }
    }

    /// <summary>The items of a panel, or the drop-down items of a combo box.</summary>
    public class RibbonItemCollection : RibbonOwnedCollection<RibbonItem>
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

        internal override void Attach(RibbonItem item, bool attach)
        {
            item.OwnerPanel = attach ? ownerPanel : null;
            item.OwnerComboBox = attach ? ownerComboBox : null;
        }

        internal override void Changed()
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
