/*
 * Exercises UniSession's file, dictionary, select list, record lock and dynamic array calls
 * against the server at m_Server.Port, along with login and missing-file errors. Each test gets
 * sessions through Open(), which connects before returning; the lock test opens two sessions so
 * one sees the other's lock. The I-type test writes the I_CUSTOMERS alternate-key file straight
 * into m_Data under DEMO before the alternate-key calls that depend on it.
 */
using System;
using System.IO;
using U2.Data.Client;
using U2.Data.Client.UO;
using U2Server;
using Xunit;

namespace BackEnd.Tests.U2
{
	/// <summary>
	/// UniObjects jobs run through UniSession against the U2 server stand-in, started in-process on a free port
	/// over a fresh store (the demo account DEMO, user demo/demo, file CUSTOMERS with records 1-3 and its dictionary).
	/// </summary>
	public sealed class UniObjectsTests : AdoServerTests
	{
		private const string FM = "\u00FE";
		private const string VM = "\u00FD";

		/// <summary>
		/// pPassword lets the login test pass a wrong password while the other tests use demo; the
		/// session is connected before it is returned.
		/// </summary>
		private UniSession Open(string pPassword = "demo")
		{
			UniSession lSession = new UniSession("servertype=UNIVERSE;server=127.0.0.1;port=" + m_Server.Port + ";uid=demo;pwd=" + pPassword + ";database=DEMO");
			lSession.Connect();
			return lSession;
		}

		[Fact]
		public void SessionOpensAndCloses()
		{
			UniSession lSession = Open();
			Assert.True(lSession.IsActive);
			Assert.Equal(U2ServerHost.RELEASE, lSession.ServerReleaseVersion);
			lSession.Disconnect();
			Assert.False(lSession.IsActive);
		}

		[Fact]
		public void RecordIsWrittenThenRead()
		{
			UniFile lFile = Open().CreateUniFile("CUSTOMERS");
			// Record 9 holds NAME Dee, CITY Oslo and a third field with the two values 1 and 2;
			// Extract(3, 2) reads the second value.
			lFile.Write("9", "Dee" + FM + "Oslo" + FM + "1" + VM + "2");
			UniDynArray lRecord = lFile.Read("9");
			Assert.Equal("Oslo", lRecord.Extract(2).StringValue);
			Assert.Equal("2", lRecord.Extract(3, 2).StringValue);
			Assert.Equal("Ann Smith", lFile.Read("1").Extract(1).StringValue);
		}

		[Fact]
		public void FieldAndNamedFieldAreWrittenThenRead()
		{
			UniSession lSession = Open();
			UniFile lFile = lSession.CreateUniFile("CUSTOMERS");
			// Field 2 of record 2 is CITY, so WriteField by number and WriteNamedField by
			// dictionary name change the same field, and the final Read shows nothing else
			// changed.
			lFile.WriteField("2", 2, "Berlin");
			Assert.Equal("Berlin", lFile.ReadField("2", 2).StringValue);
			lFile.WriteNamedField("2", "CITY", lSession.CreateUniDynArray("Paris"));
			Assert.Equal("Paris", lFile.ReadNamedField("2", "CITY").StringValue);
			// ReadNamedFields on a new file handle returns only the listed fields, here just CITY.
			Assert.Equal("Paris", lSession.CreateUniFile("CUSTOMERS").ReadNamedFields("2", new[] { "CITY" }).StringValue);
			Assert.Equal("Bob Jones" + FM + "Paris" + FM + "555-0201", lFile.Read("2").StringValue);
		}

		[Fact]
		public void DeletedRecordIsGone()
		{
			UniFile lFile = Open().CreateUniFile("CUSTOMERS");
			lFile.DeleteRecord("3");
			Assert.Throws<UniFileException>(() => lFile.Read("3"));
		}

		[Fact]
		public void LockIsSeenBySecondSessionUntilReleased()
		{
			UniFile lFirst = Open().CreateUniFile("CUSTOMERS");
			UniFile lSecond = Open().CreateUniFile("CUSTOMERS");
			lFirst.LockRecord("1", 1);
			Assert.True(lSecond.IsRecordLocked("1"));
			// A record locked by another session refuses a write with UniFileException until it is
			// unlocked.
			Assert.Throws<UniFileException>(() => lSecond.Write("1", "taken"));
			lFirst.UnlockRecord("1");
			Assert.False(lSecond.IsRecordLocked("1"));
			lSecond.Write("1", "free");
			Assert.Equal("free", lFirst.Read("1").StringValue);
		}

		[Fact]
		public void DataSetIsWrittenAndReadInBulk()
		{
			UniSession lSession = Open();
			UniFile lFile = lSession.CreateUniFile("CUSTOMERS");
			UniDataSet lOut = lSession.CreateUniDataSet();
			lOut.Add("10", "Eve" + FM + "Rome");
			lOut.Add("11", "Fay" + FM + "Lima");
			lFile.WriteRecords(lOut);
			lSession.U2Connection = new U2Connection();
			// With _AllowNonExistentID set on the session's connection, ReadRecords returns three
			// rows, one of them for the missing key 404 with status -1 and a nonzero
			// RecordReturnValue.
			lSession.U2Connection._connSettings._AllowNonExistentID = true;
			UniDataSet lIn = lFile.ReadRecords(new[] { "11", "10", "404" });
			Assert.Equal(3, lIn.RowCount);
			Assert.Equal("Lima", lIn["11"].Record.Extract(2).StringValue);
			// GetRecord is zero-based and rows keep the requested order, so index 1 is record 10,
			// which was asked for after 11.
			Assert.Equal("Eve" + FM + "Rome", lIn.GetRecord(1).Record.StringValue);
			Assert.Equal(-1, lIn.GetRecordStatus("404"));
			Assert.NotEqual(0, lIn["404"].RecordReturnValue);
			// Absolute(2) moves to the third of three rows, which is the last.
			Assert.True(lIn.Absolute(2));
			Assert.True(lIn.Last);
			// Passing field names reads only CITY of record 1.
			Assert.Equal("Denver", lFile.ReadRecords(new[] { "1" }, new[] { "CITY" })["1"].Record.StringValue);
			// The field list { 2 } makes WriteRecords write only field 2 from each row of lOut.
			lFile.WriteRecords(new[] { 2 }, lOut);
			Assert.Equal("Rome", lFile.ReadField("10", 2).StringValue);
		}

		[Fact]
		public void DictionaryEntryIsRead()
		{
			UniDictionary lDict = Open().CreateUniDictionary("CUSTOMERS");
			Assert.Equal("D", lDict.GetFieldType("PHONES").StringValue);
			Assert.Equal("3", lDict.GetLoc("PHONES").StringValue);
			Assert.Equal("Phones", lDict.GetName("PHONES").StringValue);
		}

		[Fact]
		public void SelectThenReadNextToTheEnd()
		{
			UniSession lSession = Open();
			UniSelectList lList = lSession.CreateUniSelectList(0);
			lList.Select(lSession.CreateUniFile("CUSTOMERS"));
			string lIds = "";
			// The loop checks LastRecordRead after each Next, so the read that finds no more IDs
			// ends the loop before its result is appended.
			for (string lId = lList.Next(); !lList.LastRecordRead; lId = lList.Next())
			{
				lIds += lId + ",";
			}
			Assert.Equal("1,2,3,", lIds);
		}

		[Fact]
		public void FormListThenReadList()
		{
			UniSelectList lList = Open().CreateUniSelectList(2);
			lList.FormList(new[] { "B", "A" });
			Assert.Equal("B" + FM + "A", lList.ReadList().StringValue);
			// ReadList returns the IDs in the order given, joined by field marks, and leaves the
			// list empty, so the next read gives none.
			Assert.Empty(lList.ReadListAsStringArray());
		}

		[Fact]
		public void DynArrayEditsSessionData()
		{
			UniFile lFile = Open().CreateUniFile("CUSTOMERS");
			UniDynArray lRecord = lFile.Read("1");
			// Record 1 has two phones, while the absent field 5 and record 3's empty field 3 both
			// count 0.
			Assert.Equal(2, lRecord.Dcount(3));
			Assert.Equal(0, lRecord.Dcount(5));
			Assert.Equal(0, lFile.Read("3").Dcount(3));
			// Inserting at value 1 of field 3 puts the new phone first and moves the old two to
			// values 2 and 3.
			lRecord.Insert(3, 1, "555-0100");
			UniDynArray lEmpty = lFile.Read("3");
			// Inserting with subvalue -1 into the empty field 3 of record 3 leaves just the new
			// text there, with no mark in front.
			lEmpty.Insert(3, 1, -1, lRecord.Extract(3, 1));
			Assert.Equal("555-0100", lEmpty.Extract(3).StringValue);
			lRecord.Replace(2, "Dallas");
			// Delete(1) removes NAME, so after CITY is replaced the record written starts with
			// Dallas.
			lRecord.Delete(1);
			lFile.Write("1", lRecord);
			Assert.Equal("Dallas" + FM + "555-0100" + VM + "555-0101" + VM + "555-0102", lFile.Read("1").StringValue);
		}

		[Fact]
		public void ITypesAndAlternateKeysComeFromTheDictionary()
		{
			UniSession lSession = Open();
			UniDictionary lDict = lSession.CreateUniDictionary("CUSTOMERS");
			// LABEL joins NAME and CITY with CITY in brackets; DUE adds 2 * (3 - 2.5) = 1 to field
			// 4, so record 4's 20000 becomes day 20001 before D2/ formats it.
			lDict.Write("LABEL", "I" + FM + "NAME : \" (\" : CITY : \")\"");
			lDict.Write("DUE", "I" + FM + "OCONV(F4 + 2 * (3 - 2.5), \"D2/\")");
			// I_CUSTOMERS names CITY and PHONES, one per line, as the fields with alternate keys.
			File.WriteAllText(Path.Combine(m_Data, "DEMO", "I_CUSTOMERS"), "CITY\nPHONES\n");
			UniFile lFile = lSession.CreateUniFile("CUSTOMERS");
			// Record 4 has field 3 empty and 20000 in field 4, the value DUE reads.
			lFile.Write("4", "Di Green" + FM + "Boston" + FM + FM + "20000");
			Assert.Equal("Ann Smith (Denver)", lFile.iType("1", "LABEL").StringValue);
			Assert.Equal("10/04/22", lFile.iType("4", "DUE").StringValue);
			// GetAkInfo returns the key field's dictionary entry: type D, location 2, display name
			// City, format 15L and S for single-valued.
			Assert.Equal("D" + FM + "2" + FM + FM + "City" + FM + "15L" + FM + "S", lFile.GetAkInfo("CITY").StringValue);
			UniSelectList lList = lSession.CreateUniSelectList(1);
			lList.SelectAlternateKey(lFile, "CITY");
			// SelectAlternateKey lists the distinct key values in sorted order, while
			// SelectMatchingAK lists the IDs of records holding a value, 2 and 4 for Boston.
			Assert.Equal(new[] { "Austin", "Boston", "Denver" }, lList.ReadListAsStringArray());
			lList.SelectMatchingAK(lFile, "CITY", "Boston");
			Assert.Equal(new[] { "2", "4" }, lList.ReadListAsStringArray());
			// A multivalued key matches on any one of its values: 555-0102 is record 1's second
			// phone.
			lList.SelectMatchingAK(lFile, "PHONES", "555-0102");
			Assert.Equal("1", lList.Next());
		}

		[Fact]
		public void ITypeAndAlternateKeyMistakesAreReported()
		{
			UniSession lSession = Open();
			lSession.CreateUniDictionary("CUSTOMERS").Write("BAD", "I" + FM + "NAME : NOPE");
			UniFile lFile = lSession.CreateUniFile("CUSTOMERS");
			// NOPE is not a dictionary entry, BAD refers to an unknown name in its expression, and
			// CITY has no alternate key in this test, so each call throws.
			Assert.Contains("not an I-Type", Assert.Throws<UniFileException>(() => lFile.iType("1", "NOPE")).Message);
			Assert.Throws<UniFileException>(() => lFile.iType("1", "BAD"));
			Assert.Throws<UniFileException>(() => lFile.GetAkInfo("CITY"));
			// LastServerError holds the failing function number followed by the server's message
			// for the last error.
			Assert.Equal("Function 27 failed: [U2][UCINET-UO][ErrorCode=30001] This Record was not found", lSession.LastServerError);
			UniSelectList lList = lSession.CreateUniSelectList(1);
			Assert.Throws<UniSelectListException>(() => lList.SelectMatchingAK(lFile, "CITY", "Boston"));
		}

		[Fact]
		public void HarmlessMistakesAreReported()
		{
			// A wrong password makes Connect inside Open throw, with a message naming user name or
			// password.
			UniSessionException lLogin = Assert.Throws<UniSessionException>(() => Open("wrong"));
			Assert.Contains("wrong user name or password", lLogin.Message);
			UniSession lSession = Open();
			// CreateUniFile throws for a file not in the account, while Read throws for a missing
			// record.
			Assert.Throws<UniSessionException>(() => lSession.CreateUniFile("NO.SUCH.FILE"));
			Assert.Throws<UniFileException>(() => lSession.CreateUniFile("CUSTOMERS").Read("404"));
		}
	}
}
