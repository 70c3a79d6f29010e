// Stand-in for VectorDraw's IFC reader and view (a CAD engine and renderer, not available here): reads a small IFC subset. Written from the module's calls.
using System;
using System.Collections.Generic;
using VectorDraw.Professional.vdObjects;

namespace vdIFC
{
    /// <summary>A spatial container or a product read from an IFC file.</summary>
    public abstract class vdIFCObject
    {
        #region Properties
        /// <summary>The STEP instance number (#123 is 123).</summary>
        public ulong Id { get; internal set; }
        /// <summary>Entity name in IFC casing, e.g. "IfcWallStandardCase".</summary>
        public string IfcType { get; internal set; }
        public string GlobalId { get; internal set; } = "";
        public string Name { get; internal set; } = "";
        public string Description { get; internal set; } = "";
        public vdIFCObject Parent { get; internal set; }
        #endregion

        public override string ToString() => IfcType + ": " + Name;
    }

    /// <summary>IfcProject, IfcSite, IfcBuilding, IfcBuildingStorey, IfcSpace.</summary>
    public class vdIFCSpatialElement : vdIFCObject
    {
        internal vdIFCSpatialElement() { }
    }

    /// <summary>A building element (wall, slab, door, ...) with its property and quantity sets.</summary>
    public class vdIFCProduct : vdIFCObject
    {
        internal vdIFCProduct() { }

        /// <summary>Property sets and quantity sets attached to the product; never null.</summary>
        public vdIFCPropertiesGroup PropertiesGroup { get; } = new vdIFCPropertiesGroup();
    }

    /// <summary>A property set (IfcPropertySet) or a quantity set (IfcElementQuantity).</summary>
    public class vdIFCProperties
    {
        public string Name { get; set; } = "";
        public vdXProperties Properties { get; } = new vdXProperties();

        public override string ToString() => Name;
    }

    /// <summary>The property sets of a product.</summary>
    public class vdIFCPropertiesGroup : List<vdIFCProperties>
    {
        /// <summary>Finds a set by name, exact first, then case-insensitive; null when none.</summary>
        public vdIFCProperties FindName(string name)
        {
            if (name == null) return null;
            return Find(p => p.Name == name)
                ?? Find(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
