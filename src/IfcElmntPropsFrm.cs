/*
 * Lists the property sets of the element focused in the model tree as a two-level tree built from
 * flat rows linked by Id and ParentId. A static field holds the one open window:
 * OpenIfcElementPropsFrm reuses or replaces it, and FormClosed clears it and unregisters the
 * window from the notifications manager. HandleNotification drives the contents: a focus message
 * for this project goes to ShowObject, a RefreshViews with no model open empties the window, and
 * PROJECT_CLOSING closes it. The layout is restored on Load and saved on FormClosing under the
 * same key.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using ILVSLib;
using ILVSLib.Notifications;
using bririzoLib;
using bririzoMsrmntsIfc;
using vdIFC;
using VectorDraw.Professional.vdObjects;

namespace sysaRix
{
    /*--------------------------------------------------*/
    /// <summary>
    /// Element properties: the property sets, names and values of the element focused in the
    /// model tree. One window at a time; the model tree's focus notification fills it.
    /// </summary>
    public class IfcElmntPropsFrm : ilForm, INotificationClient
    /*--------------------------------------------------*/
    {
        /// <summary>The open window; FormClosed resets it, so the next call builds a new one.</summary>
        static IfcElmntPropsFrm m_IfcElmntPropsFrm;

        /// <summary>
        /// Opens the window, or brings the open one to the front. The caller then sends the
        /// focused element so the window fills at once.
        /// </summary>
        public static void OpenIfcElementPropsFrm(IProjectDomainExt proj)
        {
            // A window left from another project is closed rather than reused.
            if (m_IfcElmntPropsFrm != null && m_IfcElmntPropsFrm.m_Proj != proj)
                m_IfcElmntPropsFrm.Close();

            // For a shown window, Close above raises FormClosed, which clears the field, so
            // another project's window is replaced by a new one here.
            if (m_IfcElmntPropsFrm == null)
            {
                m_IfcElmntPropsFrm = new IfcElmntPropsFrm(Guid.Empty, proj);
                // Shown with the main form as owner, so the tool window stays above it.
                m_IfcElmntPropsFrm.Show(ilLIB.MainForm);
            }
            else
            {
                // A window that was hidden but not closed is shown again rather than rebuilt.
                if (!m_IfcElmntPropsFrm.Visible)
                    m_IfcElmntPropsFrm.Show(ilLIB.MainForm);
                if (m_IfcElmntPropsFrm.WindowState == FormWindowState.Minimized)
                    m_IfcElmntPropsFrm.WindowState = FormWindowState.Normal;
                m_IfcElmntPropsFrm.BringToFront();
                m_IfcElmntPropsFrm.Activate();
            }
        }

        #region Data
        private IProjectDomainExt m_Proj;
        #endregion

        #region Controls
        private DevExpress.XtraEditors.TextEdit teElement;
        private DevExpress.XtraTreeList.TreeList tlProps;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcGroup;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcValue;
        #endregion

        #region INotificationClient Members
        public Guid NtfctnClientId
        {
            get { return Guid.Empty; }
        }

        public Guid NtfctnGroupId
        {
            get { return (m_Proj != null) ? m_Proj.ProjGID : Guid.Empty; }
        }

        public NotificationClientClass NtfctnClass
        {
            get { return NotificationClientClass.ncNone; }
        }
        #endregion

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Constructors
        public IfcElmntPropsFrm()
        {
            InitializeComponent();
        }
        public IfcElmntPropsFrm(Guid operationId, IProjectDomainExt proj)
            : base(operationId)
        {
            InitializeComponent();
            m_Proj = proj;

            // The tree builds its hierarchy from the flat PropRow list: each row's ParentId names
            // the Id of its parent row.
            tlProps.KeyFieldName = "Id";
            tlProps.ParentFieldName = "ParentId";
            // Property sets have parent 0 and are the top-level nodes.
            tlProps.RootValue = 0;
            tlProps.OptionsBehavior.Editable = false;

            // FormClosed pairs with the registration below: it unregisters the window and releases
            // the static field.
            FormClosed += IfcElmntPropsFrm_FormClosed;
            NotificationsManager.AddNotificationClient(this);
        }
        #endregion

        /// <summary>
        /// Shows an IFC object: a product with its property sets, any other object (a spatial
        /// container) by its name and type only, null as nothing.
        /// </summary>
        public void ShowObject(vdIFCObject obj)
        {
            // The header reads as the name followed by the IFC type in parentheses; null clears
            // it.
            teElement.Text = (obj != null) ? String.Format("{0} ({1})", obj.Name, obj.IfcType) : String.Empty;

            // A new list is bound each time, so the tree is rebuilt from it.
            BindingList<PropRow> rows = new BindingList<PropRow>();
            vdIFCProduct product = obj as vdIFCProduct;
            if (product != null)
            {
                // One counter runs across all groups, so Ids stay unique and never reach 0, the
                // root value. Two sets with two and one properties give set 1 (properties 2, 3)
                // and set 4 (property 5).
                int id = 0;
                foreach (vdIFCProperties group in product.PropertiesGroup)
                {
                    int groupId = ++id;
                    // Group rows carry an empty Name and Value. Property rows repeat the group
                    // name in the Group column.
                    rows.Add(new PropRow { Id = groupId, ParentId = 0, Group = group.Name, Name = String.Empty, Value = String.Empty });
                    foreach (vdXProperty prop in group.Properties)
                        rows.Add(new PropRow { Id = ++id, ParentId = groupId, Group = group.Name, Name = prop.Name,
                                               Value = Convert.ToString(prop.PropValue) });
                }
            }

            // Updates are suspended while the source is swapped, and the finally block ends the
            // update even if binding throws.
            tlProps.BeginUpdate();
            try
            {
                ilUIUtils.AssignDataSource(tlProps, null);
                ilUIUtils.AssignDataSource(tlProps, rows);
                tlProps.ExpandAll();
            }
            finally
            {
                tlProps.EndUpdate();
            }
        }

        /// <summary>
        /// Returns true for every message. Messages about other projects are ignored.
        /// </summary>
        public bool HandleNotification(INotificationMessage message)
        {
            // After disposal, or in a window built without a project, no message is acted on.
            if (IsDisposed || m_Proj == null)
                return true;

            if (message is ProjectViewNotificationMessage)
            {
                ProjectViewNotificationMessage pvMsg = message as ProjectViewNotificationMessage;
                if (pvMsg.ProjId != m_Proj.ProjGID)
                    return true;

                switch (pvMsg.Code)
                {
                    case ProjectViewNotificationCode.projNotificationIfcObjIntrvl:
                        // The data is cast with as, so a payload that is not an IFC object empties
                        // the window instead of failing.
                        ShowObject(pvMsg.Data as vdIFCObject);
                        break;

                    case ProjectViewNotificationCode.RefreshViews:
                        {
                            // With the model closed, the element shown no longer exists.
                            pncRefreshViewsInfo info = pvMsg.Data as pncRefreshViewsInfo;
                            // Only a refresh about the model that leaves no model open clears the
                            // element. A refresh that opens another model keeps the element shown
                            // until the next focus message.
                            if (info != null && info.IsIfcModel && MsrmntsIfcIntfc.IfcModel(m_Proj) == null)
                                ShowObject(null);
                        }
                        break;
                }
            }
            else if (message is ProjectDomainNotificationMessage)
            {
                ProjectDomainNotificationMessage pdMsg = message as ProjectDomainNotificationMessage;
                // Close raises FormClosed, which unregisters the window, so no message reaches it
                // after the project closes.
                if (pdMsg.ProjId == m_Proj.ProjGID && pdMsg.Code == ProjectDomainNotificationCode.PROJECT_CLOSING)
                    Close();
            }

            return true;
        }

        private void IfcElmntPropsFrm_Load(object sender, EventArgs e)
        {
            // The same key is used on closing, so the layout saved there is the one restored here.
            ilLIB.RestoreControlLayout(this, "IfcElmntPropsFrm");
        }
        private void IfcElmntPropsFrm_FormClosing(object sender, FormClosingEventArgs e)
        {
            ilLIB.SaveControlLayout(this, "IfcElmntPropsFrm");
        }
        private void IfcElmntPropsFrm_FormClosed(object sender, FormClosedEventArgs e)
        {
            NotificationsManager.RemoveNotificationClient(this);
            // The field is cleared only when it still points at this window, so a closing older
            // window cannot drop a newer one.
            if (m_IfcElmntPropsFrm == this)
                m_IfcElmntPropsFrm = null;
        }

        /// <summary>A row of the properties tree: a property set (parent 0) or a property.</summary>
        public class PropRow
        {
            /// <summary>
            /// Unique within one ShowObject call. It is the key the tree uses to place child rows.
            /// </summary>
            public int Id { get; set; }
            /// <summary>
            /// 0 for a property set, otherwise the Id of the set's row.
            /// </summary>
            public int ParentId { get; set; }
            public string Group { get; set; }
            public string Name { get; set; }
            public string Value { get; set; }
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
            this.teElement = new DevExpress.XtraEditors.TextEdit();
            this.tlProps = new DevExpress.XtraTreeList.TreeList();
            this.tlcGroup = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcValue = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            ((System.ComponentModel.ISupportInitialize)(this.teElement.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tlProps)).BeginInit();
            this.SuspendLayout();
            // 
            // teElement
            // 
            this.teElement.Dock = System.Windows.Forms.DockStyle.Top;
            this.teElement.Location = new System.Drawing.Point(0, 0);
            this.teElement.Name = "teElement";
            this.teElement.ReadOnly = true;
            this.teElement.Size = new System.Drawing.Size(360, 20);
            this.teElement.TabIndex = 0;
            // 
            // tlProps
            // 
            this.tlProps.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlcGroup,
            this.tlcName,
            this.tlcValue});
            this.tlProps.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlProps.Location = new System.Drawing.Point(0, 20);
            this.tlProps.Name = "tlProps";
            this.tlProps.Size = new System.Drawing.Size(360, 420);
            this.tlProps.TabIndex = 1;
            // 
            // tlcGroup
            // 
            this.tlcGroup.Caption = "Group";
            this.tlcGroup.FieldName = "Group";
            this.tlcGroup.Name = "tlcGroup";
            this.tlcGroup.Visible = true;
            this.tlcGroup.VisibleIndex = 0;
            this.tlcGroup.Width = 120;
            // 
            // tlcName
            // 
            this.tlcName.Caption = "Name";
            this.tlcName.FieldName = "Name";
            this.tlcName.Name = "tlcName";
            this.tlcName.Visible = true;
            this.tlcName.VisibleIndex = 1;
            this.tlcName.Width = 120;
            // 
            // tlcValue
            // 
            this.tlcValue.Caption = "Value";
            this.tlcValue.FieldName = "Value";
            this.tlcValue.Name = "tlcValue";
            this.tlcValue.Visible = true;
            this.tlcValue.VisibleIndex = 2;
            this.tlcValue.Width = 100;
            // 
            // IfcElmntPropsFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(360, 440);
            this.Controls.Add(this.tlProps);
            this.Controls.Add(this.teElement);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "IfcElmntPropsFrm";
            this.ShowInTaskbar = false;
            this.Text = "Element properties";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.IfcElmntPropsFrm_FormClosing);
            this.Load += new System.EventHandler(this.IfcElmntPropsFrm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.teElement.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tlProps)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
