namespace sysaRix
{
	partial class IfcModelTreeCtrl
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
			DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions1 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
			DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
			DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
			DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject3 = new DevExpress.Utils.SerializableAppearanceObject();
			DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject4 = new DevExpress.Utils.SerializableAppearanceObject();
			this.bbiTest = new DevExpress.XtraBars.BarButtonItem();
			this.bbiFilter = new DevExpress.XtraBars.BarEditItem();
			this.reFilter = new DevExpress.XtraEditors.Repository.RepositoryItemPopupContainerEdit();
			this.bbiFilterV2 = new DevExpress.XtraBars.BarButtonItem();
			this.tlcId = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.tlcParentId = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.tlcName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.tlcIfcType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.tlcDescription = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.tlcChecked = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.tlcIsChecked = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.tlcIsElement = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.tlcIfcObjAux = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.tlcConnections = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.bbiElementProps = new DevExpress.XtraBars.BarButtonItem();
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
			((System.ComponentModel.ISupportInitialize)(this.reFilter)).BeginInit();
			this.SuspendLayout();
			// 
			// sccMainTree
			// 
			this.sccMainTree.Location = new System.Drawing.Point(0, 20);
			this.sccMainTree.Size = new System.Drawing.Size(312, 494);
			this.sccMainTree.SplitterPosition = 348;
			// 
			// tlMain
			// 
			this.tlMain.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlcId,
            this.tlcParentId,
            this.tlcName,
            this.tlcIfcType,
            this.tlcDescription,
            this.tlcChecked,
            this.tlcIsChecked,
            this.tlcIsElement,
            this.tlcIfcObjAux,
            this.tlcConnections});
			this.tlMain.Size = new System.Drawing.Size(312, 348);
			// 
			// bmMain
			// 
			this.bmMain.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bbiTest,
            this.bbiFilter,
            this.bbiFilterV2,
            this.bbiElementProps});
			this.bmMain.MaxItemId = 5;
			this.bmMain.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.reFilter});
			// 
			// bar1
			// 
			this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiElementProps),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiTest)});
			this.bar1.OptionsBar.AllowQuickCustomization = false;
			this.bar1.OptionsBar.DrawBorder = false;
			this.bar1.OptionsBar.DrawDragBorder = false;
			this.bar1.OptionsBar.RotateWhenVertical = false;
			this.bar1.OptionsBar.UseWholeRow = true;
			// 
			// ppMain
			// 
			this.ppMain.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiFilter),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiTest)});
			// 
			// ttcCommon
			// 
			this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
			this.ttcCommon.Appearance.Options.UseFont = true;
			// 
			// bbiTest
			// 
			this.bbiTest.Caption = "Test";
			this.bbiTest.Id = 1;
			this.bbiTest.Name = "bbiTest";
			this.bbiTest.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiTest_ItemClick);
			// 
			// bbiFilter
			// 
			this.bbiFilter.Caption = "Filter";
			this.bbiFilter.Edit = this.reFilter;
			this.bbiFilter.Id = 2;
			this.bbiFilter.Name = "bbiFilter";
			this.bbiFilter.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
			this.bbiFilter.Size = new System.Drawing.Size(55, 0);
			// 
			// reFilter
			// 
			this.reFilter.AutoHeight = false;
			this.reFilter.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo, "Filter", -1, true, true, false, editorButtonImageOptions1, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, serializableAppearanceObject2, serializableAppearanceObject3, serializableAppearanceObject4, "", null, null, DevExpress.Utils.ToolTipAnchor.Default)});
			this.reFilter.Name = "reFilter";
			this.reFilter.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			// 
			// bbiFilterV2
			// 
			this.bbiFilterV2.ActAsDropDown = true;
			this.bbiFilterV2.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
			this.bbiFilterV2.Caption = "Filter button";
			this.bbiFilterV2.Id = 3;
			this.bbiFilterV2.Name = "bbiFilterV2";
			// 
			// tlcId
			// 
			this.tlcId.Caption = "Id";
			this.tlcId.FieldName = "Id";
			this.tlcId.Name = "tlcId";
			this.tlcId.Width = 40;
			// 
			// tlcParentId
			// 
			this.tlcParentId.Caption = "ParentId";
			this.tlcParentId.FieldName = "ParentId";
			this.tlcParentId.Name = "tlcParentId";
			this.tlcParentId.Width = 124;
			// 
			// tlcName
			// 
			this.tlcName.Caption = "Name";
			this.tlcName.FieldName = "Name";
			this.tlcName.Name = "tlcName";
			this.tlcName.Visible = true;
			this.tlcName.VisibleIndex = 0;
			this.tlcName.Width = 123;
			// 
			// tlcIfcType
			// 
			this.tlcIfcType.Caption = "IfcType";
			this.tlcIfcType.FieldName = "IfcType";
			this.tlcIfcType.Name = "tlcIfcType";
			// 
			// tlcDescription
			// 
			this.tlcDescription.Caption = "Description";
			this.tlcDescription.FieldName = "Description";
			this.tlcDescription.Name = "tlcDescription";
			this.tlcDescription.Visible = true;
			this.tlcDescription.VisibleIndex = 1;
			// 
			// tlcChecked
			// 
			this.tlcChecked.Caption = "Checked";
			this.tlcChecked.FieldName = "Checked";
			this.tlcChecked.Name = "tlcChecked";
			// 
			// tlcIsChecked
			// 
			this.tlcIsChecked.Caption = "IsChecked";
			this.tlcIsChecked.FieldName = "IsChecked";
			this.tlcIsChecked.Name = "tlcIsChecked";
			// 
			// tlcIsElement
			// 
			this.tlcIsElement.Caption = "IsElement";
			this.tlcIsElement.FieldName = "IsElement";
			this.tlcIsElement.Name = "tlcIsElement";
			// 
			// tlcIfcObjAux
			// 
			this.tlcIfcObjAux.Caption = "IfcObjAux";
			this.tlcIfcObjAux.FieldName = "IfcObjAux";
			this.tlcIfcObjAux.Name = "tlcIfcObjAux";
			// 
			// tlcConnections
			// 
			this.tlcConnections.Caption = "Connections";
			this.tlcConnections.FieldName = "Connections";
			this.tlcConnections.Name = "tlcConnections";
			// 
			// bbiElementProps
			// 
			this.bbiElementProps.Caption = "Element properties";
			this.bbiElementProps.Id = 4;
			this.bbiElementProps.Name = "bbiElementProps";
			this.bbiElementProps.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiElementProps_ItemClick);
			// 
			// IfcModelTreeCtrl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "IfcModelTreeCtrl";
			this.Size = new System.Drawing.Size(312, 514);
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
			((System.ComponentModel.ISupportInitialize)(this.reFilter)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private DevExpress.XtraBars.BarButtonItem bbiTest;
		private DevExpress.XtraBars.BarEditItem bbiFilter;
		private DevExpress.XtraEditors.Repository.RepositoryItemPopupContainerEdit reFilter;
		private DevExpress.XtraBars.BarButtonItem bbiFilterV2;
		private DevExpress.XtraTreeList.Columns.TreeListColumn tlcId;
		private DevExpress.XtraTreeList.Columns.TreeListColumn tlcParentId;
		private DevExpress.XtraTreeList.Columns.TreeListColumn tlcName;
		private DevExpress.XtraTreeList.Columns.TreeListColumn tlcIfcType;
		private DevExpress.XtraTreeList.Columns.TreeListColumn tlcDescription;
		private DevExpress.XtraTreeList.Columns.TreeListColumn tlcChecked;
		private DevExpress.XtraTreeList.Columns.TreeListColumn tlcIsChecked;
		private DevExpress.XtraTreeList.Columns.TreeListColumn tlcIsElement;
		private DevExpress.XtraTreeList.Columns.TreeListColumn tlcIfcObjAux;
		private DevExpress.XtraTreeList.Columns.TreeListColumn tlcConnections;
		private DevExpress.XtraBars.BarButtonItem bbiElementProps;
		#endregion
	}
}
