using System;
using U2.Data.Client;

namespace U2.Data.ClientTypes
{
	public struct U2String : INullable
	{
		private string m_value;
		private bool m_notNull;

		/// <summary>
		/// Represent a null value
		/// </summary>
		public static readonly U2String Null = new U2String();

		/// <summary>
		/// Construct with a string
		/// </summary>
		/// <param name="value"></param>
		public U2String(String value)
		{
			m_value = value;
			m_notNull = (value != null);
		}

		/// <summary>
		/// Return the .NET string
		/// </summary>
		public string Value
		{
			get
			{
				if (!m_notNull) throw ADP.TraceException(new U2NullValueException());
				return m_value;
			}
		}

		/// <summary>
		/// If null, returns true
		/// </summary>            
		public bool IsNull
		{
			get { return !m_notNull; }
		}

		/// <summary>
		/// Returns the .NET string or throws and exception for a null instance
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		public static explicit operator String(U2String source)
		{
			return (source.Value);
		}

		/// <summary>
		/// Return an instance containing the given .NET string
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		public static implicit operator U2String(String source)
		{
			return (new U2String(source));
		}

		/// <summary>
		/// Return formatted value as specfified by the string's default conventions  
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			if (!m_notNull)
			{
				return "Null";
			}
			return m_value;
		}

	}
}
