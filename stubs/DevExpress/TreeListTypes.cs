// Stand-in for DevExpress XtraTreeList (not served by NuGet): enums, event arguments, option sets,
// hit info and selection of the tree list, written from the module's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList.Data
{
    /// <summary>Where a column takes its value from: the row (Bound) or the unbound-data event.</summary>
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
}

namespace DevExpress.XtraTreeList
{
    #region Enums
    public enum DefaultNodeCheckBoxStyle { Default, Check }

    public enum HitInfoType { Empty, Cell, Column, FilterPanel }
    #endregion

    #region Event arguments and handlers
    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(TreeListNode node) { Node = node; }
        public TreeListNode Node { get; }
    }
    public delegate void NodeEventHandler(object sender, NodeEventArgs e);

    /// <summary>Raised before a user tick; CanCheck = false cancels it, State may be changed.</summary>
    public class CheckNodeEventArgs : NodeEventArgs
    {
        public CheckNodeEventArgs(TreeListNode node, CheckState state) : base(node)
        {
            State = state;
        }
        public CheckState State { get; set; }
        public bool CanCheck { get; set; } = true;
    }
    public delegate void CheckNodeEventHandler(object sender, CheckNodeEventArgs e);

    public class GetSelectImageEventArgs : NodeEventArgs
    {
        public GetSelectImageEventArgs(TreeListNode node) : base(node) { }
        public int NodeImageIndex { get; set; } = -1;
    }
    public delegate void GetSelectImageEventHandler(object sender, GetSelectImageEventArgs e);

    /// <summary>Asks for (IsGetData) or hands over (IsSetData) the value of an unbound cell.</summary>
    public class TreeListCustomColumnDataEventArgs : EventArgs
    {
        public TreeListCustomColumnDataEventArgs(TreeListColumn column, object row, bool isGetData, object value)
        {
            Column = column; Row = row; IsGetData = isGetData; Value = value;
        }
        public TreeListColumn Column { get; }
        public object Row { get; }
        public bool IsGetData { get; }
        public bool IsSetData => !IsGetData;
        public object Value { get; set; }
    }
    public delegate void CustomColumnDataEventHandler(object sender, TreeListCustomColumnDataEventArgs e);

    /// <summary>Raised per node after the filter; a handler may set Node.Visible and Handled.</summary>
    public class CustomRowFilterEventArgs : EventArgs
    {
        public CustomRowFilterEventArgs(TreeListNode node, object row) { Node = node; Row = row; }
        public TreeListNode Node { get; }
        public object Row { get; }
        public bool Handled { get; set; }
    }
    public delegate void CustomRowFilterEventHandler(object sender, CustomRowFilterEventArgs e);
    #endregion

    #region Hit info
    public class TreeListHitInfo
    {
        public TreeListNode Node { get; internal set; }
        public HitInfoType HitInfoType { get; internal set; } = HitInfoType.Empty;
    }
    #endregion

    #region Options
    /// <summary>Base of the option sets: settings that change the view call back the tree.</summary>
    public abstract class TreeListOptionsBase
    {
        internal Action m_Changed;
        protected void Set<T>(ref T field, T value)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return;
            field = value;
            m_Changed?.Invoke();
        }
    }

    public class TreeListOptionsView : TreeListOptionsBase
    {
        private DefaultNodeCheckBoxStyle m_CheckBoxStyle = DefaultNodeCheckBoxStyle.Default;
        private bool m_ShowColumns = true;
        public DefaultNodeCheckBoxStyle CheckBoxStyle { get => m_CheckBoxStyle; set => Set(ref m_CheckBoxStyle, value); }
        /// <summary>Shows the caption line above the nodes.</summary>
        public bool ShowColumns { get => m_ShowColumns; set => Set(ref m_ShowColumns, value); }
        public bool AutoWidth { get; set; } = true;
    }

    public class TreeListOptionsBehavior : TreeListOptionsBase
    {
        /// <summary>A user tick also ticks the descendants and updates the ancestors.</summary>
        public bool AllowRecursiveNodeChecking { get; set; }
        public bool ReadOnly { get; set; }
        public bool Editable { get; set; } = true;
    }

    public class TreeListOptionsSelection : TreeListOptionsBase
    {
        private bool m_MultiSelect;
        public bool MultiSelect { get => m_MultiSelect; set => Set(ref m_MultiSelect, value); }
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool InvertSelection { get; set; }
        public bool UseIndicatorForSelection { get; set; }
    }

    public class TreeListOptionsFilter : TreeListOptionsBase
    {
        private bool m_AllowFilterEditor;
        /// <summary>Shows the filter box above the nodes (off unless a caller turns it on).</summary>
        public bool AllowFilterEditor { get => m_AllowFilterEditor; set => Set(ref m_AllowFilterEditor, value); }
        public DefaultBoolean AllowAutoFilterConditionChange { get; set; } = DefaultBoolean.Default;
        public bool AllowColumnMRUFilterList { get; set; } = true;
        public bool AllowMRUFilterList { get; set; } = true;
    }

    public class TreeListOptionsMenu : TreeListOptionsBase
    {
        public bool EnableNodeMenu { get; set; } = true;
        public bool ShowExpandCollapseItems { get; set; } = true;
    }

    public class TreeListOptionsNavigation : TreeListOptionsBase
    {
        public bool AutoFocusNewNode { get; set; }
    }

    public class TreeListOptionsLayout : OptionsLayoutBase
    {
    }

    public class TreeListOptionsColumn
    {
        public bool ReadOnly { get; set; }
        public bool AllowEdit { get; set; } = true;
        public bool AllowFocus { get; set; } = true;
    }
    #endregion

    #region Selection
    /// <summary>The selected nodes, in the order they were selected.</summary>
    public class TreeListMultiSelection : IEnumerable<TreeListNode>
    {
        private readonly TreeList m_Tree;
        private readonly List<TreeListNode> m_List = new List<TreeListNode>();
        private readonly HashSet<TreeListNode> m_Set = new HashSet<TreeListNode>();

        internal TreeListMultiSelection(TreeList tree) { m_Tree = tree; }

        public bool Contains(TreeListNode node) => node != null && m_Set.Contains(node);
        public void SelectNode(TreeListNode node) { if (AddCore(node)) m_Tree.OnSelectionChanged(); }
        public void UnselectAll() { ClearCore(); m_Tree.OnSelectionChanged(); }

        internal bool AddCore(TreeListNode node)
        {
            if (node == null || !m_Set.Add(node)) return false;
            m_List.Add(node);
            return true;
        }
        internal void ClearCore() { m_List.Clear(); m_Set.Clear(); }

        public IEnumerator<TreeListNode> GetEnumerator() => new List<TreeListNode>(m_List).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
    #endregion
}
