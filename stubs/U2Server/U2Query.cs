// Stand-in for a U2 (UniVerse/UniData) database server, written from the calls that the
// UniObjects client in 003 sends: this part reads a TCL retrieval sentence against the store.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace U2Server
{
	/// <summary>
	/// A TCL sentence: VERB [DICT] FILE [field ...] [WITH field [op value]] [AND|OR ...] [TO n|FROM n], where
	/// fields are dictionary names or Fn, conditions group with parentheses and AND binds before OR.
	/// SAVE.LIST name [FROM n] keeps the name in FileName.
	/// </summary>
	internal sealed class U2Query
	{
		private readonly U2ServerSession m_Session;
		private readonly List<string> m_Tokens = new List<string>();
		private int m_Next;
		private Func<string, byte[], bool> m_Where = (id, record) => true;
		private readonly bool m_Dict;
		/// <summary>The fields of a dictionary item, as the dictionary of a dictionary (DICT.DICT) names them: field 1 to 7.</summary>
		private static readonly string[] s_DictFields = { "TYP", "LOC", "CONV", "NAME", "FORMAT", "SM", "ASSOC" };

		/// <summary>The verb, upper case.</summary>
		internal readonly string Verb = "";
		/// <summary>The file named (or the list name of SAVE.LIST).</summary>
		internal readonly string FileName = "";
		/// <summary>The file's folder, null when it is missing.</summary>
		internal readonly string FilePath;
		/// <summary>The folder of the file's dictionary, or null.</summary>
		internal readonly string DictPath;
		/// <summary>The fields to show, in order.</summary>
		internal readonly List<string> Fields = new List<string>();
		/// <summary>The select list of TO n or FROM n; 0 when not named.</summary>
		internal readonly int ListNumber;
		/// <summary>What is wrong with the sentence, as TCL would print it; null when nothing.</summary>
		internal readonly string Error;

		/// <summary>Reads a sentence for a session.</summary>
		internal U2Query(U2ServerSession pSession, string pSentence)
		{
			m_Session = pSession;
			foreach (Match lMatch in Regex.Matches(pSentence, "\"([^\"]*)\"|'([^']*)'|[()]|[^\\s()]+"))
			{
				m_Tokens.Add(lMatch.Groups[1].Success ? lMatch.Groups[1].Value : lMatch.Groups[2].Success ? lMatch.Groups[2].Value : lMatch.Value);
			}
			Verb = Take()?.ToUpperInvariant() ?? "";
			bool lDict = Peek("DICT");
			if (lDict)
			{
				m_Next++;
				m_Dict = true;
			}
			FileName = Take() ?? "";
			if (Verb != "SAVE.LIST")
			{
				FilePath = pSession.Store.FilePath(pSession.Account, FileName, lDict);
				DictPath = lDict ? null : pSession.Store.FilePath(pSession.Account, FileName, true);
				if (FilePath == null)
				{
					Error = "File \"" + FileName + "\" is not in the account.\n";
					return;
				}
			}
			while (m_Next < m_Tokens.Count && Error == null)
			{
				if (Peek("TO") || Peek("FROM"))
				{
					m_Next++;
					int.TryParse(Take(), out ListNumber);
				}
				else if (Peek("WITH"))
				{
					m_Where = Expression();
				}
				else
				{
					string lField = Take();
					if (Field(lField) < 0)
					{
						Error = "\"" + lField + "\" is not in the dictionary.\n";
					}
					Fields.Add(lField);
				}
			}
			if (Fields.Count == 0 && DictPath != null)
			{
				Fields.AddRange(m_Session.Store.Ids(DictPath).Where(n => n != "@ID" && Field(n) > 0).OrderBy(Field));
			}
			else if (Fields.Count == 0 && lDict)
			{
				Fields.AddRange(s_DictFields);
			}
		}

		/// <summary>A query over a file's folders with no sentence, for the calls that name the file alone.</summary>
		internal U2Query(U2ServerSession pSession, string pFilePath, string pDictPath)
		{
			m_Session = pSession;
			FilePath = pFilePath;
			DictPath = pDictPath;
		}

		private bool Peek(string pWord)
		{
			return m_Next < m_Tokens.Count && string.Equals(m_Tokens[m_Next], pWord, StringComparison.OrdinalIgnoreCase);
		}

		private string Take()
		{
			return m_Next < m_Tokens.Count ? m_Tokens[m_Next++] : null;
		}

		/// <summary>Conditions joined by OR.</summary>
		private Func<string, byte[], bool> Expression()
		{
			Func<string, byte[], bool> lLeft = Term();
			while (Peek("OR"))
			{
				m_Next++;
				Func<string, byte[], bool> lLeft1 = lLeft, lRight = Term();
				lLeft = (id, r) => lLeft1(id, r) || lRight(id, r);
			}
			return lLeft;
		}

		/// <summary>Conditions joined by AND.</summary>
		private Func<string, byte[], bool> Term()
		{
			Func<string, byte[], bool> lLeft = Factor();
			while (Peek("AND"))
			{
				m_Next++;
				Func<string, byte[], bool> lLeft1 = lLeft, lRight = Factor();
				lLeft = (id, r) => lLeft1(id, r) && lRight(id, r);
			}
			return lLeft;
		}

		/// <summary>[WITH] ( expression ) or [WITH] field [op value]: true when one of the field's values passes.</summary>
		private Func<string, byte[], bool> Factor()
		{
			if (Peek("WITH"))
			{
				m_Next++;
			}
			if (Peek("("))
			{
				m_Next++;
				Func<string, byte[], bool> lInner = Expression();
				m_Next += Peek(")") ? 1 : 0;
				return lInner;
			}
			string lField = Take() ?? "";
			string lOperator = m_Next < m_Tokens.Count ? m_Tokens[m_Next].ToUpperInvariant() : "";
			Func<string, string, bool> lTest = Operator(lOperator);
			string lValue = "";
			if (lTest == null)
			{
				lTest = (v, w) => v.Length > 0;
			}
			else
			{
				m_Next++;
				lValue = Take() ?? "";
			}
			return (id, r) => U2Store.Split(Value(lField, id, r), U2Store.VM).Select(U2Store.Text).DefaultIfEmpty("").Any(v => lTest(v, lValue));
		}

		private static Func<string, string, bool> Operator(string pOperator)
		{
			switch (pOperator)
			{
				case "=": case "EQ": return (v, w) => Compare(v, w) == 0;
				case "#": case "NE": case "<>": return (v, w) => Compare(v, w) != 0;
				case "<": case "LT": return (v, w) => Compare(v, w) < 0;
				case ">": case "GT": return (v, w) => Compare(v, w) > 0;
				case "<=": case "LE": return (v, w) => Compare(v, w) <= 0;
				case ">=": case "GE": return (v, w) => Compare(v, w) >= 0;
				case "LIKE": return Like;
				case "UNLIKE": return (v, w) => !Like(v, w);
				default: return null;
			}
		}

		/// <summary>Numbers compare as numbers, anything else as text.</summary>
		internal static int Compare(string pLeft, string pRight)
		{
			bool lNumbers = decimal.TryParse(pLeft, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal lLeft)
				& decimal.TryParse(pRight, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal lRight);
			return lNumbers ? lLeft.CompareTo(lRight) : string.CompareOrdinal(pLeft, pRight);
		}

		/// <summary>A LIKE pattern, where ... stands for any text.</summary>
		private static bool Like(string pValue, string pPattern)
		{
			return Regex.IsMatch(pValue, "^" + Regex.Escape(pPattern).Replace("\\.\\.\\.", ".*") + "$", RegexOptions.Singleline);
		}

		/// <summary>
		/// The field number of a column: 0 for @ID, the location of a D, A or S dictionary item (of DICT.DICT on a
		/// dictionary), n for Fn; -1 when unknown.
		/// </summary>
		internal int Field(string pName)
		{
			int lDictField = m_Dict ? Array.IndexOf(s_DictFields, pName.ToUpperInvariant()) : -1;
			if (lDictField >= 0)
			{
				return lDictField + 1;
			}
			byte[] lEntry = DictPath == null ? null : m_Session.Store.Read(DictPath, pName);
			string lType = lEntry == null ? "" : U2Store.Text(U2Store.Field(lEntry, 1)).ToUpperInvariant();
			if ((lType.StartsWith('D') || lType.StartsWith('A') || lType.StartsWith('S')) && int.TryParse(U2Store.Text(U2Store.Field(lEntry, 2)), out int lField))
			{
				return lField;
			}
			Match lMatch = Regex.Match(pName, "^F([0-9]+)$");
			return pName == "@ID" ? 0 : lMatch.Success ? int.Parse(lMatch.Groups[1].Value) : -1;
		}

		/// <summary>A column's value in a record.</summary>
		internal byte[] Value(string pName, string pId, byte[] pRecord)
		{
			int lField = Field(pName);
			return lField == 0 ? U2Store.Bytes(pId) : U2Store.Field(pRecord ?? new byte[0], lField);
		}

		/// <summary>The expression of an I (or UniData V) dictionary item, or null when the name is no such item.</summary>
		internal string IDescriptor(string pName)
		{
			byte[] lEntry = DictPath == null ? null : m_Session.Store.Read(DictPath, pName);
			string lType = lEntry == null ? "" : U2Store.Text(U2Store.Field(lEntry, 1)).ToUpperInvariant();
			return lType.StartsWith('I') || lType.StartsWith('V') ? U2Store.Text(U2Store.Field(lEntry, 2)) : null;
		}

		/// <summary>
		/// A dictionary item's value for a record: an I-descriptor evaluated, else the field that Field names.
		/// Throws FormatException naming what is not in the dictionary.
		/// </summary>
		internal string ItemValue(string pName, string pId, byte[] pRecord, int pDepth = 0)
		{
			string lExpression = IDescriptor(pName);
			if ((lExpression == null && Field(pName) < 0) || pDepth > 32)
			{
				throw new FormatException(pName);
			}
			return lExpression == null ? U2Store.Text(Value(pName, pId, pRecord)) : Evaluate(lExpression, pId, pRecord, pDepth + 1);
		}

		/// <summary>
		/// Evaluates an I-descriptor for a record: dictionary names (an I item in turn evaluated), Fn, @ID, numbers,
		/// quoted text, parentheses, unary minus, * and / before + and - (numbers, 4 decimals), then : (concatenation),
		/// OCONV(x, code) and ICONV(x, code) through U2Conversion. Throws FormatException at what it does not know.
		/// </summary>
		private string Evaluate(string pExpression, string pId, byte[] pRecord, int pDepth)
		{
			List<string> lTokens = Regex.Matches(pExpression, "\"[^\"]*\"|'[^']*'|[0-9]+(\\.[0-9]+)?|[A-Za-z@][A-Za-z0-9_.@$%]*|\\S").Select(m => m.Value).ToList();
			int lNext = 0;
			string Take()
			{
				return lNext < lTokens.Count ? lTokens[lNext++] : throw new FormatException(pExpression);
			}
			bool Next(string pToken)
			{
				bool lFound = lNext < lTokens.Count && lTokens[lNext] == pToken;
				lNext += lFound ? 1 : 0;
				return lFound;
			}
			decimal Number(string pValue)
			{
				return decimal.TryParse(pValue, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal lNumber) ? lNumber : 0;
			}
			string Format(decimal pNumber)
			{
				return Math.Round(pNumber, 4).ToString("0.####", CultureInfo.InvariantCulture);
			}
			string Concatenation()
			{
				string lLeft = Sum();
				while (Next(":"))
				{
					lLeft += Sum();
				}
				return lLeft;
			}
			string Sum()
			{
				string lLeft = Product();
				for (bool lPlus; (lPlus = Next("+")) || Next("-");)
				{
					decimal lRight = Number(Product());
					lLeft = Format(lPlus ? Number(lLeft) + lRight : Number(lLeft) - lRight);
				}
				return lLeft;
			}
			string Product()
			{
				string lLeft = Primary();
				for (bool lTimes; (lTimes = Next("*")) || Next("/");)
				{
					decimal lRight = Number(Primary());
					lLeft = Format(lTimes ? Number(lLeft) * lRight : lRight == 0 ? 0 : Number(lLeft) / lRight);
				}
				return lLeft;
			}
			string Primary()
			{
				string lToken = Take();
				if (Regex.IsMatch(lToken, "^(\"[^\"]*\"|'[^']*'|[0-9.]+)$"))
				{
					return lToken[0] == '"' || lToken[0] == '\'' ? lToken[1..^1] : lToken;
				}
				if (lToken == "-")
				{
					return Format(-Number(Primary()));
				}
				if (lToken == "(")
				{
					string lInner = Concatenation();
					return Next(")") ? lInner : throw new FormatException(pExpression);
				}
				string lFunction = lToken.ToUpperInvariant();
				if ((lFunction == "OCONV" || lFunction == "ICONV") && Next("("))
				{
					string lData = Concatenation();
					string lCode = Next(",") ? Concatenation() : throw new FormatException(pExpression);
					U2Conversion.Convert(lData, lCode, lFunction == "OCONV", out string lResult);
					return Next(")") ? lResult : throw new FormatException(pExpression);
				}
				return ItemValue(lToken, pId, pRecord, pDepth);
			}
			string lValue = Concatenation();
			return lNext == lTokens.Count ? lValue : throw new FormatException(pExpression);
		}

		/// <summary>A column's heading: its dictionary heading (field 4), else its name.</summary>
		internal string Heading(string pName)
		{
			byte[] lEntry = DictPath == null ? null : m_Session.Store.Read(DictPath, pName);
			string lHeading = lEntry == null ? "" : U2Store.Text(U2Store.Field(lEntry, 4));
			return lHeading.Length > 0 ? lHeading : pName;
		}

		/// <summary>A column's width: the number of its dictionary format (field 5, e.g. 20L), else 10.</summary>
		internal int Width(string pName)
		{
			byte[] lEntry = DictPath == null ? null : m_Session.Store.Read(DictPath, pName);
			Match lMatch = Regex.Match(lEntry == null ? "" : U2Store.Text(U2Store.Field(lEntry, 5)), "^[0-9]+");
			return lMatch.Success ? int.Parse(lMatch.Value) : 10;
		}

		/// <summary>The ids of the file's records that pass the WITH clause, in order.</summary>
		internal List<string> Ids()
		{
			return m_Session.Store.Ids(FilePath).Where(id => m_Where(id, m_Session.Read(FilePath, id))).ToList();
		}
	}
}
