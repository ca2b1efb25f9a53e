/*
 * Builds the dictionary of client-side dashboard localization strings by combining the resources
 * found through ResFinder with those from LocalizationInitializerHelper.
 */
using DevExpress.Web.Resources.Native;
using System.Collections.Generic;
using System;
using System.Globalization;
using System.Linq;
using DevExpress.DashboardWeb.Native;
using DevExpress.DataAccess;
namespace DevExpress.DashboardAspNetCore.Native {
    public static class LocalizationInitializer {
        public static Dictionary<string, string> GetLocalization() {
            ResourceFileInfo[] localizationResources = LocalizationInitializerHelper.GetLocalizationResources();
            IEnumerable<ResourceFileInfo> resources = new LocalizationFilesSet(typeof(ResFinder), Array.Empty<ResourceFileInfo>()).Concat(localizationResources);
            // CurrentUICulture is read at call time, so the result follows the UI culture of the
            // calling thread.
            return LocalizationGenerator.CreateLocalizationSet(resources, CultureInfo.CurrentUICulture);
        }
    }
}
