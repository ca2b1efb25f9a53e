// Stand-in for the DevExpress engine's web resource internals (DevExpress.Web.Internal: HttpUtils, ResourceManager,
// the registrators, RegistrationUtils, ThirdPartyRegistrationUtils, AspNetCoreSecureDataConverter, ConfigurationSettings).
// Not the maker's code: written from 002's calls. Registered resources live in the request's HttpContext.Items;
// the engine's client scripts and styles are not part of this stand-in, so their URLs are only named, not served.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using DevExpress.Compatibility.System.Web;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;

namespace DevExpress.Web.Internal {
    public static class ConfigurationSettings {
        public static bool UseIntegratedClientSideResources { get; set; } = true;
    }

    [AttributeUsage(AttributeTargets.All)]
    public class DXHelpExcludeAttribute : Attribute {
        public DXHelpExcludeAttribute(bool exclude) {
            Exclude = exclude;
        }
        public bool Exclude { get; }
    }

    public class HttpUtils {
        static readonly FileExtensionContentTypeProvider contentTypes = new FileExtensionContentTypeProvider();

        public HttpUtils(HttpContext httpContext) {
            HttpContext = httpContext;
        }
        public HttpContext HttpContext { get; }

        public static string GetContentType(string fileName) {
            return contentTypes.TryGetContentType(fileName, out string contentType) ? contentType : "application/octet-stream";
        }
        internal T GetRequestItem<T>() where T : new() {
            string key = typeof(T).FullName;
            if(!(HttpContext.Items[key] is T item)) {
                item = new T();
                HttpContext.Items[key] = item;
            }
            return item;
        }
    }

    public abstract class ResourceRegistrator {
        public Dictionary<string, string> RegisteredResources { get; } = new Dictionary<string, string>();
        public List<string> ResourcesForRender { get; } = new List<string>();

        internal void Register(Type type, string resourceName) {
            if(RegisteredResources.ContainsKey(resourceName))
                return;
            string url = "/_dx/" + type.Assembly.GetName().Name + "/" + resourceName;
            RegisteredResources.Add(resourceName, url);
            ResourcesForRender.Add(url);
        }
    }
    public class CssResourceRegistrator : ResourceRegistrator {
    }
    public class ScriptResourceRegistrator : ResourceRegistrator {
    }

    public class ScriptBlocksRegistrator {
        public Dictionary<string, string> RegisteredScriptBlocks { get; } = new Dictionary<string, string>();
        public List<string> ScriptBlocksForRender { get; } = new List<string>();
    }

    public class ResourceManager {
        readonly HttpUtils httpUtils;

        public ResourceManager(HttpUtils httpUtils) {
            this.httpUtils = httpUtils;
        }
        public CssResourceRegistrator CssRegistrator { get { return httpUtils.GetRequestItem<CssResourceRegistrator>(); } }
        public ScriptResourceRegistrator ScriptRegistrator { get { return httpUtils.GetRequestItem<ScriptResourceRegistrator>(); } }

        public void RegisterScriptResource(Page page, Type type, string resourceName) {
            ScriptRegistrator.Register(type, resourceName);
        }
        public void RegisterScriptResource(Page page, Type type, string resourceName, bool useStandardRegistration) {
            ScriptRegistrator.Register(type, resourceName);
        }
        public void RegisterCssResource(Page page, Type type, string resourceName) {
            CssRegistrator.Register(type, resourceName);
        }
        public void RegisterCssResource(Page page, Type type, string resourceName, bool useStandardRegistration) {
            CssRegistrator.Register(type, resourceName);
        }
        internal string RenderResources() {
            var html = new StringBuilder();
            foreach(string url in CssRegistrator.ResourcesForRender)
                html.AppendLine($"<link rel=\"stylesheet\" href=\"{WebUtility.HtmlEncode(url)}\" />");
            foreach(string url in ScriptRegistrator.ResourcesForRender)
                html.AppendLine($"<script src=\"{WebUtility.HtmlEncode(url)}\"></script>");
            foreach(string script in new ScriptBlocksManager(httpUtils).ScriptBlocksRegistrator.ScriptBlocksForRender)
                html.AppendLine("<script>" + script + "</script>");
            return html.ToString();
        }
    }

    public class ScriptBlocksManager {
        readonly HttpUtils httpUtils;

        public ScriptBlocksManager(HttpUtils httpUtils) {
            this.httpUtils = httpUtils;
        }
        public ScriptBlocksRegistrator ScriptBlocksRegistrator { get { return httpUtils.GetRequestItem<ScriptBlocksRegistrator>(); } }

        public void RegisterScriptBlock(Page page, string name, string script) {
            if(ScriptBlocksRegistrator.RegisteredScriptBlocks.TryAdd(name, script))
                ScriptBlocksRegistrator.ScriptBlocksForRender.Add(script);
        }
    }

    public class ThirdPartyRegistrationUtils {
        protected ResourceManager ResourceManager { get; }

        public ThirdPartyRegistrationUtils(HttpUtils httpUtils) {
            ResourceManager = new ResourceManager(httpUtils);
        }
        public void RegisterJQueryScript(Page page) {
            ResourceManager.RegisterScriptResource(page, GetType(), "jquery.js");
        }
        public void RegisterKnockoutScript(Page page) {
            ResourceManager.RegisterScriptResource(page, GetType(), "knockout.js");
        }
        public void RegisterJsZipScript(Page page) {
            ResourceManager.RegisterScriptResource(page, GetType(), "jszip.js");
        }
    }

    public class RegistrationUtils : ThirdPartyRegistrationUtils {
        public RegistrationUtils(HttpUtils httpUtils) : base(httpUtils) { }

        public void RegisterGlobalizeScript(Page page) {
            ResourceManager.RegisterScriptResource(page, GetType(), "globalize.js");
        }
        public void RegisterAceEditorScript(Page page) {
            ResourceManager.RegisterScriptResource(page, GetType(), "ace.js");
        }
        public void RegisterAceEditorJsonWorker(Page page) {
            ResourceManager.RegisterScriptResource(page, GetType(), "ace-worker-json.js");
        }
        public void RegisterAceEditorStyles(Page page, bool isLight) {
            ResourceManager.RegisterCssResource(page, GetType(), isLight ? "ace-theme-light.css" : "ace-theme-dark.css");
        }
        public void RegisterDevExtremeBaseScript(Page page, Type type) {
            ResourceManager.RegisterScriptResource(page, type, "dx.core.js");
        }
        public void RegisterDevExtremeWebWidgetsScript(Page page, Type type) {
            ResourceManager.RegisterScriptResource(page, type, "dx.web.js");
        }
        public void RegisterDevExtremeVizWidgetsScript(Page page, Type type) {
            ResourceManager.RegisterScriptResource(page, type, "dx.viz.js");
        }
        public void RegisterDevExtremeCss(Page page, Type type, string colorScheme) {
            ResourceManager.RegisterCssResource(page, type, "dx." + colorScheme + ".css");
        }
        public void RegisterDxDesignerScripts(Page page) {
            ResourceManager.RegisterScriptResource(page, GetType(), "dx-designer.js");
        }
        public void RegisterDxDesignerCss(Page page, string colorScheme) {
            ResourceManager.RegisterCssResource(page, GetType(), "dx-designer." + colorScheme + ".css");
        }
        public void RegisterDxQueryBuilderScripts(Page page) {
            ResourceManager.RegisterScriptResource(page, GetType(), "dx-querybuilder.js");
        }
        public void RegisterDxQueryBuilderCss(Page page) {
            ResourceManager.RegisterCssResource(page, GetType(), "dx-querybuilder.css");
        }
        public void RegisterClientRichEditScript(Page page) {
            ResourceManager.RegisterScriptResource(page, GetType(), "dx-richedit.js");
        }
        public void RegisterClientRichEditCss(Page page) {
            ResourceManager.RegisterCssResource(page, GetType(), "dx-richedit.css");
        }
        public string GetHtmlResource(Type type, string resourceName) {
            using(Stream stream = type.Assembly.GetManifestResourceStream(resourceName)) {
                if(stream == null)
                    return null;
                using(var reader = new StreamReader(stream))
                    return reader.ReadToEnd();
            }
        }
    }

    public class AspNetCoreSecureDataConverter {
        readonly IDataProtector protector;

        public AspNetCoreSecureDataConverter(IDataProtectionProvider provider, string purpose) {
            protector = provider.CreateProtector(purpose);
        }
        public string Protect(string data) {
            return protector.Protect(data);
        }
        public string Unprotect(string protectedData) {
            return protector.Unprotect(protectedData);
        }
    }
}
