/*
 * Hooks dashboard support into ASP.NET Core startup in two phases. Register runs against the
 * service collection, and Configure runs against the built application pipeline. Configure
 * supplies runtime connection strings from IConfiguration and may add a font middleware. Register
 * records the controller type with the license checker and makes an IHttpContextAccessor
 * available.
 */
using DevExpress.AspNetCore.Internal;
using DevExpress.DashboardCommon.Native;
using DevExpress.DashboardWeb.Native;
using DevExpress.Web.Internal;
using DevExpress.Web.Resources;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace DevExpress.DashboardAspNetCore.Native {
    public class AspNetCoreDashboardConfigurator : IApplicationConfigurator, IServiceRegistrator {
        public void Configure(IApplicationBuilder applicationBuilder) {
            var configuration = applicationBuilder.ApplicationServices.GetService(typeof(IConfiguration)) as IConfiguration;
            // When no IConfiguration is registered, the `as` cast yields null and no additional
            // connection string provider is installed.
            if (configuration != null) {
                AspNetCoreRuntimeConnectionStringsProvider provider = new AspNetCoreRuntimeConnectionStringsProvider(configuration);
                DashboardRuntimeConnectionStringsProvider.InitializeAdditionalConnectionStringProvider(provider);
            }
            // The middleware is added only when this static flag on the middleware type is set.
            if (DevExtremeFontProviderMiddleware.UseDevExtremeFontProviderMiddleware) {
                applicationBuilder.UseMiddleware<DevExtremeFontProviderMiddleware>();
            }
        }
        public void Register(IServiceCollection services) {
            DashboardLicenseChecker.RegisterType(typeof(DashboardController));
            // TryAddSingleton leaves an existing IHttpContextAccessor registration untouched, so
            // repeated calls or a prior AddHttpContextAccessor add no duplicate.
            services.TryAddSingleton<IHttpContextAccessor, HttpContextAccessor>();
        }
    }
}
