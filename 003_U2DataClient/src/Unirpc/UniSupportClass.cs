namespace U2.Data.Client.Unirpc
{
	/// <summary>
	/// Byte/char conversions of the UniRPC packets: each char stands for one byte (0-255).
	/// </summary>
	internal static class UniSupportClass
	{
		/// <summary>
		/// Converts each char of a string to one byte.
		/// </summary>
		internal static byte[] ToByteArray(string aString)
		{
			byte[] lBytes = new byte[aString.Length];
			for (int i = 0; i < aString.Length; i++)
			{
				lBytes[i] = (byte)aString[i];
			}
			return lBytes;
		}

		/// <summary>
		/// Converts each byte to one char.
		/// </summary>
		internal static char[] ToCharArray(byte[] aBytes)
		{
			char[] lChars = new char[aBytes.Length];
			for (int i = 0; i < aBytes.Length; i++)
			{
				lChars[i] = (char)aBytes[i];
			}
			return lChars;
		}
	}
}
