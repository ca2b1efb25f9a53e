/*
 * Gets the UniVerse reader from U2EDMFactoryImpl and runs keyword commands through it: the command
 * text names what to list, and its single "%" parameter matches every name. Each test first
 * creates its tables or view, then reads the lists back through a DbDataReader.
 */
using System.Collections.Generic;
using System.Data.Common;
using U2.Data.Client;
using U2.Data.Client.Common;
using U2.Data.Client.EDMDesigner;
using Xunit;

namespace BackEnd.Tests.U2
{
	/// <summary>
	/// The Entity Data Model designer's reader of a UniVerse server, as its factory hands it out, against the stand-in.
	/// </summary>
	public sealed class MetadataEdmTests : AdoServerTests
	{
		[Fact]
		public void TheDesignersReaderListsTablesAndColumns()
		{
			using (U2Connection lConnection = Open())
			{
				Run(lConnection, "CREATE TABLE ITEMS (ID INTEGER PRIMARY KEY, NAME VARCHAR(20))");
				IGetEDMDbReader lReader = new U2EDMFactoryImpl().GetU2DbReader(EnumServerType.UNIVERSE);
				U2Command lCommand = new U2Command("LINQ EDM U2 GET TABLES", lConnection);
				lCommand.Parameters.Add(new U2Parameter("p0", "%"));
				using (DbDataReader lTables = lReader.GetDbDataReader(lCommand))
				{
					// Only the table just created exists, so there is one row and then the end.
					Assert.True(lTables.Read());
					Assert.Equal("ITEMS", lTables["Name"]);
					Assert.False(lTables.Read());
				}
				// The three phrases in one text ask for the columns, and the rows start with the
				// columns of ITEMS in the order they were declared.
				lCommand.CommandText = "LINQ EDM U2 GET COLUMNS_TABLES LINQ EDM U2 GET COLUMNS_VIEWS LINQ EDM U2 GET TABLES";
				using (DbDataReader lColumns = lReader.GetDbDataReader(lCommand))
				{
					Assert.True(lColumns.Read());
					// ID is the primary key, so it is not nullable.
					Assert.Equal(("ITEMS", "ID", false), (lColumns["Table"], lColumns["Name"], lColumns["IsNullable"]));
					Assert.True(lColumns.Read());
					// MaxLength is the 20 from VARCHAR(20).
					Assert.Equal(("NAME", "VARCHAR", 20), (lColumns["Name"], lColumns["DataType"], lColumns["MaxLength"]));
				}
			}
		}

		[Fact]
		public void TheDesignersReaderListsViewsAndTheirColumns()
		{
			using (U2Connection lConnection = Open())
			{
				Run(lConnection, "CREATE TABLE ITEMS (ID INTEGER PRIMARY KEY, NAME VARCHAR(20))");
				Run(lConnection, "CREATE VIEW NAMES AS SELECT NAME FROM ITEMS");
				IGetEDMDbReader lReader = new U2EDMFactoryImpl().GetU2DbReader(EnumServerType.UNIVERSE);
				U2Command lCommand = new U2Command("LINQ EDM U2 GET VIEWS", lConnection);
				lCommand.Parameters.Add(new U2Parameter("p0", "%"));
				using (DbDataReader lViews = lReader.GetDbDataReader(lCommand))
				{
					Assert.True(lViews.Read());
					Assert.Equal("NAMES", lViews["Name"]);
				}
				// Extra spaces between the phrases are accepted; every row is collected because
				// the place of the view's columns among the others is not asserted.
				lCommand.CommandText = "LINQ EDM U2 GET COLUMNS_VIEWS         LINQ EDM U2 GET COLUMNS_TABLES LINQ EDM U2 GET VIEWS";
				using (DbDataReader lColumns = lReader.GetDbDataReader(lCommand))
				{
					List<(object, object)> lRead = new List<(object, object)>();
					while (lColumns.Read())
					{
						lRead.Add((lColumns["Table"], lColumns["Name"]));
					}
					Assert.Contains(("NAMES", "NAME"), lRead);
				}
			}
		}
	}
}
