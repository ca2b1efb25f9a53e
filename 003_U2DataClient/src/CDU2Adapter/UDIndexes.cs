/*
 * Answers index-metadata requests with a fixed result: after checking that the connection exists
 * and is open, GetIndexes returns a list holding one U2Index whose fields are all null or zero.
 */
using System;
using System.Collections.Generic;
using U2.Data.Client.Common;

namespace U2.Data.Client.U2Metadata
{
    internal class UDIndexes: UDRoot
    {

        public List<U2Index> GetIndexes(U2Connection pCon, string pPKCatalog, string pSchema, string pTableName, System.Int16 pUnique, System.Int16 pReserved)
        {
            List<U2Index> lU2IndexList = new List<U2Index>();

            try
            {
                // The catalog, schema, table, uniqueness and reserved arguments do not affect the
                // result; only these connection checks can change the outcome.
                if (pCon == null)
                {
                    throw new ArgumentNullException("U2Connection in null.");
                }

                if (pCon.IsOpen == false)
                {
                    throw new Exception("U2Connection is not open");
                }

                U2Index lIndex = new U2Index();
                lIndex.Catalog = null;
                lIndex.Schema = null;
                lIndex.TableName = null;
                lIndex.Non_Unique = 0;
                lIndex.Index_Qualifier = null;
                lIndex.Index_Name = null;
                lIndex.Type = 0;
                lIndex.OrdinalPosition = 0;
                lIndex.ColumnName = null;
                lIndex.Asc_OR_Desc = null;
                lIndex.Cardinality = 0;
                lIndex.Pages = 0;
                lIndex.Filter_Condition = null;
                lU2IndexList.Add(lIndex);

            }
            catch (Exception e)
            {
                // Failures are logged at error level and then rethrown, so callers see either the
                // single blank index row or the exception.
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), e.Message + e.StackTrace);
                throw e;
            }

            return lU2IndexList;
        }
    }
}
