/*
 * Starts an ASP.NET Core host for the dashboard app. It registers the U2 ADO.NET provider factory,
 * MVC controllers with views, a localization provider, and a singleton DashboardConfigurator that
 * stores dashboards as files under App_Data/Dashboards in the content root. It then maps the
 * dashboard API under api/dashboards to DefaultDashboard, adds the default MVC route, and runs.
 */
using System.Data.Common;
using System.IO;
using DevExpress.DashboardAspNetCore;
using DevExpress.DashboardAspNetCore.Native;
using DevExpress.DashboardWeb;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

DbProviderFactories.RegisterFactory("U2.Data.Client", U2.Data.Client.U2Factory.Instance);
var builder = WebApplication.CreateBuilder(args);
builder.Services.AddControllersWithViews();
builder.Services.AddSingleton<IDashboardLocalizationProvider, DashboardLocalizationProvider>();
builder.Services.AddSingleton(serviceProvider => {
    var configurator = new DashboardConfigurator();
    configurator.SetDashboardStorage(new DashboardFileStorage(Path.Combine(builder.Environment.ContentRootPath, "App_Data", "Dashboards")));
    return configurator;
});
var dashboardConfigurator = new AspNetCoreDashboardConfigurator();
dashboardConfigurator.Register(builder.Services);

var app = builder.Build();
dashboardConfigurator.Configure(app);
app.MapDashboardRoute("api/dashboards", "DefaultDashboard");
app.MapDefaultControllerRoute();
app.Run();
