using System;
using System.Collections.Generic;
using System.Reflection;
using U2.Data.Client.U2Abstract;

namespace U2.Data.Client.Ucinet
{
    /// <summary>
    /// Special collection for opened connections.
    /// </summary>
    /// <remarks>LinkedList gives O(1) add and remove times. Note: This collection cannot
    /// store null references. Value types other than Nullable&lt;T&gt; cannot be used.</remarks>
    internal sealed class UciConnectionCollection : LinkedList<UciConnection>
    { }
}

namespace U2.Data.Client.Ucinet
{
    /// <summary>
    /// Constants that are often used in various parts of the product.
    /// </summary>
    [ObfuscationAttribute(Exclude = true)]
    public sealed class NMPConstants
    {

        // Version/Build Constants
        internal const string ASSEMBLY_VERSION10 = "9.0.0.0";
        internal const string ASSEMBLY_VERSION11 = "9.0.0.1";
        internal const string ASSEMBLY_VERSION20 = "9.0.0.2";
        internal const string ASSEMBLY_VERSION35 = "9.0.0.3";
        internal const string SPECF_ASSEMBLY_FILE_VERSION = "9.7.1";
        /// <summary>
        /// The last part, 0 to 3, follows the name suffixes 10, 11, 20 and 35, in the same order as
        /// in the ASSEMBLY_VERSION constants.
        /// </summary>
        internal const string SPECF_ASSEMBLY_FILE_VERSION10 = "9.7.1.0";
        internal const string SPECF_ASSEMBLY_FILE_VERSION11 = "9.7.1.1";
        internal const string SPECF_ASSEMBLY_FILE_VERSION20 = "9.7.1.2";
        internal const string SPECF_ASSEMBLY_FILE_VERSION35 = "9.7.1.3";
        internal const string SPECF_ASSEMBLY_VERSION10 = "9.7.1.0";
        internal const string SPECF_ASSEMBLY_VERSION11 = "9.7.1.1";
        internal const string SPECF_ASSEMBLY_VERSION20 = "9.7.1.2";
        internal const string SPECF_ASSEMBLY_VERSION35 = "9.7.1.3";
        /// <summary>
        /// The string and int forms hold the same build level and must be changed together.
        /// </summary>
        internal const string ASSEMBLY_BUILD_LEVEL = "20090809";
        internal const int ASSEMBLY_BUILD_LEVEL_INT = 20090809;

        /// <summary>
        /// MAJOR_VERSION, MINOR_VERSION and FIXPACK_NUM, in that order, make up
        /// SPECF_ASSEMBLY_FILE_VERSION "9.7.1".
        /// </summary>
        internal const int FIXPACK_NUM = 1;
        internal const int MAJOR_VERSION = 9;
        internal const int MINOR_VERSION = 7;
    }

    internal sealed class UciConstant
    {

        public const int SQL_C_DEFAULT = 99;
        public const int SQL_UV_DEFAULT_PARAMETER = 0;
        public const int SQL_UNDEFINED_TYPE = (-9999999);
        public const int SQL_UNDEFINED_SCALE = (-1);

        public const int Windows = 0;
        public const int UNIX = 1;

        //SQLGetInfo attributes
        public const int SQL_OS_UID = 996;
        public const int SQL_OS_PWD = 995;

        //Service Names
        public const string UD_UCI_SERVICE = "udserver";
        public const string UV_UCI_SERVICE = "uvserver";

        public const int DEFAULT_TIMEOUT = 0;

        //UCIServiceCToSQL attributes
        public const int UCI_RPC_VERSION = 4;
        public const int UCI_CLIENT_VERSION = 10;

        //Number associated with message
        public const int UVSRV_ASSOCIATE = 0;
        public const int UVSRV_BIND = 1;
        public const int UVSRV_CANCEL = 2;
        public const int UVSRV_CLOSE = 3;
        public const int UVSRV_COMMIT = 4;
        public const int UVSRV_CONNECT = 5;
        public const int UVSRV_DEFINE = 6;
        public const int UVSRV_DISCONNECT = 7;
        public const int UVSRV_ERRORMESSAGE = 8;
        public const int UVSRV_EXEC = 9;
        public const int UVSRV_FETCH = 10;
        public const int UVSRV_LOGOFF = 11;
        public const int UVSRV_LOGON = 12;
        public const int UVSRV_OPEN = 13;
        public const int UVSRV_ROLLBACK = 14;
        public const int UVSRV_TXBEGIN = 15;
        public const int UVSRV_nDESCRIBE = 16;
        public const int UVSRV_OUTPARAMS = 17;
        public const int UVSRV_CONNECTOPTS = 18;
        public const int UVSRV_GETINFO = 19;
        /// <summary>
        /// Message numbers run without gaps from 0 up to this one. UVSRVMAXMESSNO, right below, is
        /// one past the highest.
        /// </summary>
        public const int UVSRV_DEFBINDEXEC = 20;

        // Note: From this constant on is for testing
        public const int UVSRVMAXMESSNO = 21;

        // Stages we talk to the U2 system
        public const int STATE0 = 0;
        public const int STATE1 = 1;
        public const int STATE2 = 2;
        public const int STATE3 = 3;
        public const int STATE4 = 4;

        // ODBC/NET function return value
        public const int SQL_ERROR = (-1);
        /// <summary>
        /// SQL_SUCCESS and SQL_SUCCESS_WITH_INFO both mean the call succeeded, so a success test
        /// must accept either. SQL_ERROR is the only negative value here.
        /// </summary>
        public const int SQL_SUCCESS = 0;
        public const int SQL_SUCCESS_WITH_INFO = 1;
        public const int SQL_NEED_DATA = 99;
        public const int SQL_NO_DATA_FOUND = 100;
        // Transaction/connection handling options
        public const int SQL_AUTOCOMMIT = 102;
        public const int SQL_TXN_ISOLATION = 108;
        /// <summary>
        /// Isolation levels run in order of strength, from 0 (none) to 4 (serializable).
        /// TX_CURRENT_ISOLATION lies outside that range.
        /// </summary>
        public const int TX_NO_ISOLATION = 0;
        public const int TX_READ_UNCOMMITTED = 1;
        public const int TX_READ_COMMITTED = 2;
        public const int TX_REPEATABLE_READ = 3;
        public const int TX_SERIALIZABLE = 4;
        public const int TX_CURRENT_ISOLATION = 42;
        // Transaction commit behaviour flags
        public const int SQL_COMMIT = 1;
        public const int SQL_ROLLBACK = 2;
        public const int SQL_BEGIN_TRANSACTION = 3;

        // Connection options
        public const int OPTS_EMPTY_NULL = 1;
        /// <summary>
        /// OPTS_EMPTY_NULL and OPTS_TX_PRIVATE are separate bits, so both can be set in one value.
        /// </summary>
        public const int OPTS_TX_PRIVATE = 2;

        // Values for SQLSetConnectOption - V4
        public const int SQL_MAX_ROWSIZE = 1001;
        public const int SQL_DATA_MODEL = 1002;
        /// <summary>
        /// Each ON/OFF pair gives the values for the option code listed just before it: 1 turns the
        /// option on and 0 turns it off.
        /// </summary>
        public const int SQL_1NF_MODE_ON = 1;
        public const int SQL_1NF_MODE_OFF = 0;
        public const int SQL_EMPTY_NULL = 1003;
        public const int SQL_EMPTY_NULL_ON = 1;
        public const int SQL_EMPTY_NULL_OFF = 0;
        public const int SQL_TX_PRIVATE = 1004;
        public const int SQL_TX_PRIVATE_ON = 1;
        public const int SQL_TX_PRIVATE_OFF = 0;
        public const int SQL_UVNLS_MAP = 1005;
        public const int SQL_UVNLS_LOCALE = 1006;
        public const int SQL_UVNLS_LC_TIME = 1007;
        public const int SQL_UVNLS_LC_NUMERIC = 1008;
        public const int SQL_UVNLS_LC_MONETARY = 1009;
        public const int SQL_UVNLS_LC_CTYPE = 1010;
        public const int SQL_UVNLS_LC_COLLATE = 1011;
        public const int SQL_UVNLS_LC_ALL = 1012;
        public const int SQL_UVNLS_SQL_NULL = 1013;
        public const int SQL_UVNLS_TEXT_MARK = 1014;
        public const int SQL_UVNLS_SUBVALUE_MARK = 1015;
        public const int SQL_UVNLS_VALUE_MARK = 1016;
        public const int SQL_UVNLS_FIELD_MARK = 1017;
        public const int SQL_UVNLS_ITEM_MARK = 1018;
        public const int SQL_LIC_DEV_SUBKEY = 1019;
        public const int SQL_INTERNAL1 = 1020;
        public const int SQL_INTERNAL2 = 1021;
        public const int SQL_EUROCODE = 1022;

        // Needed for password expiration
        public const int MAXSUBKEYLEN = 24;
        public const int MINMDILEN = 37;

        // SQLOpenDatabase Device Infomation for Terminal Settings
        public const int SENDDEVINFO = 0;
        public const int DONTSENDDEVINFO = 1;
        /// <summary>
        /// The client kinds are separate bits (0x02, 0x04, 0x08). SENDDEVINFO and DONTSENDDEVINFO
        /// are plain values 0 and 1.
        /// </summary>
        public const int UVODBC_CLIENT = 0x02;
        public const int UDODBC_CLIENT = 0x04;
        public const int OLEDB_CLIENT = 0x08;

        // default value for precision
        public const int SQL_CHAR_PRECISION = 254;
        public const int SQL_VARCHAR_PRECISION = 254;
        public const int SQL_DECIMAL_PRECISION = 15;
        public const int SQL_NUMERIC_PRECISION = 15;
        /// <summary>
        /// These are the digit counts of the largest values: 32767 has 5 digits and 2147483647 has
        /// 10.
        /// </summary>
        public const int SQL_SMALLINT_PRECISION = 5;
        public const int SQL_INTEGER_PRECISION = 10;
        public const int SQL_REAL_PRECISION = 7;
        public const int SQL_FLOAT_PRECISION = 15;
        public const int SQL_DOUBLE_PRECISION = 15;
        /// <summary>
        /// These are text widths: "yyyy-mm-dd" is 10 characters, "hh:mm:ss" is 8 and "yyyy-mm-dd
        /// hh:mm:ss.fff" is 23.
        /// </summary>
        public const int SQL_DATE_PRECISION = 10;
        public const int SQL_TIME_PRECISION = 8;
        public const int SQL_TIMESTAMP_PRECISION = 23;
    }


    /// <summary>
    /// Uniqute U2 date/time conversion class
    /// </summary>
    /// <remarks>Attention !!! The method bodies must not use variables supplied as method parameters to
    /// calculate data, because they should be left unchanged in case of error 
    /// condition (which will be treated by caller).</remarks>
    internal class UciDateTime : U2Root
    {
        /// <summary>
        /// 718796 is what DateToInternal returns for 31 December 1967. Internal value 0 therefore
        /// decodes to that day and 1 decodes to 1 January 1968. Changing this number shifts every
        /// encoded and decoded date by the same count of days.
        /// </summary>
        private static readonly int m_U_BASE_DATE = 718796;

        // CUMULATIVE MONTH DAY LENGTHS
        private static readonly int[] m_Dmsize1 = { 0, 0, 31, 59, 90, 120, 151, 181, 212, 243, 273, 304, 334, 365 };

        /// <summary>
        /// Convert internal date integer value into DateTime object.
        /// External date is an offset from January 1, 1840.
        /// </summary>
        /// <param name="pInternalValue">Internal date integer value.</param>
        /// <returns>DateTime object</returns>
        //-------------------------------------------------------------
        public static DateTime InternalToDateTime(int pInternalValue)
        {
            int i;
            int year = 0;
            int mon = 0;
            int day = 0;

            // CONVERT DATE INTO SYSTEM INTERNAL FORMAT
            i = pInternalValue + m_U_BASE_DATE;

            // First guess at the year: divide the absolute day number by 365, then take back one
            // year for each 365 leap days counted by the Gregorian rule. The guess is checked
            // against its own 1 January below.
            var t = (i / 365);
            var l = t - 1;
            var x = l / 100;
            year = t - (((l >> 2) - x + (x >> 2)) / 365);

            // u is the absolute day number of 1 January of the guessed year. If u lies after i,
            // the date belongs to the previous year, so step back one year and subtract that
            // year's length. If i lies beyond the guessed year, decoding stops with UciException.
            int u = DateToInternal(year, 1, 1);
            if (u > i)
            {
                year--;
                u -= (365 + LeapYear(year));
            }
            else if (u + 365 + LeapYear(year) < i) // bad decode
                throw new UciException("Bad internal date");
            // From here i is the zero-based day of the year: 0 is 1 January, and 364 (365 in a
            // leap year) is 31 December.
            i = i - u;
            if (LeapYear(year) == 1)
            {
                // LEAP YEAR
                mon = 2;
                for (; mon < 14; mon++)
                {
                    // In a leap year, offsets from March on must drop by one to line up with the
                    // non-leap table m_Dmsize1. February offsets also drop here, and the day++
                    // below puts that day back. For example, offset 59 (29 February) becomes 58,
                    // decodes as February 28, and ends as 29.
                    if (mon == 3)
                        i--;
                    // m_Dmsize1[mon] counts the days before month mon in a non-leap year, and
                    // index 13 holds the full 365. The first entry greater than i belongs to the
                    // month after the date's month, so mon steps back one.
                    if (i < m_Dmsize1[mon])
                    {
                        mon--;
                        day = i - m_Dmsize1[mon] + 1;
                        break;
                    }
                }
                // Only February offsets were lowered without needing it. January offsets leave the
                // loop before mon reaches 3 and are never decremented.
                if (mon == 2)
                    day++;
            }
            else
            {
                // NOT LEAP YEAR
                mon = 2;
                for (; mon < 14; mon++)
                {
                    if (i < m_Dmsize1[mon])
                    {
                        mon--;
                        day = i - m_Dmsize1[mon] + 1;
                        break;
                    }
                }
            }

            // BAD DATE
            if (mon >= 14)
                throw new UciException("Bad internal date.");

            // DateTime throws ArgumentOutOfRangeException for a year outside 1 to 9999. Very small
            // or very large internal values fail here rather than with UciException.
            return new DateTime(year, mon, day);
        }


        /// <summary>
        /// Convert time integer value into TimeSpan object.
        /// External time value is an offset from midnight, 12:00 a.m.
        /// </summary>
        /// <param name="pInternalValue">Time integer value.</param>
        /// <returns>TimeSpan object</returns>
        //-------------------------------------------------------------
        public static TimeSpan InternalToTimeSpan(int pInternalValue)
        {
            // The input is seconds since midnight: 3725 gives 1 h 2 min 5 s. Values of 86400 or
            // more give hours above 23, which TimeSpan folds into days, so 90000 gives 1.01:00:00.
            // Integer division truncates toward zero, so -3725 makes every part negative and gives
            // -01:02:05.
            var hours = pInternalValue / 3600;
            var min = (pInternalValue % 3600) / 60;
            var sec = (pInternalValue % 3600) % 60;
            return new TimeSpan(
                                  hours,
                                  min,
                                  sec
                                 );
        }


        /// <summary>
        /// Convert time values into U2 format.
        /// </summary>
        /// <param name="pHour">Hour.</param>
        /// <param name="pMinute">Minutes.</param>
        /// <param name="pSecond">Seconds.</param>
        /// <returns>Internal time value</returns>
        //-------------------------------------------------------------
        public static int TimeSpanToInternal(int pHour, int pMinute, int pSecond)
        {
            // The parts are not range-checked, so (0, 90, 0) gives 5400, the same as (1, 30, 0).
            return (pHour * 3600 + pMinute * 60 + pSecond);
        }


        /// <summary>
        /// Convert date values into U2 format.
        /// </summary>
        /// <param name="pYear">Year.</param>
        /// <param name="pMmonth">Month.</param>
        /// <param name="pDay">Day.</param>
        /// <returns>Internal date value</returns>
        //-------------------------------------------------------------
        public static int DateTimeToInternal(int pYear, int pMmonth, int pDay)
        {
            // Inverse of InternalToDateTime: (1967, 12, 31) gives 0 and (1968, 1, 1) gives 1.
            return DateToInternal(pYear, pMmonth, pDay) - m_U_BASE_DATE;
        }


        /// <summary>
        /// Convert date values into absolute day number.
        /// </summary>
        /// <param name="pYear">Year.</param>
        /// <param name="pMmonth">Month.</param>
        /// <param name="pDay">Day.</param>
        /// <returns>Absolute day number</returns>
        //-------------------------------------------------------------
        private static int DateToInternal(int pYear, int pMmonth, int pDay)
        {
            // m_Dmsize1 is indexed by month, so a month above 13 or below 0 throws
            // IndexOutOfRangeException. pDay is added without a check, so (1968, 1, 32) gives the
            // same number as (1968, 2, 1).
            int external = 0;
            int internal_x = 0;

            // DETERMINE NUMBER OF DAYS TO NEW YEAR
            var z = pYear - 1;
            // Leap days before pYear are z/4 - z/100 + z/400. The shifts equal that division only
            // for non-negative z, so results hold for years from 1 on.
            internal_x = z / 100;
            external = pYear * 365 + (z >> 2) - internal_x + (internal_x >> 2) + pDay;

            // ADD IN NUMBER OF DAYS IN MONTHS
            external += m_Dmsize1[pMmonth];

            // ADD IN LEAP YEAR DAY IF NEEDED
            if ((LeapYear(pYear) == 1) && (pMmonth > 2))
                external++;

            return external;
        }


        /// <summary>
        /// Tests if the input year value represents the leap year
        /// </summary>
        /// <param name="pYear">Year.</param>
        /// <returns>Zero - not a leap year, 1 - leap year</returns>
        //-------------------------------------------------------------
        private static int LeapYear(int pYear)
        {
            // Gregorian rule: a year divisible by 100 is a leap year only if it is also divisible
            // by 400. So 2000 gives 1, 1900 gives 0 and 2024 gives 1.
            if ((pYear % 4) != 0 || (pYear % 100) == 0)
            {
                if ((pYear % 400) != 0)
                    return 0;
            }
            return 1;
        }

        // NUMBER OF DAYS IN EACH MONTH
        private static readonly int[] m_Dmsize = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };


        //---------------------------------------------------------------------------
    }


    /// <summary>
    /// Connection parameters
    /// </summary>
    public sealed class UciDSConfig
    {
        /// <summary>
        /// Every setter below stores its value as given, with no range check. The precision
        /// defaults are literal copies equal to the matching UciConstant precision values, for
        /// example SQL_SMALLINT_PRECISION. They are not linked, so changing one side leaves the
        /// other unchanged.
        /// </summary>
        private int m_MaxFetchBuff = 8192; // 8192 is standard
        /// <summary>
        /// This field has no initializer, so PortNumber reads 0 until it is set.
        /// </summary>
        private int m_PortNumber;
        private int m_MaxFetchCols = 400;
        private short m_MaxChar = 255;
        private short m_MaxVarChar = 255;
        private long m_MaxLongVarChar = 4096L;
        private short m_SmallIntPrec = 5;
        private short m_IntPrec = 10;
        private short m_FloatPrec = 15;
        private short m_RealPrec = 7;
        private short m_DoublePrec = 15;
        /// <summary>
        /// 20 digits are enough for any 64-bit integer; ulong.MaxValue has 20 digits.
        /// </summary>
        private long m_BigIntPrec = 20L;
        private short m_DatePrec = 10;
        private short m_DateFetch = 10;
        private string m_TxStart = "NONE";
        private string m_TxRoll = "NONE";
        private string m_TxCommit = "NONE";
        private string m_DateForm = "D2";
        private int m_EndOfDataCode = 930115;
        private bool m_KnowPrecision = true;
        private bool m_KnowUnsigned = true;
        private bool m_KnowMoney = true;
        private bool m_KnowUpdate = true;
        private bool m_KnowAutoInc = true;
        private bool m_KnowCase = true;
        private bool m_KnowSearch = true;
        private bool m_KnowTypeName = true;
        private bool m_KnowNullable = true;
        private bool m_KnowScale = true;
        private bool m_KnowDspSize = true;
        private bool m_MarkerName = true;
        private bool m_DescB4Exec = true;
        private bool m_UseTgiTx = true;
        private bool m_TxBehavior = true;

        /// <summary>
        /// Port number.
        /// </summary>
        //-------------------------------------------------------------
        public int PortNumber
        {
            get
            {
                return m_PortNumber;
            }
            set
            {
                m_PortNumber = value;
            }
        }


        /// <summary>
        /// Max fetch buffer.
        /// </summary>
        //-------------------------------------------------------------
        public int MaxFetchBuff
        {
            get
            {
                return m_MaxFetchBuff;
            }

            set
            {
                m_MaxFetchBuff = value;
            }
        }


        /// <summary>
        /// Max fetch columns.
        /// </summary>
        //-------------------------------------------------------------
        public int MaxFetchCols
        {
            get
            {
                return m_MaxFetchCols;
            }

            set
            {
                m_MaxFetchCols = value;
            }
        }


        /// <summary>
        /// Max CHAR length.
        /// </summary>
        //-------------------------------------------------------------
        public short MaxChar
        {
            get
            {
                return m_MaxChar;
            }
            set
            {
                m_MaxChar = value;
            }
        }


        /// <summary>
        /// Max VARCHAR length.
        /// </summary>
        //-------------------------------------------------------------
        public short MaxVarChar
        {
            get
            {
                return m_MaxVarChar;
            }
            set
            {
                m_MaxVarChar = value;
            }
        }


        /// <summary>
        /// Max LONG_VARCHAR length.
        /// </summary>
        //-------------------------------------------------------------

        public long MaxLongVarChar
        {
            get
            {
                return m_MaxLongVarChar;
            }

            set
            {
                m_MaxLongVarChar = value;
            }
        }


        /// <summary>
        /// Max Short Integer precision.
        /// </summary>
        //-------------------------------------------------------------
        public short SmallIntPrec
        {
            get
            {
                return m_SmallIntPrec;
            }
            set
            {
                m_SmallIntPrec = value;
            }
        }


        /// <summary>
        /// Max Integer precision.
        /// </summary>
        //-------------------------------------------------------------
        public short IntPrec
        {
            get
            {
                return m_IntPrec;
            }
            set
            {
                m_IntPrec = value;
            }
        }


        /// <summary>
        /// FLOAT type precision.
        /// </summary>
        //-------------------------------------------------------------
        public short FloatPrec
        {
            get
            {
                return m_FloatPrec;
            }
            set
            {
                m_FloatPrec = value;
            }
        }


        /// <summary>
        /// REAL type precision.
        /// </summary>
        //-------------------------------------------------------------
        public short RealPrec
        {
            get
            {
                return m_RealPrec;
            }
            set
            {
                m_RealPrec = value;
            }
        }


        /// <summary>
        /// DOUBLE type precision.
        /// </summary>
        //-------------------------------------------------------------
        public short DoublePrec
        {
            get
            {
                return m_DoublePrec;
            }
            set
            {
                m_DoublePrec = value;
            }
        }


        /// <summary>
        /// BIGINT type precision.
        /// </summary>
        //-------------------------------------------------------------
        public long BigIntPrec
        {
            get
            {
                return m_BigIntPrec;
            }
            set
            {
                m_BigIntPrec = value;
            }
        }


        /// <summary>
        /// DATE like text precision.
        /// </summary>
        //-------------------------------------------------------------
        public short DatePrec
        {
            get
            {
                return m_DatePrec;
            }
            set
            {
                m_DatePrec = value;
            }
        }


        /// <summary>
        /// DATE type precision FETCH.
        /// </summary>
        //-------------------------------------------------------------
        public short DateFetch
        {
            get
            {
                return m_DateFetch;
            }

            set
            {
                m_DateFetch = value;
            }
        }


        /// <summary>
        /// Starts a transaction if all says is needed.
        /// </summary>
        //-------------------------------------------------------------
        public string TxStart
        {
            get
            {
                return m_TxStart;
            }
            set
            {
                m_TxStart = value;
            }
        }


        /// <summary>
        /// ROLLBACK transaction if needed.
        /// </summary>
        //-------------------------------------------------------------
        public string TxRoll
        {
            get
            {
                return m_TxRoll;
            }
            set
            {
                m_TxRoll = value;
            }
        }


        /// <summary>
        /// COMMIT transaction if needed.
        /// </summary>
        //-------------------------------------------------------------
        public string TxCommit
        {
            get
            {
                return m_TxCommit;
            }
            set
            {
                m_TxCommit = value;
            }
        }


        /// <summary>
        /// DATE format.
        /// </summary>
        //-------------------------------------------------------------
        public string DateForm
        {
            get
            {
                return m_DateForm;
            }
            set
            {
                m_DateForm = value;
            }
        }


        /// <summary>
        /// End of record code for the used listener.
        /// </summary>
        //-------------------------------------------------------------
        public int EndOfDataCode
        {
            get
            {
                return m_EndOfDataCode;
            }
            set
            {
                m_EndOfDataCode = value;
            }
        }

        // Know mapping flags

        /// <summary>
        /// Knows if we should map precision.
        /// </summary>
        //-------------------------------------------------------------
        public bool KnowPrecision
        {
            get
            {
                return m_KnowPrecision;
            }
            set
            {
                m_KnowPrecision = value;
            }
        }


        /// <summary>
        /// Knows if we should map nullable.
        /// </summary>
        //-------------------------------------------------------------
        public bool KnowNullable
        {
            get
            {
                return m_KnowNullable;
            }
            set
            {
                m_KnowNullable = value;
            }
        }


        /// <summary>
        /// Knows if we should map scale.
        /// </summary>
        //-------------------------------------------------------------
        public bool KnowScale
        {
            get
            {
                return m_KnowScale;
            }
            set
            {
                m_KnowScale = value;
            }
        }


        /// <summary>
        /// Knows if we should map display size.
        /// </summary>
        //-------------------------------------------------------------
        public bool KnowDspSize
        {
            get
            {
                return m_KnowDspSize;
            }
            set
            {
                m_KnowDspSize = value;
            }
        }


        /// <summary>
        /// Knows if we should map unsigned flag.
        /// </summary>
        //-------------------------------------------------------------
        public bool KnowUnsigned
        {
            get
            {
                return m_KnowUnsigned;
            }
            set
            {
                m_KnowUnsigned = value;
            }
        }


        /// <summary>
        /// Knows if we should map money flag.
        /// </summary>
        //-------------------------------------------------------------
        public bool KnowMoney
        {
            get
            {
                return m_KnowMoney;
            }
            set
            {
                m_KnowMoney = value;
            }
        }


        /// <summary>
        /// Knows if we should map updateable flag.
        /// </summary>
        //-------------------------------------------------------------
        public bool KnowUpdate
        {
            get
            {
                return m_KnowUpdate;
            }
            set
            {
                m_KnowUpdate = value;
            }
        }


        /// <summary>
        /// Knows if we should map autoincrement flag.
        /// </summary>
        //-------------------------------------------------------------
        public bool KnowAutoInc
        {
            get
            {
                return m_KnowAutoInc;
            }
            set
            {
                m_KnowAutoInc = value;
            }
        }


        /// <summary>
        /// Knows if we should map case sensitivity flag.
        /// </summary>
        //-------------------------------------------------------------
        public bool KnowCase
        {
            get
            {
                return m_KnowCase;
            }
            set
            {
                m_KnowCase = value;
            }
        }


        /// <summary>
        /// Knows if we should map searchable flag.
        /// </summary>
        //-------------------------------------------------------------
        public bool KnowSearch
        {
            get
            {
                return m_KnowSearch;
            }
            set
            {
                m_KnowSearch = value;
            }
        }


        /// <summary>
        /// Knows if we should map type name.
        /// </summary>
        //-------------------------------------------------------------
        public bool KnowTypeName
        {
            get
            {
                return m_KnowTypeName;
            }
            set
            {
                m_KnowTypeName = value;
            }
        }


        /// <summary>
        /// Knows if we should map field marker name.
        /// </summary>
        //-------------------------------------------------------------
        public bool MarkerName
        {
            get
            {
                return m_MarkerName;
            }
            set
            {
                m_MarkerName = value;
            }
        }


        /// <summary>
        /// Knows if we should use DESCRIBE before execution
        /// </summary>
        //-------------------------------------------------------------
        public bool DescB4Exec
        {
            get
            {
                return m_DescB4Exec;
            }
            set
            {
                m_DescB4Exec = value;
            }
        }


        /// <summary>
        /// Knows if we should begin an explicit transaction
        /// </summary>
        //-------------------------------------------------------------
        public bool UseTgiTx
        {
            get
            {
                return m_UseTgiTx;
            }
            set
            {
                m_UseTgiTx = value;
            }
        }


        /// <summary>
        /// Gets or sets the suspension behaviour of a transaction containing multiple connections.
        /// </summary>
        //-------------------------------------------------------------
        public bool TxBehavior
        {
            get
            {
                return m_TxBehavior;
            }
            set
            {
                m_TxBehavior = value;
            }
        }
        //---------------------------------------------------------------------------
    }
}
