// Stand-in for the DevExpress engine's ASP.NET Core glue (DevExpress.AspNetCore.Internal and .Controls, and the
// Html.DevExpress() entry point of views). Not the maker's code: written from 002's calls and its view.
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using DevExpress.AspNetCore.Controls;
using DevExpress.Web.Internal;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.DependencyInjection;

namespace DevExpress.AspNetCore.Internal {
    public interface IApplicationConfigurator {
        void Configure(IApplicationBuilder applicationBuilder);
    }
    public interface IServiceRegistrator {
        void Register(IServiceCollection services);
    }
    public interface ICssRegistrator {
        void RegisterCss(HttpUtils httpUtils);
    }
    public interface IScriptRegistrator {
        void RegisterScripts(HttpUtils httpUtils);
    }

    // Serves the client widgets' icon fonts in the product; this stand-in has none, so it hands every request on.
    public class DevExtremeFontProviderMiddleware {
        readonly RequestDelegate next;

        public DevExtremeFontProviderMiddleware(RequestDelegate next) {
            this.next = next;
        }
        public static bool UseDevExtremeFontProviderMiddleware { get; set; }

        public Task Invoke(HttpContext context) {
            return next(context);
        }
    }
}

namespace DevExpress.AspNetCore.Controls {
    public class BuilderFactory {
        public BuilderFactory(IHtmlHelper htmlHelper) {
            HtmlHelper = htmlHelper;
        }
        public IHtmlHelper HtmlHelper { get; }

        // The style sheets, scripts and script blocks registered for this request, as tags, written when the view is written.
        public IHtmlContent Resources() {
            return new ResourcesHtmlContent(new ResourceManager(new HttpUtils(HtmlHelper.ViewContext.HttpContext)));
        }

        class ResourcesHtmlContent : IHtmlContent {
            readonly ResourceManager resourceManager;

            public ResourcesHtmlContent(ResourceManager resourceManager) {
                this.resourceManager = resourceManager;
            }
            public void WriteTo(TextWriter writer, HtmlEncoder encoder) {
                writer.Write(resourceManager.RenderResources());
            }
        }
    }
}

namespace DevExpress.AspNetCore {
    public static class HtmlHelperExtension {
        public static BuilderFactory DevExpress(this IHtmlHelper htmlHelper) {
            return new BuilderFactory(htmlHelper);
        }
    }
}
