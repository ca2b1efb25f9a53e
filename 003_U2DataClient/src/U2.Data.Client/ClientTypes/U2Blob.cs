/*
 * Holds a nullable binary value either as a cached byte array or as a U2BinaryStream that is read
 * only when first needed. Callers read it whole through Value or in chunks through GetBytes. For
 * an uncached blob, m_getFunctionUsed records which of the two ran first, and the other then
 * throws. Once OutOfScope is set, uncached data is dropped. InternalBytes gives U2Binary and
 * U2RowId the raw array. The static pd* helpers pack a product, component, category and function
 * number into one id and pass it with typed values to U2Trace.
 */
using System;
using System.Text;
using U2.Data.Client;

namespace U2.Data.ClientTypes
{
    public sealed class U2Blob : INullable 
    {
        /// <summary>
        /// Holds the bytes when caching, or after the stream has been drained. After an uncached
        /// Value read it is set back to null.
        /// </summary>
        private byte[] m_value;
        /// <summary>
        /// Source that is read only when needed while not caching. It is set to null as soon as its
        /// bytes are copied into m_value, so a non-null stream means nothing has been drained yet.
        /// </summary>
        private U2BinaryStream m_stream;
        /// <summary>
        /// Compared against NotInvoked to tell whether an uncached blob has been read yet. Value
        /// sets it to NonStreaming and GetBytes sets it to Streaming.
        /// </summary>
        private GetFunctions m_getFunctionUsed;
        /// <summary>
        /// When true and the blob is uncached, Value and GetBytes throw instead of reading.
        /// </summary>
        private bool m_bIsOutOfScope;
        private bool m_cacheData;
        /// <summary>
        /// Starts true, so the parameterless constructor leaves a Null blob. So do the pointer and
        /// array constructors when given null.
        /// </summary>
        private bool m_IsNull = true;
        /// <summary>
        /// Last byte offset returned by a streaming GetBytes read from m_value. A value of -1 lets
        /// the first read start at offset 0.
        /// </summary>
        private int m_iLastPos = -1;

        /// <summary>
        /// Shared null instance, built by the parameterless constructor with m_IsNull still true.
        /// </summary>
        public static readonly U2Blob Null = new U2Blob();

        /// <summary>
        /// With cacheData the whole stream is read at once and the stream is not kept. Without it
        /// the stream is kept and read on first access. Either way the blob is non-null.
        /// </summary>
        internal U2Blob(U2BinaryStream stream, bool cacheData)
        {
            pdApiEntry(1236);
            m_cacheData = cacheData;
            if (!cacheData)
            {
                m_stream = stream;
            }
            else
            {
                m_value = stream.GetBytes();
            }
            m_IsNull = false;
            pdApiExit(1236);
        }

        /// <summary>
        /// Copies byteLen bytes out of unmanaged memory, from the last byte down to the first. The
        /// caller must make sure that many bytes can be read. A null pointer leaves the blob Null
        /// and uncached.
        /// </summary>
        internal unsafe U2Blob(byte* value, int byteLen, bool cacheData)
        {
            pdApiEntry(1273);
            if (value != null)
            {
                m_IsNull = false;
                m_cacheData = cacheData;
                m_value = new byte[byteLen];
                for (int i = byteLen - 1; i >= 0; --i)
                {
                    m_value[i] = value[i];
                }
            }
            pdApiExit(1273);
        }

        /// <summary>
        /// Copies the caller's array, so later changes to it do not reach the blob, and the blob
        /// always caches. A null array gives a Null blob.
        /// </summary>
        public U2Blob(byte[] value)
        {
            pdApiEntry(1237);
            if (value != null)
            {
                m_cacheData = true;
                m_value = new byte[value.Length];
                Array.Copy(value, m_value, value.Length);
                m_IsNull = false;
            }
            pdApiExit(1237);
        }

        internal U2Blob()
        {
            pdApiEntry(1238);
            pdApiExit(1238);
        }

        /// <summary>
        /// Shares the U2Binary's internal array without copying and marks the data cached. A null
        /// source gives a Null blob.
        /// </summary>
        internal U2Blob(U2Binary U2Binary)
        {
            pdApiEntry(1264);
            m_IsNull = U2Binary.IsNull;
            if (!m_IsNull)
            {
                m_value = U2Binary.InternalBytes;
                m_cacheData = true;
            }
            pdApiExit(1264);
        }

        /// <summary>
        /// Works the same way as the U2Binary constructor. It shares the row id's internal array
        /// and caches it.
        /// </summary>
        internal U2Blob(U2RowId U2RowId)
        {
            pdApiEntry(1265);
            m_IsNull = U2RowId.IsNull;
            if (!m_IsNull)
            {
                m_value = U2RowId.InternalBytes;
                m_cacheData = true;
            }
            pdApiExit(1265);
        }

        /// <summary>
        /// Returns the stream's length while data is still undrained, otherwise the array's length.
        /// Throws U2NullValueException on a Null blob.
        /// </summary>
        internal int Length
        {
            get
            {
                if (m_IsNull)
                    throw ADP.TraceException(new U2NullValueException());

                if (m_stream != null)
                {
                    return m_stream.Length;
                }
                return m_value.Length;
            }
        }

        public bool IsNull => m_IsNull;

        /// <summary>
        /// Switches to caching only if the blob is not already cached and has not been read through
        /// Value or GetBytes. In that case the stream is drained now. After any read the call has
        /// no effect.
        /// </summary>
        internal void RequestCacheData()
        {
            if ((!m_cacheData) && (m_getFunctionUsed == GetFunctions.NotInvoked))
            {
                m_cacheData = true;
                if (m_stream != null)
                {
                    m_value = m_stream.GetBytes();
                    m_stream = null;
                }
            }
        }

        public bool CacheData => m_cacheData; 

        /// <summary>
        /// Setting true discards both the stream and the array of an uncached blob, so later reads
        /// throw. Cached data is kept. Setting false does not bring dropped data back.
        /// </summary>
        internal bool OutOfScope
        {
            get { return m_bIsOutOfScope; }
            set
            {
                m_bIsOutOfScope = value;
                if (m_bIsOutOfScope)
                {
                    if (!m_cacheData)
                    {
                        m_stream = null;
                        m_value = null;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the array and the cache flag. The null state follows whether inBytes is null.
        /// The stream and the read-mode fields are not changed here.
        /// </summary>
        internal void Attach(byte[] inBytes, bool cacheData)
        {
            m_cacheData = cacheData;
            m_value = inBytes;
            if (m_value != null)
            {
                m_IsNull = false;
            }
            else
            {
                m_IsNull = true;
            }
        }

        /// <summary>
        /// Drains any pending stream and returns the internal array itself, not a copy. It skips
        /// the null, scope and read-mode checks that Value applies.
        /// </summary>
        internal byte[] InternalBytes
        {
            get
            {
                if (m_stream != null)
                {
                    m_value = m_stream.GetBytes();
                    m_stream = null;
                }
                return m_value;
            }
        }

        internal U2Binary ToU2Binary()
        {
            return new U2Binary(this);
        }

        internal U2RowId ToU2RowId()
        {
            return new U2RowId(this);
        }

        /// <summary>
        /// Goes through Value, so on an uncached blob this counts as the one non-streaming read.
        /// Each byte becomes two uppercase hex digits, for example {0x0A, 0xFF} gives "0AFF".
        /// </summary>
        public override string ToString()
        {
            if (m_IsNull)
            {
                return "Null";
            }
            else
            {
                byte[] bytes = Value;
                int byteLength = bytes.Length;
                StringBuilder sb = new StringBuilder(bytes.Length * 2);
                for (Int32 index = 0; index < byteLength; index++)
                    sb.Append(bytes[index].ToString("X2"));
                return sb.ToString();
            }
        }

        /// <summary>
        /// Always returns a fresh copy. An uncached blob can be read this way only once: the first
        /// call drains the stream and sets NonStreaming. The next call finds the mode already set
        /// and throws.
        /// </summary>
        public Byte[] Value
        {
            get
            {
                pdApiEntry2(1239, PD_TYPE_BOOL, 0, m_bIsOutOfScope, PD_TYPE_BOOL, 0, m_cacheData);
                try
                {
                    if (m_IsNull)
                        throw ADP.TraceException(new U2NullValueException());

                    // Uncached reads must be in scope and must come before any GetBytes or Value
                    // call. Cached blobs skip all of these checks.
                    if (!m_cacheData)
                    {
                        if (!m_bIsOutOfScope)
                        {
                            if (m_getFunctionUsed == GetFunctions.NotInvoked)
                            {
                                m_getFunctionUsed = GetFunctions.NonStreaming;
                                if (m_stream != null)
                                {
                                    m_value = m_stream.GetBytes();
                                    m_stream = null;
                                }
                            }
                            else  // streaming api already called ...
                            {
                                throw ADP.DB2_NoMoreData();
                            }
                        }
                        else  // Object is out of scope due to nonsequential read
                        {
                            throw ADP.DB2_ObjectNotAccessibleFromCurrentRow();
                        }
                    }

                    // After an uncached read the internal array is released. The caller's copy is
                    // then the only one left.
                    int sourceByteLen = m_value.Length;
                    byte[] sourceBytesCopy = new byte[sourceByteLen];
                    Array.Copy(m_value, sourceBytesCopy, sourceByteLen);
                    if (!m_cacheData)
                        m_value = null;
                    return sourceBytesCopy;
                }
                finally
                {
                    // Traces the remaining internal length, or "is null" when the array has been
                    // released. This runs even when one of the throws above fires.
                    pdApiExit1(1239, 0, PD_TYPE_STRING, 0, m_value != null ? m_value.Length.ToString() : "is null");
                }
            }
        }

        /// <summary>
        /// Copies up to length bytes, starting at dataIndex, into buffer at bufferIndex, and
        /// returns how many were copied. For example, a cached 10-byte blob read with dataIndex 8
        /// and length 5 gives Math.Min(10 - 8, 5) = 2, copying bytes 8 and 9.
        /// </summary>
        public long GetBytes(long dataIndex, Byte[] buffer, int bufferIndex, int length)
        {
            pdApiEntry5(1240, PD_TYPE_BOOL, 0, m_bIsOutOfScope, PD_TYPE_STRING, 0, dataIndex.ToString(), PD_TYPE_PTR, 0, buffer, PD_TYPE_SINT, 0, bufferIndex, PD_TYPE_SINT, 0, length);
            pdApiData1(1240, 10, PD_TYPE_BOOL, 0, m_cacheData);
            long dataRead = 0;
            try
            {
                if (m_IsNull)
                    throw ADP.TraceException(new U2NullValueException());

                // Checked before the cast to Int32 below, so larger offsets are rejected instead
                // of being truncated.
                if (dataIndex > Int32.MaxValue)
                    throw ADP.InvalidSourceBufferIndex(0, dataIndex);

                if (bufferIndex < 0)
                    throw ADP.ArgumentOutOfRange("bufferIndex");

                if (length < 0)
                    throw ADP.ArgumentOutOfRange("length");

                // A null buffer returns the total length, letting a caller size its buffer first.
                // This comes before the length == 0 and bufferIndex checks.
                if (buffer == null)
                    return Length;

                // Need this if client calls GetBytes in 1 byte chunks
                if (length == 0)
                    return 0;

                // Reached only when length is positive, so a zero-length call with any bufferIndex
                // returns 0 above.
                if (bufferIndex >= buffer.Length)
                    throw ADP.ArgumentOutOfRange("bufferIndex");

                int index = (Int32)dataIndex;

                // Cached data allows random access in any order. An index equal to the length
                // passes the check and copies 0 bytes.
                if (m_cacheData)
                {
                    pdTraceCodePath(1); // LOB already read no need to check nonsequential access ...
                    // we've verified bounds, the following will not overflow
                    if ((index < 0) || (index > m_value.Length))
                    {
                        throw ADP.ArgumentOutOfRange("dataIndex");
                    }

                    dataRead = Math.Min((m_value.Length - index), length);
                    pdApiData1(1240, 50, PD_TYPE_SINT, 0, dataRead);
                    Array.Copy(m_value, index, buffer, bufferIndex, (int)dataRead);
                }
                else
                {
                    pdTraceCodePath(2);
                    if (!m_bIsOutOfScope)
                    {
                        pdTraceCodePath(3);
                        // The first GetBytes on an uncached blob fixes Streaming mode. A later
                        // Value call then throws, and further GetBytes calls are allowed.
                        if ((m_getFunctionUsed == GetFunctions.NotInvoked) || (m_getFunctionUsed == GetFunctions.Streaming))
                        { // never been called or Streaming already called
                            m_getFunctionUsed = GetFunctions.Streaming;
                            pdTraceCodePath(4);
                            if (m_stream != null)
                            {
                                pdTraceCodePath(5);
                                // With an undrained stream, offset handling and the count returned
                                // come from U2BinaryStream.ReadBytes.
                                dataRead = m_stream.ReadBytes(index, buffer, bufferIndex, length);
                            }
                            else
                            {
                                pdTraceCodePath(6);
                                pdApiData1(1240, 55, PD_TYPE_PTR, 0, m_value);
                                if (m_value != null)
                                {
                                    // Reads from m_value must move forward. For example, reading
                                    // index 0 with length 4 copies bytes 0 to 3 and sets
                                    // m_iLastPos to 3. A following call with index 2 throws
                                    // NonSeqByteAccess, and index 4 is accepted.
                                    if (index > m_iLastPos)
                                    {
                                        pdTraceCodePath(7);

                                        dataRead = Math.Min((m_value.Length - index), length);
                                        pdApiData1(1240, 60, PD_TYPE_SINT, 0, dataRead);
                                        Array.Copy(m_value, index, buffer, bufferIndex, (int)dataRead);
                                        m_iLastPos = index + (int)dataRead - 1;
                                    }
                                    else
                                        throw ADP.NonSeqByteAccess(index, m_iLastPos, "GetBytes");
                                }
                                else
                                    ADP.TraceException(new Exception("m_value == null"));
                            }
                        }
                        else
                        {
                            throw ADP.DB2_NoMoreData();
                        }
                    }
                    else
                    {
                        throw ADP.DB2_ObjectNotAccessibleFromCurrentRow();
                    }
                }

                // Returns 0 when length was 0 or the index sat at the end of cached data.
                return dataRead;
            }
            finally
            {
                pdApiExit1(1240, 0, PD_TYPE_SINT, 0, dataRead);
            }
        }

        /// <summary>
        /// Type tags passed to U2Trace alongside each traced value. Here every one is set to 33.
        /// </summary>
        internal static uint PD_TYPE_BOOL = 33;
        internal static uint PD_TYPE_STRING = 33;
        internal static uint PD_TYPE_SINT = 33;
        internal static uint PD_TYPE_UINT = 33;
        internal static uint PD_TYPE_PTR = 33;
        internal static uint PD_TYPE_HEXDUMP = 33;
        internal static uint PD_TYPE_DECIMAL = 33;
        internal static uint PD_TYPE_NMP_CONNECTIONSTRING = 33;

        /// <summary>
        /// Returns m_testFlag unchanged.
        /// </summary>
        public Int16 InternalOperation1() => m_testFlag;
        internal short m_testFlag;                        // Internal testing flag

		internal static uint ECF_ID_CAT_INTERNAL_API = 2;       // PD_Component Internal API category
		internal static uint ECF_ID_CAT_EXTERNAL_API = 3;                 // PD_Component External API category

		/// <summary>
		/// These shift fields hold the same values that ECF_ID_PACK uses, but that method writes
		/// the shifts as literals and does not read these fields.
		/// </summary>
		internal static uint ECF_ID_PROD_SHIFT        = 27;           // Shift for Product field
		internal static uint ECF_ID_COMP_SHIFT        = 19;           // Shift for Component field
		internal static uint ECF_ID_CAT_SHIFT         = 16;           // Shift for Category field

		internal static uint PROD_DB2                 = 3;             // Product id - DB2

		internal static uint SQLT_NMP                 = 84;            // Component id - NMP client server


        /// <summary>
        /// The Api helpers build ids with NMP_API_ID (category 3) and the Fnc helpers with
        /// NMP_FNC_ID (category 2). Each only forwards its arguments to the matching U2Trace
        /// method.
        /// </summary>
        internal static void pdApiEntry(uint fnc) { U2Trace.PDEntry(NMP_API_ID(fnc)); }
        internal static void pdApiEntry1(uint fnc, uint t1, int s1, object d1) { U2Trace.PDEntry1(NMP_API_ID(fnc), t1, s1, d1); }
        internal static void pdApiEntry2(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2) { U2Trace.PDEntry2(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2); }
        internal static void pdApiEntry3(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3) { U2Trace.PDEntry3(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3); }
        internal static void pdApiEntry4(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4) { U2Trace.PDEntry4(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4); }
        internal static void pdApiEntry5(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4, uint t5, int s5, object d5) { U2Trace.PDEntry5(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5); }
        internal static void pdApiEntry7(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4, uint t5, int s5, object d5, uint t6, int s6, object d6, uint t7, int s7, object d7) { U2Trace.PDEntry7(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5, t6, s6, d6, t7, s7, d7); }
        internal static void pdApiExit(uint fnc) { ulong extra = 0; U2Trace.PDExit(NMP_API_ID(fnc), 0, extra); }
        internal static void pdApiExitRC(uint fnc, int rc) { ulong extra = 0; U2Trace.PDExit(NMP_API_ID(fnc), rc, extra); }
        internal static void pdApiExit1(uint fnc, int rc, uint t1, int s1, object d1) { ulong extra = 0; U2Trace.PDExit1(NMP_API_ID(fnc), rc, extra, t1, s1, d1); }
        internal static void pdApiExit2(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2) { ulong extra = 0; U2Trace.PDExit2(NMP_API_ID(fnc), rc, extra, t1, s1, d1, t2, s2, d2); }
        internal static void pdApiExit3(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3) { ulong extra = 0; U2Trace.PDExit3(NMP_API_ID(fnc), rc, extra, t1, s1, d1, t2, s2, d2, t3, s3, d3); }
        internal static void pdApiData1(uint fnc, uint probe, uint t1, int s1, object d1) { U2Trace.PDData1(NMP_API_ID(fnc), probe, t1, s1, d1); }
        internal static void pdApiData2(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2) { U2Trace.PDData2(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2); }
        internal static void pdApiData3(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3) { U2Trace.PDData3(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3); }
        internal static void pdApiData4(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4) { U2Trace.PDData4(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4); }

        internal static void pdFncEntry(uint fnc) { U2Trace.PDEntry(NMP_FNC_ID(fnc)); }
        internal static void pdFncEntry1(uint fnc, uint t1, int s1, object oData1) { U2Trace.PDEntry1(NMP_FNC_ID(fnc), t1, s1, oData1); }
        internal static void pdFncEntry2(uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2) { U2Trace.PDEntry2(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2); }
        internal static void pdFncEntry3(uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2, uint t3, int s3, object oData3) { U2Trace.PDEntry3(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3); }
        internal static void pdFncEntry4(uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2, uint t3, int s3, object oData3, uint t4, int s4, object oData4) { U2Trace.PDEntry4(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4); }
        internal static void pdFncEntry5(uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2, uint t3, int s3, object oData3, uint t4, int s4, object oData4, uint t5, int s5, object oData5) { U2Trace.PDEntry5(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4, t5, s5, oData5); }
        internal static void pdFncExit(uint fnc) { ulong extra = 0; U2Trace.PDExit(NMP_FNC_ID(fnc), 0, extra); }
        internal static void pdFncExitRC(uint fnc, int rc) { ulong extra = 0; U2Trace.PDExit(NMP_FNC_ID(fnc), rc, extra); }
        internal static void pdFncExit1(uint fnc, int rc, uint t1, int s1, object d1) { ulong extra = 0; U2Trace.PDExit1(NMP_FNC_ID(fnc), rc, extra, t1, s1, d1); }
        internal static void pdFncExit2(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2) { ulong extra = 0; U2Trace.PDExit2(NMP_FNC_ID(fnc), rc, extra, t1, s1, d1, t2, s2, d2); }
        internal static void pdFncData(uint fnc, uint probe) { U2Trace.PDData1(NMP_FNC_ID(fnc), probe, PD_TYPE_STRING, 0, "PROBE ONLY"); }
        internal static void pdFncData1(uint fnc, uint probe, uint t1, int s1, object d1) { U2Trace.PDData1(NMP_FNC_ID(fnc), probe, t1, s1, d1); }
        internal static void pdFncData2(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2) { U2Trace.PDData2(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2); }
        internal static void pdFncData3(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3) { U2Trace.PDData3(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3); }
        internal static void pdFncData4(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4) { U2Trace.PDData4(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4); }
        internal static void pdFncData5(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4, uint t5, int s5, object d5) { U2Trace.PDData5(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5); }

        internal static void pdFncStackTrace(uint fnc, uint probe) { U2Trace.PDStackTrace(NMP_API_ID(fnc), probe); }

        /// <summary>
        /// Bits from 0 up carry func, from 16 cat, from 19 comp, from 27 prod. For example,
        /// NMP_API_ID(1236) = 1236 | 3&lt;&lt;16 | 84&lt;&lt;19 | 3&lt;&lt;27 = 1236 + 196608 +
        /// 44040192 + 402653184 = 446891220.
        /// </summary>
        internal static uint ECF_ID_PACK(uint prod, uint comp, uint cat, uint func) { return ((func) | (cat << 16) | (comp << 19) | (prod << 27)); }
        internal static uint NMP_API_ID(uint fnc) { return (ECF_ID_PACK(U2Blob.PROD_DB2, U2Blob.SQLT_NMP, ECF_ID_CAT_EXTERNAL_API, fnc)); }
        internal static uint NMP_FNC_ID(uint fnc) { return (ECF_ID_PACK(U2Blob.PROD_DB2, U2Blob.SQLT_NMP, ECF_ID_CAT_INTERNAL_API, fnc)); }

        /// <summary>
        /// Returns at once, so the numbered calls in GetBytes record nothing.
        /// </summary>
        internal static void pdTraceCodePath(uint nbit) { return; }
    }
}
