namespace U2.Data.Client
{
	/// <summary>
	/// The SQL type codes shared by TypeMap, the metadata factory and the Ucinet classes.
	/// The values follow the ODBC/CLI type codes.
	/// </summary>
	internal abstract class U2Common
	{
		/// <summary>
		/// SQL data types of columns and parameters.
		/// </summary>
		internal enum SQL_TYPE : short
		{
			NONE = 0,
			CHAR = 1,
			NUMERIC = 2,
			DECIMAL = 3,
			INTEGER = 4,
			SMALLINT = 5,
			FLOAT = 6,
			REAL = 7,
			DOUBLE = 8,
			DATE = 9,
			TIME = 10,
			TIMESTAMP = 11,
			VARCHAR = 12,
			DISTINCT = 17,
			DATALINK_70 = 70,
			TYPE_DATE = 91,
			TYPE_TIME = 92,
			TYPE_TIMESTAMP = 93,
			TYPE_TIMESTAMP_EXT = 94,
			LONGVARCHAR = -1,
			BINARY = -2,
			VARBINARY = -3,
			LONGVARBINARY = -4,
			BIGINT = -5,
			TINYINT = -6,
			BIT = -7,
			WCHAR = -8,
			WVARCHAR = -9,
			WLONGVARCHAR = -10,
			GRAPHIC = -95,
			VARGRAPHIC = -96,
			LONGVARGRAPHIC = -97,
			BLOB = -98,
			CLOB = -99,
			ROWID = -100,
			DBCLOB = -350,
			DECFLOAT = -360,
			XML = -370,
			DATALINK = -400,
		}

		/// <summary>
		/// C data types of bound values.
		/// </summary>
		internal enum SQL_C : short
		{
			CHAR = 1,
			REAL = 7,
			DOUBLE = 8,
			TYPE_DATE = 91,
			TYPE_TIME = 92,
			TYPE_TIMESTAMP = 93,
			TYPE_TIMESTAMP_EXT = 94,
			BINARY = -2,
			WCHAR = -8,
			SSHORT = -15,
			SLONG = -16,
			SBIGINT = -25,
			DECIMAL_OLEDB = 2514,
			DECIMAL64 = 2515,
			DECIMAL128 = 2516,
		}

		/// <summary>
		/// SQL types of the columns a U2 server describes.
		/// </summary>
		internal enum U2SqlType : short
		{
			SQL_CHAR = 1,
			SQL_NUMERIC = 2,
			SQL_DECIMAL = 3,
			SQL_INTEGER = 4,
			SQL_SMALLINT = 5,
			SQL_FLOAT = 6,
			SQL_REAL = 7,
			SQL_DOUBLE = 8,
			SQL_DATE = 9,
			SQL_TIME = 10,
			SQL_TIMESTAMP = 11,
			SQL_VARCHAR = 12,
			SQL_LONGVARCHAR = -1,
			SQL_BINARY = -2,
			SQL_VARBINARY = -3,
			SQL_LONGVARBINARY = -4,
			SQL_BIGINT = -5,
			SQL_WCHAR = -8,
			SQL_WVARCHAR = -9,
		}
	}
}
