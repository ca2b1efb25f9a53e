/*
 * Tests the dashboard storage endpoints through the fixture app: listing ids with titles, loading
 * a dashboard as JSON, creating new dashboard files, saving over an existing one, and the error
 * answer for an unknown id. Written files are read back from the fixture's DashboardsFolder with
 * XDocument to check what was stored. The error test also builds a second host in the Production
 * environment with WithWebHostBuilder to compare the two answers.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Hosting;
using Xunit;

namespace BackEnd.Tests.Dashboard;

[Collection("Dashboard")]
public class DashboardStorageTests : IClassFixture<DashboardAppFactory> {
    readonly DashboardAppFactory app;

    public DashboardStorageTests(DashboardAppFactory app) {
        this.app = app;
    }

    [Fact]
    public async Task ListsTheDashboardsWithTheirTitles() {
        JsonNode dashboards = await app.GetJson("/api/dashboards/dashboards");

        // ToDictionary throws on a repeated key, so the listed ids must be unique.
        var names = dashboards.AsArray().ToDictionary(d => (string)d["id"], d => (string)d["name"]);
        Assert.Equal("Sales Overview", names["Sales"]);
        Assert.Equal("Products", names["Products"]);
    }

    [Fact]
    public async Task LoadsADashboardAsJson() {
        JsonNode dashboard = await app.GetJson("/api/dashboards/dashboards/Products");

        Assert.Equal("Products", (string)dashboard["Dashboard"]["Title"]["@Text"]);
        Assert.Equal("Units by Category", (string)dashboard["Dashboard"]["Items"]["Chart"]["@Name"]);
    }

    [Fact]
    public async Task CreatesADashboardFileUnderANewIdEachTime() {
        // A minimal dashboard, titled "New Board" and with no items, posted twice unchanged.
        string json = "{\"Dashboard\":{\"Title\":{\"@Text\":\"New Board\"},\"Items\":{}}}";

        JsonNode first = JsonNode.Parse(await (await app.Post("/api/dashboards/dashboards", json)).Content.ReadAsStringAsync());
        JsonNode second = JsonNode.Parse(await (await app.Post("/api/dashboards/dashboards", json)).Content.ReadAsStringAsync());

        // The id is the title with its space removed, and the second create with the same title
        // gets the suffix 1 instead of overwriting, so "NewBoard" then "NewBoard1".
        Assert.Equal("NewBoard", (string)first["id"]);
        Assert.Equal("NewBoard1", (string)second["id"]);
        // The file is named id plus ".xml", and the JSON "@Text" key becomes the XML Text
        // attribute.
        Assert.Equal("New Board", (string)XDocument.Load(Path.Combine(app.DashboardsFolder, "NewBoard1.xml")).Root.Element("Title").Attribute("Text"));
    }

    [Fact]
    public async Task SavesADashboardToItsFile() {
        JsonNode dashboard = await app.GetJson("/api/dashboards/dashboards/Sales");
        // Only the title is changed in the loaded JSON; everything else goes back as loaded.
        dashboard["Dashboard"]["Title"]["@Text"] = "Sales This Year";

        // Saving posts to the dashboard's own id route rather than the create route.
        HttpResponseMessage response = await app.Post("/api/dashboards/dashboards/Sales", dashboard.ToJsonString());

        response.EnsureSuccessStatusCode();
        XDocument saved = XDocument.Load(Path.Combine(app.DashboardsFolder, "Sales.xml"));
        Assert.Equal("Sales This Year", (string)saved.Root.Element("Title").Attribute("Text"));
        // Both items survive the JSON to XML round trip.
        Assert.Equal(2, saved.Root.Element("Items").Elements().Count());
    }

    [Fact]
    public async Task AnErrorAnswersItsMessageAndStatusOnlyInDevelopment() {
        HttpResponseMessage response = await app.CreateClient().GetAsync("/api/dashboards/dashboards/Missing");
        // WithWebHostBuilder builds a separate host that differs only in its environment.
        HttpResponseMessage production = await app.WithWebHostBuilder(builder => builder.UseEnvironment("Production")).CreateClient().GetAsync("/api/dashboards/dashboards/Missing");

        // Both environments answer 404 with JSON, but only Development exposes the message naming
        // the missing id, while Production sends a generic one.
        Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
        Assert.Equal("application/json", response.Content.Headers.ContentType.MediaType);
        Assert.Contains("'Missing' is not found", (string)JsonNode.Parse(await response.Content.ReadAsStringAsync())["Message"]);
        Assert.Equal(HttpStatusCode.NotFound, production.StatusCode);
        Assert.Equal("An unknown error has occurred.", (string)JsonNode.Parse(await production.Content.ReadAsStringAsync())["Message"]);
    }
}
