using System;

#nullable disable

namespace U2.Data.Client {
    /// <summary>
    /// Holds one column value of the reader's current row in memory and hands out byte ranges of
    /// it. The static pd* helpers pass trace calls to U2Trace with packed ids from ECF_ID_PACK.
    /// </summary>
    internal class U2DataStream {
        // SQLC_Types
        private enum SQLCTypes {
            SQL_C_BINARY = -2,
            SQL_C_WCHAR = -8
        }

        /// <summary>
        /// Upper bound for m_iBufferLength. The whole value is still held in m_buffer, whatever its
        /// size.
        /// </summary>
        private const int NMP_LOB_BUFFER_SIZE = 65536;
        // SQL Diagnostic function calls
        private const short SQL_DIAG_BYTES_PROCESSED = 2477; // SQL_DIAG_ROW_NUMBER;

        /// <summary>
        /// These shift and id values only feed ECF_ID_PACK through NMP_API_ID and NMP_FNC_ID, so
        /// changing one changes every trace id made here.
        /// </summary>
        internal static uint ECF_ID_CAT_INTERNAL_API = 2;
        internal static uint ECF_ID_CAT_EXTERNAL_API = 3;
        internal static uint PROD_DB2 = 3;
        internal static uint SQLT_NMP = 84;
        internal static uint ECF_ID_CAT_SHIFT = 16;
        internal static uint ECF_ID_COMP_SHIFT = 19;
        internal static uint ECF_ID_PROD_SHIFT = 27;
        internal static uint PD_TYPE_BOOL = (0x20 | 0x1);
        internal static uint PD_TYPE_STRING = (0x20 | 0x1);
        internal static uint PD_TYPE_SINT = (0x20 | 0x1);
        internal static uint PD_TYPE_UINT = (0x20 | 0x1);
        internal static uint PD_TYPE_PTR = (0x20 | 0x1);
        internal static uint PD_TYPE_HEXDUMP = (0x20 | 0x1);
        internal static uint PD_TYPE_DECIMAL = (0x20 | 0x1);
        internal static uint PD_TYPE_NMP_CONNECTIONSTRING = (0x20 | 0x1);

        private U2Connection m_connection;
        private U2Command m_command;
        /// <summary>
        /// Every type except SQLDD_LOBCHARS keeps this binary default, so those columns are read
        /// with GetBytes.
        /// </summary>
        private SQLCTypes m_cType = SQLCTypes.SQL_C_BINARY;
        private int m_iCol = 0;
        private IntPtr m_hStmt = IntPtr.Zero;
        protected byte[] m_buffer;
        protected int m_iBufferLength;
        protected int m_iBufferPos;
        /// <summary>
        /// -1 means the value has not been loaded yet. Length uses it to decide whether to load.
        /// </summary>
        protected int m_iLobLength = -1;
        /// <summary>
        /// Offset just past the last byte copied out, so it is an end offset, not a count from
        /// iDataIndex.
        /// </summary>
        protected int m_iBytesRetrieved = 0;

        protected U2DataStream( int iCol, ushort ddTypeIn, U2Command command ) {
            // Stored one-based. Every reader call takes m_iCol - 1, so the reader still gets the
            // zero-based ordinal that was passed in.
            m_iCol = iCol + 1;
            m_connection = command.Connection;
            m_command = command;
            // Taken from the command once, at construction.
            m_hStmt = command.GetStatementHandle();

            // Masking with 0xFFFE clears bit 0, so a type code and its neighbour with the low bit
            // set map to the same DDTypes value. For example, 0x0103 and 0x0102 both become
            // 0x0102.
            DDTypes ddType = (DDTypes) ( ddTypeIn &  0xFFFE );

            // Only SQLDD_LOBCHARS changes the C type. The listed binary types and any unlisted
            // type fall through with SQL_C_BINARY.
            switch( ddType ) {
            case DDTypes.SQLDD_LOBBYTES:
            case DDTypes.SQLDD_LOBLONG:
            case DDTypes.SQLDD_UNKNOWN:
            break;
            case DDTypes.SQLDD_LOBCHARS:
            m_cType = SQLCTypes.SQL_C_WCHAR;
            break;
            }
        }

        /////////////////////////////////////////////

        internal unsafe int Length 
        {
            get
            {
                // The first call with no target buffer loads the value and sets m_iLobLength
                // without copying anything. After that, the cached length is returned.
                if (-1 == this.m_iLobLength)
                {
                    this.Read(0, null, 0, 1);
                }
                return this.m_iLobLength;
            }
        }

        // Reads iBytesToRead bytes of the column from iDataIndex into the target (none: only the length and
        // the first buffer are read); the value comes from the row the command's reader is on.
        protected unsafe int Read( int iDataIndex, byte * pTargetBuffer, int iTargetIndex, int iBytesToRead ) {
            // The value is fetched from the reader only once per load. Later reads, at any offset,
            // are served from m_buffer until Close clears it.
            if( null == m_buffer ) {
                U2DataReader reader = m_command.OpenReader;
                // Loading needs an open reader on the command's current row. Without one, the read
                // fails here, not with an empty result.
                if( null == reader || reader.IsClosed ) {
                    throw ADP.DataReaderNoData();
                }
                // Character LOBs are turned into UTF-16 bytes, so Length and every offset count
                // bytes, two per character, not characters.
                if( SQLCTypes.SQL_C_WCHAR == m_cType ) {
                    m_buffer = System.Text.Encoding.Unicode.GetBytes( reader.GetString( m_iCol - 1 ) );
                }
                else {
                    // GetBytes with a null buffer returns the field length. The array is sized
                    // from that first call and filled by the second.
                    m_buffer = new byte[reader.GetBytes( m_iCol - 1, 0, null, 0, 0 )];
                    reader.GetBytes( m_iCol - 1, 0, m_buffer, 0, m_buffer.Length );
                }
                // Length is that of the whole value. An empty value gives 0, and every later read
                // then returns 0.
                m_iLobLength = m_buffer.Length;
                // For example, a value of 200000 bytes gives a buffer length of 65536, and a value
                // of 1000 bytes gives 1000.
                m_iBufferLength = Math.Min( m_iLobLength, NMP_LOB_BUFFER_SIZE );
            }
            // Clamps the request to what is left after iDataIndex and never goes below 0. With a
            // length of 100: index 90 and 50 requested gives 10, and index 120 gives 0.
            int iCount = Math.Max( 0, Math.Min( iBytesToRead, m_iLobLength - iDataIndex ) );
            // A null target only loads the value. Nothing is copied and the positions stay
            // unchanged, but the clamped count is still returned.
            if( null != pTargetBuffer && iCount > 0 ) {
                // Copies from the managed array into unmanaged memory. The caller must make sure
                // the target holds at least iTargetIndex + iCount bytes, because nothing here
                // checks that.
                System.Runtime.InteropServices.Marshal.Copy( m_buffer, iDataIndex, new IntPtr( pTargetBuffer + iTargetIndex ), iCount );
                // Both positions move to the end of this copy. For example, index 40 with 10 bytes
                // copied leaves both at 50.
                m_iBytesRetrieved = iDataIndex + iCount;
                m_iBufferPos = m_iBytesRetrieved;
            }
            // A return of 0 means the offset is at or past the end, the value is empty, or 0 bytes
            // were requested.
            return iCount;
        }

        /// <summary>
        /// Only the buffer is released. m_iLobLength keeps its old value, so Length does not
        /// reload, while the next Read fetches the value again from the reader's current row.
        /// </summary>
        internal void Close() {
            this.m_buffer = null;
        }

        /// <summary>
        /// Bit layout: func starts at bit 0, cat at bit 16, comp at bit 19, prod at bit 27. func is
        /// not masked, so a value above 0xFFFF would spill into the category bits. For example,
        /// prod 3, comp 84, cat 3, func 0 gives 0x1AA30000.
        /// </summary>
        internal static uint ECF_ID_PACK(uint prod, uint comp, uint cat, uint func) { 
		    return (func | 
		            (cat << (int)U2DataStream.ECF_ID_CAT_SHIFT)  |
		            (comp << (int)U2DataStream.ECF_ID_COMP_SHIFT)  |
		            (prod << (int)U2DataStream.ECF_ID_PROD_SHIFT)); 
        }

        /// <summary>
        /// Id for the API-level trace calls, with category 3. For example, fnc 5 gives 0x1AA30005.
        /// </summary>
        internal static uint NMP_API_ID( uint fnc ) {
            return ECF_ID_PACK( PROD_DB2, SQLT_NMP, ECF_ID_CAT_EXTERNAL_API, fnc );
        }
        /// <summary>
        /// Id for the internal function-level trace calls, with category 2. For example, fnc 5
        /// gives 0x1AA20005, which differs from NMP_API_ID only in the category bits.
        /// </summary>
        internal static uint NMP_FNC_ID( uint fnc ) {
            return ECF_ID_PACK( PROD_DB2, SQLT_NMP, ECF_ID_CAT_INTERNAL_API, fnc );
        }

        /////////////////////////////////////////////////
        //
        // function: pdApiEntry
        //
        // Arguments
        //   fnc  - function id
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdApiEntry( uint fnc ) {
            // All pdApi* helpers tag the id with the external API category. Each t/s/d triple is
            // passed on to U2Trace unchanged and in order.
            U2Trace.PDEntry( U2DataStream.NMP_API_ID( fnc ) );
        }

        /////////////////////////////////////////////////
        //
        // function: pdApiEntry1
        //
        // Arguments
        //   fnc  - function id
        //   t1   - data type 1
        //   s1   - data size
        //   d1   - data1
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdApiEntry1( uint fnc, uint t1, int s1, Object d1 ) {
            U2Trace.PDEntry1( U2DataStream.NMP_API_ID( fnc ), t1, s1, d1 );
        }

        /////////////////////////////////////////////////
        //
        // function: pdApiEntry2
        //
        // Arguments
        //   fnc  - function id
        //   t1   - data type 1
        //   s1   - data size 1
        //   d1   - data 1
        //   t2   - data type 2
        //   s2   - data size 2
        //   d2   - data 2
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdApiEntry2( uint fnc, uint t1, int s1, Object d1, uint t2, int s2, Object d2 ) {
            U2Trace.PDEntry2( U2DataStream.NMP_API_ID( fnc ), t1, s1, d1, t2, s2, d2 );
        }

        /////////////////////////////////////////////////
        //
        // function: pdApiEntry3
        //
        // Arguments
        //   fnc  - function id
        //   t1   - data type 1
        //   s1   - data size 1
        //   d1   - data 1
        //   t2   - data type 2
        //   s2   - data size 2
        //   d2   - data 2
        //   t3   - data type 3
        //   s3   - data size 3
        //   d3   - data 3
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdApiEntry3( uint fnc, uint t1, int s1, Object d1, uint t2, int s2, Object d2, uint t3, int s3, Object d3 ) {
            U2Trace.PDEntry3( U2DataStream.NMP_API_ID( fnc ), t1, s1, d1, t2, s2, d2, t3, s3, d3 );
        }

        /////////////////////////////////////////////////
        //
        // function: pdApiEntry4
        //
        // Arguments
        //   fnc  - function id
        //   t1   - data type 1
        //   s1   - data size 1
        //   d1   - data 1
        //   t2   - data type 2
        //   s2   - data size 2
        //   d2   - data 2
        //   t3   - data type 3
        //   s3   - data size 3
        //   d3   - data 3
        //   t4   - data type 4
        //   s4   - data size 4
        //   d4   - data 4
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdApiEntry4( uint fnc, uint t1, int s1, Object d1, uint t2, int s2, Object d2, uint t3, int s3, Object d3, uint t4, int s4, Object d4 ) {
            U2Trace.PDEntry4( U2DataStream.NMP_API_ID( fnc ), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4 );
        }

        /////////////////////////////////////////////////
        //
        // function: pdApiEntry5
        //
        // Arguments
        //   fnc  - function id
        //   t1   - data type 1
        //   s1   - data size 1
        //   d1   - data 1
        //   t2   - data type 2
        //   s2   - data size 2
        //   d2   - data 2
        //   t3   - data type 3
        //   s3   - data size 3
        //   d3   - data 3
        //   t4   - data type 4
        //   s4   - data size 4
        //   d4   - data 4
        //   t5   - data type 5
        //   s5   - data size 5
        //   d5   - data 5
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdApiEntry5( uint fnc, uint t1, int s1, Object d1, uint t2, int s2, Object d2, uint t3, int s3, Object d3, uint t4, int s4, Object d4, uint t5, int s5, Object d5 ) {
            U2Trace.PDEntry5( U2DataStream.NMP_API_ID( fnc ), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5 );
        }

        /////////////////////////////////////////////////
        //
        // function: pdApiEntry7
        //
        // Arguments
        //   fnc  - function id
        //   t1   - data type 1
        //   s1   - data size 1
        //   d1   - data 1
        //   t2   - data type 2
        //   s2   - data size 2
        //   d2   - data 2
        //   t3   - data type 3
        //   s3   - data size 3
        //   d3   - data 3
        //   t4   - data type 4
        //   s4   - data size 4
        //   d4   - data 4
        //   t5   - data type 5
        //   s5   - data size 5
        //   d5   - data 5
        //   t6   - data type 6
        //   s6   - data size 6
        //   d6   - data 6
        //   t7   - data type 7
        //   s7   - data size 7
        //   d7   - data 7
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdApiEntry7( uint fnc, uint t1, int s1, Object d1, uint t2, int s2, Object d2, uint t3, int s3, Object d3, uint t4, int s4, Object d4, uint t5, int s5, Object d5, uint t6, int s6, Object d6, uint t7, int s7, Object d7 ) {
            U2Trace.PDEntry7( U2DataStream.NMP_API_ID( fnc ), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5, t6, s6, d6, t7, s7, d7 );
        }

        /////////////////////////////////////////////////
        //
        // function: pdApiExit
        //
        // Arguments
        //   fnc  - function id
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdApiExit( uint fnc ) {
            // Passes a return code of 0. Use pdApiExitRC when a real return code is to be traced.
            U2Trace.PDExit( U2DataStream.NMP_API_ID( fnc ), 0, 0 );
        }

        /////////////////////////////////////////////////
        //
        // function: pdApiExitRC
        //
        // Arguments
        //   fnc  - function id
        //   rc   - return code
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdApiExitRC( uint fnc, int rc ) {
            U2Trace.PDExit( U2DataStream.NMP_API_ID( fnc ), rc, 0 );
        }

        /////////////////////////////////////////////////
        //
        // function: pdApiExit1
        //
        // Arguments
        //   fnc  - function id
        //   rc   - return code
        //   t1   - data type
        //   s1   - data size
        //   d1   - data
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdApiExit1( uint fnc, int rc, uint t1, int s1, Object d1 ) {
            U2Trace.PDExit1( U2DataStream.NMP_API_ID( fnc ), rc, 0, t1, s1, d1 );
        }

        /////////////////////////////////////////////////
        //
        // function: pdApiExit2
        //
        // Arguments
        //   fnc  - function id
        //   rc   - return code
        //   t1   - data type 1
        //   s1   - data size 1
        //   d1   - data 1
        //   t2   - data type 2
        //   s2   - data size 2
        //   d2   - data 2
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdApiExit2( uint fnc, int rc, uint t1, int s1, Object d1, uint t2, int s2, Object d2 ) {
            U2Trace.PDExit2( U2DataStream.NMP_API_ID( fnc ), rc, 0, t1, s1, d1, t2, s2, d2 );
        }

        /////////////////////////////////////////////////
        //
        // function: pdApiExit3
        //
        // Arguments
        //   fnc  - function id
        //   rc   - return code
        //   t1   - data type 1
        //   s1   - data size 1
        //   d1   - data 1
        //   t2   - data type 2
        //   s2   - data size 2
        //   d2   - data 2
        //   t3   - data type 3
        //   s3   - data size 3
        //   d3   - data 3
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdApiExit3( uint fnc, int rc, uint t1, int s1, Object d1, uint t2, int s2, Object d2, uint t3, int s3, Object d3 ) {
            U2Trace.PDExit3( U2DataStream.NMP_API_ID( fnc ), rc, 0, t1, s1, d1, t2, s2, d2, t3, s3, d3 );
        }

        /////////////////////////////////////////////////
        //
        // function: pdApiData1
        //
        // Arguments
        //   fnc   - function id
        //   probe - probe value
        //   t1    - data type 1
        //   s1    - data size 1
        //   d1    - data 1
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdApiData1( uint fnc, uint probe, uint t1, int s1, Object d1 ) {
            U2Trace.PDData1( U2DataStream.NMP_API_ID( fnc ), probe, t1, s1, d1 );
        }

        /////////////////////////////////////////////////
        //
        // function: pdApiData2
        //
        // Arguments
        //   fnc   - function id
        //   probe - probe value
        //   t1    - data type 1
        //   s1    - data size 1
        //   d1    - data 1
        //   t2    - data type 2
        //   s2    - data size 2
        //   d2    - data 2
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdApiData2( uint fnc, uint probe, uint t1, int s1, Object d1, uint t2, int s2, Object d2 ) {
            U2Trace.PDData2( U2DataStream.NMP_API_ID( fnc ), probe, t1, s1, d1, t2, s2, d2 );
        }

        /////////////////////////////////////////////////
        //
        // function: pdApiData3
        //
        // Arguments
        //   fnc   - function id
        //   probe - probe value
        //   t1    - data type 1
        //   s1    - data size 1
        //   d1    - data 1
        //   t2    - data type 2
        //   s2    - data size 2
        //   d2    - data 2
        //   t3    - data type 3
        //   s3    - data size 3
        //   d3    - data 3
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdApiData3( uint fnc, uint probe, uint t1, int s1, Object d1, uint t2, int s2, Object d2, uint t3, int s3, Object d3 ) {
            U2Trace.PDData3( U2DataStream.NMP_API_ID( fnc ), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3 );
        }

        /////////////////////////////////////////////////
        //
        // function: pdApiData4
        //
        // Arguments
        //   fnc   - function id
        //   probe - probe value
        //   t1    - data type 1
        //   s1    - data size 1
        //   d1    - data 1
        //   t2    - data type 2
        //   s2    - data size 2
        //   d2    - data 2
        //   t3    - data type 3
        //   s3    - data size 3
        //   d3    - data 3
        //   t4    - data type 4
        //   s4    - data size 4
        //   d4    - data 4
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdApiData4( uint fnc, uint probe, uint t1, int s1, Object d1, uint t2, int s2, Object d2, uint t3, int s3, Object d3, uint t4, int s4, Object d4 ) {
            U2Trace.PDData4( U2DataStream.NMP_API_ID( fnc ), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4 );
        }

        /////////////////////////////////////////////////
        //
        // function: pdFncEntry
        //
        // Arguments
        //   fnc  - function id
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdFncEntry( uint fnc ) {
            // All pdFnc* helpers tag the id with the internal API category, so their entries stay
            // apart from the pdApi* ones for the same fnc.
            U2Trace.PDEntry( U2DataStream.NMP_FNC_ID( fnc ) );
        }

        /////////////////////////////////////////////////
        //
        // function: pdFncEntry1
        //
        // Arguments
        //   fnc   - function id
        //   t1    - data type
        //   s1    - data size
        //   oData1 - object stack info data1
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdFncEntry1( uint fnc, uint t1, int s1, Object oData1 ) {
            U2Trace.PDEntry1( U2DataStream.NMP_FNC_ID( fnc ), t1, s1, oData1 );
        }

        /////////////////////////////////////////////////
        //
        // function: pdFncEntry2
        //
        // Arguments
        //   fnc    - function id
        //   t1     - data type 1
        //   s1     - data size 1
        //   oData1 - object stack info data1
        //   t2     - data type 2
        //   s2     - data size 2
        //   oData2 - object stack info data2
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdFncEntry2( uint fnc, uint t1, int s1, Object oData1, uint t2, int s2, Object oData2 ) {
            U2Trace.PDEntry2( U2DataStream.NMP_FNC_ID( fnc ), t1, s1, oData1, t2, s2, oData2 );
        }

        /////////////////////////////////////////////////
        //
        // function: pdFncEntry3
        //
        // Arguments
        //   fnc    - function id
        //   t1     - data type 1
        //   s1     - data size 1
        //   oData1 - object stack info data1
        //   t2     - data type 2
        //   s2     - data size 2
        //   oData2 - object stack info data2
        //   t3     - data type 3
        //   s3     - data size 3
        //   oData3 - object stack info data3
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdFncEntry3( uint fnc, uint t1, int s1, Object oData1, uint t2, int s2, Object oData2, uint t3, int s3, Object oData3 ) {
            U2Trace.PDEntry3( U2DataStream.NMP_FNC_ID( fnc ), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3 );
        }

        /////////////////////////////////////////////////
        //
        // function: pdFncEntry4
        //
        // Arguments
        //   fnc    - function id
        //   t1     - data type 1
        //   s1     - data size 1
        //   oData1 - object stack info data1
        //   t2     - data type 2
        //   s2     - data size 2
        //   oData2 - object stack info data2
        //   t3     - data type 3
        //   s3     - data size 3
        //   oData3 - object stack info data3
        //   t4     - data type 4
        //   s4     - data size 4
        //   oData4 - object stack info data4
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdFncEntry4( uint fnc, uint t1, int s1, Object oData1, uint t2, int s2, Object oData2, uint t3, int s3, Object oData3, uint t4, int s4, Object oData4 ) {
            U2Trace.PDEntry4( U2DataStream.NMP_FNC_ID( fnc ), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4 );
        }

        /////////////////////////////////////////////////
        //
        // function: pdFncEntry5
        //
        // Arguments
        //   fnc    - function id
        //   t1     - data type 1
        //   s1     - data size 1
        //   oData1 - object stack info data1
        //   t2     - data type 2
        //   s2     - data size 2
        //   oData2 - object stack info data2
        //   t3     - data type 3
        //   s3     - data size 3
        //   oData3 - object stack info data3
        //   t4     - data type 4
        //   s4     - data size 4
        //   oData4 - object stack info data4
        //   t5     - data type 5
        //   s5     - data size 5
        //   oData5 - object stack info data5
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdFncEntry5( uint fnc, uint t1, int s1, Object oData1, uint t2, int s2, Object oData2, uint t3, int s3, Object oData3, uint t4, int s4, Object oData4, uint t5, int s5, Object oData5 ) {
            U2Trace.PDEntry5( U2DataStream.NMP_FNC_ID( fnc ), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4, t5, s5, oData5 );
        }

        /////////////////////////////////////////////////
        //
        // function: pdFncExit
        //
        // Arguments
        //   fnc   - function id
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdFncExit( uint fnc ) {
            U2Trace.PDExit( U2DataStream.NMP_FNC_ID( fnc ), 0, 0 );
        }

        /////////////////////////////////////////////////
        //
        // function: pdFncExitRC
        //
        // Arguments
        //   fnc   - function id
        //   rc   - return code
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdFncExitRC( uint fnc, int rc ) {
            // The same exit call as pdFncExit, but it carries the given return code instead of 0.
            U2Trace.PDExit( U2DataStream.NMP_FNC_ID( fnc ), rc, 0 );
        }

        /////////////////////////////////////////////////
        //
        // function: pdFncExit1
        //
        // Arguments
        //   fnc    - function id
        //   rc     - return code
        //   t1     - data type 1
        //   s1     - data size 1
        //   d1     - data 1
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdFncExit1( uint fnc, int rc, uint t1, int s1, Object d1 ) {
            U2Trace.PDExit1( U2DataStream.NMP_FNC_ID( fnc ), rc, 0, t1, s1, d1 );
        }

        /////////////////////////////////////////////////
        //
        // function: pdFncExit2
        //
        // Arguments
        //   fnc    - function id
        //   rc     - return code
        //   t1     - data type 1
        //   s1     - data size 1
        //   d1     - data 1
        //   t2     - data type 2
        //   s2     - data size 2
        //   d2     - data 2
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdFncExit2( uint fnc, int rc, uint t1, int s1, Object d1, uint t2, int s2, Object d2 ) {
            U2Trace.PDExit2( U2DataStream.NMP_FNC_ID( fnc ), rc, 0, t1, s1, d1, t2, s2, d2 );
        }

        /////////////////////////////////////////////////
        //
        // function: pdFncData
        //
        // Arguments
        //   fnc   - function id
        //   probe - probe
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdFncData( uint fnc, uint probe ) {
            // Traces the probe point alone. A fixed marker string with size 0 stands in for data,
            // so the call matches the PDData1 form.
            U2Trace.PDData1( U2DataStream.NMP_FNC_ID( fnc ), probe, PD_TYPE_STRING, 0, "PROBE ONLY" );
        }

        /////////////////////////////////////////////////
        //
        // function: pdFncData1
        //
        // Arguments
        //   fnc   - function id
        //   probe - probe value
        //   t1    - data type 1
        //   s1    - data size 1
        //   d1    - data 1
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdFncData1( uint fnc, uint probe, uint t1, int s1, Object d1 ) {
            U2Trace.PDData1( U2DataStream.NMP_FNC_ID( fnc ), probe, t1, s1, d1 );
        }

        /////////////////////////////////////////////////
        //
        // function: pdFncData2
        //
        // Arguments
        //   fnc   - function id
        //   probe - probe value
        //   t1    - data type 1
        //   s1    - data size 1
        //   d1    - data 1
        //   t2    - data type 2
        //   s2    - data size 2
        //   d2    - data 2
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdFncData2( uint fnc, uint probe, uint t1, int s1, Object d1, uint t2, int s2, Object d2 ) {
            U2Trace.PDData2( U2DataStream.NMP_FNC_ID( fnc ), probe, t1, s1, d1, t2, s2, d2 );
        }

        /////////////////////////////////////////////////
        //
        // function: pdFncData3
        //
        // Arguments
        //   fnc   - function id
        //   probe - probe value
        //   t1    - data type 1
        //   s1    - data size 1
        //   d1    - data 1
        //   t2    - data type 2
        //   s2    - data size 2
        //   d2    - data 2
        //   t3    - data type 3
        //   s3    - data size 3
        //   d3    - data 3
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdFncData3( uint fnc, uint probe, uint t1, int s1, Object d1, uint t2, int s2, Object d2, uint t3, int s3, Object d3 ) {
            U2Trace.PDData3( U2DataStream.NMP_FNC_ID( fnc ), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3 );
        }

        /////////////////////////////////////////////////
        //
        // function: pdFncData4
        //
        // Arguments
        //   fnc   - function id
        //   probe - probe value
        //   t1    - data type 1
        //   s1    - data size 1
        //   d1    - data 1
        //   t2    - data type 2
        //   s2    - data size 2
        //   d2    - data 2
        //   t3    - data type 3
        //   s3    - data size 3
        //   d3    - data 3
        //   t4    - data type 4
        //   s4    - data size 4
        //   d4    - data 4
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdFncData4( uint fnc, uint probe, uint t1, int s1, Object d1, uint t2, int s2, Object d2, uint t3, int s3, Object d3, uint t4, int s4, Object d4 ) {
            U2Trace.PDData4( U2DataStream.NMP_FNC_ID( fnc ), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4 );
        }

        /////////////////////////////////////////////////
        //
        // function: pdFncData5
        //
        // Arguments
        //   fnc   - function id
        //   probe - probe value
        //   t1    - data type 1
        //   s1    - data size 1
        //   d1    - data 1
        //   t2    - data type 2
        //   s2    - data size 2
        //   d2    - data 2
        //   t3    - data type 3
        //   s3    - data size 3
        //   d3    - data 3
        //   t4    - data type 4
        //   s4    - data size 4
        //   d4    - data 4
        //   t5    - data type 5
        //   s5    - data size 5
        //   d5    - data 5
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdFncData5( uint fnc, uint probe, uint t1, int s1, Object d1, uint t2, int s2, Object d2, uint t3, int s3, Object d3, uint t4, int s4, Object d4, uint t5, int s5, Object d5 ) {
            U2Trace.PDData5( U2DataStream.NMP_FNC_ID( fnc ), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5 );
        }

        /////////////////////////////////////////////////
        //
        // function: pdTraceCodePath
        //
        // Arguments
        //   nbit  - bit to trace
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////
        internal static void pdTraceCodePath( uint nbit ) {
        }// U2DataStream.pdTraceCodePath

        /////////////////////////////////////////////////
        //
        // function: pdFncStackTrace
        //
        // Arguments
        //   fnc   - function id
        //   probe - probe value
        //
        // Returns
        //   none
        //
        /////////////////////////////////////////////////

        internal static void pdFncStackTrace( uint fnc, uint probe ) {
            // This id is built with NMP_API_ID, so stack traces carry the external API category
            // even when called from function-level code.
            U2Trace.PDStackTrace( U2DataStream.NMP_API_ID( fnc ), probe );
        }

    }//class
}
