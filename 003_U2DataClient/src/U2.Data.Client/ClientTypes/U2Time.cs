using System;
using System.Globalization;
using U2.Data.Client;

namespace U2.Data.ClientTypes
{
	public struct U2Time : INullable
	{
		private TimeSpan m_value;
		bool m_notNull;

		public static U2Time Parse(string szTime)
		{
			TimeSpan ts;
			U2Time u2Retval;
			if (szTime != null)
			{
				try
				{
					ts = TimeSpan.Parse(szTime);
					if ((ts < MinValue.Value) || (ts > MaxValue.Value))
					{
						throw ADP.TraceException(new U2FormatException());
					}
					u2Retval = new U2Time(ts);
				}
				catch (Exception e)
				{
					if (szTime == "Null")
					{
						u2Retval = U2Time.Null;
					}
					else if (szTime == "24:00:00")
					{
						u2Retval = U2Time.MaxValue;
					}
					else
					{
						if (e is FormatException)
						{
							throw ADP.TraceException(new U2FormatException());
						}
						throw ADP.TraceException(e);
					}
				}

			}
			else
			{
				throw ADP.ArgumentNull("szTime");
			}
			return u2Retval;
		}

		/// <summary>
		/// Construct with a value
		/// Exception is thrown for integrity check of the value
		/// </summary>
		/// <param name="value"></param>
		public U2Time(TimeSpan value)
		{
			if ((value.Ticks < 0) || (value.Ticks > 864000000000L))
			{
				throw ADP.TraceException(new U2FormatException());
			}
			m_value = value;
			m_notNull = true;
		}

		/// <summary>
		/// Return the .NET value
		/// </summary>
		public TimeSpan Value
		{
			get
			{
				if (!m_notNull) throw ADP.TraceException(new U2NullValueException());
				return m_value;
			}
		}

		/// <summary>
		/// If null, returns true
		/// </summary>
		public bool IsNull
		{
			get { return !m_notNull; }
		}

		/// <summary>
		/// Returns the .NET value or throws and exception for a null instance
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		public static explicit operator TimeSpan(U2Time source)
		{
			return (source.Value);
		}

		/// <summary>
		/// Return an instance containing the given .NET value
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		public static implicit operator U2Time(TimeSpan source)
		{
			return (new U2Time(source));
		}

		/// <summary>
		/// Return formatted value according to "hh:mm:ss"
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			if (!m_notNull)
			{
				return "Null";
			}
			String szTimeSeparator = CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator;

			//BUG 4527144 NET DISPLAYS 24TH HOUR INCORRECTLY 1/7/08
			if (m_value == U2Time.MaxValue.Value)
			{
				return String.Format("24{0}00{0}00", szTimeSeparator);
			}
				return String.Format("{0:D2}{3}{1:D2}{3}{2:D2}", m_value.Hours, m_value.Minutes, m_value.Seconds, szTimeSeparator);
		}

		/// <summary>
		/// Null value
		/// </summary>
		public static readonly U2Time Null = new U2Time();

		/// <summary>
		/// Equivalent to new U2Time(24, 0, 0)
		/// </summary>
		public static readonly U2Time MaxValue = new U2Time(new TimeSpan(24, 0, 0));
		
		/// <summary>
		/// Equivalent to new U2Time(0, 0, 0)
		/// </summary>
		public static readonly U2Time MinValue = new U2Time(TimeSpan.Zero);
	}
}
