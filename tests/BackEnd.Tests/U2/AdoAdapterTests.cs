/*
 * Runs ADO.NET-style round trips against a U2 server through the base class's Open and Run
 * helpers. The tests fill DataTables with U2DataAdapter and let U2CommandBuilder supply the
 * statements Update runs. They also bind dates, times and timestamps both as typed parameters and
 * as literals, and read query rows as an XML stream. Each test creates its tables on a connection
 * it opens and disposes within the test.
 */
using System;
using System.Data;
using System.Xml.Linq;
using U2.Data.Client;
using Xunit;

namespace BackEnd.Tests.U2
{
	/// <summary>
	/// A DataTable's changes written back by U2DataAdapter.Update, with the statements U2CommandBuilder writes.
	/// </summary>
	public sealed class AdoAdapterTests : AdoServerTests
	{
		[Fact]
		public void UpdateWritesTheTableChanges()
		{
			using (U2Connection lConnection = Open())
			{
				Run(lConnection, "CREATE TABLE PARTS (ID INTEGER, NAME VARCHAR(20))");
				Run(lConnection, "INSERT INTO PARTS VALUES (1, 'bolt')");
				Run(lConnection, "INSERT INTO PARTS VALUES (2, 'nut')");
				U2DataAdapter lAdapter = new U2DataAdapter(new U2Command("SELECT ID, NAME FROM PARTS", lConnection));
				// Constructing the builder attaches it to the adapter, which gives Update its
				// insert, update and delete statements; the same holds where the builder is
				// created and discarded further on.
				U2CommandBuilder lBuilder = new U2CommandBuilder(lAdapter);
				DataTable lTable = new DataTable();
				Assert.Equal(2, lAdapter.Fill(lTable));
				lTable.Rows[0]["NAME"] = "screw";
				lTable.Rows[1].Delete();
				lTable.Rows.Add(3, "washer");
				// One changed, one deleted and one added row make three affected rows.
				Assert.Equal(3, lAdapter.Update(lTable));
				// The generated insert lists the columns in select order and uses positional ?
				// placeholders.
				Assert.Equal("INSERT INTO PARTS (ID, NAME) VALUES (?, ?)", lBuilder.GetInsertCommand().CommandText);
				DataTable lAfter = new DataTable();
				lAdapter.Fill(lAfter);
				// Read back sorted by ID: row 1 renamed, row 2 gone, row 3 added.
				Assert.Equal("1 screw;3 washer", string.Join(";", Array.ConvertAll(lAfter.Select("", "ID"), r => r["ID"] + " " + r["NAME"])));
				lConnection.Close();
				// DeriveParameters must throw InvalidOperationException once the connection is
				// closed.
				Assert.Throws<InvalidOperationException>(() => U2CommandBuilder.DeriveParameters(lAdapter.SelectCommand));
			}
		}

		[Fact]
		public void DatesCompareWhicheverWayTheyAreBound()
		{
			using (U2Connection lConnection = Open())
			{
				Run(lConnection, "CREATE TABLE B (ID INTEGER, NAME VARCHAR(30), WEIGHT DECIMAL(8,3), SEEN DATE, AT TIME, STAMP TIMESTAMP)");
				// Row 1 is bound from typed values, including DateTime, TimeSpan and decimal,
				// while row 2 below uses literals; the updates must then find both rows by their
				// original values.
				Run(lConnection, "INSERT INTO B VALUES (?, ?, ?, ?, ?, ?)", 1, "owl", 1.5m, new DateTime(2025, 11, 30), new TimeSpan(10, 30, 0), new DateTime(2025, 11, 30, 10, 30, 0));
				Run(lConnection, "INSERT INTO B VALUES (2, 'elk', 2, '2025-12-01', '08:00:00', '2025-12-01')");
				U2DataAdapter lAdapter = new U2DataAdapter(new U2Command("SELECT ID, NAME, WEIGHT, SEEN, AT, STAMP FROM B", lConnection));
				new U2CommandBuilder(lAdapter);
				DataTable lTable = new DataTable();
				lAdapter.Fill(lTable);
				lTable.Rows[0]["NAME"] = "barn owl";
				lTable.Rows[1]["NAME"] = "moose";
				Assert.Equal(2, lAdapter.Update(lTable));
				// After the update the timestamp still holds its time of day.
				Assert.Equal(new DateTime(2025, 11, 30, 10, 30, 0), lTable.Rows[0]["STAMP"]);
				// An untyped DateTime parameter must match the DATE column of row 1 only.
				Assert.Equal(1, Run(lConnection, "UPDATE B SET NAME = NAME WHERE SEEN = ?", new DateTime(2025, 11, 30)));
				U2Command lCommand = new U2Command("SELECT NAME, SEEN FROM B WHERE SEEN = ? AND AT < ?", lConnection);
				// Here the date is bound with DbType.Date and the time as a bare TimeSpan; 08:00
				// is before 09:00, so only row 2 matches.
				lCommand.Parameters.Add(new U2Parameter("seen", new DateTime(2025, 12, 1)) { DbType = DbType.Date });
				lCommand.Parameters.Add(new U2Parameter("at", new TimeSpan(9, 0, 0)));
				using (U2DataReader lReader = lCommand.ExecuteReader())
				{
					Assert.True(lReader.Read());
					Assert.Equal(("moose", new DateTime(2025, 12, 1)), (lReader.GetString(0), lReader.GetDateTime(1)));
				}
			}
		}

		[Fact]
		public void QueryRowsComeAsAnXmlStream()
		{
			using (U2Connection lConnection = Open())
			{
				Run(lConnection, "CREATE TABLE PARTS (ID INTEGER, NAME VARCHAR(20))");
				Run(lConnection, "INSERT INTO PARTS VALUES (1, 'bolt')");
				U2Command lCommand = new U2Command("SELECT ID, NAME FROM PARTS", lConnection);
				// With _xmlRoot set, ExecuteStream writes each row as a Part element under the
				// document root, with one child per column.
				lCommand._xmlRoot = "Part";
				Assert.Equal("bolt", XDocument.Load(lCommand.ExecuteStream()).Root.Element("Part").Element("NAME").Value);
				U2InternalXmlCommand lXmlCommand = new U2InternalXmlCommand(lConnection);
				// RootTag takes a bare element name, so a value with angle brackets is refused
				// with an ArgumentException.
				Assert.ThrowsAny<ArgumentException>(() => lXmlCommand.RootTag = "<Part>");
			}
		}
	}
}
