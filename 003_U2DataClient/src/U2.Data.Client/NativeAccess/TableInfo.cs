/*
 * Two settable property holders with no logic: one groups lists of table, column and key names,
 * clause strings and column-to-value pairs; the other pairs a single key column with its value.
 */
using System;
using System.Collections.Generic;

namespace U2.Data.Client.NativeAccess
{
    internal sealed class TableInfoForNativeAccess
    {
        public List<String> Tables { get; set; }
        public List<String> Columns { get; set; }
        public List<String> PrimaryKeys { get; set; }

        public String ColumnNames { get; set; }
        public String WhereClause { get; set; }
        public List<String> ColumnsInWhereClause { get; set; }
        public String OrdeByClause { get; set; }

        public Dictionary<String, String> ColumnsAndValues { get; set; }
        /// <summary>
        /// Each entry holds one key column name and its value, both as strings.
        /// </summary>
        public List<PKInfoForNativeAccess> PKsAndValues { get; set; }
    }

    internal sealed class PKInfoForNativeAccess
    {
        public String PKColumn { get; set; }
        public String PKValue { get; set; }
    }
}
