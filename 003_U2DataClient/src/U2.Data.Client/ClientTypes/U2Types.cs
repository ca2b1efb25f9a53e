using System;
using System.Globalization;
using U2.Data;
using U2.Data.Client;

/*
===============================================================
** Struct
**      U2Int16
**
** Purpose:
**      Provides a semantic wrapper around the native 2-byte signed 
**      integer type (Int16).  
**
** Notes:
**      U2Int16 is an immutable type.  It cannot be modified 
**      after creation and its class invariant can therefore be 
**      verified by the constructor and factory methods.
**
===============================================================
*/

namespace U2.Data.ClientTypes {
	/// <summary>
	/// Represents a 16-bit signed integer to be stored in or retrieved from a U2 database.
	/// </summary>
	public struct U2Int16: INullable {

	/// <summary>
	/// Represents null. This field is read-only.
	/// </summary>
		public static readonly U2Int16
				Null = new U2Int16();

	/// <summary>
	/// Represents zero. This field is read-only.
	/// </summary>
		public static readonly U2Int16
				Zero = new U2Int16(0);

	/// <summary>
	/// Represents the maximum value that can exist in an instance of U2Int16. This field is read-only.
	/// </summary>
		public static readonly U2Int16
				MaxValue = new U2Int16(32767);

	/// <summary>
	/// Represents the minimum value that can exist in an instance of U2Int16. This field is read-only.
	/// </summary>
		public static readonly U2Int16
				MinValue = new U2Int16(-32768);

		private short		m_value;
		/// <summary>
		/// The flag is stored as "not null" so that the all-zero default, default(U2Int16) or new
		/// U2Int16(), is Null.
		/// </summary>
		private bool		m_notNull;

	/// <summary>
	/// Converts to a U2Int16.
	/// </summary>
		public static U2Int16 Parse(string szInt16)
		{
			// A null argument throws. The text "Null", as written by ToString, is recognised only
			// after Int16.Parse has failed, and only with that exact case. Other format errors
			// become U2FormatException. Out-of-range text such as "40000" is passed on through
			// ADP.TraceException instead of being turned into U2FormatException.
			if (null != szInt16) {
				try {
					return new U2Int16(Int16.Parse(szInt16));
				} catch (Exception e) {
					if (szInt16 == "Null")
						return U2Int16.Null;

					if (e is FormatException)
						throw ADP.TraceException(new U2FormatException());
					else
						throw ADP.TraceException(e);
				}
			} else {
				throw ADP.ArgumentNull("szInt16");
			}
		}

		public U2Int16(short value) {
			this.m_value	= value;
			this.m_notNull	= true;
		}

		public short Value {
			get {
				if (!m_notNull)
					throw ADP.TraceException(new U2NullValueException());
				return m_value;
			}
		}
		
		public bool IsNull {
			get {
				return !m_notNull;
			}
		}

		// Explicit conversion from U2Int16 to short.  Note
		// that this is an explicit conversion in C#, but is an
		// implicit conversion in VB due to the semantics of the
		// two languages.
		// Throws U2NullValueException if U2Int16 is Null.
		public static explicit operator short(U2Int16 source)
		{
			return source.Value;
		}

		// Implicit conversion from short to U2Int16
		public static implicit operator U2Int16(short source)
		{
			return new U2Int16(source);
		}

		public override string ToString()
		{
			// The "Null" text matches what Parse accepts, so ToString output parses back under the
			// same culture.
			return IsNull? "Null": m_value.ToString();
		}
	}

	/// <summary>
	/// Represents a 32-bit signed integer to be stored in or retrieved from a U2 database.
	/// </summary>
	public struct U2Int32: INullable {

	/// <summary>
	/// Represents null. This field is read-only.
	/// </summary>
		public static readonly U2Int32
				Null = new U2Int32();

	/// <summary>
	/// Represents zero. This field is read-only.
	/// </summary>
		public static readonly U2Int32
				Zero = new U2Int32(0);

	/// <summary>
	/// Represents the maximum value that can exist in an instance of U2Int32. This field is read-only.
	/// </summary>
		public static readonly U2Int32
				MaxValue = new U2Int32(2147483647);

	/// <summary>
	/// Represents the minimum value that can exist in an instance of U2Int32. This field is read-only.
	/// </summary>
		public static readonly U2Int32
				MinValue = new U2Int32(-2147483648);

		private int			m_value;
		/// <summary>
		/// As in U2Int16, the all-zero default is Null.
		/// </summary>
		private bool		m_notNull;

	/// <summary>
	/// Converts to a U2Int32.
	/// </summary>

		public static U2Int32 Parse(string szInt32)
		{
			// Same rules as U2Int16.Parse, with int.Parse.
			if (null != szInt32) {
				try {
					return new U2Int32(int.Parse(szInt32));
				} catch (Exception e) {
					if (szInt32 == "Null")
						return U2Int32.Null;

					if (e is FormatException)
						throw ADP.TraceException(new U2FormatException());
					else
						throw ADP.TraceException(e);
				}
			} else {
				throw ADP.ArgumentNull("szInt32");
			}
		}

		public U2Int32(int value) {
			this.m_value	= value;
			this.m_notNull	= true;
		}

		public int Value {
			get {
				if (!m_notNull)
					throw ADP.TraceException(new U2NullValueException());
				return m_value;
			}
		}
		
		public bool IsNull {
			get {
				return !m_notNull;
			}
		}

		// Explicit conversion from U2Int32 to int.  Note
		// that this is an explicit conversion in C#, but is an
		// implicit conversion in VB due to the semantics of the
		// two languages.
		// Throws U2NullValueException if U2Int32 is Null.
		public static explicit operator int(U2Int32 source)
		{
			return source.Value;
		}

		// Implicit conversion from int to U2Int32
		public static implicit operator U2Int32(int source)
		{
			return new U2Int32(source);
		}

		public override string ToString()
		{
			return this.IsNull ? "Null" : this.Value.ToString();
		}

	}

	/// <summary>
	/// Represents a 64-bit signed integer to be stored in or retrieved from a U2 database.
	/// </summary>
	public struct U2Int64: INullable {

	/// <summary>
	/// Represents null. This field is read-only.
	/// </summary>
		public static readonly U2Int64
				Null = new U2Int64();
	
	/// <summary>
	/// Represents zero. This field is read-only.
	/// </summary>
		public static readonly U2Int64
				Zero = new U2Int64(0);

	/// <summary>
	/// Represents the maximum value that can exist in an instance of U2Int64. This field is read-only.
	/// </summary>
		public static readonly U2Int64
				MaxValue = new U2Int64(9223372036854775807);

	/// <summary>
	/// Represents the minimum value that can exist in an instance of U2Int64. This field is read-only.
	/// </summary>
		public static readonly U2Int64
				MinValue = new U2Int64(-9223372036854775808);

		private long 		m_value;
		private bool		m_notNull;

	/// <summary>
	/// Converts to a U2Int64.
	/// </summary>

		public static U2Int64 Parse(string szInt64)
		{
			// Same rules as U2Int16.Parse, with long.Parse.
			if (null != szInt64) {
				try {
					return new U2Int64(long.Parse(szInt64));
				} catch (Exception e) {
					if (szInt64 == "Null")
						return U2Int64.Null;

					if (e is FormatException)
						throw ADP.TraceException(new U2FormatException());
					else
						throw ADP.TraceException(e);
				}
			} else {
				throw ADP.ArgumentNull( "szInt64" );
			}
		}

		public U2Int64(long value) {
			this.m_value = value;
			this.m_notNull = true;
		}

		public long Value {
			get {
				if (!m_notNull)
					throw ADP.TraceException(new U2NullValueException());
				return m_value;
			}
		}
		
		public bool IsNull {
			get {
				return !m_notNull;
			}
		}

		// Explicit conversion from U2Int64 to Int64.  Note
		// that this is an explicit conversion in C#, but is an
		// implicit conversion in VB due to the semantics of the
		// two languages.
		// Throws U2NullValueException if U2Int64 is Null.
		public static explicit operator long(U2Int64 source)
		{
			return source.Value;
		}

		// Implicit conversion from Int64 to U2Int64
		public static implicit operator U2Int64(long source)
		{
			return new U2Int64(source);
		}

		public override string ToString()
		{
			return IsNull? "Null": m_value.ToString();
		}
	}
	
	/// <summary>
	/// Represents a 32-bit floating point number to be stored in or retrieved from a U2 database.
	/// </summary>
	public struct U2Real: INullable {
		/// <summary>
		/// Represents null. This field is read-only.
		/// </summary>
		public static readonly U2Real
				Null = new U2Real();

		/// <summary>
		/// Represents zero. This field is read-only.
		/// </summary>
		public static readonly U2Real
				Zero = new U2Real(0);


		/// <summary>
		/// Represents the maximum value that can exist in an instance of U2Real. This field is read-only.
		/// </summary>
		public static readonly U2Real
				MaxValue = new U2Real((float)3.4028235E+38);



		/// <summary>
		/// Represents the minimum value that can exist in an instance of U2Real. This field is read-only.
		/// </summary>
		public static readonly U2Real
				MinValue = new U2Real((float)-3.4028235E+38);

		private float		m_value;
		private bool		m_notNull;
		
		/// <summary>
		/// Converts to a U2Real from the passed-in string.
		/// </summary>
		/// <param name="szReal">A string containing a number.</param>
		/// <returns>U2Real</returns>
		public static U2Real Parse(string szReal)
		{
			// Same rules as U2Int16.Parse; the parsed value must also pass the constructor's
			// infinity and NaN check.
			if (null != szReal) {
				try {
					return new U2Real(float.Parse(szReal));
				} catch (Exception e) {
					if (szReal == "Null")
						return U2Real.Null;

					if (e is FormatException)
						throw ADP.TraceException(new U2FormatException());
					throw ADP.TraceException(e);
				}
			} else {
				throw ADP.ArgumentNull( "szReal" );
			}
		}

		// infinities and NaN are rejected
		public U2Real(float value) {
			if (float.IsInfinity( value ) || float.IsNaN( value ))
				throw ADP.Overflow();
			m_value = value;
			m_notNull = true;
		}

		public float Value {
			get {
				if (!m_notNull)
					throw ADP.TraceException(new U2NullValueException());
				return m_value;
			}
		}
		
		public bool IsNull {
			get {
				return !m_notNull;
			}
		}

		// Explicit conversion from U2Real to float.  Note
		// that this is an explicit conversion in C#, but is an
		// implicit conversion in VB due to the semantics of the
		// two languages.
		// Throws U2NullValueException if U2Real is Null.
		public static explicit operator float(U2Real source)
		{
			return source.Value;
		}

		// Implicit conversion from float to U2Real
		public static implicit operator U2Real(float source)
		{
			// This conversion can throw, because the constructor refuses infinity and NaN.
			return new U2Real(source);
		}

		public override string ToString() {
			return (IsNull)? "Null": m_value.ToString();
		}
	}

	/// <summary>
	/// Represents a 64-bit floating point number to be stored in or retrieved from a U2 database.
	/// </summary>
	public struct U2Double: INullable {
	/// <summary>
	/// Represents null. This field is read-only.
	/// </summary>
		public static readonly U2Double 
				Null = new U2Double();

	/// <summary>
	/// Represents zero. This field is read-only.
	/// </summary>
		public static readonly U2Double 
				Zero = new U2Double(0.0);
	
	/// <summary>
	/// Represents the maximum value that can exist in an instance of U2Double. This field is read-only.
	/// </summary>
		public static readonly U2Double 
				MaxValue = new U2Double(1.7976931348623157E+308d);
	
	/// <summary>
	/// Represents the minimum value that can exist in an instance of U2Double. This field is read-only.
	/// </summary>
		public static readonly U2Double 
				MinValue = new U2Double(-1.7976931348623157E+308d);


		private double		m_value;
		private bool		m_notNull;
		

		/// <summary>
		/// Converts to a U2Double.
		/// </summary>
		/// <returns>U2Double</returns>
		
		public static U2Double Parse(string szDouble)
		{
			// Same rules as U2Int16.Parse; the parsed value must also pass the constructor's
			// infinity and NaN check.
			if (null != szDouble) {
				try {
					return new U2Double(double.Parse(szDouble));
				} catch (Exception e) {
					if (szDouble == "Null")
						return U2Double.Null;

					if (e is FormatException)
						throw ADP.TraceException(new U2FormatException());
					else
						throw ADP.TraceException(e);
				}
			} else {
				throw ADP.ArgumentNull( "szDouble" );
			}
		}


		// NaN and infinities are rejected
		public U2Double(double value) {
			if (double.IsNaN( value ) || double.IsInfinity( value ))
				throw ADP.Overflow();
			this.m_value = value;
			this.m_notNull = true;
		}

		public double Value {
			get {
				if (!m_notNull)
					throw ADP.TraceException(new U2NullValueException());
				return m_value;
			}
		}
		
		public bool IsNull {
			get {
				return !m_notNull;
			}
		}

		// Explicit conversion from U2Double to double.  Note
		// that this is an explicit conversion in C#, but is an
		// implicit conversion in VB due to the semantics of the
		// two languages.
		// Throws U2NullValueException if U2Double is Null.
		public static explicit operator double(U2Double source)
		{
			return source.Value;
		}

		// Implicit conversion from double to U2Double
		public static implicit operator U2Double(double source)
		{
			// This conversion can throw, because the constructor refuses infinity and NaN.
			return new U2Double(source);
		}

		public override string ToString()
		{
			return IsNull? "Null": m_value.ToString();
		}
	}
    
	/// <summary>
	/// Represents a scaled decimal of up to 31 digits to be stored in or retrieved from a U2 database.
	/// </summary>
	public struct U2Decimal: INullable {
		/// <summary>
		/// Represents null. This field is read-only.
		/// </summary>
		public static readonly U2Decimal
				Null = new U2Decimal();

		/// <summary>
		/// Represents the max precision. This field is read-only.
		/// </summary>
		public static readonly int MaxPrecision = (29 + 2);

		/// <summary>
		/// Represents the max scale. This field is read-only.
		/// </summary>
		public static readonly int MaxScale = (29 + 2);

		/// <summary>
		/// Represents the maximum value that can exist in an instance of U2Decimal. This field is read-only.
		/// </summary>
		public static readonly U2Decimal
				MaxValue = U2Decimal.Parse("9999999999999999999999999999999");

		/// <summary>
		/// Represents the minimum value that can exist in an instance of U2Decimal. This field is read-only.
		/// </summary>
		public static readonly U2Decimal
				MinValue = U2Decimal.Parse("-9999999999999999999999999999999");

		internal static uint		ECF_ID_CAT_INTERNAL_API = 2;
		internal static uint		ECF_ID_CAT_EXTERNAL_API = 3;
		internal static uint 		PROD_DB2 = 3;
		internal static uint 		SQLT_NMP = 84;
		internal static uint 		ECF_ID_CAT_SHIFT = 16;
		internal static uint 		ECF_ID_COMP_SHIFT = 19;
		internal static uint 		ECF_ID_PROD_SHIFT = 27;
		internal static uint 		PD_TYPE_BOOL = 33;
		internal static uint 		PD_TYPE_STRING = 33;
		internal static uint 		PD_TYPE_SINT = 33;
		internal static uint 		PD_TYPE_UINT = 33;
		internal static uint 		PD_TYPE_PTR = 33;
		internal static uint 		PD_TYPE_HEXDUMP = 33;
		internal static uint 		PD_TYPE_DECIMAL = 33;
		internal static uint 		PD_TYPE_NMP_CONNECTIONSTRING = 33;

		private decimal		 		m_decimalvalue;
		private String		 		m_stringvalue;
		/// <summary>
		/// As in the other types, the all-zero default is Null, with an empty precision and scale.
		/// </summary>
		private bool		 		m_notNull;

		private bool		 		m_hasdecimal; // true once m_decimalvalue holds the parsed value
		private int			 		m_precision;
		private int			 		m_scale;

		/// <summary>
		/// Converts to a U2Decimal.
		/// </summary>

		public static U2Decimal Parse(string szDecimal)
		{
			// The string constructor raises its own format and overflow errors; the text "Null"
			// still maps to Null.
			if (null != szDecimal) {
				try {
					return new U2Decimal(szDecimal);
				} catch (Exception e) {
					if (szDecimal == "Null")
						return U2Decimal.Null;

					if (e is FormatException)
						throw ADP.TraceException(new U2FormatException());
					else
						throw ADP.TraceException(e);
				}
			} else {
				throw ADP.ArgumentNull( "szDecimal" );
			}
		}
		
		/// <summary>
		/// Precision and scale are read back from value.ToString(), which keeps the decimal's own
		/// trailing zeros and uses the current culture. For example, 12.345m gives "12.345" with
		/// precision 5 and scale 3, 1.50m gives scale 2, and -0.5m gives precision 1 and scale 1.
		/// </summary>
		public U2Decimal(decimal value) {
			pdApiEntry1(1243, PD_TYPE_STRING, 0, value.ToString( ));

			int firstDigitBeforeDecimal;
			int indexDigitBeforeDecimal = -1;
			this.m_stringvalue     = value.ToString();
			this.m_decimalvalue    = value;
			this.m_hasdecimal      = true;
			this.m_notNull         = true;
			m_precision            = m_stringvalue.Length;      // precision is roughly length... let's start at that
			if (value < Decimal.Zero) m_precision--;     // there is one less numeric digit if it's negative
			firstDigitBeforeDecimal = m_stringvalue.Length - 1;
			// The scan stops before index 0, so a leading '-' is never taken for the separator.
			// Any non-digit counts as the separator, whatever character the culture uses.
			while (firstDigitBeforeDecimal > 0) {
				if (!Char.IsDigit((m_stringvalue)[firstDigitBeforeDecimal] ) ) {
					m_precision--;
					indexDigitBeforeDecimal = firstDigitBeforeDecimal - 1;	// the character before the separator
					break;
				}
				firstDigitBeforeDecimal--;
			}
			// The scan reaches index 0 only when there is no separator, that is, for an integer.
			if (firstDigitBeforeDecimal != 0) {
				this.m_scale = (m_stringvalue.Length - firstDigitBeforeDecimal) - 1;
				if (m_precision - m_scale == 1) {
					pdApiData1(1243, 10, PD_TYPE_SINT, 0, indexDigitBeforeDecimal);
					if (indexDigitBeforeDecimal == -1)
						ADP.TraceException(new Exception( "indexDigitBeforeDecimal == -1") );
					else
						if ((m_stringvalue )[indexDigitBeforeDecimal] == '0') m_precision--; // a leading "0." does not count as a digit
				}
			} else {
				this.m_scale = 0;
			}
			pdApiExit3(1243, 0, PD_TYPE_STRING, 0, this.m_stringvalue, PD_TYPE_SINT, 0, this.m_precision, PD_TYPE_SINT, 0, this.m_scale);
		}
		
		/// <summary>
		/// Parses decimal text into a canonical string without building a decimal. Leading zeros
		/// and an explicit '+' are dropped, and a bare leading separator gets a '0' in front of it.
		/// The separator is always stored as the current culture's one. Precision counts the
		/// digits, leaving out a lone '0' before the separator, and scale counts the digits after
		/// it. For example, "-012.340" gives "-12.340" with precision 5 and scale 3, and ".5" gives
		/// "0.5" with precision 1 and scale 1.
		/// </summary>
		internal U2Decimal(String decValue) {
			pdApiEntry1(1244, PD_TYPE_STRING, 0, decValue == null ? "is null" : decValue);
			// These are assigned before the try because the finally block reads them, and they
			// must hold a value even when parsing throws.
			this.m_stringvalue 	= "";
			this.m_precision	= 0;
			this.m_scale		= 0;

            try {
				if ( null == decValue )
				    throw ADP.ArgumentNull("decValue");

				int ecx = 0;
        		int edi = 0;
        		int ebx = decValue.Length;
        		int zeroCount = 0;

				// The buffer has one slot more than the input, for the '0' added in front of a
				// leading separator: ".5" (2 chars) becomes "0.5" (3), and "-.5" becomes "-0.5".
				char[] tCharBuffer = new char[ ebx + 1 ];

        		// Only the first character of the culture's separator is compared, and '.' is
        		// accepted as well in every culture.
        		char decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];

				if (ebx == 0)
					throw ADP.TraceException( new U2FormatException());

				if (decValue[0] == '-') {
					ecx++;
					tCharBuffer[edi++] = '-';
					// Precision starts at -1 because it is later taken from the buffer length,
					// which includes this sign.
					this.m_precision = -1;
				} else if (decValue[0] == '+') {
					this.m_precision = 0;
					ecx++;
				} else {
					this.m_precision = 0;
				}

				// skip leading zeros
				while (ecx < ebx && decValue[ecx] == '0') 
            		ecx++;
				
				// Input that is all zeros, or has nothing after the sign, ends up as "0" with
				// precision 1 and scale 0, so "-0" loses its sign here.
				if (ecx != ebx) {
					if (Char.IsDigit(decValue[ecx])) {
						while (ecx < ebx && Char.IsDigit(decValue[ecx])) 
				    		tCharBuffer[edi++] = decValue[ecx++];

						if (ecx != ebx) {
							if (decValue[ecx] == decimalSeparator || decValue[ecx] == '.')  
								ecx++;
						    else
						        throw ADP.TraceException(new U2FormatException());
						}
				    } else {
				        if (decValue[ecx] == decimalSeparator || decValue[ecx] == '.') {
				            tCharBuffer[edi++] = '0';
							// The inserted '0' sits in the buffer but is not a significant digit,
							// so it is taken off the later length-based count.
							this.m_precision--;
							ecx++;
				        }
				        else
				            throw ADP.TraceException(new U2FormatException());
					}
					if (ecx != ebx) {
		                int destZeroPos = edi;
						tCharBuffer[edi++] = decimalSeparator;
						// The separator is likewise taken off the count.
						this.m_precision--;
						while (ecx < ebx && Char.IsDigit(decValue[ecx])) {
				    		tCharBuffer[edi++] = decValue[ecx++];
							if (tCharBuffer[edi - 1] == '0')
								zeroCount++;
						}
				    	if (ecx == ebx) {
							// edi is stepped back to the last digit so that edi - destZeroPos is
							// the number of fraction digits, then stepped forward again to a
							// length. For "1.25" the buffer is "1.25" with destZeroPos 1 and edi
							// 3, giving scale 2 and precision -1 + 4 = 3.
							edi--;
							this.m_precision += edi + 1;
							this.m_scale = edi - destZeroPos;
							if (edi != destZeroPos) edi++;

				    	} else
				        	throw ADP.TraceException(new U2FormatException());
					} else {
						this.m_scale = 0;
						// A trailing separator with no digits after it is dropped, so "12." gives
						// "12" with scale 0.
						this.m_precision += edi;
					}
				} else {
				    tCharBuffer[0] = '0';
				    this.m_precision = 1;
				    this.m_scale = 0;
				    edi = 1;
				}
	       		// Precision and scale are both limited to MaxPrecision and MaxScale (31), and
	       		// larger input throws the decimal overflow error. Both limits are read while
	       		// MaxValue and MinValue are being built, so they must stay declared above those
	       		// fields, because static initialisers run in textual order.
	       		if (this.m_precision <= U2Decimal.MaxPrecision && this.m_scale <= U2Decimal.MaxScale) {
					if (this.m_precision == 0) {
						this.m_precision = 1;
						edi = 1;
					}
					// Negative zeros drop their sign: "-0." becomes "0", and "-0.00" becomes
					// "0.00" (precision equal to scale and every fraction digit a zero).
					if ((this.m_precision != 1 
						|| this.m_scale != 0 
						|| tCharBuffer[0] != '-' 
						|| tCharBuffer[1] != '0')
						&& (m_precision != m_scale || m_scale != zeroCount || tCharBuffer[0] != '-'))
	            		m_stringvalue = new String(tCharBuffer, 0, edi);
					else
						m_stringvalue = new String(tCharBuffer, 1, edi == 1 ? edi : edi - 1);
				    m_hasdecimal		= false; // the value is kept as a string until first requested
				    this.m_decimalvalue = new decimal();
				    this.m_notNull		= true;

				}  else
					throw ADP.U2Types_DecimalOverflow();	
	        } finally {
				// This runs on every exit, including a throw, so the trace shows how far precision
				// and scale got.
				pdApiExit3(1244, 0, PD_TYPE_STRING, 0, this.m_stringvalue, PD_TYPE_SINT, 0, this.m_precision, PD_TYPE_SINT, 0, this.m_scale);
			}
		}

		/// <summary>
		/// Builds from a fixed layout. Element 0 is a sign slot holding '-' or another non-digit,
		/// followed by integer digits that may have leading zeros. The separator sits at index
		/// Length - scale - 1, followed by scale digits. With scale -1 the separator is found by
		/// scanning past the digits instead. For example, {'+','0','1','2','.','5','0'} with scale
		/// 2 gives "12.50" with precision 4 and scale 2.
		/// </summary>
		internal U2Decimal(char[] decValue, int scale) {
			pdApiEntry2(1245, PD_TYPE_STRING, 0, decValue == null ? "is null" : new String(decValue), PD_TYPE_SINT, 0, scale);
			this.m_stringvalue 	= "";
			this.m_precision	= 0;
			this.m_scale		= 0;

            try {
				int decLen		 = decValue.Length;
				pdApiData2(1245, 10, PD_TYPE_SINT, 0, decLen, PD_TYPE_BOOL, 0, Char.IsDigit(decValue[0]));
				if (decLen < 4 || Char.IsDigit( decValue[0]))
					ADP.TraceException(new Exception("len < 4 || Char.IsDigit( decValue[0] )"));
			    int i 		 = 1;	// smallest # like 1.0 requires 3 el for the effective length
				this.m_precision = 0;
				while (decValue[i] == '0' && i < decLen)
					i++;
			    int iZero   			 = i;
				
				if (scale != -1) {
					i = decLen - scale - 1;
				} else {
					while (Char.IsDigit(decValue[i]) && i < decLen)
						i++;
				}

			    // When no integer digits are left after the zeros, one '0' is kept in front of the
			    // separator but not counted. {'+','0','.','5'} with scale 1 gives "0.5" with
			    // precision 1.
			    if (iZero == i) {
					this.m_precision--;
			        iZero--;
			    }

			    // The sign is moved to just before the first kept character, overwriting a leading
			    // zero in the caller's array. {'-','0','0','1','.','5'} gives "-1.5", and element
			    // 2 of that array is now '-'.
			    if (decValue[0] == '-') {
					this.m_precision--;
					iZero--;
			        decValue[iZero] = '-';
			    }

				int iLastIndex = decLen - 1;

				this.m_scale = iLastIndex - i;
				this.m_precision += iLastIndex - iZero;
				// With scale 0 the last element is the separator and is left out of the string.
				decLen = (this.m_scale == 0? iLastIndex: iLastIndex + 1);
	
				if (this.m_precision <= U2Decimal.MaxPrecision && this.m_scale <= U2Decimal.MaxScale) {
					// Only zero with scale 0 arrives here with precision 0: {'+','0','.'} gives
					// "0" with precision 1.
					if (this.m_precision == 0) 
						this.m_precision = 1;
					this.m_stringvalue = new String( decValue, iZero, decLen - iZero);
					this.m_hasdecimal = false;
					this.m_decimalvalue = new decimal();
					this.m_notNull = true;
				}  else
						throw ADP.U2Types_DecimalOverflow();	
	        } finally {
				pdApiExit3(1245, 0, PD_TYPE_STRING, 0, this.m_stringvalue, PD_TYPE_SINT, 0, this.m_precision, PD_TYPE_SINT, 0, this.m_scale);
			}
		}

		public int Precision {
			get { 
				if (!m_notNull)
					throw ADP.TraceException(new U2NullValueException());
				return m_precision; 
			}
		}

		public int Scale {
			get { 
				if (!m_notNull)
					throw ADP.TraceException(new U2NullValueException());
				return m_scale; 
			}
		}


		public bool IsNull {
			get {
				return !m_notNull;
			}
		}

		public decimal Value {
			get {
				if (!m_notNull)
					throw ADP.TraceException(new U2NullValueException());
				// The decimal is parsed on first read and cached in the fields. Since this is a
				// struct, the cache lives only in the copy being read, and reading through a
				// readonly field such as MaxValue parses again on every call.
				if (!m_hasdecimal) {
					m_decimalvalue = decimal.Parse(m_stringvalue);
					m_hasdecimal = true;
				}
				// A value with more than 29 digits is always refused with U2TruncateException. At
				// exactly 29 digits the stored text is compared as a string with the text of
				// Decimal.MaxValue or Decimal.MinValue.
				if (m_precision >= 29) {
					if (m_precision > 29)
						throw ADP.TraceException(new U2TruncateException());
					if (m_decimalvalue >= Decimal.Zero) {
						if (m_stringvalue.CompareTo(Decimal.MaxValue.ToString()) > 0)
							throw ADP.TraceException(new U2TruncateException());

					} else {
						if (m_stringvalue.CompareTo(Decimal.MinValue.ToString()) > 0)
							throw ADP.TraceException(new U2TruncateException());
					}
				}
				return m_decimalvalue;
			}
		}

		/// <summary>
		/// Works like Value without the digit-count checks, returning whatever decimal.Parse yields
		/// for the stored text.
		/// </summary>
		public decimal ValueApproximate {
			get {
				
				if (!m_notNull)
					throw ADP.TraceException(new U2NullValueException());
				if (!m_hasdecimal) {
					m_decimalvalue = decimal.Parse(m_stringvalue);
					m_hasdecimal = true;
				}
				return m_decimalvalue;
			}
		}

		override public string ToString()
		{
			if ( !m_notNull )
			{
				return "Null";
			}
			// Returns the canonical text built by the constructor, not a decimal's ToString, so
			// parsing "012.50" shows as "12.50".
			return m_stringvalue;
		}


		// Explicit conversion from U2Decimal to decimal.  Note
		// that this is an explicit conversion in C#, but is an
		// implicit conversion in VB due to the semantics of the
		// two languages.
		// Throws U2NullValueException if U2Decimal is Null.
		public static explicit operator decimal(U2Decimal source)
		{
			return source.Value;
		}

		// Implicit conversion from decimal to U2Decimal
		public static implicit operator U2Decimal(decimal source)
		{
			return new U2Decimal(source);
		}


		#region static magic

		/// <summary>
		/// Packs a trace id with func in bits 0-15, cat from bit 16, comp from bit 19 and prod from
		/// bit 27. The fields do not overlap only while func &lt; 65536, cat &lt; 8, comp &lt; 256
		/// and prod &lt; 32. For example, NMP_API_ID(1243) = 1243 | 3&lt;&lt;16 | 84&lt;&lt;19 |
		/// 3&lt;&lt;27 = 0x1AA304DB.
		/// </summary>
		internal static uint ECF_ID_PACK( uint prod, uint comp, uint cat, uint func ) {
			return func | (cat << (int)ECF_ID_CAT_SHIFT) | (comp << (int)ECF_ID_COMP_SHIFT) | (prod << (int)ECF_ID_PROD_SHIFT);
		}

		/// <summary>
		/// API ids use the external category and NMP_FNC_ID the internal one, so the two ids for
		/// the same fnc differ only in the category bits.
		/// </summary>
		internal static uint NMP_API_ID( uint fnc ) {
			return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_EXTERNAL_API, fnc);
		}
		internal static uint NMP_FNC_ID( uint fnc ) {
			return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_INTERNAL_API, fnc);
		}
		internal static void pdApiEntry( uint fnc ) {
			U2Trace.PDEntry(NMP_API_ID(fnc));
		}
		internal static void pdApiEntry1( uint fnc, uint t1, int s1, Object d1 ) {
			U2Trace.PDEntry1 (NMP_API_ID(fnc), t1, s1, d1);
		}
		internal static void pdApiEntry2( uint fnc, uint t1, int s1, Object d1, uint t2, int s2, Object d2 ) {
			U2Trace.PDEntry2 (NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2);
		}
		internal static void pdApiEntry3( uint fnc, uint t1, int s1, Object d1, uint t2, int s2, Object d2, uint t3, int s3, Object d3 ) {
			U2Trace.PDEntry3 (NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3);
		}
		internal static void pdApiEntry4( uint fnc, uint t1, int s1, Object d1, uint t2, int s2, Object d2, uint t3, int s3, Object d3, uint t4, int s4, Object d4 ) {
			U2Trace.PDEntry4 (NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
		}
		internal static void pdApiEntry5( uint fnc, uint t1, int s1, Object d1, uint t2, int s2, Object d2, uint t3, int s3, Object d3, uint t4, int s4, Object d4, uint t5, int s5, Object d5 ) {
			U2Trace.PDEntry5 (NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5);
		}
		internal static void pdApiEntry7( uint fnc, uint t1, int s1, Object d1, uint t2, int s2, Object d2, uint t3, int s3, Object d3, uint t4, int s4, Object d4, uint t5, int s5, Object d5, uint t6, int s6, Object d6, uint t7, int s7, Object d7 ) {
			U2Trace.PDEntry7 (NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5, t6, s6, d6, t7, s7, d7);
		}
		internal static void pdApiExit( uint fnc ) { 
			ulong v64 = 0;
			U2Trace.PDExit (NMP_API_ID(fnc), 0, v64);
		}
		internal static void pdApiExitRC( uint fnc, int rc ) { 
			ulong v64 = 0;
			U2Trace.PDExit (NMP_API_ID(fnc), rc, v64);
		}
		internal static void pdApiExit1( uint fnc, int rc, uint t1, int s1, Object d1 ) {
			ulong v64 = 0;
			U2Trace.PDExit1(NMP_API_ID(fnc), rc, v64, t1, s1, d1);
		}
		internal	static void pdApiExit2( uint fnc, int rc, uint t1, int s1, Object d1, uint t2, int s2, Object d2 ) {
			ulong v64 = 0;
			U2Trace.PDExit2(NMP_API_ID(fnc), rc, v64, t1, s1, d1, t2, s2, d2);
		}
		internal	static void pdApiExit3( uint fnc, int rc, uint t1, int s1, Object d1, uint t2, int s2, Object d2, uint t3, int s3, Object d3 ) {
			ulong v64 = 0;
			U2Trace.PDExit3(NMP_API_ID(fnc), rc, v64, t1, s1, d1, t2, s2, d2, t3, s3, d3);
		}
		internal	static void pdApiData1( uint fnc, uint probe, uint t1, int s1, Object d1 ) { 
			U2Trace.PDData1(NMP_API_ID(fnc), probe, t1, s1, d1);
		}
		internal	static void pdApiData2( uint fnc, uint probe, uint t1, int s1, Object d1, uint t2, int s2, Object d2 ) { 
			U2Trace.PDData2(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2);
		}
		internal	static void pdApiData3( uint fnc, uint probe, uint t1, int s1, Object d1, uint t2, int s2, Object d2, uint t3, int s3, Object d3 ) { 
			U2Trace.PDData3(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3);
		}
		internal	static void pdApiData4( uint fnc, uint probe, uint t1, int s1, Object d1, uint t2, int s2, Object d2, uint t3, int s3, Object d3, uint t4, int s4, Object d4 ) { 
			U2Trace.PDData4(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
		}
		internal static void pdFncEntry( uint fnc ) { 
			U2Trace.PDEntry(NMP_FNC_ID(fnc));
		}
		internal static void pdFncEntry1( uint fnc, uint t1, int s1, Object oData1 ) {
			U2Trace.PDEntry1 (NMP_FNC_ID(fnc), t1, s1, oData1);
		}
		internal static void pdFncEntry2( uint fnc, uint t1, int s1, Object oData1, uint t2, int s2, Object oData2 ) {
			U2Trace.PDEntry2 (NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2);
		}
		internal static void pdFncEntry3( uint fnc, uint t1, int s1, Object oData1, uint t2, int s2, Object oData2, uint t3, int s3, Object oData3 ) {
			U2Trace.PDEntry3 (NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3);
		}
		internal static void pdFncEntry4( uint fnc, uint t1, int s1, Object oData1, uint t2, int s2, Object oData2, uint t3, int s3, Object oData3, uint t4, int s4, Object oData4 ) {
			U2Trace.PDEntry4 (NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4);
		}
		internal static void pdFncEntry5( uint fnc, uint t1, int s1, Object oData1, uint t2, int s2, Object oData2, uint t3, int s3, Object oData3, uint t4, int s4, Object oData4, uint t5, int s5, Object oData5 ) {
			U2Trace.PDEntry5 (NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4, t5, s5, oData5);
		}
		internal static void pdFncExit( uint fnc ) { 
			ulong v64 = 0;
			U2Trace.PDExit (NMP_FNC_ID(fnc), 0, v64);
		}
		internal static void pdFncExitRC( uint fnc, int rc ) { 
			ulong v64 = 0;
			U2Trace.PDExit (NMP_FNC_ID(fnc), rc, v64);
		}
		internal static void pdFncExit1( uint fnc, int rc, uint t1, int s1, Object d1 ) {
			ulong v64 = 0;
			U2Trace.PDExit1(NMP_FNC_ID(fnc), rc, v64, t1, s1, d1);
		}
		internal static void pdFncExit2( uint fnc, int rc, uint t1, int s1, Object d1, uint t2, int s2, Object d2 ) {
			ulong v64 = 0;
			U2Trace.PDExit2(NMP_FNC_ID(fnc), rc, v64, t1, s1, d1, t2, s2, d2);
		}
		internal static void pdFncData( uint fnc, uint probe ) { 
			U2Trace.PDData1 (NMP_FNC_ID(fnc), probe, PD_TYPE_STRING, 0, "PROBE ONLY");
		}
		internal	static void pdFncData1( uint fnc, uint probe, uint t1, int s1, Object d1 ) { 
			U2Trace.PDData1(NMP_FNC_ID(fnc), probe, t1, s1, d1);
		}
		internal	static void pdFncData2( uint fnc, uint probe, uint t1, int s1, Object d1, uint t2, int s2, Object d2 ) { 
			U2Trace.PDData2(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2);
		}
		internal	static void pdFncData3( uint fnc, uint probe, uint t1, int s1, Object d1, uint t2, int s2, Object d2, uint t3, int s3, Object d3 ) { 
			U2Trace.PDData3(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3);
		}
		internal	static void pdFncData4( uint fnc, uint probe, uint t1, int s1, Object d1, uint t2, int s2, Object d2, uint t3, int s3, Object d3, uint t4, int s4, Object d4 ) { 
			U2Trace.PDData4(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
		}
		internal static void pdFncData5( uint fnc, uint probe, uint t1, int s1, Object d1, uint t2, int s2, Object d2, uint t3, int s3, Object d3, uint t4, int s4, Object d4, uint t5, int s5, Object d5 ) { 
			U2Trace.PDData5(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5);
		}
		internal static void pdFncStackTrace( uint fnc, uint probe ) { 
			U2Trace.PDStackTrace(NMP_API_ID(fnc), probe);
		}
		internal static void pdTraceCodePath( uint nbit){
		}

		#endregion static magic
	}

	/// <summary>
	/// Represents a date between 1/1/0001 12:00:00 AM and 12/31/9999 11:59:59 PM to be stored in or retrieved from a U2 database.
	/// </summary>
	public struct U2Date: INullable {

		/// <summary>
		/// Represents null. This field is read-only.
		/// </summary>
		public static readonly U2Date Null = new U2Date();

		/// <summary>
		/// Represents the max date. This field is read-only.
		/// </summary>
		public static readonly U2Date
				MaxValue = new U2Date(DateTime.MaxValue);

		/// <summary>
		/// Represents the min date. This field is read-only.
		/// </summary>
		public static readonly U2Date
				MinValue = new U2Date(DateTime.MinValue);
				
		private DateTime	m_value;
		/// <summary>
		/// As in the other types, the all-zero default is Null.
		/// </summary>
		private bool		m_notNull;
	
		/// <summary>
		/// Converts to a U2Date.
		/// </summary>

		public static U2Date Parse(string szDate)
		{
			// Same rules as U2Int16.Parse. DateTime.Parse also accepts a time part, which the
			// constructor drops.
			if (null != szDate) {
				try {
					return new U2Date(DateTime.Parse(szDate));
				} catch (Exception e) {
					if (szDate == "Null")
						return U2Date.Null;

					if (e is FormatException)
						throw ADP.TraceException(new U2FormatException());
					else
						throw ADP.TraceException(e);
				}
			} else {
				throw ADP.ArgumentNull( "szDate" );
			}
		}

		// construct a U2Date; the time part of the value is dropped
		public U2Date(DateTime value) {
			// The result also has DateTimeKind.Unspecified whatever the input's kind, so MaxValue
			// holds the last day at midnight.
			this.m_value = new DateTime(value.Year, value.Month, value.Day);
			this.m_notNull = true;
		}

		public DateTime Value {
			get {
				if (!m_notNull)
					throw ADP.TraceException(new U2NullValueException());
				return m_value;
			}
		}
		
		public bool IsNull {
			get {
				return !m_notNull;
			}
		}

		// Explicit conversion from U2Date to DateTime.  Note
		// that this is an explicit conversion in C#, but is an
		// implicit conversion in VB due to the semantics of the
		// two languages.
		// Throws U2NullValueException if U2Date is Null.
		public static explicit operator DateTime(U2Date source)
		{
			return source.Value;
		}

		// Implicit conversion from DateTime to U2Date
		public static implicit operator U2Date(DateTime source)
		{
			return new U2Date (source);
		}

		public override string ToString()
		{
			if (!m_notNull)
				return "Null";
			DateTimeFormatInfo format = CultureInfo.CurrentCulture.DateTimeFormat;
			// The date is formatted with the current culture's short date pattern, and Parse reads
			// with the current culture, so the text only parses back to the same date under that
			// same culture.
			return m_value.ToString(format.ShortDatePattern);
		}
	}


}
