// Stand-in for the host program's libraries (ILVSLib): the base controls and forms that the module's
// panels, forms and dialogs derive from. Written from the module's calls; the real host is not
// available.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using bririzoLib;
using ILStandardLIB;
using ILVSLib.Notifications;

namespace ILVSLib
{
    /// <summary>Base of the host's user controls.</summary>
    public class ilUserControl : UserControl
    {
        protected ToolTipController ttcCommon;

        public ilUserControl()
        {
            ttcCommon = new ToolTipController();
        }

        /// <summary>Called by the host before the control is disposed.</summary>
        public virtual void BeforeDestruction()
        {
        }

        /// <summary>Registers the control for notifications when it is a notification client.</summary>
        public void AddToNotificationClients()
        {
            if (this is INotificationClient) NotificationsManager.AddNotificationClient((INotificationClient)this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this is INotificationClient) NotificationsManager.RemoveNotificationClient((INotificationClient)this);
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Base of the module's panels: a bar manager with a "Tools" bar and a popup menu, commands added
    /// once by AddButtons, notifications of the project, the Delete key and a "Reset layout" item.
    /// </summary>
    public class MainCtrl : ilUserControl, INotificationClient
    {
        #region Controls
        protected BarManager bmMain;
        protected Bar bar1;
        Bar barTools;
        protected PopupMenu ppMain;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private ImageList m_Images;
        private IContainer m_Components;
        #endregion

        #region Data
        private BarItem m_NoButton;
        private Dictionary<string, string> m_DefaultLayout;
        #endregion

        #region Constructors
        public MainCtrl()
        {
            InitializeComponent();
        }

        public MainCtrl(IProjectUI projUI) : this()
        {
            ProjUI = projUI;
            AddToNotificationClients();
        }
        #endregion

        #region Properties
        public IProjectUI ProjUI { get; protected set; }
        public IProjectDomainExt Proj { get { return ProjUI == null ? null : ProjUI.Proj; } }
        public bool IsInitialized { get; set; }
        public bool ButtonsInitialized { get; protected set; }
        protected virtual string CtrlAuxName { get { return ilStandardLIB.CtrlAuxNamePrefix + GetType().Name; } }
        protected virtual string LayoutVersion { get { return ""; } }
        #endregion

        #region INotificationClient
        public virtual Guid NtfctnClientId { get { return Guid.Empty; } }
        public Guid NtfctnGroupId { get { return Proj == null ? Guid.Empty : Proj.ProjGID; } }
        public NotificationClientClass NtfctnClass { get { return NotificationClientClass.NCC_ProjectCtrlComponent; } }

        public virtual bool HandleNotification(INotificationMessage message)
        {
            return true;
        }
        #endregion

        #region Buttons
        public virtual void AddButtons()
        {
        }

        protected virtual void SetButtonsVisibility()
        {
        }

        public void PrepareControls(object barManager, object images)
        {
            PrepareControls(barManager, images, "", false);
        }

        /// <summary>Adds the panel's commands the first time, then sets their visibility.</summary>
        public void PrepareControls(object barManager, object images, string layoutKey, bool readOnly)
        {
            if (!ButtonsInitialized)
            {
                AddButtons();
                ButtonsInitialized = true;
            }
            SetButtonsVisibility();
        }

        /// <summary>The bar item of the command, or a disabled placeholder when the panel has none.</summary>
        public BarItem GetButton(BarMngrItem item)
        {
            foreach (BarItem barItem in bmMain.Items)
                if (barItem.Tag is BarButton && ((BarButton)barItem.Tag).Item == item) return barItem;
            if (m_NoButton == null) m_NoButton = new BarButtonItem { Caption = item.ToString(), Enabled = false };
            return m_NoButton;
        }

        public virtual void UpdateRepositoryItems(bool refresh)
        {
        }
        #endregion

        #region Layout
        /// <summary>Adds an item (caption from the resource key) to the popup menu that resets the layout.</summary>
        public void PrepareDXPopupMenuItem(Control ctrl, string rsrcKey)
        {
            BarButtonItem item = new BarButtonItem();
            item.Caption = ilStandardLIB.RsrcMngr.GetStrRsrc(rsrcKey);
            item.Name = "bbi" + rsrcKey;
            item.Id = bmMain.MaxItemId++;
            item.ItemClick += (sender, e) => HandleDXItemOnClick(ctrl, EventArgs.Empty);
            bmMain.Items.Add(item);
            ppMain.ItemLinks.Add(item, true);
        }

        /// <summary>Puts the panel's columns and splitters back as they were before any saved layout.</summary>
        protected virtual void HandleDXItemOnClick(object sender, EventArgs args)
        {
            if (m_DefaultLayout != null) ilLIB.ApplyLayout(this, m_DefaultLayout);
        }

        protected override void OnLoad(EventArgs e)
        {
            // Taken before the Load handlers, which restore the saved layout.
            if (m_DefaultLayout == null) m_DefaultLayout = ilLIB.GetLayout(this);
            base.OnLoad(e);
        }
        #endregion

        #region Keys
        protected virtual bool HandleDelete()
        {
            return false;
        }

        /// <summary>The Delete key goes to HandleDelete unless a text editor has the focus.</summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Delete && !IsEditingText() && HandleDelete()) return true;
            return base.ProcessCmdKey(ref msg, keyData);
        }

        bool IsEditingText()
        {
            Control focused = ActiveControl;
            while (focused is ContainerControl && ((ContainerControl)focused).ActiveControl != null)
                focused = ((ContainerControl)focused).ActiveControl;
            return focused is TextBoxBase;
        }
        #endregion

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.m_Components = new System.ComponentModel.Container();
            this.bmMain = new DevExpress.XtraBars.BarManager(this.m_Components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barTools = new DevExpress.XtraBars.Bar();
            this.ppMain = new DevExpress.XtraBars.PopupMenu(this.m_Components);
            this.m_Images = new System.Windows.Forms.ImageList(this.m_Components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            ((System.ComponentModel.ISupportInitialize)(this.bmMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppMain)).BeginInit();
            this.SuspendLayout();
            // 
            // bmMain
            // 
            this.bmMain.Bars.AddRange(new DevExpress.XtraBars.Bar[] { this.bar1, this.barTools });
            this.bmMain.DockControls.Add(this.barDockControlTop);
            this.bmMain.DockControls.Add(this.barDockControlBottom);
            this.bmMain.DockControls.Add(this.barDockControlLeft);
            this.bmMain.DockControls.Add(this.barDockControlRight);
            this.bmMain.Form = this;
            this.bmMain.Images = this.m_Images;
            this.bmMain.MaxItemId = 1;
            // 
            // m_Images
            // 
            this.m_Images.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.m_Images.ImageSize = new System.Drawing.Size(16, 16);
            // 
            // bar1
            // 
            this.bar1.BarName = "Main";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.Text = "Main";
            // 
            // barTools
            // 
            this.barTools.BarName = "Tools";
            this.barTools.DockCol = 0;
            this.barTools.DockRow = 1;
            this.barTools.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.barTools.Text = "Tools";
            // 
            // ppMain
            // 
            this.ppMain.Manager = this.bmMain;
            this.ppMain.Name = "ppMain";
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Manager = this.bmMain;
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Manager = this.bmMain;
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Manager = this.bmMain;
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Manager = this.bmMain;
            // 
            // MainCtrl
            // 
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "MainCtrl";
            this.Size = new System.Drawing.Size(320, 480);
            ((System.ComponentModel.ISupportInitialize)(this.bmMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppMain)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }

    /// <summary>Base of the host's forms.</summary>
    public class ilForm : Form
    {
        protected ToolTipController ttcCommon;

        public ilForm()
        {
            ttcCommon = new ToolTipController();
            SetControlsLayoutVersion();
        }

        public ilForm(Guid operationId) : this()
        {
            OperationId = operationId;
        }

        public Guid OperationId { get; protected set; }

        /// <summary>A saved layout of the form is restored only under the same version.</summary>
        public string FrmLayoutVersion { get; set; } = "";

        public virtual void SetControlsLayoutVersion()
        {
        }

        /// <summary>Readies the form's bar manager: it gets an image list when it has none.</summary>
        public void PrepareControls(BarManager barManager, object images, object layoutKey, bool readOnly)
        {
            if (barManager != null && barManager.Images == null) barManager.Images = new ImageList();
        }

        public virtual void AdjustStandardButtonsPositions(bool rightAligned, bool vertCentered)
        {
        }

        /// <summary>Places Cancel and, left of it, OK on their panel's right (or left) edge.</summary>
        public void AdjustStandardButtonsPositions(Control ok, Control cancel, int panelHeight, bool rightAligned, bool vertCentered)
        {
            const int margin = 8, gap = 6;
            Control any = ok ?? cancel;
            if (any == null) return;
            if (cancel != null)
            {
                cancel.Click -= Cancel_Click;
                cancel.Click += Cancel_Click;
            }
            int width = any.Parent != null ? any.Parent.ClientSize.Width : ClientSize.Width;
            int y = vertCentered ? Math.Max(0, (panelHeight - any.Height) / 2) : margin;
            AnchorStyles anchor = AnchorStyles.Top | (rightAligned ? AnchorStyles.Right : AnchorStyles.Left);
            Control[] buttons = rightAligned ? new[] { cancel, ok } : new[] { ok, cancel };
            int x = rightAligned ? width - margin : margin;
            foreach (Control button in buttons)
            {
                if (button == null) continue;
                if (rightAligned) x -= button.Width;
                button.Location = new Point(x, y);
                button.Anchor = anchor;
                x += rightAligned ? -gap : button.Width + gap;
            }
        }

        /// <summary>A form shown modeless closes on its Cancel button; a modal one by the button's DialogResult.</summary>
        private void Cancel_Click(object sender, EventArgs e)
        {
            if (!Modal) Close();
        }
    }

    /// <summary>A modal dialog with OK and Cancel on a panel at the bottom.</summary>
    public class ilFormDialog : ilForm
    {
        protected PanelControl pcDialog;
        protected SimpleButton btnOk;
        protected SimpleButton btnCancel;

        public ilFormDialog() : base()
        {
            InitializeComponent();
        }

        public ilFormDialog(Guid operationId) : base(operationId)
        {
            InitializeComponent();
        }

        public override void AdjustStandardButtonsPositions(bool rightAligned, bool vertCentered)
        {
            AdjustStandardButtonsPositions(btnOk, btnCancel, pcDialog.Height, rightAligned, vertCentered);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.pcDialog = new DevExpress.XtraEditors.PanelControl();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).BeginInit();
            this.pcDialog.SuspendLayout();
            this.SuspendLayout();
            // 
            // pcDialog
            // 
            this.pcDialog.Controls.Add(this.btnOk);
            this.pcDialog.Controls.Add(this.btnCancel);
            this.pcDialog.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pcDialog.Location = new System.Drawing.Point(0, 257);
            this.pcDialog.Name = "pcDialog";
            this.pcDialog.Size = new System.Drawing.Size(384, 43);
            this.pcDialog.TabIndex = 100;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(216, 10);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = ILStandardLIB.ilStandardLIB.RsrcMngr.GetStrRsrc("Ok");
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(297, 10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = ILStandardLIB.ilStandardLIB.RsrcMngr.GetStrRsrc("Cancel");
            // 
            // ilFormDialog
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(384, 300);
            this.Controls.Add(this.pcDialog);
            this.Name = "ilFormDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).EndInit();
            this.pcDialog.ResumeLayout(false);
            this.ResumeLayout(false);
            AdjustStandardButtonsPositions(true, true);
        }
        #endregion
    }
}
