// Stand-in for the DevExpress data-access and utility types that 002 calls (DevExpress.DataAccess, DevExpress.Data.Entity,
// DevExpress.Security.Resources, DevExpress.Utils, DevExpress.Utils.Url), and for the namespaces 002 names in its usings
// without using a type from them. Not the maker's code: written from 002's calls.
using System;
using System.IO;

namespace DevExpress.DataAccess {
    public interface IDataSourceProtectionService {
    }
    public class StubDataSourceProtectionService : IDataSourceProtectionService {
    }
    // Marks the assembly and namespace that hold the data-access localization messages.
    public class ResFinder {
    }
}

namespace DevExpress.Data.Entity {
    public interface IConnectionStringInfo {
        string Name { get; }
        string RunTimeConnectionString { get; }
        string ProviderName { get; }
    }
    public class ConnectionStringInfo : IConnectionStringInfo {
        public string Name { get; set; }
        public string RunTimeConnectionString { get; set; }
        public string ProviderName { get; set; }
    }
}

namespace DevExpress.Security.Resources {
    // Which URIs a resource may be read from: StaticResources allows local files and http(s).
    public class AccessSettings {
        public static AccessSettings StaticResources { get; } = new AccessSettings("file", "http", "https");

        readonly string[] schemes;
        AccessSettings(params string[] schemes) {
            this.schemes = schemes;
        }
        internal bool Allows(Uri uri) {
            return Array.IndexOf(schemes, uri.Scheme) >= 0;
        }
    }
}

namespace DevExpress.Utils {
    public static class UriCreator {
        public static Uri CreateUri(string uriString, DevExpress.Security.Resources.AccessSettings accessSettings) {
            if(string.IsNullOrEmpty(uriString) || !Uri.TryCreate(uriString, UriKind.Absolute, out Uri uri))
                return null;
            return accessSettings.Allows(uri) ? uri : null;
        }
    }
}

namespace DevExpress.Utils.Url {
    // Maps "~/path" and "/path" to files under the root folder; other URIs are left as they are.
    public class FileUrlResolver {
        readonly string root;

        public FileUrlResolver(string root) {
            this.root = root;
        }
        public string MapPath(string url, string basePath) {
            if(string.IsNullOrEmpty(url) || root == null)
                return url;
            if(url.StartsWith("~/") || url.StartsWith("/"))
                return Path.GetFullPath(Path.Combine(root, url.TrimStart('~', '/')));
            return Uri.IsWellFormedUriString(url, UriKind.Absolute) ? url : Path.GetFullPath(Path.Combine(root, basePath ?? string.Empty, url));
        }
    }
}

namespace DevExpress.DashboardWebCommon {
    static class NamespaceHolder {
    }
}
namespace DevExpress.Web.Mvc.Internal {
    static class NamespaceHolder {
    }
}
namespace DevExpress.DataAccess.Native {
    static class NamespaceHolder {
    }
}
namespace DevExpress.Data.Filtering {
    static class NamespaceHolder {
    }
}
namespace DevExpress.Data.Utils.ServiceModel {
    static class NamespaceHolder {
    }
}
