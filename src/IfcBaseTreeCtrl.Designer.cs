namespace sysaRix
{
    partial class IfcBaseTreeCtrl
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.sccMainTree = new DevExpress.XtraEditors.SplitContainerControl();
            this.tlMain = new DevExpress.XtraTreeList.TreeList();
            this.riColor = new DevExpress.XtraEditors.Repository.RepositoryItemColorEdit();
            this.riVisible = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.bmMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sccMainTree)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sccMainTree.Panel1)).BeginInit();
            this.sccMainTree.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sccMainTree.Panel2)).BeginInit();
            this.sccMainTree.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tlMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riVisible)).BeginInit();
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
            // sccMainTree
            // 
            this.sccMainTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sccMainTree.FixedPanel = DevExpress.XtraEditors.SplitFixedPanel.None;
            this.sccMainTree.Horizontal = false;
            this.sccMainTree.Location = new System.Drawing.Point(0, 20);
            this.sccMainTree.Name = "sccMainTree";
            // 
            // sccMainTree.Panel1
            // 
            this.sccMainTree.Panel1.Controls.Add(this.tlMain);
            this.sccMainTree.Panel1.Text = "Panel1";
            this.sccMainTree.Panel2.Text = "Panel2";
            this.sccMainTree.Size = new System.Drawing.Size(318, 481);
            this.sccMainTree.SplitterPosition = 338;
            this.sccMainTree.TabIndex = 5;
            this.sccMainTree.Text = "splitContainerControl1";
            // 
            // tlMain
            // 
            this.tlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlMain.Location = new System.Drawing.Point(0, 0);
            this.tlMain.Name = "tlMain";
            this.tlMain.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.riColor,
            this.riVisible});
            this.tlMain.Size = new System.Drawing.Size(318, 338);
            this.tlMain.TabIndex = 5;
            // 
            // riColor
            // 
            this.riColor.AutoHeight = false;
            this.riColor.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.riColor.ColorAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.riColor.Name = "riColor";
            this.riColor.ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.Never;
            // 
            // riVisible
            // 
            this.riVisible.AutoHeight = false;
            this.riVisible.Name = "riVisible";
            // 
            // IfcBaseTreeCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.sccMainTree);
            this.Name = "IfcBaseTreeCtrl";
            this.Size = new System.Drawing.Size(318, 501);
            this.Load += new System.EventHandler(this.IfcBaseTreeCtrl_Load);
            this.Controls.SetChildIndex(this.sccMainTree, 0);
            ((System.ComponentModel.ISupportInitialize)(this.bmMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sccMainTree.Panel1)).EndInit();
            this.sccMainTree.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sccMainTree.Panel2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sccMainTree)).EndInit();
            this.sccMainTree.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tlMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riVisible)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
