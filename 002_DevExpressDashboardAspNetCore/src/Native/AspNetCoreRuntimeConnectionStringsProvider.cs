/*
 * Resolves dashboard connection strings at run time from ASP.NET Core configuration, looking up
 * the ConnectionStrings section entry with the name the dashboard asks for.
 */
using DevExpress.Data.Entity;
using DevExpress.DashboardCommon.Native;
using Microsoft.Extensions.Configuration;
namespace DevExpress.DashboardAspNetCore.Native {
    public class AspNetCoreRuntimeConnectionStringsProvider : IDashboardRuntimeConnectionStringsProvider {
        IConfiguration rootConfiguration;
        public AspNetCoreRuntimeConnectionStringsProvider(IConfiguration rootConfiguration) {
            this.rootConfiguration = rootConfiguration;
        }
        public IConnectionStringInfo GetConnectionStringInfo(string connectionStringName) {
            if(rootConfiguration == null) return null;
            string connectionString = rootConfiguration.GetConnectionString(connectionStringName);
            // A missing or empty entry yields null rather than an info object, and the provider
            // name is always left empty.
            return string.IsNullOrEmpty(connectionString) ?
                null : new ConnectionStringInfo() { Name = connectionStringName, RunTimeConnectionString = connectionString, ProviderName = string.Empty }
            ;
        }
    }
}
