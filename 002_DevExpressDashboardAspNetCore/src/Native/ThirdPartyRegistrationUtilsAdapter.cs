/*
 * Exposes ThirdPartyRegistrationUtils through the page-typed IThirdPartyRegistrationUtils
 * interface, forwarding the jQuery, Knockout and JSZip script registrations unchanged to the
 * inherited methods.
 */
using DevExpress.DashboardWeb.Native;
using DevExpress.Web.Internal;
namespace DevExpress.DashboardAspNetCore.Native
{
    public class ThirdPartyRegistrationUtilsAdapter : ThirdPartyRegistrationUtils, IThirdPartyRegistrationUtils<DevExpress.Compatibility.System.Web.Page>
    {
        public ThirdPartyRegistrationUtilsAdapter(HttpUtils httpUtils) : base(httpUtils) { }
        /// <summary>
        /// Simple-name calls inside these explicit implementations bind to the base methods, so
        /// they do not recurse.
        /// </summary>
        void IThirdPartyRegistrationUtils<DevExpress.Compatibility.System.Web.Page>.RegisterJQueryScript(DevExpress.Compatibility.System.Web.Page page)
        {
            RegisterJQueryScript(page);
        }
        void IThirdPartyRegistrationUtils<DevExpress.Compatibility.System.Web.Page>.RegisterKnockoutScript(DevExpress.Compatibility.System.Web.Page page)
        {
            RegisterKnockoutScript(page);
        }
        void IThirdPartyRegistrationUtils<DevExpress.Compatibility.System.Web.Page>.RegisterJsZipScript(DevExpress.Compatibility.System.Web.Page page)
        {
            RegisterJsZipScript(page);
        }
    }
}
