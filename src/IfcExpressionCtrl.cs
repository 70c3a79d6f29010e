using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ILVSLib;
using bririzoLib;
using bririzoMsrmntsIfc;

namespace sysaRix
{
    /*--------------------------------------------------*/
    /// <summary>
    /// Expression editor of the calculations grid's popup: the formula above, the numeric
    /// properties of the measurement's element type below as "[Group.Prop]"; double-clicking a
    /// property inserts it at the caret.
    /// </summary>
    public class IfcExpressionCtrl : ilUserControl
    /*--------------------------------------------------*/
    {
        #region Data
        private IProjectDomainExt m_Proj;
        private IfcMsrmnt m_Msrmnt;
        #endregion

        #region Controls
        private DevExpress.XtraEditors.MemoEdit meExpression;
        private System.Windows.Forms.ListBox lbProps;
        #endregion

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Constructors
        public IfcExpressionCtrl()
        {
            InitializeComponent();
        }
        public IfcExpressionCtrl(IProjectDomainExt proj)
        {
            InitializeComponent();
            m_Proj = proj;
        }
        #endregion

        #region Ctrl Implementation
        public void UpdateMsrmnt(IfcMsrmnt msrmnt)
        {
            m_Msrmnt = msrmnt;
            FillProps();
        }
        /// <summary>
        /// Puts the expression in the editor. Called each time the popup opens, so the property
        /// list is refilled too, in case the element type changed since.
        /// </summary>
        public void SetValue(string value)
        {
            FillProps();
            meExpression.Text = value ?? String.Empty;
        }
        public string GetValue()
        {
            return (meExpression.Text ?? String.Empty).Trim();
        }
        /// <summary>
        /// "[Group.Prop]" for every numeric property of the measurement's element type, in the
        /// model's order, without the group nodes. Empty with no measurement, model or type.
        /// </summary>
        public List<string> GetProps()
        {
            List<string> res = new List<string>();
            if (m_Msrmnt == null || m_Msrmnt.Model == null || m_Msrmnt.Filter == null ||
                String.IsNullOrEmpty(m_Msrmnt.Filter.ElmntsType))
                return res;

            foreach (IIfcObjectProp prop in m_Msrmnt.Model.GetNumericTypeProps(m_Msrmnt.Filter.ElmntsType))
            {
                // Group nodes have an empty PropGroup and are not properties.
                if (!String.IsNullOrEmpty(prop.PropGroup))
                    res.Add(String.Format("[{0}]", prop.Name));
            }
            return res;
        }
        #endregion

        private void FillProps()
        {
            lbProps.BeginUpdate();
            try
            {
                lbProps.Items.Clear();
                lbProps.Items.AddRange(GetProps().ToArray());
            }
            finally
            {
                lbProps.EndUpdate();
            }
        }
        /// <summary>
        /// Inserts the text at the caret, replacing any selected text, and leaves the caret after
        /// it.
        /// </summary>
        private void InsertAtCaret(string text)
        {
            string expression = meExpression.Text ?? String.Empty;
            int start = Math.Max(0, Math.Min(meExpression.SelectionStart, expression.Length));
            int length = Math.Max(0, Math.Min(meExpression.SelectionLength, expression.Length - start));

            meExpression.Text = expression.Remove(start, length).Insert(start, text);
            meExpression.SelectionStart = start + text.Length;
            meExpression.SelectionLength = 0;
        }
        private void lbProps_DoubleClick(object sender, EventArgs e)
        {
            if (lbProps.SelectedItem != null)
                InsertAtCaret(lbProps.SelectedItem.ToString());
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

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.meExpression = new DevExpress.XtraEditors.MemoEdit();
            this.lbProps = new System.Windows.Forms.ListBox();
            ((System.ComponentModel.ISupportInitialize)(this.meExpression.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // meExpression
            // 
            this.meExpression.Dock = System.Windows.Forms.DockStyle.Top;
            this.meExpression.Location = new System.Drawing.Point(0, 0);
            this.meExpression.Name = "meExpression";
            this.meExpression.Size = new System.Drawing.Size(200, 40);
            this.meExpression.TabIndex = 0;
            // 
            // lbProps
            // 
            this.lbProps.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbProps.IntegralHeight = false;
            this.lbProps.Location = new System.Drawing.Point(0, 40);
            this.lbProps.Name = "lbProps";
            this.lbProps.Size = new System.Drawing.Size(200, 60);
            this.lbProps.TabIndex = 1;
            this.lbProps.DoubleClick += new System.EventHandler(this.lbProps_DoubleClick);
            // 
            // IfcExpressionCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbProps);
            this.Controls.Add(this.meExpression);
            this.Name = "IfcExpressionCtrl";
            this.Size = new System.Drawing.Size(200, 100);
            ((System.ComponentModel.ISupportInitialize)(this.meExpression.Properties)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
