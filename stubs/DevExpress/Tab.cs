// Stand-in for DevExpress XtraTab (not served by NuGet): a TabControl whose TabPages collection
// also holds hidden pages (PageVisible = false), written from the module's calls.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraTab
{
    public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);
    public class TabPageChangedEventArgs : EventArgs
    {
        public TabPageChangedEventArgs(XtraTabPage page) { Page = page; }
        public XtraTabPage Page { get; }
    }

    #region Pages

    public class XtraTabPage : TabPage
    {
        bool m_PageVisible = true;
        internal XtraTabControl m_Owner;

        public XtraTabPage() { UseVisualStyleBackColor = true; }

        /// <summary>
        /// Only stored here: nothing draws a close button on the tab, whereas DevExpress can show
        /// one on a page's header.
        /// </summary>
        public DefaultBoolean ShowCloseButton { get; set; }

        /// <summary>False hides the tab; the page stays in its control's TabPages.</summary>
        public bool PageVisible
        {
            get => m_PageVisible;
            set { if (m_PageVisible == value) return; m_PageVisible = value; m_Owner?.SyncPages(); }
        }
    }

    public class XtraTabPageCollection : Collection<XtraTabPage>
    {
        readonly XtraTabControl m_Owner;
        internal XtraTabPageCollection(XtraTabControl owner) { m_Owner = owner; }

        public void AddRange(XtraTabPage[] pages) { foreach (var p in pages) Add(p); }

        protected override void InsertItem(int index, XtraTabPage page)
        {
            page.m_Owner = m_Owner;
            base.InsertItem(index, page);
            m_Owner.SyncPages();
        }
        protected override void RemoveItem(int index)
        {
            this[index].m_Owner = null;
            base.RemoveItem(index);
            m_Owner.SyncPages();
        }
        protected override void ClearItems()
        {
            foreach (var p in this) p.m_Owner = null;
            base.ClearItems();
            m_Owner.SyncPages();
        }
    }

    #endregion

    /// <summary>Tabs of the visible pages of TabPages; SelectedPageChanged follows the selection.</summary>
    public class XtraTabControl : TabControl, ISupportInitialize
    {
        XtraTabPage m_Selected;

        public XtraTabControl() { TabPages = new XtraTabPageCollection(this); }

        public new XtraTabPageCollection TabPages { get; }
        public event TabPageChangedEventHandler SelectedPageChanged;

        public XtraTabPage SelectedTabPage
        {
            get => SelectedTab as XtraTabPage;
            set { if (value != null && value.PageVisible && base.TabPages.Contains(value)) SelectedTab = value; }
        }

        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>Makes the shown tabs the visible pages, in TabPages order.</summary>
        internal void SyncPages()
        {
            var want = TabPages.Where(p => p.PageVisible).ToList();
            var have = base.TabPages;
            for (int i = have.Count - 1; i >= 0; i--)
                if (!want.Contains(have[i] as XtraTabPage)) have.RemoveAt(i);
            for (int i = 0; i < want.Count; i++)
            {
                if (i < have.Count && have[i] == want[i]) continue;
                if (have.Contains(want[i])) have.Remove(want[i]);
                have.Insert(i, want[i]);
            }
            RaiseSelectedPageChanged();
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            RaiseSelectedPageChanged();
        }

        void RaiseSelectedPageChanged()
        {
            XtraTabPage cur = SelectedTabPage;
            if (cur == m_Selected) return;
            m_Selected = cur;
            SelectedPageChanged?.Invoke(this, new TabPageChangedEventArgs(cur));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) foreach (var p in TabPages.Where(p => !p.PageVisible).ToList()) p.Dispose();
            base.Dispose(disposing);
        }
    }
}
