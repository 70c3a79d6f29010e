/*
 * Shows a dialog for filtering the elements of an IFC measurement. The top pane is a checkbox tree
 * of the model's non-element spatial objects, and the bottom pane is a filter editor. The
 * two-argument constructor stores the measurement and sets up the tree binding. On Load the form
 * restores its layout, fills the tree with every node checked, and gives the filter editor one
 * text field for each non-general property of the filter's element type. On closing it saves the
 * layout under the same key it restored from.
 */
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using bririzoLib;
using bririzoMsrmntsBaseUI;
using bririzoMsrmntsIfc;
using ILVSLib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using VectorDraw.Professional.vdObjects;

namespace sysaRix
{
    /// <summary>
    /// Summary description for IfcFilterFrm.
    /// </summary>
    public class IfcFilterFrm : ILVSLib.ilFormDialog
    {
        /// <summary>
        /// Supplies the model and filter that Load reads. It stays null when the parameterless
        /// constructor is used.
        /// </summary>
        IfcMsrmnt m_Msrmnt = null;

        private DevExpress.XtraBars.BarManager bmIfcFilter;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraEditors.SplitContainerControl sccIfcFilter;
        private DevExpress.XtraEditors.FilterControl fcIfcFilter;
        private DevExpress.XtraTreeList.TreeList tlSpatialTree;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Runs only InitializeComponent and skips Init, so the tree gets no Id/ParentId mapping.
        /// </summary>
        public IfcFilterFrm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// InitializeComponent must run before Init, because Init configures tlSpatialTree, which
        /// InitializeComponent creates.
        /// </summary>
        public IfcFilterFrm(Guid operationId, IfcMsrmnt msrmnt)
            : base(operationId)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            m_Msrmnt = msrmnt;

            Init();
        }

        public override void SetControlsLayoutVersion()
        {
            base.SetControlsLayoutVersion();
            // Assigned after the base call, so this string is the final layout version whatever
            // the base method set.
            FrmLayoutVersion = "B624B929-6DB5-499D-A32C-318E29A78D38";
        }

        /// <summary>
        /// Builds the tree hierarchy from each row's Id and ParentId, with rows whose ParentId is 0
        /// at the top level. Checkbox state is bound to the row's Checked property, and checking a
        /// node also checks its descendants.
        /// </summary>
        private void Init()
        {
            tlSpatialTree.KeyFieldName = "Id";
            tlSpatialTree.ParentFieldName = "ParentId";
            tlSpatialTree.RootValue = 0;
            tlSpatialTree.OptionsView.CheckBoxStyle = DevExpress.XtraTreeList.DefaultNodeCheckBoxStyle.Check;
            tlSpatialTree.OptionsBehavior.AllowRecursiveNodeChecking = true;
            tlSpatialTree.CheckBoxFieldName = "Checked";
        }

        /// <summary>
        /// Needs m_Msrmnt, which only the two-argument constructor sets. If no layout is saved
        /// under "Obletix", the splitter goes to 30% of the container height; a 531-pixel
        /// container gives 159.
        /// </summary>
        private void IfcFilterFrm_Load(object sender, System.EventArgs e)
        {
            // Restore form layout
            if (!ilLIB.RestoreControlLayout(this, "Obletix"))
                sccIfcFilter.SplitterPosition = (int)(sccIfcFilter.Height * 0.3);  // Set default first splitter position

            PrepareControls(bmIfcFilter, null, null, false);
            AdjustStandardButtonsPositions(true, true);

            // Setting form border
            this.FormBorderStyle = FormBorderStyle.Sizable;
            // Binding, expanding and checking happen between BeginUpdate and EndUpdate, so the
            // tree redraws once.
            tlSpatialTree.BeginUpdate();
            ilUIUtils.AssignDataSource(tlSpatialTree, new BindingList<IIfcObject>(m_Msrmnt.Model.IfcNonElementsTree));
            tlSpatialTree.ExpandAll();
            TreeListNode rootNode = tlSpatialTree.FindNodeByKeyID(m_Msrmnt.Model.RootId);
            // With recursive checking, checking the root starts every node below it checked.
            tlSpatialTree.SetNodeCheckState(rootNode, CheckState.Checked, true);
            tlSpatialTree.ForceInitialize();
            tlSpatialTree.EndUpdate();

            // The table never gets rows. It only gives the filter control a column schema, so each
            // property offered is a string field. For example, four type properties with one
            // General property give three fields.
            DataTable tblFilter = new DataTable();
            IEnumerable<string> propNames = from p in m_Msrmnt.Model.GetTypeProps(m_Msrmnt.Filter.ElmntsType)
                                            where p.Type != IfcObjectPropType.General
                                            select p.Name;
            foreach (var name in propNames)
            {
                DataColumn clmn = tblFilter.Columns.Add(name, typeof(string));
                clmn.MaxLength = 250;
            }
            fcIfcFilter.SourceControl = tblFilter;
        }

        private void IfcFilterFrm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Uses the same "Obletix" key that Load restores from, so the splitter position
            // carries over to the next opening.
            ilLIB.SaveControlLayout(this, "Obletix", null);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.bmIfcFilter = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.sccIfcFilter = new DevExpress.XtraEditors.SplitContainerControl();
            this.tlSpatialTree = new DevExpress.XtraTreeList.TreeList();
            this.fcIfcFilter = new DevExpress.XtraEditors.FilterControl();
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).BeginInit();
            this.pcDialog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bmIfcFilter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sccIfcFilter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sccIfcFilter.Panel1)).BeginInit();
            this.sccIfcFilter.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sccIfcFilter.Panel2)).BeginInit();
            this.sccIfcFilter.Panel2.SuspendLayout();
            this.sccIfcFilter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tlSpatialTree)).BeginInit();
            this.SuspendLayout();
            // 
            // pcDialog
            // 
            this.pcDialog.Location = new System.Drawing.Point(0, 572);
            this.pcDialog.Size = new System.Drawing.Size(557, 43);
            this.btnOk.Location = new System.Drawing.Point(463, 8);
            this.btnCancel.Location = new System.Drawing.Point(562, 8);
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // bmIfcFilter
            // 
            this.bmIfcFilter.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2,
            this.bar3});
            this.bmIfcFilter.DockControls.Add(this.barDockControlTop);
            this.bmIfcFilter.DockControls.Add(this.barDockControlBottom);
            this.bmIfcFilter.DockControls.Add(this.barDockControlLeft);
            this.bmIfcFilter.DockControls.Add(this.barDockControlRight);
            this.bmIfcFilter.Form = this;
            this.bmIfcFilter.MainMenu = this.bar2;
            this.bmIfcFilter.StatusBar = this.bar3;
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
            this.barDockControlTop.Manager = this.bmIfcFilter;
            this.barDockControlTop.Size = new System.Drawing.Size(557, 41);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 615);
            this.barDockControlBottom.Manager = this.bmIfcFilter;
            this.barDockControlBottom.Size = new System.Drawing.Size(557, 20);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 41);
            this.barDockControlLeft.Manager = this.bmIfcFilter;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 574);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(557, 41);
            this.barDockControlRight.Manager = this.bmIfcFilter;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 574);
            // 
            // sccIfcFilter
            // 
            this.sccIfcFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sccIfcFilter.Horizontal = false;
            this.sccIfcFilter.Location = new System.Drawing.Point(0, 41);
            this.sccIfcFilter.Name = "sccIfcFilter";
            // 
            // sccIfcFilter.Panel1
            // 
            this.sccIfcFilter.Panel1.Controls.Add(this.tlSpatialTree);
            this.sccIfcFilter.Panel1.Text = "Panel1";
            // 
            // sccIfcFilter.Panel2
            // 
            this.sccIfcFilter.Panel2.Controls.Add(this.fcIfcFilter);
            this.sccIfcFilter.Panel2.Text = "Panel2";
            this.sccIfcFilter.Size = new System.Drawing.Size(557, 531);
            this.sccIfcFilter.SplitterPosition = 287;
            this.sccIfcFilter.TabIndex = 5;
            // 
            // tlSpatialTree
            // 
            this.tlSpatialTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlSpatialTree.Location = new System.Drawing.Point(0, 0);
            this.tlSpatialTree.MenuManager = this.bmIfcFilter;
            this.tlSpatialTree.Name = "tlSpatialTree";
            this.tlSpatialTree.Size = new System.Drawing.Size(557, 287);
            this.tlSpatialTree.TabIndex = 0;
            // 
            // fcIfcFilter
            // 
            this.fcIfcFilter.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.fcIfcFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fcIfcFilter.Location = new System.Drawing.Point(0, 0);
            this.fcIfcFilter.Name = "fcIfcFilter";
            this.fcIfcFilter.Size = new System.Drawing.Size(557, 234);
            this.fcIfcFilter.TabIndex = 0;
            this.fcIfcFilter.Text = "filterControl1";
            // 
            // IfcFilterFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(557, 635);
            this.Controls.Add(this.sccIfcFilter);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "IfcFilterFrm";
            this.Text = "IfcFilterFrm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.IfcFilterFrm_FormClosing);
            this.Load += new System.EventHandler(this.IfcFilterFrm_Load);
            this.Controls.SetChildIndex(this.barDockControlTop, 0);
            this.Controls.SetChildIndex(this.barDockControlBottom, 0);
            this.Controls.SetChildIndex(this.barDockControlRight, 0);
            this.Controls.SetChildIndex(this.barDockControlLeft, 0);
            this.Controls.SetChildIndex(this.pcDialog, 0);
            this.Controls.SetChildIndex(this.sccIfcFilter, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).EndInit();
            this.pcDialog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bmIfcFilter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sccIfcFilter.Panel1)).EndInit();
            this.sccIfcFilter.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sccIfcFilter.Panel2)).EndInit();
            this.sccIfcFilter.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sccIfcFilter)).EndInit();
            this.sccIfcFilter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tlSpatialTree)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
