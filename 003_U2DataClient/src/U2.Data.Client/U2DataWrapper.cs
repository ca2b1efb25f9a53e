/*
 * Holds one typed database value for a parameter or result column, with a type tag in m_dwType
 * choosing which of the many private value fields is live, plus null, default and dirty flags.
 * Values come in through the typed property setters, the *Checked setters or the object-taking
 * SetValue. They go out through the typed getters, through GetValue, which returns
 * System.DBNull.Value for null, or through GetDB2Value, which returns provider types with per-type
 * Null instances. Character, binary and XML stream columns are not read when they arrive: their
 * U2Clob, U2Blob or U2Xml is built on first access from the column number and the parent
 * collection's command, then held until DisposeLob. FillParamInfo and MarshalToNative copy a value
 * into a native parameter buffer, SaveOriginal snapshots the wrapper for cursors that keep
 * originals, and the static helpers at the end hold the trace entry, exit and data functions with
 * their id-packing arithmetic and constants.
 */
using System;
using System.Text;
using System.Data;
using System.Runtime.CompilerServices;
using U2.Data.ClientTypes;

namespace U2.Data.Client
{
	/// <summary>
	/// A U2DataWrapper instance holds one value either of a paramter or a command or an U2Out param or a result set.
	/// </summary>
	///
	internal sealed partial class U2DataWrapper
	{
		/// <summary>
		/// Owning collection that CacheData and Command read through with no null check, so the
		/// stream accessors and XmlBytesValue need it set. Only the U2TimeStampValue setter
		/// tolerates it being null.
		/// </summary>
		private U2DataWrapperCollection m_parent;
		/// <summary>
		/// True when the value is SQL null. While it is set, the typed value fields keep whatever
		/// they held before, and most getters throw InvalidCast instead of returning them.
		/// </summary>
		private bool m_bDBNull;
		/// <summary>
		/// Set only by SetDefault. It is cleared by the DBNull setter, SetValue, the *Checked
		/// setters and both result-set initializers. A default wrapper is also null.
		/// </summary>
		private bool m_bDefault;
		/// <summary>
		/// Marks an unsaved change. The DBNull setter, SetDefault, SetValue and the *Checked
		/// setters set it; the typed property setters such as Int32Value do not; the result-set
		/// initializers clear it.
		/// </summary>
		private bool m_bDirty;
		/// <summary>
		/// When true, SaveOriginal keeps a copy of this wrapper in m_originalValue; when false, it
		/// drops any copy.
		/// </summary>
		private bool m_bKeepOriginal;
		/// <summary>
		/// Snapshot made by SaveOriginal, or null after InitForResultSet or whenever KeepOriginal
		/// is off at save time.
		/// </summary>
		private U2DataWrapper m_originalValue;
		private Int16 m_Int16Value;
		private Int32 m_Int32Value;
		private Int64 m_Int64Value;
		private Single m_SingleValue;
		private Double m_DoubleValue;
		private TimeSpan m_TimeSpanValue;
		private Int32 m_XmlStreamLength;
		private U2.Data.ClientTypes.U2Decimal m_U2DecimalValue;
		private U2.Data.ClientTypes.U2DecimalFloat m_U2DecimalFloatValue;
		/// <summary>
		/// One timestamp field backs the DateTime, U2TimeStamp and U2TimeStampExt tags.
		/// DateTimeValue also overwrites it when it converts a TimeSpan.
		/// </summary>
		private U2.Data.ClientTypes.U2TimeStamp m_U2TimeStampValue;
		private U2.Data.ClientTypes.U2Real370 m_U2Real370Value;
		/// <summary>
		/// Holds the value for both the String and CharacterStream tags. For a stream it stays null
		/// until U2ClobValue first builds it.
		/// </summary>
		private U2.Data.ClientTypes.U2Clob m_U2Clob;
		/// <summary>
		/// Shared by the Bytes, RowId and BinaryStream tags. For BinaryStream it is built lazily by
		/// U2BlobValue.
		/// </summary>
		private U2.Data.ClientTypes.U2Blob m_U2Blob;
		/// <summary>
		/// Shared by the XmlBytes and XmlStream tags. For XmlStream it is built lazily by
		/// U2XmlValue.
		/// </summary>
		private U2.Data.ClientTypes.U2Xml m_U2Xml;
		/// <summary>
		/// Type tag that every getter, GetValue, GetDB2Value, SetValue and the *Checked setters
		/// branch on. The typed property setters overwrite it.
		/// </summary>
		private DWTypes m_dwType;
		/// <summary>
		/// Column number handed to the stream readers when a character, binary or XML stream is
		/// opened for this column.
		/// </summary>
		internal Int32 m_iCol;
		internal Int16 m_testFlag;

		internal bool IsSetAsDefault()
		{
			return m_bDefault;
		}

		internal void SetDefault()
		{
			// Only the first call has an effect: it marks the wrapper default, dirty and null
			// together. A repeat call after Dirty was cleared leaves the wrapper clean.
			if (!m_bDefault)
			{
				m_bDefault = true;
				m_bDirty = true;
				m_bDBNull = true;
			}
		}

		// Releases the cached large object instances.
		internal void DisposeLob()
		{
			// After this, the next U2ClobValue, U2BlobValue or U2XmlValue on a stream tag opens a
			// fresh reader. For the String, Bytes, RowId and XmlBytes tags, the only held copy of
			// the value is dropped.
			m_U2Clob = null;
			m_U2Blob = null;
			m_U2Xml = null;
		}

		internal bool CacheData
		{
			// CacheData and Command are read through the parent on every access, so LOB instances
			// built later follow the parent's setting at that moment.
			get { return m_parent.CacheData; }
		}

		internal U2Command Command
		{
			get { return m_parent.Command; }
		}

		internal bool IsStream
		{
			get
			{
				return m_dwType == DWTypes.CharacterStream ||
					m_dwType == DWTypes.BinaryStream ||
					m_dwType == DWTypes.XmlStream;
			}
		}

		// Reads a streamed value into its cached instance.
		internal void MaterializeStream()
		{
			// Only non-null stream tags are read. GetDB2Value's result is discarded; the call is
			// made for the cached LOB instance it leaves in the field.
			if (!m_bDBNull && IsStream)
				GetDB2Value();
		}

		internal bool KeepOriginal
		{
			get { return m_bKeepOriginal; }
			set { m_bKeepOriginal = value; }
		}

		internal U2DataWrapper OriginalValue
		{
			get { return m_originalValue; }
		}

		// Constructs U2DataWrapper with given parent DW collection and a specific column.
		// The constructor only creates an instance of this class and sets some initial
		// values. This constructor is used in the case where the value is requested 
		// directly from the database.
		//
		// @:param parent - U2DataWrapperCollection.
		//        iCol    - column number this instance is bound.
		//               
		// @return void
		// 
		internal U2DataWrapper(U2DataWrapperCollection parent, Int32 iCol)
		{
			// Tracing records the column number on entry. No type is set here, so the tag keeps
			// the enum's default until a setter or DWType assigns one.
			pdFncEntry1(224, PD_TYPE_SINT, 0, iCol);

			this.m_parent = parent;
			this.m_iCol = iCol;

			pdFncExit(224);
		}

		internal bool DBNull
		{
			get { return m_bDBNull; }
			// Unlike DBNullValue, assigning here also clears the default flag and marks the
			// wrapper dirty, so the assignment counts as a change.
			set
			{
				m_bDBNull = value;
				m_bDefault = false;
				m_bDirty = true;
			}
		}

		internal bool DBNullValue
		{
			// Changes only the null flag and leaves Default and Dirty as they were, so the
			// assignment does not count as a change.
			set { m_bDBNull = value; }
		}

		internal bool Dirty
		{
			get { return m_bDirty; }
			set { m_bDirty = value; }
		}

		internal bool IsXml
		{
			get
			{
				if (m_dwType == DWTypes.XmlBytes || m_dwType == DWTypes.XmlStream)
					return true;
				return false;
			}
		}

		internal Int16 Int16Value
		{
			get
			{
				// Typed getters need both the matching tag and a non-null value. For example,
				// asking an Int32 wrapper for Int16Value throws rather than narrowing.
				if (m_dwType != DWTypes.Int16 || m_bDBNull)
					throw ADP.InvalidCast();
				return m_Int16Value;
			}
			set
			{
				// Typed setters retag the wrapper and clear null, but they leave Dirty and Default
				// untouched, unlike SetInt16ValueChecked.
				m_dwType = DWTypes.Int16;
				m_Int16Value = value;
				m_bDBNull = false;
			}
		}

		internal Int32 Int32Value
		{
			get
			{
				if (m_dwType != DWTypes.Int32 || m_bDBNull)
					throw ADP.InvalidCast();
				return m_Int32Value;
			}
			set
			{
				m_dwType = DWTypes.Int32;
				m_Int32Value = value;
				m_bDBNull = false;
			}
		}

		internal Int64 Int64Value
		{
			get
			{
				if (m_dwType != DWTypes.Int64 || m_bDBNull)
					throw ADP.InvalidCast();
				return m_Int64Value;
			}
			set
			{
				m_dwType = DWTypes.Int64;
				m_Int64Value = value;
				m_bDBNull = false;
			}
		}

		internal Single SingleValue
		{
			get
			{
				if (m_dwType != DWTypes.Single || m_bDBNull)
					throw ADP.InvalidCast();
				if (m_dwType == DWTypes.Single)
					return m_SingleValue;
				return (Single) (Double) m_U2Real370Value;
			}
			set
			{
				m_dwType = DWTypes.Single;
				m_SingleValue = value;
				m_bDBNull = false;
			}
		}

		internal Double DoubleValue
		{
			get
			{
				// Three tags are accepted: Double returns its own field, U2Real370 returns the
				// inner Value, and U2DecimalFloat is converted by cast.
				if ((m_dwType != DWTypes.Double && m_dwType != DWTypes.U2Real370 && m_dwType != DWTypes.U2DecimalFloat) || m_bDBNull)
					throw ADP.InvalidCast();
				if (m_dwType == DWTypes.Double)
					return m_DoubleValue;
				if (m_dwType == DWTypes.U2Real370)
					return m_U2Real370Value.Value;
				return (Double) m_U2DecimalFloatValue;
			}
			set
			{
				// A wrapper already tagged U2Real370 keeps that tag and stores the double through
				// a U2Real370 cast. Any other tag, including Int32, is retagged to Double.
				if (m_dwType == DWTypes.U2Real370)
				{
					U2Real370Value = (U2.Data.ClientTypes.U2Real370) value;
					return;
				}
				m_dwType = DWTypes.Double;
				m_DoubleValue = value;
				m_bDBNull = false;
			}
		}

		internal U2.Data.ClientTypes.U2Real370 U2Real370Value
		{
			get
			{
				if (m_dwType != DWTypes.U2Real370 || m_bDBNull)
					throw ADP.InvalidCast();
				return m_U2Real370Value;
			}
			set
			{
				m_dwType = DWTypes.U2Real370;
				m_U2Real370Value = value;
				m_bDBNull = false;
			}
		}

		internal DateTime DateTimeValue
		{
			get
			{
				// TimeSpan is accepted here as well, so a time column can be read as a DateTime.
				if ((m_dwType != DWTypes.DateTime && m_dwType != DWTypes.U2TimeStamp &&
					m_dwType != DWTypes.U2TimeStampExt && m_dwType != DWTypes.TimeSpan) || m_bDBNull)
					throw ADP.InvalidCast();
				// The time is rebuilt into the shared timestamp field from hours, minutes and
				// seconds only, on a fixed date part. Days and fractions are dropped, so
				// 1.02:03:04.5 yields 02:03:04. Every read overwrites m_U2TimeStampValue.
				if (m_dwType == DWTypes.TimeSpan)
					m_U2TimeStampValue = new U2.Data.ClientTypes.U2TimeStamp(1200, 1, 1, m_TimeSpanValue.Hours, m_TimeSpanValue.Minutes, m_TimeSpanValue.Seconds, 0);
				return (DateTime) m_U2TimeStampValue;
			}
		}

		internal TimeSpan TimeSpanValue
		{
			get
			{
				if (m_dwType != DWTypes.TimeSpan || m_bDBNull)
					throw ADP.InvalidCast();
				return m_TimeSpanValue;
			}
			set
			{
				m_dwType = DWTypes.TimeSpan;
				m_TimeSpanValue = value;
				m_bDBNull = false;
			}
		}

        /// <summary>
        /// Formats the live value as text and throws InvalidCast when the value is null or the tag
        /// has no branch. Numeric ToString calls use the current culture. calledFrom matters only
        /// for the timestamp and time tags, where the exact string GetU2String selects the
        /// provider-type formatting and any other caller gets the alternative.
        /// </summary>
        internal string GetStringValue(string calledFrom)
        {
            string strReturn = null;

            if (!m_bDBNull)
            {
                // String reads the held clob directly, while CharacterStream goes through
                // U2ClobValue so the stream reader is created on first use.
                if (m_dwType == DWTypes.String)
                    strReturn = m_U2Clob.Value;
                else if (m_dwType == DWTypes.CharacterStream)
                    strReturn = this.U2ClobValue().Value;
                else if (m_dwType == DWTypes.Int16)
                    strReturn = m_Int16Value.ToString();
                else if (m_dwType == DWTypes.Int32)
                    strReturn = m_Int32Value.ToString();
                else if (m_dwType == DWTypes.Int64)
                    strReturn = m_Int64Value.ToString();
                else if (m_dwType == DWTypes.Single)
                    strReturn = m_SingleValue.ToString();
                else if (m_dwType == DWTypes.Double)
                    strReturn = m_DoubleValue.ToString();
                else if (m_dwType == DWTypes.DateTime)
                    strReturn = m_U2TimeStampValue.ToString();
                else if (m_dwType == DWTypes.U2TimeStamp || m_dwType == DWTypes.U2TimeStampExt)
                {
                    // The comparison is exact and case-sensitive, so a caller passing
                    // "GetU2string" gets the second branch.
                    if (calledFrom == "GetU2String")
                        strReturn = m_U2TimeStampValue.ToString();
                    else
                        strReturn = m_U2TimeStampValue.U2TimeStamp_GetStringValue;
                }
                // The type may be changed if it is called from GetString. 
                // Otherwise, do the same as GetU2String.
                else if (m_dwType == DWTypes.TimeSpan)
                {
                    // Same switch for time: GetU2String formats through U2Time, while other
                    // callers get TimeSpan.ToString, for example 02:03:04.
                    if (calledFrom == "GetU2String")
                        strReturn = (new U2Time(m_TimeSpanValue)).ToString();
                    else
                        strReturn = m_TimeSpanValue.ToString(); 
                }
                else if (m_dwType == DWTypes.Bytes || m_dwType == DWTypes.RowId)
                    strReturn = m_U2Blob.ToString();
                else if (m_dwType == DWTypes.BinaryStream)
                    strReturn = this.U2BlobValue().ToString();
                else if (m_dwType == DWTypes.XmlBytes || m_dwType == DWTypes.XmlStream)
                    strReturn = this.U2XmlValue().GetString();
                else if (m_dwType == DWTypes.U2Decimal)
                    strReturn = m_U2DecimalValue.ToString();
                else if (m_dwType == DWTypes.U2DecimalFloat)
                    strReturn = m_U2DecimalFloatValue.ToString();
                else if (m_dwType == DWTypes.U2Real370)
                    strReturn = m_U2Real370Value.ToString();
                else
                    throw ADP.InvalidCast();
            }
            else
                throw ADP.InvalidCast();

            return strReturn;
        }

		internal string StringValue
		{
			set
			{
				// Retags as String and wraps the text in a new U2Clob with the cache flag forced
				// to true, whereas LobStringValue follows the parent's CacheData.
				m_dwType = DWTypes.String;
				m_U2Clob = new U2.Data.ClientTypes.U2Clob(value, true);
				m_bDBNull = false;
			}
		}

		internal string LobStringValue
		{
			set
			{
				// Does not touch m_dwType, so the tag must already be set, for example to
				// CharacterStream. Otherwise later reads branch on whatever tag was there before.
				m_U2Clob = new U2.Data.ClientTypes.U2Clob(value, CacheData);
				m_bDBNull = false;
			}
		}

        internal char GetCharValue()
        {
            // Only String and CharacterStream values of exactly one character convert: "a" returns
            // 'a', while "" and "ab" throw InvalidCast, as do null values and every other tag.
            if (!m_bDBNull)
            {
                string strVal;

                if (m_dwType == DWTypes.String)
                    strVal = m_U2Clob.Value;
                else if (m_dwType == DWTypes.CharacterStream)
                    strVal = this.U2ClobValue().Value;
                else
                    strVal = null;

                if (strVal != null && strVal.Length == 1)
                    return strVal[0];
            }

            throw ADP.InvalidCast();
        }

        internal byte[] GetBytesValue()
        {
            // Bytes and RowId return the blob's InternalBytes, and BinaryStream reads through
            // U2BlobValue and returns Value. A null value or any other tag throws.
            if (!m_bDBNull)
            {
                if (m_dwType == DWTypes.Bytes || m_dwType == DWTypes.RowId)
                    return m_U2Blob.InternalBytes;
                else if (m_dwType == DWTypes.BinaryStream)
                    return this.U2BlobValue().Value;
            }

            throw ADP.InvalidCast();
        }

		internal byte[] BytesValue
		{
			set
			{
				// Attaches the bytes with the cache flag forced to true; LobBytesValue uses
				// CacheData instead and keeps the current tag.
				m_dwType = DWTypes.Bytes;
				m_U2Blob = new U2.Data.ClientTypes.U2Blob();
				m_U2Blob.Attach(value, true);
				m_bDBNull = false;
			}
		}

		internal byte[] LobBytesValue
		{
			set
			{
				// Like LobStringValue, this leaves m_dwType alone, so the caller sets the tag
				// first.
				m_U2Blob = new U2.Data.ClientTypes.U2Blob();
				m_U2Blob.Attach(value, CacheData);
				m_bDBNull = false;
			}
		}

		internal byte[] XmlBytesValue
		{
			set
			{
				// Retags as XmlBytes and attaches the bytes to a new U2Xml using CacheData, which
				// requires the parent to be set.
				m_dwType = DWTypes.XmlBytes;
				m_U2Xml = new U2.Data.ClientTypes.U2Xml( null);
				m_U2Xml.Attach(value, CacheData);
				m_bDBNull = false;
			}
		}

		internal Int32 CharacterStreamLength
		{
			set
			{
				// Only marks the wrapper as a non-null character stream. No reader opens until
				// U2ClobValue runs, and if m_U2Clob is already non-null, U2ClobValue returns that
				// held instance instead.
				m_dwType = DWTypes.CharacterStream;
				m_bDBNull = false;
			}
		}

		internal Int32 BinaryStreamLength
		{
			set
			{
				// Same pattern for binary streams: the reader is opened later by U2BlobValue, and
				// an already-held m_U2Blob is reused.
				m_dwType = DWTypes.BinaryStream;
				m_bDBNull = false;
			}
		}

		internal Int32 XmlStreamLength
		{
			set
			{
				// Same pattern for XML: the stream is opened later by U2XmlValue.
				m_dwType = DWTypes.XmlStream;
				m_XmlStreamLength = value;
				m_bDBNull = false;
			}
		}

		internal U2.Data.ClientTypes.U2Decimal U2DecimalValue
		{
			get
			{
				// A U2DecimalFloat value is converted through its Value to U2Decimal, so either
				// decimal tag can be read here.
				if ((m_dwType != DWTypes.U2Decimal && m_dwType != DWTypes.U2DecimalFloat) || m_bDBNull)
					throw ADP.InvalidCast();
				if (m_dwType == DWTypes.U2Decimal)
					return m_U2DecimalValue;
				return (U2.Data.ClientTypes.U2Decimal) m_U2DecimalFloatValue.Value;
			}
			set
			{
				m_dwType = DWTypes.U2Decimal;
				m_U2DecimalValue = value;
				// The null flag comes from the value itself. A U2Decimal whose IsNull is true
				// makes the wrapper null while still tagging it U2Decimal.
				m_bDBNull = value.IsNull;
			}
		}

		internal U2.Data.ClientTypes.U2DecimalFloat U2DecimalFloatValue
		{
			get
			{
				if (m_dwType != DWTypes.U2DecimalFloat)
					throw ADP.InvalidCast();
				return m_U2DecimalFloatValue;
			}
			set
			{
				m_dwType = DWTypes.U2DecimalFloat;
				m_U2DecimalFloatValue = value;
				m_bDBNull = value.IsNull;
			}
		}

		internal U2.Data.ClientTypes.U2Date U2DateValue
		{
			get
			{
				// Only the DateTime tag qualifies, and the date is built from the shared timestamp
				// field's Value.
				if (m_dwType != DWTypes.DateTime || m_bDBNull)
					throw ADP.InvalidCast();
				return new U2.Data.ClientTypes.U2Date(m_U2TimeStampValue.Value);
			}
		}

		internal U2.Data.ClientTypes.U2TimeStamp U2TimeStampValue
		{
			get
			{
				if ((m_dwType != DWTypes.U2TimeStamp && m_dwType != DWTypes.U2TimeStampExt) || m_bDBNull)
					throw ADP.InvalidCast();
				if (m_dwType == DWTypes.TimeSpan && m_U2TimeStampValue.IsNull)
					m_U2TimeStampValue = new U2.Data.ClientTypes.U2TimeStamp(1200, 1, 1, m_TimeSpanValue.Hours, m_TimeSpanValue.Minutes, m_TimeSpanValue.Seconds, 0);
				return m_U2TimeStampValue;
			}
			set
			{
				// The tag depends on the live connection. When the server reports
				// VARIABLE_LEN_TIMESTAMP, the value is tagged U2TimeStampExt; otherwise it is
				// tagged U2TimeStamp, including when the parent, command or connection is null.
				if (m_parent != null && m_parent.Command != null && m_parent.Command.Connection != null &&
					m_parent.Command.Connection.ServerSupports(U2ServerFeatures.VARIABLE_LEN_TIMESTAMP))
					m_dwType = DWTypes.U2TimeStampExt;
				else
					m_dwType = DWTypes.U2TimeStamp;
				m_U2TimeStampValue = value;
				m_bDBNull = value.IsNull;
			}
		}

		// Returns the binary value, creating the streamed instance on first use.
		internal U2.Data.ClientTypes.U2Blob U2BlobValue()
		{
			// The first call on a non-null BinaryStream opens a U2BinaryStream over this column
			// through the parent's command and caches the resulting U2Blob. Later calls return the
			// same instance until DisposeLob clears it. A null stream gets the shared Null
			// instance instead.
			if (m_dwType == DWTypes.BinaryStream)
			{
				if (m_U2Blob == null)
				{
					if (!m_bDBNull)
						m_U2Blob = new U2.Data.ClientTypes.U2Blob(new U2BinaryStream(m_iCol, Command), CacheData);
					else
						m_U2Blob = U2.Data.ClientTypes.U2Blob.Null;
				}
			}
			else if (m_dwType == DWTypes.Bytes || m_dwType == DWTypes.RowId)
			{
				// Bytes and RowId are returned as held, except that a null wrapper replaces the
				// held blob with U2Blob.Null, discarding the earlier bytes.
				if (m_bDBNull)
					m_U2Blob = U2.Data.ClientTypes.U2Blob.Null;
			}
			else
				throw ADP.InvalidCast();
			return m_U2Blob;
		}

		// Returns the character value, creating the streamed instance on first use.
		internal U2.Data.ClientTypes.U2Clob U2ClobValue()
		{
			// Same lazy pattern as U2BlobValue, using a U2CharacterStream reader and the String
			// tag as the in-memory case.
			if (m_dwType == DWTypes.CharacterStream)
			{
				if (m_U2Clob == null)
				{
					if (!m_bDBNull)
						m_U2Clob = new U2.Data.ClientTypes.U2Clob(new U2CharacterStream(m_iCol, Command), CacheData);
					else
						m_U2Clob = U2.Data.ClientTypes.U2Clob.Null;
				}
			}
			else if (m_dwType == DWTypes.String)
			{
				if (m_bDBNull)
					m_U2Clob = U2.Data.ClientTypes.U2Clob.Null;
			}
			else
				throw ADP.InvalidCast();
			return m_U2Clob;
		}

		// Returns the XML value, creating the streamed instance on first use.
		internal U2.Data.ClientTypes.U2Xml U2XmlValue()
		{
			// Same lazy pattern again for XML, with XmlBytes as the in-memory case. The reader is
			// opened once and then cached.
			if (m_dwType == DWTypes.XmlStream)
			{
				if (m_U2Xml == null)
				{
					if (!m_bDBNull)
						m_U2Xml = new U2.Data.ClientTypes.U2Xml(new U2BinaryStream(m_iCol, 114, Command), CacheData);
					else
						m_U2Xml = U2.Data.ClientTypes.U2Xml.Null;
				}
			}
			else if (m_dwType == DWTypes.XmlBytes)
			{
				if (m_bDBNull)
					m_U2Xml = U2.Data.ClientTypes.U2Xml.Null;
			}
			else
				throw ADP.InvalidCast();
			return m_U2Xml;
		}

		internal DWTypes DWType
		{
			// Assigning the tag directly converts and clears no value field, so after a retag the
			// matching field still holds whatever it held before.
			get { return m_dwType; }
			set { m_dwType = value; }
		}

		/// <summary>
		/// Gets the data object in the column
		/// </summary>
		///
		internal object GetValue()
		{
			// Tracing logs the tag and the cache flag on entry. The finally block writes the exit
			// trace on every path, including a throw.
			pdFncEntry2(772, PD_TYPE_SINT, 0, (Int32) m_dwType, PD_TYPE_BOOL, 0, CacheData);

			try 
			{
				// Null wins over the tag, so any null wrapper returns System.DBNull.Value without
				// looking at its type.
				if (m_bDBNull)
				{
					return System.DBNull.Value;
				}
				else
				{
					switch (this.m_dwType)
					{
						case DWTypes.Int16:
							return  m_Int16Value;
						case DWTypes.Int32:
							return  m_Int32Value;
						case DWTypes.Int64:
							return  m_Int64Value;
						case DWTypes.Double:
							return  m_DoubleValue;
						// U2Real370 values are cast to double, so callers see a plain double
						// rather than the provider struct.
						case DWTypes.U2Real370:
							return (double) m_U2Real370Value;
						case DWTypes.Single:                  
							return  m_SingleValue;
						// U2Decimal is returned through ValueApproximate rather than as the held
						// struct.
						case DWTypes.U2Decimal:
							return  m_U2DecimalValue.ValueApproximate;
						case DWTypes.U2DecimalFloat:
							return  m_U2DecimalFloatValue.Value;
						// All three timestamp-backed tags return the shared timestamp field cast
						// to DateTime.
						case DWTypes.DateTime:
							return (DateTime) m_U2TimeStampValue;
						case DWTypes.U2TimeStamp:
						case DWTypes.U2TimeStampExt:
							return (DateTime) m_U2TimeStampValue;
						case DWTypes.TimeSpan:
							return m_TimeSpanValue;
						case DWTypes.String:
							return  m_U2Clob.Value;    
						case DWTypes.Bytes:
						case DWTypes.RowId:
							return  m_U2Blob.Value;
						case DWTypes.CharacterStream:
							U2ClobValue();     // Updates cached U2Clob instance.
							return  m_U2Clob.Value;
						case DWTypes.BinaryStream:
							U2BlobValue();	   // Updates cached U2Blob instance.
							return  m_U2Blob.Value;
						// XmlBytes uses the held instance directly, while XmlStream goes through
						// U2XmlValue to open the reader on first use.
						case DWTypes.XmlBytes:
							return  m_U2Xml.GetString();
						case DWTypes.XmlStream:
							return  U2XmlValue().GetString();
						// Any tag without a case throws InvalidCast, unlike GetDB2Value, which
						// returns null.
						default:
							throw ADP.InvalidCast();
					}                
				}
			}
			finally
			{
				pdFncExit(772);
			}
		}

		/// <summary>
		/// Gets the data object in the column
		/// </summary>
		///
		internal object GetDB2Value()
		{
			//pdin
			pdFncEntry(1104);
			try
			{
			
				// Unlike GetValue, the null check sits inside each case, so a null wrapper still
				// returns a typed Null instance such as U2Int32.Null. U2Real370 and the decimal
				// tags come back as the held structs.
				switch (this.m_dwType)
				{
					case DWTypes.Int16:
						if (!m_bDBNull)
							return new U2Int16( m_Int16Value);
						else
							return U2Int16.Null;			
					case DWTypes.Int32:
						if (!m_bDBNull)
							return new U2Int32( m_Int32Value);
						else
							return U2Int32.Null;		
					case DWTypes.Int64:
						if (!m_bDBNull)
							return new U2Int64( m_Int64Value);
						else
							return U2Int64.Null;
					case DWTypes.Double:
						if (!m_bDBNull)
							return new U2Double( m_DoubleValue);
						else
							return U2Double.Null;
					case DWTypes.U2Real370:
						if (!m_bDBNull)
							return  m_U2Real370Value;
						else
							return U2Real370.Null;
					case DWTypes.Single:
						if (!m_bDBNull)
							return new U2Real( m_SingleValue);
						else
							return U2Real.Null;					
					case DWTypes.U2Decimal:
						if (!m_bDBNull)
							return  m_U2DecimalValue;
						else
							return U2Decimal.Null;
					case DWTypes.U2DecimalFloat:
						if (!m_bDBNull)
							return  m_U2DecimalFloatValue;
						else
							return U2DecimalFloat.Null;
					// The DateTime tag yields a U2Date built from the timestamp's Value, while the
					// two timestamp tags return the held U2TimeStamp itself.
					case DWTypes.DateTime:
						if (!m_bDBNull)
							return new U2Date( m_U2TimeStampValue.Value);
						else
							return U2Date.Null;
					case DWTypes.U2TimeStamp:
					case DWTypes.U2TimeStampExt:
						if (!m_bDBNull)
							return  m_U2TimeStampValue;
						else
							return U2TimeStamp.Null;
					case DWTypes.TimeSpan:
						if (!m_bDBNull)
							return new U2Time( m_TimeSpanValue);
						else
							return U2Time.Null;
					// Bytes and RowId share m_U2Blob but convert to different provider types,
					// U2Binary and U2RowId.
					case DWTypes.Bytes:
						if (!m_bDBNull)
							return  m_U2Blob.ToU2Binary();
						else
							return U2Binary.Null;
					case DWTypes.RowId:
						if (!m_bDBNull)
							return  m_U2Blob.ToU2RowId();
						else
							return U2RowId.Null;
					case DWTypes.String:
						if (!m_bDBNull)
							return new U2String( m_U2Clob.Value);
						else
							return U2String.Null;
					case DWTypes.XmlBytes:
						if (!m_bDBNull)
							return  m_U2Xml;
						else
							return U2Xml.Null;
					// The stream cases delegate to the lazy accessors, so this call opens the
					// stream reader if it is not yet cached; MaterializeStream relies on that.
					case DWTypes.XmlStream:
						if (!m_bDBNull)
							return  U2XmlValue();
						else
							return U2Xml.Null;              
					case DWTypes.CharacterStream:
						if (!m_bDBNull)
							return  U2ClobValue();	
						else
							return U2Clob.Null;
					case DWTypes.BinaryStream:
						if (!m_bDBNull)
							return  U2BlobValue();
						else
							return U2Blob.Null;
					// An unrecognized tag returns null rather than throwing.
					default:
						return null;
				}                
			}
			finally
			{
				//pdout
				pdFncExit(1104);
			}
		}

		internal void SetValue(object inValue)
		{
			//pdin at flag | t1 = 33, s1 = 0, d1 = db type
			pdFncEntry1( 774, PD_TYPE_SINT, 0, (Int32) m_dwType);
  
			try 
			{
				// A value counts as null when it is a CLR null, System.DBNull, or an INullable
				// reporting IsNull. The previous typed field is then left as it was.
				bool isNullInterface = (inValue is U2.Data.ClientTypes.INullable);
				if (inValue == null ||
					(isNullInterface && ((U2.Data.ClientTypes.INullable) inValue).IsNull) ||
					(inValue is System.DBNull))
				{
					m_bDBNull = true;
				}
				else
				{
					// The flag is cleared before the type checks. A mismatched value that throws
					// below therefore still leaves the wrapper non-null, with Dirty and Default
					// unchanged.
					m_bDBNull = false;
					switch (this.m_dwType)
					{
						case DWTypes.Int16:
							// Matching uses exact GetType equality, so no widening or narrowing
							// happens. For example, a boxed int passed to an Int16 wrapper throws
							// InvalidCast.
							if (inValue.GetType() == typeof(U2.Data.ClientTypes.U2Int16))
								m_Int16Value = (Int16) (U2.Data.ClientTypes.U2Int16) inValue;
							else if (inValue.GetType() == typeof(Int16))
								m_Int16Value = (Int16) inValue;
							else 
								throw ADP.InvalidCast();
							break;
						case DWTypes.Int32:
							if (inValue.GetType() == typeof(U2.Data.ClientTypes.U2Int32))
								m_Int32Value = (Int32) (U2.Data.ClientTypes.U2Int32) inValue;
							else if (inValue.GetType() == typeof(Int32))
								m_Int32Value = (Int32) inValue;
							else 
								throw ADP.InvalidCast();
							break;
						case DWTypes.Double:
							if (inValue.GetType() == typeof(U2.Data.ClientTypes.U2Double))
								m_DoubleValue = (double) (U2.Data.ClientTypes.U2Double) inValue;
							else if (inValue.GetType() == typeof(Double))
								m_DoubleValue = (Double) inValue;
							else 
								throw ADP.InvalidCast();
							break;
						case DWTypes.U2Real370:
							// A plain double is also accepted here and wrapped in a new U2Real370.
							if (inValue.GetType() == typeof(U2.Data.ClientTypes.U2Real370))
								m_U2Real370Value = (U2.Data.ClientTypes.U2Real370) inValue;
							else if (inValue.GetType() == typeof(Double))
								m_U2Real370Value = new U2Real370((Double) inValue);
							else 
								throw ADP.InvalidCast();
							break;
						case DWTypes.Single:
							if (inValue.GetType() == typeof(U2.Data.ClientTypes.U2Real))
								m_SingleValue = (Single) (U2.Data.ClientTypes.U2Real) inValue;
							else if (inValue.GetType() == typeof(Single))
								m_SingleValue = (Single) inValue;
							else 
								throw ADP.InvalidCast();
							break;
						// A CLR decimal is wrapped in a new U2Decimal. A double or int is rejected
						// by the exact type test.
						case DWTypes.U2Decimal:
							if (inValue.GetType() == typeof(U2.Data.ClientTypes.U2Decimal))
							{								
								m_U2DecimalValue = (U2.Data.ClientTypes.U2Decimal) inValue;
							}
							else if (inValue.GetType() == typeof(Decimal))
							{
								m_U2DecimalValue = new U2Decimal((Decimal) inValue);
							}
							else 
								throw ADP.InvalidCast();
							break;
						case DWTypes.Int64:
							if (inValue.GetType() == typeof(U2.Data.ClientTypes.U2Int64))
								m_Int64Value = (Int64) (U2.Data.ClientTypes.U2Int64) inValue;
							else if (inValue.GetType() == typeof(Int64))
								m_Int64Value = (Int64) inValue;
							else 
								throw ADP.InvalidCast();
							break;
						// The DateTime tag stores into the shared timestamp field, converting a
						// U2Date through DateTime first.
						case DWTypes.DateTime:
							if (inValue.GetType() == typeof(U2.Data.ClientTypes.U2Date))
								m_U2TimeStampValue = new U2.Data.ClientTypes.U2TimeStamp( (DateTime) (U2.Data.ClientTypes.U2Date) inValue );
							else if (inValue.GetType() == typeof(DateTime))
								m_U2TimeStampValue = new U2.Data.ClientTypes.U2TimeStamp( (DateTime) inValue);
							else 
								throw ADP.InvalidCast();
							break;
						case DWTypes.U2TimeStamp:
						case DWTypes.U2TimeStampExt:
							if (inValue.GetType() == typeof(U2.Data.ClientTypes.U2TimeStamp))
								m_U2TimeStampValue = (U2.Data.ClientTypes.U2TimeStamp) inValue;
							else if (inValue.GetType() == typeof(DateTime))
								m_U2TimeStampValue = new U2.Data.ClientTypes.U2TimeStamp( (DateTime) inValue );
							else 
								throw ADP.InvalidCast();
							break;
						case DWTypes.TimeSpan:
							if (inValue.GetType() == typeof(U2.Data.ClientTypes.U2Time))
								m_TimeSpanValue = (TimeSpan) (U2.Data.ClientTypes.U2Time) inValue;
							else if (inValue.GetType() == typeof(TimeSpan))
								m_TimeSpanValue = (TimeSpan) inValue;
							else 
								throw ADP.InvalidCast();
							break;
						case DWTypes.String:
						case DWTypes.CharacterStream:
							// String and CharacterStream accept five input types. A single char
							// becomes a one-character string, and an existing U2Clob is stored as
							// given. Storing here replaces any cached stream instance, so later
							// reads return this text.
							if (inValue.GetType() == typeof(U2.Data.ClientTypes.U2String))
								m_U2Clob = new U2.Data.ClientTypes.U2Clob(  (U2.Data.ClientTypes.U2String) inValue );
							else if (inValue.GetType() == typeof(String))
								m_U2Clob = new U2.Data.ClientTypes.U2Clob( (string) inValue );        
							else if (inValue.GetType() == typeof(Char[]))
								m_U2Clob = new U2.Data.ClientTypes.U2Clob( new string( (Char[]) inValue ) );									
							else if (inValue.GetType() == typeof(U2.Data.ClientTypes.U2Clob))
								m_U2Clob = (U2.Data.ClientTypes.U2Clob) inValue;
							else if (inValue.GetType() == typeof(Char))
							{
								m_U2Clob = new U2.Data.ClientTypes.U2Clob( ((Char) inValue).ToString() );
							}
							else
								throw ADP.InvalidCast();
							break;
						case DWTypes.Bytes:
						case DWTypes.BinaryStream:
							// Bytes and BinaryStream accept U2Binary, byte[] or U2Blob. Storing
							// here replaces any cached stream instance, so later reads return
							// these bytes.
							if (inValue.GetType() == typeof(U2.Data.ClientTypes.U2Binary))
								m_U2Blob = new U2.Data.ClientTypes.U2Blob( (U2.Data.ClientTypes.U2Binary) inValue );
							else if (inValue.GetType() == typeof(Byte[]))
								m_U2Blob = new U2.Data.ClientTypes.U2Blob( (byte[]) inValue );       
							else if (inValue.GetType() == typeof(U2.Data.ClientTypes.U2Blob))
								m_U2Blob = (U2.Data.ClientTypes.U2Blob) inValue;
							else 
								throw ADP.InvalidCast();
							break;
						case DWTypes.XmlBytes:
						case DWTypes.XmlStream:
							// XML tags accept only a U2Xml or raw bytes. A string is rejected.
							if (inValue.GetType() == typeof(U2.Data.ClientTypes.U2Xml))
								m_U2Xml = (U2.Data.ClientTypes.U2Xml) inValue;
							else if (inValue.GetType() == typeof(Byte[]))
								m_U2Xml = new U2.Data.ClientTypes.U2Xml( (byte[]) inValue );       
							else 
								throw ADP.InvalidCast();
							break;           
						// Tags with no case, RowId among them, throw InvalidOperation instead of
						// InvalidCast.
						default:
							throw ADP.InvalidOperation("SetValue");
					}
				}//end else

				//This SetValue should always PROPAGATE to all the output parms
				m_bDefault = false;
				// This is reached only when no branch threw. A null assignment also ends here, so
				// setting null counts as a change.
				m_bDirty = true;
          
			}
			finally
			{
				//pdout at non-flag and non-API
				pdFncExit(774);
			}
		}

		// itemized implementation of SetValue
		internal void SetInt16ValueChecked(Int16 inValue)
		{
			// Each *Checked setter checks the tag without retagging, stores the value, clears
			// Default and sets Dirty. A wrong tag throws before anything changes.
			if (m_dwType != DWTypes.Int16)
				throw ADP.InvalidCast();
			m_Int16Value = inValue;
			m_bDBNull = false;
			//This SetValue should always PROPAGATE to all the output parms
			m_bDefault = false;
			m_bDirty = true;
		}

		// itemized implementation of SetValue
		internal void SetU2Int16ValueChecked(U2.Data.ClientTypes.U2Int16 inValue)
		{
			if (m_dwType != DWTypes.Int16)
				throw ADP.InvalidCast();
			// For a null U2Int16, the previous number stays in the field and only the null flag is
			// raised. The same holds for the other provider-typed setters below that test IsNull
			// first.
			if (!inValue.IsNull)
				m_Int16Value = inValue.Value;
			m_bDBNull = inValue.IsNull;
			//This SetValue should always PROPAGATE to all the output parms
			m_bDefault = false;
			m_bDirty = true;
		}	

		// itemized implementation of SetValue
		internal void SetInt32ValueChecked(Int32 inValue)
		{
			if (m_dwType != DWTypes.Int32)
				throw ADP.InvalidCast();
			m_Int32Value = inValue;
			m_bDBNull = false;
			//This SetValue should always PROPAGATE to all the output parms
			m_bDefault = false;
			m_bDirty = true;
		}	


		// itemized implementation of SetValue
		internal void SetU2Int32ValueChecked(U2.Data.ClientTypes.U2Int32 inValue)
		{
			if (m_dwType != DWTypes.Int32)
				throw ADP.InvalidCast();
			if (!inValue.IsNull)
				m_Int32Value = inValue.Value;
			m_bDBNull = inValue.IsNull;
			//This SetValue should always PROPAGATE to all the output parms
			m_bDefault = false;
			m_bDirty = true;
		}
	
		// itemized implementation of SetValue
		internal void SetInt64ValueChecked(Int64 inValue)
		{
			if (m_dwType != DWTypes.Int64)
				throw ADP.InvalidCast();
			m_Int64Value = inValue;
			m_bDBNull = false;
			//This SetValue should always PROPAGATE to all the output parms
			m_bDefault = false;
			m_bDirty = true;
		}	

		// itemized implementation of SetValue
		internal void SetU2Int64ValueChecked(U2.Data.ClientTypes.U2Int64 inValue)
		{
			if (m_dwType != DWTypes.Int64)
				throw ADP.InvalidCast();
			if (!inValue.IsNull)
				m_Int64Value = inValue.Value;
			m_bDBNull = inValue.IsNull;
			//This SetValue should always PROPAGATE to all the output parms
			m_bDefault = false;
			m_bDirty = true;
		}	

		// itemized implementation of SetValue
		internal void SetDecimalValueChecked(Decimal inValue)
		{
			// Both decimal tags accept a CLR decimal, converted by cast to the tag's own type.
			if (m_dwType != DWTypes.U2Decimal && m_dwType != DWTypes.U2DecimalFloat )
				throw ADP.InvalidCast();

			switch (m_dwType)
			{
				case DWTypes.U2Decimal:
					m_U2DecimalValue = (U2.Data.ClientTypes.U2Decimal) inValue;
					break;
				case DWTypes.U2DecimalFloat:
					m_U2DecimalFloatValue = (U2.Data.ClientTypes.U2DecimalFloat) inValue;
					break;
			}
			m_bDBNull = false;
			//This SetValue should always PROPAGATE to all the output parms
			m_bDefault = false;
			m_bDirty = true;
		}	

		// itemized implementation of SetValue
		internal void SetU2DecimalValueChecked(U2.Data.ClientTypes.U2Decimal inValue)
		{
			if (m_dwType != DWTypes.U2Decimal)
				throw ADP.InvalidCast();
			m_U2DecimalValue = inValue;
			m_bDBNull = inValue.IsNull;
			//This SetValue should always PROPAGATE to all the output parms
			m_bDefault = false;
			m_bDirty = true;
		}	

		// itemized implementation of SetValue
		internal void SetU2DecimalFloatValueChecked(U2.Data.ClientTypes.U2DecimalFloat inValue)
		{
			if (m_dwType != DWTypes.U2DecimalFloat)
				throw ADP.InvalidCast();
			m_U2DecimalFloatValue = inValue;
			m_bDBNull = inValue.IsNull;
			//This SetValue should always PROPAGATE to all the output parms
			m_bDefault = false;
			m_bDirty = true;
		}

		internal void SetSingleValueChecked(Single inValue)
		{
			if (m_dwType == DWTypes.Single)
				m_SingleValue = inValue;
			else
				throw ADP.InvalidCast();
			m_bDBNull = false;
			//This SetValue should always PROPAGATE to all the output parms
			m_bDefault = false;
			m_bDirty = true;
		}

		internal void SetU2RealValueChecked(U2.Data.ClientTypes.U2Real inValue)
		{
			if (m_dwType != DWTypes.Single)
				throw ADP.InvalidCast();
			if (inValue.IsNull)
				m_bDBNull = true;		// keep the old value there, if it is null
			else
			{
				m_SingleValue = inValue.Value;
				m_bDBNull = false;
			}
			//This SetValue should always PROPAGATE to all the output parms
			m_bDefault = false;
			m_bDirty = true;
		}

		// itemized implementation of SetValue
		internal void SetU2Real370ValueChecked(U2.Data.ClientTypes.U2Real370 inValue)
		{
			if (m_dwType != DWTypes.U2Real370)
				throw ADP.InvalidCast();
			m_U2Real370Value = inValue;
			m_bDBNull = inValue.IsNull;
			//This SetValue should always PROPAGATE to all the output parms
			m_bDefault = false;
			m_bDirty = true;
		}

		internal void SetDoubleValueChecked(Double inValue)
		{
			// A double is also accepted by U2DecimalFloat and U2Real370 wrappers and converted by
			// cast. The Double tag stores it directly.
			if (m_dwType == DWTypes.Double)
				m_DoubleValue = inValue;
			else if (m_dwType == DWTypes.U2DecimalFloat)
				m_U2DecimalFloatValue = (U2.Data.ClientTypes.U2DecimalFloat) inValue;
			else if (m_dwType == DWTypes.U2Real370)
				m_U2Real370Value = (U2.Data.ClientTypes.U2Real370) inValue;
			else
				throw ADP.InvalidCast();
			m_bDBNull = false;
			//This SetValue should always PROPAGATE to all the output parms
			m_bDefault = false;
			m_bDirty = true;
		}	

		// itemized implementation of SetValue
		internal void SetU2DoubleValueChecked(U2.Data.ClientTypes.U2Double inValue)
		{
			if (m_dwType != DWTypes.Double)
				throw ADP.InvalidCast();
			if (!inValue.IsNull)
				m_DoubleValue = inValue.Value;
			m_bDBNull = inValue.IsNull;
			//This SetValue should always PROPAGATE to all the output parms
			m_bDefault = false;
			m_bDirty = true;
		}

		// itemized implementation of SetValue
		internal void SetStringValueChecked(String inValue)
		{
			if (m_dwType != DWTypes.String && m_dwType != DWTypes.CharacterStream)
				throw ADP.InvalidCast();
			// The null flag follows the constructed U2Clob's own IsNull, so whether the wrapper
			// becomes null depends on what U2Clob makes of the input string.
			m_U2Clob = new U2.Data.ClientTypes.U2Clob(inValue);
			m_bDBNull = m_U2Clob.IsNull;
			//This SetValue should always PROPAGATE to all the output parms
			m_bDefault = false;
			m_bDirty = true;
		}	

		// itemized implementation of SetValue
		internal void SetU2StringValueChecked(U2.Data.ClientTypes.U2String inValue)
		{
			if (m_dwType != DWTypes.String && m_dwType != DWTypes.CharacterStream)
				throw ADP.InvalidCast();
			m_U2Clob = new U2.Data.ClientTypes.U2Clob(inValue);
			m_bDBNull = inValue.IsNull;
			//This SetValue should always PROPAGATE to all the output parms
			m_bDefault = false;
			m_bDirty = true;
		}
		
		// itemized implementation of SetValue
		internal void SetCharValueChecked(Char inValue)
		{
			if (m_dwType != DWTypes.String && m_dwType != DWTypes.CharacterStream)
				throw ADP.InvalidCast();
			m_U2Clob = new U2.Data.ClientTypes.U2Clob( inValue.ToString() );
			m_bDBNull = false;
			//This SetValue should always PROPAGATE to all the output parms
			m_bDefault = false;
			m_bDirty = true;
		}	

		// itemized implementation of SetValue
		internal void SetCharsValueChecked(Char[] inValue)
		{
			if (m_dwType != DWTypes.String && m_dwType != DWTypes.CharacterStream)
				throw ADP.InvalidCast();
			if (inValue != null)
			{
				m_U2Clob = new U2.Data.ClientTypes.U2Clob( new string(inValue) );
				m_bDBNull = false;
			}
			else
			{
				m_U2Blob = U2.Data.ClientTypes.U2Blob.Null;
				m_bDBNull = true;
			}
			//This SetValue should always PROPAGATE to all the output parms
			m_bDefault = false;
			m_bDirty = true;
		}	

		// itemized implementation of SetValue
		internal void SetBytesValueChecked(Byte[] inValue)
		{
			if (m_dwType != DWTypes.Bytes && m_dwType != DWTypes.BinaryStream)
				throw ADP.InvalidCast();
			// As with strings, the null flag is taken from the new U2Blob rather than from a
			// direct test of the input.
			m_U2Blob = new U2.Data.ClientTypes.U2Blob(inValue);
			m_bDBNull = m_U2Blob.IsNull;
			//This SetValue should always PROPAGATE to all the output parms
			m_bDefault = false;
			m_bDirty = true;
		}

		// itemized implementation of SetValue
		internal void SetU2BinaryValueChecked(U2.Data.ClientTypes.U2Binary inValue)
		{
			// Only the Bytes tag accepts U2Binary here, while SetBytesValueChecked also accepts
			// BinaryStream.
			if (m_dwType != DWTypes.Bytes)
				throw ADP.InvalidCast();
			m_U2Blob = new U2.Data.ClientTypes.U2Blob(inValue);
			m_bDBNull = m_U2Blob.IsNull;
			//This SetValue should always PROPAGATE to all the output parms
			m_bDefault = false;
			m_bDirty = true;
		}

		// itemized implementation of SetValue
		internal void SetDateTimeValueChecked(DateTime inValue)
		{
			// All three timestamp-backed tags accept a DateTime, which is stored in the shared
			// timestamp field.
			if (m_dwType != DWTypes.DateTime && m_dwType != DWTypes.U2TimeStamp && m_dwType != DWTypes.U2TimeStampExt)
				throw ADP.InvalidCast();

			m_U2TimeStampValue = new U2.Data.ClientTypes.U2TimeStamp(inValue);
			m_bDBNull = false;
			//This SetValue should always PROPAGATE to all the output parms
			m_bDefault = false;
			m_bDirty = true;
		}	

		// itemized implementation of SetValue
		internal void SetU2DateValueChecked(U2.Data.ClientTypes.U2Date inValue)
		{
			// U2Date is accepted only by the DateTime tag, and a null date keeps the earlier
			// timestamp.
			if (m_dwType != DWTypes.DateTime)
				throw ADP.InvalidCast();
			if (!inValue.IsNull)
				m_U2TimeStampValue = new U2.Data.ClientTypes.U2TimeStamp( (DateTime) inValue );
			m_bDBNull = inValue.IsNull;
			//This SetValue should always PROPAGATE to all the output parms
			m_bDefault = false;
			m_bDirty = true;
		}	

		// itemized implementation of SetValue
		internal void SetTimeSpanValueChecked(TimeSpan inValue)
		{
			if (m_dwType != DWTypes.TimeSpan)
				throw ADP.InvalidCast();
			m_TimeSpanValue = inValue;
			m_bDBNull = false;
			//This SetValue should always PROPAGATE to all the output parms
			m_bDefault = false;
			m_bDirty = true;
		}	

		// itemized implementation of SetValue
		internal void SetU2TimeValueChecked(U2.Data.ClientTypes.U2Time inValue)
		{
			if (m_dwType != DWTypes.TimeSpan)
				throw ADP.InvalidCast();
			if (!inValue.IsNull)
				m_TimeSpanValue = (TimeSpan) inValue;
			m_bDBNull = inValue.IsNull;
			//This SetValue should always PROPAGATE to all the output parms
			m_bDefault = false;
			m_bDirty = true;
		}

		// itemized implementation of SetValue
		internal void SetU2TimeStampValueChecked(U2.Data.ClientTypes.U2TimeStamp inValue)
		{
			if (m_dwType != DWTypes.U2TimeStamp && m_dwType != DWTypes.U2TimeStampExt)
				throw ADP.InvalidCast();
			m_U2TimeStampValue = inValue;
			m_bDBNull = inValue.IsNull;
			//This SetValue should always PROPAGATE to all the output parms
			m_bDefault = false;
			m_bDirty = true;
		}

		// itemized implementation of SetValue
		internal void SetU2XmlValueChecked(U2.Data.ClientTypes.U2Xml inValue)
		{
			if (m_dwType != DWTypes.XmlBytes && m_dwType != DWTypes.XmlStream)
				throw ADP.InvalidCast();
			// The given U2Xml is stored as is, and its own IsNull sets the null flag.
			m_U2Xml = inValue;
			m_bDBNull = inValue.IsNull;
			//This SetValue should always PROPAGATE to all the output parms
			m_bDefault = false;
			m_bDirty = true;
		}

		// copies the value into the native buffer of a parameter, as raw bytes for binary values, otherwise as text
		internal void MarshalToNative(ref U2ParamInfo paramInfo)
		{
			object value = GetValue();
			// byte[] values are copied as they are. Any other value is formatted with the
			// invariant culture and UTF-8 encoded, so 1.5 becomes the three bytes of "1.5"
			// whatever the current culture.
			byte[] bytes = (value is byte[]) ? (byte[]) value : Encoding.UTF8.GetBytes(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
			// Anything longer than iBufferSize is cut with no error: the 5-byte "12345" going into
			// a 4-byte buffer copies "1234" and sets iDataLength to 4. pData must point to at
			// least iBufferSize writable bytes.
			int length = Math.Min(bytes.Length, paramInfo.iBufferSize);
			System.Runtime.InteropServices.Marshal.Copy(bytes, 0, paramInfo.pData, length);
			paramInfo.iDataLength = length;
		}

		// initializes the DW during the first row (for all cursor types)
		internal void InitForResultSet()
		{
			m_bDefault = false;
			m_bDirty = false;
			// Drops any snapshot, so a new result set starts without originals. SaveOriginal is
			// not called here.
			m_originalValue = null;
		}

		// initializes the DW during each fetch (for key set and dynamic cursors only)
		internal void InitForResultSetDynCursor()
		{
			m_bDefault = false;
			m_bDirty = false;
			// Takes a fresh snapshot on every fetch after the flags are cleared, so the copy
			// records the fetched value as clean.
			SaveOriginal();
		}

		internal void SaveOriginal()
		{
			// MemberwiseClone is shallow: the snapshot shares every reference-typed field with
			// this wrapper, such as the parent collection, and only value-type fields are
			// independent copies.
			if(m_bKeepOriginal)
				m_originalValue = (U2DataWrapper) this.MemberwiseClone();
			else
				m_originalValue = null;
		}




		#region OLD_INTERNAL_HELPER_CLASSES
		// Internal helper for marshaling into native SQLBindParameter
		internal static void FillParamInfo(U2DataWrapper dataWrapper, MetaData metaData, ref U2ParamInfo paramInfo)
		{
			//pdin
			pdFncEntry(771);
			try
			{    
				// Type codes come from the column metadata, and each is cast to byte, so a
				// precision of 300 would become 44.
				paramInfo.ddType = (byte)metaData.typemap._ddType;            
				// Integer halving makes this true for ddType 116 and 117 alike. That case takes
				// the C type from TypeMap.FromValue on the decimal-float value, the precision from
				// the value's context digits, and uses that precision as the size.
				if (paramInfo.ddType/2 == 58)
				{
					TypeMap typemap = null;
					int len = 0;
					typemap = TypeMap.FromValue(dataWrapper.m_U2DecimalFloatValue, ref len, null);
					paramInfo.cType = (byte)typemap._cType;
					paramInfo.iPrecision = dataWrapper.m_U2DecimalFloatValue.m_context.m_digits;
					paramInfo.iSize = paramInfo.iPrecision;
				}
				else
				{
					paramInfo.cType = (byte)metaData.typemap._cType;
					paramInfo.iSize = metaData.size;
					paramInfo.iPrecision	= (byte)metaData.precision;
				}
				// Scale always comes from the metadata, in both branches.
				paramInfo.iScale = (byte)metaData.scale;
				paramInfo.iDirection	= 1;	//Mark this direction as input
          
				// Null parameters get indicator -1 and no buffer copy. Others get indicator 0 and
				// their bytes through MarshalToNative, which also sets iDataLength.
				if (dataWrapper.DBNull)
					paramInfo.iIndicator = -1;
				else
				{
					paramInfo.iIndicator = 0;
					dataWrapper.MarshalToNative(ref paramInfo);
				}
          
				//pdout
				pdFncData2(771, 10, PD_TYPE_SINT, 0, (int) paramInfo.cType, PD_TYPE_SINT, 0, (int) paramInfo.ddType);
				pdFncData2(771, 30, PD_TYPE_SINT, 0, paramInfo.iSize, PD_TYPE_SINT, 0 , (int) paramInfo.iPrecision);
				pdFncData2(771, 50, PD_TYPE_SINT, 0, (int) paramInfo.iScale, PD_TYPE_SINT, 0, (int) dataWrapper.DWType);
			}
			catch ( Exception e )
			{
				// The message is traced and the same exception is thrown again; the finally block
				// still writes the exit trace.
				pdFncData1(771, 10, PD_TYPE_STRING, e.Message.Length, e.Message);
				throw e;
			}
			finally
			{
				//pdout at non-flag and non-API 
				pdFncExit(771);
			}
		}               
		#endregion

		#region Trace
		// Packs product, component, category and function into one trace id.
		internal static uint ECF_ID_PACK( uint prod, uint comp, uint cat, uint func )
		{
			// The fields are ORed at bits 0–15 for func, 16–18 for cat, 19–26 for comp and 27
			// upward for prod. For example, NMP_FNC_ID(224) packs 3, 84, 2 and 224 into 402653184
			// + 44040192 + 131072 + 224 = 446824672. func must stay below 65536 and comp below
			// 256, or they overlap the next field.
			return func | (cat << 16) | (comp << 19) | (prod << 27);
		}

		internal static uint NMP_API_ID( uint fnc )
		{
			// Packs fnc under the external-API category; NMP_FNC_ID differs only in using the
			// internal category.
			return ECF_ID_PACK( PROD_DB2, SQLT_NMP, ECF_ID_CAT_EXTERNAL_API, fnc );
		}

		internal static uint NMP_FNC_ID( uint fnc )
		{
			return ECF_ID_PACK( PROD_DB2, SQLT_NMP, ECF_ID_CAT_INTERNAL_API, fnc );
		}

		//--------------------------------------------------------
		// Inlined Logging Functions
		//--------------------------------------------------------
		// Trace instrumentation with various args for each trace node type
		// arg1(FLAG) : String representation of trace flag (e.g. CONN)
		// arg2(API_ENTRY/NMP_FUNC_ENTRY)	: function name
		// arg2 (FUNC_ENTRY) : function name
		// arg3 (DETAIL) : a detail flag which is to activate trace locally.
		// arg4 : Name of trace file
		//
		//--------------------------------------------------------
		//API_ENTRY 
		//--------------------------------------------------------
		internal static void pdApiEntry( uint fnc )
		{
			U2Trace.PDEntry( fnc );			
		}

		internal static void pdApiEntry1( uint fnc, uint t1, int s1, object d1 )
		{
			// The numbered variants pack fnc through NMP_API_ID and forward each t, s, d triple to
			// U2Trace in order.
			U2Trace.PDEntry1( NMP_API_ID(fnc), t1, s1, d1 );			
		}

		internal static void pdApiEntry2( uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2 )
		{
			U2Trace.PDEntry2( NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2 );			
		}
		internal static void pdApiEntry3( uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3 )
		{
			U2Trace.PDEntry3( NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3 );			
		}

		internal static void pdApiEntry4( uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4 )
		{
			U2Trace.PDEntry4( NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4 );			
		}

		internal static void pdApiEntry5( uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4, uint t5, int s5, object d5 )
		{
			U2Trace.PDEntry5( NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5 );			
		}

		internal static void pdApiEntry7( uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4, uint t5, int s5, object d5, uint t6, int s6, object d6, uint t7, int s7, object d7 )
		{
			U2Trace.PDEntry7( NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5, t6, s6, d6, t7, s7, d7 );			
		}

		//--------------------------------------------------------
		//API_EXIT
		//--------------------------------------------------------
		internal static void pdApiExit( uint fnc )
		{
			U2Trace.PDExit( fnc, 0, 0 );
		}
		internal static void pdApiExitRC( uint fnc, int rc )
		{
			// Exit variants pass the return code, then a zero, after the packed id.
			U2Trace.PDExit( NMP_API_ID(fnc), rc, 0 );
		}

		internal static void pdApiExit1( uint fnc, int rc, uint t1, int s1, object d1 )
		{
			U2Trace.PDExit1( NMP_API_ID(fnc), rc, 0, t1, s1, d1 );
		}

		internal static void pdApiExit2( uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2 )
		{
			U2Trace.PDExit2( NMP_API_ID(fnc), rc, 0, t1, s1, d1, t2, s2, d2 );
		}
		internal static void pdApiExit3( uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3 )
		{
			U2Trace.PDExit3( NMP_API_ID(fnc), rc, 0, t1, s1, d1, t2, s2, d2, t3, s3, d3 );
		}

		//--------------------------------------------------------
		// PD_DATA
		//--------------------------------------------------------
		internal static void pdApiData1( uint fnc, uint probe, uint t1, int s1, object d1 )
		{
			// Data variants take a probe number, such as 10, 30 or 50 in FillParamInfo, passed
			// right after the packed id.
			U2Trace.PDData1( NMP_API_ID(fnc), probe, t1, s1, d1 );
		}
		internal static void pdApiData2( uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2 )
		{
			U2Trace.PDData2( NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2 );
		}

		internal static void pdApiData3( uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3 )
		{
			U2Trace.PDData3( NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3 );
		}

		internal static void pdApiData4( uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4)
		{
			U2Trace.PDData4( NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4 );
		}

		//--------------------------------------------------------
		//FUNC_ENTRY
		//--------------------------------------------------------
		internal static void pdFncEntry( uint fnc )
		{
			U2Trace.PDEntry( fnc );			
		}

		internal static void pdFncEntry1( uint fnc, uint t1, int s1, object oData1 )
		{
			// Internal-function counterpart of pdApiEntry1, packing through NMP_FNC_ID. The
			// constructor, GetValue and SetValue use this group.
			U2Trace.PDEntry1( NMP_FNC_ID(fnc), t1, s1, oData1 );			
		}

		internal static void pdFncEntry2( uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2 )
		{
			U2Trace.PDEntry2( NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2 );			
		}
		internal static void pdFncEntry3( uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2, uint t3, int s3, object oData3 )
		{
			U2Trace.PDEntry3( NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3 );			
		}

		internal static void pdFncEntry4( uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2, uint t3, int s3, object oData3, uint t4, int s4, object oData4 )
		{
			U2Trace.PDEntry4( NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4 );			
		}
		internal static void pdFncEntry5( uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2, uint t3, int s3, object oData3, uint t4, int s4, object oData4, uint t5, int s5, object oData5 )
		{
			U2Trace.PDEntry5( NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4, t5, s5, oData5 );			
		}

		//--------------------------------------------------------
		// FUNC_EXIT
		//--------------------------------------------------------
		internal static void pdFncExit( uint fnc )
		{
		}

		internal static void pdFncExitRC( uint fnc, int rc )
		{
			U2Trace.PDExit( NMP_FNC_ID(fnc), rc, 0 );
		}

		internal static void pdFncExit1( uint fnc, int rc, uint t1, int s1, object d1 )
		{
			U2Trace.PDExit1( NMP_FNC_ID(fnc), rc, 0, t1, s1, d1 );
		}

		internal static void pdFncExit2( uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2 )
		{
			U2Trace.PDExit2( NMP_FNC_ID(fnc), rc, 0, t1, s1, d1, t2, s2, d2 );
		}
		//--------------------------------------------------------
		// PD_DATA
		//--------------------------------------------------------
		internal static void pdFncData( uint fnc, uint probe )
		{

			// Sends a fixed text as its only data item, for a probe that has no values to record.
			U2Trace.PDData1( NMP_FNC_ID(fnc), probe, PD_TYPE_STRING, 0, "PROBE ONLY" );
		}
		internal static void pdFncData1( uint fnc, uint probe, uint t1, int s1, object d1 )
		{
			U2Trace.PDData1( NMP_FNC_ID(fnc), probe, t1, s1, d1 );
		}
		internal static void pdFncData2( uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2 )
		{
			U2Trace.PDData2( NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2 );
		}
		internal static void pdFncData3( uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3 )
		{
			U2Trace.PDData3( NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3 );
		}

		internal static void pdFncData4( uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4 )
		{
			U2Trace.PDData4( NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4 );
		}
		internal static void pdFncData5( uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4, uint t5, int s5, object d5 )
		{
			U2Trace.PDData5( NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5 );
		}

		//--------------------------------------------------------
		// FNC_STACK_TRACE
		//--------------------------------------------------------
		internal static void pdFncStackTrace( uint fnc, uint probe )
		{
			U2Trace.PDStackTrace( NMP_API_ID(fnc), probe );
		}

		internal static void pdTraceCodePath(uint nbit)
		{
		}

		/// <summary>
		/// These values are passed into ECF_ID_PACK by the two id helpers. Because they are static
		/// but not readonly, changing one alters every trace id produced afterward.
		/// </summary>
		internal static uint ECF_ID_CAT_INTERNAL_API = 2;
		internal static uint ECF_ID_CAT_EXTERNAL_API = 3;
		internal static uint PROD_DB2 = 3;
		internal static uint SQLT_NMP = 84;
		/// <summary>
		/// These match the shift literals written in ECF_ID_PACK, which does not read them, so
		/// editing them changes no packing.
		/// </summary>
		internal static uint ECF_ID_CAT_SHIFT = 16;
		internal static uint ECF_ID_COMP_SHIFT = 19;
		internal static uint ECF_ID_PROD_SHIFT = 27;
		/// <summary>
		/// Type tags passed as the t arguments of the trace calls, as in the constructor and
		/// FillParamInfo.
		/// </summary>
		internal static uint PD_TYPE_BOOL = 33;
		internal static uint PD_TYPE_STRING = 33;
		internal static uint PD_TYPE_SINT = 33;
		internal static uint PD_TYPE_UINT = 33;
		internal static uint PD_TYPE_PTR = 33;
		internal static uint PD_TYPE_HEXDUMP = 33;
		internal static uint PD_TYPE_DECIMAL = 33;
		internal static uint PD_TYPE_NMP_CONNECTIONSTRING = 33;

		#endregion Trace
	}
}
