/*
 * Stores viewer API event-handler strings in the ViewerApiExtensionOptionsDTO passed in by the
 * extensions builder, returning the same builder so calls can be chained. Nothing is validated or
 * transformed here. A later call for the same event overwrites the earlier string, and passing
 * null sets the property to null. When the control renders, DashboardBuilder.PatchEvents turns
 * string values under serialized keys that match "on" plus an uppercase letter into script values.
 */
using DevExpress.DashboardWeb.Native;

namespace DevExpress.DashboardAspNetCore {
    public class DashboardViewerApiOptionBuilder {
        ViewerApiExtensionOptionsDTO viewerApiOptions;

        /// <summary>
        /// The DTO is held by reference, so assignments made through this builder appear in the
        /// options that DashboardBuilder serializes.
        /// </summary>
        internal DashboardViewerApiOptionBuilder(ViewerApiExtensionOptionsDTO dashboardViewerApiOptions) {
            viewerApiOptions = dashboardViewerApiOptions;
        }

        /// <summary>
        /// Each method sets exactly one same-named DTO property. Supporting a new event needs both
        /// a DTO property and a setter here.
        /// </summary>
        public DashboardViewerApiOptionBuilder OnDashboardTitleToolbarUpdated(string onDashboardTitleToolbarUpdated) {
            viewerApiOptions.OnDashboardTitleToolbarUpdated = onDashboardTitleToolbarUpdated;
            return this;
        }
        public DashboardViewerApiOptionBuilder OnItemActionAvailabilityChanged(string onItemActionAvailabilityChanged) {
            viewerApiOptions.OnItemActionAvailabilityChanged = onItemActionAvailabilityChanged;
            return this;
        }
        public DashboardViewerApiOptionBuilder OnItemCaptionToolbarUpdated(string onItemCaptionToolbarUpdated) {
            viewerApiOptions.OnItemCaptionToolbarUpdated = onItemCaptionToolbarUpdated;
            return this;
        }
        public DashboardViewerApiOptionBuilder OnItemClick(string onItemClick) {
            viewerApiOptions.OnItemClick = onItemClick;
            return this;
        }
        public DashboardViewerApiOptionBuilder OnItemDrillDownStateChanged(string onItemDrillDownStateChanged) {
            viewerApiOptions.OnItemDrillDownStateChanged = onItemDrillDownStateChanged;
            return this;
        }
        public DashboardViewerApiOptionBuilder OnItemElementCustomColor(string onItemElementCustomColor) {
            viewerApiOptions.OnItemElementCustomColor = onItemElementCustomColor;
            return this;
        }
        public DashboardViewerApiOptionBuilder OnItemMasterFilterStateChanged(string onItemMasterFilterStateChanged) {
            viewerApiOptions.OnItemMasterFilterStateChanged = onItemMasterFilterStateChanged;
            return this;
        }
        public DashboardViewerApiOptionBuilder OnItemSelectionChanged(string onItemSelectionChanged) {
            viewerApiOptions.OnItemSelectionChanged = onItemSelectionChanged;
            return this;
        }
        public DashboardViewerApiOptionBuilder OnItemVisualInteractivity(string onItemVisualInteractivity) {
            viewerApiOptions.OnItemVisualInteractivity = onItemVisualInteractivity;
            return this;
        }
        /// <summary>
        /// The created, updating, updated and options-prepared handlers are separate properties,
        /// and setting one leaves the others as they were.
        /// </summary>
        public DashboardViewerApiOptionBuilder OnItemWidgetCreated(string onItemWidgetCreated) {
            viewerApiOptions.OnItemWidgetCreated = onItemWidgetCreated;
            return this;
        }
        public DashboardViewerApiOptionBuilder OnItemWidgetUpdated(string onItemWidgetUpdated) {
            viewerApiOptions.OnItemWidgetUpdated = onItemWidgetUpdated;
            return this;
        }
        public DashboardViewerApiOptionBuilder OnItemWidgetUpdating(string onItemWidgetUpdating) {
            viewerApiOptions.OnItemWidgetUpdating = onItemWidgetUpdating;
            return this;
        }
        public DashboardViewerApiOptionBuilder OnItemWidgetOptionsPrepared(string onItemWidgetOptionsPrepared) {
            viewerApiOptions.OnItemWidgetOptionsPrepared = onItemWidgetOptionsPrepared;
            return this;
        }
        public DashboardViewerApiOptionBuilder OnSelectedTabPageChanged(string onSelectedTabPageChanged) {
            viewerApiOptions.OnSelectedTabPageChanged = onSelectedTabPageChanged;
            return this;
        }
    }
}
