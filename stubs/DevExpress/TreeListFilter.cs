// Stand-in for DevExpress XtraTreeList (not served by NuGet): evaluation of ActiveFilterString with
// System.Data, written from the criteria the module writes.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    /// <summary>
    /// Puts one DataTable row per node (one column per tree column, typed by its UnboundType or
    /// its row property) and selects the rows that match the criteria turned into DataTable syntax.
    /// A null value makes its condition false, as System.Data does.
    /// </summary>
    internal static class TreeListFilter
    {
        private const string IndexColumn = "\u0001NodeIndex";

        #region Evaluation
        /// <summary>The nodes that match; throws on a criteria System.Data cannot read.</summary>
        public static HashSet<TreeListNode> Evaluate(TreeList tree, List<TreeListNode> nodes, string criteria)
        {
            string expression = ToDataTableSyntax(criteria);
            using (DataTable table = new DataTable { Locale = CultureInfo.InvariantCulture, CaseSensitive = false })
            {
                List<KeyValuePair<TreeListColumn, DataColumn>> columns = new List<KeyValuePair<TreeListColumn, DataColumn>>();
                foreach (TreeListColumn column in tree.Columns)
                {
                    if (column.FieldName.Length == 0 || table.Columns.Contains(column.FieldName)) continue;
                    DataColumn dataColumn = table.Columns.Add(column.FieldName, ColumnType(tree, column, nodes[0].m_Row));
                    columns.Add(new KeyValuePair<TreeListColumn, DataColumn>(column, dataColumn));
                }
                table.Columns.Add(IndexColumn, typeof(int));

                table.BeginLoadData();
                for (int i = 0; i < nodes.Count; i++)
                {
                    DataRow row = table.NewRow();
                    foreach (KeyValuePair<TreeListColumn, DataColumn> pair in columns)
                        row[pair.Value] = ToColumnValue(tree.GetCellValue(nodes[i], pair.Key), pair.Value.DataType);
                    row[IndexColumn] = i;
                    table.Rows.Add(row);
                }
                table.EndLoadData();

                HashSet<TreeListNode> result = new HashSet<TreeListNode>();
                foreach (DataRow row in table.Select(expression)) result.Add(nodes[(int)row[IndexColumn]]);
                return result;
            }
        }

        private static Type ColumnType(TreeList tree, TreeListColumn column, object sampleRow)
        {
            switch (column.UnboundType)
            {
                case UnboundColumnType.Decimal:
                case UnboundColumnType.Integer: return typeof(decimal);
                case UnboundColumnType.Boolean: return typeof(bool);
                case UnboundColumnType.DateTime: return typeof(DateTime);
                case UnboundColumnType.String:
                case UnboundColumnType.Object: return typeof(string);
            }
            Type type = tree.FindProperty(sampleRow, column.FieldName)?.PropertyType;
            if (type == null) return typeof(string);
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(bool) || type == typeof(DateTime)) return type;
            return IsNumericType(type) ? typeof(decimal) : typeof(string);
        }

        internal static bool IsNumericType(Type type)
        {
            if (type.IsEnum) return false;
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.UInt16:
                case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
                case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal: return true;
                default: return false;
            }
        }

        private static object ToColumnValue(object value, Type type)
        {
            if (value == null || value is DBNull) return DBNull.Value;
            try
            {
                if (type == typeof(string)) return Convert.ToString(value, CultureInfo.InvariantCulture);
                if (type == typeof(decimal))
                {
                    if (value is string text)
                    {
                        decimal number;
                        if (decimal.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out number) ||
                            decimal.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out number))
                            return number;
                        return DBNull.Value;
                    }
                    return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                }
                if (type == typeof(bool) && value is string flag)
                    return bool.TryParse(flag, out bool b) ? (object)b : DBNull.Value;
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return DBNull.Value;
            }
        }
        #endregion

        #region Criteria to DataTable syntax
        private const string Field = @"(\[[^\]]+\])";
        private const string Text = @"'((?:[^']|'')*)'";

        /// <summary>
        /// [A] > 2 And [B] = 'x' is already DataTable syntax; the rest is mapped:
        /// == and != , && || ! , Contains/StartsWith/EndsWith, IsNull, IsNullOrEmpty, Between,
        /// and number suffixes such as 2.5m.
        /// </summary>
        internal static string ToDataTableSyntax(string criteria)
        {
            // Only these function calls are rewritten, and only when a bracketed field comes first
            // and a quoted text second. Other functions of the DevExpress criteria language, such
            // as Upper, reach DataTable.Select unchanged in this stub. System.Data has no such
            // function, so Select throws, whereas DevExpress evaluates them.
            string s = Regex.Replace(criteria, @"(?i)\b(Contains|StartsWith|EndsWith)\(\s*" + Field + @"\s*,\s*" + Text + @"\s*\)", m =>
            {
                string value = EscapeLike(m.Groups[3].Value);
                string function = m.Groups[1].Value.ToLowerInvariant();
                string pattern = function == "contains" ? "%" + value + "%" : function == "startswith" ? value + "%" : "%" + value;
                return m.Groups[2].Value + " Like '" + pattern + "'";
            });
            s = Regex.Replace(s, @"(?i)\bIsNullOrEmpty\(\s*" + Field + @"\s*\)", "(IsNull(Convert($1, 'System.String'), '') = '')");
            s = Regex.Replace(s, @"(?i)\bIsNull\(\s*" + Field + @"\s*\)", "($1 Is Null)");
            s = Regex.Replace(s, @"(?i)\bBetween\(\s*" + Field + @"\s*,\s*([^,()]+?)\s*,\s*([^,()]+?)\s*\)", "($1 >= $2 And $1 <= $3)");

            StringBuilder sb = new StringBuilder(s.Length + 16);
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                if (c == '\'')
                {
                    int j = i + 1;
                    while (j < s.Length && !(s[j] == '\'' && (j + 1 >= s.Length || s[j + 1] != '\''))) j += s[j] == '\'' ? 2 : 1;
                    j = Math.Min(j, s.Length - 1);
                    sb.Append(s, i, j - i + 1);
                    i = j + 1;
                    continue;
                }
                if (c == '[' || c == '#')
                {
                    int j = s.IndexOf(c == '[' ? ']' : '#', i + 1);
                    if (j < 0) j = s.Length - 1;
                    sb.Append(s, i, j - i + 1);
                    i = j + 1;
                    continue;
                }
                string two = i + 1 < s.Length ? s.Substring(i, 2) : "";
                if (two == "==") { sb.Append('='); i += 2; continue; }
                if (two == "!=") { sb.Append("<>"); i += 2; continue; }
                if (two == "&&") { sb.Append(" And "); i += 2; continue; }
                if (two == "||") { sb.Append(" Or "); i += 2; continue; }
                if (c == '!') { sb.Append(" Not "); i++; continue; }
                if (char.IsDigit(c) && (i == 0 || !(char.IsLetterOrDigit(s[i - 1]) || s[i - 1] == '_')))
                {
                    int j = i;
                    while (j < s.Length && (char.IsDigit(s[j]) || s[j] == '.')) j++;
                    sb.Append(s, i, j - i);
                    if (j < s.Length && "mMfFdDlLuU".IndexOf(s[j]) >= 0 && (j + 1 >= s.Length || !char.IsLetterOrDigit(s[j + 1]))) j++;
                    i = j;
                    continue;
                }
                sb.Append(c);
                i++;
            }
            return sb.ToString();
        }

        private static string EscapeLike(string value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
                if (c == '[' || c == ']' || c == '*' || c == '%') sb.Append('[').Append(c).Append(']');
                else sb.Append(c);
            return sb.ToString();
        }
        #endregion
    }
}
