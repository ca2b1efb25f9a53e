/*
 * Static helpers for the client. They hold shared constants and registry paths, an XOR transform
 * of a string's bytes, a builder that turns a message into a traced U2Exception, and null-tolerant
 * checks for whether a command or connection is native. The methods keep no state of their own.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using U2.Data.Client.U2Abstract;
using U2.Data.ClientTypes;

namespace U2.Data.Client.Common
{
	internal class U2Helper : U2Root
    {
        internal const string MV_KEY = "Z_MV_KEY";
        internal const string MS_KEY = "Z_MS_KEY";
        internal const string LINQ_U2_DML = " LINQ_U2_DML ";
        internal const int NATIVE_FETCH_DEFAULT_VALUE = 10000;

        /// <summary>
        /// This is the registry key for the provider's current version. The next line is the same
        /// path under Wow6432Node, where 32-bit entries sit on 64-bit Windows.
        /// </summary>
        internal const string m_strCurrentVersion64 = "SOFTWARE\\Rocket Software\\U2 Toolkit for .NET\\U2 Database Provider for .NET\\CurrentVersion";
        internal const string m_strCurrentVersion32 = "SOFTWARE\\Wow6432Node\\Rocket Software\\U2 Toolkit for .NET\\U2 Database Provider for .NET\\CurrentVersion";

        public static string GetProviderPath()
        {
            // Disabling BATF Path
            return "";
        }

        public static string Encrypt(string aString, Encoding pEnc, int pCOMMS_VERSION)
        {
            byte[] aBArr = UniCodeStringToByteArray(aString, pEnc);
            // Each byte is XORed with only the low 8 bits of pCOMMS_VERSION, so 260 acts as 4.
            // With version 3, byte 0x41 becomes 0x42. Applying the same XOR again restores the
            // original bytes.
            for (int i = 0; i < aBArr.Length; i++)
            {
                aBArr[i] = (byte)(aBArr[i] ^ (byte)pCOMMS_VERSION);
            }
            String vStr = ByteArrayToUniCodeString(aBArr, pEnc);
            return vStr;
        }

        internal static U2Exception GetU2Exception(
            string pVal
            )
        {
            // Adds the generic error text and a space in front of the message, then traces it at
            // error level. The exception is returned rather than thrown, so the caller must throw
            // it.
            pVal = U2_All_Resource.GENERIC_ERROR_MSG + " " + pVal;
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), pVal);

            U2ErrorCollection errors = new U2ErrorCollection();
			U2Error error = new U2Error( pVal, string.Empty, -1 );
			errors.Add(error);

			U2Exception exception = new U2Exception(errors, U232.RETCODE.ERROR);

            return exception;
        }

        /// <summary>
        /// Is the connection for U2Command pCmd native connection ?
        /// </summary>
        internal static bool IsNativeConnection(U2Command pCmd)
        {
            // The && chain stops at the first null link, so a missing command, connection or
            // wrapper yields false instead of an exception.
            if (
                pCmd != null &&
                pCmd.Connection != null &&
                pCmd.Connection._dbcWrapper != null &&
                pCmd.Connection._dbcWrapper._bIsNativeConnection
                )
                return true;
            else
                return false;
        }

        /// <summary>
        /// Is the U2Connection pCon native connection ?
        /// </summary>
        internal static bool IsNativeConnection(U2Connection pCon)
        {
            if (
                pCon != null &&
                pCon._dbcWrapper != null &&
                pCon._dbcWrapper._bIsNativeConnection
                )
                return true;
            else
                return false;
        }
	}
}
