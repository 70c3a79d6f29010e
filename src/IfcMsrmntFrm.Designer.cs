namespace sysaRix {
    partial class IfcMsrmntFrm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.pnlBottom = new DevExpress.XtraEditors.PanelControl();
            this.sbReload = new DevExpress.XtraEditors.SimpleButton();
            this.sbCalc = new DevExpress.XtraEditors.SimpleButton();
            this.sbCancel = new DevExpress.XtraEditors.SimpleButton();
            this.sbOk = new DevExpress.XtraEditors.SimpleButton();
            this.pnlTop = new DevExpress.XtraEditors.PanelControl();
            this.teValueNum = new DevExpress.XtraEditors.TextEdit();
            this.bmIfcMsrmntFrm = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.bbiDuplicate = new DevExpress.XtraBars.BarButtonItem();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.beCalcExpression = new DevExpress.XtraEditors.ButtonEdit();
            this.beWbsItem = new DevExpress.XtraEditors.ButtonEdit();
            this.lblValue = new DevExpress.XtraEditors.LabelControl();
            this.lblCalc = new DevExpress.XtraEditors.LabelControl();
            this.lblWbs = new DevExpress.XtraEditors.LabelControl();
            this.teDescr = new DevExpress.XtraEditors.TextEdit();
            this.lblDescr = new DevExpress.XtraEditors.LabelControl();
            this.xtcIfcMsrmnt = new DevExpress.XtraTab.XtraTabControl();
            this.xtpFilter = new DevExpress.XtraTab.XtraTabPage();
            this.xtpCalcs = new DevExpress.XtraTab.XtraTabPage();
            ((System.ComponentModel.ISupportInitialize)(this.pnlBottom)).BeginInit();
            this.pnlBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlTop)).BeginInit();
            this.pnlTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.teValueNum.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bmIfcMsrmntFrm)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.beCalcExpression.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.beWbsItem.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teDescr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtcIfcMsrmnt)).BeginInit();
            this.xtcIfcMsrmnt.SuspendLayout();
            this.SuspendLayout();
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.sbReload);
            this.pnlBottom.Controls.Add(this.sbCalc);
            this.pnlBottom.Controls.Add(this.sbCancel);
            this.pnlBottom.Controls.Add(this.sbOk);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(0, 585);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(548, 43);
            this.pnlBottom.TabIndex = 0;
            // 
            // sbReload
            // 
            this.sbReload.Location = new System.Drawing.Point(94, 8);
            this.sbReload.Name = "sbReload";
            this.sbReload.Size = new System.Drawing.Size(75, 23);
            this.sbReload.TabIndex = 3;
            this.sbReload.Text = "Reload";
            this.sbReload.Click += new System.EventHandler(this.sbReload_Click);
            // 
            // sbCalc
            // 
            this.sbCalc.Location = new System.Drawing.Point(13, 8);
            this.sbCalc.Name = "sbCalc";
            this.sbCalc.Size = new System.Drawing.Size(75, 23);
            this.sbCalc.TabIndex = 2;
            this.sbCalc.Text = "Calculate";
            this.sbCalc.Click += new System.EventHandler(this.sbCalc_Click);
            // 
            // sbCancel
            // 
            this.sbCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.sbCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.sbCancel.Location = new System.Drawing.Point(426, 8);
            this.sbCancel.Name = "sbCancel";
            this.sbCancel.Size = new System.Drawing.Size(75, 23);
            this.sbCancel.TabIndex = 1;
            this.sbCancel.Text = "Cancel";
            // 
            // sbOk
            // 
            this.sbOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.sbOk.Location = new System.Drawing.Point(316, 8);
            this.sbOk.Name = "sbOk";
            this.sbOk.Size = new System.Drawing.Size(75, 23);
            this.sbOk.TabIndex = 0;
            this.sbOk.Text = "Ok";
            this.sbOk.Click += new System.EventHandler(this.sbOk_Click);
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.teValueNum);
            this.pnlTop.Controls.Add(this.beCalcExpression);
            this.pnlTop.Controls.Add(this.beWbsItem);
            this.pnlTop.Controls.Add(this.lblValue);
            this.pnlTop.Controls.Add(this.lblCalc);
            this.pnlTop.Controls.Add(this.lblWbs);
            this.pnlTop.Controls.Add(this.teDescr);
            this.pnlTop.Controls.Add(this.lblDescr);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 41);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(548, 105);
            this.pnlTop.TabIndex = 2;
            // 
            // teValueNum
            // 
            this.teValueNum.Location = new System.Drawing.Point(444, 64);
            this.teValueNum.MenuManager = this.bmIfcMsrmntFrm;
            this.teValueNum.Name = "teValueNum";
            this.teValueNum.Size = new System.Drawing.Size(91, 20);
            this.teValueNum.TabIndex = 27;
            // 
            // bmIfcMsrmntFrm
            // 
            this.bmIfcMsrmntFrm.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2,
            this.bar3});
            this.bmIfcMsrmntFrm.DockControls.Add(this.barDockControlTop);
            this.bmIfcMsrmntFrm.DockControls.Add(this.barDockControlBottom);
            this.bmIfcMsrmntFrm.DockControls.Add(this.barDockControlLeft);
            this.bmIfcMsrmntFrm.DockControls.Add(this.barDockControlRight);
            this.bmIfcMsrmntFrm.Form = this;
            this.bmIfcMsrmntFrm.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bbiDuplicate});
            this.bmIfcMsrmntFrm.MainMenu = this.bar2;
            this.bmIfcMsrmntFrm.MaxItemId = 1;
            this.bmIfcMsrmntFrm.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 1;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiDuplicate)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DisableClose = true;
            this.bar1.OptionsBar.DisableCustomization = true;
            this.bar1.OptionsBar.DrawBorder = false;
            this.bar1.OptionsBar.UseWholeRow = true;
            this.bar1.Text = "Tools";
            // 
            // bbiDuplicate
            // 
            this.bbiDuplicate.Caption = "Duplicate";
            this.bbiDuplicate.Id = 0;
            this.bbiDuplicate.Name = "bbiDuplicate";
            this.bbiDuplicate.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiDuplicate_ItemClick);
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
            this.barDockControlTop.Manager = this.bmIfcMsrmntFrm;
            this.barDockControlTop.Size = new System.Drawing.Size(548, 41);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 628);
            this.barDockControlBottom.Manager = this.bmIfcMsrmntFrm;
            this.barDockControlBottom.Size = new System.Drawing.Size(548, 20);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 41);
            this.barDockControlLeft.Manager = this.bmIfcMsrmntFrm;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 587);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(548, 41);
            this.barDockControlRight.Manager = this.bmIfcMsrmntFrm;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 587);
            // 
            // beCalcExpression
            // 
            this.beCalcExpression.Location = new System.Drawing.Point(110, 64);
            this.beCalcExpression.Name = "beCalcExpression";
            this.beCalcExpression.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.beCalcExpression.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.beCalcExpression.Size = new System.Drawing.Size(267, 20);
            this.beCalcExpression.TabIndex = 26;
            // 
            // beWbsItem
            // 
            this.beWbsItem.Location = new System.Drawing.Point(110, 38);
            this.beWbsItem.Name = "beWbsItem";
            this.beWbsItem.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.beWbsItem.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.beWbsItem.Size = new System.Drawing.Size(267, 20);
            this.beWbsItem.TabIndex = 25;
            // 
            // lblValue
            // 
            this.lblValue.Location = new System.Drawing.Point(396, 65);
            this.lblValue.Name = "lblValue";
            this.lblValue.Size = new System.Drawing.Size(26, 13);
            this.lblValue.TabIndex = 17;
            this.lblValue.Text = "Value";
            // 
            // lblCalc
            // 
            this.lblCalc.Location = new System.Drawing.Point(13, 65);
            this.lblCalc.Name = "lblCalc";
            this.lblCalc.Size = new System.Drawing.Size(52, 13);
            this.lblCalc.TabIndex = 16;
            this.lblCalc.Text = "Calculation";
            // 
            // lblWbs
            // 
            this.lblWbs.Location = new System.Drawing.Point(12, 41);
            this.lblWbs.Name = "lblWbs";
            this.lblWbs.Size = new System.Drawing.Size(44, 13);
            this.lblWbs.TabIndex = 15;
            this.lblWbs.Text = "Wbs item";
            // 
            // teDescr
            // 
            this.teDescr.Location = new System.Drawing.Point(110, 12);
            this.teDescr.Name = "teDescr";
            this.teDescr.Size = new System.Drawing.Size(267, 20);
            this.teDescr.TabIndex = 13;
            // 
            // lblDescr
            // 
            this.lblDescr.Location = new System.Drawing.Point(14, 12);
            this.lblDescr.Name = "lblDescr";
            this.lblDescr.Size = new System.Drawing.Size(53, 13);
            this.lblDescr.TabIndex = 12;
            this.lblDescr.Text = "Description";
            // 
            // xtcIfcMsrmnt
            // 
            this.xtcIfcMsrmnt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtcIfcMsrmnt.Location = new System.Drawing.Point(0, 146);
            this.xtcIfcMsrmnt.Name = "xtcIfcMsrmnt";
            this.xtcIfcMsrmnt.SelectedTabPage = this.xtpFilter;
            this.xtcIfcMsrmnt.Size = new System.Drawing.Size(548, 439);
            this.xtcIfcMsrmnt.TabIndex = 3;
            this.xtcIfcMsrmnt.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtpFilter,
            this.xtpCalcs});
            // 
            // xtpFilter
            // 
            this.xtpFilter.Name = "xtpFilter";
            this.xtpFilter.Size = new System.Drawing.Size(546, 414);
            this.xtpFilter.Text = "Filter";
            // 
            // xtpCalcs
            // 
            this.xtpCalcs.Name = "xtpCalcs";
            this.xtpCalcs.Size = new System.Drawing.Size(546, 414);
            this.xtpCalcs.Text = "Calculations/Results";
            // 
            // IfcMsrmntFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(548, 648);
            this.Controls.Add(this.xtcIfcMsrmnt);
            this.Controls.Add(this.pnlTop);
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "IfcMsrmntFrm";
            this.ShowInTaskbar = false;
            this.Text = "IfcMsrmntFrm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.IfcMsrmntFrm_FormClosing);
            this.Load += new System.EventHandler(this.IfcMsrmntFrm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pnlBottom)).EndInit();
            this.pnlBottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnlTop)).EndInit();
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.teValueNum.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bmIfcMsrmntFrm)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.beCalcExpression.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.beWbsItem.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teDescr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtcIfcMsrmnt)).EndInit();
            this.xtcIfcMsrmnt.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.PanelControl pnlBottom;
        private DevExpress.XtraEditors.SimpleButton sbCancel;
        private DevExpress.XtraEditors.SimpleButton sbOk;
        private DevExpress.XtraEditors.PanelControl pnlTop;
        private DevExpress.XtraTab.XtraTabControl xtcIfcMsrmnt;
        private DevExpress.XtraTab.XtraTabPage xtpFilter;
        private DevExpress.XtraTab.XtraTabPage xtpCalcs;
        private DevExpress.XtraEditors.TextEdit teDescr;
        private DevExpress.XtraEditors.LabelControl lblDescr;
        private DevExpress.XtraEditors.SimpleButton sbCalc;
        private DevExpress.XtraEditors.SimpleButton sbReload;
        private DevExpress.XtraBars.BarManager bmIfcMsrmntFrm;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem bbiDuplicate;
        private DevExpress.XtraEditors.LabelControl lblCalc;
        private DevExpress.XtraEditors.LabelControl lblWbs;
        private DevExpress.XtraEditors.LabelControl lblValue;
        private DevExpress.XtraEditors.ButtonEdit beWbsItem;
        private DevExpress.XtraEditors.ButtonEdit beCalcExpression;
        private DevExpress.XtraEditors.TextEdit teValueNum;
    }
}
