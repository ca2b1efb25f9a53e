/*
 * Checks the typed U2MetaData API against the test server on m_Server.Port, comparing its native
 * calls with their SQL (Uci) counterparts where both exist. Account builds the UniVerse account
 * the calls share. Tables are created through an ordinary connection that is disposed before the
 * metadata calls read them back. The last test repeats the checks with the server type switched to
 * UniData.
 */
using System.Collections.Generic;
using System.Linq;
using U2.Data.Client;
using U2.Data.Client.U2Metadata;
using Xunit;

namespace BackEnd.Tests.U2
{
	/// <summary>
	/// The typed metadata API (U2MetaData) against the stand-in: accounts, schemas, files, attributes, tables and columns.
	/// </summary>
	public sealed class MetadataTypedTests : AdoServerTests
	{
		private U2Account Account()
		{
			// Builds a UniVerse account named DEMO on the test server, so each test can get a
			// fresh copy and change it, as the UniData test does with ServerType.
			return new U2Account() { ServerName = "127.0.0.1", Port = m_Server.Port.ToString(), UserName = "demo", Password = "demo", AccountName = "DEMO", ServerType = "universe" };
		}

		[Fact]
		public void AccountsSchemasAndFilesOfAServer()
		{
			U2MetaData lMetaData = new U2MetaData();
			// GetAccounts must return exactly one account, named uv, on the same port.
			U2Account lUv = Assert.Single(lMetaData.GetAccounts("127.0.0.1:" + m_Server.Port, "demo", "demo", "universe", ""));
			Assert.Equal("uv", lUv.AccountName);
			Assert.Equal(m_Server.Port.ToString(), lUv.Port);
			U2Account lAccount = Account();
			Assert.Contains("DEMO", lMetaData.GetSchemaUsingUci(lAccount).Select(s => s.SchemaName));
			List<U2File> lFiles = lMetaData.GetFilesUsingUci(lAccount, new U2Schema(lAccount));
			U2File lCustomers = Assert.Single(lFiles, f => f.Name == "CUSTOMERS");
			Assert.EndsWith("D_CUSTOMERS", lCustomers.DictionaryPath);
			// Dictionary files are not listed as files of their own, and each file points to its
			// dictionary through DictionaryPath.
			Assert.DoesNotContain(lFiles, f => f.Name.StartsWith("D_"));
		}

		[Fact]
		public void AttributesComeFromTheDictionaryNativelyAndOverSql()
		{
			U2MetaData lMetaData = new U2MetaData();
			U2Account lAccount = Account();
			U2Schema lSchema = new U2Schema(lAccount);
			U2File lFile = new U2File(lAccount, lSchema, "CUSTOMERS");
			List<U2Attribute> lNative = lMetaData.GetAttributes(lAccount, lSchema, lFile);
			// Native attributes come back sorted by name.
			Assert.Equal(new[] { "@ID", "CITY", "NAME", "PHONES" }, lNative.Select(a => a.Name));
			U2Attribute lPhones = lNative.Single(a => a.Name == "PHONES");
			// Location is a string and LocationInt a number, and the test expects them one apart,
			// 3 and 4, with M for multivalued.
			Assert.Equal(("3", 4, "M"), (lPhones.Location, lPhones.LocationInt, lPhones.SingleORMulti));
			Assert.Equal("NO", lNative.Single(a => a.Name == "@ID").IsNullable);
			List<U2Attribute> lSql = lMetaData.GetAttributesUsingUci(lAccount, lSchema, lFile);
			// The SQL path must give the same names, locations and display names in the same order
			// as the native one.
			Assert.Equal(lNative.Select(a => (a.Name, a.Location, a.DisplayName)), lSql.Select(a => (a.Name, a.Location, a.DisplayName)));
		}

		[Fact]
		public void TablesColumnsAndKeysOverSql()
		{
			using (U2Connection lConnection = Open())
			{
				Run(lConnection, "CREATE TABLE ITEMS (ID INTEGER PRIMARY KEY, NAME VARCHAR(20))");
			}
			U2MetaData lMetaData = new U2MetaData();
			U2Account lAccount = Account();
			U2Schema lSchema = new U2Schema(lAccount);
			// The "%" pattern matches every table, and ITEMS must be the only one.
			Assert.Equal("ITEMS", Assert.Single(lMetaData.GetTables(lAccount, lSchema, "%")).Name);
			List<U2Column> lColumns = lMetaData.GetColumns(lAccount, lSchema, "ITEMS", "");
			// The primary key column ID is not nullable, while NAME is.
			Assert.Equal(new[] { ("ID", "INTEGER", false), ("NAME", "VARCHAR", true) }, lColumns.Select(c => (c.Name, c.DataType, c.IsNullableAsBoolean)));
			// The length given in VARCHAR(20) becomes MaxLength.
			Assert.Equal(20, lColumns[1].MaxLength);
			Assert.Equal("ID", Assert.Single(lMetaData.GetPrimaryKeys(lAccount, lSchema, "ITEMS")).Name);
		}

		[Fact]
		public void SubroutinesAndTheirArgumentsNativelyAndOverSql()
		{
			U2MetaData lMetaData = new U2MetaData();
			U2Account lAccount = Account();
			U2Schema lSchema = new U2Schema(lAccount);
			U2Subroutine lSubroutine = Assert.Single(lMetaData.GetSubroutines(lAccount, lSchema, U2AccessMode.Uci), s => s.Name == "XTOOLSUB");
			Assert.Equal(new[] { "Arg1", "Arg2", "Arg3", "Arg4" }, lMetaData.GetSubroutineParams(lAccount, lSchema, lSubroutine, U2AccessMode.Uci).Select(p => p.Name));
			List<U2Subroutine> lNative = lMetaData.GetSubroutines(lAccount, lSchema, U2AccessMode.Native);
			// The native list comes back in sorted order and must hold the same names as the Uci
			// list.
			Assert.Equal(lMetaData.GetSubroutines(lAccount, lSchema, U2AccessMode.Uci).Select(s => s.Name).Order(), lNative.Select(s => s.Name));
			Assert.Equal(5, lMetaData.GetSubroutineParams(lAccount, lSchema, lNative.Single(s => s.Name == "DBTOXMLXMAP"), U2AccessMode.Native).Count);
		}

		[Fact]
		public void UniDataAccountsFilesAndColumns()
		{
			// Swapping UNIVERSE for UNIDATA in the connection string connects with the other
			// server type.
			using (U2Connection lConnection = new U2Connection(ConnectionString().Replace("UNIVERSE", "UNIDATA")))
			{
				lConnection.Open();
				Run(lConnection, "CREATE TABLE ITEMS (ID INTEGER PRIMARY KEY, NAME VARCHAR(20))");
			}
			U2MetaData lMetaData = new U2MetaData();
			using (U2Connection lConnection = new U2Connection(ConnectionString().Replace("UNIVERSE", "UNIDATA")))
			{
				lConnection.Open();
				// This overload reads the keys through an already open connection instead of an
				// account.
				Assert.Equal("ID", Assert.Single(lMetaData.GetPrimaryKeys(lConnection, "ITEMS")).Name);
			}
			Assert.Equal("demo", Assert.Single(lMetaData.GetAccounts("127.0.0.1:" + m_Server.Port, "demo", "demo", "unidata", "")).AccountName);
			Assert.Equal("demo", Assert.Single(lMetaData.GetAccountsUsingUci("127.0.0.1:" + m_Server.Port, "demo", "demo", "unidata")).AccountName);
			U2Account lAccount = Account();
			// Changing only ServerType points the same account at UniData.
			lAccount.ServerType = "unidata";
			U2Schema lSchema = new U2Schema(lAccount);
			Assert.Contains("CUSTOMERS", lMetaData.GetFiles(lAccount, lSchema).Select(f => f.Name));
			Assert.Contains("CUSTOMERS", lMetaData.GetFilesUsingUci(lAccount, lSchema).Select(f => f.Name));
			List<U2Column> lColumns = lMetaData.GetColumns(lAccount, lSchema, "ITEMS", "");
			// On UniData the INTEGER column reports a MaxLength of 10.
			Assert.Equal(new[] { ("ID", 10), ("NAME", 20) }, lColumns.Select(c => (c.Name, c.MaxLength)));
		}
	}
}
