/*
 * Keeps a designer-toolbar options object handed in by internal code; no public member reads or
 * changes it.
 */
using DevExpress.DashboardWeb.Native;

namespace DevExpress.DashboardAspNetCore {
    public class DesignerToolbarOptionBuilder {
        DesignerToolbarExtensionOptionsDTO designerToolbarOptions;
        internal DesignerToolbarOptionBuilder(DesignerToolbarExtensionOptionsDTO dashboardDesignerToolbarOptions) {
            this.designerToolbarOptions = dashboardDesignerToolbarOptions;
        }
    }
}
