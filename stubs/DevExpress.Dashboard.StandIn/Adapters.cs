// Stand-in for the DevExpress dashboard engine's request handling (DevExpress.DashboardWeb.Native: AdaptersFactory and its
// adapters, DataSourceProtectorService, DashboardJsonConverterInternal) and for its file storage (DashboardFileStorage).
// Not the maker's code: written from 002's calls. Dashboards are XML files "<id>.xml" in one folder; their JSON form maps
// each element to an object ("@name" for attributes, "#text" for text, repeated children as arrays).
// Requests that read a dashboard's data, its filter strings, map shape files and the data source wizard's tables:
// DashboardDataReader.cs. Export: DashboardImageExporter.cs. Requests whose body is a dashboard's JSON:
//   palette          -> ["#RRGGBB",...]: the distinct colors of its color scheme entries
//   coloring scheme  -> [{"dataSource","dataMember","dimensionKeys":[{"dataMember","value"},...],"color":"#RRGGBB"},...]: its
//                       color scheme entries (<ColorScheme><Entry DataSource DataMember Color><DimensionKeys><DimensionKey>
//                       <Definition DataMember/><Value Value/>), colors ARGB numbers in the XML
using System;
using System.Collections.Generic;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Xml.Linq;
using DevExpress.DashboardCommon.Native;
using DevExpress.DashboardCommon.Printing;
using DevExpress.DashboardWeb.Native;
using DevExpress.DataAccess;
using DevExpress.Web.Internal;

namespace DevExpress.DashboardWeb {
    public class DashboardFileStorage {
        readonly string folder;

        public DashboardFileStorage(string folder) {
            this.folder = folder;
        }
        internal IEnumerable<string> GetDashboardIds() {
            return Directory.EnumerateFiles(folder, "*.xml").Select(Path.GetFileNameWithoutExtension).OrderBy(id => id, StringComparer.OrdinalIgnoreCase);
        }
        internal XDocument LoadDashboard(string id) {
            return XDocument.Load(GetExistingPath(id));
        }
        internal void SaveDashboard(string id, XDocument dashboard) {
            dashboard.Save(GetExistingPath(id));
        }
        internal string AddDashboard(XDocument dashboard, string name) {
            string baseId = new string(name.Where(char.IsLetterOrDigit).ToArray());
            if(baseId.Length == 0)
                baseId = "Dashboard";
            string id = baseId;
            for(int i = 1; File.Exists(GetPath(id)); i++)
                id = baseId + i;
            Directory.CreateDirectory(folder);
            dashboard.Save(GetPath(id));
            return id;
        }
        // A file that a dashboard names relative to the dashboards folder, such as a map's shape file.
        internal string GetFilePath(string relativePath) {
            string root = Path.GetFullPath(folder) + Path.DirectorySeparatorChar;
            string path = Path.GetFullPath(Path.Combine(root, relativePath));
            if(!path.StartsWith(root, StringComparison.Ordinal) || !File.Exists(path))
                throw new FileNotFoundException($"The file '{relativePath}' is not found in the dashboards folder.");
            return path;
        }
        string GetExistingPath(string id) {
            string path = GetPath(id);
            if(!File.Exists(path))
                throw new KeyNotFoundException($"The dashboard '{id}' is not found.");
            return path;
        }
        string GetPath(string id) {
            if(string.IsNullOrEmpty(id) || id != Path.GetFileName(id) || id.StartsWith("."))
                throw new ArgumentException($"'{id}' is not a dashboard id.");
            return Path.Combine(folder, id + ".xml");
        }
    }
}

namespace DevExpress.DashboardWeb.Native {
    public class DataSourceProtectorService {
        readonly AspNetCoreSecureDataConverter converter;

        public DataSourceProtectorService(AspNetCoreSecureDataConverter converter, IDataSourceProtectionService dataSourceProtectionService) {
            this.converter = converter;
        }
        // Connection strings written into a dashboard's data sources leave the server only protected.
        internal void Protect(XDocument dashboard) {
            Transform(dashboard, converter.Protect);
        }
        internal void Unprotect(XDocument dashboard) {
            Transform(dashboard, converter.Unprotect);
        }
        static void Transform(XDocument dashboard, Func<string, string> transform) {
            foreach(XAttribute connectionString in dashboard.Descendants("DataSources").Descendants("Connection").Attributes("ConnectionString"))
                connectionString.Value = transform(connectionString.Value);
        }
    }

    public static class DashboardJsonConverterInternal {
        public static string XmlToJson(XDocument dashboard, DataSourceProtectorService dataSourceProtector) {
            var protectedDashboard = new XDocument(dashboard);
            dataSourceProtector.Protect(protectedDashboard);
            return new JsonObject { [protectedDashboard.Root.Name.LocalName] = FromElement(protectedDashboard.Root) }.ToJsonString();
        }
        public static XDocument JsonToXml(string json, DataSourceProtectorService dataSourceProtector) {
            KeyValuePair<string, JsonObject> root = GetSingleProperty(JsonNode.Parse(json), "A dashboard's JSON holds one root object.");
            var dashboard = new XDocument(ToElement(root.Key, root.Value));
            dataSourceProtector.Unprotect(dashboard);
            return dashboard;
        }
        internal static KeyValuePair<string, JsonObject> GetSingleProperty(JsonNode node, string message) {
            if(!(node is JsonObject obj) || obj.Count != 1 || !(obj.First().Value is JsonObject value))
                throw new ArgumentException(message);
            return new KeyValuePair<string, JsonObject>(obj.First().Key, value);
        }
        internal static JsonObject FromElement(XElement element) {
            var obj = new JsonObject();
            foreach(XAttribute attribute in element.Attributes())
                obj["@" + attribute.Name.LocalName] = attribute.Value;
            foreach(var children in element.Elements().GroupBy(child => child.Name.LocalName)) {
                JsonNode[] items = children.Select(FromElement).ToArray<JsonNode>();
                obj[children.Key] = items.Length == 1 ? items[0] : new JsonArray(items);
            }
            if(!element.HasElements && element.Value.Length > 0)
                obj["#text"] = element.Value;
            return obj;
        }
        internal static XElement ToElement(string name, JsonObject obj) {
            var element = new XElement(name);
            foreach(var property in obj) {
                if(property.Key.StartsWith("@"))
                    element.SetAttributeValue(property.Key.Substring(1), property.Value?.ToString());
                else if(property.Key == "#text")
                    element.Add(new XText(property.Value?.ToString() ?? string.Empty));
                else if(property.Value is JsonArray items)
                    element.Add(items.Select(item => ToElement(property.Key, item.AsObject())));
                else
                    element.Add(ToElement(property.Key, property.Value?.AsObject() ?? new JsonObject()));
            }
            return element;
        }
    }

    public class AdaptersFactory {
        readonly bool fullClientTrustLevelAllowed;
        readonly DashboardConfigurator configurator;
        readonly IJsonSerializer jsonSerializer;
        readonly DataSourceProtectorService dataSourceProtector;

        public AdaptersFactory(bool fullClientTrustLevelAllowed, DashboardConfigurator configurator, IJsonSerializer jsonSerializer, AspNetCoreSecureDataConverter secureDataConverter, DataSourceProtectorService dataSourceProtector) {
            this.fullClientTrustLevelAllowed = fullClientTrustLevelAllowed;
            this.configurator = configurator;
            this.jsonSerializer = jsonSerializer;
            this.dataSourceProtector = dataSourceProtector;
        }
        DashboardFileStorage Storage {
            get { return configurator.DashboardStorage ?? throw new InvalidOperationException("The DashboardConfigurator has no dashboard storage."); }
        }
        public DashboardStorageAdapter CreateDashboardStorageAdapter() {
            return new DashboardStorageAdapter(Storage, jsonSerializer, dataSourceProtector, fullClientTrustLevelAllowed);
        }
        public DataSourceRepositoryAdapter CreateDataSourceRepositoryAdapter() {
            return new DataSourceRepositoryAdapter(Storage, jsonSerializer, dataSourceProtector, fullClientTrustLevelAllowed);
        }
        public DataServiceAdapter CreateDataServiceAdapter() {
            return new DataServiceAdapter(Storage, jsonSerializer, dataSourceProtector, fullClientTrustLevelAllowed);
        }
        public DesignerReadyDataServiceAdapter CreateDesignerReadyDataServiceAdapter() {
            return new DesignerReadyDataServiceAdapter(Storage, jsonSerializer, dataSourceProtector, fullClientTrustLevelAllowed);
        }
        public DataSourceWizardAdapter CreateDataSourceWizardAdapter() {
            return new DataSourceWizardAdapter(Storage, jsonSerializer, dataSourceProtector, fullClientTrustLevelAllowed);
        }
    }

    public abstract class DashboardAdapterBase {
        readonly bool fullClientTrustLevelAllowed;

        internal DashboardAdapterBase(DashboardFileStorage storage, IJsonSerializer jsonSerializer, DataSourceProtectorService dataSourceProtector, bool fullClientTrustLevelAllowed) {
            Storage = storage;
            JsonSerializer = jsonSerializer;
            DataSourceProtector = dataSourceProtector;
            this.fullClientTrustLevelAllowed = fullClientTrustLevelAllowed;
        }
        internal DashboardFileStorage Storage { get; }
        internal IJsonSerializer JsonSerializer { get; }
        internal DataSourceProtectorService DataSourceProtector { get; }

        // A restricted controller does not take dashboards or designer requests from the client.
        internal void CheckFullClientTrust() {
            if(!fullClientTrustLevelAllowed)
                throw new UnauthorizedAccessException("This request needs a dashboard controller that trusts the client fully.");
        }
        internal IEnumerable<XElement> LoadDataSources() {
            return Storage.GetDashboardIds().SelectMany(id => Storage.LoadDashboard(id).Root.Elements("DataSources").Elements());
        }
        internal string ToJson(Func<DashboardFileStorage, Dictionary<string, string>, object> read, Dictionary<string, string> request) {
            return JsonSerializer.ObjectToJson(read(Storage, request));
        }
        internal string ToJson(Func<DashboardFileStorage, Dictionary<string, string>, object> read, string request) {
            return ToJson(read, DashboardDataReader.ParseRequest(request));
        }
    }

    public class DashboardStorageAdapter : DashboardAdapterBase {
        internal DashboardStorageAdapter(DashboardFileStorage storage, IJsonSerializer jsonSerializer, DataSourceProtectorService dataSourceProtector, bool fullClientTrustLevelAllowed)
            : base(storage, jsonSerializer, dataSourceProtector, fullClientTrustLevelAllowed) { }

        public string GetDashboards() {
            return JsonSerializer.ObjectToJson(Storage.GetDashboardIds().Select(id => GetDashboardInfo(id, Storage.LoadDashboard(id))).ToList());
        }
        public string LoadDashboard(string dashboardId) {
            return DashboardJsonConverterInternal.XmlToJson(Storage.LoadDashboard(dashboardId), DataSourceProtector);
        }
        public string CreateNewDashboard(string dashboardJson) {
            CheckFullClientTrust();
            XDocument dashboard = DashboardJsonConverterInternal.JsonToXml(dashboardJson, DataSourceProtector);
            string id = Storage.AddDashboard(dashboard, GetTitle(dashboard) ?? "Dashboard");
            return JsonSerializer.ObjectToJson(GetDashboardInfo(id, dashboard));
        }
        public string SaveDashboard(string dashboardId, string dashboardJson) {
            CheckFullClientTrust();
            XDocument dashboard = DashboardJsonConverterInternal.JsonToXml(dashboardJson, DataSourceProtector);
            Storage.SaveDashboard(dashboardId, dashboard);
            return JsonSerializer.ObjectToJson(GetDashboardInfo(dashboardId, dashboard));
        }
        static string GetTitle(XDocument dashboard) {
            return (string)dashboard.Root.Element("Title")?.Attribute("Text");
        }
        static Dictionary<string, object> GetDashboardInfo(string id, XDocument dashboard) {
            return new Dictionary<string, object> { { "id", id }, { "name", GetTitle(dashboard) ?? id } };
        }
    }

    public class DataSourceRepositoryAdapter : DashboardAdapterBase {
        internal DataSourceRepositoryAdapter(DashboardFileStorage storage, IJsonSerializer jsonSerializer, DataSourceProtectorService dataSourceProtector, bool fullClientTrustLevelAllowed)
            : base(storage, jsonSerializer, dataSourceProtector, fullClientTrustLevelAllowed) { }

        public string GetDataSources() {
            var dataSources = LoadDataSources()
                .Select(dataSource => new Dictionary<string, object> {
                    { "name", (string)dataSource.Attribute("Name") },
                    { "type", dataSource.Name.LocalName },
                    { "connectionName", (string)dataSource.Element("Connection")?.Attribute("Name") }
                })
                .GroupBy(dataSource => string.Join("\n", dataSource.Values))
                .Select(group => group.First())
                .ToList();
            return JsonSerializer.ObjectToJson(dataSources);
        }
    }

    public class DataServiceAdapter : DashboardAdapterBase {
        internal DataServiceAdapter(DashboardFileStorage storage, IJsonSerializer jsonSerializer, DataSourceProtectorService dataSourceProtector, bool fullClientTrustLevelAllowed)
            : base(storage, jsonSerializer, dataSourceProtector, fullClientTrustLevelAllowed) { }

        public string GetItemData(Dictionary<string, string> query) { return ToJson(DashboardDataReader.GetItemData, query); }
        public string GetItemData(string request) { return ToJson(DashboardDataReader.GetItemData, request); }
        public string GetItemBatchData(Dictionary<string, string> query) { return ToJson(DashboardDataReader.GetItemBatchData, query); }
        public string GetItemBatchData(string request) { return ToJson(DashboardDataReader.GetItemBatchData, request); }
        public string GetParameterValues(Dictionary<string, string> query) { return ToJson(DashboardDataReader.GetParameterValues, query); }
        public string GetParameterValues(string request) { return ToJson(DashboardDataReader.GetParameterValues, request); }
        public string GetUnderlyingData(Dictionary<string, string> query) { return ToJson(DashboardDataReader.GetUnderlyingData, query); }
        public string GetUnderlyingData(string request) { return ToJson(DashboardDataReader.GetUnderlyingData, request); }
        public string GetMapShapeFile(Dictionary<string, string> query) { return ToJson(DashboardDataReader.GetMapShapeFile, query); }
        public string GetMapShapeFile(string request) { return ToJson(DashboardDataReader.GetMapShapeFile, request); }
        public string MarkDataSourcesForReload(string request) { return JsonSerializer.ObjectToJson(DashboardDataReader.MarkDataSourcesForReload()); }

        public ExportResponseInfo GetExportData(string request, IExportUriResolver uriResolver, Func<string, string> getContentType) {
            return DashboardImageExporter.Export(Storage, request, getContentType);
        }
    }

    public class DesignerReadyDataServiceAdapter : DataServiceAdapter {
        internal DesignerReadyDataServiceAdapter(DashboardFileStorage storage, IJsonSerializer jsonSerializer, DataSourceProtectorService dataSourceProtector, bool fullClientTrustLevelAllowed)
            : base(storage, jsonSerializer, dataSourceProtector, fullClientTrustLevelAllowed) {
            CheckFullClientTrust();
        }

        public string GetFieldList(string request) { return ToJson(DashboardDataReader.GetFieldList, request); }
        public string GetDimensionUniqueValues(string request) { return ToJson(DashboardDataReader.GetDimensionUniqueValues, request); }
        public string GetDimensionFilterItems(string request) { return ToJson(DashboardDataReader.GetDimensionUniqueValues, request); }
        public string GetDimensionFilterString(string request) { return ToJson(DashboardDataReader.GetDimensionFilterString, request); }

        // The request is {"item": {"<ItemType>": {...}}, "itemType": "<NewItemType>"}: the item keeps its attributes and data
        // items, and its data items become hidden dimensions and measures, to be bound anew in the new item's own sections.
        public string GetConvertedItem(string request) {
            JsonObject convertRequest = JsonNode.Parse(request) as JsonObject;
            string itemType = (string)convertRequest?["itemType"];
            if(string.IsNullOrEmpty(itemType))
                throw new ArgumentException("The request names no itemType to convert the item to.");
            KeyValuePair<string, JsonObject> item = DashboardJsonConverterInternal.GetSingleProperty(convertRequest["item"], "The request's item holds one item object.");
            XElement source = DashboardJsonConverterInternal.ToElement(item.Key, item.Value);
            XElement dataItems = source.Element("DataItems");
            var converted = new XElement(itemType, source.Attributes(), dataItems, GetHiddenDataItems(dataItems, "Dimension"), GetHiddenDataItems(dataItems, "Measure"));
            return new JsonObject { [itemType] = DashboardJsonConverterInternal.FromElement(converted) }.ToJsonString();
        }
        static XElement GetHiddenDataItems(XElement dataItems, string kind) {
            var references = dataItems?.Elements(kind).Select(dataItem => new XElement(kind, new XAttribute("DefaultId", (string)dataItem.Attribute("DefaultId") ?? string.Empty))).ToList();
            return references?.Count > 0 ? new XElement("Hidden" + kind + "s", references) : null;
        }
        // The palette is the distinct colors (ARGB numbers in the XML) of the dashboard's color scheme entries, as #RRGGBB.
        public string GetDashboardPalette(string dashboardJson) {
            var colors = GetColorSchemeEntries(dashboardJson).Attributes("Color")
                .Select(ToHtmlColor)
                .Distinct()
                .ToList();
            return JsonSerializer.ObjectToJson(colors);
        }
        public string GetColoringScheme(string dashboardJson) {
            var entries = GetColorSchemeEntries(dashboardJson).Select(entry => new Dictionary<string, object> {
                { "dataSource", (string)entry.Attribute("DataSource") },
                { "dataMember", (string)entry.Attribute("DataMember") },
                { "dimensionKeys", entry.Elements("DimensionKeys").Elements("DimensionKey").Select(key => new Dictionary<string, object> {
                    { "dataMember", (string)key.Element("Definition")?.Attribute("DataMember") },
                    { "value", (string)key.Element("Value")?.Attribute("Value") }
                }).ToList() },
                { "color", entry.Attribute("Color") is XAttribute color ? ToHtmlColor(color) : null }
            }).ToList();
            return JsonSerializer.ObjectToJson(entries);
        }
        IEnumerable<XElement> GetColorSchemeEntries(string dashboardJson) {
            return DashboardJsonConverterInternal.JsonToXml(dashboardJson, DataSourceProtector).Root.Elements("ColorScheme").Elements("Entry");
        }
        static string ToHtmlColor(XAttribute color) {
            return "#" + (int.Parse(color.Value, CultureInfo.InvariantCulture) & 0xFFFFFF).ToString("X6");
        }
        public string GetAvailableFontFamilies(Dictionary<string, string> query) {
            using(var fonts = new InstalledFontCollection())
                return JsonSerializer.ObjectToJson(fonts.Families.Select(family => family.Name).Distinct().OrderBy(name => name, StringComparer.Ordinal).ToList());
        }
    }

    public class DataSourceWizardAdapter : DashboardAdapterBase {
        internal DataSourceWizardAdapter(DashboardFileStorage storage, IJsonSerializer jsonSerializer, DataSourceProtectorService dataSourceProtector, bool fullClientTrustLevelAllowed)
            : base(storage, jsonSerializer, dataSourceProtector, fullClientTrustLevelAllowed) {
            CheckFullClientTrust();
        }

        public string Execute(string request) { return ToJson(DashboardDataReader.GetTables, request); }

        // The connections the dashboards' data sources name, as far as the runtime provider (appsettings.json) resolves them.
        public string GetConnectionStrings() {
            var connections = LoadDataSources()
                .Select(dataSource => (string)dataSource.Element("Connection")?.Attribute("Name"))
                .Where(name => name != null)
                .Distinct()
                .Select(DashboardRuntimeConnectionStringsProvider.GetConnectionStringInfo)
                .Where(info => info != null)
                .Select(info => new Dictionary<string, object> { { "name", info.Name } })
                .ToList();
            return JsonSerializer.ObjectToJson(connections);
        }
    }
}
