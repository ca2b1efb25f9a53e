/*
 * Keeps the state of one U2 client connection and tears it down, and also supplies static tracing
 * helpers plus the connection-string keyword names and defaults. A DBCWrapper takes the shared
 * memory-pool pointer from U2PoolManager when it is built. Its server type is fixed by the first
 * InitDBCWrapper call. It is later released through CloseAndRelease, either by a caller or by the
 * finalizer. For a U2 server type, release goes through CloseAndReleaseUci, which closes open
 * statements, hands the pooled connection object back to its U2PoolManager and drops the wrapper
 * references. U2ConnectionString only groups keyword spellings, their lower-cased copies and
 * default values.
 */
using System;
using System.Diagnostics;

using U2.Data.Client.Common;
using U2.Data.Client.Ucinet;
using static U2.Data.Client.U232;
using U2.Data.Client.UO;

namespace U2.Data.Client
{
    /// <summary>
    /// Holds the handle fields, flags and wrapper references for one connection. The instance
    /// methods read and clear these fields in place, so none of the references survive a completed
    /// CloseAndRelease on a U2 server type.
    /// </summary>
    internal sealed class DBCWrapper
    {
        /// <summary>
        /// Identifiers handed to U2Trace. The TID values tag entry and return traces of the
        /// constructor, RollbackDeadTransaction and the two close methods. The PDL and PDP values
        /// go through the pd* helpers as function and probe numbers.
        /// </summary>
        private const int TID_U2DBC_CONSTRUCTOR = 119;
        private const int TID_U2DBC_ROLLBACKDEADTRANSACTION = 121;
        private const int TID_U2DBC_CLOSEANDRELEASE = 88;
        private const int TID_U2DBC_CLOSEANDRELEASEUCI = 1315;
        private const uint PDL_U2DBC_PD_FNC_INITDBCWRAPPER = 1316;
        private const uint PDP_U2DBC_PD_FNC_INITDBCWRAPPER_VAR0 = 10;
        private const uint PDL_U2DBC_PD_FNC_DESTRUCTOR = 120;

        /// <summary>
        /// Native handle slot. CloseAndRelease and CloseAndReleaseUci reset it to zero and clear
        /// _isOpen along with it.
        /// </summary>
        internal nint _dbc = IntPtr.Zero;
        internal nint _pStmtList = IntPtr.Zero;
        internal nint _pListLock = IntPtr.Zero;
        /// <summary>
        /// Set by the constructor from U2PoolManager._hEnvMemPool, so every wrapper built after
        /// that field is set holds the same pointer value.
        /// </summary>
        internal nint _pool = IntPtr.Zero;
        internal bool _bIsNativeConnection = false;


        /// <summary>
        /// Guards InitDBCWrapper. Once this is true, later calls leave _bIsU2ServerType as the
        /// first call set it.
        /// </summary>
        internal bool _bDBCWrapperInited = false;
        /// <summary>
        /// UCI connection whose statements CloseAndReleaseUci closes. That method sets it to null
        /// at its end, together with _mUOConnectionWrapper.
        /// </summary>
        internal UciConnection _mUciConnectionWrapper = null;
        internal UniSession _mUOConnectionWrapper = null;
        /// <summary>
        /// Chooses the release path: CloseAndRelease calls CloseAndReleaseUci only when this is
        /// true.
        /// </summary>
        internal bool _bIsU2ServerType = false;
        internal bool _isOpen = false;
        /// <summary>
        /// Read by the finalizer, which calls RollbackDeadTransaction before closing when this is
        /// true.
        /// </summary>
        internal bool _isInTransaction = false;

        /// <summary>
        /// Pooled connection object handed back through _pConnPool.Close during UCI release. It is
        /// set to null only after that call returns without throwing.
        /// </summary>
        internal object _pConn;
        /// <summary>
        /// Pool that owns _pConn. ClearPool forwards to it, and the finalizer drops this reference
        /// after closing.
        /// </summary>
        internal U2PoolManager _pConnPool;
        /// <summary>
        /// When true, the finalizer returns right after its entry trace and skips both rollback and
        /// close.
        /// </summary>
        internal bool _bThreadAborted;

        /// <summary>
        /// Inputs to ECF_ID_PACK and to tracing. The category values and bit shifts place each
        /// field in the packed ID. The PD_TYPE values are passed as the type tag t1..tN of each
        /// traced value.
        /// </summary>
        internal static uint ECF_ID_CAT_INTERNAL_API = 2;
        internal static uint ECF_ID_CAT_EXTERNAL_API = 3; /* external */
        internal static uint PROD_DB2 = 3;
        internal static uint ECF_ID_CAT_SHIFT = 16;
        internal static uint ECF_ID_COMP_SHIFT = 19;
        internal static uint ECF_ID_PROD_SHIFT = 27;
        internal static uint PD_TYPE_BOOL = 33;
        internal static uint PD_TYPE_STRING = 33;
        internal static uint PD_TYPE_SINT = 33;
        internal static uint PD_TYPE_UINT = 33;
        internal static uint PD_TYPE_PTR = 33;
        internal static uint SQLT_NMP = 84;
        internal static uint PD_TYPE_HEXDUMP = 33;
        internal static uint PD_TYPE_DECIMAL = 33;
        internal static uint PD_TYPE_NMP_CONNECTIONSTRING = 33;

        /// <summary>
        /// Takes the shared pool pointer and traces entry and a SUCCESS return. No connection is
        /// opened here.
        /// </summary>
        internal DBCWrapper()
        {
            U2Trace.FncEntry(TID_U2DBC_CONSTRUCTOR);

            // Copies the pointer value as it stands at construction time; a later change to
            // U2PoolManager._hEnvMemPool does not reach wrappers already built.
            _pool = U2PoolManager._hEnvMemPool;

            U2Trace.FncRetcode(TID_U2DBC_CONSTRUCTOR, (int)RETCODE.SUCCESS);
        }

        /// <summary>
        /// Fixes the server type once per instance. The data probe records the init flag before any
        /// change, so a trace shows whether this call was the first one.
        /// </summary>
        internal void InitDBCWrapper(bool pIsU2ServerType)
        {

            pdFncEntry(PDL_U2DBC_PD_FNC_INITDBCWRAPPER);
            pdFncData1(PDL_U2DBC_PD_FNC_INITDBCWRAPPER, PDP_U2DBC_PD_FNC_INITDBCWRAPPER_VAR0,
                        PD_TYPE_BOOL, 0, _bDBCWrapperInited);
            // Later calls with a different pIsU2ServerType are ignored, and CloseAndRelease keeps
            // branching on the value set by the first call.
            if (_bDBCWrapperInited == false)
            {
                _bIsU2ServerType = pIsU2ServerType;
                _bDBCWrapperInited = true;
            }

            pdFncExit(PDL_U2DBC_PD_FNC_INITDBCWRAPPER);
            return;
        }

        /// <summary>
        /// Cleanup at finalization. Unless _bThreadAborted is set, it clears a pending transaction
        /// flag, releases the connection with bError and bFlushPool both false, and drops the pool
        /// reference.
        /// </summary>
        ~DBCWrapper()
        {
            // The entry trace carries the _dbc value before the release below sets it to zero.
            pdFncEntry1(PDL_U2DBC_PD_FNC_DESTRUCTOR,
                  PD_TYPE_PTR,
                  0,
                  _dbc);

            if (_bThreadAborted == true)
            {
                // Returning here skips RollbackDeadTransaction and CloseAndRelease, so on this
                // path _pConn is not handed back to the pool and the references stay set.
                pdTraceCodePath(1);
                return;
            }

            // Runs before CloseAndRelease, so the transaction flag is already false by the time
            // the connection is released.
            if (_isInTransaction == true)
            {
                RollbackDeadTransaction();
            }

            // Passing false for both flags means the pool's Close is not told of an error and is
            // not asked to flush. The returned code is not checked.
            CloseAndRelease(false, false);

            // Only the reference is dropped; the pool itself is neither cleared nor closed here.
            if (_pConnPool != null)
            {
                pdTraceCodePath(5);
                _pConnPool = null;
            }

            pdFncExit(PDL_U2DBC_PD_FNC_DESTRUCTOR);
            return;
        }


        /// <summary>
        /// Returns false for any input and leaves pNewItem and pListLock untouched.
        /// </summary>
        internal bool InsertStmtListLink(IntPtr pNewItem, ref IntPtr pListLock)
        {
            return false;
        }

        /// <summary>
        /// Only clears _isInTransaction and traces entry and exit; callers get no result to check.
        /// </summary>
        internal void RollbackDeadTransaction()
        {
            U2Trace.FncEntry(TID_U2DBC_ROLLBACKDEADTRANSACTION);

            _isInTransaction = false;

            // Keeps this instance reachable up to this point, so the garbage collector cannot
            // treat it as dead while the method is still using it.
            GC.KeepAlive(this);
            U2Trace.FncRetcode(TID_U2DBC_ROLLBACKDEADTRANSACTION);
            return;
        }

        /// <summary>
        /// Release entry point. It clears _dbc and _isOpen, then, for a U2 server type, delegates
        /// to CloseAndReleaseUci and returns that code; for any other type it returns SUCCESS.
        /// Example: with _bIsU2ServerType false, a call with (true, true) only zeroes the handle,
        /// and both flags go unused.
        /// </summary>
        internal RETCODE CloseAndRelease(bool bError, bool bFlushPool)
        {
            RETCODE rc = RETCODE.SUCCESS;
            U2Trace.FncEntry(TID_U2DBC_CLOSEANDRELEASE);

            // The check only skips rewriting a handle that is already zero; either way _dbc ends
            // as zero.
            if (_dbc != IntPtr.Zero)
            {
                _dbc = IntPtr.Zero;
                _isOpen = false;
            }

            if (_bIsU2ServerType == true)
            {
                rc = CloseAndReleaseUci(bError, bFlushPool);
            }

            // The same reachability guard as in RollbackDeadTransaction, held until the return
            // code has been traced.
            GC.KeepAlive(this);
            U2Trace.FncRetcode(TID_U2DBC_CLOSEANDRELEASE, (int)rc);
            return rc;
        }

        /// <summary>
        /// UCI teardown in three steps whose order matters. First, statements are closed while the
        /// UCI connection is still referenced. Then _pConn goes back to the pool. Then all
        /// references are cleared. The first two steps catch and log their own failures, so a
        /// failed statement close does not stop the pool return. Only an exception outside those
        /// inner blocks makes the method return ERROR.
        /// </summary>
        private RETCODE CloseAndReleaseUci(bool bError, bool bFlushPool)
        {
            RETCODE rc = RETCODE.SUCCESS;
            U2Trace.FncEntry(TID_U2DBC_CLOSEANDRELEASEUCI);

            try
            {
                //clean up all
                if (_mUciConnectionWrapper != null)
                {
                    try
                    {
                        // Both liveness flags default to true. A wrapper with no RPC connection
                        // object therefore still gets CloseAllStatements whenever its IsConnected
                        // reports true.
                        bool bRet = true;
                        if (this != null &&
                         _mUciConnectionWrapper != null && _mUciConnectionWrapper.UniRPCConnection != null)
                        {
                            bRet = _mUciConnectionWrapper.UniRPCConnection.Connected;
                        }
                        bool bRet2 = true;
                        if (this != null &&
                             _mUciConnectionWrapper != null)
                        {
                            bRet2 = _mUciConnectionWrapper.IsConnected;
                        }
                        // The liveness values are logged at Info level before the close attempt,
                        // so a trace shows why statements were or were not closed.
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "U2Connection:CloseAndReleaseUci=>bRet:" + bRet.ToString());
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "U2Connection:CloseAndReleaseUci=>bRet2:" + bRet2.ToString());
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "U2Connection:CloseAndReleaseUci=>before calling _mUciConnectionWrapper.CloseAllStatements()");

                        // Statements are closed only when both the RPC connection and the wrapper
                        // report connected. If either is false, the close is skipped and the
                        // statements are only left behind when the references are dropped below.
                        if (bRet == true)
                        {
                            if (bRet2 == true)
                            {
                                _mUciConnectionWrapper.CloseAllStatements();
                            }
                        }
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "U2Connection:CloseAndReleaseUci=>after calling _mUciConnectionWrapper.CloseAllStatements()");
                    }
                    catch (Exception eCloseAllStatements)
                    {
                        // The exception is logged with its message and stack trace and then
                        // swallowed, so control continues to the pool return.
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "U2Connection:CloseAndReleaseUci=>Got Exception for _mUciConnectionWrapper.CloseAllStatements():" + eCloseAllStatements.Message + eCloseAllStatements.StackTrace);
                    }
                }

                // Only a non-null _pConn is handed back to the pool.
                if (_pConn != null)
                {
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "U2Connection:CloseAndReleaseUci=>_isOpen is True");
                    if (_pConn != null)
                    {
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "U2Connection:CloseAndReleaseUci=>_pConn is not null");
                        try
                        {
                            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "U2Connection:CloseAndReleaseUci=> before calling _pConnPool.Close(_pConn, bError, bFlushPool)");
                            // bError and bFlushPool reach the pool unchanged from CloseAndRelease.
                            // If Close throws, the catch below logs it and _pConn keeps its
                            // reference, because the null assignment is skipped.
                            _pConnPool.Close(_pConn, bError, bFlushPool);
                            _pConn = null;
                            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "U2Connection:CloseAndReleaseUci=> after calling _pConnPool.Close(_pConn, bError, bFlushPool)");
                        }
                        catch (Exception eCloseConn)
                        {
                            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "U2Connection:CloseAndReleaseUci=>Got Exception for _pConnPool.Close(_pConn, bError, bFlushPool):" + eCloseConn.Message + eCloseConn.StackTrace);
                        }
                    }
                }
                // These lines run whether or not the steps above succeeded. Afterwards the wrapper
                // holds neither connection wrapper and reports closed.
                _mUciConnectionWrapper = null;
                _mUOConnectionWrapper = null;
                _dbc = IntPtr.Zero;
                _isOpen = false;
            }
            catch (Exception e)
            {
                // Reached only by exceptions outside the inner try blocks; the trace then records
                // ERROR as the return code.
                rc = RETCODE.ERROR;
                ADP.TraceException(e);
            }
            U2Trace.FncRetcode(TID_U2DBC_CLOSEANDRELEASEUCI, (int)rc);
            return rc;
        }

        /// <summary>
        /// Asks the owning pool to clear itself, passing this wrapper. With no pool attached, the
        /// call does nothing.
        /// </summary>
        public void ClearPool()
        {
            if (this._pConnPool != null)
            {
                this._pConnPool.ClearPool(this);
            }
        }

        /// <summary>
        /// Packs four fields into one 32-bit ID by shifting and OR-ing: func in the low bits, cat
        /// from bit 16, comp from bit 19 and prod from bit 27. The fields stay apart only when func
        /// is below 65536, cat below 8 and comp below 256; larger values spill into the next field.
        /// Example: prod 3, comp 84, cat 3, func 5 gives 0x18000000 | 0x02A00000 | 0x30000 | 5 =
        /// 0x1AA30005.
        /// </summary>
        internal static uint ECF_ID_PACK(uint prod, uint comp, uint cat, uint func)
        {
            return (((func) | ((cat) << (int)ECF_ID_CAT_SHIFT))
          | ((comp) << (int)ECF_ID_COMP_SHIFT)
          | ((prod) << (int)ECF_ID_PROD_SHIFT));
        }
        /// <summary>
        /// External-API ID built by the same packing with category 3. For fnc below 65536 the
        /// result is 0x1AA30000 plus fnc.
        /// </summary>
        internal static uint NMP_API_ID(uint fnc)
        {
            return DBCWrapper.ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_EXTERNAL_API, fnc);
        }
        /// <summary>
        /// Internal ID built with category 2. For fnc below 65536 the result is 0x1AA20000 plus
        /// fnc, so the same fnc traced through the Api and Fnc helpers gives IDs that differ only
        /// in bit 16.
        /// </summary>
        internal static uint NMP_FNC_ID(uint fnc)
        {
            return DBCWrapper.ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_INTERNAL_API, fnc);
        }

        //
        // INIT, ENTRY, EXIT
        //
        internal static void pdApiEntry(uint fnc)
        {
            // Unlike the numbered entry helpers, fnc goes to U2Trace as given, without NMP_API_ID
            // packing, so the traced ID is exactly what the caller passes.
            U2Trace.PDEntry(fnc);
        }

        /// <summary>
        /// The numbered Api helpers pack fnc with NMP_API_ID and forward each traced value as a t,
        /// s, d triple, in the order given.
        /// </summary>
        internal static void pdApiEntry1(uint fnc, uint t1, int s1, object d1)
        {
            U2Trace.PDEntry1(NMP_API_ID(fnc), t1, s1, d1);
        }

        internal static void pdApiEntry2(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2)
        {
            U2Trace.PDEntry2(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2);
        }

        internal static void pdApiEntry3(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3)
        {
            U2Trace.PDEntry3(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3);
        }

        internal static void pdApiEntry4(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4)
        {
            U2Trace.PDEntry4(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
        }

        internal static void pdApiEntry5(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4, uint t5, int s5, object d5)
        {
            U2Trace.PDEntry5(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5);
        }
        internal static void pdApiEntry7(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4, uint t5, int s5, object d5, uint t6, int s6, object d6, uint t7, int s7, object d7)
        {
            U2Trace.PDEntry7(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5, t6, s6, d6, t7, s7, d7);
        }
        internal static void pdApiExit(uint fnc)
        {
            // Passes fnc unpacked with a return code of 0. The time local is never changed, so 0
            // is sent.
            ulong time = 0;
            U2Trace.PDExit(fnc, 0, time);
        }

        internal static void pdApiExitRC(uint fnc, int rc)
        {
            // Like every exit helper here, it reports a time of 0, while rc is passed through as
            // given.
            ulong time = 0;
            U2Trace.PDExit(NMP_API_ID(fnc), rc, time);
        }

        internal static void pdApiExit1(uint fnc, int rc, uint t1, int s1, object d1)
        {
            ulong time = 0;
            U2Trace.PDExit1(NMP_API_ID(fnc), rc, time, t1, s1, d1);
        }

        internal static void pdApiExit2(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2)
        {
            ulong time = 0;
            U2Trace.PDExit2(NMP_API_ID(fnc), rc, time, t1, s1, d1, t2, s2, d2);
        }
        internal static void pdApiExit3(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3)
        {
            ulong time = 0;
            U2Trace.PDExit3(NMP_API_ID(fnc), rc, time, t1, s1, d1, t2, s2, d2, t3, s3, d3);
        }

        //
        // DATA
        //
        internal static void pdApiData1(uint fnc, uint probe, uint t1, int s1, object d1)
        {
            // The data helpers add a probe number, passed through unchanged next to the packed ID,
            // so one function can emit several distinct data points.
            U2Trace.PDData1(NMP_API_ID(fnc), probe, t1, s1, d1);
        }

        internal static void pdApiData2(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2)
        {
            U2Trace.PDData2(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2);
        }
        internal static void pdApiData3(uint fnc, uint probe, uint t1,
          int s1,
          object d1,
          uint t2,
          int s2,
          object d2,
          uint t3,
          int s3,
          object d3)
        {
            U2Trace.PDData3(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3);
        }
        internal static void pdApiData4(uint fnc, uint probe, uint t1,
          int s1,
          object d1,
          uint t2,
          int s2,
          object d2,
          uint t3,
          int s3,
          object d3,
          uint t4,
          int s4,
          object d4)
        {
            U2Trace.PDData4(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
        }

        //
        // INIT, ENTRY, EXIT
        //
        internal static void pdFncEntry(uint fnc)
        {
            // Passes fnc unpacked, like pdApiEntry; InitDBCWrapper uses this form with its raw PDL
            // value.
            U2Trace.PDEntry(fnc);
        }

        internal static void pdFncEntry1(uint fnc, uint t1, int s1, object oData1)
        {
            // The Fnc entry helpers pack with NMP_FNC_ID, the internal category. The finalizer's
            // entry trace uses this one-value form with the _dbc value.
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
            // Sends fnc unpacked with rc 0, matching pdFncEntry, so the entry and exit of
            // InitDBCWrapper carry the same raw ID.
            ulong time = 0;
            U2Trace.PDExit(fnc, 0, time);
        }

        internal static void pdFncExitRC(uint fnc, int rc)
        {
            ulong time = 0;
            U2Trace.PDExit(NMP_FNC_ID(fnc), rc, time);
        }

        internal static void pdFncExit1(uint fnc, int rc, uint t1, int s1, object d1)
        {
            ulong time = 0;
            U2Trace.PDExit1(NMP_FNC_ID(fnc), rc, time, t1, s1, d1);
        }

        internal static void pdFncExit2(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2)
        {
            ulong time = 0;
            U2Trace.PDExit2(NMP_FNC_ID(fnc), rc, time, t1, s1, d1, t2, s2, d2);
        }

        //
        // DATA
        //
        internal static void pdFncData(uint fnc, uint probe)
        {
            // Records a bare probe hit by sending the fixed text PROBE ONLY, tagged with
            // PD_TYPE_STRING, in place of caller data.
            U2Trace.PDData1(NMP_FNC_ID(fnc), probe, PD_TYPE_STRING, 0, "PROBE ONLY");
        }

        internal static void pdFncData1(uint fnc, uint probe, uint t1, int s1, object d1)
        {
            U2Trace.PDData1(NMP_FNC_ID(fnc), probe, t1, s1, d1);
        }

        internal static void pdFncData2(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2)
        {
            U2Trace.PDData2(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2);
        }

        internal static void pdFncData3(uint fnc, uint probe, uint t1,
          int s1,
          object d1,
          uint t2,
          int s2,
          object d2,
          uint t3,
          int s3,
          object d3)
        {
            U2Trace.PDData3(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3);
        }

        internal static void pdFncData4(uint fnc, uint probe, uint t1,
          int s1,
          object d1,
          uint t2,
          int s2,
          object d2,
          uint t3,
          int s3,
          object d3,
          uint t4,
          int s4,
          object d4)
        {
            U2Trace.PDData4(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
        }

        internal static void pdFncData5(uint fnc, uint probe, uint t1,
            int s1,
            object d1,
            uint t2,
            int s2,
            object d2,
            uint t3,
            int s3,
            object d3,
            uint t4,
            int s4,
            object d4,
            uint t5,
            int s5,
            object d5)
        {
            U2Trace.PDData5(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5);
        }

        internal static void pdFncStackTrace(uint fnc, uint probe)
        {
            // Packs fnc with NMP_API_ID, so its ID carries category 3 like the Api helpers, even
            // though it sits among the Fnc helpers.
            U2Trace.PDStackTrace(NMP_API_ID(fnc), probe);
        }

        /// <summary>
        /// Has an empty body, so every call, including the finalizer's markers 1 and 5, is a no-op.
        /// </summary>
        internal static void pdTraceCodePath(uint nbit)
        {
        }
    }

    /// <summary>
    /// Groups the names, lower-cased names and default values of connection-string settings;
    /// nothing in this class parses a string.
    /// </summary>
    internal sealed class U2ConnectionString
    {
        /// <summary>
        /// Keyword spellings as written. Several settings have aliases listed side by side, such as
        /// UserID, uid and User ID, or ConnectTimeout, Connect_Timeout and Connect Timeout.
        /// </summary>
        internal class KEYWORDS
        {
            internal const string Database = "Database";

            internal const string UserID = "UserID";

            internal const string uid = "uid";

            internal const string User_ID = "User ID";

            internal const string Password = "Password";

            internal const string pwd = "pwd";

            internal const string Server = "Server";

            internal const string Pooling = "Pooling";

            internal const string MinPoolSize = "Min Pool Size";

            internal const string MaxPoolSize = "Max Pool Size";

            internal const string ConnectionReset = "Connection Reset";

            internal const string ConnectionLifetime = "Connection Lifetime";

            internal const string Enlist = "Enlist";

            internal const string Persist_Security_Info = "Persist Security Info";

            internal const string PersistSecurityInfo = "PersistSecurityInfo";

            internal const string ConnStrPwdEncrypt = "ConnStrPwdEncrypt";

            internal const string ConnectTimeout = "ConnectTimeout";

            internal const string Connect_Timeout = "Connect_Timeout";

            internal const string ConnectionTimeout = "Connect Timeout";

            internal const string QueryTimeout = "QueryTimeout";

            internal const string Query_Timeout = "Query Timeout";

            internal const string IsolationLevel = "IsolationLevel";

            internal const string Isolation_Level = "Isolation Level";

            internal const string DBName = "DBName";

            internal const string ServerType = "ServerType";

            internal const string NamedParameters = "NamedParameters";

            internal const string CodePage = "CodePage";

            internal const string WalletID = "WalletID";

            internal const string WalletPwd = "WalletPwd";

            internal const string FirstNormalForm = "FirstNormalForm";

            internal const string AccessMode = "AccessMode";

            internal const string RpcServiceType = "RpcServiceType";

            /// <summary>
            /// These two are spelled in capitals, unlike the rest; LowerCaseKEYWORDS folds them to
            /// the same lower-case form as the others.
            /// </summary>
            internal const string MaxFetchCols = "MAXFETCHCOLS";

            internal const string MaxFetchBuff = "MAXFETCHBUFF";

            internal const string UseSameSocketOnClose = "UseSameSocketOnClose";

            internal const string UseMDM = "UseMDM";

            internal const string ClientCertificatePath = "ClientCertificatePath";

            internal const string SslIgnoreCertificateNameMismatch = "SslIgnoreCertificateNameMismatch";

            internal const string SslCheckCertificateRevocation = "SslCheckCertificateRevocation";

            internal const string SslIgnoreIncompleteCertificateChain = "SslIgnoreIncompleteCertificateChain";

            internal const string SSLConnection = "SSLConnection";

            internal const string SleepAfterClose = "SleepAfterClose";

            internal const string ExpandMultiValueRows = "ExpandMultiValueRows";

            internal const string CacheMetaDataOnConnection = "CacheMetaDataOnConnection";

            internal const string AppendParameterMarker = "AppendParameterMarker";

            internal const string UOReserved2 = "UOReserved2";

            internal const string ThrowMismatchDataTypeException = "ThrowMismatchDataTypeException";

            internal const string UseIPv6 = "UseIPv6";

            internal const string NativeFetch = "NativeFetch";

            internal const string NativeConcurrency = "NativeConcurrency";

            internal const string UseFastGetRecordID = "UseFastGetRecordID";

            internal const string UseATSelect = "UseATSelect";

            internal const string IsTerminalServer = "IsTerminalServer";

            internal const string SessionIDAsIPAddress = "SessionIDAsIPAddress";

            internal const string SslProtocols = "SslProtocols";

            internal const string ExecuteSQLTAB = "ExecuteSQLTAB";

            internal const string AllowNonExistentID = "AllowNonExistentID";

            internal const string NLSMapName = "NLSMapName";

            internal const string NLSLocaleName = "NLSLocaleName";
            internal const string ConvertDateFormat = "ConvertDateFormat";

            internal const int Count = 73;
        }

        /// <summary>
        /// Lower-cased copies of the KEYWORDS entries; for example, "Min Pool Size" becomes "min
        /// pool size". Spaces and underscores are kept, so "connect_timeout" and "connect timeout"
        /// remain distinct strings.
        /// </summary>
        internal class LowerCaseKEYWORDS
        {
            /// <summary>
            /// A fixed en-US culture with user overrides turned off, so lowering does not follow
            /// the machine's current culture. Static initializers run in textual order, so this
            /// field must stay above the others. If it were moved below them, it would still be
            /// null when they call ToLower, and type initialization would fail.
            /// </summary>
            internal static System.Globalization.CultureInfo Culture_enUS = new System.Globalization.CultureInfo("en-US", false);
            internal static string Database = U2ConnectionString.KEYWORDS.Database.ToLower(Culture_enUS);
            internal static string UserID = U2ConnectionString.KEYWORDS.UserID.ToLower(Culture_enUS);
            internal static string uid = U2ConnectionString.KEYWORDS.uid.ToLower(Culture_enUS);
            internal static string User_ID = U2ConnectionString.KEYWORDS.User_ID.ToLower(Culture_enUS);
            internal static string Password = U2ConnectionString.KEYWORDS.Password.ToLower(Culture_enUS);
            internal static string pwd = U2ConnectionString.KEYWORDS.pwd.ToLower(Culture_enUS);
            internal static string Server = U2ConnectionString.KEYWORDS.Server.ToLower(Culture_enUS);
            internal static string Pooling = U2ConnectionString.KEYWORDS.Pooling.ToLower(Culture_enUS);
            internal static string MinPoolSize = U2ConnectionString.KEYWORDS.MinPoolSize.ToLower(Culture_enUS);
            internal static string MaxPoolSize = U2ConnectionString.KEYWORDS.MaxPoolSize.ToLower(Culture_enUS);
            internal static string ConnectionReset = U2ConnectionString.KEYWORDS.ConnectionReset.ToLower(Culture_enUS);
            internal static string ConnectionLifetime = U2ConnectionString.KEYWORDS.ConnectionLifetime.ToLower(Culture_enUS);
            internal static string Enlist = U2ConnectionString.KEYWORDS.Enlist.ToLower(Culture_enUS);
            internal static string Persist_Security_Info = U2ConnectionString.KEYWORDS.Persist_Security_Info.ToLower(Culture_enUS);
            internal static string PersistSecurityInfo = U2ConnectionString.KEYWORDS.PersistSecurityInfo.ToLower(Culture_enUS);
            internal static string ConnStrPwdEncrypt = U2ConnectionString.KEYWORDS.ConnStrPwdEncrypt.ToLower(Culture_enUS);
            internal static string ConnectTimeout = U2ConnectionString.KEYWORDS.ConnectTimeout.ToLower(Culture_enUS);
            internal static string Connect_Timeout = U2ConnectionString.KEYWORDS.Connect_Timeout.ToLower(Culture_enUS);
            internal static string ConnectionTimeout = U2ConnectionString.KEYWORDS.ConnectionTimeout.ToLower(Culture_enUS);
            internal static string QueryTimeout = U2ConnectionString.KEYWORDS.QueryTimeout.ToLower(Culture_enUS);
            internal static string Query_Timeout = U2ConnectionString.KEYWORDS.Query_Timeout.ToLower(Culture_enUS);
            internal static string IsolationLevel = U2ConnectionString.KEYWORDS.IsolationLevel.ToLower(Culture_enUS);
            internal static string Isolation_Level = U2ConnectionString.KEYWORDS.Isolation_Level.ToLower(Culture_enUS);
            internal static string DBName = U2ConnectionString.KEYWORDS.DBName.ToLower(Culture_enUS);
            internal static string ServerType = U2ConnectionString.KEYWORDS.ServerType.ToLower(Culture_enUS);
            internal static string NamedParameters = U2ConnectionString.KEYWORDS.NamedParameters.ToLower(Culture_enUS);
            internal static string CodePage = U2ConnectionString.KEYWORDS.CodePage.ToLower(Culture_enUS);
            internal static string WalletID = U2ConnectionString.KEYWORDS.WalletID.ToLower(Culture_enUS);
            internal static string WalletPwd = U2ConnectionString.KEYWORDS.WalletPwd.ToLower(Culture_enUS);
            internal static string FirstNormalForm = U2ConnectionString.KEYWORDS.FirstNormalForm.ToLower(Culture_enUS);
            internal static string AccessMode = U2ConnectionString.KEYWORDS.AccessMode.ToLower(Culture_enUS);
            internal static string RpcServiceType = U2ConnectionString.KEYWORDS.RpcServiceType.ToLower(Culture_enUS);
            internal static string MaxFetchCols = U2ConnectionString.KEYWORDS.MaxFetchCols.ToLower(Culture_enUS);
            internal static string MaxFetchBuff = U2ConnectionString.KEYWORDS.MaxFetchBuff.ToLower(Culture_enUS);
            internal static string UseSameSocketOnClose = U2ConnectionString.KEYWORDS.UseSameSocketOnClose.ToLower(Culture_enUS);
            internal static string UseMDM = U2ConnectionString.KEYWORDS.UseMDM.ToLower(Culture_enUS);
            internal static string ClientCertificatePath = U2ConnectionString.KEYWORDS.ClientCertificatePath.ToLower(Culture_enUS);
            internal static string SslIgnoreCertificateNameMismatch = U2ConnectionString.KEYWORDS.SslIgnoreCertificateNameMismatch.ToLower(Culture_enUS);
            internal static string SslCheckCertificateRevocation = U2ConnectionString.KEYWORDS.SslCheckCertificateRevocation.ToLower(Culture_enUS);
            internal static string SslIgnoreIncompleteCertificateChain = U2ConnectionString.KEYWORDS.SslIgnoreIncompleteCertificateChain.ToLower(Culture_enUS);
            internal static string SSLConnection = U2ConnectionString.KEYWORDS.SSLConnection.ToLower(Culture_enUS);
            internal static string SleepAfterClose = U2ConnectionString.KEYWORDS.SleepAfterClose.ToLower(Culture_enUS);
            internal static string ExpandMultiValueRows = U2ConnectionString.KEYWORDS.ExpandMultiValueRows.ToLower(Culture_enUS);
            internal static string CacheMetaDataOnConnection = U2ConnectionString.KEYWORDS.CacheMetaDataOnConnection.ToLower(Culture_enUS);
            internal static string AppendParameterMarker = U2ConnectionString.KEYWORDS.AppendParameterMarker.ToLower(Culture_enUS);
            internal static string UOReserved2 = U2ConnectionString.KEYWORDS.UOReserved2.ToLower(Culture_enUS);
            internal static string ThrowMismatchDataTypeException = U2ConnectionString.KEYWORDS.ThrowMismatchDataTypeException.ToLower(Culture_enUS);
            internal static string UseIPv6 = U2ConnectionString.KEYWORDS.UseIPv6.ToLower(Culture_enUS);
            internal static string NativeFetch = U2ConnectionString.KEYWORDS.NativeFetch.ToLower(Culture_enUS);
            internal static string NativeConcurrency = U2ConnectionString.KEYWORDS.NativeConcurrency.ToLower(Culture_enUS);
            internal static string UseFastGetRecordID = U2ConnectionString.KEYWORDS.UseFastGetRecordID.ToLower(Culture_enUS);
            internal static string UseATSelect = U2ConnectionString.KEYWORDS.UseATSelect.ToLower(Culture_enUS);
            internal static string IsTerminalServer = U2ConnectionString.KEYWORDS.IsTerminalServer.ToLower(Culture_enUS);
            internal static string SessionIDAsIPAddress = U2ConnectionString.KEYWORDS.SessionIDAsIPAddress.ToLower(Culture_enUS);
            internal static string SslProtocols = U2ConnectionString.KEYWORDS.SslProtocols.ToLower(Culture_enUS);
            internal static string ExecuteSQLTAB = U2ConnectionString.KEYWORDS.ExecuteSQLTAB.ToLower(Culture_enUS);
            internal static string AllowNonExistentID = U2ConnectionString.KEYWORDS.AllowNonExistentID.ToLower(Culture_enUS);
            internal static string NLSMapName = U2ConnectionString.KEYWORDS.NLSMapName.ToLower(Culture_enUS);
            internal static string NLSLocaleName = U2ConnectionString.KEYWORDS.NLSLocaleName.ToLower(Culture_enUS);
            internal static string ConvertDateFormat = U2ConnectionString.KEYWORDS.ConvertDateFormat.ToLower(Culture_enUS);
        }


        /// <summary>
        /// Default values for the settings, stored as plain constants with no range checks here.
        /// For example, MinPoolSize 1 and MaxPoolSize 10 limit a pool only where pool code reads
        /// them.
        /// </summary>
        internal class DEFAULT
        {
            internal const string Database = "";
            internal const string User_ID = "";
            internal const string Password = "";
            internal const string Server = "";
            internal const int MinPoolSize = 1;
            internal const int MaxPoolSize = 10;
            /// <summary>
            /// ConnectionLifetime and ConnectTimeout share the value 60, but only ConnectTimeout
            /// has its unit stated.
            /// </summary>
            internal const int ConnectionLifetime = 60;
            internal const bool Pooling = false;
            internal const bool ConnectionReset = false;
            internal const bool Enlist = true;
            internal const bool PersistSecurityInfo = false;
            internal const bool ConnStrPwdEncrypt = true;
            internal const int ConnectTimeout = 60;//unit in second
            internal const int QueryTimeout = -1;
            internal const string IsolationLevel = "";
            internal const string DBName = "";
            internal const string ServerType = "";
            internal const bool NamedParameters = true;
            internal const int CodePage = 0;
            internal const string WalletID = "";
            internal const string WalletPwd = "";
            internal const bool FirstNormalForm = true;
            internal const string AccessMode = "Uci";
            internal const string RpcServiceType = "defcs";

            /// <summary>
            /// Fetch limits of 400 and 8192, kept as plain ints like the other numeric defaults.
            /// </summary>
            internal const int MaxFetchCols = 400;
            internal const int MaxFetchBuff = 8192;
            internal const bool UseSameSocketOnClose = false;
            internal const bool UseMDM = false;
            internal const string ClientCertificatePath = "";
            internal const bool SslIgnoreCertificateNameMismatch = false;
            internal const bool SslCheckCertificateRevocation = false;
            internal const bool SslIgnoreIncompleteCertificateChain = false;
            internal const bool SSLConnection = false;
            internal const int SleepAfterClose = 0;
            internal const bool ExpandMultiValueRows = false;
            internal const bool CacheMetaDataOnConnection = true;
            internal const bool AppendParameterMarker = false;
            internal const string UOReserved2 = "";
            internal const bool ThrowMismatchDataTypeException = false;
            internal const bool UseIPv6 = false;
            internal const bool UseFastGetRecordID = true;
            internal const bool UseATSelect = false;
            internal const bool IsTerminalServer = false;
            internal const bool SessionIDAsIPAddress = false;
            //---For Native connection--//
            internal const bool NativeConcurrency = true;
            /// <summary>
            /// Declared as Int32, which is the same type as the int used by the other numeric
            /// defaults.
            /// </summary>
            internal const Int32 NativeFetch = 10000;
            internal const string SslProtocols = "Tls";
            internal const bool ExecuteSQLTAB = true;
            internal const bool AllowNonExistentID = false;
            internal const string NLSMapName = "";
            internal const string NLSLocaleName = "";
            internal const bool ConvertDateFormat = false;
        }

    }
}
