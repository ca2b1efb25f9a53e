/*
 * Tests U2Connection against a server started for each test: opening and closing in SQL and native
 * access mode, pooling, login errors, the connection string after Open, ChangeDatabase, objects
 * made by U2Factory and U2ConnectionStringBuilder, tracing, and listing accounts. Tests make an
 * extra account by creating a subdirectory of m_Data before they connect to it.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Linq;
using U2.Data.Client;
using U2.Data.Client.Common;
using U2.Data.Client.Ucinet;
using Xunit;

namespace BackEnd.Tests.U2
{
	/// <summary>
	/// U2Connection against the stand-in: open and close, pooling, both access modes, the connection string,
	/// changing the database, the factory, listing the databases and tracing.
	/// </summary>
	public sealed class AdoConnectionTests : AdoServerTests
	{
		[Fact]
		public void OpensAndClosesInBothAccessModes()
		{
			U2Connection lConnection = Open();
			Assert.Equal(ConnectionState.Open, lConnection.State);
			Assert.Equal("DEMO", lConnection.Database);
			lConnection.Close();
			Assert.Equal(ConnectionState.Closed, lConnection.State);
			// AccessMode=Native gives the connection an active UniSession.
			U2Connection lNative = Open(";AccessMode=Native");
			Assert.True(lNative.UniSession.IsActive);
			lNative.Close();
			Assert.Equal(ConnectionState.Closed, lNative.State);
		}

		[Fact]
		public void PoolingHandsBackAClosedConnection()
		{
			U2Connection lFirst = Open(";Pooling=true");
			Assert.False(lFirst.IsConnectionFromPool);
			// Close hands the pooled connection back; the second Open with the same string takes
			// it from the pool, and it still runs a query.
			lFirst.Close();
			U2Connection lSecond = Open(";Pooling=true");
			Assert.True(lSecond.IsConnectionFromPool);
			Assert.Equal(1, Convert.ToInt32(Scalar(lSecond, "SELECT 1")));
			lSecond.Close();
		}

		[Fact]
		public void OpenMistakesAreReported()
		{
			// Only the password differs from a working string, so the server refuses the login.
			U2Connection lWrong = new U2Connection(ConnectionString().Replace("Password=demo", "Password=nope"));
			U2Exception lError = Assert.Throws<U2Exception>(() => lWrong.Open());
			Assert.Contains("Login failed", lError.Message);
			// A connection with no connection string cannot open.
			Assert.Throws<InvalidOperationException>(() => new U2Connection().Open());
		}

		[Fact]
		public void ConnectionStringHidesThePasswordAfterOpen()
		{
			using (U2Connection lConnection = Open())
			{
				// After Open the password is dropped from ConnectionString, unless Persist
				// Security Info is true.
				Assert.DoesNotContain("Password=demo", lConnection.ConnectionString);
				Assert.Contains("Database=DEMO", lConnection.ConnectionString);
			}
			using (U2Connection lPersisted = Open(";Persist Security Info=true"))
			{
				Assert.Contains("Password=demo", lPersisted.ConnectionString);
			}
		}

		[Fact]
		public void ChangeDatabaseMovesToAnotherAccount()
		{
			Directory.CreateDirectory(Path.Combine(m_Data, "DEMO2"));
			using (U2Connection lConnection = Open())
			{
				Run(lConnection, "CREATE TABLE ONLYDEMO (ID INTEGER)");
				lConnection.ChangeDatabase("DEMO2");
				Assert.Equal("DEMO2", lConnection.Database);
				// ONLYDEMO was created in DEMO, so after the switch it is not found.
				Assert.Throws<U2Exception>(() => Scalar(lConnection, "SELECT COUNT(*) FROM ONLYDEMO"));
			}
		}

		[Fact]
		public void BuilderAndFactoryMakeWorkingObjects()
		{
			U2ConnectionStringBuilder lBuilder = new U2ConnectionStringBuilder();
			lBuilder.Server = "127.0.0.1";
			lBuilder.Database = "DEMO";
			lBuilder.UserID = "demo";
			lBuilder.Password = "demo";
			lBuilder.ServerType = "UNIVERSE";
			DbProviderFactory lFactory = U2Factory.Instance;
			using (DbConnection lConnection = lFactory.CreateConnection())
			{
				// The builder is given no port, so the server's port is appended to its string.
				lConnection.ConnectionString = lBuilder.ConnectionString + ";Port=" + m_Server.Port;
				lConnection.Open();
				DbCommand lCommand = lFactory.CreateCommand();
				lCommand.Connection = lConnection;
				lCommand.CommandText = "SELECT ? + 1";
				// The factory's parameter has no name; it fills the only ? mark, and 41 + 1 gives
				// 42.
				DbParameter lParameter = lFactory.CreateParameter();
				lParameter.Value = 41;
				lCommand.Parameters.Add(lParameter);
				Assert.Equal(42, Convert.ToInt32(lCommand.ExecuteScalar()));
			}
		}

		[Fact]
		public void TracingWritesTheCallsWhenSwitchedOn()
		{
			StringWriter lTrace = new StringWriter();
			TextWriterTraceListener lListener = new TextWriterTraceListener(lTrace);
			Trace.Listeners.Add(lListener);
			// The switch and Trace.Listeners are process-wide, so the finally turns tracing off
			// and removes the listener even when the query fails.
			UniTrace.UniTraceSwitch.Level = TraceLevel.Verbose;
			try
			{
				using (U2Connection lConnection = Open())
				{
					Scalar(lConnection, "SELECT 1");
				}
			}
			finally
			{
				UniTrace.UniTraceSwitch.Level = TraceLevel.Off;
				Trace.Listeners.Remove(lListener);
			}
			// The traced text stays in the StringWriter after the listener has been removed.
			Assert.Contains("U2Login()", lTrace.ToString());
			Assert.Contains("U2Command::ExecuteScalar SELECT 1", lTrace.ToString());
		}

		[Fact]
		public void DatabasesAreListed()
		{
			Directory.CreateDirectory(Path.Combine(m_Data, "SALES"));
			// The port is passed as a string; SALES is listed once its directory exists, next to
			// DEMO.
			DataTable lDatabases = UciEnv.EnumerateU2DBs("127.0.0.1", m_Server.Port.ToString(), "demo", "demo");
			Assert.Contains(lDatabases.Rows.Cast<DataRow>(), r => (string)r["DatabaseName"] == "SALES");
			Assert.Contains(lDatabases.Rows.Cast<DataRow>(), r => (string)r["DatabaseName"] == "DEMO");
			using (U2Connection lConnection = new U2Connection(ConnectionString().Replace("Database=DEMO", "Database=SALES")))
			{
				lConnection.Open();
				// A connection to SALES lists both accounts in its SchemaCollection.
				Assert.Contains("SALES", lConnection.SchemaCollection.Cast<string>());
				Assert.Contains("DEMO", lConnection.SchemaCollection.Cast<string>());
			}
		}
	}
}
