using System.Collections.Generic;

namespace U2.Data.Client.U2Metadata
{
	/// <summary>
	/// Gets the tables and views of a UniData account, as its SQLTables catalog lists them.
	/// </summary>
	internal class UDTable : UDRoot
	{
		/// <summary>
		/// Gets the tables of a type whose owner and name match the patterns.
		/// </summary>
		/// <param name="pCon">An open connection.</param>
		/// <param name="pSchema">The owner pattern ("." or "%" for any).</param>
		/// <param name="pTableName">The table name pattern.</param>
		/// <param name="pTableType">TABLE or VIEW.</param>
		/// <returns>One U2Table a table.</returns>
		public List<U2Table> GetTables(U2Connection pCon, string pSchema, string pTableName, string pTableType)
		{
			List<U2Table> lTables = new List<U2Table>();
			ReadTables(pCon, pSchema, pTableName, pTableType, delegate (U2DataReader pReader)
			{
				lTables.Add(UVTable.NewTable(pReader));
			});
			return lTables;
		}

		/// <summary>
		/// Runs the SQLTables select of a type and hands each row to pRow.
		/// </summary>
		internal static void ReadTables(U2Connection pCon, string pSchema, string pTableName, string pTableType, System.Action<U2DataReader> pRow)
		{
			string lCommandText = "SELECT '' TABLE_CAT, TABLE_OWNER TABLE_SCHEM, TABLE_NAME, TABLE_TYPE, REMARKS FROM SQLTables WHERE TABLE_TYPE = ? AND TABLE_NAME LIKE ?";
			string lTableName = string.IsNullOrEmpty(pTableName) ? "%" : pTableName;
			if (string.IsNullOrEmpty(pSchema) || pSchema == "." || pSchema == "%")
			{
				ReadRows(pCon, lCommandText + " ORDER BY TABLE_NAME", pRow, pTableType, lTableName);
			}
			else
			{
				ReadRows(pCon, lCommandText + " AND TABLE_OWNER LIKE ? ORDER BY TABLE_NAME", pRow, pTableType, lTableName, pSchema);
			}
		}
	}
}
