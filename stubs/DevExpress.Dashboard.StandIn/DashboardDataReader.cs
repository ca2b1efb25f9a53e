// Stand-in for the DevExpress dashboard engine's data processing (the data-reading requests of DataServiceAdapter and
// DesignerReadyDataServiceAdapter). Not the maker's code: written from 002's calls. A dashboard's SqlDataSource names a
// connection, which the runtime connection strings provider (AspNetCoreRuntimeConnectionStringsProvider) resolves, and
// holds queries (<Query Name="..."><Sql>...</Sql></Query>). A query is run through ADO.NET only: the provider factory
// registered under the connection's provider name (the info's ProviderName, else the connection string's "ProviderName"
// keyword, which is not handed on to the connection) makes the connection and the command. Each query's result is kept
// until a request marks the data sources for reload.
// Requests are a JSON object or a query string, every value a string; the answers are JSON:
//   item data         {"dashboardId","itemId"} -> {"itemId":"...","rows":[{"<dimension>":value,...,"<measure>":sum},...]}:
//                     the rows of the item's query grouped by its Dimension data members, its Measure data members summed
//   batch item data   {"dashboardId","itemIds":"id1,id2"} (every item when itemIds is absent) -> [<item data>,...]
//   underlying data   {"dashboardId","itemId"} -> {"columns":["<column>",...],"rows":[[value,...],...]}: the item's query
//   field list        {"dashboardId","dataSource","dataMember"} -> [{"name":"<column>","type":"<.NET type name>"},...]
//   dimension unique values, filter items  {"dashboardId","dataSource","dataMember","field"} -> [value,...], distinct, sorted
//   parameter values  {"dashboardId","parameterName"} -> [value,...]: the distinct values of the column that the dashboard's
//                     <Parameter Name="..." DataSource="..." DataMember="..." ValueMember="..."/> names
//   dimension filter string  {"dashboardId","dataSource","dataMember","field","values":[value,...]} ->
//                     {"filterString":"[<column>] In ('a', 'b', 1)"}: string values quoted (a quote doubled), others as written
//   map shape file    {"dashboardId","itemId"} -> {"shp":"<base64>","dbf":"<base64>"}: the file that the map item's
//                     <CustomShapefile Url="..."/> names relative to the dashboards folder, and the .dbf beside it if there is one
//   data source wizard  {"connectionName"} -> [{"name":"<table>","columns":[{"name":"<column>","type":"<provider's type name>"},...]},...]:
//                     the connection's GetSchema("Tables") and GetSchema("Columns") (TABLE_NAME, COLUMN_NAME, DATA_TYPE_NAME)
//   mark for reload   any request -> {}: the kept results are dropped
// Data sources are named by their ComponentName, queries (a data member of a data source) by their Name.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Xml.Linq;
using DevExpress.Data.Entity;
using DevExpress.DashboardCommon.Native;

namespace DevExpress.DashboardWeb.Native {
    class QueryResult {
        public string[] Columns { get; set; }
        public Type[] Types { get; set; }
        public List<object[]> Rows { get; set; }

        public int IndexOf(string column) {
            int index = Array.FindIndex(Columns, name => string.Equals(name, column, StringComparison.OrdinalIgnoreCase));
            if(index < 0)
                throw new ArgumentException($"The query has no column '{column}'.");
            return index;
        }
    }

    static class DashboardDataReader {
        static readonly ConcurrentDictionary<string, QueryResult> results = new ConcurrentDictionary<string, QueryResult>();

        public static Dictionary<string, string> ParseRequest(string request) {
            JsonObject obj = JsonNode.Parse(request) as JsonObject ?? throw new ArgumentException("The request is not a JSON object.");
            return obj.ToDictionary(property => property.Key, property => property.Value?.ToString());
        }

        public static object GetItemData(DashboardFileStorage storage, Dictionary<string, string> request) {
            XDocument dashboard = LoadDashboard(storage, request);
            return GetItemData(dashboard, FindItem(dashboard, Get(request, "itemId")));
        }
        public static object GetItemBatchData(DashboardFileStorage storage, Dictionary<string, string> request) {
            XDocument dashboard = LoadDashboard(storage, request);
            IEnumerable<XElement> items = request.TryGetValue("itemIds", out string itemIds) && !string.IsNullOrEmpty(itemIds)
                ? itemIds.Split(',').Select(itemId => FindItem(dashboard, itemId.Trim()))
                : dashboard.Root.Elements("Items").Elements();
            return items.Select(item => GetItemData(dashboard, item)).ToList();
        }
        public static object GetUnderlyingData(DashboardFileStorage storage, Dictionary<string, string> request) {
            XDocument dashboard = LoadDashboard(storage, request);
            QueryResult result = GetItemResult(dashboard, FindItem(dashboard, Get(request, "itemId")));
            return new Dictionary<string, object> { { "columns", result.Columns }, { "rows", result.Rows } };
        }
        public static object GetFieldList(DashboardFileStorage storage, Dictionary<string, string> request) {
            QueryResult result = Query(LoadDashboard(storage, request), Get(request, "dataSource"), Get(request, "dataMember"));
            return result.Columns.Select((name, i) => new Dictionary<string, object> { { "name", name }, { "type", result.Types[i].Name } }).ToList();
        }
        public static object GetDimensionUniqueValues(DashboardFileStorage storage, Dictionary<string, string> request) {
            return GetDistinctValues(Query(LoadDashboard(storage, request), Get(request, "dataSource"), Get(request, "dataMember")), Get(request, "field"));
        }
        public static object GetParameterValues(DashboardFileStorage storage, Dictionary<string, string> request) {
            XDocument dashboard = LoadDashboard(storage, request);
            string name = Get(request, "parameterName");
            XElement parameter = dashboard.Root.Elements("Parameters").Elements("Parameter").FirstOrDefault(p => (string)p.Attribute("Name") == name)
                ?? throw new KeyNotFoundException($"The dashboard has no parameter '{name}'.");
            return GetDistinctValues(Query(dashboard, (string)parameter.Attribute("DataSource"), (string)parameter.Attribute("DataMember")), (string)parameter.Attribute("ValueMember"));
        }
        public static object GetDimensionFilterString(DashboardFileStorage storage, Dictionary<string, string> request) {
            QueryResult result = Query(LoadDashboard(storage, request), Get(request, "dataSource"), Get(request, "dataMember"));
            string column = result.Columns[result.IndexOf(Get(request, "field"))];
            IEnumerable<string> values = JsonNode.Parse(Get(request, "values")).AsArray()
                .Select(value => value?.GetValueKind() == JsonValueKind.String ? "'" + ((string)value).Replace("'", "''") + "'" : value?.ToJsonString() ?? "null");
            return new Dictionary<string, object> { { "filterString", $"[{column}] In ({string.Join(", ", values)})" } };
        }
        public static object GetMapShapeFile(DashboardFileStorage storage, Dictionary<string, string> request) {
            XDocument dashboard = LoadDashboard(storage, request);
            string itemId = Get(request, "itemId");
            string url = (string)FindItem(dashboard, itemId).Element("CustomShapefile")?.Attribute("Url") ?? throw new KeyNotFoundException($"The item '{itemId}' has no shape file.");
            string path = storage.GetFilePath(url);
            var answer = new Dictionary<string, object> { { "shp", Convert.ToBase64String(File.ReadAllBytes(path)) } };
            if(File.Exists(Path.ChangeExtension(path, ".dbf")))
                answer["dbf"] = Convert.ToBase64String(File.ReadAllBytes(Path.ChangeExtension(path, ".dbf")));
            return answer;
        }
        public static object GetTables(DashboardFileStorage storage, Dictionary<string, string> request) {
            using(DbConnection connection = Open(GetConnection(Get(request, "connectionName")))) {
                DataRow[] columns = connection.GetSchema("Columns").Rows.Cast<DataRow>().ToArray();
                return connection.GetSchema("Tables").Rows.Cast<DataRow>().Select(table => new Dictionary<string, object> {
                    { "name", table["TABLE_NAME"] },
                    { "columns", columns.Where(column => Equals(column["TABLE_NAME"], table["TABLE_NAME"]))
                        .Select(column => new Dictionary<string, object> { { "name", column["COLUMN_NAME"] }, { "type", column["DATA_TYPE_NAME"] } }).ToList() }
                }).ToList();
            }
        }
        public static object MarkDataSourcesForReload() {
            results.Clear();
            return new Dictionary<string, object>();
        }

        static Dictionary<string, object> GetItemData(XDocument dashboard, XElement item) {
            QueryResult result = GetItemResult(dashboard, item);
            string[] dimensions = GetDataMembers(item, "Dimension");
            string[] measures = GetDataMembers(item, "Measure");
            int[] dimensionIndexes = dimensions.Select(result.IndexOf).ToArray();
            int[] measureIndexes = measures.Select(result.IndexOf).ToArray();
            var rows = result.Rows
                .GroupBy(row => string.Join("\n", dimensionIndexes.Select(i => Convert.ToString(row[i], CultureInfo.InvariantCulture))))
                .Select(group => {
                    var row = new Dictionary<string, object>();
                    for(int i = 0; i < dimensions.Length; i++)
                        row[dimensions[i]] = group.First()[dimensionIndexes[i]];
                    for(int i = 0; i < measures.Length; i++)
                        row[measures[i]] = group.Where(values => values[measureIndexes[i]] != null).Sum(values => Convert.ToDecimal(values[measureIndexes[i]], CultureInfo.InvariantCulture));
                    return row;
                })
                .ToList();
            return new Dictionary<string, object> { { "itemId", (string)item.Attribute("ComponentName") }, { "rows", rows } };
        }
        static string[] GetDataMembers(XElement item, string kind) {
            return item.Elements("DataItems").Elements(kind).Select(dataItem => (string)dataItem.Attribute("DataMember")).ToArray();
        }
        static List<object> GetDistinctValues(QueryResult result, string field) {
            int index = result.IndexOf(field);
            return result.Rows.Select(row => row[index]).Distinct().OrderBy(value => value).ToList();
        }
        static QueryResult GetItemResult(XDocument dashboard, XElement item) {
            return Query(dashboard, (string)item.Attribute("DataSource"), (string)item.Attribute("DataMember"));
        }

        static string Get(Dictionary<string, string> request, string key) {
            return request.TryGetValue(key, out string value) && !string.IsNullOrEmpty(value) ? value : throw new ArgumentException($"The request names no {key}.");
        }
        static XDocument LoadDashboard(DashboardFileStorage storage, Dictionary<string, string> request) {
            return storage.LoadDashboard(Get(request, "dashboardId"));
        }
        static XElement FindItem(XDocument dashboard, string itemId) {
            return dashboard.Root.Elements("Items").Elements().FirstOrDefault(item => (string)item.Attribute("ComponentName") == itemId)
                ?? throw new KeyNotFoundException($"The dashboard has no item '{itemId}'.");
        }

        static QueryResult Query(XDocument dashboard, string dataSourceName, string queryName) {
            XElement dataSource = dashboard.Root.Elements("DataSources").Elements().FirstOrDefault(d => (string)d.Attribute("ComponentName") == dataSourceName)
                ?? throw new KeyNotFoundException($"The dashboard has no data source '{dataSourceName}'.");
            XElement query = dataSource.Elements("Query").FirstOrDefault(q => (string)q.Attribute("Name") == queryName)
                ?? throw new KeyNotFoundException($"The data source '{dataSourceName}' has no query '{queryName}'.");
            string sql = query.Element("Sql")?.Value ?? throw new NotSupportedException($"The query '{queryName}' holds no SQL: only custom SQL queries are run in this stand-in.");
            IConnectionStringInfo connection = GetConnection((string)dataSource.Element("Connection")?.Attribute("Name"));
            return results.GetOrAdd(connection.RunTimeConnectionString + "\n" + sql, _ => Run(connection, sql));
        }
        static IConnectionStringInfo GetConnection(string connectionName) {
            return DashboardRuntimeConnectionStringsProvider.GetConnectionStringInfo(connectionName)
                ?? throw new KeyNotFoundException($"The connection '{connectionName}' is not found.");
        }
        static DbConnection Open(IConnectionStringInfo connectionInfo) {
            var connectionString = new DbConnectionStringBuilder { ConnectionString = connectionInfo.RunTimeConnectionString };
            string providerName = connectionInfo.ProviderName;
            if(string.IsNullOrEmpty(providerName) && connectionString.TryGetValue("ProviderName", out object name)) {
                providerName = (string)name;
                connectionString.Remove("ProviderName");
            }
            DbConnection connection = DbProviderFactories.GetFactory(providerName).CreateConnection();
            connection.ConnectionString = connectionString.ConnectionString;
            connection.Open();
            return connection;
        }
        static QueryResult Run(IConnectionStringInfo connectionInfo, string sql) {
            using(DbConnection connection = Open(connectionInfo)) {
                using(DbCommand command = connection.CreateCommand()) {
                    command.CommandText = sql;
                    using(DbDataReader reader = command.ExecuteReader()) {
                        var result = new QueryResult {
                            Columns = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray(),
                            Types = Enumerable.Range(0, reader.FieldCount).Select(reader.GetFieldType).ToArray(),
                            Rows = new List<object[]>()
                        };
                        while(reader.Read()) {
                            var row = new object[reader.FieldCount];
                            reader.GetValues(row);
                            result.Rows.Add(row.Select(value => value is DBNull ? null : value).ToArray());
                        }
                        return result;
                    }
                }
            }
        }
    }
}
