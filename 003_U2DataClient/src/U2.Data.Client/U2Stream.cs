using System;
using System.IO;

namespace U2.Data.Client
{
	/// <summary>
	/// A read-only stream over the bytes of a value: a column of the row a reader is on, or a byte array.
	/// Closing a column's stream closes its reader when asked to.
	/// </summary>
	internal sealed class U2Stream : Stream
	{
		private readonly MemoryStream m_Bytes;
		private readonly U2DataReader m_Reader;
		private readonly bool m_bCloseReader;

		/// <summary>Creates the stream of a column of a reader's current row.</summary>
		internal U2Stream(U2DataReader pReader, int pColumn, bool pCloseReader, bool pIsXml) : this(ToBytes(pReader.GetValue(pColumn)))
		{
			m_Reader = pReader;
			m_bCloseReader = pCloseReader;
		}

		/// <summary>Creates the stream of a byte array.</summary>
		internal U2Stream(byte[] pBytes)
		{
			m_Bytes = new MemoryStream(pBytes ?? new byte[0], false);
		}

		/// <summary>Gets whether the stream can be read (it can).</summary>
		public override bool CanRead
		{
			get { return true; }
		}

		/// <summary>Gets whether the stream can seek (it can).</summary>
		public override bool CanSeek
		{
			get { return true; }
		}

		/// <summary>Gets whether the stream can be written (it cannot).</summary>
		public override bool CanWrite
		{
			get { return false; }
		}

		/// <summary>Gets the number of bytes.</summary>
		public override long Length
		{
			get { return m_Bytes.Length; }
		}

		/// <summary>Gets or sets the position.</summary>
		public override long Position
		{
			get { return m_Bytes.Position; }
			set { m_Bytes.Position = value; }
		}

		/// <summary>Does nothing: the stream is read-only.</summary>
		public override void Flush()
		{
		}

		/// <summary>Reads bytes into a buffer.</summary>
		public override int Read(byte[] pBuffer, int pOffset, int pCount)
		{
			return m_Bytes.Read(pBuffer, pOffset, pCount);
		}

		/// <summary>Moves the position.</summary>
		public override long Seek(long pOffset, SeekOrigin pOrigin)
		{
			return m_Bytes.Seek(pOffset, pOrigin);
		}

		/// <summary>Refused: the stream is read-only.</summary>
		public override void SetLength(long pValue)
		{
			throw new NotSupportedException();
		}

		/// <summary>Refused: the stream is read-only.</summary>
		public override void Write(byte[] pBuffer, int pOffset, int pCount)
		{
			throw new NotSupportedException();
		}

		/// <summary>Releases the bytes, and closes the reader when asked to.</summary>
		protected override void Dispose(bool pDisposing)
		{
			if (pDisposing && m_bCloseReader && m_Reader != null)
			{
				m_Reader.Close();
			}
			base.Dispose(pDisposing);
		}

		private static byte[] ToBytes(object pValue)
		{
			return pValue as byte[] ?? (pValue == null || pValue is DBNull ? new byte[0] : System.Text.Encoding.UTF8.GetBytes(Convert.ToString(pValue)));
		}
	}
}
