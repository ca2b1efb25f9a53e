/*
 * Lazily locates and caches two assemblies through static properties. The printing core assembly
 * is loaded by a fixed name. The data assembly is first matched among assemblies already loaded in
 * the current AppDomain, then tried against a fixed list of version-suffixed names, and finally
 * loaded by its bare name.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;

namespace DevExpress.XtraPrinting.NativeWrappers {
    static class ImplementHelper {
        static Assembly printingCoreAssembly;
        static Assembly dataAssembly;
        internal static Assembly PrintingCoreAssembly {
            get {
                if(printingCoreAssembly == null) {
                    printingCoreAssembly = Assembly.Load("DevExpress.Printing.Core");
                }
                return printingCoreAssembly;
            }
        }

        internal static Assembly DataAssembly {
            get {
                if(dataAssembly == null) {
                    dataAssembly = AssemblyLoad("DevExpress.Data.");
                }
                return dataAssembly;
            }
        }

        /// <summary>
        /// Returns the first load that succeeds. A failed versioned load is swallowed and the next
        /// suffix is tried, so only the final bare-name load can throw.
        /// </summary>
        static Assembly AssemblyLoad(string name) {
            Assembly result = GetLoadedAssembly(name);
            if(result != null) {
                return result;
            }
            string[] versions = new string[] { "v20.1", "v20.2", "v21.1", "v21.2", "v22.1", "v22.2" };
            foreach(string version in versions) {
                try {
                    result = Assembly.Load(name + version);
                } catch {
                    continue;
                }
                return result;
            }
            return Assembly.Load(name);
        }
        static Assembly GetLoadedAssembly(string name) {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach(Assembly assembly in assemblies) {
                string assemblyName = assembly.GetName().Name;
                // For example, with name "DevExpress.Data." the pattern accepts
                // "DevExpress.Data.v21.2" but not "DevExpress.Data.v21.2.Desktop".
                if(assemblyName == name || Regex.IsMatch(assemblyName, "^" + Regex.Escape(name) + @"v\d+\.\d+$")) {
                    return assembly;
                }
            }
            return null;
        }
    }
}
