// Stand-in for the Windows Forms ribbon control library (System.Windows.Forms.RibbonPanel): a group
// of items with a caption, shown as a bordered box with the items in columns and the caption below.
using System.ComponentModel;
using System.Drawing;

namespace System.Windows.Forms
{
    public class RibbonPanel : Component
    {
        private string text;
        private Panel container;
        private Label caption;

        public RibbonPanel()
        {
            Items = new RibbonItemCollection(this);
        }

        public string Name { get; set; }

        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                if (caption != null) caption.Text = value ?? "";
                ItemChanged();
            }
        }

        public RibbonItemCollection Items { get; private set; }

        internal RibbonTab OwnerTab { get; set; }

        internal Ribbon Ribbon
        {
            get { return OwnerTab != null ? OwnerTab.Owner : null; }
        }

        internal void StructureChanged()
        {
            if (OwnerTab != null) OwnerTab.StructureChanged();
        }

        internal void ItemChanged()
        {
            Ribbon r = Ribbon;
            if (r != null) r.ItemChanged();
        }

        /// <summary>The box holding the item controls and the caption (made on first use).</summary>
        internal Panel GetContainer()
        {
            if (container == null)
            {
                container = new Panel();
                container.BorderStyle = BorderStyle.FixedSingle;
                caption = new Label();
                caption.AutoSize = false;
                caption.TextAlign = ContentAlignment.MiddleCenter;
                caption.Text = text ?? "";
            }
            return container;
        }

        /// <summary>Puts the items' controls (and the caption) into the box.</summary>
        internal void Rebuild(ToolTip toolTip)
        {
            Panel box = GetContainer();
            box.SuspendLayout();
            box.Controls.Clear();
            foreach (RibbonItem item in Items)
            {
                box.Controls.Add(item.GetControl());
                item.ApplyToolTip(toolTip);
            }
            box.Controls.Add(caption);
            box.ResumeLayout(false);
        }

        /// <summary>
        /// Places the items in columns no higher than itemsHeight (a separator starts a new column)
        /// and the caption below; gives the size of the box.
        /// </summary>
        internal Size Arrange(Font font, int itemsHeight, int captionHeight, RibbonProfesionalRendererColorTable colors)
        {
            const int gap = 2;
            int x = 3, y = gap, colWidth = 0;
            foreach (RibbonItem item in Items)
            {
                Control c = item.GetControl();
                if (item is RibbonSeparator)
                {
                    if (colWidth > 0) x += colWidth + 3;
                    c.Bounds = new Rectangle(x, gap, 2, itemsHeight);
                    x += 2 + 3;
                    y = gap;
                    colWidth = 0;
                    continue;
                }
                Size s = item.GetPreferredSize(font);
                if (y > gap && y + s.Height > gap + itemsHeight)
                {
                    x += colWidth + 3;
                    y = gap;
                    colWidth = 0;
                }
                c.Bounds = new Rectangle(x, y, s.Width, s.Height);
                item.ArrangeInner();
                y += s.Height + 1;
                colWidth = Math.Max(colWidth, s.Width);
            }
            int width = x + colWidth + 3;
            int captionWidth = TextRenderer.MeasureText(text ?? "", font).Width + 8;
            width = Math.Max(width, captionWidth);
            GetContainer();
            caption.Bounds = new Rectangle(0, gap + itemsHeight + 1, width, captionHeight);
            if (colors != null)
            {
                container.BackColor = colors.PanelBackground;
                caption.BackColor = colors.PanelCaptionBackground;
                caption.ForeColor = colors.Text;
            }
            return new Size(width + 2, gap + itemsHeight + 1 + captionHeight + 2);
        }

        public override string ToString()
        {
            return text ?? "";
        }
    }
}
