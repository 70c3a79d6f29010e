/*
 * Shows a project's work-breakdown and measurement items as a DevExpress tree, built from a flat
 * list linked by Id and ParentId with Guid.Empty as the root value. SetupTree attaches the event
 * handlers once and hides the bookkeeping columns. SetupImages loads three icons, and SetNodeImage
 * picks among them by node type. UpdateTree rebinds and sorts the data whenever a RefreshViews
 * notification for this project carries the IFC WBS flag. The one Open command, in both the Tools
 * bar and the popup, sends the focused node's drawing Guid to the IFC model opener.
 */
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;
using bririzoMsrmntsIfc;
using bririzoMsrmntsBaseUI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using bririzoLib;
using ILVSLib;
using ILStandardLIB;

namespace sysaRix
{
    public class IfcWbsMsrmntsTreeCtrl : IfcBaseTreeCtrl
    {

        /// <summary>
        /// Each column binds to the data field of the same name. Id, ParentId, Pos, NodeType and
        /// DrngId are hidden in SetupTree, but the code still reads NodeType and DrngId from them
        /// through GetValue.
        /// </summary>
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcId;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcParentId;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcDescr;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcUnit;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcPos;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcNodeType;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcDrngId;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcValue;

        public override Guid NtfctnClientId
        {
            // A new Guid is built from the same literal on every call, so every instance reports
            // the same client id.
            get { return new System.Guid("{56DF7633-2694-4381-B102-B7930C93EC6B}"); }
        }

        protected override string CtrlAuxName
        {
            // The auxiliary name is the shared prefix followed by the enum member's name.
            get { return ILStandardLIB.ilStandardLIB.CtrlAuxNamePrefix + ProjectPanel.IfcWbsMsrmntsTree.ToString(); }
        }

        protected override string LayoutVersion
        {
            get { return "C4A2A863-DB38-477E-929F-ED33C6A62197"; }
        }

        /// <summary>
        /// These stay at -1 until SetupImages runs. IndexOfKey also returns -1 when a key is
        /// missing from the image list.
        /// </summary>
        private int m_GroupImageId = -1;
        private int m_WbsImageId = -1;
        private int m_MeasurementImageId = -1;

        /// <summary>
        /// Guards SetupTree so that repeated calls do not attach the handlers again, which would
        /// make each event fire more than once.
        /// </summary>
        private bool m_EventRegistered = false;


        private System.ComponentModel.IContainer components = null;

        public IfcWbsMsrmntsTreeCtrl()
        {
            InitializeComponent();
        }

        public IfcWbsMsrmntsTreeCtrl(IProjectUI projUI)
            : base(projUI)
        {
            InitializeComponent();
        }

        public override void AddButtons()
        {
            // Id 1 ties this button to case 1 in bb_ItemClick and to the ButtonLink(1, false)
            // entry below.
            ILVSLib.BarButton.AddToBarManager(bmMain, new BarButton[]{
                new bririzoLib.BarButtonBririzo(){Id = 1,Item=BarMngrItem.Open,Category=BarMngrCateg.File.ToString()},
            },new DevExpress.XtraBars.ItemClickEventHandler(bb_ItemClick));

            // Add Links
            System.Collections.Generic.List<ILVSLib.ButtonLink> barButtons = new System.Collections.Generic.List<ButtonLink>(
                new ButtonLink[]{
                    new ButtonLink(1,false),
                }
            );

            // The same link list goes to both the Tools bar and the popup menu, so the Open
            // command appears in both places.
            ILVSLib.ButtonLink.AddToBar(bmMain.Bars["Tools"], barButtons, null);
            ILVSLib.ButtonLink.AddToPopup(ppMain, barButtons);
        }

        private void bb_ItemClick(object sender, ItemClickEventArgs e)
        {
            switch (e.Item.Id)
            {
                case 1:
                    OpenIfc();
                    break;
            }
        }

        private void OpenIfc()
        {

            // Opening is skipped entirely while the project UI reports a drawing in progress.
            if (ProjUI.IsDrawing) return;


            TreeListNode node = tlMain.FocusedNode;
            if (node == null) return;

            if (m_ActiveModule == null) return;


            int nodeType = node.GetValue(tlcNodeType).ToInt(-1);

            // Only measurement nodes carry a drawing id; any other node type passes
            // Guid.Empty. The DrngId value must parse as a Guid, or the constructor throws a
            // FormatException.
            Guid sheetGuid = (nodeType == (int)TreeNodeType.Measurement) ? new Guid(node.GetValue(tlcDrngId).ToString()) : Guid.Empty;

            // For a group or WBS node the call receives Guid.Empty rather than a drawing id.
            MsrmntsIfcUIIntfc.IfcOpenModel(Proj, sheetGuid);
        }

        protected override void SetupTree()
        {
            base.SetupTree();

            // These names must match the data source's property names. With RootValue set to
            // Guid.Empty, rows whose ParentId is Guid.Empty become top-level nodes.
            tlMain.KeyFieldName = "Id";
            tlMain.ParentFieldName = "ParentId";
            tlMain.RootValue = System.Guid.Empty;

            if (!m_EventRegistered)
            {
                tlMain.MouseDown += new MouseEventHandler(TreeList_MouseDown);
                tlMain.DoubleClick += new EventHandler(tlMain_DoubleClick);
                tlMain.GetSelectImage += new GetSelectImageEventHandler(tlMain_GetSelectImage);
                m_EventRegistered = true;
            }

            // Select multiple nodes with ctr / shift keys
            tlMain.OptionsSelection.MultiSelect = true;

            TreeListColumn[] cols = new DevExpress.XtraTreeList.Columns.TreeListColumn[]{
                tlcId,
                tlcPos,
                tlcNodeType,
                tlcParentId,
                tlcDrngId
            };
            // Hiding a column only removes it from view; its values stay bound to each node.
            foreach (DevExpress.XtraTreeList.Columns.TreeListColumn col in cols) ilLIB.SetColumnVisibility(col, false);
        }

        protected override void SetupImages()
        {
            ImageList ilst = bmMain.Images as ImageList;
            // The keys are separated by semicolons, and the lookups below use the same three
            // strings.
            ilStandardLIB.RsrcMngr.LoadImages(ilst, "MeasurementItem_16;WorkItem_16;GroupItem_16");
            m_GroupImageId = ilst.Images.IndexOfKey("GroupItem_16");
            m_WbsImageId = ilst.Images.IndexOfKey("WorkItem_16");
            m_MeasurementImageId = ilst.Images.IndexOfKey("MeasurementItem_16");
        }

        /// <summary>
        /// Group, WBS item and measurement nodes match the icon keys loaded in SetupImages; any
        /// other type leaves the image index as it is.
        /// </summary>
        protected override void SetNodeImage(GetSelectImageEventArgs e)
        {
            if (e.Node != null)
            {
                int nodeType = e.Node.GetValue(tlcNodeType).ToInt(-1);
                switch (nodeType)
                {
                    case (int)TreeNodeType.Group:
                    {
                        e.NodeImageIndex = m_GroupImageId;
                        break;
                    }
                    case (int)TreeNodeType.WbsItem:
                    {
                        e.NodeImageIndex = m_WbsImageId;
                        break;
                    }
                    case (int)TreeNodeType.Measurement:
                    {
                        e.NodeImageIndex = m_MeasurementImageId;
                        break;
                    }
                        
                }
            }
        }

        private void tlMain_DoubleClick(object sender, EventArgs e)
        {
        }

        protected override void UpdateTree(bool focusToTop)
        {
            // A call that arrives while a load is already running returns at once. The counter is
            // raised inside try and lowered in finally, so an exception cannot leave it raised.
            if (m_Loading > 0) return;

            base.UpdateTree(focusToTop);

            try
            {
                m_Loading++;
                tlMain.BeginUpdate();

                // Detaching the old source before ClearNodes ensures that nothing from the
                // previous binding remains when the new list is assigned.
                ilUIUtils.AssignDataSource(tlMain, null);

                tlMain.ClearNodes();

                tlMain.KeyFieldName = "Id";
                tlMain.ParentFieldName = "ParentId";
                tlMain.RootValue = Guid.Empty;


                // fill data
                ilUIUtils.AssignDataSource(tlMain, MsrmntsIfcIntfc.WbsMsrmntsIfcTree(Proj).WbsMsrmntsTreeNodes);
                // Siblings are ordered by their Pos value, ascending.
                tlcPos.SortOrder = SortOrder.Ascending;

                // ForceInitialize builds the nodes right away, so ExpandAll has nodes to expand
                // before EndUpdate repaints the tree.
                tlMain.ForceInitialize();
                tlMain.ExpandAll();

                tlMain.EndUpdate();

                TreeListSorted = false;

                GoToFirstNode();

                tlMain.OptionsSelection.InvertSelection = false;
            }
            catch
            {
                // A failed load still ends the update, so the tree does not stay in update mode.
                tlMain.EndUpdate();
                throw;
            }
            finally
            {
                m_Loading--;
            }
        }

        /********************************* Notification handling ****************************************/
        public override bool HandleNotification(INotificationMessage message)
        {
            base.HandleNotification(message);

            if (message is ProjectViewNotificationMessage)
            {
                ProjectViewNotificationMessage pvnMessage = message as ProjectViewNotificationMessage;

                // Notifications that belong to other projects are ignored.
                if (pvnMessage.ProjId == this.Proj.ProjGID)
                {
                    switch (pvnMessage.Code)
                    {
                        case ProjectViewNotificationCode.RefreshViews:
                        {
                            pncRefreshViewsInfo rvi = pvnMessage.Data as pncRefreshViewsInfo;

                            if (rvi != null)
                            {
                                // The tree is rebuilt only when the refresh info is present and
                                // flags the IFC WBS view. The true argument asks for focus at the
                                // top.
                                if (rvi.IsIfcWbs)
                                    UpdateTree(true);
                            }
                            break;
                        }
                        case ProjectViewNotificationCode.SelectednodeChanged:
                        {
                            break;
                        }
                    }
                }
            }
            // True is returned for every message, whether or not it was handled.
            return true;
        }

        protected override bool HandleDelete()
        {
            if (GetButton(BarMngrItem.Properties).Enabled)
            {
            }
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit dispose, not when the object is
            // finalized.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every column starts visible here, in the order Id, ParentId, Descr, Value, Unit, Pos,
        /// NodeType, DrngId, which comes from VisibleIndex rather than from the AddRange order.
        /// SetupTree later hides five of them, leaving Descr, Value and Unit on screen.
        /// </summary>
        private void InitializeComponent()
        {
            this.tlcId = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcParentId = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcDescr = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcUnit = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcPos = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcNodeType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcDrngId = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcValue = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            ((System.ComponentModel.ISupportInitialize)(this.sccMainTree)).BeginInit();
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
            this.sccMainTree.Location = new System.Drawing.Point(0, 29);
            this.sccMainTree.Size = new System.Drawing.Size(318, 472);
            this.sccMainTree.SplitterPosition = 331;
            // 
            // tlMain
            // 
            this.tlMain.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlcId,
            this.tlcParentId,
            this.tlcDescr,
            this.tlcValue,
            this.tlcUnit,
            this.tlcPos,
            this.tlcNodeType,
            this.tlcDrngId});
            this.tlMain.Size = new System.Drawing.Size(318, 331);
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
            // tlcId
            // 
            this.tlcId.Caption = "Id";
            this.tlcId.FieldName = "Id";
            this.tlcId.Name = "tlcId";
            this.tlcId.Visible = true;
            this.tlcId.VisibleIndex = 0;
            // 
            // tlcParentId
            // 
            this.tlcParentId.Caption = "ParentId";
            this.tlcParentId.FieldName = "ParentId";
            this.tlcParentId.Name = "tlcParentId";
            this.tlcParentId.Visible = true;
            this.tlcParentId.VisibleIndex = 1;
            // 
            // tlcDescr
            // 
            this.tlcDescr.Caption = "Descr";
            this.tlcDescr.FieldName = "Descr";
            this.tlcDescr.Name = "tlcDescr";
            this.tlcDescr.Visible = true;
            this.tlcDescr.VisibleIndex = 2;
            // 
            // tlcUnit
            // 
            this.tlcUnit.Caption = "Unit";
            this.tlcUnit.FieldName = "Unit";
            this.tlcUnit.Name = "tlcUnit";
            this.tlcUnit.Visible = true;
            this.tlcUnit.VisibleIndex = 4;
            // 
            // tlcPos
            // 
            this.tlcPos.Caption = "Pos";
            this.tlcPos.FieldName = "Pos";
            this.tlcPos.Name = "tlcPos";
            this.tlcPos.Visible = true;
            this.tlcPos.VisibleIndex = 5;
            // 
            // tlcNodeType
            // 
            this.tlcNodeType.Caption = "NodeType";
            this.tlcNodeType.FieldName = "NodeType";
            this.tlcNodeType.Name = "tlcNodeType";
            this.tlcNodeType.Visible = true;
            this.tlcNodeType.VisibleIndex = 6;
            // 
            // tlcDrngId
            // 
            this.tlcDrngId.Caption = "DrngId";
            this.tlcDrngId.FieldName = "DrngId";
            this.tlcDrngId.Name = "tlcDrngId";
            this.tlcDrngId.Visible = true;
            this.tlcDrngId.VisibleIndex = 7;
            // 
            // tlcValue
            // 
            this.tlcValue.Caption = "Value";
            this.tlcValue.FieldName = "Value";
            this.tlcValue.Name = "tlcValue";
            this.tlcValue.Visible = true;
            this.tlcValue.VisibleIndex = 3;
            // 
            // IfcWbsMsrmntsTreeCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "IfcWbsMsrmntsTreeCtrl";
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
    }
}
