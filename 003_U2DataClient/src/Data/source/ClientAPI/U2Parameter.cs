using System;
using System.Data;
using System.Data.Common;

namespace U2.Data.Client
{
	/// <summary>
	/// A parameter of a U2Command. The server binds parameters by position: the n-th parameter of the
	/// collection is the n-th ? marker of the command text.
	/// </summary>
	public sealed class U2Parameter : DbParameter
	{
		private string m_ParameterName = string.Empty;
		private object m_Value;
		private ParameterDirection m_Direction = ParameterDirection.Input;
		private U2Type m_U2Type = U2Type.VarChar;
		private bool m_bTypeSet;
		private int m_Size;
		internal byte m_iPrecision;
		internal byte m_iScale;
		private bool m_IsNullable;
		private string m_SourceColumn = string.Empty;
		private bool m_SourceColumnNullMapping;
		private DataRowVersion m_SourceVersion = DataRowVersion.Current;

		/// <summary>Gets or sets the position of the parameter among a procedure's arguments.</summary>
		internal int OrdinalPosition { get; set; }

		/// <summary>
		/// Creates a parameter with no name and no value.
		/// </summary>
		public U2Parameter()
		{
		}

		/// <summary>
		/// Creates a parameter with a name and a value; the type follows the value.
		/// </summary>
		public U2Parameter(string pParameterName, object pValue)
		{
			m_ParameterName = pParameterName;
			m_Value = pValue;
		}

		/// <summary>
		/// Creates a parameter with a name and a type.
		/// </summary>
		public U2Parameter(string pParameterName, U2Type pU2Type) : this(pParameterName, pU2Type, 0)
		{
		}

		/// <summary>
		/// Creates a parameter with a name, a type and a size.
		/// </summary>
		public U2Parameter(string pParameterName, U2Type pU2Type, int pSize)
		{
			m_ParameterName = pParameterName;
			U2Type = pU2Type;
			m_Size = pSize;
		}

		/// <summary>
		/// Creates a parameter with every property given.
		/// </summary>
		public U2Parameter(string pParameterName, U2Type pU2Type, int pSize, ParameterDirection pDirection, bool pIsNullable,
			byte pPrecision, byte pScale, string pSourceColumn, DataRowVersion pSourceVersion, object pValue) : this(pParameterName, pU2Type, pSize)
		{
			m_Direction = pDirection;
			m_IsNullable = pIsNullable;
			m_iPrecision = pPrecision;
			m_iScale = pScale;
			m_SourceColumn = pSourceColumn ?? string.Empty;
			m_SourceVersion = pSourceVersion;
			m_Value = pValue;
		}

		/// <summary>Gets or sets the U2 type; when it was never set, it follows the value.</summary>
		public U2Type U2Type
		{
			get { return m_bTypeSet ? m_U2Type : TypeOfValue(m_Value); }
			set
			{
				m_U2Type = value;
				m_bTypeSet = true;
			}
		}

		/// <summary>Gets or sets the DbType that matches the U2 type.</summary>
		public override DbType DbType
		{
			get
			{
				switch (U2Type)
				{
					case U2Type.SmallInt: return DbType.Int16;
					case U2Type.Integer: return DbType.Int32;
					case U2Type.BigInt: case U2Type.BigSerial: return DbType.Int64;
					case U2Type.Real: return DbType.Single;
					case U2Type.Double: case U2Type.Float: return DbType.Double;
					case U2Type.Decimal: case U2Type.Numeric: case U2Type.DecimalFloat: return DbType.Decimal;
					case U2Type.Date: return DbType.Date;
					case U2Type.Time: return DbType.Time;
					case U2Type.Timestamp: return DbType.DateTime;
					case U2Type.Binary: case U2Type.VarBinary: case U2Type.LongVarBinary: case U2Type.Blob: return DbType.Binary;
					default: return DbType.String;
				}
			}
			set
			{
				switch (value)
				{
					case DbType.Int16: case DbType.Byte: case DbType.SByte: U2Type = U2Type.SmallInt; break;
					case DbType.Int32: case DbType.UInt16: U2Type = U2Type.Integer; break;
					case DbType.Int64: case DbType.UInt32: case DbType.UInt64: U2Type = U2Type.BigInt; break;
					case DbType.Single: U2Type = U2Type.Real; break;
					case DbType.Double: U2Type = U2Type.Double; break;
					case DbType.Decimal: case DbType.Currency: case DbType.VarNumeric: U2Type = U2Type.Decimal; break;
					case DbType.Date: U2Type = U2Type.Date; break;
					case DbType.Time: U2Type = U2Type.Time; break;
					case DbType.DateTime: case DbType.DateTime2: case DbType.DateTimeOffset: U2Type = U2Type.Timestamp; break;
					case DbType.Binary: U2Type = U2Type.VarBinary; break;
					default: U2Type = U2Type.VarChar; break;
				}
			}
		}

		/// <summary>Gets or sets the direction.</summary>
		public override ParameterDirection Direction
		{
			get { return m_Direction; }
			set { m_Direction = value; }
		}

		/// <summary>Gets or sets whether the parameter takes nulls.</summary>
		public override bool IsNullable
		{
			get { return m_IsNullable; }
			set { m_IsNullable = value; }
		}

		/// <summary>Gets or sets the name.</summary>
		public override string ParameterName
		{
			get { return m_ParameterName; }
			set { m_ParameterName = value ?? string.Empty; }
		}

		/// <summary>Gets or sets the size (0: the size of the value).</summary>
		public override int Size
		{
			get { return m_Size; }
			set { m_Size = value; }
		}

		/// <summary>Gets or sets the precision.</summary>
		public override byte Precision
		{
			get { return m_iPrecision; }
			set { m_iPrecision = value; }
		}

		/// <summary>Gets or sets the scale.</summary>
		public override byte Scale
		{
			get { return m_iScale; }
			set { m_iScale = value; }
		}

		/// <summary>Gets or sets the source column of a DataSet.</summary>
		public override string SourceColumn
		{
			get { return m_SourceColumn; }
			set { m_SourceColumn = value ?? string.Empty; }
		}

		/// <summary>Gets or sets whether the source column takes nulls.</summary>
		public override bool SourceColumnNullMapping
		{
			get { return m_SourceColumnNullMapping; }
			set { m_SourceColumnNullMapping = value; }
		}

		/// <summary>Gets or sets the row version of a DataSet that the value is taken from.</summary>
		public override DataRowVersion SourceVersion
		{
			get { return m_SourceVersion; }
			set { m_SourceVersion = value; }
		}

		/// <summary>Gets or sets the value (null or DBNull send the server's null).</summary>
		public override object Value
		{
			get { return m_Value; }
			set { m_Value = value; }
		}

		/// <summary>Makes the type follow the value again.</summary>
		public override void ResetDbType()
		{
			m_bTypeSet = false;
		}

		private static U2Type TypeOfValue(object pValue)
		{
			switch (Type.GetTypeCode(pValue == null ? typeof(string) : pValue.GetType()))
			{
				case TypeCode.Int16: case TypeCode.Byte: case TypeCode.SByte: return U2Type.SmallInt;
				case TypeCode.Int32: case TypeCode.UInt16: return U2Type.Integer;
				case TypeCode.Int64: case TypeCode.UInt32: case TypeCode.UInt64: return U2Type.BigInt;
				case TypeCode.Single: return U2Type.Real;
				case TypeCode.Double: return U2Type.Double;
				case TypeCode.Decimal: return U2Type.Decimal;
				case TypeCode.DateTime: return U2Type.Timestamp;
				default: return pValue is byte[] ? U2Type.VarBinary : pValue is TimeSpan ? U2Type.Time : U2Type.VarChar;
			}
		}
	}
}
