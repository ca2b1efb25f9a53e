// Stand-in for a U2 (UniVerse/UniData) database server, written from the calls that the
// Ucinet client in 003 (UciConnection, UciStatement, UciResult, UciTransaction) sends: this part is the
// SQL service ("uvserver", "udserver"). A request names its function in its last-but-one argument.
// The SQL itself is run by SQLite, one database file per account (<store>/<account>/sql.db); a new one is filled
// from the account's seed.sql, if it has one.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using Microsoft.Data.Sqlite;
using U2.Data.Client.Unirpc;

namespace U2Server
{
	/// <summary>A statement of a session: its SQL, parameters and result.</summary>
	internal sealed class UciCursor
	{
		internal SqliteCommand Command;
		internal int ParamCount;
		internal int CallFlag;
		internal readonly List<byte[]> Values = new List<byte[]>();
		/// <summary>The SQL type of each parameter by its number (from 1), as the client defines it.</summary>
		internal readonly Dictionary<int, int> ParamTypes = new Dictionary<int, int>();
		internal readonly List<UciColumnInfo> Columns = new List<UciColumnInfo>();
		internal readonly Queue<List<byte[]>> Rows = new Queue<List<byte[]>>();
		internal string CallName;
		internal List<string> CallArgs;
	}

	/// <summary>A result column as the server describes it.</summary>
	internal sealed class UciColumnInfo
	{
		internal string Name;
		internal string Table = string.Empty;
		internal int SqlType;
		internal int Precision;
		internal int Scale;
	}

	/// <summary>The SQL state of a session: its database, statements, transaction and last error.</summary>
	internal sealed partial class U2ServerSession
	{
		internal SqliteConnection Sql;
		internal SqliteTransaction SqlTransaction;
		internal readonly Dictionary<int, UciCursor> Cursors = new Dictionary<int, UciCursor>();
		internal string LastError = string.Empty;
		internal int LastErrorCode;

		/// <summary>Closes the session's statements and database.</summary>
		internal void CloseSql()
		{
			foreach (UciCursor lCursor in Cursors.Values)
			{
				lCursor.Command?.Dispose();
			}
			Cursors.Clear();
			SqlTransaction?.Dispose();
			Sql?.Dispose();
		}
	}

	/// <summary>
	/// The SQL service: login, server options, statements (open, prepare, define and bind parameters, execute,
	/// describe, fetch in blocks, output parameters, close), transactions and error texts.
	/// </summary>
	internal static class UciService
	{
		private const int SQL_CHAR = 1, SQL_DECIMAL = 3, SQL_INTEGER = 4, SQL_SMALLINT = 5, SQL_DOUBLE = 8;
		private const int SQL_DATE = 9, SQL_TIME = 10, SQL_TIMESTAMP = 11, SQL_VARCHAR = 12;
		private const byte SQL_NULL = 128;
		private const int E_LOGIN = 39127, E_ACCOUNT = 39129, E_SQL = 950001, E_CURSOR = 930007, E_NO_TX = 930150;
		private static readonly Encoding s_Latin1 = Encoding.Latin1;

		/// <summary>Creates the service and its dispatch table. An account is found whatever the case of its name; the UniVerse system account uv is always there.</summary>
		internal static U2Service Create(bool pUniData)
		{
			U2Service lService = new U2Service(m => m.ReadInteger(m.ArgumentCount - 2));
			Dictionary<int, U2Handler> h = lService.Handlers;
			h[12] = Login;
			h[18] = (s, q, r) => Done(r, 0);
			h[19] = ServerInfo;
			h[8] = ErrorText;
			h[11] = (s, q, r) => { s.CloseSql(); Done(r, 0); };
			h[13] = OpenCursor;
			h[0] = OnCursor(Prepare);
			h[6] = OnCursor((s, c, q, r) => { c.ParamTypes[q.ReadInteger(1)] = q.ReadInteger(3); Done(r, 0); });
			h[1] = OnCursor(Bind);
			h[9] = OnCursor(Execute);
			h[16] = OnCursor((s, c, q, r) => Describe(s, c, q, r, pUniData));
			h[10] = OnCursor(Fetch);
			h[17] = OnCursor(OutputParameters);
			h[2] = OnCursor((s, c, q, r) => { c.Rows.Clear(); Done(r, 0); });
			h[3] = (s, q, r) => { if (s.Cursors.Remove(q.ReadInteger(0), out UciCursor c)) { c.Command?.Dispose(); } Done(r, 0); };
			h[15] = (s, q, r) => Transaction(s, r, 1, q.ReadInteger(1));
			h[4] = (s, q, r) => Transaction(s, r, 2, 0);
			h[14] = (s, q, r) => Transaction(s, r, 3, 0);
			return lService;
		}

		private static U2Handler OnCursor(Action<U2ServerSession, UciCursor, UniRPCPMessage, UniRPCPMessage> pHandler)
		{
			return (s, q, r) =>
			{
				if (!s.Cursors.TryGetValue(q.ReadInteger(0), out UciCursor lCursor))
				{
					Fail(s, r, E_CURSOR, "Invalid cursor " + q.ReadInteger(0));
					return;
				}
				try
				{
					pHandler(s, lCursor, q, r);
				}
				catch (SqliteException e)
				{
					Fail(s, r, E_SQL, e.Message);
				}
			};
		}

		private static void Done(UniRPCPMessage pReply, int pServerCode)
		{
			pReply.WriteInteger(0, 0);
			pReply.WriteInteger(1, pServerCode);
		}

		private static void Fail(U2ServerSession pSession, UniRPCPMessage pReply, int pCode, string pMessage)
		{
			pSession.LastErrorCode = pCode;
			pSession.LastError = pMessage;
			Done(pReply, pCode);
			pReply.WriteInteger(2, 0);
			pReply.WriteInteger(3, 0);
		}

		private static string Text(UniRPCPMessage pRequest, int pIndex)
		{
			return s_Latin1.GetString(pRequest.ReadByteArray(pIndex)).TrimEnd('\0');
		}

		private static void Login(U2ServerSession pSession, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			byte[] lPassword = pRequest.ReadByteArray(1);
			for (int i = 0; i < lPassword.Length; i++)
			{
				lPassword[i] ^= 0xFF;
			}
			string lUser = Text(pRequest, 0);
			string lAccount = Text(pRequest, 2);
			if (!pSession.Store.CheckUser(lUser, s_Latin1.GetString(lPassword).TrimEnd('\0')))
			{
				Fail(pSession, pReply, E_LOGIN, "Login failed: wrong user name or password for " + lUser);
				return;
			}
			lAccount = pSession.Store.FindAccount(lAccount);
			string lFolder = Path.Combine(pSession.Store.Root, U2Store.Escape(lAccount));
			if (!pSession.Store.AccountExists(lAccount) && !string.Equals(lAccount, "uv", StringComparison.OrdinalIgnoreCase))
			{
				Fail(pSession, pReply, E_ACCOUNT, "No such account: " + lAccount);
				return;
			}
			Directory.CreateDirectory(lFolder);
			pSession.Account = lAccount;
			pSession.User = lUser;
			string lDatabase = Path.Combine(lFolder, "sql.db");
			bool lNew = !File.Exists(lDatabase);
			pSession.Sql = new SqliteConnection("Data Source=" + lDatabase + ";Pooling=False");
			pSession.Sql.Open();
			if (lNew && File.Exists(Path.Combine(lFolder, "seed.sql")))
			{
				using (SqliteCommand lSeed = pSession.Sql.CreateCommand())
				{
					lSeed.CommandText = File.ReadAllText(Path.Combine(lFolder, "seed.sql"));
					lSeed.ExecuteNonQuery();
				}
			}
			using (SqliteCommand lCatalog = pSession.Sql.CreateCommand())
			{
				lCatalog.CommandText = "CREATE TEMP VIEW IF NOT EXISTS SQLTables AS SELECT $account AS TABLE_OWNER, name AS TABLE_NAME, upper(type) AS TABLE_TYPE, NULL AS REMARKS FROM main.sqlite_master WHERE type IN ('table', 'view')";
				lCatalog.CommandText = lCatalog.CommandText.Replace("$account", "'" + lAccount.Replace("'", "''") + "'");
				lCatalog.ExecuteNonQuery();
			}
			UciCatalog.CreateMap(pSession);
			string[] lRelease = U2ServerHost.RELEASE.Split('.');
			Done(pReply, 0);
			pReply.WriteInteger(2, 1);
			pReply.WriteInteger(3, pRequest.ReadInteger(3));
			pReply.WriteInteger(4, (int.Parse(lRelease[0]) / 10 << 12) | (int.Parse(lRelease[0]) % 10 << 8) | (int.Parse(lRelease[1]) << 4) | int.Parse(lRelease[2]));
			pReply.WriteInteger(5, 4);
			pReply.WriteInteger(6, 0);
			pReply.WriteInteger(7, SQL_NULL);
			pReply.WriteInteger(8, 0);
			pReply.WriteInteger(9, 0);
			pReply.WriteInteger(10, 0);
		}

		/// <summary>
		/// Answers a server information option: 1013 to 1018 are the marks (SQL null, text, subvalue, value, field, item),
		/// any other option the release.
		/// </summary>
		private static void ServerInfo(U2ServerSession pSession, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			int lOption = pRequest.ReadInteger(0);
			byte[] lInfo = lOption >= 1013 && lOption <= 1018 ? new[] { lOption == 1013 ? SQL_NULL : (byte)(251 + lOption - 1014) } : s_Latin1.GetBytes(U2ServerHost.RELEASE);
			Done(pReply, 0);
			pReply.WriteByteArray(2, lInfo);
			pReply.WriteInteger(3, lInfo.Length);
		}

		private static void ErrorText(U2ServerSession pSession, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			byte[] lText = s_Latin1.GetBytes(pSession.LastError);
			Done(pReply, lText.Length == 0 ? 100 : 0);
			pReply.WriteByteArray(2, lText);
			pReply.WriteInteger(3, lText.Length);
		}

		private static void OpenCursor(U2ServerSession pSession, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			int lNumber = 1;
			while (pSession.Cursors.ContainsKey(lNumber))
			{
				lNumber++;
			}
			pSession.Cursors[lNumber] = new UciCursor();
			Done(pReply, 0);
			pReply.WriteInteger(2, lNumber);
		}

		/// <summary>
		/// Compiles a statement: numbers its ? markers for SQLite, and tells how many there are and what kind of
		/// statement it is (1 CALL, 2 SELECT, 3 INSERT/UPDATE/DELETE, 0 other).
		/// </summary>
		private static void Prepare(U2ServerSession pSession, UciCursor pCursor, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			string lSql = UciCatalog.Prepare(pSession, Text(pRequest, 1).Trim().TrimEnd(';').Trim());
			pCursor.Command?.Dispose();
			pCursor.Command = null;
			pCursor.Values.Clear();
			pCursor.Columns.Clear();
			pCursor.Rows.Clear();
			StringBuilder lNumbered = new StringBuilder();
			int lMarkers = 0;
			char lQuote = '\0';
			foreach (char c in lSql)
			{
				if (lQuote != '\0')
				{
					lQuote = c == lQuote ? '\0' : lQuote;
				}
				else if (c == '\'' || c == '"')
				{
					lQuote = c;
				}
				else if (c == '?')
				{
					lNumbered.Append("?" + ++lMarkers);
					continue;
				}
				lNumbered.Append(c);
			}
			string lVerb = lSql.Split(new[] { ' ', '\t', '\r', '\n', '(' }, 2)[0].ToUpperInvariant();
			pCursor.ParamCount = lMarkers;
			pCursor.CallFlag = lVerb == "CALL" ? 1 : lVerb == "SELECT" || lVerb == "WITH" || lVerb == "VALUES" ? 2
				: lVerb == "INSERT" || lVerb == "UPDATE" || lVerb == "DELETE" ? 3 : 0;
			if (pCursor.CallFlag == 1)
			{
				ParseCall(pCursor, lSql);
			}
			else
			{
				// The statement goes to SQLite after UciCatalog.Prepare, so SQLite's grammar and
				// type rules decide what runs and what fails, not UniVerse SQL's.
				pCursor.Command = pSession.Sql.CreateCommand();
				pCursor.Command.CommandText = lNumbered.ToString();
				pCursor.Command.Prepare();
			}
			Done(pReply, 0);
			pReply.WriteInteger(2, lMarkers);
			pReply.WriteInteger(3, pCursor.CallFlag);
		}

		private static void Bind(U2ServerSession pSession, UciCursor pCursor, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			pCursor.Values.Clear();
			int lCount = pRequest.ReadInteger(1);
			for (int i = 0; i < lCount; i++)
			{
				pCursor.Values.Add(pRequest.ReadByteArray(i + 2));
			}
			Done(pReply, 0);
		}

		/// <summary>
		/// Runs a statement with its bound values: a query keeps its rows for Fetch, any other statement tells the rows it changed.
		/// </summary>
		private static void Execute(U2ServerSession pSession, UciCursor pCursor, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			int lAffected = 0;
			if (pCursor.CallFlag == 1)
			{
				RunCall(pSession, pCursor);
			}
			else if (pCursor.CallFlag == 2)
			{
				Query(pSession, pCursor, true);
			}
			else
			{
				BindValues(pSession, pCursor);
				lAffected = pCursor.Command.ExecuteNonQuery();
				pCursor.Columns.Clear();
				lAffected = pCursor.CallFlag == 3 ? lAffected : 0;
			}
			Done(pReply, 0);
			pReply.WriteInteger(2, lAffected);
			pReply.WriteInteger(3, pRequest.ReadInteger(1));
		}

		private static void Describe(U2ServerSession pSession, UciCursor pCursor, UniRPCPMessage pRequest, UniRPCPMessage pReply, bool pUniData)
		{
			if (pCursor.CallFlag == 2 && pCursor.Columns.Count == 0)
			{
				Query(pSession, pCursor, false);
			}
			Done(pReply, 0);
			pReply.WriteInteger(2, pCursor.Columns.Count);
			for (int i = 0; i < pCursor.Columns.Count; i++)
			{
				pReply.WriteByteArray(3 + i, DescribeColumn(pCursor.Columns[i], pUniData));
			}
		}

		/// <summary>
		/// Sends the next block of rows: each row's values joined by field marks, as many rows as fit in the
		/// client's buffer (at least one), the header telling the rows, the data size and whether more follow.
		/// </summary>
		private static void Fetch(U2ServerSession pSession, UciCursor pCursor, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			int lBuffer = Math.Max(1, pRequest.ReadInteger(1));
			MemoryStream lData = new MemoryStream();
			List<int> lSizes = new List<int>();
			while (pCursor.Rows.Count > 0 && (lSizes.Count == 0 || lData.Length + RowSize(pCursor.Rows.Peek()) <= lBuffer))
			{
				List<byte[]> lRow = pCursor.Rows.Dequeue();
				long lStart = lData.Length;
				for (int i = 0; i < lRow.Count; i++)
				{
					if (i > 0)
					{
						lData.WriteByte(U2Store.FM);
					}
					lData.Write(lRow[i], 0, lRow[i].Length);
				}
				lSizes.Add((int)(lData.Length - lStart));
			}
			byte[] lHeader = new byte[16 + 4 * lSizes.Count];
			SetInt(lHeader, 0, lSizes.Count);
			SetInt(lHeader, 4, (int)lData.Length);
			SetInt(lHeader, 8, pCursor.Rows.Count > 0 ? 1 : 0);
			for (int i = 0; i < lSizes.Count; i++)
			{
				SetInt(lHeader, 16 + 4 * i, lSizes[i]);
			}
			Done(pReply, 0);
			pReply.WriteInteger(2, lSizes.Count);
			pReply.WriteByteArray(3, lHeader);
			pReply.WriteByteArray(4, lData.ToArray());
			pReply.WriteInteger(5, 1);
		}

		private static void OutputParameters(U2ServerSession pSession, UciCursor pCursor, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			List<string> lArgs = pCursor.CallArgs ?? new List<string>();
			Done(pReply, 0);
			pReply.WriteInteger(2, lArgs.Count);
			for (int i = 0; i < lArgs.Count; i++)
			{
				pReply.WriteByteArray(3 + i, s_Latin1.GetBytes(lArgs[i]));
			}
		}

		/// <summary>
		/// Begins (1), commits (2) or rolls back (3) the session's transaction; the reply tells the isolation level.
		/// </summary>
		private static void Transaction(U2ServerSession pSession, UniRPCPMessage pReply, int pAction, int pIsolation)
		{
			if (pAction == 1)
			{
				// A begin while a transaction is open keeps the open one. The isolation level
				// asked for is never applied to SQLite; it is only echoed in the reply.
				pSession.SqlTransaction ??= pSession.Sql.BeginTransaction();
			}
			else if (pSession.SqlTransaction == null)
			{
				Fail(pSession, pReply, E_NO_TX, "No transaction is active.");
				return;
			}
			else
			{
				if (pAction == 2)
				{
					pSession.SqlTransaction.Commit();
				}
				else
				{
					pSession.SqlTransaction.Rollback();
				}
				pSession.SqlTransaction.Dispose();
				pSession.SqlTransaction = null;
			}
			Done(pReply, 0);
			pReply.WriteInteger(2, pIsolation == 0 ? 2 : pIsolation);
		}

		private static void BindValues(U2ServerSession pSession, UciCursor pCursor)
		{
			pCursor.Command.Transaction = pSession.SqlTransaction;
			pCursor.Command.Parameters.Clear();
			for (int i = 0; i < pCursor.ParamCount; i++)
			{
				byte[] lValue = i < pCursor.Values.Count ? pCursor.Values[i] : null;
				object lBound = lValue == null || (lValue.Length == 1 && lValue[0] == SQL_NULL) ? DBNull.Value : s_Latin1.GetString(lValue);
				pCursor.Command.Parameters.AddWithValue("?" + (i + 1), lBound is string lText && pCursor.ParamTypes.TryGetValue(i + 1, out int lType) ? DateValue(lText, lType) : lBound);
			}
		}

		/// <summary>
		/// A DATE, TIME or TIMESTAMP value in the one form they are kept in, whichever way the client bound it (a
		/// UniVerse SQL_DATE as its day number, a SQL_TIME as seconds since midnight, any other as text in this
		/// machine's culture or the invariant one): yyyy-MM-dd, HH:mm:ss, and yyyy-MM-dd HH:mm:ss when a timestamp's
		/// time is not midnight, so that a date and a midnight timestamp are the same value and text order is time
		/// order. Values of other types, and text that is no date, are kept as they came.
		/// </summary>
		private static string DateValue(string pText, int pSqlType)
		{
			DateTime lValue;
			if (pSqlType != SQL_DATE && pSqlType != SQL_TIME && pSqlType != SQL_TIMESTAMP)
			{
				return pText;
			}
			if (pSqlType != SQL_TIMESTAMP && int.TryParse(pText, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out int lInternal))
			{
				lValue = pSqlType == SQL_DATE ? U2Conversion.s_DayZero.AddDays(lInternal) : DateTime.MinValue.AddSeconds(lInternal);
			}
			else if (!DateTime.TryParse(pText, CultureInfo.CurrentCulture, DateTimeStyles.None, out lValue) && !DateTime.TryParse(pText, CultureInfo.InvariantCulture, DateTimeStyles.None, out lValue))
			{
				return pText;
			}
			string lFormat = pSqlType == SQL_TIME ? "HH:mm:ss" : pSqlType == SQL_DATE || lValue.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss";
			return lValue.ToString(lFormat, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Runs a query with the values bound so far (null where none is): describes its columns, and keeps its
		/// rows when asked to.
		/// </summary>
		private static void Query(U2ServerSession pSession, UciCursor pCursor, bool pKeepRows)
		{
			BindValues(pSession, pCursor);
			pCursor.Columns.Clear();
			pCursor.Rows.Clear();
			using (SqliteDataReader lReader = pCursor.Command.ExecuteReader())
			{
				DataTable lSchema = lReader.GetSchemaTable();
				bool lHasRow = lReader.Read();
				for (int i = 0; i < lReader.FieldCount; i++)
				{
					string lTable = Convert.ToString(lSchema.Rows[i]["BaseTableName"]);
					pCursor.Columns.Add(ColumnOf(lReader, i, lHasRow, DeclaredType(pSession, lTable, Convert.ToString(lSchema.Rows[i]["BaseColumnName"]))));
					pCursor.Columns[i].Table = lTable;
				}
				while (pKeepRows && lHasRow)
				{
					List<byte[]> lRow = new List<byte[]>();
					for (int i = 0; i < lReader.FieldCount; i++)
					{
						lRow.Add(ValueOf(lReader, i, pCursor.Columns[i]));
					}
					pCursor.Rows.Enqueue(lRow);
					lHasRow = lReader.Read();
				}
			}
		}

		/// <summary>
		/// The U2 type of a column: from its declared type (INTEGER, SMALLINT, DECIMAL(p,s), DOUBLE, DATE, TIME,
		/// TIMESTAMP, CHAR(n), VARCHAR(n)), or from its first value when it has none.
		/// </summary>
		private static UciColumnInfo ColumnOf(SqliteDataReader pReader, int pIndex, bool pHasRow, string pDeclared)
		{
			string lDeclared = (pDeclared ?? pReader.GetDataTypeName(pIndex)).ToUpperInvariant();
			if (lDeclared.Length == 0 || (pHasRow && lDeclared == "BLOB"))
			{
				lDeclared = pHasRow && !pReader.IsDBNull(pIndex) ? pReader.GetFieldType(pIndex) == typeof(long) ? "INTEGER" : pReader.GetFieldType(pIndex) == typeof(double) ? "DOUBLE" : "VARCHAR" : "VARCHAR";
			}
			return TypeOf(pReader.GetName(pIndex), lDeclared);
		}

		/// <summary>
		/// The U2 type of a column of a name from its declared type (VARCHAR when it names none of the above).
		/// </summary>
		internal static UciColumnInfo TypeOf(string pName, string pDeclared)
		{
			UciColumnInfo lColumn = new UciColumnInfo() { Name = pName, Precision = 254 };
			string lDeclared = pDeclared.ToUpperInvariant();
			int[] lSize = SizeOf(lDeclared);
			if (lDeclared.Contains("SMALLINT"))
			{
				lColumn.SqlType = SQL_SMALLINT;
				lColumn.Precision = 5;
			}
			else if (lDeclared.Contains("INT"))
			{
				lColumn.SqlType = SQL_INTEGER;
				lColumn.Precision = 10;
			}
			else if (lDeclared.Contains("DEC") || lDeclared.Contains("NUMERIC"))
			{
				lColumn.SqlType = SQL_DECIMAL;
				lColumn.Precision = lSize.Length > 0 ? lSize[0] : 18;
				lColumn.Scale = lSize.Length > 1 ? lSize[1] : 0;
			}
			else if (lDeclared.Contains("DOUBLE") || lDeclared.Contains("FLOAT") || lDeclared.Contains("REAL"))
			{
				lColumn.SqlType = SQL_DOUBLE;
				lColumn.Precision = 15;
			}
			else if (lDeclared.Contains("TIMESTAMP") || lDeclared.Contains("DATETIME"))
			{
				lColumn.SqlType = SQL_TIMESTAMP;
				lColumn.Precision = 19;
			}
			else if (lDeclared.Contains("DATE"))
			{
				lColumn.SqlType = SQL_DATE;
				lColumn.Precision = 10;
			}
			else if (lDeclared.Contains("TIME"))
			{
				lColumn.SqlType = SQL_TIME;
				lColumn.Precision = 8;
			}
			else
			{
				lColumn.SqlType = lDeclared.StartsWith("CHAR") ? SQL_CHAR : SQL_VARCHAR;
				lColumn.Precision = lSize.Length > 0 ? lSize[0] : 254;
			}
			return lColumn;
		}

		/// <summary>
		/// The type a table's column was declared with, as written in its CREATE TABLE (null when the column is no table's).
		/// </summary>
		private static string DeclaredType(U2ServerSession pSession, string pTable, string pColumn)
		{
			if (string.IsNullOrEmpty(pTable))
			{
				return null;
			}
			using (SqliteCommand lInfo = pSession.Sql.CreateCommand())
			{
				lInfo.CommandText = "SELECT type FROM pragma_table_info($table) WHERE name = $column COLLATE NOCASE";
				lInfo.Parameters.AddWithValue("$table", pTable);
				lInfo.Parameters.AddWithValue("$column", pColumn);
				return lInfo.ExecuteScalar() as string;
			}
		}

		private static int[] SizeOf(string pDeclared)
		{
			int lOpen = pDeclared.IndexOf('(');
			int lClose = pDeclared.IndexOf(')');
			if (lOpen < 0 || lClose < lOpen)
			{
				return new int[0];
			}
			return Array.ConvertAll(pDeclared.Substring(lOpen + 1, lClose - lOpen - 1).Split(','), s => int.Parse(s.Trim(), CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// The bytes of a value as the client reads them: invariant numbers (a decimal with its column's scale),
		/// text as it is kept, the SQL null byte for null.
		/// </summary>
		private static byte[] ValueOf(SqliteDataReader pReader, int pIndex, UciColumnInfo pColumn)
		{
			if (pReader.IsDBNull(pIndex))
			{
				return new[] { SQL_NULL };
			}
			object lValue = pReader.GetValue(pIndex);
			string lText;
			if (pColumn.SqlType == SQL_DECIMAL && (lValue is long || lValue is double))
			{
				lText = Convert.ToDecimal(lValue, CultureInfo.InvariantCulture).ToString("F" + pColumn.Scale, CultureInfo.InvariantCulture);
			}
			else
			{
				lText = Convert.ToString(lValue, CultureInfo.InvariantCulture);
			}
			return s_Latin1.GetBytes(lText);
		}

		/// <summary>
		/// A column description: 16 big-endian integers (list length, SQL type, precision, scale, display size,
		/// nullable, data type, link type, size, updatable, auto-increment (UniVerse only, so 15 on UniData), and the
		/// lengths of the label, name, table, format and conversion), then those five texts and a NUL.
		/// </summary>
		private static byte[] DescribeColumn(UciColumnInfo pColumn, bool pUniData)
		{
			byte[] lName = s_Latin1.GetBytes(pColumn.Name);
			byte[] lTable = s_Latin1.GetBytes(pColumn.Table);
			MemoryStream lDesc = new MemoryStream();
			List<int> lItems = new List<int> { 16, pColumn.SqlType, pColumn.Precision, pColumn.Scale, pColumn.Precision, 1, pColumn.SqlType, 0, pColumn.Precision, 1, 0,
				lName.Length, lName.Length, lTable.Length, 0, 0 };
			if (pUniData)
			{
				lItems.RemoveAt(10);
				lItems[0] = 15;
			}
			byte[] lInt = new byte[4];
			foreach (int lItem in lItems)
			{
				SetInt(lInt, 0, lItem);
				lDesc.Write(lInt, 0, 4);
			}
			lDesc.Write(lName, 0, lName.Length);
			lDesc.Write(lName, 0, lName.Length);
			lDesc.Write(lTable, 0, lTable.Length);
			lDesc.WriteByte(0);
			return lDesc.ToArray();
		}

		private static int RowSize(List<byte[]> pRow)
		{
			int lSize = pRow.Count;
			foreach (byte[] lValue in pRow)
			{
				lSize += lValue.Length;
			}
			return lSize;
		}

		private static void SetInt(byte[] pBytes, int pOffset, int pValue)
		{
			pBytes[pOffset] = (byte)(pValue >> 24);
			pBytes[pOffset + 1] = (byte)(pValue >> 16);
			pBytes[pOffset + 2] = (byte)(pValue >> 8);
			pBytes[pOffset + 3] = (byte)pValue;
		}

		/// <summary>
		/// Reads a CALL: its subroutine name and its literal arguments ('...' or numbers); ? markers take bound values.
		/// </summary>
		private static void ParseCall(UciCursor pCursor, string pSql)
		{
			string lRest = pSql.Substring(4).Trim();
			int lOpen = lRest.IndexOf('(');
			pCursor.CallName = (lOpen < 0 ? lRest : lRest.Substring(0, lOpen)).Trim().TrimStart('*').ToUpperInvariant();
			pCursor.CallArgs = new List<string>();
			if (lOpen >= 0)
			{
				string lArgs = lRest.Substring(lOpen + 1, lRest.LastIndexOf(')') - lOpen - 1);
				StringBuilder lArg = new StringBuilder();
				bool lQuoted = false;
				foreach (char c in lArgs + ",")
				{
					if (c == '\'')
					{
						lQuoted = !lQuoted;
					}
					else if (c == ',' && !lQuoted)
					{
						pCursor.CallArgs.Add(lArg.ToString().Trim());
						lArg.Clear();
					}
					else
					{
						lArg.Append(c);
					}
				}
			}
		}

		/// <summary>
		/// Runs the subroutines that the client calls: HS.OLEDBINFO (UciCatalog) as a result set, the others
		/// (U2Xml's, XTOOLSUB) with the call's arguments, which they may change.
		/// </summary>
		private static void RunCall(U2ServerSession pSession, UciCursor pCursor)
		{
			List<string> lArgs = pCursor.CallArgs;
			int lValue = 0;
			for (int i = 0; i < lArgs.Count; i++)
			{
				if (lArgs[i] == "?")
				{
					lArgs[i] = lValue < pCursor.Values.Count ? s_Latin1.GetString(pCursor.Values[lValue]) : string.Empty;
					lValue++;
				}
			}
			pCursor.Columns.Clear();
			pCursor.Rows.Clear();
			if (UciCatalog.Run(pSession, pCursor, lArgs))
			{
				return;
			}
			// Only subroutines that U2Xml or UciCatalog know can run here, and any other name
			// fails as not cataloged. A U2 server runs any subroutine cataloged for the account.
			Action<U2ServerSession, string[]> lSubroutine = U2Xml.Subroutine(pCursor.CallName, out int lArgCount) ?? UciCatalog.Subroutine(pCursor.CallName, out lArgCount);
			if (lSubroutine == null)
			{
				throw new SqliteException("Subroutine " + pCursor.CallName + " is not cataloged.", 1);
			}
			string[] lValues = new string[Math.Max(lArgCount, lArgs.Count)];
			lArgs.CopyTo(lValues);
			for (int i = lArgs.Count; i < lValues.Length; i++)
			{
				lValues[i] = string.Empty;
			}
			lSubroutine(pSession, lValues);
			for (int i = 0; i < lArgs.Count; i++)
			{
				lArgs[i] = lValues[i];
			}
		}
	}
}
