/*
 * Keeps a data-inspector options object handed in by internal code; no public member reads or
 * changes it.
 */
using DevExpress.DashboardWeb.Native;

namespace DevExpress.DashboardAspNetCore {
    public class DataInspectorOptionBuilder {
        DataInspectorExtensionOptionsDTO dataInspectorOptions;
        internal DataInspectorOptionBuilder(DataInspectorExtensionOptionsDTO dashboardDataInspectorOptions) {
            this.dataInspectorOptions = dashboardDataInspectorOptions;
        }
    }
}
