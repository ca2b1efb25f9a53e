using System.Data.SqlTypes;

using U2.Data.Client;

namespace U2.Data.ClientTypes 
{
	public struct U2XsrObjectId : INullable
	{
		long m_value;
		/// <summary>
		/// Stored inverted so the zero default means null: default(U2XsrObjectId) is null, and only
		/// the internal constructor creates a non-null value.
		/// </summary>
		bool m_notNull;


		internal U2XsrObjectId(long value) 
		{
			m_notNull = true;
			m_value = value;
		}

		/// <summary>Value of the <see cref="U2XsrObjectId"/>.</summary>
		public long Value 
		{
			get {
				if (!m_notNull)
					throw ADP.TraceException(new U2NullValueException());
				return m_value;
			}
		}
		/// <include file='doc/XmlDocs/value.xml' path='value/get[@name="IsNull"]/*' />
		public bool IsNull 
		{
			get {
				return !m_notNull;
			}
		}

		public override string ToString() 
		{
			// ToString of a null should return "Null"
			if (!m_notNull) return "Null";

			return m_value.ToString();

		} // ToString
	}

}
