/*
 * Gives each test its own copy of the program's configuration and dashboards, plus helpers to call
 * its API. The constructor copies the files before any host is built, ConfigureWebHost points the
 * host at that copy, and Dispose removes it.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;

namespace BackEnd.Tests.Dashboard;

// Hosts the program as Program.cs starts it, with its content root (appsettings.json and App_Data/Dashboards) copied to a
// temporary folder, so that creating and saving dashboards leaves the repository's sample dashboards alone.
public class DashboardAppFactory : WebApplicationFactory<Program> {
    /// <summary>
    /// A fresh Guid in the 32-digit N form makes each factory's folder new, so the copies below
    /// never meet an existing file.
    /// </summary>
    public string ContentRoot { get; } = Path.Combine(Path.GetTempPath(), "dashboard-tests-" + Guid.NewGuid().ToString("N"));
    public string DashboardsFolder => Path.Combine(ContentRoot, "App_Data", "Dashboards");

    // The program's project folder, which holds its content root.
    public static string SourceFolder { get; } = Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "..", "002_DevExpressDashboardAspNetCore", "src", "ASPNetCore", "CS", "DashboardAspNetCoreApp", "DashboardAspNetCoreApp");

    public DashboardAppFactory() {
        // Only the top-level files of Dashboards are copied; File.Copy without overwrite would
        // throw on a file that is already there.
        string source = SourceFolder;
        Directory.CreateDirectory(DashboardsFolder);
        File.Copy(Path.Combine(source, "appsettings.json"), Path.Combine(ContentRoot, "appsettings.json"));
        foreach(string file in Directory.GetFiles(Path.Combine(source, "App_Data", "Dashboards")))
            File.Copy(file, Path.Combine(DashboardsFolder, Path.GetFileName(file)));
    }
    protected override void ConfigureWebHost(IWebHostBuilder builder) {
        builder.UseContentRoot(ContentRoot);
    }
    public async Task<JsonNode> GetJson(string url) {
        // EnsureSuccessStatusCode throws on any non-success status, so a test fails here before
        // anything is parsed.
        HttpResponseMessage response = await CreateClient().GetAsync(url);
        response.EnsureSuccessStatusCode();
        return JsonNode.Parse(await response.Content.ReadAsStringAsync());
    }
    public Task<HttpResponseMessage> Post(string url, string json) {
        return CreateClient().PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json"));
    }
    protected override void Dispose(bool disposing) {
        // The copy is deleted only after the base has disposed the host; the Exists check lets a
        // repeated Dispose pass.
        base.Dispose(disposing);
        if(Directory.Exists(ContentRoot))
            Directory.Delete(ContentRoot, true);
    }
}
