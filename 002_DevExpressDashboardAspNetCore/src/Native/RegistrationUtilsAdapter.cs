/*
 * Adapts RegistrationUtils to the page-typed IRegistrationUtils interface that
 * ResourcesRegistratorBase receives, so ASP.NET Core pages use the same script and stylesheet
 * registration calls. The members after the constructor and RegisterDxQueryBuilderCss are explicit
 * interface implementations. Each passes its page, type, color-scheme or flag arguments unchanged
 * to the inherited method of the same name. The adapter keeps no state of its own beyond what its
 * base holds for the given HttpUtils.
 */
using System;
using DevExpress.DashboardWeb.Native;
using DevExpress.Web.Internal;
using DevExpress.Web.Resources;
namespace DevExpress.DashboardAspNetCore.Native
{
    public class RegistrationUtilsAdapter : RegistrationUtils, IRegistrationUtils<DevExpress.Compatibility.System.Web.Page>
    {
        public RegistrationUtilsAdapter(HttpUtils httpUtils) : base(httpUtils) { }
        /// <summary>
        /// The base overload takes only the page, so the colorScheme argument is not passed on.
        /// </summary>
        public void RegisterDxQueryBuilderCss(DevExpress.Compatibility.System.Web.Page page, string colorScheme)
        {
            base.RegisterDxQueryBuilderCss(page);
        }
        /// <summary>
        /// Inside an explicit interface implementation, a simple-name call binds to the inherited
        /// RegistrationUtils method rather than back to this member, so there is no recursion; the
        /// same holds for every forwarder below.
        /// </summary>
        void IRegistrationUtils<DevExpress.Compatibility.System.Web.Page>.RegisterGlobalizeScript(DevExpress.Compatibility.System.Web.Page page)
        {
            RegisterGlobalizeScript(page);
        }
        void IRegistrationUtils<DevExpress.Compatibility.System.Web.Page>.RegisterAceEditorScript(DevExpress.Compatibility.System.Web.Page page)
        {
            RegisterAceEditorScript(page);
        }
        void IRegistrationUtils<DevExpress.Compatibility.System.Web.Page>.RegisterAceEditorJsonWorker(DevExpress.Compatibility.System.Web.Page page)
        {
            RegisterAceEditorJsonWorker(page);
        }
        /// <summary>
        /// isLight passes straight through; picking the light or dark style is left to the base
        /// method.
        /// </summary>
        void IRegistrationUtils<DevExpress.Compatibility.System.Web.Page>.RegisterAceEditorStyles(DevExpress.Compatibility.System.Web.Page page, bool isLight)
        {
            RegisterAceEditorStyles(page, isLight);
        }
        /// <summary>
        /// The Type argument is forwarded exactly as given, as in the other DevExtreme forwarders.
        /// </summary>
        void IRegistrationUtils<DevExpress.Compatibility.System.Web.Page>.RegisterDevExtremeBaseScript(DevExpress.Compatibility.System.Web.Page page, Type type)
        {
            RegisterDevExtremeBaseScript(page, type);
        }
        void IRegistrationUtils<DevExpress.Compatibility.System.Web.Page>.RegisterDevExtremeWebWidgetsScript(DevExpress.Compatibility.System.Web.Page page, Type type)
        {
            RegisterDevExtremeWebWidgetsScript(page, type);
        }
        void IRegistrationUtils<DevExpress.Compatibility.System.Web.Page>.RegisterDevExtremeVizWidgetsScript(DevExpress.Compatibility.System.Web.Page page, Type type)
        {
            RegisterDevExtremeVizWidgetsScript(page, type);
        }
        /// <summary>
        /// Unlike the query builder CSS call, the DevExtreme and designer CSS forwarders pass the
        /// color scheme on.
        /// </summary>
        void IRegistrationUtils<DevExpress.Compatibility.System.Web.Page>.RegisterDevExtremeCss(DevExpress.Compatibility.System.Web.Page page, Type type, string colorScheme)
        {
            RegisterDevExtremeCss(page, type, colorScheme);
        }
        void IRegistrationUtils<DevExpress.Compatibility.System.Web.Page>.RegisterDxDesignerScripts(DevExpress.Compatibility.System.Web.Page page)
        {
            RegisterDxDesignerScripts(page);
        }
        void IRegistrationUtils<DevExpress.Compatibility.System.Web.Page>.RegisterDxDesignerCss(DevExpress.Compatibility.System.Web.Page page, string colorScheme)
        {
            RegisterDxDesignerCss(page, colorScheme);
        }
        void IRegistrationUtils<DevExpress.Compatibility.System.Web.Page>.RegisterDxQueryBuilderScripts(DevExpress.Compatibility.System.Web.Page page)
        {
            RegisterDxQueryBuilderScripts(page);
        }
        void IRegistrationUtils<DevExpress.Compatibility.System.Web.Page>.RegisterClientRichEditScript(DevExpress.Compatibility.System.Web.Page page)
        {
            RegisterClientRichEditScript(page);
        }
        void IRegistrationUtils<DevExpress.Compatibility.System.Web.Page>.RegisterClientRichEditCss(DevExpress.Compatibility.System.Web.Page page)
        {
            RegisterClientRichEditCss(page);
        }
        /// <summary>
        /// The only forwarder that returns a value: the HTML resource string produced by the base
        /// method.
        /// </summary>
        string IRegistrationUtils<DevExpress.Compatibility.System.Web.Page>.GetHtmlResource(Type type, string resourceName)
        {
            return GetHtmlResource(type, resourceName);
        }
    }
}
