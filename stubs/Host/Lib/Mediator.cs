// Stand-in for the host program's libraries (bririzoMediatorLib, bririzoMsrmntsBaseUI): the project
// mediator that routes MdtrExec requests to the registered module interfaces. Written from the
// module's calls; the real host is not available.
using System.Collections.Generic;
using bririzoLib;
using bririzoMsrmntsBaseUI;

namespace bririzoMediatorLib
{
    public enum WBSSelMode { wsmSingleSelect, ChkBoxMultiSelect }

    /// <summary>What PMA_WBS_SELECT is asked with; the answer is the chosen WPGID as a string, "" on cancel.</summary>
    public class WBSSelectionPrms
    {
        public WBSSelMode SelMode { get; set; }
        public string CurWPGID { get; set; }
        public bool MultiSelect { get; set; }
        /// <summary>Offers a "(none)" entry, answered as the empty Guid.</summary>
        public bool NoneVisible { get; set; }
    }

    /// <summary>Asks the registered interfaces in turn; the first answer that is not null is the result.</summary>
    public class MediatorBase
    {
        readonly List<MsrmntsBaseUIIntfc> m_Intfcs = new List<MsrmntsBaseUIIntfc>();

        public void Register(MsrmntsBaseUIIntfc intfc)
        {
            if (!m_Intfcs.Contains(intfc)) m_Intfcs.Add(intfc);
        }

        public object Exec(ProjMdtrActions action, object prms)
        {
            foreach (MsrmntsBaseUIIntfc intfc in m_Intfcs.ToArray())
            {
                object result = intfc.IntfcExec(action, prms);
                if (result != null) return result;
            }
            return null;
        }
    }
}

namespace bririzoMsrmntsBaseUI
{
    using bririzoMediatorLib;

    /// <summary>Base of a module's mediator interface: it registers itself with the mediator.</summary>
    public abstract class MsrmntsBaseUIIntfc
    {
        protected IProjectDomainExt m_Proj;

        protected MsrmntsBaseUIIntfc(MediatorBase mediator, IProjectDomainExt proj)
        {
            m_Proj = proj;
            if (mediator != null) mediator.Register(this);
        }

        /// <summary>The answer to the action, or null when this interface does not handle it.</summary>
        public abstract object IntfcExec(ProjMdtrActions actionId, object prms);
    }
}
