/*
 * Exposes dashboard localization messages through the async provider interface by wrapping
 * LocalizationInitializer's dictionary in an already-completed task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DevExpress.DashboardAspNetCore.Native;
using DevExpress.DashboardWeb;

namespace DevExpress.DashboardAspNetCore {
    public class DashboardLocalizationProvider : IDashboardLocalizationProvider {
        public Task<Dictionary<string, string>> GetLocalizationMessagesAsync() {
            return Task.FromResult(LocalizationInitializer.GetLocalization());
        }
    }
}
