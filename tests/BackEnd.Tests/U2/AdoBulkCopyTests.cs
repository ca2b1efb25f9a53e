/*
 * Checks U2BulkCopy's guards rather than any copied data: which sources WriteToServer accepts or
 * refuses, and what Close does to the copy and to the connection it was built from.
 */
using System;
using System.Data;
using U2.Data.Client;
using Xunit;

namespace BackEnd.Tests.U2
{
	/// <summary>
	/// U2BulkCopy as far as the first commit wrote it: its checks around the copy (whose body is empty).
	/// </summary>
	public sealed class AdoBulkCopyTests : AdoServerTests
	{
		[Fact]
		public void BulkCopyChecksItsSourceAndState()
		{
			using (U2Connection lConnection = Open())
			{
				DataTable lTable = new DataTable();
				lTable.Columns.Add("ID", typeof(int));
				lTable.Rows.Add(1);
				U2BulkCopy lCopy = new U2BulkCopy(lConnection);
				lCopy.DestinationTableName = "PARTS";
				lCopy.WriteToServer(lTable);
				// An empty row array is accepted, just like the one-row table above.
				lCopy.WriteToServer(new DataRow[0]);
				Assert.Throws<ArgumentNullException>(() => lCopy.WriteToServer((DataTable)null));
				using (U2DataReader lReader = new U2Command("SELECT 1", lConnection).ExecuteReader())
				{
					Assert.Throws<InvalidOperationException>(() => lCopy.WriteToServer(lReader));
				}
				lCopy.Close();
				// Closing the copy leaves the connection open; only the copy refuses writes
				// afterwards.
				Assert.Equal(ConnectionState.Open, lConnection.State);
				Assert.Throws<InvalidOperationException>(() => lCopy.WriteToServer(lTable));
			}
			U2BulkCopy lOwnCopy = new U2BulkCopy(ConnectionString());
			lOwnCopy.Close();
			// A copy built from a connection string also refuses new settings once it is closed.
			Assert.Throws<InvalidOperationException>(() => lOwnCopy.DestinationTableName = "PARTS");
		}
	}
}
