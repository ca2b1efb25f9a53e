/*
 * Declares internal enumerations whose explicit numbers act as fixed codes. CTypes numbers buffer
 * types in sequence, CommandBuilderBehavior is a bit-flag set whose members can be combined, and
 * DDTypes numbers its types in even and odd pairs. Every member has an explicit number, so
 * changing one changes what any stored or passed integer of that enum means.
 */
using System;

namespace U2.Data.Client
{
	/// <summary>
	/// C Types
	/// </summary>
	internal enum CTypes
	{
		/// <summary>
		/// Numbers run from 0 to 41 with no gaps. Only some members carry a comment naming their C
		/// storage.
		/// </summary>
		CLI_C_INVALID               = 0  ,
		CLI_C_CHAR                  = 1  ,  /* UCHAR */
		CLI_C_BINARY                = 2  ,  /* UCHAR */
		CLI_C_WCHAR                 = 3  ,  /* UCHAR */
		CLI_C_DBCHAR                = 4  ,  /* UCHAR */
		CLI_C_SHORT                 = 5  ,  /* USHORT */
		CLI_C_USHORT                = 6  ,  /* USHORT */
		CLI_C_LONG                  = 7  ,  /* UINT */
		CLI_C_ULONG                 = 8  ,  /* UINT */
		CLI_C_BIGINT                = 9  ,  /* UINT  8 */
		CLI_C_UBIGINT               = 10 ,  /* UINT  8 */
		CLI_C_TINYINT               = 11 ,  /* UINT  1 */
		CLI_C_UTINYINT              = 12 ,  /* UINT  1 */
		CLI_C_BIT                   = 13 ,  /* UINT  1 */
		CLI_C_FLOAT                 = 14 ,  /* float   */
		CLI_C_DOUBLE                = 15 ,  /* double  */
		CLI_C_NUMERIC               = 16 ,
		CLI_C_TYPE_DATE             = 17 ,
		CLI_C_TYPE_TIME             = 18 ,
		CLI_C_TYPE_TIMESTAMP        = 19 ,
		CLI_C_DECIMAL_IBM           = 20 ,
		CLI_C_DATALINK              = 21 ,
		CLI_C_CLOB_LOCATOR          = 22 ,
		CLI_C_BLOB_LOCATOR          = 23 ,
		CLI_C_DBCLOB_LOCATOR        = 24 ,
		CLI_C_DEFAULT               = 25 ,
		CLI_C_DECIMAL_OLEDB         = 26 ,
		CLI_C_DATE_OLEDB            = 27 ,
		CLI_C_PTR                   = 28 ,
		CLI_C_FILEHANDLE            = 29 ,
		CLI_C_BOOL_OLEDB            = 30 ,
		CLI_C_CY_OLEDB              = 31 ,
		CLI_C_CLIENT_BUFFER         = 32 ,
		CLI_C_DECIMAL64             = 33 ,
		CLI_C_DECIMAL128            = 34 ,
		CLI_C_TYPE_TIMESTAMP_EXT    = 35 ,

		CLI_C_BINARYXML = 36,	/* UCHAR in internal encoding */
		CLI_C_XML = 37,	/* UCHAR in external encoding */

        /// <summary>
        /// Four file-based variants continue the sequence from 38 to 41, after the XML pair.
        /// </summary>
        CLI_C_BLOB_FILE				= 38,
        CLI_C_CLOB_FILE				= 39,
        CLI_C_DBCLOB_FILE			= 40,
        CLI_C_XML_FILE              = 41,
	}

	/// <summary>
	/// The Flags attribute lets members be ORed together and tested with a bitwise AND. Each base
	/// member is a distinct power of two: 1, 2, 4, 16 and 32.
	/// </summary>
	[Flags]
        internal enum CommandBuilderBehavior
        {
            Default = 0,
            UpdateSetSameValue = 1,
            UseRowVersionInUpdateWhereClause = 2,
            UseRowVersionInDeleteWhereClause = 4,
            /// <summary>
            /// Combines the update and delete bits: 2 | 4 gives 6. HasFlag on this member is true
            /// only when both bits are set, not when only one is.
            /// </summary>
            UseRowVersionInWhereClause = UseRowVersionInUpdateWhereClause | UseRowVersionInDeleteWhereClause,

            /// <summary>
            /// 16 | 32 gives 48 for PrimaryKeyOnlyWhereClause. As with 6 above, HasFlag on it is
            /// true only when both bits are set.
            /// </summary>
            PrimaryKeyOnlyUpdateWhereClause  = 16,
            PrimaryKeyOnlyDeleteWhereClause  = 32,
            PrimaryKeyOnlyWhereClause        = PrimaryKeyOnlyUpdateWhereClause | PrimaryKeyOnlyDeleteWhereClause,
        }

	/// <summary>
	/// D Types
	/// </summary>
	internal enum DDTypes
	{
		/// <summary>
		/// From 2 to 121 the members come in pairs. Each even value is followed by its N-prefixed
		/// name at the next odd value, so the two differ only in the lowest bit, as with 2 and 3 or
		/// 60 and 61.
		/// </summary>
		SQLDD_INVALID					= 0,
		SQLDD_INVALID2					= 1,
		SQLDD_INT4_BE					= 2,
		SQLDD_NINT4_BE					= 3,
		SQLDD_INT4_LE					= 4,
		SQLDD_NINT4_LE					= 5,
		SQLDD_INT2_BE					= 6,
		SQLDD_NINT2_BE					= 7,
		SQLDD_INT2_LE					= 8,
		SQLDD_NINT2_LE					= 9,
		SQLDD_INT1_BE					= 10,
		SQLDD_NINT1_BE					= 11,
		SQLDD_INT1_LE					= 12,
		SQLDD_NINT1_LE					= 13,
		SQLDD_FLT16_370					= 14,
		SQLDD_NFLT16_370				= 15,
		SQLDD_FLT16_IEEE_BE				= 16,
		SQLDD_NFLT16_IEEE_BE			= 17,
		SQLDD_FLT16_IEEE_LE				= 18,
		SQLDD_NFLT16_IEEE_LE			= 19,
		SQLDD_FLT8_370					= 20,
		SQLDD_NFLT8_370					= 21,
		SQLDD_FLT8_IEEE_BE				= 22,
		SQLDD_NFLT8_IEEE_BE				= 23,
		SQLDD_FLT8_IEEE_LE				= 24,
		SQLDD_NFLT8_IEEE_LE				= 25,
		SQLDD_FLT4_370					= 26,
		SQLDD_NFLT4_370					= 27,
		SQLDD_FLT4_IEEE_BE				= 28,
		SQLDD_NFLT4_IEEE_BE				= 29,
		SQLDD_FLT4_IEEE_LE				= 30,
		SQLDD_NFLT4_IEEE_LE				= 31,
		SQLDD_DECIMAL					= 32,
		SQLDD_NDECIMAL					= 33,
		SQLDD_ZONED						= 34,
		SQLDD_NZONED					= 35,
		SQLDD_ZONED2					= 36,
		SQLDD_NZONED2					= 37,
		SQLDD_NUMCHAR					= 38,
		SQLDD_NNUMCHAR					= 39,
		SQLDD_RSETLOC_BE				= 40,
		SQLDD_NRSETLOC_BE				= 41,
		SQLDD_RSETLOC_LE				= 42,
		SQLDD_NRSETLOC_LE				= 43,
		SQLDD_INT8_BE					= 44,
		SQLDD_NINT8_BE					= 45,
		SQLDD_INT8_LE					= 46,
		SQLDD_NINT8_LE					= 47,
		SQLDD_LOBBLOC					= 48,
		SQLDD_NLOBBLOC					= 49,
		SQLDD_LOBCLOC					= 50,
		SQLDD_NLOBCLOC					= 51,
		SQLDD_LOBCDBCSLOC				= 52,
		SQLDD_NLOBCDBCSLOC				= 53,
		SQLDD_ROWID						= 54,
		SQLDD_NROWID					= 55,
		SQLDD_DATE						= 56,
		SQLDD_NDATE						= 57,
		SQLDD_TIME						= 58,
		SQLDD_NTIME						= 59,
		SQLDD_TIMESTAMP					= 60,
		SQLDD_NTIMESTAMP				= 61,
		SQLDD_FBYTES					= 62,
		SQLDD_NFBYTES					= 63,
		SQLDD_VBYTES					= 64,
		SQLDD_NVBYTES					= 65,
		SQLDD_LVBYTES					= 66,
		SQLDD_NLVBYTES					= 67,
		SQLDD_NTBYTES					= 68,
		SQLDD_NNTBYTES					= 69,
		SQLDD_NTSBCS					= 70,
		SQLDD_NNTSBCS					= 71,
		SQLDD_FCSBCS					= 72,
		SQLDD_NFCSBCS					= 73,
		SQLDD_VCSBCS					= 74,
		SQLDD_NVCSBCS					= 75,
		SQLDD_LVCSBCS					= 76,
		SQLDD_NLVCSBCS					= 77,
		SQLDD_FCDBCS					= 78,
		SQLDD_NFCDBCS					= 79,
		SQLDD_VCDBCS					= 80,
		SQLDD_NVCDBCS					= 81,
		SQLDD_LVCDBCS					= 82,
		SQLDD_NLVCDBCS					= 83,
		SQLDD_FCMIXED					= 84,
		SQLDD_NFCMIXED					= 85,
		SQLDD_VCMIXED					= 86,
		SQLDD_NVCMIXED					= 87,
		SQLDD_LVCMIXED					= 88,
		SQLDD_NLVCMIXED					= 89,
		SQLDD_NTMIXED					= 90,
		SQLDD_NNTMIXED					= 91,
		SQLDD_PASLSBYTES				= 92,
		SQLDD_NPASLSBYTES				= 93,
		SQLDD_PASLSSBCS					= 94,
		SQLDD_NPASLSSBCS				= 95,
		SQLDD_PASLSMIXED				= 96,
		SQLDD_NPASLSMIXED				= 97,
		SQLDD_SBCSDLINK					= 98,
		SQLDD_NSBCSDLINK				= 99,
		SQLDD_MIXEDDLINK				= 100,
		SQLDD_NMIXEDDLINK				= 101,
		SQLDD_LOBBYTES					= 102,
		SQLDD_NLOBBYTES					= 103,
		SQLDD_LOBCSBCS					= 104,
		SQLDD_NLOBCSBCS					= 105,
		SQLDD_LOBCDBCS					= 106,
		SQLDD_NLOBCDBCS					= 107,
		SQLDD_LOBCMIXED					= 108,
		SQLDD_NLOBCMIXED				= 109,
		SQLDD_BOOL						= 110,
		SQLDD_NBOOL						= 111,
		SQLDD_XMLSTR_INTENC				= 112,
		SQLDD_NXMLSTR_INTENC			= 113,
		SQLDD_XMLSTR_EXTENC				= 114,
		SQLDD_NXMLSTR_EXTENC			= 115,
		SQLDD_DECFLOAT					= 116,
		SQLDD_NDECFLOAT					= 117,
		SQLDD_BINARY					= 118,
		SQLDD_NBINARY					= 119,
		SQLDD_VARBINARY					= 120,
		SQLDD_NVARBINARY				= 121,
		/// <summary>
		/// Equals the count of the values 0 to 121 listed above it. The three members after it take
		/// the larger even numbers 124, 126 and 128, so they fall outside that count.
		/// </summary>
		Length						    = 122,
		SQLDD_LOBCHARS					= 124,	// character large object, read as UTF-16
		SQLDD_LOBLONG					= 126,	// long binary large object
		SQLDD_UNKNOWN					= 128	// type not known, read as bytes
    }

}  //namespace U2.Data.Client
