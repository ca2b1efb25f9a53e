using System.Collections.Generic;

namespace U2.Data.Client.U2Metadata
{
	/// <summary>
	/// Gets the tables of a UniVerse schema, as CALL *HS.OLEDBINFO('TABS', ...) lists them.
	/// </summary>
	internal class UVTable : UVRoot
	{
		/// <summary>
		/// Gets the tables of a type whose schema and name match the patterns.
		/// </summary>
		/// <param name="pCon">An open connection.</param>
		/// <param name="pCatalog">The catalog (UniVerse has none).</param>
		/// <param name="pSchema">The schema pattern ("." for the connection's account).</param>
		/// <param name="pTableName">The table name pattern.</param>
		/// <param name="pTableType">TABLE or VIEW.</param>
		/// <returns>One U2Table a table.</returns>
		public List<U2Table> GetTables(U2Connection pCon, string pCatalog, string pSchema, string pTableName, string pTableType)
		{
			List<U2Table> lTables = new List<U2Table>();
			ReadTables(pCon, pSchema, pTableName, pTableType, delegate (U2DataReader pReader)
			{
				lTables.Add(NewTable(pReader));
			});
			return lTables;
		}

		/// <summary>
		/// Gets the tables of a type whose schema and name match the patterns.
		/// </summary>
		public List<U2Table> GetTables(U2Connection pCon, string pSchema, string pTableName, string pTableType)
		{
			// The catalog is passed as empty because UniVerse has none.
			return GetTables(pCon, string.Empty, pSchema, pTableName, pTableType);
		}

		/// <summary>
		/// Makes a U2Table of a catalog row (TABLE_CAT, TABLE_SCHEM, TABLE_NAME, TABLE_TYPE, REMARKS).
		/// </summary>
		internal static U2Table NewTable(U2DataReader pReader)
		{
			U2Table lTable = new U2Table();
			// Catalog, CatalogName and Database all receive TABLE_CAT.
			lTable.Catalog = lTable.CatalogName = lTable.Database = GetStringFromReader(pReader, "TABLE_CAT");
			lTable.Schema = lTable.SchemaName = GetStringFromReader(pReader, "TABLE_SCHEM");
			// Id and Name both receive TABLE_NAME.
			lTable.Id = lTable.Name = GetStringFromReader(pReader, "TABLE_NAME");
			lTable.Type = GetStringFromReader(pReader, "TABLE_TYPE");
			lTable.Remarks = GetStringFromReader(pReader, "REMARKS");
			return lTable;
		}

		/// <summary>
		/// Runs the table list of a schema and hands each row to pRow.
		/// </summary>
		internal static void ReadTables(U2Connection pCon, string pSchema, string pTableName, string pTableType, System.Action<U2DataReader> pRow)
		{
			// Schema, table name and table type fill the three ? markers in that order.
			ReadRows(pCon, "call *HS.OLEDBINFO('TABS', ?, ?, '', ?, '1', '', 0, 1)", pRow, pSchema, pTableName, pTableType);
		}
	}
}
