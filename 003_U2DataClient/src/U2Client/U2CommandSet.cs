/*
 * Batches a data adapter's updates onto one connection: each appended command is executed while
 * the connection's chain is open, and Execute ends the chain and reports the affected record
 * count. Append and Execute both hold the connection latch and claim the connection's update-batch
 * owner slot for this set's adapter, throwing if another adapter already holds it. Between calls
 * the connection stays flagged as locked by the update batch; Execute gives back the owner slot
 * and Dispose clears the flag. On native connections Execute also writes the queued records to a
 * file in one call. The remaining members are static tracing helpers around U2Trace.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using U2.Data.Client.UO;

namespace U2.Data.Client
{
    internal sealed class U2CommandSet
    {
        /// <summary>
        /// Taken from the first command passed to Append and kept for every later call; Execute
        /// uses it without a null check, so Append must run before Execute.
        /// </summary>
        internal U2Connection m_conn;
        /// <summary>
        /// Compared by reference with the connection's m_updatebatchda to decide whether the
        /// connection is free, already claimed by this adapter, or busy with another adapter's
        /// batch.
        /// </summary>
        private U2DataAdapter m_da;
        /// <summary>
        /// Set by Execute, from CommandCount on native connections or from the connection's own
        /// count otherwise, and returned to the caller.
        /// </summary>
        private int m_recordsAffected;
        /// <summary>
        /// Incremented only after a command's ExecuteNonQuery returns, so a command that throws is
        /// not counted.
        /// </summary>
        private int m_commandCount;

        private List<string> m_UpdatedRecordIDs = new List<string>();
        /// <summary>
        /// The setter swaps in the caller's list itself rather than copying its items.
        /// </summary>
        internal List<string> UpdatedRecordIDs
        {
            get { return m_UpdatedRecordIDs; }
            set { m_UpdatedRecordIDs = value; }
        }

        private List<LocalNativeAccessInfo> m_ListNativeInfo = new List<LocalNativeAccessInfo>();
        /// <summary>
        /// Execute reads these entries only on native connections; the first entry's file name and
        /// field list are used for every record in the write, so all entries need to share them.
        /// </summary>
        internal List<LocalNativeAccessInfo> NativeInfoProperty
        {
            get { return m_ListNativeInfo; }
            set { m_ListNativeInfo = value; }
        }
        /// <summary>
        /// Holds an exception raised by EndChain in Execute; Execute stores it here instead of
        /// letting it propagate, and skips the no-data check while it is set.
        /// </summary>
        internal Exception _chainException;

        /// <summary>
        /// One record queued for the native write path: target file name, record id, record
        /// contents and the field names to write.
        /// </summary>
        internal sealed class LocalNativeAccessInfo
        {
            internal readonly string m_UniFileName;
            internal readonly string m_RecordID;
            internal readonly UniRecord m_RecordData;
            internal readonly List<string> m_Fields = new List<string>();

            internal LocalNativeAccessInfo(string pUniFileName, string pRecordID, UniRecord pRecordData, List<string> pFields)
            {
                m_UniFileName = pUniFileName;
                m_RecordID = pRecordID;
                m_RecordData = pRecordData;
                // Replaces the empty list from the initializer with the caller's list reference,
                // so later changes made to that list are seen here.
                m_Fields = pFields;
            }
        }

        // Initializes a new instance of the U2CommandSet class.
        public U2CommandSet(U2DataAdapter da)
        {
            // Each method is bracketed by an entry and an exit trace call under the same id, 1256
            // here.
            pdFncEntry(1256u);
            m_da = da;
            m_commandCount = 0;
            m_recordsAffected = 0;
            pdFncExit(1256u);
        }

        public void Dispose()
        {
            pdFncEntry(1257u);
            // Append and Execute leave _bLockedbyUpdateBatch true on exit, and this clears it; if
            // Append never ran, m_conn is null and nothing changes.
            if (m_conn != null)
                m_conn._bLockedbyUpdateBatch = false;
            pdFncExit(1257u);
        }

        // Gets the number of commands in the set.
        public Int32 CommandCount
        {
            get { return m_commandCount; }
        }

        // Clears all commands and resets CommandCount to zero.
        public void Clear()
        {
            pdFncEntry(1258u);

            m_commandCount = 0;
            pdFncExit(1258u);
        }


        //
        // Adds the specified command to the command set.
        //
        // Parameters:
        //   command:
        //     The command that is being added to the command set.
        //
        // Returns:
        //     The number of commands in the command set after the addition.
        // Exceptions:
        //   System.InvalidOperationException:
        //     The U2CommandSet does not support the current connection or the associated DataAdapter .
        public Int32 Append(U2Command command)
        {
            pdFncEntry(1259u);
            // The connection is bound once, from the first appended command; if that connection
            // already has a chain started, batching is refused.
            if (m_conn == null)
            {
                m_conn = command.Connection;
                if (m_conn._bChainStarted)
                    throw ADP.UpdateNotSupportedWhenChainingOn();
            }

            // The latch is taken before the try, so a failure to acquire it skips the finally and
            // releases nothing.
            m_conn.GetLatch("U2CommandSet.Append");
            try
            {
                // Owner-slot check: null means free, so this adapter claims it; the same adapter
                // passes; a different adapter means another update batch holds the connection.
                if (m_conn.m_updatebatchda != null)
                {
                    if (m_conn.m_updatebatchda != m_da)
                        throw ADP.ConnectionBusyWithUpdateBatch("Update");
                }
                else
                    m_conn.m_updatebatchda = m_da;

                // Lowered only for the span of this call; the finally raises it again even when
                // the command throws, so between calls the connection stays flagged as locked by
                // the batch.
                m_conn._bLockedbyUpdateBatch = false;

                // Only the first Append opens the chain; later calls find Chaining true and run
                // inside the same chain.
                if (!m_conn.Chaining)
                    m_conn.BeginChain();
                command.ExecuteNonQuery();
                // Example: three successful Appends return 1, 2, then 3.
                m_commandCount++;
            }
            finally
            {
                m_conn._bLockedbyUpdateBatch = true;
                m_conn.ReleaseLatch("U2CommandSet.Append");
            }
            pdFncExit1(1259u, 0, PD_TYPE_SINT, 0, m_commandCount);
            return m_commandCount;
        }

        // Executes all commands in the command set.
        public int Execute()
        {
            pdFncEntry(1260u);
            bool bNoDataFound = false;   // To keep the no data found status in optiplex activateChainON mode.

            m_conn.GetLatch("U2CommandSet.Execute");
            try
            {
                // Same owner-slot check as in Append; a different owning adapter makes Execute
                // throw before EndChain is reached.
                if (m_conn.m_updatebatchda != null)
                {
                    if (m_conn.m_updatebatchda != m_da)
                        throw ADP.ConnectionBusyWithUpdateBatch("Update");
                }
                else
                    m_conn.m_updatebatchda = m_da;

                m_conn._bLockedbyUpdateBatch = false;

                try
                {
                    // Any EndChain failure is caught and stored in _chainException, so the native
                    // write and records-affected steps below still run.
                    m_conn.EndChain();
                }
                catch (Exception ex)
                {
                    pdTraceCodePath(10u);
                    _chainException = ex;
                }

                /* Get the error status of optiplex bloack, if error code = 100 (no data found), then bNoDataFound
                 * will be set to true.
                 */
                if (_chainException == null && m_conn.m_errors != null && m_conn.m_errors.Count > 0 && m_conn.m_errors[0].NativeError == 100) {
                    // The no-data result is only remembered here; its exception is thrown after
                    // the finally, so the latch and owner slot are released first.
                    bNoDataFound = true;
                    pdTraceCodePath(15u);
                }

                if (m_conn._dbcWrapper._bIsNativeConnection)
                {
                    // Native path: the first queued entry supplies the file name and field list,
                    // every entry's record is added to one UniDataSet keyed by record id, and all
                    // are written with a single WriteRecords call before the file is closed.
                    string uniFileName = m_ListNativeInfo.FirstOrDefault().m_UniFileName;
                    string[] arrayAttributes = m_ListNativeInfo.FirstOrDefault().m_Fields.ToArray();
                    UniSession session = m_conn._dbcWrapper._mUOConnectionWrapper;
                    UniFile uniFileObj = session.CreateUniFile(uniFileName);
                    UniDataSet uniDataSetObj = new UniDataSet(session);
                    foreach (LocalNativeAccessInfo info in m_ListNativeInfo)
                    {
                        uniDataSetObj.Add(info.m_RecordID, info.m_RecordData);
                    }
                    uniFileObj.WriteRecords(arrayAttributes, uniDataSetObj);
                    uniFileObj.Close();

                    // The count here is the number of appended commands, not a count reported by
                    // the write; for example 4 appends give 4.
                    m_recordsAffected = CommandCount;
                }
                else
                {
                    // Non-native path returns the connection's _iRecordsAffected value as read
                    // after EndChain.
                    m_recordsAffected = m_conn._iRecordsAffected;
                }
            }
            finally
            {
                // The owner slot is cleared only if this adapter holds it, so a throw from the
                // busy check above leaves the other adapter's claim intact.
                if (m_conn.m_updatebatchda == m_da)
                    m_conn.m_updatebatchda = null;
                // Raised again just as in Append; Dispose is what clears it.
                m_conn._bLockedbyUpdateBatch = true;
                m_conn.ReleaseLatch("U2CommandSet.Execute");
            }
            pdFncExit1(1260u, 0, PD_TYPE_SINT, 0, m_recordsAffected);

            // Thrown after cleanup and after the exit trace, so a no-data result reaches the
            // caller as a concurrency exception with the latch already released.
            if (bNoDataFound == true)
                throw new DBConcurrencyException();     // Generate the no data found exception.

            return m_recordsAffected;
        }

        /// <summary>
        /// Packs four fields into one id with OR: func in bits 0-15, cat from bit 16, comp from bit
        /// 19, prod from bit 27. Example prod 1, comp 2, cat 3, func 5: 0x08000000 | 0x00100000 |
        /// 0x00030000 | 5 = 0x08130005. A value wider than its slot (cat above 7, comp above 255,
        /// func above 65535) spills into the next field.
        /// </summary>
        internal static uint ECF_ID_PACK(uint prod, uint comp, uint cat, uint func)
        {
            return func | cat << 16 | comp << 19 | prod << 27;
        }

        /// <summary>
        /// NMP_API_ID and NMP_FNC_ID both return their argument unchanged, so the API and function
        /// variants of the helpers below send the same id to U2Trace.
        /// </summary>
        internal static uint NMP_API_ID(uint fnc)
        {
            return fnc;
        }

        internal static uint NMP_FNC_ID(uint fnc)
        {
            return fnc;
        }

        /// <summary>
        /// In the entry helpers the number suffix is how many (type, size, data) triples are
        /// forwarded with the id.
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

        /// <summary>
        /// Every exit helper passes 0 as the extra value; pdApiExit and pdFncExit also pass 0 as
        /// the return code, while the RC and numbered variants pass the caller's rc.
        /// </summary>
        internal static void pdApiExit(uint fnc)
        {
            ulong extra = 0ul;
            U2Trace.PDExit(NMP_API_ID(fnc), 0, extra);
        }

        internal static void pdApiExitRC(uint fnc, int rc)
        {
            ulong extra = 0ul;
            U2Trace.PDExit(NMP_API_ID(fnc), rc, extra);
        }

        internal static void pdApiExit1(uint fnc, int rc, uint t1, int s1, object d1)
        {
            ulong extra = 0ul;
            U2Trace.PDExit1(NMP_API_ID(fnc), rc, extra, t1, s1, d1);
        }

        internal static void pdApiExit2(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2)
        {
            ulong extra = 0ul;
            U2Trace.PDExit2(NMP_API_ID(fnc), rc, extra, t1, s1, d1, t2, s2, d2);
        }

        internal static void pdApiExit3(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3)
        {
            ulong extra = 0ul;
            U2Trace.PDExit3(NMP_API_ID(fnc), rc, extra, t1, s1, d1, t2, s2, d2, t3, s3, d3);
        }

        /// <summary>
        /// Data helpers forward a probe value alongside the id and the triples.
        /// </summary>
        internal static void pdApiData1(uint fnc, uint probe, uint t1, int s1, object d1)
        {
            U2Trace.PDData1(NMP_API_ID(fnc), probe, t1, s1, d1);
        }

        internal static void pdApiData2(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2)
        {
            U2Trace.PDData2(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2);
        }

        internal static void pdApiData3(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3)
        {
            U2Trace.PDData3(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3);
        }

        internal static void pdApiData4(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4)
        {
            U2Trace.PDData4(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
        }

        internal static void pdFncEntry(uint fnc)
        {
            U2Trace.PDEntry(fnc);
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
            ulong extra = 0ul;
            U2Trace.PDExit(NMP_FNC_ID(fnc), 0, extra);
            U2Trace.PDExit(fnc, 0, extra);
        }

        internal static void pdFncExitRC(uint fnc, int rc)
        {
            ulong extra = 0ul;
            U2Trace.PDExit(NMP_FNC_ID(fnc), rc, extra);
        }

        internal static void pdFncExit1(uint fnc, int rc, uint t1, int s1, object d1)
        {
            ulong extra = 0ul;
            U2Trace.PDExit1(NMP_FNC_ID(fnc), rc, extra, t1, s1, d1);
        }

        internal static void pdFncExit2(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2)
        {
            ulong extra = 0ul;
            U2Trace.PDExit2(NMP_FNC_ID(fnc), rc, extra, t1, s1, d1, t2, s2, d2);
        }

        internal static void pdFncData(uint fnc, uint probe)
        {
            // Sends the fixed string "PROBE ONLY" as the single payload, typed with
            // PD_TYPE_STRING.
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

        internal static void pdFncData3(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3)
        {
            U2Trace.PDData3(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3);
        }

        internal static void pdFncData4(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4)
        {
            U2Trace.PDData4(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
        }

        internal static void pdFncData5(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4, uint t5, int s5, object d5)
        {
            U2Trace.PDData5(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5);
        }

        internal static void pdFncStackTrace(uint fnc, uint probe)
        {
            // The id goes through NMP_API_ID, which leaves it unchanged.
            U2Trace.PDStackTrace(NMP_API_ID(fnc), probe);
        }

        internal static void pdTraceCodePath(uint nbit)
        {
        }

        internal static uint ECF_ID_CAT_INTERNAL_API = 2u;
        internal static uint ECF_ID_CAT_EXTERNAL_API = 3u;
        internal static uint PROD_DB2 = 3u;
        internal static uint SQLT_NMP = 84u;
        /// <summary>
        /// These shift constants equal the shift amounts written directly in ECF_ID_PACK.
        /// </summary>
        internal static uint ECF_ID_CAT_SHIFT = 16u;
        internal static uint ECF_ID_COMP_SHIFT = 19u;
        internal static uint ECF_ID_PROD_SHIFT = 27u;
        internal static uint PD_TYPE_BOOL = 33u;
        internal static uint PD_TYPE_STRING = 33u;
        internal static uint PD_TYPE_SINT = 33u;
        internal static uint PD_TYPE_UINT = 33u;
        internal static uint PD_TYPE_PTR = 33u;
        internal static uint PD_TYPE_HEXDUMP = 33u;
        internal static uint PD_TYPE_DECIMAL = 33u;
        internal static uint PD_TYPE_NMP_CONNECTIONSTRING = 33u;

    } //class U2CommandSet

} //namespace U2.Data.Client
