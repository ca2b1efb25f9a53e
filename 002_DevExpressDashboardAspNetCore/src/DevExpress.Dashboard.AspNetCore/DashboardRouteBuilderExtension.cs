/*
 * Adds the dashboard back end's routes to an endpoint builder. The overload without a controller
 * name is obsolete and always throws. The other overload maps four conventional routes under one
 * prefix to the named controller's dashboard storage, data source and data actions.
 */
using System;
using DevExpress.DashboardWeb.Native;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Routing;

namespace DevExpress.DashboardAspNetCore {
    public static class DashboardRouteBuilderExtension {
        [Obsolete(DefaultDasbhoardControllerNotSupportedException.ObsoleteMessage)]
        public static void MapDashboardRoute(this IEndpointRouteBuilder endpoints, string prefix) {
            throw new DefaultDasbhoardControllerNotSupportedException();
        }
        public static void MapDashboardRoute(this IEndpointRouteBuilder endpoints, string prefix, string controllerName) {
            // Trimming slashes makes "/api/dashboards/" and "api/dashboards" give the same
            // patterns, for example api/dashboards/dashboards/{dashboardId?}.
            prefix = prefix.Trim('/');
            // Route names come from RestrictedDashboardController's constants, so links the base
            // controller generates by name resolve to these routes.
            endpoints.MapControllerRoute(RestrictedDashboardController.DashboardStorageRouteName, prefix + "/dashboards",
                new { controller = controllerName, action = "GetDashboardsAction" });
            endpoints.MapControllerRoute(RestrictedDashboardController.DashboardStorageInstanceRouteName, prefix + "/dashboards/{dashboardId?}",
                new { controller = controllerName, action = "DashboardAction" });
            endpoints.MapControllerRoute(RestrictedDashboardController.DataSourceStorageRouteName, prefix + "/datasources",
                new { controller = controllerName, action = "GetDataSourcesAction" });
            // Here the action name is taken from the last URL segment instead of being fixed.
            endpoints.MapControllerRoute(RestrictedDashboardController.DataServerRouteName, prefix + "/data/{action}",
                new { controller = controllerName });
        }
    }
}
