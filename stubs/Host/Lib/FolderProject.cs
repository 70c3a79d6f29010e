// Stand-in for the host program's libraries (HostServices): a project kept in a folder. Its *.ifc
// files are the drawings, Wbs.xml holds the WBS and ProjectData.xml the project's own tables.
// Written from the module's calls; the real host and its database are not available.
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using bririzoLib;
using bririzoMediatorLib;

namespace HostServices
{
    /// <summary>
    /// Serves a project from a folder. The constructor fixes the full path, takes ProjGID from it
    /// through StableGuid (MD5 of the UTF-8 text, so the same path gives the same Guid), and reads
    /// the WBS table and data set once; WBS and WBSSubset then return that same table. LoadData
    /// builds a fresh table of the folder's .ifc files for DI_drng requests, filtered by the first
    /// DrawingsLoadParams found, and returns the shared data set for anything else. SaveData
    /// merges, accepts and rewrites ProjectData.xml.
    /// </summary>
    public class FolderProject : IProjectDomainExt, IProjectServices
    {
        public const string WbsFile = "Wbs.xml";
        public const string DataFile = "ProjectData.xml";

        #region Data
        readonly DataTable m_Wbs;
        readonly DataSet m_Data;
        #endregion

        public FolderProject(string folder)
        {
            Folder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            ProjGID = StableGuid(Folder);
            OperationId = Guid.NewGuid();
            m_Wbs = ReadWbs();
            m_Data = ReadData();
            ProjUI = new ProjectUI(this);
        }

        #region Properties
        public string Folder { get; }
        public Guid ProjGID { get; }
        public Guid OperationId { get; }
        public ProjectUI ProjUI { get; }
        IProjectUI IProjectDomainExt.ProjUI { get { return ProjUI; } }
        public IProjectServices Services { get { return this; } }
        /// <summary>Routes MdtrExec; set by the host when it opens the project.</summary>
        public MediatorBase Mediator { get; set; }
        public DataTable WBS { get { return m_Wbs; } }
        public DataTable WBSSubset { get { return m_Wbs; } }
        #endregion

        public object MdtrExec(ProjMdtrActions action, object prms, bool async)
        {
            return Mediator == null ? null : Mediator.Exec(action, prms);
        }

        /// <summary>A Guid that stays the same for the same text (MD5 of it).</summary>
        public static Guid StableGuid(string text)
        {
            using (MD5 md5 = MD5.Create())
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(text)));
        }

        #region IProjectServices
        public DataSet LoadData(Guid operationId, object filter, DataItem[] items, object options, object[] prms, ObjectUseMode mode, object extra)
        {
            if (items != null && items.Contains(DataItem.DI_drng))
            {
                DrawingsLoadParams loadPrms = (prms ?? new object[0]).Concat(new[] { filter }).OfType<DrawingsLoadParams>().FirstOrDefault();
                return Drawings(loadPrms == null ? Guid.Empty : loadPrms.DrngId);
            }
            return m_Data;
        }

        /// <summary>Writes the project's tables (with what is given merged in) to ProjectData.xml.</summary>
        public void SaveData(Guid operationId, DataSet data)
        {
            if (data != null && data != m_Data) m_Data.Merge(data, false, MissingSchemaAction.Add);
            m_Data.AcceptChanges();
            m_Data.WriteXml(Path.Combine(Folder, DataFile), XmlWriteMode.WriteSchema);
        }

        public void UnLockSheet(Guid projGid, Guid lockId, Guid drngId)
        {
        }
        #endregion

        #region Files
        /// <summary>One row per *.ifc file (DrngId from the file name, DRNGTitle, DRNGFile), sorted by title.</summary>
        DataSet Drawings(Guid drngId)
        {
            DataSet set = new DataSet("Drawings");
            DataTable table = set.Tables.Add("Drawings");
            table.Columns.Add("DrngId", typeof(Guid));
            table.Columns.Add("DRNGTitle", typeof(string));
            table.Columns.Add("DRNGFile", typeof(string));
            var files = from f in Directory.GetFiles(Folder)
                        where string.Equals(Path.GetExtension(f), ".ifc", StringComparison.OrdinalIgnoreCase)
                        orderby Path.GetFileNameWithoutExtension(f)
                        select f;
            foreach (string file in files)
            {
                Guid id = StableGuid(Path.GetFileName(file));
                if (drngId == Guid.Empty || drngId == id)
                    table.Rows.Add(id, Path.GetFileNameWithoutExtension(file), file);
            }
            return set;
        }

        DataTable ReadWbs()
        {
            string file = Path.Combine(Folder, WbsFile);
            if (File.Exists(file))
            {
                DataSet set = new DataSet();
                set.ReadXml(file, XmlReadMode.ReadSchema);
                if (set.Tables.Count > 0)
                {
                    set.AcceptChanges();
                    return set.Tables[0];
                }
            }
            DataTable table = new DataTable("WBS");
            table.Columns.Add("WPGID", typeof(Guid));
            table.Columns.Add("ObjParentGID", typeof(Guid));
            table.Columns.Add("WPDescr", typeof(string));
            table.Columns.Add("WPIsGroup", typeof(bool));
            table.Columns.Add("WPPos", typeof(int));
            return table;
        }

        DataSet ReadData()
        {
            DataSet set = new DataSet("ProjectData");
            string file = Path.Combine(Folder, DataFile);
            if (File.Exists(file))
            {
                set.ReadXml(file, XmlReadMode.ReadSchema);
                set.AcceptChanges();
            }
            return set;
        }
        #endregion
    }
}
