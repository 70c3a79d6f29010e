using System;
using System.Collections.Generic;
using System.Linq;
using bririzoLib;
using vdIFC;
using VectorDraw.Professional.vdObjects;

namespace bririzoMsrmntsIfc
{
    /// <summary>
    /// An IFC model of the project read from its file: the spatial tree with its products, the
    /// product types and their properties, and the ids the current filter shows.
    /// Object ids are the IFC instance numbers; the project is the root (RootId).
    /// </summary>
    public class IfcModel : IIfcModel
    {
        #region Data
        private readonly Guid m_ModelId;
        private readonly vdIFCDocument m_Document;

        /// <summary>The model tree's objects, built once so the ticks live as long as the model.</summary>
        private List<IfcObject> m_IfcModelTree;

        /// <summary>Property lists per product type, built on first use.</summary>
        private readonly Dictionary<string, List<IfcObjectProp>> m_TypeProps =
            new Dictionary<string, List<IfcObjectProp>>(StringComparer.OrdinalIgnoreCase);

        private HashSet<ulong> m_FilteredSet;

        /// <summary>The element objects a measurement's filter built last, whose ticks and filter marks the model view follows.</summary>
        internal List<IfcObject> m_FilterObjects;
        #endregion

        #region Constructors

        /// <summary>
        /// Opens the IFC file of a project drawing. A file that cannot be read throws (the
        /// reader's exception is passed on).
        /// </summary>
        public static IfcModel Load(Guid modelId, string fileName)
        {
            vdIFCDocument doc = vdIFCDocument.Open(fileName);
            return new IfcModel(modelId, doc);
        }

        public IfcModel(Guid modelId, vdIFCDocument document)
        {
            if (document == null)
                throw new ArgumentNullException("document");
            if (document.Project == null)
                throw new ArgumentException("The IFC document has no project.", "document");

            m_ModelId = modelId;
            m_Document = document;
        }

        #endregion

        #region Properties

        /// <summary>The drawing id of the model in the project (DrngId).</summary>
        public Guid ModelId { get { return m_ModelId; } }

        /// <summary>Id of the IfcProject, the root of every object tree.</summary>
        public ulong RootId { get { return m_Document.Project.Id; } }

        public vdIFCDocument Document { get { return m_Document; } }

        /// <summary>Every product (building element) of the model, in file order.</summary>
        public IEnumerable<vdIFCProduct> Products { get { return m_Document.Objects.OfType<vdIFCProduct>(); } }

        /// <summary>
        /// Containers and products below the project (the project itself is the tree's root
        /// value), ticked at first. One list for the model's life: the model tree binds it and
        /// its ticks decide which products the model view shows.
        /// </summary>
        public List<IfcObject> IfcModelTree
        {
            get
            {
                if (m_IfcModelTree == null)
                {
                    m_IfcModelTree = (from o in m_Document.Objects
                                      where o != m_Document.Project
                                      select new IfcObject(o, GetParentId(o)) { Checked = true }).ToList();
                }
                return m_IfcModelTree;
            }
        }

        /// <summary>
        /// The project and its spatial containers (no products) as fresh objects; the project's
        /// ParentId is 0.
        /// </summary>
        public List<IIfcObject> IfcNonElementsTree
        {
            get
            {
                return (from o in m_Document.Objects
                        where !(o is vdIFCProduct)
                        select (IIfcObject)new IfcObject(o, GetParentId(o)) { Checked = true }).ToList();
            }
        }

        /// <summary>
        /// Products the model view hides: unticked in the model tree; of a measurement's element
        /// tree, those unticked or hidden by its filter string; of the others, those the filter left out.
        /// </summary>
        public IEnumerable<ulong> HiddenProductIds
        {
            get
            {
                Dictionary<ulong, IfcObject> filterObjects = (m_FilterObjects ?? new List<IfcObject>()).ToDictionary(o => o.Id);
                foreach (IfcObject obj in IfcModelTree)
                {
                    if (!(obj.IfcObjAux is vdIFCProduct))
                        continue;
                    IfcObject filterObj;
                    bool hidden = filterObjects.TryGetValue(obj.Id, out filterObj)
                        ? !filterObj.Checked || filterObj.IsFilterHidden
                        : m_FilteredSet != null && !m_FilteredSet.Contains(obj.Id);
                    if (!obj.Checked || hidden)
                        yield return obj.Id;
                }
            }
        }

        #endregion

        #region Members

        /// <summary>
        /// The tree parent of an object: 0 for the project, the project for objects outside the
        /// spatial structure, otherwise the object's container (or aggregating product).
        /// </summary>
        public ulong GetParentId(vdIFCObject obj)
        {
            if (obj == m_Document.Project)
                return 0;
            return obj.Parent != null ? obj.Parent.Id : RootId;
        }

        /// <summary>Products of one type, in file order.</summary>
        public IEnumerable<vdIFCProduct> GetProductsOfType(string ifcType)
        {
            if (string.IsNullOrEmpty(ifcType))
                return Enumerable.Empty<vdIFCProduct>();
            return Products.Where(p => string.Equals(p.IfcType, ifcType, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The distinct types of the model, sorted: product types only, or with the spatial
        /// container types as well.
        /// </summary>
        public IEnumerable<IIfcObjectType> GroupByType(bool elementsOnly)
        {
            return (from o in m_Document.Objects
                    where !elementsOnly || o is vdIFCProduct
                    group o by o.IfcType into g
                    orderby g.Key
                    select (IIfcObjectType)new IfcObjectType(g.Key)).ToList();
        }

        /// <summary>
        /// The properties of all products of a type: each property set as a group node (empty
        /// PropGroup) followed by its properties named "Group.Prop", in the order first met.
        /// </summary>
        public IEnumerable<IIfcObjectProp> GetTypeProps(string ifcType)
        {
            return TypeProps(ifcType).Cast<IIfcObjectProp>().ToList();
        }

        /// <summary>The numeric properties of a type and the groups that hold some.</summary>
        public List<IIfcObjectProp> GetNumericTypeProps(string ifcType)
        {
            List<IfcObjectProp> props = TypeProps(ifcType);
            HashSet<string> numericGroups = new HashSet<string>(
                props.Where(p => p.Type == IfcObjectPropType.Numeric).Select(p => p.PropGroup));

            return props.Where(p => p.Type == IfcObjectPropType.Numeric ||
                                    (p.Type == IfcObjectPropType.General && numericGroups.Contains(p.Name)))
                        .Cast<IIfcObjectProp>().ToList();
        }

        /// <summary>The property "Group.Prop" of a type, null when the type has none of that name.</summary>
        public IIfcObjectProp GetProp(string ifcType, string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            List<IfcObjectProp> props = TypeProps(ifcType);
            return props.FirstOrDefault(p => p.Type != IfcObjectPropType.General && p.Name == name)
                ?? props.FirstOrDefault(p => p.Type != IfcObjectPropType.General &&
                                             string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The value of a property of a product, null when it has none.</summary>
        public static object GetPropValue(vdIFCProduct product, string propGroup, string propName)
        {
            if (product == null)
                return null;
            vdIFCProperties group = product.PropertiesGroup.FindName(propGroup);
            if (group == null)
                return null;
            vdXProperty prop = group.Properties.FindName(propName);
            return prop != null ? prop.PropValue : null;
        }

        private List<IfcObjectProp> TypeProps(string ifcType)
        {
            if (string.IsNullOrEmpty(ifcType))
                return new List<IfcObjectProp>();

            List<IfcObjectProp> props;
            if (!m_TypeProps.TryGetValue(ifcType, out props))
            {
                props = CollectTypeProps(ifcType);
                m_TypeProps[ifcType] = props;
            }
            return props;
        }

        private List<IfcObjectProp> CollectTypeProps(string ifcType)
        {
            // Groups and their properties in the order first met over the products of the type.
            List<KeyValuePair<string, List<PropInfo>>> groups = new List<KeyValuePair<string, List<PropInfo>>>();
            foreach (vdIFCProduct product in GetProductsOfType(ifcType))
            {
                foreach (vdIFCProperties set in product.PropertiesGroup)
                {
                    string groupName = set.Name ?? "";
                    List<PropInfo> infos = groups.FirstOrDefault(g => g.Key == groupName).Value;
                    if (infos == null)
                    {
                        infos = new List<PropInfo>();
                        groups.Add(new KeyValuePair<string, List<PropInfo>>(groupName, infos));
                    }

                    foreach (vdXProperty prop in set.Properties)
                    {
                        string propName = prop.Name ?? "";
                        PropInfo info = infos.FirstOrDefault(i => i.m_Name == propName);
                        if (info == null)
                        {
                            info = new PropInfo { m_Name = propName };
                            infos.Add(info);
                        }
                        info.Note(prop);
                    }
                }
            }

            List<IfcObjectProp> res = new List<IfcObjectProp>();
            int order = 0;
            foreach (KeyValuePair<string, List<PropInfo>> group in groups)
            {
                res.Add(new IfcObjectProp(group.Key, "", group.Key, order++, IfcObjectPropType.General, ""));
                foreach (PropInfo info in group.Value)
                    res.Add(new IfcObjectProp(group.Key + "." + info.m_Name, group.Key, info.m_Name, order++,
                                              info.IsNumeric ? IfcObjectPropType.Numeric : IfcObjectPropType.String,
                                              IfcObjectProp.UnitOf(info.m_QuantityKind)));
            }
            return res;
        }

        /// <summary>What the products of a type hold in one property.</summary>
        private class PropInfo
        {
            public string m_Name;
            public string m_QuantityKind;
            public bool m_HasNumber;
            public bool m_HasOther;

            public void Note(vdXProperty prop)
            {
                if (m_QuantityKind == null)
                    m_QuantityKind = prop.QuantityKind;
                if (IsNumber(prop.PropValue))
                    m_HasNumber = true;
                else if (prop.PropValue != null)
                    m_HasOther = true;
            }

            /// <summary>Numbers only; a quantity with no values at all still counts as numeric.</summary>
            public bool IsNumeric { get { return !m_HasOther && (m_HasNumber || m_QuantityKind != null); } }
        }

        /// <summary>true for the numeric values of IFC properties (double, int and the like).</summary>
        public static bool IsNumber(object value)
        {
            return value is double || value is int || value is long || value is float ||
                   value is decimal || value is short || value is uint || value is ulong;
        }

        /// <summary>
        /// Stores the ids of the products the current filter shows (null: no filter), which the
        /// model view hides the others by.
        /// </summary>
        public void ApplyFilter(string filter, List<ulong> visibleIds)
        {
            m_FilteredSet = visibleIds == null ? null : new HashSet<ulong>(visibleIds);
        }

        #endregion

        public override string ToString()
        {
            return m_Document.Project.Name;
        }
    }

    /// <summary>
    /// A container or product of a model as the trees show it: the IFC object with its tree
    /// parent and a tick.
    /// </summary>
    public class IfcObject : IIfcObject
    {
        #region Data
        private readonly vdIFCObject m_IfcObjAux;
        private readonly ulong m_ParentId;
        #endregion

        public IfcObject(vdIFCObject ifcObjAux, ulong parentId)
        {
            if (ifcObjAux == null)
                throw new ArgumentNullException("ifcObjAux");
            m_IfcObjAux = ifcObjAux;
            m_ParentId = parentId;
        }

        #region Properties

        /// <summary>The IFC instance number.</summary>
        public ulong Id { get { return m_IfcObjAux.Id; } }

        /// <summary>The tree parent's id, 0 for a root.</summary>
        public ulong ParentId { get { return m_ParentId; } }

        /// <summary>The object's name, its IFC type when it has none.</summary>
        public string Name { get { return string.IsNullOrEmpty(m_IfcObjAux.Name) ? m_IfcObjAux.IfcType : m_IfcObjAux.Name; } }

        public string Description { get { return m_IfcObjAux.Description; } }

        public string IfcType { get { return m_IfcObjAux.IfcType; } }

        public string GlobalId { get { return m_IfcObjAux.GlobalId; } }

        /// <summary>The tick of the tree the object is bound to.</summary>
        public bool Checked { get; set; }

        /// <summary>Set by the filter control for products its filter hides.</summary>
        public bool IsFilterHidden { get; set; }

        /// <summary>true for products, false for spatial containers.</summary>
        public bool IsElement { get { return m_IfcObjAux is vdIFCProduct; } }

        /// <summary>The IFC object read from the file (a vdIFCProduct or a vdIFCSpatialElement).</summary>
        public vdIFCObject IfcObjAux { get { return m_IfcObjAux; } }

        /// <summary>The object itself, for the filter trees' hidden "Obj" column.</summary>
        public IfcObject Obj { get { return this; } }

        #endregion

        public override string ToString()
        {
            return IfcType + ": " + Name;
        }
    }

    /// <summary>A type of the objects of a model.</summary>
    public class IfcObjectType : IIfcObjectType
    {
        public IfcObjectType(string ifcType)
        {
            IfcType = ifcType;
        }

        public string IfcType { get; private set; }

        public override string ToString()
        {
            return IfcType;
        }
    }

    /// <summary>
    /// A property of the products of a type ("Group.Prop"), or a group node (a property or
    /// quantity set) with an empty PropGroup.
    /// </summary>
    public class IfcObjectProp : IIfcObjectProp
    {
        public IfcObjectProp(string name, string propGroup, string propName, int propOrder, IfcObjectPropType type, string unit)
        {
            Name = name;
            PropGroup = propGroup;
            PropName = propName;
            PropOrder = propOrder;
            Type = type;
            Unit = unit ?? "";
        }

        #region Properties
        public string Name { get; private set; }
        public string PropGroup { get; private set; }
        public string PropName { get; private set; }
        public int PropOrder { get; private set; }
        public IfcObjectPropType Type { get; private set; }

        /// <summary>The unit of a quantity ("m", "m²", ...), "" for other properties.</summary>
        public string Unit { get; private set; }
        #endregion

        /// <summary>The unit of an IFC quantity kind, "" for none or an unknown kind.</summary>
        public static string UnitOf(string quantityKind)
        {
            switch (quantityKind)
            {
                case "Length": return "m";
                case "Area": return "m²";
                case "Volume": return "m³";
                case "Count": return "pcs";
                case "Weight": return "kg";
                default: return "";
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
