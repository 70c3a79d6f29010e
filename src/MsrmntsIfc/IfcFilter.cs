using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using bririzoLib;
using ILVSLib.Notifications;
using vdIFC;

namespace bririzoMsrmntsIfc
{
    /// <summary>
    /// What a measurement measures: the products of one IFC type, less those unticked, less
    /// those the filter string of the element tree hides.
    /// </summary>
    public class IfcFilter
    {
        #region Data
        private readonly IfcMsrmnt m_Msrmnt;
        private bool m_IsEnabled = true;
        private string m_ActiveStr = "";
        private string m_ElmntsType = "";
        private string m_ElmntsUnChecked = "";

        /// <summary>The element tree's objects, kept until the type changes.</summary>
        private List<IIfcObject> m_IfcObjects;
        #endregion

        internal IfcFilter(IfcMsrmnt msrmnt)
        {
            m_Msrmnt = msrmnt;
        }

        #region Properties

        /// <summary>Whether the filter string applies.</summary>
        public bool IsEnabled
        {
            get { return m_IsEnabled; }
            set
            {
                if (m_IsEnabled == value)
                    return;
                m_IsEnabled = value;
                m_Msrmnt.SetIsDirty();
            }
        }

        /// <summary>The element tree's filter string, e.g. "[BaseQuantities__Length] > 5".</summary>
        public string ActiveStr
        {
            get { return m_ActiveStr; }
            set
            {
                value = value ?? "";
                if (m_ActiveStr == value)
                    return;
                m_ActiveStr = value;
                m_Msrmnt.SetIsDirty();
            }
        }

        /// <summary>
        /// The IFC type of the products measured. A new type drops the element objects and the
        /// unticked ids (they were the old type's) and sends IMNC_TypeUpdated.
        /// </summary>
        public string ElmntsType
        {
            get { return m_ElmntsType; }
            set
            {
                value = value ?? "";
                if (m_ElmntsType == value)
                    return;
                m_ElmntsType = value;
                m_ElmntsUnChecked = "";
                m_IfcObjects = null;
                m_Msrmnt.SetIsDirty();

                NotificationsManager.SendNotification(new IfcMsrmntNotificationMessage(IfcMsrmntNotificationCode.IMNC_TypeUpdated,
                    new imncIfcTypeUpdatedInfo { IfcMsrmnt = m_Msrmnt }));
            }
        }

        /// <summary>The ids of the unticked products, comma separated, e.g. "12,15".</summary>
        public string ElmntsUnChecked
        {
            get { return m_ElmntsUnChecked; }
            set
            {
                value = value ?? "";
                if (m_ElmntsUnChecked == value)
                    return;
                m_ElmntsUnChecked = value;
                m_Msrmnt.SetIsDirty();
            }
        }

        /// <summary>
        /// Fresh objects of every product of the type and of all its containers up to the
        /// project (ParentId 0), in model order, for the element tree to bind and tick. The
        /// products in ElmntsUnChecked start unticked (and a container all of whose products
        /// are), the rest ticked. Kept until the type changes or the measurement reloads; the
        /// model view hides the products these last built objects mark as filter-hidden.
        /// </summary>
        public List<IIfcObject> IfcObjects
        {
            get
            {
                if (m_IfcObjects == null)
                    m_IfcObjects = BuildIfcObjects();
                return m_IfcObjects;
            }
        }

        #endregion

        #region Members

        /// <summary>The ids in ElmntsUnChecked; parts that are not ids are skipped.</summary>
        public List<ulong> GetUnCheckedIds()
        {
            List<ulong> res = new List<ulong>();
            foreach (string part in m_ElmntsUnChecked.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                ulong id;
                if (ulong.TryParse(part, NumberStyles.None, CultureInfo.InvariantCulture, out id) && !res.Contains(id))
                    res.Add(id);
            }
            return res;
        }

        private List<IIfcObject> BuildIfcObjects()
        {
            IfcModel model = m_Msrmnt.Model;
            if (model == null)
                return new List<IIfcObject>();

            // The products and every object above them; the project always, so the tree has
            // its root even for a type without products.
            HashSet<vdIFCObject> included = new HashSet<vdIFCObject> { model.Document.Project };
            foreach (vdIFCProduct product in model.GetProductsOfType(m_ElmntsType))
                for (vdIFCObject obj = product; obj != null && included.Add(obj); obj = obj.Parent)
                {
                }

            List<IfcObject> res = (from o in model.Document.Objects
                                   where included.Contains(o)
                                   select new IfcObject(o, model.GetParentId(o)) { Checked = true }).ToList();
            ApplyUnChecked(res);
            model.m_FilterObjects = res;
            return res.Cast<IIfcObject>().ToList();
        }

        /// <summary>Unticks the stored products, and the containers whose products are all unticked.</summary>
        private void ApplyUnChecked(List<IfcObject> objects)
        {
            HashSet<ulong> unChecked = new HashSet<ulong>(GetUnCheckedIds());
            if (unChecked.Count == 0)
                return;

            ILookup<ulong, IfcObject> children = objects.ToLookup(o => o.ParentId);
            Func<IfcObject, bool> apply = null;
            apply = obj =>
            {
                List<IfcObject> kids = children[obj.Id].ToList();
                if (kids.Count == 0)
                    obj.Checked = !unChecked.Contains(obj.Id);
                else
                    obj.Checked = kids.Select(apply).ToList().Any(c => c);
                return obj.Checked;
            };
            foreach (IfcObject root in objects.Where(o => o.ParentId == 0))
                apply(root);
        }

        /// <summary>
        /// Keeps the unticked leaves of the element objects (the products) in ElmntsUnChecked;
        /// nothing changes while the objects were not built.
        /// </summary>
        internal void CollectUnChecked()
        {
            if (m_IfcObjects == null)
                return;

            HashSet<ulong> parents = new HashSet<ulong>(m_IfcObjects.Select(o => o.ParentId));
            ElmntsUnChecked = string.Join(",", m_IfcObjects.Where(o => !o.Checked && !parents.Contains(o.Id))
                                                           .Select(o => o.Id.ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>Sets the stored state without notifications and drops the element objects.</summary>
        internal void Assign(bool isEnabled, string activeStr, string elmntsType, string elmntsUnChecked)
        {
            m_IsEnabled = isEnabled;
            m_ActiveStr = activeStr ?? "";
            m_ElmntsType = elmntsType ?? "";
            m_ElmntsUnChecked = elmntsUnChecked ?? "";
            m_IfcObjects = null;
        }

        #endregion
    }
}
