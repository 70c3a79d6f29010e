// Stand-in for DevExpress XtraTreeList (not served by NuGet): nodes, node collections and the node
// iterator, written from the module's calls.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DevExpress.XtraTreeList.Nodes
{
    /// <summary>A node built from one row of the data source.</summary>
    public class TreeListNode
    {
        #region Data
        internal readonly TreeList m_Tree;
        internal readonly object m_Row;
        internal TreeListNode m_Parent;
        internal string m_Key;
        internal bool m_Expanded;
        internal bool m_Visible = true;
        internal CheckState m_CheckState = CheckState.Unchecked;
        internal TreeNode m_ViewNode;
        #endregion

        internal TreeListNode(TreeList tree, int id, object row)
        {
            m_Tree = tree;
            Id = id;
            m_Row = row;
            Nodes = new TreeListNodes();
        }

        #region Structure
        /// <summary>Position of the node's row in the data source.</summary>
        public int Id { get; }
        public TreeListNodes Nodes { get; }
        public TreeListNode ParentNode => m_Parent;
        public bool HasChildren => Nodes.Count > 0;
        #endregion

        #region State
        /// <summary>False when the filter (or a CustomRowFilter handler) hides the node.</summary>
        public bool Visible
        {
            get => m_Visible;
            set { if (value != m_Visible) { m_Visible = value; m_Tree.OnNodeVisibleChanged(); } }
        }

        public CheckState CheckState { get => m_CheckState; set => m_Tree.SetCheckCore(this, value); }
        /// <summary>True unless unchecked (an indeterminate node counts as checked).</summary>
        public bool Checked
        {
            get => m_CheckState != CheckState.Unchecked;
            set => CheckState = value ? CheckState.Checked : CheckState.Unchecked;
        }
        #endregion

        #region Values
        /// <summary>Value of a column, given as a TreeListColumn, a field name or a column index.</summary>
        public object GetValue(object column) => m_Tree.GetNodeValue(this, column);
        #endregion

        public override string ToString() => m_Tree.NodeText(this);
    }

    /// <summary>The child nodes of a node, or the root nodes of the tree.</summary>
    public class TreeListNodes : IEnumerable<TreeListNode>
    {
        internal readonly List<TreeListNode> m_List = new List<TreeListNode>();

        internal TreeListNodes() { }

        public int Count => m_List.Count;
        public TreeListNode this[int index] => m_List[index];

        public IEnumerator<TreeListNode> GetEnumerator() => new List<TreeListNode>(m_List).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace DevExpress.XtraTreeList.Nodes.Operations
{
    /// <summary>Work done on each node by TreeListNodesIterator.DoOperation.</summary>
    public abstract class TreeListOperation
    {
        public abstract void Execute(TreeListNode node);
    }

    /// <summary>Visits every node, hidden ones too, depth-first, parents before children.</summary>
    public class TreeListNodesIterator
    {
        private readonly TreeList m_Tree;

        internal TreeListNodesIterator(TreeList tree) { m_Tree = tree; }

        public void DoOperation(TreeListOperation operation) => DoOperation(operation, m_Tree.Nodes);

        public void DoOperation(TreeListOperation operation, TreeListNodes nodes)
        {
            foreach (TreeListNode node in TreeList.PreOrder(nodes)) operation.Execute(node);
        }
    }
}
