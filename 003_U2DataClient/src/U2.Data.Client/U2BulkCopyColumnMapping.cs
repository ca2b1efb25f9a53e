/*
 * Describes one column pairing for a bulk copy. Each side, source and destination, is given either
 * as a non-negative ordinal or as a name, and -1 or null marks a side as unset. Names pass through
 * StripQuotes, so a quoted name keeps its case and an unquoted one is upper-cased. SameSource and
 * SameDestination compare two mappings by name first and then by ordinal, and record which
 * property matched on both objects; MatchingProperty, MatchingValue and Equals build on this.
 * Public constructors and setters wrap their work in trace calls, whose static helpers pack a
 * function number into a 32-bit ID for U2Trace.
 */
using System;

namespace U2.Data.Client
{
	/// <summary>
	/// Each constructor sets one name or ordinal per side, but the public setters can add the other
	/// later, so a side may hold both. Deriving from MarshalByRefObject lets callers in another
	/// AppDomain work with this instance through a reference.
	/// </summary>
	public sealed class U2BulkCopyColumnMapping : MarshalByRefObject
	{
		/// <summary>
		/// Both sides stay unset, with ordinals at -1 and names null, until the properties are
		/// assigned.
		/// </summary>
		public U2BulkCopyColumnMapping()
		{
			pdApiEntry(704);

			// Empty ctor - nothing to do here

			pdApiExit(704);
		}


		public U2BulkCopyColumnMapping(int source, int destination)
		{
			pdApiEntry(705);

			// The SourceOrdinal setter repeats this check. Doing it here makes the exception name
			// the constructor parameter instead of "value".
			if (source < 0)
				throw ADP.ArgumentOutOfRange("source");

			if (destination < 0)
				throw ADP.ArgumentOutOfRange("destination");

			// Assigning through the properties nests their own trace entry/exit pairs (717 and
			// 710) inside this constructor's 705 pair.
			SourceOrdinal = source;
			DestinationOrdinal = destination;
			// Probe 10 traces both arguments after they have been stored.
			pdApiData2(705, 10, PD_TYPE_SINT, 0, source, PD_TYPE_SINT, 0, destination);
			pdApiExit(705);
		}


		public U2BulkCopyColumnMapping(int source, string destination)
		{
			pdApiEntry(706);

			if (source < 0)
				throw ADP.ArgumentOutOfRange("source");

			// The DestinationColumn setter accepts null, so null must be rejected here to
			// guarantee a named destination.
			if (destination == null)
				throw ADP.ArgumentNull("destination");

			SourceOrdinal  = source;
			// The field holds the StripQuotes form, so it can differ in case from the raw argument
			// that is traced below.
			DestinationColumn = destination;
			pdApiData2(706, 10, PD_TYPE_SINT, 0, source, PD_TYPE_STRING, 0, destination);
			pdApiExit(706);
		}


		public U2BulkCopyColumnMapping(string source, string destination)
		{
			pdApiEntry(707);

			if (source == null)
				throw ADP.ArgumentNull("source");

			if (destination == null)
				throw ADP.ArgumentNull("destination");

			SourceColumn      = source;
			DestinationColumn = destination;
			pdApiData2(707, 10, PD_TYPE_STRING, 0, source, PD_TYPE_STRING, 0, destination);
			pdApiExit(707);
		}


		public U2BulkCopyColumnMapping(string source, int destination)
		{
			pdApiEntry(708);

			if (source == null)
				throw ADP.ArgumentNull("source");

			if (destination < 0)
				throw ADP.ArgumentOutOfRange("destination");

			SourceColumn        = source;
			DestinationOrdinal = destination;
			pdApiData2(708, 10, PD_TYPE_STRING, 0, source, PD_TYPE_SINT, 0, destination);
			pdApiExit(708);
		}


		/// <summary>
		/// Quoted names lose their quotes and keep their case. For example, "\"MyCol\"" gives
		/// MyCol, while MyCol gives MYCOL. Null passes through as null.
		/// </summary>
		internal string StripQuotes(string columnName)
		{
			string result;

			if (columnName != null)
			{
				// Both a leading and a trailing double quote are required. "\"abc" is quoted at
				// one end only, so it becomes "\"ABC" with the quote kept.
				if ((columnName.StartsWith("\"")) && (columnName.EndsWith("\"")))				
					result = columnName.Substring(1, columnName.Length - 2);
				else
					result = columnName.ToUpper();
			}
			else
				result = null;

			return result;
		}


		public string SourceColumn
		{
			get
			{
				return m_srcColName;
			}

			set
			{
				// For a null value the trace gets the text "null", while StripQuotes stores a real
				// null.
				pdApiEntry1(716, PD_TYPE_STRING, 0, value == null ? "null" : value);
				// Setting a name leaves m_srcOrdinal untouched, so ordinal and name can both be
				// set.
				m_srcColName = StripQuotes(value);
				pdApiExit(716);
			}
		}


		public int SourceOrdinal
		{
			get
			{
				return m_srcOrdinal;
			}

			set
			{
				pdApiEntry1(717, PD_TYPE_SINT, 0, value);

				// The trace entry is written before this check. Since -1 fails it, an ordinal,
				// once set, cannot be cleared back to unset through this setter.
				if (value < 0)
					throw ADP.ArgumentOutOfRange("value");

				m_srcOrdinal = value;
				pdApiExit(717);
			}
		}


		public string DestinationColumn
		{
			get
			{
				return m_destColName;
			}

			set
			{
				// Like SourceColumn: the trace gets "null" text for null, and the name is stored
				// in StripQuotes form without clearing the ordinal.
				pdApiEntry1(709, PD_TYPE_STRING, 0, value == null ? "null" : value);
				m_destColName = StripQuotes(value);
				pdApiExit(709);
			}
		}


		public int DestinationOrdinal
		{
			get
			{
				return m_destOrdinal;
			}

			set
			{
				pdApiEntry1(710, PD_TYPE_SINT, 0, value); 

				// Same rule as SourceOrdinal: negatives, including the -1 sentinel, are rejected
				// after the trace entry.
				if (value < 0)
					throw ADP.ArgumentOutOfRange("value");

				m_destOrdinal = value;
				pdApiExit(710);
			}
		}


		/// <summary>
		/// Stays null until SameSource or SameDestination finds a match. A later failed comparison
		/// does not clear the earlier value.
		/// </summary>
		internal string MatchingProperty
		{
			get
			{
				return m_matchingProperty;
			}
		}


		/// <summary>
		/// Holds the matched name, or the matched ordinal as decimal text. It follows the same
		/// lifetime as MatchingProperty.
		/// </summary>
		internal string MatchingValue
		{
			get
			{
				return m_matchingValue;
			}
		}


		/// <summary>
		/// A side with both name and ordinal prints as "(name,ordinal)". For example, new
		/// U2BulkCopyColumnMapping(2, "dest") prints "Source = 2, Destination = DEST".
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();

			builder.Append("Source = ");
			if ((m_srcColName != null) && (m_srcOrdinal != -1))
				builder.Append(string.Format("({0},{1})", m_srcColName, m_srcOrdinal));
			else if (m_srcOrdinal != -1)
				builder.Append(m_srcOrdinal);
			else if (m_srcColName != null)
				builder.Append(m_srcColName);
			else
				builder.Append("null");

			builder.Append(", Destination = ");
			if ((m_destColName != null) && (m_destOrdinal != -1))
				builder.Append(string.Format("({0},{1})", m_destColName, m_destOrdinal));
			else if (m_destOrdinal != -1)
				builder.Append(m_destOrdinal);
			else if (m_destColName != null)
				builder.Append(m_destColName);
			else
				builder.Append("null");

			return builder.ToString();
		}


		/// <summary>
		/// On a match, both this object and other get the matched property and value. A false
		/// result leaves both objects' earlier matching values unchanged.
		/// </summary>
		internal bool SameSource(U2BulkCopyColumnMapping other)
		{
			bool result = false;

			// string.Compare here is case-sensitive. Unquoted "abc" and "ABC" are both stored as
			// "ABC" and match, but quoted "\"abc\"" is stored as "abc" and does not match "ABC".
			if ((m_srcColName != null) && (other.m_srcColName != null) && (string.Compare(m_srcColName, other.m_srcColName) == 0))
			{
				result                = true;
				m_matchingProperty    = "SourceColumn";
				m_matchingValue       = m_srcColName;
				other.m_matchingProperty = m_matchingProperty;
				other.m_matchingValue    = m_matchingValue;
			}

			// Ordinals are compared only when the names did not match, and a -1 on either side
			// never counts. For example, with ("X", 3) against ("Y", 3) the names differ, so the
			// result is SourceOrdinal with value "3".
			if ((result == false) && (m_srcOrdinal != -1) && (other.m_srcOrdinal != -1) && (m_srcOrdinal == other.m_srcOrdinal))
			{
				result                = true;
				m_matchingProperty    = "SourceOrdinal";
				m_matchingValue       = m_srcOrdinal.ToString();
				other.m_matchingProperty = m_matchingProperty;
				other.m_matchingValue    = m_matchingValue;
			}

			return result;
		}


		/// <summary>
		/// Mirrors SameSource for the destination side, recording "DestinationColumn" or
		/// "DestinationOrdinal" on both objects.
		/// </summary>
		internal bool SameDestination(U2BulkCopyColumnMapping other)
		{
			bool result = false;

			if ((m_destColName != null) && (other.m_destColName != null) && (string.Compare(m_destColName, other.m_destColName) == 0))
			{
				result                = true;
				m_matchingProperty    = "DestinationColumn";
				m_matchingValue       = m_destColName;
				other.m_matchingProperty = m_matchingProperty;
				other.m_matchingValue    = m_matchingValue;
			}

			if ((result == false) && (m_destOrdinal != -1) && (other.m_destOrdinal != -1) && (m_destOrdinal == other.m_destOrdinal))
			{
				result                = true;
				m_matchingProperty    = "DestinationOrdinal";
				m_matchingValue       = m_destOrdinal.ToString();
				other.m_matchingProperty = m_matchingProperty;
				other.m_matchingValue    = m_matchingValue;
			}
			return result;
		}


		/// <summary>
		/// Uses only the source side: the ordinal's text with the source name appended. For
		/// example, ordinal -1 and name "A" hash the string "-1A".
		/// </summary>
		public override int GetHashCode()
		{
			string value = m_srcOrdinal.ToString();

			if (m_srcColName != null)
				value += m_srcColName;

			return value.GetHashCode();
		}


		/// <summary>
		/// True when either side matches. SameDestination runs only if SameSource fails, and a true
		/// result overwrites the matching fields on both objects.
		/// </summary>
		public override bool Equals(object inValue)
		{
			U2BulkCopyColumnMapping other = inValue as U2BulkCopyColumnMapping;

			if (other == null)
				return false;

			return SameSource(other) || SameDestination(other);
		}


		/// <summary>
		/// MemberwiseClone copies every field, including MatchingProperty and MatchingValue. Later
		/// setter calls on the copy do not change this instance.
		/// </summary>
		internal U2BulkCopyColumnMapping ShallowCopy()
		{
			return (U2BulkCopyColumnMapping)this.MemberwiseClone();
		}


		internal enum Part { None=0, Name=1, Ordinal=2 };

		// Members
		private string m_srcColName      = null;
		private string m_destColName     = null;
		/// <summary>
		/// Written only by SameSource and SameDestination, always as a pair.
		/// </summary>
		private string m_matchingProperty = null;
		private string m_matchingValue   = null;
		/// <summary>
		/// -1 marks an ordinal as unset. ToString and the Same* methods test for exactly this
		/// value.
		/// </summary>
		private int m_srcOrdinal      = -1;
		private int m_destOrdinal     = -1;

    /// <summary>
    /// pdApi* helpers pack the external category and pdFnc* helpers the internal one, which keeps
    /// public-API and internal trace IDs apart.
    /// </summary>
    internal static UInt32 ECF_ID_CAT_INTERNAL_API = 0x02;             /* Internal Only API       */
    internal static UInt32 ECF_ID_CAT_EXTERNAL_API = 0x03;             /* External API            */


    internal static UInt32 PROD_DB2   = 3;
    internal static UInt32 SQLT_NMP   = 84;
    /// <summary>
    /// ECF_ID_PACK uses the literal shifts 16, 19 and 27 rather than these fields, so editing these
    /// fields does not change any packed ID.
    /// </summary>
    internal static UInt32 ECF_ID_CAT_SHIFT = 16;
    internal static UInt32 ECF_ID_COMP_SHIFT = 19;
    internal static UInt32 ECF_ID_PROD_SHIFT = 27;

    /// <summary>
    /// The type code sent with each traced value. In every call shown, the size argument next to it
    /// is 0.
    /// </summary>
    internal static UInt32 PD_TYPE_BOOL              = 33;
    internal static UInt32 PD_TYPE_STRING            = 33;
    internal static UInt32 PD_TYPE_SINT              = 33;
    internal static UInt32 PD_TYPE_UINT              = 33;
    internal static UInt32 PD_TYPE_PTR               = 33;
    internal static UInt32 PD_TYPE_HEXDUMP           = 33;
    internal static UInt32 PD_TYPE_DECIMAL           = 33;
    internal static UInt32 PD_TYPE_NMP_CONNECTIONSTRING = 33;

    /// <summary>
    /// The parts fall in separate bit ranges only while func &lt; 65536, cat &lt; 8 and comp &lt;
    /// 256. For example, func 704 with cat 3, comp 84 and prod 3 gives 704 + 196608 + 44040192 +
    /// 402653184 = 446890688.
    /// </summary>
    internal static UInt32 ECF_ID_PACK(UInt32 prod, UInt32 comp, UInt32 cat, UInt32 func)
    {
        return (func | (cat << 16) | (comp << 19) | (prod << 27));
    }

    internal static UInt32 NMP_API_ID(UInt32 fnc)
    {
        return (ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_EXTERNAL_API, fnc));
    }

    internal static UInt32 NMP_FNC_ID(UInt32 fnc)
    {
        return (ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_INTERNAL_API, fnc));
    }

    /// <summary>
    /// Each pdApi* wrapper converts the bare function number with NMP_API_ID and forwards the rest
    /// unchanged. Entry calls are matched by a pdApiExit call with the same number.
    /// </summary>
    internal static void pdApiEntry(UInt32 fnc)
    {
        U2Trace.PDEntry(NMP_API_ID(fnc));
    }


    internal static void pdApiEntry1(UInt32 fnc, UInt32 t1, int s1, object d1)
    {
        U2Trace.PDEntry1(NMP_API_ID(fnc), t1, s1, d1);
    }


    internal static void pdApiEntry2(UInt32 fnc, UInt32 t1, int s1, object d1, UInt32 t2, int s2, object d2)
    {
        U2Trace.PDEntry2(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2);
    }


    internal static void pdApiEntry3(UInt32 fnc, UInt32 t1, int s1, object d1, UInt32 t2, int s2, object d2, UInt32 t3, int s3, object d3)
    {
        U2Trace.PDEntry3(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3);
    }


    internal static void pdApiEntry4(UInt32 fnc, UInt32 t1, int s1, object d1, UInt32 t2, int s2, object d2, UInt32 t3, int s3, object d3,
                                     UInt32 t4, int s4, object d4)
    {
        U2Trace.PDEntry4(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
    }


    internal static void pdApiEntry5(UInt32 fnc, UInt32 t1, int s1, object d1, UInt32 t2, int s2, object d2, UInt32 t3, int s3, object d3,
                                     UInt32 t4, int s4, object d4, UInt32 t5, int s5, object d5)
    {
        U2Trace.PDEntry5(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5);
    }


    internal static void pdApiEntry7(UInt32 fnc, UInt32 t1, int s1, object d1, UInt32 t2, int s2, object d2, UInt32 t3, int s3,
                                     object d3, UInt32 t4, int s4, object d4, UInt32 t5, int s5, object d5, UInt32 t6, int s6,
                                     object d6, UInt32 t7, int s7, object d7)
    {
        U2Trace.PDEntry7(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5, t6, s6, d6, t7, s7, d7);
    }


    /// <summary>
    /// Reports return code 0 and value 0. pdApiExitRC below takes the caller's return code instead.
    /// </summary>
    internal static void pdApiExit(UInt32 fnc)
    {
        UInt64 val = 0;
        U2Trace.PDExit(NMP_API_ID(fnc), 0, val);       
    }


    internal static void pdApiExitRC(UInt32 fnc, int rc)
    {
        UInt64 val = 0;
        U2Trace.PDExit(NMP_API_ID(fnc), rc, val);
    }


    /// <summary>
    /// The Exit variants add one or more traced values after the return code and the fixed value 0.
    /// </summary>
    internal static void pdApiExit1(UInt32 fnc, int rc, UInt32 t1, int s1, object d1)
    {
        UInt64 val = 0;
        U2Trace.PDExit1(NMP_API_ID(fnc), rc, val, t1, s1, d1);
    }


    internal static void pdApiExit2(UInt32 fnc, int rc, UInt32 t1, int s1, object d1, UInt32 t2, int s2, object d2)
    {
        UInt64 val = 0;
        U2Trace.PDExit2(NMP_API_ID(fnc), rc, val, t1, s1, d1, t2, s2, d2);
    }


    internal static void pdApiExit3(UInt32 fnc, int rc, UInt32 t1, int s1, object d1, UInt32 t2, int s2, object d2, UInt32 t3, int s3, object d3)
    {
        UInt64 val = 0;
        U2Trace.PDExit3(NMP_API_ID(fnc), rc, val, t1, s1, d1, t2, s2, d2, t3, s3, d3);
    }


    /// <summary>
    /// The probe number tells apart trace points within one function; the constructors above use
    /// 10.
    /// </summary>
    internal static void pdApiData1(UInt32 fnc, UInt32 probe, UInt32 t1, int s1, object d1)
    {
        U2Trace.PDData1(NMP_API_ID(fnc), probe, t1, s1, d1);
    }


    internal static void pdApiData2(UInt32 fnc, UInt32 probe, UInt32 t1, int s1, object d1, UInt32 t2, int s2, object d2)
    {
        U2Trace.PDData2(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2);
    }


    internal static void pdApiData3(UInt32 fnc, UInt32 probe, UInt32 t1, int s1, object d1, UInt32 t2, int s2, object d2, UInt32 t3, int s3, object d3)
    {
        U2Trace.PDData3(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3);
    }


    internal static void pdApiData4(UInt32 fnc, UInt32 probe, UInt32 t1, int s1, object d1, UInt32 t2, int s2, object d2, UInt32 t3, int s3, object d3,
                                    UInt32 t4, int s4, object d4)
    {
        U2Trace.PDData4(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
    }


    /// <summary>
    /// Same shapes as the pdApi* helpers, but the ID is packed with the internal category through
    /// NMP_FNC_ID.
    /// </summary>
    internal static void pdFncEntry(UInt32 fnc)
    {
        U2Trace.PDEntry(NMP_FNC_ID(fnc));
    }


    internal static void pdFncEntry1(UInt32 fnc, UInt32 t1, int s1, object oData1)
    {
        U2Trace.PDEntry1(NMP_FNC_ID(fnc), t1, s1, oData1);
    }


    internal static void pdFncEntry2(UInt32 fnc, UInt32 t1, int s1, Object oData1, UInt32 t2, int s2, Object oData2)
    {
        U2Trace.PDEntry2(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2);
    }


    internal static void pdFncEntry3(UInt32 fnc, UInt32 t1, int s1, object oData1, UInt32 t2, int s2, object oData2, UInt32 t3, int s3, object oData3)
    {
        U2Trace.PDEntry3(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3);
    }


    internal static void pdFncEntry4(UInt32 fnc, UInt32 t1, int s1, object oData1, UInt32 t2, int s2, object oData2, UInt32 t3, int s3, object oData3,
                                     UInt32 t4, int s4, object oData4)
    {
        U2Trace.PDEntry4(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4);
    }


    internal static void pdFncEntry5(UInt32 fnc, UInt32 t1, int s1, object oData1, UInt32 t2, int s2, object oData2, UInt32 t3, int s3,
                                     object oData3, UInt32 t4, int s4, object oData4, UInt32 t5, int s5, object oData5)
    {
        U2Trace.PDEntry5(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4, t5, s5, oData5);
    }


    internal static void pdFncExit(UInt32 fnc)
    {
        UInt64 val = 0;
        U2Trace.PDExit(NMP_FNC_ID(fnc), 0, val);
    }


    internal static void pdFncExitRC(UInt32 fnc, int rc)
    {
        UInt64 val = 0;
        U2Trace.PDExit(NMP_FNC_ID(fnc), rc, val);
    }


    internal static void pdFncExit1(UInt32 fnc, int rc, UInt32 t1, int s1, object d1)
    {
        UInt64 val = 0;
        U2Trace.PDExit1(NMP_FNC_ID(fnc), rc, val, t1, s1, d1);
    }


    internal static void pdFncExit2(UInt32 fnc, int rc, UInt32 t1, int s1, object d1, UInt32 t2, int s2, object d2)
    {
        UInt64 val = 0;
        U2Trace.PDExit2(NMP_FNC_ID(fnc), rc, val, t1, s1, d1, t2, s2, d2);
    }


    /// <summary>
    /// Sends a fixed "PROBE ONLY" string as the single data item, marking a point reached without
    /// tracing any value.
    /// </summary>
    internal static void pdFncData(UInt32 fnc, UInt32 probe)
    {
        U2Trace.PDData1(NMP_FNC_ID(fnc), probe, PD_TYPE_STRING, 0, "PROBE ONLY");
    }


    internal static void pdFncData1(UInt32 fnc, UInt32 probe, UInt32 t1, int s1, object d1)
    {
        U2Trace.PDData1(NMP_FNC_ID(fnc), probe, t1, s1, d1);
    }


    internal static void pdFncData2(UInt32 fnc, UInt32 probe, UInt32 t1, int s1, object d1, UInt32 t2, int s2, object d2)
    {
        U2Trace.PDData2(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2);
    }


    internal static void pdFncData3(UInt32 fnc, UInt32 probe, UInt32 t1, int s1, object d1, UInt32 t2, int s2, object d2, UInt32 t3, int s3, object d3)
    {
        U2Trace.PDData3(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3);
    }


    internal static void pdFncData4(UInt32 fnc, UInt32 probe, UInt32 t1, int s1, object d1, UInt32 t2, int s2, object d2, UInt32 t3, int s3, object d3,
                                    UInt32 t4, int s4, object d4)
    {
        U2Trace.PDData4(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
    }


    internal static void pdFncData5(UInt32 fnc, UInt32 probe, UInt32 t1, int s1, object d1, UInt32 t2, int s2, object d2, UInt32 t3, int s3, object d3,
                                       UInt32 t4, int s4, object d4, UInt32 t5, int s5, object d5)
    {
        U2Trace.PDData5(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5);
    }


    /// <summary>
    /// The ID is packed with NMP_API_ID, the external category, like the pdApi* helpers.
    /// </summary>
    internal static void pdFncStackTrace(UInt32 fnc, UInt32 probe)
    {
        U2Trace.PDStackTrace(NMP_API_ID(fnc), probe);
    }


    internal static void pdTraceCodePath(UInt32 nbit)
    {
    }
  }
}
