/*
 * Abstract base for dashboard controllers that passes its constructor arguments to
 * RestrictedDashboardController and overrides FullClientTrustLevelAllowed to return true.
 */
using DevExpress.DashboardWeb;
using Microsoft.AspNetCore.DataProtection;

namespace DevExpress.DashboardAspNetCore {
    public abstract class DashboardController : RestrictedDashboardController {
        protected override bool FullClientTrustLevelAllowed {
            get { return true; }
        }
        public DashboardController(DashboardConfigurator configurator, IDataProtectionProvider dataProtectionProvider = null)
            : base(configurator, dataProtectionProvider) {
        }
    }
}
