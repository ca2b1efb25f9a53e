/*
 * Defines a fixed set of immutable TypeMap instances, each bundling one server data type's SQL
 * name pattern, ADO.NET DbType, DD wire codes, CLI C type, .NET type, and buffer and column sizes.
 * Static lookups pick one of these shared instances from a U2Type, U2SqlType, DbType, server DD
 * code, System.Type, runtime value or SQL_TYPE, and throw on input they don't list. The timestamp
 * choice depends on the connection: the extended map is returned only when a non-null connection
 * reports VARIABLE_LEN_TIMESTAMP. FromValue also reports a byte length through its ref parameter,
 * using negative sentinels for null, unmeasured and array-bound values. GetTypeName and
 * UpgradeSignedType then work on a map already chosen, building a DDL-style name or swapping in a
 * wider map for unsigned columns.
 */
namespace U2.Data.Client {
using System;
using System.IO;
using System.Xml;
using System.Data;
using U2.Data.ClientTypes;


// a mapping object from a U2Type to CLI Sql/C and Sql types.
//
// A U2Type can have multiple CLI Sql/C and Sql type mappings.
// For example, a U2Type of U2Type.VarGraphic can be assigned to
// the Sql/C CLI type of SQL_C_WCHAR and Sql type of SQL_TYPE.WVARCHAR,
// for DB2-mode; or Sql/C CLI type SQL_C_CHAR and Sql type of SQL_TYPE.VARCHAR,
// for OCI-mode.
//
// This abstraction allows us to abstract away the details of a particular
// U2Type's Sql/C and Sql mappings.

// The constructor is private; the only way to create a new TypeMap
// instance is through one of the 'static' methods provided.
// The instances will be saved in cache for future references.
//
internal sealed class TypeMap
{
	/// <summary>
	/// Composite format pattern read by GetTypeName: "{0}" receives a length, and "{0},{1}"
	/// receives precision and scale. Names without placeholders come back from String.Format
	/// unchanged.
	/// </summary>
	internal readonly string _U2TypeName;
	/// <summary>
	/// Several maps share one U2Type (SmallInt, USmallInt and Boolean all carry U2Type.SmallInt),
	/// so this value alone does not identify a map. GetTypeName switches on it.
	/// </summary>
	internal readonly U2Type _U2Type;
	/// <summary>
	/// UpgradeSignedType switches on this value, so changing a map's DbType changes whether it gets
	/// widened for unsigned columns.
	/// </summary>
	internal readonly DbType _dbType;
	internal readonly DDTypes _ddType;
	/// <summary>
	/// For the character maps this is a DBCS code, and for CharForBit a varying-bytes code,
	/// differing from _ddType. For every other map the two codes are equal.
	/// </summary>
	internal readonly DDTypes _inputDDtype;
	/// <summary>
	/// The signed and unsigned pairs (SmallInt/USmallInt, Integer/UInteger, BigInt/UBigInt) differ
	/// only in this field and in _type.
	/// </summary>
	internal readonly CTypes _cType;
	internal readonly Type _type;
	/// <summary>
	/// True only for the Date, Time, Timestamp, TimestampExt and Char maps. VarChar and the other
	/// string maps pass false.
	/// </summary>
	internal readonly bool _isConvert;

	/// <summary>
	/// Not unique per map either: Real370 uses DOUBLE, RowId uses BINARY, and both Clob and DbClob
	/// use CLOB.
	/// </summary>
	internal readonly U2Common.SQL_TYPE _sql_type;
	/// <summary>
	/// _sql_c and _param_sql_c agree on every map except Char, VarChar, LongVarChar, Clob and
	/// DynArray, where the first is WCHAR and the second CHAR.
	/// </summary>
	internal readonly U2Common.SQL_C _sql_c;
	internal readonly U2Common.SQL_C _param_sql_c;
	/// <summary>
	/// Fixed value buffer in bytes, for example 2 for SMALLINT or 8 for BIGINT. Every
	/// variable-length map stores -1.
	/// </summary>
	internal readonly int _bufferSize;
	/// <summary>
	/// Width in digits or characters. It is -1 for variable-length maps, and Xml alone uses -2.
	/// </summary>
	internal readonly int _columnSize;
	/// <summary>
	/// True for the integer, floating, DEC and DECFLOAT maps. False for dates, times, strings,
	/// binaries and the string-bound U2Decimal map.
	/// </summary>
	internal readonly bool _signType;

	/// <summary>
	/// Each map is a static readonly instance created once when the class initializes. Every lookup
	/// below returns one of these shared objects, and because all fields are readonly, no caller
	/// can alter a map another caller holds.
	/// </summary>
	private static readonly TypeMap _SmallInt = new TypeMap("SMALLINT",
											   U2Type.SmallInt,
											   DbType.Int16,
											   DDTypes.SQLDD_NINT2_LE,
											   DDTypes.SQLDD_NINT2_LE,
											   CTypes.CLI_C_SHORT,
											   typeof(System.Int16),
											   false,
											   U2Common.SQL_TYPE.SMALLINT,
											   U2Common.SQL_C.SSHORT,
											   U2Common.SQL_C.SSHORT,
											   2,
											   5, // 16bit integer has max 5 digits.
											   true);

	/// <summary>
	/// Same SQL type, DD codes, sizes and bound C types as _SmallInt, but with an unsigned CLI C
	/// type and UInt16. FromValue returns it for UInt16 values.
	/// </summary>
	private static readonly TypeMap _USmallInt = new TypeMap("SMALLINT",
											   U2Type.SmallInt,
											   DbType.Int16,
											   DDTypes.SQLDD_NINT2_LE,
											   DDTypes.SQLDD_NINT2_LE,
											   CTypes.CLI_C_USHORT,
											   typeof(System.UInt16),
											   false,
											   U2Common.SQL_TYPE.SMALLINT,
											   U2Common.SQL_C.SSHORT,
											   U2Common.SQL_C.SSHORT,
											   2,
											   5, // 16bit integer has max 5 digits.
											   true);

	internal readonly static TypeMap _Integer = new TypeMap("INT",
											   U2Type.Integer,
											   DbType.Int32,
											   DDTypes.SQLDD_NINT4_LE,
											   DDTypes.SQLDD_NINT4_LE,
											   CTypes.CLI_C_LONG,
											   typeof(System.Int32),
											   false,
											   U2Common.SQL_TYPE.INTEGER,
											   U2Common.SQL_C.SLONG,
											   U2Common.SQL_C.SLONG,
											   4,
											   10, // 32bit integer has max 10 digits.
											   true);

	/// <summary>
	/// Unsigned twin of _Integer, returned by FromValue for UInt32 values; all sizes match the
	/// signed map.
	/// </summary>
	internal readonly static TypeMap _UInteger = new TypeMap("INT",
												U2Type.Integer,
												DbType.Int32,
												DDTypes.SQLDD_NINT4_LE,
												DDTypes.SQLDD_NINT4_LE,
												CTypes.CLI_C_ULONG,
												typeof(System.UInt32),
												false,
												U2Common.SQL_TYPE.INTEGER,
												U2Common.SQL_C.SLONG,
												U2Common.SQL_C.SLONG,
												4,
												10, // 32bit integer has max 10 digits.
												true);

	private static readonly TypeMap _BigInt = new TypeMap("BIGINT",
											 U2Type.BigInt,
											 DbType.Int64,
											 DDTypes.SQLDD_NINT8_LE,
											 DDTypes.SQLDD_NINT8_LE,
											 CTypes.CLI_C_BIGINT,
											 typeof(System.Int64),
											 false,
											 U2Common.SQL_TYPE.BIGINT,
											 U2Common.SQL_C.SBIGINT,
											 U2Common.SQL_C.SBIGINT,
											 8,
											 19, // 64bit integer has max 19 digits.
											 true);

	/// <summary>
	/// Unsigned twin of _BigInt, returned by FromValue for UInt64 values.
	/// </summary>
	private static readonly TypeMap _UBigInt = new TypeMap("BIGINT",
											 U2Type.BigInt,
											 DbType.Int64,
											 DDTypes.SQLDD_NINT8_LE,
											 DDTypes.SQLDD_NINT8_LE,
											 CTypes.CLI_C_UBIGINT,
											 typeof(System.UInt64),
											 false,
											 U2Common.SQL_TYPE.BIGINT,
											 U2Common.SQL_C.SBIGINT,
											 U2Common.SQL_C.SBIGINT,
											 8,
											 19, // 64bit integer has max 19 digits.
											 true);

	private static readonly TypeMap _Real = new TypeMap("REAL",
										   U2Type.Real,
										   DbType.Single,
										   DDTypes.SQLDD_NFLT4_IEEE_LE,
										   DDTypes.SQLDD_NFLT4_IEEE_LE,
										   CTypes.CLI_C_FLOAT,
										   typeof(System.Single),
										   false,
										   U2Common.SQL_TYPE.REAL,
										   U2Common.SQL_C.REAL,
										   U2Common.SQL_C.REAL,
										   4,
											7, // float has max 7 significant (not decimal) digits
											true);

	/// <summary>
	/// Carries the SQL name REAL but binds as an 8-byte double. It is reached from the FLT4_370 DD
	/// code, the Real370 U2Type and U2Real370 values.
	/// </summary>
	private static readonly TypeMap _Real370 = new TypeMap("REAL",
										  U2Type.Real370,
										  DbType.Double,
										  DDTypes.SQLDD_NFLT8_IEEE_LE,
										  DDTypes.SQLDD_NFLT8_IEEE_LE,
										  CTypes.CLI_C_DOUBLE,
										  typeof(System.Double),
										  false,
										  U2Common.SQL_TYPE.DOUBLE,
										  U2Common.SQL_C.DOUBLE,
										  U2Common.SQL_C.DOUBLE,
										  8,
											15, // real has max 15 digits.
											true);

	private static readonly TypeMap _Double = new TypeMap("DOUBLE PRECISION",
										 U2Type.Double,
										 DbType.Double,
										 DDTypes.SQLDD_NFLT8_IEEE_LE,
										 DDTypes.SQLDD_NFLT8_IEEE_LE,
										 CTypes.CLI_C_DOUBLE,
										 typeof(System.Double),
										 false,
										 U2Common.SQL_TYPE.DOUBLE,
										 U2Common.SQL_C.DOUBLE,
										 U2Common.SQL_C.DOUBLE,
										 8,
											15, //double has max 15 digits.
											true);

	private static readonly TypeMap _Decimal = new TypeMap("DEC({0},{1})",
											  U2Type.Decimal,
											  DbType.Decimal,
											  DDTypes.SQLDD_NDECIMAL,
											  DDTypes.SQLDD_NDECIMAL,
											  CTypes.CLI_C_DECIMAL_OLEDB,
											  typeof(System.Decimal),
											  false,
											  U2Common.SQL_TYPE.DECIMAL,
											  U2Common.SQL_C.DECIMAL_OLEDB,
											  U2Common.SQL_C.DECIMAL_OLEDB,
											  16, //System.Decimal has 16-byte
											  31,  //System.Decimal has 128 bits precision, which is 31 digits.
											  true);

	private static readonly TypeMap _Date = new TypeMap("DATE",
									   U2Type.Date,
									   DbType.Date,
									   DDTypes.SQLDD_NDATE,
									   DDTypes.SQLDD_NDATE,
									   CTypes.CLI_C_TYPE_DATE,
									   typeof(System.DateTime),
									   true,
									   U2Common.SQL_TYPE.TYPE_DATE,
									   U2Common.SQL_C.TYPE_DATE,
									   U2Common.SQL_C.TYPE_DATE,
									   6,
									   10, //System.DateTime has 10 chars yyyy-mm-dd
									   false);

	private static readonly TypeMap _Time = new TypeMap("TIME",
									   U2Type.Time,
									   DbType.Time,
									   DDTypes.SQLDD_NTIME,
									   DDTypes.SQLDD_NTIME,
									   CTypes.CLI_C_TYPE_TIME,
									   typeof(System.TimeSpan),
									   true,
									   U2Common.SQL_TYPE.TYPE_TIME,
									   U2Common.SQL_C.TYPE_TIME,
									   U2Common.SQL_C.TYPE_TIME,
									   6,
									   8,  //System.TimeSpan has 8 chars hh:mm:ss
									   false);

	private static readonly TypeMap _Timestamp = new TypeMap("TIMESTAMP",
										   U2Type.Timestamp,
										   DbType.DateTime,
										   DDTypes.SQLDD_NTIMESTAMP,
										   DDTypes.SQLDD_NTIMESTAMP,
										   CTypes.CLI_C_TYPE_TIMESTAMP,
										   typeof(System.DateTime),
										   true,
										   U2Common.SQL_TYPE.TYPE_TIMESTAMP,
										   U2Common.SQL_C.TYPE_TIMESTAMP,
										   U2Common.SQL_C.TYPE_TIMESTAMP,
										   16,
										   26, // System.DateTime has 26 chars
										   false);

	/// <summary>
	/// Chosen instead of _Timestamp only when the connection reports VARIABLE_LEN_TIMESTAMP. Its
	/// buffer is 20 bytes rather than 16, and FromValue reports the same 20.
	/// </summary>
	private static readonly TypeMap _TimestampExt = new TypeMap("TIMESTAMP",
											  U2Type.Timestamp,
											  DbType.DateTime,
											  DDTypes.SQLDD_NTIMESTAMP,
											  DDTypes.SQLDD_NTIMESTAMP,
											  CTypes.CLI_C_TYPE_TIMESTAMP_EXT,
											  typeof(System.DateTime),
											  true,
											  U2Common.SQL_TYPE.TYPE_TIMESTAMP_EXT,
											  U2Common.SQL_C.TYPE_TIMESTAMP_EXT,
											  U2Common.SQL_C.TYPE_TIMESTAMP_EXT,
											  20,
											  32, //20 is the char length of HH:mm:ss.[TRAILING-ZERO-STRIPPED-FRACTION-SECONDS], and the Default Precision for TIMESTAMP is 6
											  false);

	internal readonly static TypeMap _Char = new TypeMap("CHAR({0})",
											U2Type.Char,
											DbType.StringFixedLength,
											DDTypes.SQLDD_NFCMIXED,
											DDTypes.SQLDD_NVCDBCS,
											CTypes.CLI_C_WCHAR,
											typeof(System.String),
											true,
											U2Common.SQL_TYPE.CHAR,
											U2Common.SQL_C.WCHAR,
											U2Common.SQL_C.CHAR,
											-1,
											-1,
											false);

	internal readonly static TypeMap _VarChar = new TypeMap("VARCHAR({0})",
									   U2Type.VarChar,
									   DbType.String,
									   DDTypes.SQLDD_NVCMIXED,
									   DDTypes.SQLDD_NVCDBCS,
									   CTypes.CLI_C_WCHAR,
									   typeof(System.String),
									   false,
									   U2Common.SQL_TYPE.VARCHAR,
									   U2Common.SQL_C.WCHAR,
									   U2Common.SQL_C.CHAR,
									   -1,
									   -1,
									   false);

	internal readonly static TypeMap _LongVarChar = new TypeMap("LONG VARCHAR",
											   U2Type.LongVarChar,
											   DbType.String,
											   DDTypes.SQLDD_NVCMIXED,
											   DDTypes.SQLDD_NVCDBCS,
											   CTypes.CLI_C_WCHAR,
											   typeof(System.String),
											   false,
											   U2Common.SQL_TYPE.LONGVARCHAR,
											   U2Common.SQL_C.WCHAR,
											   U2Common.SQL_C.CHAR,
											   -1,
											   -1,
											   false);

	/// <summary>
	/// Shares SQL and C types with _Binary but uses byte-string DD codes. FromU2Type(Binary),
	/// FromSqlType(BINARY) and the FBYTES DD code return this map, while _Binary is reached from
	/// SQL_BINARY and SQLDD_BINARY.
	/// </summary>
	private readonly static TypeMap _CharForBit = new TypeMap("CHAR({0})",
											 U2Type.Binary,
											 DbType.Binary,
											 DDTypes.SQLDD_NFBYTES,
											 DDTypes.SQLDD_NVBYTES,
											 CTypes.CLI_C_BINARY,
											 typeof(Byte[]),
											 false,
											 U2Common.SQL_TYPE.BINARY,
											 U2Common.SQL_C.BINARY,
											 U2Common.SQL_C.BINARY,
											 -1,
											 -1,
											 false);

	private readonly static TypeMap _VarCharForBit = new TypeMap("VARCHAR({0})",
											   U2Type.VarBinary,
											   DbType.Binary,
											   DDTypes.SQLDD_NVBYTES,
											   DDTypes.SQLDD_NVBYTES,
											   CTypes.CLI_C_BINARY,
											   typeof(Byte[]),
											   false,
											   U2Common.SQL_TYPE.VARBINARY,
											   U2Common.SQL_C.BINARY,
											   U2Common.SQL_C.BINARY,
											   -1,
											   -1,
											   false);

	private readonly static TypeMap _Binary = new TypeMap("BINARY({0})",
										 U2Type.Binary,
										 DbType.Binary,
										 DDTypes.SQLDD_NBINARY,
										 DDTypes.SQLDD_NBINARY,
										 CTypes.CLI_C_BINARY,
										 typeof(Byte[]),
										 false,
										 U2Common.SQL_TYPE.BINARY,
										 U2Common.SQL_C.BINARY,
										 U2Common.SQL_C.BINARY,
										 -1,
										 -1,
										 false);

	private readonly static TypeMap _VarBinary = new TypeMap("VARBINARY({0})",
										   U2Type.VarBinary,
										   DbType.Binary,
										   DDTypes.SQLDD_NVARBINARY,
										   DDTypes.SQLDD_NVARBINARY,
										   CTypes.CLI_C_BINARY,
										   typeof(Byte[]),
										   false,
										   U2Common.SQL_TYPE.VARBINARY,
										   U2Common.SQL_C.BINARY,
										   U2Common.SQL_C.BINARY,
										   -1,
										   -1,
										   false);

	internal readonly static TypeMap _LongVarBinary = new TypeMap("LONG VARCHAR",
											   U2Type.LongVarBinary,
											   DbType.Binary,
											   DDTypes.SQLDD_NVBYTES,
											   DDTypes.SQLDD_NVBYTES,
											   CTypes.CLI_C_BINARY,
											   typeof(Byte[]),
											   false,
											   U2Common.SQL_TYPE.LONGVARBINARY,
											   U2Common.SQL_C.BINARY,
											   U2Common.SQL_C.BINARY,
											   -1,
											   -1,
											   false);

	internal readonly static TypeMap _Graphic = new TypeMap("GRAPHIC({0})",
											   U2Type.Graphic,
											   DbType.String,
											   DDTypes.SQLDD_NFCDBCS,
											   DDTypes.SQLDD_NVCDBCS,
											   CTypes.CLI_C_WCHAR,
											   typeof(System.String),
											   false,
											   U2Common.SQL_TYPE.WCHAR,
											   U2Common.SQL_C.WCHAR,
											   U2Common.SQL_C.WCHAR,
											   -1,
											   -1,
											   false);

	internal readonly static TypeMap _VarGraphic = new TypeMap("VARGRAPHIC({0})",
										  U2Type.VarGraphic,
										  DbType.String,
										  DDTypes.SQLDD_NVCDBCS,
										  DDTypes.SQLDD_NVCDBCS,
										  CTypes.CLI_C_WCHAR,
										  typeof(System.String),
										  false,
										  U2Common.SQL_TYPE.WVARCHAR,
										  U2Common.SQL_C.WCHAR,
										  U2Common.SQL_C.WCHAR,
										  -1,
										  -1,
										  false);

	internal readonly static TypeMap _LongVarGraphic = new TypeMap("LONG VARGRAPHIC",
											  U2Type.LongVarGraphic,
											  DbType.String,
											  DDTypes.SQLDD_NVCDBCS,
											  DDTypes.SQLDD_NVCDBCS,
											  CTypes.CLI_C_WCHAR,
											  typeof(System.String),
											  false,
											  U2Common.SQL_TYPE.WLONGVARCHAR,
											  U2Common.SQL_C.WCHAR,
											  U2Common.SQL_C.WCHAR,
											  -1,
											  -1,
											  false);

	internal readonly static TypeMap _Clob = new TypeMap("CLOB({0})",
										U2Type.Clob,
										DbType.String,
										DDTypes.SQLDD_NLOBCMIXED,
										DDTypes.SQLDD_NLOBCDBCS,
										CTypes.CLI_C_WCHAR,
										typeof(System.String),
										false,
										U2Common.SQL_TYPE.CLOB,
										U2Common.SQL_C.WCHAR,
										U2Common.SQL_C.CHAR,
										-1,
										-1,
										false);

	internal readonly static TypeMap _Blob = new TypeMap("BLOB({0})",
										U2Type.Blob,
										DbType.Binary,
										DDTypes.SQLDD_NLOBBYTES,
										DDTypes.SQLDD_NLOBBYTES,
										CTypes.CLI_C_BINARY,
										typeof(Byte[]),
										false,
										U2Common.SQL_TYPE.BLOB,
										U2Common.SQL_C.BINARY,
										U2Common.SQL_C.BINARY,
										-1,
										-1,
										false);

	internal readonly static TypeMap _DbClob = new TypeMap("DBCLOB({0})",
										U2Type.DbClob,
										DbType.String,
										DDTypes.SQLDD_NLOBCDBCS,
										DDTypes.SQLDD_NLOBCDBCS,
										CTypes.CLI_C_WCHAR,
										typeof(System.String),
										false,
										U2Common.SQL_TYPE.CLOB,
										U2Common.SQL_C.WCHAR,
										U2Common.SQL_C.WCHAR,
										-1,
										-1,
										false);

	internal readonly static TypeMap _Datalink = new TypeMap("DATALINK LINKTYPE URL",
										   U2Type.Datalink,
										   DbType.String,
										   DDTypes.SQLDD_NMIXEDDLINK,
										   DDTypes.SQLDD_NMIXEDDLINK,
										   CTypes.CLI_C_WCHAR,
										   typeof(System.String),
										   false,
										   U2Common.SQL_TYPE.DATALINK,
										   U2Common.SQL_C.WCHAR,
										   U2Common.SQL_C.WCHAR,
										   -1,
										   -1,
										   false);

	internal readonly static TypeMap _RowId = new TypeMap("ROWID NOT NULL GENERATED ALWAYS",
									 U2Type.RowId,
									 DbType.Binary,
									 DDTypes.SQLDD_NROWID,
									 DDTypes.SQLDD_NROWID,
									 CTypes.CLI_C_BINARY,
									 typeof(Byte[]),
									 false,
									 U2Common.SQL_TYPE.BINARY,
									 U2Common.SQL_C.BINARY,
									 U2Common.SQL_C.BINARY,
									 40,
									 40,
									 false);

	/// <summary>
	/// Single-byte binary map with a 1-byte buffer and column. Byte and SByte from every lookup end
	/// up here.
	/// </summary>
	private readonly static TypeMap _Byte = new TypeMap("CHAR(l) FOR BIT DATA",
										 U2Type.Binary,
										 DbType.Binary,
										 DDTypes.SQLDD_NVBYTES,
										 DDTypes.SQLDD_NVBYTES,
										 CTypes.CLI_C_BINARY,
										 typeof(Byte[]),
										 false,
										 U2Common.SQL_TYPE.BINARY,
										 U2Common.SQL_C.BINARY,
										 U2Common.SQL_C.BINARY,
										 1,
										 1,
										 false);

	/// <summary>
	/// Same wire layout as _SmallInt (2-byte SSHORT), but reports DbType.Boolean and
	/// System.Boolean. UpgradeSignedType leaves it alone because its DbType is Boolean.
	/// </summary>
	private readonly static TypeMap _Boolean = new TypeMap("SMALLINT",
											  U2Type.SmallInt,
											  DbType.Boolean,
											  DDTypes.SQLDD_NINT2_LE,
											  DDTypes.SQLDD_NINT2_LE,
											  CTypes.CLI_C_SHORT,
											  typeof(bool),
											  false,
											  U2Common.SQL_TYPE.SMALLINT,
											  U2Common.SQL_C.SSHORT,
											  U2Common.SQL_C.SSHORT,
											  2,
											  5, // 16bit integer has max 5 digits.
											  true);

	/// <summary>
	/// The only map with column size -2. The XML value travels as BINARY on both C types, so no
	/// wide-character conversion happens in the CLI.
	/// </summary>
	private readonly static TypeMap _Xml = new TypeMap("XML",
									   U2Type.Xml,
									   DbType.Xml,
									   DDTypes.SQLDD_NXMLSTR_INTENC,
									   DDTypes.SQLDD_NXMLSTR_INTENC, //We don't know the encoding at this time.
																	 //This is the default for supported codepages.
									   CTypes.CLI_C_BINARY, // We don't want to do a CLI conversion to WCHAR.
									   typeof(String),
									   false,
									   U2Common.SQL_TYPE.XML,
									   U2Common.SQL_C.BINARY,
									   U2Common.SQL_C.BINARY, // We don't want to do a CLI conversion to WCHAR.
									   -1,
									   -2,
									   false);

	/// <summary>
	/// A DECIMAL SQL type bound as wide characters and carried as String, with _signType false.
	/// Only FromValue returns it, for U2Decimal values.
	/// </summary>
	private readonly static TypeMap _U2Decimal = new TypeMap("DEC({0},{1})",
										 U2Type.Decimal,
										 DbType.String,
										 DDTypes.SQLDD_NDECIMAL,
										 DDTypes.SQLDD_NVCDBCS,
										 CTypes.CLI_C_WCHAR,
										 typeof(System.String),
										 false,
										 U2Common.SQL_TYPE.DECIMAL,
										 U2Common.SQL_C.WCHAR,
										 U2Common.SQL_C.WCHAR,
										 16, //Use System.Decimal's 16-byte
										 31,  //Use System.Decimal's 128 bits precision, which is 31 digits.
										 false);

	/// <summary>
	/// Returned when the DD precision is 8 or when a U2DecimalFloat has DecFloat16's digit count.
	/// FromValue then reports 8 bytes.
	/// </summary>
	internal readonly static TypeMap _DecimalFloat16 = new TypeMap("DECFLOAT(16)",
											 U2Type.DecimalFloat,
											 DbType.Decimal,
											 DDTypes.SQLDD_NDECFLOAT,
											 DDTypes.SQLDD_NDECFLOAT,
											 CTypes.CLI_C_DECIMAL64,
											 typeof(System.Decimal),
											 false,
											 U2Common.SQL_TYPE.DECFLOAT,
											 U2Common.SQL_C.DECIMAL64,
											 U2Common.SQL_C.DECIMAL64,
											 16,	//8 digits with signs and decimal point as needed
											 23, // floating points have 7 (16-8-1) digits for the exponent.
											 true);

	/// <summary>
	/// Default DECFLOAT map, used whenever no 16-digit context is detected. FromValue reports 16
	/// bytes for it.
	/// </summary>
	internal readonly static TypeMap _DecimalFloat34 = new TypeMap("DECFLOAT(34)",
											 U2Type.DecimalFloat,
											 DbType.Decimal,
											 DDTypes.SQLDD_NDECFLOAT,
											 DDTypes.SQLDD_NDECFLOAT,
											 CTypes.CLI_C_DECIMAL128,
											 typeof(System.Decimal),
											 false,
											 U2Common.SQL_TYPE.DECFLOAT,
											 U2Common.SQL_C.DECIMAL128,
											 U2Common.SQL_C.DECIMAL128,
											 34,	//16 digits with signs and decimal point as needed
											 42, // floating points have 7 digits for the exponent (42 = 34+7+1 for sign).
											 true);

	/// <summary>
	/// Identical to _VarChar except for its name. Because its U2Type is VarChar, GetTypeName
	/// formats "UNIDYNARRAY", which has no placeholder, and returns it unchanged.
	/// </summary>
	internal readonly static TypeMap _DynArray = new TypeMap("UNIDYNARRAY",
												U2Type.VarChar,
												DbType.String,
												DDTypes.SQLDD_NVCMIXED,
												DDTypes.SQLDD_NVCDBCS,
												CTypes.CLI_C_WCHAR,
												typeof(System.String),
												false,
												U2Common.SQL_TYPE.VARCHAR,
												U2Common.SQL_C.WCHAR,
												U2Common.SQL_C.CHAR,
												-1,
												-1,
												false);

	/// <summary>
	/// Stores each argument unchanged into the readonly field of the same role. Being private, it
	/// runs only for the static instances above, so the lookups return shared objects and callers
	/// may compare them by reference, for example against TypeMap._VarChar.
	/// </summary>
	private TypeMap(string U2TypeName, U2Type U2Type, DbType dbType, DDTypes ddType, DDTypes inputDDType, CTypes cType, Type type, bool bConvert, U2Common.SQL_TYPE sql_type, U2Common.SQL_C sql_c, U2Common.SQL_C param_sql_c, int bsize, int csize, bool signType)
	{
		this._U2TypeName = U2TypeName;
		this._U2Type = U2Type;
		this._dbType = dbType;
		this._ddType = ddType;
		this._inputDDtype = inputDDType;
		this._cType = cType;
		this._type = type;
		this._isConvert = bConvert;
		this._sql_type = sql_type;
		this._sql_c = sql_c;
		this._param_sql_c = param_sql_c;
		this._bufferSize = bsize;
		this._columnSize = csize;
		this._signType = signType;
	}

	// build over from U2Type - this is
	// called from set/get column type info when we have a valid
	// U2Type# the user want to poke binary bytes....
	internal static TypeMap FromU2Type(U2Type U2Type)
	{
		// Aliases share a map: BigSerial goes to BigInt, Float to Double and Numeric to Decimal.
		// DecimalFloat always picks the 34-digit map because no precision is known here, and
		// Binary/VarBinary pick the byte-string maps rather than _Binary/_VarBinary. Any U2Type
		// not listed falls out of the switch and throws.
		switch (U2Type)
		{
			case U2Type.SmallInt:
				return _SmallInt;
			case U2Type.Integer:
				return _Integer;
			case U2Type.BigInt:
			case U2Type.BigSerial:
				return _BigInt;
			case U2Type.Real:
				return _Real;
			case U2Type.Double:
			case U2Type.Float:
				return _Double;
			case U2Type.Real370:
				return _Real370;
			case U2Type.Decimal:
			case U2Type.Numeric:
				return _Decimal;
			case U2Type.DecimalFloat:
				return _DecimalFloat34;
			case U2Type.Date:
				return _Date;
			case U2Type.Time:
				return _Time;
			case U2Type.Timestamp:
				return _Timestamp;
			case U2Type.Char:
				return _Char;
			case U2Type.VarChar:
				return _VarChar;
			case U2Type.LongVarChar:
				return _LongVarChar;
			case U2Type.Binary:
				return _CharForBit;
			case U2Type.VarBinary:
				return _VarCharForBit;
			case U2Type.LongVarBinary:
				return _LongVarBinary;
			case U2Type.Graphic:
				return _Graphic;
			case U2Type.VarGraphic:
				return _VarGraphic;
			case U2Type.LongVarGraphic:
				return _LongVarGraphic;
			case U2Type.Clob:
				return _Clob;
			case U2Type.Blob:
				return _Blob;
			case U2Type.DbClob:
				return _DbClob;
			case U2Type.Datalink:
				return _Datalink;
			case U2Type.RowId:
				return _RowId;
			case U2Type.Xml:
				return _Xml;
			case U2Type.DynArray:
				return _DynArray;
		}
		throw ODC.UnknownU2Type(U2Type);
	}

	// Function to build over from U2Type - because there is SQL_TYPE that doesn't map to U2Type,
	// i.e. SQL_TYPE.TYPE_DATE and SQL_TYPE.TYPE_TIME
	//
	internal static TypeMap FromU2Type(U2Common.U2SqlType u2SqlType)
	{
		// Keyed by the U2SqlType code. SQL_WCHAR and SQL_WVARCHAR go to the graphic maps, and
		// SQL_BINARY and SQL_VARBINARY go to _Binary and _VarBinary. Those two carry the
		// BINARY/VARBINARY DD codes rather than the byte-string codes FromU2Type yields.
		switch(u2SqlType)
		{
			case U2Common.U2SqlType.SQL_SMALLINT:
				return _SmallInt;
			case U2Common.U2SqlType.SQL_INTEGER:
				return _Integer;
			case U2Common.U2SqlType.SQL_BIGINT:
				return _BigInt;
			case U2Common.U2SqlType.SQL_REAL:
				return _Real;
			case U2Common.U2SqlType.SQL_FLOAT:
			case U2Common.U2SqlType.SQL_DOUBLE:
				return _Double;
			case U2Common.U2SqlType.SQL_NUMERIC:
			case U2Common.U2SqlType.SQL_DECIMAL:
				return _Decimal;
			case U2Common.U2SqlType.SQL_DATE:
				return _Date;
			case U2Common.U2SqlType.SQL_TIME:
				return _Time;
			case U2Common.U2SqlType.SQL_TIMESTAMP:
				return _Timestamp;
			case U2Common.U2SqlType.SQL_CHAR:
				return _Char;
			case U2Common.U2SqlType.SQL_VARCHAR:
				return _VarChar;
			case U2Common.U2SqlType.SQL_WCHAR:
				return _Graphic;
			case U2Common.U2SqlType.SQL_WVARCHAR:
				return _VarGraphic;
			case U2Common.U2SqlType.SQL_LONGVARCHAR:
				return _LongVarChar;
			case U2Common.U2SqlType.SQL_BINARY:
				return _Binary;
			case U2Common.U2SqlType.SQL_VARBINARY:
				return _VarBinary;
			case U2Common.U2SqlType.SQL_LONGVARBINARY:
				return _LongVarBinary;
		}
		// The unmatched code is cast to U2Type only to build the error. Its numeric value is
		// reinterpreted, not translated.
		throw ODC.UnknownU2Type((U2Type)u2SqlType);
	}

	// build over from DbType.
	//
	internal static TypeMap FromDbType(DbType dbType, U2Connection connection)
	{
		// AnsiString, String and Object all map to VARCHAR, and Byte and SByte share the 1-byte
		// map. UInt16/32/64, Guid, VarNumeric, DateTime2 and DateTimeOffset reach the default and
		// throw.
		switch(dbType)
		{
			case DbType.AnsiString:
				return _VarChar;
			case DbType.AnsiStringFixedLength:
				return _Char;
			case DbType.Binary:
				return _VarCharForBit;
			case DbType.Byte:	// 8bit unsigned integers.
				return _Byte;
			case DbType.Boolean:
				return _Boolean;
			case DbType.Currency:
			case DbType.Decimal:
				return _Decimal;
			case DbType.Date:
				return _Date;
			case DbType.DateTime:
				// With a null connection this returns the 16-byte _Timestamp; the 20-byte extended
				// map needs a connection that reports the feature.
				if (connection != null && connection.ServerSupports(
						U2ServerFeatures.VARIABLE_LEN_TIMESTAMP))
					return _TimestampExt;
				else
					return _Timestamp;
			case DbType.Double:
				return _Double;
			case DbType.Int16:
				return _SmallInt;  // -32768, 32767
			case DbType.Int32:
				return _Integer;  // -2147483648, 2147483647
			case DbType.Int64:
				return _BigInt;   // -9223372036854775808, 9223372036854775807
			case DbType.SByte:	 // signed 8bit integers
				return _Byte;
			case DbType.Single:  // 32 bit single.
				return _Real;
			case DbType.String:
				return _VarChar;
			case DbType.StringFixedLength:
				return _Char;
			case DbType.Time: // 'time'
				return _Time;
			case DbType.Xml:
				return _Xml;
			case DbType.Object:
				return _VarChar;
			default:
				throw ADP.DbTypeNotSupported(dbType, typeof(U2Type));
		}
	}

	// build over from DD type from server.  We know this is
	// a valid server type because of the DD type sent to
	// us from the server.  We are shiting the DD type over
	// so that we can strip of the SQLDD_NULL bit....
	//
	internal static TypeMap FromDDType(DDTypes ddType, uint precision, U2Connection connection)
	{
		// The 0xfffe mask clears bit 0, and any bits above 15, so both forms of a code hit the
		// same case. For example, an odd code 7 becomes 6.
		ddType &= (DDTypes)0xfffe;
		// Big- and little-endian variants map to the same TypeMap, so byte order is not kept in
		// the result.
		switch (ddType)
		{
			case DDTypes.SQLDD_INT4_BE:
				return _Integer;
			case DDTypes.SQLDD_INT4_LE:
				return _Integer;
			case DDTypes.SQLDD_INT2_BE:
				return _SmallInt;
			case DDTypes.SQLDD_INT2_LE:
				return _SmallInt;
			case DDTypes.SQLDD_FLT8_370:
			case DDTypes.SQLDD_FLT8_IEEE_BE:
			case DDTypes.SQLDD_FLT8_IEEE_LE:
				return _Double;
			case DDTypes.SQLDD_FLT4_370:
				// FLT4_370 yields the 8-byte _Real370, whereas FLT8_370 joins the IEEE doubles at
				// _Double.
				return _Real370;
			case DDTypes.SQLDD_FLT4_IEEE_BE:
			case DDTypes.SQLDD_FLT4_IEEE_LE:
				return _Real;
			case DDTypes.SQLDD_DECIMAL:
			case DDTypes.SQLDD_ZONED:
			case DDTypes.SQLDD_ZONED2:
				return _Decimal;
			case DDTypes.SQLDD_INT8_BE:
			case DDTypes.SQLDD_INT8_LE:
				return _BigInt;
			case DDTypes.SQLDD_LOBBLOC:
				return _Blob;
			case DDTypes.SQLDD_LOBCLOC:
				return _Clob;
			case DDTypes.SQLDD_LOBCDBCSLOC:
				return _DbClob;
			case DDTypes.SQLDD_ROWID:
				return _RowId;
			case DDTypes.SQLDD_DATE:
				return _Date;
			case DDTypes.SQLDD_TIME:
				return _Time;
			case DDTypes.SQLDD_TIMESTAMP:
				if (connection != null && connection.ServerSupports(
						U2ServerFeatures.VARIABLE_LEN_TIMESTAMP))
					return _TimestampExt;
				else
					return _Timestamp;
			case DDTypes.SQLDD_FBYTES:
				return _CharForBit;
			case DDTypes.SQLDD_VBYTES:
				return _VarCharForBit;
			case DDTypes.SQLDD_LVBYTES:
				return _LongVarBinary;
			case DDTypes.SQLDD_FCSBCS:
				return _Char;
			case DDTypes.SQLDD_VCSBCS:
				return _VarChar;
			case DDTypes.SQLDD_LVCSBCS:
				return _LongVarChar;
			case DDTypes.SQLDD_FCDBCS:
				return _Graphic;
			case DDTypes.SQLDD_VCDBCS:
				return _VarGraphic;
			case DDTypes.SQLDD_LVCDBCS:
				return _LongVarGraphic;
			case DDTypes.SQLDD_FCMIXED:
				return _Char;
			case DDTypes.SQLDD_VCMIXED:
				return _VarChar;
			case DDTypes.SQLDD_LVCMIXED:
				return _LongVarChar;
			case DDTypes.SQLDD_SBCSDLINK:
			case DDTypes.SQLDD_MIXEDDLINK:
				return _Datalink;
			case DDTypes.SQLDD_LOBBYTES:
				return _Blob;
			case DDTypes.SQLDD_LOBCSBCS:
				return _Clob;
			case DDTypes.SQLDD_LOBCDBCS:
				return _DbClob;
			case DDTypes.SQLDD_LOBCMIXED:
				return _Clob;
			case DDTypes.SQLDD_XMLSTR_INTENC:
			case DDTypes.SQLDD_XMLSTR_EXTENC:
				return _Xml;
			case DDTypes.SQLDD_DECFLOAT:
				// Only a precision of exactly 8 selects DECFLOAT(16). Any other value, including 0
				// or 16, selects DECFLOAT(34).
				if(precision == 8)
					return _DecimalFloat16;
				else
					return _DecimalFloat34;
			case DDTypes.SQLDD_BINARY:
				return _Binary;
			case DDTypes.SQLDD_VARBINARY:
				return _VarBinary;
			default:
				throw ADP.DDTypeNotSupported(ddType, typeof(DDTypes));
		}
	}

	internal static TypeMap FromSystemType(Type dataType)
	{
		// Passes length 0 and no connection. As a result byte[] maps to VarCharForBit, String to
		// VarChar, and DateTime to the fixed _Timestamp.
		return FromSystemType(dataType, 0, null);
	}

	// Support for String/byte[] as blob parameter.
	internal static TypeMap FromSystemType(Type dataType, int iLength, U2Connection connection)
	{
		// Uses Type.GetTypeCode, so an enum type maps by its underlying integral type, and Guid or
		// other structs fall into TypeCode.Object.
		switch (Type.GetTypeCode(dataType))
		{
			case TypeCode.Boolean:
				return _Boolean;
			case TypeCode.Byte:
				return _Byte;
			// A single Char maps to the CHAR map, not to VARCHAR.
			case TypeCode.Char:
				return _Char;
			case TypeCode.DateTime:
				if (connection != null && connection.ServerSupports(
						U2ServerFeatures.VARIABLE_LEN_TIMESTAMP))
					return _TimestampExt;
				else
					return _Timestamp;
			case TypeCode.DBNull:
				throw ADP.InvalidDataType(TypeCode.DBNull);
			case TypeCode.Decimal:
				return _Decimal;
			case TypeCode.Double:
				return _Double;
			case TypeCode.Empty:
				throw ADP.InvalidDataType(TypeCode.Empty);
			case TypeCode.Int16:
				return _SmallInt;
			case TypeCode.Int32:
				return _Integer;
			case TypeCode.Int64:
				return _BigInt;
			case TypeCode.Object:
				if (dataType == typeof(byte[]))
				{
					// The comparisons are strict. An iLength of 32672 stays VarCharForBit, 32680
					// gives LongVarBinary, 32700 still gives LongVarBinary, and 32701 gives Blob.
					if (iLength > 32700)
						return _Blob;
					else if (iLength > 32672)
						return _LongVarBinary;
					else return _VarCharForBit;
				}
				else if (dataType == typeof(System.TimeSpan))
				{
					return _Time;
				}
				else if (dataType == typeof(ClientTypes.U2Real370))
				{
					return _Real370;
				}
				else
				{
					// Within TypeCode.Object only byte[], TimeSpan and U2Real370 are accepted; any
					// other class or struct throws.
					throw ADP.UnknownDataType(dataType);
				}
			case TypeCode.SByte:
				return _Byte;
			case TypeCode.Single:
				return _Real;
			case TypeCode.String:
				// Uses the same thresholds as byte[], applied to iLength exactly as passed; unlike
				// FromValue, no per-character doubling happens here.
				if (iLength > 32700)
					return _Clob;
				else if (iLength > 32672)
					return _LongVarChar;
				else
					return _VarChar;
			// Unsigned types widen to the next larger signed map so their whole range fits. UInt16
			// goes to INT and UInt32 to BIGINT, and UInt64, whose maximum 18446744073709551615 has
			// 20 digits, goes to DEC with its 31-digit column.
			case TypeCode.UInt16:
				return _Integer;
			case TypeCode.UInt32:
				return _BigInt;
			case TypeCode.UInt64:
				return _Decimal;
			default:
				throw ADP.UnknownDataTypeCode(dataType, Type.GetTypeCode(dataType));
		}
	}

	// Map an object Value to TypeInfo...
	internal static TypeMap FromValue(Object oValue, ref int iByteLength)
	{
		// Shortest form: no connection and no array binding, so DateTime values always get
		// _Timestamp and 16 bytes.
		return FromValue(oValue, ref iByteLength, null/*connection*/, 0/*iArrayLength*/, ""/*parameterName*/);
	}

	// Map an object Value to TypeInfo...
	internal static TypeMap FromValue(Object oValue, ref int iByteLength, U2Connection connection)
	{
		return FromValue(oValue, ref iByteLength, connection, 0/*iArrayLength*/, ""/*parameterName*/);
	}

	internal static TypeMap FromValue(Object oValue, ref int iByteLength, int iArrayLength, String parameterName)
	{
        return FromValue(oValue, ref iByteLength, null/*connection*/,
          iArrayLength, parameterName);
	}

    /// <summary>
    /// Picks the map from the runtime value and writes its byte length into iByteLength. It writes
    /// a positive size for measured values and -1 for null. It writes -2 for streams, readers and
    /// XML documents whose size is not read here, and -3 for array-bound variable-length values.
    /// </summary>
    internal static TypeMap FromValue(Object oValue, ref int iByteLength, U2Connection connection,
      int iArrayLength, String parameterName)
	{
		Array oValueArr = null;
		// Null and DBNull are handled before any type check. They return VARCHAR with length -1
		// and never throw, even when array binding was requested.
		if (null == oValue || DBNull.Value == oValue)
		{
			iByteLength = -1;
			return _VarChar;
		}

		Type valueType = oValue.GetType();
		// For array binding the value must be a one-dimensional array with at least iArrayLength
		// elements. The element type then drives the mapping.
		if (iArrayLength > 0)
		{
			if (!valueType.IsArray)
				throw ADP.ArrayLength_InvalidParameterValue(parameterName);

			oValueArr = (Array)oValue;
			if (oValueArr.Rank != 1)
				throw ADP.ArrayLength_InvalidParameterValue(parameterName);
			// For example, iArrayLength 5 with a 3-element array throws, while iArrayLength 3 with
			// a 5-element array passes.
			if (iArrayLength > oValueArr.Length)
				throw ADP.ArrayLength_InvalidValue(parameterName, oValueArr.Length);

			valueType = valueType.GetElementType();

			// Assumption: the array size is determined by the first element in the array
			oValue = oValueArr.GetValue(0);
		}


		TypeCode valueTypeCode = Type.GetTypeCode(valueType);
		switch (valueTypeCode)
		{
			case TypeCode.Int32:
				iByteLength = 4;
				return _Integer;
			case TypeCode.String:
				// Each UTF-16 character counts as 2 bytes. 16,336 characters give 32,672 bytes
				// (VarChar), 16,340 give 32,680 (LongVarChar), and 16,351 give 32,702 (Clob). An
				// array-bound string gets -3, which is below both thresholds, so string arrays
				// always map to VarChar.
				iByteLength = (iArrayLength > 0) ? -3 :
							  (((String)oValue).Length) * 2;
				if (iByteLength > 32700)
					return _Clob;
				else if (iByteLength > 32672)
					return _LongVarChar;
				else
					return _VarChar;
			case TypeCode.Int16:
				iByteLength = 2;
				return _SmallInt;
			case TypeCode.Int64:
				iByteLength = 8;
				return _BigInt;
			case TypeCode.Single:
				iByteLength = 4;
				return _Real;
			case TypeCode.Double:
				iByteLength = 8;
				return _Double;
			case TypeCode.Decimal:
				iByteLength = 16;
				return _Decimal;
			case TypeCode.DateTime:
				// Mirrors the map's buffer size: 20 bytes for the extended timestamp and 16
				// otherwise. A null connection always takes the 16-byte path.
				if (connection != null && connection.ServerSupports(
						U2ServerFeatures.VARIABLE_LEN_TIMESTAMP))
				{
					iByteLength = 20;
					return _TimestampExt;
				}

				iByteLength = 16;
				return _Timestamp;
			case TypeCode.Boolean:
				iByteLength = 2;
				return _Boolean;
			case TypeCode.Byte:
				iByteLength = 1;
				return _Byte;
			case TypeCode.Object:
			{
				// Array-bound byte[] elements report -3 and always map to BLOB. A single byte[]
				// uses its real length, so a 40,000-byte array becomes BLOB and a 100-byte one
				// VarCharForBit.
				if (valueType == typeof(System.Byte[]))
				{
					if (iArrayLength > 0)
					{
						iByteLength = -3;
						return _Blob;
					}
					else
					{
						iByteLength = ((Byte[])oValue).Length;
						if (iByteLength > 32700)
							return _Blob;
						else if (iByteLength > 32672)
							return _LongVarBinary;
						else
							return _VarCharForBit;
					}
				}
				else if (valueType == typeof(char[]))
				{
					// Treated like a string. Arrays map to CLOB with -3, and single values count 2
					// bytes per char against the same thresholds.
					if (iArrayLength > 0)
					{
						iByteLength = -3;
						return _Clob;
					}

					iByteLength = ((char[])oValue).Length * 2;
					if (iByteLength > 32700)
						return _Clob;
					else if (iByteLength > 32672)
						return _LongVarChar;
					else
						return _VarChar;
				}
				else if (valueType == typeof(System.TimeSpan))
				{
					iByteLength = 6;
					return _Time;
				}
				else if (iArrayLength > 0)
				{
					throw ADP.InvalidCast();
				}
				else if (valueType == typeof(ClientTypes.U2String))
				{
					if (iArrayLength > 0)
					{
						iByteLength = -3;
					}
					else
					{
						// A null U2String reports -1, which falls below both thresholds, so it
						// maps to VARCHAR.
						if (((ClientTypes.U2String)oValue).IsNull)
							iByteLength = -1;
						else
							iByteLength = ((ClientTypes.U2String)oValue).Value.Length * 2;
					}
					if (iByteLength > 32700)
						return _Clob;
					else if (iByteLength > 32672)
						return _LongVarChar;
					else
						return _VarChar;
				}
				else if (valueType == typeof(ClientTypes.U2Binary))
				{
					if (iArrayLength > 0)
					{
						iByteLength = -3;
					}
					else
					{
						if (((ClientTypes.U2Binary)oValue).IsNull)
							iByteLength = -1;
						else
							iByteLength = ((ClientTypes.U2Binary)oValue).Length;
					}
					if (iByteLength > 32700)
						return _Blob;
					else if (iByteLength > 32672)
						return _LongVarBinary;
					else
						return _VarCharForBit;
				}
				else if (valueType == typeof(ClientTypes.U2Time))
				{
					// This and the following nullable wrappers keep the same map whether null or
					// not. Only the length changes, to -1 when IsNull is true and otherwise to the
					// map's fixed size, 6 bytes for time.
					if (iArrayLength == 0)
					{
						if (((ClientTypes.U2Time)oValue).IsNull)
						{
							iByteLength = -1;
							return _Time;
						}
					}

					iByteLength = 6;
					return _Time;
				}
				else if (valueType == typeof(ClientTypes.U2Int16))
				{
					if (iArrayLength == 0)
					{
						if (((ClientTypes.U2Int16)oValue).IsNull)
						{
							iByteLength = -1;
							return _SmallInt;
						}
					}

					iByteLength = 2;
					return _SmallInt;
				}
				else if (valueType == typeof(ClientTypes.U2Int32))
				{
					if (iArrayLength == 0)
					{
						if (((ClientTypes.U2Int32)oValue).IsNull)
						{
							iByteLength = -1;
							return _Integer;
						}
					}

					iByteLength = 4;
					return _Integer;
				}
				else if (valueType == typeof(ClientTypes.U2Int64))
				{
					if (iArrayLength == 0)
					{
						if (((ClientTypes.U2Int64)oValue).IsNull)
						{
							iByteLength = -1;
							return _BigInt;
						}
					}

					iByteLength = 8;
					return _BigInt;
				}
				else if (valueType == typeof(ClientTypes.U2Real))
				{
					if (iArrayLength == 0)
					{
						if (((ClientTypes.U2Real)oValue).IsNull)
						{
							iByteLength = -1;
							return _Real;
						}
						else
						{
							iByteLength = 4;
							return _Real;
						}
					}
					else
					{
						iByteLength = 4;
						return _Real;
					}
				}
				else if (valueType == typeof(ClientTypes.U2Real370))
				{
					if (iArrayLength == 0)
					{
						if (((ClientTypes.U2Real370)oValue).IsNull)
						{
							iByteLength = -1;
							return _Real370;
						}
					}

					iByteLength = 8;
					return _Real370;
				}
				else if (valueType == typeof(ClientTypes.U2Double))
				{
					if (iArrayLength == 0)
					{
						if (((ClientTypes.U2Double)oValue).IsNull)
						{
							iByteLength = -1;
							return _Double;
						}
					}

					iByteLength = 8;
					return _Double;
				}
				else if (valueType == typeof(ClientTypes.U2Date))
				{
					if (iArrayLength == 0)
					{
						if (((ClientTypes.U2Date)oValue).IsNull)
						{
							iByteLength = -1;
							return _Date;
						}
					}

					iByteLength = 6;
					return _Date;
				}
				else if (valueType == typeof(ClientTypes.U2TimeStamp))
				{
					if (iArrayLength == 0)
					{
						if (((ClientTypes.U2TimeStamp)oValue).IsNull)
						{
							iByteLength = -1;
							if (connection != null && connection.ServerSupports(
									U2ServerFeatures.VARIABLE_LEN_TIMESTAMP))
								return _TimestampExt;
						    else
								return _Timestamp;
						}
					}

					if (connection != null && connection.ServerSupports(
							U2ServerFeatures.VARIABLE_LEN_TIMESTAMP))
					{
						iByteLength = 20;
						return _TimestampExt;
					}
				    else
					{
							iByteLength = 16;
							return _Timestamp;
					}
				}
				else if (valueType == typeof(ClientTypes.U2Decimal))
				{
					if (iArrayLength == 0)
					{
						if (((ClientTypes.U2Decimal)oValue).IsNull)
						{
							iByteLength = -1;
							return _U2Decimal;
						}
					}

					// Reports 31, the map's column size, rather than its 16-byte buffer. The value
					// is bound through the string-typed _U2Decimal map.
					iByteLength = 31;
					return _U2Decimal;
				}
				else if (valueType == typeof(ClientTypes.U2DecimalFloat))
				{
					if (iArrayLength > 0)
					{
						throw ADP.InvalidCast();
					}

					TypeMap typeMap;
					ClientTypes.U2DecimalFloat decfloat = ((ClientTypes.U2DecimalFloat)oValue);

					// The map is chosen by the value's context digit count. Anything other than
					// DecFloat16's count gives the 34-digit map with 16 bytes.
					if (decfloat.m_context.m_digits == ClientTypes.DecimalContext.DecFloat16.m_digits)
					{
						typeMap = _DecimalFloat16;
						iByteLength = 8;
					}
					else
					{
						typeMap = _DecimalFloat34;
						iByteLength = 16;
					}

					// The null override runs after the map is chosen, so a null value still keeps
					// the map that matches its precision.
					if (decfloat.IsNull)
					{
						iByteLength = -1;
					}

					return typeMap;
				}
				else if (valueType == typeof(ClientTypes.U2Xml))
				{
					if (iArrayLength > 0)
					{
						iByteLength = -3;
					}
					else
					{
						ClientTypes.U2Xml xmlObj = ((ClientTypes.U2Xml)oValue);

						if (xmlObj.IsNull)
						{
							iByteLength = -1;
						}
						else
						{
							// A non-null U2Xml reports its own Length, with no doubling, and maps
							// to XML whatever its size.
							iByteLength = xmlObj.Length;
						}
					}
					return _Xml;
				}

				else if (valueType == typeof(System.Xml.XmlReader) ||
						 oValue is System.Xml.XmlReader ||
						 oValue is System.Xml.Schema.XmlSchema ||
						 valueType == typeof(System.Xml.XmlDocument) ||
						 oValue is System.Xml.XmlDocument)

				{
					// The equality checks and the "is" checks together also match subclasses of
					// XmlReader and XmlDocument. No size is read from the reader or document.
					iByteLength = (iArrayLength == 0) ? -2 : -3;
					return _Xml;
				}

				else if (valueType == typeof(System.IO.Stream) || oValue is System.IO.Stream)
				{
					if (iArrayLength > 0)
					{
						iByteLength = -3;
					}
					else if (oValue is U2Stream)
					{
						iByteLength = -2;
					}
					else
					{
						System.IO.Stream innerStream = (System.IO.Stream)oValue;

						// A write-only stream cannot supply parameter data, so it is rejected
						// before its length is read.
						if (!innerStream.CanRead)
						{
							throw ADP.InvalidCast();
						}

						if (innerStream.CanSeek)
						{
							// A seekable stream reports its full Length, cast to int; a
							// MemoryStream holding 100 bytes reports 100. A non-seekable stream
							// reports -2.
							iByteLength = (int)(innerStream.Length);
						}
						else
						{
							iByteLength = -2;
						}
					}
					return _Blob;
				}
				else if (oValue is System.IO.TextReader)
				{
					// Any TextReader maps to CLOB with -2; its text is not read to measure it.
					iByteLength = (iArrayLength == 0) ? -2 : -3;
					return _Clob;
				}
				else if (valueType == typeof(ClientTypes.U2Clob))
				{
					if (iArrayLength > 0)
					{
						iByteLength = -3;
					}
					else
					{
						if (((ClientTypes.U2Clob)oValue).IsNull)
							iByteLength = -1;
						else
							iByteLength = ((ClientTypes.U2Clob)oValue).Length * 2;
					}
					// Uses the same doubling and thresholds as strings. A non-null U2Clob of
					// 20,000 characters reports 40,000 bytes and maps to CLOB, while a null one
					// reports -1 and maps to VARCHAR.
					if (iByteLength > 32700)
						return _Clob;
					else if (iByteLength > 32672)
						return _LongVarChar;
					else
						return _VarChar;
				}
				else if (valueType == typeof(ClientTypes.U2Blob))
				{
					if (iArrayLength > 0)
					{
						iByteLength = -3;
					}
					else
					{
						if (((ClientTypes.U2Blob)oValue).IsNull)
							iByteLength = -1;
						else
							iByteLength = ((ClientTypes.U2Blob)oValue).Length;
					}

					// U2Blob always maps to BLOB; its length only sets iByteLength.
					return _Blob;
				}
				else if (valueType == typeof(ClientTypes.U2RowId))
				{
					if (iArrayLength > 0)
					{
						iByteLength = -3;
					}
					else
					{
						if (((ClientTypes.U2RowId)oValue).IsNull)
							iByteLength = -1;
						else
							iByteLength = ((ClientTypes.U2RowId)oValue).Length;
					}

					return _RowId;
				}
				else if (valueType == typeof(Object))
				{
					// A plain System.Object instance maps to VARCHAR and leaves iByteLength as the
					// caller passed it.
					return _VarChar;
				}
				else
				{
					throw ADP.InvalidCast();
				}
			}
			case TypeCode.SByte:
				iByteLength = 1;
				return _Byte;
			// Reached only for array elements of type DBNull, since a single DBNull value already
			// returned at the top.
			case TypeCode.DBNull:
				iByteLength = -1;
				return _VarChar;
			// Unlike FromSystemType, which widens unsigned types, this keeps each unsigned type's
			// own size and uses the unsigned twin map: UInt16 gives 2 bytes, UInt32 4 and UInt64
			// 8.
			case TypeCode.UInt16:
				iByteLength = 2;
				return _USmallInt;
			case TypeCode.UInt32:
				iByteLength = 4;
				return _UInteger;
			case TypeCode.Char:   // Unicode
				iByteLength = 2;
				return _Char;
			case TypeCode.UInt64:
				iByteLength = 8;
				return _UBigInt;
			default:
				throw ADP.InvalidDataType(valueTypeCode);
		}
	}

	// worker to build TypeInfo from SQL_C_* types.
	//
	//   This is really for binding parameter, since this static function
	//   guessed that U2Type be VarChar/VarBinary/VarGraphic..
	//
	internal static TypeMap FromSqlType(U2Common.SQL_TYPE sqlType, U2Connection connection)
	{
		// BIT, TINYINT and NONE break out of the switch, so they throw below just like codes not
		// listed.
		switch (sqlType)
		{
			case U2Common.SQL_TYPE.BIT:
			case U2Common.SQL_TYPE.TINYINT:
			case U2Common.SQL_TYPE.NONE:
				break;
			case U2Common.SQL_TYPE.SMALLINT:
				return _SmallInt;
			case U2Common.SQL_TYPE.INTEGER:
				return _Integer;
			case U2Common.SQL_TYPE.BIGINT:
				return _BigInt;
			case U2Common.SQL_TYPE.REAL:
				return _Real;
			case U2Common.SQL_TYPE.FLOAT:
			case U2Common.SQL_TYPE.DOUBLE:
				return _Double;
			case U2Common.SQL_TYPE.NUMERIC:
			case U2Common.SQL_TYPE.DECIMAL:
				return _Decimal;
			case U2Common.SQL_TYPE.DECFLOAT:
				return _DecimalFloat34;
			case U2Common.SQL_TYPE.DATE:
				return _Date;
			case U2Common.SQL_TYPE.TIME:
				return _Time;
			case U2Common.SQL_TYPE.TIMESTAMP:
				// Only plain TIMESTAMP consults the connection. TYPE_TIMESTAMP always yields the
				// fixed map, and TYPE_TIMESTAMP_EXT always yields the extended one.
				if (connection != null &&
						connection.ServerSupports(U2ServerFeatures.VARIABLE_LEN_TIMESTAMP))
					return _TimestampExt;
				else
					return _Timestamp;
			case U2Common.SQL_TYPE.CHAR:
				return _Char;
			case U2Common.SQL_TYPE.VARCHAR:
				return _VarChar;
			case U2Common.SQL_TYPE.LONGVARCHAR:
				return _LongVarChar;
			case U2Common.SQL_TYPE.BINARY:
				// BINARY and VARBINARY yield the byte-string maps, as FromU2Type does, rather than
				// _Binary and _VarBinary.
				return _CharForBit;
			case U2Common.SQL_TYPE.VARBINARY:
				return _VarCharForBit;
			case U2Common.SQL_TYPE.LONGVARBINARY:
				return _LongVarBinary;
			case U2Common.SQL_TYPE.GRAPHIC:
			case U2Common.SQL_TYPE.WCHAR:
				return _Graphic;
			case U2Common.SQL_TYPE.VARGRAPHIC:
			case U2Common.SQL_TYPE.WVARCHAR:
				return _VarGraphic;
			case U2Common.SQL_TYPE.LONGVARGRAPHIC:
			case U2Common.SQL_TYPE.WLONGVARCHAR:
				return _LongVarGraphic;
			case U2Common.SQL_TYPE.CLOB:
				return _Clob;
			case U2Common.SQL_TYPE.BLOB:
				return _Blob;
			case U2Common.SQL_TYPE.DBCLOB:
				return _DbClob;
			case U2Common.SQL_TYPE.DATALINK:
			case U2Common.SQL_TYPE.DATALINK_70:
				return _Datalink;
			case U2Common.SQL_TYPE.ROWID:
				return _RowId;
			case U2Common.SQL_TYPE.TYPE_DATE:
				return _Date;
			case U2Common.SQL_TYPE.TYPE_TIME:
				return _Time;
			case U2Common.SQL_TYPE.TYPE_TIMESTAMP:
				return _Timestamp;
			case U2Common.SQL_TYPE.TYPE_TIMESTAMP_EXT:
				return _TimestampExt;
			case U2Common.SQL_TYPE.XML:
				return _Xml;
			case U2Common.SQL_TYPE.DISTINCT:
				// DISTINCT is bound through the VARBINARY map.
				return _VarBinary;
		}
		throw ODC.UnknownSQLType(sqlType);
	}

	// Build Fully Qualified Type Name.
	// ie. CHAR(30)  DEC(20,4), etc
	//
	internal static String GetTypeName(TypeMap typeMap, int iLength, int iPrecision, int iScale)
	{
		// Builds the name from the map's pattern by category. Fixed types return the pattern
		// itself, length types fill "{0}", and decimals fill precision and scale.
		U2Type u2Type = typeMap._U2Type;
		switch (u2Type)
		{
			case U2Type.SmallInt:
			case U2Type.Integer:
			case U2Type.BigInt:
			case U2Type.Real:
			case U2Type.Double:
			case U2Type.Float:
			case U2Type.Date:
			case U2Type.Time:
			case U2Type.Timestamp:
			case U2Type.Datalink:
			case U2Type.RowId:
			case U2Type.Xml:
			case U2Type.Real370:
			case U2Type.DecimalFloat:
			case U2Type.BigSerial:
				return typeMap._U2TypeName;
			case U2Type.Char:
			case U2Type.VarChar:
			case U2Type.LongVarChar:
			case U2Type.Binary:
			case U2Type.VarBinary:
			case U2Type.LongVarBinary:
			case U2Type.Graphic:
			case U2Type.VarGraphic:
			case U2Type.LongVarGraphic:
			case U2Type.Clob:
			case U2Type.Blob:
			case U2Type.DbClob:
				// For example, _VarChar with length 30 gives "VARCHAR(30)". Patterns without a
				// placeholder, such as "LONG VARCHAR" or "UNIDYNARRAY", pass through unchanged and
				// ignore iLength.
				return String.Format(typeMap._U2TypeName, iLength);
			case U2Type.Decimal:
			case U2Type.Numeric:
				// _Decimal or _U2Decimal with precision 20 and scale 4 gives "DEC(20,4)". iLength
				// is ignored here.
				return String.Format(typeMap._U2TypeName, iPrecision, iScale);
		}
		throw ODC.UnknownU2Type(u2Type);
	}

	// do unsigned upgrade
	internal static TypeMap UpgradeSignedType(TypeMap typeMap, bool bUnsigned)
	{
		// For unsigned columns each integer map is widened by DbType so the unsigned range fits.
		// Int16 becomes INT (65535 exceeds 32767), Int32 becomes BIGINT (4294967295 exceeds
		// 2147483647), and Int64 becomes DEC, whose 31 digits hold the 20-digit UInt64 maximum.
		// The unsigned twin maps share these DbTypes and are widened the same way.
		if (bUnsigned)
		{
			switch (typeMap._dbType)
			{
				case DbType.Int64:
					return _Decimal;
				case DbType.Int32:
					return _BigInt;
				case DbType.Int16:
					return _Integer;
			}
		}
		else // signed
		{
			// For signed columns only a map whose DbType is Byte is promoted, to SMALLINT. Every
			// other map, like any unmatched unsigned case, is returned unchanged.
			switch (typeMap._dbType)
			{
				case DbType.Byte:	// 8bit unsigned integers.
					return _SmallInt;
			}
		}
		return typeMap;
	}
}
}
