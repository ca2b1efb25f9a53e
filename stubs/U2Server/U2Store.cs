// Stand-in for a U2 (UniVerse/UniData) database server, written from the calls that the
// UniObjects client in 003 sends: this part keeps the accounts, files, dictionaries and locks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace U2Server
{
	/// <summary>
	/// The stand-in's store: a folder holding USERS (lines user=password) and one folder per account,
	/// in which each file is a folder of records (one file each, the raw bytes with their marks) and
	/// the dictionary of FILE is the folder D_FILE. It also keeps the record and file locks.
	/// </summary>
	public sealed class U2Store
	{
		/// <summary>The item mark that separates records and ids in bulk calls.</summary>
		public const byte IM = 0xFF;
		/// <summary>The field mark.</summary>
		public const byte FM = 0xFE;
		/// <summary>The value mark.</summary>
		public const byte VM = 0xFD;

		private readonly string m_Root;
		private readonly Dictionary<string, LockEntry> m_Locks = new Dictionary<string, LockEntry>();

		private sealed class LockEntry
		{
			internal readonly HashSet<object> Owners = new HashSet<object>();
			internal bool Shared;
		}

		/// <summary>
		/// Opens the store in a folder, and fills a fresh one with the demo account.
		/// </summary>
		public U2Store(string pRoot)
		{
			m_Root = Path.GetFullPath(pRoot);
			if (!File.Exists(Path.Combine(m_Root, "USERS")))
			{
				Seed();
			}
		}

		/// <summary>The store's folder.</summary>
		public string Root
		{
			get { return m_Root; }
		}

		/// <summary>Latin-1: one byte a character, so that every mark byte stands as itself.</summary>
		public static string Text(byte[] pBytes)
		{
			return Encoding.Latin1.GetString(pBytes);
		}

		/// <summary>The Latin-1 bytes of a string.</summary>
		public static byte[] Bytes(string pText)
		{
			return Encoding.Latin1.GetBytes(pText);
		}

		/// <summary>Splits bytes on a mark; an empty array gives no parts.</summary>
		public static List<byte[]> Split(byte[] pData, byte pMark)
		{
			List<byte[]> lParts = new List<byte[]>();
			if (pData.Length == 0)
			{
				return lParts;
			}
			int lStart = 0;
			for (int i = 0; i <= pData.Length; i++)
			{
				if (i == pData.Length || pData[i] == pMark)
				{
					lParts.Add(pData[lStart..i]);
					lStart = i + 1;
				}
			}
			return lParts;
		}

		/// <summary>Joins parts with a mark.</summary>
		public static byte[] Join(IEnumerable<byte[]> pParts, byte pMark)
		{
			List<byte> lResult = new List<byte>();
			bool lFirst = true;
			foreach (byte[] lPart in pParts)
			{
				if (!lFirst)
				{
					lResult.Add(pMark);
				}
				lResult.AddRange(lPart);
				lFirst = false;
			}
			return lResult.ToArray();
		}

		/// <summary>Field pField (1-based) of a record; empty when missing.</summary>
		public static byte[] Field(byte[] pRecord, int pField)
		{
			List<byte[]> lFields = Split(pRecord, FM);
			return pField >= 1 && pField <= lFields.Count ? lFields[pField - 1] : new byte[0];
		}

		/// <summary>A record with field pField (1-based) replaced, padding with empty fields.</summary>
		public static byte[] ReplaceField(byte[] pRecord, int pField, byte[] pValue)
		{
			List<byte[]> lFields = Split(pRecord, FM);
			while (lFields.Count < pField)
			{
				lFields.Add(new byte[0]);
			}
			lFields[pField - 1] = pValue;
			return Join(lFields, FM);
		}

		/// <summary>True when the user is configured with this password.</summary>
		public bool CheckUser(string pUser, string pPassword)
		{
			return File.ReadAllLines(Path.Combine(m_Root, "USERS"), Encoding.Latin1).Contains(pUser + "=" + pPassword);
		}

		/// <summary>True when the account's folder exists.</summary>
		public bool AccountExists(string pAccount)
		{
			return pAccount.Length > 0 && Directory.Exists(Path.Combine(m_Root, Escape(pAccount)));
		}

		/// <summary>The name of the account whose folder has a name, whatever its case; the name itself when there is none.</summary>
		public string FindAccount(string pAccount)
		{
			foreach (string lExisting in Directory.GetDirectories(m_Root))
			{
				if (string.Equals(Path.GetFileName(lExisting), Escape(pAccount), StringComparison.OrdinalIgnoreCase))
				{
					return Unescape(Path.GetFileName(lExisting));
				}
			}
			return pAccount;
		}

		/// <summary>The folder of a file or of its dictionary, or null when there is none.</summary>
		public string FilePath(string pAccount, string pFile, bool pDict)
		{
			string lPath = Path.Combine(m_Root, Escape(pAccount), (pDict ? "D_" : "") + Escape(pFile));
			return Directory.Exists(lPath) ? lPath : null;
		}

		/// <summary>The path of a record's own file.</summary>
		public string RecordPath(string pFilePath, string pId)
		{
			return Path.Combine(pFilePath, Escape(pId));
		}

		/// <summary>A record's bytes, or null when it is missing.</summary>
		public byte[] Read(string pFilePath, string pId)
		{
			string lPath = Path.Combine(pFilePath, Escape(pId));
			return File.Exists(lPath) ? File.ReadAllBytes(lPath) : null;
		}

		/// <summary>Writes a record.</summary>
		public void Write(string pFilePath, string pId, byte[] pRecord)
		{
			File.WriteAllBytes(Path.Combine(pFilePath, Escape(pId)), pRecord);
		}

		/// <summary>Deletes a record; false when it was missing.</summary>
		public bool Delete(string pFilePath, string pId)
		{
			string lPath = Path.Combine(pFilePath, Escape(pId));
			if (!File.Exists(lPath))
			{
				return false;
			}
			File.Delete(lPath);
			return true;
		}

		/// <summary>Deletes every record of a file.</summary>
		public void Clear(string pFilePath)
		{
			foreach (string lPath in Directory.GetFiles(pFilePath))
			{
				File.Delete(lPath);
			}
		}

		/// <summary>The record ids of a file, in order.</summary>
		public List<string> Ids(string pFilePath)
		{
			return Directory.GetFiles(pFilePath).Select(p => Unescape(Path.GetFileName(p))).OrderBy(s => s, StringComparer.Ordinal).ToList();
		}

		/// <summary>
		/// The dictionary items a file is indexed on (its alternate keys): the lines of the text file I_&lt;file&gt;
		/// beside the file's folder; none when there is no such file.
		/// </summary>
		public List<string> Indexes(string pFilePath)
		{
			string lPath = Path.Combine(Path.GetDirectoryName(pFilePath), "I_" + Path.GetFileName(pFilePath));
			return File.Exists(lPath) ? File.ReadAllLines(lPath, Encoding.Latin1).Where(l => l.Length > 0).ToList() : new List<string>();
		}

		/// <summary>
		/// Takes a lock for an owner: shared locks may be held together, an exclusive one alone.
		/// Returns false when another owner holds it, unless pWait, which waits for its release.
		/// </summary>
		public bool Lock(string pKey, object pOwner, bool pShared, bool pWait)
		{
			lock (m_Locks)
			{
				while (true)
				{
					if (!m_Locks.TryGetValue(pKey, out LockEntry lEntry) || lEntry.Owners.Count == 0)
					{
						lEntry = new LockEntry();
						m_Locks[pKey] = lEntry;
					}
					bool lOnlyMine = lEntry.Owners.All(o => o == pOwner);
					if (lOnlyMine || (pShared && lEntry.Shared))
					{
						lEntry.Shared = lOnlyMine ? pShared : true;
						lEntry.Owners.Add(pOwner);
						return true;
					}
					if (!pWait)
					{
						return false;
					}
					Monitor.Wait(m_Locks);
				}
			}
		}

		/// <summary>True when an owner other than pOwner holds the lock.</summary>
		public bool IsLockedByOther(string pKey, object pOwner)
		{
			lock (m_Locks)
			{
				return m_Locks.TryGetValue(pKey, out LockEntry lEntry) && lEntry.Owners.Any(o => o != pOwner);
			}
		}

		/// <summary>Releases the owner's locks whose key starts with pPrefix (a whole key releases one).</summary>
		public void Release(string pPrefix, object pOwner)
		{
			lock (m_Locks)
			{
				foreach (KeyValuePair<string, LockEntry> lPair in m_Locks.Where(p => p.Key.StartsWith(pPrefix, StringComparison.Ordinal)))
				{
					lPair.Value.Owners.Remove(pOwner);
				}
				Monitor.PulseAll(m_Locks);
			}
		}

		internal static string Escape(string pName)
		{
			StringBuilder lBuilder = new StringBuilder();
			foreach (byte b in Bytes(pName))
			{
				if (char.IsAsciiLetterOrDigit((char)b) || b == '_' || b == '-')
				{
					lBuilder.Append((char)b);
				}
				else
				{
					lBuilder.Append('%').Append(b.ToString("X2"));
				}
			}
			return lBuilder.ToString();
		}

		internal static string Unescape(string pName)
		{
			List<byte> lBytes = new List<byte>();
			for (int i = 0; i < pName.Length; i++)
			{
				if (pName[i] == '%')
				{
					lBytes.Add(Convert.ToByte(pName.Substring(i + 1, 2), 16));
					i += 2;
				}
				else
				{
					lBytes.Add((byte)pName[i]);
				}
			}
			return Text(lBytes.ToArray());
		}

		private void Seed()
		{
			string lDemo = Path.Combine(m_Root, "DEMO");
			Directory.CreateDirectory(Path.Combine(lDemo, "CUSTOMERS"));
			Directory.CreateDirectory(Path.Combine(lDemo, "D_CUSTOMERS"));
			Directory.CreateDirectory(Path.Combine(lDemo, Escape("&SAVEDLISTS&")));
			Directory.CreateDirectory(Path.Combine(lDemo, "_XML_"));
			string lData = Path.Combine(lDemo, "CUSTOMERS");
			Write(lData, "1", Record("Ann Smith", "Denver", "555-0101\u00FD555-0102"));
			Write(lData, "2", Record("Bob Jones", "Boston", "555-0201"));
			Write(lData, "3", Record("Cy Brown", "Austin", ""));
			string lDict = Path.Combine(lDemo, "D_CUSTOMERS");
			Write(lDict, "@ID", Record("D", "0", "", "Customer", "10R", "S"));
			Write(lDict, "NAME", Record("D", "1", "", "Name", "20L", "S"));
			Write(lDict, "CITY", Record("D", "2", "", "City", "15L", "S"));
			Write(lDict, "PHONES", Record("D", "3", "", "Phones", "12L", "M"));
			File.WriteAllText(Path.Combine(m_Root, "USERS"), "demo=demo\n", Encoding.Latin1);
		}

		private static byte[] Record(params string[] pFields)
		{
			return Join(pFields.Select(Bytes), FM);
		}
	}
}
