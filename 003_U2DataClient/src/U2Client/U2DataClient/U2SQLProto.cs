/*
 * Declares a connection parameter block holding a pointer to the connection string, pointers for
 * several string settings, and integer options. The constructor stores the struct's own size in
 * iSize, sets every pointer to null, and fills most integer options with -99999.
 */
using System;

namespace U2.Data.Client
{
    internal struct U2SQLConnectADONETParams
    {
        internal int iSize;
        internal unsafe char* pszConnStrIn;
        internal int iU2Trace;
        internal int iConnectTimeout;
        internal int iServerCP;
        internal int iIsolationLevel;
        internal int iInXA;
        internal IntPtr pszDBMS;
        internal IntPtr pCLISchema;
        internal IntPtr pSysSchema;
        internal IntPtr pDbName;
        internal IntPtr pTableType;
        internal IntPtr pSchemaList;
        internal int iConvertToLong;
        internal int iGraphic;
        internal int iMapDate;
        internal int iMapTime;
        internal int iMapTimeStamp;
        internal byte bConnStrPwdEncrypt;
        internal IntPtr pARMCorrelator;
        internal int iARMCorrelatorLength;
        internal int iTrusted;


        public unsafe U2SQLConnectADONETParams(bool bInit)
        {
            bInit = true;
            // sizeof on a struct with pointer fields needs an unsafe context, hence the unsafe
            // constructor; the result includes any padding in the struct's layout.
            iSize = sizeof(U2SQLConnectADONETParams);
            pszConnStrIn = null;
            iU2Trace = -99999;
            iConnectTimeout = -99999;
            iServerCP = -99999;
            iIsolationLevel = -99999;
            iInXA = 0;
            pszDBMS = IntPtr.Zero;
            pCLISchema = IntPtr.Zero;
            pSysSchema = IntPtr.Zero;
            pDbName = IntPtr.Zero;
            pTableType = IntPtr.Zero;
            pSchemaList = IntPtr.Zero;
            iConvertToLong = -99999;
            iGraphic = -99999;
            iMapDate = -99999;
            iMapTime = -99999;
            iMapTimeStamp = -99999;
            // The byte flag starts at 1, while iInXA, iARMCorrelatorLength and iTrusted start at 0
            // rather than -99999.
            bConnStrPwdEncrypt = 1;
            pARMCorrelator = IntPtr.Zero;
            iARMCorrelatorLength = 0;
            iTrusted = 0;
        }
    }
}
