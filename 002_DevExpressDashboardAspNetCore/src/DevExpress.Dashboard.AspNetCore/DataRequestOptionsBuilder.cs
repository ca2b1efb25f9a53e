/*
 * Keeps the dashboard control's options object handed in by internal code; no public member reads
 * or changes it.
 */
using DevExpress.DashboardWeb.Native;

namespace DevExpress.DashboardAspNetCore {
    public class DataRequestOptionsBuilder {
        DashboardControlOptionsDTO dashboardControlOptions;
        internal DataRequestOptionsBuilder(DashboardControlOptionsDTO dashboardControlOptions) {
            this.dashboardControlOptions = dashboardControlOptions;
        }
    }
}
