using System;

namespace U2.Data.Client.Common
{
	internal sealed class SecureIVKey
	{
		public static string GetSecureIVKey() 
		{
			String result = String.Empty;
			var ss = new System.Security.SecureString();

			ss.AppendChar('A');
			ss.AppendChar('B');
			ss.AppendChar('C');
			ss.AppendChar('D');
			ss.AppendChar('E');
			ss.AppendChar('F');
			ss.AppendChar('G');
			ss.AppendChar('H');

			// step #1. convert the SecureString back into a regular string
			IntPtr ptr_str = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(ss);
			result = System.Runtime.InteropServices.Marshal.PtrToStringUni(ptr_str);

			System.Runtime.InteropServices.Marshal.ZeroFreeBSTR(ptr_str);

			// you need to dispose of the SecureString, 
			ss.Dispose();

			return result;
		}
	}
}
