/*
 * Lists a measurement's filtered IFC objects in a checkbox tree, with one column for each chosen
 * property. UpdateMsrmnt must be called first, because every other path reads m_Msrmnt. It loads
 * the objects, either restores the saved column layout or rebuilds the columns from the property
 * names in the filter string, and then applies that filter string. Unbound cell values come from
 * GetCellValue, which reads the vdIFC property groups. The row filter hides non-product nodes that
 * have no children. Filter edits are written back to Filter.ActiveStr, and DoSave stores the
 * layout in ElmntsLayout for the next restore. GetVisibleRows returns the product objects that are
 * both visible and checked.
 */
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraTreeList.Nodes;
using bririzoLib;
using bririzoMsrmntsBaseUI;
using bririzoMsrmntsIfc;
using ILVSLib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;
using VectorDraw.Professional.vdObjects;

namespace sysaRix
{
    public class IfcPropsTreeCtrl : ILVSLib.ilUserControl
    {
        /// <summary>
        /// Index 0 is the "Name" column and index 1 is the hidden "Obj" column, which holds the row
        /// object itself. Neither is treated as an IFC property.
        /// </summary>
        private static string[] StandardColumns = new string[] { "Name", "Obj" };

        IfcMsrmnt m_Msrmnt = null;
        /// <summary>
        /// This is the hidden Obj column, which GetElementNodes reads to recover each node's
        /// IfcObject.
        /// </summary>
        TreeListColumn m_ObjClmn = null;

        private TreeList tlElmnts;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public IfcPropsTreeCtrl()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            tlElmnts.OptionsLayout.LayoutVersion = Guid.Empty.ToString();

            // These handlers are attached here. LoadTypeProps and UpdateMsrmnt detach them while
            // rebuilding and attach them again in finally blocks.
            tlElmnts.CustomUnboundColumnData += new CustomColumnDataEventHandler(tlElmnts_CustomUnboundColumnData);
            tlElmnts.CustomRowFilter += new CustomRowFilterEventHandler(tlElmnts_CustomRowFilter);
            tlElmnts.ColumnFilterChanged += new EventHandler(tlElmnts_ColumnFilterChanged);

            tlElmnts.KeyFieldName = "Id";
            tlElmnts.ParentFieldName = "ParentId";
            // Objects whose ParentId is 0 are the top-level nodes.
            tlElmnts.RootValue = 0;
            tlElmnts.OptionsView.CheckBoxStyle = DevExpress.XtraTreeList.DefaultNodeCheckBoxStyle.Check;
            tlElmnts.OptionsBehavior.AllowRecursiveNodeChecking = true;
            tlElmnts.CheckBoxFieldName = "Checked";
        }

        private void SetButtons()
        {
        }

        /// <summary>
        /// The stored filter string is applied while the unbound-data and row-filter handlers are
        /// detached. The finally block reattaches them and then calls RefreshDataSource, so cell
        /// values and row visibility are computed with the handlers in place.
        /// </summary>
        public void UpdateMsrmnt(IfcMsrmnt msrmnt)
        {
            m_Msrmnt = msrmnt;

            LoadTypeProps(true);

            try
            {
                tlElmnts.CustomUnboundColumnData -= tlElmnts_CustomUnboundColumnData;
                tlElmnts.CustomRowFilter -= tlElmnts_CustomRowFilter;
                tlElmnts.ActiveFilterString = m_Msrmnt.Filter.ActiveStr;
            }
            finally
            {
                tlElmnts.CustomRowFilter += tlElmnts_CustomRowFilter;
                tlElmnts.CustomUnboundColumnData += tlElmnts_CustomUnboundColumnData;
                tlElmnts.RefreshDataSource();
            }
        }

        /// <summary>
        /// When restoreTreeLayout is false, or no layout is saved, the columns are rebuilt from the
        /// filter string. BestFitColumns runs only when restoreTreeLayout is false.
        /// </summary>
        private void LoadTypeProps(bool restoreTreeLayout)
        {
            Cursor cursor = Cursor.Current;

            try
            {
                Cursor.Current = Cursors.WaitCursor;
                tlElmnts.CustomUnboundColumnData -= tlElmnts_CustomUnboundColumnData;
                tlElmnts.CustomRowFilter -= tlElmnts_CustomRowFilter;

                // Because of short-circuit evaluation, RestoreTreeLayout is attempted only when
                // restoreTreeLayout is true.
                if (!restoreTreeLayout || !RestoreTreeLayout())
                    ResetColumns(null);
                tlElmnts.BeginUpdate();
                ilUIUtils.AssignDataSource(tlElmnts, new BindingList<IIfcObject>(m_Msrmnt.Filter.IfcObjects));
                tlElmnts.OptionsView.AutoWidth = false;
                tlElmnts.ExpandAll();
                TreeListNode rootNode = tlElmnts.FindNodeByKeyID(m_Msrmnt.Model.RootId);
                // Checks every node, starting from the root. This matters because GetVisibleRows
                // collects only checked nodes.
                tlElmnts.SetNodeCheckState(rootNode, CheckState.Checked, true);
                tlElmnts.ForceInitialize();
                if (!restoreTreeLayout)
                    tlElmnts.BestFitColumns();
                SetButtons();
            }
            finally
            {
                tlElmnts.EndUpdate();
                tlElmnts.CustomRowFilter += tlElmnts_CustomRowFilter;
                tlElmnts.CustomUnboundColumnData += tlElmnts_CustomUnboundColumnData;
                Cursor.Current = cursor;
            }
        }

        /// <summary>
        /// Returns false when no layout bytes are stored. Otherwise it replaces all columns with
        /// the saved ones and tags them again with model properties. The returned list of
        /// GetVisibleProps is ignored here. It then finds the Obj column by field name and hides
        /// it.
        /// </summary>
        private bool RestoreTreeLayout()
        {
            if (m_Msrmnt.ElmntsLayout == null)
                return false;

            MemoryStream layoutStream = new MemoryStream(m_Msrmnt.ElmntsLayout);
            tlElmnts.Columns.Clear();
            ilLIB.RestoreTreeListLayout(tlElmnts, layoutStream);

            GetVisibleProps();
            // Make object column invisible
            m_ObjClmn = tlElmnts.Columns.ColumnByFieldName(StandardColumns[1]);
            m_ObjClmn.Visible = false;

            return true;
        }

        /// <summary>
        /// Tags every column with the model property whose name matches its caption, which
        /// GetCellValue later reads. It returns the captions of all columns except Name and Obj.
        /// </summary>
        private List<string> GetVisibleProps()
        {

            List<string> visibleProps = new List<string>();

            foreach (TreeListColumn clmn in tlElmnts.Columns)
            {
                string name = clmn.Caption;

                IIfcObjectProp prop = m_Msrmnt.Model.GetProp(m_Msrmnt.Filter.ElmntsType, name);
                clmn.Tag = prop;

                if (!IsStandardClmn(name))
                    visibleProps.Add(name);
            }

            return visibleProps;
        }

        private void StoreTreeLayout()
        {
            MemoryStream layoutStream = new MemoryStream();
            // Saves the full layout to a byte array, and RestoreTreeLayout reads the same array
            // back.
            tlElmnts.SaveLayoutToStream(layoutStream, DevExpress.Utils.OptionsLayoutBase.FullLayout);
            layoutStream.Position = 0;
            m_Msrmnt.ElmntsLayout = layoutStream.ToArray();
        }

        private bool IsStandardClmn(string name)
        {
            foreach (string propName in StandardColumns)
                if (propName == name)
                    return true;

            return false;
        }

        /// <summary>
        /// Rebuilds the columns in this order: Name, then the hidden Obj column, then each property
        /// named in the filter string or in visibleProps. The caller's list is modified in place,
        /// and duplicates are skipped.
        /// </summary>
        private void ResetColumns(List<string> visibleProps)
        {
            if (visibleProps == null) visibleProps = new List<string>();

            Cursor cursor = Cursor.Current;

            try
            {
                tlElmnts.BeginUpdate();

                tlElmnts.Columns.Clear();
                tlElmnts.OptionsView.AutoWidth = false;
                AddColumn(UnboundColumnType.String, StandardColumns[0], null);
                m_ObjClmn = AddColumn(UnboundColumnType.Bound, StandardColumns[1], null);
                m_ObjClmn.Visible = false;

                // parse the string and get the properties
                string filterStr = m_Msrmnt.Filter.ActiveStr;
                // For example, given "[Pset__Area] > 5 And [Name] = 'x'", the first pass takes
                // "Pset__Area" and turns it into "Pset.Area". The second pass takes "Name", which
                // is a standard column and is skipped. The loop ends when no "[" remains, or when
                // a "[" has no closing "]".
                while (true)
                {
                    int ind = filterStr.IndexOf("[");
                    if (ind < 0)
                        break;

                    filterStr = filterStr.Remove(0, ind + 1);
                    ind = filterStr.IndexOf("]");
                    if (ind < 0)
                        break;
                    string name = filterStr.Substring(0, ind);
                    filterStr = filterStr.Remove(0, ind + 1);
                    // Reverses the "." to "__" replacement that AddColumn applies to field names.
                    name = name.Replace("__", ".");
                    if (!IsStandardClmn(name))
                        if (visibleProps.IndexOf(name) < 0)
                            visibleProps.Add(name);
                }

                foreach (string propName in visibleProps)
                {
                    bririzoLib.IIfcObjectProp prop = m_Msrmnt.Model.GetProp(m_Msrmnt.Filter.ElmntsType, propName);
                    // Names the model does not know are skipped. Numeric properties get Decimal
                    // columns, and all others get String columns.
                    if (prop != null)
                        AddColumn(prop.Type == IfcObjectPropType.Numeric ? UnboundColumnType.Decimal : UnboundColumnType.String, prop.Name, prop);
                }
            }
            finally
            {
                tlElmnts.EndUpdate();
                Cursor.Current = cursor;
            }
        }

        /// <summary>
        /// Adds a read-only column whose field name has each "." replaced by "__" while the caption
        /// keeps the original name. The tag holds the property that GetCellValue looks up.
        /// </summary>
        private TreeListColumn AddColumn(UnboundColumnType unboundColumnType, string fldName, object tagObj)
        {
            TreeListColumn clmn = new TreeListColumn();
            clmn.UnboundType = unboundColumnType;
            clmn.Visible = true;
            clmn.OptionsColumn.AllowEdit = false;

            clmn.FieldName = fldName.Replace(".", "__");
            clmn.Caption = fldName;
            clmn.Visible = true;

            // Store which property to get
            clmn.Tag = tagObj;

            tlElmnts.Columns.Add(clmn);

            return clmn;
        }

        private void tlElmnts_ColumnFilterChanged(object sender, EventArgs e)
        {
            // Writes the current filter back to the measurement, where UpdateMsrmnt and
            // ResetColumns read it.
            m_Msrmnt.Filter.ActiveStr = (sender as TreeList).ActiveFilterString;
        }

        /// <summary>
        /// Rows that are not IfcObject rows, and product rows, are left to the normal column
        /// filter. Any other object is shown only while it has child nodes, and marking the event
        /// handled overrides the column filter for that row.
        /// </summary>
        private void tlElmnts_CustomRowFilter(object sender, CustomRowFilterEventArgs e)
        {
            IfcObject obj = e.Row as IfcObject;
            
            if (obj == null) return;
            if (obj.IfcObjAux is vdIFC.vdIFCProduct) return;    //Do not filter elements

            // Check if Row should be visible or not
            e.Node.Visible = e.Node.HasChildren;
            e.Handled = true;
        }

        /// <summary>
        /// Only supplies data to the grid. Values written from the grid are ignored.
        /// </summary>
        void tlElmnts_CustomUnboundColumnData(object sender, TreeListCustomColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                IfcObject obj = e.Row as IfcObject;
                if (obj != null)
                    e.Value = GetCellValue(obj, e.Column);
                else
                    e.Value = null;
            }
        }

        /// <summary>
        /// Name and Obj are matched by field name. Every other column requires an IfcObjectProp in
        /// Tag, as set by ResetColumns or GetVisibleProps. The value is found by group name and
        /// then by property name, and the result is null if either lookup fails or the object is
        /// not a product.
        /// </summary>
        public object GetCellValue(IfcObject obj, TreeListColumn clmn)
        {
            if (clmn.FieldName == StandardColumns[0])
                return obj.Name;
            else if (clmn.FieldName == StandardColumns[1])
                return obj;
            if (!(obj.IfcObjAux is vdIFC.vdIFCProduct)) return null;

            // Find XProperties that matches the group name
            vdIFC.vdIFCProperties grp = ((vdIFC.vdIFCProduct)obj.IfcObjAux).PropertiesGroup.FindName(((IfcObjectProp)clmn.Tag).PropGroup);
            if (grp == null) return null;

            vdXProperty prop = grp.Properties.FindName(((IfcObjectProp)clmn.Tag).PropName);
            return (prop == null) ? null : prop.PropValue;
        }

        public List<IIfcObject> GetVisibleRows()
        {
            List<IIfcObject> elmnts = new List<IIfcObject>();
            // The operation visits the nodes and appends matching objects to elmnts. The Obj
            // column is passed in so each node's object can be read.
            GetElementNodes activeNodes = new GetElementNodes(elmnts, m_ObjClmn);
            tlElmnts.BeginUpdate();
            tlElmnts.NodesIterator.DoOperation(activeNodes);
            tlElmnts.EndUpdate();
            return elmnts;
        }

        public void ClearFilter()
        {
            tlElmnts.ActiveFilterString = string.Empty;
            // Reloads without the saved layout, so the columns are rebuilt from Filter.ActiveStr
            // and then best-fitted.
            LoadTypeProps(false);
        }

        public void SelectColumns()
        {
            List<string> visibleProps = this.GetVisibleProps();

            // The dialog receives the same list instance that ResetColumns later reads once the
            // user confirms with OK.
            using (IfcSelectPropsFrm selPropsFrm = new IfcSelectPropsFrm(Guid.Empty, m_Msrmnt, visibleProps))
            {
                if (selPropsFrm.ShowDialog() == DialogResult.OK)
                    ResetColumns(visibleProps);
            }
        }

        private void bbiSelectColumns_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            SelectColumns();
        }

        //----------------------------------------

        public void DoSave()
        {
            // Stores the current layout into the measurement, so the next UpdateMsrmnt restores
            // these columns.
            StoreTreeLayout();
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

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tlElmnts = new DevExpress.XtraTreeList.TreeList();
            ((System.ComponentModel.ISupportInitialize)(this.tlElmnts)).BeginInit();
            this.SuspendLayout();
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // tlElmnts
            // 
            this.tlElmnts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlElmnts.Location = new System.Drawing.Point(0, 0);
            this.tlElmnts.Name = "tlElmnts";
            this.tlElmnts.Size = new System.Drawing.Size(309, 409);
            this.tlElmnts.TabIndex = 0;
            // 
            // IfcPropsTreeCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tlElmnts);
            this.Name = "IfcPropsTreeCtrl";
            this.Size = new System.Drawing.Size(309, 409);
            ((System.ComponentModel.ISupportInitialize)(this.tlElmnts)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
    //------------------------------------------------------
    public class GetElementNodes : DevExpress.XtraTreeList.Nodes.Operations.TreeListOperation
    {
        TreeListColumn m_ObjClmn;
        List<IIfcObject> m_Elements;

        public GetElementNodes(List<IIfcObject> elements, TreeListColumn objClmn)
        {
            m_Elements = elements;
            m_ObjClmn = objClmn;
        }

        /// <summary>
        /// Collects a node only when it is visible and checked and its Obj value is a product, so
        /// container nodes are never returned.
        /// </summary>
        public override void Execute(TreeListNode node)
        {
            if (node.Visible && node.Checked)
            {
                IfcObject obj = node.GetValue(m_ObjClmn) as IfcObject;
                if (obj != null && obj.IfcObjAux is vdIFC.vdIFCProduct)
                    m_Elements.Add(obj);
            }
        }
    }
    //------------------------------------------------------
}
