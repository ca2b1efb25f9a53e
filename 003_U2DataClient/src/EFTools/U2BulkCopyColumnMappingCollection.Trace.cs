/*
 * These helpers pack a small function code into a 32-bit trace id and pass it, with the caller's
 * probe data, to the entry, exit, data and stack-trace routines of U2Trace, which are imported
 * with using static. Two packers share the same product and component fields and differ only in
 * the category field. The pdApi* methods use the external-API category and the pdFnc* methods use
 * the internal one. Each probe is a triple of type code, size and object, and all three are
 * forwarded unchanged. Entry, Exit and Data calls for the same fnc within one family produce the
 * same id, so their trace records can be matched. The class holds only constants and static
 * methods, so calls share no state.
 */
using static U2.Data.Client.U2Trace;


namespace U2.Data.Client
{
    public sealed partial class U2BulkCopyColumnMappingCollection
    {
        /// <summary>
        /// These category values go into bit 16 and up of a packed id. NMP_FNC_ID uses the internal
        /// value and NMP_API_ID the external one, so one fnc yields two ids: fnc 5 gives 0x1AA20005
        /// internally and 0x1AA30005 externally.
        /// </summary>
        internal const uint ECF_ID_CAT_INTERNAL_API = 2;
        internal const uint ECF_ID_CAT_EXTERNAL_API = 3;

        /// <summary>
        /// These product and component fields are fixed for every id this class builds. Changing
        /// either one changes all emitted ids, and anything that matches trace records by id would
        /// then see different values.
        /// </summary>
        internal const uint PROD_DB2 = 3;
        internal const uint SQLT_NMP = 84;

        /// <summary>
        /// These are the bit offsets within the packed id: function in bits 0 to 15, category from
        /// bit 16, component from bit 19 and product from bit 27. That leaves room for 3 category
        /// bits and 8 component bits. Wider values spill into the next field, because ECF_ID_PACK
        /// combines the fields with OR and applies no mask.
        /// </summary>
        internal const uint ECF_ID_CAT_SHIFT = 16; 
        internal const uint ECF_ID_COMP_SHIFT = 19;
        internal const uint ECF_ID_PROD_SHIFT = 27;

        /// <summary>
        /// These are the type codes passed as the t argument of a probe triple. pdFncData uses
        /// PD_TYPE_STRING for its fixed text probe; callers of the other overloads choose their own
        /// code for each probe.
        /// </summary>
        internal const uint PD_TYPE_BOOL = 33;
        internal const uint PD_TYPE_STRING = 33;
        internal const uint PD_TYPE_SINT = 33;
        internal const uint PD_TYPE_UINT = 33;
        internal const uint PD_TYPE_PTR = 33;
        internal const uint PD_TYPE_HEXDUMP = 33;
        internal const uint PD_TYPE_DECIMAL = 33;
        internal const uint PD_TYPE_NMP_CONNECTIONSTRING = 33;

        /*************************************************************************
        ** FUNCTION:   ECF_ID_PACK  INTERNAL STATIC
        **
        ** DESCRIPTION:
        **
        **      This function packages the ecf id using the indicated fields.
        **
        ** INPUT:
        **
        **        prod       - product id
        **        comp       - component id
        **        cat        - category id      ie. API
        **        func       - function id
        **
        ** RETURN:
        **      The encoded packaged id
        *************************************************************************/
        internal static uint ECF_ID_PACK(uint prod, uint comp, uint cat, uint func)
        {
            // The fields are combined with OR rather than added, and none is masked. A func of
            // 65536 or more therefore overwrites category bits, and a prod above 31 loses its high
            // bits, because a uint shift discards overflow without throwing. For example, with
            // prod 3, comp 84, cat 3 and func 5, the result is 0x18000000 | 0x2A00000 | 0x30000 |
            // 5 = 0x1AA30005.
            return (func | (cat << (int)ECF_ID_CAT_SHIFT) | (comp << (int)ECF_ID_COMP_SHIFT) | (prod << (int)ECF_ID_PROD_SHIFT));
        }

        /*************************************************************************
        ** FUNCTION:   NMP_API_ID  INTERNAL STATIC
        **
        ** DESCRIPTION:
        **
        **     This function packages a specified API code into an NMP external API
        **     ecf id.
        **
        ** INPUT:
        **      fnc - API id
        **
        ** RETURN:
        **      The encoded packaged id
        *************************************************************************/
        internal static uint NMP_API_ID(uint fnc)
        {
            // Only fnc varies here; product, component and the external category are fixed. As a
            // result, fnc 5 packs to 0x1AA30005 on every call.
            return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_EXTERNAL_API, fnc);
        }

        /*************************************************************************
        ** FUNCTION:   NMP_FNC_ID  INTERNAL STATIC
        **
        ** DESCRIPTION:
        **
        **     This function packages a specified code into an NMP internal API ecf id.
        **      It is intended to be used for tracing NMP packages internal functions.
        **
        ** INPUT:
        **      fnc - internal function id
        **
        ** RETURN:
        **      The encoded packaged id
        *************************************************************************/
        internal static uint NMP_FNC_ID(uint fnc)
        {
            // This matches NMP_API_ID except that the category is 2, giving 0x1AA20005 for fnc 5.
            // The two categories differ in bit 16, so for any fnc below 65536 the internal and
            // external ids can't be equal.
            return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_INTERNAL_API, fnc);
        }

        /*******************************************************************************/
        /*  Debug tracing helpers. */
        /*******************************************************************************/

        // API function tracing not associated with a specified connection
        internal static void pdApiEntry(uint fnc)
        {
            // The pdApiEntryN overloads differ only in how many probe triples they forward. The id
            // is recomputed from fnc on every call, and each triple's type, size and object reach
            // PDEntryN in the order given.
            PDEntry(NMP_API_ID(fnc));
        }

        // API function tracing with only a dataprobe field
        internal static void pdApiEntry1(uint fnc, uint t1, int s1, object d1)
        {
            // A single probe triple is forwarded with the packed external id. The size s1 and the
            // object d1 are not checked against each other here, so any validation is left to
            // PDEntry1.
            PDEntry1(NMP_API_ID(fnc), t1, s1, d1);
        }

        // API function tracing with two dataprobe field
        internal static void pdApiEntry2(uint fnc,
                                  uint t1,
                                  int s1,
                                  object d1,
                                  uint t2,
                                  int s2,
                                  object d2)
        {
            PDEntry2(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2);
        }

        // API function tracing with three dataprobe fields
        internal static void pdApiEntry3(uint fnc,
                                uint t1,
                                int s1,
                                object d1,
                                uint t2,
                                int s2,
                                object d2,
                                uint t3,
                                int s3,
                                object d3)
        {
            PDEntry3(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3);
        }

        // API function tracing with four dataprobe fields
        internal static void pdApiEntry4(uint fnc,
                                uint t1,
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
            PDEntry4(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
        }

        // API function tracing with five dataprobe fields
        internal static void pdApiEntry5(uint fnc,
                                uint t1,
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
            PDEntry5(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5);
        }

        // API function tracing with seven dataprobe fields
        internal static void pdApiEntry7(uint fnc,
                                uint t1,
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
                                object d5,
                                uint t6,
                                int s6,
                                object d6,
                                uint t7,
                                int s7,
                                object d7)
        {
            PDEntry7(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5, t6, s6, d6, t7, s7, d7);
        }

        // API Exits
        internal static void pdApiExit(uint fnc)
        {
            // An exit record carries an id, a return code and a buffer pointer. This wrapper
            // passes zero for both the code and the pointer, so it can't report a failure; use
            // pdApiExitRC when a nonzero code must appear in the trace.
            ulong buffPtr = 0;
            PDExit(NMP_API_ID(fnc), 0, buffPtr);
        }

        /// <summary>
        /// This works like pdApiExit, but rc is recorded exactly as given, so error codes,
        /// including negative ones, appear in the exit record.
        /// </summary>
        internal static void pdApiExitRC(uint fnc, int rc)
        {
            ulong buffPtr = 0;
            // The buffer pointer is still fixed at zero, so only the id and rc vary between calls.
            PDExit(NMP_API_ID(fnc), rc, buffPtr);
        }

        /// <summary>
        /// pdApiExit1 through pdApiExit3 add one to three probe triples after rc. The zero buffer
        /// pointer sits between rc and the first triple, in the position the PDExitN routines take
        /// it.
        /// </summary>
        internal static void pdApiExit1(uint fnc,
                                int rc,
                                uint t1,
                                int s1,
                                object d1)
        {
            ulong buffPtr = 0;
            PDExit1(NMP_API_ID(fnc), rc, buffPtr, t1, s1, d1);
        }

        internal static void pdApiExit2(uint fnc,
                                int rc,
                                uint t1,
                                int s1,
                                object d1,
                                uint t2,
                                int s2,
                                object d2)
        {
            ulong buffPtr = 0;
            PDExit2(NMP_API_ID(fnc), rc, buffPtr, t1, s1, d1, t2, s2, d2);
        }

        internal static void pdApiExit3(uint fnc,
                                int rc,
                                uint t1,
                                int s1,
                                object d1,
                                uint t2,
                                int s2,
                                object d2,
                                uint t3,
                                int s3,
                                object d3)
        {
            ulong buffPtr = 0;
            PDExit3(NMP_API_ID(fnc), rc, buffPtr, t1, s1, d1, t2, s2, d2, t3, s3, d3);
        }

        // DATA TRACES
        internal static void pdApiData1(uint fnc,
                                uint probe,
                                uint t1,
                                int s1,
                                object d1)
        {
            // A data trace adds a probe number between the id and the triples. One function can
            // therefore emit several data points whose records are told apart by probe while
            // sharing the same id; probe is passed through unchecked.
            PDData1(NMP_API_ID(fnc), probe, t1, s1, d1);
        }

        internal static void pdApiData2(uint fnc,
                                uint probe,
                                uint t1,
                                int s1,
                                object d1,
                                uint t2,
                                int s2,
                                object d2)
        {
            PDData2(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2);
        }

        internal static void pdApiData3(uint fnc,
                                uint probe,
                                uint t1,
                                int s1,
                                object d1,
                                uint t2,
                                int s2,
                                object d2,
                                uint t3,
                                int s3,
                                object d3)
        {
            PDData3(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3);
        }

        internal static void pdApiData4(uint fnc,
                                uint probe,
                                uint t1,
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
            PDData4(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
        }

        // INTERNAL FUNCTION CALL Traces
        internal static void pdFncEntry(uint fnc)
        {
            // The pdFnc* methods mirror pdApi* but pack fnc with NMP_FNC_ID, which puts their
            // records in the internal category. The same numeric fnc traced through both families
            // therefore yields two different ids, so an entry traced here should be closed with a
            // pdFncExit* call, not a pdApiExit* call.
            PDEntry(NMP_FNC_ID(fnc));
        }

        internal static void pdFncEntry1(uint fnc,
                                uint t1,
                                int s1,
                                object oData1)
        {
            // The internal-category id is forwarded with one probe triple. Only the parameter
            // names differ from pdApiEntry1; the argument order to PDEntry1 is the same.
            PDEntry1(NMP_FNC_ID(fnc), t1, s1, oData1);
        }

        internal static void pdFncEntry2(uint fnc,
                                uint t1,
                                int s1,
                                object oData1,
                                uint t2,
                                int s2,
                                object oData2)
        {
            PDEntry2(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2);
        }

        internal static void pdFncEntry3(uint fnc,
                                uint t1,
                                int s1,
                                object oData1,
                                uint t2,
                                int s2,
                                object oData2,
                                uint t3,
                                int s3,
                                object oData3)
        {
            PDEntry3(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3);
        }

        internal static void pdFncEntry4(uint fnc,
                                uint t1,
                                int s1,
                                object oData1,
                                uint t2,
                                int s2,
                                object oData2,
                                uint t3,
                                int s3,
                                object oData3,
                                uint t4,
                                int s4,
                                object oData4)
        {
            PDEntry4(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4);
        }

        // INTERNAL FUNCTION CALL Traces
        internal static void pdFncEntry5(uint fnc,
                                uint t1,
                                int s1,
                                object oData1,
                                uint t2,
                                int s2,
                                object oData2,
                                uint t3,
                                int s3,
                                object oData3,
                                uint t4,
                                int s4,
                                object oData4,
                                uint t5,
                                int s5,
                                object oData5)
        {
            PDEntry5(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4, t5, s5, oData5);
        }

        /// <summary>
        /// This is the internal-category counterpart of pdApiExit. The return code and buffer
        /// pointer are both sent as zero, so the exit record shows no result.
        /// </summary>
        internal static void pdFncExit(uint fnc)
        {
            ulong buffPtr = 0;
            PDExit(NMP_FNC_ID(fnc), 0, buffPtr);
        }

        /// <summary>
        /// The rc value is recorded as given under the internal-category id. Use this variant when
        /// the exit record must show an error code.
        /// </summary>
        internal static void pdFncExitRC(uint fnc, int rc)
        {
            ulong buffPtr = 0;
            PDExit(NMP_FNC_ID(fnc), rc, buffPtr);
        }

        /// <summary>
        /// The triple follows rc and the zero buffer pointer, as in pdApiExit1, but the id uses the
        /// internal category.
        /// </summary>
        internal static void pdFncExit1(uint fnc,
                                int rc,
                                uint t1,
                                int s1,
                                object d1)
        {
            ulong buffPtr = 0;
            PDExit1(NMP_FNC_ID(fnc), rc, buffPtr, t1, s1, d1);
        }

        internal static void pdFncExit2(uint fnc,
                                int rc,
                                uint t1,
                                int s1,
                                object d1,
                                uint t2,
                                int s2,
                                object d2)
        {
            ulong buffPtr = 0;
            PDExit2(NMP_FNC_ID(fnc), rc, buffPtr, t1, s1, d1, t2, s2, d2);
        }

        internal static void pdFncData(uint fnc, uint probe)
        {
            // This records only that the probe point was reached. A fixed text object with size 0
            // is sent as the single probe triple, so the caller supplies no data beyond fnc and
            // probe.
            PDData1(NMP_FNC_ID(fnc), probe, PD_TYPE_STRING, 0, "PROBE ONLY");
        }

        internal static void pdFncData1(uint fnc,
                                            uint probe,
                                            uint t1,
                                            int s1,
                                            object d1)
        {
            // The caller's type, size and object go through unchanged under the internal-category
            // id. The probe number separates this record from other data points of the same fnc.
            PDData1(NMP_FNC_ID(fnc), probe, t1, s1, d1);
        }

        internal static void pdFncData2(uint fnc,
                                            uint probe,
                                            uint t1,
                                            int s1,
                                            object d1,
                                            uint t2,
                                            int s2,
                                            object d2)
        {
            PDData2(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2);
        }

        internal static void pdFncData3(uint fnc,
                                            uint probe,
                                            uint t1,
                                            int s1,
                                            object d1,
                                            uint t2,
                                            int s2,
                                            object d2,
                                             uint t3,
                                            int s3,
                                            object d3)
        {
            PDData3(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3);
        }

        internal static void pdFncData4(uint fnc,
                                            uint probe,
                                            uint t1,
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
            // Four triples follow the probe number in the order given, and all twelve values reach
            // PDData4 unchanged.
            PDData4(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
        }

        internal static void pdFncData5(uint fnc,
                                            uint probe,
                                            uint t1,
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
            PDData5(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5);
        }

        internal static void pdFncStackTrace(uint fnc, uint probe)
        {
            PDStackTrace(NMP_API_ID(fnc), probe);
        }

        internal static void pdTraceCodePath(uint nbit)
        {
        }
    }
}
