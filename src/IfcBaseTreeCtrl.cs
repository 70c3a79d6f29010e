/*
 * Base panel that shows one TreeList in the top pane of a vertical split and leaves node images,
 * popup contents and images setup to derived classes through empty virtual hooks. On Load it hides
 * the lower pane and queues AfterLoad, which restores the saved layout, calls SetupImages,
 * SetupTree and UpdateTree(true) in that order, then hooks the popup's BeforePopup.
 * HandleNotification acts only on messages whose project id matches this control's project. Those
 * messages save the layout on closing, call SaveProject once closed, bracket tree refreshes with
 * BeginUpdate/EndUpdate, and do a one-time layout setup when the view is activated.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Resources;
using System.Windows.Forms;

using bririzoLib;
using ILVSLib;
using bririzoProjectUI;
using bririzoMediatorLib;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;

using static ILVSLib.ilLIB;

namespace sysaRix
{
    /*----------------------------------*/
    public partial class IfcBaseTreeCtrl : MainCtrl
    /*----------------------------------*/
    {
        #region Properties
        /*---------------*/
        public override Guid NtfctnClientId { get { return Guid.Empty; } }
        /// <summary>
        /// Set to true by GoToFirstNode after it focuses the first visible node, so that jump
        /// happens once; nothing here sets it back to false.
        /// </summary>
        protected bool TreeListSorted { get; set; }
        /// <summary>
        /// Null whenever the active module is not a ProjectModuleUIIfc, because of the "as" cast.
        /// </summary>
        protected ProjectModuleUIIfc m_ActiveModule { get { return ProjUI.ActiveModule as ProjectModuleUIIfc; } }
        #endregion
        #region Controls
        /*-------------*/
        protected SplitContainerControl sccMainTree;
        protected TreeList tlMain;
        protected RepositoryItemColorEdit riColor;
        protected RepositoryItemCheckEdit riVisible;
        #endregion
        #region Data
        /*---------*/
        protected int m_Loading = 0;
        protected TreeListNode m_CurFocusedNode = null;
        #endregion
        /*-----------------------------------------------------*/
        #region Constructors
        /*-----------------------------------------------------*/
        public IfcBaseTreeCtrl() : base() {
        /*---------------------------*/
            InitializeComponent();
        }
        /*-------------------------------------------------*/
        public IfcBaseTreeCtrl(IProjectUI projUI) : base(projUI) {
        /*---------------------------------------------------*/
            InitializeComponent();

            // Only this constructor tags the tree and splitter; the parameterless one leaves Tag
            // unset.
            tlMain.Tag = CtrlAuxName;
            sccMainTree.Tag = CtrlAuxName;
        }
        #endregion
        /*------------------------------------------------------------*/
        private void IfcBaseTreeCtrl_Load(object sender, EventArgs e)
        /*------------------------------------------------------------*/
        {
            // The designer puts nothing in Panel2, so only the tree pane is shown.
            sccMainTree.PanelVisibility = SplitPanelVisibility.Panel1;

            // BeginInvoke queues AfterLoad on the message loop, so it runs after Load returns;
            // AfterLoad reads FindForm().Name, so the control is expected to be on a form by then.
            this.BeginInvoke(new MethodInvoker(AfterLoad));
        }
        /*---------------------------------*/
        protected virtual void AfterLoad()
        /*---------------------------------*/
        {
            // At design time none of the layout or tree setup runs.
            if (InDesignMode(this)) return;

            // The key is "Obletix\" plus the form name, the same key ProjectClosing saves under;
            // change both together.
            RestoreControlLayout(this, $"Obletix\\{FindForm().Name}");
            PrepareControls(null, null, "", false);

            // Images come first because SetupTree assigns bmMain.Images as the tree's
            // SelectImageList.
            SetupImages();
            SetupTree();
            UpdateTree(true);

            // Subscribed once per load, after the tree is set up.
            ppMain.BeforePopup += ppMain_BeforePopup;
            tlMain.OptionsMenu.ShowExpandCollapseItems = false;
        }
        /*--------------------------------------------------------------------*/
        protected override void HandleDXItemOnClick(object sender, EventArgs args)
        /*--------------------------------------------------------------------*/
        {
            // Any bar item click handled by the base is followed by a rebuild of column options
            // and tree appearance.
            base.HandleDXItemOnClick(sender, args);

            SetupTree();
            UpdateTree(true);
        }
        /*----------------------------------------------------------*/
        protected void TreeList_MouseDown(object sender, MouseEventArgs e)
        /*----------------------------------------------------------*/
        {
            // Protected so derived classes can attach it to a TreeList's MouseDown; the sender is
            // used rather than tlMain.
            TreeList tl = sender as TreeList;

            if (e.Button == MouseButtons.Right) {
                TreeListHitInfo hitInfo = tl.CalcHitInfo(e.Location);

                // A right-click on a node outside the current selection, or on blank space,
                // collapses the selection to a single node: the clicked node, or else the node
                // that was already focused. A right-click inside an existing multi-selection
                // leaves it alone, so the popup acts on all selected nodes.
                if (hitInfo.Node == null || !tl.Selection.Contains(hitInfo.Node)) {
                    TreeListNode focusNode = tl.FocusedNode;
                    tl.Selection.UnselectAll();

                    if (hitInfo.Node != null) tl.SetFocusedNode(hitInfo.Node);
                    else tl.SetFocusedNode(focusNode);

                    tl.Selection.SelectNode(tl.FocusedNode);
                }

                // The popup opens only when something was hit. It uses the screen-based
                // MousePosition, not the client-based e.Location.
                if (hitInfo.HitInfoType != HitInfoType.Empty)
                    ppMain.ShowPopup(MousePosition);
            }
            else {
                //-if the user is holding Shift or CTRL for the MultiSelection no reset to FocusedNode  must be made
                Boolean shiftKeyPressed = ((Control.ModifierKeys & Keys.Shift) == Keys.Shift);
                Boolean ctrlKeyPressed = ((Control.ModifierKeys & Keys.Control) == Keys.Control);

                // A plain click on a node moves focus to it; a click on blank space leaves focus
                // unchanged.
                if (!shiftKeyPressed && !ctrlKeyPressed) {
                    TreeListHitInfo hitInfo = tl.CalcHitInfo(e.Location);

                    if (hitInfo.Node != null)
                        tl.FocusedNode = hitInfo.Node;
                }
            }
        }
        /*-------------------------------------------------------------------------*/
        protected void tlMain_GetSelectImage(object sender, GetSelectImageEventArgs e)
        /*-------------------------------------------------------------------------*/
        {
            // The base SetNodeImage does nothing, so node icons appear only if a derived class
            // overrides it.
            SetNodeImage(e);
        }
        /*-------------------------------*/
        protected void GoToFirstNode()
        /*-------------------------------*/
        {
            // For example, on the first call with TreeListSorted false, the node at visible index
            // 0 gets focus and the flag turns true; later calls do nothing.
            if (!TreeListSorted)
            {
                tlMain.SetFocusedNode(tlMain.GetNodeByVisibleIndex(0));
                TreeListSorted = true;
            }
        }
        /*----------------------------*/
        protected virtual void SetupTree()
        /*----------------------------*/
        {
            // Image indexes chosen in SetNodeImage refer to the bar manager's image collection.
            tlMain.SelectImageList = bmMain.Images;
            tlMain.OptionsNavigation.AutoFocusNewNode = true;

            // Only columns that exist when this runs become read-only and unfocusable, making the
            // tree display-and-select only; columns added afterwards keep their own settings.
            foreach (TreeListColumn col in tlMain.Columns) {
                col.OptionsColumn.ReadOnly = true;

                col.OptionsColumn.AllowEdit = false;
                col.OptionsColumn.AllowFocus = false;
            }
        }
        /*----------------------------------------------------*/
        protected virtual void UpdateTree(Boolean focusToTop)
        /*----------------------------------------------------*/
        {
            // The focused cell is not highlighted, selected rows are drawn inverted, and the
            // indicator column shows selection.
            tlMain.OptionsSelection.EnableAppearanceFocusedCell = false;
            tlMain.OptionsSelection.InvertSelection = true;
            tlMain.OptionsSelection.UseIndicatorForSelection = true;
        }
        /*--------------------------------------------------------------------------------------*/
        private void ppMain_BeforePopup(object sender, System.ComponentModel.CancelEventArgs e)
        /*--------------------------------------------------------------------------------------*/
        {
            // The CancelEventArgs is not passed on, so an override of BeforePopup can adjust items
            // but cannot cancel the popup through this hook.
            BeforePopup();
        }
        /*--------------------------*/
        protected virtual void BeforePopup()
        /*--------------------------*/
        {
        }
        /*------------------------------*/
        protected virtual void SetupImages()
        /*------------------------------*/
        {
        }
        /*-------------------------------------------------------------*/
        protected virtual void SetNodeImage(GetSelectImageEventArgs e)
        /*-------------------------------------------------------------*/
        {
        }
        /*-----------------------------*/
        protected virtual void ProjectClosing()
        /*-----------------------------*/
        {
            // The layout is saved only while the control is visible and on a form, under the same
            // key AfterLoad restores from.
            if (Visible && FindForm() != null)
                SaveControlLayout(this, "Obletix\\" + FindForm().Name);
        }
        /*-----------------------------*/
        protected virtual void SaveProject()
        /*-----------------------------*/
        {
        }
        /*---------------------------------------------------*/
        private void RefreshOperation(string code)
        /*---------------------------------------------------*/
        {
            // "START" begins a batched update; any other code ends it. For example, REFRESH
            // "START" calls BeginUpdate, and a following REFRESH with any other value calls
            // EndUpdate and then refreshes the repository items.
            bool notOver = code == "START";

            if (notOver) {
                tlMain.BeginUpdate();
            }
            else {
                tlMain.EndUpdate();
                // This runs after EndUpdate, so the items are refreshed against the finished tree.
                UpdateRepositoryItems(true);
            }
        }
        /*--------------------------------------------------------------------*/
        public override Boolean HandleNotification(INotificationMessage message)
        /*--------------------------------------------------------------------*/
        {
            // The base always handles the message first, and its result is not used.
            base.HandleNotification(message);

            if (message is ProjectDomainNotificationMessage) {
                ProjectDomainNotificationMessage notfctnMssg = message as ProjectDomainNotificationMessage;
                // Messages for other projects fall through and are ignored.
                if (notfctnMssg.ProjId == Proj.ProjGID) {
                    switch (notfctnMssg.Code) {
                        case ProjectDomainNotificationCode.PROJECT_CLOSING:
                            this.ProjectClosing();
                            break;

                        case ProjectDomainNotificationCode.PROJECT_CLOSED:
                            this.SaveProject();
                            break;
                    }
                }
            }
            else if (message is ProjectViewNotificationMessage) {
                ProjectViewNotificationMessage notfctnMssg = message as ProjectViewNotificationMessage;
                if (notfctnMssg.ProjId == Proj.ProjGID) {
                    switch (notfctnMssg.Code) {
                        case ProjectViewNotificationCode.REFRESH:
                            RefreshOperation(notfctnMssg.Data.ToString());
                            break;

                        case ProjectViewNotificationCode.PROJECT_VIEW_ACTIVATED:
                            // Only a visible control sets up here, and IsInitialized limits it to
                            // one time: the layout version is set and the ResetLayout menu item is
                            // prepared.
                            if (Visible)
                                if (!IsInitialized) {
                                    tlMain.OptionsLayout.LayoutVersion = this.LayoutVersion;
                                    PrepareDXPopupMenuItem(tlMain, "ResetLayout");
                                    IsInitialized = true;
                                }
                            break;

                        case ProjectViewNotificationCode.BeginUpdate:
                            // Data must be a Boolean: true calls BeginUpdate and false calls
                            // EndUpdate. The else pairs with the inner if, so any other Data type
                            // does nothing.
                            if (notfctnMssg.Data is Boolean)
                                if ((Boolean)notfctnMssg.Data)
                                    tlMain.BeginUpdate();
                                else tlMain.EndUpdate();
                            break;
                    }
                }
            }
            // Returns true for every message, whether or not it was handled.
            return true;
        }
    }
}
