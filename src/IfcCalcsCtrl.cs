/*
 * Edits the list of calculation rows of one IFC measurement in a DevExpress grid with three
 * columns: expression, value and WBS item. UpdateMsrmnt must run before the grid is useful. It
 * passes the measurement to an embedded IfcExpressionCtrl, fills the expression combo from that
 * control's properties and then binds the measurement's Calcs as the data source. Expressions are
 * edited in a popup that takes the focused cell's text before opening and writes the result back
 * on close. WBS items are chosen through the project mediator and shown as "parent.item"
 * descriptions. Notifications about a type update of the bound measurement refresh the expression
 * choices.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using ILVSLib;
using bririzoLib;
using bririzoMsrmntsBaseUI;
using bririzoMsrmntsIfc;

using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using bririzoMediatorLib;

namespace sysaRix
{
    public class IfcCalcsCtrl : ilUserControl, INotificationClient
    {
        /// <summary>
        /// Bound measurement; stays null until UpdateMsrmnt, and the WBS handlers and SetProperties
        /// read it.
        /// </summary>
        IfcMsrmnt m_Msrmnt;
        /// <summary>
        /// Popup editor hosted in ppccExpression; it supplies the combo items and the edited
        /// expression text.
        /// </summary>
        IfcExpressionCtrl m_ExpressionCtrl;

        IProjectDomainExt m_Proj;
        #region INotificationClient Members

        /// <summary>
        /// Returns the empty Guid, so this client has no identity of its own; it is grouped only by
        /// project.
        /// </summary>
        public Guid NtfctnClientId
        {
            get { return Guid.Empty; }
        }

        public Guid NtfctnGroupId
        {
            // Reads m_Proj, so it is only valid once the constructor has assigned the project.
            get { return m_Proj.ProjGID; }
        }

        public NotificationClientClass NtfctnClass
        {
            get { return NotificationClientClass.NCC_ProjectCtrlComponent; }
        }

        #endregion

        private DevExpress.XtraGrid.GridControl xgcCalcs;
        private DevExpress.XtraGrid.Views.Grid.GridView xgvCalcs;
        private DevExpress.XtraGrid.Columns.GridColumn gcExpression;
        private DevExpress.XtraGrid.Columns.GridColumn gcValue;
        private DevExpress.XtraGrid.Columns.GridColumn gcWBSItem;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit riWBSItem;
        private DevExpress.XtraBars.BarManager bmCalcs;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        /// <summary>
        /// Created in Init rather than in the designer code, and added to this control's Controls
        /// so BeforeDestruction can reach it.
        /// </summary>
        DevExpress.XtraBars.PopupControlContainer ppccExpression = null;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox riExpression;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        public IfcCalcsCtrl(IProjectDomainExt proj)
        {
            InitializeComponent();
            // m_Proj is assigned before registering, since NtfctnGroupId and Init both read it.
            m_Proj = proj;
            AddToNotificationClients();
            Init();
        }

        void Init()
        {
            // Stamps a fixed version string on saved grid layouts, so layouts saved under another
            // version string are treated as different.
            xgcCalcs.MainView.OptionsLayout.LayoutVersion = "FFB7BCC0-5A44-41D0-A941-3F45BDD7EED0";
            
            xgcCalcs.UseEmbeddedNavigator = true;
            xgcCalcs.EmbeddedNavigator.Visible = true;

            ppccExpression = new DevExpress.XtraBars.PopupControlContainer();
            ppccExpression.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            ppccExpression.Manager = bmCalcs;
            ppccExpression.Name = "ppccExpression";
            ppccExpression.Size = new System.Drawing.Size(200, 100);
            ppccExpression.TabIndex = 1;
            ppccExpression.Visible = false;

            ppccExpression.CloseUp += new EventHandler(ppccExpression_CloseUp);
            ppccExpression.BeforePopup += new System.ComponentModel.CancelEventHandler(ppccExpression_BeforePopup);
            
            // The popup must be in a control tree that the bar manager bmCalcs serves before
            // ShowPopup is called.
            Controls.Add(ppccExpression);

            m_ExpressionCtrl = new IfcExpressionCtrl(m_Proj);
                m_ExpressionCtrl.Dock = DockStyle.Fill;
            ppccExpression.Controls.Add(m_ExpressionCtrl);

            
            riExpression.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            riExpression.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(riExpression_ButtonClick);
            DevExpress.XtraEditors.Controls.EditorButton btn = new DevExpress.XtraEditors.Controls.EditorButton();
            // The tag "10" marks this ellipsis button so riExpression_ButtonClick can tell it from
            // the designer's combo drop-down button, which has no tag.
            btn.Tag = "10";
            btn.Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis;
            riExpression.Buttons.Add(btn);

            // Sizes the expression column at run time to 70% of the grid width; at the designer
            // width of 365 that is Math.Round(255.5) = 256, since banker's rounding picks the even
            // value.
            gcExpression.Width = (int)Math.Round(xgcCalcs.Width * 0.7, 0);
            gcExpression.ColumnEdit = riExpression;


            // The WBS cell cannot be typed into; a value only arrives through the button and the
            // mediator's selection dialog.
            riWBSItem.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            riWBSItem.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(riWBSItem_ButtonClick);
            riWBSItem.CustomDisplayText += new DevExpress.XtraEditors.Controls.CustomDisplayTextEventHandler(riWBSItem_CustomDisplayText);

            gcWBSItem.FieldName = "WBSItem";
            gcWBSItem.ColumnEdit = riWBSItem;
            
            
            xgvCalcs.OptionsCustomization.AllowGroup = false;
            xgvCalcs.OptionsView.ShowGroupPanel = false;
            xgvCalcs.ValidateRow += new DevExpress.XtraGrid.Views.Base.ValidateRowEventHandler(xgvCalcs_ValidateRow);
        }

        public void UpdateMsrmnt(IfcMsrmnt msrmnt)
        {
            // The expression control gets the measurement first, so that SetProperties reads
            // properties for the new measurement before the grid is rebound.
            m_Msrmnt = msrmnt;
            m_ExpressionCtrl.UpdateMsrmnt(m_Msrmnt);
            SetProperties();
            xgcCalcs.DataSource = m_Msrmnt.Calcs;
        }

        void ppccExpression_BeforePopup(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Int32.MinValue is the grid's invalid row handle, meaning no row is focused, so the
            // popup keeps its previous text.
            if (xgvCalcs.FocusedRowHandle == Int32.MinValue)
                return;

            object val = xgvCalcs.GetFocusedRowCellValue(gcExpression);
            m_ExpressionCtrl.SetValue(val == null ? String.Empty : val.ToString());
        }

        void ppccExpression_CloseUp(object sender, EventArgs e)
        {
            if (xgvCalcs.FocusedRowHandle == Int32.MinValue)
                return;

            // Writes back whatever the popup holds on every close, even if the expression text was
            // not changed.
            xgvCalcs.SetRowCellValue(xgvCalcs.FocusedRowHandle, gcExpression, m_ExpressionCtrl.GetValue());
        }

        void riWBSItem_CustomDisplayText(object sender, DevExpress.XtraEditors.Controls.CustomDisplayTextEventArgs e)
        {
            // Shows blank unless the value is a Guid that matches exactly one WBS row. If the
            // parent row is also found, the parent description is put in front: an item "Walls"
            // under parent "Floor 1" displays as "Floor 1.Walls".
            e.DisplayText = String.Empty;
            object gid = e.Value;
            if (ilLIB.IsGuid(gid))
            {
                DataRow[] rows = m_Msrmnt.Proj.WBSSubset.Select(String.Format("WPGID = '{0}'", ilLIB.GetGuid(gid)));
                if (rows.Length == 1)
                {
                    e.DisplayText = rows[0]["WPDescr"].ToString();
                    rows = m_Msrmnt.Proj.WBSSubset.Select("WPGID = '" + rows[0]["ObjParentGID"].ToString() + "'");
                    if (rows.Length == 1)
                        e.DisplayText = rows[0]["WPDescr"].ToString() + "." + e.DisplayText;
                }
            }
        }

        void riExpression_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            if ((e.Button.Tag != null) && (e.Button.Tag.ToString() == "10"))
            {//Ellipsis pressed
                if (xgvCalcs.FocusedRowHandle == Int32.MinValue)
                    return;

                // Posts the editor's pending text to the row first, so that BeforePopup reads the
                // current value instead of the last saved one.
                xgvCalcs.PostEditor();

                DevExpress.XtraEditors.ComboBoxEdit cb = sender as DevExpress.XtraEditors.ComboBoxEdit;
                // The editor's location is relative to the grid, so it is converted through
                // xgcCalcs. The popup then opens one editor height lower, directly under the cell:
                // an editor at (10, 20) with height 20 places it at the screen point for (10, 40).
                Point p = xgcCalcs.PointToScreen(cb.Location);
                p.Y += cb.Height;
                ppccExpression.Width = cb.Width;
                ppccExpression.ShowPopup(p);
            }
        }

        void riWBSItem_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            if (xgvCalcs.FocusedRowHandle == Int32.MinValue)
                return;

            object val = xgvCalcs.GetFocusedRowCellValue(gcWBSItem);
            // Asks the mediator for a single WBS selection, starting from the current item or the
            // empty Guid string when the cell is null. The result is cast with as, so a non-string
            // result becomes null.
            string id = m_Msrmnt.Proj.MdtrExec(ProjMdtrActions.PMA_WBS_SELECT, new WBSSelectionPrms
            {
                SelMode = WBSSelMode.ChkBoxMultiSelect,
                MultiSelect = false,
                NoneVisible = true,
                CurWPGID = (val == null ? Guid.Empty.ToString() : val.ToString())
            }, false) as string;

            // Only a result that parses as a Guid is stored; otherwise the cell keeps its old
            // value.
            if (ilLIB.IsGuid(id))
                xgvCalcs.SetFocusedRowCellValue(gcWBSItem, new Guid(id));

            // Commits the row whether or not the selection changed anything.
            xgvCalcs.UpdateCurrentRow();
        }

        void xgvCalcs_ValidateRow(object sender, ValidateRowEventArgs e)
        {
            GridView vw = sender as GridView;
            if (vw == null || e.Row == null)
                return;

            // Passes the event arguments to a library helper that checks the expression column, so
            // any rejection of the row is set on e there.
            ilLIB.IsColumnValueNonEmpty(gcExpression, "EmptyFunction", e);
        }

        void xgvCalcs_InitNewRow(object sender, DevExpress.XtraGrid.Views.Grid.InitNewRowEventArgs e)
        {
            if (e.RowHandle == Int32.MinValue)
                return;

            // Seeds a new row with the first combo item, so riExpression must already hold at
            // least one item from SetProperties.
            xgvCalcs.SetRowCellValue(e.RowHandle, gcExpression, riExpression.Items[0]);
        }

        public void UpdateVals()
        {
            xgvCalcs.RefreshData();
        }

        void SetProperties()
        {
            // Replaces the combo items rather than appending, so the list always matches the
            // expression control's current properties.
            riExpression.Items.Clear();
            riExpression.Items.AddRange(m_ExpressionCtrl.GetProps().ToArray());
        }

        public override void BeforeDestruction()
        {
            // The popup was added in code, so it is passed to the teardown helper explicitly
            // before the base teardown runs.
            ilUIUtils.CallBeforeDestruction(ppccExpression);
            base.BeforeDestruction();
        }

        public bool HandleNotification(INotificationMessage message)
        {
            if (message is IfcMsrmntNotificationMessage)
            {
                IfcMsrmntNotificationMessage msg = message as IfcMsrmntNotificationMessage;
                switch (msg.Code)
                {
                    case IfcMsrmntNotificationCode.IMNC_TypeUpdated:
                        {
                            // Reacts only to a type update of the measurement this control is
                            // bound to, compared by reference.
                            if (msg.Info != null && msg.Info.IfcMsrmnt == m_Msrmnt)
                                SetProperties();
                        }
                        break;
                }
            }

            // Returns true for every message, handled or not.
            return true;
        }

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
            this.components = new System.ComponentModel.Container();
            this.xgcCalcs = new DevExpress.XtraGrid.GridControl();
            this.xgvCalcs = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcExpression = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcValue = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcWBSItem = new DevExpress.XtraGrid.Columns.GridColumn();
            this.riWBSItem = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.riExpression = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.bmCalcs = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            ((System.ComponentModel.ISupportInitialize)(this.xgcCalcs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvCalcs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riWBSItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riExpression)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bmCalcs)).BeginInit();
            this.SuspendLayout();
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // xgcCalcs
            // 
            this.xgcCalcs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xgcCalcs.Location = new System.Drawing.Point(0, 41);
            this.xgcCalcs.MainView = this.xgvCalcs;
            this.xgcCalcs.Name = "xgcCalcs";
            this.xgcCalcs.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.riWBSItem,
            this.riExpression});
            this.xgcCalcs.Size = new System.Drawing.Size(365, 370);
            this.xgcCalcs.TabIndex = 0;
            this.xgcCalcs.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.xgvCalcs});
            // 
            // xgvCalcs
            // 
            this.xgvCalcs.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcExpression,
            this.gcValue,
            this.gcWBSItem});
            this.xgvCalcs.GridControl = this.xgcCalcs;
            this.xgvCalcs.Name = "xgvCalcs";
            this.xgvCalcs.InitNewRow += new DevExpress.XtraGrid.Views.Grid.InitNewRowEventHandler(this.xgvCalcs_InitNewRow);
            // 
            // gcExpression
            // 
            this.gcExpression.Caption = "Expression";
            this.gcExpression.FieldName = "Expression";
            this.gcExpression.Name = "gcExpression";
            this.gcExpression.Visible = true;
            this.gcExpression.VisibleIndex = 0;
            this.gcExpression.Width = 236;
            // 
            // gcValue
            // 
            this.gcValue.Caption = "Value";
            this.gcValue.FieldName = "Value";
            this.gcValue.Name = "gcValue";
            this.gcValue.OptionsColumn.AllowEdit = false;
            this.gcValue.Visible = true;
            this.gcValue.VisibleIndex = 1;
            this.gcValue.Width = 111;
            // 
            // gcWBSItem
            // 
            this.gcWBSItem.Caption = "WBS item";
            this.gcWBSItem.ColumnEdit = this.riWBSItem;
            this.gcWBSItem.FieldName = "WBSItem";
            this.gcWBSItem.Name = "gcWBSItem";
            this.gcWBSItem.Visible = true;
            this.gcWBSItem.VisibleIndex = 2;
            // 
            // riWBSItem
            // 
            this.riWBSItem.AutoHeight = false;
            this.riWBSItem.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.riWBSItem.Name = "riWBSItem";
            // 
            // riExpression
            // 
            this.riExpression.AutoHeight = false;
            this.riExpression.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.riExpression.Name = "riExpression";
            // 
            // bmCalcs
            // 
            this.bmCalcs.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2,
            this.bar3});
            this.bmCalcs.DockControls.Add(this.barDockControlTop);
            this.bmCalcs.DockControls.Add(this.barDockControlBottom);
            this.bmCalcs.DockControls.Add(this.barDockControlLeft);
            this.bmCalcs.DockControls.Add(this.barDockControlRight);
            this.bmCalcs.Form = this;
            this.bmCalcs.MainMenu = this.bar2;
            this.bmCalcs.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 1;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.Text = "Tools";
            this.bar1.Visible = false;
            // 
            // bar2
            // 
            this.bar2.BarName = "Main menu";
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 0;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar2.OptionsBar.MultiLine = true;
            this.bar2.OptionsBar.UseWholeRow = true;
            this.bar2.Text = "Main menu";
            this.bar2.Visible = false;
            // 
            // bar3
            // 
            this.bar3.BarName = "Status bar";
            this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar3.DockCol = 0;
            this.bar3.DockRow = 0;
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.UseWholeRow = true;
            this.bar3.Text = "Status bar";
            this.bar3.Visible = false;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.bmCalcs;
            this.barDockControlTop.Size = new System.Drawing.Size(365, 41);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 411);
            this.barDockControlBottom.Manager = this.bmCalcs;
            this.barDockControlBottom.Size = new System.Drawing.Size(365, 20);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 41);
            this.barDockControlLeft.Manager = this.bmCalcs;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 370);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(365, 41);
            this.barDockControlRight.Manager = this.bmCalcs;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 370);
            // 
            // IfcCalcsCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.xgcCalcs);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "IfcCalcsCtrl";
            this.Size = new System.Drawing.Size(365, 431);
            ((System.ComponentModel.ISupportInitialize)(this.xgcCalcs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvCalcs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riWBSItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riExpression)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bmCalcs)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
