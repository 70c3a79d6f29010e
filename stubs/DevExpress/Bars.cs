// Stand-in for DevExpress XtraBars (not served by NuGet): bars as tool strips docked on the
// manager's control, popup menus as context menus, a popup container in a borderless form;
// written from the module's calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
    public enum BarDockStyle { Top, Bottom }
    [Flags] public enum BarCanDockStyle { Bottom = 16, All = 63 }
    public enum BarItemPaintStyle { Caption }
    public enum BarButtonStyle { DropDown }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);
    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item) { Item = item; }
        public BarItem Item { get; }
    }

    /// <summary>Designer look settings of a bar: held, not drawn.</summary>
    public class OptionsBar
    {
        public bool AllowQuickCustomization { get; set; }
        public bool DrawBorder { get; set; }
        public bool DrawDragBorder { get; set; }
        public bool RotateWhenVertical { get; set; }
        public bool UseWholeRow { get; set; }
        public bool MultiLine { get; set; }
        public bool DisableClose { get; set; }
        public bool DisableCustomization { get; set; }
    }

    #region Items and links

    /// <summary>A command; each link of it shows as a tool strip button or menu item.</summary>
    public class BarItem : Component
    {
        internal readonly List<BarItemLink> m_Links = new List<BarItemLink>();
        string m_Caption = "";
        bool m_Enabled = true, m_Visible = true;

        public int Id { get; set; } = -1;
        public string Name { get; set; }
        public object Tag { get; set; }
        public Image Glyph { get; set; }
        public int ImageIndex { get; set; } = -1;
        public BarItemPaintStyle PaintStyle { get; set; }
        public BarManager Manager { get; set; }
        public event ItemClickEventHandler ItemClick;

        public string Caption
        {
            get => m_Caption;
            set { m_Caption = value ?? ""; foreach (var l in m_Links) if (l.ToolItem != null) l.ToolItem.Text = m_Caption; }
        }
        public bool Enabled
        {
            get => m_Enabled;
            set { m_Enabled = value; foreach (var l in m_Links) if (l.ToolItem != null) l.ToolItem.Enabled = value; }
        }
        public bool Visible
        {
            get => m_Visible;
            set { if (m_Visible == value) return; m_Visible = value; foreach (var l in m_Links.ToList()) l.Holder?.OnLinksChanged(); }
        }

        /// <summary>Clicks the item as the user would: raises ItemClick unless disabled.</summary>
        public void PerformClick()
        {
            if (!Enabled) return;
            ItemClick?.Invoke(this, new ItemClickEventArgs(this));
        }

        internal Image GetImage(BarManager manager)
        {
            if (Glyph != null) return Glyph;
            // Only an ImageList is read here. Any other Images value gives no image in this stub,
            // whereas DevExpress also takes its own image collections.
            var images = (Manager ?? manager)?.Images as ImageList;
            return images != null && ImageIndex >= 0 && ImageIndex < images.Images.Count ? images.Images[ImageIndex] : null;
        }
    }

    public class BarButtonItem : BarItem
    {
        public BarButtonStyle ButtonStyle { get; set; }
        public bool ActAsDropDown { get; set; }
    }

    /// <summary>An item holding an editor; shown as its caption.</summary>
    public class BarEditItem : BarItem
    {
        public RepositoryItem Edit { get; set; }
        public Size Size { get; set; }
    }

    public class BarItemLink
    {
        internal BarItemLink(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
        public BarItem Item { get; }
        public bool BeginGroup { get; set; }
        public BarLinksHolder Holder { get; internal set; }
        /// <summary>The tool strip item that shows this link, once built.</summary>
        public ToolStripItem ToolItem { get; internal set; }

        internal ToolStripItem CreateToolItem(bool inMenu)
        {
            ToolStripItem t = Item is BarEditItem ? new ToolStripLabel() : inMenu ? new ToolStripMenuItem() : (ToolStripItem)new ToolStripButton();
            t.Text = Item.Caption;
            t.Name = Item.Name;
            t.Tag = this;
            t.Image = Item.GetImage(Holder?.Manager);
            t.Enabled = Item.Enabled;
            t.DisplayStyle = t.Image == null ? ToolStripItemDisplayStyle.Text
                : Item.Caption.Length == 0 ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.ImageAndText;
            if (!(Item is BarEditItem)) t.Click += (s, e) => Item.PerformClick();
            return ToolItem = t;
        }
    }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) : this(item, false) { }
        public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
        public BarItem Item { get; }
        public bool BeginGroup { get; }
    }

    public class BarItemLinkCollection : Collection<BarItemLink>
    {
        readonly BarLinksHolder m_Owner;
        internal BarItemLinkCollection(BarLinksHolder owner) { m_Owner = owner; }

        public BarItemLink Add(BarItem item, bool beginGroup) { var l = new BarItemLink(item, beginGroup); Add(l); return l; }

        protected override void InsertItem(int index, BarItemLink link)
        {
            link.Holder = m_Owner;
            link.Item.m_Links.Add(link);
            base.InsertItem(index, link);
            m_Owner.OnLinksChanged();
        }
        protected override void RemoveItem(int index)
        {
            this[index].Item.m_Links.Remove(this[index]);
            base.RemoveItem(index);
            m_Owner.OnLinksChanged();
        }
        protected override void ClearItems()
        {
            foreach (var l in this) l.Item.m_Links.Remove(l);
            base.ClearItems();
            m_Owner.OnLinksChanged();
        }
    }

    /// <summary>Designer links: each one added becomes a link of the owner.</summary>
    public class LinksInfo : Collection<LinkPersistInfo>
    {
        readonly BarLinksHolder m_Owner;
        internal LinksInfo(BarLinksHolder owner) { m_Owner = owner; }
        public void AddRange(LinkPersistInfo[] infos) { foreach (var i in infos) Add(i); }
        protected override void InsertItem(int index, LinkPersistInfo info)
        {
            base.InsertItem(index, info);
            if (info?.Item != null) m_Owner.ItemLinks.Add(info.Item, info.BeginGroup);
        }
    }

    public abstract class BarLinksHolder : Component
    {
        protected BarLinksHolder()
        {
            ItemLinks = new BarItemLinkCollection(this);
            LinksPersistInfo = new LinksInfo(this);
        }

        public virtual BarManager Manager { get; set; }
        public BarItemLinkCollection ItemLinks { get; }
        public LinksInfo LinksPersistInfo { get; }

        internal abstract void OnLinksChanged();

        /// <summary>Fills tool strip items with the visible links.</summary>
        internal void FillItems(ToolStripItemCollection items, bool inMenu)
        {
            items.Clear();
            foreach (var link in ItemLinks.Where(l => l.Item.Visible))
            {
                if (link.BeginGroup && items.Count > 0) items.Add(new ToolStripSeparator());
                items.Add(link.CreateToolItem(inMenu));
            }
        }
    }

    #endregion

    #region Bars and manager

    /// <summary>A bar: a tool strip (named BarName) docked by the manager while Visible.</summary>
    public class Bar : BarLinksHolder
    {
        ToolStrip m_Strip;
        bool m_Dirty = true, m_Visible = true;
        BarDockStyle m_DockStyle = BarDockStyle.Top;

        public string BarName { get; set; }
        public string Text { get; set; }
        public int DockRow { get; set; }
        public int DockCol { get; set; }
        public BarCanDockStyle CanDockStyle { get; set; } = BarCanDockStyle.All;
        public OptionsBar OptionsBar { get; } = new OptionsBar();
        /// <summary>
        /// Bars dock only at the top or bottom of the manager's control in this stub; DevExpress
        /// bars can also dock left or right or float.
        /// </summary>
        public bool Visible { get => m_Visible; set { m_Visible = value; Manager?.Relayout(); } }
        public BarDockStyle DockStyle { get => m_DockStyle; set { m_DockStyle = value; Manager?.Relayout(); } }

        /// <summary>The tool strip showing this bar (built on first use).</summary>
        public ToolStrip ToolStrip
        {
            get
            {
                if (m_Strip == null)
                    m_Strip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = System.Windows.Forms.DockStyle.Top };
                m_Strip.Name = BarName;
                m_Strip.Text = Text;
                if (m_Dirty) { m_Dirty = false; FillItems(m_Strip.Items, false); }
                return m_Strip;
            }
        }

        internal override void OnLinksChanged()
        {
            m_Dirty = true;
            Manager?.Relayout();
        }
    }

    public class BarCollection : Collection<Bar>
    {
        readonly BarManager m_Owner;
        internal BarCollection(BarManager owner) { m_Owner = owner; }
        public Bar this[string barName] => this.FirstOrDefault(b => b.BarName == barName);
        public void AddRange(Bar[] bars) { foreach (var b in bars) Add(b); }
        protected override void InsertItem(int index, Bar bar) { bar.Manager = m_Owner; base.InsertItem(index, bar); m_Owner.Relayout(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); m_Owner.Relayout(); }
    }

    public class BarItems : Collection<BarItem>
    {
        readonly BarManager m_Owner;
        internal BarItems(BarManager owner) { m_Owner = owner; }
        public void AddRange(BarItem[] items) { foreach (var i in items) Add(i); }
        protected override void InsertItem(int index, BarItem item)
        {
            item.Manager = m_Owner;
            if (item.Id < 0) item.Id = m_Owner.GetNewItemId();
            m_Owner.MaxItemId = Math.Max(m_Owner.MaxItemId, item.Id + 1);
            base.InsertItem(index, item);
        }
    }

    /// <summary>
    /// The strip area on one side of the manager's control: as high as the tool strips it holds
    /// (top and bottom), no width at the left and right.
    /// </summary>
    public class BarDockControl : Control
    {
        BarManager m_Manager;
        public BarManager Manager
        {
            get => m_Manager;
            set { m_Manager = value; if (value != null && !value.DockControls.Contains(this)) value.DockControls.Add(this); }
        }

        bool Horizontal => Dock == DockStyle.Top || Dock == DockStyle.Bottom;
        int Extent => Controls.Cast<Control>().Sum(c => c.Height);

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (Horizontal) height = Extent; else if (Dock != DockStyle.None) width = 0;
            base.SetBoundsCore(x, y, width, height, specified);
        }

        protected override void OnDockChanged(EventArgs e) { base.OnDockChanged(e); Fit(); }
        protected override void OnControlAdded(ControlEventArgs e) { base.OnControlAdded(e); e.Control.SizeChanged += Child_SizeChanged; Fit(); }
        protected override void OnControlRemoved(ControlEventArgs e) { base.OnControlRemoved(e); e.Control.SizeChanged -= Child_SizeChanged; Fit(); }
        void Child_SizeChanged(object sender, EventArgs e) { Fit(); }
        void Fit() { if (Horizontal) Height = Extent; else if (Dock != DockStyle.None) Width = 0; }
    }

    /// <summary>
    /// Owns bars, items and popup menus of a control (Form): visible bars are shown as tool
    /// strips in dock areas at the top or bottom of that control.
    /// </summary>
    public class BarManager : Component, ISupportInitialize, IDXMenuManager
    {
        Control m_Form;
        int m_InitCount;

        public BarManager() { Bars = new BarCollection(this); Items = new BarItems(this); }
        public BarManager(IContainer container) : this() { container?.Add(this); }

        public BarCollection Bars { get; }
        public BarItems Items { get; }
        public Collection<BarDockControl> DockControls { get; } = new Collection<BarDockControl>();
        /// <summary>
        /// Only held in this stub, whereas DevExpress uses these editors for edit items shown in
        /// bars.
        /// </summary>
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public object Images { get; set; }
        /// <summary>
        /// Only held in this stub, with no change to how the bar is shown. DevExpress draws its
        /// main menu and status bar differently from other bars.
        /// </summary>
        public Bar MainMenu { get; set; }
        public Bar StatusBar { get; set; }
        public int MaxItemId { get; set; }

        /// <summary>The control the bars dock on.</summary>
        public Control Form { get => m_Form; set { m_Form = value; Relayout(); } }

        public int GetNewItemId() => MaxItemId++;
        public void BeginInit() { m_InitCount++; }
        public void EndInit() { if (--m_InitCount <= 0) { m_InitCount = 0; Relayout(); } }

        /// <summary>Puts the visible bars' tool strips into the top and bottom dock areas.</summary>
        internal void Relayout()
        {
            if (m_InitCount > 0 || m_Form == null || m_Form.IsDisposed) return;
            foreach (var side in new[] { DockStyle.Top, DockStyle.Bottom })
            {
                var bars = Bars.Where(b => b.Visible && (b.DockStyle == BarDockStyle.Bottom ? DockStyle.Bottom : DockStyle.Top) == side)
                               .OrderBy(b => b.DockRow).ThenBy(b => b.DockCol).ToList();
                var area = DockControls.FirstOrDefault(d => d.Dock == side && !d.IsDisposed);
                if (area == null)
                {
                    // A dock area is created only for a side that has visible bars. Only top and
                    // bottom areas are ever created here, while DevExpress uses left and right
                    // dock controls as well.
                    if (bars.Count == 0) continue;
                    area = new BarDockControl { Dock = side, Manager = this };
                    m_Form.Controls.Add(area);
                }
                area.SuspendLayout();
                area.Controls.Clear();
                // Docked strips stack from the last added, so add the first row last.
                for (int i = bars.Count - 1; i >= 0; i--)
                {
                    ToolStrip strip = bars[i].ToolStrip;
                    strip.Dock = side;
                    area.Controls.Add(strip);
                }
                area.ResumeLayout();
            }
        }
    }

    #endregion

    #region Popups

    /// <summary>A context menu of item links; ShowPopup raises BeforePopup first.</summary>
    public class PopupMenu : BarLinksHolder, ISupportInitialize
    {
        ContextMenuStrip m_Menu;

        public PopupMenu(IContainer container) { container?.Add(this); }

        public string Name { get; set; }
        public event CancelEventHandler BeforePopup;

        public void ShowPopup(Point screenPoint)
        {
            var e = new CancelEventArgs();
            BeforePopup?.Invoke(this, e);
            if (e.Cancel) return;
            if (m_Menu == null) m_Menu = new ContextMenuStrip();
            FillItems(m_Menu.Items, true);
            if (m_Menu.Items.Count > 0) m_Menu.Show(screenPoint);
        }

        /// <summary>
        /// Empty in this stub; link changes already rebuild the menu on every ShowPopup.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }
        internal override void OnLinksChanged() { }

        protected override void Dispose(bool disposing)
        {
            if (disposing) m_Menu?.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A container shown as a borderless popup window at a screen point; it closes on HidePopup,
    /// Escape or when the popup loses activation, then raises CloseUp.
    /// </summary>
    public class PopupControlContainer : Control
    {
        Form m_Popup;
        Control m_Home;

        public PopupControlContainer() { Size = new Size(200, 100); }

        public BarManager Manager { get; set; }
        public BorderStyles BorderStyle { get; set; }
        public bool IsPopupOpen => m_Popup != null;
        public event CancelEventHandler BeforePopup;
        public event EventHandler CloseUp;

        public void ShowPopup(Point screenPoint)
        {
            if (m_Popup != null) return;
            var e = new CancelEventArgs();
            BeforePopup?.Invoke(this, e);
            if (e.Cancel) return;
            m_Home = Parent;
            Form owner = m_Home?.FindForm();
            // The container is moved into this plain borderless form while open and returned to
            // its former parent by HidePopup, instead of being shown in a DevExpress popup window.
            var popup = new Form
            {
                FormBorderStyle = FormBorderStyle.None, ShowInTaskbar = false, StartPosition = FormStartPosition.Manual,
                KeyPreview = true, Location = screenPoint, Size = Size, Name = "PopupControlContainerForm"
            };
            popup.KeyDown += (s, a) => { if (a.KeyCode == Keys.Escape) HidePopup(); };
            popup.Deactivate += (s, a) => { if (m_Popup == popup) popup.BeginInvoke(new MethodInvoker(HidePopup)); };
            m_Popup = popup;
            Parent = popup;
            Dock = DockStyle.Fill;
            Visible = true;
            if (owner != null && owner != popup) popup.Show(owner); else popup.Show();
            popup.Activate();
        }

        public void HidePopup()
        {
            Form popup = m_Popup;
            if (popup == null) return;
            m_Popup = null;
            Visible = false;
            Dock = DockStyle.None;
            Parent = m_Home != null && !m_Home.IsDisposed ? m_Home : null;
            popup.Close();
            popup.Dispose();
            CloseUp?.Invoke(this, EventArgs.Empty);
        }
    }

    #endregion
}
