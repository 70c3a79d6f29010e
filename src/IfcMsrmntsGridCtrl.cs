/*
 * Lists the measurements of one opened IFC model in a grid and drives the measurement form from
 * it. Four command ids tie toolbar and popup buttons to bb_ItemClick, which opens a model, adds a
 * measurement, or edits or deletes the measurement in the focused row. m_IfcModelId holds the
 * opened model and selects the measurement list that UpdateGrid binds; it stays Guid.Empty until
 * OpenModel succeeds. Focus changes refresh the measurement form only when it is already open.
 * Project notifications either reload the grid or move its focus to a requested measurement.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using bririzoLib;
using bririzoMsrmntsIfc;
using ILStandardLIB;
using ILVSLib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace sysaRix
{
    public class IfcMsrmntsGridCtrl : IfcBaseGridCtrl
    {
        /// <summary>
        /// These ids must stay distinct, because the same value names a bar button, its toolbar and
        /// popup links, and its case in bb_ItemClick.
        /// </summary>
        private const int CmdButtonIdIfcOpen = 1;
        private const int CmdButtonIdIfcEdit = 2;
        private const int CmdButtonIdIfcAdd = 3;
        private const int CmdButtonIdIfcDelete = 4;

        Guid m_IfcModelId;
        /// <summary>
        /// Guards the handler subscription, so that repeated SetupGrid calls attach
        /// FocusedRowChanged only once.
        /// </summary>
        private bool m_EventsRegistered = false;
        /// <summary>
        /// A fixed id that replaces the base's Guid.Empty for this control.
        /// </summary>
        public override Guid NtfctnClientId { get { return new Guid("{268A7A71-6C91-4292-BD28-05F845CB5C8A}"); } }
        protected override string CtrlAuxName { get { return ilStandardLIB.CtrlAuxNamePrefix + ProjectPanel.IfcMsrmntsGridCtrl.ToString(); } }
        /// <summary>
        /// The base assigns this to the grid's layout options on the first activation.
        /// </summary>
        protected override string LayoutVersion { get { return "CC7DA2F0-A7C5-40DD-B4ED-8E4D9842FCBB"; } }
        /// <summary>
        /// Looked up from the project each time it is read, not cached.
        /// </summary>
        IfcModel m_IfcModel { get { return MsrmntsIfcIntfc.IfcModel(Proj); } }

        #region Constructors

        public IfcMsrmntsGridCtrl() : base()
        {
            InitializeComponent();
        }
        public IfcMsrmntsGridCtrl(IProjectUI projUI) 
            : base (projUI)
        {
            InitializeComponent();
        }
        #endregion

        #region Common Protected Interface

        /// <summary>
        /// Adds the command buttons of this control to the tool bar and the popup menu
        /// </summary>
        public override void AddButtons() 
        {

            // Create the menu buttons for this control storing link to implementation
            BarButton[] commandButtons = new BarButton[]
                {
                    new BarButtonBririzo { Id = CmdButtonIdIfcOpen, Item = BarMngrItem.IfcOpen, Category = BarMngrCateg.Command.ToString() },
                    new BarButtonBririzo { Id = CmdButtonIdIfcEdit, Item = BarMngrItem.IfcEdit, Category = BarMngrCateg.View.ToString() },
                    new BarButtonBririzo { Id = CmdButtonIdIfcAdd, Item = BarMngrItem.IfcAdd, Category = BarMngrCateg.Command.ToString() },
                    new BarButtonBririzo { Id = CmdButtonIdIfcDelete, Item = BarMngrItem.IfcDelete, Category = BarMngrCateg.View.ToString() },
                };
            // Registers the buttons with the bar manager and routes every click to bb_ItemClick.
            BarButton.AddToBarManager(bmMain, commandButtons, bb_ItemClick);

            // Make the buttons visible on the right menu
            List<ButtonLink> toolButtons = new List<ButtonLink>();
            // The same four ids are linked into both the Tools bar and the popup menu.
            toolButtons.Add(new ButtonLink(CmdButtonIdIfcOpen, false));
            toolButtons.Add(new ButtonLink(CmdButtonIdIfcEdit, false));
            toolButtons.Add(new ButtonLink(CmdButtonIdIfcAdd, false));
            toolButtons.Add(new ButtonLink(CmdButtonIdIfcDelete, false));
            ButtonLink.AddToBar(bmMain.Bars["Tools"], toolButtons, null);
            ButtonLink.AddToPopup(ppMain, toolButtons);
        }
        private void bb_ItemClick(object sender, ItemClickEventArgs e)
        {
            switch (e.Item.Id)
            {
                case CmdButtonIdIfcOpen: OpenModel(); break;
                // Edit and Delete act on the focused row; when no row is focused, CurMsrmntId
                // returns Guid.Empty, and both methods then do nothing.
                case CmdButtonIdIfcEdit: EditMsrmnt(CurMsrmntId()); break;
                case CmdButtonIdIfcAdd: AddMsrmnt(); break;
                case CmdButtonIdIfcDelete: DeleteMsrmnt(CurMsrmntId()); break;
            }
        }
        protected override void SetupGrid()
        {
            base.SetupGrid();
            // SetupGrid can run more than once, so this flag keeps the handler from being added
            // again.
            if (!m_EventsRegistered)  
            {
                // Register for edit events
                xgvMain.FocusedRowChanged += xgvMain_FocusedRowChanged;
                m_EventsRegistered = true;
            }

            // Configure Custom Columns
            ilLIB.SetColumnVisibility(gcId, false);
        }
        private void UpdateCurMsrmnt()
        {
            // No focused row (the last one deleted) is no measurement: Guid.Empty would add one.
            if (IfcMsrmntFrm.IsOpen && CurMsrmntId() != Guid.Empty)
            {
                // Reopens the form on the newly focused measurement; if the form is closed, focus
                // changes never open it.
                IfcMsrmntFrm.OpenIfcMsrmntFrm(Proj, m_IfcModel, CurMsrmntId());
            }
        }
        private void xgvMain_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            UpdateCurMsrmnt();  // update Msrmnt Panel (if open) when user clicks on a Msrmnt 
        }
        protected override void UpdateGrid(bool focusToTop)
        {
            // Unbind the grid
            xgcMain.BeginUpdate();
            // Unbinding first makes the grid rebind to the newly fetched list instead of keeping
            // its old binding. BeginUpdate and EndUpdate hold off repainting between the two
            // assignments.
            ilUIUtils.AssignDataSource(xgcMain, null);

            // Repopulate the grid from the current data
            ilUIUtils.AssignDataSource(xgcMain, MsrmntsIfcIntfc.IfcModelMsrmnts(Proj, m_IfcModelId).Msrmnts);
            xgcMain.EndUpdate();
        }
        private void OpenModel()
        {
            // The measurement form is closed before the model picker is shown, so it never stays
            // on a model that is about to be replaced.
            IfcMsrmntFrm.CloseIfcMsrmntFrm();
            Guid modelId = bririzoDrawings.IfcDrawingsFrm.SelectModel(Proj);
            // An empty selection leaves the current model open and the grid unchanged.
            if (modelId == Guid.Empty) return;

            // CloseModel runs while m_IfcModelId still holds the previous model. When no model has
            // been opened yet it is Guid.Empty, and CloseModel returns at once.
            CloseModel();
            m_IfcModelId = modelId;
            MsrmntsIfcUIIntfc.IfcOpenModel(Proj, m_IfcModelId);
            UpdateGrid(true);
        }
        private void CloseModel()
        {
            if (m_IfcModelId == Guid.Empty) return;
            // The model is removed from the view before its drawing is closed.
            Proj.MdtrExec(ProjMdtrActions.RVD_RemoveIfcModel, null, false);
            Proj.MdtrExec(ProjMdtrActions.PMA_IFC_CLOSE_DRNG, null, false);
        }
        Guid CurMsrmntId()
        {
            // A handle of Int32.MinValue is treated as no focused row and gives Guid.Empty.
            // Otherwise the id is parsed from the string value of the hidden gcId cell.
            return (xgvMain.FocusedRowHandle != Int32.MinValue) ? new Guid(xgvMain.GetFocusedRowCellValue(gcId).ToString()) : Guid.Empty;
        }
        private void AddMsrmnt()
        {
            // Loading with an empty measurement id creates a new measurement. The row holding its
            // Id is then searched from row 0 and focused, and the form opens on it.
            IfcMsrmnt msrmnt = IfcMsrmnt.Load(Guid.Empty, Proj, m_IfcModel, Guid.Empty);
            xgvMain.FocusedRowHandle = xgvMain.LocateByValue(0, gcId, msrmnt.Id);
            IfcMsrmntFrm.OpenIfcMsrmntFrm(Proj, m_IfcModel, msrmnt.Id); 
        }
        private void EditMsrmnt(Guid msrmntId)
        {
            if (msrmntId != Guid.Empty)
            {
                IfcMsrmntFrm.OpenIfcMsrmntFrm(Proj, m_IfcModel, msrmntId);
            }
        }
        /// <summary>
        /// Nothing happens for Guid.Empty or when the user answers No to the confirmation.
        /// </summary>
        private void DeleteMsrmnt(Guid msrmntId)
        {
            if (msrmntId != Guid.Empty)
            {
                if (XtraMessageBox.Show(ilStandardLIB.RsrcMngr.GetStrRsrc("DeleteMeasurement"),
                    ilStandardLIB.RsrcMngr.GetStrRsrc("ConfirmDelete"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;
                try
                {
                    // The handler is detached so that focus moves caused by removing the row don't
                    // refresh the form during the delete. UpdateCurMsrmnt then runs once after the
                    // row is gone.
                    xgvMain.FocusedRowChanged -= xgvMain_FocusedRowChanged;
                    IfcMsrmnt msrmnt = IfcMsrmnt.Load(Guid.Empty, Proj, m_IfcModel, msrmntId);
                    msrmnt.Delete();
                    UpdateCurMsrmnt();
                }
                finally
                {
                    // Reattached in finally, so a failed delete still leaves focus tracking
                    // active.
                    xgvMain.FocusedRowChanged += xgvMain_FocusedRowChanged;
                }
            }
        }
        void FocusRow(pncFocusNodeInfo data)
        {
            // A request without a target id leaves the focus where it is.
            if (data.FocusToNodeId == Guid.Empty) return;

            xgvMain.FocusedRowHandle = xgvMain.LocateByValue(0, gcId, data.FocusToNodeId); 
        }
        public override bool HandleNotification(INotificationMessage message)
        {
            // The base call handles the closing, update-bracket and activation messages before the
            // codes below.
            base.HandleNotification(message); // handle ProjectDomain and ProjectView messages

            if (message is ProjectViewNotificationMessage)
            {
                ProjectViewNotificationMessage m = message as ProjectViewNotificationMessage;

                if (m.ProjId == Proj.ProjGID)
                {
                    switch (m.Code)
                    {
                        case ProjectViewNotificationCode.RefreshViews:
                            {
                                pncRefreshViewsInfo data = m.Data as pncRefreshViewsInfo;
                                // Refresh requests reload the grid only when their info marks
                                // measurements as changed.
                                if (data != null && data.IsIfcMsrmnts) UpdateGrid(true);
                                break;
                            }
                        case ProjectViewNotificationCode.UIRequestFocusMsrmnt:
                            {
                                // Any other payload type, or a missing payload, is ignored.
                                pncFocusNodeInfo data = m.Data as pncFocusNodeInfo;
                                // Only focus requests aimed at the mtAnalysis module move the
                                // grid focus.
                                if (data != null && data.Info is FocusMsrmntInfo && (data.Info as FocusMsrmntInfo).ModuleType == Activatar.lncModules.mtAnalysis) FocusRow(data);
                                break;
                            }
                    }
                }
            }

            // Returns true regardless of whether a message matched.
            return true;
        }

        #endregion

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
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
            DevExpress.XtraGrid.GridLevelNode gridLevelNode1 = new DevExpress.XtraGrid.GridLevelNode();
            this.gcDescr = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcId = new DevExpress.XtraGrid.Columns.GridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.xgvMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgcMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sccMainGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sccMainGrid.Panel1)).BeginInit();
            this.sccMainGrid.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sccMainGrid.Panel2)).BeginInit();
            this.sccMainGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bmMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppMain)).BeginInit();
            this.SuspendLayout();
            // 
            // xgvMain
            // 
            this.xgvMain.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcDescr,
            this.gcId});
            // 
            // xgcMain
            // 
            gridLevelNode1.RelationName = "Level1";
            this.xgcMain.LevelTree.Nodes.AddRange(new DevExpress.XtraGrid.GridLevelNode[] {
            gridLevelNode1});
            this.xgcMain.Size = new System.Drawing.Size(336, 430);
            // 
            // sccMainGrid
            // 
            this.sccMainGrid.Location = new System.Drawing.Point(0, 20);
            this.sccMainGrid.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Panel1;
            this.sccMainGrid.Size = new System.Drawing.Size(336, 430);
            // 
            // bar1
            // 
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawBorder = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.RotateWhenVertical = false;
            this.bar1.OptionsBar.UseWholeRow = true;
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // gcDescr
            // 
            this.gcDescr.Caption = "Descr";
            this.gcDescr.FieldName = "Descr";
            this.gcDescr.Name = "gcDescr";
            this.gcDescr.Visible = true;
            this.gcDescr.VisibleIndex = 0;
            // 
            // gcId
            // 
            this.gcId.Caption = "Id";
            this.gcId.FieldName = "Id";
            this.gcId.Name = "gcId";
            this.gcId.OptionsColumn.ShowInCustomizationForm = false;
            this.gcId.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // IfcMsrmntsGridCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "IfcMsrmntsGridCtrl";
            ((System.ComponentModel.ISupportInitialize)(this.xgvMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgcMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sccMainGrid.Panel1)).EndInit();
            this.sccMainGrid.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sccMainGrid.Panel2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sccMainGrid)).EndInit();
            this.sccMainGrid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bmMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppMain)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Shows the measurement description, and is the only column visible by default.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn gcDescr;
        /// <summary>
        /// Holds each row's measurement Id. SetupGrid hides it and the customization form omits it,
        /// but CurMsrmntId and every LocateByValue call read it.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn gcId;
    }
}
