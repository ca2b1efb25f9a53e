/*
 * Holds character large-object data either as a whole string in memory or as a live
 * U2CharacterStream read on demand, with null tracked apart from the content. Uncached instances
 * allow one read style: Value drains the whole stream once, while GetChars reads pieces, and
 * mixing the two, or reading after OutOfScope is set, throws. RequestCacheData turns an unread
 * stream into a cached string, after which reads can repeat freely. The rest of the class is
 * tracing helpers that pack a function number into a 32-bit probe id and forward entry, exit and
 * data events to U2Trace.
 */
using System;
using System.Data.Common;
using System.Text;
using System.Data;
using U2.Data.Client;

namespace U2.Data.ClientTypes
{
  public sealed class U2Clob : INullable
  {
    /// <summary>
    /// Full text when cached, or when built from a string; null while the data still sits in
    /// m_stream or after an uncached instance goes out of scope.
    /// </summary>
    private string m_value;
    /// <summary>
    /// Source for uncached data; set only by the stream constructor and cleared once its content is
    /// drained into m_value or the instance goes out of scope.
    /// </summary>
    private U2.Data.Client.U2CharacterStream m_stream;
    /// <summary>
    /// Starts true so the parameterless constructor and a null string argument both give a null
    /// instance; the filled-in constructors clear it.
    /// </summary>
    private bool m_IsNull = true;
    /// <summary>
    /// Records which read style was used first on uncached data, so Value and GetChars can refuse
    /// to mix styles or repeat a full read.
    /// </summary>
    private GetFunctions m_getFunctionUsed;
    private bool m_bIsOutOfScope;
    /// <summary>
    /// When true, m_value holds the complete text and every read is served from it with no order
    /// rules.
    /// </summary>
    private bool m_cacheData;
    /// <summary>
    /// Index of the last character handed out by GetChars on an uncached string, used to force
    /// strictly forward reads; -1 means nothing has been read, so index 0 is allowed first.
    /// </summary>
    private int m_iLastPos = -1;
    internal short m_testFlag = 0;

    /// <summary>
    /// Shared null instance; IsNull is true and Value, Length and GetChars all throw on it.
    /// </summary>
    public static readonly U2Clob Null = new U2Clob();

    /// <summary>
    /// With cacheData true the whole stream is read into a string at once and the stream is not
    /// kept; otherwise the stream is kept and read later by Value or GetChars.
    /// </summary>
    internal U2Clob( U2.Data.Client.U2CharacterStream stream, Boolean cacheData )
    {
      pdApiEntry1(1231,
                  PD_TYPE_BOOL,
                  0,
                  cacheData);
      m_cacheData = cacheData;

      if (!cacheData)
      {
        m_stream = stream;
      }
      else
      {
        m_value = stream.GetString();
      }

      m_IsNull = false;

      pdApiExit(1231);

      return;
    }

    /// <summary>
    /// A null argument leaves the instance null; any other string is cached, so it can be read any
    /// number of times in any order.
    /// </summary>
    public U2Clob(string value)
    {
      pdApiEntry(1232);

      if (value != null)
      {
        m_value = value;
        m_cacheData = true;
        m_IsNull = false;
      }

      pdApiExit(1232);
    }
  
    /// <summary>
    /// With cacheData false the text is held but read under the uncached rules: one style only, and
    /// GetChars must move strictly forward.
    /// </summary>
    internal U2Clob(string value, Boolean cacheData)
    {
      pdApiEntry(1283);

      if (value != null)
      {
        m_value = value;
        m_cacheData = cacheData;
        m_IsNull = false;
      }

      pdApiExit(1283);
    }
    
    /// <summary>
    /// Copies the null state of the U2String; non-null content is always cached.
    /// </summary>
    internal U2Clob(U2String value)
    {
      pdApiEntry(1266);

      m_IsNull = value.IsNull;
      if (!m_IsNull)
      {
        m_cacheData = true;
        m_value = value.Value;
      }

      pdApiExit(1266);
    }

    internal U2Clob()
    {
      pdApiEntry(1233);
      pdApiExit(1233);
    }

    /// <summary>
    /// Counts characters from the stream when one is still held, else from m_value; throws for a
    /// null instance.
    /// </summary>
    internal int Length
    {
      get
      {
        if (m_IsNull)
        {
          throw ADP.TraceException(
            new U2NullValueException());
        }
  
        if (m_stream != null)
        {
          return m_stream.Length;
        }
        else
        {
          return m_value.Length;
        }
      }
    }

    public bool IsNull
    {
      get
      {
        return m_IsNull;
      }
    }

    /// <summary>
    /// Only acts on uncached data that no read has touched yet; once Value or GetChars has begun,
    /// the instance stays uncached and the read rules still apply.
    /// </summary>
    internal void RequestCacheData()
    {
      if (!m_cacheData && m_getFunctionUsed == GetFunctions.NotUsed)
      {
        m_cacheData = true;
        if (m_stream != null)
        {
          // Draining the stream here and dropping it makes later reads come from the string, so
          // Value and GetChars can repeat.
          m_value = m_stream.GetString();
          m_stream = null;
        }
      }
    }

    public bool CacheData
    {
      get
      {
        return m_cacheData;
      }
    }

    internal bool OutOfScope
    {
      get
      {
        return m_bIsOutOfScope;
      }
      // Setting true on uncached data drops both the stream and any text, so later Value and
      // GetChars calls throw; cached data stays readable.
      set
      {
        m_bIsOutOfScope = value;
        if(m_bIsOutOfScope && ( !m_cacheData ))
        {
          m_stream = null;
          m_value = null;
        }
      }
    }

    /// <summary>
    /// Returns the literal text "Null" for a null instance instead of throwing as Value does.
    /// </summary>
    public override string ToString()
    {
      if (!m_IsNull)
      {
        return Value;
      }
      else
      {
        return "Null";
      }
    }

    public string Value
    {
      get
      {
        pdApiEntry2(
          1234,
          PD_TYPE_BOOL,   0, m_bIsOutOfScope,
          PD_TYPE_BOOL,   0, m_cacheData);

        try
        {
          if (m_IsNull)
          {
            throw ADP.TraceException(new U2NullValueException());
          }

          // Cached text is returned before the scope and read-style checks, so cached instances
          // can be read repeatedly even when out of scope.
          if (m_cacheData)
          {
            return m_value;
          }

          if (m_bIsOutOfScope)
          {
            throw ADP.DB2_ObjectNotAccessibleFromCurrentRow();
          }

          // On uncached data any earlier read, even a previous Value call, makes this throw: the
          // full read is allowed exactly once.
          if (m_getFunctionUsed != GetFunctions.NotUsed)
          {
            throw ADP.DB2_NoMoreData();
          }

          m_getFunctionUsed = GetFunctions.NonStreaming;

          string returnValue = null;

          // The whole stream is read into m_value and the stream released, so Length still works
          // after this single read.
          if (m_stream != null)
          {
            returnValue = m_stream.GetString();
            m_value = returnValue;
            m_stream = null;
          }
          else
          {
            if (m_value != null)
            {
              returnValue = m_value;
            }
          }
          return returnValue;
        }
        finally
        {
          // Traces the resulting text length, or "is null" when nothing was read.
          pdApiExit1(
            1234, 0,
            PD_TYPE_STRING, 0,
          (m_value != null) ? m_value.Length.ToString() : "is null" );
        }
      }
    }      

    /// <summary>
    /// Returns the number of characters copied into buffer starting at bufferIndex, or the total
    /// length when buffer is null.
    /// </summary>
    public long GetChars(long dataIndex, Char[] buffer, Int32 bufferIndex, Int32 length)
    {
      pdApiEntry5(
        1235,
        PD_TYPE_BOOL,   0, m_bIsOutOfScope,
        PD_TYPE_STRING, 0, dataIndex.ToString(),
        PD_TYPE_PTR,    0, buffer,
        PD_TYPE_SINT,   0, bufferIndex,
        PD_TYPE_SINT,   0, length);

      pdApiData2(
        1235, 10,
        PD_TYPE_BOOL, 0, m_cacheData,
        PD_TYPE_SINT, 0, m_iLastPos);

      Int64 count = 0;                     // # of chars actually returned.

      try
      {
        if (m_IsNull)
        {
          throw ADP.TraceException(new U2NullValueException());
        }
  
        // Rejects indexes that do not fit in Int32 so the cast below cannot overflow; a negative
        // index passes here and is caught later.
        if (dataIndex > Int32.MaxValue)
        {
          throw ADP.InvalidSourceBufferIndex(0, dataIndex);
        }
  
        if (bufferIndex < 0)
        {
          throw ADP.ArgumentOutOfRange("bufferIndex");
        }
  
        if (length < 0)
        {
          throw ADP.ArgumentOutOfRange("length");
        }
  
        // A null buffer is a length query and returns the full character count, even when length
        // is 0.
        if (buffer == null)
        {
          return Length;
        }
  
        if (length == 0)
        {
          return 0;
        }

        // Only the start position is checked against the buffer; if bufferIndex plus the copy
        // count runs past its end, String.CopyTo throws ArgumentOutOfRangeException.
        if (bufferIndex >= buffer.Length)
        {
          throw ADP.ArgumentOutOfRange("bufferIndex");
        }

        Int32 srcLocationElement = (Int32)dataIndex;
  
        if (m_cacheData)
        {
          // Restriction:  1)   CacheData == true
 
          pdTraceCodePath(1);

          // An index equal to the text length is allowed and yields a count of 0.
          if ((srcLocationElement < 0) ||
            (srcLocationElement > m_value.Length))
          {
            throw ADP.ArgumentOutOfRange("dataIndex");
          }
  
          // Copies up to length characters but no further than the end of the text; for a
          // 10-character value, dataIndex 7 and length 5 give count 3, copying characters 7 to 9.
          count = Math.Min(m_value.Length - srcLocationElement, length);

          pdApiData1(
            1235, 50, PD_TYPE_SINT, 0, count);

          m_value.CopyTo(srcLocationElement, buffer, bufferIndex, (Int32)count);
        }
        else
        {
          // Restriction:  1) CacheData == false
          // Restriction:  2) OutOfScope == false
          // Restriction:  3) Either never getValue()'ed or partial sequential
          //                  streaming is supported (no byte array method used)

          pdTraceCodePath(2);

          if (m_bIsOutOfScope)
          {
            throw ADP.DB2_ObjectNotAccessibleFromCurrentRow();
          }

          pdTraceCodePath(3);

          // A previous Value call on uncached data blocks GetChars; earlier GetChars calls do not.
          if (m_getFunctionUsed != GetFunctions.NotUsed &&
              m_getFunctionUsed != GetFunctions.Streaming)
          {
            throw ADP.DB2_NoMoreData();
          }

          pdTraceCodePath(4);

          m_getFunctionUsed = GetFunctions.Streaming;

          if (m_stream != null)
          {
            pdTraceCodePath(5);

            // The stream decides how many characters it returns and enforces its own position
            // rules.
            count = m_stream.ReadChars(
                                       srcLocationElement,
                                       buffer,
                                       bufferIndex,
                                       length);
          }
          else
          {
            pdTraceCodePath(6);

            pdApiData1(
              1235, 60, PD_TYPE_PTR, 0, m_value);

            if (m_value != null)
            {
              // Reads must move strictly forward: for "abcdefgh", a call at dataIndex 0 with
              // length 4 sets m_iLastPos to 3, so a next call at 2 throws and one at 4 succeeds;
              // any negative index throws because it is at most -1.
              if (srcLocationElement <= m_iLastPos)
              {
                throw ADP.NonSeqByteAccess(
                  srcLocationElement, m_iLastPos, "GetChars");
              }

              pdTraceCodePath(7);

              count = Math.Min(m_value.Length - srcLocationElement, length);

              pdApiData1(
                1235, 60, PD_TYPE_SINT, 0, count);

              m_value.CopyTo(srcLocationElement, buffer, bufferIndex,
                             (Int32)count);

              // Records the index of the last character copied; with count 0 at dataIndex 8 it
              // becomes 7.
              m_iLastPos = srcLocationElement + (Int32)count - 1;
            }
            else  /* m_value == null */
            {
              ADP.TraceException(
                new Exception("m_value == null"));
            }
          }
        }
      }
      finally
      {
        // Traces the final count on both normal return and exception.
        pdApiExit1(
          1235, 0, PD_TYPE_SINT, 0, count);
      }

      return count;
    }

    /// <summary>
    /// Returns the internal m_testFlag value, which starts at 0.
    /// </summary>
    public short InternalOperation1()
    {
      return m_testFlag;
    }

    internal const uint ECF_ID_CAT_INTERNAL_API = 2;
    internal const uint ECF_ID_CAT_EXTERNAL_API = 3;

    internal const uint PROD_DB2 = 3;
    internal const uint SQLT_NMP = 84;

    internal const uint ECF_ID_CAT_SHIFT = 16;
    internal const uint ECF_ID_COMP_SHIFT = 19;
    internal const uint ECF_ID_PROD_SHIFT = 27;

    /// <summary>
    /// All eight type tags equal 33, so trace calls pass the same tag whatever the type of the
    /// traced value.
    /// </summary>
    internal const UInt32 PD_TYPE_BOOL = 33;
    internal const UInt32 PD_TYPE_STRING = 33;
    internal const UInt32 PD_TYPE_SINT = 33;
    internal const UInt32 PD_TYPE_UINT = 33;
    internal const UInt32 PD_TYPE_PTR = 33;
    internal const UInt32 PD_TYPE_HEXDUMP = 33;
    internal const UInt32 PD_TYPE_DECIMAL = 33;
    internal const UInt32 PD_TYPE_NMP_CONNECTIONSTRING = 33;

    /// <summary>
    /// Packs the fields into one id: func in the low bits, cat from bit 16, comp from bit 19 and
    /// prod from bit 27. For example NMP_API_ID(1231) is 1231 + (3 &lt;&lt; 16) + (84 &lt;&lt; 19)
    /// + (3 &lt;&lt; 27) = 196608 + 44040192 + 402653184 + 1231 = 446891215.
    /// </summary>
    static internal uint ECF_ID_PACK(uint prod, uint comp, uint cat, uint func)
    {
      return (func |
              (cat << (int)ECF_ID_CAT_SHIFT) |
              (comp << (int)ECF_ID_COMP_SHIFT) |
              (prod << (int)ECF_ID_PROD_SHIFT));
    }


    /// <summary>
    /// Builds ids for the pdApi helpers with category 3; the public members above pass their
    /// function numbers through these.
    /// </summary>
    static internal uint NMP_API_ID(uint fnc)
    {
      return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_EXTERNAL_API, fnc);
    }


    /// <summary>
    /// Builds ids for the pdFnc helpers with category 2, so the same function number gives an id
    /// 65536 lower than NMP_API_ID.
    /// </summary>
    static internal uint NMP_FNC_ID(uint fnc)
    {
      return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_INTERNAL_API, fnc);
    }

    /// <summary>
    /// Each pdApi entry helper takes (type, size, value) triples and forwards them unchanged to the
    /// U2Trace entry method with the matching count.
    /// </summary>
    static internal void pdApiEntry(uint fnc)
    {
      U2Trace.PDEntry(NMP_API_ID(fnc));
    }

    static internal void pdApiEntry1(uint fnc, uint t1, Int32 s1, object d1)
    {
      U2Trace.PDEntry1(NMP_API_ID(fnc), t1, s1, d1);
    }

    static internal void pdApiEntry2(uint fnc, uint t1, Int32 s1, object d1,
                                     uint t2, Int32 s2, object d2)
    {
      U2Trace.PDEntry2(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2);
    }

    static internal void pdApiEntry3(uint fnc,
                                     uint t1, Int32 s1, object d1,
                                     uint t2, Int32 s2, object d2,
                                     uint t3, Int32 s3, object d3)
    {
      U2Trace.PDEntry3(NMP_API_ID(fnc),
                       t1, s1, d1, t2, s2, d2, t3, s3, d3);
    }

    static internal void pdApiEntry4(uint fnc,
                                     uint t1, Int32 s1, object d1,
                                     uint t2, Int32 s2, object d2,
                                     uint t3, Int32 s3, object d3,
                                     uint t4, Int32 s4, object d4)
    {
      U2Trace.PDEntry4(NMP_API_ID(fnc),
                       t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
    }

    static internal void pdApiEntry5(uint fnc,
                                     uint t1, Int32 s1, object d1,
                                     uint t2, Int32 s2, object d2,
                                     uint t3, Int32 s3, object d3,
                                     uint t4, Int32 s4, object d4,
                                     uint t5, Int32 s5, object d5)
    {
      U2Trace.PDEntry5(NMP_API_ID(fnc),
                       t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4,
                       t5, s5, d5);
    }

    static internal void pdApiEntry7(uint fnc,
                                     uint t1, Int32 s1, object d1,
                                     uint t2, Int32 s2, object d2,
                                     uint t3, Int32 s3, object d3,
                                     uint t4, Int32 s4, object d4,
                                     uint t5, Int32 s5, object d5,
                                     uint t6, Int32 s6, object d6,
                                     uint t7, Int32 s7, object d7)
    {
      U2Trace.PDEntry7(NMP_API_ID(fnc),
                       t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4,
                       t5, s5, d5, t6, s6, d6, t7, s7, d7);
    }


    /// <summary>
    /// Records an exit with return code 0 and secondary code 0; pdApiExitRC passes the caller's
    /// code instead.
    /// </summary>
    static internal void pdApiExit(uint fnc)
    {
      UInt64 rc = 0;
      U2Trace.PDExit(NMP_API_ID(fnc), 0, rc);
    }

    static internal void pdApiExitRC(uint fnc, Int32 rc)
    {
      UInt64 rc2 = 0;
      U2Trace.PDExit(NMP_API_ID(fnc), rc, rc2);
    }

    static internal void pdApiExit1(uint fnc,
                                    Int32 rc,
                                    uint t1, Int32 s1, object d1)
    {
      UInt64 rc2 = 0;
      U2Trace.PDExit1(NMP_API_ID(fnc), rc, rc2, t1, s1, d1);
    }

    static internal void pdApiExit2(uint fnc,
                                    Int32 rc,
                                    uint t1, Int32 s1, object d1,
                                    uint t2, Int32 s2, object d2)
    {
      UInt64 rc2 = 0;
      U2Trace.PDExit2(NMP_API_ID(fnc), rc, rc2, t1, s1, d1, t2, s2, d2);
    }

    static internal void pdApiExit3(uint fnc,
                                    Int32 rc,
                                    uint t1, Int32 s1, object d1,
                                    uint t2, Int32 s2, object d2,
                                    uint t3, Int32 s3, object d3)
    {
      UInt64 rc2 = 0;
      U2Trace.PDExit3(NMP_API_ID(fnc),
                      rc, rc2, t1, s1, d1, t2, s2, d2, t3, s3, d3);
    }

    /// <summary>
    /// The probe number marks the point inside the function; GetChars uses 10, 50 and 60.
    /// </summary>
    static internal void pdApiData1(uint fnc, UInt32 probe,
                                    uint t1, Int32 s1, object d1)
    {
      U2Trace.PDData1(NMP_API_ID(fnc), probe, t1, s1, d1);
    }

    static internal void pdApiData2(uint fnc, UInt32 probe,
                                    uint t1, Int32 s1, object d1,
                                    uint t2, Int32 s2, object d2)
    {
      U2Trace.PDData2(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2);
    }

    static internal void pdApiData3(uint fnc, UInt32 probe,
                                    uint t1, Int32 s1, object d1,
                                    uint t2, Int32 s2, object d2,
                                    uint t3, Int32 s3, object d3)
    {
      U2Trace.PDData3(NMP_API_ID(fnc),
                      probe, t1, s1, d1, t2, s2, d2, t3, s3, d3);
    }

    static internal void pdApiData4(uint fnc, UInt32 probe,
                                    uint t1, Int32 s1, object d1,
                                    uint t2, Int32 s2, object d2,
                                    uint t3, Int32 s3, object d3,
                                    uint t4, Int32 s4, object d4)
    {
      U2Trace.PDData4(NMP_API_ID(fnc),
                      probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
    }

    /// <summary>
    /// The pdFnc helpers mirror the pdApi ones but tag events with NMP_FNC_ID instead of
    /// NMP_API_ID.
    /// </summary>
    static internal void pdFncEntry(uint fnc)
    {
      U2Trace.PDEntry(NMP_FNC_ID(fnc));
    }

    static internal void pdFncEntry1(uint fnc,
                                     uint t1, Int32 s1, object oData1)
    {
      U2Trace.PDEntry1(NMP_FNC_ID(fnc), t1, s1, oData1);
    }

    static internal void pdFncEntry2(uint fnc,
                                     uint t1, Int32 s1, object oData1,
                                     uint t2, Int32 s2, object oData2)
    {
      U2Trace.PDEntry2(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2);
    }

    static internal void pdFncEntry3(uint fnc,
                                     uint t1, Int32 s1, object oData1,
                                     uint t2, Int32 s2, object oData2,
                                     uint t3, Int32 s3, object oData3)
    {
      U2Trace.PDEntry3(NMP_FNC_ID(fnc),
                       t1, s1, oData1, t2, s2, oData2, t3, s3, oData3);
    }

    static internal void pdFncEntry4(uint fnc,
                                     uint t1, Int32 s1, object oData1,
                                     uint t2, Int32 s2, object oData2,
                                     uint t3, Int32 s3, object oData3,
                                     uint t4, Int32 s4, object oData4)
    {
      U2Trace.PDEntry4(NMP_FNC_ID(fnc),
                       t1, s1, oData1, t2, s2, oData2,
                       t3, s3, oData3, t4, s4, oData4);
    }

    static internal void pdFncEntry5(uint fnc,
                                     uint t1, Int32 s1, object oData1,
                                     uint t2, Int32 s2, object oData2,
                                     uint t3, Int32 s3, object oData3,
                                     uint t4, Int32 s4, object oData4,
                                     uint t5, Int32 s5, object oData5)
    {
      U2Trace.PDEntry5(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2,
                       t3, s3, oData3, t4, s4, oData4, t5, s5, oData5);
    }

    static internal void pdFncExit(uint fnc)
    {
      UInt64 rc = 0;
      U2Trace.PDExit(NMP_FNC_ID(fnc), 0, rc);
    }

    static internal void pdFncExitRC(uint fnc, Int32 rc)
    {
      UInt64 rc2 = 0;
      U2Trace.PDExit(NMP_FNC_ID(fnc), rc, rc2);
    }

    static internal void pdFncExit1(uint fnc,
                                    Int32 rc,
                                    uint t1, Int32 s1, object d1)
    {
      UInt64 rc2 = 0;
      U2Trace.PDExit1(NMP_FNC_ID(fnc), rc, rc2, t1, s1, d1);
    }

    static internal void pdFncExit2(uint fnc,
                                    Int32 rc,
                                    uint t1, Int32 s1, object d1,
                                    uint t2, Int32 s2, object d2)
    {
      UInt64 rc2 = 0;
      U2Trace.PDExit2(NMP_FNC_ID(fnc), rc, rc2, t1, s1, d1, t2, s2, d2);
    }


    /// <summary>
    /// Sends a fixed marker string as its only data item, so the trace records that the probe point
    /// was reached.
    /// </summary>
    static internal void pdFncData(uint fnc, UInt32 probe)
    {
      U2Trace.PDData1(NMP_FNC_ID(fnc), probe, PD_TYPE_STRING, 0, "PROBE ONLY");
    }

    static internal void pdFncData1(uint fnc, UInt32 probe,
                                    uint t1, Int32 s1, object d1)
    {
      U2Trace.PDData1(NMP_FNC_ID(fnc), probe, t1, s1, d1);
    }

    static internal void pdFncData2(uint fnc, UInt32 probe,
                                    uint t1, Int32 s1, object d1,
                                    uint t2, Int32 s2, object d2)
    {
      U2Trace.PDData2(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2);
    }

    static internal void pdFncData3(uint fnc, UInt32 probe,
                                    uint t1, Int32 s1, object d1,
                                    uint t2, Int32 s2, object d2,
                                    uint t3, Int32 s3, object d3)
    {
      U2Trace.PDData3(NMP_FNC_ID(fnc),
                      probe, t1, s1, d1, t2, s2, d2, t3, s3, d3);
    }

    static internal void pdFncData4(uint fnc, UInt32 probe,
                                    uint t1, Int32 s1, object d1,
                                    uint t2, Int32 s2, object d2,
                                    uint t3, Int32 s3, object d3,
                                    uint t4, Int32 s4, object d4)
    {
      U2Trace.PDData4(NMP_FNC_ID(fnc), probe,
                      t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
    }

    static internal void pdFncData5(uint fnc, UInt32 probe,
                                    uint t1, Int32 s1, object d1,
                                    uint t2, Int32 s2, object d2,
                                    uint t3, Int32 s3, object d3,
                                    uint t4, Int32 s4, object d4,
                                    uint t5, Int32 s5, object d5)
    {
      U2Trace.PDData5(NMP_FNC_ID(fnc), probe, t1, s1, d1,
                      t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5);
    }

    static internal void pdFncStackTrace(uint fnc, UInt32 probe)
    {
      U2Trace.PDStackTrace(NMP_API_ID(fnc), probe);
    }

    /// <summary>
    /// Has an empty body, so the numbered code-path calls in GetChars record nothing.
    /// </summary>
    static internal void pdTraceCodePath(UInt32 nbit)
    {
    }
  }

}
