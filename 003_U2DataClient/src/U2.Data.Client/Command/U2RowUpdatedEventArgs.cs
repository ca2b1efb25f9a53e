/*
 * Carries the outcome of one data-row update and offers a kit of static trace helpers. The
 * constructor stores the statement type and brackets its own work with an entry and exit trace
 * call. The Command and U2Errors properties re-expose base-class data as U2-specific types. Each
 * trace helper builds a 32-bit identifier from product, component, category and function fields,
 * then forwards it with typed data to U2Trace. The helpers keep no state beyond the constants they
 * pack.
 */
using System.Data;
using System.Data.Common;

namespace U2.Data.Client
{
    /// <summary>
    /// Event data for one row update, derived from the framework RowUpdatedEventArgs so that the
    /// standard properties and the update status stay in the base class.
    /// </summary>
    public sealed class U2RowUpdatedEventArgs : RowUpdatedEventArgs
    {
        /// <summary>
        /// Keeps its own copy of the statement type passed to the constructor, so code elsewhere in
        /// the assembly can read it without going through the base property.
        /// </summary>
        internal StatementType m_statementType;

        /// <summary>
        /// All four arguments go to the base constructor first; only then does the body trace and
        /// store the statement type.
        /// </summary>
        public U2RowUpdatedEventArgs(DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) :
            base(row, command, statementType, tableMapping)
        {
            // The number is passed unpacked to pdApiEntry, which hands it to U2Trace as given, and
            // the matching pdApiExit uses the same number.
            pdApiEntry(1149);
            m_statementType = statementType;
            pdApiExit(1149);
        }


        /// <summary>
        /// Hides the base Command property and returns the same object typed as U2Command.
        /// </summary>
        new public U2Command Command
        {
            get
            {
                // A null base command gives null, and a command of any other type makes the cast
                // throw InvalidCastException.
                return (U2Command)base.Command;
            }
        }

        /// <summary>
        /// Returns the error collection only when the base Errors exception is a U2Exception with a
        /// non-null Errors list; in every other case it returns null.
        /// </summary>
        public U2ErrorCollection U2Errors
        {
            get
            {
                // Both trace calls run before the lookup, so the traced span covers none of the
                // work below.
                pdApiEntry(1150);
                pdApiExit(1150);
                // The "as" cast yields null rather than throwing when Errors is null or is some
                // other exception type.
                U2Exception u2Exception = base.Errors as U2Exception;
                if (u2Exception != null && u2Exception.Errors != null)
                {
                    return u2Exception.Errors;
                }
                return null;
            }
        }


        /// <summary>
        /// Category, product and component values that ECF_ID_PACK places into their bit fields.
        /// </summary>
        const uint ECF_ID_CAT_INTERNAL_API = 2;
        const uint ECF_ID_CAT_EXTERNAL_API = 3;
        const uint PROD_DB2 = 3;
        const uint SQLT_NMP = 84;
        /// <summary>
        /// Bit offsets used by ECF_ID_PACK: the function index takes bits 0 to 15, the category
        /// bits 16 to 18, the component bits 19 to 26 and the product bits 27 to 31.
        /// </summary>
        const int ECF_ID_CAT_SHIFT  = 16;
        const int ECF_ID_COMP_SHIFT =  19;
        const int ECF_ID_PROD_SHIFT =  27;
        /// <summary>
        /// Every PD_TYPE constant here holds the same value, 33, so the type code passed to U2Trace
        /// is identical whichever of them a caller names.
        /// </summary>
        const uint PD_TYPE_BOOL = 33;
        const uint PD_TYPE_STRING = 33;   /* NULL-term char * */
        const uint PD_TYPE_SINT = 33;     /* signed */
        const uint PD_TYPE_UINT = 33;     /* unsigned */
        const uint PD_TYPE_PTR = 33;		/* treated as unsigned long */
        const uint PD_TYPE_HEXDUMP = 33;	/* data buffer, requires size */
        const uint PD_TYPE_DECIMAL = 33;	/* PD_DECIMAL */
        const uint PD_TYPE_NMP_CONNECTIONSTRING = 33;	/* connection string with passwd obfuscated */

        /// <summary>
        /// Shifts each field into place and ORs the results together without masking, so a function
        /// index of 65536 or more, or a category of 8 or more, spills into the next field.
        /// </summary>
        internal static uint ECF_ID_PACK(uint prod, uint comp, uint cat, uint func)
        {
            // Example: prod 3, comp 84, cat 3, func 5 gives 0x18000000 | 0x2A00000 | 0x30000 | 5 =
            // 0x1AA30005.
            return (func << 0) | (cat << ECF_ID_CAT_SHIFT) | (comp << ECF_ID_COMP_SHIFT) | (prod << ECF_ID_PROD_SHIFT);
        }

        /// <summary>
        /// Packs the function index under the external-API category, 3. For index 5 this gives
        /// 0x1AA30005.
        /// </summary>
        internal static uint NMP_API_ID(uint fnc)
        {
            return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_EXTERNAL_API, fnc);
        }

        /// <summary>
        /// Same packing as NMP_API_ID but with the internal-API category, 2, so index 5 gives
        /// 0x1AA20005.
        /// </summary>
        internal static uint NMP_FNC_ID(uint fnc) /* makes fuction id from prod, comp, cat, and fnc index */
        {
            return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_INTERNAL_API, fnc);
        }

        /// <summary>
        /// Unlike the other pdApi helpers, this one passes fnc to U2Trace unpacked.
        /// </summary>
        internal static void pdApiEntry(uint fnc)
        {
            U2Trace.PDEntry(fnc);
        }

        /// <summary>
        /// The pdApiEntry1 to pdApiEntry7 family passes each datum as a triple of type code, size
        /// and value, after packing fnc with NMP_API_ID.
        /// </summary>
        internal static void pdApiEntry1(
            uint fnc,
            uint t1,
            int s1, object d1)
        {

            U2Trace.PDEntry1(NMP_API_ID(fnc), t1, s1, d1);
        }

        /*: 
          *  2-data entry point
          */
        internal static void pdApiEntry2(uint fnc,
            uint t1,
            int s1, object d1,
            uint t2,
            int s2, object d2)
        {

            // The argument order matches the parameter list, so callers must keep each type, size
            // and value together.
            U2Trace.PDEntry2(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2);
        }

        /*: 
          *  3-data entry point
          */
        internal static void pdApiEntry3(
            uint fnc,
            uint t1,
            int s1, object d1,
            uint t2,
            int s2, object d2,
            uint t3,
            int s3, object d3)
        {

            U2Trace.PDEntry3(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3);
        }

        /*: 
          * 4 data entry point
          */
        internal static void pdApiEntry4(
            uint fnc,
            uint t1,
            int s1, object d1,
            uint t2,
            int s2, object d2,
            uint t3,
            int s3, object d3,
            uint t4,
            int s4, object d4)
        {

            U2Trace.PDEntry4(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
        }

        /*: 
          * 5 data entry point
          */
        internal static void pdApiEntry5(
            uint fnc,
            uint t1, int s1, object d1,
            uint t2, int s2, object d2,
            uint t3, int s3, object d3,
            uint t4, int s4, object d4,
            uint t5, int s5, object d5)
        {

            U2Trace.PDEntry5(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5);
        }

        /*: 
          * 7 data entry point
          */
        internal static void pdApiEntry7(
            uint fnc,
            uint t1, int s1, object d1,
            uint t2, int s2, object d2,
            uint t3, int s3, object d3,
            uint t4, int s4, object d4,
            uint t5, int s5, object d5,
            uint t6, int s6, object d6,
             uint t7, int s7, object d7)
        {

            U2Trace.PDEntry7(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5, t6, s6, d6, t7, s7, d7);
        }

        /*: 
          *  no-data exit point
          */
        internal static void pdApiExit(uint fnc)
        {
            // The exit value is always 0, and the return code passed is 0 as well; like
            // pdApiEntry, fnc goes through unpacked.
            ulong val = 0;

            U2Trace.PDExit(fnc, 0, val);
        }

        /*: 
          *   1 data exit point where we only know the PD return code
          */
        internal static void pdApiExitRC(uint fnc, int rc)
        {
            // Records only the caller's return code under the packed API id, with the exit value
            // fixed at 0.
            ulong val = 0;
            U2Trace.PDExit(NMP_API_ID(fnc), rc, val);
        }

        /*: 
          *   1 data exit point with the PD return code
          */
        internal static void pdApiExit1(
            uint fnc,
            int rc,
            uint t1,
            int s1,
            object d1)
        {
            // The pdApiExit1 to pdApiExit3 helpers pack fnc with NMP_API_ID and always send 0 as
            // the exit value, ahead of the caller's typed data.
            ulong val = 0;
            U2Trace.PDExit1(NMP_API_ID(fnc), rc, val, t1, s1, d1);
        }

        /*: 
          *   2 data exit point with the PD return code
          */
        internal static void pdApiExit2(uint fnc,
            int rc,
            uint t1,
            int s1, object d1,
            uint t2,
            int s2, object d2)
        {
            ulong val = 0;
            U2Trace.PDExit2(NMP_API_ID(fnc), rc, val, t1, s1, d1, t2, s2, d2);
        }

        internal static void pdApiExit3(uint fnc,
             int rc,
             uint t1,
             int s1, object d1,
             uint t2,
             int s2, object d2,
             uint t3,
             int s3, object d3)
        {
            ulong val = 0;
            U2Trace.PDExit3(NMP_API_ID(fnc), rc, val, t1, s1, d1, t2, s2, d2, t3, s3, d3);
        }

        /// <summary>
        /// Data trace points add a probe number so that several records within one function can be
        /// told apart. The pdApiData helpers pack fnc with NMP_API_ID.
        /// </summary>
        internal static void pdApiData1(
            uint fnc,
            uint probe,
            uint t1, int s1, object d1)
        {
            U2Trace.PDData1(NMP_API_ID(fnc), probe, t1, s1, d1);
        }

        /*: 
          * 2 data trace point
          */
        internal static void pdApiData2(
             uint fnc,
             uint probe,
             uint t1,
             int s1, object d1,
             uint t2,
             int s2, object d2)
        {

            U2Trace.PDData2(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2);
        }

        /*: 
          * 3 data trace point
          */
        internal static void pdApiData3(
            uint fnc,
            uint probe,
            uint t1,
            int s1, object d1,
            uint t2,
            int s2, object d2,
            uint t3,
            int s3, object d3)
        {

            U2Trace.PDData3(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3);
        }

        /*: 
          * 4 data trace point
          */

        internal static void pdApiData4(
             uint fnc,
             uint probe,
             uint t1, int s1, object d1,
             uint t2, int s2, object d2,
             uint t3, int s3, object d3,
             uint t4, int s4, object d4)
        {
            U2Trace.PDData4(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
        }

        /// <summary>
        /// Each pdFnc helper mirrors its pdApi counterpart but packs fnc with NMP_FNC_ID, so its
        /// records carry the internal-API category.
        /// </summary>
        internal static void pdFncEntry(uint fnc)
        {

            // Unlike pdApiEntry, this packs fnc before tracing, so index 5 reaches U2Trace as
            // 0x1AA20005.
            U2Trace.PDEntry(NMP_FNC_ID(fnc));
        }

        /*: 
          * 1 data entry point 
          */
        internal static void pdFncEntry1(
            uint fnc,
            uint t1, int s1, object oData1)
        {

            U2Trace.PDEntry1(NMP_FNC_ID(fnc), t1, s1, oData1);
        }

        /*: 
          * 2 data entry point
          */
        internal static void pdFncEntry2(
            uint fnc,
            uint t1, int s1, object oData1,
            uint t2, int s2, object oData2
        )
        {

            U2Trace.PDEntry2(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2);
        }

        /*: 
          * 3 data entry point
          */
        internal static void pdFncEntry3(
            uint fnc,
            uint t1, int s1, object oData1,
            uint t2, int s2, object oData2,
            uint t3, int s3, object oData3)
        {

            U2Trace.PDEntry3(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3);
        }

        /*: 
          * 4 data entry point
          */
        internal static void pdFncEntry4(
            uint fnc,
            uint t1, int s1, object oData1,
            uint t2, int s2, object oData2,
            uint t3, int s3, object oData3,
            uint t4, int s4, object oData4)
        {

            U2Trace.PDEntry4(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4);
        }

        /*: 
          * 5 data entry point
          */
        internal static void pdFncEntry5(
            uint fnc,
            uint t1, int s1, object oData1,
            uint t2, int s2, object oData2,
            uint t3, int s3, object oData3,
            uint t4, int s4, object oData4,
            uint t5, int s5, object oData5)
        {

            U2Trace.PDEntry5(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4, t5, s5, oData5);
        }

        /*: 
          *  no-data exit point
          */
        internal static void pdFncExit(uint fnc)
        {
            // Exit value and return code are both fixed at 0 here; pdFncExitRC and pdFncExit1 and
            // pdFncExit2 let the caller supply the return code.
            ulong val = 0;

            U2Trace.PDExit(NMP_FNC_ID(fnc), 0, val);
        }

        /*: 
          *   1 data exit point where we only know the PD return code
          */
        internal static void pdFncExitRC(uint fnc, int rc)
        {
            ulong val = 0;
            U2Trace.PDExit(NMP_FNC_ID(fnc), rc, val);
        }

        /*: 
          *   1 data exit point with the PD return code
          */
        internal static void pdFncExit1(
            uint fnc,
            int rc,
            uint t1,
            int s1,
            object d1)
        {
            ulong val = 0;
            U2Trace.PDExit1(NMP_FNC_ID(fnc), rc, val, t1, s1, d1);
        }

        /*: 
          *   2 data exit point with the PD return code
          */
        internal static void pdFncExit2(uint fnc,
            int rc,
            uint t1,
            int s1, object d1,
            uint t2,
            int s2, object d2)
        {
            ulong val = 0;
            U2Trace.PDExit2(NMP_FNC_ID(fnc), rc, val, t1, s1, d1, t2, s2, d2);
        }

        /// <summary>
        /// Marks that a probe point was reached without any caller data.
        /// </summary>
        internal static void pdFncData(
            uint fnc,
            uint probe)
        {

            // Sends a fixed text marker tagged with the string type code and a size of 0 in place
            // of real data.
            U2Trace.PDData1(NMP_FNC_ID(fnc), probe, PD_TYPE_STRING, 0, "PROBE ONLY");
        }


        /*: 
          * 1 data function trace point
          */
        internal static void pdFncData1(
            uint fnc,
            uint probe,
            uint t1, int s1, object d1)
        {
            U2Trace.PDData1(NMP_FNC_ID(fnc), probe, t1, s1, d1);
        }

        /*: 
          * 2 data function trace point
          */
        internal static void pdFncData2(
             uint fnc,
             uint probe,
             uint t1,
             int s1, object d1,
             uint t2,
             int s2, object d2)
        {
            U2Trace.PDData2(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2);
        }

        /*: 
          * 3 data function trace point
          */
        internal static void pdFncData3(
            uint fnc,
            uint probe,
            uint t1,
            int s1, object d1,
            uint t2,
            int s2, object d2,
            uint t3,
            int s3, object d3)
        {
            U2Trace.PDData3(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3);
        }

        /*: 
          * 4 data function trace point
          */

        internal static void pdFncData4(
             uint fnc,
             uint probe,
             uint t1, int s1, object d1,
             uint t2, int s2, object d2,
             uint t3, int s3, object d3,
             uint t4, int s4, object d4)
        {
            U2Trace.PDData4(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
        }

        /*: 
        with 5 data 
        */

        internal static void pdFncData5(
            uint fnc,
            uint probe,
            uint t1, int s1, object d1,
            uint t2, int s2, object d2,
            uint t3, int s3, object d3,
            uint t4, int s4, object d4,
            uint t5, int s5, object d5)
        {

            U2Trace.PDData5(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5);
        }

        /*: 
        stack trace printout
       */
        internal static void pdFncStackTrace(uint fnc, uint probe) {
            // This one packs fnc with NMP_API_ID, not NMP_FNC_ID, so its record carries the
            // external-API category despite the pdFnc prefix.
            U2Trace.PDStackTrace(NMP_API_ID(fnc), probe);
        }

        /// <summary>
        /// Has an empty body: the nbit argument is ignored and nothing is traced.
        /// </summary>
        internal static void pdTraceCodePath( uint nbit) { ; }

    }
}
