/*
 * Keeps one command's cursor position and reads typed values out of a raw unmanaged fetch buffer,
 * pulling in the next block when a value crosses a block boundary. FetchNext, FetchPrevious,
 * FetchRelative and FetchPage turn cursor moves into a FetchScroll call with a fetch type, offset
 * and row count, picked from the BOF/EOF flags and the rowset size. The byte, integer and text
 * readers share m_pDataBuffer and m_iBytesLeft, which IncrementDataBuffer always moves together.
 * When too few bytes remain, they copy through ReadBytesSpanBuffers or ConvertCpSplit, which call
 * GetNextDataBuffer. Static trace helpers pack product, component, category and function ids into
 * one uint and pass entry, exit and data events to U2Trace.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Security;
using System.Security.Permissions;

namespace U2.Data.Client
{
    /// <summary>
    /// One scroll request as a flat value type with pointer and handle fields: fetch type, rows
    /// wanted, row offset, the data buffer, and statement and row handles. Reset fills iSize, hStmt
    /// and bSkipDeleted.
    /// </summary>
    internal struct U2FetchScrollParameters
    {
        /// <summary>
        /// Reset sets this to sizeof(U2FetchScrollParameters), so adding or reordering fields
        /// changes the size value that is carried.
        /// </summary>
        internal int iSize; // size of this structure - for versioning - MUST be FIRST member.
        /// <summary>
        /// Set by Reset to 1 when skipDeleted is true and to 0 otherwise.
        /// </summary>
        internal byte bSkipDeleted;
        /// <summary>
        /// Holds a FetchType value narrowed to short; IsEOF casts it back to FetchType before
        /// switching on it.
        /// </summary>
        internal short sFetchType;
        internal int iRowsToFetch;
        internal uint iDataBufferSize;
        internal IntPtr hStmt;
        internal unsafe byte* pDataBuffer;
        internal IntPtr hRow;
        /// <summary>
        /// Only the Relative case of IsEOF reads this; its sign decides whether the request counts
        /// as end-of-file.
        /// </summary>
        internal long lRowsOffset;

        /// <summary>
        /// Returns 1 or 0 as an int, not a bool. First and Last give 0 and Absolute gives 1 every
        /// time. Relative gives 1 when lRowsOffset &gt;= 0. For example, Relative with lRowsOffset
        /// 5 gives 1 and with -3 gives 0.
        /// </summary>
        internal int IsEOF
        {
            get
            {
                switch ((FetchType)this.sFetchType)
                {
                    case (FetchType.First):
                    case (FetchType.Last):
                        return 0;
                    case (FetchType.Absolute):
                        {
                            // if asking for rows past the end of the result set
                            // then IsEOF & isAfterLast for the resultset are both true
                            return 1;
                        }
                    // A negative offset does not return here; it breaks out of the switch and
                    // reaches the final return 0.
                    case (FetchType.Relative):
                        {
                            // if user has scrolled past the end of the result set
                            // then IsEOF & isAfterLast for the resultset are both true
                            if (lRowsOffset >= 0)
                            {
                                return 1;
                            }
                        }
                        break;
                }
                // Reached by fetch types the switch does not name, and by Relative requests with a
                // negative lRowsOffset.
                return 0;
            }
        }
    };

    /// <summary>
    /// Holds per-command fetch state: a read cursor into the current unmanaged data block, the
    /// scroll parameters, BOF/EOF and row flags, and the cursor name, type and rowset size.
    /// </summary>
    internal sealed class U2DataBuffer
    {
        ///////////////////////////////////////////////////////////////////////////////////
        // Defines
        ///////////////////////////////////////////////////////////////////////////////////

        // for client scratch buffer allocations
        private const int CLIENT_CONV_SMALL_SCRATCH_SIZE = 256;
        private const int CLIENT_CONV_BIG_SCRATCH_SIZE = 65536;

        private const uint DRDA_TYPDEFNAM_INTEL = 2;
        private const uint DRDA_TYPDEFNAM_IEEE = 3;

        ///////////////////////////////////////////////////////////////////////////////////
        // Instance variables
        ///////////////////////////////////////////////////////////////////////////////////

        // data buffer caching
        private unsafe byte* m_pDataBuffer = (byte*)null;
        /// <summary>
        /// Count of unread bytes at m_pDataBuffer. Every reader compares against it before touching
        /// the pointer, and IncrementDataBuffer keeps the two in step.
        /// </summary>
        private int m_iBytesLeft;
        /// <summary>
        /// Copied into m_fetchParams.hStmt each time Reset runs.
        /// </summary>
        private IntPtr m_hStmt = IntPtr.Zero;

        // results dscriptor for this buffer
        internal U2DataDescriptor m_outputDD = null;

        // inserted rows dscriptor for this buffer
        private U2DataDescriptor m_insertedRowsDD = null;

        // Specific fetch parameters for this buffer
        private U2FetchScrollParameters m_fetchParams;

        // misc status variable
        private bool m_BOF = true;
        /// <summary>
        /// FetchPrevious and FetchRelative read this to decide how far back a relative fetch must
        /// step.
        /// </summary>
        private bool m_EOF = false;
        /// <summary>
        /// Read and written through IsDeletedRow.
        /// </summary>
        private bool m_isDeletedRow = false;
        /// <summary>
        /// Exposed read-only through IsAddedRow.
        /// </summary>
        private bool m_isAddedRow = false;

        // min host code page conversion utility
        unsafe private Sqlocvcbx* m_pConvCB = (Sqlocvcbx*)null;

        // conversion scratch buffers
        unsafe private byte* m_pScratchBuffer = (byte*)null;
        /// <summary>
        /// Reset sets all three scratch pointers to null.
        /// </summary>
        unsafe private byte* m_pScratch2Buffer = (byte*)null;
        unsafe private byte* m_pBigScratchBuffer = (byte*)null;

        // cursor resolution information
        string m_cursorName;
        /// <summary>
        /// Written only through the set-only CursorType property.
        /// </summary>
        U2CursorType m_cursorType;
        /// <summary>
        /// Rows per fetch, starting at 1. FetchPage overwrites it with its numRows, and the other
        /// Fetch* navigation methods pass it as the row count.
        /// </summary>
        private int m_rowsetSize = 1;
        /// <summary>
        /// Compared with m_rowsetSize by EndOfRowset.
        /// </summary>
        private int m_numRowsRead = 0;

        // Constructor
        //
        unsafe internal U2DataBuffer(U2Command command)
        {
        }

        /// <summary>
        /// Current row handle - all user threads need this information to keep an up-to-date
        /// row buffer
        /// </summary>
        internal IntPtr CurrentRowHandle
        {
            get
            {
                // m_fetchParams is a struct field, so this returns whatever row handle the most
                // recent fetch left in it.
                return m_fetchParams.hRow;
            }
        }

        // is this buffer positioned before-first?
        internal bool IsBOF()
        {
            // m_BOF starts true, so until something clears it FetchNext takes the FetchType.First
            // branch.
            return m_BOF;
        }

        ///////////////////////////////////////////////////////////////////////////////////
        //  Fetch - primitve fetch
        ///////////////////////////////////////////////////////////////////////////////////
        //
        unsafe internal bool Fetch()
        {
            U2UCDataInfoList* pUCDataInfo = null;

            IntPtr hRow = IntPtr.Zero;

            return false;
        }

        internal int RowSetSize
        {
            get
            {
                return this.m_rowsetSize;
            }
        }

        // at the end of the rowset?
        //
        internal bool EndOfRowset()
        {
            // True only on exact equality. With the default rowset size of 1, it becomes true once
            // m_numRowsRead reaches 1, and a count that skipped past the size would never match.
            return m_rowsetSize == m_numRowsRead;
        }

        internal bool IsDeletedRow
        {
            get { return m_isDeletedRow; }
            set { m_isDeletedRow = value; }
        }

        internal bool IsAddedRow
        {
            get { return m_isAddedRow; }
        }

        internal U2DataDescriptor InsertedRowsDD
        {
            get { return m_insertedRowsDD; }
        }

        internal U2CursorType CursorType
        {
            // Set-only: the value is kept in m_cursorType and no getter exposes it.
            set { m_cursorType = value; }
        }

        internal string CursorName
        {
            get { return m_cursorName; }
            set { m_cursorName = value; }
        }

        ///////////////////////////////////////////////////////////////////////////////////
        //  FetchNext - get the next rowset of data
        ///////////////////////////////////////////////////////////////////////////////////
        internal bool FetchNext()
        {
            // Entry and exit are traced with the same function id through NMP_FNC_ID. The exit
            // call sits in finally, so it is emitted even if FetchScroll throws.
            U2DataBuffer.pdFncEntry(726u);
            try
            {
                // if in the middle of the results, FetchRelative1 starting at next row
                if (!IsBOF())
                {
                    // Offset 0 with the current rowset size. FetchRelative(1) produces this same
                    // call, because it subtracts one from any non-negative offset.
                    return FetchScroll(FetchType.Relative, 0, m_rowsetSize);
                }
                else // otherwise fetch first
                {
                    // While positioned before-first, the first rowset is requested; the offset
                    // passed is 0.
                    return FetchScroll(FetchType.First, 0, m_rowsetSize);
                }
            }
            finally
            {
                U2DataBuffer.pdFncExit(726u);
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////
        //  FetchPrev - get the previous rowset of data
        ///////////////////////////////////////////////////////////////////////////////////
        internal bool FetchPrevious()
        {
            // In both branches the request equals FetchRelative(-2*n+1) with n = m_rowsetSize. At
            // EOF, FetchRelative passes a negative offset unchanged; otherwise it subtracts one,
            // giving -2*n.
            U2DataBuffer.pdFncEntry(727u);
            try
            {
                // if EOF, FetchRelative1 2*rowsetsize+1 rows back
                if (m_EOF)
                {
                    // Worked example with m_rowsetSize 10: at EOF the offset sent is -19,
                    // otherwise -20, so the branches differ by exactly one row.
                    return FetchScroll(FetchType.Relative, -2 * m_rowsetSize + 1, m_rowsetSize);
                }
                else
                {
                    return FetchScroll(FetchType.Relative, -2 * m_rowsetSize, m_rowsetSize);
                }
            }
            finally
            {
                U2DataBuffer.pdFncExit(727u);
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////
        //  FetchRelative - get the next rowset of data
        ///////////////////////////////////////////////////////////////////////////////////
        internal bool FetchRelative(long offset)
        {
            U2DataBuffer.pdFncEntry(728u);
            try
            {
                // Negative offsets are passed unchanged at EOF and decremented by one otherwise;
                // non-negative offsets are always decremented. Examples: FetchRelative(-5) sends
                // -5 at EOF and -6 otherwise, FetchRelative(3) sends 2, and FetchRelative(0) sends
                // -1.
                if (offset < 0)
                {
                    // if EOF, offset is correct
                    if (m_EOF)
                    {
                        return FetchScroll(FetchType.Relative, offset, m_rowsetSize);
                    }
                    else
                    {
                        return FetchScroll(FetchType.Relative, offset - 1, m_rowsetSize);
                    }
                }
                else
                {
                    return FetchScroll(FetchType.Relative, offset - 1, m_rowsetSize);
                }
            }
            finally
            {
                U2DataBuffer.pdFncExit(728u);
            }
        }

        /// <summary>
        /// Drops every buffer, scratch and conversion pointer and both descriptors, then re-primes
        /// the size, statement handle and skip-deleted fields of the fetch parameters. The BOF/EOF
        /// flags, row counters, rowset size and cursor name keep their values.
        /// </summary>
        unsafe internal void Reset(bool scrollable, bool skipDeleted)
        {
            m_pConvCB = null;
            m_pScratchBuffer = null;
            m_pScratch2Buffer = null;
            m_pBigScratchBuffer = null;

            m_pDataBuffer = null;
            // With zero bytes left, the next GetByte or GetSByte goes straight to
            // GetNextDataBuffer, and the multi-byte readers go through ReadBytesSpanBuffers.
            m_iBytesLeft = 0;

            m_outputDD = null;
            m_insertedRowsDD = null;

            // sizeof on a struct holding a pointer field needs an unsafe context, which this
            // method declares; the value is the struct's unmanaged size.
            m_fetchParams.iSize = sizeof(U2FetchScrollParameters);
            m_fetchParams.hStmt = m_hStmt;
            // Converts the bool to the byte flag the parameter structure stores.
            m_fetchParams.bSkipDeleted = skipDeleted ? (byte)1 : (byte)0;
        }

        /// <summary>
        /// Fetch Page - fetch the next block of rows
        /// </summary>
        /// <param name="offset">offset to fetch from - 1-based relative</param>
        /// <param name="numRows">numberRows to fetch</param>
        /// <returns></returns>
        internal bool FetchPage(long offset, int numRows)
        {
            // Save these values for future Fetch*'s.
            m_rowsetSize = numRows;
            // again, this must be an absolute request
            return FetchScroll(FetchType.Absolute, offset - 1, numRows);
        }

        ///////////////////////////////////////////////////////////////////////////////////
        //  FetchScroll - fetch the requested block of row
        ///////////////////////////////////////////////////////////////////////////////////
        //
        internal bool FetchScroll(FetchType fetchType, long offset, int numRows)
        {
            return false;
        }

        ///////////////////////////////////////////////////////////////////////////////////
        //  SkipRowData - if a BLOB Column has been skipped, then the cursor must be repositioned
        //  to the first column after the skipped blob were originally going to get fetched.
        ///////////////////////////////////////////////////////////////////////////////////
        //
        internal bool SkipRowData(int startRow)
        {
            return false;
        }

        ///////////////////////////////////////////////////////////////////////////////////
        //  IncrementDataBuffer - skip buffer
        ///////////////////////////////////////////////////////////////////////////////////
        //
        unsafe private void IncrementDataBuffer(int iBytes)
        {
            // Pointer and remaining count move by the same amount. There is no range check, so
            // callers pass at most m_iBytesLeft. Example: with 10 bytes left,
            // IncrementDataBuffer(4) leaves 6 and points four bytes further on.
            m_pDataBuffer += iBytes;
            m_iBytesLeft -= iBytes;
        }

        ///////////////////////////////////////////////////////////////////////////////////
        //  GetFirstDataBuffer - get first data block
        ///////////////////////////////////////////////////////////////////////////////////
        //
        private bool GetFirstDataBuffer()
        {
            return false;
        }

        ///////////////////////////////////////////////////////////////////////////////////
        //  GetNextDataBuffer - get next data block
        ///////////////////////////////////////////////////////////////////////////////////
        //
        private void GetNextDataBuffer()
        {
        }

        ///////////////////////////////////////////////////////////////////////////////////
        //  ParseSqlca - parse the SQLCA for Information returned after a Fetch
        ///////////////////////////////////////////////////////////////////////////////////
        private bool ParseSqlca()
        {
            return false;
        }

        ///////////////////////////////////////////////////////////////////////////////////
        //  ReadBytesSpanBuffers - get bytes across buffer boundary
        ///////////////////////////////////////////////////////////////////////////////////
        //
        unsafe private void ReadBytesSpanBuffers(byte* pTargetBuffer, int iCopyLength)
        {
            // Copies iCopyLength bytes into pTargetBuffer. It drains the current block, asks
            // GetNextDataBuffer for more, and repeats until the rest fits; the source cursor ends
            // just past the copied bytes.
            bool bFinished = false;

            if ((byte*)0 == pTargetBuffer)
            {
                // The exception is only passed to ADP.TraceException and not thrown, so execution
                // continues into the copy loop.
                ADP.TraceException(new Exception("null == pTargetBuffer"));
            }

            do
            {
                int i;
                // Strict comparison: a value that ends exactly on the block edge takes the else
                // branch, so no new block is fetched. Example: 3 bytes left and 8 wanted copies 3,
                // leaves 5 to copy, empties the block, then fetches the next one.
                if (m_iBytesLeft < iCopyLength)
                {
                    for (i = 0; i < m_iBytesLeft; i++) // assumes target will work - no checks
                        pTargetBuffer[i] = m_pDataBuffer[i];
                    iCopyLength -= m_iBytesLeft;
                    pTargetBuffer += m_iBytesLeft;
                    IncrementDataBuffer(m_iBytesLeft);
                    // The loop then repeats against whatever block GetNextDataBuffer leaves in
                    // m_pDataBuffer and m_iBytesLeft.
                    GetNextDataBuffer();
                }
                else
                {
                    for (i = 0; i < iCopyLength; i++) // assumes target is big enough - no checks
                        pTargetBuffer[i] = m_pDataBuffer[i];

                    // Advancing here leaves the cursor just past the value, so the caller needs no
                    // IncrementDataBuffer of its own.
                    IncrementDataBuffer(iCopyLength);
                    bFinished = true;
                }
            }
            while (!bFinished);
        }

        /////////////////////////////////////////////////////////
        // BEGIN - Numerics
        /////////////////////////////////////////////////////////

        unsafe private sbyte GetSByte()
        {
            sbyte Data = 0;

            // Only one block change is attempted: when nothing is left, the next block is loaded
            // and its first byte is read without checking its size again.
            if (m_iBytesLeft >= 1)
            {
                Data = (sbyte)(*m_pDataBuffer);
                IncrementDataBuffer(1);
            }
            else
            {
                GetNextDataBuffer();
                Data = (sbyte)(*m_pDataBuffer);
                IncrementDataBuffer(1);
            }
            return Data;
        }

        /// <summary>
        /// Same two paths as GetSByte, returning the byte unsigned.
        /// </summary>
        unsafe private byte GetByte()
        {
            byte Data = 0;

            if (m_iBytesLeft >= 1)
            {
                Data = *m_pDataBuffer;
                IncrementDataBuffer(1);
            }
            else
            {
                GetNextDataBuffer();
                Data = *m_pDataBuffer;
                IncrementDataBuffer(1);
            }
            return Data;
        }

        unsafe private Int64 GetInt64BE()
        {
            Int64 int64Value;

            // Writes the bytes into the local value in reverse order, turning the big-endian wire
            // value into the host's little-endian layout. Example: 00 00 00 00 00 00 01 02 gives
            // 258.
            byte* pTargetBuffer = (byte*)&int64Value;

            if (m_iBytesLeft >= 8)
            {
                pTargetBuffer[0] = m_pDataBuffer[7];
                pTargetBuffer[1] = m_pDataBuffer[6];
                pTargetBuffer[2] = m_pDataBuffer[5];
                pTargetBuffer[3] = m_pDataBuffer[4];
                pTargetBuffer[4] = m_pDataBuffer[3];
                pTargetBuffer[5] = m_pDataBuffer[2];
                pTargetBuffer[6] = m_pDataBuffer[1];
                pTargetBuffer[7] = m_pDataBuffer[0];

                IncrementDataBuffer(8);
            }
            else
            {
                // ReadBytesSpanBuffers already advances the data buffer, so this branch does not
                // call IncrementDataBuffer.
                byte* pScratchBuffer = stackalloc byte[8];
                ReadBytesSpanBuffers(pScratchBuffer, 8);
                pTargetBuffer[0] = pScratchBuffer[7];
                pTargetBuffer[1] = pScratchBuffer[6];
                pTargetBuffer[2] = pScratchBuffer[5];
                pTargetBuffer[3] = pScratchBuffer[4];
                pTargetBuffer[4] = pScratchBuffer[3];
                pTargetBuffer[5] = pScratchBuffer[2];
                pTargetBuffer[6] = pScratchBuffer[1];
                pTargetBuffer[7] = pScratchBuffer[0];
            }

            return int64Value;
        }

        unsafe private Int32 GetInt32BE()
        {
            Int32 Data;
            if (m_iBytesLeft >= 4)
            {
                // Built with shifts, so the result does not depend on host byte order. Example: 00
                // 00 01 2C gives 300. A first byte of 0x80 or more lands in the sign bit, so FF FF
                // FF FE gives -2.
                Data = ((m_pDataBuffer[0] << 24) |
                          (m_pDataBuffer[1] << 16) |
                          (m_pDataBuffer[2] << 8) |
                          (m_pDataBuffer[3]));
                IncrementDataBuffer(4);
            }
            else
            {
                byte* pScratchBuffer = stackalloc byte[4];
                ReadBytesSpanBuffers(pScratchBuffer, 4);
                Data = ((pScratchBuffer[0] << 24) |
                          (pScratchBuffer[1] << 16) |
                          (pScratchBuffer[2] << 8) |
                          (pScratchBuffer[3]));
            }
            return Data;
        }

        unsafe private Int16 GetInt16BE()
        {
            Int16 Data;
            if (m_iBytesLeft >= 2)
            {
                // The cast keeps the low 16 bits, so FF FE gives -2 and 01 00 gives 256.
                Data = (Int16)((m_pDataBuffer[0] << 8) |
                          (m_pDataBuffer[1]));
                IncrementDataBuffer(2);
            }
            else
            {
                byte* pScratchBuffer = stackalloc byte[2];
                ReadBytesSpanBuffers(pScratchBuffer, 2);
                Data = (Int16)((pScratchBuffer[0] << 8) |
                          (pScratchBuffer[1]));
            }
            return Data;
        }
        // END - Numerics

        unsafe private byte[] GetBytes(Int32 iSourceBytes)
        {
            // Always returns a new array of exactly iSourceBytes. A request of 0, with
            // m_iBytesLeft not negative, takes the first branch and returns an empty array.
            byte[] rgbValues = new byte[iSourceBytes];
            if (m_iBytesLeft >= iSourceBytes)
            {
                for (int i = 0; i < iSourceBytes; i++)
                {
                    rgbValues[i] = m_pDataBuffer[i];
                }
                IncrementDataBuffer(iSourceBytes);
            }
            else
            {
                // fixed pins the managed array, so the garbage collector cannot move it while
                // ReadBytesSpanBuffers writes through the raw pointer.
                fixed (byte* pTargetBuffer = &rgbValues[0])
                {
                    ReadBytesSpanBuffers(pTargetBuffer, iSourceBytes);
                }
            }
            return rgbValues;
        }

        ///////////////////////////////////////////////////////////////////////////////////
        //  GetRowData - get a row's worth of data
        ///////////////////////////////////////////////////////////////////////////////////
        //
        internal bool GetRowData(U2DataWrapperCollection dataWrappers, U2DataDescriptor outputDD)
        {
            return false;
        }

        ///////////////////////////////////////////////////////////////////////////////////
        //  ConvertCpSplit - convert data going into 1 buffer then convert the rest and put it
        //  into many.  Used when fetching a data value that spans buffer boundaries.
        ///////////////////////////////////////////////////////////////////////////////////
        //
        unsafe private int ConvertCpSplit(byte* pTarget,
                                          int iSourceBytes,
                                          int iTargetSize,
                                          int* piSourceBytesProcessed,
                                          int* piTargetBytesReturned,
                                          uint uiSourceCodePage,
                                          uint uiTargetCodePage,
                                          Sqlocvcbx* pConvCB)
        {
            int rc = 0;
            bool bRetry = true;
            int limit;
            int iProcessed = 0;
            int iReturned = 0;
            int iTotalProcessed = 0;
            int iTotalReturned = 0;

            // convert the first data buffer.
            do
            {
                // Strictly less: the remaining source fits inside this block, so it is marked as
                // the last input. When the remaining source equals or exceeds the bytes left, the
                // whole block is converted with bNoMoreInput 0. Example: 100 source bytes with 30
                // left converts 30 first, marked as not final.
                if (iSourceBytes - iTotalProcessed < m_iBytesLeft)
                {
                    limit = iSourceBytes - iTotalProcessed;
                    pConvCB->bNoMoreInput = 1;
                }
                else
                {
                    limit = m_iBytesLeft;
                    pConvCB->bNoMoreInput = 0;
                }

                rc = U2ConvUtil.ConvertCp(m_pDataBuffer,
                                          pTarget,
                                          limit,
                                          iTargetSize,
                                          &iProcessed,
                                          &iReturned,
                                          uiSourceCodePage,
                                          uiTargetCodePage,
                                          pConvCB);
                // Any nonzero rc throws a DataException carrying the code. The two listed codes
                // are tolerated only while bNoMoreInput is 0; on the final chunk every nonzero
                // code throws.
                if (rc != 0 &&
                    !(pConvCB->bNoMoreInput == 0 &&
                      (rc == -2029059904 ||
                       rc == -2029059894)))
                {
                    throw ADP.TraceException(new DataException("rc = " + rc.ToString()));
                }

                // ConvertCp can consume fewer bytes than limit. The source then advances only by
                // iProcessed, and the next pass resumes in the same block because m_iBytesLeft is
                // not zero.
                iTotalProcessed += iProcessed;
                iTotalReturned += iReturned;

                pTarget += iReturned;
                // Target position and remaining capacity move by the bytes actually written, so
                // later chunks append after earlier output.
                iTargetSize -= iReturned;

                IncrementDataBuffer(iProcessed);

                // The loop ends once every source byte is consumed; a new block is fetched only
                // after the current one is fully used.
                if (iSourceBytes == iTotalProcessed)
                {
                    bRetry = false;
                }
                else if (m_iBytesLeft == 0)
                {
                    GetNextDataBuffer();
                }
            }
            while (bRetry);

            if (iSourceBytes != iTotalProcessed)
            {
                ADP.TraceException(new Exception("iSourceBytes != iTotalProcessed"));
            }

            // return the number of bytes processed in the call
            *piSourceBytesProcessed = iTotalProcessed;
            *piTargetBytesReturned = iTotalReturned;
            // rc comes from the last ConvertCp call, so it is zero unless the last chunk ran with
            // bNoMoreInput 0 and ended in one of the tolerated codes.
            return rc;
        }

        ///////////////////////////////////////////////////////////////////////////////////
        //  GetDoubleFromFloat370 - convert a DRDA Float370 into a double
        ///////////////////////////////////////////////////////////////////////////////////
        //
        unsafe private static double GetDoubleFromFloat370(byte* pSourceBuffer,
                                                           int iSourceBufferLength)
        {
            // Converts a base-16 float into an IEEE 754 double. Byte 0 holds the sign bit and a
            // 7-bit exponent, and the remaining bytes hold the fraction. The result is built in
            // big-endian order in scratch, then reversed into value.
            double value = 0;
            byte* pTargetBuffer = (byte*)&value;
            bool bNullFlag = true;
            int i;

            // If every fraction byte is zero, value stays 0.0 and the sign and exponent bytes are
            // ignored. Otherwise i is left at the first nonzero fraction byte.
            for (i = 1; i < iSourceBufferLength; i++)
            {
                if (pSourceBuffer[i] != 0)
                {
                    bNullFlag = false;
                    break;
                }
            }

            if (!bNullFlag)
            {
                byte* scratchBuffer = stackalloc byte[8];
                // A base-16 exponent e with bias 64 becomes the binary exponent 4*(e-64); adding
                // the IEEE bias 1023 gives 4*e+767.
                int iExponent = 4 * (pSourceBuffer[0] & 0x7f) + 767;
                int iFractionalShift = i;
                byte bTemp;
                int iNibbleShift = 0;

                // iNibbleShift ends as the 1-based position of the leading 1 bit within the first
                // nonzero fraction byte. For 0x10, the loop runs until 0x10<<3 reaches 0x80,
                // giving 4.
                do
                {
                    bTemp = pSourceBuffer[iFractionalShift];
                    iNibbleShift = iNibbleShift + 1;
                } while ((bTemp << (iNibbleShift - 1)) < 0x80);

                // Subtracts the number of fraction bits up to and including the leading 1,
                // normalising 0.f to 1.x. Example: 0x41 0x10 00... has e=65, so 260+767=1027,
                // minus 4 gives 1023, the exponent for 1.0.
                iExponent -= 8 * (iFractionalShift - 1) + iNibbleShift;

                int iScratch = 1;
                int iSource = iFractionalShift;

                // Each branch shifts the fraction so its leading 1 lands on bit 4 of
                // scratchBuffer[1]: a right shift when that bit is higher, a plain byte copy when
                // iNibbleShift is 4, a left shift when it is lower.
                if (iNibbleShift < 4)
                {
                    int iShiftLeft = 4 + iNibbleShift;
                    int iShiftRight = 4 - iNibbleShift;
                    scratchBuffer[iScratch] = 0x00;
                    while (iSource < iSourceBufferLength - 1)
                    {
                        scratchBuffer[iScratch++] |= (byte)(pSourceBuffer[iSource] >> iShiftRight);
                        scratchBuffer[iScratch] =
                            (byte)(pSourceBuffer[iSource++] << iShiftLeft);
                    }
                    scratchBuffer[iScratch] |= (byte)(pSourceBuffer[iSource] >> iShiftRight);
                }
                else if (iNibbleShift == 4)
                {
                    scratchBuffer[iScratch] = 0x00;
                    while (iSource < iSourceBufferLength)
                    {
                        scratchBuffer[iScratch++] = pSourceBuffer[iSource++];
                    }
                }
                else
                {
                    int iShiftLeft = iNibbleShift - 4;
                    int iShiftRight = 12 - iNibbleShift;
                    scratchBuffer[iScratch] = 0x00;
                    while (iSource < iSourceBufferLength - 1)
                    {
                        scratchBuffer[iScratch] = (byte)(pSourceBuffer[iSource++] << iShiftLeft);
                        scratchBuffer[iScratch++] |= (byte)(pSourceBuffer[iSource] >> iShiftRight);
                    }
                    scratchBuffer[iScratch] = (byte)(pSourceBuffer[iSource++] << iShiftLeft);
                }

                // Clearing the high nibble removes the implicit leading 1. The 11-bit exponent is
                // then split into the low 7 bits of byte 0 and the high nibble of byte 1, and the
                // sign bit is copied from the source.
                scratchBuffer[1] &= 0x0f;
                scratchBuffer[0] = (byte)(iExponent >> 4);
                scratchBuffer[1] |= (byte)((iExponent & 0x0F) << 4);
                scratchBuffer[0] |= (byte)(pSourceBuffer[0] & 0x80);

                // Reverses the big-endian scratch into the double's little-endian memory; for the
                // 1.0 example this gives 3F F0 00 00 00 00 00 00.
                pTargetBuffer[0] = scratchBuffer[7];
                pTargetBuffer[1] = scratchBuffer[6];
                pTargetBuffer[2] = scratchBuffer[5];
                pTargetBuffer[3] = scratchBuffer[4];
                pTargetBuffer[4] = scratchBuffer[3];
                pTargetBuffer[5] = scratchBuffer[2];
                pTargetBuffer[6] = scratchBuffer[1];
                pTargetBuffer[7] = scratchBuffer[0];
            }
            return value;
        }

        /////////////////////////////////////////////////////////
        // BEGIN - Trace Routines
        /////////////////////////////////////////////////////////


        internal static uint ECF_ID_CAT_INTERNAL_API = (0x2);
        internal static uint ECF_ID_CAT_EXTERNAL_API = (0x3);
        internal static uint PROD_DB2 = (0x3);
        internal static uint SQLT_NMP = (0x54);
        internal static uint ECF_ID_CAT_SHIFT = (16);
        internal static uint ECF_ID_COMP_SHIFT = (16 + 3);
        internal static uint ECF_ID_PROD_SHIFT = (27);
        internal static uint PD_TYPE_BOOL = (33);
        internal static uint PD_TYPE_STRING = (33);
        internal static uint PD_TYPE_SINT = (33);
        internal static uint PD_TYPE_UINT = (33);
        internal static uint PD_TYPE_PTR = (33);
        internal static uint PD_TYPE_HEXDUMP = (33);
        internal static uint PD_TYPE_DECIMAL = (33);
        internal static uint PD_TYPE_NMP_CONNECTIONSTRING = (33);
        /// <summary>
        /// func takes the low bits, cat starts at bit 16, comp at bit 19 and prod at bit 27.
        /// Example: prod 3, comp 0x54, cat 2 and func 726 pack to 0x1AA202D6. A func of 65536 or
        /// more would overlap the category bits.
        /// </summary>
        internal static uint ECF_ID_PACK(uint prod, uint comp, uint cat, uint func) { return ((func
 | (cat << (int)ECF_ID_CAT_SHIFT)
 | (comp << (int)ECF_ID_COMP_SHIFT)
 | (prod << (int)ECF_ID_PROD_SHIFT))); }
        /// <summary>
        /// Uses the external-API category 3, so NMP_API_ID(726) is 0x1AA302D6; it differs from
        /// NMP_FNC_ID only in the category field.
        /// </summary>
        internal static uint NMP_API_ID(uint fnc) { return U2DataBuffer.ECF_ID_PACK(PROD_DB2,
SQLT_NMP,
ECF_ID_CAT_EXTERNAL_API,
                fnc); }
        internal static uint NMP_FNC_ID(uint fnc) { return U2DataBuffer.ECF_ID_PACK(PROD_DB2,
SQLT_NMP,
ECF_ID_CAT_INTERNAL_API,
                fnc); }

        /// <summary>
        /// The pdApi* helpers tag events with NMP_API_ID and the pdFnc* helpers with NMP_FNC_ID.
        /// The numeric suffix counts the (type, size, data) triples passed through to U2Trace.
        /// </summary>
        internal static unsafe void pdApiEntry(uint fnc) { U2Trace.PDEntry(U2DataBuffer.NMP_API_ID(fnc)); }
        internal static unsafe void pdApiEntry1(uint fnc, uint t1, int s1, object d1) { U2Trace.PDEntry1(U2DataBuffer.NMP_API_ID(fnc), t1, s1, d1); }
        internal static unsafe void pdApiEntry2(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2) { U2Trace.PDEntry2(U2DataBuffer.NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2); }
        internal static unsafe void pdApiEntry3(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3) { U2Trace.PDEntry3(U2DataBuffer.NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3); }
        internal static unsafe void pdApiEntry4(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4) { U2Trace.PDEntry4(U2DataBuffer.NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4); }
        internal static unsafe void pdApiEntry5(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4, uint t5, int s5, object d5) { U2Trace.PDEntry5(U2DataBuffer.NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5); }
        internal static unsafe void pdApiEntry7(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4, uint t5, int s5, object d5, uint t6, int s6, object d6, uint t7, int s7, object d7) { U2Trace.PDEntry7(U2DataBuffer.NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5, t6, s6, d6, t7, s7, d7); }

        /// <summary>
        /// Exit helpers pass a return code (0 for the plain form) and a zero ulong to
        /// U2Trace.PDExit*.
        /// </summary>
        internal static unsafe void pdApiExit(uint fnc) { ulong q = 0; U2Trace.PDExit(U2DataBuffer.NMP_API_ID(fnc), 0, q); }
        internal static unsafe void pdApiExitRC(uint fnc, int rc) { ulong q = 0; U2Trace.PDExit(U2DataBuffer.NMP_API_ID(fnc), rc, q); }
        internal static unsafe void pdApiExit1(uint fnc, int rc, uint t1, int s1, object d1) { ulong q = 0; U2Trace.PDExit1(U2DataBuffer.NMP_API_ID(fnc), rc, q, t1, s1, d1); }
        internal static unsafe void pdApiExit2(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2) { ulong q = 0; U2Trace.PDExit2(U2DataBuffer.NMP_API_ID(fnc), rc, q, t1, s1, d1, t2, s2, d2); }
        internal static unsafe void pdApiExit3(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3) { ulong q = 0; U2Trace.PDExit3(U2DataBuffer.NMP_API_ID(fnc), rc, q, t1, s1, d1, t2, s2, d2, t3, s3, d3); }

        internal static unsafe void pdApiData1(uint fnc, uint probe, uint t1, int s1, object d1) { U2Trace.PDData1(U2DataBuffer.NMP_API_ID(fnc), probe, t1, s1, d1); }
        internal static unsafe void pdApiData2(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2) { U2Trace.PDData2(U2DataBuffer.NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2); }
        internal static unsafe void pdApiData3(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3) { U2Trace.PDData3(U2DataBuffer.NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3); }
        internal static unsafe void pdApiData4(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4) { U2Trace.PDData4(U2DataBuffer.NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4); }

        internal static unsafe void pdFncEntry(uint fnc) { U2Trace.PDEntry(U2DataBuffer.NMP_FNC_ID(fnc)); }
        internal static unsafe void pdFncEntry1(uint fnc, uint t1, int s1, object oData1) { U2Trace.PDEntry1(U2DataBuffer.NMP_FNC_ID(fnc), t1, s1, oData1); }
        internal static unsafe void pdFncEntry2(uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2) { U2Trace.PDEntry2(U2DataBuffer.NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2); }
        internal static unsafe void pdFncEntry3(uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2, uint t3, int s3, object oData3) { U2Trace.PDEntry3(U2DataBuffer.NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3); }
        internal static unsafe void pdFncEntry4(uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2, uint t3, int s3, object oData3, uint t4, int s4, object oData4) { U2Trace.PDEntry4(U2DataBuffer.NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4); }
        internal static unsafe void pdFncEntry5(uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2, uint t3, int s3, object oData3, uint t4, int s4, object oData4, uint t5, int s5, object oData5) { U2Trace.PDEntry5(U2DataBuffer.NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4, t5, s5, oData5); }

        internal static unsafe void pdFncExit(uint fnc) { ulong q = 0; U2Trace.PDExit(U2DataBuffer.NMP_FNC_ID(fnc), 0, q); }
        internal static unsafe void pdFncExitRC(uint fnc, int rc) { ulong q = 0; U2Trace.PDExit(U2DataBuffer.NMP_FNC_ID(fnc), rc, q); }
        internal static unsafe void pdFncExit1(uint fnc, int rc, uint t1, int s1, object d1) { ulong q = 0; U2Trace.PDExit1(U2DataBuffer.NMP_FNC_ID(fnc), rc, q, t1, s1, d1); }
        internal static unsafe void pdFncExit2(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2) { ulong q = 0; U2Trace.PDExit2(U2DataBuffer.NMP_FNC_ID(fnc), rc, q, t1, s1, d1, t2, s2, d2); }

        /// <summary>
        /// Emits a single string record with size 0 and the text "PROBE ONLY", marking only that
        /// the probe point was reached.
        /// </summary>
        internal static unsafe void pdFncData(uint fnc, uint probe) { U2Trace.PDData1(U2DataBuffer.NMP_FNC_ID(fnc), probe, U2DataBuffer.PD_TYPE_STRING, 0, "PROBE ONLY"); }
        internal static unsafe void pdFncData1(uint fnc, uint probe, uint t1, int s1, object d1) { U2Trace.PDData1(U2DataBuffer.NMP_FNC_ID(fnc), probe, t1, s1, d1); }
        internal static unsafe void pdFncData2(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2) { U2Trace.PDData2(U2DataBuffer.NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2); }
        internal static unsafe void pdFncData3(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3) { U2Trace.PDData3(U2DataBuffer.NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3); }
        internal static unsafe void pdFncData4(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4) { U2Trace.PDData4(U2DataBuffer.NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4); }
        internal static unsafe void pdFncData5(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4, uint t5, int s5, object d5) { U2Trace.PDData5(U2DataBuffer.NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5); }

        /// <summary>
        /// Packs fnc with NMP_API_ID, the external-category id that the pdApi* helpers use.
        /// </summary>
        internal static unsafe void pdFncStackTrace(uint fnc, uint probe) { U2Trace.PDStackTrace(U2DataBuffer.NMP_API_ID(fnc), probe); }

        /////////////////////////////////////////////////////////
        // END - Trace Routines
        /////////////////////////////////////////////////////////
        internal static unsafe void pdTraceCodePath(uint nbit) { }
    }
}
