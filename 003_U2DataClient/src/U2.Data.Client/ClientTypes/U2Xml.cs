/*
 * Wraps one XML column value held either as an in-memory byte array or as a pending
 * U2BinaryStream, and hands it out as bytes, a string or an XmlReader. In cache mode the whole
 * value is read up front and every getter can be called any number of times, even after the object
 * goes out of scope. In non-cached mode m_getFunctionUsed records the first access style:
 * sequential GetBytes calls may repeat, but one whole-value getter consumes the data and later
 * calls throw. The OutOfScope setter drops non-cached data. The trace wrappers pack a function
 * number into an id for U2Trace, and ODC builds localized exceptions.
 */
using System;
using System.Text;
using System.Data;
using System.Diagnostics;
using System.Xml;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

using Microsoft.Win32;

using U2.Data.ClientTypes;
using U2.Data.Client;



namespace U2.Data.ClientTypes {
/// <summary>
/// Instance state forms a small state machine: m_isNull, m_cacheData, m_bIsOutOfScope and
/// m_getFunctionUsed pick the branch each getter takes, while m_stream and m_value hold the data
/// until a getter moves it from the stream into the array or discards it.
/// </summary>
public sealed class U2Xml : INullable
{

    // ===============================================================
    //
    // PRIVATE SECTION
    //
    // ===============================================================

    private byte[] m_value;        // value in the database
    /// <summary>
    /// Holds the decoded string only in cache mode, so repeated GetString calls skip decoding; the
    /// non-cached GetString path never sets it.
    /// </summary>
    private string m_stringValue;  // value in the database
    /// <summary>
    /// Set only by the byte-array constructors and Attach; the stream constructor leaves it false,
    /// so a stream-backed value always counts as non-null.
    /// </summary>
    private bool m_isNull;
    /// <summary>
    /// Pending data source in non-cached mode; it is set to null as soon as its bytes are pulled
    /// into m_value, and Length reports the stream's length while it is set.
    /// </summary>
    private U2BinaryStream m_stream;

    // to remember were the object was created and how it is used
    private bool m_cacheData;                       // data is cached
    /// <summary>
    /// Records which accessor first used a non-cached value; the whole-value getters proceed only
    /// while it is Unused, and indexed GetBytes also accepts Streaming.
    /// </summary>
    private GetFunctions m_getFunctionUsed;

    /// <summary>
    /// Changed only through the OutOfScope property.
    /// </summary>
    private bool m_bIsOutOfScope = false;

    /// <summary>
    /// Index of the last byte copied by indexed GetBytes from m_value; -1 lets the first call start
    /// at 0. Copying 10 bytes from index 0 sets it to 9, so the next call must start at 10 or
    /// later.
    /// </summary>
    private int m_iLastPos = -1; // remember accessed portion (for GetBytes)


    /// <summary>
    /// A null array produces a null value; otherwise the array reference is stored as is, so later
    /// changes by the caller to that array show through.
    /// </summary>
    internal U2Xml( byte[] inputValue ) // public would be possible, since a other class would check the type
    {
	// Entry and exit probes bracket the body; constructors use the pdFnc form, public members the
	// pdApi form.
	pdFncEntry(1081u);

        if (inputValue != null) 
        {
			pdTraceCodePath(1);
            m_value = inputValue;
        }
        else 
        {
			pdTraceCodePath(2);
            m_isNull = true;
        }
	
		pdFncExit(1081u);
    }


    /// <summary>
    /// Same as the one-argument constructor, but it also sets the cache flag; no reading is needed
    /// because the bytes are already in memory.
    /// </summary>
    internal U2Xml ( byte[] inputValue, bool cacheData )
    {
	pdFncEntry(1262u);

        if (inputValue != null) 
        {
			pdTraceCodePath(1);
            m_value = inputValue;
        }
        else
        {
			pdTraceCodePath(2);
            m_isNull = true;
        }
        m_cacheData = cacheData;
	
		pdFncExit(1262u);
    }


	/// <summary>
	/// The stream must be readable at construction when cacheData is true, because the whole value
	/// is read here and the stream closed. Otherwise the stream is kept and read lazily by the
	/// first getter.
	/// </summary>
	internal U2Xml( U2BinaryStream dataStream, bool cacheData )
    {
	pdFncEntry(1263u);

        m_cacheData = cacheData;
        if (!cacheData)
        {
			pdTraceCodePath(1);
			m_stream = dataStream;
        }
        else
        {
			pdTraceCodePath(2);
			// read data immediately
			m_value = dataStream.GetBytes();
            // The stream is no longer needed once its bytes are in m_value; clearing m_stream
            // makes Length and the getters use the array.
            dataStream.Close();
            m_stream = null;
        }
	
		pdFncExit(1263u);
    }


    /// <summary>
    /// Reuses the object for a new value. Only the array, the cache flag and the null flag change;
    /// m_stream, m_stringValue, m_getFunctionUsed, m_iLastPos and m_bIsOutOfScope keep their
    /// earlier values.
    /// </summary>
    internal void Attach( byte[] inputValue, bool cacheData)
    {
        m_value = inputValue;
        m_cacheData = cacheData;
            
        if (inputValue != null) 
        {
            m_isNull = false;
        }
        else 
        {
            m_isNull = true;
        }
    }

    /// <include file='doc/XmlDocs/value.xml' path='value/get[@name="IsNull"]/*' />
    public bool IsNull 
    {
        get
        {
			// The probe logs the null flag before it is returned.
			pdApiEntry1(1082u, PD_TYPE_BOOL, 0, m_isNull);
            pdApiExit(1082u);
			return m_isNull;
        }
    }

    // do not copy value
    internal byte[] InternalBytes 
    {
        // Returns the internal array itself, without copying. If a stream is still pending, an
        // exception is handed to ADP.TraceException but not thrown, and m_value is returned as it
        // is.
        get 
        {
			if (m_stream != null)
			{
				ADP.TraceException(new Exception("m_stream != null")); 
			}
			return m_value;
        }
    }



    /// <summary>
    /// Copies part of the value into buffer and returns the number of bytes copied, or the total
    /// length when buffer is null. Cached values allow any index in any order; non-cached values
    /// read from the stream, or from m_value with indices that must keep rising.
    /// </summary>
    internal Int64 GetBytes( Int64 dataIndex, byte[] buffer, int bufferIndex, int length ) 
	{
		pdApiEntry5(1267u, PD_TYPE_BOOL, 0, m_bIsOutOfScope, PD_TYPE_STRING, 0, dataIndex.ToString(), PD_TYPE_PTR, 0, buffer, PD_TYPE_SINT, 0, bufferIndex, PD_TYPE_SINT, 0, length);
		pdApiData3(1267u, 10, PD_TYPE_BOOL, 0, m_cacheData, PD_TYPE_SINT, 0, m_iLastPos, PD_TYPE_PTR, 0, m_value);

		// Declared outside the try block so the finally block can trace the count, which is still
		// 0 when an exception is thrown.
		long lActualLength = 0;
		try
        {
            if (m_isNull)
                throw ADP.TraceException(new U2NullValueException());

            // Only values above Int32.MaxValue are rejected here so the cast at the index
            // assignment cannot overflow; negative values are caught further on.
            if (dataIndex > System.Int32.MaxValue)
                throw ADP.InvalidSourceBufferIndex(0, dataIndex);

			if (bufferIndex < 0)
                throw ADP.ArgumentOutOfRange("bufferIndex");
            if (length < 0)
                throw ADP.ArgumentOutOfRange("length");

			// If no buffer is passed in, just return the length
			if (buffer == null)
			{
				// This happens before the bufferIndex check, so a null buffer with any bufferIndex
				// reports Length, which is -1 when neither a stream nor an array is held.
				return Length;
			}

            // empty buffer
            if (length == 0)
                return 0;

            // Checked after the zero-length shortcut, so a zero-length request with an
            // out-of-range bufferIndex still returns 0.
            if (bufferIndex >= buffer.Length)
                throw ADP.ArgumentOutOfRange("bufferIndex");

            // in any case we cast now. We should have thrown an exception for big numbers anyway
            int index = (int)dataIndex;

            // Cached data permits random and repeated reads, so m_iLastPos is neither checked nor
            // updated on this path.
            if (m_cacheData)
            {
				pdTraceCodePath(1);

				// requesting was parsed
                if (m_value != null) 
                {
                    // and m_value != null
                    if ((index < 0) || (index > m_value.Length))
                            throw ADP.ArgumentOutOfRange("dataIndex");

                    // A 100-byte value read at index 90 with length 20 copies Math.Min(10, 20) =
                    // 10 bytes; index 100 copies 0. The caller's buffer must have room for the
                    // count from bufferIndex on, or Array.Copy throws.
                    lActualLength = Math.Min(m_value.Length-index, length);
					pdApiData1(1267u, 50, PD_TYPE_SINT, 0, lActualLength);
					
					Array.Copy(m_value, index, buffer, bufferIndex, (int)lActualLength);
                    return lActualLength;
                }

                // but m_value is now null, meaning Close() was called
                throw ADP.TraceException(new U2NullValueException());
            }

            // actual data is present: object is in scope; & object was not used streaming
            if (!m_bIsOutOfScope)
            {
                // The first indexed call claims the value for streaming; after GetBytes(),
                // GetString or GetXmlReader has used it, this branch is skipped and NoMoreData is
                // thrown.
                if ((m_getFunctionUsed == GetFunctions.Unused) || (m_getFunctionUsed == GetFunctions.Streaming))
                {
                    m_getFunctionUsed = GetFunctions.Streaming;

                    if (m_stream != null)
                    {
						pdTraceCodePath(2);

						// Delegates with the caller's index; m_iLastPos is not updated, so
						// ordering on this path is left to the stream's ReadBytes.
						lActualLength = m_stream.ReadBytes(index, buffer, bufferIndex, length);
                        return lActualLength;
                    }
                    
					pdTraceCodePath(3);

					// m_value != null
                    if (m_value != null) 
                    {
                        // Reads from m_value must move forward. After bytes 0..9 were copied
                        // (m_iLastPos 9), index 9 throws, while index 10 or higher proceeds.
                        if (index <= m_iLastPos)
                        {
                            throw ADP.NonSeqByteAccess(index, m_iLastPos, "GetBytes");
                        }

                        // A 50-byte value read at index 40 with length 16 copies 10 bytes, and
                        // m_iLastPos becomes 40 + 10 - 1 = 49.
                        lActualLength = Math.Min(m_value.Length-index, length);
						pdApiData1(1267u, 60, PD_TYPE_SINT, 0, lActualLength);

                        Array.Copy(m_value, index, buffer, bufferIndex, (int)lActualLength);
                        // A zero-byte copy sets this to index - 1, so the same index can be
                        // requested again.
                        m_iLastPos = index + (int)lActualLength - 1;       // Fix #ODC-550
                    }
                    else // value is null, we can only be here because Close has been called - Bug#31331
                    {
                        throw ADP.TraceException(new U2NullValueException());                                     
                    } 

                }
                else
                {
                    // Another accessor already used this non-cached value.
                    throw ADP.DB2_NoMoreData();
                }
            }
            else
            {
                // Non-cached data has been dropped by the OutOfScope setter, so nothing remains to
                // read.
                throw ADP.DB2_ObjectNotAccessibleFromCurrentRow();
            }

		}
		finally
		{
			// Runs on every exit, including returns inside the try block and thrown exceptions.
			pdApiExit1(1267u, 0, PD_TYPE_SINT, 0, lActualLength);
		}

        // The sequential copy from m_value falls through to here after the finally block.
        return lActualLength;

    } // GetBytes



	/// <summary>
	/// Returns a fresh copy of the whole value. Cached values can be fetched again at any time,
	/// including out of scope; a non-cached value is fetched once, pulling in the stream if needed
	/// and dropping its own array afterwards.
	/// </summary>
	public byte[] GetBytes()
    {
		pdApiEntry2(1083u, PD_TYPE_BOOL, 0, m_bIsOutOfScope, PD_TYPE_BOOL, 0, m_cacheData);

        try
        {
            if (m_isNull)
                throw ADP.TraceException(new U2NullValueException());

            if (!m_bIsOutOfScope)
            {
                if (m_cacheData)
                {
					pdTraceCodePath(1);
				}
				else
                {
                    if (m_getFunctionUsed == GetFunctions.Unused)
                    {
						m_getFunctionUsed = GetFunctions.GetBytes;

                        if (m_stream != null)
                        {
							pdTraceCodePath(2);
							m_value = m_stream.GetBytes();
                            m_stream = null;
                        }
                        // else m_value is still valid
                    }
                    else
                    {
                        throw ADP.DB2_NoMoreData();
                    }
                }
            }
            else
            {
                if (m_cacheData)
                {
					pdTraceCodePath(4);
				}
				else
                {
                    throw ADP.DB2_ObjectNotAccessibleFromCurrentRow();
                }
            }

            // Stays null, and null is returned rather than an exception thrown, when no array is
            // held.
            byte[] value = null;
            if (m_value != null)
            {
                // Copying keeps callers from changing the bytes that cached reads and GetString
                // still depend on.
                value = new byte[m_value.Length];
                Array.Copy(m_value, value, m_value.Length);

                // empty m_value - allow object to be garbage collected
                if (!m_cacheData)
                    m_value = null;
            }

            return value;
 				
		}
		finally
		{
			pdApiExit(1083u);
		}


    }


	/// <summary>
	/// Decodes the value as UTF-8 into a string. In cache mode the result is kept in m_stringValue
	/// and reused; in non-cached mode the value is decoded once and then released, and any later
	/// accessor throws.
	/// </summary>
	public string GetString()
	{
		pdApiEntry2(1084u, PD_TYPE_BOOL, 0, m_bIsOutOfScope, PD_TYPE_BOOL, 0, m_cacheData);

		try
        {
            if (m_isNull)
                throw ADP.TraceException(new U2NullValueException());

            if (!m_bIsOutOfScope)
            {
                if (m_cacheData)
                {
                    if (m_stringValue != null) 
                    {
						pdTraceCodePath(1);
						// The cached string is returned without touching m_value.
						return m_stringValue;
                    }
                    else
                    {
						pdTraceCodePath(2);

						// get bytes converted to Unicode and cache them
                        Byte[] uniBytes = Encoding.Convert(Encoding.UTF8, Encoding.Unicode, m_value, 0, m_value.Length);
                        // Encoding.Convert first re-encodes the UTF-8 bytes as UTF-16, then
                        // Encoding.Unicode.GetString turns those bytes into the string that is
                        // stored for later calls.
                        m_stringValue = Encoding.Unicode.GetString(uniBytes);
                        return m_stringValue;
                    }
                }
                else
                {
                    if (m_getFunctionUsed == GetFunctions.Unused)
                    {
						pdTraceCodePath(4);

						if (m_stream != null)
                        {
                            // The pending stream is read completely before decoding; clearing
                            // m_stream keeps it from being read again.
                            m_value = m_stream.GetBytes();
                            m_stream = null;
                        }
                        // else m_value is still valid


                        // m_stringValue is not used, since the data is only processed once.
						// The result is NOT CACHED !!!!! Bug!
						Byte[] uniBytes1 = Encoding.Convert(Encoding.UTF8, Encoding.Unicode, m_value, 0, m_value.Length);
                        string result = Encoding.Unicode.GetString(uniBytes1);
                        // Recording GetString and dropping m_value makes every later getter throw
                        // and lets the array be collected.
                        m_getFunctionUsed = GetFunctions.GetString;
                        m_value = null; 
                        return result;
                    
                    }
                    else
                    {
                        throw ADP.DB2_NoMoreData();
                    }
                }
            }
            else
            {
                if (m_cacheData)
                {
                    // Cached values stay readable out of scope, with the same memoized decoding as
                    // in scope.
                    if (m_stringValue != null)
                    {
                        pdTraceCodePath(6);
						return m_stringValue;
					}
				
					pdTraceCodePath(7);

					// get bytes converted to Unicode and cache them
                    Byte[] uniBytes = Encoding.Convert(Encoding.UTF8, Encoding.Unicode, m_value, 0, m_value.Length);
                    m_stringValue = Encoding.Unicode.GetString(uniBytes);
                    return m_stringValue;

				}
				else
                {
                    throw ADP.DB2_ObjectNotAccessibleFromCurrentRow();
                }
            }
		}
		finally
		{
			pdApiExit(1084u);
	 	}


    }


    /// <summary>
    /// Builds a U2XmlTextReader over a U2Stream on the value's bytes. Cached values can produce any
    /// number of readers; a non-cached value produces one, after which this object drops its own
    /// reference to the array.
    /// </summary>
    public System.Xml.XmlReader GetXmlReader()
    {
		pdApiEntry2(1085u, PD_TYPE_BOOL, 0, m_bIsOutOfScope, PD_TYPE_BOOL, 0, m_cacheData);

		try
        {
            if (m_isNull)
				throw ADP.TraceException(new U2NullValueException());

			if (!m_bIsOutOfScope)
            {
                if (m_cacheData)
                {
					pdTraceCodePath(1);
                }
                else
                {
                    if (m_getFunctionUsed == GetFunctions.Unused)
                    {
						pdTraceCodePath(2);

						if (m_stream != null)
                        {
                            // The stream is read fully here because the reader is built over an
                            // in-memory array.
                            m_value = m_stream.GetBytes();
                            m_stream = null;
                        }
                        // else m_value is still valid
                        
						m_getFunctionUsed = GetFunctions.GetXmlReader;
                    }
                    else
                    {
                        throw ADP.DB2_NoMoreData();
                    }
                }
            
			}
			else
            {
                if (m_cacheData)
                {
					pdTraceCodePath(4);
				}
				else
                {
                    throw ADP.DB2_ObjectNotAccessibleFromCurrentRow();
                }
            }

            // use manages stream to read from
            U2XmlTextReader reader = new U2XmlTextReader(new U2Stream(m_value));

            // if we do not cache the data, we allow it to be garbage collected
            if (!m_cacheData)
                m_value = null;

            // The reader was created before m_value was cleared, so it still has the bytes.
            return reader;
		}
		finally
		{
			pdApiExit(1085u);
		}

	}
    


    /// <summary>
    /// Switches a non-cached value to cache mode, but only while no accessor has used it; any
    /// pending stream is read in full. Afterwards getters can repeat and OutOfScope no longer drops
    /// the data. Already cached or already used values are left unchanged.
    /// </summary>
    internal void RequestCacheData()
    {
        if (!m_cacheData && m_getFunctionUsed == GetFunctions.Unused)
        {
            m_cacheData = true;
            // read complete data (needed e.g. for binding an XmlDataDocument)

            if (m_stream != null)
            {
                m_value = m_stream.GetBytes();
                m_stream = null;
            }
        }
    }


    /// <summary>
    /// Shows whether the value can be read more than once.
    /// </summary>
    public bool CacheData 
    { 
        get 
        {
            return m_cacheData; 
        }
    }


	/// <summary>
	/// Setting it to true on a non-cached value discards both the stream and the array, and setting
	/// it back to false does not restore them. Cached values keep their data either way.
	/// </summary>
	internal bool OutOfScope 
    {
        get
        {
	        return m_bIsOutOfScope;
        }
        set
        {
            m_bIsOutOfScope = value;
            if (m_bIsOutOfScope && !m_cacheData)
            {
                m_stream = null;
                m_value = null;
            }
        }
    }



	/// <summary>
	/// Reports the pending stream's length first, then the array's length, and -1 when neither is
	/// held, as after a non-cached value has been consumed or gone out of scope.
	/// </summary>
	internal int Length
	{
		get {
            if (m_stream != null) {
                return m_stream.Length;
            }
            else {
                if (m_value != null) {
                    return m_value.Length;
                }
                else {
                    return -1;
                }
            }
		}
	}



    /// <include file='doc/XmlDocs/op_explicit.xml' path='op_explicit/method[@name="InternalOperation1"]/*' />
    public  short InternalOperation1() {
        // Returns m_testFlag, which starts at 0.
        return m_testFlag ;
    }

	internal short m_testFlag = 0 ;


	// ************************************************************************
	// ********************************  Trace/PD  ****************************
	// ************************************************************************

	static internal uint ECF_ID_CAT_INTERNAL_API = 0x00000002;
	/// <summary>
	/// The category, component and product codes below are packed by ECF_ID_PACK into trace ids.
	/// </summary>
	static internal uint ECF_ID_CAT_EXTERNAL_API = 0x00000003;
	static internal uint PROD_DB2                = 0x00000003;
	static internal uint SQLT_NMP                = 0x00000054;

	/// <summary>
	/// Bit positions: the category starts at bit 16, the component at bit 19 and the product at bit
	/// 27.
	/// </summary>
	static internal uint ECF_ID_CAT_SHIFT  = 16;
	static internal uint ECF_ID_COMP_SHIFT = 19;
	static internal uint ECF_ID_PROD_SHIFT = 27;
	
	/// <summary>
	/// Type tags passed with each traced value to U2Trace.
	/// </summary>
	static internal uint PD_TYPE_BOOL                = 0x00000021;  // Type_BOOL
	static internal uint PD_TYPE_STRING              = 0x00000021;  // Type_STRING
	static internal uint PD_TYPE_SINT                = 0x00000021;  // Type_SINT
	static internal uint PD_TYPE_UINT                = 0x00000021;  // Type_UINT
	static internal uint PD_TYPE_PTR                 = 0x00000021;  // Type_PTR
	static internal uint PD_TYPE_HEXDUMP             = 0x00000021;  // Type_HEXDUMP
	static internal uint PD_TYPE_DECIMAL             = 0x00000021;  // Type_DECIMAL
	static internal uint PD_TYPE_NMP_CONNECTIONSTRING = 0x00000021; // Type_NMP_CONNECTIONSTRING

    /// <summary>Null value of the class.</summary>
	public static readonly U2Xml Null   = new U2Xml(null);
	
	/// <summary>
	/// Combines the four parts with OR, so func must stay below 65536 and cat below 8 for the
	/// fields not to overlap. NMP_API_ID(1082) gives 0x18000000 | 0x2A00000 | 0x30000 | 0x43A =
	/// 0x1AA3043A.
	/// </summary>
	internal static uint ECF_ID_PACK(uint prod, uint comp, uint cat, uint func)
	{
		return ( func | (cat << (int)ECF_ID_CAT_SHIFT)
                      | (comp << (int)ECF_ID_COMP_SHIFT)
                      | (prod << (int)ECF_ID_PROD_SHIFT));

	}
	 
	/// <summary>
	/// Id form used by the pdApi wrappers for public members; it uses the external-API category.
	/// </summary>
	static internal uint NMP_API_ID(uint fnc)
	{
		return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_EXTERNAL_API, fnc);
    }

	/// <summary>
	/// Id form used by the pdFnc wrappers; the same packing with the internal-API category.
	/// </summary>
	static internal uint NMP_FNC_ID(uint fnc)
	{
		return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_INTERNAL_API, fnc);
    }

	/// <summary>
	/// Each pdApi wrapper packs fnc with NMP_API_ID and forwards the remaining type, size and value
	/// triples unchanged to the matching U2Trace method.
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

	internal static void pdApiEntry3(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, 
		uint t3, int s3, object d3)
	{
		U2Trace.PDEntry3(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3);
	}

	internal static void pdApiEntry4(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, 
		uint t3, int s3, object d3, uint t4, int s4, object d4)
	{
		U2Trace.PDEntry4(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2,
			t3, s3, d3, t4, s4, d4);
	}

	internal static void pdApiEntry5(uint fnc,
		uint t1, int s1, object d1, uint t2, int s2, object d2, 
		uint t3, int s3, object d3, uint t4, int s4, object d4,
        uint t5, int s5, object d5)
	{
		U2Trace.PDEntry5(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, 
			t3, s3, d3, t4, s4, d4, t5, s5, d5);
	}

    internal static void pdApiEntry7(uint fnc, 
        uint t1, int s1, object d1, uint t2, int s2, object d2, 
        uint t3, int s3, object d3, uint t4, int s4, object d4, 
        uint t5, int s5, object d5, 
        uint t6, int s6, object d6,
        uint t7, int s7, object d7) 
    {
        U2Trace.PDEntry7(NMP_API_ID(fnc), t1, s1, d1,
                        t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5, t6, s6, d6, t7, s7, d7);
    }

	/// <summary>
	/// Exit probes without a return code pass 0 together with a zero ulong.
	/// </summary>
	internal static void pdApiExit(uint fnc) 
	{
		ulong dummy = 0;

		U2Trace.PDExit(NMP_API_ID(fnc),
			0, dummy);

	}
	
	/// <summary>
	/// Like pdApiExit, but the return code is passed through.
	/// </summary>
	internal static void pdApiExitRC(uint fnc, int rc) 
	{
		ulong dummy = 0;

		U2Trace.PDExit(NMP_API_ID(fnc),
			rc, dummy);

	}	
	
	internal static void pdApiExit1(uint fnc, int rc, uint t1, int s1, object d1) 
	{
		ulong dummy = 0;

		U2Trace.PDExit1(NMP_API_ID(fnc),
			rc, dummy, t1, s1, d1);

	}

	internal static void pdApiExit2(uint fnc, int rc, uint t1, int s1, object d1, 
		uint t2, int s2, object d2)
	{
		ulong dummy = 0;

		U2Trace.PDExit2(NMP_API_ID(fnc),
			rc, dummy, t1, s1, d1, t2, s2, d2);

	}

	internal static void pdApiExit3(uint fnc, int rc, uint t1, int s1, object d1,
		uint t2, int s2, object d2, uint t3, int s3, object d3)
	{
		ulong dummy = 0;

		U2Trace.PDExit3(NMP_API_ID(fnc),
			rc, dummy, t1, s1, d1, t2, s2, d2, t3, s3, d3);
	}

    
    /// <summary>
    /// The probe number picks out a point inside the function, as GetBytes does with 10, 50 and 60.
    /// </summary>
    internal static void pdApiData1(uint fnc, uint probe, uint t1, int s1, object d1)
    {
        U2Trace.PDData1(NMP_API_ID(fnc), probe, t1, s1, d1);
    }
	
    internal static void pdApiData2(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2)
    {
        U2Trace.PDData2(NMP_API_ID(fnc), probe, t1, s1, d1,
                         t2, s2, d2);
    }
	
    internal static void pdApiData3(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2,
	                                uint t3, int s3, object d3)
    {
        U2Trace.PDData3(NMP_API_ID(fnc), probe, t1, s1, d1,
                         t2, s2, d2, t3, s3, d3);
    }

    internal static void pdApiData4(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2,
                                    uint t3, int s3, object d3, uint t4, int s4, object d4)
    {
        U2Trace.PDData4(NMP_API_ID(fnc), probe, t1, s1, d1,
                         t2, s2, d2,
                         t3, s3, d3,
                         t4, s4, d4);
    }




	/// <summary>
	/// The pdFnc wrappers below mirror the pdApi ones, differing only in using NMP_FNC_ID.
	/// </summary>
	internal static void pdFncEntry(uint fnc)
	{
		U2Trace.PDEntry(NMP_FNC_ID(fnc));
	}

	internal static void pdFncEntry1 (uint fnc, uint t1, int s1, object oData1)
	{
		U2Trace.PDEntry1(NMP_FNC_ID(fnc),
			t1, s1, oData1);

	}

	internal static void pdFncEntry2(uint fnc, uint t1, int s1, object oData1, 
		uint t2, int s2, object oData2)
	{
		U2Trace.PDEntry2(NMP_FNC_ID(fnc),
			t1, s1, oData1, t2, s2, oData2);
	}
	
	internal static void pdFncEntry3(uint fnc, uint t1, int s1, object oData1, 
		uint t2, int s2, object oData2, uint t3, int s3, object oData3)
	{
		U2Trace.PDEntry3(NMP_FNC_ID(fnc),
			t1, s1, oData1, t2, s2, oData2, t3, s3, oData3);
	}
	
	internal static void pdFncEntry4(uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2, 
		uint t3, int s3, object oData3, uint t4, int s4, object oData4)
	{
		U2Trace.PDEntry4(NMP_FNC_ID(fnc),
			t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4);
	}

	internal static void pdFncEntry5(uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2, 
		uint t3, int s3, object oData3, uint t4, int s4, object oData4, 
        uint t5, int s5, object oData5)
	{
		U2Trace.PDEntry5(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, 
			t3, s3, oData3, t4, s4, oData4, t5, s5, oData5);
	}


	internal static void pdFncExit(uint fnc) 
	{
		ulong dummy = 0;

		U2Trace.PDExit(NMP_FNC_ID(fnc),
			0, dummy);

	}
	
	internal static void pdFncExitRC(uint fnc, int rc) 
	{
		ulong dummy = 0;

		U2Trace.PDExit(NMP_FNC_ID(fnc),
			rc, dummy);

	}	
	
	internal static void pdFncExit1(uint fnc, int rc, uint t1, int s1, object d1) 
	{
		ulong dummy = 0;

		U2Trace.PDExit1(NMP_FNC_ID(fnc),
			rc, dummy, t1, s1, d1);

	}

	internal static void pdFncExit2(uint fnc, int rc, uint t1, int s1, object d1, 
		uint t2, int s2, object d2)
	{
		ulong dummy = 0;

		U2Trace.PDExit2(NMP_FNC_ID(fnc),
			rc, dummy, t1, s1, d1, t2, s2, d2);

	}
    
    /// <summary>
    /// Marks a probe point without data by logging a fixed placeholder string.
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
        U2Trace.PDData2(NMP_FNC_ID(fnc), probe, t1, s1, d1,
                         t2, s2, d2);
    }
	
    internal static void pdFncData3(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2,
	                                uint t3, int s3, object d3)
    {
        U2Trace.PDData3(NMP_FNC_ID(fnc), probe, t1, s1, d1,
                         t2, s2, d2, t3, s3, d3);
    }

    internal static void pdFncData4(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2,
                                    uint t3, int s3, object d3, uint t4, int s4, object d4)
    {
        U2Trace.PDData4(NMP_FNC_ID(fnc), probe, t1, s1, d1,
                         t2, s2, d2,
                         t3, s3, d3,
                         t4, s4, d4);
    }

    internal static void pdFncData5(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2,
                                    uint t3, int s3, object d3, uint t4, int s4, object d4, 
                                    uint t5, int s5, object d5)
    {
        U2Trace.PDData5(NMP_FNC_ID(fnc), probe, t1, s1, d1, 
                         t2, s2, d2,
                         t3, s3, d3, 
                         t4, s4, d4,
                         t5, s5, d5);
    }


    /// <summary>
    /// Builds its id with NMP_API_ID, unlike the other pdFnc wrappers.
    /// </summary>
    internal static void pdFncStackTrace(uint fnc, uint probe)
    {
        U2Trace.PDStackTrace(NMP_API_ID(fnc), probe);
    }

	/// <summary>
	/// The body is empty, so every pdTraceCodePath call in this class has no effect.
	/// </summary>
	internal static void pdTraceCodePath(uint nbit)
	{
	}

}  // U2Xml


} // namespace U2.Data.ClientTypes




namespace U2.Data.Client {

using System;
using System.Data;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;

  /// <summary>
  /// Byte offsets for a list item laid out as three 8-byte slots: next pointer, previous pointer,
  /// value.
  /// </summary>
  sealed internal class LLIST
  {

	internal const int opNext = 0;
	internal const int opPrev = 8;
	internal const int oValue = 16;

	internal const int listItemSize = 24;
	
  }

  /// <summary>
  /// Byte offsets for a lock block with three 8-byte slots: reference count, list lock and a
  /// dispose-connection flag.
  /// </summary>
  sealed internal class LISTLOCK
  {

    internal const int oRefcount     =  0;
    internal const int oListLock     =  8;
    internal const int oDisposeConnFlag = 16;
    internal const int Size          = 24;


  }

  /// <summary>
  /// Factory methods that each build a localized message with Res.GetString and wrap it in one of
  /// the ADP exception helpers; they return the exception so callers write throw ODC.X().
  /// </summary>
  sealed internal class ODC : ADP
  {
    /// <summary>
    /// Connection-string key name.
    /// </summary>
    internal const string Pwd = "pwd";

    /// <summary>
    /// Creates a new CultureInfo from the current culture's LCID on every call, so messages follow
    /// the thread's current culture.
    /// </summary>
    internal static System.Globalization.CultureInfo GetCultureInfo()
    {
	  return new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.LCID);
    }

    internal static Exception UnknownSQLType(U232.SQL_TYPE sqltype)
    {
        // The SQL type's enum name is inserted into the message.
        return Argument(Res.GetString(GetCultureInfo(), "U2_UnknownSQLType", sqltype.ToString()));
    }

	/// <summary>
	/// The length limit 1024 goes into the message as text.
	/// </summary>
	internal static Exception ConnectionStringTooLong()
	{
		//Bug#29797
		return Argument(Res.GetString(GetCultureInfo(), "U2Connection_ConnectionStringTooLong", 1024.ToString()));
	}

    internal static Exception UnknownURTType(Type type)
    {
        return Argument(Res.GetString(GetCultureInfo(), "U2_UnknownURTType"));
    }

    internal static Exception InvalidHandle()
    {
        return Argument(Res.GetString(GetCultureInfo(), "U2_InvalidHandle"));
    }

    internal static Exception UnsupportedCommandTypeTableDirect()
    {
        // table direct is not ok for ce, 
        // post v2.0
        return Argument(Res.GetString(GetCultureInfo(), "U2_UnsupportedCommandTypeTableDirect"));
    }

    internal static Exception NegativeArgument()
    {
        return Argument(Res.GetString(GetCultureInfo(), "U2_NegativeArgument"));
    }

    internal static Exception InvalidArgument()
    {
        return Argument(Res.GetString(GetCultureInfo(), "U2_InvalidArgument"));
    }

	internal static Exception CantSetPropertyOnOpenConnection()
	{
		return InvalidOperation(Res.GetString(GetCultureInfo(), "U2_CantSetPropertyOnOpenConnection"));
	}

	internal static Exception UnsupportedIsolationLevel(IsolationLevel isolevel)
	{
		return Argument(Res.GetString(GetCultureInfo(), "U2_UnsupportedIsolationLevel", isolevel.ToString()));
	}


	/// <summary>
	/// The native return code is turned into readable text by U232.ConvertRetcodeToString before it
	/// is placed in the message.
	/// </summary>
	internal static Exception CantEnableConnectionpooling(U232.RETCODE retcode)
	{
		return DataProvider(Res.GetString(GetCultureInfo(), "U2_CantEnableConnectionpooling", U232.ConvertRetcodeToString(retcode)));
	}

	internal static Exception CantAllocateEnvironmentHandle(U232.RETCODE retcode)
	{
		return DataProvider(Res.GetString(GetCultureInfo(), "U2_CantAllocateEnvironmentHandle", U232.ConvertRetcodeToString(retcode)));
	}

	/// <summary>
	/// Overload for the native isolation enum; unlike the IsolationLevel overload it produces a
	/// DataProvider exception.
	/// </summary>
	internal static Exception UnsupportedIsolationLevel(U232.SQL_ISOLATION isolevel)
	{
		return DataProvider(Res.GetString(GetCultureInfo(), "U2_UnsupportedIsolationLevel", isolevel.ToString()));		
	}

	internal static Exception NotInTransaction()
	{
		return ADP.InvalidOperation(Res.GetString(GetCultureInfo(), "U2_NotInTransaction"));
	}


	//U2Connection
	internal static Exception UnknownSQLCType(U232.SQL_C sqlctype)
	{
		return Argument(Res.GetString(GetCultureInfo(), "U2_UnknownSQLCType", sqlctype.ToString()));
	}
	
	/// <summary>
	/// The enum's integer value, not its name, is inserted into the message, which becomes the
	/// argument of ADP.ArgumentOutOfRange.
	/// </summary>
	internal static Exception UnknownU2Type(U2Type U2Type)
	{
		return ADP.ArgumentOutOfRange(Res.GetString(GetCultureInfo(), "U2_UnknownU2Type", ((int)U2Type).ToString()));
	}

	//U2Connection end
  }


} // U2.Data.Client
