/*
 * Concrete dashboard controller, routed as DefaultDashboard, that only forwards the configurator
 * and optional data-protection provider to the DashboardController base.
 */
using DevExpress.DashboardAspNetCore;
using DevExpress.DashboardWeb;
using Microsoft.AspNetCore.DataProtection;

namespace DashboardAspNetCoreApp.Controllers {
    public class DefaultDashboardController : DashboardController {
        public DefaultDashboardController(DashboardConfigurator configurator, IDataProtectionProvider dataProtectionProvider = null)
            : base(configurator, dataProtectionProvider) {
        }
    }
}
