/*
 * Base user control that shows one grid view inside a split container, for project panels that
 * derived controls fill with data. When the grid loads, the control queues AfterLoad to run
 * afterwards. AfterLoad restores the saved layout, keyed by the host form's name, then runs the
 * virtual hooks SetupImages, SetupGrid and UpdateGrid in that order. Notifications for other
 * projects are ignored. For its own project the control saves the layout on closing, brackets grid
 * updates, and does one-time layout setup on first activation.
 */
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using bririzoLib;
using ILStandardLIB;
using ILVSLib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace sysaRix
{
    public class IfcBaseGridCtrl : MainCtrl
    {
        /// <summary>
        /// Derived controls override this with their own client id.
        /// </summary>
        public override Guid NtfctnClientId { get { return Guid.Empty; } }

        #region Constructors

        public IfcBaseGridCtrl() : base()
        {
            InitializeComponent();
        }
        public IfcBaseGridCtrl(IProjectUI projUI) 
            : base (projUI)
        {
            InitializeComponent();

            // Both the grid and the split container are tagged with the auxiliary name that the
            // derived control supplies through the virtual CtrlAuxName.
            xgcMain.Tag = CtrlAuxName;
            sccMainGrid.Tag = CtrlAuxName;
        }

        #endregion
        #region Common Protected Interface
        private void xgcMain_Load(object sender, EventArgs e)
        {
            // Only Panel1, which holds the grid, is shown.
            sccMainGrid.PanelVisibility = SplitPanelVisibility.Panel1;
            // BeginInvoke queues AfterLoad on the UI message loop, so it runs after the Load
            // handling has returned, not inside it.
            this.BeginInvoke(new MethodInvoker(AfterLoad));
        }
        protected virtual void AfterLoad()
        {
            if (ilLIB.InDesignMode(this)) return;

            // This uses the same key that ProjectClosing saves under, so a layout is restored only
            // for a host form with the same name.
            ilLIB.RestoreControlLayout(this, "Obletix\\" + FindForm().Name); 

            PrepareControls(null, null);
            SetupImages();
            SetupGrid();
            // SetupGrid runs before the first UpdateGrid, so the columns are configured before any
            // data is bound.
            UpdateGrid(true);

            // The popup hook is attached after the first fill and forwards to the virtual
            // BeforePopup.
            ppMain.BeforePopup += ppMain_BeforePopup;
        }
        private void ppMain_BeforePopup(object sender, CancelEventArgs e)
        {
            BeforePopup();
        }
        protected virtual void BeforePopup()
        {
            // override in derived classes
        }
        /// <summary>
        /// Makes every column read-only and sortable; the override in IfcMsrmntsGridCtrl calls this
        /// first and then adds its own column settings.
        /// </summary>
        protected virtual void SetupGrid()
        {
            foreach (GridColumn column in xgvMain.Columns)
            {
                column.OptionsColumn.AllowEdit = false;
                column.OptionsColumn.AllowSort = DefaultBoolean.True;
            }
        }
        protected virtual void UpdateGrid(bool focusToTop)
        {
            // override in derived classes
        }
        protected virtual void SetupImages()
        {
            // override in derived classes
        }        
        /// <summary>
        /// Close Project Function
        /// </summary>
        protected virtual void ProjectClosing()
        {
            // The layout is saved only while the control is visible and hosted in a form, because
            // the key is built from that form's name.
            if (Visible && FindForm() != null) ilLIB.SaveControlLayout(this, "Obletix\\" + FindForm().Name);
        }
        public override bool HandleNotification(INotificationMessage message)
        {
            base.HandleNotification(message);
            
            if (message is ProjectDomainNotificationMessage)
            {
                ProjectDomainNotificationMessage m = message as ProjectDomainNotificationMessage;
                // Only notifications whose project id matches this control's project are acted on.
                if (m.ProjId == Proj.ProjGID)
                {
                    switch (m.Code)
                    {
                        case ProjectDomainNotificationCode.PROJECT_CLOSING: ProjectClosing(); break;
                    }
                }
            }
            else if (message is ProjectViewNotificationMessage)
            {
                ProjectViewNotificationMessage m = message as ProjectViewNotificationMessage;
                if (m.ProjId == Proj.ProjGID)
                {
                    switch (m.Code)
                    {
                        case ProjectViewNotificationCode.BeginUpdate:
                          // A bool payload picks the bracket: true suspends grid repaints with
                          // BeginUpdate and false resumes them with EndUpdate. Any other payload
                          // is ignored.
                          if (m.Data is bool)
                            if ((bool)m.Data)   xgvMain.BeginUpdate();
                            else   xgvMain.EndUpdate(); break;
                        case ProjectViewNotificationCode.PROJECT_VIEW_ACTIVATED: 
                            // IsInitialized makes this block run once, on the first activation
                            // while the control is visible, and it applies the derived control's
                            // LayoutVersion to the grid.
                            if (Visible && !IsInitialized)
                            {
                                xgvMain.OptionsLayout.LayoutVersion = LayoutVersion;
                                PrepareDXPopupMenuItem(this.xgcMain, "ResetLayout");
                                IsInitialized = true;
                            }
                            break;
                    }
                }
            }

            // Returns true whether or not the message was acted on.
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
            this.sccMainGrid = new DevExpress.XtraEditors.SplitContainerControl();
            this.xgcMain = new DevExpress.XtraGrid.GridControl();
            this.xgvMain = new DevExpress.XtraGrid.Views.Grid.GridView();
            ((System.ComponentModel.ISupportInitialize)(this.bmMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sccMainGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sccMainGrid.Panel1)).BeginInit();
            this.sccMainGrid.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sccMainGrid.Panel2)).BeginInit();
            this.sccMainGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xgcMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvMain)).BeginInit();
            this.SuspendLayout();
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
            // sccMainGrid
            // 
            this.sccMainGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sccMainGrid.Horizontal = false;
            this.sccMainGrid.Location = new System.Drawing.Point(0, 20);
            this.sccMainGrid.Name = "sccMainGrid";
            // 
            // sccMainGrid.Panel1
            // 
            this.sccMainGrid.Panel1.Controls.Add(this.xgcMain);
            this.sccMainGrid.Panel1.Text = "Panel1";
            this.sccMainGrid.Panel2.Text = "Panel2";
            this.sccMainGrid.Size = new System.Drawing.Size(336, 430);
            this.sccMainGrid.SplitterPosition = 293;
            this.sccMainGrid.TabIndex = 5;
            // 
            // xgcMain
            // 
            this.xgcMain.Dock = System.Windows.Forms.DockStyle.Fill;
            gridLevelNode1.RelationName = "Level1";
            this.xgcMain.LevelTree.Nodes.AddRange(new DevExpress.XtraGrid.GridLevelNode[] {
            gridLevelNode1});
            this.xgcMain.Location = new System.Drawing.Point(0, 0);
            this.xgcMain.MainView = this.xgvMain;
            this.xgcMain.MenuManager = this.bmMain;
            this.xgcMain.Name = "xgcMain";
            this.xgcMain.Size = new System.Drawing.Size(336, 293);
            this.xgcMain.TabIndex = 5;
            this.xgcMain.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.xgvMain});
            this.xgcMain.Load += new System.EventHandler(this.xgcMain_Load);
            // 
            // xgvMain
            // 
            this.xgvMain.GridControl = this.xgcMain;
            this.xgvMain.Name = "xgvMain";
            // 
            // IfcBaseGridCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.sccMainGrid);
            this.Name = "IfcBaseGridCtrl";
            this.Size = new System.Drawing.Size(336, 450);
            this.Controls.SetChildIndex(this.sccMainGrid, 0);
            ((System.ComponentModel.ISupportInitialize)(this.bmMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sccMainGrid.Panel1)).EndInit();
            this.sccMainGrid.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sccMainGrid.Panel2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sccMainGrid)).EndInit();
            this.sccMainGrid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xgcMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvMain)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        protected GridView xgvMain;
        public DevExpress.XtraGrid.GridControl xgcMain;
        protected SplitContainerControl sccMainGrid;
    }
}
