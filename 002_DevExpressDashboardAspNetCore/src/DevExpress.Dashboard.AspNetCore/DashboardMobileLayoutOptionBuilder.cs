/*
 * Keeps a mobile-layout options object handed in by internal code; no public member reads or
 * changes it.
 */
using DevExpress.DashboardWeb.Native;

namespace DevExpress.DashboardAspNetCore {
    public class DashboardMobileLayoutOptionBuilder {
        MobileLayoutExtensionOptionsDTO mobileLayoutOptions;
        internal DashboardMobileLayoutOptionBuilder(MobileLayoutExtensionOptionsDTO dashboardMobileLayoutOptions) {
            this.mobileLayoutOptions = dashboardMobileLayoutOptions;
        }
    }
}
