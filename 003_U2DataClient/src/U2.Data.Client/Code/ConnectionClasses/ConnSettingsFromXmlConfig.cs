/*
 * Records which connection keywords have been supplied, using one bit per keyword from Bitmask1 in
 * a 32-bit mask. SetConnStrBitmask1 ORs a keyword's bit into the connection-string mask and
 * IsConnStrSet reads it back, while IsDSDriverCfgAttrSet tests a second mask that uses the same
 * bit layout. Each of these methods writes entry, data and return trace records under one id of
 * its own. The nested struct holds one pointer per keyword, alongside the database name, host and
 * port.
 */
using System;
using System.Text;
namespace U2.Data.Client
{
    /// <summary>
    /// DSDriverConfig class to handle the DSDriverConfiguration parsing
    /// </summary>
    internal class ConnSettingsFromXmlConfig
    {
        /// <summary>
        /// Bitmask values to identify whether particular keyword (from connection string) was present or not
        /// </summary>
        internal enum Bitmask1 : int
        {
            /// <summary>
            /// Each member is a single distinct bit, bits 0 through 20, so any combination fits in
            /// one UInt32 mask and flags can be combined without overlapping.
            /// </summary>
            Authentication = 0x00000001,
            ConnLifetime = 0x00000002,
            Timeout = 0x00000004,
            CurrentSchema = 0x00000008,
            Enlist = 0x00000010,
            Pooling = 0x00000020,
            ConnReset = 0x00000040,
            PersistSecurityInfo = 0x00000080,
            Interrupt = 0x00000100,
            IsolationLevel = 0x00000200,
            MaxPoolSize = 0x00000400,
            MinPoolSize = 0x00000800,
            Security = 0x00001000,
            ServerType = 0x00002000,
            TrustedContextSystemPassword = 0x00004000,
            TrustedContextSystemUserID = 0x00008000,
            UID = 0x00010000,
            ConcurrentAccessResolution = 0x00020000,
            SSLClientKeystoredb = 0x00040000,
            SSLClientKeystash = 0x00080000,
            DB2NETNamedParam = 0x00100000
        }
        /// <summary>
        /// Starts at zero, meaning no keyword is recorded; the shown methods only add bits to it
        /// and never clear them.
        /// </summary>
        private UInt32 connStrBitmask1;
        /// <summary>
        /// Uses the same bit layout as connStrBitmask1 but is kept separately and is read by
        /// IsDSDriverCfgAttrSet.
        /// </summary>
        private UInt32 xmlConfigBitmask1;

#region PROCESS_FROM_XML
        internal ConnSettingsFromXmlConfig()
        {
        }

        internal void SetConnStrBitmask1(Bitmask1 attrib)
        {
            U2Trace.FncEntry(1402);
            // Example: setting Pooling (0x20) and then Timeout (0x04) leaves the mask at 0x24;
            // setting the same keyword twice leaves it unchanged.
            connStrBitmask1 |= ((uint)attrib);
            U2Trace.FncData(1402, 10, (int)attrib);
            U2Trace.FncRetcode(1402);
        }

        internal bool IsConnStrSet(Bitmask1 attrib)
        {
            U2Trace.FncEntry(1401);
            bool isValueSet;
            // With a mask of 0x24, Pooling gives 0x24 & 0x20 = 0x20, so the result is true, while
            // Enlist gives 0x24 & 0x10 = 0, so the result is false.
            if ((connStrBitmask1 & (uint)attrib) == 0)
            {
                isValueSet = false;
            }
            else
            {
                isValueSet = true;
            }
            U2Trace.FncData(1401, 10, isValueSet);
            U2Trace.FncRetcode(1401);
            return isValueSet;
        }

        internal bool IsDSDriverCfgAttrSet(Bitmask1 attrib)
        {
            U2Trace.FncEntry(1421);
            bool isValueSet;
            // Same test as IsConnStrSet but against the second mask, so each of the two masks
            // answers independently for a given keyword.
            if ((xmlConfigBitmask1 & (uint)attrib) == 0)
            {
                isValueSet = false;
            }
            else
            {
                isValueSet = true;
            }
            U2Trace.FncData(1421, 10, isValueSet);
            U2Trace.FncRetcode(1421);
            return isValueSet;
        }

        internal void ProcessFromXmlConfig(U2Connection connection,  string dbname,  string host,
            string port, string tmpClientEncAlg, string tmpAuthentication,
            string prevdb, string prevdb_ori,
            ref U2PoolManager.U2ConnSettings sSettings,
            ref U2PoolManager.U2ConnSettingsInternal sSettingsInternal,
            ref StringBuilder modifiedValue)
        {

        }

        /// <summary>
        /// Fields follow the same order as Bitmask1, preceded by database name, host and port, so
        /// each keyword has a matching slot.
        /// </summary>
        internal struct U2SQLGetConnAttribsADONETParams
        {
            internal IntPtr pszDbName;
            internal IntPtr pszHost;
            internal IntPtr pszPort;
            internal IntPtr pszAuthentication;
            internal IntPtr pszConnLifetime;
            internal IntPtr pszTimeout;
            internal IntPtr pszCurrentSchema;
            internal IntPtr pszEnlist;
            internal IntPtr pszPooling;
            internal IntPtr pszConnReset;
            internal IntPtr pszPersistSecurityInfo;
            internal IntPtr pszInterrupt;
            internal IntPtr pszIsolationLevel;
            internal IntPtr pszMaxPoolSize;
            internal IntPtr pszMinPoolSize;
            internal IntPtr pszSecurity;
            internal IntPtr pszServerType;
            internal IntPtr pszTrustedContextSystemPassword;
            internal IntPtr pszTrustedContextSystemUserID;
            internal IntPtr pszUID;
            internal IntPtr pszConcurrentAccessResolution;
            internal IntPtr pszSSLClientKeystoredb;
            internal IntPtr pszSSLClientKeystash;
            internal IntPtr pszDB2NETNamedParam;
        };
#endregion
    }
}
