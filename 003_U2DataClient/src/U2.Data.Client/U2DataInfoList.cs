/*
 * Keeps a statement handle and a raw pointer to an unmanaged data-info list, and provides a family
 * of static trace helpers for the rest of the client. Each helper turns a small function number
 * into a packed 32-bit trace ID and forwards its other arguments unchanged to the matching U2Trace
 * method. The ID comes from NMP_API_ID or NMP_FNC_ID, which both call ECF_ID_PACK with the same
 * product and component values and differ only in the category. The constructor shows the pairing
 * the helpers expect: an entry call and an exit call with the same function number around the
 * work.
 */
namespace U2.Data.Client
{
    using System;

    internal sealed class U2DataInfoList
    {
        private IntPtr m_hStmt = IntPtr.Zero;
        /// <summary>
        /// Holds a raw pointer to unmanaged memory, set only through DataInfoListPtr. Nothing in
        /// this class frees it, so that memory has to stay valid while this object uses it.
        /// </summary>
        private unsafe U2UCDataInfoList* m_pDataInfoList = null;
        private uint m_uiRowSetEXTDTAs;
        /// <summary>
        /// Category values for ECF_ID_PACK: 2 tags internal-function IDs through NMP_FNC_ID and 3
        /// tags external-API IDs through NMP_API_ID. These static fields are writable and are read
        /// on every call, so changing one changes every ID produced after that.
        /// </summary>
        internal static uint ECF_ID_CAT_INTERNAL_API = 2;
        internal static uint ECF_ID_CAT_EXTERNAL_API = 3;
        internal static uint PROD_DB2 = 3;
        internal static uint SQLT_NMP = 84;
        /// <summary>
        /// These bit offsets match the literals in ECF_ID_PACK, but that method does not read these
        /// fields, so editing them alone does not move any packed field.
        /// </summary>
        internal static uint ECF_ID_CAT_SHIFT = 0x10;
        internal static uint ECF_ID_COMP_SHIFT = 0x13;
        internal static uint ECF_ID_PROD_SHIFT = 0x1b;
        internal static uint PD_TYPE_BOOL = 0x21;
        internal static uint PD_TYPE_STRING = 0x21;
        internal static uint PD_TYPE_SINT = 0x21;
        internal static uint PD_TYPE_UINT = 0x21;
        internal static uint PD_TYPE_PTR = 0x21;
        internal static uint PD_TYPE_HEXDUMP = 0x21;
        internal static uint PD_TYPE_DECIMAL = 0x21;
        internal static uint PD_TYPE_NMP_CONNECTIONSTRING = 0x21;

        internal unsafe U2DataInfoList(IntPtr hStmt, U2UCDataInfoList* pDataInfoList)
        {
            // Entry and exit use the same function number, so both trace records carry the same
            // ID, 0x1AA20446.
            pdFncEntry(0x446);
            this.m_hStmt = hStmt;
            // The value goes through the setter, which only stores the pointer; the list it points
            // to is not copied.
            this.DataInfoListPtr = pDataInfoList;
            pdFncExit(0x446);
        }

        internal unsafe void Add(int iCol, byte uiMode, int iTotalSourceBytes, out byte* pPrgRef)
        {
            // C# requires an out parameter to be assigned before the method returns, so callers
            // always get null here.
            pPrgRef = null;
        }

        internal void AddNullValue(int iCol)
        {
        }

        /// <summary>
        /// Packs four fields by shifting and OR-ing: func in the low bits, cat from bit 16, comp
        /// from bit 19 and prod from bit 27. No input is masked, so a func of 0x10000 or more, a
        /// cat above 7 or a comp above 255 runs into the next field, and bits shifted past bit 31
        /// are dropped. Example: prod 3, comp 84, cat 2, func 0x446 gives 0x18000000 | 0x2A00000 |
        /// 0x20000 | 0x446 = 0x1AA20446.
        /// </summary>
        internal static uint ECF_ID_PACK(uint prod, uint comp, uint cat, uint func)
        {
            return (((func | (cat << 0x10)) | (comp << 0x13)) | (prod << 0x1b));
        }

        /// <summary>
        /// The pdApiData helpers pass the probe value and each type, size and data triple through
        /// unchanged. Their only difference from the pdFncData versions is the external-API
        /// category in the ID.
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
        /// A local zero timestamp is passed by value, so nothing U2Trace does with it comes back
        /// here. Exit helpers that take no rc report a return code of 0.
        /// </summary>
        internal static void pdApiExit(uint fnc)
        {
            ulong pTimestamp = 0L;
            U2Trace.PDExit(NMP_API_ID(fnc), 0, pTimestamp);
        }

        internal static void pdApiExit1(uint fnc, int rc, uint t1, int s1, object d1)
        {
            ulong pTimestamp = 0L;
            U2Trace.PDExit1(NMP_API_ID(fnc), rc, pTimestamp, t1, s1, d1);
        }

        internal static void pdApiExit2(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2)
        {
            ulong pTimestamp = 0L;
            U2Trace.PDExit2(NMP_API_ID(fnc), rc, pTimestamp, t1, s1, d1, t2, s2, d2);
        }

        internal static void pdApiExit3(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3)
        {
            ulong pTimestamp = 0L;
            U2Trace.PDExit3(NMP_API_ID(fnc), rc, pTimestamp, t1, s1, d1, t2, s2, d2, t3, s3, d3);
        }

        /// <summary>
        /// Works like pdApiExit but reports the caller's return code instead of 0.
        /// </summary>
        internal static void pdApiExitRC(uint fnc, int rc)
        {
            ulong pTimestamp = 0L;
            U2Trace.PDExit(NMP_API_ID(fnc), rc, pTimestamp);
        }

        internal static void pdFncData(uint fnc, uint probe)
        {
            // Logs a marker record that carries no caller data: a fixed string, typed as
            // PD_TYPE_STRING, with size 0.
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

        /// <summary>
        /// These pdFnc helpers are the internal-function counterparts of the pdApi ones and use
        /// category 2. For example, 0x446 becomes 0x1AA20446 here but 0x1AA30446 through
        /// pdApiEntry.
        /// </summary>
        internal static void pdFncEntry(uint fnc)
        {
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
            ulong pTimestamp = 0L;
            U2Trace.PDExit(NMP_FNC_ID(fnc), 0, pTimestamp);
        }

        internal static void pdFncExit1(uint fnc, int rc, uint t1, int s1, object d1)
        {
            ulong pTimestamp = 0L;
            U2Trace.PDExit1(NMP_FNC_ID(fnc), rc, pTimestamp, t1, s1, d1);
        }

        internal static void pdFncExit2(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2)
        {
            ulong pTimestamp = 0L;
            U2Trace.PDExit2(NMP_FNC_ID(fnc), rc, pTimestamp, t1, s1, d1, t2, s2, d2);
        }

        internal static void pdFncExitRC(uint fnc, int rc)
        {
            ulong pTimestamp = 0L;
            U2Trace.PDExit(NMP_FNC_ID(fnc), rc, pTimestamp);
        }

        /// <summary>
        /// Unlike the other pdFnc helpers, this one builds its ID with NMP_API_ID, so the stack
        /// trace is tagged with category 3.
        /// </summary>
        internal static void pdFncStackTrace(uint fnc, uint probe)
        {
            U2Trace.PDStackTrace(NMP_API_ID(fnc), probe);
        }

        internal static void pdTraceCodePath(uint nbit)
        {
        }

        internal void Reset()
        {
        }

        /// <summary>
        /// Combines the product and component constants with category 3. Example: fnc 0x10 gives
        /// 0x18000000 | 0x2A00000 | 0x30000 | 0x10 = 0x1AA30010.
        /// </summary>
        internal static uint NMP_API_ID(uint fnc)
        {
            return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_EXTERNAL_API, fnc);
        }

        /// <summary>
        /// Uses the same packing with category 2, so its result differs from NMP_API_ID's only in
        /// bit 16. Example: fnc 0x10 gives 0x1AA20010.
        /// </summary>
        internal static uint NMP_FNC_ID(uint fnc)
        {
            return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_INTERNAL_API, fnc);
        }

        /// <summary>
        /// Write-only property: assigning it replaces the held pointer without freeing the old one.
        /// </summary>
        internal unsafe U2UCDataInfoList* DataInfoListPtr
        {
            set
            {
                this.m_pDataInfoList = value;
            }
        }

        /// <summary>
        /// Exposes m_uiRowSetEXTDTAs read-only, so callers cannot change the count through this
        /// property.
        /// </summary>
        internal uint RowSetEXTDTACount
        {
            get
            {
                return this.m_uiRowSetEXTDTAs;
            }
        }
    }
}
