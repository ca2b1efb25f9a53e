/*
 * Registers the dashboard's client scripts through AspNetCoreResourcesRegistrator for the given
 * HttpUtils.
 */
using DevExpress.AspNetCore.Internal;
using DevExpress.DashboardWeb.Native;
using DevExpress.Web.Internal;
namespace DevExpress.DashboardAspNetCore.Native {
    public class DashboardScriptResourceRegistrator : IScriptRegistrator {
        public void RegisterScripts(HttpUtils httpUtils) {
            AspNetCoreResourcesRegistrator resourceRegistrator = new AspNetCoreResourcesRegistrator(httpUtils);
            resourceRegistrator.RegisterScripts(null, false);
        }
    }
}
