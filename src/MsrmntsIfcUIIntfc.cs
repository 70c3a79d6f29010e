/*
 * Serves IFC-specific mediator actions for the measurements UI. It creates the measurement grid
 * and tree controls, opens and closes IFC model documents in the project's document tab container,
 * and returns filtered or selected IFC nodes of a measurement. OpenIfcModel has three results: it
 * loads the drawing title and adds a new document tab, it shows an existing tab, or it reports
 * that the tab is already active. If loading fails, it removes a partly added tab, disposes the
 * new control and reports E_NOTFOUND.
 */
using System;
using System.Collections.Generic;
using System.Data;
using bririzoLib;
using ILVSLib;
using ILVSLib.Notifications;
using bririzoMsrmntsBaseUI;
using bririzoMediatorLib;
using bririzoProjectUI;
using bririzoMsrmntsIfc;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTab;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Base;
using HostServices;

namespace sysaRix 
{
    public class MsrmntsIfcUIIntfc: MsrmntsBaseUIIntfc, INotificationClient
    {
        public static OpeningSheetResult IfcOpenModel(IProjectDomainExt proj, Guid id)
        {
            // Sends the open action through the project mediator; IntfcExec answers that action
            // with OpenIfcModel, and the boxed result is cast back here.
            return (OpeningSheetResult)proj.MdtrExec(ProjMdtrActions.PMA_IFC_OPEN_DRNG, id, false);
        }

        #region INotificationClient Members

        public Guid NtfctnClientId
        {
            get { return Guid.Empty; }
        }

        public Guid NtfctnGroupId
        {
            get { return m_Proj.ProjGID; }
        }

        public NotificationClientClass NtfctnClass
        {
            get { return NotificationClientClass.NCC_ProjectCtrlComponent; }
        }

        #endregion

        /// <summary>
        /// Uses an as cast, so it is null when the active module is not an IFC module.
        /// </summary>
        ProjectModuleUIIfc m_ProjectModuleUIIfc { get { return m_Proj.ProjUI.ActiveModule as ProjectModuleUIIfc; } }

        public MsrmntsIfcUIIntfc(MediatorBase mediatorBase, IProjectDomainExt proj):
            base(mediatorBase, proj)
        {
        }
    
        public override object IntfcExec(ProjMdtrActions actionId, object prms)
        {
            switch (actionId)
            {
                case ProjMdtrActions.PMA_MSRMNT_GRID:
                        return new IfcMsrmntsGridCtrl(m_Proj.ProjUI);
                
                case ProjMdtrActions.PMA_MSRMNT_TREE:
                        return new IfcMsrmntsTreeCtrl(m_Proj.ProjUI);

                case ProjMdtrActions.PMA_WBS_MSRMNT_TREE:
                    return new IfcWbsMsrmntsTreeCtrl(m_Proj.ProjUI);

                case ProjMdtrActions.PMA_IFC_OPEN_DRNG:
                        // prms is unboxed to Guid, so any other type here throws an
                        // InvalidCastException.
                        return OpenIfcModel((Guid)prms);
                
                case ProjMdtrActions.PMA_IFC_CLOSE_DRNG:
                        CloseModel();
                        break;

                case ProjMdtrActions.PMA_IFC_FILTERED_NODES:
                case ProjMdtrActions.PMA_IFC_SELECTED_NODES:
                    // Both actions share one path; the flag decides whether the nodes' check state
                    // is ignored (filtered nodes) or respected (selected nodes).
                    return GetVisibleNodes(prms as IfcMsrmnt, actionId == ProjMdtrActions.PMA_IFC_FILTERED_NODES);
            }

            // Returned for the close action and for any action this switch does not handle.
            return null;
        }

        List<IIfcObject> GetVisibleNodes(IfcMsrmnt msrmnt, bool ignoreCheckState)
        {
            // A throwaway filter control is built just to compute the nodes for the given
            // measurement.
            IfcFilterCtrl tmpFilterCtrl = new IfcFilterCtrl(m_Proj, true);
            tmpFilterCtrl.SetMsrmnt(msrmnt, false);

            return tmpFilterCtrl.GetFilteredNodes(ignoreCheckState);
        }

        void CloseModel()
        {
            if (m_Proj.ProjUI.DocsContainer.TabPages.Count == 0)
                return;

            // Closes only the first tab page, and does nothing when no page is open.
            m_Proj.ProjUI.CloseDocPage(m_Proj.ProjUI.DocsContainer.TabPages[0]);
        }

        OpeningSheetResult OpenIfcModel(Guid modelId)
        {
            if (modelId == Guid.Empty)
                return OpeningSheetResult.E_NOTFOUND;

            OpeningSheetResult res;
            // Open tabs are keyed by the model Guid's string form, so each model has at most one
            // page.
            XtraTabPage page = m_Proj.ProjUI.DocsContainer.FormIsOpen(modelId.ToString());
            if (page == null)
            {
                IfcDocCtrl tmpDocCtrl = null;
                string strSheetLockID = "";

                Cursor savedCursor = Cursor.Current;
                try
                {
                    Cursor.Current = Cursors.WaitCursor;

                    DataSet uiSet = m_Proj.Services.LoadData(m_Proj.OperationId, null,
                        new DataItem[] { DataItem.DI_drng }, null, 
                        new object[] {new DrawingsLoadParams
                            { ProjGID = m_Proj.ProjGID, DrngId = modelId, 
                                SkipTreeEx = true, 
                                FieldsToLoad = "DRNGTitle"
                            }}, 
                        ObjectUseMode.OU_BLD, null);

                    // Exactly one drawing row is expected; zero or several rows throw, which the
                    // catch turns into E_NOTFOUND.
                    if (uiSet.Tables[0].Rows.Count != 1)
                        ilLIB.ThrowExceptionSNH("Doc not found -2");

                    tmpDocCtrl = new IfcDocCtrl(m_Proj, modelId);
                    tmpDocCtrl.Text = uiSet.Tables[0].Rows[0]["DRNGTitle"].ToString();

                    // The page is added before AfterLoad, so if AfterLoad fails the catch still
                    // finds the page by its key and removes it.
                    page = m_Proj.ProjUI.DocsContainer.AddUserControl(tmpDocCtrl, "");
                    page.ShowCloseButton = DevExpress.Utils.DefaultBoolean.False;

                    tmpDocCtrl.AfterLoad();
                    res = OpeningSheetResult.E_OK;

                    // Dereferences m_ProjectModuleUIIfc, so this step throws into the catch when
                    // the active module is not an IFC module.
                    m_ProjectModuleUIIfc.SetPanelVisibility(ProjectPanel.IFCCalcsSection, true);

                    NotificationsManager.SendNotification(new SheetNotificationMessage(DrawingNotificationCode.DNC_DocOpened, m_Proj.ProjGID,
                        new SheetSpecNtfMsg { DocCtrl = tmpDocCtrl.IfcModelCtrl } ));
                
                }
                catch (Exception exc)
                {
                    if (strSheetLockID != "")
                        m_Proj.Services.UnLockSheet(m_Proj.ProjGID, new Guid(strSheetLockID), modelId);

                    // Cleans up a page that was added before the failure: it detaches the control,
                    // removes the tab and then disposes the control.
                    if ((page = m_Proj.ProjUI.DocsContainer.FormIsOpen(modelId.ToString())) != null)
                    {
                        ContainerControl control = m_Proj.ProjUI.DocsContainer.FormInTabPage(page);
                        if (control != null)
                        {
                            page.Controls.Remove(control);
                            m_Proj.ProjUI.DocsContainer.TabPages.Remove(page);
                        }
                    }

                    if (tmpDocCtrl != null)
                        tmpDocCtrl.Dispose();

                    ilLIB.HandleExceptions(exc, true, true);
                    res = OpeningSheetResult.E_NOTFOUND;
                }
                finally
                {
                    // Restores the cursor saved before the wait cursor, on success and on failure.
                    Cursor.Current = savedCursor;
                }
            }
            else
            {
                // An already open model gives E_OPENED when its control is the active document;
                // otherwise the page is brought forward and E_SHOWED is returned.
                if (m_Proj.ProjUI.DocsContainer.FormInTabPage(page) ==
                    m_Proj.ProjUI.ActiveDocumentCtrl)
                    res = OpeningSheetResult.E_OPENED;
                else
                {
                    m_Proj.ProjUI.DocsContainer.ShowPage(modelId.ToString());
                    res = OpeningSheetResult.E_SHOWED;
                }
            }

            return res;
        }

        #region INotificationClient Members

        public bool HandleNotification(INotificationMessage message)
        {
            if (message is SheetNotificationMessage)
            {
                switch ((message as SheetNotificationMessage).Code)
                {
                    case DrawingNotificationCode.DNC_DocOpened:
                        { } break;

                    case DrawingNotificationCode.DNC_DocClosing:
                        { } break;
                }
            }

            // Always reports the message as handled.
            return true;
        }
        #endregion
    }
}
