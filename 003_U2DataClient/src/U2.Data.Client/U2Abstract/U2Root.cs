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
		/// Gets a session's field mark: the separator of the rows in a metadata reply.
		/// </summary>
		internal byte GetFMMark(U2.Data.Client.UO.UniSession pSession)
		{
			return pSession.GetMarkCharacter(1);
		}

		/// <summary>
		/// Gets a session's value mark: the separator of the columns in a metadata reply.
		/// </summary>
		internal byte GetVMMark(U2.Data.Client.UO.UniSession pSession)
		{
			return pSession.GetMarkCharacter(2);
		}

		/// <summary>
		/// Gets the value of the named column of the reader's current row, or DBNull when the result has no such column.
		/// </summary>
		internal static object GetItemFromReader(U2.Data.Client.U2DataReader pReader, string pColumnName)
		{
			for (int i = 0; i < pReader.FieldCount; i++)
			{
				if (string.Equals(pReader.GetName(i), pColumnName, StringComparison.OrdinalIgnoreCase))
				{
					return pReader.GetValue(i);
				}
			}
			return DBNull.Value;
		}

		/// <summary>
		/// Gets the named column of the reader's current row as a string, or an empty string for null or a missing column.
		/// </summary>
		internal static string GetStringFromReader(U2.Data.Client.U2DataReader pReader, string pColumnName)
		{
			object lValue = GetItemFromReader(pReader, pColumnName);
			return lValue is DBNull ? string.Empty : Convert.ToString(lValue);
		}

		/// <summary>
		/// Gets the named column of the reader's current row as a number, or 0 for null or a missing column.
		/// </summary>
		internal static int GetIntFromReader(U2.Data.Client.U2DataReader pReader, string pColumnName)
		{
			object lValue = GetItemFromReader(pReader, pColumnName);
			return lValue is DBNull ? 0 : Convert.ToInt32(lValue);
		}

		/// <summary>
		/// Runs a query with its ? parameters on a connection and hands each row to pRow.
		/// </summary>
		internal static void ReadRows(U2.Data.Client.U2Connection pCon, string pCommandText, Action<U2.Data.Client.U2DataReader> pRow, params string[] pValues)
		{
			using (U2.Data.Client.U2Command lU2Command = pCon.CreateCommand())
			{
				lU2Command.CommandText = pCommandText;
				foreach (string lValue in pValues)
				{
					lU2Command.Parameters.Add(new U2.Data.Client.U2Parameter("p" + lU2Command.Parameters.Count, lValue));
				}
				using (U2.Data.Client.U2DataReader lReader = lU2Command.ExecuteReader())
				{
					while (lReader.Read())
					{
						pRow(lReader);
					}
				}
			}
		}

		/// <summary>
		/// Copies each property of pSource to the writable property of pTarget with the same name and type.
		/// </summary>
		internal static void CopyProperties(object pSource, object pTarget)
		{
			foreach (System.Reflection.PropertyInfo lProperty in pTarget.GetType().GetProperties())
			{
				System.Reflection.PropertyInfo lSource = pSource.GetType().GetProperty(lProperty.Name);
				if (lSource != null && lSource.PropertyType == lProperty.PropertyType && lProperty.CanWrite)
				{
					lProperty.SetValue(pTarget, lSource.GetValue(pSource));
				}
			}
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
