/*
 * Configures data source wizard options on the DTO it receives and exposes a nested builder for
 * the wizard's data source types. The constructor wraps the DTO's existing WizardSettings object,
 * so WizardSettings callbacks change that sub-object in place.
 */
using System;
using System.ComponentModel;
using DevExpress.DashboardWeb.Native;

namespace DevExpress.DashboardAspNetCore {
    public class DataSourceWizardOptionBuilder {
        readonly DataSourceWizardExtensionOptionsDTO dataSourceWizardOptions;
        readonly DataSourceWizardSettingsBuilder wizardSettings;
        internal DataSourceWizardOptionBuilder(DataSourceWizardExtensionOptionsDTO dataSourceWizardOptions) {
            this.dataSourceWizardOptions = dataSourceWizardOptions;
            // WizardSettings must already exist on the DTO when this builder is constructed. The
            // nested builder is created once and reused by every WizardSettings call.
            wizardSettings = new DataSourceWizardSettingsBuilder(dataSourceWizardOptions.WizardSettings);
        }
        public DataSourceWizardOptionBuilder EnableCustomSql(bool enableCustomSql) {
            dataSourceWizardOptions.EnableCustomSql = enableCustomSql;
            return this;
        }
        /// <summary>
        /// Obsolete alias that sets the same AllowCreateNewJsonConnection flag.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use the AllowCreateNewJsonConnection method instead.")]
        public DataSourceWizardOptionBuilder CanCreateNewJsonDataSource(bool canCreateNewJsonDataSource) {
            return this.AllowCreateNewJsonConnection(canCreateNewJsonDataSource);
        }
        public DataSourceWizardOptionBuilder AllowCreateNewJsonConnection(bool allowCreateNewJsonConnection) {
            dataSourceWizardOptions.AllowCreateNewJsonConnection = allowCreateNewJsonConnection;
            return this;
        }
        /// <summary>
        /// A null callback is ignored. Repeated calls configure the same nested builder, so their
        /// flags accumulate.
        /// </summary>
        public DataSourceWizardOptionBuilder WizardSettings(Action<DataSourceWizardSettingsBuilder> config) {
            if(config != null) {
                config(wizardSettings);
            }
            return this;
        }
        public DataSourceWizardOptionBuilder OnCustomizeDataSourceWizard(string onCustomizeDataSourceWizard) {
            dataSourceWizardOptions.OnCustomizeDataSourceWizard = onCustomizeDataSourceWizard;
            return this;
        }
    }
}
