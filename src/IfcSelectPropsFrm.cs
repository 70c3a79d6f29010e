using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using ILVSLib;
using bririzoLib;
using bririzoMsrmntsIfc;
using DevExpress.XtraTreeList.Nodes;

namespace sysaRix
{
    /*--------------------------------------------------*/
    /// <summary>
    /// Picks the properties of the measurement's element type to show as columns: the property
    /// sets as parent nodes, their properties as ticked or unticked children. OK rewrites the
    /// caller's list in place with the ticked "Group.Prop" names; Cancel leaves it alone.
    /// </summary>
    public class IfcSelectPropsFrm : ilFormDialog
    /*--------------------------------------------------*/
    {
        #region Data
        private IfcMsrmnt m_Msrmnt;
        private List<string> m_SelectedProps;
        /// <summary>The tree's rows, each group followed by its properties, as displayed.</summary>
        private BindingList<PropRow> m_Rows = new BindingList<PropRow>();
        #endregion

        #region Controls
        private DevExpress.XtraTreeList.TreeList tlProps;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcPropName;
        #endregion

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Constructors
        public IfcSelectPropsFrm()
        {
            InitializeComponent();
        }
        /// <summary>
        /// selectedProps holds the "Group.Prop" names ticked at the start; after OK it holds the
        /// ticked ones.
        /// </summary>
        public IfcSelectPropsFrm(Guid operationId, IfcMsrmnt msrmnt, List<string> selectedProps)
            : base(operationId)
        {
            InitializeComponent();
            m_Msrmnt = msrmnt;
            m_SelectedProps = selectedProps ?? new List<string>();
            Init();
        }
        #endregion

        public override void SetControlsLayoutVersion()
        {
            base.SetControlsLayoutVersion();
            FrmLayoutVersion = "6C2E0B9A-3F4D-4E51-9B7A-2D8E1C5F7A30";
        }

        private void Init()
        {
            IEnumerable<IIfcObjectProp> props = (m_Msrmnt != null && m_Msrmnt.Model != null && m_Msrmnt.Filter != null)
                ? m_Msrmnt.Model.GetTypeProps(m_Msrmnt.Filter.ElmntsType)
                : Enumerable.Empty<IIfcObjectProp>();

            // The domain lists each group node followed by its properties, the order shown.
            foreach (IIfcObjectProp prop in props)
            {
                bool isGroup = String.IsNullOrEmpty(prop.PropGroup);
                m_Rows.Add(new PropRow
                {
                    Name = prop.Name,
                    PropGroup = isGroup ? String.Empty : prop.PropGroup,
                    Caption = isGroup ? prop.Name : prop.PropName,
                    IsGroup = isGroup,
                    Checked = !isGroup && m_SelectedProps.Contains(prop.Name)
                });
            }
            // A group starts ticked when all its properties are.
            foreach (PropRow group in m_Rows.Where(r => r.IsGroup))
            {
                List<PropRow> children = m_Rows.Where(r => !r.IsGroup && r.PropGroup == group.Name).ToList();
                group.Checked = children.Count > 0 && children.All(r => r.Checked);
            }

            tlProps.BeginUpdate();
            try
            {
                tlProps.OptionsBehavior.Editable = false;
                tlProps.OptionsView.CheckBoxStyle = DevExpress.XtraTreeList.DefaultNodeCheckBoxStyle.Check;
                // Ticking a group ticks or clears all its properties.
                tlProps.OptionsBehavior.AllowRecursiveNodeChecking = true;
                tlProps.CheckBoxFieldName = "Checked";
                tlProps.KeyFieldName = "Name";
                tlProps.ParentFieldName = "PropGroup";
                tlProps.RootValue = String.Empty;
                ilUIUtils.AssignDataSource(tlProps, m_Rows);
                tlProps.ForceInitialize();
                tlProps.ExpandAll();
            }
            finally
            {
                tlProps.EndUpdate();
            }
        }

        /// <summary>The ticked property names ("Group.Prop"), in display order.</summary>
        public List<string> GetCheckedProps()
        {
            List<string> res = new List<string>();
            foreach (PropRow row in m_Rows)
            {
                if (row.IsGroup)
                    continue;
                TreeListNode node = tlProps.FindNodeByKeyID(row.Name);
                if ((node != null) ? node.Checked : row.Checked)
                    res.Add(row.Name);
            }
            return res;
        }

        private void IfcSelectPropsFrm_Load(object sender, EventArgs e)
        {
            ilLIB.RestoreControlLayout(this, "Obletix");
            AdjustStandardButtonsPositions(true, true);
            this.FormBorderStyle = FormBorderStyle.Sizable;
        }
        private void IfcSelectPropsFrm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Any way of closing with OK (the button or DialogResult set directly) takes the ticks.
            if (!e.Cancel && DialogResult == DialogResult.OK && m_SelectedProps != null)
            {
                List<string> props = GetCheckedProps();
                m_SelectedProps.Clear();
                m_SelectedProps.AddRange(props);
            }
            ilLIB.SaveControlLayout(this, "Obletix");
        }

        /// <summary>A row of the tree: a property set (empty PropGroup) or one of its properties.</summary>
        public class PropRow
        {
            public string Name { get; set; }
            public string PropGroup { get; set; }
            public string Caption { get; set; }
            public bool IsGroup { get; set; }
            public bool Checked { get; set; }
        }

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

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tlProps = new DevExpress.XtraTreeList.TreeList();
            this.tlcPropName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            ((System.ComponentModel.ISupportInitialize)(this.tlProps)).BeginInit();
            this.SuspendLayout();
            // 
            // tlProps
            // 
            this.tlProps.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlcPropName});
            this.tlProps.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlProps.Location = new System.Drawing.Point(0, 0);
            this.tlProps.Name = "tlProps";
            this.tlProps.Size = new System.Drawing.Size(320, 420);
            this.tlProps.TabIndex = 0;
            // 
            // tlcPropName
            // 
            this.tlcPropName.Caption = "Property";
            this.tlcPropName.FieldName = "Caption";
            this.tlcPropName.Name = "tlcPropName";
            this.tlcPropName.Visible = true;
            this.tlcPropName.VisibleIndex = 0;
            // 
            // IfcSelectPropsFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(320, 463);
            this.Controls.Add(this.tlProps);
            this.Name = "IfcSelectPropsFrm";
            this.Text = "Select properties";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.IfcSelectPropsFrm_FormClosing);
            this.Load += new System.EventHandler(this.IfcSelectPropsFrm_Load);
            this.Controls.SetChildIndex(this.pcDialog, 0);
            this.Controls.SetChildIndex(this.tlProps, 0);
            ((System.ComponentModel.ISupportInitialize)(this.tlProps)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
