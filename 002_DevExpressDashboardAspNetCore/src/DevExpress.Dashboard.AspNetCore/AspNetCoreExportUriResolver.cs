/*
 * Turns a path string used during dashboard export into an absolute URI string. It maps the path
 * against the web root folder and then builds the URI under the static-resource access settings.
 */
using DevExpress.DashboardCommon.Printing;
using DevExpress.Security.Resources;
using DevExpress.Utils;
using DevExpress.Utils.Url;
using Microsoft.AspNetCore.Hosting;

namespace DevExpress.DashboardWeb.Native {
    public class AspNetCoreExportUriResolver : IExportUriResolver {
        readonly IWebHostEnvironment hostingEnvironment;

        public AspNetCoreExportUriResolver(IWebHostEnvironment hostingEnvironment) {
            this.hostingEnvironment = hostingEnvironment;
        }

        public string ResolveUri(string uriString) {
            // The path is mapped relative to WebRootPath before the URI is created. A null result
            // from CreateUri is returned as null rather than converted to a string.
            var uri = UriCreator.CreateUri(new FileUrlResolver(hostingEnvironment.WebRootPath).MapPath(uriString, ""), AccessSettings.StaticResources);
            if(uri != null)
                return uri.ToString();
            else
                return null;
        }
    }
}
