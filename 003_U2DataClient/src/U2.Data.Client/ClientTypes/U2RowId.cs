/*
 * A nullable struct wrapping a byte array. It is built internally from an unmanaged pointer, from
 * an existing array, or from a U2Blob's internal bytes. Value and the explicit byte[] conversion
 * hand out copies, while InternalBytes exposes the stored array itself.
 */
using System;
using System.Text;
using U2.Data.Client;

namespace U2.Data.ClientTypes
{
    public struct U2RowId : INullable
    {
        private Byte[] m_value;
        private bool m_notNull;

        public static readonly U2RowId Null = new U2RowId();

        /// <summary>
        /// Copies byteLen bytes from unmanaged memory, from last to first. A null pointer gives a
        /// Null row id.
        /// </summary>
        internal unsafe U2RowId(byte* value, int byteLen)
        {
            if (value != null)
            {
                m_notNull = true;
                m_value = new byte[byteLen];
                for (int i = byteLen - 1; i >= 0; --i)
                {
                    m_value[i] = value[i];
                }
            }
            else
            {
                m_value = null;
                m_notNull = false;
            }           
        }

        /// <summary>
        /// Keeps the caller's array without copying, so later changes to it show through. A null
        /// array means Null.
        /// </summary>
        internal U2RowId(byte[] value)
        {
            m_value = value;
            m_notNull = (value != null);
        }

        /// <summary>
        /// Takes the blob's internal array without copying. Reading it drains any pending blob
        /// stream.
        /// </summary>
        internal U2RowId(U2Blob value)
        {
            m_notNull = !value.IsNull;
            if (m_notNull)
                m_value = value.InternalBytes;
            else
                m_value = null;
        }

        internal byte[] InternalBytes => m_value; 

        /// <summary>
        /// Throws on Null. Otherwise it returns a copy, so callers cannot change the stored bytes.
        /// </summary>
        public Byte[] Value
        {
            get
            {
                if (!m_notNull)
                    throw ADP.TraceException(new U2NullValueException());
                int sourceByteLen = m_value.Length;
                byte[] sourceBytesCopy = new byte[sourceByteLen];
                Array.Copy(m_value, sourceBytesCopy, sourceByteLen);
                return sourceBytesCopy;
            }
        }
        internal int Length
        {
            get
            {
                if (!m_notNull)
                    throw ADP.TraceException(new U2NullValueException());
                return m_value.Length;
            }
        }
        public bool IsNull => !m_notNull; 

        public static explicit operator byte[](U2RowId source)
        {
            return source.Value;
        }

        /// <summary>
        /// Each byte becomes two uppercase hex digits, for example {0x01, 0xAB} gives "01AB".
        /// </summary>
        public override string ToString()
        {
            if (!m_notNull)
            {
                return "Null";
            }
            else
            {
                int byteLength = m_value.Length;
                StringBuilder sb = new StringBuilder(m_value.Length * 2);
                for (Int32 index = 0; index < byteLength; index++)
                    sb.Append(m_value[index].ToString("X2"));
                return sb.ToString();
            }
        }
    }
}
