using System.Data;

namespace U2.Data.Client.Ucinet
{
	/// <summary>
	/// A parameter of a UciStatement: its number (1-based, the position of its ? marker), direction, types and value.
	/// </summary>
	public sealed class UciParameter
	{
		private int m_ParameterNumber;
		private string m_ParameterName = string.Empty;
		private ParameterDirection m_ParamDirection = ParameterDirection.Input;
		private ParamType m_Paramtype = ParamType.SQL_PARAM_INPUT;
		private U2SqlType m_Sqltype = U2SqlType.SQL_VARCHAR;
		private int m_Dtype = 1;
		private int m_Prec = 255;
		private int m_Scale;
		private object m_ParamValue;

		/// <summary>
		/// Creates an input parameter of type VARCHAR.
		/// </summary>
		public UciParameter()
		{
		}

		/// <summary>
		/// Creates a parameter from its index in the collection (0-based), name, direction, type, value and size.
		/// </summary>
		public UciParameter(int pIndex, string pName, ParameterDirection pDirection, DbType pDbType, object pValue, int pSize)
		{
			m_ParameterNumber = pIndex + 1;
			m_ParameterName = pName;
			ParamDirection = pDirection;
			m_Sqltype = ToSqlType(pDbType);
			m_ParamValue = pValue;
			m_Prec = pSize;
		}

		/// <summary>Gets or sets the parameter's number: the position of its marker, from 1.</summary>
		public int ParameterNumber
		{
			get { return m_ParameterNumber; }
			set { m_ParameterNumber = value; }
		}

		/// <summary>Gets or sets the parameter's name.</summary>
		public string ParameterName
		{
			get { return m_ParameterName; }
			set { m_ParameterName = value; }
		}

		/// <summary>Gets or sets the direction; it sets the server's parameter type too.</summary>
		public ParameterDirection ParamDirection
		{
			get { return m_ParamDirection; }
			set
			{
				m_ParamDirection = value;
				m_Paramtype = value == ParameterDirection.Input ? ParamType.SQL_PARAM_INPUT
					: value == ParameterDirection.InputOutput ? ParamType.SQL_PARAM_INPUT_OUTPUT : ParamType.SQL_PARAM_OUTPUT;
			}
		}

		/// <summary>Gets or sets the parameter type sent to the server.</summary>
		internal ParamType Paramtype
		{
			get { return m_Paramtype; }
			set { m_Paramtype = value; }
		}

		/// <summary>Gets or sets the SQL type sent to the server.</summary>
		internal U2SqlType Sqltype
		{
			get { return m_Sqltype; }
			set { m_Sqltype = value; }
		}

		/// <summary>Gets or sets the client data type sent to the server (1 is character data).</summary>
		public int Dtype
		{
			get { return m_Dtype; }
			set { m_Dtype = value; }
		}

		/// <summary>Gets or sets the precision (the size of character data).</summary>
		public int Prec
		{
			get { return m_Prec; }
			set { m_Prec = value; }
		}

		/// <summary>Gets or sets the scale.</summary>
		public int Scale
		{
			get { return m_Scale; }
			set { m_Scale = value; }
		}

		/// <summary>Gets or sets the value; DBNull is sent as the server's SQL null.</summary>
		public object ParamValue
		{
			get { return m_ParamValue; }
			set { m_ParamValue = value; }
		}

		/// <summary>
		/// Returns the value (for an output parameter, the one the server sent back).
		/// </summary>
		public object GetUciParamValue()
		{
			return m_ParamValue;
		}

		/// <summary>
		/// Returns the SQL type that carries a DbType.
		/// </summary>
		internal static U2SqlType ToSqlType(DbType pDbType)
		{
			switch (pDbType)
			{
				case DbType.Int16:
				case DbType.Byte:
				case DbType.SByte:
					return U2SqlType.SQL_SMALLINT;
				case DbType.Int32:
				case DbType.UInt16:
					return U2SqlType.SQL_INTEGER;
				case DbType.Int64:
				case DbType.UInt32:
					return U2SqlType.SQL_BIGINT;
				case DbType.Decimal:
				case DbType.Currency:
				case DbType.VarNumeric:
					return U2SqlType.SQL_DECIMAL;
				case DbType.Double:
					return U2SqlType.SQL_DOUBLE;
				case DbType.Single:
					return U2SqlType.SQL_REAL;
				case DbType.Date:
					return U2SqlType.SQL_DATE;
				case DbType.Time:
					return U2SqlType.SQL_TIME;
				case DbType.DateTime:
				case DbType.DateTime2:
				case DbType.DateTimeOffset:
					return U2SqlType.SQL_TIMESTAMP;
				case DbType.Binary:
					return U2SqlType.SQL_VARBINARY;
				default:
					return U2SqlType.SQL_VARCHAR;
			}
		}
	}
}
