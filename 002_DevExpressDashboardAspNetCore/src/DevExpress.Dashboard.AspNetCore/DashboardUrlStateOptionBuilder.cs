/*
 * Sets the two URL state flags in the DTO shared with DashboardBuilder. When a flag is true,
 * InitializeUrlState copies the non-empty dashboardId or dashboardState query value into the
 * initial options at render. A flag left null or set to false means the query string is ignored.
 */
using DevExpress.DashboardWeb.Native;

namespace DevExpress.DashboardAspNetCore {
    public class DashboardUrlStateOptionBuilder {
        UrlStateExtensionOptionsDTO urlStateOptions;
        internal DashboardUrlStateOptionBuilder(UrlStateExtensionOptionsDTO dashboardUrlStateOptions) {
            this.urlStateOptions = dashboardUrlStateOptions;
        }
        public DashboardUrlStateOptionBuilder IncludeDashboardIdToUrl(bool includeDashboardIdToUrl) {
            urlStateOptions.IncludeDashboardIdToUrl = includeDashboardIdToUrl;
            return this;
        }
        public DashboardUrlStateOptionBuilder IncludeDashboardStateToUrl(bool includeDashboardStateToUrl) {
            urlStateOptions.IncludeDashboardStateToUrl = includeDashboardStateToUrl;
            return this;
        }
    }
}
