using System;
using System.Windows.Forms;

using bririzoLib;
using bririzoProjectUI;

namespace sysaRix
{
    /*--------------------------------------------------*/
    /// <summary>
    /// The module's UI in a project: puts the model tree, the measurements grid, the two
    /// measurement trees and the calculations section on the host's panels.
    /// </summary>
    public class ProjectModuleUIIfc : ProjectModuleUI
    /*--------------------------------------------------*/
    {
        #region Data
        private IfcCalcsCtrl m_CalcsCtrl;
        #endregion

        #region Properties
        /// <summary>
        /// The calculations section; the measurement form hands it the measurement it loads.
        /// Created with the module, so it is never null.
        /// </summary>
        public IfcCalcsCtrl CalcsCtrl { get { return m_CalcsCtrl; } }
        #endregion

        #region Constructors
        public ProjectModuleUIIfc(IProjectDomainExt proj)
            : base(proj)
        {
            AddPanels(proj);
        }
        #endregion

        private void AddPanels(IProjectDomainExt proj)
        {
            AddPanel(ProjectPanel.ppIfcModelTree, "Model tree", new IfcModelTreeCtrl(proj.ProjUI), true);

            // The grid and the trees come from the mediator, so whichever interface handles these
            // actions decides which controls are shown.
            AddPanel(ProjectPanel.IfcMsrmntsGridCtrl, "Measurements",
                proj.MdtrExec(ProjMdtrActions.PMA_MSRMNT_GRID, null, false) as Control, true);
            AddPanel(ProjectPanel.Ifc_Msrmnts_Tree, "Measurements by model",
                proj.MdtrExec(ProjMdtrActions.PMA_MSRMNT_TREE, null, false) as Control, true);
            AddPanel(ProjectPanel.IfcWbsMsrmntsTree, "Measurements by WBS",
                proj.MdtrExec(ProjMdtrActions.PMA_WBS_MSRMNT_TREE, null, false) as Control, true);

            // Hidden until a model opens: MsrmntsIfcUIIntfc.OpenIfcModel shows it through
            // SetPanelVisibility.
            m_CalcsCtrl = new IfcCalcsCtrl(proj);
            AddPanel(ProjectPanel.IFCCalcsSection, "Calculations", m_CalcsCtrl, false);
        }
    }
}
