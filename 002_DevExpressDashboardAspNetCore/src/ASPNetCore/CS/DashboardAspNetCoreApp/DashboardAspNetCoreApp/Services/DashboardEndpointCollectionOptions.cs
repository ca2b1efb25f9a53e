/*
 * Builds the endpoint URL sets that a dashboard control rendered in an MVC view sends to the
 * client. PrepareOptions fills the four URL properties with containers that receive GetUrl as a
 * callback. GetUrl resolves an action name to a route URL for the stored controller name through
 * the request's IUrlHelperFactory. ClientToServerApiMap pairs each camel-case client name with the
 * property holding its value. SetControllerName can replace the controller name after
 * construction, and GetUrl reads the field on each call rather than capturing it.
 */
using System.Collections.Generic;
using DevExpress.DashboardWeb.Native;
using DevExpress.Web.Internal;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.Routing;
using Microsoft.Extensions.DependencyInjection;

namespace DevExpress.DashboardAspNetCore.Native {
    public class DashboardEndpointCollectionOptions : DashboardSerializableOptionsBase {
        private readonly ViewContext viewContext;
        IJSONCustomObject dashboardUrls;
        IJSONCustomObject dataServiceUrls;
        IJSONCustomObject dataSourceUrls;
        IJSONCustomObject dataSourceWizardUrls;

        public IJSONCustomObject DashboardUrls {
            get { return dashboardUrls; }
            set { dashboardUrls = value; }
        }
        public IJSONCustomObject DataServiceUrls {
            get { return dataServiceUrls; }
            set { dataServiceUrls = value; }
        }
        public IJSONCustomObject DataSourceUrls {
            get { return dataSourceUrls; }
            set { dataSourceUrls = value; }
        }
        public IJSONCustomObject DataSourceWizardUrls {
            get { return dataSourceWizardUrls; }
            set { dataSourceWizardUrls = value; }
        }

        public DashboardEndpointCollectionOptions(ViewContext viewContext, string controllerName) {
            this.viewContext = viewContext;
            this.controllerName = controllerName;
        }
        /// <summary>
        /// For example, controllerName "DefaultDashboard" and action "GetDashboards" produce the
        /// route URL of that action. The result is null when there are no request services or
        /// RouteUrl finds no matching route.
        /// </summary>
        string GetUrl(string actionName) {
            var urlHelper = GetUrlHelper();
            return urlHelper?.RouteUrl(new { controller = controllerName, action = actionName });
        }

        IUrlHelper GetUrlHelper() {
            // Without RequestServices there is no factory to resolve, so this returns null and
            // GetUrl yields null instead of throwing.
            if(viewContext.HttpContext.RequestServices == null) 
                return null;
            // GetRequiredService throws InvalidOperationException if no IUrlHelperFactory is
            // registered.
            var factory = viewContext.HttpContext.RequestServices.GetRequiredService<IUrlHelperFactory>();
            var urlHelper = factory.GetUrlHelper(viewContext);
            return urlHelper;
        }
        string controllerName;
        internal void SetControllerName(string controllerName) {
            this.controllerName = controllerName;
        }
        protected override void PrepareOptions() {
            // Each call replaces all four properties with new adapters bound to this instance's
            // GetUrl.
            DashboardUrls = new UrlContainerAdapter(new DashboardUrls(GetUrl));
            DataServiceUrls = new UrlContainerAdapter(new DataServiceUrls(GetUrl));
            DataSourceUrls = new UrlContainerAdapter(new DataSourcesUrls(GetUrl));
            DataSourceWizardUrls = new UrlContainerAdapter(new DataSourceWizardUrls(GetUrl));
        }
        /// <summary>
        /// A new dictionary is built on every access, so callers cannot alter a shared map.
        /// </summary>
        protected override Dictionary<string, string> ClientToServerApiMap {
            get {
                return new Dictionary<string, string>() { 
                    { "dashboardUrls", "DashboardUrls" },
                    { "dataServiceUrls", "DataServiceUrls" },
                    { "dataSourceUrls", "DataSourceUrls" },
                    { "dataSourceWizardUrls", "DataSourceWizardUrls" }
                };
            }
        }
    }
}
