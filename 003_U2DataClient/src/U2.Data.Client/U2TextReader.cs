/*
 * Exposes one string value, either a column of the current U2DataReader row or a parameter's
 * string, as a forward-only TextReader. The first Read pulls up to 250 characters into a staging
 * buffer. If that text holds an XML declaration naming UTF-8, Read hands out a copy with the
 * encoding attribute stripped; otherwise it hands out the raw characters. Later Reads drain
 * whatever part of that first chunk the caller's buffer could not take, then fetch the rest
 * straight from the source, with position fields carrying this state between calls. EOF is latched
 * the first time the source yields fewer characters than requested, and the data reader is then
 * closed if this reader owns it. The lower half holds static tracing helpers that pack numeric
 * function ids and forward them to U2Trace.
 */
namespace U2.Data.Client
{
    using System;
    using System.Data;
    using System.Text;
    using System.Data.Common;
    using System.IO;

    /// <summary>
    /// Only the block Read is overridden, so base members built on it, such as ReadToEnd, reach the
    /// data through that override.
    /// </summary>
    sealed class U2TextReader : TextReader
    {
        /// <summary>
        /// Size of the first chunk that is scanned for an XML declaration. A declaration that does
        /// not end within these 250 characters is not seen by StripEncoding.
        /// </summary>
        const int INIT_BUFFER_SIZE = 250;

        /// <summary>
        /// Source when this reader is built from a data reader. It is null in the parameter case,
        /// which is how Read chooses between GetChars and copying m_paramValue, and CloseDataReader
        /// sets it to null once closed.
        /// </summary>
        U2DataReader m_datareader = null;

        string m_paramValue = null;

        /// <summary>
        /// Holds the whole first chunk as a string, not just the declaration; StripEncoding scans
        /// this field.
        /// </summary>
        string m_xmldecl = null;

        /// <summary>
        /// Stripped form of the first chunk. It stays null unless StripEncoding found a UTF-8
        /// declaration, and whether it is null decides which copy Read returns first.
        /// </summary>
        string m_xmldecl_noencoding = null;

        bool m_bEOF = false;

        /// <summary>
        /// True when the caller handed over ownership, so reaching EOF closes the data reader.
        /// </summary>
        bool m_bCloseDataReader = false;

        int m_iCol = 0;
        /// <summary>
        /// Count of source characters consumed so far, where zero means the first chunk has not
        /// been fetched. It advances by raw characters read, not by characters returned, so
        /// stripping the declaration does not shift where the next fetch begins.
        /// </summary>
        int m_iSourceBufferPos = 0;
        /// <summary>
        /// Index of the first raw-chunk character not yet returned. Zero means nothing is pending.
        /// </summary>
        int m_iInitBufPos = 0;
        /// <summary>
        /// Index of the first stripped-text character not yet returned. Zero means nothing is
        /// pending.
        /// </summary>
        int m_iXmlDeclPos = 0;

        char[] m_initialCharBuf = null;

    #region Constructor/Deconstructor

        // Called from GetTextReader method to return a TextReader object
        internal U2TextReader(U2DataReader reader, int column, bool bCloseDR)
        {
            pdFncEntry3(
                382,
                PD_TYPE_PTR, 0, reader,
                PD_TYPE_SINT, 0, column,
                PD_TYPE_BOOL, 0, bCloseDR);

            // The bad input is only passed to ADP.TraceException and is not thrown, so
            // construction carries on.
            if (null == reader || column < 0)
            {
                ADP.TraceException(new Exception("DataReader is null or Invalid column value"));
            }

            m_datareader = reader;
            m_iCol = column;

            // Only columns whose field type is exactly System.String are accepted. Any other type
            // throws NotSupported before ownership is recorded.
            if (typeof(String) != m_datareader.GetFieldType(m_iCol))
            {
                throw ADP.NotSupported();
            }

            m_bCloseDataReader = bCloseDR;
            
            pdFncExit(382);
        }

        // Returns a TextReader object wrapping a parameter's string value
        internal U2TextReader(Object paramvalue)
        {
            pdFncEntry1(
                297,
                PD_TYPE_PTR, 0, paramvalue);
                
            // As in the other constructor, a null value is only traced and not thrown.
            if (null == paramvalue)
            {
                ADP.TraceException(new Exception("Parameter value is null"));
            }

            // The cast throws InvalidCastException for a non-string value, while null stays null.
            m_paramValue = (string)paramvalue;

            // Logs the value's length, or 0 when the value is null.
            pdFncData1(
                297,
                10,
                PD_TYPE_SINT, 0, (m_paramValue == null ? 0 : m_paramValue.Length));
                
            pdFncExit(297);
        }

        /// <summary>
        /// The finalizer only traces and does not close the data reader. An owned reader is
        /// therefore closed only when Read reaches EOF.
        /// </summary>
        ~U2TextReader()
        {
            pdFncEntry(234);
            pdFncExit(234);
        }
    #endregion

    #region Interface Methods

        /// <summary>
        /// Fills targetBuffer from offset with up to count characters and returns how many were
        /// written, or 0 once EOF is latched. With a 400-character parameter read 100 at a time,
        /// the calls return 100 (first chunk), 100 (chunk leftover), 100 (50 leftover plus 50 from
        /// the source), 100, then 0.
        /// </summary>
        public override int Read(char[] targetBuffer, int offset, int count)
        {
            pdFncEntry(217);

            // Only negative offset or count is rejected here. Callers must also keep offset +
            // count within targetBuffer.
            if (null == targetBuffer)
            {
                throw ADP.TraceException(new NullReferenceException());
            }
            if (offset < 0)
            {
                throw ADP.ArgumentOutOfRange("Offset");
            }
            if (count < 0)
            {
                throw ADP.ArgumentOutOfRange("Count");
            }

            int iTotalCharCP = 0;
            int iCharsReadFromSrcBuffer = 0;
            int iCharsToCopyFromInitialBuf = 0;
            int iUnReadBufLen;

            // Once EOF is latched, every later call skips straight to returning 0.
            if (!m_bEOF)
            {
                // Zero consumed characters marks the first call. If that first fetch returns
                // nothing, EOF is set, so this branch never runs twice.
                if (0 == m_iSourceBufferPos)
                {
                    m_initialCharBuf = new Char[INIT_BUFFER_SIZE];
                    if (m_datareader != null)
                    {
                        // Reads from column data offset 0. GetChars returns a long, which is
                        // narrowed to int.
                        iCharsReadFromSrcBuffer = (int)m_datareader.GetChars(
                                                        m_iCol,
                                                        0,
                                                        m_initialCharBuf,
                                                        0,
                                                        INIT_BUFFER_SIZE);
                    }
                    else
                    {
                        pdFncData1(
                            217,
                            5,
                            PD_TYPE_PTR, 0, m_paramValue);
                        if (null == m_paramValue)
                        {
                            ADP.TraceException(new Exception("Parameter string is null"));
                        }

                        m_initialCharBuf = new Char[INIT_BUFFER_SIZE];
                        // A parameter shorter than 250 characters fills only its own length, for
                        // example 30 of the 250 slots.
                        iCharsToCopyFromInitialBuf = Math.Min(INIT_BUFFER_SIZE, m_paramValue.Length);
                        m_paramValue.CopyTo(0, m_initialCharBuf, 0, iCharsToCopyFromInitialBuf);
                        iCharsReadFromSrcBuffer = iCharsToCopyFromInitialBuf;
                    }

                    pdFncData1(
                        217,
                        10,
                        PD_TYPE_SINT, 0, iCharsReadFromSrcBuffer);

                    m_iSourceBufferPos += iCharsReadFromSrcBuffer;
                    // Trimming keeps m_initialCharBuf.Length equal to the characters actually
                    // held, which the leftover arithmetic relies on. A 30-character value leaves a
                    // 30-long buffer.
                    if (iCharsReadFromSrcBuffer < INIT_BUFFER_SIZE)
                    {
                        Array.Resize(ref m_initialCharBuf, iCharsReadFromSrcBuffer);
                    }

                    // An empty source ends the stream at once, closing an owned reader and
                    // returning 0.
                    if (0 == iCharsReadFromSrcBuffer)
                    {
                        /*
                         * Note: Possible race condition in our framework
                         *       ADO .NET does not support XML data format for columns with NULL value. Neither does PROCore
                         *       So this would never happen, still adding code for extra safety
                        */
                        iTotalCharCP = iCharsReadFromSrcBuffer;
                        m_bEOF = true;
                        CloseDataReader();
                        pdTraceCodePath(1);
                        pdFncExit(217);
                        return iTotalCharCP;
                    }
                    else
                    {
                        // Built from the trimmed buffer, so no unused trailing slots enter the
                        // scan.
                        m_xmldecl = new String(m_initialCharBuf);
                    
                        // Extract XML Declaration and strip out encoding attribute from XML Declaration
                        // If its needed then Return XML Declaration else initial character buffer.
                        StripEncoding(m_xmldecl);
                        // Only one of the two copies is returned, and the stripped text replaces
                        // the raw chunk entirely. Its length may differ from the chunk's, but
                        // m_iSourceBufferPos already counts the raw characters, so the next fetch
                        // continues just after them.
                        if (null != m_xmldecl_noencoding)
                        {
                            pdTraceCodePath(2);
                            iCharsToCopyFromInitialBuf = Math.Min(count, m_xmldecl_noencoding.Length);
                            m_xmldecl_noencoding.CopyTo(0, targetBuffer, offset, iCharsToCopyFromInitialBuf);
                            
                            offset += iCharsToCopyFromInitialBuf;
                            iTotalCharCP += iCharsToCopyFromInitialBuf;
                            count -= iCharsToCopyFromInitialBuf;

                            pdFncData2(
                                217,
                                30,
                                PD_TYPE_STRING, 0, m_xmldecl_noencoding,
                                PD_TYPE_SINT, 0, iTotalCharCP);

                            // When the caller's buffer was too small, the next Read resumes the
                            // stripped text at this index.
                            if (iCharsToCopyFromInitialBuf < m_xmldecl_noencoding.Length)
                            {
                                m_iXmlDeclPos = iCharsToCopyFromInitialBuf;
                            }
                        }
                        else
                        {
                            // Copy initial character buffer to return buffer
                            iCharsToCopyFromInitialBuf = Math.Min(count, m_initialCharBuf.Length);
                            Array.Copy(m_initialCharBuf, 0, targetBuffer, offset, iCharsToCopyFromInitialBuf);

                            offset += iCharsToCopyFromInitialBuf;
                            count -= iCharsToCopyFromInitialBuf;
                            iTotalCharCP += iCharsToCopyFromInitialBuf;

                            pdFncData1(
                                217,
                                40,
                                PD_TYPE_SINT, 0, iTotalCharCP);

                            // When the caller's buffer was too small, the next Read resumes the
                            // raw chunk at this index.
                            if (iCharsToCopyFromInitialBuf < m_initialCharBuf.Length)
                            {
                                m_iInitBufPos = iCharsToCopyFromInitialBuf;
                            }
                        }
                    }
                }

                // first unread part after XmlDeclaration data
                if ((m_iXmlDeclPos > 0) && (count > 0))
                {
                    // On the first call this block never copies, because a leftover is recorded
                    // only after count was used up.
                    pdTraceCodePath(5);
                    // Example: stripped text is 240 characters and 100 were already returned, so
                    // 140 remain. With count 100 the index moves to 200, and the next call copies
                    // the last 40 and resets it to 0.
                    iUnReadBufLen = m_xmldecl_noencoding.Length - m_iXmlDeclPos;
                    iCharsToCopyFromInitialBuf = Math.Min(count, iUnReadBufLen);
                    m_xmldecl_noencoding.CopyTo(m_iXmlDeclPos, targetBuffer, offset, iCharsToCopyFromInitialBuf);
                    offset += iCharsToCopyFromInitialBuf;
                    iTotalCharCP += iCharsToCopyFromInitialBuf;
                    count -= iCharsToCopyFromInitialBuf;

                    pdFncData1(
                        217,
                        50,
                        PD_TYPE_SINT, 0, iTotalCharCP);

                    if (iCharsToCopyFromInitialBuf < iUnReadBufLen)
                    {
                        m_iXmlDeclPos += iCharsToCopyFromInitialBuf;
                    }
                    else
                    {
                        // Zero doubles as "nothing pending", so resetting to zero stops this block
                        // from running again.
                        m_iXmlDeclPos = 0;
                    }
                }

                // first unread part after first Initial Buffer data
                if ((m_iInitBufPos > 0) && (count > 0))
                {
                    pdTraceCodePath(6);
                    // Same scheme for the raw chunk: with 250 buffered, 100 returned and count
                    // 100, the index moves to 200. The next call copies 50 and resets it, leaving
                    // 50 of count for the source fetch below.
                    iUnReadBufLen = m_initialCharBuf.Length - m_iInitBufPos;
                    iCharsToCopyFromInitialBuf = Math.Min(count, iUnReadBufLen);
                    Array.Copy(m_initialCharBuf, m_iInitBufPos, targetBuffer, offset, iCharsToCopyFromInitialBuf);
                    offset += iCharsToCopyFromInitialBuf;
                    iTotalCharCP += iCharsToCopyFromInitialBuf;
                    count -= iCharsToCopyFromInitialBuf;

                    pdFncData1(
                        217,
                        60,
                        PD_TYPE_SINT, 0, iTotalCharCP);

                    if (iCharsToCopyFromInitialBuf < iUnReadBufLen)
                    {
                        m_iInitBufPos += iCharsToCopyFromInitialBuf;
                    }
                    else
                    {
                        m_iInitBufPos = 0;
                    }
                }

                // rest of data
                if (m_datareader != null)
                {
                    // Runs even when count is already 0. The source is then asked for zero
                    // characters, and a zero result is not less than count, so it does not set
                    // EOF.
                    pdTraceCodePath(7);
                    // Continues at m_iSourceBufferPos, so the first chunk's characters are never
                    // fetched twice.
                    iCharsReadFromSrcBuffer = (int)m_datareader.GetChars(
                                m_iCol,
                                m_iSourceBufferPos,
                                targetBuffer,
                                offset,
                                count);
                }
                else
                {
                    pdTraceCodePath(8);
                    pdFncData1(
                        217,
                        65,
                        PD_TYPE_PTR, 0, m_paramValue);
                    if (null == m_paramValue)
                    {
                        ADP.TraceException(new Exception("Parameter value is null"));
                    }

                    // Parameter characters left past the consumed position. This is 0 once the
                    // value is fully copied, which then trips the EOF test.
                    iUnReadBufLen = m_paramValue.Length - m_iSourceBufferPos;
                    iCharsToCopyFromInitialBuf = Math.Min(iUnReadBufLen, count);
                    m_paramValue.CopyTo(m_iSourceBufferPos, targetBuffer, offset, iCharsToCopyFromInitialBuf);
                    iCharsReadFromSrcBuffer = iCharsToCopyFromInitialBuf;
                }

                // These counters advance by the same amount. Count is reduced only after the EOF
                // test, which must compare against the amount requested from the source.
                m_iSourceBufferPos += iCharsReadFromSrcBuffer;
                iTotalCharCP += iCharsReadFromSrcBuffer;
                offset += iCharsReadFromSrcBuffer;

                pdFncData1(
                    217,
                    70,
                    PD_TYPE_SINT, 0, iTotalCharCP);

                // A short result means the source is drained. For a 400-character value read 100
                // at a time, the fifth call gets 0 < 100 and latches EOF. A result that exactly
                // fills count does not latch EOF, so one extra call returning 0 follows.
                if (iCharsReadFromSrcBuffer < count)
                {
                    /*
                     * We can't call iTotalCharCP+= Read(targetBuffer, offset, count)
                     * here! if ADO.NET framework calls Read repeatedly until it 
                     * returns 0, this will end up an endless recursion
                     */
                    pdTraceCodePath(9);
                    m_bEOF = true;
                    // Closes an owned reader right away, before the caller ever sees 0.
                    CloseDataReader();
                }
                count -= iCharsReadFromSrcBuffer;
            } // if (!m_bEOF)

            pdFncExit(217);

            return iTotalCharCP;
        }
    #endregion

    #region Internal Methods

        // Following method strips attribute encoding = "utf-8" from XML Declaration line
        private void StripEncoding(string xmldecl)
        {
            // Example: for <?xml version="1.0" encoding="UTF-8"?><r/> the lowered positions are
            // start 0, encoding 20, utf-8 30 and end 36, so the attribute is stripped. With
            // encoding="ISO-8859-1", utf-8 is -1 and the call throws. If '<?', '?>' or 'encoding'
            // is absent, nothing is set and Read passes the raw chunk.
            const string XMLStart = "<?";
            const string XMLEnd = "?>";
            const string EncodingAttr = "utf-8";
            const string XMLEncoding = "encoding";

            // Lowercases the whole first chunk with a fixed culture so that 'UTF-8' and 'Encoding'
            // match. Each IndexOf then gives the first position of its token.
            String strTmp = m_xmldecl.ToLower(U2ConnectionString.LowerCaseKEYWORDS.Culture_enUS);
            int iXMLStart = strTmp.IndexOf(XMLStart);
            int iXMLEnd = strTmp.IndexOf(XMLEnd);
            int iXMLEncoding = strTmp.IndexOf(XMLEncoding);
            int iEncodingUTF8 = strTmp.IndexOf(EncodingAttr);
 
            //If we found encoding keyword within XMLDeclaration
            if ((-1 != iXMLStart) && (-1 != iXMLEnd) && (-1 != iXMLEncoding))
            {
                //encoding should be UTF-8
                if ((-1 != iEncodingUTF8) && (iEncodingUTF8 > iXMLStart) && (iEncodingUTF8 > iXMLEncoding)
                  && (iEncodingUTF8 < iXMLEnd))
                {
                    //Eliminate encoding attribute in XML Declaration
                    m_xmldecl_noencoding = U2PoolManager.StripUTF8EncAttribFromXmlDecl(m_xmldecl);
                }
                else
                {
                    // Any other encoding named inside the declaration aborts the read rather than
                    // returning text whose declared encoding differs.
                    throw ADP.InvalidOperation("XML Encoding Codepage Mismatch");
                }
            }
        }

        // Little helper function
        private void CloseDataReader()
        {
            // Only an owned reader is closed. Nulling the field makes a second call a no-op.
            if (m_bCloseDataReader && m_datareader != null)
            {
                m_datareader.Close();
                m_datareader = null;
            }
        }
    #endregion

    #region NMP Trace/Debug MACROS

        /// <summary>
        /// These mutable statics are combined by ECF_ID_PACK into trace ids, so changing one alters
        /// every id packed afterwards.
        /// </summary>
        internal static uint ECF_ID_CAT_INTERNAL_API = 2;
        internal static uint ECF_ID_CAT_EXTERNAL_API = 3;
        internal static uint PROD_DB2 = 3;
        internal static uint SQLT_NMP = 84;
        internal static uint ECF_ID_CAT_SHIFT = 16;
	    internal static uint ECF_ID_COMP_SHIFT= 19;
        internal static uint ECF_ID_PROD_SHIFT= 27;

        //Data Type Constants
        internal static uint PD_TYPE_BOOL = 33;
        /// <summary>
        /// Every type tag has the value 33, so the tag sent with traced data is the same whatever
        /// the data's type.
        /// </summary>
        internal static uint PD_TYPE_STRING = 33;
        internal static uint PD_TYPE_SINT = 33;
        internal static uint PD_TYPE_UINT = 33;
        internal static uint PD_TYPE_PTR = 33;
        internal static uint PD_TYPE_HEXDUMP = 33;
        internal static uint PD_TYPE_DECIMAL = 33;
     internal static uint PD_TYPE_NMP_CONNECTIONSTRING = 33;

        /// <summary>
        /// Puts func in bits 0-15, cat from bit 16, comp from bit 19 and prod from bit 27, so func
        /// must stay below 65536 or it overlaps the category bits. For NMP_FNC_ID(217): 217 |
        /// 131072 | 44040192 | 402653184 = 446824665.
        /// </summary>
        internal static uint ECF_ID_PACK(uint prod, uint comp, uint cat, uint func)
        {
            return func | (cat << (int)ECF_ID_CAT_SHIFT) | (comp << (int)ECF_ID_COMP_SHIFT) | (prod << (int)ECF_ID_PROD_SHIFT);
        }

        /// <summary>
        /// External-API ids use category 3, so NMP_API_ID(217) is 446890201, which is 65536 above
        /// the internal id.
        /// </summary>
        internal static uint NMP_API_ID(uint fnc)
        {
	        return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_EXTERNAL_API, fnc);
        }

        /// <summary>
        /// Internal ids use category 2.
        /// </summary>
        internal static uint NMP_FNC_ID(uint fnc)
        {
	        return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_INTERNAL_API, fnc);
        }

        //MACROS for Trace API
        internal static void pdApiEntry(uint fnc)
        {
            // The pdApi* helpers differ only in how many (type tag, size, value) triples they
            // forward to U2Trace under the external-API id.
            U2Trace.PDEntry(NMP_API_ID(fnc));
        }

        internal static void pdApiEntry1(uint fnc, uint t1, int s1, System.Object d1)
        {
            U2Trace.PDEntry1(NMP_API_ID(fnc), t1, s1, d1);
        }

        internal static void pdApiEntry2(uint fnc, uint t1, int s1, System.Object d1, uint t2, int s2, System.Object d2)
        {
            U2Trace.PDEntry2(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2);
        }

        internal static void pdApiEntry3(uint fnc, uint t1, int s1, System.Object d1, uint t2, int s2, System.Object d2, uint t3, int s3, System.Object d3)
        {
            U2Trace.PDEntry3(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3);
        }

        internal static void pdApiEntry4(uint fnc, uint t1, int s1, System.Object d1, uint t2, int s2, System.Object d2, uint t3, int s3, System.Object d3, uint t4, int s4, System.Object d4)
        {
            U2Trace.PDEntry4(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
        }

        internal static void pdApiEntry5(uint fnc, uint t1, int s1, System.Object d1, uint t2, int s2, System.Object d2, uint t3, int s3, System.Object d3, uint t4, int s4, System.Object d4, uint t5, int s5, System.Object d5)
        {
            U2Trace.PDEntry5(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5);
        }

        internal static void pdApiEntry7(uint fnc, uint t1, int s1, System.Object d1, uint t2, int s2, System.Object d2, uint t3, int s3, System.Object d3, uint t4, int s4, System.Object d4, uint t5, int s5, System.Object d5, uint t6, int s6, System.Object d6, uint t7, int s7, System.Object d7)
        {
            U2Trace.PDEntry7(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5, t6, s6, d6, t7, s7, d7);
        }

        internal static void pdApiExit(uint fnc)
        {
            // Records return code 0 with a zero data word. pdApiExitRC below passes the caller's
            // code instead.
            ulong rc = 0;
            U2Trace.PDExit(NMP_API_ID(fnc), 0, rc);
        }

        internal static void pdApiExitRC(uint fnc, int rc)
        {
            ulong data = 0;
            U2Trace.PDExit(NMP_API_ID(fnc), rc, data);
        }

        internal static void pdApiExit1(uint fnc, int rc, uint t1, int s1, System.Object d1)
        {
            ulong data = 0;
            U2Trace.PDExit1(NMP_API_ID(fnc), rc, data, t1, s1, d1);
        }

        internal static void pdApiExit2(uint fnc, int rc, uint t1, int s1, System.Object d1,
                    uint t2, int s2, System.Object d2)
        {
            ulong data = 0;
            U2Trace.PDExit2(NMP_API_ID(fnc), rc, data, t1, s1, d1, t2, s2, d2);
        }

        internal static void pdApiExit3(uint fnc, int rc, uint t1, int s1, System.Object d1,
                    uint t2, int s2, System.Object d2,
                    uint t3, int s3, System.Object d3)
        {
            ulong data = 0;
            U2Trace.PDExit3(NMP_API_ID(fnc), rc, data, t1, s1, d1, t2, s2, d2, t3, s3, d3);
        }


        internal static void pdApiData1(uint fnc, uint probe,
                uint t1, int s1, System.Object d1)
        {
            U2Trace.PDData1(NMP_API_ID(fnc), probe, t1, s1, d1);
        }

        internal static void pdApiData2(uint fnc, uint probe,
                uint t1, int s1, System.Object d1,
                uint t2, int s2, System.Object d2)
        {
            U2Trace.PDData2(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2);
        }

        internal static void pdApiData3(uint fnc, uint probe,
                uint t1, int s1, System.Object d1,
                uint t2, int s2, System.Object d2,
                uint t3, int s3, System.Object d3)
        {
            U2Trace.PDData3(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3);
        }

        internal static void pdApiData4(uint fnc, uint probe,
                uint t1, int s1, System.Object d1,
                uint t2, int s2, System.Object d2,
                uint t3, int s3, System.Object d3,
                uint t4, int s4, System.Object d4)
        {
            U2Trace.PDData4(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
        }

        // MACROS for internel function trace
        internal static void pdFncEntry(uint fnc)
        {
            // The pdFnc* helpers mirror pdApi* but use the internal id. This class calls them with
            // ids 382 and 297 (constructors), 234 (finalizer) and 217 (Read).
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
            ulong rc = 0;
            // Records return code 0 with a zero data word, as pdApiExit does.
            U2Trace.PDExit(NMP_FNC_ID(fnc), 0, rc);
        }

        internal static void pdFncExitRC(uint fnc, int rc)
        {
            ulong data = 0;
            U2Trace.PDExit(NMP_FNC_ID(fnc), rc, data);
        }

        internal static void pdFncExit1(uint fnc, int rc, uint t1, int s1, System.Object d1)
        {
            ulong data = 0;
            U2Trace.PDExit1(NMP_FNC_ID(fnc), rc, data, t1, s1, d1);
        }

        internal static void pdFncExit2(uint fnc, int rc, uint t1, int s1, System.Object d1,
                    uint t2, int s2, System.Object d2)
        {
            ulong data = 0;
            U2Trace.PDExit2(NMP_FNC_ID(fnc), rc, data, t1, s1, d1, t2, s2, d2);
        }

        internal static void pdFncData(uint fnc, uint probe)
        {
            // Records a probe point that has no real data, using a fixed string as its single
            // value.
            U2Trace.PDData1(NMP_FNC_ID(fnc), probe, PD_TYPE_STRING, 0, "PROBE ONLY");
        }

        internal static void pdFncData1(uint fnc, uint probe,
                uint t1, int s1, System.Object d1)
        {
            U2Trace.PDData1(NMP_FNC_ID(fnc), probe, t1, s1, d1);
        }

        internal static void pdFncData2(uint fnc, uint probe,
                uint t1, int s1, System.Object d1,
                uint t2, int s2, System.Object d2)
        {
            U2Trace.PDData2(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2);
        }

        internal static void pdFncData3(uint fnc, uint probe,
                uint t1, int s1, System.Object d1,
                uint t2, int s2, System.Object d2,
                uint t3, int s3, System.Object d3)
        {
            U2Trace.PDData3(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3);
        }

        internal static void pdFncData4(uint fnc, uint probe,
                uint t1, int s1, System.Object d1,
                uint t2, int s2, System.Object d2,
                uint t3, int s3, System.Object d3,
                uint t4, int s4, System.Object d4)
        {
            U2Trace.PDData4(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
        }

        internal static void pdFncData5(uint fnc, uint probe,
                uint t1, int s1, System.Object d1,
                uint t2, int s2, System.Object d2,
                uint t3, int s3, System.Object d3,
                uint t4, int s4, System.Object d4,
                uint t5, int s5, System.Object d5)
        {
            U2Trace.PDData5(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5);
        }

        internal static void pdFncStackTrace(uint fnc, uint probe)
        {
            // Packs with NMP_API_ID, so the stack trace is recorded under the external-API
            // category.
            U2Trace.PDStackTrace(NMP_API_ID(fnc), probe);
        }

        /// <summary>
        /// The body is empty, so the numbered code-path calls in Read have no effect.
        /// </summary>
        internal static void pdTraceCodePath(uint nbit)
        {
            // Nothing to do
        }
    #endregion
    }   // class U2TextReader
}   // namespace
