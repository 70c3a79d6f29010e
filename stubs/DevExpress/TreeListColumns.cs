// Stand-in for DevExpress XtraTreeList (not served by NuGet): columns and their collection,
// written from the module's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Data;

namespace DevExpress.XtraTreeList.Columns
{
    /// <summary>
    /// A column: FieldName names the row property it shows (or the unbound value it asks for),
    /// Visible/VisibleIndex place it in the node text, SortOrder orders the siblings.
    /// </summary>
    public class TreeListColumn
    {
        #region Data
        private string m_FieldName = "";
        private string m_Caption = "";
        internal bool m_Visible;
        internal int m_VisibleIndex = -1;
        internal SortOrder m_SortOrder = SortOrder.None;
        internal UnboundColumnType m_UnboundType = UnboundColumnType.Bound;
        #endregion

        #region Properties
        public TreeList TreeList { get; internal set; }
        public string Name { get; set; } = "";
        public string FieldName { get => m_FieldName; set { m_FieldName = value ?? ""; Changed(false); } }
        public string Caption { get => m_Caption; set { m_Caption = value ?? ""; Changed(false); } }
        public int Width { get; set; } = 75;
        public object Tag { get; set; }
        public TreeListOptionsColumn OptionsColumn { get; } = new TreeListOptionsColumn();

        public bool Visible
        {
            get => m_Visible;
            set
            {
                if (value == m_Visible) return;
                m_Visible = value;
                if (!value) m_VisibleIndex = -1;
                else if (m_VisibleIndex < 0 && TreeList != null) m_VisibleIndex = TreeList.Columns.NextVisibleIndex();
                Changed(false);
            }
        }

        /// <summary>Position among the visible columns; a negative value hides the column.</summary>
        public int VisibleIndex
        {
            get => m_Visible ? m_VisibleIndex : -1;
            set { m_VisibleIndex = value < 0 ? -1 : value; m_Visible = value >= 0; Changed(false); }
        }

        public UnboundColumnType UnboundType { get => m_UnboundType; set { m_UnboundType = value; Changed(false); } }
        public SortOrder SortOrder { get => m_SortOrder; set { m_SortOrder = value; Changed(true); } }
        #endregion

        private void Changed(bool sortChanged) => TreeList?.OnColumnsChanged(sortChanged);

        public override string ToString() => string.IsNullOrEmpty(m_Caption) ? m_FieldName : m_Caption;
    }

    /// <summary>The tree's columns in absolute order.</summary>
    public class TreeListColumnCollection : IEnumerable<TreeListColumn>
    {
        private readonly TreeList m_Tree;
        private readonly List<TreeListColumn> m_List = new List<TreeListColumn>();

        internal TreeListColumnCollection(TreeList tree) { m_Tree = tree; }

        #region Access
        public int Count => m_List.Count;
        public TreeListColumn this[int index] => m_List[index];

        public TreeListColumn ColumnByFieldName(string fieldName)
        {
            return m_List.FirstOrDefault(c => c.FieldName == fieldName)
                ?? m_List.FirstOrDefault(c => string.Equals(c.FieldName, fieldName, StringComparison.OrdinalIgnoreCase));
        }
        #endregion

        #region Changes
        public void Add(TreeListColumn column)
        {
            if (column == null || m_List.Contains(column)) return;
            column.TreeList?.Columns.Remove(column);
            column.TreeList = m_Tree;
            if (column.m_Visible && column.m_VisibleIndex < 0) column.m_VisibleIndex = NextVisibleIndex();
            m_List.Add(column);
            m_Tree.OnColumnsChanged(column.m_SortOrder != SortOrder.None);
        }

        public void AddRange(TreeListColumn[] columns)
        {
            foreach (TreeListColumn column in columns) Add(column);
        }

        public void Remove(TreeListColumn column)
        {
            if (column == null || !m_List.Remove(column)) return;
            column.TreeList = null;
            m_Tree.OnColumnsChanged(true);
        }

        public void Clear()
        {
            foreach (TreeListColumn column in m_List) column.TreeList = null;
            m_List.Clear();
            m_Tree.OnColumnsChanged(true);
        }

        /// <summary>Puts exactly these columns in the collection (used by layout restore).</summary>
        internal void ReplaceAll(IEnumerable<TreeListColumn> columns)
        {
            foreach (TreeListColumn column in m_List) column.TreeList = null;
            m_List.Clear();
            foreach (TreeListColumn column in columns) { column.TreeList = m_Tree; m_List.Add(column); }
            m_Tree.OnColumnsChanged(true);
        }

        internal int NextVisibleIndex() =>
            m_List.Where(c => c.m_Visible).Select(c => c.m_VisibleIndex).DefaultIfEmpty(-1).Max() + 1;

        /// <summary>Visible columns by VisibleIndex, ties kept in absolute order.</summary>
        internal List<TreeListColumn> VisibleOrdered() =>
            m_List.Where(c => c.m_Visible).OrderBy(c => c.m_VisibleIndex).ToList();
        #endregion

        public IEnumerator<TreeListColumn> GetEnumerator() => new List<TreeListColumn>(m_List).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
