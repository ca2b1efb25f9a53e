/*
 * Gives each test its own U2ServerHost over a new temporary directory, then tests SQL through
 * U2Command and U2DataReader. xUnit builds a new instance for every test, so the constructor
 * starts a server and Dispose stops it and deletes its data, and tests never share rows. Open, Run
 * and Scalar all build on ConnectionString, which points at this instance's server and the account
 * DEMO.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using U2.Data.Client;
using U2.Data.Client.UO;
using U2Server;
using Xunit;

namespace BackEnd.Tests.U2
{
	/// <summary>
	/// Starts the U2 server stand-in in-process on a free port over a fresh store (account DEMO, user demo/demo),
	/// for the ADO.NET, metadata and UniObjects tests.
	/// </summary>
	public abstract class AdoServerTests : IDisposable
	{
		/// <summary>
		/// A Guid in "N" form makes the directory name unique for each test instance.
		/// </summary>
		protected readonly string m_Data = Path.Combine(Path.GetTempPath(), "u2-" + Guid.NewGuid().ToString("N"));
		protected readonly U2ServerHost m_Server;

		protected AdoServerTests()
		{
			// Port 0 is passed in, and ConnectionString reads back the port actually used from
			// m_Server.Port.
			m_Server = U2ServerHost.Start(0, m_Data);
		}

		public void Dispose()
		{
			// The server is stopped first, so the directory and every account a test created in it
			// are deleted only after nothing serves from them.
			m_Server.Dispose();
			Directory.Delete(m_Data, true);
		}

		protected string ConnectionString(string pExtra = "")
		{
			// pExtra is appended as it is, so it must begin with ';', as in ";AccessMode=Native".
			return "Server=127.0.0.1;Port=" + m_Server.Port + ";Database=DEMO;User ID=demo;Password=demo;ServerType=UNIVERSE" + pExtra;
		}

		protected U2Connection Open(string pExtra = "")
		{
			U2Connection lConnection = new U2Connection(ConnectionString(pExtra));
			lConnection.Open();
			return lConnection;
		}

		/// <summary>
		/// Names each value p0, p1 and so on from the collection's count at that moment; the SQL
		/// uses ? marks, so the order of values matters and the names do not. Returns
		/// ExecuteNonQuery's row count.
		/// </summary>
		protected static int Run(U2Connection pConnection, string pSql, params object[] pValues)
		{
			U2Command lCommand = pConnection.CreateCommand();
			lCommand.CommandText = pSql;
			foreach (object lValue in pValues)
			{
				lCommand.Parameters.Add(new U2Parameter("p" + lCommand.Parameters.Count, lValue));
			}
			return lCommand.ExecuteNonQuery();
		}

		protected static object Scalar(U2Connection pConnection, string pSql)
		{
			return new U2Command(pSql, pConnection).ExecuteScalar();
		}
	}

	/// <summary>
	/// SQL through U2Command and U2DataReader: statements, queries, parameters and transactions.
	/// </summary>
	public sealed class AdoCommandTests : AdoServerTests
	{
		[Fact]
		public void StatementsChangeRows()
		{
			using (U2Connection lConnection = Open())
			{
				// A CREATE statement reports -1 rows, not 0.
				Assert.Equal(-1, Run(lConnection, "CREATE TABLE ITEMS (ID INTEGER, NAME VARCHAR(20))"));
				Assert.Equal(1, Run(lConnection, "INSERT INTO ITEMS VALUES (1, 'bolt')"));
				Assert.Equal(1, Run(lConnection, "INSERT INTO ITEMS VALUES (2, 'nut')"));
				// Both rows are changed, so 2; the scalar below shows that || appended '!'.
				Assert.Equal(2, Run(lConnection, "UPDATE ITEMS SET NAME = NAME || '!'"));
				Assert.Equal(1, Run(lConnection, "DELETE FROM ITEMS WHERE ID = 1"));
				Assert.Equal(1, Convert.ToInt32(Scalar(lConnection, "SELECT COUNT(*) FROM ITEMS")));
				Assert.Equal("nut!", Scalar(lConnection, "SELECT NAME FROM ITEMS"));
			}
		}

		[Fact]
		public void ReaderGivesTypedValuesAndSchema()
		{
			using (U2Connection lConnection = Open())
			{
				Run(lConnection, "CREATE TABLE ORDERS (ID INTEGER, CUSTOMER VARCHAR(30), TOTAL DECIMAL(10,2), RATE DOUBLE, DUE DATE, NOTE VARCHAR(10))");
				Run(lConnection, "INSERT INTO ORDERS VALUES (?, ?, ?, ?, ?, ?)", 7, "Ann", 12.5m, 0.25, new DateTime(2024, 3, 15), DBNull.Value);
				using (U2DataReader lReader = new U2Command("SELECT ID, CUSTOMER, TOTAL, RATE, DUE, NOTE FROM ORDERS", lConnection).ExecuteReader())
				{
					Assert.Equal(6, lReader.FieldCount);
					Assert.Equal("TOTAL", lReader.GetName(2));
					// GetOrdinal finds DUE from "due", so the lookup ignores case.
					Assert.Equal(4, lReader.GetOrdinal("due"));
					Assert.True(lReader.Read());
					Assert.Equal(7, lReader.GetInt32(0));
					Assert.Equal("Ann", lReader.GetString(1));
					Assert.Equal(12.50m, lReader.GetDecimal(2));
					Assert.Equal(0.25, lReader.GetDouble(3));
					Assert.Equal(new DateTime(2024, 3, 15), lReader.GetDateTime(4));
					Assert.True(lReader.IsDBNull(5));
					Assert.False(lReader.Read());
					// The schema table is still available after Read has returned false, and its
					// rows follow the select's column order.
					DataTable lSchema = lReader.GetSchemaTable();
					Assert.Equal("CUSTOMER", lSchema.Rows[1]["ColumnName"]);
					Assert.Equal(typeof(decimal), lSchema.Rows[2]["DataType"]);
				}
				// 5000000000 is above Int32.MaxValue, so this row's ID is read with GetInt64.
				Run(lConnection, "INSERT INTO ORDERS VALUES (5000000000, 'Bob', NULL, 0.5, '2024-03-16', 'x')");
				CultureInfo lCulture = CultureInfo.CurrentCulture;
				// de-DE writes a comma as the decimal separator, so reading 12.50 and 0.25 must
				// not depend on the current culture; the finally restores the culture for later
				// tests on this thread.
				CultureInfo.CurrentCulture = new CultureInfo("de-DE");
				try
				{
					using (U2DataReader lReader = new U2Command("SELECT ID, TOTAL, RATE FROM ORDERS ORDER BY ID", lConnection).ExecuteReader())
					{
						Assert.True(lReader.Read());
						Assert.Equal((12.50m, 0.25), (lReader.GetDecimal(1), lReader.GetDouble(2)));
						Assert.True(lReader.Read());
						// The NULL TOTAL comes back from GetValue as DBNull.Value, cast to object
						// so both tuples have the same types.
						Assert.Equal((5000000000L, (object)DBNull.Value), (lReader.GetInt64(0), lReader.GetValue(1)));
					}
				}
				finally
				{
					CultureInfo.CurrentCulture = lCulture;
				}
			}
		}

		[Fact]
		public void ParametersBindByPosition()
		{
			using (U2Connection lConnection = Open())
			{
				Run(lConnection, "CREATE TABLE PEOPLE (NAME VARCHAR(20), CITY VARCHAR(20))");
				Run(lConnection, "INSERT INTO PEOPLE VALUES (?, ?)", "Ann", "Oslo");
				Run(lConnection, "INSERT INTO PEOPLE VALUES (?, ?)", "Bob", DBNull.Value);
				U2Command lQuery = new U2Command("SELECT NAME FROM PEOPLE WHERE CITY = ? OR (? = 'none' AND CITY IS NULL)", lConnection);
				// The names "city" and "none" appear nowhere in the SQL; the values bind by
				// position to the two ? marks.
				lQuery.Parameters.Add(new U2Parameter("city", "Oslo"));
				lQuery.Parameters.Add(new U2Parameter("none", "x"));
				Assert.Equal("Ann", lQuery.ExecuteScalar());
				// A null first value cannot match 'Oslo', and "none" turns on the second branch,
				// so only the row whose CITY was stored as NULL is found.
				lQuery.Parameters[0].Value = null;
				lQuery.Parameters[1].Value = "none";
				Assert.Equal("Bob", lQuery.ExecuteScalar());
			}
		}

		[Fact]
		public void TransactionCommitsOrRollsBack()
		{
			using (U2Connection lConnection = Open())
			{
				Run(lConnection, "CREATE TABLE LEDGER (AMOUNT INTEGER)");
				// Run never sets the command's Transaction, yet the rollback below must undo its
				// insert, so statements join the connection's open transaction.
				U2Transaction lKept = lConnection.BeginTransaction();
				Run(lConnection, "INSERT INTO LEDGER VALUES (10)");
				lKept.Commit();
				U2Transaction lUndone = lConnection.BeginTransaction();
				Run(lConnection, "INSERT INTO LEDGER VALUES (20)");
				lUndone.Rollback();
				// 10 shows that the committed row is kept and the rolled-back 20 is gone.
				Assert.Equal(10, Convert.ToInt32(Scalar(lConnection, "SELECT SUM(AMOUNT) FROM LEDGER")));
			}
			using (U2Connection lNative = Open(";AccessMode=Native"))
			{
				UniFile lFile = lNative.UniSession.CreateUniFile("CUSTOMERS");
				U2Transaction lKept = lNative.BeginTransaction();
				lFile.Write("77", "Kept");
				lKept.Commit();
				U2Transaction lUndone = lNative.BeginTransaction();
				lFile.Write("78", "Undone");
				lUndone.Rollback();
				Assert.Equal("Kept", lFile.Read("77").StringValue);
				// The key written in the rolled-back transaction no longer exists, so reading it
				// throws.
				Assert.Throws<UniFileException>(() => lFile.Read("78"));
			}
		}

		[Fact]
		public void HarmlessMistakesAreReported()
		{
			U2Connection lClosed = new U2Connection(ConnectionString());
			Assert.Throws<InvalidOperationException>(() => new U2Command("SELECT 1", lClosed).ExecuteNonQuery());
			using (U2Connection lConnection = Open())
			{
				U2DataReader lReader = new U2Command("SELECT 1", lConnection).ExecuteReader();
				Assert.True(lReader.Read());
				Assert.False(lReader.Read());
				// Reading past the end keeps returning false rather than throwing.
				Assert.False(lReader.Read());
				lReader.Close();
				// The misspelled keyword fails on the server, and the server's text reaches
				// U2Exception.Message.
				U2Exception lError = Assert.Throws<U2Exception>(() => Run(lConnection, "SELEC * FROM NOWHERE"));
				Assert.Contains("syntax error", lError.Message);
			}
		}
	}
}
