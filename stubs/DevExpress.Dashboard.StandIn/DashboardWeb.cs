// Stand-in for the DevExpress dashboard engine's web part (DevExpress.DashboardWeb and the options, URL and resource
// contracts of DevExpress.DashboardWeb.Native). Not the maker's code: written from 002's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using DevExpress.DashboardCommon;
using DevExpress.DashboardCommon.DataProcessing;
using DevExpress.DashboardWeb.Native;
using DevExpress.DataAccess;
using DevExpress.Web.Internal;

namespace DevExpress.DashboardWeb {
    /// <summary>
    /// Supplies the web-side dashboard types with minimal behavior. URL classes expose each action
    /// name as a JSON property whose name has a lower-case first letter and whose getter calls the
    /// given URL function only when read. Options classes serialize by reflection: each public
    /// instance property becomes a key with a lower-case first letter, nested options are
    /// serialized in turn, and null values are dropped. Nested options are read-only and created
    /// with their owner, so they always appear; an empty DashboardControlOptionsDTO gives only an
    /// "extensions" entry holding its eight nested dictionaries. The resource registrator adds
    /// styles and scripts through the injected helpers in a fixed order.
    /// </summary>
    public enum WorkingMode {
        Designer,
        ViewerOnly
    }

    public interface IDashboardLocalizationProvider {
        Task<Dictionary<string, string>> GetLocalizationMessagesAsync();
    }

    public class DashboardConfigurator : IDashboardServiceProvider {
        internal DashboardFileStorage DashboardStorage { get; private set; }

        public void SetDashboardStorage(DashboardFileStorage storage) {
            DashboardStorage = storage;
        }
        IDataSourceProtectionService IDashboardServiceProvider.DataSourceProtectionService { get { return null; } }
    }
}

namespace DevExpress.DashboardWeb.Native {
    public interface IDashboardServiceProvider {
        IDataSourceProtectionService DataSourceProtectionService { get; }
    }

    public interface IJsonSerializer {
        Hashtable JsonToHashtable(string json);
        object JsonToObject(string json);
        string ObjectToJson(object value);
    }

    public interface IDashboardJsonObject {
        List<JSONPropertyInfo> JsonPropertyInfo { get; }
    }

    public abstract class DashboardUrlsBase : IDashboardJsonObject {
        protected DashboardUrlsBase(Func<string, string> getUrl, params string[] actionNames) {
            JsonPropertyInfo = actionNames.Select(action => new JSONPropertyInfo(char.ToLowerInvariant(action[0]) + action.Substring(1), () => getUrl(action))).ToList();
        }
        public List<JSONPropertyInfo> JsonPropertyInfo { get; }
    }
    public class DashboardUrls : DashboardUrlsBase {
        public DashboardUrls(Func<string, string> getUrl) : base(getUrl, "GetDashboardsAction", "DashboardAction") { }
    }
    public class DataSourcesUrls : DashboardUrlsBase {
        public DataSourcesUrls(Func<string, string> getUrl) : base(getUrl, "GetDataSourcesAction") { }
    }
    public class DataSourceWizardUrls : DashboardUrlsBase {
        public DataSourceWizardUrls(Func<string, string> getUrl) : base(getUrl, "DataSourceWizardAction", "GetConnectionStringsAction") { }
    }
    public class DataServiceUrls : DashboardUrlsBase {
        public DataServiceUrls(Func<string, string> getUrl) : base(getUrl, "DashboardItemGetAction", "DashboardItemBatchGetAction", "ParameterValuesAction",
            "PerformExportAction", "GetUnderlyingDataAction", "GetMapShapeFileAction", "MarkDataSourcesForReloadAction", "FieldListAction", "ConvertItemAction",
            "DimensionUniqueValuesAction", "DimensionFilterItemsAction", "DimensionFilterStringAction", "GetColoringSchemeAction", "GetDashboardPaletteAction",
            "GetAvailableFontFamiliesAction") { }
    }

    public interface IDashboardSerializableOptions {
        object Serialize();
    }

    // Options are serialized to a Dictionary<string, object> keyed by the client's names; unset (null) options are left out.
    public abstract class DashboardSerializableOptionsBase : IDashboardSerializableOptions {
        protected virtual void PrepareOptions() {
        }
        protected virtual Dictionary<string, string> ClientToServerApiMap {
            get { return GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).ToDictionary(p => char.ToLowerInvariant(p.Name[0]) + p.Name.Substring(1), p => p.Name); }
        }
        /// <summary>
        /// PrepareOptions runs before any property is read, so an override can fill in values that
        /// are then serialized; in this base class it does nothing.
        /// </summary>
        object IDashboardSerializableOptions.Serialize() {
            PrepareOptions();
            var options = new Dictionary<string, object>();
            foreach(var pair in ClientToServerApiMap) {
                object value = GetType().GetProperty(pair.Value).GetValue(this);
                if(value is IDashboardSerializableOptions nested)
                    value = nested.Serialize();
                if(value != null)
                    options.Add(pair.Key, value);
            }
            return options;
        }
    }

    public class DashboardControlOptionsDTO : DashboardSerializableOptionsBase {
        public string Nonce { get; set; }
        public bool? AllowMaximizeItems { get; set; }
        public bool? UseNeutralFilterMode { get; set; }
        public bool? EncodeHtml { get; set; }
        public string Endpoint { get; set; }
        public ExtensionsOptionsDTO Extensions { get; } = new ExtensionsOptionsDTO();
        public string InitialDashboardId { get; set; }
        public string InitialDashboardState { get; set; }
        public LimitVisibleDataMode? LimitVisibleDataMode { get; set; }
        public bool? LoadDefaultDashboard { get; set; }
        public string OnDashboardBeginUpdate { get; set; }
        public string OnDashboardEndUpdate { get; set; }
        public string OnDashboardInitializing { get; set; }
        public string OnDashboardInitialized { get; set; }
        public string OnDashboardStateChanged { get; set; }
        public string OnInitializing { get; set; }
        public string OnItemBeginUpdate { get; set; }
        public string OnItemEndUpdate { get; set; }
        public bool? ResizeByTimer { get; set; }
        public bool? ShowConfirmationOnBrowserClosing { get; set; }
        public bool? UseCardLegacyLayout { get; set; }
        public WorkingMode? WorkingMode { get; set; }
    }

    public class ExtensionsOptionsDTO : DashboardSerializableOptionsBase {
        public DashboardExportExtensionOptionsDTO DashboardExport { get; } = new DashboardExportExtensionOptionsDTO();
        public DataSourceWizardExtensionOptionsDTO DataSourceWizard { get; } = new DataSourceWizardExtensionOptionsDTO();
        public DashboardParameterDialogExtensionOptionsDTO ParameterDialog { get; } = new DashboardParameterDialogExtensionOptionsDTO();
        public UrlStateExtensionOptionsDTO UrlState { get; } = new UrlStateExtensionOptionsDTO();
        public ViewerApiExtensionOptionsDTO ViewerApi { get; } = new ViewerApiExtensionOptionsDTO();
        public MobileLayoutExtensionOptionsDTO MobileLayout { get; } = new MobileLayoutExtensionOptionsDTO();
        public DataInspectorExtensionOptionsDTO DataInspector { get; } = new DataInspectorExtensionOptionsDTO();
        public DesignerToolbarExtensionOptionsDTO DesignerToolbar { get; } = new DesignerToolbarExtensionOptionsDTO();
    }

    public class DashboardExportExtensionOptionsDTO : DashboardSerializableOptionsBase {
        public bool? AllowExportDashboard { get; set; }
        public bool? AllowExportDashboardItems { get; set; }
        public string OnExportDialogHidden { get; set; }
        public string OnExportDialogShowing { get; set; }
        public string OnExportDialogShown { get; set; }
        public DashboardExcelExportOptions ExcelExportOptions { get; } = new DashboardExcelExportOptions();
        public DashboardImageExportOptions ImageExportOptions { get; } = new DashboardImageExportOptions();
        public DashboardPdfExportOptions PdfExportOptions { get; } = new DashboardPdfExportOptions();
    }

    public class DataSourceWizardExtensionOptionsDTO : DashboardSerializableOptionsBase {
        public bool? EnableCustomSql { get; set; }
        public bool? AllowCreateNewJsonConnection { get; set; }
        public string OnCustomizeDataSourceWizard { get; set; }
        public DashboardDataSourceWizardSettingsDTO WizardSettings { get; } = new DashboardDataSourceWizardSettingsDTO();
    }

    public class DashboardDataSourceWizardSettingsDTO : DashboardSerializableOptionsBase {
        public bool? EnableSqlDataSource { get; set; }
        public bool? EnableJsonDataSource { get; set; }
        public bool? EnableOlapDataSource { get; set; }
        public bool? EnableFederationDataSource { get; set; }
    }

    public class DashboardParameterDialogExtensionOptionsDTO : DashboardSerializableOptionsBase {
        public string OnDynamicLookUpValuesLoaded { get; set; }
        public string OnHidden { get; set; }
        public string OnShowing { get; set; }
        public string OnShown { get; set; }
    }

    public class UrlStateExtensionOptionsDTO : DashboardSerializableOptionsBase {
        public bool? IncludeDashboardIdToUrl { get; set; }
        public bool? IncludeDashboardStateToUrl { get; set; }
    }

    public class ViewerApiExtensionOptionsDTO : DashboardSerializableOptionsBase {
        public string OnDashboardTitleToolbarUpdated { get; set; }
        public string OnItemActionAvailabilityChanged { get; set; }
        public string OnItemCaptionToolbarUpdated { get; set; }
        public string OnItemClick { get; set; }
        public string OnItemDrillDownStateChanged { get; set; }
        public string OnItemElementCustomColor { get; set; }
        public string OnItemMasterFilterStateChanged { get; set; }
        public string OnItemSelectionChanged { get; set; }
        public string OnItemVisualInteractivity { get; set; }
        public string OnItemWidgetCreated { get; set; }
        public string OnItemWidgetUpdated { get; set; }
        public string OnItemWidgetUpdating { get; set; }
        public string OnItemWidgetOptionsPrepared { get; set; }
        public string OnSelectedTabPageChanged { get; set; }
    }

    public class MobileLayoutExtensionOptionsDTO : DashboardSerializableOptionsBase {
    }
    public class DataInspectorExtensionOptionsDTO : DashboardSerializableOptionsBase {
    }
    public class DesignerToolbarExtensionOptionsDTO : DashboardSerializableOptionsBase {
    }

    public interface IResourceManager<TPage> {
        void RegisterScriptResource(TPage page, Type type, string resourceName);
        void RegisterScriptResource(TPage page, Type type, string resourceName, bool useStandardRegistration);
        void RegisterCssResource(TPage page, Type type, string resourceName);
        void RegisterCssResource(TPage page, Type type, string resourceName, bool useStandardRegistration);
        void RegisterScriptBlock(TPage page, string name, string script);
        bool TryRegisterDashboardCustomTheme(TPage page, string themeName);
    }

    public interface IRegistrationUtils<TPage> {
        void RegisterGlobalizeScript(TPage page);
        void RegisterAceEditorScript(TPage page);
        void RegisterAceEditorJsonWorker(TPage page);
        void RegisterAceEditorStyles(TPage page, bool isLight);
        void RegisterDevExtremeBaseScript(TPage page, Type type);
        void RegisterDevExtremeWebWidgetsScript(TPage page, Type type);
        void RegisterDevExtremeVizWidgetsScript(TPage page, Type type);
        void RegisterDevExtremeCss(TPage page, Type type, string colorScheme);
        void RegisterDxDesignerScripts(TPage page);
        void RegisterDxDesignerCss(TPage page, string colorScheme);
        void RegisterDxQueryBuilderScripts(TPage page);
        void RegisterDxQueryBuilderCss(TPage page, string colorScheme);
        void RegisterClientRichEditScript(TPage page);
        void RegisterClientRichEditCss(TPage page);
        string GetHtmlResource(Type type, string resourceName);
    }

    public interface IThirdPartyRegistrationUtils<TPage> {
        void RegisterJQueryScript(TPage page);
        void RegisterKnockoutScript(TPage page);
        void RegisterJsZipScript(TPage page);
    }

    // Registers the dashboard's client styles and scripts, with the color scheme as a script block.
    public abstract class ResourcesRegistratorBase<TPage> {
        readonly IResourceManager<TPage> resourceManager;
        readonly IRegistrationUtils<TPage> registrationUtils;
        readonly IThirdPartyRegistrationUtils<TPage> thirdPartyRegistrationUtils;

        protected ResourcesRegistratorBase(IResourceManager<TPage> resourceManager, IRegistrationUtils<TPage> registrationUtils, IThirdPartyRegistrationUtils<TPage> thirdPartyRegistrationUtils) {
            this.resourceManager = resourceManager;
            this.registrationUtils = registrationUtils;
            this.thirdPartyRegistrationUtils = thirdPartyRegistrationUtils;
        }
        public void RegisterCss(TPage page, string colorScheme, bool useStandardRegistration) {
            Type type = typeof(ResourcesRegistratorBase<TPage>);
            registrationUtils.RegisterDevExtremeCss(page, type, colorScheme);
            registrationUtils.RegisterDxDesignerCss(page, colorScheme);
            registrationUtils.RegisterDxQueryBuilderCss(page, colorScheme);
            registrationUtils.RegisterClientRichEditCss(page);
            bool isLight = !colorScheme.Contains("dark");
            registrationUtils.RegisterAceEditorStyles(page, isLight);
            if(!resourceManager.TryRegisterDashboardCustomTheme(page, colorScheme))
                resourceManager.RegisterCssResource(page, type, "DevExpress.DashboardWeb.ClientResources.css.dx-dashboard." + colorScheme + ".min.css", useStandardRegistration);
            resourceManager.RegisterScriptBlock(page, "DashboardColorScheme", "window.dxDashboardColorScheme = " + HtmlConvertor.ToJSON(colorScheme) + ";");
            resourceManager.RegisterScriptBlock(page, "AceTheme", "window.dxAceTheme = " + HtmlConvertor.ToJSON(isLight ? "light" : "dark") + ";");
        }
        public void RegisterScripts(TPage page, bool useStandardRegistration) {
            Type type = typeof(ResourcesRegistratorBase<TPage>);
            thirdPartyRegistrationUtils.RegisterJQueryScript(page);
            thirdPartyRegistrationUtils.RegisterKnockoutScript(page);
            thirdPartyRegistrationUtils.RegisterJsZipScript(page);
            registrationUtils.RegisterGlobalizeScript(page);
            registrationUtils.RegisterDevExtremeBaseScript(page, type);
            registrationUtils.RegisterDevExtremeWebWidgetsScript(page, type);
            registrationUtils.RegisterDevExtremeVizWidgetsScript(page, type);
            registrationUtils.RegisterAceEditorScript(page);
            registrationUtils.RegisterAceEditorJsonWorker(page);
            registrationUtils.RegisterDxQueryBuilderScripts(page);
            registrationUtils.RegisterDxDesignerScripts(page);
            registrationUtils.RegisterClientRichEditScript(page);
            resourceManager.RegisterScriptResource(page, type, "DevExpress.DashboardWeb.ClientResources.js.dx-dashboard.min.js", useStandardRegistration);
            RegisterScriptsCheckerResource(page);
        }
        protected abstract void RegisterScriptsCheckerResource(TPage page);
    }
}
