// Stand-in for DevExpress XtraTreeList (not served by NuGet): the tree list control, a UserControl
// holding a filter box, a caption line and a System.Windows.Forms.TreeView, written from the
// module's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;

namespace DevExpress.XtraTreeList
{
    /// <summary>
    /// Builds nodes from a data source by KeyFieldName/ParentFieldName/RootValue, shows the visible
    /// columns' text of each node, binds ticks to CheckBoxFieldName, filters by
    /// ActiveFilterString and CustomRowFilter. Between BeginUpdate and EndUpdate the node model
    /// stays current while the view is redrawn once at the end.
    /// </summary>
    public class TreeList : UserControl, ISupportInitialize
    {
        #region Data
        private readonly TreeView m_View;
        private readonly Label m_Header;
        private readonly Panel m_FilterPanel;
        private readonly TextBox m_FilterBox;
        private readonly TreeListNodes m_Nodes;
        private readonly Dictionary<string, TreeListNode> m_KeyMap = new Dictionary<string, TreeListNode>();
        private readonly Dictionary<Type, PropertyDescriptorCollection> m_PropCache = new Dictionary<Type, PropertyDescriptorCollection>();

        private object m_DataSource;
        private string m_KeyFieldName = "";
        private string m_ParentFieldName = "";
        private string m_CheckBoxFieldName = "";
        private object m_RootValue;
        private object m_SelectImageList;
        private string m_FilterString = "";
        private bool m_FilterEnabled = true;
        private bool m_FilterError;

        private int m_UpdateCount;
        private int m_InitCount;
        private int m_Syncing;
        private int m_Filtering;
        private bool m_DataDirty;
        private bool m_ViewDirty;
        private TreeListNode m_Focused;
        private CheckState? m_PendingCheck;
        #endregion

        #region Construction
        public TreeList()
        {
            m_Nodes = new TreeListNodes();
            Columns = new TreeListColumnCollection(this);
            Selection = new TreeListMultiSelection(this);
            NodesIterator = new TreeListNodesIterator(this);
            OptionsView.m_Changed = OptionsFilter.m_Changed = OptionsSelection.m_Changed = RefreshViewOrDefer;

            m_View = new TreeView { Dock = DockStyle.Fill, HideSelection = false, Name = "tvNodes" };
            m_View.DrawMode = TreeViewDrawMode.OwnerDrawText;
            m_View.DrawNode += View_DrawNode;
            m_View.AfterSelect += View_AfterSelect;
            m_View.BeforeCheck += View_BeforeCheck;
            m_View.AfterCheck += View_AfterCheck;
            m_View.AfterExpand += (s, e) => { if (m_Syncing == 0 && e.Node?.Tag is TreeListNode n) n.m_Expanded = true; };
            m_View.AfterCollapse += (s, e) => { if (m_Syncing == 0 && e.Node?.Tag is TreeListNode n) n.m_Expanded = false; };
            m_View.MouseDown += (s, e) => OnMouseDown(ToOwn(e));
            m_View.MouseUp += (s, e) => OnMouseUp(ToOwn(e));
            m_View.MouseMove += (s, e) => OnMouseMove(ToOwn(e));
            m_View.Click += (s, e) => OnClick(e);
            m_View.DoubleClick += (s, e) => OnDoubleClick(e);
            m_View.KeyDown += (s, e) => OnKeyDown(e);
            m_View.KeyUp += (s, e) => OnKeyUp(e);
            m_View.KeyPress += (s, e) => OnKeyPress(e);

            m_Header = new Label { Dock = DockStyle.Top, Height = 18, AutoEllipsis = true, Visible = false,
                BorderStyle = BorderStyle.FixedSingle, TextAlign = ContentAlignment.MiddleLeft, Name = "lblColumns" };
            m_FilterBox = new TextBox { Dock = DockStyle.Fill, Name = "tbFilter" };
            m_FilterBox.KeyDown += FilterBox_KeyDown;
            m_FilterPanel = new Panel { Dock = DockStyle.Top, Height = 22, Visible = false, Name = "pnlFilter" };
            m_FilterPanel.Controls.Add(m_FilterBox);
            m_FilterPanel.Controls.Add(new Label { Text = "Filter:", Dock = DockStyle.Left, AutoSize = true, TextAlign = ContentAlignment.MiddleLeft });

            // The last one added docks first: filter box on top, then the captions, then the nodes.
            Controls.Add(m_View);
            Controls.Add(m_Header);
            Controls.Add(m_FilterPanel);
        }

        public void BeginInit() { m_InitCount++; }

        public void EndInit()
        {
            if (m_InitCount > 0) m_InitCount--;
            Flush();
        }
        #endregion

        #region Properties
        public TreeListColumnCollection Columns { get; }
        public TreeListNodes Nodes { get { EnsureNodes(); return m_Nodes; } }
        public TreeListNodesIterator NodesIterator { get; }
        public TreeListMultiSelection Selection { get; }
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public List<TreeListColumn> VisibleColumns => Columns.VisibleOrdered();
        /// <summary>The bar manager that gives the menus (kept only).</summary>
        public object MenuManager { get; set; }

        public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
        public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
        public TreeListOptionsSelection OptionsSelection { get; } = new TreeListOptionsSelection();
        public TreeListOptionsFilter OptionsFilter { get; } = new TreeListOptionsFilter();
        public TreeListOptionsMenu OptionsMenu { get; } = new TreeListOptionsMenu();
        public TreeListOptionsNavigation OptionsNavigation { get; } = new TreeListOptionsNavigation();
        public TreeListOptionsLayout OptionsLayout { get; } = new TreeListOptionsLayout();

        /// <summary>An ImageList (typed object as in the callers); GetSelectImage picks each index.</summary>
        public object SelectImageList { get => m_SelectImageList; set { if (value != m_SelectImageList) { m_SelectImageList = value; RefreshViewOrDefer(); } } }

        private bool InUpdate => m_UpdateCount > 0 || m_InitCount > 0;
        #endregion

        #region Events
        public event NodeEventHandler AfterFocusNode;
        public event CheckNodeEventHandler BeforeCheckNode;
        public event NodeEventHandler AfterCheckNode;
        public event GetSelectImageEventHandler GetSelectImage;
        public event CustomColumnDataEventHandler CustomUnboundColumnData;
        public event CustomRowFilterEventHandler CustomRowFilter;
        public event EventHandler ColumnFilterChanged;
        #endregion

        #region Binding
        /// <summary>An IList (BindingList, List), a DataTable/DataView or an IListSource.</summary>
        public object DataSource
        {
            get => m_DataSource;
            set
            {
                m_DataSource = value;
                // Bound with no columns, the tree gets one per field of the source's item type (a
                // typed list's declared one) but the service fields: key, parent and check box (the
                // tick shows that one).
                System.Reflection.PropertyInfo item = value?.GetType().GetProperty("Item", new[] { typeof(int) });
                if (value != null && Columns.Count == 0)
                    foreach (PropertyDescriptor p in item != null && !(value is ITypedList) ? TypeDescriptor.GetProperties(item.PropertyType) : ListBindingHelper.GetListItemProperties(value))
                        if (p.Name != m_KeyFieldName && p.Name != m_ParentFieldName && p.Name != m_CheckBoxFieldName)
                            Columns.Add(new TreeListColumn { FieldName = p.Name, Caption = p.DisplayName, Visible = true });
                InvalidateData();
            }
        }
        public string KeyFieldName
        {
            get => m_KeyFieldName;
            set { if ((value ?? "") != m_KeyFieldName) { m_KeyFieldName = value ?? ""; InvalidateData(); } }
        }
        public string ParentFieldName
        {
            get => m_ParentFieldName;
            set { if ((value ?? "") != m_ParentFieldName) { m_ParentFieldName = value ?? ""; InvalidateData(); } }
        }
        /// <summary>Rows whose parent value equals this one (compared by value) are roots.</summary>
        public object RootValue
        {
            get => m_RootValue;
            set
            {
                bool same = KeyText(value) == KeyText(m_RootValue);
                m_RootValue = value;
                if (!same) InvalidateData();
            }
        }

        public void BeginUpdate() { m_UpdateCount++; }

        public void EndUpdate()
        {
            if (m_UpdateCount > 0) m_UpdateCount--;
            Flush();
        }

        /// <summary>Builds the nodes now (the view follows unless an update is open).</summary>
        public void ForceInitialize() { EnsureNodes(); Flush(); }

        public void RefreshDataSource()
        {
            m_DataDirty = true;
            EnsureNodes();
            RefreshViewOrDefer();
        }

        public void ClearNodes()
        {
            bool hadFocus = m_Focused != null;
            m_DataDirty = false;
            m_Nodes.m_List.Clear();
            m_KeyMap.Clear();
            Selection.ClearCore();
            m_Focused = null;
            RefreshViewOrDefer();
            if (hadFocus) AfterFocusNode?.Invoke(this, new NodeEventArgs(null));
        }

        public TreeListNode FindNodeByKeyID(object key)
        {
            EnsureNodes();
            return m_KeyMap.TryGetValue(KeyText(key), out TreeListNode node) ? node : null;
        }

        /// <summary>The n-th node a user sees (visible nodes, children of expanded nodes only).</summary>
        public TreeListNode GetNodeByVisibleIndex(int index) =>
            index < 0 ? null : ShownNodes().Skip(index).FirstOrDefault();

        public void ExpandAll() { foreach (TreeListNode n in PreOrder(Nodes)) n.m_Expanded = true; RefreshViewOrDefer(); }

        public void CollapseAll() { foreach (TreeListNode n in PreOrder(Nodes)) n.m_Expanded = false; RefreshViewOrDefer(); }

        private void InvalidateData()
        {
            m_DataDirty = true;
            m_ViewDirty = true;
            Flush();
        }

        private void Flush()
        {
            if (InUpdate) return;
            EnsureNodes();
            if (m_ViewDirty) RefreshView();
        }

        private void EnsureNodes()
        {
            if (m_DataDirty) BuildNodes();
        }

        private static IList RowsOf(object dataSource)
        {
            switch (dataSource)
            {
                case null: return new object[0];
                case IListSource source: return source.GetList();
                case IList list: return list;
                case IEnumerable items: return items.Cast<object>().ToList();
                default: return new[] { dataSource };
            }
        }

        /// <summary>Rebuilds the nodes from the rows, keeping focus, expansion and unbound ticks by key.</summary>
        private void BuildNodes()
        {
            m_DataDirty = false;
            string oldFocus = m_Focused?.m_Key;
            HashSet<string> expanded = new HashSet<string>();
            Dictionary<string, CheckState> checks = new Dictionary<string, CheckState>();
            foreach (TreeListNode n in PreOrder(m_Nodes))
            {
                if (n.m_Expanded) expanded.Add(n.m_Key);
                checks[n.m_Key] = n.m_CheckState;
            }
            m_Nodes.m_List.Clear();
            m_KeyMap.Clear();
            Selection.ClearCore();
            m_Focused = null;

            IList rows = RowsOf(m_DataSource);
            bool hierarchical = m_KeyFieldName.Length > 0 && m_ParentFieldName.Length > 0;
            string root = KeyText(m_RootValue);
            Dictionary<string, List<TreeListNode>> byParent = new Dictionary<string, List<TreeListNode>>();
            Dictionary<string, TreeListNode> firstByKey = new Dictionary<string, TreeListNode>();
            Stack<TreeListNode> pending = new Stack<TreeListNode>();
            for (int i = 0; i < rows.Count; i++)
            {
                TreeListNode node = new TreeListNode(this, i, rows[i]);
                node.m_Key = m_KeyFieldName.Length > 0 ? KeyText(ReadField(rows[i], m_KeyFieldName)) : "#" + i;
                if (!firstByKey.ContainsKey(node.m_Key)) firstByKey[node.m_Key] = node;
                string parent = hierarchical ? KeyText(ReadField(rows[i], m_ParentFieldName)) : root;
                if (parent == root) { m_Nodes.m_List.Add(node); continue; }
                if (!byParent.TryGetValue(parent, out List<TreeListNode> siblings)) byParent[parent] = siblings = new List<TreeListNode>();
                siblings.Add(node);
            }

            // Each child list is taken once, so cycles and rows without a reachable parent drop out.
            for (int i = m_Nodes.Count - 1; i >= 0; i--) pending.Push(m_Nodes.m_List[i]);
            while (pending.Count > 0)
            {
                TreeListNode node = pending.Pop();
                if (!m_KeyMap.ContainsKey(node.m_Key)) m_KeyMap[node.m_Key] = node;
                if (firstByKey[node.m_Key] != node || !byParent.TryGetValue(node.m_Key, out List<TreeListNode> children)) continue;
                byParent.Remove(node.m_Key);
                foreach (TreeListNode child in children) { child.m_Parent = node; node.Nodes.m_List.Add(child); }
                for (int i = children.Count - 1; i >= 0; i--) pending.Push(children[i]);
            }

            foreach (TreeListNode n in PreOrder(m_Nodes))
            {
                n.m_Expanded = expanded.Contains(n.m_Key);
                n.m_CheckState = m_CheckBoxFieldName.Length > 0 ? ReadCheck(n)
                    : checks.TryGetValue(n.m_Key, out CheckState state) ? state : CheckState.Unchecked;
            }
            // A ticked parent over mixed children shows as indeterminate (the field keeps true).
            if (m_CheckBoxFieldName.Length > 0 && OptionsBehavior.AllowRecursiveNodeChecking)
                foreach (TreeListNode n in PreOrder(m_Nodes).AsEnumerable().Reverse())
                    if (n.HasChildren && n.m_CheckState == CheckState.Checked && n.Nodes.m_List.Any(c => c.m_CheckState != CheckState.Checked))
                        n.m_CheckState = CheckState.Indeterminate;
            SortNodes(m_Nodes, SortColumns());
            ApplyFilterCore();

            TreeListNode focus = oldFocus != null && m_KeyMap.TryGetValue(oldFocus, out TreeListNode same) ? same : ShownNodes().FirstOrDefault();
            m_Focused = focus;
            if (focus != null) Selection.AddCore(focus);
            m_ViewDirty = true;
            if (oldFocus != focus?.m_Key) AfterFocusNode?.Invoke(this, new NodeEventArgs(focus));
        }
        #endregion

        #region Values
        internal PropertyDescriptor FindProperty(object row, string name)
        {
            if (row == null || string.IsNullOrEmpty(name)) return null;
            PropertyDescriptorCollection props;
            if (row is ICustomTypeDescriptor) props = TypeDescriptor.GetProperties(row);
            else if (!m_PropCache.TryGetValue(row.GetType(), out props)) m_PropCache[row.GetType()] = props = TypeDescriptor.GetProperties(row);
            return props.Find(name, false) ?? props.Find(name, true);
        }

        private object ReadField(object row, string name)
        {
            PropertyDescriptor pd = FindProperty(row, name);
            if (pd == null) return null;
            try { return pd.GetValue(row); }
            catch (Exception) { return null; }
        }

        /// <summary>Text by which keys and parent values are compared: 0, 0UL and "0" are one value.</summary>
        internal static string KeyText(object value)
        {
            if (value == null || value is DBNull) return "";
            if (value is Enum) value = Convert.ToInt64(value, CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>A bound column reads the row property; otherwise CustomUnboundColumnData is asked.</summary>
        internal object GetCellValue(TreeListNode node, TreeListColumn column)
        {
            if (column.UnboundType == UnboundColumnType.Bound)
            {
                PropertyDescriptor pd = FindProperty(node.m_Row, column.FieldName);
                if (pd != null) { try { return pd.GetValue(node.m_Row); } catch (Exception) { return null; } }
            }
            TreeListCustomColumnDataEventArgs e = new TreeListCustomColumnDataEventArgs(column, node.m_Row, true, null);
            CustomUnboundColumnData?.Invoke(this, e);
            // With no handler attached an unbound column still shows a row property of its name.
            if (e.Value == null && column.UnboundType != UnboundColumnType.Bound) return ReadField(node.m_Row, column.FieldName);
            return e.Value;
        }

        internal object GetNodeValue(TreeListNode node, object column)
        {
            if (column is TreeListColumn col) return GetCellValue(node, col);
            if (column is int index) return index >= 0 && index < Columns.Count ? GetCellValue(node, Columns[index]) : null;
            string fieldName = Convert.ToString(column, CultureInfo.InvariantCulture);
            col = Columns.ColumnByFieldName(fieldName);
            return col != null ? GetCellValue(node, col) : ReadField(node.m_Row, fieldName);
        }

        internal static string FormatValue(object value)
        {
            if (value == null || value is DBNull) return "";
            return value is IFormattable f ? f.ToString(null, CultureInfo.CurrentCulture) : value.ToString();
        }

        /// <summary>The visible columns' display text in VisibleIndex order (empty cells left out).</summary>
        internal string NodeText(TreeListNode node) => NodeText(node, Columns.VisibleOrdered());

        /// <summary>
        /// The cells are joined into one line of text per node, while DevExpress shows each column
        /// in its own cell under its own header.
        /// </summary>
        private string NodeText(TreeListNode node, List<TreeListColumn> columns)
        {
            if (columns.Count == 0) return FormatValue(ReadField(node.m_Row, m_KeyFieldName));
            return string.Join(" | ", columns.Select(c => FormatValue(GetCellValue(node, c))).Where(t => t.Length > 0));
        }
        #endregion

        #region Sorting
        private List<TreeListColumn> SortColumns() => Columns.Where(c => c.SortOrder != SortOrder.None).ToList();

        /// <summary>Orders siblings by the sorted columns, then by row position.</summary>
        private void SortNodes(TreeListNodes nodes, List<TreeListColumn> sortColumns)
        {
            if (nodes.Count > 1)
            {
                Dictionary<TreeListNode, object[]> keys = nodes.m_List.ToDictionary(n => n, n => sortColumns.Select(c => GetCellValue(n, c)).ToArray());
                nodes.m_List.Sort((a, b) =>
                {
                    for (int i = 0; i < sortColumns.Count; i++)
                    {
                        int r = CompareValues(keys[a][i], keys[b][i]);
                        if (r != 0) return sortColumns[i].SortOrder == SortOrder.Descending ? -r : r;
                    }
                    return a.Id.CompareTo(b.Id);
                });
            }
            foreach (TreeListNode n in nodes.m_List) SortNodes(n.Nodes, sortColumns);
        }

        private static int CompareValues(object a, object b)
        {
            bool aNull = a == null || a is DBNull, bNull = b == null || b is DBNull;
            if (aNull || bNull) return aNull == bNull ? 0 : aNull ? -1 : 1;
            if (TreeListFilter.IsNumericType(a.GetType()) && TreeListFilter.IsNumericType(b.GetType()))
                return Convert.ToDouble(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(b, CultureInfo.InvariantCulture));
            if (a.GetType() == b.GetType() && a is IComparable comparable) return comparable.CompareTo(b);
            return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture);
        }

        internal void OnColumnsChanged(bool sortChanged)
        {
            if (sortChanged && !m_DataDirty) SortNodes(m_Nodes, SortColumns());
            RefreshViewOrDefer();
        }
        #endregion

        #region Check boxes
        /// <summary>The bool (or CheckState) row field that holds each node's tick, read and written.</summary>
        public string CheckBoxFieldName
        {
            get => m_CheckBoxFieldName;
            set
            {
                if ((value ?? "") == m_CheckBoxFieldName) return;
                m_CheckBoxFieldName = value ?? "";
                if (m_CheckBoxFieldName.Length > 0 && !m_DataDirty)
                    foreach (TreeListNode n in PreOrder(m_Nodes)) n.m_CheckState = ReadCheck(n);
                RefreshViewOrDefer();
            }
        }

        /// <summary>Sets a node's tick (and its descendants' when recursive); a null node does nothing.</summary>
        public void SetNodeCheckState(TreeListNode node, CheckState state, bool recursive)
        {
            if (node == null) return;
            EnsureNodes();
            SetCheckCore(node, state);
            if (!recursive) return;
            foreach (TreeListNode child in PreOrder(node.Nodes)) SetCheckCore(child, state);
            if (OptionsBehavior.AllowRecursiveNodeChecking) UpdateParentChecks(node);
        }

        private CheckState ReadCheck(TreeListNode node)
        {
            object value = ReadField(node.m_Row, m_CheckBoxFieldName);
            if (value is CheckState state) return state;
            if (value == null || value is DBNull) return CheckState.Unchecked;
            try { return Convert.ToBoolean(value, CultureInfo.InvariantCulture) ? CheckState.Checked : CheckState.Unchecked; }
            catch (Exception) { return CheckState.Unchecked; }
        }

        internal void SetCheckCore(TreeListNode node, CheckState state)
        {
            node.m_CheckState = state;
            PropertyDescriptor pd = m_CheckBoxFieldName.Length > 0 ? FindProperty(node.m_Row, m_CheckBoxFieldName) : null;
            if (pd != null && !pd.IsReadOnly)
            {
                Type type = Nullable.GetUnderlyingType(pd.PropertyType) ?? pd.PropertyType;
                if (type == typeof(CheckState)) pd.SetValue(node.m_Row, state);
                else if (type == typeof(bool)) pd.SetValue(node.m_Row, state != CheckState.Unchecked);
            }
            if (node.m_ViewNode == null || InUpdate) { m_ViewDirty = true; return; }
            m_Syncing++;
            try { node.m_ViewNode.Checked = state != CheckState.Unchecked; }
            finally { m_Syncing--; }
        }

        /// <summary>A parent is ticked when all children are, unticked when none are, else indeterminate.</summary>
        private void UpdateParentChecks(TreeListNode node)
        {
            for (TreeListNode p = node.m_Parent; p != null; p = p.m_Parent)
            {
                bool all = p.Nodes.m_List.All(c => c.m_CheckState == CheckState.Checked);
                bool none = p.Nodes.m_List.All(c => c.m_CheckState == CheckState.Unchecked);
                SetCheckCore(p, all ? CheckState.Checked : none ? CheckState.Unchecked : CheckState.Indeterminate);
            }
        }

        private void View_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            if (m_Syncing > 0 || !(e.Node?.Tag is TreeListNode node)) return;
            CheckState prev = node.m_CheckState;
            CheckNodeEventArgs args = new CheckNodeEventArgs(node, prev == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked);
            BeforeCheckNode?.Invoke(this, args);
            e.Cancel = !args.CanCheck;
            m_PendingCheck = args.CanCheck ? args.State : (CheckState?)null;
        }

        /// <summary>The one path of a user tick: the node, then (recursive checking) descendants and ancestors.</summary>
        private void View_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (m_Syncing > 0 || !(e.Node?.Tag is TreeListNode node)) return;
            CheckState state = m_PendingCheck ?? (e.Node.Checked ? CheckState.Checked : CheckState.Unchecked);
            m_PendingCheck = null;
            SetCheckCore(node, state);
            if (OptionsBehavior.AllowRecursiveNodeChecking)
            {
                foreach (TreeListNode child in PreOrder(node.Nodes)) SetCheckCore(child, state);
                UpdateParentChecks(node);
            }
            AfterCheckNode?.Invoke(this, new NodeEventArgs(node));
        }
        #endregion

        #region Filtering
        /// <summary>Criteria such as "[Pset__Width] > 2 And [Name] = 'x'"; a change raises ColumnFilterChanged.</summary>
        public string ActiveFilterString
        {
            get => m_FilterString;
            set
            {
                value = value ?? "";
                if (value == m_FilterString) return;
                m_FilterString = value;
                OnFilterChanged();
            }
        }

        public bool ActiveFilterEnabled
        {
            get => m_FilterEnabled;
            set { if (value != m_FilterEnabled) { m_FilterEnabled = value; OnFilterChanged(); } }
        }

        private void OnFilterChanged()
        {
            if (m_DataDirty) EnsureNodes();
            else ApplyFilterCore();
            RefreshViewOrDefer();
            UpdateChrome();
            ColumnFilterChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Each node takes the filter's result (true with no filter or an unreadable one), then
        /// CustomRowFilter is raised for it, children before parents.
        /// </summary>
        private void ApplyFilterCore()
        {
            List<TreeListNode> all = PreOrder(m_Nodes).ToList();
            HashSet<TreeListNode> passed = null;
            m_FilterError = false;
            if (m_FilterEnabled && m_FilterString.Trim().Length > 0 && all.Count > 0)
            {
                try { passed = TreeListFilter.Evaluate(this, all, m_FilterString); }
                catch (Exception ex) when (ex is System.Data.DataException || ex is ArgumentException || ex is FormatException
                                           || ex is InvalidCastException || ex is IndexOutOfRangeException)
                { m_FilterError = true; }
            }
            m_Filtering++;
            try { FilterNodes(m_Nodes, passed); }
            finally { m_Filtering--; }
            m_ViewDirty = true;
        }

        private void FilterNodes(TreeListNodes nodes, HashSet<TreeListNode> passed)
        {
            foreach (TreeListNode node in nodes.m_List)
            {
                FilterNodes(node.Nodes, passed);
                node.m_Visible = passed == null || passed.Contains(node);
                CustomRowFilter?.Invoke(this, new CustomRowFilterEventArgs(node, node.m_Row));
            }
        }

        internal void OnNodeVisibleChanged()
        {
            m_ViewDirty = true;
            if (m_Filtering == 0) Flush();
        }

        private void FilterBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                if (!m_FilterEnabled && m_FilterBox.Text.Trim().Length > 0) ActiveFilterEnabled = true;
                ActiveFilterString = m_FilterBox.Text.Trim();
            }
            else if (e.KeyCode == Keys.Escape)
                m_FilterBox.Text = m_FilterString;
        }
        #endregion

        #region Focus, selection and hit info
        public TreeListNode FocusedNode { get { EnsureNodes(); return m_Focused; } set => SetFocusedNodeCore(value, false); }

        public void SetFocusedNode(TreeListNode node) => SetFocusedNodeCore(node, false);

        /// <summary>Focus replaces the selection, except a user's Ctrl/Shift click with MultiSelect.</summary>
        private void SetFocusedNodeCore(TreeListNode node, bool byUser)
        {
            EnsureNodes();
            if (node != null && node.m_Tree != this) return;
            bool adds = byUser && OptionsSelection.MultiSelect && (ModifierKeys & (Keys.Control | Keys.Shift)) != 0;
            if (!adds) Selection.ClearCore();
            Selection.AddCore(node);
            OnSelectionChanged();
            if (node == m_Focused) return;
            m_Focused = node;
            if (!byUser && !InUpdate)
            {
                m_Syncing++;
                try { m_View.SelectedNode = node?.m_ViewNode; }
                finally { m_Syncing--; }
            }
            AfterFocusNode?.Invoke(this, new NodeEventArgs(node));
        }

        private void View_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (m_Syncing == 0) SetFocusedNodeCore(e.Node?.Tag as TreeListNode, true);
        }

        internal void OnSelectionChanged()
        {
            if (InUpdate) { m_ViewDirty = true; return; }
            foreach (TreeListNode n in PreOrder(m_Nodes))
            {
                if (n.m_ViewNode == null) continue;
                Color back = OptionsSelection.MultiSelect && n != m_Focused && Selection.Contains(n) ? Color.LightSteelBlue : Color.Empty;
                if (n.m_ViewNode.BackColor != back) n.m_ViewNode.BackColor = back;
            }
        }

        /// <summary>What lies under a point given in the tree list's client coordinates.</summary>
        public TreeListHitInfo CalcHitInfo(Point pt)
        {
            // Only the filter panel, the caption line and a whole node row are told apart here,
            // and no column is set. DevExpress also reports expand buttons, check boxes, images
            // and the column under the point.
            TreeListHitInfo info = new TreeListHitInfo();
            if (m_FilterPanel.Visible && m_FilterPanel.Bounds.Contains(pt)) { info.HitInfoType = HitInfoType.FilterPanel; return info; }
            if (m_Header.Visible && m_Header.Bounds.Contains(pt)) { info.HitInfoType = HitInfoType.Column; return info; }
            if (m_View.GetNodeAt(pt.X - m_View.Left, pt.Y - m_View.Top)?.Tag is TreeListNode node)
            {
                info.Node = node;
                info.HitInfoType = HitInfoType.Cell;
            }
            return info;
        }

        private MouseEventArgs ToOwn(MouseEventArgs e) =>
            new MouseEventArgs(e.Button, e.Clicks, e.X + m_View.Left, e.Y + m_View.Top, e.Delta);
        #endregion

        #region View
        private void RefreshViewOrDefer()
        {
            m_ViewDirty = true;
            Flush();
        }

        /// <summary>Redraws all shown nodes: hidden nodes and their subtrees are left out.</summary>
        private void RefreshView()
        {
            m_ViewDirty = false;
            List<TreeListColumn> columns = Columns.VisibleOrdered();
            ImageList images = m_SelectImageList as ImageList;
            m_Syncing++;
            m_View.BeginUpdate();
            try
            {
                m_View.CheckBoxes = OptionsView.CheckBoxStyle == DefaultNodeCheckBoxStyle.Check;
                if (m_View.ImageList != images) m_View.ImageList = images;
                m_View.Nodes.Clear();
                foreach (TreeListNode n in PreOrder(m_Nodes)) n.m_ViewNode = null;
                AddViewNodes(m_View.Nodes, m_Nodes, columns, images);
                foreach (TreeListNode n in PreOrder(m_Nodes))
                    if (n.m_Expanded && n.m_ViewNode != null && n.HasChildren) n.m_ViewNode.Expand();
                m_View.SelectedNode = m_Focused?.m_ViewNode;
            }
            finally
            {
                m_View.EndUpdate();
                m_Syncing--;
            }
            OnSelectionChanged();
            UpdateChrome();
        }

        /// <summary>A node's cells are read when it is painted, from the handlers attached then.</summary>
        private void View_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            if (e.Node.Tag is TreeListNode node)
            {
                string text = NodeText(node);
                if (e.Node.Text != text) e.Node.Text = text;
            }
            // Drawn here, because Mono's default drawing leaves a selected node's text blank.
            bool selected = (e.State & TreeNodeStates.Selected) != 0;
            Font font = e.Node.NodeFont ?? m_View.Font;
            Rectangle bounds = new Rectangle(e.Bounds.Location, TextRenderer.MeasureText(e.Node.Text, font));
            if (selected) e.Graphics.FillRectangle(SystemBrushes.Highlight, bounds);
            TextRenderer.DrawText(e.Graphics, e.Node.Text, font, bounds, selected ? SystemColors.HighlightText : m_View.ForeColor, TextFormatFlags.NoPrefix);
            if ((e.State & TreeNodeStates.Focused) != 0) ControlPaint.DrawFocusRectangle(e.Graphics, bounds);
        }

        private void AddViewNodes(TreeNodeCollection target, TreeListNodes nodes, List<TreeListColumn> columns, ImageList images)
        {
            List<TreeNode> shown = new List<TreeNode>();
            foreach (TreeListNode node in nodes.m_List)
            {
                if (!node.m_Visible) continue;
                TreeNode viewNode = new TreeNode(NodeText(node, columns)) { Tag = node, Checked = node.m_CheckState != CheckState.Unchecked };
                if (images != null)
                {
                    GetSelectImageEventArgs e = new GetSelectImageEventArgs(node);
                    GetSelectImage?.Invoke(this, e);
                    viewNode.ImageIndex = viewNode.SelectedImageIndex = e.NodeImageIndex;
                }
                node.m_ViewNode = viewNode;
                AddViewNodes(viewNode.Nodes, node.Nodes, columns, images);
                shown.Add(viewNode);
            }
            target.AddRange(shown.ToArray());
        }

        private void UpdateChrome()
        {
            List<TreeListColumn> columns = Columns.VisibleOrdered();
            // The captions become one text line of a label here, while DevExpress draws a separate
            // header for each column that can be sized, dragged and clicked.
            m_Header.Text = string.Join(" | ", columns.Select(c => c.ToString()));
            m_Header.Visible = OptionsView.ShowColumns && columns.Count > 0;
            m_FilterPanel.Visible = OptionsFilter.AllowFilterEditor;
            if (!m_FilterBox.Focused) m_FilterBox.Text = m_FilterString;
            m_FilterBox.BackColor = m_FilterError ? Color.MistyRose : SystemColors.Window;
        }

        /// <summary>The nodes a user sees, top to bottom.</summary>
        private IEnumerable<TreeListNode> ShownNodes()
        {
            EnsureNodes();
            Stack<TreeListNode> stack = new Stack<TreeListNode>(m_Nodes.m_List.AsEnumerable().Reverse());
            while (stack.Count > 0)
            {
                TreeListNode node = stack.Pop();
                if (!node.m_Visible) continue;
                yield return node;
                if (node.m_Expanded)
                    for (int i = node.Nodes.Count - 1; i >= 0; i--) stack.Push(node.Nodes.m_List[i]);
            }
        }

        /// <summary>All nodes below the given ones, depth-first, parents first (a snapshot).</summary>
        internal static List<TreeListNode> PreOrder(TreeListNodes nodes)
        {
            List<TreeListNode> result = new List<TreeListNode>();
            Stack<TreeListNode> stack = new Stack<TreeListNode>(nodes.m_List.AsEnumerable().Reverse());
            while (stack.Count > 0)
            {
                TreeListNode node = stack.Pop();
                result.Add(node);
                for (int i = node.Nodes.Count - 1; i >= 0; i--) stack.Push(node.Nodes.m_List[i]);
            }
            return result;
        }

        /// <summary>
        /// Does nothing in this stub, unlike DevExpress, where it widens or narrows the columns to
        /// fit their content.
        /// </summary>
        public void BestFitColumns() { }
        #endregion

        #region Layout
        /// <summary>Writes the columns as XML (the filter is not part of the layout).</summary>
        public void SaveLayoutToStream(Stream stream, OptionsLayoutBase options)
        {
            // The options argument is ignored here, whereas in DevExpress it selects which parts
            // of the layout are written; only the columns are saved, not the control's other
            // settings.
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, CloseOutput = false, Encoding = new UTF8Encoding(false) };
            using (XmlWriter w = XmlWriter.Create(stream, settings))
            {
                w.WriteStartElement("TreeListLayout");
                w.WriteAttributeString("LayoutVersion", OptionsLayout.LayoutVersion ?? "");
                foreach (TreeListColumn c in Columns)
                {
                    w.WriteStartElement("Column");
                    w.WriteAttributeString("Name", c.Name ?? "");
                    w.WriteAttributeString("FieldName", c.FieldName);
                    w.WriteAttributeString("Caption", c.Caption);
                    w.WriteAttributeString("Visible", XmlConvert.ToString(c.m_Visible));
                    w.WriteAttributeString("VisibleIndex", XmlConvert.ToString(c.m_VisibleIndex));
                    w.WriteAttributeString("Width", XmlConvert.ToString(c.Width));
                    w.WriteAttributeString("UnboundType", c.m_UnboundType.ToString());
                    w.WriteAttributeString("SortOrder", c.m_SortOrder.ToString());
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
        }

        public void RestoreLayoutFromStream(Stream stream) => RestoreLayoutFromStream(stream, null);

        /// <summary>
        /// Replaces the columns by the saved ones; a present column of the same Name (or, unnamed,
        /// of the same FieldName) is reused, so designer fields keep pointing at the tree's columns.
        /// </summary>
        public void RestoreLayoutFromStream(Stream stream, OptionsLayoutBase options)
        {
            // The options argument is ignored here, whereas in DevExpress it chooses which stored
            // parts are applied; only columns written by this stub's save are read back.
            XmlDocument doc = new XmlDocument();
            try
            {
                using (XmlReader r = XmlReader.Create(stream, new XmlReaderSettings { CloseInput = false })) doc.Load(r);
            }
            catch (XmlException) { return; }
            if (doc.DocumentElement == null || doc.DocumentElement.Name != "TreeListLayout") return;

            List<TreeListColumn> old = Columns.ToList();
            List<TreeListColumn> restored = new List<TreeListColumn>();
            foreach (XmlElement e in doc.DocumentElement.GetElementsByTagName("Column"))
            {
                string name = e.GetAttribute("Name"), fieldName = e.GetAttribute("FieldName");
                TreeListColumn c = old.FirstOrDefault(o => !restored.Contains(o) &&
                    (name.Length > 0 ? o.Name == name : string.IsNullOrEmpty(o.Name) && o.FieldName == fieldName)) ?? new TreeListColumn();
                c.TreeList = null;
                c.Name = name;
                c.FieldName = fieldName;
                c.Caption = e.GetAttribute("Caption");
                c.Width = ReadInt(e, "Width", c.Width);
                c.m_Visible = e.GetAttribute("Visible") == "true";
                c.m_VisibleIndex = c.m_Visible ? ReadInt(e, "VisibleIndex", 0) : -1;
                if (Enum.TryParse(e.GetAttribute("UnboundType"), out UnboundColumnType unbound)) c.m_UnboundType = unbound;
                if (Enum.TryParse(e.GetAttribute("SortOrder"), out SortOrder sort)) c.m_SortOrder = sort;
                restored.Add(c);
            }
            Columns.ReplaceAll(restored);
        }

        private static int ReadInt(XmlElement e, string attribute, int fallback) =>
            int.TryParse(e.GetAttribute(attribute), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : fallback;
        #endregion
    }
}
