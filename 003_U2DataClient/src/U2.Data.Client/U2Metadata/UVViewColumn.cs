using System.Collections.Generic;

namespace U2.Data.Client.U2Metadata
{
	/// <summary>
	/// Gets the columns of UniVerse tables of a type (views), as the Entity Data Model designer lists them.
	/// </summary>
	internal class UVViewColumn : UVRoot
	{
		/// <summary>
		/// Gets the columns of every table of a type whose schema and name match the patterns.
		/// </summary>
		/// <param name="pCon">An open connection.</param>
		/// <param name="pSchema">The schema pattern ("." for the connection's account).</param>
		/// <param name="pTableName">The table name pattern.</param>
		/// <param name="pTableType">VIEW or TABLE.</param>
		/// <returns>One U2Column a column.</returns>
		public List<U2Column> GetColumns(U2Connection pCon, string pSchema, string pTableName, string pTableType)
		{
			List<U2Column> lColumns = new List<U2Column>();
			UVColumn lUVColumn = new UVColumn();
			// The table type only picks which tables are listed. Each table's columns are then
			// fetched by its exact name within the same schema pattern and appended in table
			// order.
			foreach (U2Table lTable in new UVTable().GetTables(pCon, pSchema, pTableName, pTableType))
			{
				lColumns.AddRange(lUVColumn.GetColumns(pCon, pSchema, lTable.Name, string.Empty));
			}
			return lColumns;
		}
	}
}
