// Stand-in for VectorDraw's IFC reader and view (a CAD engine and renderer, not available here): reads a small IFC subset. Written from the module's calls.
using System.Collections.Generic;
using System.Windows.Forms;
using vdIFC;

namespace vdControls
{
    /// <summary>Stands in for the 3D view: lists "IfcType: Name" of the products it shows.</summary>
    public class vdIFCViewControl : ListBox
    {
        #region Fields
        private vdIFCDocument m_document;
        private ICollection<ulong> m_hiddenIds = new HashSet<ulong>();
        #endregion

        #region Properties
        /// <summary>The model shown; setting it redraws.</summary>
        public vdIFCDocument Document
        {
            get => m_document;
            set { m_document = value; Redraw(); }
        }

        /// <summary>Ids of the products not to show (takes effect on Redraw).</summary>
        public ICollection<ulong> HiddenIds
        {
            get => m_hiddenIds;
            set => m_hiddenIds = value ?? new HashSet<ulong>();
        }
        #endregion

        /// <summary>Refills the list with every product of the document not in HiddenIds, in file order.</summary>
        public void Redraw()
        {
            BeginUpdate();
            try
            {
                Items.Clear();
                if (m_document == null) return;
                foreach (vdIFCObject obj in m_document.Objects)
                    if (obj is vdIFCProduct && !m_hiddenIds.Contains(obj.Id))
                        Items.Add(obj.IfcType + ": " + obj.Name);
            }
            finally { EndUpdate(); }
        }
    }
}
