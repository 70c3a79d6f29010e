// Stand-in for DevExpress WinForms (not served by NuGet): shared option types, written from the
// module's calls on top of System.Windows.Forms.
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { Default, True, False }

    public class OptionsLayoutBase
    {
        public static OptionsLayoutBase FullLayout { get; } = new OptionsLayoutBase();
        public string LayoutVersion { get; set; } = "";
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>Base of the in-place editor settings that grids and trees hold.</summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public bool AutoHeight { get; set; } = true;
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RepositoryItemCollection : List<RepositoryItem>
    {
    }
}
