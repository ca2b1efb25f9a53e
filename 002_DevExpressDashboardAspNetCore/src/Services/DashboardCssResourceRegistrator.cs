/*
 * Registers the dashboard stylesheet for one color scheme, using "light" when no scheme or an
 * empty one is given.
 */
using DevExpress.AspNetCore.Internal;
using DevExpress.DashboardWeb.Native;
using DevExpress.Web.Internal;
namespace DevExpress.DashboardAspNetCore.Native
{
    public class DashboardCssResourceRegistrator : ICssRegistrator
    {
        internal const string DefaultColorScheme = "light";
        public DashboardCssResourceRegistrator() : this(DefaultColorScheme) { }
        string colorScheme = DefaultColorScheme;
        public DashboardCssResourceRegistrator(string colorScheme) {
            if(!string.IsNullOrEmpty(colorScheme)) {
                this.colorScheme = colorScheme;
            }
        }
        public void RegisterCss(HttpUtils httpUtils) {
            AspNetCoreResourcesRegistrator resourceRegistrator = new AspNetCoreResourcesRegistrator(httpUtils);
            // For any other scheme, such as "dark", the default light stylesheet is unregistered
            // first so both themes are not included.
            if(colorScheme != DefaultColorScheme) {
                resourceRegistrator.UnregisterDefaultCss(DefaultColorScheme);
            }
            resourceRegistrator.RegisterCss(null, colorScheme, false);
        }
    }
}
