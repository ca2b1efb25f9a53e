// Stand-in for the DevExpress dashboard engine's common part (DevExpress.DashboardCommon and its .Native, .Printing
// and .DataProcessing namespaces) and for the licence provider. Not the maker's code: written from 002's calls.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text.Json;
using System.Xml;
using DevExpress.Data.Entity;

namespace DevExpress.DashboardCommon {
    public abstract class DashboardExportOptionsBase {
        public void Assign(DashboardExportOptionsBase source) {
            foreach(PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
                if(property.CanWrite)
                    property.SetValue(this, property.GetValue(source));
            }
        }
    }
    /// <summary>
    /// These option classes have no properties in this stub, so Assign copies nothing between them,
    /// unlike DevExpress, whose Excel, image and PDF export options carry format, size and layout
    /// settings.
    /// </summary>
    public class DashboardExcelExportOptions : DashboardExportOptionsBase {
    }
    public class DashboardImageExportOptions : DashboardExportOptionsBase {
    }
    public class DashboardPdfExportOptions : DashboardExportOptionsBase {
    }
}

namespace DevExpress.DashboardCommon.DataProcessing {
    public enum LimitVisibleDataMode {
        None,
        Designer,
        DesignerAndViewer
    }
}

namespace DevExpress.DashboardCommon.Printing {
    public interface IExportUriResolver {
        string ResolveUri(string uriString);
    }

    public class ExportResponseInfo {
        public Stream Stream { get; set; }
        public string ContentType { get; set; }
        public string FileName { get; set; }
        public string FileFormat { get; set; }
    }
}

namespace DevExpress.DashboardCommon.Native {
    public interface IDashboardRuntimeConnectionStringsProvider {
        IConnectionStringInfo GetConnectionStringInfo(string connectionStringName);
    }

    public static class DashboardRuntimeConnectionStringsProvider {
        static IDashboardRuntimeConnectionStringsProvider additionalProvider;

        public static void InitializeAdditionalConnectionStringProvider(IDashboardRuntimeConnectionStringsProvider provider) {
            additionalProvider = provider;
        }
        internal static IConnectionStringInfo GetConnectionStringInfo(string connectionStringName) {
            return additionalProvider?.GetConnectionStringInfo(connectionStringName);
        }
    }

    // Records, for each type registered, whether the licence provider grants it a licence; DXDashboardLicenseProvider never does.
    public static class DashboardLicenseChecker {
        static readonly ConcurrentDictionary<Type, bool> registeredTypes = new ConcurrentDictionary<Type, bool>();

        public static void RegisterType(Type type) {
            registeredTypes[type] = LicenseManager.IsValid(type);
        }
    }

    public static class DashboardExceptionHelperCore {
        public static int GetHttpStatusCode(Exception exception) {
            switch(exception) {
                case KeyNotFoundException _:
                case FileNotFoundException _:
                    return 404;
                case UnauthorizedAccessException _:
                    return 403;
                case NotSupportedException _:
                    return 501;
                case ArgumentException _:
                case FormatException _:
                case JsonException _:
                case XmlException _:
                case CryptographicException _:
                    return 400;
                default:
                    return 500;
            }
        }
    }
}

namespace DevExpress.DashboardWeb.Native {
    // The product's licence provider. Here it always refuses: no key is made or accepted.
    public class DXDashboardLicenseProvider : LicenseProvider {
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions) {
            if(allowExceptions)
                throw new LicenseException(type, instance, "The DevExpress dashboard licence is not available.");
            return null;
        }
    }
}
