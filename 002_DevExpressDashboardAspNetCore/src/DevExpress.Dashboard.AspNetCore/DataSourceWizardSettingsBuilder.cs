/*
 * Turns individual data source types on or off in the wizard settings DTO that
 * DataSourceWizardOptionBuilder hands over. Each call overwrites one flag, and any flag never set
 * keeps whatever value the DTO already holds.
 */
using DevExpress.DashboardWeb.Native;

namespace DevExpress.DashboardAspNetCore {
    public class DataSourceWizardSettingsBuilder {
        DashboardDataSourceWizardSettingsDTO dataSourceWizardSettings;
        /// <summary>
        /// Holds the DTO by reference, so changes are visible through the parent wizard options.
        /// </summary>
        internal DataSourceWizardSettingsBuilder(DashboardDataSourceWizardSettingsDTO dataSourceWizardSettings) {
            this.dataSourceWizardSettings = dataSourceWizardSettings;
        }
        public DataSourceWizardSettingsBuilder EnableSqlDataSource(bool enableSqlDataSource) {
            dataSourceWizardSettings.EnableSqlDataSource = enableSqlDataSource;
            return this;
        }
        public DataSourceWizardSettingsBuilder EnableJsonDataSource(bool enableJsonDataSource) {
            dataSourceWizardSettings.EnableJsonDataSource = enableJsonDataSource;
            return this;
        }
        public DataSourceWizardSettingsBuilder EnableOlapDataSource(bool enableOlapDataSource) {
            dataSourceWizardSettings.EnableOlapDataSource = enableOlapDataSource;
            return this;
        }
        public DataSourceWizardSettingsBuilder EnableFederationDataSource(bool enableFederationDataSource) {
            dataSourceWizardSettings.EnableFederationDataSource = enableFederationDataSource;
            return this;
        }
    }
}
