/*
 * Converts dashboard definitions between XML and JSON. Each direction has a chain of overloads
 * that fills in defaults: first a null IDataProtectionProvider, then a
 * StubDataSourceProtectionService. The three-argument form combines a secure data converter from
 * AspNetCoreSecureDataConverterFactory with the data source protection service in a
 * DataSourceProtectorService. It hands that service to DashboardJsonConverterInternal.
 * DashboardJsonConvertor forwards its two methods to DashboardJsonConverter and is marked
 * obsolete.
 */
using System.ComponentModel;
using System.Xml.Linq;
using DevExpress.DashboardAspNetCore.Native;
using DevExpress.DashboardWeb.Native;
using DevExpress.DataAccess;
using DevExpress.Web.Internal;
using Microsoft.AspNetCore.DataProtection;

namespace DevExpress.DashboardAspNetCore {

    public static class DashboardJsonConverter {
        public static string XmlToJson(XDocument dashboardDocument) {
            // Passes null, so the factory receives a null protection provider.
            return XmlToJson(dashboardDocument, null);
        }
        public static string XmlToJson(XDocument dashboardDocument, IDataProtectionProvider protectionProvider) {
            return XmlToJson(dashboardDocument, protectionProvider, new StubDataSourceProtectionService());
        }
        /// <summary>
        /// These attributes hide the overload from IntelliSense and property grids, but it stays
        /// public and callable.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public static string XmlToJson(XDocument dashboardDocument, IDataProtectionProvider protectionProvider, IDataSourceProtectionService dataSourceProtectionService) {
            // A new protector service is created on every call, so no protection state is shared
            // between conversions.
            return DashboardJsonConverterInternal.XmlToJson(dashboardDocument, new DataSourceProtectorService(AspNetCoreSecureDataConverterFactory.Create(protectionProvider), dataSourceProtectionService));
        }
        public static XDocument JsonToXml(string json) {
            return JsonToXml(json, null);
        }
        public static XDocument JsonToXml(string json, IDataProtectionProvider protectionProvider) {
            return JsonToXml(json, protectionProvider, new StubDataSourceProtectionService());
        }
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public static XDocument JsonToXml(string json, IDataProtectionProvider protectionProvider, IDataSourceProtectionService dataSourceProtectionService) {
            return DashboardJsonConverterInternal.JsonToXml(json, new DataSourceProtectorService(AspNetCoreSecureDataConverterFactory.Create(protectionProvider), dataSourceProtectionService));
        }
    }
    
    /// <summary>
    /// The class is hidden from editor completion, while its methods still compile and forward.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class DashboardJsonConvertor {
        /// <summary>
        /// Obsolete without the error flag makes callers get a compiler warning, not an error.
        /// </summary>
        [System.Obsolete("DashboardJsonConvertor.XmlToJson method is obsolete. Use the DashboardJsonConverter.XmlToJson method instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static string XmlToJson(XDocument dashboardDocument) {
            return DashboardJsonConverter.XmlToJson(dashboardDocument);
        }
        [System.Obsolete("DashboardJsonConvertor.JsonToXml method is obsolete. Use the DashboardJsonConverter.JsonToXml method instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static XDocument JsonToXml(string json) {
            return DashboardJsonConverter.JsonToXml(json);
        }
    }
}
