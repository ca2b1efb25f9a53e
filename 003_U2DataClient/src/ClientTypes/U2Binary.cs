/*
 * Wraps a byte array as a nullable value, keeping nullness in a separate flag rather than in the
 * array reference. Instances are built from a raw pointer, a managed array, or another client
 * type's internal bytes. The public paths copy bytes in and out so callers cannot change the
 * stored array, while InternalBytes exposes it directly to internal code. ToString renders the
 * bytes as hex.
 */
using System.Text;
using System.Data.Common;
using System;
using U2.Data.Client;

namespace U2.Data.ClientTypes
{
  /// <include file='Client_doc.xml' path='docs/member[@name="U2Binary"]/*' />
  public struct U2Binary : INullable
  {
    private byte[] m_value;
    private bool m_notNull;

    /// <summary>
    /// Never assigned, so it holds the default struct whose m_notNull is false, making it a null
    /// instance.
    /// </summary>
    public static readonly U2Binary Null;

    /// <summary>
    /// A null pointer gives a null instance; otherwise value must point to at least byteLen
    /// readable bytes, which are copied.
    /// </summary>
    internal unsafe U2Binary(byte* value, int byteLen)
    {
      if (value != (byte*)0)
      {
        m_notNull = true;
        m_value = new byte[byteLen];
        for (int index = byteLen - 1; index >= 0; index--)
        {
          m_value[index] = value[index];
        }
      }
      else
      {
        m_value = null;
        m_notNull = false;
      }
    }

    /// <include file='Client_doc.xml' path='docs/member[@name="U2Binary.U2BinaryConstructor"]/*' />
    public U2Binary(byte[] value)
    {
      // A null array yields a null instance, while an empty array yields a non-null value of
      // length zero.
      m_notNull = (value != null);
      if (!m_notNull)
        m_value = null;
      else
      {
        m_value = new byte[value.Length];
        Array.Copy(value, m_value, (value.Length));
      }
    }

    internal U2Binary(U2Blob value)
    {
      // Keeps the array returned by InternalBytes without making its own copy, unlike the public
      // constructor.
      m_notNull = (!value.IsNull);
      if (m_notNull)
        m_value = value.InternalBytes;
      else
        m_value = null;
    }

    internal U2Binary(U2RowId value)
    {
      m_notNull = (!value.IsNull);
      if (m_notNull)
        m_value = value.InternalBytes;
      else
        m_value = null;
    }

    internal byte[] InternalBytes
    {
      // Returns the stored array itself, so internal callers must not modify it.
      get { return m_value; }
    }

    /// <include file='Client_doc.xml' path='docs/member[@name="U2Binary.Value"]/*' />
    public byte[] Value
    {
      // return a new array so that the stored array does not get changed.
      get
      {
        if (!m_notNull)
          throw ADP.TraceException(new U2NullValueException());

        int len = m_value.Length;
        byte[] return_value = new byte[len];
        Array.Copy(m_value, return_value, len);
        return return_value;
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

    /// <include file='Client_doc.xml' path='docs/member[@name="U2Binary.IsNull"]/*' />
    public bool IsNull
    {
      get
      {
        return !m_notNull;
      }
    }

    /// <include file='Client_doc.xml' path='docs/member[@name="U2Binary.ExplicitByteArrayCast"]/*' />
    public static explicit operator byte[](U2Binary source)
    {
      // Throws U2NullValueException for a null source, unlike the implicit conversion, which
      // accepts a null array.
      return source.Value;
    }

    /// <include file='Client_doc.xml' path='docs/member[@name="U2Binary.ImplicitByteArrayCast"]/*' />
    public static implicit operator U2Binary(byte[] source)
    {
      return new U2Binary(source);
    }

    /// <include file='Client_doc.xml' path='docs/member[@name="U2Binary.ToString"]/*' />
    public override String ToString()
    {
      if (m_notNull)
      {
        // Each byte becomes two uppercase hex digits, so {0x0A, 0xFF} gives "0AFF" and an empty
        // array gives "".
        int count = m_value.Length;
        StringBuilder builder = new StringBuilder(m_value.Length * 2);
        for (int ii = 0; ii < count; ii++)
          builder.Append(m_value[ii].ToString("X2"));
        return ((builder.ToString()));
      }
      else
      {
        return "Null";
      }
    }

  }

}
