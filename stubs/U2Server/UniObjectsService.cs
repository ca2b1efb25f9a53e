// Stand-in for a U2 (UniVerse/UniData) database server, written from the calls that the
// UniObjects client in 003 sends: this part is the UniObjects service ("defcs") and its function codes.
using System;
using System.Collections.Generic;
using System.Linq;
using U2.Data.Client.Unirpc;
using U2.Data.Client.UO;

namespace U2Server
{
	/// <summary>
	/// The UniObjects service: each request carries its function code as argument 0, and each reply
	/// starts with a return code. Login, NLS and host info, files, records, locks, dictionaries and select lists.
	/// </summary>
	internal static class UniObjectsService
	{
		/// <summary>The return code of a bulk call that failed for some of its records.</summary>
		private const int SOME_FAILED = 88888;
		private const string SAVED_LISTS = "&SAVEDLISTS&";

		/// <summary>The service with its dispatch table.</summary>
		internal static U2Service Create()
		{
			U2Service lService = new U2Service(m => m.ReadInteger(0));
			Dictionary<int, U2Handler> h = lService.Handlers;
			h[4] = LoginOrClearList;
			h[69] = HostInfo;
			h[34] = Open;
			h[5] = OnFile((s, f, q, r) => { s.Files.Remove(q.ReadInteger(1)); s.Store.Release(f.Path + "\0", s); Status(r, 0); });
			h[3] = OnFile((s, f, q, r) => { s.Store.Clear(f.Path); Status(r, 0); });
			h[37] = OnFile(Read);
			h[42] = OnFile(Read);
			h[76] = OnFile(ReadRecords);
			h[77] = OnFile(ReadRecords);
			h[78] = OnFile(ReadRecords);
			h[61] = OnFile(Write);
			h[65] = OnFile(Write);
			h[80] = OnFile(WriteRecords);
			h[81] = OnFile(WriteRecords);
			h[82] = OnFile(WriteRecords);
			h[14] = OnFile(Delete);
			h[79] = OnFile(DeleteRecords);
			h[43] = OnFile(LockRecord);
			h[83] = OnFile(LockRecords);
			h[44] = OnFile((s, f, q, r) => { r.WriteInteger(0, 0); r.WriteInteger(1, s.Store.IsLockedByOther(Key(f, Text(q, 2)), s) ? 1 : 0); r.WriteInteger(2, 0); });
			h[45] = OnFile((s, f, q, r) => { s.Store.Release(q.ReadInteger(2) == 0 ? Key(f, Text(q, 3)) : f.Path + "\0", s); Status(r, 0); });
			h[84] = OnFile((s, f, q, r) => { Ids(q, 3).ForEach(id => s.Store.Release(Key(f, id), s)); Status(r, 0); });
			h[20] = OnFile((s, f, q, r) => Status(r, s.Store.Lock(f.Path + "\u0001", s, false, false) ? 0 : UniObjectsTokens.E_LOCKED));
			h[21] = OnFile((s, f, q, r) => { s.Store.Release(f.Path + "\u0001", s); Status(r, 0); });
			h[48] = OnFile((s, f, q, r) => { SetList(s, q.ReadInteger(2), s.Store.Ids(f.Path)); Status(r, 0); });
			h[40] = ReadNext;
			h[39] = ReadList;
			h[23] = (s, q, r) => { SetList(s, q.ReadInteger(1), U2Store.Split(q.ReadByteArray(2), U2Store.FM).Select(U2Store.Text)); r.WriteInteger(0, 0); };
			h[24] = GetList;
			h[29] = IType;
			h[27] = OnFile(AlternateKeyInfo);
			h[49] = OnFile(SelectAlternateKey);
			UniObjectsCommands.Register(h);
			UniObjectsSequentialFiles.Register(h);
			foreach (int lFunction in h.Keys.ToList())
			{
				U2Handler lHandler = h[lFunction];
				h[lFunction] = (s, q, r) => { lHandler(s, q, r); Remember(s, lFunction, r); };
			}
			h[85] = (s, q, r) => { r.WriteInteger(0, 0); r.WriteByteArray(1, U2Store.Bytes(s.LastError)); };
			return lService;
		}

		/// <summary>Keeps the text of a call that failed (any return code but 0 and the end of a list) for 85, LastServerError.</summary>
		private static void Remember(U2ServerSession pSession, int pFunction, UniRPCPMessage pReply)
		{
			int lCode = pReply.ReadInteger(0);
			if (lCode != 0 && lCode != UniObjectsTokens.E_NO_MORE_ROWS)
			{
				pSession.LastError = "Function " + pFunction + " failed: " + UniErrorMessage.GetErrorMessage(lCode);
			}
		}

		private static string Text(UniRPCPMessage pMessage, int pIndex)
		{
			return U2Store.Text(pMessage.ReadByteArray(pIndex));
		}

		private static List<string> Ids(UniRPCPMessage pMessage, int pIndex)
		{
			return U2Store.Split(pMessage.ReadByteArray(pIndex), U2Store.IM).Select(U2Store.Text).ToList();
		}

		/// <summary>Writes a return code and a status of 0, the two values most calls read first.</summary>
		private static void Status(UniRPCPMessage pReply, int pReturnCode)
		{
			pReply.WriteInteger(0, pReturnCode);
			pReply.WriteInteger(1, 0);
		}

		private static string Key(U2OpenFile pFile, string pId)
		{
			return pFile.Path + "\0" + pId;
		}

		private static void SetList(U2ServerSession pSession, int pList, IEnumerable<string> pIds)
		{
			pSession.SelectLists[pList] = new Queue<string>(pIds);
		}

		/// <summary>Wraps a handler whose argument 1 is a file handle: a handle not open gets E_EINVAL.</summary>
		private static U2Handler OnFile(Action<U2ServerSession, U2OpenFile, UniRPCPMessage, UniRPCPMessage> pHandler)
		{
			return (s, q, r) =>
			{
				if (s.Files.TryGetValue(q.ReadInteger(1), out U2OpenFile lFile))
				{
					pHandler(s, lFile, q, r);
				}
				else
				{
					Status(r, UniObjectsTokens.E_EINVAL);
				}
			};
		}

		private static void LoginOrClearList(U2ServerSession pSession, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			if (pSession.Account != null)
			{
				pSession.SelectLists[pRequest.ReadInteger(1)].Clear();
				pReply.WriteInteger(0, 0);
				return;
			}
			byte[] lPassword = pRequest.ReadByteArray(3);
			for (int i = 0; i < lPassword.Length; i++)
			{
				lPassword[i] ^= 4;
			}
			string lAccount = Text(pRequest, 4);
			lAccount = pSession.Store.FindAccount(lAccount);
			if (!pSession.Store.CheckUser(Text(pRequest, 2), U2Store.Text(lPassword)))
			{
				pReply.WriteInteger(0, UniObjectsTokens.E_UVS_LOGIN_FAILED);
				pReply.WriteByteArray(1, U2Store.Bytes("Login failed: wrong user name or password"));
			}
			else if (!pSession.Store.AccountExists(lAccount) && !string.Equals(lAccount, "uv", StringComparison.OrdinalIgnoreCase))
			{
				pReply.WriteInteger(0, UniObjectsTokens.E_UVR_CANNOT_FIND_UV_ACCOUNT);
				pReply.WriteByteArray(1, U2Store.Bytes("No such account: " + lAccount));
			}
			else
			{
				pSession.Account = lAccount;
				pSession.User = Text(pRequest, 2);
				UciCatalog.WriteVoc(pSession);
				pReply.WriteInteger(0, 0);
			}
		}

		private static void HostInfo(U2ServerSession pSession, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			pReply.WriteInteger(0, 0);
			pReply.WriteByteArray(1, U2Store.Bytes(pSession.Account));
			pReply.WriteInteger(2, OperatingSystem.IsWindows() ? 2 : 1);
		}

		private static void Open(U2ServerSession pSession, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			bool lDict = pRequest.ReadInteger(1) == 1;
			string lName = Text(pRequest, 2);
			string lPath = pSession.Store.FilePath(pSession.Account, lName, lDict);
			if (lPath == null)
			{
				Status(pReply, UniObjectsTokens.E_ENOENT);
				return;
			}
			int lHandle = pSession.NextHandle++;
			pSession.Files[lHandle] = new U2OpenFile { Path = lPath, DictPath = lDict ? lPath : pSession.Store.FilePath(pSession.Account, lName, true) };
			pReply.WriteInteger(0, 0);
			pReply.WriteInteger(1, 19);
			pReply.WriteInteger(2, lHandle);
		}

		/// <summary>
		/// Takes the lock that a read or lock flag asks for: 0 none, 2 exclusive, 4 shared, one more to wait.
		/// False when another session holds it.
		/// </summary>
		private static bool ReadLock(U2ServerSession pSession, string pKey, int pFlag)
		{
			bool lWait = pFlag % 2 == 1;
			int lKind = pFlag - (lWait ? 1 : 0);
			return lKind == 0 || pSession.Store.Lock(pKey, pSession, lKind == 4, lWait);
		}

		/// <summary>
		/// Checks a write or delete flag: 0 releases the lock afterwards, pKeepFlag (5 write, 3 delete) keeps it
		/// exclusive, one more waits. False when another session holds the lock.
		/// </summary>
		private static bool UpdateLock(U2ServerSession pSession, string pKey, int pFlag, int pKeepFlag)
		{
			bool lKeep = pFlag >= pKeepFlag;
			bool lWait = pFlag - (lKeep ? pKeepFlag : 0) == 1;
			return (!lKeep && !pSession.Store.IsLockedByOther(pKey, pSession)) || pSession.Store.Lock(pKey, pSession, false, lWait);
		}

		/// <summary>Releases the lock after a write or delete unless its flag keeps it.</summary>
		private static void AfterUpdate(U2ServerSession pSession, string pKey, int pFlag, int pKeepFlag)
		{
			if (pFlag < pKeepFlag)
			{
				pSession.Store.Release(pKey, pSession);
			}
		}

		/// <summary>37 read (I handle, I lock, B id) and 42 readfield (I handle, I lock, I field, B id): I code, I status, B data.</summary>
		private static void Read(U2ServerSession pSession, U2OpenFile pFile, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			bool lField = pRequest.ReadInteger(0) == 42;
			string lId = Text(pRequest, lField ? 4 : 3);
			if (!ReadLock(pSession, Key(pFile, lId), pRequest.ReadInteger(2)))
			{
				Status(pReply, UniObjectsTokens.E_LOCKED);
				return;
			}
			byte[] lRecord = pSession.Read(pFile.Path, lId);
			if (lRecord == null)
			{
				Status(pReply, UniObjectsTokens.E_NOT_FOUND);
				return;
			}
			Status(pReply, 0);
			pReply.WriteByteArray(2, lField ? U2Store.Field(lRecord, pRequest.ReadInteger(3)) : lRecord);
		}

		/// <summary>
		/// The field numbers a bulk call names in argument 5: numbers (77, 81) or dictionary names (78, 82),
		/// -1 for a name the dictionary lacks; null for whole records (76, 80).
		/// </summary>
		private static List<int> FieldNumbers(U2ServerSession pSession, U2OpenFile pFile, UniRPCPMessage pRequest)
		{
			int lCode = pRequest.ReadInteger(0);
			if (lCode == 76 || lCode == 80)
			{
				return null;
			}
			List<string> lNames = U2Store.Split(pRequest.ReadByteArray(5), U2Store.FM).Select(U2Store.Text).ToList();
			if (lCode == 77 || lCode == 81)
			{
				return lNames.Select(int.Parse).ToList();
			}
			return lNames.Select(n =>
			{
				byte[] lEntry = pFile.DictPath == null ? null : pSession.Store.Read(pFile.DictPath, n);
				string lType = lEntry == null ? "" : U2Store.Text(U2Store.Field(lEntry, 1)).ToUpperInvariant();
				return lType.StartsWith('D') || lType.StartsWith('A') || lType.StartsWith('S') ? int.Parse(U2Store.Text(U2Store.Field(lEntry, 2))) : -1;
			}).ToList();
		}

		/// <summary>
		/// 76/77/78 (I handle, I lock, B ids, B "", [B fields]): I code, B return values, B statuses, B data,
		/// each a list separated by item marks, one entry a record.
		/// </summary>
		private static void ReadRecords(U2ServerSession pSession, U2OpenFile pFile, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			List<int> lFields = FieldNumbers(pSession, pFile, pRequest);
			List<byte[]> lValues = new List<byte[]>(), lStatuses = new List<byte[]>(), lData = new List<byte[]>();
			foreach (string lId in Ids(pRequest, 3))
			{
				byte[] lRecord = ReadLock(pSession, Key(pFile, lId), pRequest.ReadInteger(2)) ? pSession.Read(pFile.Path, lId) : null;
				int lValue = lRecord != null ? 0 : pSession.Store.IsLockedByOther(Key(pFile, lId), pSession) ? UniObjectsTokens.E_LOCKED : UniObjectsTokens.E_NOT_FOUND;
				lRecord ??= new byte[0];
				lValues.Add(U2Store.Bytes(lValue.ToString()));
				lStatuses.Add(U2Store.Bytes(lValue == 0 ? "0" : "-1"));
				lData.Add(lFields == null ? lRecord : U2Store.Join(lFields.Select(f => f == 0 ? U2Store.Bytes(lId) : U2Store.Field(lRecord, f)), U2Store.FM));
			}
			pReply.WriteInteger(0, lStatuses.All(s => s[0] == '0') ? 0 : SOME_FAILED);
			pReply.WriteByteArray(1, U2Store.Join(lValues, U2Store.IM));
			pReply.WriteByteArray(2, U2Store.Join(lStatuses, U2Store.IM));
			pReply.WriteByteArray(3, U2Store.Join(lData, U2Store.IM));
		}

		/// <summary>61 write (I handle, I lock, B id, B record) and 65 writefield (I handle, I lock, I field, B id, B value): I code, I status.</summary>
		private static void Write(U2ServerSession pSession, U2OpenFile pFile, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			bool lField = pRequest.ReadInteger(0) == 65;
			string lId = Text(pRequest, lField ? 4 : 3);
			int lFlag = pRequest.ReadInteger(2);
			if (!UpdateLock(pSession, Key(pFile, lId), lFlag, 5))
			{
				Status(pReply, UniObjectsTokens.E_LOCKED);
				return;
			}
			byte[] lData = pRequest.ReadByteArray(lField ? 5 : 4);
			pSession.Write(pFile.Path, lId, lField ? U2Store.ReplaceField(pSession.Read(pFile.Path, lId) ?? new byte[0], pRequest.ReadInteger(3), lData) : lData);
			AfterUpdate(pSession, Key(pFile, lId), lFlag, 5);
			Status(pReply, 0);
		}

		/// <summary>
		/// 80 (I handle, I lock, B ids, B records): each record; 81 (…, B field numbers): those fields taken from each
		/// record given; 82 (…, B field names): those fields from the values given in the names' order. I code.
		/// </summary>
		private static void WriteRecords(U2ServerSession pSession, U2OpenFile pFile, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			List<int> lFields = FieldNumbers(pSession, pFile, pRequest);
			if (lFields != null && lFields.Contains(-1))
			{
				pReply.WriteInteger(0, UniObjectsTokens.E_NOT_FOUND);
				return;
			}
			bool lByNumber = pRequest.ReadInteger(0) == 81;
			int lFlag = pRequest.ReadInteger(2);
			List<string> lIds = Ids(pRequest, 3);
			List<byte[]> lRecords = U2Store.Split(pRequest.ReadByteArray(4), U2Store.IM);
			int lCode = 0;
			for (int i = 0; i < lIds.Count; i++)
			{
				byte[] lData = i < lRecords.Count ? lRecords[i] : new byte[0];
				if (!UpdateLock(pSession, Key(pFile, lIds[i]), lFlag, 5))
				{
					lCode = SOME_FAILED;
					continue;
				}
				if (lFields != null)
				{
					byte[] lRecord = pSession.Read(pFile.Path, lIds[i]) ?? new byte[0];
					for (int f = 0; f < lFields.Count; f++)
					{
						lRecord = lFields[f] == 0 ? lRecord : U2Store.ReplaceField(lRecord, lFields[f], U2Store.Field(lData, lByNumber ? lFields[f] : f + 1));
					}
					lData = lRecord;
				}
				pSession.Write(pFile.Path, lIds[i], lData);
				AfterUpdate(pSession, Key(pFile, lIds[i]), lFlag, 5);
			}
			pReply.WriteInteger(0, lCode);
		}

		/// <summary>14 delete (I handle, I lock, B id): I code, I status.</summary>
		private static void Delete(U2ServerSession pSession, U2OpenFile pFile, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			Status(pReply, DeleteOne(pSession, pFile, Text(pRequest, 3), pRequest.ReadInteger(2)));
		}

		private static int DeleteOne(U2ServerSession pSession, U2OpenFile pFile, string pId, int pFlag)
		{
			if (!UpdateLock(pSession, Key(pFile, pId), pFlag, 3))
			{
				return UniObjectsTokens.E_LOCKED;
			}
			pSession.Delete(pFile.Path, pId);
			AfterUpdate(pSession, Key(pFile, pId), pFlag, 3);
			return 0;
		}

		/// <summary>79 (I handle, I lock, B ids, B records): I code, B return values, B statuses.</summary>
		private static void DeleteRecords(U2ServerSession pSession, U2OpenFile pFile, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			List<int> lCodes = Ids(pRequest, 3).Select(id => DeleteOne(pSession, pFile, id, pRequest.ReadInteger(2))).ToList();
			pReply.WriteInteger(0, lCodes.All(c => c == 0) ? 0 : SOME_FAILED);
			pReply.WriteByteArray(1, U2Store.Join(lCodes.Select(c => U2Store.Bytes(c.ToString())), U2Store.IM));
			pReply.WriteByteArray(2, U2Store.Join(lCodes.Select(c => U2Store.Bytes(c == 0 ? "0" : "-1")), U2Store.IM));
		}

		/// <summary>43 (I handle, I lock, B id): I code, I status.</summary>
		private static void LockRecord(U2ServerSession pSession, U2OpenFile pFile, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			Status(pReply, ReadLock(pSession, Key(pFile, Text(pRequest, 3)), pRequest.ReadInteger(2)) ? 0 : UniObjectsTokens.E_LOCKED);
		}

		/// <summary>83 (I handle, I lock, B ids, B records): I code.</summary>
		private static void LockRecords(U2ServerSession pSession, U2OpenFile pFile, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			bool lAll = Ids(pRequest, 3).Select(id => ReadLock(pSession, Key(pFile, id), pRequest.ReadInteger(2))).ToList().All(b => b);
			pReply.WriteInteger(0, lAll ? 0 : SOME_FAILED);
		}

		/// <summary>
		/// 29 (B file, B id, B dictionary item): I code, B the I-descriptor's value for the record. A file or record
		/// missing gets E_ENOENT or E_NOT_FOUND; a name that is no I-descriptor, or one naming what the dictionary
		/// lacks, E_NOT_I_TYPE.
		/// </summary>
		private static void IType(U2ServerSession pSession, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			string lFile = Text(pRequest, 1), lId = Text(pRequest, 2), lItem = Text(pRequest, 3);
			U2Query lQuery = new U2Query(pSession, pSession.Store.FilePath(pSession.Account, lFile, false), pSession.Store.FilePath(pSession.Account, lFile, true));
			byte[] lRecord = lQuery.FilePath == null ? null : pSession.Read(lQuery.FilePath, lId);
			if (lRecord == null)
			{
				pReply.WriteInteger(0, lQuery.FilePath == null ? UniObjectsTokens.E_ENOENT : UniObjectsTokens.E_NOT_FOUND);
				return;
			}
			try
			{
				string lValue = lQuery.IDescriptor(lItem) != null ? lQuery.ItemValue(lItem, lId, lRecord) : throw new FormatException(lItem);
				pReply.WriteInteger(0, 0);
				pReply.WriteByteArray(1, U2Store.Bytes(lValue));
			}
			catch (FormatException)
			{
				pReply.WriteInteger(0, UniObjectsTokens.E_NOT_I_TYPE);
			}
		}

		/// <summary>27 (I handle, I length, C name): I code, B the dictionary item of an alternate key (an item the file is indexed on); E_NOT_FOUND when it is none.</summary>
		private static void AlternateKeyInfo(U2ServerSession pSession, U2OpenFile pFile, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			string lName = new string(pRequest.ReadCharArray(3));
			byte[] lEntry = pFile.DictPath == null ? null : pSession.Store.Read(pFile.DictPath, lName);
			if (lEntry == null || !pSession.Store.Indexes(pFile.Path).Contains(lName))
			{
				pReply.WriteInteger(0, UniObjectsTokens.E_NOT_FOUND);
				return;
			}
			pReply.WriteInteger(0, 0);
			pReply.WriteByteArray(1, lEntry);
		}

		/// <summary>
		/// 49 (I handle, I list, B alternate key, I length (-1: no value), C value): I code, I status (1 when nothing
		/// was selected). With a value, the ids of the records whose key holds it among its values; without, the key's
		/// values, each once, in order. A name the file is not indexed on gets E_NOT_FOUND, one that cannot be
		/// evaluated E_NOT_I_TYPE.
		/// </summary>
		private static void SelectAlternateKey(U2ServerSession pSession, U2OpenFile pFile, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			string lName = Text(pRequest, 3), lValue = new string(pRequest.ReadCharArray(5));
			U2Query lQuery = new U2Query(pSession, pFile.Path, pFile.DictPath);
			List<string> lSelected = new List<string>();
			int lCode = pSession.Store.Indexes(pFile.Path).Contains(lName) ? 0 : UniObjectsTokens.E_NOT_FOUND;
			try
			{
				foreach (string lId in lCode == 0 ? pSession.Store.Ids(pFile.Path) : new List<string>())
				{
					List<string> lValues = U2Store.Split(U2Store.Bytes(lQuery.ItemValue(lName, lId, pSession.Read(pFile.Path, lId))), U2Store.VM).Select(U2Store.Text).ToList();
					lSelected.AddRange(pRequest.ReadInteger(4) < 0 ? lValues : lValues.Contains(lValue) ? new[] { lId } : new string[0]);
				}
			}
			catch (FormatException)
			{
				lCode = UniObjectsTokens.E_NOT_I_TYPE;
			}
			SetList(pSession, pRequest.ReadInteger(2), pRequest.ReadInteger(4) < 0 ? lSelected.Distinct().OrderBy(v => v, Comparer<string>.Create(U2Query.Compare)) : lSelected);
			pReply.WriteInteger(0, lCode);
			pReply.WriteInteger(1, lSelected.Count == 0 ? 1 : 0);
		}

		/// <summary>40 (I list): I code, B next id; E_NO_MORE_ROWS when the list is empty.</summary>
		private static void ReadNext(U2ServerSession pSession, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			Queue<string> lList = pSession.SelectLists[pRequest.ReadInteger(1)];
			if (lList.Count == 0)
			{
				pReply.WriteInteger(0, UniObjectsTokens.E_NO_MORE_ROWS);
				return;
			}
			pReply.WriteInteger(0, 0);
			pReply.WriteByteArray(1, U2Store.Bytes(lList.Dequeue()));
		}

		/// <summary>39 (I list): I code, I count, B the ids left, separated by field marks; the list is then empty.</summary>
		private static void ReadList(U2ServerSession pSession, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			Queue<string> lList = pSession.SelectLists[pRequest.ReadInteger(1)];
			if (lList.Count == 0)
			{
				pReply.WriteInteger(0, UniObjectsTokens.E_NO_MORE_ROWS);
				return;
			}
			pReply.WriteInteger(0, 0);
			pReply.WriteInteger(1, lList.Count);
			pReply.WriteByteArray(2, U2Store.Join(lList.Select(U2Store.Bytes), U2Store.FM));
			lList.Clear();
		}

		/// <summary>24 (I list, B name): fills the list from the account's saved list of that name. I code.</summary>
		private static void GetList(U2ServerSession pSession, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			string lPath = pSession.Store.FilePath(pSession.Account, SAVED_LISTS, false);
			byte[] lSaved = lPath == null ? null : pSession.Store.Read(lPath, Text(pRequest, 2));
			if (lSaved == null)
			{
				pReply.WriteInteger(0, UniObjectsTokens.E_NOT_FOUND);
				return;
			}
			SetList(pSession, pRequest.ReadInteger(1), U2Store.Split(lSaved, U2Store.FM).Select(U2Store.Text));
			pReply.WriteInteger(0, 0);
		}
	}
}
