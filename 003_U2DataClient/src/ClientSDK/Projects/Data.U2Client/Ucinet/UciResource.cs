/*
 * Serves localized strings by key from an embedded resource set through one shared
 * ResourceManager. The manager is created the first time ResourceManager is read and is then kept
 * in a static field for later calls. Each string property asks that manager for its own key, using
 * the culture held in Culture. Because the fields are static, setting Culture changes the lookups
 * made by every caller afterwards.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.CodeDom.Compiler;

namespace U2.Data.Client.Ucinet
{
    [ObfuscationAttribute(Exclude=true), GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0"), DebuggerNonUserCode()]
    internal class UciResource
    {

        /// <summary>
        /// Cached manager that starts as null and is filled by the first read of ResourceManager,
        /// then reused.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Culture override for lookups. While it is null, ResourceManager uses the current
        /// thread's UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal UciResource()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Casting to object makes this a plain reference check, so no overloaded equality
                // operator runs.
                if ((object)(resourceMan) == null)
                {
                    // Resources are found by this base name in the assembly that contains
                    // UciResource. A missing resource set is reported only when GetString is
                    // called, not here.
                    resourceMan = new ResourceManager("IBM.Data.U2.Ucinet.UciResource", typeof(UciResource).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                // Only later lookups are affected. A string that was read before this set keeps
                // its old culture.
                resourceCulture = value;
            }
        }

        internal static string CP_NOT_SUPPORTED
        {
            get
            {
                // The key matches the property name. GetString falls back through parent cultures
                // to the neutral resources, and it returns null if the key is missing from all of
                // them.
                return ResourceManager.GetString("CP_NOT_SUPPORTED", resourceCulture);
            }
        }

        internal static string DEFAULT_SERVICE_TYPE
        {
            get
            {
                return ResourceManager.GetString("DEFAULT_SERVICE_TYPE", resourceCulture);
            }
        }

        internal static string DEVICE_NAME
        {
            get
            {
                return ResourceManager.GetString("DEVICE_NAME", resourceCulture);
            }
        }

        internal static string DEVICE_SUBKEY
        {
            get
            {
                return ResourceManager.GetString("DEVICE_SUBKEY", resourceCulture);
            }
        }

        internal static string ERROR_CODE
        {
            get
            {
                return ResourceManager.GetString("ERROR_CODE", resourceCulture);
            }
        }

        internal static string MAC_ADDRESS
        {
            get
            {
                return ResourceManager.GetString("MAC_ADDRESS", resourceCulture);
            }
        }

        internal static string MISMATCH_CP
        {
            get
            {
                return ResourceManager.GetString("MISMATCH_CP", resourceCulture);
            }
        }

        internal static string NO_DATA_FOUND
        {
            get
            {
                return ResourceManager.GetString("NO_DATA_FOUND", resourceCulture);
            }
        }

        internal static string TRACE_FILE_NAME
        {
            get
            {
                // Like every property here, nothing is cached per string. Each read calls the
                // manager again, so the value tracks the current Culture.
                return ResourceManager.GetString("TRACE_FILE_NAME", resourceCulture);
            }
        }

        internal static string UNIDATA_DATABASE
        {
            get
            {
                return ResourceManager.GetString("UNIDATA_DATABASE", resourceCulture);
            }
        }

        internal static string UNIDATA_SERVER
        {
            get
            {
                return ResourceManager.GetString("UNIDATA_SERVER", resourceCulture);
            }
        }

        internal static string UNIVERSE_DATABASE
        {
            get
            {
                return ResourceManager.GetString("UNIVERSE_DATABASE", resourceCulture);
            }
        }

        internal static string UNIVERSE_SERVER
        {
            get
            {
                return ResourceManager.GetString("UNIVERSE_SERVER", resourceCulture);
            }
        }

        internal static string UNKNOWN_ERROR
        {
            get
            {
                // Same lookup pattern as the properties above. Rename the key here if the entry in
                // the resource file is renamed, because the string is only resolved at run time.
                return ResourceManager.GetString("UNKNOWN_ERROR", resourceCulture);
            }
        }
    }
}
