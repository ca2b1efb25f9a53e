/*
 * Registers dashboard client resources for an ASP.NET Core page type by handing three adapters,
 * all built on the same HttpUtils, to ResourcesRegistratorBase. It can also strip the default
 * dashboard stylesheets afterwards. UnregisterDefaultCss removes matching entries from a CSS
 * registrator and named style script blocks from a script-block registrator, both reached through
 * managers this class creates itself. Each matching entry is dropped from both the registered map
 * and the render list.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DevExpress.DashboardWeb.Native;
using DevExpress.Web.Internal;
namespace DevExpress.DashboardAspNetCore.Native
{
    public class AspNetCoreResourcesRegistrator : ResourcesRegistratorBase<DevExpress.Compatibility.System.Web.Page>
    {
        ResourceManager ResourceManager { get; }
        ScriptBlocksManager ScriptBlocksManager { get; }
        public AspNetCoreResourcesRegistrator(HttpUtils httpUtils)
            : base(
            new ResourceManagerAdapter(httpUtils),
            new RegistrationUtilsAdapter(httpUtils),
            new ThirdPartyRegistrationUtilsAdapter(httpUtils)
            )
        {
            // These managers are separate instances from the adapters given to the base; the
            // unregister methods reach registrators only through them.
            ResourceManager = new ResourceManager(httpUtils);
            ScriptBlocksManager = new ScriptBlocksManager(httpUtils);
        }
        public void UnregisterDefaultCss(string defaultColorSchema)
        {
            // Dots are escaped before formatting, so the placeholder becomes an unescaped
            // wildcard; a key such as dx-dashboard.light.min.css with that prefix matches for any
            // scheme segment.
            string pattern = string.Format("DevExpress.DashboardWeb.ClientResources.css.dx-dashboard.{0}.min.css".Replace(".", @"\."), ".*");
            UnregisterDefaultCssCore(pattern);
            UnregisterDefaultStylesScriptBlocks("DashboardColorScheme");
            UnregisterDefaultStylesScriptBlocks("AceTheme");
        }
        /// <summary>
        /// Empty body, so no scripts-checker resource is registered for this page type.
        /// </summary>
        protected override void RegisterScriptsCheckerResource(DevExpress.Compatibility.System.Web.Page page)
        {
        }
        void UnregisterDefaultCssCore(string cssTemplate)
        {
            List<string> toRemoveKeys = new List<string>();
            // The regex is unanchored, so a match anywhere in a key counts.
            Regex regEx = new Regex(cssTemplate);
            CssResourceRegistrator cssRegistrator = ResourceManager.CssRegistrator;
            foreach (string key in cssRegistrator.RegisteredResources.Keys)
            {
                if (regEx.IsMatch(key))
                {
                    toRemoveKeys.Add(key);
                }
            }
            // Keys are collected first and removed in this second pass, so the Keys collection is
            // not changed while it is being enumerated.
            foreach (string key in toRemoveKeys)
            {
                // The render entry is looked up by key, so it must be removed before the key
                // leaves RegisteredResources.
                cssRegistrator.ResourcesForRender.Remove(cssRegistrator.RegisteredResources[key]);
                cssRegistrator.RegisteredResources.Remove(key);
            }
        }
        void UnregisterDefaultStylesScriptBlocks(string styleBlockName)
        {
            // Only the first key ending with the block name is removed; an empty key means none
            // matched, and nothing is changed.
            string key = string.Empty;
            ScriptBlocksRegistrator registrator = ScriptBlocksManager.ScriptBlocksRegistrator;
            foreach (string currKey in registrator.RegisteredScriptBlocks.Keys)
            {
                if (currKey.EndsWith(styleBlockName))
                {
                    key = currKey;
                    break;
                }
            }
            if (!string.IsNullOrEmpty(key))
            {
                registrator.ScriptBlocksForRender.Remove(registrator.RegisteredScriptBlocks[key]);
                registrator.RegisteredScriptBlocks.Remove(key);
            }
        }
    }
}
