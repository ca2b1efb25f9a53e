/*
 * Builds the converter that protects dashboard data-source data with ASP.NET Core Data Protection,
 * under a fixed purpose string that keeps its protector apart from others made by the same
 * provider.
 */
using Microsoft.AspNetCore.DataProtection;
using Microsoft.Extensions.DependencyInjection;
using DevExpress.Web.Internal;
namespace DevExpress.DashboardAspNetCore.Native {
    static class AspNetCoreSecureDataConverterFactory {
        const string DataProtectorPurpose = "DevExpress.Dashboard.DataSourceProtector";
        public static AspNetCoreSecureDataConverter Create(IDataProtectionProvider provider) {
            // With no provider given, a private service collection with default Data Protection
            // settings is built and its provider resolved.
            if (provider == null) {
                IServiceCollection services = new ServiceCollection();
                services.AddDataProtection();
                provider = services.BuildServiceProvider().GetService<IDataProtectionProvider>();
            }
            return new AspNetCoreSecureDataConverter(provider, DataProtectorPurpose);
        }
    }
}
