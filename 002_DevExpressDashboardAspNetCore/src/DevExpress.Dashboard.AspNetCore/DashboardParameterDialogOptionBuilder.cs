/*
 * Stores parameter dialog event-handler strings in the DTO supplied by the extensions builder, one
 * property per event, and returns the same builder for chaining. The strings are not checked here.
 * At render, DashboardBuilder.PatchEvents wraps string values under serialized keys that match
 * "on" plus an uppercase letter as script values.
 */
using DevExpress.DashboardCommon;
using DevExpress.DashboardWeb.Native;

namespace DevExpress.DashboardAspNetCore {
    public class DashboardParameterDialogOptionBuilder {
        DashboardParameterDialogExtensionOptionsDTO parameterDialogOptions;

        /// <summary>
        /// Keeps a reference to the DTO, so every setter changes the options that DashboardBuilder
        /// later serializes.
        /// </summary>
        internal DashboardParameterDialogOptionBuilder(DashboardParameterDialogExtensionOptionsDTO dashboardParameterDialogOptions) {
            parameterDialogOptions = dashboardParameterDialogOptions;
        }
        public DashboardParameterDialogOptionBuilder OnDynamicLookUpValuesLoaded(string onDynamicLookUpValuesLoaded) {
            parameterDialogOptions.OnDynamicLookUpValuesLoaded = onDynamicLookUpValuesLoaded;
            return this;
        }
        public DashboardParameterDialogOptionBuilder OnHidden(string onHidden) {
            parameterDialogOptions.OnHidden = onHidden;
            return this;
        }
        public DashboardParameterDialogOptionBuilder OnShowing(string onShowing) {
            parameterDialogOptions.OnShowing = onShowing;
            return this;
        }
        public DashboardParameterDialogOptionBuilder OnShown(string onShown) {
            parameterDialogOptions.OnShown = onShown;
            return this;
        }
    }
}
