/*
 * Builds numeric trace ids for this class and forwards entry, exit, data and stack-trace events to
 * U2Trace. ECF_ID_PACK combines a product, a component, a category and a function number into one
 * uint. NMP_API_ID and NMP_FNC_ID fix the product and component and differ only in category, so
 * public members and internal members get separate ids for the same function number. The pd*
 * helpers turn the caller's function number into an id and pass their remaining typed arguments
 * through unchanged, so callers in this class pass just a small number such as 954.
 */
using System.Diagnostics.Tracing;
using System;
using System.Data.Common;
using System.Runtime;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using System.Transactions;
using static System.Console;

#pragma warning disable 1591

namespace U2.Data.Client {
    public sealed partial class U2UpdatableRecord {
        #region code common to all CS client code
        /// <summary>
        /// Category values placed at bit 16 by ECF_ID_PACK: 2 is used by NMP_FNC_ID for internal
        /// members, and 3 is used by NMP_API_ID for public members.
        /// </summary>
        internal static uint  ECF_ID_CAT_INTERNAL_API=2;
        internal static uint  ECF_ID_CAT_EXTERNAL_API=3;
        /// <summary>
        /// Product and component values used for every id built here; the product lands at bit 27
        /// and the component at bit 19.
        /// </summary>
        internal static uint  PROD_DB2=3;
        internal static uint  SQLT_NMP=84;
        /// <summary>
        /// Shift amounts of the id layout. ECF_ID_PACK writes the same numbers as literals instead
        /// of reading these fields, so changing these fields alone does not change any packed id.
        /// </summary>
        internal static uint  ECF_ID_CAT_SHIFT=16;
        internal static uint  ECF_ID_COMP_SHIFT=19;
        internal static uint  ECF_ID_PROD_SHIFT=27;

        /// <summary>
        /// Type tags handed to U2Trace with each traced value, together with a size (0 at every
        /// call shown) and the value itself; all eight hold 33.
        /// </summary>
        internal static uint
            PD_TYPE_BOOL=33,
            PD_TYPE_STRING=33,
            PD_TYPE_SINT=33,
            PD_TYPE_UINT=33,
            PD_TYPE_PTR=33,
            PD_TYPE_HEXDUMP=33,
            PD_TYPE_DECIMAL=33,
            PD_TYPE_NMP_CONNECTIONSTRING=33;

        

        /// <summary>
        /// ORs the parts into bit ranges: func in bits 0–15, cat from bit 16, comp from bit 19 and
        /// prod from bit 27. Nothing is masked, so a part wider than its range overlaps the next
        /// one. Example for NMP_API_ID(954): 0x18000000 | 0x02A00000 | 0x30000 | 0x3BA =
        /// 0x1AA303BA.
        /// </summary>
        internal static uint ECF_ID_PACK(uint prod, uint comp, uint cat, uint func) {
            return (func | 
                (cat <<  16) |
                (comp <<  19)|
                (prod <<  27)
                );
        }



        /// <summary>
        /// Id for public members (category 3); Dispose's 954 becomes 0x1AA303BA.
        /// </summary>
        internal static uint NMP_API_ID(uint fnc) {
            return (ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_EXTERNAL_API, fnc));
        }

        /// <summary>
        /// Id for internal members (category 2); the constructor's 953 becomes 0x1AA203B9.
        /// </summary>
        internal static uint NMP_FNC_ID(uint fnc) {
            return (ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_INTERNAL_API, fnc));
        }



        /// <summary>
        /// The entry helpers forward one to seven (type tag, size, value) triples to the matching
        /// PDEntryN; there is no six-triple overload.
        /// </summary>
        internal static void pdApiEntry(uint fnc) {U2Trace.PDEntry(NMP_API_ID(fnc));}
        internal static void pdApiEntry1(uint fnc, uint t1, int s1, object d1) {U2Trace.PDEntry1(NMP_API_ID(fnc),t1, s1, d1);}
        internal static void pdApiEntry2(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2) {U2Trace.PDEntry2(NMP_API_ID(fnc),t1, s1, d1, t2, s2, d2);}
        internal static void pdApiEntry3(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3) {U2Trace.PDEntry3(NMP_API_ID(fnc),t1, s1, d1, t2, s2, d2, t3, s3, d3);}
        internal static void pdApiEntry4(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4) {U2Trace.PDEntry4(NMP_API_ID(fnc),t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);}
        internal static void pdApiEntry5(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4, uint t5, int s5, object d5) {U2Trace.PDEntry5(NMP_API_ID(fnc),t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5);}
        internal static void pdApiEntry7(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4, uint t5, int s5, object d5, uint t6, int s6, object d6, uint t7, int s7, object d7) {U2Trace.PDEntry7(NMP_API_ID(fnc),t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5, t6, s6, d6, t7, s7, d7);}
        /// <summary>
        /// The exit helpers pass the return code (0 for pdApiExit), then a fixed 0, then any value
        /// triples to record on exit.
        /// </summary>
        internal static void pdApiExit(uint fnc) {U2Trace.PDExit(NMP_API_ID(fnc), 0, 0);}
        internal static void pdApiExitRC(uint fnc,int rc) {U2Trace.PDExit(NMP_API_ID(fnc), rc, 0);}
        internal static void pdApiExit1(uint fnc, int rc, uint t1, int s1, object d1) {U2Trace.PDExit1(NMP_API_ID(fnc), rc, 0, t1, s1, d1);}
        internal static void pdApiExit2(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2) {U2Trace.PDExit2(NMP_API_ID(fnc), rc, 0,t1, s1, d1, t2, s2, d2);}
        internal static void pdApiExit3(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3) {U2Trace.PDExit3(NMP_API_ID(fnc), rc, 0, t1, s1, d1, t2, s2, d2, t3, s3, d3);}
        /// <summary>
        /// The data helpers record values at a numbered probe point inside a member, between its
        /// entry and exit events.
        /// </summary>
        internal static void pdApiData1(uint fnc, uint probe, uint t1, int s1, object d1) {U2Trace.PDData1(NMP_API_ID(fnc), probe, t1, s1, d1);}
        internal static void pdApiData2(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2) {U2Trace.PDData2(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2);}
        internal static void pdApiData3(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3) {U2Trace.PDData3(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3);}
        internal static void pdApiData4(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4) {U2Trace.PDData4(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);}
        /// <summary>
        /// Internal-member counterparts of the helpers above; they pack their ids with NMP_FNC_ID
        /// instead.
        /// </summary>
        internal static void pdFncEntry(uint fnc) {U2Trace.PDEntry(NMP_FNC_ID(fnc));}
        internal static void pdFncEntry1(uint fnc, uint t1, int s1, object oData1) {U2Trace.PDEntry1(NMP_FNC_ID(fnc), t1, s1, oData1);}
        internal static void pdFncEntry2(uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2) {U2Trace.PDEntry2(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2);}
        internal static void pdFncEntry3(uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2, uint t3, int s3, object oData3) {U2Trace.PDEntry3(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3);}
        internal static void pdFncEntry4(uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2, uint t3, int s3, object oData3, uint t4, int s4, object oData4) {U2Trace.PDEntry4(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4);}
        internal static void pdFncEntry5(uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2, uint t3, int s3, object oData3, uint t4, int s4, object oData4, uint t5, int s5, object oData5) {U2Trace.PDEntry5(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4, t5, s5, oData5);}
        internal static void pdFncExit(uint fnc) {U2Trace.PDExit(NMP_FNC_ID(fnc), 0, 0);}
        internal static void pdFncExitRC(uint fnc,int rc) {U2Trace.PDExit(NMP_FNC_ID(fnc), rc, 0);}
        internal static void pdFncExit1(uint fnc, int rc, uint t1, int s1, object d1) {U2Trace.PDExit1(NMP_FNC_ID(fnc), rc, 0, t1, s1, d1);}
        internal static void pdFncExit2(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2) {U2Trace.PDExit2(NMP_FNC_ID(fnc), rc, 0,t1, s1, d1, t2, s2, d2);}
        /// <summary>
        /// Records only the probe number, with the fixed string "PROBE ONLY" as its single value.
        /// </summary>
        internal static void pdFncData(uint fnc,uint probe) {U2Trace.PDData1(NMP_FNC_ID(fnc), probe,PD_TYPE_STRING,0,"PROBE ONLY");}
        internal static void pdFncData1(uint fnc, uint probe, uint t1, int s1, object d1) {U2Trace.PDData1(NMP_FNC_ID(fnc), probe, t1, s1, d1);}
        internal static void pdFncData2(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2) {U2Trace.PDData2(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2);}
        internal static void pdFncData3(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3) {U2Trace.PDData3(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3);}
        internal static void pdFncData4(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4) {U2Trace.PDData4(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);}
        internal static void pdFncData5(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4, uint t5, int s5, object d5) {U2Trace.PDData5(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5);}
        internal static void pdFncStackTrace(uint fnc, uint probe) {U2Trace.PDStackTrace(NMP_API_ID(fnc),probe);}
        internal static void pdTraceCodePath(uint nbit) {}
        #endregion
    }
}
