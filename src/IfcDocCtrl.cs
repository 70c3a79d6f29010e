using System;
using System.Data;
using System.Windows.Forms;

using ILVSLib;
using ILVSLib.Notifications;
using bririzoLib;
using bririzoMsrmntsIfc;

namespace sysaRix
{
    /*--------------------------------------------------*/
    /// <summary>
    /// The document tab of an open IFC model: a Tools bar with the tab's commands above the model
    /// view. The tab is found by its Name, the model id.
    /// </summary>
    public class IfcDocCtrl : ilUserControl, IIfcDocCtrl
    /*--------------------------------------------------*/
    {
        #region Data
        public IProjectDomainExt m_Proj;
        private Guid m_ModelId;
        /// <summary>The model this tab loaded; null before AfterLoad and after closing.</summary>
        private IfcModel m_Model;
        private IfcDocCtrlActions m_Actions;
        #endregion

        #region Controls
        public DevExpress.XtraBars.BarManager bmIfcDoc;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private IfcModelCtrl imcModel;
        #endregion

        #region Properties
        public IfcModelCtrl IfcModelCtrl { get { return imcModel; } }
        #endregion

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Constructors
        public IfcDocCtrl()
        {
            InitializeComponent();
        }
        public IfcDocCtrl(IProjectDomainExt proj, Guid modelId)
        {
            m_Proj = proj;
            m_ModelId = modelId;
            InitializeComponent();

            // DocsContainer.FormIsOpen finds the tab by this name.
            this.Name = modelId.ToString();

            // Registers the tab's commands on bmIfcDoc's Tools bar.
            m_Actions = new IfcDocCtrlActions(this);
        }
        #endregion

        /// <summary>
        /// Loads the drawing's IFC file and makes it the project's open model. Runs once the
        /// control sits in its tab; a missing drawing or a bad file throws to the caller, which
        /// removes the tab.
        /// </summary>
        public void AfterLoad()
        {
            DataSet uiSet = m_Proj.Services.LoadData(m_Proj.OperationId, null,
                new DataItem[] { DataItem.DI_drng }, null,
                new object[] { new DrawingsLoadParams
                    { ProjGID = m_Proj.ProjGID, DrngId = m_ModelId,
                        SkipTreeEx = true,
                        FieldsToLoad = "DRNGFile"
                    }},
                ObjectUseMode.OU_BLD, null);

            if (uiSet == null || uiSet.Tables.Count == 0 || uiSet.Tables[0].Rows.Count != 1)
                throw new InvalidOperationException("Drawing " + m_ModelId + " not found");

            string fileName = uiSet.Tables[0].Rows[0]["DRNGFile"].ToString();
            m_Model = IfcModel.Load(m_ModelId, fileName);

            MsrmntsIfcIntfc.SetIfcModel(m_Proj, m_Model);
            imcModel.SetModel(m_Model);

            // The model tree and the grid reload from the model just opened.
            NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.RefreshViews,
                m_Proj.ProjGID, new pncRefreshViewsInfo { IsIfcModel = true, IsIfcMsrmnts = true }));
            m_Proj.ProjUI.DocsContainer.SelectedPageChanged += DocsContainer_SelectedPageChanged;
        }

        /// <summary>
        /// This tab shown again (E_SHOWED, or a click on it) makes its model the project's open
        /// one again, so the panels and the tab's command work on the model the user sees.
        /// </summary>
        private void DocsContainer_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
        {
            if (m_Model == null || e.Page == null || !e.Page.Contains(this) || MsrmntsIfcIntfc.IfcModel(m_Proj) == m_Model)
                return;
            MsrmntsIfcIntfc.SetIfcModel(m_Proj, m_Model);
            NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.RefreshViews,
                m_Proj.ProjGID, new pncRefreshViewsInfo { IsIfcModel = true, IsIfcMsrmnts = true }));
        }

        /// <summary>
        /// Drops the project's open model when it is still the one this tab loaded, and tells the
        /// views, so the model tree empties.
        /// </summary>
        private void CloseModel()
        {
            if (m_Model == null)
                return;

            IfcModel model = m_Model;
            m_Model = null;
            if (MsrmntsIfcIntfc.IfcModel(m_Proj) != model)
                return;

            MsrmntsIfcIntfc.SetIfcModel(m_Proj, null);
            NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.RefreshViews,
                m_Proj.ProjGID, new pncRefreshViewsInfo { IsIfcModel = true }));
        }

        /// <summary> 
        /// Clean up any resources being used. The docs container disposes the control when it
        /// closes the tab, so the open model is dropped here.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_Proj != null)
                    m_Proj.ProjUI.DocsContainer.SelectedPageChanged -= DocsContainer_SelectedPageChanged;
                CloseModel();
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.bmIfcDoc = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.imcModel = new IfcModelCtrl(m_Proj);
            ((System.ComponentModel.ISupportInitialize)(this.bmIfcDoc)).BeginInit();
            this.SuspendLayout();
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // bmIfcDoc
            // 
            this.bmIfcDoc.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1});
            this.bmIfcDoc.DockControls.Add(this.barDockControlTop);
            this.bmIfcDoc.DockControls.Add(this.barDockControlBottom);
            this.bmIfcDoc.DockControls.Add(this.barDockControlLeft);
            this.bmIfcDoc.DockControls.Add(this.barDockControlRight);
            this.bmIfcDoc.Form = this;
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.UseWholeRow = true;
            this.bar1.Text = "Tools";
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.bmIfcDoc;
            this.barDockControlTop.Size = new System.Drawing.Size(600, 24);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 450);
            this.barDockControlBottom.Manager = this.bmIfcDoc;
            this.barDockControlBottom.Size = new System.Drawing.Size(600, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 24);
            this.barDockControlLeft.Manager = this.bmIfcDoc;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 426);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(600, 24);
            this.barDockControlRight.Manager = this.bmIfcDoc;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 426);
            // 
            // imcModel
            // 
            this.imcModel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.imcModel.Location = new System.Drawing.Point(0, 24);
            this.imcModel.Name = "imcModel";
            this.imcModel.Size = new System.Drawing.Size(600, 426);
            this.imcModel.TabIndex = 0;
            // 
            // IfcDocCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.imcModel);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "IfcDocCtrl";
            this.Size = new System.Drawing.Size(600, 450);
            ((System.ComponentModel.ISupportInitialize)(this.bmIfcDoc)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
