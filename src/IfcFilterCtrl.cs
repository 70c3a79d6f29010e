/*
 * Shows the IFC objects of a measurement's filter as a checkable, filterable DevExpress tree, with
 * a combo for the object type and a button to choose property columns. SetMsrmnt binds a
 * measurement: it fills the type list, restores the saved column layout or builds default columns,
 * binds the tree to Filter.IfcObjects, applies the stored filter string and pushes the resulting
 * object ids to the model. Filter changes and check changes recalculate the measurement over the
 * visible, checked product nodes, mark hidden products, and send refresh notifications for the
 * views and the active sheet. DoSave writes the active filter string and the tree layout back into
 * the measurement. While columns or the data source are rebuilt, the tree's event handlers are
 * detached so that filter, row-filter and unbound-data callbacks do not run against a half-built
 * tree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.Utils;
using System.Data;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System.IO;
using System.Drawing.Imaging;

using bririzoMsrmntsIfc;
using bririzoLib;
using vdIFC;
using VectorDraw.Professional.vdObjects;
using bririzoDrawings;

namespace sysaRix
{
    /// <summary>
    /// User control that edits one IfcMsrmnt's filter; it needs the constructor that takes a
    /// project, since the parameterless one leaves m_Proj null and registers no handlers.
    /// </summary>
    public class IfcFilterCtrl : ILVSLib.ilUserControl
    {
        /// <summary>
        /// Project whose ProjGID addresses the refresh notifications sent after filtering or
        /// checking.
        /// </summary>
        private IProjectDomainExt   m_Proj;
        private IfcMsrmnt           m_Msrmnt;
        /// <summary>
        /// When true, the type list, handler registration in Init, restoring unchecked ids and
        /// publishing to the model are all skipped, and the whole-tree check is not applied.
        /// </summary>
        private bool                m_IsForCalc;
        /// <summary>
        /// Hidden column whose cell value is the IfcObject itself; the tree operations read each
        /// node's object through it.
        /// </summary>
        private TreeListColumn      m_ObjClmn;
        /// <summary>
        /// Index 0 is the name column, filled from IfcObject.Name; index 1 is the hidden object
        /// column. Neither counts as a selected property.
        /// </summary>
        private static string[]     StandardColumns = 
        { 
            "Name", 
            "Obj"
        };

        /// <summary>
        /// Copied from SetMsrmnt; BeforeCheckNode reads it to allow or block checkbox changes.
        /// </summary>
        private bool m_IsEnabled = false;

        private PanelControl panelControl1;
        private LabelControl labelControl1;
        private ComboBoxEdit cbeIfcType;
        private TreeListColumn tlcName;
        private TreeListColumn tlcDescription;
        private TreeListColumn tlcType;
        private TreeListColumn tlcifcObj;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private SimpleButton sbSelectProps;
        private TreeList tlElmnts;
        private IContainer components = null;


        public IfcFilterCtrl()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Init needs the isForCalc flag, so both fields are set before it runs.
        /// </summary>
        public IfcFilterCtrl(IProjectDomainExt proj, bool isForCalc)
        {
            InitializeComponent();

            m_Proj = proj;
            m_IsForCalc = isForCalc;

            Init();
        }


        private void SetButtons()
        { }


        /// <summary>
        /// Copies the tree's filter on/off state into the measurement, then runs the post-filter
        /// steps.
        /// </summary>
        private void tlElmnts_ColumnFilterChanged(object sender, EventArgs e)
        {
            m_Msrmnt.Filter.IsEnabled = tlElmnts.ActiveFilterEnabled;
            AfterFilterSet();
        }


        /// <summary>
        /// If the string differs (ignoring case), it is assigned and the tree's filter-change
        /// handler does the follow-up work. If it is equal, nothing changes in the tree, so
        /// AfterFilterSet is called directly to keep the same effects.
        /// </summary>
        private void SetFilterStr(string filterStr)
        {
            if (string.Compare(filterStr, tlElmnts.ActiveFilterString, true) != 0)
                tlElmnts.ActiveFilterString = filterStr;
            else
                AfterFilterSet();
        }


        /// <summary>
        /// to call when we have changed filter string via code
        /// </summary>
        private void AfterFilterSet()
        {
            // Unchecked ids are restored first, so the calculation below counts only the nodes
            // that should stay checked.
            SetNodesCheckState();

            // Marks each product's IsFilterHidden from its node's visibility;
            // SetIfcObjectsVisibility describes the rule.
            SetIfcObjectsVisibility p = new SetIfcObjectsVisibility(m_ObjClmn);

            tlElmnts.BeginUpdate();
            tlElmnts.NodesIterator.DoOperation(p);
            tlElmnts.EndUpdate();

            // The calculation takes visible and checked products only (ignoreCheckState is false).
            m_Msrmnt.Calculate(GetFilteredNodes(false));
            ILVSLib.Notifications.NotificationsManager.SendNotification(new ILVSLib.ProjectViewNotificationMessage(ILVSLib.ProjectViewNotificationCode.RefreshViews,
                m_Proj.ProjGID, new ILVSLib.pncRefreshViewsInfo() { IsIfcModel = true }));
            ILVSLib.Notifications.NotificationsManager.SendNotification(new ILVSLib.SheetNotificationMessage(ILVSLib.DrawingNotificationCode.RefreshActiveSheetAsync,
                m_Proj.ProjGID, new ILVSLib.dncRefreshSheetInfo() { ZoomExtends = true }));
        }


        [System.Security.SecuritySafeCritical]
        private void tlElmnts_CustomRowFilter(object sender, CustomRowFilterEventArgs e)
        {
            // Only non-product objects such as containers are handled here. Products, and rows
            // that are not IfcObjects, keep the tree's normal filter result.
            IfcObject aIfcObject = e.Row as IfcObject;
            if (aIfcObject != null && !(aIfcObject.IfcObjAux is vdIFCProduct))
            {
                // A container is shown only while some descendant product is visible. For example,
                // a storey whose walls are all filtered out is hidden.
                e.Node.Visible = HasVisibleChildren(e.Node);
                e.Handled = true;
            }
        }


        /// <summary>
        /// Recurses through the subtree. A child that has children counts only through its own
        /// descendants, and its Visible flag is not read. A leaf counts by its Visible flag. A node
        /// with no children returns false.
        /// </summary>
        private bool HasVisibleChildren(TreeListNode node)
        {
            foreach (TreeListNode childNode in node.Nodes)
                if (childNode.HasChildren)
                {
                    if (HasVisibleChildren(childNode))
                        return true;
                }
                else if (childNode.Visible)
                    return true;
            return false;
        }


        private void tlElmnts_CustomUnboundColumnData(object sender, TreeListCustomColumnDataEventArgs e)
        {
            // Cell values come from GetCellValue. Rows that are not IfcObjects get null, and
            // writes are ignored because columns are created with AllowEdit off.
            if (e.IsGetData)
            {
                IfcObject p = e.Row as IfcObject;
                if (p != null)
                {
                    e.Value = GetCellValue(p, e.Column);
                }
                else
                    e.Value = null;
            }
            else if (e.IsSetData)
            {}
        }


        /// <summary>
        /// A check change marks the measurement dirty and recalculates over the checked visible
        /// products. Only the sheet is refreshed, not the project views.
        /// </summary>
        private void tlElmnts_AfterCheckNode(object sender, NodeEventArgs e)
        {
            m_Msrmnt.SetIsDirty();
            m_Msrmnt.Calculate(GetFilteredNodes(false));
            ILVSLib.Notifications.NotificationsManager.SendNotification(new ILVSLib.SheetNotificationMessage(ILVSLib.DrawingNotificationCode.RefreshActiveSheetAsync,
                m_Proj.ProjGID, new ILVSLib.dncRefreshSheetInfo() { ZoomExtends = true }));
        }


        /// <summary>
        /// The order matters: the type must be known before columns are restored or built, columns
        /// before the tree is bound, and the tree before the filter string is applied and results
        /// are published.
        /// </summary>
        public void SetMsrmnt(IfcMsrmnt msrmnt, bool enabled)
        {
            m_Msrmnt = msrmnt;
            m_IsEnabled = enabled;

            PrepareElementsType();

            try
            {
                // Detached so that restoring or resetting columns, which clears the filter string,
                // does not run AfterFilterSet early.
                tlElmnts.ColumnFilterChanged -= new EventHandler(tlElmnts_ColumnFilterChanged);
                if (!RestoreTreeLayout())
                    ResetColumns(null);
            }
            finally
            {
                tlElmnts.ColumnFilterChanged += new EventHandler(tlElmnts_ColumnFilterChanged);
            }

            PrepareTree();

            // A stored filter string is applied only when the filter is marked enabled; otherwise
            // the tree filter is cleared.
            SetFilterStr(m_Msrmnt.Filter.IsEnabled ? m_Msrmnt.Filter.ActiveStr : string.Empty);

            PublishFiltering();
            // Resets the dirty state after the loading steps above, which may change check states.
            m_Msrmnt.SetIsClean();

            // user interaction
            tlElmnts.OptionsBehavior.ReadOnly = !enabled;
            tlElmnts.OptionsFilter.AllowAutoFilterConditionChange = enabled ? DefaultBoolean.True : DefaultBoolean.False;
            tlElmnts.OptionsFilter.AllowColumnMRUFilterList = enabled;
            tlElmnts.OptionsFilter.AllowFilterEditor = enabled;
            tlElmnts.OptionsFilter.AllowMRUFilterList = enabled;
            cbeIfcType.ReadOnly = !enabled;
            sbSelectProps.Enabled = enabled;
        }


        /// <summary>
        /// Re-unchecks every id stored in Filter.ElmntsUnChecked. The true argument passes the
        /// state down to child nodes through recursive checking.
        /// </summary>
        private void SetNodesCheckState()
        {
            if (m_IsForCalc)
                return;

            if (string.IsNullOrEmpty(m_Msrmnt.Filter.ElmntsUnChecked))
                return;

            var listUnChecked = m_Msrmnt.Filter.GetUnCheckedIds();
            foreach (ulong id in listUnChecked)
            {
                TreeListNode node = tlElmnts.FindNodeByKeyID(id);
                tlElmnts.SetNodeCheckState(node, CheckState.Unchecked, true);
            }
        }


        /// <summary>
        /// Fills the combo with the model's types. If no type is stored and the list is not empty,
        /// the first type is stored as the default before it is selected.
        /// </summary>
        private void PrepareElementsType()
        {
            if (m_IsForCalc)
                return;

            List<IIfcObjectType> list = m_Msrmnt.Model.GroupByType(true).ToList();
            cbeIfcType.Properties.Items.Clear();
            foreach (var type in list)
                cbeIfcType.Properties.Items.Add(type.IfcType);
            // HideTextEditor makes the combo selection-only, so ElmntsType can only become one of
            // the listed types.
            cbeIfcType.Properties.TextEditStyle = TextEditStyles.HideTextEditor;
            if (String.IsNullOrEmpty(m_Msrmnt.Filter.ElmntsType) && list.Count > 0)
                m_Msrmnt.Filter.ElmntsType = list[0].IfcType;
            cbeIfcType.SelectedItem = m_Msrmnt.Filter.ElmntsType;
        }


        /// <summary>
        /// Called once from the constructor. BeforeCheckNode and AfterCheckNode are subscribed only
        /// here, so with isForCalc true, check changes are neither gated nor recalculated.
        /// </summary>
        private void Init()
        {
            if (m_IsForCalc)
                return;

            tlElmnts.OptionsLayout.LayoutVersion = Guid.Empty.ToString();

            tlElmnts.CustomUnboundColumnData += new CustomColumnDataEventHandler(tlElmnts_CustomUnboundColumnData);
            tlElmnts.CustomRowFilter += new CustomRowFilterEventHandler(tlElmnts_CustomRowFilter);
            tlElmnts.ColumnFilterChanged += new EventHandler(tlElmnts_ColumnFilterChanged);
            tlElmnts.AfterCheckNode += new NodeEventHandler(tlElmnts_AfterCheckNode);

            tlElmnts.BeforeCheckNode += new CheckNodeEventHandler(tlElmnts_BeforeCheckNode);

            cbeIfcType.SelectedValueChanged += new EventHandler(cbeIfcType_SelectedValueChanged);
        }


        private void tlElmnts_BeforeCheckNode(object sender, CheckNodeEventArgs e)
        {
            // Blocks every checkbox change while the control is disabled.
            e.CanCheck = m_IsEnabled;
        }


        /// <summary>
        /// Binds the tree to a BindingList over Filter.IfcObjects. Handlers are detached during
        /// binding and reattached in finally, along with the cursor, even if binding throws.
        /// </summary>
        private void PrepareTree()
        {
            var cursor = Cursor.Current;

            try
            {
                Cursor.Current = Cursors.WaitCursor;
                tlElmnts.CustomUnboundColumnData -= new CustomColumnDataEventHandler(tlElmnts_CustomUnboundColumnData);
                tlElmnts.CustomRowFilter -= new CustomRowFilterEventHandler(tlElmnts_CustomRowFilter);
                tlElmnts.ColumnFilterChanged -= new EventHandler(tlElmnts_ColumnFilterChanged);

                // Builds the hierarchy from Id and ParentId; objects whose ParentId equals
                // RootValue 0 become top-level nodes.
                tlElmnts.KeyFieldName = "Id";
                tlElmnts.ParentFieldName = "ParentId";
                tlElmnts.RootValue = 0;

                tlElmnts.OptionsView.CheckBoxStyle = DefaultNodeCheckBoxStyle.Check;
                tlElmnts.OptionsBehavior.AllowRecursiveNodeChecking = true;
                // The check state is bound to each object's Checked field. With recursive
                // checking, checking a parent also sets its descendants.
                tlElmnts.CheckBoxFieldName = "Checked";

                tlElmnts.BeginUpdate();
                ILVSLib.ilUIUtils.AssignDataSource(tlElmnts, new BindingList<IIfcObject>(m_Msrmnt.Filter.IfcObjects));

                tlElmnts.OptionsView.AutoWidth = false;

                tlElmnts.ExpandAll();

                if (!m_IsForCalc)
                {
                    // Checks the model root recursively, so a freshly bound tree starts fully
                    // checked.
                    TreeListNode startNode = tlElmnts.FindNodeByKeyID(m_Msrmnt.Model.RootId);
                    tlElmnts.SetNodeCheckState(startNode, CheckState.Checked, true);
                }

                tlElmnts.ForceInitialize();

                SetButtons();
            }
            finally
            {
                tlElmnts.EndUpdate();
                tlElmnts.ColumnFilterChanged += new EventHandler(tlElmnts_ColumnFilterChanged);
                tlElmnts.CustomRowFilter += new CustomRowFilterEventHandler(tlElmnts_CustomRowFilter);
                tlElmnts.CustomUnboundColumnData += new CustomColumnDataEventHandler(tlElmnts_CustomUnboundColumnData);
                Cursor.Current = cursor;
            }
        }


        private void cbeIfcType_SelectedValueChanged(object sender, EventArgs e)
        {
            // Acts only on a real type change. Properties depend on the type, so the filter is
            // cleared and the columns and tree are rebuilt.
            if (m_Msrmnt.Filter.ElmntsType != cbeIfcType.SelectedItem.ToString())
            {
                m_Msrmnt.Filter.ElmntsType = cbeIfcType.SelectedItem.ToString();
                ClearFilter();
            }
        }


        /// <summary>
        /// Sends the ids of the visible, checked products to the model's ApplyFilter, then asks the
        /// views and the active sheet to refresh.
        /// </summary>
        public void PublishFiltering()
        {
            if (m_IsForCalc)
                return;

            List<IIfcObject> list = GetFilteredNodes(false);
            m_Msrmnt.Model.ApplyFilter(null, list.Select(p => p.Id).ToList());

            ILVSLib.Notifications.NotificationsManager.SendNotification(new ILVSLib.ProjectViewNotificationMessage(ILVSLib.ProjectViewNotificationCode.RefreshViews,
                m_Proj.ProjGID, new ILVSLib.pncRefreshViewsInfo() { IsIfcModel = true }));
            ILVSLib.Notifications.NotificationsManager.SendNotification(new ILVSLib.SheetNotificationMessage(ILVSLib.DrawingNotificationCode.RefreshActiveSheetAsync,
                m_Proj.ProjGID, new ILVSLib.dncRefreshSheetInfo() { ZoomExtends = true }));
        }


        public void DoSave()
        {
            // A disabled filter is saved as an empty string, so SetMsrmnt restores it as no
            // filter.
            m_Msrmnt.Filter.ActiveStr = tlElmnts.ActiveFilterEnabled ? tlElmnts.ActiveFilterString : string.Empty;
            StoreTreeLayout();
        }


        private void sbSelectProps_Click(object sender, System.EventArgs e)
        {
            SelectColumns();
        }


        /// <summary>
        /// Returns false when no layout is stored, and the caller then builds default columns. The
        /// outer finally clears and enables the tree filter on both paths; SetMsrmnt reapplies the
        /// stored string later.
        /// </summary>
        private bool RestoreTreeLayout()
        {
            try
            {
                if (m_Msrmnt.ElmntsLayout == null)
                    return false;

                try
                {
                    tlElmnts.CustomUnboundColumnData -= new CustomColumnDataEventHandler(tlElmnts_CustomUnboundColumnData);
                    MemoryStream stream = new MemoryStream(m_Msrmnt.ElmntsLayout);
                    tlElmnts.Columns.Clear();
                    ILVSLib.ilLIB.RestoreTreeListLayout(tlElmnts, stream);
                    // Called for its side effect: it sets each restored column's Tag to the model
                    // property that GetCellValue reads.
                    GetSelectedProps();
                    // The restored layout is expected to contain the "Obj" column; it is looked up
                    // and hidden again.
                    m_ObjClmn = tlElmnts.Columns.ColumnByFieldName(StandardColumns[1]);
                    m_ObjClmn.Visible = false;
                }
                finally
                {
                    tlElmnts.CustomUnboundColumnData += new CustomColumnDataEventHandler(tlElmnts_CustomUnboundColumnData);
                }
                return true;
            }
            finally
            {
                tlElmnts.ActiveFilterString = string.Empty;
                tlElmnts.ActiveFilterEnabled = true;
            }
        }


        /// <summary>
        /// Tags every column, standard ones included, with the property found from its caption for
        /// the current type. It returns the captions of non-standard columns in column order.
        /// </summary>
        private List<string> GetSelectedProps()
        {
            List<string> selectedProps = new List<string>();
            foreach (TreeListColumn clmn in tlElmnts.Columns)
            {
                string propName = clmn.Caption;
                IIfcObjectProp prop = m_Msrmnt.Model.GetProp(m_Msrmnt.Filter.ElmntsType, propName);
                clmn.Tag = prop;
                if (IsStandardClmn(propName))
                    continue;
                selectedProps.Add(propName);
            }

            return selectedProps;
        }


        private void StoreTreeLayout()
        {
            MemoryStream stream = new MemoryStream();
            // The full layout is saved, including columns and filter; RestoreTreeLayout reads
            // these bytes back.
            tlElmnts.SaveLayoutToStream(stream, OptionsLayoutBase.FullLayout);
            stream.Position = 0;
            m_Msrmnt.ElmntsLayout = stream.ToArray();
        }


        /// <summary>
        /// Exact, case-sensitive match against StandardColumns.
        /// </summary>
        private bool IsStandardClmn(string name)
        {
            foreach (string clmnName in StandardColumns)
                if (clmnName == name)
                    return true;
            return false;
        }


        /// <summary>
        /// Rebuilds the columns as Name, then the hidden Obj, then every property named in
        /// visibleProps. Properties named in the current filter string are added too, so the filter
        /// keeps its columns. The caller's list is extended in place.
        /// </summary>
        private void ResetColumns(List<string> visibleProps)
        {
            if (visibleProps == null)
                visibleProps = new List<string>();

            var cursor = Cursor.Current;

            try
            {
                tlElmnts.BeginUpdate();

                tlElmnts.Columns.Clear();

                tlElmnts.OptionsView.AutoWidth = false;

                AddColumn(UnboundColumnType.String, StandardColumns[0], null);//"Name",
                m_ObjClmn = AddColumn(UnboundColumnType.Bound, StandardColumns[1], null);
                m_ObjClmn.Visible = false;

                // Collects each bracketed field name from the filter string. For example,
                // "[Pset__Area] > 5 And [Name] = 'x'" yields "Pset.Area" after "__" becomes "."
                // again, while "Name" is skipped as standard.
                string filterStr = tlElmnts.ActiveFilterString;
                while (true)
                {
                    int pos = filterStr.IndexOf("[");
                    if (pos < 0)
                        break;
                    filterStr = filterStr.Remove(0, pos + 1);

                    pos = filterStr.IndexOf("]");
                    if (pos < 0)
                        break;
                    string propName = filterStr.Substring(0, pos);
                    filterStr = filterStr.Remove(0, pos + 1);

                    propName = propName.Replace("__", ".");
                    // ignore standard and already listed clmns
                    if (IsStandardClmn(propName) || visibleProps.IndexOf(propName) >= 0)
                        continue;
                    visibleProps.Add(propName);
                }

                foreach (var clmn in visibleProps)
                {
                    // A name with no property for the current type gets no column. Numeric
                    // properties get decimal columns so they filter and sort as numbers.
                    IIfcObjectProp prop = m_Msrmnt.Model.GetProp(m_Msrmnt.Filter.ElmntsType, clmn);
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
        /// The field name swaps "." for "__" and ResetColumns reverses it when parsing filter
        /// strings. The caption keeps the dotted name, which GetSelectedProps uses for property
        /// lookup.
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
            clmn.Tag = tagObj;
            tlElmnts.Columns.Add(clmn);
            return clmn;
        }


        [System.Security.SecuritySafeCritical]
        public object GetCellValue(IfcObject obj, TreeListColumn clmn)
        {
            // Standard columns are matched by field name. The object column returns the IfcObject
            // itself, which the tree operations read back.
            if (clmn.FieldName == StandardColumns[0])
                return obj.Name;
            else if (clmn.FieldName == StandardColumns[1])
                return obj;

            // Only products carry property groups; other objects show empty property cells.
            if (!(obj.IfcObjAux is vdIFCProduct))
                return null;
            // The column's Tag supplies the property group and property name. A missing group or
            // property gives null.
            vdIFCProperties propGrp = (obj.IfcObjAux as vdIFCProduct).PropertiesGroup.FindName((clmn.Tag as IfcObjectProp).PropGroup);
            if (propGrp == null)
                return null;
            vdXProperty xProp = propGrp.Properties.FindName((clmn.Tag as IfcObjectProp).PropName);
            return (xProp != null) ? xProp.PropValue : null;
        }


        /// <summary>
        /// Walks every node in the tree. Products that are visible, and also checked unless
        /// ignoreCheckState is true, are collected in walk order.
        /// </summary>
        public List<IIfcObject> GetFilteredNodes(bool ignoreCheckState)
        { 
            List<IIfcObject>        res = new List<IIfcObject>();
            GetElementVisibleNodes  p = new GetElementVisibleNodes(res, m_ObjClmn, ignoreCheckState);

            tlElmnts.BeginUpdate();
            tlElmnts.NodesIterator.DoOperation(p);
            tlElmnts.EndUpdate();

            return res;
        }


        /// <summary>
        /// Clears the filter first, then rebuilds the columns without extra properties, then
        /// rebinds the tree, which rechecks the root.
        /// </summary>
        public void ClearFilter()
        {
            SetFilterStr(string.Empty);
            ResetColumns(null);
            PrepareTree();
        }


        private void SelectColumns()
        {
            // The current selection is passed to the dialog; on OK the columns are rebuilt from
            // that same list.
            List<string> visibleProps = GetSelectedProps();
            using (IfcSelectPropsFrm frm = new IfcSelectPropsFrm(Guid.Empty, m_Msrmnt, visibleProps))
            {
                if (frm.ShowDialog() == DialogResult.OK)
                    ResetColumns(visibleProps);
            }
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            this.panelControl1 = new PanelControl();
            this.sbSelectProps = new SimpleButton();
            this.cbeIfcType = new ComboBoxEdit();
            this.labelControl1 = new LabelControl();
            this.tlcName = new TreeListColumn();
            this.tlcDescription = new TreeListColumn();
            this.tlcType = new TreeListColumn();
            this.tlcifcObj = new TreeListColumn();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.tlElmnts = new TreeList();
            ((ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((ISupportInitialize)(this.cbeIfcType.Properties)).BeginInit();
            ((ISupportInitialize)(this.gridView1)).BeginInit();
            ((ISupportInitialize)(this.tlElmnts)).BeginInit();
            this.SuspendLayout();
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.sbSelectProps);
            this.panelControl1.Controls.Add(this.cbeIfcType);
            this.panelControl1.Controls.Add(this.labelControl1);
            this.panelControl1.Dock = DockStyle.Top;
            this.panelControl1.Location = new Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new Size(448, 30);
            this.panelControl1.TabIndex = 0;
            // 
            // sbSelectProps
            // 
            this.sbSelectProps.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.sbSelectProps.Location = new Point(333, 3);
            this.sbSelectProps.Name = "sbSelectProps";
            this.sbSelectProps.Size = new Size(106, 22);
            this.sbSelectProps.TabIndex = 3;
            this.sbSelectProps.Text = "Select properties";
            this.sbSelectProps.Click += new EventHandler(this.sbSelectProps_Click);
            // 
            // cbeIfcType
            // 
            this.cbeIfcType.Location = new Point(91, 4);
            this.cbeIfcType.Name = "cbeIfcType";
            this.cbeIfcType.Properties.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Combo)});
            this.cbeIfcType.Size = new Size(206, 20);
            this.cbeIfcType.TabIndex = 2;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new Point(5, 5);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new Size(57, 13);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "Object type";
            // 
            // tlcName
            // 
            this.tlcName.Caption = "Name";
            this.tlcName.FieldName = "Name";
            this.tlcName.Name = "tlcName";
            this.tlcName.OptionsColumn.AllowEdit = false;
            this.tlcName.OptionsColumn.AllowFocus = false;
            this.tlcName.OptionsColumn.ReadOnly = true;
            this.tlcName.Visible = true;
            this.tlcName.VisibleIndex = 1;
            this.tlcName.Width = 62;
            // 
            // tlcDescription
            // 
            this.tlcDescription.Caption = "Description";
            this.tlcDescription.FieldName = "Description";
            this.tlcDescription.Name = "tlcDescription";
            this.tlcDescription.OptionsColumn.AllowEdit = false;
            this.tlcDescription.OptionsColumn.AllowFocus = false;
            this.tlcDescription.OptionsColumn.ReadOnly = true;
            this.tlcDescription.Visible = true;
            this.tlcDescription.VisibleIndex = 2;
            this.tlcDescription.Width = 43;
            // 
            // tlcType
            // 
            this.tlcType.Caption = "Type";
            this.tlcType.FieldName = "Type";
            this.tlcType.Name = "tlcType";
            this.tlcType.OptionsColumn.AllowEdit = false;
            this.tlcType.OptionsColumn.AllowFocus = false;
            this.tlcType.OptionsColumn.ReadOnly = true;
            this.tlcType.Visible = true;
            this.tlcType.VisibleIndex = 0;
            this.tlcType.Width = 102;
            // 
            // tlcifcObj
            // 
            this.tlcifcObj.Caption = "ifcObj";
            this.tlcifcObj.FieldName = "ifcObj";
            this.tlcifcObj.Name = "tlcifcObj";
            // 
            // gridView1
            // 
            this.gridView1.Name = "gridView1";
            // 
            // tlElmnts
            // 
            this.tlElmnts.Dock = DockStyle.Fill;
            this.tlElmnts.Location = new Point(0, 30);
            this.tlElmnts.Name = "tlElmnts";
            this.tlElmnts.Size = new Size(448, 324);
            this.tlElmnts.TabIndex = 1;
            // 
            // IfcFilterCtrl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tlElmnts);
            this.Controls.Add(this.panelControl1);
            this.Name = "IfcFilterCtrl";
            this.Size = new Size(448, 354);
            ((ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.panelControl1.PerformLayout();
            ((ISupportInitialize)(this.cbeIfcType.Properties)).EndInit();
            ((ISupportInitialize)(this.gridView1)).EndInit();
            ((ISupportInitialize)(this.tlElmnts)).EndInit();
            this.ResumeLayout(false);
        }
    }


    /// <summary>
    /// Tree operation that adds each qualifying node's product object to the caller's list.
    /// </summary>
    public class GetElementVisibleNodes : TreeListOperation
    {
        private TreeListColumn              m_ObjClmn;
        private List<IIfcObject>            m_Elements;
        private bool                        m_IgnoreCheckState;


        public GetElementVisibleNodes(List<IIfcObject> elements, TreeListColumn objClmn, bool ignoreCheckState)
        {
            m_Elements = elements;
            m_ObjClmn = objClmn;
            m_IgnoreCheckState = ignoreCheckState;
        }


        [System.Security.SecuritySafeCritical]
        public override void Execute(TreeListNode node)
        { 
            // Each node is tested on its own. A checked, visible child is collected even if its
            // parent is unchecked.
            if (!node.Visible || (!m_IgnoreCheckState && !node.Checked))
                return;

            IfcObject p = node.GetValue(m_ObjClmn) as IfcObject;
            // Container objects are never collected; only products reach the result.
            if (p != null && (p.IfcObjAux is vdIFCProduct))
                m_Elements.Add(p);
        }
    }


    /// <summary>
    /// Tree operation that syncs each product's IsFilterHidden with the tree filter result.
    /// </summary>
    public class SetIfcObjectsVisibility : TreeListOperation
    {
        private TreeListColumn              m_ObjClmn;


        public SetIfcObjectsVisibility(TreeListColumn objClmn)
        {
            m_ObjClmn = objClmn;
        }


        [System.Security.SecuritySafeCritical]
        public override void Execute(TreeListNode node)
        { 
            // Only visibility is copied. Check state is not considered, and non-product objects
            // are left unchanged.
            IfcObject p = node.GetValue(m_ObjClmn) as IfcObject;
            if (p != null && (p.IfcObjAux is vdIFCProduct))
                p.IsFilterHidden = !node.Visible;
        }
    }
}
