/*
 * Holds one child builder per dashboard extension and forwards each configuration callback to the
 * matching child. The constructor creates every child once, each around the matching sub-object of
 * the ExtensionsOptionsDTO, so callback changes land in those parts of the DTO. Each method
 * ignores a null callback and returns the same instance for chaining. Repeated calls reuse the
 * same child builder, so their settings accumulate rather than reset.
 */
using System;
using System.ComponentModel;
using DevExpress.DashboardWeb.Native;

namespace DevExpress.DashboardAspNetCore {
    public class DashboardExtensionsOptionBuilder {
        DashboardExportOptionBuilder dashboardExport;
        DataSourceWizardOptionBuilder dataSourceWizard;
        DashboardParameterDialogOptionBuilder parameterDialog;
        DashboardUrlStateOptionBuilder urlState;
        DashboardViewerApiOptionBuilder viewerApi;
        DashboardMobileLayoutOptionBuilder mobileLayout;
        DataInspectorOptionBuilder dataInspector;
        DesignerToolbarOptionBuilder toolbar;
        /// <summary>
        /// Every sub-object read here must already exist on extensionOptions. DashboardBuilder
        /// passes dashboardControlOptions.Extensions, so the children edit the options it later
        /// serializes.
        /// </summary>
        internal DashboardExtensionsOptionBuilder(ExtensionsOptionsDTO extensionOptions) {
            dashboardExport = new DashboardExportOptionBuilder(extensionOptions.DashboardExport);
            dataSourceWizard = new DataSourceWizardOptionBuilder(extensionOptions.DataSourceWizard);
            parameterDialog= new DashboardParameterDialogOptionBuilder(extensionOptions.ParameterDialog);
            // The flags set through this child are read back by
            // DashboardBuilder.InitializeUrlState when the control renders.
            urlState = new DashboardUrlStateOptionBuilder(extensionOptions.UrlState);
            viewerApi = new DashboardViewerApiOptionBuilder(extensionOptions.ViewerApi);
            mobileLayout = new DashboardMobileLayoutOptionBuilder(extensionOptions.MobileLayout);
            dataInspector = new DataInspectorOptionBuilder(extensionOptions.DataInspector);
            // The toolbar field wraps the DesignerToolbar part of the DTO.
            toolbar = new DesignerToolbarOptionBuilder(extensionOptions.DesignerToolbar);
        }
        public DashboardExtensionsOptionBuilder DashboardExport(Action<DashboardExportOptionBuilder> config) {
            if(config != null) { 
                config(dashboardExport); 
            }
            return this;
        }
        public DashboardExtensionsOptionBuilder DataSourceWizard(Action<DataSourceWizardOptionBuilder> config) {
            if(config != null) {
                config(dataSourceWizard);
            }
            return this;
        }
        public DashboardExtensionsOptionBuilder ParameterDialog(Action<DashboardParameterDialogOptionBuilder> config) {
            if(config != null) {
                config(parameterDialog);
            }
            return this;
        }
        /// <summary>
        /// Obsolete alias that forwards to ParameterDialog and configures the same child builder.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use the ParameterDialog method instead.")]
        public DashboardExtensionsOptionBuilder ParameterDialogApi(Action<DashboardParameterDialogOptionBuilder> config) {
            return this.ParameterDialog(config);
        }
        public DashboardExtensionsOptionBuilder UrlState(Action<DashboardUrlStateOptionBuilder> config) {
            if(config != null) {
                config(urlState);
            }
            return this;
        }
        public DashboardExtensionsOptionBuilder ViewerApi(Action<DashboardViewerApiOptionBuilder> config) {
            if(config != null) {
                config(viewerApi);
            }
            return this;
        }
        public DashboardExtensionsOptionBuilder MobileLayout(Action<DashboardMobileLayoutOptionBuilder> config) {
            if(config != null) {
                config(mobileLayout);
            }
            return this;
        }
        public DashboardExtensionsOptionBuilder DataInspector(Action<DataInspectorOptionBuilder> config) {
            if(config != null) {
                config(dataInspector);
            }
            return this;
        }
        public DashboardExtensionsOptionBuilder DesignerToolbar(Action<DesignerToolbarOptionBuilder> config) {
            if(config != null) {
                config(toolbar);
            }
            return this;
        }
    }
}
