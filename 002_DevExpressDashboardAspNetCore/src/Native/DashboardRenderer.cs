/*
 * Emits the HTML for a client-side dashboard: an empty div that serves as the host element, then a
 * script block that builds a DevExpress.Dashboard.DashboardControl inside it. Render writes the
 * container first because the script finds its host with getElementById. The script waits for the
 * window load event, or runs at once if the page has already loaded. It then loads Globalize
 * culture data if requested, sets localization messages, creates the control from the options
 * JSON, publishes it on window and calls the optional callback before render. RenderException
 * writes an error placeholder in place of the dashboard.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using DevExpress.Compatibility.System.Web;
using DevExpress.DashboardCommon.Localization;
using DevExpress.DashboardWeb.Native;
using DevExpress.Web.Internal;
using DevExpress.Web.Resources;
using System.Web;
namespace DevExpress.DashboardAspNetCore.Native {
    public class DashboardRenderer {
        readonly string name;
        readonly string clientSideName;
        readonly Unit width;
        readonly Unit height;
        readonly string nonce;
        readonly string options;
        readonly string onBeforeRender;
        readonly CultureInfo cultureInfo;
        readonly bool isGlobalizeRegistered;
        public DashboardRenderer(string name, string clientSideName, Unit width, Unit height, string options, string onBeforeRender, CultureInfo cultureInfo, bool isGlobalizeRegistered, string nonce) {
            this.name = name;
            // Falls back to name, so a control named "dashboard1" with no client name is published
            // as window['dashboard1'].
            this.clientSideName = string.IsNullOrEmpty(clientSideName) ? name : clientSideName;
            this.width = width;
            this.height = height;
            this.options = options;
            this.nonce = nonce;
            this.onBeforeRender = onBeforeRender;
            this.cultureInfo = cultureInfo;
            this.isGlobalizeRegistered = isGlobalizeRegistered;
        }
        /// <summary>
        /// Width and height become inline styles only when set, so an empty Unit leaves sizing to
        /// the page's CSS.
        /// </summary>
        internal void RenderContainer(HtmlTextWriter htmlWriter) {
            htmlWriter.AddAttribute("id", name);
            if(!width.IsEmpty)
                htmlWriter.AddStyleAttribute("width", this.width.ToString());
            if(!height.IsEmpty)
                htmlWriter.AddStyleAttribute("height", this.height.ToString());
            htmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);
            htmlWriter.RenderEndTag();
        }
        /// <summary>
        /// name is written both as the div id and as a JavaScript variable name, so it must be a
        /// valid identifier; options is inserted verbatim as the second constructor argument.
        /// </summary>
        internal void RenderControl(HtmlTextWriter htmlWriter) {
            // The nonce lets the inline script run under a Content Security Policy that requires
            // one; a blank value adds no attribute.
            if (!string.IsNullOrWhiteSpace(nonce))
                htmlWriter.AddAttribute("nonce", nonce);
            htmlWriter.RenderBeginTag("script");
            htmlWriter.WriteLine("(function() {");
            htmlWriter.WriteLine("document.readyState === 'complete' ? execDashboard() : window.addEventListener('load', execDashboard);");
            htmlWriter.WriteLine("function execDashboard() {");
            RenderGlobalizationScript(htmlWriter);
            RenderLocalizationScript(htmlWriter);
            htmlWriter.WriteLine($"\tvar {name} = new DevExpress.Dashboard.DashboardControl(document.getElementById(\"{name}\"), {options});");
            htmlWriter.WriteLine($"\twindow['{clientSideName}'] = {name};");
            if(!string.IsNullOrEmpty(onBeforeRender)) {
                // The callback text is wrapped in parentheses and called with the control, so a
                // function name or an inline function expression both work; it runs before
                // render().
                htmlWriter.WriteLine($"\t({onBeforeRender})({name});");
            }
            htmlWriter.WriteLine("\t" + name + ".render();");
            htmlWriter.WriteLine("}");
            htmlWriter.WriteLine("})();");
            htmlWriter.RenderEndTag();
        }
        /// <summary>
        /// Writes nothing unless a culture is given and Globalize is registered; otherwise it loads
        /// supplemental CLDR data, then the culture's data, then sets the locale, in that order.
        /// </summary>
        internal void RenderGlobalizationScript(HtmlTextWriter htmlWriter) {
            if(cultureInfo != null) {
                if(isGlobalizeRegistered) {
                    string supplementalJson = CldrDataUtils.GetSupplementalJson();
                    string cultureInfoJson = CldrDataUtils.GetCldrDataJson(cultureInfo.Name, cultureInfo.TwoLetterISOLanguageName);
                    string globalizeCultureName = cultureInfo.Name;
                    htmlWriter.WriteLine("\tGlobalize.load(" + supplementalJson + ");");
                    htmlWriter.WriteLine("\tGlobalize.load(" + cultureInfoJson + ");");
                    htmlWriter.WriteLine("\tGlobalize.locale('" + globalizeCultureName + "');");
                }
            }
        }
        internal void RenderLocalizationScript(HtmlTextWriter htmlWriter) {
            // Built for the current UI culture at the moment of rendering.
            Dictionary<string, string> localization = LocalizationInitializer.GetLocalization();
            string locJson = HtmlConvertor.ToJSON(localization);
            htmlWriter.WriteLine("\tDevExpress.Dashboard.ResourceManager.setLocalizationMessages(" + locJson + ");");
        }
        public void Render(TextWriter writer) {
            using(var htmlWriter = new HtmlTextWriter(writer)) {
                RenderContainer(htmlWriter);
                RenderControl(htmlWriter);
            }
        }
        /// <summary>
        /// Logs the message to the browser console and shows a centered, localized internal-error
        /// text in a box of the requested size.
        /// </summary>
        public static void RenderException(TextWriter writer, string exceptionMessage, Unit width, Unit height) {
            using(var htmlWriter = new HtmlTextWriter(writer)) {
                htmlWriter.RenderBeginTag("script");
                htmlWriter.WriteLine("console.error(\"" + exceptionMessage + "\");");
                htmlWriter.RenderEndTag();
                htmlWriter.AddStyleAttribute("width", width.ToString());
                htmlWriter.AddStyleAttribute("height", height.ToString());
                htmlWriter.AddStyleAttribute("display", "flex");
                htmlWriter.AddStyleAttribute("justify-content", "center");
                htmlWriter.AddStyleAttribute("align-items", "center");
                htmlWriter.AddAttribute("class", "dx-dashboard-typography");
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);
                htmlWriter.WriteLine(DashboardLocalizer.GetString(DashboardStringId.InternalErrorId));
                htmlWriter.RenderEndTag();
            }
        }
    }
}
