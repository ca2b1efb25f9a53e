/*
 * Writes export settings into the DashboardExportExtensionOptionsDTO handed over by its creator,
 * so each call changes that shared object directly. Both boolean flags treat a null argument as
 * true. Each of the Excel, image and PDF methods creates a fresh options object, lets the callback
 * fill it and passes it to Assign on the matching DTO property.
 */
using System;
using DevExpress.DashboardCommon;
using DevExpress.DashboardWeb.Native;

namespace DevExpress.DashboardAspNetCore {
    public class DashboardExportOptionBuilder {
        DashboardExportExtensionOptionsDTO exportOptions;
        internal DashboardExportOptionBuilder(DashboardExportExtensionOptionsDTO dashboardExportOptions) {
            this.exportOptions = dashboardExportOptions;
        }
        public DashboardExportOptionBuilder AllowExportDashboard(bool? allowExportDashboard) {
            // null gives true, true gives true and false gives false. Only an explicit false turns
            // the flag off.
            this.exportOptions.AllowExportDashboard = !allowExportDashboard.HasValue || allowExportDashboard.Value;
            return this;
        }
        public DashboardExportOptionBuilder AllowExportDashboardItems(bool? allowExportDashboardItems) {
            this.exportOptions.AllowExportDashboardItems = !allowExportDashboardItems.HasValue || allowExportDashboardItems.Value;
            return this;
        }
        public DashboardExportOptionBuilder OnExportDialogHidden(string onExportDialogHidden) {
            this.exportOptions.OnExportDialogHidden = onExportDialogHidden;
            return this;
        }
        public DashboardExportOptionBuilder OnExportDialogShowing(string onExportDialogShowing) {
            this.exportOptions.OnExportDialogShowing = onExportDialogShowing;
            return this;
        }
        public DashboardExportOptionBuilder OnExportDialogShown(string onExportDialogShown) {
            this.exportOptions.OnExportDialogShown = onExportDialogShown;
            return this;
        }
        public DashboardExportOptionBuilder ExcelExportOptions(Action<DashboardExcelExportOptions> config) {
            // Each call starts from a new default object, so settings from an earlier call are not
            // carried into this callback. A null callback still passes the untouched defaults to
            // Assign.
            var options = new DashboardExcelExportOptions();
            if(config != null) {
                config(options);
            }
            exportOptions.ExcelExportOptions.Assign(options);
            return this;
        }
        public DashboardExportOptionBuilder ImageExportOptions(Action<DashboardImageExportOptions> config) {
            var options = new DashboardImageExportOptions();
            if(config != null) {
                config(options);
            }
            exportOptions.ImageExportOptions.Assign(options);
            return this;
        }
        public DashboardExportOptionBuilder PdfExportOptions(Action<DashboardPdfExportOptions> config) {
            var options = new DashboardPdfExportOptions();
            if(config != null) {
                config(options);
            }
            exportOptions.PdfExportOptions.Assign(options);
            return this;
        }
    }
}
