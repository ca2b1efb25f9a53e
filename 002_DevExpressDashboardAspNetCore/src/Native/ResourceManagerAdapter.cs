/*
 * Adapts ResourceManager to the page-typed IResourceManager interface given to
 * ResourcesRegistratorBase. Script and CSS resource registration goes to the inherited overloads,
 * with and without the useStandardRegistration flag. Script blocks instead go through a
 * ScriptBlocksManager built from the HttpUtils kept at construction.
 */
using System;
using DevExpress.DashboardWeb.Native;
using DevExpress.Web.Internal;
namespace DevExpress.DashboardAspNetCore.Native
{
    public class ResourceManagerAdapter : ResourceManager, IResourceManager<DevExpress.Compatibility.System.Web.Page>
    {
        /// <summary>
        /// Kept because every RegisterScriptBlock call builds its own ScriptBlocksManager from it.
        /// </summary>
        private readonly HttpUtils httpUtils;
        public ResourceManagerAdapter(HttpUtils httpUtils) : base(httpUtils)
        {
            this.httpUtils = httpUtils;
        }
        public void RegisterScriptBlock(DevExpress.Compatibility.System.Web.Page page, string name, string script)
        {
            // A fresh manager is created on every call; nothing is cached between calls.
            ScriptBlocksManager scriptBlocksManager = new ScriptBlocksManager(httpUtils);
            scriptBlocksManager.RegisterScriptBlock(page, name, script);
        }
        /// <summary>
        /// Always returns false, so no custom dashboard theme is registered through this adapter.
        /// </summary>
        public bool TryRegisterDashboardCustomTheme(DevExpress.Compatibility.System.Web.Page page, string themeName)
        {
            return false;
        }
        #region IResourceManager
        /// <summary>
        /// As in the other adapters, these explicit implementations call the inherited overloads by
        /// simple name, not themselves.
        /// </summary>
        void IResourceManager<DevExpress.Compatibility.System.Web.Page>.RegisterScriptResource(DevExpress.Compatibility.System.Web.Page page, Type type, string resourceName)
        {
            RegisterScriptResource(page, type, resourceName);
        }
        void IResourceManager<DevExpress.Compatibility.System.Web.Page>.RegisterScriptResource(DevExpress.Compatibility.System.Web.Page page, Type type, string resourceName, bool useStandardRegistration)
        {
            RegisterScriptResource(page, type, resourceName, useStandardRegistration);
        }
        void IResourceManager<DevExpress.Compatibility.System.Web.Page>.RegisterCssResource(DevExpress.Compatibility.System.Web.Page page, Type type, string resourceName)
        {
            RegisterCssResource(page, type, resourceName);
        }
        void IResourceManager<DevExpress.Compatibility.System.Web.Page>.RegisterCssResource(DevExpress.Compatibility.System.Web.Page page, Type type, string resourceName, bool useStandardRegistration)
        {
            RegisterCssResource(page, type, resourceName, useStandardRegistration);
        }
        #endregion
    }
}
