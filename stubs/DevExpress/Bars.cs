// Stand-in for DevExpress (a commercial suite no registry serves): the bar manager with its main menu
// and status bar, the bar items (button, check, sub menu, static label), their links and click events.
// The bars become a System.Windows.Forms MenuStrip and StatusStrip.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Svg;

namespace DevExpress.XtraBars
{
    public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }
    public enum BarItemPaintStyle { Standard, Caption, CaptionInMenu, CaptionGlyph }
    public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }
    public enum BarStaticItemSize { None, Content, Spring }

    [Flags]
    public enum BarCanDockStyle { None = 0, Floating = 1, Left = 2, Top = 4, Right = 8, Bottom = 16, Standalone = 32, All = 63 }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
        public BarItem Item { get; }
        public BarItemLink Link { get; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    /// <summary>
    /// ImageIndex and SvgImage are stored but never drawn, and BarManager.Images is not read
    /// either, so items show only their caption; in DevExpress the index picks a glyph from the
    /// manager's Images and the item shows it.
    /// </summary>
    public class BarItemImageOptions
    {
        public int ImageIndex { get; set; } = -1;
        public SvgImage SvgImage { get; set; }
    }

    /// <summary>One place where an item is shown: a bar or a sub menu (OwnerItem).</summary>
    public class BarItemLink
    {
        internal ToolStripItem ToolItem;
        internal ToolStripSeparator Separator;

        internal BarItemLink(BarItem item, BarItem ownerItem)
        {
            Item = item;
            OwnerItem = ownerItem;
        }

        public BarItem Item { get; }
        public BarItem OwnerItem { get; }

        internal void Attach(ToolStripItemCollection items, bool statusBar, bool beginGroup)
        {
            if (beginGroup)
            {
                Separator = new ToolStripSeparator();
                items.Add(Separator);
            }
            ToolItem = Item.CreateToolItem(statusBar);
            ToolItem.Click += (s, e) => Item.OnClick(this);
            items.Add(ToolItem);
            if (!Item.Links.Contains(this))
            {
                Item.Links.Add(this);
            }
            Item.UpdateLink(this);
        }

        internal void Detach()
        {
            Item.Links.Remove(this);
            Separator?.Dispose();
            ToolItem?.Dispose();
            Separator = null;
            ToolItem = null;
        }
    }

    public class BarItemLinkCollection : IEnumerable
    {
        private readonly List<BarItemLink> m_links = new List<BarItemLink>();
        internal BarItemLinkCollection() { }
        public int Count => m_links.Count;
        public BarItemLink this[int index] => m_links[index];
        internal void Add(BarItemLink link) { m_links.Add(link); }

        public void Clear()
        {
            foreach (BarItemLink link in m_links.ToArray())
            {
                link.Detach();
            }
            m_links.Clear();
        }

        public IEnumerator GetEnumerator() { return m_links.GetEnumerator(); }
    }

    /// <summary>Base of all bar items: caption, visibility, enabled state, tag and the click event.</summary>
    public class BarItem : Component
    {
        private string m_caption;
        private bool m_enabled = true;
        private BarItemVisibility m_visibility = BarItemVisibility.Always;
        internal readonly List<BarItemLink> Links = new List<BarItemLink>();

        public string Caption { get => m_caption; set { m_caption = value; UpdateLinks(); } }
        public bool Enabled { get => m_enabled; set { m_enabled = value; UpdateLinks(); } }
        public BarItemVisibility Visibility { get => m_visibility; set { m_visibility = value; UpdateLinks(); } }
        public object Tag { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public BarItemImageOptions ImageOptions { get; } = new BarItemImageOptions();
        /// <summary>
        /// PaintStyle is stored and ignored in this stub, so an item shows its caption whatever the
        /// style; in DevExpress the style chooses between caption, glyph or both.
        /// </summary>
        public BarItemPaintStyle PaintStyle { get; set; }
        public event ItemClickEventHandler ItemClick;

        /// <summary>Clicks the item as a user would, through the link where it is shown first.</summary>
        public void PerformClick()
        {
            OnClick(Links.Count > 0 ? Links[0] : new BarItemLink(this, null));
        }

        internal virtual void OnClick(BarItemLink link)
        {
            if (m_enabled)
            {
                ItemClick?.Invoke(this, new ItemClickEventArgs(this, link));
            }
        }

        internal virtual ToolStripItem CreateToolItem(bool statusBar)
        {
            return statusBar ? new ToolStripStatusLabel() : (ToolStripItem)new ToolStripMenuItem();
        }

        internal void UpdateLinks()
        {
            foreach (BarItemLink link in Links)
            {
                UpdateLink(link);
            }
        }

        internal virtual void UpdateLink(BarItemLink link)
        {
            if (link.ToolItem == null)
            {
                return;
            }
            // Only Always and OnlyInRuntime show the item. This stub has no customization mode, so
            // an OnlyInCustomizing item is never shown, whereas DevExpress shows such an item
            // while the bars are being customized.
            bool visible = m_visibility == BarItemVisibility.Always || m_visibility == BarItemVisibility.OnlyInRuntime;
            link.ToolItem.Text = m_caption;
            link.ToolItem.Enabled = m_enabled;
            link.ToolItem.Available = visible;
            if (link.Separator != null)
            {
                link.Separator.Available = visible;
            }
            link.ToolItem.Owner?.PerformLayout();
        }
    }

    public class BarButtonItem : BarItem
    {
    }

    /// <summary>A menu item with a check mark; a click toggles it before ItemClick is raised.</summary>
    public class BarCheckItem : BarItem
    {
        private bool m_checked;

        public bool Checked { get => m_checked; set { m_checked = value; UpdateLinks(); } }

        internal override void OnClick(BarItemLink link)
        {
            if (Enabled)
            {
                Checked = !m_checked;
            }
            base.OnClick(link);
        }

        internal override void UpdateLink(BarItemLink link)
        {
            base.UpdateLink(link);
            if (link.ToolItem is ToolStripMenuItem menuItem)
            {
                menuItem.Checked = m_checked;
            }
        }
    }

    /// <summary>A label: a spring label fills the free room of the status bar.</summary>
    public class BarStaticItem : BarItem
    {
        public BarStaticItemSize AutoSize { get; set; }
        public Size Size { get; set; }
        public int Width { get; set; }

        internal override ToolStripItem CreateToolItem(bool statusBar)
        {
            if (!statusBar)
            {
                return new ToolStripLabel();
            }
            return new ToolStripStatusLabel { Spring = AutoSize == BarStaticItemSize.Spring, TextAlign = ContentAlignment.MiddleLeft };
        }
    }

    /// <summary>A drop-down menu whose items are added with AddItem, also while the form runs.</summary>
    public class BarSubItem : BarItem
    {
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();

        public BarItemLink AddItem(BarItem item)
        {
            BarItemLink link = new BarItemLink(item, this);
            ItemLinks.Add(link);
            item.Links.Add(link);
            // Shown in the first drop-down of this sub item; one link is one menu entry.
            foreach (BarItemLink own in Links)
            {
                if (own.ToolItem is ToolStripDropDownItem dropDown)
                {
                    link.Attach(dropDown.DropDownItems, false, false);
                    break;
                }
            }
            return link;
        }

        internal override ToolStripItem CreateToolItem(bool statusBar)
        {
            ToolStripMenuItem menuItem = new ToolStripMenuItem();
            foreach (BarItemLink link in ItemLinks)
            {
                link.Detach();
                link.Attach(menuItem.DropDownItems, false, false);
            }
            return menuItem;
        }
    }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) : this(item, false) { }
        public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
        public BarItem Item { get; }
        public bool BeginGroup { get; }
    }

    public class LinksInfo : Collection<LinkPersistInfo>
    {
        public void AddRange(LinkPersistInfo[] links) { foreach (LinkPersistInfo link in links) { Add(link); } }
    }

    public class OptionsBar
    {
        public bool MultiLine { get; set; }
        public bool UseWholeRow { get; set; }
        public bool AllowQuickCustomization { get; set; } = true;
        public bool DrawDragBorder { get; set; } = true;
    }

    /// <summary>
    /// DockCol, DockRow, DockStyle, CanDockStyle and OptionsBar are stored and ignored in this
    /// stub. A bar is laid out only when it is the manager's MainMenu or StatusBar.
    /// </summary>
    public class Bar
    {
        public string BarName { get; set; }
        public string Text { get; set; }
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public BarDockStyle DockStyle { get; set; }
        public BarCanDockStyle CanDockStyle { get; set; } = BarCanDockStyle.All;
        public LinksInfo LinksPersistInfo { get; } = new LinksInfo();
        public OptionsBar OptionsBar { get; } = new OptionsBar();
        internal readonly List<BarItemLink> Links = new List<BarItemLink>();
    }

    public class BarCollection : Collection<Bar>
    {
        public void AddRange(Bar[] bars) { foreach (Bar bar in bars) { Add(bar); } }
    }

    public class BarItems : Collection<BarItem>
    {
        public void AddRange(BarItem[] items) { foreach (BarItem item in items) { Add(item); } }
    }

    public class BarDockControls : Collection<BarDockControl>
    {
    }

    /// <summary>The strip of the form's edge that holds the menu (top) or the status bar (bottom).</summary>
    public class BarDockControl : Panel
    {
        public BarManager Manager { get; set; }
    }

    /// <summary>Builds the main menu bar as a MenuStrip and the status bar as a StatusStrip on the form.</summary>
    public class BarManager : Component, ISupportInitialize
    {
        private Control m_form;
        private bool m_initializing;
        private readonly List<ToolStrip> m_strips = new List<ToolStrip>();

        public BarManager() { }
        public BarManager(IContainer container) { container.Add(this); }

        public BarCollection Bars { get; } = new BarCollection();
        public BarItems Items { get; } = new BarItems();
        public BarDockControls DockControls { get; } = new BarDockControls();
        public object DockManager { get; set; }
        public object Images { get; set; }
        public int MaxItemId { get; set; }
        public Bar MainMenu { get; set; }
        public Bar StatusBar { get; set; }

        public Control Form
        {
            get => m_form;
            set
            {
                m_form = value;
                if (!m_initializing) { Build(); }
            }
        }

        public void BeginInit() { m_initializing = true; }

        public void EndInit()
        {
            m_initializing = false;
            Build();
        }

        /// <summary>
        /// Only MainMenu and StatusBar become strips, so any other bar added to Bars is never shown
        /// here, unlike DevExpress, which shows each bar of the collection. Setting Form outside
        /// BeginInit/EndInit rebuilds at once, disposing the strips built before.
        /// </summary>
        private void Build()
        {
            foreach (ToolStrip old in m_strips)
            {
                old.Dispose();
            }
            m_strips.Clear();
            if (m_form == null)
            {
                return;
            }
            if (MainMenu != null)
            {
                MenuStrip menu = new MenuStrip { Name = "mainMenu" };
                Place(menu, MainMenu, DockStyle.Top);
                if (m_form is Form form)
                {
                    form.MainMenuStrip = menu;
                }
            }
            if (StatusBar != null)
            {
                Place(new StatusStrip { Name = "statusBar", ShowItemToolTips = true }, StatusBar, DockStyle.Bottom);
            }
            foreach (BarDockControl dockControl in DockControls)
            {
                dockControl.Visible = dockControl.Controls.Count > 0;
            }
        }

        private void Place(ToolStrip strip, Bar bar, DockStyle dock)
        {
            foreach (BarItemLink link in bar.Links)
            {
                link.Detach();
            }
            bar.Links.Clear();
            foreach (LinkPersistInfo info in bar.LinksPersistInfo)
            {
                BarItemLink link = new BarItemLink(info.Item, null);
                link.Attach(strip.Items, strip is StatusStrip, info.BeginGroup && strip.Items.Count > 0);
                bar.Links.Add(link);
            }
            strip.Dock = dock;
            m_strips.Add(strip);
            Control host = null;
            foreach (BarDockControl dockControl in DockControls)
            {
                if (dockControl.Dock == dock) { host = dockControl; }
            }
            if (host == null)
            {
                m_form.Controls.Add(strip);
                return;
            }
            strip.Dock = DockStyle.Fill;
            host.Controls.Add(strip);
            host.Height = Math.Max(strip.PreferredSize.Height, strip.Height);
        }
    }
}
