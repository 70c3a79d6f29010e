/*
 * A dialog for setting a measurement's expression: the user either picks one numeric property from
 * a tree or builds a formula in the memo box. The full constructor loads the tree from the
 * measurement's model and adds the Tools buttons. On Load, the saved layout is restored and
 * SetExpressionText is queued to show the current expression. Dragging a leaf node inserts "[key]"
 * at the memo caret. OK or a double-click writes the chosen expression back onto the shared
 * measurement, and a typed formula is only accepted if Calculate succeeds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using bririzoLib;
using bririzoMsrmntsIfc;
using ILVSLib;

namespace sysaRix
{
    public partial class IfcMsrmntCalcFrm : ilFormDialog
    {
        /// <summary>
        /// Select assigns Expression on this object before calling Calculate, so the typed text is
        /// already set when Calculate returns false.
        /// </summary>
        private IfcMsrmnt m_Msrmnt;
        private IfcFilterCtrl m_FilterCtrl;
        /// <summary>
        /// Set on mouse down only when a leaf node is hit. MouseMove starts a drag only while it is
        /// non-null, so pressing on a group row or empty space drags nothing.
        /// </summary>
        private TreeListHitInfo m_HitInfo = null;

        /// <summary>
        /// Builds only the controls; no properties are loaded and no tool buttons are added.
        /// </summary>
        public IfcMsrmntCalcFrm()  : base()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Both fields must be assigned before Init, which reads m_Msrmnt. Init and AddButtons also
        /// need the controls that InitializeComponent creates.
        /// </summary>
        public IfcMsrmntCalcFrm(Guid operationId, IfcMsrmnt msrmnt, IfcFilterCtrl filterCtrl) : base(operationId)
        {
            this.InitializeComponent();
            m_Msrmnt = msrmnt;
            m_FilterCtrl = filterCtrl;
            this.Init();
            this.AddButtons();
        }

        public void AddButtons()
        {
            // The Ids 1 to 3 tie each bar item to its ButtonLink below and to a case in
            // bb_ItemClick.
            BarButton[] buttons = new BarButton[]
            {
                new bririzoLib.BarButtonBririzo
                {
                    Id = 1,
                    Item = BarMngrItem.ExpandAll,
                    Category = BarMngrCateg.Tools.ToString()
                },
                new bririzoLib.BarButtonBririzo
                {
                    Id = 2,
                    Item = BarMngrItem.CollapseAll,
                    Category = BarMngrCateg.Tools.ToString()
                },
                new bririzoLib.BarButtonBririzo
                {
                    Id = 3,
                    Item = BarMngrItem.Test,
                    Category = BarMngrCateg.Tools.ToString()
                }
            };
            BarButton.AddToBarManager(this.bmIfcCalc, buttons, bb_ItemClick);

            List<ButtonLink> barButtons = new List<ButtonLink>()
            {
                new ButtonLink(1, false),
                new ButtonLink(2, false),
                new ButtonLink(3, false)
            };
            // The "Tools" lookup depends on the BarName that the designer gives bar1.
            ButtonLink.AddToBar(this.bmIfcCalc.Bars["Tools"], barButtons, null);
        }

        private void bb_ItemClick(object sender, ItemClickEventArgs e)
        {
            switch (e.Item.Id)
            {
                case 1:
                    tlProps.ExpandAll();
                    break;
                case 2:
                    tlProps.CollapseAll();
                    break;
                case 3:
                    this.DoTest();
                    break;
            }
        }

        private void DoTest()
        {
            string prop = "BaseQuantities.Perimeter";
            this.tlProps.SetFocusedNode(this.tlProps.FindNodeByKeyID(prop));
        }

        private void Init()
        {
            Cursor crsCursor = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                this.tlProps.OptionsBehavior.Editable = false;
                this.tlProps.OptionsSelection.InvertSelection = true;
                this.tlProps.OptionsSelection.UseIndicatorForSelection = true;
                // Sorting by PropOrder before binding fixes the order of the nodes within the
                // tree.
                List<IIfcObjectProp> allProps = m_Msrmnt.Model.GetNumericTypeProps(m_Msrmnt.Filter.ElmntsType);
                allProps = allProps.OrderBy(p => p.PropOrder).ToList();
                this.tlProps.BeginUpdate();
                // These settings turn the flat list into a tree. An item whose PropGroup equals
                // another item's Name becomes its child, and items with an empty PropGroup are
                // roots. Select and MouseDown depend on this to tell groups from properties.
                this.tlProps.KeyFieldName = "Name";
                this.tlProps.ParentFieldName = "PropGroup";
                this.tlProps.RootValue = "";
                ilUIUtils.AssignDataSource(this.tlProps, new BindingList<IIfcObjectProp>(allProps));
                this.tlProps.ExpandAll();
            }
            finally
            {
                this.tlProps.EndUpdate();
                Cursor.Current = crsCursor;
            }
        }

        private void SetExpressionText()
        {
            string expression = m_Msrmnt.Expression;
            if (string.IsNullOrEmpty(expression))
                return;
            // Only an expression wrapped in one pair of brackets counts as a single property. For
            // "[BaseQuantities.Perimeter]" the inner text has no '[', so that node is focused. For
            // "[A]+[B]" the inner text "A]+[B" contains '[', so the whole string goes to the memo.
            if (expression.Length < 2)
                return;
            bool isSingleProp = false;
            if (expression[0] == '[' && expression[expression.Length - 1] == ']')
                isSingleProp = (expression.Remove(expression.Length - 1, 1).Remove(0, 1).IndexOf('[') < 0);
            if (!isSingleProp) this.meCalc.Text = expression;
            else this.tlProps.SetFocusedNode(this.tlProps.FindNodeByKeyID(expression.Remove(expression.Length - 1, 1).Remove(0, 1)));
        }

        public override void SetControlsLayoutVersion()
        {
            base.SetControlsLayoutVersion();
            FrmLayoutVersion = "FD0DDCC1-D523-4563-BE32-B55D52E2A90C";
        }

        private void IfcMsrmntCalcFrm_Load(object sender, EventArgs e)
        {
            // Without a saved layout, the tree gets 85% of the split height; for a height of 513
            // the splitter is set to 436.
            if (!ilLIB.RestoreControlLayout(this, "Obletix")) this.sccIfcMsrmntCalc.SplitterPosition = (int)(this.sccIfcMsrmntCalc.Height * 0.85);
            base.PrepareControls(this.bmIfcCalc, null, null, false);
            base.AdjustStandardButtonsPositions(true, true);
            this.FormBorderStyle = FormBorderStyle.Sizable;
            this.meCalc.AllowDrop = true;
            // Queued rather than called, so it runs after the Load handler has returned.
            BeginInvoke(new MethodInvoker(SetExpressionText));
        }

        private void IfcMsrmntCalcFrm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Uses the same layout key as Load, so the next open restores this state.
            ilLIB.SaveControlLayout(this, "Obletix");
        }

        /// <summary>
        /// A double-click always takes the focused node. OK takes the memo text if any remains once
        /// spaces are removed, otherwise the focused node. Root nodes are refused. Only success
        /// sets DialogResult to OK; btnOk's own DialogResult is None, so a rejected OK leaves the
        /// dialog open.
        /// </summary>
        private void Select(bool isDoubleClick)
        {
            TreeListNode node = this.tlProps.FocusedNode;
            if (node == null)
                return;
            if (isDoubleClick)
            {
                if (node.ParentNode == null)
                    return;
                m_Msrmnt.Expression = string.Format("[{0}]", node.GetValue(this.tlProps.KeyFieldName));
            }
            else
            {
                // All spaces are dropped, so "[A] + [B]" becomes "[A]+[B]".
                string expression = this.meCalc.Text.Trim().Replace(" ", string.Empty);
                if (string.IsNullOrEmpty(expression))
                {
                    if (node.ParentNode == null)
                        return;
                    m_Msrmnt.Expression = string.Format("[{0}]", node.GetValue(this.tlProps.KeyFieldName));
                }
                else
                {
                    m_Msrmnt.Expression = expression;
                    // The formula is checked by evaluating it over the nodes the filter control
                    // returns. On failure a message is shown and the dialog stays open.
                    if (!m_Msrmnt.Calculate(m_FilterCtrl.GetFilteredNodes(false)))
                    {
                        ilLIB.MsgBoxRsrc("ErrorInExpression");
                        return;
                    }
                }
            }
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            Select(false);
        }

        private void tlProps_DoubleClick(object sender, EventArgs e)
        {
            Select(true);
        }

        private void meCalc_DragDrop(object sender, DragEventArgs e)
        {
            string s = e.Data.GetData(typeof(string)) as string;
            if (s == null)
                return;
            // The text goes in at the caret, not at the drop point: "[A]+" with the caret at 4
            // plus "[B]" gives "[A]+[B]".
            this.meCalc.Text = this.meCalc.Text.Insert(this.meCalc.SelectionStart, s);
        }

        private void meCalc_DragEnter(object sender, DragEventArgs e)
        {
            // Any drag is offered Copy; DragDrop then ignores data that is not a string.
            e.Effect = DragDropEffects.Copy;
        }

        private void meCalc_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        private void tlProps_MouseDown(object sender, MouseEventArgs e)
        {
            m_HitInfo = this.tlProps.CalcHitInfo(new Point(e.X, e.Y));
            if (m_HitInfo.Node == null || m_HitInfo.Node.HasChildren)
            {
                m_HitInfo = null;
            }
        }

        private void tlProps_MouseMove(object sender, MouseEventArgs e)
        {
            if ((m_HitInfo != null) && (m_HitInfo.Node != null) && (e.Button == MouseButtons.Left))
            {
                // Uses the same "[key]" form that Select writes for a single property.
                object data = string.Format("[{0}]", m_HitInfo.Node.GetValue(this.tlProps.KeyFieldName));
                this.tlProps.DoDragDrop(data, DragDropEffects.Copy);
            }
        }
    }
}
