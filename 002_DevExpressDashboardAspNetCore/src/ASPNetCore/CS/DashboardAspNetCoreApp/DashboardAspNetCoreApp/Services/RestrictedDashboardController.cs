/*
 * An abstract MVC controller that serves the dashboard client's HTTP calls for dashboard storage,
 * data source listing and data server work. The constructor builds one AdaptersFactory, and every
 * action asks it for a fresh adapter. GET actions pass the adapter a dictionary parsed from the
 * query string, POST actions pass it the raw request body, and each string result goes back as
 * JSON content. Export is the exception: it returns a file stream with a download name. Many
 * actions come in GET/POST pairs that share an ActionName, so the HTTP verb decides which method
 * runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DevExpress.DashboardCommon.Printing;
using DevExpress.DashboardWeb;
using DevExpress.DashboardWeb.Native;
using DevExpress.Web.Internal;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Net.Http.Headers;
using DevExpress.DashboardAspNetCore.Native;
using Microsoft.AspNetCore.DataProtection;
using DevExpress.DataAccess;
using DevExpress.DataAccess.Native;
using System.Linq;
using HttpUtility = System.Web.HttpUtility;
using System.ComponentModel;
using DevExpress.DashboardCommon.Native;

namespace DevExpress.DashboardAspNetCore {
    [TypeFilter(typeof(DashboardExceptionFilter), Order = -1)]
    [LicenseProvider(typeof(DXDashboardLicenseProvider))]
    public abstract class RestrictedDashboardController : Controller {
        /// <summary>
        /// Derived controllers override this to allow full client trust. It is read inside the base
        /// constructor, so an override runs before the derived constructor body and must not depend
        /// on fields that body sets.
        /// </summary>
        protected virtual bool FullClientTrustLevelAllowed {
            get { return false; }
        }
        /// <summary>
        /// Built once per controller instance and shared by every action. Adapters are created per
        /// call from it, not cached.
        /// </summary>
        readonly AdaptersFactory factory;
        /// <summary>
        /// The data protection provider is optional; a null value is still handed to
        /// AspNetCoreSecureDataConverterFactory.Create, which decides what to use.
        /// </summary>
        public RestrictedDashboardController(DashboardConfigurator configurator, IDataProtectionProvider dataProtectionProvider = null) {
            var protector = AspNetCoreSecureDataConverterFactory.Create(dataProtectionProvider);
            // When the configurator exposes no data source protection service, a stub takes its
            // place, so DataSourceProtectorService never receives null here.
            var protectionService = ((IDashboardServiceProvider)configurator).DataSourceProtectionService ?? new StubDataSourceProtectionService();
            // The same protector instance goes to the factory directly and also wraps the data
            // source protection service, so both paths protect data the same way.
            factory = new AdaptersFactory(FullClientTrustLevelAllowed, configurator, new AspNetCoreJsonSerializer(), protector, new DataSourceProtectorService(protector, protectionService));
        }
        /// <summary>
        /// These route names are static and not readonly, so assigning one changes the name seen by
        /// every user of it across the application.
        /// </summary>
        public static string DashboardStorageRouteName = "DX_DashboardStorageRouteName";
        public static string DashboardStorageInstanceRouteName = "DX_DashboardStorageInstanceRouteName";
        public static string DataSourceStorageRouteName = "DX_DataSourceStorageRouteName";
        public static string DataServerRouteName = "DX_DataServerRouteName";

        #region DashboardStorage
        /// <summary>
        /// Shares "GetDashboardsAction" with CreateNewDashboard below: GET lists the dashboards and
        /// POST creates one from the body.
        /// </summary>
        [HttpGet]
        [ActionName("GetDashboardsAction")]
        [DisableFormBinding]
        public ContentResult GetDashboards() {
            return GetResult(factory.CreateDashboardStorageAdapter().GetDashboards());
        }
        [HttpPost]
        [ActionName("GetDashboardsAction")]
        [DisableFormBinding]
        public async Task<ContentResult> CreateNewDashboard() {
            var adapter = factory.CreateDashboardStorageAdapter();
            var requestBody = await GetRequestBody();
            return GetResult(adapter.CreateNewDashboard(requestBody));
        }
        /// <summary>
        /// The dashboard id comes from the route segment, not from the query string or body.
        /// </summary>
        [HttpGet]
        [ActionName("DashboardAction")]
        [DisableFormBinding]
        public ContentResult GetDashboard([FromRoute] string dashboardId) {
            return GetResult(factory.CreateDashboardStorageAdapter().LoadDashboard(dashboardId));
        }
        [HttpPost]
        [ActionName("DashboardAction")]
        [DisableFormBinding]
        public async Task<ContentResult> SaveDashboard([FromRoute]string dashboardId) {
            var adapter = factory.CreateDashboardStorageAdapter();
            var id = dashboardId;
            var dashboard = await GetRequestBody();
            return GetResult(adapter.SaveDashboard(id, dashboard));
        }
        #endregion

        #region DataSourceStorage
        [HttpGet]
        [ActionName("GetDataSourcesAction")]
        [DisableFormBinding]
        public ContentResult GetDataSources() {
            return GetResult(factory.CreateDataSourceRepositoryAdapter().GetDataSources());
        }
        #endregion

        #region DataServer
        /// <summary>
        /// The GET form sends item parameters in the query string; the POST form below sends the
        /// same request as body text to an adapter method of the same name.
        /// </summary>
        [HttpGet]
        [ActionName("DashboardItemGetAction")]
        [DisableFormBinding]
        public ContentResult GetItemModel() {
            return GetResult(factory.CreateDataServiceAdapter().GetItemData(GetQueryParams()));
        }
        [HttpPost]
        [ActionName("DashboardItemGetAction")]
        [DisableFormBinding]
        public async Task<ContentResult> PostItemModel() {
            var adapter = factory.CreateDataServiceAdapter();
            var request = await GetRequestBody();
            return GetResult(adapter.GetItemData(request));
        }
        /// <summary>
        /// The batch variants ask the adapter for data of several items in one call, again in GET
        /// (query) and POST (body) forms.
        /// </summary>
        [HttpGet]
        [ActionName("DashboardItemBatchGetAction")]
        [DisableFormBinding]
        public ContentResult GetBatchItemModel() {
            return GetResult(factory.CreateDataServiceAdapter().GetItemBatchData(GetQueryParams()));
        }
        [HttpPost]
        [ActionName("DashboardItemBatchGetAction")]
        [DisableFormBinding]
        public async Task<ContentResult> PostBatchItemModel() {
            var adapter = factory.CreateDataServiceAdapter();
            var request = await GetRequestBody();
            return GetResult(adapter.GetItemBatchData(request));
        }
        [HttpGet]
        [ActionName("ParameterValuesAction")]
        [DisableFormBinding]
        public ContentResult GetParameterValues() {
            return GetResult(factory.CreateDataServiceAdapter().GetParameterValues(GetQueryParams()));
        }
        [HttpPost]
        [ActionName("ParameterValuesAction")]
        [DisableFormBinding]
        public async Task<ContentResult> PostParameterValues() {
            var adapter = factory.CreateDataServiceAdapter();
            var request = await GetRequestBody();
            return GetResult(adapter.GetParameterValues(request));
        }
        /// <summary>
        /// DisableFormValueProvider is false here because the urlencoded branch reads Request.Form,
        /// unlike the other actions.
        /// </summary>
        [HttpPost]
        [ActionName("PerformExportAction")]
        [DisableFormBinding(DisableFormValueProvider = false)]
        [OverrideFormSizeLimit]
        public async Task<FileResult> PerformExport() {
            // The hosting environment is needed by AspNetCoreExportUriResolver, which is built per
            // export.
            var env = (IWebHostEnvironment)HttpContext.RequestServices.GetService(typeof(IWebHostEnvironment));
            // Parameters after ';' are dropped, so "application/json; charset=utf-8" matches the
            // "application/json" case.
            var contentType = Request.ContentType.Split(';')[0];
            string request;
            switch(contentType) {
                case "application/x-www-form-urlencoded":
                    // A form post carries the export request in the "dx-db-export" field; both
                    // branches unescape percent-encoding before the adapter sees it.
                    request = Uri.UnescapeDataString(Request.Form["dx-db-export"]); break;
                case "application/json":
                    request = Uri.UnescapeDataString(await GetRequestBody()); break;
                default:
                    // Any other content type aborts the export with this exception, which
                    // propagates to the exception filter on the class.
                    throw new ArgumentException("Unsupported content type. The content type of the request should be \"application/json\" or \"application/x-www-form-urlencoded\".");
            }
            // HttpUtils.GetContentType is passed as a delegate; the adapter supplies the stream,
            // content type, file name and format of the export.
            var exportResponse = factory.CreateDataServiceAdapter().GetExportData(request, new AspNetCoreExportUriResolver(env), HttpUtils.GetContentType);
            var result = new FileStreamResult(exportResponse.Stream, exportResponse.ContentType) {
                FileDownloadName = GetDownloadFileName(exportResponse)
            };
            // Lets cross-origin browser scripts read Content-Disposition, where the download file
            // name is carried.
            Response.Headers[HeaderNames.AccessControlExposeHeaders] = HeaderNames.ContentDisposition;
            return result;
        }
        [HttpGet]
        [ActionName("GetUnderlyingDataAction")]
        [DisableFormBinding]
        public ContentResult GetUnderlyingData() {
            return GetResult(factory.CreateDataServiceAdapter().GetUnderlyingData(GetQueryParams()));
        }
        [HttpPost]
        [ActionName("GetUnderlyingDataAction")]
        [DisableFormBinding]
        public async Task<ContentResult> PostUnderlyingData() {
            var adapter = factory.CreateDataServiceAdapter();
            var request = await GetRequestBody();
            return GetResult(adapter.GetUnderlyingData(request));
        }
        [HttpGet]
        [ActionName("GetMapShapeFileAction")]
        [DisableFormBinding]
        public ContentResult GetMapShapeFileAction() {
            return GetResult(factory.CreateDataServiceAdapter().GetMapShapeFile(GetQueryParams()));
        }
        [HttpPost]
        [ActionName("GetMapShapeFileAction")]
        [DisableFormBinding]
        public async Task<ContentResult> PostMapShapeFileAction() {
            var adapter = factory.CreateDataServiceAdapter();
            var request = await GetRequestBody();
            return GetResult(adapter.GetMapShapeFile(request));
        }
        /// <summary>
        /// POST only: the body names the data sources whose data should be reloaded on later
        /// requests.
        /// </summary>
        [HttpPost]
        [ActionName("MarkDataSourcesForReloadAction")]
        [DisableFormBinding]
        public async Task<ContentResult> MarkDataSourcesForReloadAction() {
            var adapter = factory.CreateDataServiceAdapter();
            var request = await GetRequestBody();
            return GetResult(adapter.MarkDataSourcesForReload(request));
        }
        [HttpPost]
        [ActionName("FieldListAction")]
        [DisableFormBinding]
        public async Task<ContentResult> GetFieldList() {
            // Designer requests such as the field list, item conversion, dimension values and
            // palettes use the designer-ready adapter instead of the plain data service adapter.
            var adapter = factory.CreateDesignerReadyDataServiceAdapter();
            var request = await GetRequestBody();
            return GetResult(adapter.GetFieldList(request));
        }
        [HttpPost]
        [ActionName("ConvertItemAction")]
        [DisableFormBinding]
        public async Task<ContentResult> ConvertItem() {
            var adapter = factory.CreateDesignerReadyDataServiceAdapter();
            var request = await GetRequestBody();
            return GetResult(adapter.GetConvertedItem(request));
        }
        [HttpPost]
        [ActionName("DimensionUniqueValuesAction")]
        [DisableFormBinding]
        public async Task<ContentResult> GetDimensionUniqueValues() {
            var adapter = factory.CreateDesignerReadyDataServiceAdapter();
            var request = await GetRequestBody();
            return GetResult(adapter.GetDimensionUniqueValues(request));
        }
        [HttpPost]
        [ActionName("DimensionFilterItemsAction")]
        [DisableFormBinding]
        public async Task<ContentResult> GetDimensionFilterItems() {
            var adapter = factory.CreateDesignerReadyDataServiceAdapter();
            var request = await GetRequestBody();
            return GetResult(adapter.GetDimensionFilterItems(request));
        }
        [HttpPost]
        [ActionName("DimensionFilterStringAction")]
        [DisableFormBinding]
        public async Task<ContentResult> GetDimensionFilterString() {
            var adapter = factory.CreateDesignerReadyDataServiceAdapter();
            var request = await GetRequestBody();
            return GetResult(adapter.GetDimensionFilterString(request));
        }
        [HttpPost]
        [ActionName("DataSourceWizardAction")]
        [DisableFormBinding]
        public async Task<ContentResult> DataSourceWizardAction() {
            // One endpoint serves the data source wizard; the body tells the adapter what to
            // execute.
            var adapter = factory.CreateDataSourceWizardAdapter();
            var request = await GetRequestBody();
            return GetResult(adapter.Execute(request));
        }
        [HttpPost]
        [ActionName("GetColoringSchemeAction")]
        [DisableFormBinding]
        public async Task<ContentResult> PostColoringScheme() {
            var adapter = factory.CreateDesignerReadyDataServiceAdapter();
            var request = await GetRequestBody();
            return GetResult(adapter.GetColoringScheme(request));
        }
        [HttpPost]
        [ActionName("GetDashboardPaletteAction")]
        [DisableFormBinding]
        public async Task<ContentResult> PostDashboardPalette() {
            var adapter = factory.CreateDesignerReadyDataServiceAdapter();
            var request = await GetRequestBody();
            return GetResult(adapter.GetDashboardPalette(request));
        }
        [HttpGet]
        [ActionName("GetConnectionStringsAction")]
        [DisableFormBinding]
        public ContentResult GetConnectionStrings() {
            // The connection string list comes from the wizard adapter and needs no request input.
            return GetResult(factory.CreateDataSourceWizardAdapter().GetConnectionStrings());
        }
        [HttpGet]
        [ActionName("GetAvailableFontFamiliesAction")]
        [DisableFormBinding]
        public ContentResult GetAvailableFontFamilies() {
            return GetResult(factory.CreateDesignerReadyDataServiceAdapter().GetAvailableFontFamilies(GetQueryParams()));
        }
        #endregion

        /// <summary>
        /// Every non-export action returns through here, so all adapter strings are sent with the
        /// "application/json" content type.
        /// </summary>
        ContentResult GetResult(string result) {
            return Content(result, "application/json");
        }
        Dictionary<string, string> GetQueryParams() {
            // Strips '?', splits on '&' (dropping empty segments), then splits each pair on '='.
            // Only values are URL-decoded, not keys. Example: "?id=a%20b&x=1" gives {id: "a b", x:
            // "1"}. A repeated key makes ToDictionary throw ArgumentException.
            return Request.QueryString.Value.Replace("?", string.Empty).Split('&', StringSplitOptions.RemoveEmptyEntries).Select(pair => {
                var data = pair.Split('=');
                return new { key = data[0], value = data[1] };
            }).ToDictionary(pair => pair.key, pair => HttpUtility.UrlDecode(pair.value));
        }
        async Task<string> GetRequestBody() {
            // Disposing the reader also disposes Request.Body, so an action reads the body through
            // this method at most once.
            using(var reader = new StreamReader(Request.Body)) {
                return await reader.ReadToEndAsync();
            }
        }
        /// <summary>
        /// Builds the download name from the file name plus the format. Example: FileName "Sales"
        /// with FileFormat ".xlsx" gives "xlsx" from the regex and then "Sales.xlsx".
        /// </summary>
        string GetDownloadFileName(ExportResponseInfo response) {
            var fileName = response.FileName;
            var extension = response.FileFormat;
            // The optional leading dot is dropped so that formats given as "pdf" or ".pdf" both
            // yield "pdf". An empty format does not match ".+", so the extension stays empty.
            var extensionMatch = Regex.Match(extension, @"\.?(.+)");
            if(extensionMatch.Success) {
                extension = extensionMatch.Groups[1].Value;
            }
            // Adds the extension only when it is missing, so "Sales.pdf" with format "pdf" stays
            // "Sales.pdf" rather than becoming "Sales.pdf.pdf".
            if(!fileName.EndsWith("." + extension)) {
                fileName = fileName + "." + extension;
            }
            return fileName;
        }
    }
}
