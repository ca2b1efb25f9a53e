/*
 * MVC exception filter that turns an unhandled action exception into a JSON body with a single
 * Message field, using the HTTP status code chosen by DashboardExceptionHelperCore. The real
 * exception message is sent only when the host runs in the Development environment; elsewhere a
 * generic localized unknown-error text is used.
 */
using System;
using System.Collections;
using System.Text;
using DevExpress.DashboardCommon.Native;
using DevExpress.DashboardCommon.Localization;
using DevExpress.Web.Internal;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Hosting;
using DevExpress.Data.Filtering;
using DevExpress.Data.Utils.ServiceModel;
using DevExpress.Web.Localization;
using DevExpress.Web;
using DevExpress.DashboardWeb.Native;
namespace DevExpress.DashboardAspNetCore.Native
{
    public class DashboardExceptionFilter : IExceptionFilter
    {
        internal bool isDevelopmentMode;
        /// <summary>
        /// Static, so one setting applies to every filter instance; when false the result is still
        /// assigned, but the exception is not marked as handled.
        /// </summary>
        public static bool HandleException = true;
        public DashboardExceptionFilter(IWebHostEnvironment hostingEnvironment)
        {
            isDevelopmentMode = hostingEnvironment.IsDevelopment();
        }
        private string GetJson(Exception exception)
        {
            Hashtable settings = new Hashtable();
            string message = isDevelopmentMode ? exception.Message : ASPxperienceLocalizer.GetString(ASPxperienceStringId.UnknownError);
            settings.Add("Message", message);
            var serializer = new AspNetCoreJsonSerializer();
            return serializer.ObjectToJson(settings);
        }
        public virtual void OnException(ExceptionContext context)
        {
            // Exceptions another filter has already handled are left untouched.
            if (context.ExceptionHandled || context.Exception == null) return;
            context.Result = new ContentResult
            {
                Content = GetJson(context.Exception),
                ContentType = "application/json",
                StatusCode = DashboardExceptionHelperCore.GetHttpStatusCode(context.Exception)
            };
            context.ExceptionHandled = HandleException;
        }
    }
}
