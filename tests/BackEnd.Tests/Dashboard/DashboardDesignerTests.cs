/*
 * Tests the dashboard designer's HTTP endpoints against the app hosted by the shared fixture. The
 * endpoints covered are data source and connection listing, font families, the palette and
 * coloring scheme taken from a dashboard's color scheme, map shape files read from disk, and
 * converting an item to another type. Each test sends requests through the fixture's GetJson and
 * Post helpers and checks the JSON that comes back. Some tests first save dashboards or write
 * files into the fixture's DashboardsFolder, so later reads see that state.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Xunit;

namespace BackEnd.Tests.Dashboard;

/// <summary>
/// Tests in the same xUnit collection, here "Dashboard", do not run in parallel with each other.
/// </summary>
[Collection("Dashboard")]
public class DashboardDesignerTests : IClassFixture<DashboardAppFactory> {
    /// <summary>
    /// Fixture that hosts the app and owns the dashboards folder the tests read and write.
    /// </summary>
    readonly DashboardAppFactory app;

    public DashboardDesignerTests(DashboardAppFactory app) {
        this.app = app;
    }

    [Fact]
    public async Task ListsTheDataSourcesOfTheDashboards() {
        JsonNode dataSources = await app.GetJson("/api/dashboards/datasources");

        // Single throws if no source or more than one source is named "Sales Data", so this also
        // checks that the name appears once.
        var sales = dataSources.AsArray().Single(d => (string)d["name"] == "Sales Data");
        Assert.Equal("SqlDataSource", (string)sales["type"]);
        Assert.Equal("SalesConnection", (string)sales["connectionName"]);
        Assert.Contains(dataSources.AsArray(), d => (string)d["name"] == "Product Data");
    }

    [Fact]
    public async Task ListsOnlyTheConnectionsThatAppsettingsResolves() {
        // Saves a dashboard whose data source names UnknownConnection, so the listing below is
        // checked while a stored dashboard refers to that name.
        string unknownConnection = "{\"Dashboard\":{\"Title\":{\"@Text\":\"Elsewhere\"},\"DataSources\":{\"SqlDataSource\":{\"@Name\":\"Other\",\"Connection\":{\"@Name\":\"UnknownConnection\"}}}}}";
        (await app.Post("/api/dashboards/dashboards", unknownConnection)).EnsureSuccessStatusCode();

        JsonNode connections = await app.GetJson("/api/dashboards/data/GetConnectionStringsAction");

        // Exact sequence equality: one entry, so the saved UnknownConnection must not be listed.
        Assert.Equal(new[] { "SalesConnection" }, connections.AsArray().Select(c => (string)c["name"]));
    }

    [Fact]
    public async Task ListsTheInstalledFontFamilies() {
        JsonNode fonts = await app.GetJson("/api/dashboards/data/GetAvailableFontFamiliesAction");

        // The font list is a plain JSON array of family names, and DejaVu Sans must be among them.
        Assert.Contains("DejaVu Sans", fonts.AsArray().Select(f => (string)f));
    }

    [Fact]
    public async Task ThePaletteIsTheColorSchemeColors() {
        JsonNode dashboard = await app.GetJson("/api/dashboards/dashboards/Sales");

        // The palette action takes the whole dashboard JSON, as loaded, as its request body.
        HttpResponseMessage response = await app.Post("/api/dashboards/data/GetDashboardPaletteAction", dashboard.ToJsonString());

        // The raw response text is compared, so exactly two colors must come back, in scheme order
        // and with no extra whitespace.
        Assert.Equal("[\"#008000\",\"#CC9900\"]", await response.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task TheColoringSchemeIsTheColorSchemeEntries() {
        JsonNode dashboard = await app.GetJson("/api/dashboards/dashboards/Sales");

        HttpResponseMessage response = await app.Post("/api/dashboards/data/GetColoringSchemeAction", dashboard.ToJsonString());

        JsonArray entries = JsonNode.Parse(await response.Content.ReadAsStringAsync()).AsArray();
        // Each entry's first dimension key value is joined to its color, so "North" and "#008000"
        // give "North #008000", and the order must match the scheme.
        Assert.Equal(new[] { "North #008000", "South #CC9900" }, entries.Select(entry => entry["dimensionKeys"][0]["value"] + " " + entry["color"]));
        // The first entry also carries its data source component name, its data member and the
        // column its dimension key belongs to.
        Assert.Equal("sqlDataSource1 Orders REGION", entries[0]["dataSource"] + " " + entries[0]["dataMember"] + " " + entries[0]["dimensionKeys"][0]["dataMember"]);
    }

    [Fact]
    public async Task TheMapShapeFileIsTheFileThatTheItemNames() {
        byte[] shp = { 0, 0, 39, 10, 1 }, dbf = { 3, 126, 0 };
        // CreateDirectory does nothing if the folder already exists.
        Directory.CreateDirectory(Path.Combine(app.DashboardsFolder, "maps"));
        File.WriteAllBytes(Path.Combine(app.DashboardsFolder, "maps", "regions.shp"), shp);
        File.WriteAllBytes(Path.Combine(app.DashboardsFolder, "maps", "regions.dbf"), dbf);
        // The shapefile Url is relative, and the action resolves it against the dashboards folder
        // the files were written to; only the .shp is named, and the .dbf is expected beside it.
        string dashboard = "{\"Dashboard\":{\"Title\":{\"@Text\":\"Regions\"},\"Items\":{\"ChoroplethMap\":{\"@ComponentName\":\"map1\",\"CustomShapefile\":{\"@Url\":\"maps/regions.shp\"}}}}}";
        (await app.Post("/api/dashboards/dashboards", dashboard)).EnsureSuccessStatusCode();

        // "Regions" is the id the store derives from the title, and map1 is the item's
        // ComponentName.
        JsonNode shapes = await app.GetJson("/api/dashboards/data/GetMapShapeFileAction?dashboardId=Regions&itemId=map1");

        // Each file comes back as base64, so the expected values are the same byte arrays encoded
        // the same way.
        Assert.Equal(Convert.ToBase64String(shp), (string)shapes["shp"]);
        Assert.Equal(Convert.ToBase64String(dbf), (string)shapes["dbf"]);
    }

    [Fact]
    public async Task ConvertsAnItemKeepingItsDataItems() {
        JsonNode dashboard = await app.GetJson("/api/dashboards/dashboards/Sales");
        // The grid is wrapped under its element name, and itemType names the target type;
        // DeepClone is needed because a JsonNode can belong to only one parent.
        var request = new JsonObject { ["item"] = new JsonObject { ["Grid"] = dashboard["Dashboard"]["Items"]["Grid"].DeepClone() }, ["itemType"] = "Chart" };

        HttpResponseMessage response = await app.Post("/api/dashboards/data/ConvertItemAction", request.ToJsonString());
        // A request without itemType must be refused with 400.
        HttpResponseMessage noType = await app.Post("/api/dashboards/data/ConvertItemAction", "{\"item\":{\"Grid\":{}}}");

        JsonNode chart = JsonNode.Parse(await response.Content.ReadAsStringAsync())["Chart"];
        Assert.Equal("gridDashboardItem1", (string)chart["@ComponentName"]);
        // The chart keeps the grid's component name and its CUSTOMER dimension, while the data
        // items it does not place move to HiddenDimensions and HiddenMeasures with their
        // DefaultIds.
        Assert.Equal("CUSTOMER", (string)chart["DataItems"]["Dimension"]["@DataMember"]);
        Assert.Equal("DataItem0", (string)chart["HiddenDimensions"]["Dimension"]["@DefaultId"]);
        Assert.Equal("DataItem1", (string)chart["HiddenMeasures"]["Measure"]["@DefaultId"]);
        // The grid-only GridColumns element is dropped in the conversion.
        Assert.Null(chart["GridColumns"]);
        Assert.Equal(HttpStatusCode.BadRequest, noType.StatusCode);
    }
}
