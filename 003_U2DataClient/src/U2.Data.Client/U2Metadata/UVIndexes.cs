using System.Collections.Generic;

namespace U2.Data.Client.U2Metadata
{
    using U2.Data.Client.Common;

    /// <summary>
    /// Provides methods for getting metadata about indexes.
    /// </summary>
    internal class UVIndexes: UVPrimaryKeyAbstract

	{
        /// <summary>
        /// Returns the table schema information of the indexes.
        /// </summary>
		/// <param name="pCon">The <see cref="U2.Data.Client.U2Connection"/> that has the schema connection to the Universe database.</param>
		/// <param name="pPKCatalog">The catalog of the table.</param>
		/// <param name="pSchema">The schema of the table.</param>
		/// <param name="pTableName">The name of the table.</param>
		/// <param name="pUnique">Indicates whether the index is unique.  0 = false, 1 = True</param>
		/// <param name="pReserved">Indicates whether the index is reserved.  0 = false, 1 = True</param>
        /// <returns>A <see cref="System.Collections.Generic.List&lt;U2.Data.Client.U2Index&gt;"/> object 
		/// that contains a schema of the index in the database.</returns>
		public List<U2Index> GetIndexes(U2Connection pCon, string pPKCatalog, string pSchema, string pTableName, short pUnique, short pReserved)
		{

			List<U2Index> lresults = new List<U2Index>();

			try
			{
				// Both connection checks sit inside the try, so these failures are traced before
				// they propagate.
				if (pCon == null) throw new System.ArgumentNullException("U2Connection in null in GetIndexes().");
				if (!pCon.IsOpen) throw new System.Exception("U2Connection is not open");
                
				// Table name and flags do not affect the result. An open connection always gets a
				// list holding exactly one row.
				U2Index pRow = new U2Index();

                // Every string field is null and every numeric field is zero, so callers must not
                // expect real index data in this row.
                pRow.Catalog =null;					
				pRow.Schema = null;
				pRow.TableName = null;
				pRow.Non_Unique = 0;
				pRow.Index_Qualifier = null;
				pRow.Index_Name = null;
				pRow.Type = 0;
				pRow.OrdinalPosition = 0;
				pRow.ColumnName = null;
				pRow.Asc_OR_Desc = null;
				pRow.Cardinality = 0; ;
				pRow.Pages = 0;
				pRow.Filter_Condition = null;

				lresults.Add(pRow);
			}
			catch (System.Exception x)
			{
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), x.Message + x.StackTrace);
				throw x;
			}
			return lresults;
		}
	}
}
