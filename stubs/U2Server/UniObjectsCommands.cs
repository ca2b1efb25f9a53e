// Stand-in for a U2 (UniVerse/UniData) database server, written from the calls that the
// UniObjects client in 003 sends: this part runs TCL commands (12 execute, 13 reply) and cataloged
// subroutines (15 call), and answers @variables, ICONV/OCONV, task locks, transactions and NLS.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using U2.Data.Client.Unirpc;
using U2.Data.Client.UO;

namespace U2Server
{
	/// <summary>The part of a connection's state that commands, transactions, @variables and NLS keep.</summary>
	internal sealed partial class U2ServerSession
	{
		private static int s_UserCount;

		/// <summary>The user logged in.</summary>
		internal string User = "";
		/// <summary>The user number (@USERNO).</summary>
		internal readonly int UserNumber = Interlocked.Increment(ref s_UserCount);
		/// <summary>@SYSTEM.RETURN.CODE: what the last command counted, or -1 when it failed.</summary>
		internal int SystemReturnCode;
		/// <summary>@USER.RETURN.CODE, the one @variable a client may set.</summary>
		internal byte[] UserReturnCode = new byte[0];
		/// <summary>The NLS map in use.</summary>
		internal string MapName = UniObjectsCommands.DEFAULT_MAP;
		/// <summary>The NLS locale of each category 1 to 5 (TIME, NUMERIC, MONETARY, CTYPE, COLLATE).</summary>
		internal readonly string[] Locales = Enumerable.Repeat(UniObjectsCommands.DEFAULT_LOCALE, 6).ToArray();
		/// <summary>
		/// The open transactions, innermost last: each holds its writes by file path and id (null for a delete)
		/// until its commit hands them to the one around it, or to the store.
		/// </summary>
		internal readonly List<Dictionary<(string, string), byte[]>> Transactions = new List<Dictionary<(string, string), byte[]>>();

		/// <summary>A record as this session sees it: its own uncommitted writes first, then the store.</summary>
		internal byte[] Read(string pFilePath, string pId)
		{
			for (int i = Transactions.Count - 1; i >= 0; i--)
			{
				if (Transactions[i].TryGetValue((pFilePath, pId), out byte[] lRecord))
				{
					return lRecord;
				}
			}
			return Store.Read(pFilePath, pId);
		}

		/// <summary>Writes a record, or keeps the write until commit when a transaction is open.</summary>
		internal void Write(string pFilePath, string pId, byte[] pRecord)
		{
			Apply((pFilePath, pId), pRecord);
		}

		/// <summary>Deletes a record, or keeps the delete until commit when a transaction is open.</summary>
		internal void Delete(string pFilePath, string pId)
		{
			Apply((pFilePath, pId), null);
		}

		/// <summary>Hands a write (null: a delete) to the innermost open transaction, or to the store when none is open.</summary>
		internal void Apply((string, string) pKey, byte[] pRecord)
		{
			if (Transactions.Count > 0)
			{
				Transactions[^1][pKey] = pRecord;
			}
			else if (pRecord == null)
			{
				Store.Delete(pKey.Item1, pKey.Item2);
			}
			else
			{
				Store.Write(pKey.Item1, pKey.Item2, pRecord);
			}
		}
	}

	/// <summary>
	/// Commands, subroutines, @variables, conversions, task locks, transactions and NLS for the UniObjects service.
	/// </summary>
	internal static class UniObjectsCommands
	{
		/// <summary>The map a session starts with, and the one "DEFAULT" names.</summary>
		internal const string DEFAULT_MAP = "ISO8859-1+MARKS";
		/// <summary>The locale a session starts with, and the one "DEFAULT" names.</summary>
		internal const string DEFAULT_LOCALE = "US-ENGLISH";
		private static readonly string[] s_Maps = { DEFAULT_MAP, "ISO8859-15+MARKS", "MS1252+MARKS", "UTF8", "NONE" };
		private static readonly string[] s_Locales = { DEFAULT_LOCALE, "EN-GB", "DE-GERMAN", "FR-FRENCH", "OFF" };
		private const string SAVED_LISTS = "&SAVEDLISTS&";

		/// <summary>Adds the handlers to the service's dispatch table.</summary>
		internal static void Register(Dictionary<int, U2Handler> h)
		{
			h[12] = Execute;
			// Execute here never stops to wait for input, so a reply always gets this error. A U2
			// server takes a reply while a command waits for input.
			h[13] = (s, q, r) => r.WriteInteger(0, UniObjectsTokens.E_NO_ACTIVE_EXECUTE);
			h[15] = CallSubroutine;
			h[25] = GetAtVariable;
			h[50] = (s, q, r) =>
			{
				bool lSettable = q.ReadInteger(1) == UniObjectsTokens.AT_USER_RETURN_CODE;
				if (lSettable)
				{
					s.UserReturnCode = q.ReadByteArray(2);
				}
				r.WriteInteger(0, lSettable ? 0 : UniObjectsTokens.E_INVALID_VARIABLE_NAME);
			};
			h[26] = (s, q, r) => Convert(q, r, false);
			h[33] = (s, q, r) => Convert(q, r, true);
			h[31] = (s, q, r) => r.WriteInteger(0, s.Store.Lock(TaskLock(q), s, false, false) ? 0 : UniObjectsTokens.E_LOCKED);
			h[59] = (s, q, r) => { s.Store.Release(TaskLock(q), s); r.WriteInteger(0, 0); };
			h[57] = Transaction;
			h[75] = (s, q, r) => { r.WriteInteger(0, 0); r.WriteInteger(1, 1); r.WriteInteger(2, 1); };
			h[70] = SetMap;
			h[71] = (s, q, r) => { r.WriteInteger(0, 0); r.WriteByteArray(1, U2Store.Bytes(s.MapName)); };
			h[72] = SetLocale;
			h[73] = (s, q, r) =>
			{
				int lCategory = q.ReadInteger(1);
				bool lKnown = lCategory >= UniObjectsTokens.UVT_NLS_TIME && lCategory <= UniObjectsTokens.UVT_NLS_COLLATE;
				r.WriteInteger(0, lKnown ? 0 : UniObjectsTokens.E_UVR_NLS_LOCALE_CATEGORY_NOT_FOUND);
				r.WriteByteArray(1, U2Store.Bytes(lKnown ? s.Locales[lCategory] : ""));
			};
		}

		private static string TaskLock(UniRPCPMessage pRequest)
		{
			return "\u0002TASK" + pRequest.ReadInteger(1) + "\u0002";
		}

		/// <summary>12 (B command): I code, I status (0: complete), B output. A verb the stand-in lacks gets "no VOC record".</summary>
		private static void Execute(U2ServerSession pSession, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			U2Query lQuery = new U2Query(pSession, U2Store.Text(pRequest.ReadByteArray(1)));
			string lOutput;
			switch (lQuery.Verb)
			{
				case "COUNT":
				case "SELECT":
				case "SSELECT":
				case "LIST":
				case "SORT":
					lOutput = lQuery.Error ?? Retrieve(pSession, lQuery);
					break;
				case "SAVE.LIST":
					lOutput = SaveList(pSession, lQuery);
					break;
				// Any verb other than the ones above fails here, even one the account's VOC holds.
				// A U2 server runs every verb found in the VOC.
				default:
					pSession.SystemReturnCode = -1;
					pReply.WriteInteger(0, UniObjectsTokens.E_UVE_VOC_NO_VOC_RECORD);
					return;
			}
			if (lQuery.Error != null)
			{
				pSession.SystemReturnCode = -1;
			}
			pReply.WriteInteger(0, 0);
			pReply.WriteInteger(1, UniObjectsTokens.UVS_COMPLETE);
			pReply.WriteByteArray(2, U2Store.Bytes(lOutput));
		}

		/// <summary>COUNT, SELECT and LIST of a file's records that pass the WITH clause.</summary>
		private static string Retrieve(U2ServerSession pSession, U2Query pQuery)
		{
			List<string> lIds = pQuery.Ids();
			pSession.SystemReturnCode = lIds.Count;
			string lRecords = lIds.Count == 1 ? "1 record" : lIds.Count + " records";
			if (pQuery.Verb == "COUNT")
			{
				return lRecords + " counted.\n";
			}
			if (pQuery.Verb.EndsWith("SELECT"))
			{
				pSession.SelectLists[pQuery.ListNumber] = new Queue<string>(lIds);
				return lRecords + " selected to SELECT list #" + pQuery.ListNumber + ".\n";
			}
			List<string> lColumns = new List<string> { "@ID" };
			lColumns.AddRange(pQuery.Fields);
			List<int> lWidths = lColumns.Select(pQuery.Width).ToList();
			StringBuilder lText = new StringBuilder();
			lText.AppendLine(string.Join(" ", lColumns.Select((c, i) => Cell(c == "@ID" ? pQuery.FileName : pQuery.Heading(c), lWidths[i]))).TrimEnd());
			foreach (string lId in lIds)
			{
				byte[] lRecord = pSession.Read(pQuery.FilePath, lId);
				List<List<string>> lValues = lColumns.Select(c => U2Store.Split(pQuery.Value(c, lId, lRecord), U2Store.VM).Select(U2Store.Text).ToList()).ToList();
				for (int lLine = 0; lLine < Math.Max(1, lValues.Max(v => v.Count)); lLine++)
				{
					lText.AppendLine(string.Join(" ", lValues.Select((v, i) => Cell(lLine < v.Count ? v[lLine] : "", lWidths[i]))).TrimEnd());
				}
			}
			return lText.Append('\n').Append(lRecords).Append(" listed.\n").ToString();
		}

		private static string Cell(string pText, int pWidth)
		{
			return pText.Length > pWidth ? pText.Substring(0, pWidth) : pText.PadRight(pWidth);
		}

		/// <summary>SAVE.LIST name [FROM n]: keeps the ids left in select list n in &amp;SAVEDLISTS&amp;, and clears the list.</summary>
		private static string SaveList(U2ServerSession pSession, U2Query pQuery)
		{
			Queue<string> lList = pSession.SelectLists[pQuery.ListNumber];
			string lPath = pSession.Store.FilePath(pSession.Account, SAVED_LISTS, false);
			if (pQuery.FileName.Length == 0 || lList.Count == 0 || lPath == null)
			{
				pSession.SystemReturnCode = -1;
				return "Select list #" + pQuery.ListNumber + " is not active.\n";
			}
			pSession.Store.Write(lPath, pQuery.FileName, U2Store.Join(lList.Select(U2Store.Bytes), U2Store.FM));
			pSession.SystemReturnCode = lList.Count;
			string lText = lList.Count + " record(s) saved to list \"" + pQuery.FileName + "\".\n";
			lList.Clear();
			return lText;
		}

		/// <summary>
		/// 15 (B name, I count, count × B): I code, then each argument as the subroutine left it.
		/// A name not cataloged gets E_SR_NOT_FOUND; a wrong count E_WRONG_NUMBER_ARGUMENTS.
		/// </summary>
		private static void CallSubroutine(U2ServerSession pSession, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			string lName = U2Store.Text(pRequest.ReadByteArray(1)).TrimStart('*');
			string[] lArgs = new string[pRequest.ReadInteger(2)];
			for (int i = 0; i < lArgs.Length; i++)
			{
				lArgs[i] = U2Store.Text(pRequest.ReadByteArray(3 + i));
			}
			// Only subroutines that U2Xml or UciCatalog know are found. A U2 server calls any
			// subroutine cataloged for the account.
			Action<U2ServerSession, string[]> lSubroutine = U2Xml.Subroutine(lName, out int lArgCount) ?? UciCatalog.Subroutine(lName, out lArgCount);
			if (lSubroutine == null || lArgCount != lArgs.Length)
			{
				pReply.WriteInteger(0, lSubroutine == null ? UniObjectsTokens.E_SR_NOT_FOUND : UniObjectsTokens.E_WRONG_NUMBER_ARGUMENTS);
				return;
			}
			lSubroutine(pSession, lArgs);
			pReply.WriteInteger(0, 0);
			for (int i = 0; i < lArgs.Length; i++)
			{
				pReply.WriteByteArray(1 + i, U2Store.Bytes(lArgs[i]));
			}
		}

		/// <summary>25 (I key): I code, B value of @variable key (1-10 as UniObjectsTokens.AT_*, 11 the transaction level).</summary>
		private static void GetAtVariable(U2ServerSession pSession, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			byte[] lValue;
			switch (pRequest.ReadInteger(1))
			{
				case UniObjectsTokens.AT_LOGNAME: lValue = U2Store.Bytes(pSession.User); break;
				case UniObjectsTokens.AT_PATH: lValue = U2Store.Bytes(pSession.Store.FilePath(pSession.Account, "", false).TrimEnd('/', '\\')); break;
				case UniObjectsTokens.AT_USER_NO: lValue = U2Store.Bytes(pSession.UserNumber.ToString()); break;
				case UniObjectsTokens.AT_WHO: lValue = U2Store.Bytes(pSession.Account); break;
				case UniObjectsTokens.AT_TRANSACTION: lValue = U2Store.Bytes(pSession.Transactions.Count > 0 ? "1" : ""); break;
				case UniObjectsTokens.AT_DATA_PENDING: lValue = new byte[0]; break;
				case UniObjectsTokens.AT_USER_RETURN_CODE: lValue = pSession.UserReturnCode; break;
				case UniObjectsTokens.AT_SYSTEM_RETURN_CODE: lValue = U2Store.Bytes(pSession.SystemReturnCode.ToString()); break;
				case UniObjectsTokens.AT_NULL_STR: lValue = new byte[] { 0x80 }; break;
				case UniObjectsTokens.AT_SCHEMA: lValue = U2Store.Bytes(pSession.Account); break;
				case UniObjectsTokens.NUM_AT_VARIABLES: lValue = U2Store.Bytes(pSession.Transactions.Count.ToString()); break;
				default:
					pReply.WriteInteger(0, UniObjectsTokens.E_INVALID_VARIABLE_NAME);
					return;
			}
			pReply.WriteInteger(0, 0);
			pReply.WriteByteArray(1, lValue);
		}

		/// <summary>26 ICONV / 33 OCONV (B data, B code): I code, I status (0 done, 1 bad data, 2 bad code), B result.</summary>
		private static void Convert(UniRPCPMessage pRequest, UniRPCPMessage pReply, bool pOutput)
		{
			int lStatus = U2Conversion.Convert(U2Store.Text(pRequest.ReadByteArray(1)), U2Store.Text(pRequest.ReadByteArray(2)), pOutput, out string lResult);
			pReply.WriteInteger(0, 0);
			pReply.WriteInteger(1, lStatus);
			pReply.WriteByteArray(2, U2Store.Bytes(lResult));
		}

		/// <summary>
		/// 57 (I 1 begin, 2 commit, 3 rollback): I code, I status. A commit hands the innermost transaction's writes
		/// to the one around it, or to the store at the outermost; a rollback drops them. Commit or rollback with no
		/// transaction open gets E_EINVAL.
		/// </summary>
		private static void Transaction(U2ServerSession pSession, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			int lKey = pRequest.ReadInteger(1);
			List<Dictionary<(string, string), byte[]>> lOpen = pSession.Transactions;
			if (lKey == 1)
			{
				lOpen.Add(new Dictionary<(string, string), byte[]>());
			}
			else if ((lKey == 2 || lKey == 3) && lOpen.Count > 0)
			{
				Dictionary<(string, string), byte[]> lWrites = lOpen[^1];
				lOpen.RemoveAt(lOpen.Count - 1);
				foreach (KeyValuePair<(string, string), byte[]> lWrite in lWrites)
				{
					if (lKey == 2)
					{
						pSession.Apply(lWrite.Key, lWrite.Value);
					}
				}
			}
			else
			{
				Status(pReply, UniObjectsTokens.E_EINVAL, 1);
				return;
			}
			Status(pReply, 0, 0);
		}

		private static void Status(UniRPCPMessage pReply, int pReturnCode, int pStatus)
		{
			pReply.WriteInteger(0, pReturnCode);
			pReply.WriteInteger(1, pStatus);
		}

		/// <summary>70 (B map): I code, I status, then the six marks SQL null, TM, SM, VM, FM, IM, each as B.</summary>
		private static void SetMap(U2ServerSession pSession, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			string lName = U2Store.Text(pRequest.ReadByteArray(1)).ToUpperInvariant();
			lName = lName == "DEFAULT" ? DEFAULT_MAP : lName;
			// Only the five maps in s_Maps are accepted here, and every one of them gets the same
			// mark bytes below.
			if (!s_Maps.Contains(lName))
			{
				pReply.WriteInteger(0, UniObjectsTokens.E_UVR_NLS_MAP_NOT_FOUND);
				return;
			}
			pSession.MapName = lName;
			Status(pReply, 0, 0);
			byte[] lMarks = { 0x80, 0xFB, 0xFC, 0xFD, 0xFE, 0xFF };
			for (int i = 0; i < lMarks.Length; i++)
			{
				pReply.WriteByteArray(2 + i, new[] { lMarks[i] });
			}
		}

		/// <summary>72 (I category, -1 for all, B locale): I code, I status.</summary>
		private static void SetLocale(U2ServerSession pSession, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			int lCategory = pRequest.ReadInteger(1);
			string lName = U2Store.Text(pRequest.ReadByteArray(2)).ToUpperInvariant();
			lName = lName == "DEFAULT" ? DEFAULT_LOCALE : lName;
			if (lCategory != -1 && (lCategory < UniObjectsTokens.UVT_NLS_TIME || lCategory > UniObjectsTokens.UVT_NLS_COLLATE))
			{
				pReply.WriteInteger(0, UniObjectsTokens.E_UVR_NLS_LOCALE_CATEGORY_NOT_FOUND);
				return;
			}
			if (!s_Locales.Contains(lName))
			{
				pReply.WriteInteger(0, UniObjectsTokens.E_UVR_NLS_LOCALE_NOT_FOUND);
				return;
			}
			for (int i = UniObjectsTokens.UVT_NLS_TIME; i <= UniObjectsTokens.UVT_NLS_COLLATE; i++)
			{
				if (lCategory == -1 || lCategory == i)
				{
					pSession.Locales[i] = lName;
				}
			}
			Status(pReply, 0, 0);
		}
	}
}
