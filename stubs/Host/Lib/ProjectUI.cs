// Stand-in for the host program's libraries (bririzoLib, bririzoProjectUI, HostServices): the
// project's user interface as the module sees it: the document tabs, the active module and its
// panels. Written from the module's calls; the real host is not available.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraTab;
using ILVSLib;
using ILVSLib.Notifications;
using bririzoLib;
using bririzoProjectUI;

namespace bririzoLib
{
    public interface IProjectUI
    {
        IProjectDomainExt Proj { get; }
        /// <summary>The UI of the module that is active in the project window.</summary>
        ProjectModuleUI ActiveModule { get; }
        /// <summary>The control in the selected document tab; null when there is none.</summary>
        Control ActiveDocumentCtrl { get; }
        bool IsDrawing { get; }
        DocsContainer DocsContainer { get; }
        /// <summary>Tells that the document closes (DNC_DocClosing), removes its tab and disposes its control.</summary>
        void CloseDocPage(XtraTabPage page);
    }

    /// <summary>The document area: one tab per open document, named as its control.</summary>
    public class DocsContainer : XtraTabControl
    {
        public DocsContainer()
        {
            Name = "DocsContainer";
            Dock = DockStyle.Fill;
        }

        public XtraTabPage AddUserControl(Control ctrl, string options)
        {
            XtraTabPage page = new XtraTabPage();
            page.Name = ctrl.Name;
            page.Text = ctrl.Text;
            ctrl.Dock = DockStyle.Fill;
            page.Controls.Add(ctrl);
            TabPages.Add(page);
            SelectedTabPage = page;
            return page;
        }

        /// <summary>The tab with that name, or null.</summary>
        public XtraTabPage FormIsOpen(string name)
        {
            foreach (XtraTabPage page in TabPages)
                if (page.Name == name) return page;
            return null;
        }

        public ContainerControl FormInTabPage(XtraTabPage page)
        {
            return page != null && page.Controls.Count > 0 ? page.Controls[0] as ContainerControl : null;
        }

        public void ShowPage(string name)
        {
            XtraTabPage page = FormIsOpen(name);
            if (page != null) SelectedTabPage = page;
        }
    }
}

namespace bririzoProjectUI
{
    /// <summary>Base of a module's UI: the panels it shows in the project window, with captions and visibility.</summary>
    public abstract class ProjectModuleUI
    {
        readonly List<ProjectPanel> m_PanelIds = new List<ProjectPanel>();
        readonly Dictionary<ProjectPanel, Control> m_Panels = new Dictionary<ProjectPanel, Control>();
        readonly Dictionary<ProjectPanel, string> m_Captions = new Dictionary<ProjectPanel, string>();
        readonly Dictionary<ProjectPanel, bool> m_Visible = new Dictionary<ProjectPanel, bool>();

        protected ProjectModuleUI(IProjectDomainExt proj)
        {
            Proj = proj;
        }

        public IProjectDomainExt Proj { get; }

        /// <summary>Raised when a panel is shown or hidden.</summary>
        public event EventHandler PanelVisibilityChanged;

        /// <summary>The panels in the order they were added.</summary>
        public IList<ProjectPanel> PanelIds { get { return m_PanelIds.AsReadOnly(); } }

        protected void AddPanel(ProjectPanel panel, string caption, Control ctrl, bool visible)
        {
            if (!m_PanelIds.Contains(panel)) m_PanelIds.Add(panel);
            m_Panels[panel] = ctrl;
            m_Captions[panel] = caption;
            m_Visible[panel] = visible;
        }

        public Control GetPanel(ProjectPanel panel)
        {
            Control ctrl;
            return m_Panels.TryGetValue(panel, out ctrl) ? ctrl : null;
        }

        public string GetPanelCaption(ProjectPanel panel)
        {
            string caption;
            return m_Captions.TryGetValue(panel, out caption) ? caption : panel.ToString();
        }

        public bool IsPanelVisible(ProjectPanel panel)
        {
            bool visible;
            return m_Visible.TryGetValue(panel, out visible) && visible;
        }

        public virtual void SetPanelVisibility(ProjectPanel panel, bool visible)
        {
            if (IsPanelVisible(panel) == visible) return;
            m_Visible[panel] = visible;
            if (PanelVisibilityChanged != null) PanelVisibilityChanged(this, EventArgs.Empty);
        }
    }
}

namespace HostServices
{
    /// <summary>The host's project window as the module sees it.</summary>
    public class ProjectUI : IProjectUI
    {
        public ProjectUI(IProjectDomainExt proj)
        {
            Proj = proj;
            DocsContainer = new DocsContainer();
        }

        public IProjectDomainExt Proj { get; }
        public ProjectModuleUI ActiveModule { get; set; }
        public DocsContainer DocsContainer { get; }
        public bool IsDrawing { get { return false; } }

        public Control ActiveDocumentCtrl
        {
            get { return DocsContainer.SelectedTabPage == null ? null : DocsContainer.FormInTabPage(DocsContainer.SelectedTabPage); }
        }

        public void CloseDocPage(XtraTabPage page)
        {
            if (page == null) return;
            Control ctrl = page.Controls.Count > 0 ? page.Controls[0] : null;
            NotificationsManager.SendNotification(new SheetNotificationMessage(DrawingNotificationCode.DNC_DocClosing, Proj.ProjGID,
                new SheetSpecNtfMsg { DocCtrl = ctrl }));
            DocsContainer.TabPages.Remove(page);
            if (ctrl != null)
            {
                ilUIUtils.CallBeforeDestruction(ctrl);
                page.Controls.Remove(ctrl);
                ctrl.Dispose();
            }
            page.Dispose();
        }
    }
}
