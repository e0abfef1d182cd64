// Stand-in for the Windows Forms ribbon control library (System.Windows.Forms.Ribbon and its style
// types): a plain control that shows the active tab's panels side by side, each panel's items as
// ordinary buttons, labels, text boxes and combo boxes in columns. A row of tab buttons is shown
// when there is more than one tab. No orb, caption bar or quick access toolbar is drawn.
using System.Drawing;

namespace System.Windows.Forms
{
    public enum RibbonOrbStyle { Office_2007, Office_2010_Extended, Office_2013 }

    public enum RibbonTheme { Normal, Blue }

    /// <summary>The colours the ribbon paints with (the plain table).</summary>
    public class RibbonProfesionalRendererColorTable
    {
        public Color RibbonBackground { get; set; } = SystemColors.Control;
        public Color PanelBackground { get; set; } = SystemColors.Control;
        public Color PanelCaptionBackground { get; set; } = SystemColors.ControlLight;
        public Color Text { get; set; } = SystemColors.ControlText;
    }

    /// <summary>The blue colour table.</summary>
    public class RibbonProfesionalRendererColorTableBlue : RibbonProfesionalRendererColorTable
    {
        public RibbonProfesionalRendererColorTableBlue()
        {
            RibbonBackground = Color.FromArgb(191, 219, 255);
            PanelBackground = Color.FromArgb(223, 236, 255);
            PanelCaptionBackground = Color.FromArgb(194, 216, 241);
            Text = Color.FromArgb(21, 66, 139);
        }
    }

    /// <summary>The ribbon's theme: its colour table.</summary>
    public class RibbonThemeSettings
    {
        private readonly Ribbon owner;
        private RibbonProfesionalRendererColorTable table = new RibbonProfesionalRendererColorTable();

        internal RibbonThemeSettings(Ribbon owner)
        {
            this.owner = owner;
        }

        public RibbonProfesionalRendererColorTable RendererColorTable
        {
            get { return table; }
            set
            {
                table = value ?? new RibbonProfesionalRendererColorTable();
                owner.ItemChanged();
            }
        }
    }

    /// <summary>The drop-down of the orb (application button); not shown here.</summary>
    public class RibbonOrbDropDown
    {
        public int BorderRoundness { get; set; }
        public Point Location { get; set; }
        public string Name { get; set; }
        public Size Size { get; set; }
        public int TabIndex { get; set; }
    }

    public class Ribbon : Control
    {
        private RibbonTab activeTab;
        private bool minimized;
        private bool dirty = true;
        private bool arranging;
        private Font ribbonTabFont;
        private int tabSpacing = 6;
        private RibbonTheme themeColor = RibbonTheme.Normal;
        private readonly ToolTip toolTip = new ToolTip();

        public Ribbon()
        {
            Tabs = new RibbonTabCollection(this);
            OrbDropDown = new RibbonOrbDropDown();
            Theme = new RibbonThemeSettings(this);
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public RibbonTabCollection Tabs { get; private set; }

        /// <summary>The tab whose panels are shown (the first tab unless the user picked another).</summary>
        internal RibbonTab ActiveTab
        {
            get { return activeTab; }
            set
            {
                activeTab = value;
                StructureChanged();
            }
        }

        /// <summary>
        /// This stub draws no caption bar, so the value is only stored and changes nothing, unlike
        /// the ribbon library, where it shows or hides the caption bar above the tabs.
        /// </summary>
        public bool CaptionBarVisible { get; set; }

        /// <summary>When true only the tab row is shown, not the panels.</summary>
        public bool Minimized
        {
            get { return minimized; }
            set
            {
                minimized = value;
                StructureChanged();
            }
        }

        public RibbonOrbDropDown OrbDropDown { get; private set; }

        /// <summary>
        /// OrbStyle and OrbVisible are only stored here. No orb is drawn, so neither changes the
        /// look, unlike the ribbon library, which draws the orb in the chosen style while it is
        /// visible.
        /// </summary>
        public RibbonOrbStyle OrbStyle { get; set; } = RibbonOrbStyle.Office_2007;

        public bool OrbVisible { get; set; } = true;

        public Font RibbonTabFont
        {
            get { return ribbonTabFont ?? Font; }
            set { ribbonTabFont = value; ItemChanged(); }
        }

        public int TabSpacing
        {
            get { return tabSpacing; }
            set { tabSpacing = value; ItemChanged(); }
        }

        /// <summary>Picks the colour table of a theme.</summary>
        public RibbonTheme ThemeColor
        {
            get { return themeColor; }
            set
            {
                themeColor = value;
                Theme.RendererColorTable = value == RibbonTheme.Blue
                    ? new RibbonProfesionalRendererColorTableBlue()
                    : new RibbonProfesionalRendererColorTable();
            }
        }

        public RibbonThemeSettings Theme { get; private set; }

        protected override Size DefaultSize
        {
            get { return new Size(200, 126); }
        }

        /// <summary>Tabs, panels or items were added or removed: controls are put together again.</summary>
        internal void StructureChanged()
        {
            dirty = true;
            ItemChanged();
        }

        /// <summary>A text, image or size changed: a new layout.</summary>
        internal void ItemChanged()
        {
            if (!arranging) PerformLayout();
            Invalidate();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            ItemChanged();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (arranging) return;
            arranging = true;
            try
            {
                if (dirty) Rebuild();
                Arrange();
            }
            finally
            {
                arranging = false;
            }
        }

        private bool ShowTabRow
        {
            get { return Tabs.Count > 1 || minimized; }
        }

        private void Rebuild()
        {
            dirty = false;
            if (activeTab == null || !Tabs.Contains(activeTab))
            {
                activeTab = Tabs.Count > 0 ? Tabs[0] : null;
            }
            SuspendLayout();
            Controls.Clear();
            if (ShowTabRow)
            {
                foreach (RibbonTab tab in Tabs)
                {
                    Controls.Add(TabButton(tab));
                }
            }
            if (!minimized && activeTab != null)
            {
                foreach (RibbonPanel panel in activeTab.Panels)
                {
                    panel.Rebuild(toolTip);
                    Controls.Add(panel.GetContainer());
                }
            }
            ResumeLayout(false);
        }

        private readonly System.Collections.Generic.Dictionary<RibbonTab, Button> tabButtons =
            new System.Collections.Generic.Dictionary<RibbonTab, Button>();

        private Button TabButton(RibbonTab tab)
        {
            Button b;
            if (!tabButtons.TryGetValue(tab, out b))
            {
                b = new Button();
                b.FlatStyle = FlatStyle.Flat;
                b.UseVisualStyleBackColor = false;
                b.Click += (s, e) =>
                {
                    if (minimized) { minimized = false; }
                    ActiveTab = tab;
                };
                tabButtons[tab] = b;
            }
            return b;
        }

        private void Arrange()
        {
            RibbonProfesionalRendererColorTable colors = Theme.RendererColorTable;
            BackColor = colors.RibbonBackground;
            int top = 2;
            if (ShowTabRow)
            {
                Font tf = RibbonTabFont;
                int h = tf.Height + 8;
                int x = 4;
                foreach (RibbonTab tab in Tabs)
                {
                    Button b = TabButton(tab);
                    b.Font = tf;
                    b.Text = tab.Text ?? "";
                    b.ForeColor = colors.Text;
                    b.BackColor = tab == activeTab ? colors.PanelBackground : colors.RibbonBackground;
                    int w = TextRenderer.MeasureText(b.Text, tf).Width + 16;
                    b.Bounds = new Rectangle(x, 1, w, h);
                    x += w + tabSpacing;
                }
                top = h + 3;
            }
            if (minimized || activeTab == null) return;
            int captionHeight = Font.Height + 2;
            int itemsHeight = Math.Max(RibbonItem.ItemHeight(Font), Height - top - captionHeight - 8);
            int px = 4;
            foreach (RibbonPanel panel in activeTab.Panels)
            {
                Size s = panel.Arrange(Font, itemsHeight, captionHeight, colors);
                panel.GetContainer().Bounds = new Rectangle(px, top, s.Width, s.Height);
                px += s.Width + 4;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                toolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
