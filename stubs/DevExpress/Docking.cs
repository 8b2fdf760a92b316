// Stand-in for DevExpress (a commercial suite no registry serves): the dock manager and dock panels.
// A panel is docked to an edge of the form with a caption; a tabbed panel shows its child panels as
// the pages of a TabControl. Show, Hide and Visibility show and hide a panel or its tab.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars.Docking
{
    public enum DockingStyle { Float, Top, Bottom, Left, Right, Fill }
    public enum DockVisibility { Visible, Hidden, AutoHide }

    /// <summary>Holds the controls of a dock panel; it fills the panel below its caption.</summary>
    public class ControlContainer : Panel
    {
        public ControlContainer() { Dock = DockStyle.Fill; }
    }

    public class DockPanel : Panel
    {
        private readonly Label m_caption = new Label { Dock = DockStyle.Top, Height = 20, TextAlign = ContentAlignment.MiddleLeft, BackColor = SystemColors.ActiveCaption, ForeColor = SystemColors.ActiveCaptionText };
        private DockingStyle m_dock = DockingStyle.Float;
        private DockVisibility m_visibility = DockVisibility.Visible;
        private TabControl m_tabs;
        private TabPage m_page;
        private DockPanel m_activeChild;
        private DockPanel m_owner;
        private readonly List<DockPanel> m_tabOrder = new List<DockPanel>();

        public DockPanel()
        {
            Controls.Add(m_caption);
        }

        public Guid ID { get; set; }
        public Size OriginalSize { get; set; }

        public new DockingStyle Dock
        {
            get => m_dock;
            set
            {
                m_dock = value;
                base.Dock = value == DockingStyle.Top ? DockStyle.Top : value == DockingStyle.Bottom ? DockStyle.Bottom
                    : value == DockingStyle.Left ? DockStyle.Left : value == DockingStyle.Right ? DockStyle.Right
                    : value == DockingStyle.Fill ? DockStyle.Fill : DockStyle.None;
            }
        }

        /// <summary>True makes the child dock panels the tabs of this panel.</summary>
        public bool Tabbed
        {
            get => m_tabs != null;
            set
            {
                if (value && m_tabs == null)
                {
                    m_tabs = new TabControl { Dock = DockStyle.Fill, Alignment = TabAlignment.Bottom };
                    m_caption.Visible = false;
                    foreach (Control child in new ArrayList(Controls))
                    {
                        if (child is DockPanel panel) { AddTab(panel); }
                    }
                    Controls.Add(m_tabs);
                    ActiveChild = m_activeChild;
                }
            }
        }

        /// <summary>The child panel whose tab is selected.</summary>
        public DockPanel ActiveChild
        {
            get => m_tabs?.SelectedTab != null ? (DockPanel)m_tabs.SelectedTab.Tag : m_activeChild;
            set
            {
                m_activeChild = value;
                if (m_tabs != null && value?.m_page != null && m_tabs.TabPages.Contains(value.m_page))
                {
                    m_tabs.SelectedTab = value.m_page;
                }
            }
        }

        public DockVisibility Visibility
        {
            get => m_visibility;
            set
            {
                m_visibility = value;
                bool visible = value != DockVisibility.Hidden;
                DockPanel owner = m_owner;
                if (owner == null)
                {
                    Visible = visible;
                    return;
                }
                TabControl tabs = owner.m_tabs;
                if (!visible)
                {
                    tabs.TabPages.Remove(m_page);
                }
                else if (!tabs.TabPages.Contains(m_page))
                {
                    // Put the tab back where it was among the panel's children.
                    int index = 0;
                    foreach (TabPage page in tabs.TabPages)
                    {
                        if (owner.m_tabOrder.IndexOf((DockPanel)page.Tag) < owner.m_tabOrder.IndexOf(this)) { index++; }
                    }
                    tabs.TabPages.Insert(index, m_page);
                }
                owner.Visible = tabs.TabPages.Count > 0;
            }
        }

        /// <summary>Shows the panel; a tab is also brought forward.</summary>
        public new void Show()
        {
            Visibility = DockVisibility.Visible;
            if (m_owner != null)
            {
                m_owner.ActiveChild = this;
            }
        }

        public new void Hide()
        {
            Visibility = DockVisibility.Hidden;
        }

        private void AddTab(DockPanel panel)
        {
            Controls.Remove(panel);
            panel.m_caption.Visible = false;
            panel.Dock = DockingStyle.Fill;
            panel.m_owner = this;
            panel.m_page = new TabPage(panel.Text) { Tag = panel };
            panel.m_page.Controls.Add(panel);
            m_tabOrder.Add(panel);
            if (panel.m_visibility != DockVisibility.Hidden)
            {
                m_tabs.TabPages.Add(panel.m_page);
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control is DockPanel panel && m_tabs != null)
            {
                AddTab(panel);
            }
            else if (e.Control != m_caption)
            {
                // The caption is docked first, so the rest fills the room below it.
                m_caption.SendToBack();
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            m_caption.Text = Text;
            if (m_page != null)
            {
                m_page.Text = Text;
            }
        }
    }

    public class DockPanelCollection : Collection<DockPanel>
    {
        public void AddRange(DockPanel[] panels) { foreach (DockPanel panel in panels) { Add(panel); } }
    }

    public class StringList : Collection<string>
    {
        public void AddRange(string[] items) { foreach (string item in items) { Add(item); } }
    }

    /// <summary>Keeps the form's root panels; the panels dock themselves on the form.</summary>
    public class DockManager : Component, ISupportInitialize
    {
        public DockManager() { }
        public DockManager(IContainer container) { container.Add(this); }

        public ContainerControl Form { get; set; }
        public object MenuManager { get; set; }
        public DockPanelCollection RootPanels { get; } = new DockPanelCollection();
        public StringList TopZIndexControls { get; } = new StringList();
        public void BeginInit() { }
        public void EndInit() { }
    }
}
