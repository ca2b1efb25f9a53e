using System.Collections.Generic;

namespace U2.Data.Client.U2Metadata
{
    using U2.Data.Client.Common;

    /// <summary>
    /// Provide the methods for getting the column name and metadata for foreign key column
    /// </summary>

    internal class UVForeignKeyColumn : UVPrimaryKeyAbstract
    {

       	/// <summary>
        /// Provides the table schema information for the foreign key column
        /// </summary>
		/// <param name="pCon">The <see cref="U2.Data.Client.U2Connection"/> that has the schema connection to the UniVerse database.</param>
        /// <param name="pSchema">The schema name of the foreign key table.</param>
        /// <param name="pForeignKey">The name of the foreign key.</param>
        /// <param name="pTableName">The name of the table.</param>
        /// <returns>A <see cref="System.Collections.Generic.List&lt;U2.Data.Client.U2ForeignKeyColumn&gt;"/> object 
        /// that contains the foreign key columns.</returns>

		public List<U2ForeignKeyColumn> GetUVForeignKeyColumn(U2Connection pCon, string pSchema, string pForeignKey, string pTableName)
		{
            List<U2ForeignKeyColumn> lresults = new List<U2ForeignKeyColumn>();

			try
			{
                // Foreign key columns are built from the table's primary key rows. The lookup uses
                // only schema and table name; pForeignKey is just copied onto each result.
                var lresult = GetPrimaryKeysInternal(pCon, pSchema, pTableName);
                foreach (var item in lresult)
                {
                    var wlName = item.Name;
                    U2ForeignKeyColumn lVal = new U2ForeignKeyColumn();
                    lVal.Table = item.Table;
                    lVal.Database = item.Catalog;
                    lVal.Schema = item.Schema;
                    lVal.Name = wlName;
                    // The referenced column gets the column's own name, so each key column is
                    // reported as pointing at a column with the same name.
                    lVal.ReferencedColumnName = wlName;
                    lVal.Ordinal = item.Ordinal;
                    lVal.ForeignKey = pForeignKey;
					// Only the ordinal 1 row is kept, so a key with ordinals 1, 2 and 3 yields one
					// entry. No primary key rows gives an empty list.
					if(lVal.Ordinal==1)
					{
						lresults.Add(lVal);
					}
                }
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
