/*
 * Shows a project's models and their measurements in a tree and lets the user open a model and
 * add, edit or delete measurements from toolbar and popup buttons. UpdateTree binds the project's
 * node list as a flat source whose Id and ParentId fields build the hierarchy, and it sorts that
 * list by Pos. The hidden NodeType, Id and ParentId columns of the focused node decide what each
 * action does. Before a measurement form opens, GoToSheet or HandleTreeClick opens the model that
 * owns the node. A RefreshViews notification for the same project that carries the IsIfcMsrmnts
 * flag reloads the tree, and m_Loading blocks nested reloads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using DevExpress.XtraBars;

using DevExpress.XtraTreeList;

using ILVSLib;
using ILStandardLIB;

using bririzoLib;

using bririzoMsrmntsIfc;

namespace sysaRix
{
    public class IfcMsrmntsTreeCtrl : IfcBaseTreeCtrl
    {
        

        #region Treelist columns

        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcDescr;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcUnit;
        /// <summary>
        /// Id, ParentId, Pos and NodeType are hidden in SetupTree, but their values are still read
        /// from the focused node to choose the model and measurement that actions use.
        /// </summary>
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcId;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcParentId;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcPos;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcNodeType;

        #endregion Treelist columns

        #region Notification Client Id

        /// <summary>
        /// Builds a new Guid from the same constant on every call, so this control always reports
        /// one fixed client id.
        /// </summary>
        public override Guid NtfctnClientId
        {
            get { return new Guid("{878C4AB0-A088-4A46-A4D4-5254A39169FF}"); }
        }

        #endregion Notification Client Id

        #region Ctrl Persistance

        /// <summary>
        /// The persistence name is the shared prefix followed by the panel's enum name.
        /// </summary>
        protected override string CtrlAuxName
        { get { return ilStandardLIB.CtrlAuxNamePrefix + ProjectPanel.Ifc_Msrmnts_Tree.ToString(); } }

        protected override string LayoutVersion { get { return "3CA9CDB3-965C-48C5-86C0-75562390C498"; } }

        #endregion Ctrl Persistance

        #region Members

        


        /// <summary>
        /// The 'as' cast yields null whenever the active document control does not implement
        /// IIfcDocCtrl.
        /// </summary>
        public IIfcDocCtrl CurDocCtrl { get { return ProjUI.ActiveDocumentCtrl as IIfcDocCtrl; } }

        /// <summary>
        /// Resolved from Proj on every access rather than cached, so it follows the project's
        /// current model.
        /// </summary>
        IfcModel m_IfcModel { get { return MsrmntsIfcIntfc.IfcModel(Proj); } }

        /// <summary>
        /// Stays -1 until SetupImages runs, and IndexOfKey also returns -1 when a key is absent.
        /// </summary>
        private int m_DrawingImageId = -1;

        private int m_MeasurementImageId = -1;
        /// <summary>
        /// Prevents SetupTree from subscribing the tree event handlers a second time when it runs
        /// again.
        /// </summary>
        private bool m_EventRegistered = false;



        #endregion Members

        public IfcMsrmntsTreeCtrl()
        {
            InitializeComponent();
        }

        public IfcMsrmntsTreeCtrl(IProjectUI projUI) : base(projUI)
        {
            InitializeComponent();
        }

        #region Ctrl Implementation

        /// <summary>
        /// The four buttons are registered once with bmMain under one click handler, then linked to
        /// both the "Tools" bar and the popup menu, so both routes end in bb_ItemClick.
        /// </summary>
        public override void AddButtons()
        {
            BarButton[] buttons = new BarButton[] {new BarButtonBririzo{Id = (int)BarButtonId.TreeDelegate, Item = BarMngrItem.TreeDelegate},
                                                   new BarButtonBririzo{Id = (int)BarButtonId.TreeEdit, Item = BarMngrItem.TreeEdit,
                                                                    Category = BarMngrCateg.TreeView.ToString()},
                                                   new BarButtonBririzo{Id = (int)BarButtonId.TreeAdd, Item = BarMngrItem.TreeAdd,
                                                                    Category = BarMngrCateg.TreeEdit.ToString()},
                                                   new BarButtonBririzo{Id = (int)BarButtonId.TreeDelete, Item = BarMngrItem.TreeDelete,
                                                                    Category = BarMngrCateg.TreeView.ToString()}};

            BarButton.AddToBarManager(bmMain, buttons, new ItemClickEventHandler(bb_ItemClick));

            List<ButtonLink> links = new List<ButtonLink>();
            links.Add(new ButtonLink((int)BarButtonId.TreeDelegate, false));
            links.Add(new ButtonLink((int)BarButtonId.TreeEdit, false));
            links.Add(new ButtonLink((int)BarButtonId.TreeAdd, false));
            links.Add(new ButtonLink((int)BarButtonId.TreeDelete, false));
            ButtonLink.AddToBar(bmMain.Bars["Tools"], links, null);
            ButtonLink.AddToPopup(ppMain, links);
        }

        private void bb_ItemClick(object sender, ItemClickEventArgs e)
        {
            switch (e.Item.Id)
            {
                case (int)BarButtonId.TreeDelegate:
                    {
                        SelectModel();
                        break;
                    }
                // Edit and Delete act on CurMsrmntId, which is Guid.Empty unless a measurement
                // node has focus, and both methods do nothing for Guid.Empty.
                case (int)BarButtonId.TreeEdit:
                    {
                        EditMsrmnt(CurMsrmntId());
                        break;
                    }
                case (int)BarButtonId.TreeAdd:
                    {
                        AddMsrmnt();
                        break;
                    }
                case (int)BarButtonId.TreeDelete:
                    {
                        DeleteMsrmnt(CurMsrmntId());
                        break;
                    }
                default: break;
            }
        }

        /// <summary>
        /// Closes any open measurement form before the model selection runs; an empty Guid from the
        /// selection opens nothing.
        /// </summary>
        private void SelectModel()
        {
            IfcMsrmntFrm.CloseIfcMsrmntFrm();
            Guid modelId = bririzoDrawings.IfcDrawingsFrm.SelectModel(Proj);
            if (modelId != Guid.Empty) MsrmntsIfcUIIntfc.IfcOpenModel(Proj, modelId);
        }

        private Guid CurMsrmntId()
        {
            // ToInt falls back to -1, so a missing or non-numeric NodeType never matches
            // Measurement and yields Guid.Empty.
            if ((tlMain.FocusedNode != null) &&
                (ilLIB.ToInt(tlMain.FocusedNode.GetValue(tlcNodeType), -1) == (int)TreeNodeType.Measurement))
                return new Guid(tlMain.FocusedNode.GetValue(tlcId).ToString());
            else
                return Guid.Empty;
        }

        /// <summary>
        /// Returns false while drawing, with no focused node or with no active module. Otherwise it
        /// opens the model that owns the focused node and returns true whatever the open call
        /// reports. A Model node uses its own Id; any other node uses its ParentId. For example, a
        /// measurement whose ParentId is P opens model P.
        /// </summary>
        private bool GoToSheet()
        {
            if (ProjUI.IsDrawing) return false;

            DevExpress.XtraTreeList.Nodes.TreeListNode tlNode = tlMain.FocusedNode;

            if (tlNode == null) return false;
            if (m_ActiveModule == null) return false;

            int nodeType = ilLIB.ToInt(tlNode.GetValue(tlcNodeType), -1);
            string strModelId = nodeType == (int)TreeNodeType.Model ? tlNode.GetValue(tlcId).ToString() : tlNode.GetValue(tlcParentId).ToString();
            MsrmntsIfcUIIntfc.IfcOpenModel(Proj, new Guid(strModelId));

            return true;
        }


        private void AddMsrmnt()
        {

            if (!GoToSheet()) return;

            // Guid.Empty as the measurement id asks the form for a new measurement in the current
            // model.
            IfcMsrmntFrm.OpenIfcMsrmntFrm(Proj, m_IfcModel, Guid.Empty);
        }

        private void EditMsrmnt(Guid msrmntId)
        {
            if (msrmntId != Guid.Empty)
            {
                

                if (!GoToSheet()) return;

                IfcMsrmntFrm.OpenIfcMsrmntFrm(Proj, m_IfcModel, msrmntId);
            }
        }

        /// <summary>
        /// A "No" answer to the confirmation stops the delete. Otherwise the measurement is loaded
        /// by id within the current model and deleted; this method does not reload the tree itself.
        /// </summary>
        private void DeleteMsrmnt(Guid msrmntId)
        {

            if (msrmntId != Guid.Empty)
            {
                if (DevExpress.XtraEditors.XtraMessageBox.Show(ilStandardLIB.RsrcMngr.GetStrRsrc("DeleteMeasurement"),
                                                        ilStandardLIB.RsrcMngr.GetStrRsrc("ConfirmDelete"),
                                                        MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                                                        == DialogResult.No) return;

                IfcMsrmnt msrmnt = IfcMsrmnt.Load(Guid.Empty, Proj, m_IfcModel, msrmntId);
                msrmnt.Delete();
            }

        }

        #region Tree

        protected override void SetupTree()
        {
            base.SetupTree();

            // With RootValue Guid.Empty, rows whose ParentId is empty become top-level nodes and
            // the rest hang under the row whose Id matches.
            tlMain.KeyFieldName = "Id";
            tlMain.ParentFieldName = "ParentId";
            tlMain.RootValue = Guid.Empty;

            if (!m_EventRegistered)
            {
                tlMain.MouseDown += new MouseEventHandler(TreeList_MouseDown);
                tlMain.DoubleClick += new System.EventHandler(tlMain_DoubleClick);
                tlMain.GetSelectImage += new DevExpress.XtraTreeList.GetSelectImageEventHandler(tlMain_GetSelectImage);
                tlMain.AfterFocusNode += new DevExpress.XtraTreeList.NodeEventHandler(tlMain_AfterFocusNode);
                
                m_EventRegistered = true;
            }

            // Multi-select is enabled, but the actions only ever use the single focused node.
            tlMain.OptionsSelection.MultiSelect = true;

            DevExpress.XtraTreeList.Columns.TreeListColumn[] cols = new DevExpress.XtraTreeList.Columns.TreeListColumn[] { tlcId, tlcPos, tlcNodeType, tlcParentId };
            foreach (DevExpress.XtraTreeList.Columns.TreeListColumn col in cols)
                ilLIB.SetColumnVisibility(col, false);

            
        }

        /// <summary>
        /// Acts only when the measurement form is already open and focus moves to a measurement
        /// node. It then opens that node's model and reloads the form with the measurement, so the
        /// form follows the tree's focus.
        /// </summary>
        void tlMain_AfterFocusNode(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
        {
            DevExpress.XtraTreeList.Nodes.TreeListNode tlNode = tlMain.FocusedNode;

            if (tlNode == null) return;

            if ((ilLIB.ToInt(tlNode.GetValue(tlcNodeType), -1) == (int)TreeNodeType.Measurement)
                    && IfcMsrmntFrm.IsOpen)

            {
                HandleTreeClick();

                IfcMsrmntFrm.OpenIfcMsrmntFrm(Proj, m_IfcModel,
                                                new Guid(tlNode.GetValue(tlcId).ToString()));
            }
        }

        protected override void SetupImages()
        {
            ImageList images = bmMain.Images as ImageList;
            // Four images are loaded by key, but only the drawing and measurement indices are kept
            // for node icons.
            ilStandardLIB.RsrcMngr.LoadImages(images, "FolderDrawing_16;MeasurementItem_16;SheetNode_16;DrawingNode_16");
            m_DrawingImageId = images.Images.IndexOfKey("DrawingNode_16");
            m_MeasurementImageId = images.Images.IndexOfKey("MeasurementItem_16");
        }

        /// <summary>
        /// Model nodes get the drawing icon and measurement nodes the measurement icon; any other
        /// node type keeps the default image.
        /// </summary>
        protected override void SetNodeImage(DevExpress.XtraTreeList.GetSelectImageEventArgs e)
        {
            if (e.Node != null)
                switch (ilLIB.ToInt(e.Node.GetValue(tlcNodeType), -1))
                {
                    case (int)TreeNodeType.Model:
                        {
                            e.NodeImageIndex = m_DrawingImageId;
                            break;
                        }
                    case (int)TreeNodeType.Measurement:
                        {
                            e.NodeImageIndex = m_MeasurementImageId;
                            break;
                        }
                    default: break;
                }


        }

        /// <summary>
        /// Resolves the model the same way GoToSheet does, but shows a wait cursor during the open
        /// call. It returns false only for the early exits; once the open call is reached it
        /// returns true whatever the result.
        /// </summary>
        private bool HandleTreeClick()
        {
            if (ProjUI.IsDrawing) return false;
            if (m_ActiveModule == null) return false;

            DevExpress.XtraTreeList.Nodes.TreeListNode tlNode = tlMain.FocusedNode;

            if (tlNode == null) return false;

            int nodeType = ilLIB.ToInt(tlNode.GetValue(tlcNodeType), -1);
            // The previous cursor is saved so the finally block restores it even if opening the
            // model throws.
            Cursor curCursor = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // m_CurFocusedNode holds the node only while the model opens and is cleared in the
                // finally block.
                m_CurFocusedNode = tlNode;

                string strModelId = nodeType == (int)TreeNodeType.Model ? tlNode.GetValue(tlcId).ToString() : tlNode.GetValue(tlcParentId).ToString();

                OpeningSheetResult openRes = MsrmntsIfcUIIntfc.IfcOpenModel(Proj, new Guid(strModelId));
                if (openRes == OpeningSheetResult.E_OK) return true;
            }
            finally
            {
                m_CurFocusedNode = null;
                Cursor.Current = curCursor;
            }

            
            return true;

        }

        void tlMain_DoubleClick(object sender, System.EventArgs e)
        {
            HandleTreeClick();
        }

        protected override void UpdateTree(bool focusToTop)
        {
            // A reload that starts while another is in progress returns at once, so events raised
            // while rebinding cannot start a nested reload.
            if (m_Loading > 0)
                return;

            base.UpdateTree(focusToTop);



            try
            {

                m_Loading++;
                tlMain.BeginUpdate();
                // The data source is detached and the nodes cleared before rebinding, so no nodes
                // from the previous source remain.
                tlMain.AssignDataSource(null);
                tlMain.ClearNodes();


                // The key and parent mappings are set again after detaching, before the new node
                // list is bound.
                tlMain.KeyFieldName = "Id";
                tlMain.ParentFieldName = "ParentId";
                tlMain.RootValue = Guid.Empty;

                
                
                tlMain.AssignDataSource(MsrmntsIfcIntfc.MsrmntsIfcTree(Proj).MsrmntsTreeNodes);

                // Sorting by the hidden Pos column orders siblings by position rather than by
                // description.
                tlcPos.SortOrder = System.Windows.Forms.SortOrder.Ascending;
                tlMain.ForceInitialize();
                tlMain.ExpandAll();
                tlMain.EndUpdate();
                TreeListSorted = false;
                // m_Loading is still raised here, so any UpdateTree call triggered by moving focus
                // is skipped.
                GoToFirstNode();
                tlMain.OptionsSelection.InvertSelection = false;
            }
            catch
            {
                // A failed load still ends the update, so the tree does not stay in update mode.
                tlMain.EndUpdate();
                // The bare throw rethrows the original exception, and the finally block still
                // lowers m_Loading.
                throw;
            }
            finally { m_Loading--; }
        }

        /// <summary>
        /// The base handler always runs first. The tree reloads only for a project view message
        /// that belongs to this project, has the RefreshViews code and carries info with
        /// IsIfcMsrmnts set. The method returns true for every message.
        /// </summary>
        public override bool HandleNotification(INotificationMessage message)
        {
            base.HandleNotification(message);

            if (message is ProjectViewNotificationMessage)
            {
                ProjectViewNotificationMessage pvnMessage = message as ProjectViewNotificationMessage;
                if (pvnMessage.ProjId == Proj.ProjGID)
                {
                    switch (pvnMessage.Code)
                    {
                        case ProjectViewNotificationCode.RefreshViews:
                            {
                                pncRefreshViewsInfo refreshInfo = pvnMessage.Data as pncRefreshViewsInfo;
                                if ((refreshInfo != null) && refreshInfo.IsIfcMsrmnts) UpdateTree(true);
                                break;
                            }
                        default: break;
                    }
                }
            }

            return true;
        }

        #endregion Tree

        #region Delete/Insert

        /// <summary>
        /// The delete key path follows the Delete button's enabled state and reports the request as
        /// handled either way.
        /// </summary>
        protected override bool HandleDelete()
        {
            if (GetButton(BarMngrItem.TreeDelete).Enabled)
            {
                DeleteMsrmnt(CurMsrmntId());
            }
            return true;
        }

        #endregion Delete/Insert

        #endregion Ctrl Implementation

        #region Component Designer generated code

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
            // The designer container is disposed only on an explicit dispose and when it exists;
            // base disposal runs in both cases.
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
            this.tlcDescr = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcUnit = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcId = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcParentId = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcPos = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcNodeType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            ((System.ComponentModel.ISupportInitialize)(this.sccMainTree)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sccMainTree.Panel1)).BeginInit();
            this.sccMainTree.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sccMainTree.Panel2)).BeginInit();
            this.sccMainTree.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tlMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riVisible)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bmMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppMain)).BeginInit();
            this.SuspendLayout();
            // 
            // sccMainTree
            // 
            this.sccMainTree.Location = new System.Drawing.Point(0, 20);
            this.sccMainTree.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Panel1;
            this.sccMainTree.Size = new System.Drawing.Size(335, 492);
            this.sccMainTree.SplitterPosition = 339;
            // 
            // tlMain
            // 
            this.tlMain.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlcDescr,
            this.tlcUnit,
            this.tlcId,
            this.tlcParentId,
            this.tlcPos,
            this.tlcNodeType});
            this.tlMain.Size = new System.Drawing.Size(335, 492);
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
            // tlcDescr
            // 
            this.tlcDescr.Caption = "Descr";
            this.tlcDescr.FieldName = "Descr";
            this.tlcDescr.Name = "tlcDescr";
            this.tlcDescr.Visible = true;
            this.tlcDescr.VisibleIndex = 0;
            // 
            // tlcUnit
            // 
            this.tlcUnit.Caption = "Unit";
            this.tlcUnit.FieldName = "Unit";
            this.tlcUnit.Name = "tlcUnit";
            this.tlcUnit.Visible = true;
            this.tlcUnit.VisibleIndex = 1;
            // 
            // tlcId
            // 
            this.tlcId.Caption = "Id";
            this.tlcId.FieldName = "Id";
            this.tlcId.Name = "tlcId";
            this.tlcId.Visible = true;
            this.tlcId.VisibleIndex = 2;
            // 
            // tlcParentId
            // 
            this.tlcParentId.Caption = "ParentId";
            this.tlcParentId.FieldName = "ParentId";
            this.tlcParentId.Name = "tlcParentId";
            this.tlcParentId.Visible = true;
            this.tlcParentId.VisibleIndex = 3;
            // 
            // tlcPos
            // 
            this.tlcPos.Caption = "Pos";
            this.tlcPos.FieldName = "Pos";
            this.tlcPos.Name = "tlcPos";
            this.tlcPos.Visible = true;
            this.tlcPos.VisibleIndex = 4;
            // 
            // tlcNodeType
            // 
            this.tlcNodeType.Caption = "NodeType";
            this.tlcNodeType.FieldName = "NodeType";
            this.tlcNodeType.Name = "tlcNodeType";
            this.tlcNodeType.Visible = true;
            this.tlcNodeType.VisibleIndex = 5;
            // 
            // IfcMsrmntsTreeCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "IfcMsrmntsTreeCtrl";
            this.Size = new System.Drawing.Size(335, 512);
            ((System.ComponentModel.ISupportInitialize)(this.sccMainTree.Panel1)).EndInit();
            this.sccMainTree.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sccMainTree.Panel2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sccMainTree)).EndInit();
            this.sccMainTree.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tlMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riVisible)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bmMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppMain)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion

    }
}
