// Stand-in for VectorDraw's IFC reader and view (a CAD engine and renderer, not available here): reads a small IFC subset. Written from the module's calls.
using System;
using System.Collections.Generic;

namespace VectorDraw.Professional.vdObjects
{
    /// <summary>One property (or quantity) of a property set read from an IFC file.</summary>
    public class vdXProperty
    {
        #region Properties
        public string Name { get; set; }

        /// <summary>string, double, int, bool or null (an unknown logical or a missing value).</summary>
        public object PropValue { get; set; }

        /// <summary>null for a property; "Length", "Area", "Volume", "Count", "Weight" or "Time" for a quantity.</summary>
        public string QuantityKind { get; set; }
        #endregion

        public override string ToString() => Name + " = " + (PropValue ?? "null");
    }

    /// <summary>The properties of one property set.</summary>
    public class vdXProperties : List<vdXProperty>
    {
        /// <summary>Finds a property by name, exact first, then case-insensitive; null when none.</summary>
        public vdXProperty FindName(string name)
        {
            if (name == null) return null;
            return Find(p => p.Name == name)
                ?? Find(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
