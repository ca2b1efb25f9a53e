/*
 * Wraps a 34-digit decimal floating-point number (a DecimalNumber paired with a DecimalContext) as
 * a nullable client value. It converts to and from double, decimal, long and strings. The
 * constructors and Parse build the DecimalNumber and seed optional double, decimal and string
 * caches, each with its own flag. The conversion operators and ToString fill those caches lazily
 * on first use, so the flags must stay in step with the cached fields. Every public member
 * brackets its work with pdApiEntry and pdApiExit calls carrying a per-member number, which the
 * static helpers pack into a trace id for U2Trace.
 */
namespace U2.Data.ClientTypes;
using System;

using U2.Data.Client;

/// <summary>
/// IEEE-754 (Draft) Fixed-length decimal i.e. Decimel16, Decimal32, Decimal 64, Decimal128
/// </summary>
public struct U2DecimalFloat : INullable
{
    /// <summary>
    /// Bit-field parts for ECF_ID_PACK: the two category values select between NMP_FNC_ID (2) and
    /// NMP_API_ID (3), and the three shift counts place category, component and product above the
    /// 16-bit function number.
    /// </summary>
    internal static uint ECF_ID_CAT_INTERNAL_API = 2;
    internal static uint ECF_ID_CAT_EXTERNAL_API = 3;
    internal static uint PROD_DB2 = 3;
    internal static uint SQLT_NMP = 84;
    internal static uint ECF_ID_CAT_SHIFT = 16;
    internal static uint ECF_ID_COMP_SHIFT = 19;
    internal static uint ECF_ID_PROD_SHIFT = 27;
    /// <summary>
    /// Type tags passed to U2Trace alongside traced data; in this struct only pdFncData uses one,
    /// PD_TYPE_STRING, and all of them hold the same value.
    /// </summary>
    internal static uint PD_TYPE_BOOL = 0x21;
    internal static uint PD_TYPE_STRING = 0x21;
    internal static uint PD_TYPE_SINT = 0x21;
    internal static uint PD_TYPE_UINT = 0x21;
    internal static uint PD_TYPE_PTR = 0x21;
    internal static uint PD_TYPE_HEXDUMP = 0x21;
    internal static uint PD_TYPE_DECIMAL = 0x21;

    internal static uint PD_TYPE_NMP_CONNECTIONSTRING = 0x21;

    /// <summary>
    /// Equals 34, the digit count of the DecFloat34 context that every public constructor and Parse
    /// overload uses by default.
    /// </summary>
    public static readonly byte MaxPrecision = DecimalContext.DecFloat34.m_digits;
    public static readonly U2DecimalFloat Zero = new U2DecimalFloat(0L);
    /// <summary>
    /// The separator is read from the current thread's culture when the static fields initialize,
    /// giving 9.999…e6144 with 34 significant digits: the largest finite value that DecFloat34
    /// (emax 6144) allows.
    /// </summary>
    public static readonly U2DecimalFloat MaxValue = U2DecimalFloat.Parse("9" + System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator + "999999999999999999999999999999999e6144");
    public static readonly U2DecimalFloat MinValue = U2DecimalFloat.Parse("-9" + System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator + "999999999999999999999999999999999e6144");
    /// <summary>
    /// The special values are built only from indicator flags, so none of them has a cached double
    /// or decimal, and conversions must derive those values from the DecimalNumber.
    /// </summary>
    public static readonly U2DecimalFloat NaN = new U2DecimalFloat(DecimalNumber.Indicators.NaN, DecimalContext.DecFloat34);
    public static readonly U2DecimalFloat sNaN = new U2DecimalFloat(DecimalNumber.Indicators.sNaN, DecimalContext.DecFloat34);
    public static readonly U2DecimalFloat NegativeInfinity = new U2DecimalFloat(DecimalNumber.Indicators.Negative | DecimalNumber.Indicators.Infinity, DecimalContext.DecFloat34);
    public static readonly U2DecimalFloat PositiveInfinity = new U2DecimalFloat(DecimalNumber.Indicators.Infinity, DecimalContext.DecFloat34);
    /// <summary>
    /// Built by the private bool constructor, so IsNull is true and ToString returns "Null"; Parse
    /// also returns this instance for any input that reads "null".
    /// </summary>
    public static readonly U2DecimalFloat Null = new U2DecimalFloat(true);

    /// <summary>
    /// Each flag says whether the matching cache field holds a real value; while a flag is false,
    /// its field holds only a filler value (double.Epsilon or a default decimal).
    /// </summary>
    bool m_isDoubleValSet;
    bool m_isDecimalValSet;
    bool m_isNull;
    double m_doubleVal;
    decimal m_decimalVal;
    string m_stringVal;
    /// <summary>
    /// The authoritative number; the double, decimal and string fields are derived from it or agree
    /// with it.
    /// </summary>
    internal DecimalNumber m_decNumVal;
    internal DecimalContext m_context;

    /// <summary>
    /// Parameterized constructor.
    /// </summary>
    /// <param name="value">double value of DecimalNumber</param>
    public U2DecimalFloat(double value)
    {
        // Each public entry point passes its own fixed number, which NMP_API_ID packs into the
        // trace id, so the same number must appear in the matching pdApiExit call.
        pdApiEntry(1185);

        // NaN and the infinities copy the prebuilt static instances with struct assignment,
        // because the string path below would hand DecimalNumber a string such as "NaN" instead.
        if (double.IsNaN(value))
        {
            //in case of NaN, set flags to NaN
            this = NaN;
        }
        else if (double.IsNegativeInfinity(value))
        {
            //in case of NegativeInfinity, set flags to NegativeInfinity
            this = NegativeInfinity;
        }
        else if (double.IsPositiveInfinity(value))
        {
            //in case of PositiveInfinity, set flags to PositiveInfinity
            this = PositiveInfinity;
        }
        else
        {
            m_stringVal = null;
            m_isNull = false;
            m_isDoubleValSet = true;
            m_doubleVal = value;
            m_isDecimalValSet = false;
            m_decimalVal = new decimal();
            m_context = DecimalContext.DecFloat34;
            // The "R" round-trip format gives a string that parses back to the same double, so the
            // decimal digits reflect the stored binary value; the input double is kept as the
            // double cache.
            m_decNumVal = new DecimalNumber(value.ToString("R"), m_context);
        }
        pdApiExit(1185);
    }

    /// <summary>
    /// Parameterized constructor.
    /// </summary>
    /// <param name="value">long value of DecimalNumber</param>
    public U2DecimalFloat(long value)
    {
        pdApiEntry(1186);
        m_stringVal = null;
        m_isNull = false;
        m_isDoubleValSet = true;
        // Both caches are seeded here: decimal holds any long exactly, but double rounds longs
        // above 2^53 in magnitude, e.g. 9007199254740993 is cached as 9007199254740992.
        m_doubleVal = value;
        m_isDecimalValSet = true;
        m_decimalVal = value;
        m_context = DecimalContext.DecFloat34;
        // Built directly from the integer rather than from text, unlike the double and decimal
        // constructors.
        m_decNumVal = new DecimalNumber(value, 0);
        pdApiExit(1186);
    }

    /// <summary>
    /// Parameterized constructor.
    /// </summary>
    /// <param name="value">decimal value of DecimalNumber</param>
    public U2DecimalFloat(decimal value)
    {
        pdApiEntry(1187);
        m_stringVal = null;
        m_isNull = false;
        m_isDoubleValSet = false;
        // Only the decimal cache is valid; the explicit double operator ignores m_doubleVal
        // because m_isDoubleValSet is false.
        m_doubleVal = double.Epsilon;
        m_isDecimalValSet = true;
        m_decimalVal = value;
        m_context = DecimalContext.DecFloat34;
        m_decNumVal = new DecimalNumber(value.ToString(), m_context);
        pdApiExit(1187);
    }

    /// <summary>
    /// Private parameterized constructor.
    /// </summary>
    /// <param name="flags">flags of type “DecimalNumber.Indicators”</param>
    /// <param name="context">context</param>
    private U2DecimalFloat(DecimalNumber.Indicators flags, DecimalContext context)
    {
        pdApiEntry(1188);
        m_stringVal = null;
        m_isNull = false;
        m_isDoubleValSet = false;
        m_doubleVal = double.Epsilon;
        m_isDecimalValSet = false;
        m_decimalVal = new decimal();
        m_context = context;
        // Used for NaN, sNaN and the infinities; the context sets the format limits stored with
        // the number.
        m_decNumVal = new DecimalNumber(flags, m_context);
        pdApiExit(1188);
    }

    /// <summary>
    /// Internal parameterized constructor.
    /// </summary>
    /// <param name="value">value of type “DecimalNumber”</param>
    /// <param name="context">context</param>
    internal U2DecimalFloat(DecimalNumber value, DecimalContext context)
    {
        pdApiEntry(1189);
        m_stringVal = null;
        m_isNull = false;
        m_isDoubleValSet = false;
        m_doubleVal = double.Epsilon;
        m_isDecimalValSet = false;
        m_decimalVal = new decimal();
        m_context = context;
        // The given DecimalNumber is stored as it is; no cache is seeded, so every conversion goes
        // through the number or its string.
        m_decNumVal = value;
        pdApiExit(1189);
    }

    /// <summary>
    /// Private parameterized constructor.
    /// </summary>
    /// <param name="isNull">“true” if Decimalfloat is “Null”</param>
    private U2DecimalFloat(bool isNull)
    {
        pdApiEntry(1190);
        // Presetting the string cache makes ToString return "Null" without touching m_decNumVal,
        // which holds Zero only to keep the struct complete.
        m_stringVal = "Null";
        m_isNull = isNull;
        m_isDoubleValSet = false;
        m_doubleVal = double.Epsilon;
        m_isDecimalValSet = false;
        m_decimalVal = new decimal();
        m_context = DecimalContext.DecFloat34;
        m_decNumVal = DecimalNumber.Zero;
        pdApiExit(1190);
    }

    /// <summary>
    /// Internal parameterized static method to initialise members.
    /// </summary>
    /// <param name="value">DecimalNumber string.</param>
    /// <param name="context">context</param>
    /// <returns>Returns the parsed U2DecimalFloat</returns>
    internal static U2DecimalFloat Parse(string value, DecimalContext context)
    {
        pdApiEntry(1192);
        U2DecimalFloat returnDF;
        // The test trims and lowercases first, so " NULL " also yields Null; in that case the
        // context argument is not used, and a null string throws NullReferenceException at Trim.
        if (value.Trim().ToLower().Equals("null"))
        {
            returnDF = U2DecimalFloat.Null;
        }
        else
        {
            // Every field of the local struct is assigned one by one because C# requires a struct
            // to be fully assigned before it can be returned.
            returnDF.m_isNull = false;
            returnDF.m_isDoubleValSet = false;
            returnDF.m_doubleVal = double.Epsilon;
            returnDF.m_isDecimalValSet = false;
            returnDF.m_decimalVal = new decimal();
            returnDF.m_context = context;
            returnDF.m_decNumVal = new DecimalNumber(value, context);
            returnDF.m_stringVal = null;
        }
        pdApiExit(1192);
        return returnDF;
    }

    /// <summary>
    /// Static method to initialise members.
    /// </summary>
    /// <param name="value">DecimalNumber string.</param>
    /// <returns>Returns the parsed U2DecimalFloat</returns>
    public static U2DecimalFloat Parse(string value)
    {
        pdApiEntry(1191);
        DecimalContext defaultContext = DecimalContext.DecFloat34;
        U2DecimalFloat value1 = Parse(value, defaultContext);
        pdApiExit(1191);
        return value1;
    }

    /// <summary>
    /// Static method to initialise members.
    /// </summary>
    /// <param name="value">DecimalNumber string</param>
    /// <param name="roundMode">rounding mode</param>
    /// <returns>Returns the parsed U2DecimalFloat</returns>
    public static U2DecimalFloat Parse(string value, U2RoundingMode roundMode)
    {
        pdApiEntry(1193);
        // DecimalContext is a struct, so this local is a copy; changing m_round affects only this
        // parse and leaves the shared DecFloat34 field unchanged.
        DecimalContext context = DecimalContext.DecFloat34;
        // Override the rounding
        context.m_round = roundMode;
        U2DecimalFloat value1 = Parse(value, context);
        pdApiExit(1193);
        return value1;
    }

    /// <summary>
    /// Overridden ToString method.
    /// </summary>
    /// <returns>Decimalnumber string.</returns>
    public override string ToString()
    {
        pdApiEntry(1194);
        if (m_stringVal == null)
        {
            // The string is built on the first call and reused after that; instances from the bool
            // constructor never reach here because their string is preset.
            m_stringVal = m_decNumVal.ToString();
        }
        pdApiExit(1194);
        return m_stringVal;
    }

    /// <summary>
    /// Internal property to retrieve DecimalNumber byte array value
    /// </summary>
    /// <value>DecimalNumber byte array.</value>
    internal byte[] RawValue
    {
        get
        {
            pdApiEntry(1201);
            byte[] retVal;
            if (IsNull)
            {
                retVal = null;
            }
            else
            {
                // The densely packed bytes are computed on demand, using this instance's context,
                // and kept in m_densePack so later reads reuse them.
                if (m_decNumVal.m_densePack == null)
                    m_decNumVal.GetDenselyPackedValue(m_context);
                retVal = m_decNumVal.m_densePack;
            }
            pdApiExit(1201);
            return retVal;
        }
    }

    /// <summary>
    /// Public property to retrieve whether value represents a Null
    /// </summary>
    public bool IsNull
    {
        get
        {
            pdApiEntry(1199);
            pdApiExit(1199);
            return m_isNull;
        }
    }

    /// <summary>
    /// Public property to retrieve precision i.e. the total number of digits for DecimalNumber.
    /// </summary>
    public byte Precision
    {
        get
        {
            pdApiEntry(1200);
            if (m_isNull)
                throw new U2NullValueException();
            // NaN, sNaN and the infinities are flagged as special and have no digit count, so
            // Precision (like Scale below) refuses them instead of returning a number.
            if (m_decNumVal.IsSpecial)
                throw new System.InvalidOperationException();
            byte retVal = m_decNumVal.Precision;
            pdApiExit(1200);
            return retVal;
        }
    }

    /// <summary>
    /// Public property to retrieve scale.
    /// </summary>
    public short Scale
    {
        get
        {
            pdApiEntry(1202);
            if (m_isNull)
                throw new U2NullValueException();
            if (m_decNumVal.IsSpecial)
                throw new System.InvalidOperationException();
            short retVal = m_decNumVal.Scale;
            pdApiExit(1202);
            return retVal;
        }
    }

    /// <summary>
    /// Public property to retrieve decimal Value.
    /// </summary>
    public decimal Value
    {
        get
        {
            pdApiEntry(1203);
            if (m_isNull)
                throw new U2NullValueException();
            // Delegates to the explicit decimal operator, which returns the cached decimal when
            // one exists or else parses ToString() and may throw for special or out-of-range
            // values.
            decimal retVal = (decimal)this;
            pdApiExit(1203);
            return retVal;
        }
    }

    /// <summary>
    /// Public property to retrieve decimal Value. This value will only be approximation.
    /// </summary>
    public decimal ValueApproximate
    {
        get
        {
            pdApiEntry(1204);
            decimal retVal;
            if (m_isNull || m_decNumVal.IsSpecial)
                retVal = Value; // Will throw an appropriate exception        
            // Precision minus Scale is used as the count of digits before the point: above 28,
            // Value is read and decides the outcome; below -27, the value is too small for decimal
            // and becomes 0; otherwise the digits are truncated to fit.
            if ((m_decNumVal.Precision - m_decNumVal.Scale) > 28)
                retVal = Value; // Will throw an appropriate exception
            else if ((m_decNumVal.Precision - m_decNumVal.Scale) < (-27))
                retVal = 0; // Underflow. Need not go further as decimal is floatable to zero
            else // Between 28 and -27
            {
                string decStr;
                // Decimal holds at most 29 significant digits, and at most 28 when the leading
                // digits exceed those of Decimal.MaxValue.
                int maxPrec = 29; // By default, Takes 29 digits.
                int numSignLen;
                if (m_decNumVal.IsNegative)
                {
                    // The sign's length is kept apart so that the digit count and the substring
                    // length below leave the sign out.
                    numSignLen = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NegativeSign.Length;
                    decStr = Decimal.MinValue.ToString(); // -79228162514264337593543950335
                }
                else
                {
                    numSignLen = 0;
                    decStr = Decimal.MaxValue.ToString(); // 79228162514264337593543950335
                }

                // The separator is searched for in the current culture's form, so the removal
                // below only works when ToDecimalString writes that same separator.
                string radixPoint = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                int radixPointLen = 0;
                // intDupVal is the digit string with the separator removed; it is only used for
                // the length and compare test, while intValStr keeps the separator for parsing.
                string intValStr = m_decNumVal.ToDecimalString();
                string intDupVal = intValStr;
                int deciPoint = intValStr.IndexOf(radixPoint);

                // Remove '.' if exists
                if (deciPoint > 0)
                {
                    radixPointLen = radixPoint.Length;
                    intDupVal = intValStr.Remove(deciPoint, radixPointLen);
                }

                // String comparison against Decimal.MaxValue (or MinValue) text: when the leading
                // digits are larger, one digit fewer is kept. Example:
                // "1.23456789012345678901234567890123" gives "1234…" against "7922…", so maxPrec
                // stays 29, and the 34 digits are cut to the first 30 characters,
                // "1.2345678901234567890123456789".
                if (intDupVal.Length >= decStr.Length)
                {
                    if (intDupVal.CompareTo(decStr) > 0)
                        maxPrec = 28;
                }

                // truncate the string to fit into decimal.
                if ((intValStr.Length - (numSignLen + radixPointLen)) > maxPrec)
                    intValStr = intValStr.Substring(0, (maxPrec + numSignLen + radixPointLen));
                // The string was cut, not rounded, so the result is truncated toward zero at the
                // last kept digit and can differ from Value in the final place.
                retVal = Decimal.Parse(intValStr);
            }
            pdApiExit(1204);
            return retVal;
        }
    }

    /// <summary>
    /// implicitly converts double to U2DecimalFloat.
    /// </summary>
    /// <param name="source">double value</param>
    /// <returns>U2DecimalFloat</returns>
    public static implicit operator U2DecimalFloat(double source)
    {
        pdApiEntry(1195);
        U2DecimalFloat retVal = new U2DecimalFloat(source);
        pdApiExit(1195);
        return retVal;
    }

    /// <summary>
    /// explicitly converts U2DecimalFloat to double
    /// </summary>
    /// <param name="source">U2DecimalFloat</param>
    /// <returns>double value</returns>
    public static explicit operator double(U2DecimalFloat source)
    {
        pdApiEntry(1196);
        if (source.m_isNull)
            throw new U2NullValueException();
        double retVal;
        // A cached double is returned as it is; for values from the long constructor it is the
        // already-rounded double.
        if (source.m_isDoubleValSet)
            retVal = source.m_doubleVal;
        else
        {
            // NaN is mapped directly; other values are parsed from ToString() and cached, but the
            // cache is written to the parameter copy.
            if (source.m_decNumVal.IsNan)
                source.m_doubleVal = Double.NaN;
            else
                source.m_doubleVal = System.Double.Parse(source.ToString());// Need to go to string
            source.m_isDoubleValSet = true;
            retVal = source.m_doubleVal;
        }
        pdApiExit(1196);
        return retVal;
    }

    /// <summary>
    /// implicitly converts decimal to U2DecimalFloat.
    /// </summary>
    /// <param name="source">decimal value</param>
    /// <returns>U2DecimalFloat</returns>
    public static implicit operator U2DecimalFloat(decimal source)
    {
        pdApiEntry(1197);
        U2DecimalFloat retVal = new U2DecimalFloat(source);
        pdApiExit(1197);
        return retVal;
    }

    /// <summary>
    /// explicitly converts U2DecimalFloat to decimal
    /// </summary>
    /// <param name="source">U2DecimalFloat</param>
    /// <returns>decimal value</returns>
    public static explicit operator decimal(U2DecimalFloat source)
    {
        pdApiEntry(1198);
        if (source.m_isNull)
            throw new U2NullValueException();
        decimal retVal;
        // The fallback parse accepts a sign, a decimal point and an exponent such as "1.5E+3",
        // uses the current culture, and throws OverflowException when the value lies outside
        // decimal's range.
        if (source.m_isDecimalValSet)
            retVal = source.m_decimalVal;
        else
        {
            // Need to go to string
            source.m_decimalVal = System.Decimal.Parse(source.ToString(), System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowExponent);
            source.m_isDecimalValSet = true;
            retVal = source.m_decimalVal;
        }
        pdApiExit(1198);
        return retVal;
    }

    /// <summary>
    /// Packs the fields with OR at fixed bit offsets: func in bits 0–15, cat from bit 16, comp from
    /// bit 19, prod from bit 27. Example: NMP_API_ID(1185) = 1185 | 3&lt;&lt;16 | 84&lt;&lt;19 |
    /// 3&lt;&lt;27 = 1185 + 196608 + 44040192 + 402653184 = 446891169; a func of 65536 or more
    /// would overlap the category bits.
    /// </summary>
    internal static uint ECF_ID_PACK(uint prod, uint comp, uint cat, uint func)
    {
        return (func
                     | (cat << (int)ECF_ID_CAT_SHIFT)
                     | (comp << (int)ECF_ID_COMP_SHIFT)
                     | (prod << (int)ECF_ID_PROD_SHIFT));
    }
    /// <summary>
    /// External-API id (category 3), used by every pdApi* helper and by pdFncStackTrace.
    /// </summary>
    internal static uint NMP_API_ID(uint fnc)
    {
        return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_EXTERNAL_API, fnc);
    }
    /// <summary>
    /// Internal-function id (category 2), used by the pdFnc* helpers.
    /// </summary>
    internal static uint NMP_FNC_ID(uint fnc)
    {
        return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_INTERNAL_API, fnc);
    }

    /// <summary>
    /// The numbered Entry, Exit and Data variants forward that many type, size and data triples to
    /// the matching U2Trace overload, unchanged, after turning fnc into a packed id.
    /// </summary>
    internal static void pdApiEntry(uint fnc)
    {
        U2Trace.PDEntry(NMP_API_ID(fnc));
    }
    internal static void pdApiEntry1(uint fnc, uint t1, int s1, object d1)
    {
        U2Trace.PDEntry1(NMP_API_ID(fnc), t1, s1, d1);
    }

    internal static void pdApiEntry2(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2)
    {
        U2Trace.PDEntry2(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2);
    }

    internal static void pdApiEntry3(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3)
    {
        U2Trace.PDEntry3(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3);
    }

    internal static void pdApiEntry4(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4)
    {
        U2Trace.PDEntry4(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
    }

    internal static void pdApiEntry5(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4, uint t5, int s5, object d5)
    {
        U2Trace.PDEntry5(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5);
    }

    internal static void pdApiEntry7(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4, uint t5, int s5, object d5, uint t6, int s6, object d6,
                                 uint t7, int s7, object d7)
    {
        U2Trace.PDEntry7(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5, t6, s6, d6, t7, s7, d7);
    }

    internal static void pdApiExit(uint fnc)
    {
        // The thread id passed to U2Trace is always 0 in these exit helpers; plain pdApiExit and
        // pdFncExit also report a return code of 0.
        ulong tid = 0;
        U2Trace.PDExit(NMP_API_ID(fnc), 0, tid);
    }

    internal static void pdApiExitRC(uint fnc, int rc)
    {
        ulong tid = 0;
        U2Trace.PDExit(NMP_API_ID(fnc), rc, tid);
    }

    internal static void pdApiExit1(uint fnc, int rc, uint t1, int s1, object d1)
    {
        ulong tid = 0;
        U2Trace.PDExit1(NMP_API_ID(fnc), rc, tid, t1, s1, d1);
    }

    internal static void pdApiExit2(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2)
    {
        ulong tid = 0;
        U2Trace.PDExit2(NMP_API_ID(fnc), rc, tid, t1, s1, d1, t2, s2, d2);
    }

    internal static void pdApiExit3(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3)
    {
        ulong tid = 0;
        U2Trace.PDExit3(NMP_API_ID(fnc), rc, tid, t1, s1, d1, t2, s2, d2, t3, s3, d3);
    }

    internal static void pdApiData1(uint fnc, uint probe, uint t1, int s1, object d1)
    {
        U2Trace.PDData1(NMP_API_ID(fnc), probe, t1, s1, d1);
    }

    internal static void pdApiData2(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2)
    {
        U2Trace.PDData2(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2);
    }

    internal static void pdApiData3(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3)
    {
        U2Trace.PDData3(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3);
    }

    internal static void pdApiData4(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4)
    {
        U2Trace.PDData4(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
    }


    internal static void pdFncEntry(uint fnc)
    {
        U2Trace.PDEntry(NMP_FNC_ID(fnc));
    }
    internal static void pdFncEntry1(uint fnc, uint t1, int s1, object oData1)
    {
        U2Trace.PDEntry1(NMP_FNC_ID(fnc), t1, s1, oData1);
    }

    internal static void pdFncEntry2(uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2)
    {
        U2Trace.PDEntry2(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2);
    }

    internal static void pdFncEntry3(uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2, uint t3, int s3, object oData3)
    {
        U2Trace.PDEntry3(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3);
    }

    internal static void pdFncEntry4(uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2, uint t3, int s3, object oData3, uint t4, int s4, object oData4)
    {
        U2Trace.PDEntry4(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4);
    }

    internal static void pdFncEntry5(uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2, uint t3, int s3, object oData3, uint t4, int s4, object oData4, uint t5, int s5, object oData5)
    {
        U2Trace.PDEntry5(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4, t5, s5, oData5);
    }




    internal static void pdFncExit(uint fnc)
    {
        ulong tid = 0;
        U2Trace.PDExit(NMP_FNC_ID(fnc), 0, tid);
    }

    internal static void pdFncExitRC(uint fnc, int rc)
    {
        ulong tid = 0;
        U2Trace.PDExit(NMP_FNC_ID(fnc), rc, tid);
    }

    internal static void pdFncExit1(uint fnc, int rc, uint t1, int s1, object d1)
    {
        ulong tid = 0;
        U2Trace.PDExit1(NMP_FNC_ID(fnc), rc, tid, t1, s1, d1);
    }

    internal static void pdFncExit2(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2)
    {
        ulong tid = 0;
        U2Trace.PDExit2(NMP_FNC_ID(fnc), rc, tid, t1, s1, d1, t2, s2, d2);
    }

    /// <summary>
    /// Records only that a probe point was reached, by logging a fixed string tagged PD_TYPE_STRING
    /// with size 0.
    /// </summary>
    internal static void pdFncData(uint fnc, uint probe)
    {
        U2Trace.PDData1(NMP_FNC_ID(fnc), probe, PD_TYPE_STRING, 0, "PROBE ONLY");
    }

    internal static void pdFncData1(uint fnc, uint probe, uint t1, int s1, object d1)
    {

        U2Trace.PDData1(NMP_FNC_ID(fnc), probe, t1, s1, d1);
    }

    internal static void pdFncData2(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2)
    {
        U2Trace.PDData2(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2);
    }

    internal static void pdFncData3(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3)
    {
        U2Trace.PDData3(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3);
    }

    internal static void pdFncData4(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4)
    {
        U2Trace.PDData4(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
    }

    internal static void pdFncData5(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4, uint t5, int s5, object d5)
    {
        U2Trace.PDData5(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5);
    }

    internal static void pdFncStackTrace(uint fnc, uint probe)
    {
        U2Trace.PDStackTrace(NMP_API_ID(fnc), probe);
    }

    internal static void pdTraceCodePath(uint nbit)
    {
    }



}// end of U2DecimalFloat

/// <summary>
/// Holds the limits of one decimal format (digit count, exponent range and rounding mode);
/// instances are copied by value, so changing a copy leaves the static contexts unchanged.
/// </summary>
internal struct DecimalContext
{

    internal byte m_digits;
    internal int m_emax;
    internal int m_emin;
    internal U2RoundingMode m_round;

    /// <summary>
    /// A length of 8 selects the IEEE 754 decimal64 limits (16 digits, emax 384); 16 and any other
    /// value select decimal128 (34 digits, emax 6144). In both cases emin equals 1 - emax.
    /// </summary>
    internal DecimalContext(byte length)
    {
        switch (length)
        {
            case 8: //DecFloat16 

                m_digits = 16;
                m_emax = 384;
                m_emin = -383;
                break;
            case 16: //DecFloat34 
            default:
                m_digits = 34;
                m_emax = 6144;
                m_emin = -6143;
                break;
        }//end of switch

        // Both contexts default to round-half-even; Parse with a rounding mode overrides this on
        // its own copy.
        m_round = U2RoundingMode.HalfEven;

    }// end of DecimalContext

    /// <summary>
    /// Static readonly fields initialize in text order, so DecFloat16 is built before DecFloat34.
    /// </summary>
    public static readonly DecimalContext DecFloat16 = new DecimalContext(8);
    public static readonly DecimalContext DecFloat34 = new DecimalContext(16);

}//end of DecimalContext
