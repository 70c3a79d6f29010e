namespace sysaRix
{
    partial class IfcMsrmntCalcFrm
    {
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.bmIfcCalc = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.sccIfcMsrmntCalc = new DevExpress.XtraEditors.SplitContainerControl();
            this.tlProps = new DevExpress.XtraTreeList.TreeList();
            this.tlcPropName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.gcExpression = new DevExpress.XtraEditors.GroupControl();
            this.meCalc = new DevExpress.XtraEditors.MemoEdit();
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).BeginInit();
            this.pcDialog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bmIfcCalc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sccIfcMsrmntCalc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sccIfcMsrmntCalc.Panel1)).BeginInit();
            this.sccIfcMsrmntCalc.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sccIfcMsrmntCalc.Panel2)).BeginInit();
            this.sccIfcMsrmntCalc.Panel2.SuspendLayout();
            this.sccIfcMsrmntCalc.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tlProps)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcExpression)).BeginInit();
            this.gcExpression.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.meCalc.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // pcDialog
            // 
            this.pcDialog.Location = new System.Drawing.Point(0, 554);
            this.pcDialog.Size = new System.Drawing.Size(388, 43);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOk.Location = new System.Drawing.Point(10, 8);
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(-901, 8);
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // bmIfcCalc
            // 
            this.bmIfcCalc.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2,
            this.bar3});
            this.bmIfcCalc.DockControls.Add(this.barDockControlTop);
            this.bmIfcCalc.DockControls.Add(this.barDockControlBottom);
            this.bmIfcCalc.DockControls.Add(this.barDockControlLeft);
            this.bmIfcCalc.DockControls.Add(this.barDockControlRight);
            this.bmIfcCalc.Form = this;
            this.bmIfcCalc.MainMenu = this.bar2;
            this.bmIfcCalc.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 1;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.UseWholeRow = true;
            this.bar1.Text = "Tools";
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
            this.barDockControlTop.Manager = this.bmIfcCalc;
            this.barDockControlTop.Size = new System.Drawing.Size(388, 41);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 597);
            this.barDockControlBottom.Manager = this.bmIfcCalc;
            this.barDockControlBottom.Size = new System.Drawing.Size(388, 20);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 41);
            this.barDockControlLeft.Manager = this.bmIfcCalc;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 556);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(388, 41);
            this.barDockControlRight.Manager = this.bmIfcCalc;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 556);
            // 
            // sccIfcMsrmntCalc
            // 
            this.sccIfcMsrmntCalc.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sccIfcMsrmntCalc.Horizontal = false;
            this.sccIfcMsrmntCalc.Location = new System.Drawing.Point(0, 41);
            this.sccIfcMsrmntCalc.Name = "sccIfcMsrmntCalc";
            // 
            // sccIfcMsrmntCalc.Panel1
            // 
            this.sccIfcMsrmntCalc.Panel1.Controls.Add(this.tlProps);
            this.sccIfcMsrmntCalc.Panel1.Text = "Panel1";
            // 
            // sccIfcMsrmntCalc.Panel2
            // 
            this.sccIfcMsrmntCalc.Panel2.Controls.Add(this.gcExpression);
            this.sccIfcMsrmntCalc.Panel2.Text = "Panel2";
            this.sccIfcMsrmntCalc.Size = new System.Drawing.Size(388, 513);
            this.sccIfcMsrmntCalc.SplitterPosition = 411;
            this.sccIfcMsrmntCalc.TabIndex = 13;
            // 
            // tlProps
            // 
            this.tlProps.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlcPropName,
            this.tlcType});
            this.tlProps.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlProps.Location = new System.Drawing.Point(0, 0);
            this.tlProps.Name = "tlProps";
            this.tlProps.Size = new System.Drawing.Size(388, 411);
            this.tlProps.TabIndex = 3;
            this.tlProps.DoubleClick += new System.EventHandler(this.tlProps_DoubleClick);
            this.tlProps.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tlProps_MouseDown);
            this.tlProps.MouseMove += new System.Windows.Forms.MouseEventHandler(this.tlProps_MouseMove);
            // 
            // tlcPropName
            // 
            this.tlcPropName.Caption = "Name";
            this.tlcPropName.FieldName = "PropName";
            this.tlcPropName.Name = "tlcPropName";
            this.tlcPropName.Visible = true;
            this.tlcPropName.VisibleIndex = 0;
            // 
            // tlcType
            // 
            this.tlcType.Caption = "Type";
            this.tlcType.FieldName = "Type";
            this.tlcType.Name = "tlcType";
            // 
            // gcExpression
            // 
            this.gcExpression.Controls.Add(this.meCalc);
            this.gcExpression.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gcExpression.Location = new System.Drawing.Point(0, 0);
            this.gcExpression.Name = "gcExpression";
            this.gcExpression.Size = new System.Drawing.Size(388, 92);
            this.gcExpression.TabIndex = 0;
            this.gcExpression.Text = "Expression";
            // 
            // meCalc
            // 
            this.meCalc.AllowDrop = true;
            this.meCalc.Dock = System.Windows.Forms.DockStyle.Fill;
            this.meCalc.Location = new System.Drawing.Point(2, 23);
            this.meCalc.MenuManager = this.bmIfcCalc;
            this.meCalc.Name = "meCalc";
            this.meCalc.Size = new System.Drawing.Size(384, 67);
            this.meCalc.TabIndex = 0;
            this.meCalc.DragDrop += new System.Windows.Forms.DragEventHandler(this.meCalc_DragDrop);
            this.meCalc.DragEnter += new System.Windows.Forms.DragEventHandler(this.meCalc_DragEnter);
            this.meCalc.DragOver += new System.Windows.Forms.DragEventHandler(this.meCalc_DragOver);
            // 
            // IfcMsrmntCalcFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(388, 617);
            this.Controls.Add(this.sccIfcMsrmntCalc);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "IfcMsrmntCalcFrm";
            this.Text = "Calc";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.IfcMsrmntCalcFrm_FormClosing);
            this.Load += new System.EventHandler(this.IfcMsrmntCalcFrm_Load);
            this.Controls.SetChildIndex(this.barDockControlTop, 0);
            this.Controls.SetChildIndex(this.barDockControlBottom, 0);
            this.Controls.SetChildIndex(this.barDockControlRight, 0);
            this.Controls.SetChildIndex(this.barDockControlLeft, 0);
            this.Controls.SetChildIndex(this.pcDialog, 0);
            this.Controls.SetChildIndex(this.sccIfcMsrmntCalc, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).EndInit();
            this.pcDialog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bmIfcCalc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sccIfcMsrmntCalc.Panel1)).EndInit();
            this.sccIfcMsrmntCalc.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sccIfcMsrmntCalc.Panel2)).EndInit();
            this.sccIfcMsrmntCalc.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sccIfcMsrmntCalc)).EndInit();
            this.sccIfcMsrmntCalc.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tlProps)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcExpression)).EndInit();
            this.gcExpression.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.meCalc.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraBars.BarManager bmIfcCalc;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraEditors.SplitContainerControl sccIfcMsrmntCalc;
        private DevExpress.XtraTreeList.TreeList tlProps;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcPropName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcType;
        private DevExpress.XtraEditors.GroupControl gcExpression;
        private DevExpress.XtraEditors.MemoEdit meCalc;
    }
}
