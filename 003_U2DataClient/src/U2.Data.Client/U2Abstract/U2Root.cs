using System;
using System.Text;

namespace U2.Data.Client.U2Abstract
{
	/// <summary>
	/// U2Root is the base of the UniObjects, Ucinet, UniRPC and metadata classes.
	/// It holds the string/byte conversions and the big-endian integer helpers they share.
	/// </summary>
	public abstract class U2Root : IDisposable
	{
		/// <summary>
		/// Converts a string to bytes in the given encoding (an empty array for null).
		/// </summary>
		internal static byte[] UniCodeStringToByteArray(string pStringVal, Encoding pEncoding)
		{
			if (pStringVal == null)
			{
				return new byte[0];
			}
			return (pEncoding ?? Encoding.Default).GetBytes(pStringVal);
		}

		/// <summary>
		/// Converts bytes in the given encoding to a string (an empty string for null).
		/// </summary>
		internal static string ByteArrayToUniCodeString(byte[] pByteArray, Encoding pEncoding)
		{
			if (pByteArray == null)
			{
				return string.Empty;
			}
			return (pEncoding ?? Encoding.Default).GetString(pByteArray);
		}

		/// <summary>
		/// Converts a segment of a byte buffer in the given encoding to a string.
		/// </summary>
		internal static string ArraySegmentToUniCodeString(ArraySegment<byte> pSegment, Encoding pEncoding)
		{
			if (pSegment.Array == null)
			{
				return string.Empty;
			}
			return (pEncoding ?? Encoding.Default).GetString(pSegment.Array, pSegment.Offset, pSegment.Count);
		}

		/// <summary>
		/// Reads a big-endian 32-bit integer at pOffset.
		/// </summary>
		internal static int GetInt(byte[] pBuffer, int pOffset)
		{
			return (pBuffer[pOffset] << 24) | (pBuffer[pOffset + 1] << 16) | (pBuffer[pOffset + 2] << 8) | pBuffer[pOffset + 3];
		}

		/// <summary>
		/// Writes a big-endian 32-bit integer at pOffset.
		/// </summary>
		internal static void SetInt(byte[] pBuffer, int pOffset, int pValue)
		{
			pBuffer[pOffset] = (byte)((pValue >> 24) & 0xff);
			pBuffer[pOffset + 1] = (byte)((pValue >> 16) & 0xff);
			pBuffer[pOffset + 2] = (byte)((pValue >> 8) & 0xff);
			pBuffer[pOffset + 3] = (byte)(pValue & 0xff);
		}

		/// <summary>
		/// Gets the prefix of the error messages the Ucinet classes build.
		/// </summary>
		protected static string GenericErrorMessage
		{
			get
			{
				return U2_All_Resource.GENERIC_ERROR_MSG + " ";
			}
		}

		/// <summary>
		/// Builds the message text the metadata and UniObjects classes trace and throw.
		/// </summary>
		internal string GetGenericMessage(string pMessage, string pClassName, string pMethodName)
		{
			return U2_All_Resource.GENERIC_ERROR_MSG + " " + pClassName + "::" + pMethodName + " : " + pMessage;
		}

		/// <summary>
		/// Gets a session's item mark: the separator of the records in a bulk reply.
		/// </summary>
		internal byte GetIMMark(U2.Data.Client.UO.UniSession pSession)
		{
			return pSession.GetMarkCharacter(0);
		}

		/// <summary>
		/// Releases the resources held by the object.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases the resources held by the object; derived classes override it.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
		}
	}
}
