/*
 * Loads the project's data set through its services, adds the measurement and calculation tables
 * and any missing columns, and lets callers read and edit rows before Save writes the set back.
 * Every reader starts from Rows, so deleted rows are skipped, and lists come back sorted by Pos.
 * Calculation rows belong to a measurement through a matching MsrmntId, and DeleteMsrmnt removes
 * both kinds together. The getters accept a value in its declared type or as text, and give a
 * default instead of throwing. Set converts a value into the column's own type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using bririzoLib;

namespace bririzoMsrmntsIfc
{
    /// <summary>
    /// The module's tables in the project's own DataSet: the measurements ("IfcMsrmnts") and
    /// their calculation rows ("IfcMsrmntCalcs"). The tables are added when missing; values are
    /// read leniently, so a set written to the project folder and read back as text still works.
    /// </summary>
    internal static class IfcMsrmntsData
    {
        #region Data
        public const string MsrmntsTable = "IfcMsrmnts";
        public const string CalcsTable = "IfcMsrmntCalcs";

        public const string ClmnMsrmntId = "MsrmntId";
        public const string ClmnDrngId = "DrngId";
        public const string ClmnWbsId = "WbsId";
        public const string ClmnDescr = "Descr";
        public const string ClmnExpression = "Expression";
        public const string ClmnValue = "Value";
        public const string ClmnUnit = "Unit";
        public const string ClmnElmntsType = "ElmntsType";
        public const string ClmnFilterStr = "FilterStr";
        public const string ClmnFilterEnabled = "FilterEnabled";
        public const string ClmnElmntsUnChecked = "ElmntsUnChecked";
        public const string ClmnElmntsLayout = "ElmntsLayout";
        public const string ClmnPos = "Pos";
        public const string ClmnWBSItem = "WBSItem";

        /// <summary>
        /// EnsureTable adds these names and types; Pos and Expression occur in both tables, and
        /// WBSItem occurs only in the calculations table.
        /// </summary>
        private static readonly KeyValuePair<string, Type>[] m_MsrmntColumns =
        {
            Clmn(ClmnMsrmntId, typeof(Guid)), Clmn(ClmnDrngId, typeof(Guid)), Clmn(ClmnWbsId, typeof(Guid)),
            Clmn(ClmnDescr, typeof(string)), Clmn(ClmnExpression, typeof(string)), Clmn(ClmnValue, typeof(decimal)),
            Clmn(ClmnUnit, typeof(string)), Clmn(ClmnElmntsType, typeof(string)), Clmn(ClmnFilterStr, typeof(string)),
            Clmn(ClmnFilterEnabled, typeof(bool)), Clmn(ClmnElmntsUnChecked, typeof(string)),
            Clmn(ClmnElmntsLayout, typeof(string)), Clmn(ClmnPos, typeof(int))
        };

        private static readonly KeyValuePair<string, Type>[] m_CalcColumns =
        {
            Clmn(ClmnMsrmntId, typeof(Guid)), Clmn(ClmnPos, typeof(int)), Clmn(ClmnExpression, typeof(string)),
            Clmn(ClmnValue, typeof(decimal)), Clmn(ClmnWBSItem, typeof(Guid))
        };

        private static KeyValuePair<string, Type> Clmn(string name, Type type)
        {
            return new KeyValuePair<string, Type>(name, type);
        }
        #endregion

        #region Members

        /// <summary>The project's DataSet with the module's tables in it.</summary>
        public static DataSet Load(IProjectDomainExt proj)
        {
            DataSet ds = proj.Services.LoadData(proj.OperationId, null, new DataItem[] { DataItem.DI_ProjData },
                                                null, null, ObjectUseMode.OU_BLD, null);
            if (ds == null)
                throw new InvalidOperationException("The project returned no data set.");
            // Runs on every Load, so a set saved before a column existed gains that column here.
            EnsureTable(ds, MsrmntsTable, m_MsrmntColumns);
            EnsureTable(ds, CalcsTable, m_CalcColumns);
            return ds;
        }

        /// <summary>Writes the DataSet to the project folder.</summary>
        public static void Save(IProjectDomainExt proj, DataSet ds)
        {
            proj.Services.SaveData(proj.OperationId, ds);
        }

        private static void EnsureTable(DataSet ds, string name, KeyValuePair<string, Type>[] columns)
        {
            // A table or column that already exists is kept as it is, with its own type. A Value
            // column read back as string stays string, which is why the getters below parse text.
            DataTable table = ds.Tables[name] ?? ds.Tables.Add(name);
            foreach (KeyValuePair<string, Type> clmn in columns)
                if (!table.Columns.Contains(clmn.Key))
                    table.Columns.Add(clmn.Key, clmn.Value);
        }

        /// <summary>The live rows of a table (deleted ones left out).</summary>
        public static IEnumerable<DataRow> Rows(DataTable table)
        {
            // Reading a field of a deleted row throws in ADO.NET, so every reader filters here
            // first.
            return table.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && r.RowState != DataRowState.Detached);
        }

        /// <summary>All measurements, by position.</summary>
        public static List<DataRow> Msrmnts(DataSet ds)
        {
            // A missing or unreadable Pos counts as 0, so such rows sort first. OrderBy is stable,
            // so rows with equal positions keep their table order.
            return Rows(ds.Tables[MsrmntsTable]).OrderBy(r => GetInt(r, ClmnPos)).ToList();
        }

        public static DataRow FindMsrmnt(DataSet ds, Guid id)
        {
            // Gives null when no live row matches. Looking up Guid.Empty would match rows whose id
            // is missing or unparsable.
            return Rows(ds.Tables[MsrmntsTable]).FirstOrDefault(r => GetGuid(r, ClmnMsrmntId) == id);
        }

        /// <summary>The calculation rows of a measurement, by position.</summary>
        public static List<DataRow> Calcs(DataSet ds, Guid msrmntId)
        {
            return Rows(ds.Tables[CalcsTable]).Where(r => GetGuid(r, ClmnMsrmntId) == msrmntId)
                                              .OrderBy(r => GetInt(r, ClmnPos)).ToList();
        }

        /// <summary>The position after the last measurement.</summary>
        public static int NextPos(DataSet ds)
        {
            List<DataRow> rows = Rows(ds.Tables[MsrmntsTable]).ToList();
            // For example, positions 1, 4 and 2 give 5, and an empty table gives 1. Gaps are not
            // reused.
            return rows.Count == 0 ? 1 : rows.Max(r => GetInt(r, ClmnPos)) + 1;
        }

        /// <summary>Removes a measurement and its calculation rows.</summary>
        public static void DeleteMsrmnt(DataSet ds, Guid id)
        {
            // Calcs returns a finished list, so deleting its rows does not disturb the
            // enumeration. Delete only marks a row as deleted, unless the row was newly added, in
            // which case it is removed.
            foreach (DataRow row in Calcs(ds, id))
                row.Delete();
            DataRow msrmnt = FindMsrmnt(ds, id);
            if (msrmnt != null)
                msrmnt.Delete();
        }

        public static Guid GetGuid(DataRow row, string clmn)
        {
            return ToGuid(Get(row, clmn));
        }

        public static Guid ToGuid(object value)
        {
            if (value is Guid)
                return (Guid)value;
            Guid res;
            // Any value that is not a Guid is parsed from its text; null or unparsable text gives
            // Guid.Empty.
            return value != null && Guid.TryParse(value.ToString(), out res) ? res : Guid.Empty;
        }

        public static string GetString(DataRow row, string clmn)
        {
            object value = Get(row, clmn);
            // A missing column or DBNull gives an empty string, never null.
            return value == null ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static decimal? GetDecimal(DataRow row, string clmn)
        {
            object value = Get(row, clmn);
            if (value == null)
                return null;
            decimal res;
            if (value is string)
                return decimal.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out res) ? res : (decimal?)null;
            try
            {
                // Other types, such as double or int, are converted; a conversion that fails gives
                // null.
                return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static int GetInt(DataRow row, string clmn)
        {
            decimal? value = GetDecimal(row, clmn);
            // The cast truncates toward zero, so 2.9 gives 2 and -1.5 gives -1. A null value gives
            // 0.
            return value.HasValue ? (int)value.Value : 0;
        }

        public static bool GetBool(DataRow row, string clmn, bool defaultValue)
        {
            object value = Get(row, clmn);
            if (value is bool)
                return (bool)value;
            bool res;
            // bool.TryParse accepts "True" or "false" in any case, but not "1"; anything else
            // gives defaultValue.
            return value != null && bool.TryParse(value.ToString(), out res) ? res : defaultValue;
        }

        /// <summary>A value of the row, null for a missing column or DBNull.</summary>
        private static object Get(DataRow row, string clmn)
        {
            // A missing column reads as null, so tables from older sets still work with every
            // getter.
            if (!row.Table.Columns.Contains(clmn))
                return null;
            object value = row[clmn];
            return value == DBNull.Value ? null : value;
        }

        /// <summary>Sets a value in the column's own type; null is stored as DBNull.</summary>
        public static void Set(DataRow row, string clmn, object value)
        {
            // The column must exist here, unlike in Get.
            DataColumn column = row.Table.Columns[clmn];
            if (value == null)
            {
                row[column] = DBNull.Value;
                return;
            }

            Type type = column.DataType;
            // A string column gets invariant text, so 1.5m becomes "1.5". A Guid column goes
            // through ToGuid, so unparsable text stores Guid.Empty. Other types use
            // Convert.ChangeType; for example, "3" in an int column stores 3, and a failed
            // conversion throws.
            if (type == typeof(string))
                row[column] = Convert.ToString(value, CultureInfo.InvariantCulture);
            else if (type == typeof(Guid))
                row[column] = ToGuid(value);
            else if (type == typeof(object) || type.IsInstanceOfType(value))
                row[column] = value;
            else
                row[column] = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
