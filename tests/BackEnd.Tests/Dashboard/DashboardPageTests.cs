/*
 * Checks the page that hosts the dashboard control and the parts it relies on: the rendered script
 * and options, builder error output, culture-dependent localization messages, and the XML/JSON
 * conversion of dashboard files. The page test fetches "/" from the fixture app. The builder test
 * renders without a request pipeline by handing the builder an IHtmlHelper made with
 * DispatchProxy, whose only working member is ViewContext. The localization test switches
 * CurrentUICulture and restores it in finally. The converter test round-trips one document with an
 * ephemeral data protection provider.
 */
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using System.Xml.Linq;
using DevExpress.AspNetCore;
using DevExpress.AspNetCore.Controls;
using DevExpress.DashboardAspNetCore;
using DevExpress.DashboardWeb;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace BackEnd.Tests.Dashboard;

[Collection("Dashboard")]
public class DashboardPageTests : IClassFixture<DashboardAppFactory> {
    readonly DashboardAppFactory app;

    public DashboardPageTests(DashboardAppFactory app) {
        this.app = app;
    }

    [Fact]
    public async Task ThePageCreatesTheDashboardWithItsEndpointsLocalizationAndResources() {
        string page = await app.CreateClient().GetStringAsync("/");

        // The control is created on this element id, with a fixed inline size.
        Assert.Contains("<div id=\"dashboardControl\" style=\"width:100%;height:700px\"></div>", page);
        Assert.Contains("new DevExpress.Dashboard.DashboardControl(document.getElementById(\"dashboardControl\")", page);
        // Both dashboard URLs in the serialized options point to the same storage route.
        Assert.Contains("\"dashboardUrls\":{\"getDashboardsAction\":\"/api/dashboards/dashboards\",\"dashboardAction\":\"/api/dashboards/dashboards\"}", page);
        Assert.Contains("\"getConnectionStringsAction\":\"/api/dashboards/data/GetConnectionStringsAction\"", page);
        // Localization messages are embedded in the page itself, including the data access UI
        // strings, not only the dashboard strings.
        Assert.Contains("setLocalizationMessages({", page);
        Assert.Contains("\"DataAccessUIStringId.ConnectionString\":", page);
        Assert.Contains("dx-dashboard.light.min.css\" />", page);
        Assert.Contains("dx-dashboard.min.js\"></script>", page);
    }

    [Fact]
    public void ABuilderWithoutNameOrControllerNameRendersItsError() {
        // The first builder has a controller name but no element name, and the second has the
        // reverse; each should print its own console.error instead of creating a control.
        string noName = Render(factory => factory.Dashboard().ControllerName("DefaultDashboard"));
        string noControllerName = Render(factory => factory.Dashboard("dashboardControl"));

        Assert.Contains("console.error(\"The 'Name' property should be specified\");", noName);
        Assert.Contains("console.error(\"Assign the 'DashboardController' descendant name", noControllerName);
        Assert.Contains("Internal error.", noControllerName);
        // Neither output may contain the control constructor call.
        Assert.DoesNotContain("DashboardControl(", noName + noControllerName);
    }

    [Fact]
    public async Task LocalizationMessagesFollowTheUICulture() {
        var provider = app.Services.GetRequiredService<IDashboardLocalizationProvider>();
        // Saved so finally can restore it, because leaving the culture changed would affect later
        // code on the same thread.
        CultureInfo culture = CultureInfo.CurrentUICulture;
        try {
            CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("de-DE");
            // The provider is asked twice under different cultures, and the assertions require
            // each call to follow the culture current at that call.
            var german = await provider.GetLocalizationMessagesAsync();
            CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
            var english = await provider.GetLocalizationMessagesAsync();

            Assert.Equal("Speichern", german["DashboardWebStringId.Save"]);
            Assert.Equal("Verbindungszeichenfolge", german["DataAccessUIStringId.ConnectionString"]);
            Assert.Equal("Save", english["DashboardWebStringId.Save"]);
        } finally {
            CultureInfo.CurrentUICulture = culture;
        }
    }

    [Fact]
    public void XmlAndJsonRoundTripWithConnectionStringsProtected() {
        var dashboard = XDocument.Parse("<Dashboard><Title Text=\"T\" /><DataSources><SqlDataSource Name=\"S\"><Connection Name=\"C\" ConnectionString=\"Password=secret\" />"
            + "<Query><Sql>SELECT 1</Sql></Query></SqlDataSource></DataSources><Items><Grid ComponentName=\"g1\" /><Pie ComponentName=\"p1\" /><Grid ComponentName=\"g2\" /></Items></Dashboard>");
        // Ephemeral keys exist only in this provider instance, so the same instance must be passed
        // to both conversions for the connection string to be restored.
        var protection = new EphemeralDataProtectionProvider();

        string json = DashboardJsonConverter.XmlToJson(dashboard, protection);
        XDocument back = DashboardJsonConverter.JsonToXml(json, protection);

        // The connection string is protected in the JSON, so its password text does not appear.
        Assert.DoesNotContain("secret", json);
        // Same-named siblings become one JSON array in document order, with the Pie between them
        // kept under its own key.
        Assert.Contains("\"Grid\":[{\"@ComponentName\":\"g1\"},{\"@ComponentName\":\"g2\"}]", json);
        Assert.Equal("Password=secret", (string)back.Root.Element("DataSources").Element("SqlDataSource").Element("Connection").Attribute("ConnectionString"));
        Assert.Equal("SELECT 1", back.Root.Element("DataSources").Element("SqlDataSource").Element("Query").Element("Sql").Value);
        // Back in XML the items come out grouped by name, g1, g2 then p1, so the original
        // interleaving with the Pie is not kept.
        Assert.Equal(new[] { "g1", "g2", "p1" }, back.Root.Element("Items").Elements().Select(e => (string)e.Attribute("ComponentName")));
    }

    /// <summary>
    /// Renders a builder outside a request: build gets the BuilderFactory from html.DevExpress(),
    /// and the result is written as IHtmlContent with the default HTML encoder.
    /// </summary>
    static string Render(System.Func<BuilderFactory, DashboardBuilder> build) {
        // The proxy object is an instance of a generated subclass of HtmlHelperProxy, which is why
        // the cast on the next line works.
        IHtmlHelper html = DispatchProxy.Create<IHtmlHelper, HtmlHelperProxy>();
        ((HtmlHelperProxy)(object)html).ViewContext = new ViewContext { HttpContext = new DefaultHttpContext() };
        using var writer = new StringWriter();
        ((IHtmlContent)build(html.DevExpress())).WriteTo(writer, HtmlEncoder.Default);
        return writer.ToString();
    }

    public class HtmlHelperProxy : DispatchProxy {
        public ViewContext ViewContext { get; set; }

        protected override object Invoke(MethodInfo targetMethod, object[] args) {
            return targetMethod.Name == "get_ViewContext" ? ViewContext : throw new System.NotSupportedException(targetMethod.Name);
        }
    }
}
