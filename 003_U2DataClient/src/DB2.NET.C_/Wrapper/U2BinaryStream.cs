using System;

namespace U2.Data.Client
{
	/// <summary>
	/// The bytes of a large column of the row a command's reader is on, read when first asked for.
	/// </summary>
	internal sealed class U2BinaryStream
	{
		private readonly int m_Column;
		private readonly U2Command m_Command;
		private byte[] m_Bytes;

		/// <summary>Creates the stream of a column.</summary>
		internal U2BinaryStream(int pColumn, U2Command pCommand)
		{
			m_Column = pColumn;
			m_Command = pCommand;
		}

		/// <summary>Creates the stream of a column read as the data type given.</summary>
		internal U2BinaryStream(int pColumn, ushort pDataType, U2Command pCommand) : this(pColumn, pCommand)
		{
		}

		/// <summary>Gets the number of bytes.</summary>
		internal int Length
		{
			get { return GetBytes().Length; }
		}

		/// <summary>Releases the bytes.</summary>
		internal void Close()
		{
			m_Bytes = null;
		}

		/// <summary>Returns all the bytes.</summary>
		internal byte[] GetBytes()
		{
			if (m_Bytes == null)
			{
				object lValue = m_Command.OpenReader.GetValue(m_Column);
				m_Bytes = lValue as byte[] ?? (lValue is DBNull ? new byte[0] : System.Text.Encoding.UTF8.GetBytes(Convert.ToString(lValue)));
			}
			return m_Bytes;
		}

		/// <summary>Copies bytes from an index into a buffer and returns how many were copied.</summary>
		internal long ReadBytes(long pIndex, byte[] pBuffer, int pBufferIndex, int pLength)
		{
			byte[] lBytes = GetBytes();
			int lCount = (int)Math.Max(0, Math.Min(pLength, lBytes.Length - pIndex));
			Array.Copy(lBytes, pIndex, pBuffer, pBufferIndex, lCount);
			return lCount;
		}
	}

	/// <summary>
	/// The characters of a large text column of the row a command's reader is on, read when first asked for.
	/// </summary>
	internal sealed class U2CharacterStream
	{
		private readonly int m_Column;
		private readonly U2Command m_Command;
		private string m_Text;

		/// <summary>Creates the stream of a column.</summary>
		internal U2CharacterStream(int pColumn, U2Command pCommand)
		{
			m_Column = pColumn;
			m_Command = pCommand;
		}

		/// <summary>Gets the number of characters.</summary>
		internal int Length
		{
			get { return GetString().Length; }
		}

		/// <summary>Returns all the text.</summary>
		internal string GetString()
		{
			if (m_Text == null)
			{
				object lValue = m_Command.OpenReader.GetValue(m_Column);
				m_Text = lValue is DBNull ? string.Empty : Convert.ToString(lValue);
			}
			return m_Text;
		}

		/// <summary>Copies characters from an index into a buffer and returns how many were copied.</summary>
		internal long ReadChars(long pIndex, char[] pBuffer, int pBufferIndex, int pLength)
		{
			string lText = GetString();
			int lCount = (int)Math.Max(0, Math.Min(pLength, lText.Length - pIndex));
			lText.CopyTo((int)pIndex, pBuffer, pBufferIndex, lCount);
			return lCount;
		}
	}
}
