// Stand-in for the Windows Forms ribbon control library (System.Windows.Forms.RibbonItem and its
// items: RibbonButton, RibbonSeparator, RibbonLabel, RibbonTextBox, RibbonComboBox). Each item is
// shown by a plain Windows Forms control that the user can click or type in.
using System.ComponentModel;
using System.Drawing;

namespace System.Windows.Forms
{
    /// <summary>The base of the ribbon items.</summary>
    public abstract class RibbonItem : Component
    {
        private string text;
        private bool enabled = true;
        private string toolTip;
        private string toolTipTitle;
        internal Control control;
        private ToolTip appliedTip;

        public string Name { get; set; }

        public object Tag { get; set; }

        public virtual string Text
        {
            get { return text; }
            set
            {
                text = value;
                if (control != null) UpdateControl();
                Changed();
            }
        }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                if (control != null) control.Enabled = value;
            }
        }

        public string ToolTip
        {
            get { return toolTip; }
            set { toolTip = value; if (appliedTip != null) ApplyToolTip(appliedTip); }
        }

        public string ToolTipTitle
        {
            get { return toolTipTitle; }
            set { toolTipTitle = value; if (appliedTip != null) ApplyToolTip(appliedTip); }
        }

        /// <summary>Raised when the user clicks the item (or picks it from a combo box's list).</summary>
        public event EventHandler Click;

        protected virtual void OnClick(EventArgs e)
        {
            Click?.Invoke(this, e);
        }

        internal void RaiseClick()
        {
            if (enabled) OnClick(EventArgs.Empty);
        }

        internal RibbonPanel OwnerPanel { get; set; }

        internal RibbonComboBox OwnerComboBox { get; set; }

        internal Ribbon Ribbon
        {
            get
            {
                if (OwnerPanel != null) return OwnerPanel.Ribbon;
                if (OwnerComboBox != null) return OwnerComboBox.Ribbon;
                return null;
            }
        }

        /// <summary>Asks the ribbon for a new layout (text or size changed).</summary>
        internal void Changed()
        {
            if (OwnerComboBox != null)
            {
                OwnerComboBox.DropDownItemsChanged();
                return;
            }
            Ribbon r = Ribbon;
            if (r != null) r.ItemChanged();
        }

        /// <summary>The control showing the item (made on first use).</summary>
        internal Control GetControl()
        {
            if (control == null)
            {
                control = CreateItemControl();
                control.Enabled = enabled;
                UpdateControl();
            }
            return control;
        }

        internal abstract Control CreateItemControl();

        /// <summary>Copies the item's state to its control.</summary>
        internal virtual void UpdateControl()
        {
            control.Text = text ?? "";
        }

        internal abstract Size GetPreferredSize(Font font);

        /// <summary>Places the parts of a composite control after its bounds were set.</summary>
        internal virtual void ArrangeInner()
        {
        }

        internal virtual void ApplyToolTip(ToolTip tip)
        {
            ApplyToolTip(tip, control);
        }

        protected void ApplyToolTip(ToolTip tip, Control target)
        {
            if (tip == null || target == null) return;
            appliedTip = tip;
            string s = toolTip;
            if (!string.IsNullOrEmpty(toolTipTitle))
            {
                // The title becomes the first line of one plain ToolTip text, above the tip, while
                // the ribbon library draws the title as a separate heading in its own tooltip.
                s = string.IsNullOrEmpty(s) ? toolTipTitle : toolTipTitle + Environment.NewLine + s;
            }
            tip.SetToolTip(target, s ?? "");
        }

        internal static int ItemHeight(Font font)
        {
            return Math.Max(22, font.Height + 6);
        }

        public override string ToString()
        {
            return text ?? "";
        }
    }

    /// <summary>A button showing its text and its small image; Click is raised on a click.</summary>
    public class RibbonButton : RibbonItem
    {
        private Image image;
        private Image largeImage;
        private Image smallImage;
        private Image shown;
        private const int IconSize = 16;

        public Image Image
        {
            get { return image; }
            set { image = value; ImageChanged(); }
        }

        public Image LargeImage
        {
            get { return largeImage; }
            set { largeImage = value; ImageChanged(); }
        }

        public Image SmallImage
        {
            get { return smallImage; }
            set { smallImage = value; ImageChanged(); }
        }

        /// <summary>
        /// Only stored: ApplyToolTip never reads it, so no image appears in the tip, unlike the
        /// ribbon library, which shows it inside the button's tooltip.
        /// </summary>
        public Image ToolTipImage { get; set; }

        /// <summary>
        /// This stub's button has no drop-down, so the value is kept but has no effect, unlike the
        /// ribbon library, which draws an icon bar beside a button's drop-down items when it is
        /// true.
        /// </summary>
        public bool DrawDropDownIconsBar { get; set; } = true;

        /// <summary>The image shown at icon size (the small image, else the image, else the large one).</summary>
        internal Image ShownImage
        {
            get
            {
                if (shown == null)
                {
                    // Every button here shows one 16 by 16 image, whatever its size mode, unlike
                    // the ribbon library, which shows the large image on a large button. The small
                    // image is tried first, then Image, then LargeImage. For example, a button
                    // with only a 32 by 32 LargeImage shows a new 16 by 16 bitmap scaled from it.
                    Image src = smallImage ?? image ?? largeImage;
                    if (src != null)
                    {
                        shown = (src.Width == IconSize && src.Height == IconSize) ? src : new Bitmap(src, IconSize, IconSize);
                    }
                }
                return shown;
            }
        }

        private void ImageChanged()
        {
            shown = null;
            if (control != null) UpdateControl();
            Changed();
        }

        internal override Control CreateItemControl()
        {
            Button b = new Button();
            b.FlatStyle = FlatStyle.Flat;
            b.FlatAppearance.BorderSize = 0;
            b.TextImageRelation = TextImageRelation.ImageBeforeText;
            b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign = ContentAlignment.MiddleLeft;
            b.UseVisualStyleBackColor = false;
            b.Click += (s, e) => RaiseClick();
            return b;
        }

        internal override void UpdateControl()
        {
            base.UpdateControl();
            ((Button)control).Image = ShownImage;
        }

        internal override Size GetPreferredSize(Font font)
        {
            Size t = TextRenderer.MeasureText(Text ?? "", font);
            int w = t.Width + 12 + (ShownImage != null ? IconSize + 4 : 0);
            return new Size(Math.Max(w, 24), ItemHeight(font));
        }
    }

    /// <summary>A vertical line between columns of items.</summary>
    public class RibbonSeparator : RibbonItem
    {
        internal override Control CreateItemControl()
        {
            Label l = new Label();
            l.AutoSize = false;
            l.BorderStyle = BorderStyle.Fixed3D;
            return l;
        }

        internal override void UpdateControl()
        {
        }

        internal override Size GetPreferredSize(Font font)
        {
            return new Size(2, ItemHeight(font));
        }
    }

    /// <summary>A text.</summary>
    public class RibbonLabel : RibbonItem
    {
        internal override Control CreateItemControl()
        {
            Label l = new Label();
            l.AutoSize = false;
            l.TextAlign = ContentAlignment.MiddleLeft;
            l.BackColor = Color.Transparent;
            return l;
        }

        internal override Size GetPreferredSize(Font font)
        {
            if (string.IsNullOrEmpty(Text)) return new Size(1, ItemHeight(font));
            return new Size(TextRenderer.MeasureText(Text, font).Width + 6, ItemHeight(font));
        }
    }

    /// <summary>A text box with its Text as a label in front; the typed text is TextBoxText.</summary>
    public class RibbonTextBox : RibbonItem
    {
        private string textBoxText = "";
        private int textBoxWidth = 100;
        private bool allowTextEdit = true;
        internal Label label;

        /// <summary>The text in the box (what the user typed).</summary>
        public virtual string TextBoxText
        {
            get { return textBoxText; }
            set
            {
                textBoxText = value ?? "";
                Control box = Box;
                if (box != null && box.Text != textBoxText) box.Text = textBoxText;
            }
        }

        public int TextBoxWidth
        {
            get { return textBoxWidth; }
            set { textBoxWidth = value; Changed(); }
        }

        public bool AllowTextEdit
        {
            get { return allowTextEdit; }
            set { allowTextEdit = value; if (control != null) UpdateControl(); }
        }

        /// <summary>The edit control (TextBox or ComboBox) inside the item's control.</summary>
        internal virtual Control Box { get; set; }

        internal override Control CreateItemControl()
        {
            TextBox t = new TextBox();
            t.TextChanged += (s, e) => textBoxText = t.Text;
            return WithLabel(t);
        }

        /// <summary>The item's control: a panel with the label in front of the edit control.</summary>
        internal Panel WithLabel(Control box)
        {
            Panel p = new Panel();
            label = new Label { AutoSize = false, TextAlign = ContentAlignment.MiddleLeft, BackColor = Color.Transparent };
            Box = box;
            p.Controls.Add(label);
            p.Controls.Add(box);
            return p;
        }

        internal override void UpdateControl()
        {
            label.Text = Text ?? "";
            TextBox t = Box as TextBox;
            if (t != null)
            {
                t.ReadOnly = !allowTextEdit;
                if (t.Text != textBoxText) t.Text = textBoxText;
            }
        }

        internal int LabelWidth(Font font)
        {
            return string.IsNullOrEmpty(Text) ? 0 : TextRenderer.MeasureText(Text, font).Width + 4;
        }

        internal override Size GetPreferredSize(Font font)
        {
            int h = ItemHeight(font);
            if (Box != null) h = Math.Max(h, Box.PreferredSize.Height);
            return new Size(LabelWidth(font) + textBoxWidth, h);
        }

        internal override void ArrangeInner()
        {
            Font font = control.Font;
            int lw = LabelWidth(font);
            label.Bounds = new Rectangle(0, 0, lw, control.Height);
            label.Visible = lw > 0;
            Box.Bounds = new Rectangle(lw, Math.Max(0, (control.Height - Box.Height) / 2), textBoxWidth, Box.Height);
        }

        internal override void ApplyToolTip(ToolTip tip)
        {
            base.ApplyToolTip(tip);
            ApplyToolTip(tip, Box);
        }
    }

    /// <summary>
    /// A combo box: a text box (TextBoxText) with a drop-down list of DropDownItems. Picking an item
    /// selects it, puts its Text in the box and raises the item's Click.
    /// </summary>
    public class RibbonComboBox : RibbonTextBox
    {
        private int selectedIndex = -1;
        private bool syncing;

        public RibbonComboBox()
        {
            DropDownItems = new RibbonItemCollection(this);
        }

        public RibbonItemCollection DropDownItems { get; private set; }

        /// <summary>
        /// Only stored: the drop-down list is a plain ComboBox list with no resize grip, unlike the
        /// ribbon library, where true lets the user resize the drop-down.
        /// </summary>
        public bool DropDownResizable { get; set; }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value < -1 || value >= DropDownItems.Count) value = -1;
                selectedIndex = value;
                if (value >= 0) TextBoxText = DropDownItems[value].Text;
                ComboBox cb = Box as ComboBox;
                if (cb != null && cb.SelectedIndex != value)
                {
                    syncing = true;
                    try { cb.SelectedIndex = value; } finally { syncing = false; }
                    if (cb.Text != TextBoxText) cb.Text = TextBoxText;
                }
            }
        }

        public RibbonItem SelectedItem
        {
            get { return (selectedIndex >= 0 && selectedIndex < DropDownItems.Count) ? DropDownItems[selectedIndex] : null; }
            set { SelectedIndex = value == null ? -1 : DropDownItems.IndexOf(value); }
        }

        /// <summary>The bounds of the edit part, relative to the ribbon.</summary>
        public Rectangle ContentBounds
        {
            get
            {
                if (control == null || Box == null) return new Rectangle(0, 0, TextBoxWidth, 20);
                Point p = control.Location;
                if (control.Parent != null) p.Offset(control.Parent.Location);
                p.Offset(Box.Location);
                return new Rectangle(p, Box.Size);
            }
        }

        internal override Control CreateItemControl()
        {
            ComboBox cb = new ComboBox();
            cb.DrawMode = DrawMode.OwnerDrawFixed;
            cb.DrawItem += ComboDrawItem;
            cb.TextChanged += (s, e) => { if (!syncing) base.TextBoxText = cb.Text; };
            cb.SelectedIndexChanged += ComboSelectedIndexChanged;
            return WithLabel(cb);
        }

        internal override void UpdateControl()
        {
            label.Text = Text ?? "";
            ComboBox cb = (ComboBox)Box;
            cb.DropDownStyle = AllowTextEdit ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
            FillList(cb);
        }

        internal void DropDownItemsChanged()
        {
            if (selectedIndex >= DropDownItems.Count) selectedIndex = -1;
            ComboBox cb = Box as ComboBox;
            if (cb != null) FillList(cb);
        }

        private void FillList(ComboBox cb)
        {
            string keep = TextBoxText;
            syncing = true;
            try
            {
                cb.BeginUpdate();
                cb.Items.Clear();
                foreach (RibbonItem item in DropDownItems)
                {
                    cb.Items.Add(item);
                }
                cb.EndUpdate();
                cb.SelectedIndex = selectedIndex;
                if (cb.DropDownStyle != ComboBoxStyle.DropDownList) cb.Text = keep;
            }
            finally
            {
                syncing = false;
            }
            base.TextBoxText = keep;
        }

        private void ComboSelectedIndexChanged(object sender, EventArgs e)
        {
            if (syncing) return;
            ComboBox cb = (ComboBox)Box;
            selectedIndex = cb.SelectedIndex;
            RibbonItem item = SelectedItem;
            if (item != null)
            {
                base.TextBoxText = item.Text ?? "";
                item.RaiseClick();
            }
        }

        private void ComboDrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0 && e.Index < DropDownItems.Count)
            {
                RibbonItem item = DropDownItems[e.Index];
                int x = e.Bounds.X + 2;
                RibbonButton b = item as RibbonButton;
                Image img = b != null ? b.ShownImage : null;
                if (img != null)
                {
                    e.Graphics.DrawImage(img, x, e.Bounds.Y + Math.Max(0, (e.Bounds.Height - img.Height) / 2), img.Width, img.Height);
                    x += img.Width + 3;
                }
                Rectangle r = new Rectangle(x, e.Bounds.Y, Math.Max(0, e.Bounds.Right - x), e.Bounds.Height);
                TextRenderer.DrawText(e.Graphics, item.Text ?? "", e.Font, r, e.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            }
            e.DrawFocusRectangle();
        }
    }
}
