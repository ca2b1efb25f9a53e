using System;
using System.Globalization;
using U2.Data.Client;

namespace U2.Data.ClientTypes
{
	/**
	  Represent a U2 Timestamp
	  <p>It holds an internal value which is the combination of a .NET DateTime and 
	  a separate variable for holding picoseconds,
	  the difference from a .NET DateTime is that the .NET DateTime object can hold 
	  value with max precision of 7 decimal places for seconds but U2 timestamp has
	  a precision of 12 decimal places for seconds.
	  The U2.Net also supports various level of precision of seconds.
	  */
	public struct U2TimeStamp : INullable
	{
		/// <summary>
		/// Cached ToString text. It is null until first formatted, except in the 24:00 case.
		/// </summary>
		private string m_value;

		/// <summary>
		/// Read through m_dtvalue, which throws while m_InvalidData is set.
		/// </summary>
		private DateTime m_dtvalue_;
		private bool m_notNull;
		private bool m_isTimeStamp; //if false it is just a date
		private bool m_is24hrFormat;
		private bool m_InvalidData;

		private int m_precision;
		/// <summary>
		/// Fraction digits as text, zero-padded to m_precision.
		/// </summary>
		private string m_fraction;

		/// <summary>
		/// Powers of ten from 10^0 to 10^12, indexed by digit count.
		/// </summary>
		static internal long[] tsPOW = { 1L, 10L, 100L, 1000L, 10000L, 100000L, 1000000L, 10000000L, 100000000L, 1000000000L, 10000000000L, 100000000000L, 1000000000000L };

        /// <summary>
		/// Represent a null value
		/// </summary>
		public static readonly U2TimeStamp Null = new U2TimeStamp();

		/// <summary>
		/// An instance representing the maximum value
		/// </summary>
		public static readonly U2TimeStamp MaxValue = new U2TimeStamp(9999, 12, 31, 24, 0, 0, 0, 12);

		/// <summary>
		/// An instance representing the minimum value
		/// </summary>
		public static readonly U2TimeStamp MinValue = new U2TimeStamp(1, 1, 1, 0, 0, 0, 0, 12);

		internal static uint ECF_ID_CAT_INTERNAL_API = 0x02;
		internal static uint ECF_ID_CAT_EXTERNAL_API = 0x03;
		internal static uint PROD_DB2 = 0x03;
		internal static uint SQLT_NMP = 0x54;
		internal static uint ECF_ID_CAT_SHIFT = 16;
		internal static uint ECF_ID_COMP_SHIFT = 19;
		internal static uint ECF_ID_PROD_SHIFT = 27;
		internal static uint PD_TYPE_BOOL = 33;
		internal static uint PD_TYPE_STRING = 33;
		internal static uint PD_TYPE_SINT = 33;
		internal static uint PD_TYPE_UINT = 33;
		internal static uint PD_TYPE_PTR = 33;
		internal static uint PD_TYPE_HEXDUMP = 33;
		internal static uint PD_TYPE_DECIMAL = 33;
		internal static uint PD_TYPE_NMP_CONNECTIONSTRING = 33;

		/// <summary>
		/// Construct from parsing a string with specified precision
		/// </summary>
		/// <param name="szTimestamp">String representation of the timestamp which must be one of the following:
		/// <ul>
		/// <li>yyyy-mm-dd-hh.mm.ss.ffffff</li>
		/// <li>yyyy-mm-dd-hh.mm.ss.fffffffffffff</li></ul>
		///	OR the string reprsenting .Net DateTime object in a format which is acceptable 
		/// by system's "ShortDatePattern" culture info setting if the precision is <= 7.
		/// </param>
		/// <param name="precision"></param>
		/// <returns></returns>
		public static U2TimeStamp Parse(String szTimestamp, int precision)
		{
			// Trace entry is paired with the exit in finally, so the exit is recorded even when
			// parsing throws.
			pdApiEntry1(1268, PD_TYPE_STRING, 0, szTimestamp);

			try
			{

				if (szTimestamp == null)
				{
					throw ADP.TraceException(new ArgumentNullException());
				}
				if ((precision < 0) || (precision > 12))
				{
					throw ADP.TraceException(new ArgumentOutOfRangeException());
				}

				// "Null" is the text ToString returns for a null instance, so it parses back to
				// Null.
				if (szTimestamp.Equals("Null"))
				{
					return U2TimeStamp.Null;
				}

				DateTime dtTimestamp;
				// The DateTime shortcut is taken only up to precision 7, since DateTime cannot
				// carry more fraction digits. Culture-dependent text is accepted only on this
				// path.
				if ((precision <= 7) && DateTime.TryParse(szTimestamp, out dtTimestamp))
				{
					return new U2TimeStamp(dtTimestamp, precision);
				}

				int year = 0, month = 0, day = 0;
				int hour = 0, minute = 0, second = 0;
				long fraction = 0;
				int pos = 0;
				int ts_length = szTimestamp.Length;
				int index = 0;
				int start_index = 0;
				// The first three tokens end at '-', and the later ones end at '.'. The token
				// after the last separator is handled in the else branch. Index 6 there means no
				// fraction, and index 7 means a fraction follows the seconds.
				while (pos != -1)
				{
					index++;
					if (index <= 3)
					{
						pos = szTimestamp.IndexOf('-', start_index);
					}
					else
					{
						pos = szTimestamp.IndexOf('.', start_index);
					}
					String single_token = null;
					if (pos != -1)
					{
						if (ts_length == pos)
						{
							throw ADP.TraceException(new U2FormatException());
						}
						single_token = szTimestamp.Substring(start_index, (pos - start_index));
						start_index = pos + 1;
						long val;
						if (!long.TryParse(single_token, out val))
						{
							throw ADP.TraceException(new U2FormatException());
						}
						switch (index)
						{
							case 1:
								year = (int)val;
								break;
							case 2:
								month = (int)val;
								break;
							case 3:
								day = (int)val;
								break;
							case 4:
								hour = (int)val;
								break;
							case 5:
								minute = (int)val;
								break;
							case 6:
								second = (int)val;
								break;
							// A separator after the seconds field means too many fields.
							default:
								throw ADP.TraceException(new U2FormatException());
						}

					}
					else
					{
						single_token = szTimestamp.Substring(start_index, (ts_length - start_index));
						long val;
						if (!long.TryParse(single_token, out val))
						{
							throw ADP.TraceException(new U2FormatException());
						}

						switch (index)
						{
							case 6:
								{
									second = (int)val;
									break;
								}
							case 7:
								{ /* Figure out actual precision of the fraction and scale the decmial accordingly */                            
									int input_fraction_length = single_token.Length;
									// Extra fraction digits are cut, not rounded. Example:
									// "1234567" at precision 6 becomes 123456.
									if (input_fraction_length > precision)
									{
										single_token = single_token.Substring(0, precision);
									}
									if (!long.TryParse(single_token, out val))
									{
										// At precision 0 the cut token is empty, TryParse fails,
										// and the fraction is taken as 0.
										if (precision == 0)
										{
											val = 0;
										}
										else
										{
											throw ADP.TraceException(new U2FormatException());
										}
									}
									else if (input_fraction_length < precision)
									{
										// A short fraction is padded on the right. Example: "5" at
										// precision 6 becomes 500000.
										int temp = (precision - input_fraction_length);
										val *= tsPOW[temp];
									}
									fraction = val;
									break;
								}
							// Fewer than six fields, or the last field in the wrong position, is
							// rejected.
							default:
								throw ADP.TraceException(new U2FormatException());
						}

					}
				}
				U2TimeStamp ret;
				// Range errors from the constructor are reported as U2FormatException. bTException
				// is true, so invalid calendar dates throw here as well.
				try
				{
					ret = new U2TimeStamp(year, month, day, hour, minute, second, fraction, precision, true);
				}
				catch
				{
					throw ADP.TraceException(new U2FormatException());
				}
				return ret;
			}
			finally
			{
				pdApiExit(1268);
			}
		}

		/// <summary>
		/// Construct from parsing a string with default precision 6
		/// </summary>
		/// <param name="szTimestamp">
		/// <ul>
		/// <li>Timestamp must be one of the following:
		/// <li>yyyy-mm-dd-hh.mm.ss.ffffff
		/// <LI>yyyy-mm-dd-hh.mm.ss.fffffffffffff
		/// <LI>The input string must be terminated with either 
		/// a null character or a whitespace</li>
		/// <li>OR the string reprsenting .Net DateTime object in a format which is acceptable by system's "ShortDatePattern" culture info setting</li>    
		/// </ul>	
		/// </param>
		/// <returns></returns>
		public static U2TimeStamp Parse(String szTimestamp)
		{
			return (Parse(szTimestamp, 6));
		}

		/// <summary>
		/// Constructs an instance with given year, month , day, hour, minute and second
		/// </summary>
		/// <param name="year">Year</param>
		/// <param name="month">Month</param>
		/// <param name="day">Day</param>
		/// <param name="hour">Hour</param>
		/// <param name="minute">Minute</param>
		/// <param name="second">Second</param>
		/// <param name="microsecond">Microsecond</param>
		public U2TimeStamp(int year, int month, int day, int hour, int minute, int second, int microsecond)
			: this(year, month, day, hour, minute, second, microsecond, 6, true)
		{ }

		//For internal use
		internal U2TimeStamp(int year, int month, int day, int hour, int minute, int second, long fraction, int precision, bool bTException)
		{
			// Only the ranges are checked here. Whether the date exists is left to DateTime.
			if ((year < 1) || (year > 9999))
			{
				throw new ArgumentOutOfRangeException();
			}
			if ((month < 1) || (month > 12))
			{
				throw new ArgumentOutOfRangeException();
			}
			if ((day < 1) || (day > 31))
			{
				throw new ArgumentOutOfRangeException();
			}
			if ((hour < 0) || (hour > 24))
			{
				throw new ArgumentOutOfRangeException();
			}
			if ((minute < 0) || (minute > 59))
			{
				throw new ArgumentOutOfRangeException();
			}
			if ((second < 0) || (second > 59))
			{
				throw new ArgumentOutOfRangeException();
			}
			if ((fraction < 0) || (fraction > 999999999999L))
			{
				throw new ArgumentOutOfRangeException();
			}
			if ((precision < 0) || (precision > 12))
			{
				throw new ArgumentOutOfRangeException();
			}
			// The fraction must not have more digits than precision. Example: precision 3 rejects
			// 1234. The check is skipped at precision 0.
			if ((precision > 0) && (fraction.ToString().Length > precision))
			{
				throw new ArgumentOutOfRangeException();
			}
			m_precision = precision;
			m_fraction = "0";
			m_InvalidData = false;
			m_isTimeStamp = true;
			m_notNull = true;
			// Pads the fraction to precision digits. Example: precision 6 and 1234 give "001234".
			string format = "D" + precision;

			// DateTime cannot hold hour 24. Exact midnight at 24:00 keeps only the date and a
			// preformatted string. m_is24hrFormat then makes Value and U2TimeStamp_GetStringValue
			// throw InvalidCastException. Hour 24 with any nonzero part passes the range checks
			// and fails in DateTime below.
			if ((hour == 24) && (minute == 0) && (second == 0) && (fraction == 0))
			{
				m_is24hrFormat = true;
				string f = "{0:D4}-{1:D2}-{2:D2}-{3:D2}.{4:D2}.{5:D2}.{6:" + "D" + precision + "}";
				m_value = String.Format(f, year, month, day, hour, minute, second, fraction); // No need of precision with fraction as fraction will always be 0
				m_dtvalue_ = new DateTime(year, month, day);
				m_fraction = precision.ToString(format);
				return;
			}

			m_is24hrFormat = false;
			try
			{
				m_dtvalue_ = new DateTime(year, month, day, hour, minute, second);
			}
			catch (Exception e)
			{
				// Range checks allow day 31 in any month, so DateTime rejects dates such as day 30
				// of month 2 here. The public int constructor and Parse pass true and rethrow. The
				// picosecond constructors pass false and produce an instance whose DateTime access
				// throws U2FormatException.
				if (bTException == true)
				{
					throw e;
				}
				else
				{
					m_dtvalue_ = DateTime.MaxValue;
					m_InvalidData = true;
					m_value = null;
					m_fraction = "0"; //Does not matter
					m_precision = 0;
					return;
				}
			}
			long fract = 0;
			// Converts the fraction from precision digits to DateTime ticks, which hold 7 digits
			// of a second. Example: precision 9 and 123456789 give 1234567 ticks, so the last two
			// digits are dropped; precision 3 and 123 give 1230000 ticks.
			if (precision > 7)
			{
				int x = precision - 7;
				fract = (int)(fraction / (int)tsPOW[x]);
			}
			else
			{
				int x = 7 - precision;
				fract = (int)(fraction * (int)tsPOW[x]);
			}

			m_fraction = fraction.ToString(format);
			m_dtvalue_ = m_dtvalue_.AddTicks(fract);
			// Built lazily by ToString.
			m_value = null;
		}

		/// <summary>
		/// Construct with given year, month, day, hour, minute, second and picosecond
		/// </summary>
		/// <param name="year">Year</param>
		/// <param name="month">Month</param>
		/// <param name="day">Day</param>
		/// <param name="hour">Hour</param>
		/// <param name="minute">Minute</param>
		/// <param name="second">Second</param>
		/// <param name="picosecond">Picosecond</param>
		public U2TimeStamp(int year, int month, int day, int hour,
							   int minute, int second, long picosecond)
			: this(year, month, day, hour, minute, second, picosecond, 12, false)
		{ }

		/// <summary>
		/// Construct with given  year, month, day, hour, minute, second, picosecond and precision
		/// </summary>
		/// <param name="year">Year</param>
		/// <param name="month">Month</param>
		/// <param name="day">Day</param>
		/// <param name="hour">Hour</param>
		/// <param name="minute">Minute</param>
		/// <param name="second">Second</param>
		/// <param name="picosecond">Picosecond</param>
		/// <param name="precision">Precision</param>
		public U2TimeStamp(int year, int month, int day, int hour,
								int minute, int second, long picosecond, int precision)
		{
			if ((picosecond < 0) || (picosecond > 999999999999L))
			{
				throw new ArgumentOutOfRangeException();
			}
			// The picosecond value must be an exact multiple of 10^(12 - precision), or
			// ArgumentOutOfRangeException is thrown. It is then scaled down to precision digits.
			// Example: precision 6 and 123456000000 give fraction 123456, while 123456700000 is
			// rejected.
			if (picosecond % tsPOW[12 - precision] == 0)
			{
				long pico = picosecond / tsPOW[12 - precision];
				this = new U2TimeStamp(year, month, day, hour, minute, second, pico, precision, false);
			}
			else
			{
				throw new ArgumentOutOfRangeException();
			}
		}


		/// <summary>
		/// default precision is 6
		/// </summary>
		/// <param name="dtvalue"></param>
		public U2TimeStamp(DateTime dtvalue) : this(dtvalue, 6)
		{ }

		/// <summary>
		/// Construct from a .NET DateTime with the given precision
		/// </summary>
		/// <param name="dtvalue">An instance of $Net DateTime object representing the inpt timestamp</param>
		/// <param name="precision">precision</param>
		public U2TimeStamp(DateTime dtvalue, int precision)
		{
			pdApiEntry1(1269, PD_TYPE_STRING, 0, dtvalue.ToString());

			if ((precision < 0) || (precision > 12))
			{
				throw new ArgumentOutOfRangeException();
			}
			m_InvalidData = false;
			m_isTimeStamp = true;
			m_is24hrFormat = false;
			m_dtvalue_ = dtvalue;
			m_value = null;
			m_notNull = true;
			m_precision = precision;
			m_fraction = "";

			// Rebuilt from its fields, so this DateTime has DateTimeKind.Unspecified and no
			// sub-second part.
			DateTime datatype_part = new DateTime(dtvalue.Year, dtvalue.Month, dtvalue.Day, dtvalue.Hour, dtvalue.Minute, dtvalue.Second);
			// A second is exactly 10^7 ticks, so this is the sub-second part. Example: 1234567
			// ticks.
			long timeStamp_ticks = dtvalue.Ticks % tsPOW[7];

			long input_precision;
			if (precision >= 7)
			{
				// Scales up with trailing zeros. Example: precision 9 and 1234567 ticks give
				// 123456700.
				input_precision = timeStamp_ticks * tsPOW[precision - 7];
			}
			else
			{
				if (precision < 7)
				{
					// Drops the ticks beyond precision digits, so the stored DateTime is truncated
					// too. Example: precision 3 and 1234567 ticks leave 1230000 ticks and fraction
					// 123.
					long remding_part = timeStamp_ticks % tsPOW[7 - precision];
					timeStamp_ticks -= remding_part;
					input_precision = timeStamp_ticks / tsPOW[7 - precision];
				}
				else
				{
					input_precision = timeStamp_ticks;
				}
			}
			m_dtvalue = datatype_part.AddTicks(timeStamp_ticks);
			m_fraction = input_precision.ToString("D" + precision);

			pdApiExit1(1269, 0, PD_TYPE_STRING, 0, m_value);
		}

		internal unsafe U2TimeStamp(byte* pInputBuffer, DateTime dtvalue, bool timestamp)
		{
			m_InvalidData = false;
			m_isTimeStamp = timestamp;
			m_is24hrFormat = false;
			m_dtvalue_ = dtvalue;
			m_value = null;
			m_precision = 6;
			m_fraction = "0";

			// Only bytes 23 to 25 are read, as ASCII digits weighted 10000, 1000 and 100 ticks.
			// The rest of the time comes from dtvalue. The buffer must hold at least 26 bytes when
			// timestamp is true.
			if (timestamp)
			{//extract microsecond portion
				long input_ms;
				input_ms = (pInputBuffer[23] - '0') * 10000;
				input_ms += (pInputBuffer[24] - '0') * 1000;
				input_ms += (pInputBuffer[25] - '0') * 100;
				m_dtvalue_ = m_dtvalue_.AddTicks(input_ms);
				string format = "D6";
				m_fraction = input_ms.ToString(format);
			}
			m_notNull = true;
		}

		/// <summary>
		/// Skips the null, 24:00 and truncation checks of Value, but still throws on invalid data.
		/// </summary>
		internal DateTime InternalDateTime
		{
			get
			{
				return m_dtvalue;
			}
		}

		/// <summary>
		/// Returns the culture-dependent DateTime text, not the U2 timestamp layout.
		/// </summary>
		internal String U2TimeStamp_GetStringValue
		{
			get
			{
				if (!m_notNull)
				{
					throw ADP.TraceException(new U2NullValueException());
				}
				if (m_is24hrFormat)
				{
					throw ADP.TraceException(new InvalidCastException());
				}
				return m_dtvalue.ToString();
			}
		}

		/// <summary>
		/// Returns .Net's DateTime value.
		/// </summary>
		public DateTime Value
		{
			get
			{
				if (!m_notNull)
				{
					throw ADP.TraceException(new U2NullValueException());
				}
				if (m_is24hrFormat)
				{
					throw ADP.TraceException(new InvalidCastException());
				}
				// DateTime keeps only 7 fraction digits, so any nonzero digit past the 7th throws
				// U2TruncateException instead of losing precision. Example: precision 9 and
				// fraction "123456789" throw because "89" is nonzero.
				if ((m_precision > 7) && int.Parse(m_fraction.Substring(7, (m_fraction.Length - 7))) != 0)
				{
					throw ADP.TraceException(new U2TruncateException());
				}

				return m_dtvalue;
			}
		}

		/// <summary>
		/// check if this timestamp is a DB2 timestamp value which is outside the valid DateTime range
		/// </summary>
		internal bool Is24hrFormat
		{
			get { return m_is24hrFormat; }
		}

		/// <summary>
		/// If null, returns true
		/// </summary>            
		public bool IsNull
		{
			// default(U2TimeStamp) leaves m_notNull false, so it is null.
			get { return !m_notNull; }
		}

		internal string Fraction
		{
			get { return m_fraction; }
		}

		/// <summary>
		/// Returns precision being used by current U2TimeStamp structure
		/// <seealso cref="U2TimeStamp(int, int, int, int, int, int, long, int)"/>
		/// <seealso cref="U2TimeStamp(int, int, int, int, int, int, int)"/>
		/// <seealso cref="U2TimeStamp(int, int, int, int, int, int, long)"/>
		/// <seealso cref="U2TimeStamp.Parse(System.String, int)"/>
		/// <seealso cref="U2TimeStamp.Parse(System.String)"/>
		/// </summary>
		public int Precision
		{
			get
			{
				return m_precision;
			}
		}

		private DateTime m_dtvalue
		{
			get
			{
				if (m_InvalidData)
				{
					throw ADP.TraceException(new U2FormatException());
				}
				return m_dtvalue_;

			}

			set
			{
				m_dtvalue_ = value;
			}
		}

		/// <summary>
		/// Returns the .NET DateTime value or throws and exception for a null instance
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		public static explicit operator DateTime(U2TimeStamp source)
		{
			// Throws in the same cases as Value.
			return (source.Value);
		}

		/// <summary>
		/// Return an instance containing the given .NET DateTime value
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		public static implicit operator U2TimeStamp(DateTime source)
		{
			// Uses precision 6, so the 7th tick digit is dropped. Example: 1234567 ticks give
			// fraction "123456".
			return (new U2TimeStamp(source));
		}

		/// <summary>
		///Returns  a formatted string of the current U2 timestamp object 
		/// <p>The picoseconds part is omitted if precision is 0
		/// <p>If the timestamp time is on Midnight and the date is one day after 
		/// the valid . Net DataTime range then it returns a time value of "24:00:00.000"
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			if (!m_notNull)
			{
				return "Null";
			}
			// m_value caches the text. This is a struct, so the cache is written only into the
			// instance the call runs on, and copies made earlier do not see it.
			if (m_value == null)
			{
				if (m_isTimeStamp)
				{
					m_value = m_dtvalue.ToString("yyyy-MM-dd-HH.mm.ss");
					if (m_precision > 0)
					{
						m_value = m_value + "." + m_fraction;
					}

				}
				else
				{
					// Date-only values use the current culture, so the text differs between
					// machines.
					DateTimeFormatInfo dtf = CultureInfo.CurrentCulture.DateTimeFormat;
					m_value = m_dtvalue.ToString(dtf.ShortDatePattern);
				}
			}
			return m_value;
		}


		#region FROM_PD.H

		/// <summary>
		/// Packs trace IDs. func uses the low 16 bits, cat bits 16 to 18, comp bits 19 to 26, and
		/// prod bits 27 and up, so wider inputs overlap. Example: NMP_API_ID(1268) = 0x1AA304F4.
		/// </summary>
		internal static uint ECF_ID_PACK(uint prod, uint comp, uint cat, uint func)
		{
			return (func | cat << (int)ECF_ID_CAT_SHIFT | comp << (int)ECF_ID_COMP_SHIFT | prod << (int)ECF_ID_PROD_SHIFT);
		}

		internal static uint NMP_API_ID(uint fnc)
		{
			return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_EXTERNAL_API, fnc);
		}

		internal static uint NMP_FNC_ID(uint fnc)
		{
			return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_INTERNAL_API, fnc);
		}

		internal static void pdApiEntry(uint fnc) { U2Trace.PDEntry(NMP_API_ID(fnc)); }

		internal static void pdApiEntry1(uint fnc, uint t1, int s1, object d1) { U2Trace.PDEntry1(NMP_API_ID(fnc), t1, s1, d1); }

		internal static void pdApiEntry2(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2) { U2Trace.PDEntry2(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2); }

		internal static void pdApiEntry3(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3) { U2Trace.PDEntry3(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3); }

		internal static void pdApiEntry4(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4) { U2Trace.PDEntry4(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4); }

		internal static void pdApiEntry5(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4, uint t5, int s5, object d5) { U2Trace.PDEntry5(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5); }

		internal static void pdApiEntry7(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4, uint t5, int s5, object d5,
										 uint t6, int s6, object d6, uint t7, int s7, object d7)
		{
			U2Trace.PDEntry7(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5, t6, s6, d6, t7, s7, d7);
		}

		internal static void pdApiExit(uint fnc)
		{
			ulong ptr = 0;
			U2Trace.PDExit(NMP_API_ID(fnc), 0, ptr);
		}

		internal static void pdApiExitRC(uint fnc, int rc)
		{
			ulong ptr = 0;
			U2Trace.PDExit(NMP_API_ID(fnc), rc, ptr);
		}

		internal static void pdApiExit1(uint fnc, int rc, uint t1, int s1, object d1)
		{
			ulong ptr = 0;
			U2Trace.PDExit1(NMP_API_ID(fnc), rc, ptr, t1, s1, d1);
		}

		internal static void pdApiExit2(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2)
		{
			ulong ptr = 0;
			U2Trace.PDExit2(NMP_API_ID(fnc), rc, ptr, t1, s1, d1, t2, s2, d2);
		}

		internal static void pdApiExit3(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3)
		{
			ulong ptr = 0;
			U2Trace.PDExit3(NMP_API_ID(fnc), rc, ptr, t1, s1, d1, t2, s2, d2, t3, s3, d3);
		}

		internal static void pdApiData1(uint fnc, uint probe, uint t1, int s1, object d1) { U2Trace.PDData1(NMP_API_ID(fnc), probe, t1, s1, d1); }

		internal static void pdApiData2(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2) { U2Trace.PDData2(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2); }

		internal static void pdApiData3(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3) { U2Trace.PDData3(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3); }

		internal static void pdApiData4(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4) { U2Trace.PDData4(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4); }

		internal static void pdFncEntry(uint fnc) { U2Trace.PDEntry(NMP_FNC_ID(fnc)); }

		internal static void pdFncEntry1(uint fnc, uint t1, int s1, object oData1) { U2Trace.PDEntry1(NMP_FNC_ID(fnc), t1, s1, oData1); }

		internal static void pdFncEntry2(uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2) { U2Trace.PDEntry2(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2); }

		internal static void pdFncEntry3(uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2, uint t3, int s3, object oData3) { U2Trace.PDEntry3(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3); }

		internal static void pdFncEntry4(uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2, uint t3, int s3, object oData3, uint t4, int s4, object oData4) { U2Trace.PDEntry4(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4); }

		internal static void pdFncEntry5(uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2, uint t3, int s3, object oData3, uint t4, int s4, object oData4, uint t5, int s5, object oData5)
		{
			U2Trace.PDEntry5(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4, t5, s5, oData5);
		}

		internal static void pdFncExit(uint fnc)
		{
			ulong ptr = 0;
			U2Trace.PDExit(NMP_FNC_ID(fnc), 0, ptr);
		}

		internal static void pdFncExitRC(uint fnc, int rc)
		{
			ulong ptr = 0;
			U2Trace.PDExit(NMP_FNC_ID(fnc), rc, ptr);
		}

		internal static void pdFncExit1(uint fnc, int rc, uint t1, int s1, object d1)
		{
			ulong ptr = 0;
			U2Trace.PDExit1(NMP_FNC_ID(fnc), rc, ptr, t1, s1, d1);
		}

		internal static void pdFncExit2(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2)
		{
			ulong ptr = 0;
			U2Trace.PDExit2(NMP_FNC_ID(fnc), rc, ptr, t1, s1, d1, t2, s2, d2);
		}

		internal static void pdFncData(uint fnc, uint probe) { U2Trace.PDData1(NMP_FNC_ID(fnc), probe, PD_TYPE_STRING, 0, "PROBE ONLY"); }

		internal static void pdFncData1(uint fnc, uint probe, uint t1, int s1, object d1) { U2Trace.PDData1(NMP_FNC_ID(fnc), probe, t1, s1, d1); }

		internal static void pdFncData2(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2) { U2Trace.PDData2(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2); }

		internal static void pdFncData3(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3) { U2Trace.PDData3(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3); }

		internal static void pdFncData4(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4) { U2Trace.PDData4(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4); }

		internal static void pdFncData5(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4,
										uint t5, int s5, object d5)
		{
			U2Trace.PDData5(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5);
		}

		internal static void pdFncStackTrace(uint fnc, uint probe) { U2Trace.PDStackTrace(NMP_API_ID(fnc), probe); }
		#endregion FROM_PD.H

		#region FROM_NMPPPD.H
		internal static void pdTraceCodePath(uint nbit)
		{
		}
		#endregion FROM_NMPPPD.H
	}
}
