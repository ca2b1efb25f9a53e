/*
 * Resource filter that lets large form posts through by installing a form feature with raised
 * key-length, value-length and value-count limits before the form is read.
 */
using System;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc.Filters;
namespace DevExpress.DashboardAspNetCore.Native {
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class OverrideFormSizeLimitAttribute : Attribute, IResourceFilter {
        public void OnResourceExecuting(ResourceExecutingContext context) {
            var features = context.HttpContext.Features;
            var formFeature = features.Get<IFormFeature>();
            // Replaces the feature only when no form has been read yet, leaving an already parsed
            // form as it is. All three limits use the same fixed value.
            if(formFeature == null || formFeature.Form == null) {
                features.Set<IFormFeature>(new FormFeature(context.HttpContext.Request,
                    new FormOptions { ValueLengthLimit = 1009100000, ValueCountLimit = 1009100000, KeyLengthLimit = 1009100000 }));
            }
        }
        public void OnResourceExecuted(ResourceExecutedContext context) { }
    }
}
