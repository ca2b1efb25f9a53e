/*
 * Collects dashboard control settings through a fluent API and renders the client-side dashboard
 * when the view writes it as HTML content. Most setters write straight into one
 * DashboardControlOptionsDTO. The backend, data-request and extensions builders are created in the
 * constructor around that same object, so their callbacks change it too. At write time the builder
 * checks the name and the controller or endpoint, and applies query-string id and state when URL
 * state is on. It then serializes the options, adds the endpoint collection, turns event-handler
 * strings into script values and hands the JSON to DashboardRenderer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.RegularExpressions;
using System.Threading;
using DevExpress.Compatibility.System.Web;
using DevExpress.DashboardAspNetCore.Native;
using DevExpress.DashboardCommon.DataProcessing;
using DevExpress.DashboardCommon.Printing;
using DevExpress.DashboardWeb;
using DevExpress.DashboardWeb.Native;
using DevExpress.Web.Internal;
using DevExpress.Web.Mvc.Internal;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Primitives;

namespace DevExpress.DashboardAspNetCore {
    public class DashboardBuilder : IHtmlContent {
        /// <summary>
        /// Query-string key that InitializeUrlState reads when IncludeDashboardIdToUrl is true.
        /// </summary>
        internal const string QueryStringDashboardIdKey = "dashboardId";
        /// <summary>
        /// Query-string key that InitializeUrlState reads when IncludeDashboardStateToUrl is true.
        /// </summary>
        internal const string QueryStringDashboardStateKey = "dashboardState";

        /// <summary>
        /// The default size is 100% wide and 700 pixels high. The same values size the error box
        /// that WriteTo renders when validation fails.
        /// </summary>
        Unit width = Unit.Percentage(100);
        Unit height = Unit.Pixel(700);
        /// <summary>
        /// Captured when the builder is constructed, on the constructing thread, and passed to the
        /// renderer at write time.
        /// </summary>
        CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
        /// <summary>
        /// Matches option keys such as "onItemClick": "on" followed by an uppercase letter. A key
        /// like "online" does not match because its third character is lowercase.
        /// </summary>
        Regex eventOptionRegex = new Regex("^on[A-Z]");

        string name;
        /// <summary>
        /// Set only through the obsolete ClientInstanceName method. It is passed to the renderer
        /// alongside name.
        /// </summary>
        string clientInstanceName;
        /// <summary>
        /// Backing field for the lazily created HttpUtils property.
        /// </summary>
        HttpUtils httpUtils;
        DashboardControlOptionsDTO dashboardControlOptions;
        DashboardEndpointCollectionOptions endpointCollection;
        DashboardExtensionsOptionBuilder extensionsSettingsBuilder;
        DashboardBackendOptionsBuilder backendOptionsBuilder;
        DataRequestOptionsBuilder dataRequestOptionsBuilder;
        /// <summary>
        /// Stays null until ControllerName is called. The constructor hands this still-null value
        /// to the endpoint collection, so WriteTo re-applies it with SetControllerName. That is why
        /// ControllerName works no matter where it appears in the chain.
        /// </summary>
        string controllerName;

        public DashboardBuilder Name(string name) {
            this.name = name;
            return this;
        }
        [EditorBrowsable(EditorBrowsableState.Never), DXHelpExclude(true)]
        [Obsolete("Call the DashboardBuilder.Name method instead.")]
        public DashboardBuilder ClientInstanceName(string clientInstanceName) {
            this.clientInstanceName = clientInstanceName;
            return this;
        }
        public DashboardBuilder Width(int width) {
            this.width = width;
            return this;
        }
        public DashboardBuilder Width(string width) {
            // The string is parsed at this call, not at render time.
            this.width = Unit.Parse(width);
            return this;
        }
        public DashboardBuilder Height(int height) {
            this.height = height;
            return this;
        }
        public DashboardBuilder Height(string height) {
            this.height = Unit.Parse(height);
            return this;
        }
        public DashboardBuilder ControllerName(string controllerName) {
            this.controllerName = controllerName;
            return this;
        }
        public DashboardBuilder OnBeforeRender(string onBeforeRender) {
            // Kept outside the options DTO. It goes straight to the renderer and is not part of
            // the serialized settings JSON.
            OnBeforeRenderInternal = onBeforeRender;
            return this;
        }

        public DashboardBuilder Nonce(string nonce) {
            // Stored in the DTO and also passed separately to DashboardRenderer in WriteTo.
            dashboardControlOptions.Nonce = nonce;
            return this;
        }
        public DashboardBuilder AllowMaximizeItems(bool allowMaximizeItems) {
            dashboardControlOptions.AllowMaximizeItems = allowMaximizeItems;
            return this;
        }
        public DashboardBuilder UseNeutralFilterMode(bool useNeutralFilterMode) {
            dashboardControlOptions.UseNeutralFilterMode = useNeutralFilterMode;
            return this;
        }
        /// <summary>
        /// The callback runs immediately against the builder created in the constructor. A null
        /// callback is ignored, and repeated calls apply to the same builder, so their settings
        /// accumulate.
        /// </summary>
        public DashboardBuilder BackendOptions(Action<DashboardBackendOptionsBuilder> config) {
            if(config != null) {
                config(backendOptionsBuilder);
            }
            return this;
        }
        public DashboardBuilder DataRequestOptions(Action<DataRequestOptionsBuilder> config) {
            if(config != null) {
                config(dataRequestOptionsBuilder);
            }
            return this;
        }
        public DashboardBuilder EncodeHtml(bool encodeHtml) {
            dashboardControlOptions.EncodeHtml = encodeHtml;
            return this;
        }
        [Obsolete("Use the BackendOptions.Uri() method instead."), EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public DashboardBuilder Endpoint(string endpoint) {
            // When this is non-empty, WriteTo skips both the controller-name check and the
            // endpointCollection entry.
            dashboardControlOptions.Endpoint = endpoint;
            return this;
        }
        public DashboardBuilder Extensions(Action<DashboardExtensionsOptionBuilder> extensionOption) {
            if(extensionOption != null) {
                extensionOption(extensionsSettingsBuilder);
            }
            return this;
        }
        /// <summary>
        /// If URL state includes the dashboard id and the request carries a non-empty dashboardId,
        /// InitializeUrlState replaces this value at render.
        /// </summary>
        public DashboardBuilder InitialDashboardId(string initialDashboardId) {
            dashboardControlOptions.InitialDashboardId = initialDashboardId;
            return this;
        }
        /// <summary>
        /// If URL state includes dashboard state and the request carries a non-empty
        /// dashboardState, InitializeUrlState overrides this value at render.
        /// </summary>
        public DashboardBuilder InitialDashboardState(string initialDashboardState) {
            dashboardControlOptions.InitialDashboardState = initialDashboardState;
            return this;
        }
        public DashboardBuilder LimitVisibleDataMode(LimitVisibleDataMode limitVisibleDataMode) {
            dashboardControlOptions.LimitVisibleDataMode = limitVisibleDataMode;
            return this;
        }
        public DashboardBuilder LoadDefaultDashboard(bool loadDefaultDashboard) {
            dashboardControlOptions.LoadDefaultDashboard = loadDefaultDashboard;
            return this;
        }
        public DashboardBuilder OnDashboardBeginUpdate(string onDashboardBeginUpdate) {
            dashboardControlOptions.OnDashboardBeginUpdate = onDashboardBeginUpdate;
            return this;
        }
        public DashboardBuilder OnDashboardEndUpdate(string onDashboardEndUpdate) {
            dashboardControlOptions.OnDashboardEndUpdate = onDashboardEndUpdate;
            return this;
        }
        public DashboardBuilder OnDashboardInitializing(string onDashboardInitializing) {
            dashboardControlOptions.OnDashboardInitializing = onDashboardInitializing;
            return this;
        }
        public DashboardBuilder OnDashboardInitialized(string onDashboardInitialized) {
            dashboardControlOptions.OnDashboardInitialized = onDashboardInitialized;
            return this;
        }
        public DashboardBuilder OnDashboardStateChanged(string onDashboardStateChanged) {
            dashboardControlOptions.OnDashboardStateChanged = onDashboardStateChanged;
            return this;
        }
        public DashboardBuilder OnInitializing(string onInitializing) {
            dashboardControlOptions.OnInitializing = onInitializing;
            return this;
        }
        public DashboardBuilder OnItemBeginUpdate(string onItemBeginUpdate) {
            dashboardControlOptions.OnItemBeginUpdate = onItemBeginUpdate;
            return this;
        }
        public DashboardBuilder OnItemEndUpdate(string onItemEndUpdate) {
            dashboardControlOptions.OnItemEndUpdate = onItemEndUpdate;
            return this;
        }
        public DashboardBuilder ResizeByTimer(bool resizeByTimer) {
            dashboardControlOptions.ResizeByTimer = resizeByTimer;
            return this;
        }
        public DashboardBuilder ShowConfirmationOnBrowserClosing(bool showConfirmationOnBrowserClosing) {
            dashboardControlOptions.ShowConfirmationOnBrowserClosing = showConfirmationOnBrowserClosing;
            return this;
        }
        public DashboardBuilder UseCardLegacyLayout(bool useCardLegacyLayout) {
            dashboardControlOptions.UseCardLegacyLayout = useCardLegacyLayout;
            return this;
        }
        public DashboardBuilder WorkingMode(WorkingMode workingMode) {
            dashboardControlOptions.WorkingMode = workingMode;
            return this;
        }

        string OnBeforeRenderInternal { get; set; }
        /// <summary>
        /// Starts with an empty name, so Name must be called before rendering or WriteTo renders an
        /// error.
        /// </summary>
        public DashboardBuilder(IHtmlHelper htmlHelper) : this(htmlHelper, string.Empty) { }
        public DashboardBuilder(IHtmlHelper htmlHelper, string name) {
            this.name = name;
            // HtmlHelper has to be assigned before RegisterDefaultStyleSheets. Registration
            // reaches HttpUtils, which reads ViewContext from HtmlHelper.
            HtmlHelper = htmlHelper;
            RegisterDefaultStyleSheets();
            dashboardControlOptions = new DashboardControlOptionsDTO();
            // ViewContext is read now, but controllerName is still null at this point. WriteTo
            // supplies the real value later.
            endpointCollection = new DashboardEndpointCollectionOptions(ViewContext, controllerName);
            // These builders wrap the DTO's existing sub-objects, so any later configuration
            // through them mutates dashboardControlOptions directly.
            extensionsSettingsBuilder = new DashboardExtensionsOptionBuilder(dashboardControlOptions.Extensions);
            backendOptionsBuilder = new DashboardBackendOptionsBuilder(dashboardControlOptions);
            dataRequestOptionsBuilder = new DataRequestOptionsBuilder(dashboardControlOptions);
        }
        protected IHtmlHelper HtmlHelper { get; }
        protected internal ViewContext ViewContext { get { return HtmlHelper.ViewContext; } }
        /// <summary>
        /// Creates one HttpUtils per builder for the current HttpContext on first access. The first
        /// access can already happen in the constructor when integrated resources are enabled.
        /// </summary>
        protected HttpUtils HttpUtils {
            get {
                if(httpUtils == null)
                    httpUtils = new HttpUtils(ViewContext.HttpContext);
                return httpUtils;
            }
        }
        /// <summary>
        /// Stylesheets are registered at construction, while scripts are registered only inside
        /// WriteTo.
        /// </summary>
        void RegisterDefaultStyleSheets() {
            if(ConfigurationSettings.UseIntegratedClientSideResources) {
                var styleSheetRegistrator = new DashboardCssResourceRegistrator();
                styleSheetRegistrator.RegisterCss(HttpUtils);
            }
        }
        void RegisterDefaultScripts() {
            if(ConfigurationSettings.UseIntegratedClientSideResources) {
                var styleSheetRegistrator = new DashboardScriptResourceRegistrator();
                styleSheetRegistrator.RegisterScripts(HttpUtils);
            }
        }
        /// <summary>
        /// Scans the keys of registered script resources for any key containing "globalize.js". It
        /// returns false whenever integrated client-side resources are off. The result is passed to
        /// the renderer.
        /// </summary>
        bool IsGlobalizeRegistered() {
            if(ConfigurationSettings.UseIntegratedClientSideResources)
                return new ResourceManager(HttpUtils).ScriptRegistrator.RegisteredResources.Keys.Any(x => x.Contains("globalize.js"));

            return false;
        }

        /// <summary>
        /// Only an explicit true flag reads the query string; null or false leaves the configured
        /// values alone. A missing key gives an empty StringValues, which casts to null, so
        /// IsNullOrEmpty keeps the builder's own value.
        /// </summary>
        internal void InitializeUrlState() {
            bool? includeDashboardIdToUrl = dashboardControlOptions.Extensions.UrlState.IncludeDashboardIdToUrl;
            bool? includeDashboardStateToUrl = dashboardControlOptions.Extensions.UrlState.IncludeDashboardStateToUrl;

            if(includeDashboardIdToUrl.HasValue && includeDashboardIdToUrl.Value) {
                // For example, a request ending in "?dashboardId=sales" sets InitialDashboardId to
                // "sales", overriding any value passed to InitialDashboardId in the view.
                var dashboardId = (string)ViewContext.HttpContext.Request.Query[QueryStringDashboardIdKey];
                if (!String.IsNullOrEmpty(dashboardId)) {
                    dashboardControlOptions.InitialDashboardId = dashboardId;
                }
            }
            if(includeDashboardStateToUrl.HasValue && includeDashboardStateToUrl.Value)
            {
                var dashboardState = (string)ViewContext.HttpContext.Request.Query[QueryStringDashboardStateKey];
                if(!String.IsNullOrEmpty(dashboardState)) {
                    dashboardControlOptions.InitialDashboardState = dashboardState;
                }
            }
        }

        /// <summary>
        /// The order of steps matters here. URL state must be applied before Serialize so query
        /// values reach the JSON. SetControllerName must run before the endpoint collection is
        /// serialized. Scripts are registered before IsGlobalizeRegistered is checked, so that
        /// check sees them.
        /// </summary>
        void IHtmlContent.WriteTo(TextWriter writer, HtmlEncoder encoder) {
            // A null, empty or whitespace name stops rendering here and writes an error box sized
            // by width and height.
            if(string.IsNullOrWhiteSpace(name)) {
                DashboardRenderer.RenderException(writer, "The 'Name' property should be specified", width, height);
                return;
            }
            // A whitespace-only controller name counts as missing. The endpoint only needs to be
            // non-empty, and setting it removes the need for a controller name.
            if(String.IsNullOrWhiteSpace(controllerName) && String.IsNullOrEmpty(dashboardControlOptions.Endpoint)) {
                DashboardRenderer.RenderException(writer, "Assign the 'DashboardController' descendant name to the 'ControllerName' property (https://docs.vendor.example/Dashboard/DevExpress.DashboardAspNetCore.DashboardController).", width, height);
                return;
            }
            InitializeUrlState();
            endpointCollection.SetControllerName(this.controllerName);
            object value = ((IDashboardSerializableOptions)dashboardControlOptions).Serialize();
            // The endpoint collection is added and events are patched only when the serialized
            // result is a dictionary. Any other result is converted to JSON as it is.
            if(value is Dictionary<string, object> settingsDictionary) {
                if(string.IsNullOrEmpty(dashboardControlOptions.Endpoint)) {
                    settingsDictionary.Add("endpointCollection", ((IDashboardSerializableOptions)endpointCollection).Serialize());
                }
                // Runs after the endpoint collection is added, so any event keys inside that
                // collection are patched as well.
                PatchEvents(settingsDictionary);
            }

            string jsonSettings = HtmlConvertor.ToJSON(value);
            RegisterDefaultScripts();
            var dashboardRenderer = new DashboardRenderer(name, clientInstanceName, width, height, jsonSettings, OnBeforeRenderInternal, currentCulture, IsGlobalizeRegistered(), dashboardControlOptions.Nonce);
            dashboardRenderer.Render(writer);
        }
        void PatchEvents(Dictionary<string, object> dictionary) {
            // Iterates over a copy of the keys because entries are replaced during the loop.
            // Replacing values while enumerating the live Keys collection would invalidate the
            // enumerator.
            foreach(string key in dictionary.Keys.ToList()) {
                var value = dictionary[key];
                // Nested dictionaries are searched recursively. Values of other collection types
                // are left untouched.
                if(value is Dictionary<string, object> dictionaryValue) {
                    PatchEvents(dictionaryValue);
                    continue;
                }
                // For example, {"viewerApi":{"onItemClick":"showInfo"}} recurses into viewerApi
                // and wraps "showInfo" in a JSONScriptValue. A non-string value under an on-key
                // stays as it is.
                if(eventOptionRegex.IsMatch(key) && value is string jsonText) {
                    dictionary[key] = new JSONScriptValue(jsonText);
                }
            }
        }
    }
}
