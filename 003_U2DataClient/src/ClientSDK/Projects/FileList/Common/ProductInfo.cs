namespace U2.Data.Client.Ucinet.VSTools
{
    internal sealed class ProductInfo
    {
        /// <summary>
        /// Const values are copied into every assembly that compiles against them, so changing one
        /// means rebuilding those assemblies too.
        /// </summary>
        internal const string COMPANY_COPYRIGHT = "© Example Vendor Ltd. All rights reserved";
        internal const string COMPANY_TRADEMARK = "© Example Vendor Ltd. All rights reserved";
        internal const string COMPANY_NAME = "Example Vendor Ltd.";

        /// <summary>
        /// Name, title and description are kept separate, so each can be changed without touching
        /// the others.
        /// </summary>
        internal const string ADDINS_PRODUCT_NAME = "U2 Toolkit for .NET Developer";
        internal const string ADDINS_TITLE = "U2 Toolkit for .NET Developer";
        internal const string ADDINS_DESCRIPTION = "U2 Toolkit for .NET Developer";

        internal const string DDEXPROVIDER_PRODUCT_NAME = "U2 DDEX Provider";
        internal const string DDEXPROVIDER_TITLE = "U2 DDEX Provider";
        internal const string DDEXPROVIDER_DESCRIPTION = "U2 DDEX Provider";

        internal const string U2LOG_PRODUCT_NAME = "U2 LOGGING USING Microsoft Enterprise Library";
        internal const string U2LOG_TITLE = "U2 LOGGING USING Microsoft Enterprise Library";
        internal const string U2LOG_DESCRIPTION = "U2 LOGGING USING Microsoft Enterprise Library";
    }
}
