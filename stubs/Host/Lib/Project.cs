// Stand-in for the host program's libraries (bririzoLib): the project and IFC interfaces that the
// module is handed or implements. Written from the module's calls; the real host is not available.
using System;
using System.Collections.Generic;
using System.Data;

namespace bririzoLib
{
    public enum ProjMdtrActions
    {
        PMA_MSRMNT_GRID, PMA_MSRMNT_TREE, PMA_WBS_MSRMNT_TREE,
        PMA_IFC_OPEN_DRNG, PMA_IFC_CLOSE_DRNG, PMA_IFC_FILTERED_NODES, PMA_IFC_SELECTED_NODES,
        PMA_WBS_SELECT, RVD_RemoveIfcModel
    }

    public enum OpeningSheetResult { E_OK, E_OPENED, E_SHOWED, E_NOTFOUND }

    /// <summary>What Services.LoadData returns: the drawings, or the project's own stored tables.</summary>
    public enum DataItem { DI_drng, DI_ProjData }

    public enum ObjectUseMode { OU_BLD }

    public class DrawingsLoadParams
    {
        public Guid ProjGID { get; set; }
        public Guid DrngId { get; set; }
        public bool SkipTreeEx { get; set; }
        public string FieldsToLoad { get; set; }
    }

    public interface IProjectServices
    {
        /// <summary>
        /// DI_drng: a table of the project's drawings (DrngId, DRNGTitle, DRNGFile), one row for
        /// DrawingsLoadParams.DrngId when it is set. DI_ProjData: the project's own DataSet, whose
        /// tables the caller may add to and change; SaveData writes it to the project folder.
        /// </summary>
        DataSet LoadData(Guid operationId, object filter, DataItem[] items, object options, object[] prms, ObjectUseMode mode, object extra);
        void SaveData(Guid operationId, DataSet data);
        void UnLockSheet(Guid projGid, Guid lockId, Guid drngId);
    }

    public interface IProjectDomainExt
    {
        Guid ProjGID { get; }
        Guid OperationId { get; }
        IProjectUI ProjUI { get; }
        IProjectServices Services { get; }
        /// <summary>WBS table: WPGID, ObjParentGID (Guid.Empty at the top), WPDescr, WPIsGroup, WPPos.</summary>
        DataTable WBS { get; }
        DataTable WBSSubset { get; }
        object MdtrExec(ProjMdtrActions action, object prms, bool async);
    }

    public enum IfcObjectPropType { General, String, Numeric }

    public interface IIfcModel
    {
        Guid ModelId { get; }
        ulong RootId { get; }
    }

    public interface IIfcObject
    {
        ulong Id { get; }
        ulong ParentId { get; }
        string Name { get; }
        bool Checked { get; set; }
    }

    public interface IIfcObjectType
    {
        string IfcType { get; }
    }

    public interface IIfcObjectProp
    {
        /// <summary>"Group.Prop" for a property, the group's name for a group node.</summary>
        string Name { get; }
        /// <summary>Group name for a property, "" for a group node.</summary>
        string PropGroup { get; }
        string PropName { get; }
        int PropOrder { get; }
        IfcObjectPropType Type { get; }
    }
}
