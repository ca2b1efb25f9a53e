/*
 * Runs UniSession features end to end against the server at m_Server.Port: commands, saved select
 * lists, a subroutine with an XML map, sequential files, transactions, NLS maps and locales,
 * conversions, task locks and @variables. Each test opens its own session through Connect(), which
 * connects before returning. Tests about locks and uncommitted writes open a second session so the
 * effect can be seen from the other side.
 */
using System;
using System.Data;
using U2.Data.Client.UO;
using Xunit;

namespace BackEnd.Tests.U2
{
	/// <summary>
	/// Commands, subroutines, sequential files, transactions, XML, NLS, conversions, task locks and @variables,
	/// run through UniSession against the U2 server stand-in started in-process over a fresh demo store.
	/// </summary>
	public sealed class UniObjectsCommandsTests : AdoServerTests
	{
		/// <summary>
		/// Returns a session already connected, so callers can create commands and files at once;
		/// the string selects the UNIVERSE server type, user demo and account DEMO.
		/// </summary>
		private UniSession Connect()
		{
			UniSession lSession = new UniSession("servertype=UNIVERSE;server=127.0.0.1;port=" + m_Server.Port + ";uid=demo;pwd=demo;database=DEMO");
			lSession.Connect();
			return lSession;
		}

		[Fact]
		public void CommandsAnswerFromTheStore()
		{
			UniCommand lCommand = Connect().CreateUniCommand();
			// ... matches any text, so ...o... finds an o anywhere in CITY and Cy... a NAME
			// starting with Cy; the bracketed AND counts as one condition and two records pass.
			lCommand.Command = "COUNT CUSTOMERS WITH CITY LIKE ...o... OR (CITY = \"Austin\" AND NAME LIKE Cy...)";
			lCommand.Execute();
			Assert.Equal(0, lCommand.CommandStatus);
			Assert.Equal("2 records counted.\n", lCommand.Response);
			// LIST shows each further value of the multivalued PHONES on its own line under the
			// column, then a blank line and the record count.
			lCommand.Command = "LIST CUSTOMERS NAME PHONES WITH NAME = \"Ann Smith\"";
			lCommand.Execute();
			Assert.Equal("CUSTOMERS  Name                 Phones\n1          Ann Smith            555-0101\n                                555-0102\n\n1 record listed.\n", lCommand.Response);
		}

		[Fact]
		public void SelectListIsSavedThenGot()
		{
			UniSession lSession = Connect();
			UniCommand lCommand = lSession.CreateUniCommand();
			// # means not equal, and TO 3 puts the result in select list 3 instead of the default
			// list.
			lCommand.Command = "SELECT CUSTOMERS WITH CITY # \"Boston\" TO 3";
			lCommand.Execute();
			Assert.Equal("2 records selected to SELECT list #3.\n", lCommand.Response);
			// List 3 is saved under NOT.BOSTON and read back into list 4, so the saved list does
			// not depend on the list number that made it.
			lSession.CreateUniSelectList(3).SaveList("NOT.BOSTON");
			UniSelectList lList = lSession.CreateUniSelectList(4);
			lList.GetList("NOT.BOSTON");
			Assert.Equal(new[] { "1", "3" }, lList.ReadListAsStringArray());
		}

		[Fact]
		public void SubroutineReturnsItsArguments()
		{
			UniSession lSession = Connect();
			// The map stored in _XML_ under key CUST links @ID to node ID and CITY to node TOWN,
			// with a CUSTOMER element per record; both the subroutine and UpdateDataUsingXmap find
			// it by that key.
			lSession.CreateUniFile("_XML_").Write("CUST", "<U2XMAP FILE=\"CUSTOMERS\" ROOT=\"CUSTOMERS\" RECORD=\"CUSTOMER\"><MAP FIELD=\"@ID\" NODE=\"ID\"/><MAP FIELD=\"CITY\" NODE=\"TOWN\"/></U2XMAP>");
			// The argument count 5 must cover every argument used: 0 names the map, 2 returns the
			// XML and 3 the status, which is "0" here.
			UniSubroutine lSubroutine = lSession.CreateUniSubroutine("*DBTOXMLXMAP", 5);
			lSubroutine.SetArg(0, "CUST");
			lSubroutine.Call();
			Assert.Equal("0", lSubroutine.GetArg(3));
			// Carriage returns are dropped so the check holds whichever line ending the XML uses.
			Assert.Contains("<CUSTOMER>\n    <ID>2</ID>\n    <TOWN>Boston</TOWN>\n  </CUSTOMER>", lSubroutine.GetArg(2).Replace("\r", ""));
			UniXML lXml = lSession.CreateUniXML();
			lXml.XMLString = "<CUSTOMERS><CUSTOMER><ID>2</ID><TOWN>Rome</TOWN></CUSTOMER></CUSTOMERS>";
			// Updating through the map writes TOWN back into CITY of record 2, leaving the name
			// and phone as they were.
			lXml.UpdateDataUsingXmap("CUST");
			Assert.Equal("Bob Jones\u00FERome\u00FE555-0201", lSession.CreateUniFile("CUSTOMERS").Read("2").StringValue);
		}

		[Fact]
		public void XmlListsAFilesRecords()
		{
			UniXML lXml = Connect().CreateUniXML();
			// GenerateXML runs a LIST command and keeps its result as XML, which GetDataSet turns
			// into tables named after the file.
			lXml.GenerateXML("LIST CUSTOMERS NAME CITY PHONES");
			DataTable lTable = lXml.GetDataSet().Tables["CUSTOMERS"];
			Assert.Equal(3, lTable.Rows.Count);
			Assert.Equal("Austin", lTable.Rows[2]["CITY"]);
			// PHONES becomes a child table: the first row's two phones appear as two child rows
			// through the first child relation.
			Assert.Equal(2, lTable.Rows[0].GetChildRows(lTable.ChildRelations[0]).Length);
			Assert.Contains("CUSTOMERS", lXml.XSDString);
		}

		[Fact]
		public void SequentialFileIsWrittenThenReadByLineAndBlock()
		{
			UniSession lSession = Connect();
			// The last argument true creates notes.txt in _XML_ when absent; the false case in
			// HarmlessMistakesAreReported throws for a missing file.
			UniSequentialFile lFile = lSession.CreateSequentialFile("_XML_", "notes.txt", true);
			lFile.WriteLine("first");
			// WriteLine adds a newline and WriteBlk writes its text as given, so the file holds
			// first, second and third on three lines with no trailing newline.
			lFile.WriteBlk("second\nthird");
			lFile.WriteEOF();
			// FileSeek takes a relative position then an offset: 0 is the start and 2 the end, so
			// (2, -5) lands five bytes before the end, at the start of third.
			lFile.FileSeek(0, 0);
			Assert.Equal("first", lFile.ReadLine().StringValue);
			Assert.Equal("second", lFile.ReadLine().StringValue);
			// ReadSize sets the bytes per ReadBlk: with 3 the remaining third reads as thi and
			// then rd, the short last block holding only what is left.
			lFile.ReadSize = 3;
			Assert.Equal("thi", lFile.ReadBlk().StringValue);
			Assert.Equal("rd", lFile.ReadBlk().StringValue);
			lFile.FileSeek(2, -5);
			Assert.Equal("thi", lFile.ReadBlk().StringValue);
			// With ReadSize 0 one ReadBlk returns everything from the position to the end.
			lFile.ReadSize = 0;
			lFile.FileSeek(0, 0);
			Assert.Equal("first\nsecond\nthird", lFile.ReadBlk().StringValue);
			// Closing and reopening starts reading at the beginning again.
			lFile.Close();
			lFile.Open();
			Assert.Equal("first", lFile.ReadLine().StringValue);
		}

		[Fact]
		public void CommitKeepsAWriteAndRollbackDropsOne()
		{
			UniSession lSession = Connect();
			UniFile lFile = lSession.CreateUniFile("CUSTOMERS");
			// This handle belongs to a second session, so it sees only committed data and reading
			// record 7 throws until the commit.
			UniFile lOther = Connect().CreateUniFile("CUSTOMERS");
			UniTransaction lTransaction = lSession.CreateUniTransaction();
			lTransaction.Begin();
			lFile.Write("7", "Kept");
			// After Begin the transaction is active at level 1 and the writing session already
			// reads its own write.
			Assert.True(lTransaction.IsActive());
			Assert.Equal(1, lTransaction.GetLevel());
			Assert.Equal("Kept", lFile.Read("7").StringValue);
			Assert.Throws<UniFileException>(() => lOther.Read("7"));
			lTransaction.Commit();
			Assert.False(lTransaction.IsActive());
			Assert.Equal("Kept", lOther.Read("7").StringValue);
			// The same transaction object can begin again; Rollback undoes both the write of 8 and
			// the delete of 7.
			lTransaction.Begin();
			lFile.Write("8", "Dropped");
			lFile.DeleteRecord("7");
			lTransaction.Rollback();
			Assert.Throws<UniFileException>(() => lFile.Read("8"));
			Assert.Equal("Kept", lFile.Read("7").StringValue);
			// Commit with no active transaction throws UniTransactionException.
			Assert.Throws<UniTransactionException>(() => lTransaction.Commit());
		}

		[Fact]
		public void NlsMapAndLocaleNames()
		{
			UniSession lSession = Connect();
			UniNLSMap lMap = lSession.CreateUniNLSMap();
			// A new map reports the server's current map name; SetName accepts lower case and
			// reports the name in upper case, while an unknown name throws.
			Assert.Equal("ISO8859-1+MARKS", lMap.ServerMapName);
			lMap.SetName("utf8");
			Assert.Equal("UTF8", lMap.ServerMapName);
			Assert.Throws<UniNLSMapException>(() => lMap.SetName("KLINGON"));
			UniNLSLocale lLocale = lSession.CreateUniNLSLocale();
			// Setting only the monetary category changes the third of the five names that
			// ServerNames returns, joined by field marks.
			lLocale.SetLocaleName("DE-GERMAN", UniObjectsTokens.UVT_NLS_MONETARY);
			Assert.Equal("US-ENGLISH\u00FEUS-ENGLISH\u00FEDE-GERMAN\u00FEUS-ENGLISH\u00FEUS-ENGLISH", lLocale.ServerNames.StringValue);
		}

		[Fact]
		public void ConversionsOfDatesAndDecimals()
		{
			UniSession lSession = Connect();
			// D4/ formats day 0 with a four-digit year and slashes, and D formats day 11748 as
			// day, month name and year.
			Assert.Equal("12/31/1967", lSession.Oconv("0", "D4/"));
			Assert.Equal("29 FEB 2000", lSession.Oconv("11748", "D"));
			// Iconv reverses these: the two-digit-year form with dashes gives back 11748, and the
			// day before day 0 is -1.
			Assert.Equal("11748", lSession.Iconv("02-29-00", "D2-"));
			Assert.Equal("-1", lSession.Iconv("30 DEC 1967", "D"));
			// MD2 treats the stored integer as having two implied decimals, so 123456 shows as
			// 1,234.56 with the comma and $ options, and Iconv strips the separators back to
			// 123456.
			Assert.Equal("$1,234.56", lSession.Oconv("123456", "MD2,$"));
			Assert.Equal("123456", lSession.Iconv("1,234.56", "MD2"));
			// An impossible date comes back from Iconv unchanged with Status 1, and an unknown
			// conversion code sets Status 2.
			Assert.Equal("31/02/2000", lSession.Iconv("31/02/2000", "D4/"));
			Assert.Equal(1, lSession.Status);
			lSession.Oconv("1", "XYZ");
			Assert.Equal(2, lSession.Status);
		}

		[Fact]
		public void TaskLockAndAtVariables()
		{
			UniSession lFirst = Connect();
			UniSession lSecond = Connect();
			// Task lock 5 held by the first session makes the second session's request throw while
			// lock 50 is free; once released, lock 5 can be taken by the second session.
			lFirst.CreateTaskLock(5);
			Assert.Throws<UniSessionException>(() => lSecond.CreateTaskLock(5));
			lSecond.CreateTaskLock(50);
			lFirst.ReleaseTaskLock(5);
			lSecond.CreateTaskLock(5);
			// AT_LOGNAME gives the user name and AT_WHO the account name.
			Assert.Equal("demo", lFirst.GetAtVariable(UniObjectsTokens.AT_LOGNAME).StringValue);
			Assert.Equal("DEMO", lFirst.GetAtVariable(UniObjectsTokens.AT_WHO).StringValue);
			lFirst.SetAtVariable(UniObjectsTokens.AT_USER_RETURN_CODE, lFirst.CreateUniDynArray("42"));
			Assert.Equal("42", lFirst.GetAtVariable(UniObjectsTokens.AT_USER_RETURN_CODE).StringValue);
			UniCommand lCommand = lFirst.CreateUniCommand();
			lCommand.Command = "SELECT CUSTOMERS";
			lCommand.Execute();
			// A SELECT sets AT_SYSTEM_RETURN_CODE to the number of records selected, 3 for
			// CUSTOMERS.
			Assert.Equal("3", lFirst.GetAtVariable(UniObjectsTokens.AT_SYSTEM_RETURN_CODE).StringValue);
		}

		[Fact]
		public void HarmlessMistakesAreReported()
		{
			UniSession lSession = Connect();
			UniCommand lCommand = lSession.CreateUniCommand();
			lCommand.Command = "FROBNICATE CUSTOMERS";
			// An unknown verb throws, whereas a known verb on an unknown file returns normally
			// with the message in Response.
			Assert.Contains("No VOC record", Assert.Throws<UniCommandException>(() => lCommand.Execute()).Message);
			lCommand.Command = "COUNT NOSUCHFILE";
			lCommand.Execute();
			Assert.Equal("File \"NOSUCHFILE\" is not in the account.\n", lCommand.Response);
			UniSubroutine lSubroutine = lSession.CreateUniSubroutine("*NOSUCHSUB", 1);
			// A subroutine that cannot be loaded fails when called, not when created.
			Assert.Contains("Unable to load the subroutine", Assert.Throws<UniSubroutineException>(() => lSubroutine.Call()).Message);
			UniSequentialFile lFile = lSession.CreateSequentialFile("_XML_", "short.txt", true);
			lFile.WriteLine("only");
			// Reading past the end of what was written returns an empty string and sets
			// UniSequentialStatus to 1 instead of throwing.
			Assert.Equal("", lFile.ReadLine().StringValue);
			Assert.Equal(1, lFile.UniSequentialStatus);
			Assert.Throws<UniSessionException>(() => lSession.CreateSequentialFile("_XML_", "missing.txt", false));
		}
	}
}
