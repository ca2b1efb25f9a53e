/*
 * Tests U2Connection.GetSchema: collections that list what the provider knows, such as
 * ReservedWords and DataTypes, and the Tables, Columns, keys, privileges and procedures read from
 * the server's catalog after a test creates its tables. In the restriction arrays, index 2 holds
 * the table name, with % as a wildcard. UniData and native connections are covered too; in native
 * mode tables are files and columns are their dictionary entries.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using U2.Data.Client;
using U2.Data.Client.UO;
using Xunit;

namespace BackEnd.Tests.U2
{
	/// <summary>
	/// U2Connection.GetSchema against the stand-in: the collections built by the client, and those read from the server's catalog.
	/// </summary>
	public sealed class MetadataSchemaTests : AdoServerTests
	{
		/// <summary>
		/// Convert.ToString turns DBNull into an empty string and numbers into text, so sizes are
		/// compared as "10" and "20".
		/// </summary>
		private static string[] Column(DataTable pTable, string pName)
		{
			return pTable.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[pName])).ToArray();
		}

		[Fact]
		public void ClientCollectionsListWhatTheProviderKnows()
		{
			using (U2Connection lConnection = Open())
			{
				// GetSchema with no name lists the collection names.
				Assert.Contains("Columns", Column(lConnection.GetSchema(), "CollectionName"));
				Assert.Contains("CALL", Column(lConnection.GetSchema("ReservedWords"), "ReservedWord"));
				Assert.Contains("VARCHAR", Column(lConnection.GetSchema("DataTypes"), "SQL_TYPE_NAME"));
				Assert.Contains("Tables", Column(lConnection.GetSchema("Restrictions"), "CollectionName"));
			}
		}

		[Fact]
		public void TablesViewsAndSchemasComeFromTheCatalog()
		{
			using (U2Connection lConnection = Open())
			{
				Run(lConnection, "CREATE TABLE ITEMS (ID INTEGER PRIMARY KEY, NAME VARCHAR(20))");
				Run(lConnection, "CREATE TABLE ORDERS (ID INTEGER PRIMARY KEY)");
				Run(lConnection, "CREATE VIEW NAMES AS SELECT NAME FROM ITEMS");
				DataTable lTables = lConnection.GetSchema("Tables");
				// The view NAMES is not among the tables, and TABLE_SCHEMA is the account name.
				Assert.Equal(new[] { "ITEMS", "ORDERS" }, Column(lTables, "TABLE_NAME"));
				Assert.Equal(new[] { "DEMO", "DEMO" }, Column(lTables, "TABLE_SCHEMA"));
				// Index 2 of the restrictions is the table name; "IT%" matches ITEMS and not
				// ORDERS.
				Assert.Equal(new[] { "ITEMS" }, Column(lConnection.GetSchema("Tables", new[] { null, null, "IT%" }), "TABLE_NAME"));
				Assert.Equal(new[] { "NAMES" }, Column(lConnection.GetSchema("Views"), "TABLE_NAME"));
				Assert.Contains("DEMO", Column(lConnection.GetSchema("Schemas"), "TABLE_SCHEMA"));
			}
		}

		[Fact]
		public void ColumnsAndKeysDescribeATable()
		{
			using (U2Connection lConnection = Open())
			{
				Run(lConnection, "CREATE TABLE ITEMS (ID INTEGER PRIMARY KEY, NAME VARCHAR(20), PRICE DECIMAL(10,2))");
				DataTable lColumns = lConnection.GetSchema("Columns", new[] { null, null, "ITEMS" });
				Assert.Equal(new[] { "ID", "NAME", "PRICE" }, Column(lColumns, "COLUMN_NAME"));
				Assert.Equal(new[] { "INTEGER", "VARCHAR", "DECIMAL" }, Column(lColumns, "DATA_TYPE_NAME"));
				// COLUMN_SIZE is 10 for INTEGER, the length 20 for VARCHAR and the precision 10
				// for DECIMAL(10,2), whose scale 2 is checked next.
				Assert.Equal(new[] { "10", "20", "10" }, Column(lColumns, "COLUMN_SIZE"));
				Assert.Equal("2", Column(lColumns, "Scale")[2]);
				// The PRIMARY KEY column is the one that is not nullable.
				Assert.Equal(new[] { "NO", "YES", "YES" }, Column(lColumns, "IS_NULLABLE"));
				Assert.Equal(new[] { "Integer", "VarChar", "Decimal" }, Column(lColumns, "PROVIDER_TYPE_NAME"));
				Assert.Equal(new[] { "ID" }, Column(lConnection.GetSchema("PrimaryKeys", new[] { null, null, "ITEMS" }), "COLUMN_NAME"));
				// The primary key is also the only indexed column.
				Assert.Equal(new[] { "ID" }, Column(lConnection.GetSchema("Indexes", new[] { null, null, "ITEMS" }), "COLUMN_NAME"));
			}
		}

		[Fact]
		public void ForeignKeysComeFromTheTablesReferences()
		{
			using (U2Connection lConnection = Open())
			{
				Run(lConnection, "CREATE TABLE LAKES (ID INTEGER NOT NULL PRIMARY KEY, NAME VARCHAR(20))");
				Run(lConnection, "CREATE TABLE FISH (ID INTEGER NOT NULL PRIMARY KEY, LAKE_ID INTEGER REFERENCES LAKES(ID) ON DELETE CASCADE, NAME VARCHAR(20))");
				DataRow lKey = Assert.Single(lConnection.GetSchema("ForeignKeys").Rows.Cast<DataRow>());
				// KEY_SEQ 1 marks the first and only column of the key; DELETE_RULE 0 goes with ON
				// DELETE CASCADE, and UPDATE_RULE 3 goes with having no ON UPDATE clause.
				Assert.Equal("LAKES.ID <- FISH.LAKE_ID 1 0 3", lKey["PKTABLE_NAME"] + "." + lKey["PKCOLUMN_NAME"] + " <- " + lKey["FKTABLE_NAME"] + "." + lKey["FKCOLUMN_NAME"]
					+ " " + lKey["KEY_SEQ"] + " " + lKey["DELETE_RULE"] + " " + lKey["UPDATE_RULE"]);
				// The key names are built from the table names, FISH_FK1 and LAKES_PK.
				Assert.Equal(("FISH_FK1", "LAKES_PK", "DEMO"), (lKey["FK_NAME"], lKey["PK_NAME"], lKey["FKTABLE_SCHEMA"]));
			}
		}

		[Fact]
		public void TablePrivilegesAreTheSessionUsersOnTheAccountsTables()
		{
			using (U2Connection lConnection = Open())
			{
				Run(lConnection, "CREATE TABLE LAKES (ID INTEGER PRIMARY KEY)");
				Run(lConnection, "CREATE TABLE FISH (ID INTEGER PRIMARY KEY)");
				DataTable lPrivileges = lConnection.GetSchema("TablePrivileges", new[] { null, null, "FISH" });
				// Only non-empty string cells are joined, so nulls and values of other types in
				// the row do not affect the check.
				Assert.Equal("DEMO FISH demo ALL YES", string.Join(" ", Assert.Single(lPrivileges.Rows.Cast<DataRow>()).ItemArray.Where(v => v is string s && s.Length > 0)));
				// Without a restriction both tables appear, sorted by name.
				Assert.Equal(new[] { "FISH", "LAKES" }, Column(lConnection.GetSchema("TablePrivileges"), "TABLE_NAME"));
				// An unknown table gives an empty result, not an error.
				Assert.Empty(lConnection.GetSchema("TablePrivileges", new[] { null, null, "NONE" }).Rows);
				// No column privileges are listed, even for a column that exists.
				Assert.Empty(lConnection.GetSchema("ColumnPrivileges", new[] { null, null, "FISH", "ID" }).Rows);
			}
		}

		[Fact]
		public void UniDataCollectionsComeFromItsSqlCatalogTables()
		{
			// Replacing UNIVERSE with UNIDATA changes the ServerType, so the same calls read the
			// UniData catalog tables.
			using (U2Connection lConnection = new U2Connection(ConnectionString().Replace("UNIVERSE", "UNIDATA")))
			{
				lConnection.Open();
				Run(lConnection, "CREATE TABLE ITEMS (ID INTEGER PRIMARY KEY, NAME VARCHAR(20))");
				Assert.Equal(new[] { "ITEMS" }, Column(lConnection.GetSchema("Tables"), "TABLE_NAME"));
				DataTable lColumns = lConnection.GetSchema("Columns", new[] { null, null, "ITEMS" });
				Assert.Equal(new[] { "ID", "NAME" }, Column(lColumns, "COLUMN_NAME"));
				// ORDINAL_POSITION counts columns from 1.
				Assert.Equal(new[] { "1", "2" }, Column(lColumns, "ORDINAL_POSITION"));
				Assert.Equal(new[] { "NO", "YES" }, Column(lColumns, "IS_NULLABLE"));
				Assert.Equal(new[] { "ID" }, Column(lConnection.GetSchema("PrimaryKeys", new[] { null, null, "ITEMS" }), "COLUMN_NAME"));
			}
		}

		[Fact]
		public void ProceduresAndTheirParametersComeFromTheCatalogSpace()
		{
			using (U2Connection lConnection = Open())
			{
				DataTable lProcedures = lConnection.GetSchema("Procedures");
				// No procedure is created here, so XTOOLSUB and GETXMLSUB are expected in the
				// catalog of a new account.
				Assert.Contains("XTOOLSUB", Column(lProcedures, "PROCEDURE_NAME"));
				Assert.All(Column(lProcedures, "PROCEDURE_TYPE_NAME"), t => Assert.Equal("SQL_PT_PROCEDURE", t));
				// Index 1 restricts the schema, here "uv", and index 2 names the procedure.
				DataTable lParameters = lConnection.GetSchema("ProcedureParameters", new[] { null, "uv", "GETXMLSUB" });
				Assert.Equal(new[] { "Arg1", "Arg2", "Arg3", "Arg4", "Arg5", "Arg6" }, Column(lParameters, "COLUMN_NAME"));
			}
		}

		[Fact]
		public void NativeConnectionsListFilesAndTheirDictionaries()
		{
			using (U2Connection lConnection = Open(";AccessMode=Native"))
			{
				Assert.Contains("CUSTOMERS", Column(lConnection.GetSchema("Tables"), "TABLE_NAME"));
				DataTable lColumns = lConnection.GetSchema("Columns", new[] { null, null, "CUSTOMERS" });
				// The columns are the dictionary entries of CUSTOMERS, expected in name order with
				// @ID first.
				Assert.Equal(new[] { "@ID", "CITY", "NAME", "PHONES" }, Column(lColumns, "COLUMN_NAME"));
			}
		}

		[Fact]
		public void UseATSelectListsTheColumnsOfTheSelectPhrase()
		{
			Directory.CreateDirectory(Path.Combine(m_Data, "DEMO", "PHRASES"));
			Directory.CreateDirectory(Path.Combine(m_Data, "DEMO", "D_PHRASES"));
			// UseATSelect=true makes the column list come from the @SELECT phrase.
			using (U2Connection lConnection = Open(";AccessMode=Native;UseATSelect=true"))
			{
				UniDictionary lDictionary = lConnection.UniSession.CreateUniDictionary("PHRASES");
				lDictionary.Write("@ID", "D\u00FE0");
				lDictionary.Write("NAME", "D\u00FE1");
				lDictionary.Write("CITY", "D\u00FE2");
				lDictionary.Write("@", "PH\u00FENAME CITY");
				lDictionary.Write("@SELECT", "PH\u00FENAME");
				// @ lists NAME and CITY but @SELECT lists only NAME, and only NAME is returned.
				Assert.Equal(new[] { "NAME" }, Column(lConnection.GetSchema("Columns", new[] { null, null, "PHRASES" }), "COLUMN_NAME"));
			}
		}

		[Fact]
		public void AnUnknownCollectionIsRefused()
		{
			using (U2Connection lConnection = Open())
			{
				// Sequences is not a known collection, so GetSchema throws ArgumentException.
				Assert.Throws<ArgumentException>(() => lConnection.GetSchema("Sequences"));
			}
		}
	}
}
