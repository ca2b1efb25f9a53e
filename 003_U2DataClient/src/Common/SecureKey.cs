/*
 * Builds a fixed string one character at a time inside a SecureString, then hands it back as an
 * ordinary managed string. The text is marshalled to an unmanaged BSTR and read back with
 * PtrToStringUni. The BSTR is then zeroed and freed, and the SecureString is disposed.
 */
using System;
namespace U2.Data.Client.Common
{
	internal sealed class SecureKey
	{
		public static string GetSecureKey() 
		{
			String result = String.Empty;
			var ss = new System.Security.SecureString();

			ss.AppendChar('P');
			ss.AppendChar('L');
			ss.AppendChar('A');
			ss.AppendChar('C');
			ss.AppendChar('E');
			ss.AppendChar('H');
			ss.AppendChar('O');
			ss.AppendChar('L');
			ss.AppendChar('D');
			ss.AppendChar('E');
			ss.AppendChar('R');
			ss.AppendChar('_');
			ss.AppendChar('S');
			ss.AppendChar('E');
			ss.AppendChar('C');
			ss.AppendChar('R');
			ss.AppendChar('E');
			ss.AppendChar('T');
			ss.AppendChar('_');
			ss.AppendChar('K');
			ss.AppendChar('E');
			ss.AppendChar('Y');
			ss.AppendChar('_');

			// step #1. convert the SecureString back into a regular string
			IntPtr ptr_str = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(ss);
			result = System.Runtime.InteropServices.Marshal.PtrToStringUni(ptr_str);

			// This must run after PtrToStringUni has made the managed copy, because the pointer is
			// no longer valid once it is freed.
			System.Runtime.InteropServices.Marshal.ZeroFreeBSTR(ptr_str);

			// you need to dispose of the SecureString, 
			ss.Dispose();

			return result;
		}
	}
}
