// Stand-in for VectorDraw's IFC reader and view (a CAD engine and renderer, not available here): reads a small IFC subset. Written from the module's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VectorDraw.Professional.vdObjects;

namespace vdIFC
{
    /// <summary>An IFC model read from a STEP file: its spatial tree, products and their property sets.</summary>
    public class vdIFCDocument
    {
        #region Known entities
        private const string SpatialNames = "IfcProject IfcSite IfcBuilding IfcBuildingStorey IfcSpace";
        private const string ProductNames =
            "IfcWall IfcWallStandardCase IfcWallElementedCase IfcSlab IfcSlabStandardCase IfcDoor IfcDoorStandardCase " +
            "IfcWindow IfcWindowStandardCase IfcColumn IfcColumnStandardCase IfcBeam IfcBeamStandardCase IfcRoof " +
            "IfcStair IfcStairFlight IfcRamp IfcRampFlight IfcRailing IfcCovering IfcCurtainWall IfcFurnishingElement " +
            "IfcFurniture IfcBuildingElementProxy IfcBuildingElementPart IfcMember IfcMemberStandardCase IfcPlate " +
            "IfcPlateStandardCase IfcFooting IfcPile IfcChimney IfcShadingDevice IfcElementAssembly " +
            "IfcFlowTerminal IfcFlowSegment IfcFlowFitting IfcDistributionElement IfcTransportElement";

        private static readonly HashSet<string> s_spatial =
            new HashSet<string>(SpatialNames.ToUpperInvariant().Split(' '));
        private static readonly Dictionary<string, string> s_casing =
            (SpatialNames + " " + ProductNames).Split(' ').ToDictionary(n => n.ToUpperInvariant());

        private static readonly Dictionary<string, string> s_quantityKinds = new Dictionary<string, string>
        {
            { "IFCQUANTITYLENGTH", "Length" }, { "IFCQUANTITYAREA", "Area" }, { "IFCQUANTITYVOLUME", "Volume" },
            { "IFCQUANTITYCOUNT", "Count" }, { "IFCQUANTITYWEIGHT", "Weight" }, { "IFCQUANTITYTIME", "Time" },
        };
        #endregion

        #region Fields
        private readonly List<vdIFCObject> m_objects = new List<vdIFCObject>();
        private readonly Dictionary<ulong, vdIFCObject> m_byId = new Dictionary<ulong, vdIFCObject>();
        private Dictionary<ulong, StepRecord> m_records;
        private readonly Dictionary<ulong, vdIFCProperties> m_sets = new Dictionary<ulong, vdIFCProperties>();
        #endregion

        #region Properties
        /// <summary>The IfcProject.</summary>
        public vdIFCObject Project { get; private set; }
        /// <summary>Every spatial container and product read, in file order.</summary>
        public IList<vdIFCObject> Objects => m_objects;
        #endregion

        private vdIFCDocument() { }

        public vdIFCObject FindById(ulong id) => m_byId.TryGetValue(id, out vdIFCObject o) ? o : null;

        #region Open
        /// <summary>Reads an IFC STEP file; throws InvalidDataException when it is not a readable IFC file.</summary>
        public static vdIFCDocument Open(string fileName)
        {
            if (string.IsNullOrEmpty(fileName)) throw new ArgumentNullException(nameof(fileName));
            string text = File.ReadAllText(fileName);
            var reader = new StepReader(text);
            try { reader.Read(); }
            catch (InvalidDataException ex)
            {
                throw new InvalidDataException("'" + fileName + "' is not a readable IFC file (" + ex.Message + ").", ex);
            }
            if (!reader.Schema.StartsWith("IFC", StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException("'" + fileName + "' is not an IFC file (schema '" + reader.Schema + "').");

            var doc = new vdIFCDocument();
            doc.Build(reader.Records);
            if (doc.Project == null)
                throw new InvalidDataException("'" + fileName + "' holds no IFCPROJECT.");
            return doc;
        }

        private void Build(List<StepRecord> records)
        {
            m_records = new Dictionary<ulong, StepRecord>();
            foreach (StepRecord r in records) m_records[r.Id] = r;

            // Unknown entities that the spatial tree relates are products too.
            var related = new HashSet<ulong>();
            foreach (StepRecord r in records)
                if (r.Name == "IFCRELAGGREGATES") related.UnionWith(Refs(Arg(r, 5)));
                else if (r.Name == "IFCRELCONTAINEDINSPATIALSTRUCTURE") related.UnionWith(Refs(Arg(r, 4)));

            foreach (StepRecord r in records)
            {
                bool spatial = s_spatial.Contains(r.Name);
                // In this stub an entity outside these name lists is read only when an aggregation
                // or containment relation names it and its first attribute is a string, so IFC
                // elements that only other relations tie in are left out, such as openings related
                // only through IfcRelVoidsElement.
                if (!spatial && !s_casing.ContainsKey(r.Name) && !(related.Contains(r.Id) && Arg(r, 0) is string)) continue;
                vdIFCObject obj = spatial ? new vdIFCSpatialElement() : (vdIFCObject)new vdIFCProduct();
                obj.Id = r.Id;
                obj.IfcType = TypeName(r.Name);
                obj.GlobalId = Arg(r, 0) as string ?? "";
                obj.Name = Arg(r, 2) as string ?? "";
                obj.Description = Arg(r, 3) as string ?? "";
                m_objects.Add(obj);
                m_byId[obj.Id] = obj;
                if (r.Name == "IFCPROJECT" && Project == null) Project = obj;
            }

            foreach (StepRecord r in records)
            {
                if (r.Name == "IFCRELAGGREGATES") Relate(Arg(r, 4), Arg(r, 5));
                else if (r.Name == "IFCRELCONTAINEDINSPATIALSTRUCTURE") Relate(Arg(r, 5), Arg(r, 4));
                else if (r.Name == "IFCRELDEFINESBYPROPERTIES")
                {
                    object def = Arg(r, 5);
                    // Here property sets come only through IfcRelDefinesByProperties; sets that
                    // IFC attaches to an element's type object through IfcRelDefinesByType are not
                    // read.
                    var sets = Refs(def is StepRef ? new List<object> { def } : def).Select(ReadSet).Where(s => s != null).ToList();
                    foreach (ulong id in Refs(Arg(r, 4)))
                        if (FindById(id) is vdIFCProduct p) p.PropertiesGroup.AddRange(sets);
                }
            }
            m_records = null;
        }

        private void Relate(object parentRef, object childRefs)
        {
            vdIFCObject parent = parentRef is StepRef pr ? FindById(pr.Id) : null;
            if (parent == null) return;
            foreach (ulong id in Refs(childRefs))
            {
                vdIFCObject child = FindById(id);
                if (child == null || child.Parent != null || child == parent) continue;
                child.Parent = parent;
            }
        }
        #endregion

        #region Property sets
        private vdIFCProperties ReadSet(ulong id)
        {
            if (m_sets.TryGetValue(id, out vdIFCProperties set)) return set;
            if (!m_records.TryGetValue(id, out StepRecord r)) return null;
            if (r.Name == "IFCPROPERTYSET")
            {
                set = new vdIFCProperties { Name = Arg(r, 2) as string ?? "" };
                // Only IfcPropertySingleValue entries are kept, so IFC enumerated, list, bounded,
                // table and reference properties are dropped from the set.
                foreach (StepRecord p in Records(Arg(r, 4)))
                    if (p.Name == "IFCPROPERTYSINGLEVALUE")
                        set.Properties.Add(new vdXProperty { Name = Arg(p, 0) as string ?? "", PropValue = Convert(Arg(p, 2)) });
            }
            else if (r.Name == "IFCELEMENTQUANTITY")
            {
                set = new vdIFCProperties { Name = Arg(r, 2) as string ?? "" };
                // Each quantity's value is read at attribute 3 and its unit attribute is ignored,
                // so values stay in whatever units the file uses. Quantity kinds other than the
                // six listed, such as IFC physical complex quantities, are skipped.
                foreach (StepRecord q in Records(Arg(r, 5)))
                    if (s_quantityKinds.TryGetValue(q.Name, out string kind))
                        set.Properties.Add(new vdXProperty { Name = Arg(q, 0) as string ?? "", QuantityKind = kind, PropValue = ToDouble(Arg(q, 3)) });
            }
            else return null;
            m_sets[id] = set;
            return set;
        }

        /// <summary>A typed STEP value as string, double, int, bool or null.</summary>
        private static object Convert(object value)
        {
            string type = (value as StepTyped)?.Name ?? "";
            if (value is StepTyped t) value = t.Value;
            switch (value)
            {
                case StepEnum e:
                    if (e.Value == "T") return true;
                    if (e.Value == "F") return false;
                    if (e.Value == "U" && (type == "IFCLOGICAL" || type == "IFCBOOLEAN")) return null;
                    return e.Value;
                case long l:
                    if ((type == "IFCINTEGER" || type == "IFCPOSITIVEINTEGER") && l >= int.MinValue && l <= int.MaxValue) return (int)l;
                    return (double)l;
                case double d:
                    return (type == "IFCINTEGER" || type == "IFCPOSITIVEINTEGER") ? (object)(int)d : d;
                case StepTyped nested: return Convert(nested);
                default: return value as string;
            }
        }

        private static object ToDouble(object value)
        {
            if (value is StepTyped t) value = t.Value;
            return value is long l ? (double)l : value is double d ? (object)d : null;
        }
        #endregion

        #region Helpers
        private static object Arg(StepRecord r, int i) => i < r.Args.Count ? r.Args[i] : null;

        private static IEnumerable<ulong> Refs(object list) =>
            (list as List<object> ?? new List<object>()).OfType<StepRef>().Select(x => x.Id);

        private IEnumerable<StepRecord> Records(object list)
        {
            foreach (ulong id in Refs(list))
                if (m_records.TryGetValue(id, out StepRecord r)) yield return r;
        }

        /// <summary>IFCWALLSTANDARDCASE → IfcWallStandardCase; unknown IFCFOOBAR → IfcFoobar.</summary>
        private static string TypeName(string upper)
        {
            if (s_casing.TryGetValue(upper, out string name)) return name;
            if (upper.StartsWith("IFC") && upper.Length > 3)
                return "Ifc" + upper.Substring(3, 1) + upper.Substring(4).ToLowerInvariant();
            return upper;
        }
        #endregion
    }
}
