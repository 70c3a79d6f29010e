/*
 * A single-window editor for one IFC measurement at a time. OpenIfcMsrmntFrm creates and shows the
 * form on its first call, reuses it on later calls, and then loads the requested measurement
 * through UpdateMsrmnt. UpdateMsrmnt saves the previous measurement, loads the new one, rebinds
 * the description, value and expression editors to it, and passes it to the filter control and to
 * the active module's calculations control. Saving validates the editors, saves the filter,
 * recalculates from the filtered nodes and then persists the measurement. Project notifications
 * close the form when its project closes, and hide or show it as the analysis module is left or
 * focused again.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using ILVSLib;

using bririzoLib;

namespace sysaRix {
    public partial class IfcMsrmntFrm: ilForm, INotificationClient {
        /// <summary>
        /// The shared instance. FormClosed is the only place that clears it, so IsOpen stays true
        /// while the form is merely hidden.
        /// </summary>
        static IfcMsrmntFrm m_IfcMsrmntFrm;

        public static bool IsOpen {
            get { return m_IfcMsrmntFrm != null; }
        }

        /// <summary>
        /// The first call creates the form with an empty operation id and shows it owned by the
        /// main form. Every call ends in UpdateMsrmnt, which saves the current measurement before
        /// it loads msrmntId.
        /// </summary>
        public static void OpenIfcMsrmntFrm(IProjectDomainExt proj, IIfcModel model, Guid msrmntId) {
            if(m_IfcMsrmntFrm == null) {
                m_IfcMsrmntFrm = new IfcMsrmntFrm(Guid.Empty, proj);
                m_IfcMsrmntFrm.Show(ilLIB.MainForm);
            }

            m_IfcMsrmntFrm.UpdateMsrmnt(model, msrmntId);
        }

        public static void CloseIfcMsrmntFrm() {
            if(m_IfcMsrmntFrm != null)
                m_IfcMsrmntFrm.Close();
        }

        /// <summary>
        /// Saves before hiding, because a hidden form keeps its measurement and no close event
        /// runs.
        /// </summary>
        static void HideFrm() {
            if(m_IfcMsrmntFrm != null) {
                m_IfcMsrmntFrm.SaveMsrmnt();
                m_IfcMsrmntFrm.Hide();
            }
        }

        static void ShowFrm() {
            if(m_IfcMsrmntFrm != null)
                m_IfcMsrmntFrm.Show(ilLIB.MainForm);
        }

        public Guid NtfctnClientId {
            get { return Guid.Empty; }
        }

        /// <summary>
        /// Notifications are grouped by project id, so the constructor sets m_Proj before it
        /// registers this client.
        /// </summary>
        public Guid NtfctnGroupId {
            get { return m_Proj.ProjGID; }
        }

        public NotificationClientClass NtfctnClass {
            get { return NotificationClientClass.ncNone; }
        }

        IProjectDomainExt m_Proj;
        bririzoMsrmntsIfc.IfcMsrmnt m_Msrmnt;
        IfcFilterCtrl m_FilterCtrl;

        /// <summary>
        /// Edits are allowed only when a measurement is loaded and its DocId equals its model's
        /// ModelId. UpdateView uses this flag to set the editors read-only and to tell the filter
        /// control.
        /// </summary>
        bool m_IsEnabled {
            get { return m_Msrmnt != null && m_Msrmnt.DocId == m_Msrmnt.Model.ModelId; }
        }

        /// <summary>
        /// This constructor runs neither Init nor the notification registration, and it leaves
        /// m_Proj and m_FilterCtrl unset. OpenIfcMsrmntFrm uses the other constructor.
        /// </summary>
        public IfcMsrmntFrm() {
            InitializeComponent();
        }

        public IfcMsrmntFrm(Guid operationId, IProjectDomainExt proj) : base(operationId) {
            InitializeComponent();

            m_Proj = proj;

            // Places Ok and Cancel first, then moves Calculate and Reload to Ok's vertical
            // position so all four buttons line up.
            this.AdjustStandardButtonsPositions(sbOk, sbCancel, pnlBottom.Height, true, false);
            sbCalc.Location = new Point(sbCalc.Location.X, sbOk.Location.Y);
            sbReload.Location = new Point(sbReload.Location.X, sbOk.Location.Y);
            Init();

            ILVSLib.Notifications.NotificationsManager.AddNotificationClient(this);
        }

        /// <summary>
        /// Wires the two editor buttons, puts the filter control inside the Filter tab and hides
        /// the Calculations tab. The FormClosed handler registered here lets a later
        /// OpenIfcMsrmntFrm build a new form.
        /// </summary>
        void Init() {
            beWbsItem.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(beWbsItem_ButtonClick);
            beCalcExpression.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(beCalc_ButtonClick);

            ilLIB.SetNumRegEx(this, "", null);

            m_FilterCtrl = new IfcFilterCtrl(m_Proj,false);
            m_FilterCtrl.Dock = DockStyle.Fill;
            xtpFilter.Controls.Add(m_FilterCtrl);
            xtcIfcMsrmnt.SelectedTabPage = xtpFilter;
            FormClosed += IfcMsrmntFrm_FormClosed;

            xtpCalcs.PageVisible = false;
        }

        void IfcMsrmntFrm_FormClosed(object sender, FormClosedEventArgs e) {
            m_IfcMsrmntFrm = null;
        }

        private void IfcMsrmntFrm_Load(object sender, EventArgs e) {
            // Restores the layout under the same key that FormClosing uses to save it.
            ilLIB.RestoreControlLayout(this, "Extraxion");

            PrepareControls(bmIfcMsrmntFrm, null, null, false);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;

            teValueNum.Properties.Mask.ShowPlaceHolders = false;
            teValueNum.ReadOnly = true;
        }

        /// <summary>
        /// Saves the current measurement first, so closing by Ok, Cancel or a PROJECT_CLOSED notice
        /// still persists it.
        /// </summary>
        private void IfcMsrmntFrm_FormClosing(object sender, FormClosingEventArgs e) {
            this.SaveMsrmnt();

            ilLIB.SaveControlLayout(this, "Extraxion", null);
        }

        /// <summary>
        /// Finds the WBS row whose WPGID equals the measurement's WbsId and skips deleted rows.
        /// When no row matches, the text is cleared.
        /// </summary>
        void SetWPDescr() {
            DataRow r = (from w in m_Proj.WBS.AsEnumerable()
                         where w.RowState != DataRowState.Deleted &&
                               w.Field<Guid>("WPGID") == m_Msrmnt.WbsId
                         select w).FirstOrDefault();

            if(r != null)
                beWbsItem.Text = r.Field<String>("WPDescr");
            else
                beWbsItem.Text = String.Empty;
        }

        /// <summary>
        /// The mediator returns the chosen id as a string. A null or empty result leaves WbsId
        /// unchanged; any other value must parse as a Guid.
        /// </summary>
        void beWbsItem_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e) {
            var wbsGuid = m_Proj.MdtrExec(bririzoLib.ProjMdtrActions.PMA_WBS_SELECT,
                                          new bririzoMediatorLib.WBSSelectionPrms() {
                                              SelMode = bririzoMediatorLib.WBSSelMode.wsmSingleSelect,
                                              CurWPGID = m_Msrmnt.WbsId.ToString(),
                                              MultiSelect = false,
                                              NoneVisible = true
                                          }, false) as string;

            if(String.IsNullOrEmpty(wbsGuid))
                return;

            m_Msrmnt.WbsId = new Guid(wbsGuid);
            SetWPDescr();
        }

        void beCalc_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e) {
            // Shows the calculation dialog modally for the current measurement and filter control,
            // and disposes it when it closes.
            using(IfcMsrmntCalcFrm frm = new IfcMsrmntCalcFrm(this.OperationId, m_Msrmnt, m_FilterCtrl)) {
                if(frm.ShowDialog() == DialogResult.OK) {

                }
            }
        }

        /// <summary>
        /// Nothing is saved before the first measurement loads. DoValidate pushes editor text that
        /// is still pending into the bound measurement, and Calculate runs before Save so the
        /// stored value follows the current filter.
        /// </summary>
        private void SaveMsrmnt() {
            if(m_Msrmnt == null)
                return;

            teDescr.DoValidate(PopupCloseMode.Immediate);
            beCalcExpression.DoValidate(PopupCloseMode.Immediate);

            m_FilterCtrl.DoSave();

            m_Msrmnt.Calculate(m_FilterCtrl.GetFilteredNodes(false));

            //save 
            m_Msrmnt.Save();
        }

        /// <summary>
        /// The order matters: the outgoing measurement is saved while m_Msrmnt still refers to it,
        /// and only then is it replaced.
        /// </summary>
        public void UpdateMsrmnt(IIfcModel model, Guid msrmntId) {
            SaveMsrmnt();

            m_Msrmnt = bririzoMsrmntsIfc.IfcMsrmnt.Load(Guid.Empty, m_Proj, model, msrmntId);

            BindCtrl(teDescr, "Text", m_Msrmnt, "Descr");
            BindCtrl(teValueNum, "Text", m_Msrmnt, "Value");
            BindCtrl(beCalcExpression, "Text", m_Msrmnt, "Expression");

            UpdateView();
            ProjectModuleUIIfc module = m_Proj.ProjUI.ActiveModule as ProjectModuleUIIfc;
            if(module != null)
                module.CalcsCtrl.UpdateMsrmnt(m_Msrmnt);
        }

        /// <summary>
        /// Clears any existing bindings first, because WinForms refuses a second binding on the
        /// same property when the form switches to another measurement.
        /// </summary>
        void BindCtrl(BaseEdit be, String propertyName, Object dataSource, String dataMember) {
            if(be.DataBindings.Count > 0)
                be.DataBindings.Clear();

            be.DataBindings.Add(propertyName, dataSource, dataMember);
        }

        void UpdateView() {
            teDescr.ReadOnly = !m_IsEnabled;
            // The value is never typed in. It comes only from Calculate through the binding.
            teValueNum.ReadOnly = true;
            beCalcExpression.ReadOnly = !m_IsEnabled;
            beWbsItem.ReadOnly = !m_IsEnabled;

            SetWPDescr();

            m_FilterCtrl.SetMsrmnt(m_Msrmnt,m_IsEnabled);
        }

        public override void SetControlsLayoutVersion() {
            base.SetControlsLayoutVersion();
            FrmLayoutVersion = "37541615-51A6-45AD-A379-0B63F3B22791";
        }

        private void sbOk_Click(object sender, EventArgs e) {
            Close();
        }

        /// <summary>
        /// Reloads the current measurement, then refreshes the read-only state, the WBS text and
        /// the filter control.
        /// </summary>
        private void sbReload_Click(object sender, EventArgs e) {
            m_Msrmnt.Load();

            UpdateView();
        }

        /// <summary>
        /// Recalculates without saving. Saving happens on close, on hide, or when another
        /// measurement is loaded.
        /// </summary>
        private void sbCalc_Click(object sender, EventArgs e) {
            m_Msrmnt.Calculate(m_FilterCtrl.GetFilteredNodes(false));
        }

        private void bbiDuplicate_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            // Clone returns the new measurement's id. UpdateMsrmnt saves the original and loads
            // the copy, and the message then asks the view to focus the copy within the analysis
            // module.
            var id = m_Msrmnt.Clone();

            this.UpdateMsrmnt(m_Msrmnt.Model, id);
            ProjectViewNotificationMessage msg = new ProjectViewNotificationMessage(ProjectViewNotificationCode.UIRequestFocusMsrmnt,
                                                                                    m_Proj.ProjGID,
                                                                                    new pncFocusNodeInfo() {
                                                                                        FocusToNodeId = id,
                                                                                        Info = new FocusMsrmntInfo() {
                                                                                            ModuleType = Activatar.lncModules.mtAnalysis
                                                                                        }
                                                                                    });


            ILVSLib.Notifications.NotificationsManager.SendNotification(msg);
        }

        #region Notifications
        /// <summary>
        /// Only messages for this form's project are acted on, and the method returns true for
        /// every message.
        /// </summary>
        public bool HandleNotification(INotificationMessage message) {
            if(message is ProjectDomainNotificationMessage) {
                ProjectDomainNotificationMessage notifyMsg = message as ProjectDomainNotificationMessage;
                if(notifyMsg.ProjId == m_Proj.ProjGID)
                    switch(notifyMsg.Code) {
                        case ProjectDomainNotificationCode.PROJECT_CLOSED:
                            Close();
                            break;
                        default:
                            break;
                    }
            } else if(message is ProjectViewNotificationMessage) {
                ProjectViewNotificationMessage notifyMsg = message as ProjectViewNotificationMessage;
                if(notifyMsg.ProjId == m_Proj.ProjGID)
                    switch(notifyMsg.Code) {
                        case ProjectViewNotificationCode.pncModuleChanged:
                            // Leaving the analysis module hides the form and saves it; a completed
                            // focus in the analysis module shows it again.
                            if((notifyMsg.Data as pncModulesInfo).PrevModule == Activatar.lncModules.mtAnalysis.ToString())
                                HideFrm();
                            break;

                        case ProjectViewNotificationCode.pncFocusCompleted:
                            if((notifyMsg.Data as pncModulesInfo).CurrentModule == Activatar.lncModules.mtAnalysis.ToString())
                                ShowFrm();
                            break;
                        default:
                            break;
                    }
            }

            return true;
        }
        #endregion
    }
}
