// Stand-in for a U2 (UniVerse/UniData) database server, written from the calls that the metadata layer of 003
// (U2MetaDataFactory, UciConnection, UVTable, UVColumn, UVSchema, UVSubroutine) sends: this part is the catalog
// subroutines *HS.OLEDBINFO, *HS.FILEINFO (SQLTAB), *HS.FOREIGNKEY and XTOOLSUB, the UV_USERS privileges and the catalog space &MAP&, computed from the account folders of the
// store, the SQLite catalog of the account's database and the stand-in's cataloged subroutines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.Data.Sqlite;

namespace U2Server
{
	/// <summary>The account XTOOLSUB option 2 opened for the options after it.</summary>
	internal sealed partial class U2ServerSession
	{
		internal string ToolAccount;
	}

	/// <summary>
	/// CALL *HS.OLEDBINFO(kind, schema, table, column, table type, ...) as a result set, with the column names of
	/// the ODBC catalog functions: 'ACCTS' the schemas (the accounts), 'TABS' the tables and views, 'COLS' their
	/// columns, 'KEYS' their primary key columns. Schema, table and column are LIKE patterns (% and _); an empty one,
	/// or "." for the schema, is this session's account. Only the session's own account has tables.
	/// </summary>
	internal static class UciCatalog
	{
		private const int SQL_INTEGER = 4, SQL_VARCHAR = 12;
		private const byte SQL_NULL = 128;
		private static readonly Encoding s_Latin1 = Encoding.Latin1;

		/// <summary>
		/// Answers the call when it is *HS.OLEDBINFO of a kind listed above, *HS.FILEINFO('', 'SQLTAB', ...) (one row a
		/// table, its quoted fields: table, base file (itself), expression, association, select list, access, description),
		/// *HS.FOREIGNKEY, or LIST UV_USERS WHEN SCHEMAS='..' AND TABLES='..' TOXML (one row: the XML of the session's user,
		/// its AUTHOR and RESOURCEAUTH (YES: a user of the store has every right on the account's tables), and one
		/// SCHEMAS_MV element a table or view of the account matching the patterns, empty meaning any); false for any other call.
		/// </summary>
		internal static bool Run(U2ServerSession pSession, UciCursor pCursor, List<string> pArgs)
		{
			if (pCursor.CallName == "HS.FILEINFO" && Arg(pArgs, 1).ToUpperInvariant() == "SQLTAB")
			{
				AddColumns(pCursor, "SQLTAB");
				foreach (string[] lEntry in Tables(pSession, string.Empty, string.Empty).Where(t => t[1] == "TABLE"))
				{
					AddRow(pCursor, "'" + string.Join("','", lEntry[0], lEntry[0], "", "", "", "", "") + "'");
				}
				return true;
			}
			if (pCursor.CallName.StartsWith("LIST UV_USERS ", StringComparison.Ordinal) && pCursor.CallName.EndsWith(" TOXML", StringComparison.Ordinal))
			{
				AddColumns(pCursor, "XML");
				string lSchemas = Regex.Match(pCursor.CallName, "SCHEMAS\\s*=\\s*'([^']*)'").Groups[1].Value, lTables = Regex.Match(pCursor.CallName, "TABLES\\s*=\\s*'([^']*)'").Groups[1].Value;
				XElement lUser = new XElement("UV_USERS", new XAttribute("_ID", pSession.User), new XAttribute("AUTHOR", pSession.User), new XAttribute("RESOURCEAUTH", "YES"),
					Tables(pSession, lSchemas, lTables).Select(t => new XElement("SCHEMAS_MV", new XAttribute("SCHEMAS", pSession.Account), new XAttribute("TABLES", t[0]))));
				AddRow(pCursor, new XElement("ROOT", lUser).ToString(SaveOptions.DisableFormatting));
				return true;
			}
			if (pCursor.CallName == "HS.FOREIGNKEY")
			{
				AddForeignKeyRows(pSession, pCursor, pArgs);
				return true;
			}
			if (pCursor.CallName != "HS.OLEDBINFO" || pArgs.Count == 0)
			{
				return false;
			}
			string lKind = pArgs[0].ToUpperInvariant();
			string lSchema = Arg(pArgs, 1);
			string lTable = Arg(pArgs, 2);
			string lColumn = Arg(pArgs, 3);
			string lType = Arg(pArgs, 4).ToUpperInvariant();
			switch (lKind)
			{
				case "ACCTS":
					AddColumns(pCursor, "TABLE_SCHEM");
					List<string> lAccounts = new List<string>();
					foreach (string lFolder in Directory.GetDirectories(pSession.Store.Root))
					{
						lAccounts.Add(Path.GetFileName(lFolder));
					}
					lAccounts.Sort(StringComparer.Ordinal);
					foreach (string lAccount in lAccounts)
					{
						AddRow(pCursor, lAccount);
					}
					return true;
				case "TABS":
					AddColumns(pCursor, "TABLE_CAT", "TABLE_SCHEM", "TABLE_NAME", "TABLE_TYPE", "REMARKS");
					foreach (string[] lEntry in Tables(pSession, lSchema, lTable))
					{
						if (lType.Length == 0 || lType.Contains(lEntry[1]))
						{
							AddRow(pCursor, string.Empty, pSession.Account, lEntry[0], lEntry[1], null);
						}
					}
					return true;
				case "COLS":
					AddColumns(pCursor, "TABLE_CAT", "TABLE_SCHEM", "TABLE_NAME", "COLUMN_NAME", "DATA_TYPE:I", "TYPE_NAME", "COLUMN_SIZE:I", "BUFFER_LENGTH:I",
						"DECIMAL_DIGITS:I", "NUM_PREC_RADIX:I", "NULLABLE:I", "REMARKS", "COLUMN_DEF", "SQL_DATA_TYPE:I", "SQL_DATETIME_SUB:I", "CHAR_OCTET_LENGTH:I", "ORDINAL_POSITION:I", "IS_NULLABLE");
					AddColumnRows(pSession, pCursor, Tables(pSession, lSchema, lTable), lColumn);
					return true;
				case "KEYS":
					AddColumns(pCursor, "TABLE_CAT", "TABLE_SCHEM", "TABLE_NAME", "COLUMN_NAME", "KEY_SEQ:I", "PK_NAME");
					foreach (string[] lEntry in Tables(pSession, lSchema, lTable))
					{
						AddKeyRows(pSession, pCursor, lEntry[0]);
					}
					return true;
				default:
					return false;
			}
		}

		/// <summary>The subroutines the stand-in catalogs globally (U2Xml's and this part's).</summary>
		private static readonly string[] s_Cataloged = { "GETXMLSUB", "DBTOXMLXMAP", "XMLTODBXMAP", "XTOOLSUB" };

		/// <summary>
		/// Makes the catalog space &amp;MAP&amp; a table of the session's database (and DECODE one of its functions): one row a cataloged subroutine, with
		/// its NAME, WHO cataloged it (uv, the system account, for the stand-in's own), ARGS (how many arguments it
		/// takes) and VAR and CONSTANTS, which the stand-in does not count (null).
		/// </summary>
		internal static void CreateMap(U2ServerSession pSession)
		{
			pSession.Sql.CreateFunction("DECODE", (object[] pArgs) => Decode(pArgs));
			using (SqliteCommand lCommand = pSession.Sql.CreateCommand())
			{
				lCommand.CommandText = "CREATE TEMP TABLE IF NOT EXISTS \"&MAP&\" (NAME VARCHAR(254), WHO VARCHAR(254), ARGS INTEGER, VAR INTEGER, CONSTANTS INTEGER); DELETE FROM \"&MAP&\"";
				lCommand.ExecuteNonQuery();
				lCommand.CommandText = "INSERT INTO \"&MAP&\" (NAME, WHO, ARGS) VALUES ($name, 'uv', $args)";
				foreach ((string lName, int lArgCount) in Cataloged())
				{
					lCommand.Parameters.Clear();
					lCommand.Parameters.AddWithValue("$name", lName);
					lCommand.Parameters.AddWithValue("$args", lArgCount);
					lCommand.ExecuteNonQuery();
				}
			}
		}

		/// <summary>The subroutines the stand-in catalogs, with how many arguments each takes.</summary>
		private static IEnumerable<(string, int)> Cataloged()
		{
			foreach (string lName in s_Cataloged)
			{
				if (U2Xml.Subroutine(lName, out int lArgCount) == null)
				{
					Subroutine(lName, out lArgCount);
				}
				yield return (lName, lArgCount);
			}
		}

		/// <summary>DECODE(value, search, result, ..., default), as UniData SQL has it: the result of the first search equal to the value.</summary>
		private static object Decode(object[] pArgs)
		{
			for (int i = 1; i + 1 < pArgs.Length; i += 2)
			{
				if (Equals(Convert.ToString(pArgs[0], CultureInfo.InvariantCulture), Convert.ToString(pArgs[i], CultureInfo.InvariantCulture)))
				{
					return pArgs[i + 1];
				}
			}
			return pArgs.Length % 2 == 0 ? pArgs[pArgs.Length - 1] : null;
		}

		/// <summary>
		/// Readies a statement's catalog tables: &amp;MAP&amp; quoted as SQLite names it, and the UniData catalog tables
		/// SQLColumns and SQLSpecialColumns, when it names them, filled afresh from the database's tables.
		/// </summary>
		internal static string Prepare(U2ServerSession pSession, string pSql)
		{
			if (pSql.Contains("SQLColumns", StringComparison.OrdinalIgnoreCase) || pSql.Contains("SQLSpecialColumns", StringComparison.OrdinalIgnoreCase))
			{
				FillColumnTables(pSession);
			}
			return Regex.Replace(pSql, "(?<![\"\\w])&MAP&", "\"&MAP&\"");
		}

		/// <summary>
		/// Fills SQLColumns (one row a column: owner, table, column, SQL type and its name, length, scale, radix,
		/// nullable, remarks, default, octet length, 0-based position) and SQLSpecialColumns (one row a primary
		/// key column, with its KEY_SEQ) for the session's account.
		/// </summary>
		private static void FillColumnTables(U2ServerSession pSession)
		{
			UciCursor lCursor = new UciCursor();
			AddColumnRows(pSession, lCursor, Tables(pSession, string.Empty, string.Empty));
			using (SqliteCommand lCommand = pSession.Sql.CreateCommand())
			{
				lCommand.CommandText = "CREATE TEMP TABLE IF NOT EXISTS SQLColumns (TABLE_OWNER VARCHAR(254), TABLE_NAME VARCHAR(254), COLUMN_NAME VARCHAR(254), DATA_TYPE INTEGER, TYPE_NAME VARCHAR(254), "
					+ "LENGTH INTEGER, SCALE INTEGER, RADIX INTEGER, NULLABLE VARCHAR(1), REMARKS VARCHAR(254), COLUMN_DEFAULT VARCHAR(254), CHAR_OCTET_LENGTH INTEGER, COLUMN_POSITION INTEGER); "
					+ "CREATE TEMP TABLE IF NOT EXISTS SQLSpecialColumns (TABLE_OWNER VARCHAR(254), TABLE_NAME VARCHAR(254), COLUMN_NAME VARCHAR(254), KEY_SEQ INTEGER); "
					+ "DELETE FROM SQLColumns; DELETE FROM SQLSpecialColumns";
				lCommand.ExecuteNonQuery();
				lCommand.CommandText = "INSERT INTO SQLColumns VALUES ($1, $2, $3, $4, $5, $6, $7, $8, $9, NULL, $10, $11, $12 - 1)";
				int[] lFrom = { 1, 2, 3, 4, 5, 6, 8, 9, 10, 12, 15, 16 };
				foreach (List<byte[]> lRow in lCursor.Rows)
				{
					lCommand.Parameters.Clear();
					for (int i = 0; i < lFrom.Length; i++)
					{
						byte[] lValue = lRow[lFrom[i]];
						lCommand.Parameters.AddWithValue("$" + (i + 1), lValue.Length == 1 && lValue[0] == SQL_NULL ? DBNull.Value : s_Latin1.GetString(lValue));
					}
					lCommand.ExecuteNonQuery();
				}
				lCursor.Rows.Clear();
				foreach (string[] lEntry in Tables(pSession, string.Empty, string.Empty))
				{
					AddKeyRows(pSession, lCursor, lEntry[0]);
				}
				lCommand.CommandText = "INSERT INTO SQLSpecialColumns VALUES ($1, $2, $3, $4)";
				foreach (List<byte[]> lRow in lCursor.Rows)
				{
					lCommand.Parameters.Clear();
					for (int i = 1; i <= 4; i++)
					{
						lCommand.Parameters.AddWithValue("$" + i, s_Latin1.GetString(lRow[i]));
					}
					lCommand.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Writes the catalog space &amp;MAP&amp; as a file of the account (a record a cataloged subroutine: its name the id,
		/// WHO cataloged it and ARGS, fields 1 and 2; dictionary items NAME, WHO and ARGS), then the account's VOC file as
		/// the files of the account stand: a record a file (F, its folder, its dictionary's folder), and the dictionary
		/// items TYPE, FILE.NAME and DICT.NAME (fields 1 to 3) and NAME (the id).
		/// </summary>
		internal static void WriteVoc(U2ServerSession pSession)
		{
			string lRoot = pSession.Store.FilePath(pSession.Account, string.Empty, false);
			if (lRoot == null)
			{
				return;
			}
			string lMap = CreateFile(pSession, "&MAP&", "NAME", "0", "WHO", "1", "ARGS", "2");
			foreach ((string lName, int lArgCount) in Cataloged())
			{
				pSession.Store.Write(lMap, lName, U2Store.Bytes("uv" + (char)U2Store.FM + lArgCount));
			}
			string lVoc = CreateFile(pSession, "VOC", "NAME", "0", "TYPE", "1", "FILE.NAME", "2", "DICT.NAME", "3");
			foreach (string lFolder in Directory.GetDirectories(lRoot))
			{
				string lName = U2Store.Unescape(Path.GetFileName(lFolder));
				if (!lName.StartsWith("D_", StringComparison.Ordinal) && lName != "VOC")
				{
					pSession.Store.Write(lVoc, lName, U2Store.Bytes("F" + (char)U2Store.FM + lFolder + (char)U2Store.FM + (pSession.Store.FilePath(pSession.Account, lName, true) ?? string.Empty)));
				}
			}
		}

		/// <summary>Makes a file of the session's account and its dictionary of D items (name, location, ...); returns the file's folder.</summary>
		private static string CreateFile(U2ServerSession pSession, string pName, params string[] pItems)
		{
			string lRoot = pSession.Store.FilePath(pSession.Account, string.Empty, false);
			Directory.CreateDirectory(Path.Combine(lRoot, U2Store.Escape(pName)));
			Directory.CreateDirectory(Path.Combine(lRoot, "D_" + U2Store.Escape(pName)));
			string lDict = pSession.Store.FilePath(pSession.Account, pName, true);
			for (int i = 0; i < pItems.Length; i += 2)
			{
				pSession.Store.Write(lDict, pItems[i], U2Store.Bytes("D" + (char)U2Store.FM + pItems[i + 1] + (char)U2Store.FM + (char)U2Store.FM + pItems[i] + (char)U2Store.FM + "20L" + (char)U2Store.FM + "S"));
			}
			return pSession.Store.FilePath(pSession.Account, pName, false);
		}

		/// <summary>The subroutine of this part cataloged under a name (without its *), with its argument count; null when none.</summary>
		internal static Action<U2ServerSession, string[]> Subroutine(string pName, out int pArgCount)
		{
			pArgCount = 4;
			return pName == "XTOOLSUB" ? XToolSub : null;
		}

		/// <summary>
		/// XTOOLSUB(option, account, output, status): option 0 initializes (output: how many accounts); 1 lists the
		/// accounts (output: name VM folder, a field each); 2 opens the account named in the second argument for the
		/// options after it; 3 lists that account's files (output: name VM type VM file folder VM dictionary folder, a
		/// field each; the session's account when none was opened). Status is 0, or 1 with the message in output.
		/// </summary>
		private static void XToolSub(U2ServerSession pSession, string[] pArgs)
		{
			List<string> lRows = new List<string>();
			string lAccount = pSession.ToolAccount ?? pSession.Account;
			switch (pArgs[0])
			{
				case "0":
				case "1":
					foreach (string lFolder in Directory.GetDirectories(pSession.Store.Root))
					{
						lRows.Add(U2Store.Unescape(Path.GetFileName(lFolder)) + (char)U2Store.VM + lFolder);
					}
					lRows.Sort(StringComparer.Ordinal);
					pArgs[2] = pArgs[0] == "0" ? lRows.Count.ToString(CultureInfo.InvariantCulture) : string.Join(((char)U2Store.FM).ToString(), lRows);
					break;
				case "2":
					if (!pSession.Store.AccountExists(pArgs[1]))
					{
						pArgs[2] = "No such account: " + pArgs[1];
						pArgs[3] = "1";
						return;
					}
					pSession.ToolAccount = pArgs[1];
					break;
				case "3":
					string lRoot = pSession.Store.FilePath(lAccount, string.Empty, false);
					foreach (string lFolder in Directory.GetDirectories(lRoot))
					{
						string lName = U2Store.Unescape(Path.GetFileName(lFolder));
						if (!lName.StartsWith("D_", StringComparison.Ordinal))
						{
							lRows.Add(lName + (char)U2Store.VM + "F" + (char)U2Store.VM + lFolder + (char)U2Store.VM + pSession.Store.FilePath(lAccount, lName, true));
						}
					}
					lRows.Sort(StringComparer.Ordinal);
					pArgs[2] = string.Join(((char)U2Store.FM).ToString(), lRows);
					break;
				default:
					pArgs[2] = "Unknown option " + pArgs[0];
					pArgs[3] = "1";
					return;
			}
			pArgs[3] = "0";
		}

		/// <summary>The tables and views (name, TABLE or VIEW) of the session's database whose name matches; none when the schema names another account.</summary>
		private static List<string[]> Tables(U2ServerSession pSession, string pSchema, string pTable)
		{
			List<string[]> lTables = new List<string[]>();
			if (pSchema.Length > 0 && pSchema != "." && !Like(pSession.Account, pSchema))
			{
				return lTables;
			}
			using (SqliteCommand lCommand = pSession.Sql.CreateCommand())
			{
				lCommand.CommandText = "SELECT name, type FROM sqlite_master WHERE type IN ('table', 'view') AND name NOT LIKE 'sqlite_%' ORDER BY name";
				using (SqliteDataReader lReader = lCommand.ExecuteReader())
				{
					while (lReader.Read())
					{
						if (pTable.Length == 0 || Like(lReader.GetString(0), pTable))
						{
							lTables.Add(new[] { lReader.GetString(0), lReader.GetString(1).ToUpperInvariant() });
						}
					}
				}
			}
			return lTables;
		}

		/// <summary>One row a column of each table (all columns when pColumn is empty), typed as a SELECT of the table describes it.</summary>
		private static void AddColumnRows(U2ServerSession pSession, UciCursor pCursor, List<string[]> pTables, string pColumn = "")
		{
			foreach (string[] lEntry in pTables)
			{
				AddColumnRows(pSession, pCursor, lEntry[0], pColumn);
			}
		}

		private static void AddColumnRows(U2ServerSession pSession, UciCursor pCursor, string pTable, string pColumn)
		{
			using (SqliteCommand lCommand = pSession.Sql.CreateCommand())
			{
				lCommand.CommandText = "SELECT name, type, \"notnull\", dflt_value, pk FROM pragma_table_info($table) ORDER BY cid";
				lCommand.Parameters.AddWithValue("$table", pTable);
				int lOrdinal = 0;
				using (SqliteDataReader lReader = lCommand.ExecuteReader())
				{
					while (lReader.Read())
					{
						lOrdinal++;
						string lName = lReader.GetString(0);
						if (pColumn.Length > 0 && !Like(lName, pColumn))
						{
							continue;
						}
						UciColumnInfo lInfo = UciService.TypeOf(lName, lReader.GetString(1));
						bool lNullable = lReader.GetInt32(2) == 0 && lReader.GetInt32(4) == 0;
						string lSize = lInfo.Precision.ToString(CultureInfo.InvariantCulture);
						bool lNumber = lInfo.SqlType >= 2 && lInfo.SqlType <= 8;
						AddRow(pCursor, string.Empty, pSession.Account, pTable, lName, Text(lInfo.SqlType), TypeName(lInfo.SqlType), lSize, lSize,
							lNumber ? Text(lInfo.Scale) : null, lNumber ? "10" : null, lNullable ? "1" : "0", null, lReader.IsDBNull(3) ? null : lReader.GetString(3),
							Text(lInfo.SqlType), null, lNumber ? null : lSize, Text(lOrdinal), lNullable ? "YES" : "NO");
					}
				}
			}
		}

		/// <summary>One row a primary key column of a table, in key order; the key is named after the table.</summary>
		private static void AddKeyRows(U2ServerSession pSession, UciCursor pCursor, string pTable)
		{
			using (SqliteCommand lCommand = pSession.Sql.CreateCommand())
			{
				lCommand.CommandText = "SELECT name, pk FROM pragma_table_info($table) WHERE pk > 0 ORDER BY pk";
				lCommand.Parameters.AddWithValue("$table", pTable);
				using (SqliteDataReader lReader = lCommand.ExecuteReader())
				{
					while (lReader.Read())
					{
						AddRow(pCursor, string.Empty, pSession.Account, pTable, lReader.GetString(0), Text(lReader.GetInt32(1)), pTable + "_PK");
					}
				}
			}
		}

		/// <summary>
		/// One row a column of each foreign key (as SQLite keeps them) whose child table matches the fk schema and table
		/// and whose parent matches the pk ones (empty: any), with the columns of ODBC's SQLForeignKeys: the rules
		/// numbered as ODBC numbers them (0 CASCADE, 1 RESTRICT, 2 SET NULL, 3 NO ACTION, 4 SET DEFAULT), a key named
		/// after its table and number, the parent's key named as KEYS names it, not deferrable (7), as SQLite keys are.
		/// </summary>
		private static void AddForeignKeyRows(U2ServerSession pSession, UciCursor pCursor, List<string> pArgs)
		{
			AddColumns(pCursor, "PKTABLE_CAT", "PKTABLE_SCHEM", "PKTABLE_NAME", "PKCOLUMN_NAME", "FKTABLE_CAT", "FKTABLE_SCHEM", "FKTABLE_NAME", "FKCOLUMN_NAME",
				"KEY_SEQ:I", "UPDATE_RULE:I", "DELETE_RULE:I", "FK_NAME", "PK_NAME", "DEFERRABILITY:I");
			string[] lRules = { "CASCADE", "RESTRICT", "SET NULL", "NO ACTION", "SET DEFAULT" };
			List<string> lParents = Tables(pSession, Arg(pArgs, 0), Arg(pArgs, 1)).Select(t => t[0]).ToList();
			foreach (string[] lChild in Tables(pSession, Arg(pArgs, 2), Arg(pArgs, 3)))
			{
				using (SqliteCommand lCommand = pSession.Sql.CreateCommand())
				{
					lCommand.CommandText = "SELECT f.id, f.seq, f.\"table\", f.\"from\", coalesce(f.\"to\", p.name), f.on_update, f.on_delete FROM pragma_foreign_key_list($table) f "
						+ "LEFT JOIN pragma_table_info(f.\"table\") p ON f.\"to\" IS NULL AND p.pk = f.seq + 1 ORDER BY f.id, f.seq";
					lCommand.Parameters.AddWithValue("$table", lChild[0]);
					using (SqliteDataReader lReader = lCommand.ExecuteReader())
					{
						while (lReader.Read())
						{
							string lParent = lParents.Find(t => string.Equals(t, lReader.GetString(2), StringComparison.OrdinalIgnoreCase));
							if (lParent != null)
							{
								AddRow(pCursor, string.Empty, pSession.Account, lParent, lReader.GetString(4), string.Empty, pSession.Account, lChild[0], lReader.GetString(3),
									Text(lReader.GetInt32(1) + 1), Text(Array.IndexOf(lRules, lReader.GetString(5))), Text(Array.IndexOf(lRules, lReader.GetString(6))),
									lChild[0] + "_FK" + Text(lReader.GetInt32(0) + 1), lParent + "_PK", "7");
							}
						}
					}
				}
			}
		}

		/// <summary>The type name of an SQL type code, as the result columns are described.</summary>
		private static string TypeName(int pSqlType)
		{
			switch (pSqlType)
			{
				case 1: return "CHAR";
				case 3: return "DECIMAL";
				case 4: return "INTEGER";
				case 5: return "SMALLINT";
				case 8: return "DOUBLE";
				case 9: return "DATE";
				case 10: return "TIME";
				case 11: return "TIMESTAMP";
				default: return "VARCHAR";
			}
		}

		/// <summary>Whether a name matches a LIKE pattern (% any run, _ any one character), whatever its case.</summary>
		private static bool Like(string pName, string pPattern)
		{
			string lRegex = "^" + Regex.Escape(pPattern).Replace("%", ".*").Replace("_", ".") + "$";
			return Regex.IsMatch(pName, lRegex, RegexOptions.IgnoreCase | RegexOptions.Singleline);
		}

		/// <summary>Adds the result columns; a name ending in ":I" is an INTEGER column, the others VARCHAR.</summary>
		private static void AddColumns(UciCursor pCursor, params string[] pNames)
		{
			foreach (string lName in pNames)
			{
				bool lInteger = lName.EndsWith(":I", StringComparison.Ordinal);
				pCursor.Columns.Add(new UciColumnInfo() { Name = lInteger ? lName.Substring(0, lName.Length - 2) : lName, SqlType = lInteger ? SQL_INTEGER : SQL_VARCHAR, Precision = lInteger ? 10 : 254 });
			}
		}

		/// <summary>Adds a row of texts; null is the SQL null.</summary>
		private static void AddRow(UciCursor pCursor, params string[] pValues)
		{
			List<byte[]> lRow = new List<byte[]>();
			foreach (string lValue in pValues)
			{
				lRow.Add(lValue == null ? new[] { SQL_NULL } : s_Latin1.GetBytes(lValue));
			}
			pCursor.Rows.Enqueue(lRow);
		}

		/// <summary>An argument of the call; a missing one, or a bound null (the SQL null byte), is empty.</summary>
		private static string Arg(List<string> pArgs, int pIndex)
		{
			return pArgs.Count > pIndex && pArgs[pIndex] != ((char)SQL_NULL).ToString() ? pArgs[pIndex] : string.Empty;
		}

		private static string Text(int pValue)
		{
			return pValue.ToString(CultureInfo.InvariantCulture);
		}
	}
}
