// Stand-in for the host program's libraries (bririzoDrawings, HostServices): the host's dialogs that
// the module opens: choosing a model (drawing) of the project and choosing a WBS item. Written from
// the module's calls; the real host is not available.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using bririzoLib;
using bririzoMediatorLib;
using bririzoMsrmntsBaseUI;
using ILStandardLIB;
using ILVSLib;

namespace bririzoDrawings
{
    /// <summary>Lists the project's drawings (lbDrawings); OK answers the chosen one's DrngId.</summary>
    public class IfcDrawingsFrm : ilFormDialog
    {
        class Drawing
        {
            public Guid Id;
            public string Title;
            public override string ToString() { return Title; }
        }

        private ListBox lbDrawings;

        public IfcDrawingsFrm()
        {
            InitializeComponent();
        }

        private Guid m_Chosen;

        /// <summary>The drawing chosen when the dialog closed with OK.</summary>
        public Guid SelectedDrngId { get { return m_Chosen; } }

        /// <summary>The DrngId chosen by the user, Guid.Empty when cancelled or none.</summary>
        public static Guid SelectModel(IProjectDomainExt proj)
        {
            DataSet drawings = proj.Services.LoadData(proj.OperationId, null, new[] { DataItem.DI_drng }, null,
                new object[] { new DrawingsLoadParams { ProjGID = proj.ProjGID } }, ObjectUseMode.OU_BLD, null);
            using (IfcDrawingsFrm frm = new IfcDrawingsFrm())
            {
                foreach (DataRow row in drawings.Tables[0].Rows)
                    frm.lbDrawings.Items.Add(new Drawing { Id = (Guid)row["DrngId"], Title = row["DRNGTitle"].ToString() });
                if (frm.lbDrawings.Items.Count > 0) frm.lbDrawings.SelectedIndex = 0;
                return ilLIB.ShowModal(frm) == DialogResult.OK ? frm.SelectedDrngId : Guid.Empty;
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK && lbDrawings.SelectedItem is Drawing) m_Chosen = ((Drawing)lbDrawings.SelectedItem).Id;
            base.OnFormClosing(e);
        }

        private void lbDrawings_DoubleClick(object sender, EventArgs e)
        {
            if (lbDrawings.SelectedItem != null) btnOk.PerformClick();
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.lbDrawings = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // lbDrawings
            // 
            this.lbDrawings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbDrawings.IntegralHeight = false;
            this.lbDrawings.Name = "lbDrawings";
            this.lbDrawings.TabIndex = 0;
            this.lbDrawings.DoubleClick += new System.EventHandler(this.lbDrawings_DoubleClick);
            // 
            // IfcDrawingsFrm
            // 
            this.Controls.Add(this.lbDrawings);
            this.Controls.SetChildIndex(this.lbDrawings, 0);
            this.Name = "IfcDrawingsFrm";
            this.Text = ilStandardLIB.RsrcMngr.GetStrRsrc("SelectModel");
            this.ResumeLayout(false);
        }
        #endregion
    }
}

namespace HostServices
{
    /// <summary>
    /// The WBS as a tree (tvWbs: groups and items, node names are the WPGIDs, "(none)" first when
    /// offered); OK is taken on an item or "(none)" only.
    /// </summary>
    public class WbsSelectFrm : ilFormDialog
    {
        private TreeView tvWbs;
        private readonly HashSet<Guid> m_Groups = new HashSet<Guid>();
        private Guid m_Chosen;

        public WbsSelectFrm()
        {
            InitializeComponent();
        }

        /// <summary>The chosen WPGID as a string (the empty Guid for "(none)"), "" when cancelled.</summary>
        public static string SelectWbsItem(IProjectDomainExt proj, WBSSelectionPrms prms)
        {
            using (WbsSelectFrm frm = new WbsSelectFrm())
            {
                frm.Fill(proj.WBS, prms);
                return ilLIB.ShowModal(frm) == DialogResult.OK ? frm.m_Chosen.ToString() : "";
            }
        }

        void Fill(DataTable wbs, WBSSelectionPrms prms)
        {
            if (prms.NoneVisible)
                tvWbs.Nodes.Add(Guid.Empty.ToString(), ilStandardLIB.RsrcMngr.GetStrRsrc("NoneItem")).Tag = Guid.Empty;
            AddNodes(wbs.AsEnumerable().Where(r => r.RowState != DataRowState.Deleted).ToList(), Guid.Empty, tvWbs.Nodes);
            tvWbs.ExpandAll();
            TreeNode[] current = tvWbs.Nodes.Find(prms.CurWPGID ?? "", true);
            tvWbs.SelectedNode = current.Length > 0 ? current[0] : null;
        }

        void AddNodes(List<DataRow> rows, Guid parentId, TreeNodeCollection nodes)
        {
            foreach (DataRow row in rows.Where(r => r.Field<Guid>("ObjParentGID") == parentId).OrderBy(r => r.Field<int?>("WPPos") ?? 0))
            {
                Guid id = row.Field<Guid>("WPGID");
                TreeNode node = nodes.Add(id.ToString(), row.Field<string>("WPDescr"));
                node.Tag = id;
                if (row.Field<bool?>("WPIsGroup") == true) m_Groups.Add(id);
                AddNodes(rows, id, node.Nodes);
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // A group is not an answer: OK stays open until an item or "(none)" is chosen.
            if (DialogResult == DialogResult.OK)
            {
                TreeNode node = tvWbs.SelectedNode;
                e.Cancel = node == null || m_Groups.Contains((Guid)node.Tag);
                if (!e.Cancel) m_Chosen = (Guid)node.Tag;
            }
            base.OnFormClosing(e);
        }

        private void tvWbs_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (!m_Groups.Contains((Guid)e.Node.Tag)) btnOk.PerformClick();
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.tvWbs = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // tvWbs
            // 
            this.tvWbs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvWbs.HideSelection = false;
            this.tvWbs.Name = "tvWbs";
            this.tvWbs.TabIndex = 0;
            this.tvWbs.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvWbs_NodeMouseDoubleClick);
            // 
            // WbsSelectFrm
            // 
            this.Controls.Add(this.tvWbs);
            this.Controls.SetChildIndex(this.tvWbs, 0);
            this.Name = "WbsSelectFrm";
            this.Text = ilStandardLIB.RsrcMngr.GetStrRsrc("SelectWbsItem");
            this.ResumeLayout(false);
        }
        #endregion
    }

    /// <summary>The host's own mediator interface: answers PMA_WBS_SELECT with the WBS selection dialog.</summary>
    public class WbsSelectionIntfc : MsrmntsBaseUIIntfc
    {
        public WbsSelectionIntfc(MediatorBase mediator, IProjectDomainExt proj) : base(mediator, proj)
        {
        }

        public override object IntfcExec(ProjMdtrActions actionId, object prms)
        {
            if (actionId != ProjMdtrActions.PMA_WBS_SELECT) return null;
            return WbsSelectFrm.SelectWbsItem(m_Proj, prms as WBSSelectionPrms ?? new WBSSelectionPrms { NoneVisible = true });
        }
    }
}
