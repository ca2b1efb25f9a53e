// Stand-in for the DevExpress engine's localization and culture data (DevExpress.Web.Resources, its .Native part,
// DevExpress.Web.Localization, DevExpress.DashboardCommon.Localization). Not the maker's code: written from 002's calls.
// Messages are the JSON files under Localization/ (embedded as "<namespace>.messages[.<culture>].json");
// culture data comes from .NET's CultureInfo.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using DevExpress.Web.Internal;
using DevExpress.Web.Resources.Native;

namespace DevExpress.Web.Resources.Native {
    public class ResourceFileInfo {
        public ResourceFileInfo(Assembly assembly, string resourceName, string cultureName) {
            Assembly = assembly;
            ResourceName = resourceName;
            CultureName = cultureName;
        }
        public Assembly Assembly { get; }
        public string ResourceName { get; }
        public string CultureName { get; }

        internal static IEnumerable<ResourceFileInfo> Find(Assembly assembly, string resourceNamespace) {
            string prefix = resourceNamespace + ".messages";
            foreach(string name in assembly.GetManifestResourceNames().Where(n => n.StartsWith(prefix) && n.EndsWith(".json"))) {
                string culture = name.Substring(prefix.Length, name.Length - prefix.Length - ".json".Length).TrimStart('.');
                yield return new ResourceFileInfo(assembly, name, culture);
            }
        }
    }

    public class LocalizationFilesSet : IEnumerable<ResourceFileInfo> {
        readonly List<ResourceFileInfo> files;

        public LocalizationFilesSet(Type type, ResourceFileInfo[] additionalFiles) {
            files = ResourceFileInfo.Find(type.Assembly, type.Namespace).Concat(additionalFiles).ToList();
        }
        public IEnumerator<ResourceFileInfo> GetEnumerator() {
            return files.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }

    public static class LocalizationInitializerHelper {
        public static ResourceFileInfo[] GetLocalizationResources() {
            return ResourceFileInfo.Find(typeof(LocalizationInitializerHelper).Assembly, "DevExpress.DashboardWeb").ToArray();
        }
    }

    public static class LocalizationGenerator {
        public static Dictionary<string, string> CreateLocalizationSet(IEnumerable<ResourceFileInfo> resources, CultureInfo culture) {
            var messages = new Dictionary<string, string>();
            var cultures = new[] { string.Empty, culture.TwoLetterISOLanguageName, culture.Name };
            foreach(ResourceFileInfo resource in resources.Where(r => cultures.Contains(r.CultureName, StringComparer.OrdinalIgnoreCase)).OrderBy(r => r.CultureName.Length)) {
                using(Stream stream = resource.Assembly.GetManifestResourceStream(resource.ResourceName)) {
                    foreach(var message in JsonSerializer.Deserialize<Dictionary<string, string>>(stream))
                        messages[message.Key] = message.Value;
                }
            }
            return messages;
        }
        internal static string GetString(IEnumerable<ResourceFileInfo> resources, string key) {
            return CreateLocalizationSet(resources, CultureInfo.CurrentUICulture).TryGetValue(key, out string message) ? message : key;
        }
    }
}

namespace DevExpress.Web.Resources {
    public static class CldrDataUtils {
        public static string GetSupplementalJson() {
            var supplemental = new Dictionary<string, object> {
                { "supplemental", new Dictionary<string, object> { { "likelySubtags", new Dictionary<string, object>() } } }
            };
            return HtmlConvertor.ToJSON(supplemental);
        }
        public static string GetCldrDataJson(string cultureName, string twoLetterISOLanguageName) {
            CultureInfo culture = CultureInfo.GetCultureInfo(cultureName);
            NumberFormatInfo numbers = culture.NumberFormat;
            var symbols = new Dictionary<string, object> {
                { "decimal", numbers.NumberDecimalSeparator },
                { "group", numbers.NumberGroupSeparator },
                { "percentSign", numbers.PercentSymbol },
                { "minusSign", numbers.NegativeSign }
            };
            var data = new Dictionary<string, object> {
                { "identity", new Dictionary<string, object> { { "language", twoLetterISOLanguageName } } },
                { "numbers", new Dictionary<string, object> { { "defaultNumberingSystem", "latn" }, { "symbols-numberSystem-latn", symbols } } }
            };
            var main = new Dictionary<string, object> { { "main", new Dictionary<string, object> { { cultureName, data } } } };
            return HtmlConvertor.ToJSON(main);
        }
    }
}

namespace DevExpress.Web.Localization {
    public enum ASPxperienceStringId {
        UnknownError
    }

    public static class ASPxperienceLocalizer {
        public static string GetString(ASPxperienceStringId id) {
            return LocalizationGenerator.GetString(ResourceFileInfo.Find(typeof(ASPxperienceLocalizer).Assembly, typeof(ASPxperienceLocalizer).Namespace), "ASPxperienceStringId." + id);
        }
    }
}

namespace DevExpress.DashboardCommon.Localization {
    public enum DashboardStringId {
        InternalErrorId
    }

    public static class DashboardLocalizer {
        public static string GetString(DashboardStringId id) {
            return LocalizationGenerator.GetString(LocalizationInitializerHelper.GetLocalizationResources(), "DashboardStringId." + id);
        }
    }
}
