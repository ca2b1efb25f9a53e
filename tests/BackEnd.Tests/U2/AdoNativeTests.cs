using System;
using System.Collections.Generic;
using U2.Data.Client;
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
					Assert.Equal(3, lReader.FieldCount);
					while (lReader.Read())
					{
						lRows.Add(lReader.GetString(0) + "|" + lReader.GetString(1) + "|" + lReader.GetString(2));
					}
					Assert.Equal("NAME", lReader.GetSchemaTable().Rows[1]["ColumnName"]);
				}
				Assert.Equal(new[] { "1|Ann Smith|Denver", "2|Bob Jones|Boston", "3|Cy Brown|Austin" }, lRows);
				lCommand.CommandText = "SELECT NAME FROM CUSTOMERS WHERE CITY = 'Boston'";
				Assert.Equal("Bob Jones", lCommand.ExecuteScalar());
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
				Assert.Contains("Line:1", lError.Message);
			}
		}
	}
}
