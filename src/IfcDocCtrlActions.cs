/*
 * Adds one command button to the document control's bar manager and its "Tools" bar. When the
 * button is clicked, it opens the IFC measurement form for the document's project and that
 * project's IFC model.
 */
using System;
using System.Resources;
using System.Windows.Forms;

using ILVSLib;
using bririzoLib;
using bririzoMediatorLib;
using bririzoMsrmntsBaseUI;
using bririzoMsrmntsIfc;

using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

using static ILVSLib.ilLIB;

namespace sysaRix
{
    /*--------------------------------------------------*/
    public class IfcDocCtrlActions
    /*--------------------------------------------------*/
    {
        #region Data
        /*---------------------*/
        private IfcDocCtrl m_DocCtrl;
        #endregion

        /*---------------------------------------------------------*/
        public IfcDocCtrlActions(IfcDocCtrl docCtrl)
        /*---------------------------------------------------------*/
        {
            // The document control supplies the bar manager and the project used by every later
            // call.
            m_DocCtrl = docCtrl;

            // The one command goes on the document's own bar, the way the panels add theirs.
            BarButton.AddToBarManager(m_DocCtrl.bmIfcDoc, new BarButton[] {
                new BarButtonBririzo { Id = 1, Item = BarMngrItem.IfcAdd, Category = BarMngrCateg.Command.ToString() } }, bb_ItemClick);
            // The link's id 1 ties this Tools bar entry to the BarButton above; that id must also
            // match the case in bb_ItemClick.
            ButtonLink.AddToBar(m_DocCtrl.bmIfcDoc.Bars["Tools"], new System.Collections.Generic.List<ButtonLink> { new ButtonLink(1, false) }, null);
        }
        /*------------------------------------------------------*/
        private void bb_ItemClick(object sender, ItemClickEventArgs e)
        /*------------------------------------------------------*/
        {
            // Any item id other than 1 is ignored.
            switch (e.Item.Id) {
                case 1: AddMsrmnt(); break;
            }
        }
        /*------------------------------*/
        private void AddMsrmnt()
        /*------------------------------*/
        {
            // The project and the IFC model taken from it go to the form, with Guid.Empty as the
            // third argument.
            IfcMsrmntFrm.OpenIfcMsrmntFrm(m_DocCtrl.m_Proj, MsrmntsIfcIntfc.IfcModel(m_DocCtrl.m_Proj), Guid.Empty);
        }
    }
}
