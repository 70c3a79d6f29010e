// Stand-in for the host program's start: opens a project folder, registers the IFC measurement
// module with the project's mediator and shows its panels beside the document tabs. The host's
// part only; written from the module's calls, the real host is not available.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Activatar;
using bririzoLib;
using bririzoMediatorLib;
using bririzoProjectUI;
using HostServices;
using ILVSLib;
using ILVSLib.Notifications;

namespace Host
{
    public static class HostProgram
    {
        /// <summary>Opens the project of the folder with the module registered; the main window is not shown yet.</summary>
        public static HostMainFrm Open(string folder)
        {
            FolderProject proj = new FolderProject(folder);
            proj.Mediator = new MediatorBase();
            new WbsSelectionIntfc(proj.Mediator, proj);
            new sysaRix.MsrmntsIfcUIIntfc(proj.Mediator, proj);
            proj.ProjUI.ActiveModule = new sysaRix.ProjectModuleUIIfc(proj);

            HostMainFrm frm = new HostMainFrm(proj);
            ilLIB.MainForm = frm;
            return frm;
        }

        /// <summary>Host.exe [project folder]; the Example folder beside the program by default.</summary>
        [STAThread]
        public static void Main(string[] args)
        {
            string folder = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Example");
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(Open(folder));
        }
    }

    /// <summary>
    /// The project window: a module switch on top, the module's visible panels stacked on the left
    /// with their captions, the document tabs on the right.
    /// </summary>
    public class HostMainFrm : Form
    {
        #region Data
        readonly FolderProject m_Proj;
        /// <summary>Each panel's host (caption and control), in the rows of tlpPanels.</summary>
        readonly List<KeyValuePair<ProjectPanel, Panel>> m_PanelHosts = new List<KeyValuePair<ProjectPanel, Panel>>();
        lncModules m_Module = lncModules.mtAnalysis;
        bool m_Closed;
        #endregion

        #region Controls
        private ToolStrip tsModules;
        private ToolStripButton tsbMeasurements;
        private ToolStripButton tsbDrawings;
        private SplitContainer scMain;
        private TableLayoutPanel tlpPanels;
        #endregion

        public HostMainFrm(FolderProject proj)
        {
            m_Proj = proj;
            InitializeComponent();
            Text = "Host - " + Path.GetFileName(proj.Folder);
            scMain.Panel2.Controls.Add(proj.ProjUI.DocsContainer);
            AddModulePanels();
        }

        public FolderProject Project { get { return m_Proj; } }

        #region Panels
        void AddModulePanels()
        {
            ProjectModuleUI module = m_Proj.ProjUI.ActiveModule;
            if (module == null) return;
            foreach (ProjectPanel id in module.PanelIds)
            {
                Control ctrl = module.GetPanel(id);
                if (ctrl == null) continue;
                Panel host = new Panel { Name = "pnl" + id, Dock = DockStyle.Fill, Margin = new Padding(0, 0, 0, 3) };
                Label caption = new Label
                {
                    Name = "lbl" + id, Text = module.GetPanelCaption(id), Dock = DockStyle.Top, Height = 18,
                    BackColor = System.Drawing.SystemColors.ActiveCaption, ForeColor = System.Drawing.SystemColors.ActiveCaptionText
                };
                ctrl.Dock = DockStyle.Fill;
                host.Controls.Add(ctrl);
                host.Controls.Add(caption);
                m_PanelHosts.Add(new KeyValuePair<ProjectPanel, Panel>(id, host));
                tlpPanels.RowStyles.Add(new RowStyle(SizeType.Percent, 0));
                tlpPanels.Controls.Add(host, 0, tlpPanels.RowStyles.Count - 1);
            }
            tlpPanels.RowCount = tlpPanels.RowStyles.Count;
            module.PanelVisibilityChanged += (sender, e) => ShowModulePanels();
            ShowModulePanels();
        }

        /// <summary>Shows the visible panels in equal shares of the height and hides the others.</summary>
        void ShowModulePanels()
        {
            ProjectModuleUI module = m_Proj.ProjUI.ActiveModule;
            int visible = 0, row = 0;
            foreach (KeyValuePair<ProjectPanel, Panel> pair in m_PanelHosts) if (module.IsPanelVisible(pair.Key)) visible++;
            tlpPanels.SuspendLayout();
            foreach (KeyValuePair<ProjectPanel, Panel> pair in m_PanelHosts)
            {
                bool show = module.IsPanelVisible(pair.Key);
                tlpPanels.RowStyles[row++] = new RowStyle(SizeType.Percent, show ? 100f / visible : 0);
                pair.Value.Visible = show;
            }
            tlpPanels.ResumeLayout(true);
        }
        #endregion

        #region Modules
        /// <summary>Switches the module as the host's module bar does, telling the project's clients.</summary>
        public void SwitchModule(lncModules module)
        {
            tsbMeasurements.Checked = module == lncModules.mtAnalysis;
            tsbDrawings.Checked = module == lncModules.mtDrawings;
            if (module == m_Module) return;
            pncModulesInfo info = new pncModulesInfo { PrevModule = m_Module.ToString(), CurrentModule = module.ToString() };
            m_Module = module;
            Send(new ProjectViewNotificationMessage(ProjectViewNotificationCode.pncModuleChanged, m_Proj.ProjGID, info));
            Send(new ProjectViewNotificationMessage(ProjectViewNotificationCode.pncFocusCompleted, m_Proj.ProjGID, info));
        }

        private void tsbMeasurements_Click(object sender, EventArgs e)
        {
            SwitchModule(lncModules.mtAnalysis);
        }

        private void tsbDrawings_Click(object sender, EventArgs e)
        {
            SwitchModule(lncModules.mtDrawings);
        }
        #endregion

        #region Project life
        static void Send(INotificationMessage message)
        {
            NotificationsManager.SendNotification(message);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Posted, so that the panels' own after-load work (queued as they loaded) runs first.
            BeginInvoke(new MethodInvoker(() =>
                Send(new ProjectViewNotificationMessage(ProjectViewNotificationCode.PROJECT_VIEW_ACTIVATED, m_Proj.ProjGID, null))));
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.Cancel || m_Closed) return;
            m_Closed = true;
            Send(new ProjectDomainNotificationMessage(ProjectDomainNotificationCode.PROJECT_CLOSING, m_Proj.ProjGID, null));
            Send(new ProjectDomainNotificationMessage(ProjectDomainNotificationCode.PROJECT_CLOSED, m_Proj.ProjGID, null));
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (ilLIB.MainForm == this) ilLIB.MainForm = null;
            base.OnFormClosed(e);
        }
        #endregion

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.tsModules = new System.Windows.Forms.ToolStrip();
            this.tsbMeasurements = new System.Windows.Forms.ToolStripButton();
            this.tsbDrawings = new System.Windows.Forms.ToolStripButton();
            this.scMain = new System.Windows.Forms.SplitContainer();
            this.tlpPanels = new System.Windows.Forms.TableLayoutPanel();
            this.tsModules.SuspendLayout();
            this.scMain.Panel1.SuspendLayout();
            this.scMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // tsModules
            // 
            this.tsModules.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.tsbMeasurements, this.tsbDrawings });
            this.tsModules.Name = "tsModules";
            this.tsModules.TabIndex = 1;
            // 
            // tsbMeasurements
            // 
            this.tsbMeasurements.Checked = true;
            this.tsbMeasurements.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbMeasurements.Name = "tsbMeasurements";
            this.tsbMeasurements.Text = "Measurements";
            this.tsbMeasurements.Click += new System.EventHandler(this.tsbMeasurements_Click);
            // 
            // tsbDrawings
            // 
            this.tsbDrawings.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbDrawings.Name = "tsbDrawings";
            this.tsbDrawings.Text = "Drawings";
            this.tsbDrawings.Click += new System.EventHandler(this.tsbDrawings_Click);
            // 
            // scMain
            // 
            this.scMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scMain.Name = "scMain";
            this.scMain.Panel1.Controls.Add(this.tlpPanels);
            this.scMain.Size = new System.Drawing.Size(1200, 775);
            this.scMain.SplitterDistance = 380;
            this.scMain.TabIndex = 0;
            // 
            // tlpPanels
            // 
            this.tlpPanels.ColumnCount = 1;
            this.tlpPanels.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpPanels.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpPanels.Name = "tlpPanels";
            this.tlpPanels.RowCount = 0;
            this.tlpPanels.TabIndex = 0;
            // 
            // HostMainFrm
            // 
            this.ClientSize = new System.Drawing.Size(1200, 800);
            this.Controls.Add(this.scMain);
            this.Controls.Add(this.tsModules);
            this.Name = "HostMainFrm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.tsModules.ResumeLayout(false);
            this.tsModules.PerformLayout();
            this.scMain.Panel1.ResumeLayout(false);
            this.scMain.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
