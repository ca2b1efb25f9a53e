/*
 * Adds Dashboard entry points to BuilderFactory so a view can start a DashboardBuilder fluent
 * chain that shares the factory's HtmlHelper. The chain can start without a name or with one.
 */
using System.Collections.Concurrent;
using DevExpress.AspNetCore.Controls;
using DevExpress.DashboardAspNetCore;
using DevExpress.DashboardCommon;
using DevExpress.DashboardWebCommon;
using Microsoft.AspNetCore.Mvc.Routing;

namespace DevExpress.AspNetCore {
    public static class BuilderFactoryExtension {
        public static DashboardBuilder Dashboard(this BuilderFactory factory) {
            return new DashboardBuilder(factory.HtmlHelper);
        }

        /// <summary>
        /// Passing the name here has the same effect as calling Name later. If neither is done,
        /// rendering writes an error box instead of the control.
        /// </summary>
        public static DashboardBuilder Dashboard(this BuilderFactory factory, string name) {
            return new DashboardBuilder(factory.HtmlHelper, name);
        }

    }
}
