/*
 * Fluent builder over an options object handed in by internal code; Uri writes the endpoint into
 * that shared object and returns the builder, so calls chain.
 */
using DevExpress.DashboardWeb.Native;

namespace DevExpress.DashboardAspNetCore {
    public class DashboardBackendOptionsBuilder {
        DashboardControlOptionsDTO dashboardControlOptions;
        internal DashboardBackendOptionsBuilder(DashboardControlOptionsDTO dashboardControlOptions) {
            this.dashboardControlOptions = dashboardControlOptions;
        }
        public DashboardBackendOptionsBuilder Uri(string uri) {
            dashboardControlOptions.Endpoint = uri;
            return this;
        }
    }
}
