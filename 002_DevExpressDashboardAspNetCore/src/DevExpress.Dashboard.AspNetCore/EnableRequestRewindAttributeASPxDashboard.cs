/*
 * Resource filter attribute that turns on request body buffering before the rest of the action
 * pipeline runs, so the body can be read more than once. The after-execution hook does nothing.
 */
using System;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Filters;

namespace DevExpress.DashboardWeb.Native {
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class EnableRequestRewindAttribute : Attribute, IResourceFilter {
        public void OnResourceExecuting(ResourceExecutingContext context) {
            context.HttpContext.Request.EnableBuffering();
        }
        public void OnResourceExecuted(ResourceExecutedContext context) { }
    }
}
