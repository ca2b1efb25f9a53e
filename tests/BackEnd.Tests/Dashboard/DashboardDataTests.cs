using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using U2.Data.Client;
using U2Server;
using Xunit;

namespace BackEnd.Tests.Dashboard;

// Hosts the program with the U2 server stand-in started in-process on a free port, over a copy of the sample's U2 data
// (App_Data/U2: its user and the SALES account, whose tables come from seed.sql), and points SalesConnection at it.
public class DashboardDataAppFactory : DashboardAppFactory {
    readonly U2ServerHost server;

    public DashboardDataAppFactory() {
        string source = Path.Combine(SourceFolder, "App_Data", "U2");
        string data = Path.Combine(ContentRoot, "U2");
        // Every file of the U2 folder is copied recursively, and each subfolder is recreated under
        // the target before anything is copied into it.
        foreach(string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories)) {
            string target = Path.Combine(data, Path.GetRelativePath(source, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        server = U2ServerHost.Start(0, data);
        ConnectionString = $"ServerType=UNIVERSE;Server=127.0.0.1;Port={server.Port};Database=SALES;User ID=dashboard;Password=dashboard";
    }
    public string ConnectionString { get; }
    protected override void ConfigureWebHost(IWebHostBuilder builder) {
        base.ConfigureWebHost(builder);
        // The ProviderName prefix goes only into the program's setting, while ConnectionString
        // stays bare so a test can open a U2 connection with it directly.
        builder.ConfigureAppConfiguration(configuration => configuration.AddInMemoryCollection(new Dictionary<string, string> {
            { "ConnectionStrings:SalesConnection", "ProviderName=U2.Data.Client;" + ConnectionString }
        }));
    }
    protected override void Dispose(bool disposing) {
        // The server stops before the base disposes the host and deletes ContentRoot, which holds
        // the data folder the server was started on.
        server.Dispose();
        base.Dispose(disposing);
    }
}

// The runtime connection strings provider is the one of the host started last: hosts of the program take turns.
[Collection("Dashboard")]
public class DashboardDataTests(DashboardDataAppFactory app) : IClassFixture<DashboardDataAppFactory> {
    /// <summary>
    /// Posts to a data action and parses the reply, failing the test on any non-success status.
    /// </summary>
    async Task<JsonNode> PostJson(string action, string request) {
        HttpResponseMessage response = await app.Post("/api/dashboards/data/" + action, request);
        response.EnsureSuccessStatusCode();
        return JsonNode.Parse(await response.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task ItemDataGroupsTheRowsByTheDimensionsAndSumsTheMeasures() {
        // The pie item returns one row per REGION, with AMOUNT summed over that region's orders.
        JsonNode data = await app.GetJson("/api/dashboards/data/DashboardItemGetAction?dashboardId=Sales&itemId=pieDashboardItem1");

        Assert.Equal("pieDashboardItem1", (string)data["itemId"]);
        Assert.Equal(new[] { "North 2000.50", "South 1450.00", "West 300.00" }, data["rows"].AsArray().Select(row => row["REGION"] + " " + row["AMOUNT"]));
    }

    [Fact]
    public async Task BatchItemDataAnswersEachItemOfTheDashboard() {
        JsonNode data = await PostJson("DashboardItemBatchGetAction", "{\"dashboardId\":\"Products\"}");

        // The batch reply is an array in the dashboard's item order, so data[1] is the chart,
        // grouped by CATEGORY.
        Assert.Equal(new[] { "cardDashboardItem1", "chartDashboardItem1" }, data.AsArray().Select(item => (string)item["itemId"]));
        Assert.Equal(new[] { "Bikes 19", "Parts 65" }, data[1]["rows"].AsArray().Select(row => row["CATEGORY"] + " " + row["UNITS"]));
    }

    [Fact]
    public async Task FieldListIsTheColumnsOfTheQuery() {
        JsonNode fields = await PostJson("FieldListAction", "{\"dashboardId\":\"Products\",\"dataSource\":\"sqlDataSource1\",\"dataMember\":\"Products\"}");

        Assert.Equal(new[] { "CATEGORY", "PRODUCT", "UNITS" }, fields.AsArray().Select(field => (string)field["name"]));
    }

    [Fact]
    public async Task DimensionValuesAndParameterValuesAreTheDistinctValuesOfAColumn() {
        // Each call answers every value of its column once: CUSTOMER for the dimension, and the
        // values of the Region parameter.
        JsonNode customers = await PostJson("DimensionUniqueValuesAction", "{\"dashboardId\":\"Sales\",\"dataSource\":\"sqlDataSource1\",\"dataMember\":\"Orders\",\"field\":\"CUSTOMER\"}");
        JsonNode regions = await app.GetJson("/api/dashboards/data/ParameterValuesAction?dashboardId=Sales&parameterName=Region");

        Assert.Equal(new[] { "Alpine Traders", "Borealis Ltd", "Coral Foods" }, customers.AsArray().Select(value => (string)value));
        Assert.Equal(new[] { "North", "South", "West" }, regions.AsArray().Select(value => (string)value));
    }

    [Fact]
    public async Task UnderlyingDataIsTheRowsOfTheItemsQuery() {
        JsonNode data = await PostJson("GetUnderlyingDataAction", "{\"dashboardId\":\"Sales\",\"itemId\":\"gridDashboardItem1\"}");

        Assert.Equal(new[] { "REGION", "CUSTOMER", "AMOUNT" }, data["columns"].AsArray().Select(column => (string)column));
        // Underlying rows are arrays in column order rather than objects, so [3] is the fourth row
        // and [0], [1] are its REGION and CUSTOMER.
        Assert.Equal(5, data["rows"].AsArray().Count);
        Assert.Equal("South", (string)data["rows"][3][0]);
        Assert.Equal("Coral Foods", (string)data["rows"][3][1]);
    }

    [Fact]
    public async Task AQueryIsRunAgainOnlyOnceTheDataSourcesAreMarkedForReload() {
        string cardData = "/api/dashboards/data/DashboardItemGetAction?dashboardId=Products&itemId=cardDashboardItem1";
        JsonNode before = await app.GetJson(cardData);
        // The write goes through a connection of its own, outside the program, so the program can
        // only see it by running its query again.
        using(DbConnection connection = U2Factory.Instance.CreateConnection()) {
            connection.ConnectionString = app.ConnectionString;
            connection.Open();
            using(DbCommand command = connection.CreateCommand()) {
                command.CommandText = "INSERT INTO PRODUCTS VALUES ('Parts', 'Pedal', 16)";
                command.ExecuteNonQuery();
            }
        }
        JsonNode kept = await app.GetJson(cardData);
        await PostJson("MarkDataSourcesForReloadAction", "{\"dashboardId\":\"Products\"}");
        JsonNode reloaded = await app.GetJson(cardData);

        // 84 is the card's UNITS total, matching the chart's 19 + 65. The inserted Pedal row adds
        // 16 and shows as 100 only after the reload mark; the read in between still gives 84.
        Assert.Equal(84m, (decimal)before["rows"][0]["UNITS"]);
        Assert.Equal(84m, (decimal)kept["rows"][0]["UNITS"]);
        Assert.Equal(100m, (decimal)reloaded["rows"][0]["UNITS"]);
    }

    [Fact]
    public async Task TheFilterStringNamesTheColumnAndQuotesTheValues() {
        JsonNode filter = await PostJson("DimensionFilterStringAction", "{\"dashboardId\":\"Sales\",\"dataSource\":\"sqlDataSource1\",\"dataMember\":\"Orders\",\"field\":\"customer\",\"values\":[\"Coral Foods\",\"O'Brien\"]}");

        // The lower-case field comes back as the column name CUSTOMER in brackets, and the
        // apostrophe in O'Brien is doubled inside the quoted list.
        Assert.Equal("[CUSTOMER] In ('Coral Foods', 'O''Brien')", (string)filter["filterString"]);
    }

    [Fact]
    public async Task TheDataSourceWizardListsTheTablesOfTheConnectionWithTheirColumns() {
        JsonNode tables = await PostJson("DataSourceWizardAction", "{\"connectionName\":\"SalesConnection\"}");

        Assert.Equal(new[] { "ORDERS", "PRODUCTS" }, tables.AsArray().Select(table => (string)table["name"]));
        Assert.Equal(new[] { "REGION", "CUSTOMER", "AMOUNT" }, tables[0]["columns"].AsArray().Select(column => (string)column["name"]));
        // AMOUNT, the third column of ORDERS, is reported with type DECIMAL.
        Assert.Equal("DECIMAL", (string)tables[0]["columns"][2]["type"]);
    }

    [Fact]
    public async Task AnUnknownFieldShapeFileOrConnectionIsRefused() {
        // Saves a dashboard in which map1 names an absent shapefile and map2 names none, so the
        // two map requests below have items to look up.
        string dashboard = "{\"Dashboard\":{\"Title\":{\"@Text\":\"NoMap\"},\"Items\":{\"ChoroplethMap\":[{\"@ComponentName\":\"map1\",\"CustomShapefile\":{\"@Url\":\"maps/none.shp\"}},{\"@ComponentName\":\"map2\"}]}}}";
        (await app.Post("/api/dashboards/dashboards", dashboard)).EnsureSuccessStatusCode();

        HttpResponseMessage field = await app.Post("/api/dashboards/data/DimensionFilterStringAction", "{\"dashboardId\":\"Sales\",\"dataSource\":\"sqlDataSource1\",\"dataMember\":\"Orders\",\"field\":\"PRICE\",\"values\":[1]}");
        HttpResponseMessage missingFile = await app.CreateClient().GetAsync("/api/dashboards/data/GetMapShapeFileAction?dashboardId=NoMap&itemId=map1");
        HttpResponseMessage noFile = await app.Post("/api/dashboards/data/GetMapShapeFileAction", "{\"dashboardId\":\"NoMap\",\"itemId\":\"map2\"}");
        HttpResponseMessage connection = await app.Post("/api/dashboards/data/DataSourceWizardAction", "{\"connectionName\":\"UnknownConnection\"}");

        // PRICE is not a column of the Orders query, so it gets 400; both map cases and the
        // unconfigured connection get 404.
        Assert.Equal(HttpStatusCode.BadRequest, field.StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, missingFile.StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, noFile.StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, connection.StatusCode);
    }

    [Fact]
    public async Task ADataSourceWhoseConnectionIsUnknownIsRefused() {
        // A dashboard whose only data source uses a connection name the program does not have.
        string dashboard = "{\"Dashboard\":{\"Title\":{\"@Text\":\"Nowhere\"},\"DataSources\":{\"SqlDataSource\":{\"@ComponentName\":\"sqlDataSource1\",\"Connection\":{\"@Name\":\"UnknownConnection\"},\"Query\":{\"@Name\":\"Orders\",\"Sql\":{\"#text\":\"SELECT REGION FROM ORDERS\"}}}},"
            + "\"Items\":{\"Grid\":{\"@ComponentName\":\"grid1\",\"@DataSource\":\"sqlDataSource1\",\"@DataMember\":\"Orders\"}}}}";
        (await app.Post("/api/dashboards/dashboards", dashboard)).EnsureSuccessStatusCode();

        HttpResponseMessage response = await app.CreateClient().GetAsync("/api/dashboards/data/DashboardItemGetAction?dashboardId=Nowhere&itemId=grid1");

        Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
        // The error body's Message names the unknown connection.
        Assert.Contains("UnknownConnection", (string)JsonNode.Parse(await response.Content.ReadAsStringAsync())["Message"]);
    }
}
