/*
 * Holds the native statement handles and the UCI statement object of one command, and releases
 * them through DismissStatement, which takes a disposing flag; the finalizer passes false. A true
 * call disposes the owning command's parameter collection and closes the UCI statement only while
 * the connection reports a UCI link. A false call disposes the UCI statement object instead. Both
 * act on the statement only when there is no connection or its settings mark a U2 server type, and
 * both then clear the reference. Static helpers build packed trace identifiers and forward entry,
 * exit and data records to U2Trace.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using U2.Data.Client.Common; // for UniTrace


namespace U2.Data.Client
{
    /// <summary>
    ///  Holds the statement handles of a command and releases the UCI statement when the command
    ///  is dismissed. The finalizer releases the managed statement object when it has been collected.
    /// </summary>
    internal sealed class CMDWrapper
    {
        /// <summary>
        /// Category codes that ECF_ID_PACK places from bit 16 upward: 3 marks the records of the
        /// pdApi* helpers that use NMP_API_ID, and 2 marks those of the pdFnc* helpers that use
        /// NMP_FNC_ID.
        /// </summary>
        static internal UInt32 ECF_ID_CAT_INTERNAL_API = 0x00000002;
        static internal UInt32 ECF_ID_CAT_EXTERNAL_API = 0x00000003;
        /// <summary>
        /// Product and component codes that NMP_API_ID and NMP_FNC_ID pass to ECF_ID_PACK for every
        /// identifier they build.
        /// </summary>
        static internal UInt32 PROD_DB2 = 0x3;
        static internal UInt32 SQLT_NMP = 0x54;
        static internal UInt32 ECF_ID_CAT_SHIFT = 16;
        static internal UInt32 ECF_ID_COMP_SHIFT = 19;
        static internal UInt32 ECF_ID_PROD_SHIFT = 27;


        /// <summary>
        /// Packs four codes into one 32-bit identifier by OR-ing func into the low bits, cat
        /// shifted by 16, comp by 19 and prod by 27. No field is masked, so a func of 65536 or
        /// more, or a cat above 7, spills into the next field and merges with it. Example:
        /// NMP_API_ID(300) gives 300 | 3&lt;&lt;16 | 0x54&lt;&lt;19 | 3&lt;&lt;27 = 0x1AA3012C.
        /// </summary>
        static internal UInt32 ECF_ID_PACK(UInt32 prod, UInt32 comp, UInt32 cat, UInt32 func)
        {
            return (func | (cat << 16) | (comp << 19) | (prod << 27));
        }

        /// <summary>
        /// External-API identifier for the pdApi* helpers that wrap it; function 300 gives
        /// 0x1AA3012C.
        /// </summary>
        static internal UInt32 NMP_API_ID(UInt32 fnc)
        {
            return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_EXTERNAL_API, fnc);
        }

        /// <summary>
        /// Internal-function identifier for the pdFnc* helpers; it differs from NMP_API_ID only in
        /// category 2, so function 1155 gives 0x1AA20483.
        /// </summary>
        static internal UInt32 NMP_FNC_ID(UInt32 fnc)
        {
            return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_INTERNAL_API, fnc);
        }

        /// <summary>
        /// Type codes passed as the t argument of trace records; DismissStatement tags its flag
        /// with PD_TYPE_BOOL, and pdFncData tags its probe text with PD_TYPE_STRING.
        /// </summary>
        static internal UInt32 PD_TYPE_BOOL = 33;
        internal static UInt32 PD_TYPE_STRING = 33;
        internal static UInt32 PD_TYPE_SINT = 33;
        internal static UInt32 PD_TYPE_UINT = 33;
        internal static UInt32 PD_TYPE_PTR = 33;
        internal static UInt32 PD_TYPE_HEXDUMP = 33;
        internal static UInt32 PD_TYPE_DECIMAL = 33;
        internal static UInt32 PD_TYPE_NMP_CONNECTIONSTRING = 33;

        // Function Entry/Exit

        static internal void pdApiEntry(UInt32 fnc)
        {
            U2Trace.PDEntry(fnc);
        }

        /// <summary>
        /// Each numbered pdApiEntry helper converts fnc through NMP_API_ID and forwards its (type,
        /// size, value) triples unchanged, in order, to the matching U2Trace.PDEntry overload.
        /// </summary>
        static internal void pdApiEntry1(UInt32 fnc, UInt32 t1, int s1, object d1)
        {
            U2Trace.PDEntry1(NMP_API_ID(fnc), t1, s1, d1);
        }

        static internal void pdApiEntry2(UInt32 fnc, UInt32 t1, int s1, object d1, UInt32 t2, int s2, object d2)
        {
            U2Trace.PDEntry2(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2);
        }

        static internal void pdApiEntry3(UInt32 fnc, UInt32 t1, int s1, object d1, UInt32 t2, int s2, object d2, UInt32 t3, int s3, object d3)
        {
            U2Trace.PDEntry3(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3);
        }

        static internal void pdApiEntry4(UInt32 fnc, UInt32 t1, int s1, object d1, UInt32 t2, int s2, object d2, UInt32 t3, int s3, object d3, UInt32 t4, int s4, object d4)
        {
            U2Trace.PDEntry4(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
        }

        static internal void pdApiEntry5(UInt32 fnc, UInt32 t1, int s1, object d1, UInt32 t2, int s2, object d2, UInt32 t3, int s3, object d3, UInt32 t4, int s4, object d4, UInt32 t5, int s5, object d5)
        {
            U2Trace.PDEntry5(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5);
        }

        static internal void pdApiEntry7(UInt32 fnc, UInt32 t1, int s1, object d1, UInt32 t2, int s2, object d2, UInt32 t3, int s3, object d3, UInt32 t4, int s4, object d4, UInt32 t5, int s5, object d5, UInt32 t6, int s6, object d6, UInt32 t7, int s7, object d7)
        {
            U2Trace.PDEntry7(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5, t6, s6, d6, t7, s7, d7);
        }

        static internal void pdApiExit(UInt32 fnc)
        {
            UInt64 l = 0;
            U2Trace.PDExit(fnc, 0, l);
        }

        /// <summary>
        /// The return code rc is passed through, followed by a zero 64-bit value, as the second and
        /// third arguments of U2Trace.PDExit.
        /// </summary>
        static internal void pdApiExitRC(UInt32 fnc, int rc)
        {
            UInt64 l = 0;
            U2Trace.PDExit(NMP_API_ID(fnc), rc, l);
        }

        /// <summary>
        /// The same exit record with rc, followed by one or more (type, size, value) triples
        /// appended after the zero value.
        /// </summary>
        static internal void pdApiExit1(UInt32 fnc, int rc, UInt32 t1, int s1, object d1)
        {
            UInt64 l = 0;
            U2Trace.PDExit1(NMP_API_ID(fnc), rc, l, t1, s1, d1);
        }

        static internal void pdApiExit2(UInt32 fnc, int rc, UInt32 t1, int s1, object d1, UInt32 t2, int s2, object d2)
        {
            UInt64 l = 0;
            U2Trace.PDExit2(NMP_API_ID(fnc), rc, l, t1, s1, d1, t2, s2, d2);
        }

        static internal void pdApiExit3(UInt32 fnc, int rc, UInt32 t1, int s1, object d1, UInt32 t2, int s2, object d2, UInt32 t3, int s3, object d3)
        {
            UInt64 l = 0;
            U2Trace.PDExit3(NMP_API_ID(fnc), rc, l, t1, s1, d1, t2, s2, d2, t3, s3, d3);
        }
        // Data records

        static internal void pdApiData1(UInt32 fnc, UInt32 probe, UInt32 t1, int s1, object d1)
        {
            // Data records carry a probe number, placed between the identifier and the triples.
            U2Trace.PDData1(NMP_API_ID(fnc), probe, t1, s1, d1);
        }

        static internal void pdApiData2(UInt32 fnc, UInt32 probe, UInt32 t1, int s1, object d1, UInt32 t2, int s2, object d2)
        {
            U2Trace.PDData2(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2);
        }

        static internal void pdApiData3(UInt32 fnc, UInt32 probe, UInt32 t1, int s1, object d1, UInt32 t2, int s2, object d2, UInt32 t3, int s3, object d3)
        {
            U2Trace.PDData3(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3);
        }

        static internal void pdApiData4(UInt32 fnc, UInt32 probe, UInt32 t1, int s1, object d1, UInt32 t2, int s2, object d2, UInt32 t3, int s3, object d3, UInt32 t4, int s4, object d4)
        {
            U2Trace.PDData4(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
        }


        static internal void pdFncEntry(UInt32 fnc)
        {
            U2Trace.PDEntry(fnc);
        }

        /// <summary>
        /// Internal-function counterparts of the pdApi* helpers, packed with NMP_FNC_ID;
        /// DismissStatement writes its entry record through this one, under function 1155 with its
        /// disposing flag.
        /// </summary>
        static internal void pdFncEntry1(UInt32 fnc, UInt32 t1, int s1, object oData1)
        {
            U2Trace.PDEntry1(NMP_FNC_ID(fnc), t1, s1, oData1);
        }

        static internal void pdFncEntry2(UInt32 fnc, UInt32 t1, int s1, object oData1, UInt32 t2, int s2, object oData2)
        {
            U2Trace.PDEntry2(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2);
        }

        static internal void pdFncEntry3(UInt32 fnc, UInt32 t1, int s1, object oData1, UInt32 t2, int s2, object oData2, UInt32 t3, int s3, object oData3)
        {
            U2Trace.PDEntry3(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3);
        }

        static internal void pdFncEntry4(UInt32 fnc, UInt32 t1, int s1, object oData1, UInt32 t2, int s2, object oData2, UInt32 t3, int s3, object oData3, UInt32 t4, int s4, object oData4)
        {
            U2Trace.PDEntry4(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4);
        }

        static internal void pdFncEntry5(UInt32 fnc, UInt32 t1, int s1, object oData1, UInt32 t2, int s2, object oData2, UInt32 t3, int s3, object oData3, UInt32 t4, int s4, object oData4, UInt32 t5, int s5, object oData5)
        {
            U2Trace.PDEntry5(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4, t5, s5, oData5);
        }

        static internal void pdFncExit(UInt32 fnc)
        {
            UInt64 l = 0;
            U2Trace.PDExit(fnc, 0, l);
        }

        static internal void pdFncExitRC(UInt32 fnc, int rc)
        {
            UInt64 l = 0;
            // Exit record for an internal function, with its packed identifier, the return code
            // and a zero 64-bit value.
            U2Trace.PDExit(NMP_FNC_ID(fnc), rc, l);
        }

        static internal void pdFncExit1(UInt32 fnc, int rc, UInt32 t1, int s1, object d1)
        {
            UInt64 l = 0;
            U2Trace.PDExit1(NMP_FNC_ID(fnc), rc, l, t1, s1, d1);
        }

        static internal void pdFncExit2(UInt32 fnc, int rc, UInt32 t1, int s1, object d1, UInt32 t2, int s2, object d2)
        {
            UInt64 l = 0;
            U2Trace.PDExit2(NMP_FNC_ID(fnc), rc, l, t1, s1, d1, t2, s2, d2);
        }

        // Data records

        static internal void pdFncData(UInt32 fnc, UInt32 probe)
        {
            // Records a probe hit without a payload by sending one string triple of size 0 whose
            // value is the fixed text "PROBE ONLY".
            U2Trace.PDData1(NMP_FNC_ID(fnc), probe, PD_TYPE_STRING, 0, "PROBE ONLY");
        }

        static internal void pdFncData1(UInt32 fnc, UInt32 probe, UInt32 t1, int s1, object d1)
        {
            U2Trace.PDData1(NMP_FNC_ID(fnc), probe, t1, s1, d1);
        }

        static internal void pdFncData2(UInt32 fnc, UInt32 probe, UInt32 t1, int s1, object d1, UInt32 t2, int s2, object d2)
        {
            U2Trace.PDData2(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2);
        }

        static internal void pdFncData3(UInt32 fnc, UInt32 probe, UInt32 t1, int s1, object d1, UInt32 t2, int s2, object d2, UInt32 t3, int s3, object d3)
        {
            U2Trace.PDData3(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3);
        }

        static internal void pdFncData4(UInt32 fnc, UInt32 probe, UInt32 t1, int s1, object d1, UInt32 t2, int s2, object d2, UInt32 t3, int s3, object d3, UInt32 t4, int s4, object d4)
        {
            U2Trace.PDData4(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
        }

        static internal void pdFncData5(UInt32 fnc, UInt32 probe, UInt32 t1, int s1, object d1, UInt32 t2, int s2, object d2, UInt32 t3, int s3, object d3, UInt32 t4, int s4, object d4, UInt32 t5, int s5, object d5)
        {
            U2Trace.PDData5(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5);
        }

        static internal void pdFncStackTrace(UInt32 fnc, UInt32 probe)
        {
            // Asks U2Trace for a stack trace record tagged with the external-API identifier of fnc
            // and the probe number.
            U2Trace.PDStackTrace(NMP_API_ID(fnc), probe);
        }

        static internal void pdTraceCodePath(UInt32 nbit) { }

        internal CMDWrapper()
        {

        }

        ~CMDWrapper()
        {
            // When _bThreadAborted is set, the finalizer skips all cleanup. Otherwise
            // DismissStatement(false) disposes the UCI statement object without closing it and
            // never touches the parameter collection.
            if (_bThreadAborted)
            {
                return;
            }
            DismissStatement(false);
        }

        /// <summary>
        /// Read/write access to m_pListLock with no checks; both names reach the same storage.
        /// </summary>
        public nint _pListLock
        {
            get
            {
                return m_pListLock;
            }
            set
            {
                m_pListLock = value;
            }
        }

        internal void DismissStatement(bool disposing)
        {
            // Entry and exit trace records for function 1155 bracket the three steps: parameters,
            // UCI statement, clearing the reference.
            pdFncEntry1(1155u, PD_TYPE_BOOL, 0, disposing);
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "internal void DismissStatement (bool disposing)");
                       
            // Only a call with disposing set and an owning command disposes the parameter
            // collection. The finalizer path skips this, so the collection is released only by a
            // call with true.
            if (disposing && (_command != null))
            {
                U2ParameterCollection pColl = _command.Parameters;
                if (pColl != null)
                {
                    pColl.Dispose();
                }
            }            
            
            // The UCI statement is handled only when there is no connection or the connection's
            // settings mark a U2 server type. For any other connection, the wrapper is neither
            // closed, disposed nor cleared here.
            if(_connection == null || _connection._connSettings._bIsU2ServerType)
            {
                if (_mUciStatementWrapper != null )
                {
                    // When called from Dispose first time call Close() which cleans up Uci side.
                    // Subsequent calls to DismissStatement(false) should call uciStatement.Dispose()
                    if (disposing)
                    {
                        // Close runs only while the connection is present and reports a UCI link;
                        // with a null or disconnected connection, the close is skipped and only
                        // traced. Any exception from Close is traced at error level and swallowed,
                        // so the reference is still cleared afterwards.
                        try
                        {
                            //SRII-48628 In case of disconnection from other threads dominent thread can still reference statements but not able execute. Skip statement close on Uci Side if Connection
                            //to server is disconnected
                            if( _connection != null && _connection.IsUciConnected())
                            {                                                
                                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "U2Command:internal void DismissStatement (bool disposing): Before _mUciStatementWrapper.Close();");
                                _mUciStatementWrapper.Close();
                                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "U2Command:internal void DismissStatement (bool disposing): After _mUciStatementWrapper.Close();");
                            }
                            else
                            {
                                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "U2Command:internal void DismissStatement (bool disposing): _mUciStatementWrapper.Close(); is not called");                                
                            }
                        }
                        catch (Exception ex)
                        {
                            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), "U2Command:internal void DismissStatement (bool disposing): Got Exception while calling  _mUciStatementWrapper.Close();" + ex.Message + ex.Source + ex.TargetSite);
                        }
                    }
                    else
                    {
                        // Exceptions from Dispose are likewise traced and swallowed. This matters
                        // on the finalizer path, where an unhandled exception would end the
                        // process.
                        try
                        {
                            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "U2Command:internal void DismissStatement (bool disposing): Before _mUciStatementWrapper.Dispose();     ");
                            // When disposing is false, Close has been called already, only call to Dispose to clean up the managed object.
                            _mUciStatementWrapper.Dispose();
                            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "U2Command:internal void DismissStatement (bool disposing): After _mUciStatementWrapper.Dispose();     ");
                        }
                        catch (Exception ex)
                        {
                            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), "U2Command:internal void DismissStatement (bool disposing): Got Exception while calling  _mUciStatementWrapper.Dispose();" + ex.Message + ex.Source + ex.TargetSite);
                        }
                    }                    
                } //if (_mUciStatementWrapper != null)
                // The reference is cleared on every pass through this branch, so later calls find
                // it null and skip the UCI statement, whichever of Close or Dispose ran first.
                _mUciStatementWrapper = null;
            }
                                           
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "internal void DismissStatement (bool disposing)");            
            pdFncExit(1155u);
            // GC.KeepAlive keeps this object reachable until the method ends, so it cannot become
            // eligible for finalization while its own fields are still in use.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Native handles and list links held as pointer-sized integers; nothing in this class
        /// frees them.
        /// </summary>
        internal nint _keyinfostmt;
        internal nint _stmt;
        internal nint _pStmtListLink;
        internal nint _pKeyInfoStmtListLink;
        internal nint m_pListLock;
        /// <summary>
        /// Connection and owning command read by DismissStatement; either may be null, and each use
        /// there is guarded.
        /// </summary>
        internal U2Connection _connection;
        internal U2Command _command;
        /// <summary>
        /// Created for each instance when it is constructed.
        /// </summary>
        internal NativeCommandInfo m_NativeCommandInfo = new NativeCommandInfo();
        /// <summary>
        /// When true, the finalizer returns without calling DismissStatement.
        /// </summary>
        internal bool _bThreadAborted;
        /// <summary>
        /// The UCI statement that DismissStatement closes or disposes and then sets to null.
        /// </summary>
        internal U2.Data.Client.Ucinet.UciStatement _mUciStatementWrapper;
    }
}
