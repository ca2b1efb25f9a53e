/*
 * Resource filter that strips model-binding value providers before an action binds, keeping
 * query-string and route providers, and form providers too when DisableFormValueProvider is false.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using DevExpress.Web.Internal;
using System.Linq;
using System;
namespace DevExpress.DashboardAspNetCore.Native {
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class DisableFormBindingAttribute : Attribute, IResourceFilter {
        /// <summary>
        /// True by default, which removes form factories along with the others; false keeps them.
        /// </summary>
        public bool DisableFormValueProvider { get; set; } = true;
        public void OnResourceExecuting(ResourceExecutingContext context) {
            context.ValueProviderFactories
                .Where(x =>
                    !x.GetType().IsAssignableFrom(typeof(QueryStringValueProviderFactory)) &&
                    !x.GetType().IsAssignableFrom(typeof(RouteValueProviderFactory)) &&
                    (DisableFormValueProvider || !x.GetType().IsAssignableFrom(typeof(FormValueProviderFactory)))
                )
                .ToList()
                .ForEach(providerFactory =>
                     context.ValueProviderFactories.Remove(providerFactory)
                );
        }
        public void OnResourceExecuted(ResourceExecutedContext context) { }
    }
}
