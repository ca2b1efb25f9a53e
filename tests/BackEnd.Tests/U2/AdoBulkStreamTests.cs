/*
 * Reads a 15-character VARCHAR value in pieces, through the reader's GetBytes and GetChars and
 * through U2Blob and U2Clob built over column streams of the same command. The reader is moved to
 * the second row before any part is read.
 */
using System;
using System.Text;
using U2.Data.Client;
using U2.Data.ClientTypes;
using Xunit;

namespace BackEnd.Tests.U2
{
	/// <summary>
	/// Large values read in parts: the reader's GetBytes/GetChars, and the column streams under U2Blob/U2Clob.
	/// </summary>
	public sealed class AdoBulkStreamTests : AdoServerTests
	{
		[Fact]
		public void ColumnsAreReadInParts()
		{
			using (U2Connection lConnection = Open())
			{
				Run(lConnection, "CREATE TABLE DOCS (ID INTEGER, BODY VARCHAR(200))");
				Run(lConnection, "INSERT INTO DOCS VALUES (1, 'first')");
				Run(lConnection, "INSERT INTO DOCS VALUES (2, 'the second body')");
				U2Command lCommand = new U2Command("SELECT ID, BODY FROM DOCS ORDER BY ID", lConnection);
				using (U2DataReader lReader = lCommand.ExecuteReader())
				{
					Assert.Throws<InvalidOperationException>(() => lReader.GetBytes(1, 0, null, 0, 0));
					lReader.Read();
					lReader.Read();
					// With a null buffer GetBytes returns the value's length, here 15 for "the
					// second body".
					Assert.Equal(15, lReader.GetBytes(1, 0, null, 0, 0));
					StringBuilder lText = new StringBuilder();
					char[] lChars = new char[4];
					long lCount = 4;
					// Reads four chars at offsets 0, 4, 8 and 12; the calls return 4, 4, 4 and 3,
					// and the short count ends the loop.
					for (int i = 0; lCount == 4; i += 4)
					{
						lCount = lReader.GetChars(1, i, lChars, 0, 4);
						lText.Append(lChars, 0, (int)lCount);
					}
					Assert.Equal("the second body", lText.ToString());
					byte[] lBytes = new byte[6];
					// Offset 10 of "the second body" is where " body" starts; its five bytes land
					// in lBytes[1] to lBytes[5].
					Assert.Equal(5, new U2Blob(new U2BinaryStream(1, lCommand), false).GetBytes(10, lBytes, 1, 5));
					Assert.Equal(" body", Encoding.ASCII.GetString(lBytes, 1, 5));
					Assert.Equal("the second body", new U2Clob(new U2CharacterStream(1, lCommand), false).Value);
				}
			}
		}
	}
}
