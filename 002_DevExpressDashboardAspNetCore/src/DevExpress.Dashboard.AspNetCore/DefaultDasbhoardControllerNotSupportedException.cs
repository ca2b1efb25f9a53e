/*
 * Exception raised when routing targets the built-in dashboard controller instead of a descendant.
 * Its fixed message tells the caller to create a DashboardController descendant and pass its name
 * to the MapDashboardRoute overload. ObsoleteMessage is a public constant holding related
 * guidance, so it can be used where C# requires a constant, such as an attribute argument.
 */
using System;

namespace DevExpress.DashboardWeb.Native {
    public class DefaultDasbhoardControllerNotSupportedException : Exception {
        public const string ObsoleteMessage = "Use the MapDashboardRoute overload with the controllerName parameter instead. Create the DevExpress.DashboardAspNetCore.DashboardController descendant and pass its name as the controllerName parameter's value. For more information, see the following BC article: https://docs.vendor.example/Dashboard_BC1018632.aspx.";
        public DefaultDasbhoardControllerNotSupportedException() :
            base("Routing to a built-in DevExpress.DashboardAspNetCore.DashboardContoller is not allowed. Create the DevExpress.DashboardAspNetCore.DashboardController descendant and pass its name to the MapDashboardRoute method overload with the controllerName parameter. For more information, see the following BC article: https://docs.vendor.example/Dashboard_BC1018632.aspx.") { }
    }
}
