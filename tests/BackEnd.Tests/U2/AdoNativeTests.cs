/*
 * Runs SQL over a connection opened with the AccessMode=Native option and checks the rows, counts
 * and errors that come back. Each test opens its own connection through the base class's Open and
 * disposes it at the end. The private Read helper turns each row into one string joined with "|",
 * so one assertion checks both the values and their order. The expected rows assume CUSTOMERS
 * starts with records 1, 2 and 3.
 */
using System;
using System.Collections.Generic;
using System.IO;
using U2.Data.Client;
using U2.Data.Client.UO;
using Xunit;

namespace BackEnd.Tests.U2
{
	/// <summary>
	/// SQL read over a native (UniObjects) connection against the stand-in: the file's records through the session.
	/// </summary>
	public sealed class AdoNativeTests : AdoServerTests
	{
		[Fact]
		public void ASelectOverANativeConnectionReadsTheFilesRecords()
		{
			using (U2Connection lConnection = Open(";AccessMode=Native"))
			{
				U2Command lCommand = lConnection.CreateCommand();
				lCommand.CommandText = "SELECT \"@ID\", NAME, CITY FROM CUSTOMERS";
				List<string> lRows = new List<string>();
				using (U2DataReader lReader = lCommand.ExecuteReader())
				{
					// Three columns are selected, and the quoted "@ID" column counts as one of
					// them.
					Assert.Equal(3, lReader.FieldCount);
					while (lReader.Read())
					{
						lRows.Add(lReader.GetString(0) + "|" + lReader.GetString(1) + "|" + lReader.GetString(2));
					}
					// The schema table has one row per column in select order, so row 1 describes
					// NAME.
					Assert.Equal("NAME", lReader.GetSchemaTable().Rows[1]["ColumnName"]);
				}
				// There is no ORDER BY, so this pins the order the records come back in: by key, 1
				// to 3.
				Assert.Equal(new[] { "1|Ann Smith|Denver", "2|Bob Jones|Boston", "3|Cy Brown|Austin" }, lRows);
				lCommand.CommandText = "SELECT NAME FROM CUSTOMERS WHERE CITY = 'Boston'";
				// ExecuteScalar gives the first column of the first row, and the WHERE leaves
				// exactly one record.
				Assert.Equal("Bob Jones", lCommand.ExecuteScalar());
				lCommand.CommandText = "SELECT NAME, 'x' FROM CUSTOMERS WHERE CITY = 'Boston'";
				// The extra literal column does not change the scalar, because only the first
				// column is returned.
				Assert.Equal("Bob Jones", lCommand.ExecuteScalar());
			}
		}

		[Fact]
		public void ASelectOverANativeConnectionIsSortedByItsOrderBy()
		{
			using (U2Connection lConnection = Open(";AccessMode=Native"))
			{
				// DESC reverses the order that NAME would sort in.
				Assert.Equal(new[] { "Cy Brown", "Bob Jones", "Ann Smith" }, Read(lConnection, "SELECT NAME FROM CUSTOMERS ORDER BY NAME DESC"));
			}
		}

		[Fact]
		public void InsertUpdateAndDeleteOverANativeConnectionWriteTheFilesRecords()
		{
			using (U2Connection lConnection = Open(";AccessMode=Native"))
			{
				Assert.Equal(1, Run(lConnection, "INSERT INTO CUSTOMERS (\"@ID\", NAME, CITY) VALUES ('4', 'Di Green', 'Boston')"));
				// After the insert, records 2 and 4 are in Boston, so two rows are updated.
				Assert.Equal(2, Run(lConnection, "UPDATE CUSTOMERS SET CITY = 'Salem' WHERE CITY = 'Boston'"));
				Assert.Equal(1, Run(lConnection, "DELETE FROM CUSTOMERS WHERE NAME = 'Cy Brown'"));
				// With no WHERE, every remaining record counts: four records minus the one deleted
				// leaves 3.
				Assert.Equal(3, Run(lConnection, "UPDATE CUSTOMERS SET PHONES = ''"));
				// Record 3 is gone, and both former Boston records now read Salem.
				Assert.Equal(new[] { "1|Denver", "2|Salem", "4|Salem" }, Read(lConnection, "SELECT \"@ID\", CITY FROM CUSTOMERS"));
				U2Command lInsert = new U2Command("INSERT INTO CUSTOMERS (\"@ID\", NAME, CITY) VALUES (@KEY, @NAME, 'Reno')", lConnection);
				lInsert.Parameters.Add(new U2Parameter("@KEY", "5"));
				lInsert.Parameters.Add(new U2Parameter("@NAME", "Ed Hill"));
				Assert.Equal(1, lInsert.ExecuteNonQuery());
				// Only the key changes, and the same command is run again, so a second record with
				// the same NAME is written.
				lInsert.Parameters["@KEY"].Value = "6";
				Assert.Equal(1, lInsert.ExecuteNonQuery());
				Assert.Equal(new[] { "5|Ed Hill", "6|Ed Hill" }, Read(lConnection, "SELECT \"@ID\", NAME FROM CUSTOMERS WHERE CITY = 'Reno'"));
				U2Command lDelete = new U2Command("DELETE FROM CUSTOMERS WHERE NAME = @NAME", lConnection);
				lDelete.Parameters.Add(new U2Parameter("@NAME", "Ed Hill"));
				// The parameterised DELETE matches both records inserted above, 5 and 6.
				Assert.Equal(2, lDelete.ExecuteNonQuery());
			}
		}

		[Fact]
		public void AnUpdateOnACommandThatReadASelectWritesTheRecordsItRead()
		{
			using (U2Connection lConnection = Open(";AccessMode=Native"))
			{
				U2Command lCommand = lConnection.CreateCommand();
				lCommand.CommandText = "SELECT NAME FROM CUSTOMERS WHERE CITY = 'Boston'";
				Assert.Equal("Bob Jones", lCommand.ExecuteScalar());
				lCommand.CommandText = "UPDATE CUSTOMERS SET CITY = 'Salem'";
				// The UPDATE has no WHERE but still reports 1, because the command last read only
				// the Boston record.
				Assert.Equal(1, lCommand.ExecuteNonQuery());
				// Only record 2 changed, and Denver and Austin keep their values.
				Assert.Equal(new[] { "Denver", "Salem", "Austin" }, Read(lConnection, "SELECT CITY FROM CUSTOMERS"));
			}
		}

		[Fact]
		public void AnIDescriptorColumnHasTheValueItGivesForTheRecord()
		{
			// The data and dictionary directories are created before the connection opens, so
			// NATIVE_ORDERS exists for the session.
			Directory.CreateDirectory(Path.Combine(m_Data, "DEMO", "NATIVE_ORDERS"));
			Directory.CreateDirectory(Path.Combine(m_Data, "DEMO", "D_NATIVE_ORDERS"));
			using (U2Connection lConnection = Open(";AccessMode=Native"))
			{
				UniDictionary lDictionary = lConnection.UniSession.CreateUniDictionary("NATIVE_ORDERS");
				lDictionary.Write("@ID", "D\u00FE0");
				lDictionary.Write("QTY", "D\u00FE1");
				lDictionary.Write("PRICE", "D\u00FE2");
				// TOTAL is an I-type entry whose expression multiplies QTY by PRICE, so the record
				// inserted below with 3 and 5 reads 15.
				lDictionary.Write("TOTAL", "I\u00FEQTY * PRICE");
				Run(lConnection, "INSERT INTO NATIVE_ORDERS (\"@ID\", QTY, PRICE) VALUES ('1', '3', '5')");
				Assert.Equal(new[] { "1|15" }, Read(lConnection, "SELECT \"@ID\", TOTAL FROM NATIVE_ORDERS"));
			}
		}

		[Fact]
		public void NativeWritesInATransactionThatRollsBackAreUndone()
		{
			using (U2Connection lConnection = Open(";AccessMode=Native"))
			{
				U2Transaction lTransaction = lConnection.BeginTransaction();
				Assert.Equal(1, Run(lConnection, "UPDATE CUSTOMERS SET CITY = 'Salem' WHERE \"@ID\" = '1'"));
				Assert.Equal(new[] { "Salem" }, Read(lConnection, "SELECT CITY FROM CUSTOMERS WHERE NAME = 'Ann Smith'"));
				// The update ran inside the transaction, so the rollback brings back the Denver
				// value.
				lTransaction.Rollback();
				Assert.Equal(new[] { "Denver" }, Read(lConnection, "SELECT CITY FROM CUSTOMERS WHERE NAME = 'Ann Smith'"));
			}
		}

		[Fact]
		public void ASelectThatDoesNotParseIsRefusedWithWhereItStops()
		{
			using (U2Connection lConnection = Open(";AccessMode=Native"))
			{
				U2Command lCommand = lConnection.CreateCommand();
				lCommand.CommandText = "SELECT NAME FROM CUSTOMERS WHERE";
				Exception lError = Assert.ThrowsAny<Exception>(() => lCommand.ExecuteReader());
				// The WHERE has no condition, so the parse stops and the message must name the
				// position with Line:1.
				Assert.Contains("Line:1", lError.Message);
			}
		}

		/// <summary>
		/// Runs pSql on a new command and reads every column of every row as a string.
		/// </summary>
		private static List<string> Read(U2Connection pConnection, string pSql)
		{
			List<string> lRows = new List<string>();
			using (U2DataReader lReader = new U2Command(pSql, pConnection).ExecuteReader())
			{
				while (lReader.Read())
				{
					string[] lValues = new string[lReader.FieldCount];
					for (int i = 0; i < lValues.Length; i++)
					{
						lValues[i] = lReader.GetString(i);
					}
					lRows.Add(string.Join("|", lValues));
				}
			}
			return lRows;
		}
	}
}
