using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using bririzoLib;

namespace bririzoMsrmntsIfc
{
    /// <summary>
    /// The measurement domain's entry for the module's screens: the project's open model and
    /// the lists the grid and the trees bind.
    /// </summary>
    public static class MsrmntsIfcIntfc
    {
        #region Data
        /// <summary>The open model of each project, by project id.</summary>
        private static readonly Dictionary<Guid, IfcModel> m_Models = new Dictionary<Guid, IfcModel>();
        #endregion

        #region Members

        /// <summary>The project's open model; null when none is open.</summary>
        public static IfcModel IfcModel(IProjectDomainExt proj)
        {
            IfcModel model;
            return proj != null && m_Models.TryGetValue(proj.ProjGID, out model) ? model : null;
        }

        /// <summary>Sets the project's open model (the document tab does); null when it closes.</summary>
        public static void SetIfcModel(IProjectDomainExt proj, IfcModel model)
        {
            if (proj == null)
                throw new ArgumentNullException("proj");
            if (model == null)
                m_Models.Remove(proj.ProjGID);
            else
                m_Models[proj.ProjGID] = model;
        }

        /// <summary>The project's drawings (DrngId, DRNGTitle, DRNGFile); an empty table when there are none.</summary>
        public static DataTable LoadDrawings(IProjectDomainExt proj, Guid drngId)
        {
            DataSet ds = proj.Services.LoadData(proj.OperationId, null, new DataItem[] { DataItem.DI_drng }, null,
                new object[] { new DrawingsLoadParams { ProjGID = proj.ProjGID, DrngId = drngId } },
                ObjectUseMode.OU_BLD, null);
            return ds != null && ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
        }

        /// <summary>
        /// The measurements of a model (the open one for Guid.Empty) for the grid; none when no
        /// model is meant.
        /// </summary>
        public static IfcModelMsrmntsData IfcModelMsrmnts(IProjectDomainExt proj, Guid modelId)
        {
            IfcModelMsrmntsData res = new IfcModelMsrmntsData();
            if (modelId == Guid.Empty)
            {
                IfcModel model = IfcModel(proj);
                if (model == null)
                    return res;
                modelId = model.ModelId;
            }

            foreach (DataRow row in IfcMsrmntsData.Msrmnts(IfcMsrmntsData.Load(proj)))
                if (IfcMsrmntsData.GetGuid(row, IfcMsrmntsData.ClmnDrngId) == modelId)
                    res.Msrmnts.Add(new IfcMsrmntRow(row));
            return res;
        }

        /// <summary>The tree by model: every drawing of the project with its measurements under it.</summary>
        public static IfcMsrmntsTreeData MsrmntsIfcTree(IProjectDomainExt proj)
        {
            IfcMsrmntsTreeData res = new IfcMsrmntsTreeData();
            HashSet<Guid> models = new HashSet<Guid>();
            int pos = 0;
            foreach (DataRow drng in IfcMsrmntsData.Rows(LoadDrawings(proj, Guid.Empty)))
            {
                Guid drngId = IfcMsrmntsData.GetGuid(drng, "DrngId");
                if (drngId == Guid.Empty || !models.Add(drngId))
                    continue;
                res.MsrmntsTreeNodes.Add(new IfcMsrmntsTreeNode
                {
                    Id = drngId,
                    ParentId = Guid.Empty,
                    Descr = IfcMsrmntsData.GetString(drng, "DRNGTitle"),
                    Unit = "",
                    Pos = pos++,
                    NodeType = (int)TreeNodeType.Model
                });
            }

            foreach (DataRow row in IfcMsrmntsData.Msrmnts(IfcMsrmntsData.Load(proj)))
            {
                Guid drngId = IfcMsrmntsData.GetGuid(row, IfcMsrmntsData.ClmnDrngId);
                if (!models.Contains(drngId))
                    continue;
                res.MsrmntsTreeNodes.Add(new IfcMsrmntsTreeNode
                {
                    Id = IfcMsrmntsData.GetGuid(row, IfcMsrmntsData.ClmnMsrmntId),
                    ParentId = drngId,
                    Descr = IfcMsrmntsData.GetString(row, IfcMsrmntsData.ClmnDescr),
                    Unit = IfcMsrmntsData.GetString(row, IfcMsrmntsData.ClmnUnit),
                    Pos = IfcMsrmntsData.GetInt(row, IfcMsrmntsData.ClmnPos),
                    NodeType = (int)TreeNodeType.Measurement
                });
            }
            return res;
        }

        /// <summary>
        /// The tree by WBS: the groups and items of the project's WBS, each measurement under its
        /// item with its value and unit.
        /// </summary>
        public static IfcWbsMsrmntsTreeData WbsMsrmntsIfcTree(IProjectDomainExt proj)
        {
            IfcWbsMsrmntsTreeData res = new IfcWbsMsrmntsTreeData();
            HashSet<Guid> items = new HashSet<Guid>();
            if (proj.WBS != null)
            {
                foreach (DataRow wbs in IfcMsrmntsData.Rows(proj.WBS))
                {
                    Guid id = IfcMsrmntsData.GetGuid(wbs, "WPGID");
                    if (id == Guid.Empty || !items.Add(id))
                        continue;
                    res.WbsMsrmntsTreeNodes.Add(new IfcWbsMsrmntsTreeNode
                    {
                        Id = id,
                        ParentId = IfcMsrmntsData.GetGuid(wbs, "ObjParentGID"),
                        Descr = IfcMsrmntsData.GetString(wbs, "WPDescr"),
                        Value = null,
                        Unit = "",
                        Pos = IfcMsrmntsData.GetInt(wbs, "WPPos"),
                        NodeType = IfcMsrmntsData.GetBool(wbs, "WPIsGroup", false) ? (int)TreeNodeType.Group : (int)TreeNodeType.WbsItem,
                        DrngId = Guid.Empty
                    });
                }
            }

            foreach (DataRow row in IfcMsrmntsData.Msrmnts(IfcMsrmntsData.Load(proj)))
            {
                Guid wbsId = IfcMsrmntsData.GetGuid(row, IfcMsrmntsData.ClmnWbsId);
                if (!items.Contains(wbsId))
                    continue;
                res.WbsMsrmntsTreeNodes.Add(new IfcWbsMsrmntsTreeNode
                {
                    Id = IfcMsrmntsData.GetGuid(row, IfcMsrmntsData.ClmnMsrmntId),
                    ParentId = wbsId,
                    Descr = IfcMsrmntsData.GetString(row, IfcMsrmntsData.ClmnDescr),
                    Value = IfcMsrmntsData.GetDecimal(row, IfcMsrmntsData.ClmnValue),
                    Unit = IfcMsrmntsData.GetString(row, IfcMsrmntsData.ClmnUnit),
                    Pos = IfcMsrmntsData.GetInt(row, IfcMsrmntsData.ClmnPos),
                    NodeType = (int)TreeNodeType.Measurement,
                    DrngId = IfcMsrmntsData.GetGuid(row, IfcMsrmntsData.ClmnDrngId)
                });
            }
            return res;
        }

        #endregion
    }

    #region Data

    /// <summary>The measurements of a model, as the grid binds them.</summary>
    public class IfcModelMsrmntsData
    {
        public IfcModelMsrmntsData()
        {
            Msrmnts = new List<IfcMsrmntRow>();
        }

        public List<IfcMsrmntRow> Msrmnts { get; private set; }
    }

    /// <summary>A measurement in the grid.</summary>
    public class IfcMsrmntRow
    {
        internal IfcMsrmntRow(DataRow row)
        {
            Id = IfcMsrmntsData.GetGuid(row, IfcMsrmntsData.ClmnMsrmntId);
            DrngId = IfcMsrmntsData.GetGuid(row, IfcMsrmntsData.ClmnDrngId);
            WbsId = IfcMsrmntsData.GetGuid(row, IfcMsrmntsData.ClmnWbsId);
            Descr = IfcMsrmntsData.GetString(row, IfcMsrmntsData.ClmnDescr);
            Expression = IfcMsrmntsData.GetString(row, IfcMsrmntsData.ClmnExpression);
            Value = IfcMsrmntsData.GetDecimal(row, IfcMsrmntsData.ClmnValue) ?? 0m;
            Unit = IfcMsrmntsData.GetString(row, IfcMsrmntsData.ClmnUnit);
            Pos = IfcMsrmntsData.GetInt(row, IfcMsrmntsData.ClmnPos);
        }

        public Guid Id { get; private set; }
        public Guid DrngId { get; private set; }
        public Guid WbsId { get; private set; }
        public string Descr { get; private set; }
        public string Expression { get; private set; }
        public decimal Value { get; private set; }
        public string Unit { get; private set; }
        public int Pos { get; private set; }
    }

    /// <summary>The tree by model, as the tree binds it.</summary>
    public class IfcMsrmntsTreeData
    {
        public IfcMsrmntsTreeData()
        {
            MsrmntsTreeNodes = new List<IfcMsrmntsTreeNode>();
        }

        public List<IfcMsrmntsTreeNode> MsrmntsTreeNodes { get; private set; }
    }

    /// <summary>A model (ParentId Guid.Empty) or a measurement (ParentId its model) of the tree by model.</summary>
    public class IfcMsrmntsTreeNode
    {
        public Guid Id { get; set; }
        public Guid ParentId { get; set; }
        public string Descr { get; set; }
        public string Unit { get; set; }
        public int Pos { get; set; }
        /// <summary>A TreeNodeType: Model or Measurement.</summary>
        public int NodeType { get; set; }
    }

    /// <summary>The tree by WBS, as the tree binds it.</summary>
    public class IfcWbsMsrmntsTreeData
    {
        public IfcWbsMsrmntsTreeData()
        {
            WbsMsrmntsTreeNodes = new List<IfcWbsMsrmntsTreeNode>();
        }

        public List<IfcWbsMsrmntsTreeNode> WbsMsrmntsTreeNodes { get; private set; }
    }

    /// <summary>A WBS group, a WBS item or a measurement (under its item) of the tree by WBS.</summary>
    public class IfcWbsMsrmntsTreeNode
    {
        public Guid Id { get; set; }
        public Guid ParentId { get; set; }
        public string Descr { get; set; }
        /// <summary>The measurement's value; null for groups and items.</summary>
        public decimal? Value { get; set; }
        public string Unit { get; set; }
        public int Pos { get; set; }
        /// <summary>A TreeNodeType: Group, WbsItem or Measurement.</summary>
        public int NodeType { get; set; }
        /// <summary>The measurement's model; Guid.Empty for groups and items.</summary>
        public Guid DrngId { get; set; }
    }

    #endregion
}
