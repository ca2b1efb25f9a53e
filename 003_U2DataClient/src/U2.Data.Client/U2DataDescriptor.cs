using System;
using System.Security;
using System.Security.Permissions;

namespace U2.Data.Client
{
    /// <summary>
    /// Internal DB2 descriptor class - this class decodes DB2 CLI SQLDA information, and performs the
    /// underlying language translation that is required to convert underlying server data to something
    /// more closely resembling SqlData.  
    /// </summary>
    [SuppressUnmanagedCodeSecurity] // DO NOT remove, required for performance
    internal sealed class U2DataDescriptor
    {
        // extended descriptor mask bits
        private const uint SQLDDEXT_MASK1_NAME = 0x00000001;
        /// <summary>
        /// Each mask is a distinct single bit, so several can be combined with | and each one
        /// tested on its own with &amp;.
        /// </summary>
        private const uint SQLDDEXT_MASK1_LABEL = 0x00000002;
        private const uint SQLDDEXT_MASK1_COMMENT = 0x00000004;
        private const uint SQLDDEXT_MASK1_UDTCODE = 0x00000008;
        private const uint SQLDDEXT_MASK1_TYPENAME = 0x00000010;
        private const uint SQLDDEXT_MASK1_TYPESCHEMA = 0x00000020;
        private const uint SQLDDEXT_MASK1_TYPECATALOG = 0x00000040;
        private const uint SQLDDEXT_MASK1_BASECOLUMNNAME = 0x00000080;
        private const uint SQLDDEXT_MASK1_COLUMNTABLECORRNAME = 0x00000100;
        private const uint SQLDDEXT_MASK1_BASETABLEORPROCNAME = 0x00000200;
        private const uint SQLDDEXT_MASK1_SCHEMA = 0x00000400;
        private const uint SQLDDEXT_MASK1_CATALOG = 0x00000800;
        private const uint SQLDDEXT_MASK1_GENERATEDCOLUMN = 0x00001000;
        private const uint SQLDDEXT_MASK1_KEYMEMBER = 0x00002000;
        private const uint SQLDDEXT_MASK1_PARAMETERMODE = 0x00004000;
        private const uint SQLDDEXT_MASK1_UPDATABLE = 0x00008000;
        private const uint SQLDDEXT_MASK1_UNNAMED = 0x00010000;
        private const uint SQLDDEXT_MASK1_PARMORDINALPOS = 0x00020000;
        /// <summary>
        /// This is the top bit of the 32-bit mask. It is kept apart from the low run of bits used
        /// by the other masks.
        /// </summary>
        private const uint SQLDDEXT_MASK1_MASK2EXISTS = 0x80000000;

        // user defined type kinds
        private const ushort SQLDDEXT_UDT_TYPE_NONE = 0;
        private const ushort SQLDDEXT_UDT_TYPE_DISTINCT = 1;
        private const ushort SQLDDEXT_UDT_TYPE_STRUCTURED = 2;
        private const ushort SQLDDEXT_UDT_TYPE_REFERENCE = 3;

        // generated column kinds
        internal const ushort SQLDDEXT_GENERATED_NONE = 0;
        /// <summary>
        /// Generated-column kinds are plain values, not bits: 3 (ROWID) is its own kind and not
        /// EXPRESSION | IDENTITY. Compare them with ==, never with &amp;.
        /// </summary>
        internal const ushort SQLDDEXT_GENERATED_EXPRESSION = 1;
        internal const ushort SQLDDEXT_GENERATED_IDENTITY = 2;
        private const ushort SQLDDEXT_GENERATED_ROWID = 3;
        internal const ushort SQLDDEXT_GENERATED_IDENTITY_DFT = 4;

        // parameter modes
        private const ushort SQLDDEXT_PARAMETER_NONE = 0;
        /// <summary>
        /// Parameter modes jump from 2 to 4, so INPUT_OUTPUT (2) is not the combination INPUT |
        /// OUTPUT (5).
        /// </summary>
        private const ushort SQLDDEXT_PARAMETER_INPUT = 1;
        private const ushort SQLDDEXT_PARAMETER_INPUT_OUTPUT = 2;
        private const ushort SQLDDEXT_PARAMETER_OUTPUT = 4;

        /////////////////////////////////////////////////////////////////////////////////////////
        // ENUM - all possibilities for Data Descriptors.  This enum is deserialized from the
        //      db2 descriptor.
        /////////////////////////////////////////////////////////////////////////////////////////
        // Certain columns in SQLDDPUB have special meaning depending on the value of the
        // SQLDDTYPE column. They are:
        // SQLDDTYPE                        SQLDDLEN    SQLDDSEPN          SQLDDSEPA
        // SQLDD_FBYTES                     l           p                  -
        // SQLDD_VBYTES                     l           -                  -
        // SQLDD_LVBYTES                    l           -                  -
        // SQLDD_FCSBCS                     l           p                  rt
        // SQLDD_VCSBCS                     l           -                  rt
        // SQLDD_LVCSBCS                    l           -                  rt
        // SQLDD_FCDBCS                     l           -                  rt
        // SQLDD_VCDBCS                     l           -                  rt
        // SQLDD_LVCDBCS                    l           -                  rt
        // SQLDD_FCMIXED                    l           -                  rt
        // SQLDD_VCMIXED                    l           -                  rt
        // SQLDD_LVCMIXED                   l           -                  rt
        // SQLDD_NUM                        l           f                  -
        // SQLDD_DEC                        p           f                  -
        // SQLDD_FIBM_DEC                   p           f                  -
        // SQLDD_ZND                        p           f                  -
        // SQLDD_DEBCLOB_DBS                -           -                  rt
        // SQLDD_DEBCLOB_DBS_V              -           -                  rt
        // SQLDD_DEBCLOB_DBS_LV             -           -                  rt
        // SQLDD_FSBPARTIALLOB              l           st                 rt
        // SQLDD_LOBBYTES                   -           -                  -
        // SQLDD_LOBCMIXED                  -           -                  rt
        // SQLDD_LOBCSBCS                   -           -                  rt
        // SQLDD_LOBCDBCS                   -           -                  rt
        // SQLDD_LOBCLOC                    -           -                  rt
        // SQLDD_LOBDBCLOC                  -           -                  rt
        // SQLDD_LOBBLOC                    -           -                  -
        // SQLDD_BLOBFILE                   -           -                  rt
        // SQLDD_CLOBFILE                   -           -                  rt
        // SQLDD_DBCLOBFILE                 -           -                  rt
        // SQLDD_FGGRAPH                    l           p                  -
        // SQLDD_VGGRAPH                    l           -                  -
        // SQLDD_LVGGRAPH                   l           -                  -
        // SQLDD_COMPLEX                    l           -                  -
        // SQLDD_XML                        -           -                  rt
        // SQLDD_FROWID                     l           -                  -
        // SQLDD_VROWID                     l           -                  -
        //
        internal enum DDTypes
        {
            /// <summary>
            /// Zero is also what any code of 0 or 1 becomes once the SQLDD_SWITCH_STRINGS bit is
            /// cleared.
            /// </summary>
            SQLDD_ERROR = (0),                        // Error state
            SQLDD_FBYTES = (2),                        // Fixed bytes
            SQLDD_NUM = (4),                        // Fixed decimal signed
            SQLDD_VBYTES = (6),                        // VARBIN type
            SQLDD_LVBYTES = (8),                        // LONG VARBIN type
            SQLDD_FCSBCS = (10),                       // Fixed char SBCS
            /// <summary>
            /// This is used as a mask, not as a type. Callers clear this bit before comparing, so
            /// an even code and the odd code one above it are treated as one type.
            /// </summary>
            SQLDD_SWITCH_STRINGS = (1),
            /// <summary>
            /// Aliases like this share the value of the member they name. A switch cannot list both
            /// as case labels, and ToString may print either name.
            /// </summary>
            SQLDD_FSTR = SQLDD_FCSBCS,
            SQLDD_HSTR = (12),                        //  Fixed Hex String - IDS 8.2
            SQLDD_VCSBCS = (14),                      // VARCHAR SBCS
            SQLDD_LSTR = SQLDD_VCSBCS,
            SQLDD_LVCSBCS =  (16),                     // LONG VARCHAR SBCS
            SQLDD_FCDBCS =  (18),                    // Fixed char DBCS
            SQLDD_WSTR = SQLDD_FCDBCS,
            SQLDD_VCDBCS =      (20),                   // VARCHAR DBCS
            SQLDD_LWSTR = SQLDD_VCDBCS,
            SQLDD_LVCDBCS = (22),                    // LONG VARCHAR DBCS
            SQLDD_FCMIXED =    (24),                   // Fixed char mixed
            SQLDD_VCMIXED =    (26),                   // VARCHAR mixed
            SQLDD_LVCMIXED =   (28),                   // LONG VARCHAR mixed
            SQLDD_DATE =       (30),                   // Date
            SQLDD_TIME =       (32),                   // Time of day
            SQLDD_TIMEST =     (34),                   // Timestamp
            SQLDD_BIT =        (36),                   // Bit
            SQLDD_FLOAT4 =     (38),                   // 4 byte floating point
            SQLDD_FLOAT8 =     (40),                   // 8 byte floating point
            SQLDD_SMINT =      (42),                   // 2 byte signed
            SQLDD_INT =        (44),                   // 4 byte signed
            SQLDD_VAXPDO =     (46),                   // VAXPDO decimal - DB2 Private; see SQLDD_ZND
            SQLDD_NUMERIC =    (48),                   // Zoned decimal - DB2 Private; see SQLDD_NUM
            SQLDD_BIN =        (50),                   // Binary integer - DB2 Private
            SQLDD_UBIN =       (52),                   // Unsigned binary integer - DB2 private
            SQLDD_DEC =        (54),                   // General decimal
            SQLDD_PACK =       (56),                   // Packed
            SQLDD_PACKHEX =    (58),                   // Packed hex
            SQLDD_FBYTES_DB =  (60),                   // Required for MVS COM/PLC
            SQLDD_RLO =        (70),                   // RLO bits
            SQLDD_LATED =      (72),                   // Lated Binding host string
            SQLDD_LOC =        (74),                   // LOC
            SQLDD_PNTR =       (76),                   // Pointer value
            SQLDD_FIBM_DEC =   (80),                   // Fixed IBM decimal int and measure
            SQLDD_ZND =        (82),                   // Zoned decimal
            SQLDD_HGSTR =      (90),                   // Fixed DBCS string
            SQLDD_DEBCLOB_DBS =(96),                   // Doublebyte LOB
            SQLDD_I2_DATALINK =(98),                   // DataLINK
            SQLDD_FSBPARTIALLOB = (104),               // partial LOB value
            SQLDD_DBSTRING =   (110),                  // character string with per-cell varying CCSID
            SQLDD_DBSTRING_V = (112),                // VARCHAR DBSTRING
            SQLDD_DBSTRING_LV =(114),                  // LONG VARCHAR DBSTRING
            SQLDD_DATALINK =   (116),                  // DataLINK
            SQLDD_DEBCLOB_DBS_V=(118),                 // Doublebyte VARCHAR
            SQLDD_DEBCLOB_DBS_LV=(120),                // Doublebyte LONG VARCHAR
            SQLDD_LOBBYTES =   (132),                  // (Long) byte stream
            SQLDD_LOBCMIXED =  (133),                 // Mixed SBCS and MBCS variable length string
            SQLDD_LOBCSBCS =   (134),                // SBCS variable length string
            SQLDD_LOBCDBCS =   (135),                // DBCS variable length string
            SQLDD_LOBCLOC =    (136),               // Character Large Object Locator
            SQLDD_LOBDBCLOC =  (137),                // Double Byte Character Large Object Locator
            SQLDD_LOBBLOC =    (138),                // Binary Large Object Locator
            SQLDD_BLOBFILE =   (144),                // Binary LOB containing file name
            SQLDD_CLOBFILE =   (145),                // Character LOB containing file name
            SQLDD_DBCLOBFILE = (146),                // DBCS LOB containing file name
            SQLDD_FGGRAPH =    (150),                // Fixed Graphic
            SQLDD_WGSTR =   SQLDD_FGGRAPH,
            SQLDD_FGSTR_DPW =  (151),                // Fixed Graphic string, not truncated for some clients - DB2 Private.
            SQLDD_FGSTR_APW =  (152),                // Fixed Graphic string, truncated for some clients
            SQLDD_VGGRAPH =    (154),                // Varying Graphic (null/term) - DB2 Private.
            SQLDD_VGSTR =   SQLDD_VGGRAPH,
            SQLDD_VGSTR_NGN =  SQLDD_VGGRAPH,
            SQLDD_LVGGRAPH =   (156),                // LONG VARCHAR - DB2 Private; see SQLDD_LVCDBCS - Truncated if there was a \0 in it...
            SQLDD_LVGSTR =  SQLDD_LVGGRAPH,
            SQLDD_COMPLEX =    (160),                // Complex data type (such as UDT) - DB2 Private
            SQLDD_DISTINCT =   (162),                // DISTINCT data type - DB2 Private
            SQLDD_BLOB =       (165),                // Binary LOB
            SQLDD_CLOB =       (166),                // Character LOB
            SQLDD_DBCLOB =     (167),                // DBCS LOB
            SQLDD_REF =        (168),                // Reference data type- DB2 Private
            SQLDD_ARRAY =      (170),                // Array data type - DB2 Private
            SQLDD_SET =        (172),                // Set data type - DB2 Private
            SQLDD_186_UNKNOWN = (186),               // An unknown data type, don't ask... :)
            SQLDD_XML =        (192),                // XML - DB2 Private
            SQLDD_XMLSTR_EXTENC = (194),              // XMLSTR with External Unicode Encoding
            SQLDD_XMLSTR_INTENC = (196),              // XMLSTR with Internal Encoding
            SQLDD_FROWID =     (200),                // Fixed Rowid
            SQLDD_VROWID =     (202),                // Varying Rowid
            SQLDD_FBYTES_PACK =(204),                // Updatable VB row change v5
            SQLDD_FLOATNULLBYTES=(205),
            SQLDD_BIGINT       = (260),               // FEDERATION WORK
            SQLDD_UBIGINT  =   (264),                // FEDERATION WORK
            /// <summary>
            /// This is an alias of SQLDD_TIMEST (34), not a separate type code.
            /// </summary>
            SQLDD_TIMESTAMP    = SQLDD_TIMEST,        // FEDERATION WORK
            SQLDD_STRING = (206),  // FEDERATION WORK
            SQLDD_BINARY = (208),
            SQLDD_VARBINARY = (210),
            SQLDD_DAYTIME_DURATION = 212,
            SQLDD_YEARMONTH_DURATION = 214

        };

        /// <summary>
        /// Every comparison clears the SQLDD_SWITCH_STRINGS bit first, so a code and that code plus
        /// one give the same answer. For example, 195 &amp; ~1 = 194, which matches
        /// SQLDD_XMLSTR_EXTENC. The single | operators evaluate every test, but none has side
        /// effects, so the result is the same as with ||.
        /// </summary>
        internal static Boolean DDTypeValidForXmlReader(DDTypes DDType)
        {
            // All the relevant XML base64 wannabe types
            if (((DDType & ~(DDTypes.SQLDD_SWITCH_STRINGS)) == DDTypes.SQLDD_XMLSTR_EXTENC) |
                ((DDType & ~(DDTypes.SQLDD_SWITCH_STRINGS)) == DDTypes.SQLDD_XMLSTR_INTENC) |
                ((DDType & ~(DDTypes.SQLDD_SWITCH_STRINGS)) == DDTypes.SQLDD_FBYTES) |
                ((DDType & ~(DDTypes.SQLDD_SWITCH_STRINGS)) == DDTypes.SQLDD_VBYTES) |
                ((DDType & ~(DDTypes.SQLDD_SWITCH_STRINGS)) == DDTypes.SQLDD_LVBYTES) |
                ((DDType & ~(DDTypes.SQLDD_SWITCH_STRINGS)) == DDTypes.SQLDD_FCSBCS) |
                ((DDType & ~(DDTypes.SQLDD_SWITCH_STRINGS)) == DDTypes.SQLDD_VCSBCS) |
                ((DDType & ~(DDTypes.SQLDD_SWITCH_STRINGS)) == DDTypes.SQLDD_LVCSBCS) |
                ((DDType & ~(DDTypes.SQLDD_SWITCH_STRINGS)) == DDTypes.SQLDD_FCMIXED) |
                ((DDType & ~(DDTypes.SQLDD_SWITCH_STRINGS)) == DDTypes.SQLDD_VCMIXED) |
                ((DDType & ~(DDTypes.SQLDD_SWITCH_STRINGS)) == DDTypes.SQLDD_LVCMIXED) |
                ((DDType & ~(DDTypes.SQLDD_SWITCH_STRINGS)) == DDTypes.SQLDD_LOBBYTES) |
                ((DDType & ~(DDTypes.SQLDD_SWITCH_STRINGS)) == DDTypes.SQLDD_LOBCMIXED) |
                ((DDType & ~(DDTypes.SQLDD_SWITCH_STRINGS)) == DDTypes.SQLDD_LOBCSBCS) |
                ((DDType & ~(DDTypes.SQLDD_SWITCH_STRINGS)) == DDTypes.SQLDD_LOBCLOC) |
                ((DDType & ~(DDTypes.SQLDD_SWITCH_STRINGS)) == DDTypes.SQLDD_LOBBLOC) |
                ((DDType & ~(DDTypes.SQLDD_SWITCH_STRINGS)) == DDTypes.SQLDD_BINARY) |
                ((DDType & ~(DDTypes.SQLDD_SWITCH_STRINGS)) == DDTypes.SQLDD_VARBINARY))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This is a narrower set than DDTypeValidForXmlReader. It keeps the byte-oriented types
        /// and SQLDD_XMLSTR_EXTENC, and leaves out SQLDD_XMLSTR_INTENC and all the character types.
        /// The same low-bit masking applies.
        /// </summary>
        internal static Boolean DDTypeValidForStream(DDTypes DDType)
        {
            // ALL the relevant XML SqlDataStream types
            if (((DDType & ~(DDTypes.SQLDD_SWITCH_STRINGS)) == DDTypes.SQLDD_XMLSTR_EXTENC) |
                ((DDType & ~(DDTypes.SQLDD_SWITCH_STRINGS)) == DDTypes.SQLDD_FBYTES) |
                ((DDType & ~(DDTypes.SQLDD_SWITCH_STRINGS)) == DDTypes.SQLDD_VBYTES) |
                ((DDType & ~(DDTypes.SQLDD_SWITCH_STRINGS)) == DDTypes.SQLDD_LVBYTES) |
                ((DDType & ~(DDTypes.SQLDD_SWITCH_STRINGS)) == DDTypes.SQLDD_LOBBYTES) |
                ((DDType & ~(DDTypes.SQLDD_SWITCH_STRINGS)) == DDTypes.SQLDD_LOBBLOC) |
                ((DDType & ~(DDTypes.SQLDD_SWITCH_STRINGS)) == DDTypes.SQLDD_BINARY) |
                ((DDType & ~(DDTypes.SQLDD_SWITCH_STRINGS)) == DDTypes.SQLDD_VARBINARY))
            {
                return true;
            }
            return false;
        }

        internal static void GetPrecisionAndScale(uint DDlen, out byte precision, out byte scale)
        {
            unsafe
            {
                // The pointer addresses this method's own copy of DDlen, so reading through it
                // never touches the caller's value.
                byte* pDDLEN = (byte*)&DDlen;

                // Bytes are taken in memory order, so the result depends on the machine's byte
                // order. On a little-endian machine byte 2 is bits 16-23 and byte 3 is bits 24-31.
                // For example, DDlen = 0x02050000 gives precision 5 and scale 2. The low two bytes
                // are ignored.
                precision = pDDLEN[2];
                scale = pDDLEN[3];
                return;
            }
        }

        // Allocate these once for the life of the descriptor.  They will only grow as a requester
        // as well as in the # of data values.
        unsafe byte[] m_convCB = new byte[sizeof(Sqlocvcbx)];
        /// <summary>
        /// The scratch buffer holds 256 bytes. Anything that writes into it must stay within this
        /// size.
        /// </summary>
        const int iScratchBufferSize = 256;

        byte[] m_scratchBuffer = new byte[iScratchBufferSize];

        unsafe internal U2DataDescriptor(IntPtr pSqldd, U2Connection Connection)
        {
        }

        internal void FillDDInfo(IntPtr pSqldd)
        {
        }

        // aligns length by putting the rightmost bit to 0, so it's rounded up to be word sized
        private static int Align2(UInt16 uiLength) { return (uiLength + 1) & (~1); }

        /// <summary>
        /// This reads two bytes in the machine's byte order and moves the pointer past them. The
        /// caller must make sure at least two bytes remain in the buffer. Any alignment requirement
        /// on the read falls to the buffer layout.
        /// </summary>
        private static unsafe UInt16 GetUInt16AndAdvance(ref byte* pDataBuffer)
        {
            UInt16 Data = *(UInt16*)pDataBuffer;
            pDataBuffer += sizeof(UInt16);
            return Data;
        }

        /// <summary>
        /// This reads four bytes in the machine's byte order and moves the pointer past them. The
        /// caller must make sure at least four bytes remain. Calls that share one pointer must be
        /// made in the order the fields sit in the buffer.
        /// </summary>
        private static unsafe UInt32 GetUInt32AndAdvance(ref byte* pDataBuffer)
        {
            UInt32 Data = *(UInt32*)pDataBuffer;
            pDataBuffer += sizeof(UInt32);
            return Data;
        }

        // Public functions, mostly for the convenience of the rest of the ado.net
        internal bool HasKeys
        {
            get
            {
                // HasKeys is derived only from KeyType, so the two cannot disagree.
                return (KeyType != 0);
            }
        }

        internal int NumKeys
        {
            get
            {
                return 0;
            }
        }

        internal UInt32 KeyType
        {
            get
            {
                return 0;
            }
        }

        internal int numVals
        {
            get
            {
                return 1;
            }
        }

        internal UInt32 typDefNam
        {
            get
            {
                return 0;
            }
        }
    }
}
