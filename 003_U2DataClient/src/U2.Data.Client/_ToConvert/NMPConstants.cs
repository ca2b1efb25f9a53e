/*
 * Holds the provider's version numbers, build level, assembly names and product and publisher
 * strings as compile-time constants. Because they are const, each value is copied into any
 * assembly that reads it when that assembly is compiled, so a change here only reaches callers
 * once they are rebuilt.
 */
using System.Reflection;

namespace U2.Data.Client
{
    [Obfuscation(Exclude = true)]
    sealed class NMPConstants
    {
        internal const string ASSEMBLY_VERSION40 = "1.0.0.4";
        internal const string SPECF_ASSEMBLY_FILE_VERSION = "1.1.0";
        internal const string SPECF_ASSEMBLY_FILE_VERSION40 = "1.1.0.4";
        internal const string SPECF_ASSEMBLY_VERSION40 = "1.1.0.4";
        internal const string ASSEMBLY_BUILD_LEVEL = "20090809";
        /// <summary>
        /// Integer twin of the string build level above; keep the two equal when either one
        /// changes.
        /// </summary>
        internal const int ASSEMBLY_BUILD_LEVEL_INT = 20090809;
        internal const int FIXPACK_NUM = 1;
        internal const int MAJOR_VERSION = 1;
        internal const int MINOR_VERSION = 1;
        internal const string ENTITY_PROVIDER_ASSEMBLY_NAME = "U2.Data.Client.Entity";     
        internal const string DATA_PROVIDER_ASSEMBLY_NAME = "U2.Data.Client";             
        internal const string COMPANY_COPYRIGHT = "© Fabrikam Corp. All rights reserved";
        internal const string COMPANY_NAME = "Fabrikam Corp.";
        internal const string COMPANY_PUBLISHER = "Fabrikam";
        internal const string U2NETDK_PRODUCT_NAME = "U2 Toolkit for .NET";
        internal const string DATA_PROVIDER_PRODUCT_NAME_FOR_MSG = "U2 Database Provider for .NET";
        internal const string ENTITY_PROVIDER_PRODUCT_NAME = "U2 Entity Provider for .NET";
        internal const string DATA_PROVIDER_PRODUCT_NAME = "U2 Database Provider for .NET";
    }
}
