using System;

namespace U2.Data.Client
{
	/// <summary>
	/// Splits an SQL statement into tokens: words, quoted names and strings, and single punctuation characters.
	/// </summary>
	internal sealed class CStringTokenizer
	{
		private string m_Statement = string.Empty;
		private int m_Position;

		/// <summary>Gets or sets the statement; setting it goes back to its start.</summary>
		internal string Statement
		{
			get { return m_Statement; }
			set
			{
				// Null is stored as an empty string, so the scanning methods never see null.
				// Setting a new statement always restarts scanning at 0.
				m_Statement = value ?? string.Empty;
				m_Position = 0;
			}
		}

		/// <summary>Gets the position of the next token.</summary>
		internal int CurrentPosition
		{
			get { return m_Position; }
		}

		/// <summary>
		/// Returns whether the statement's first token is the word given, and if so moves past it.
		/// </summary>
		internal bool StartsWith(string pWord, bool pIgnoreCase)
		{
			m_Position = 0;
			string lToken = NextToken();
			if (string.Compare(lToken, pWord, pIgnoreCase) == 0)
			{
				return true;
			}
			// On a miss the position is rewound, so a later FindTokenIndex scans from the start
			// again.
			m_Position = 0;
			return false;
		}

		/// <summary>
		/// Moves past the next token that is the word given, and returns the position after it (-1 if there is none).
		/// </summary>
		internal int FindTokenIndex(string pWord, bool pIgnoreCase)
		{
			// The search continues from the current position, so repeated calls find successive
			// matches. Example: in "select a from t", searching for "from" returns 13. A failed
			// search leaves the position at the end.
			while (m_Position < m_Statement.Length)
			{
				string lToken = NextToken();
				if (string.Compare(lToken, pWord, pIgnoreCase) == 0)
				{
					return m_Position;
				}
			}
			return -1;
		}

		/// <summary>
		/// Returns the next token, or an empty string at the end.
		/// </summary>
		internal string NextToken()
		{
			while (m_Position < m_Statement.Length && char.IsWhiteSpace(m_Statement[m_Position]))
			{
				m_Position++;
			}
			if (m_Position >= m_Statement.Length)
			{
				return string.Empty;
			}
			int lStart = m_Position;
			char lFirst = m_Statement[m_Position];
			if (lFirst == '"' || lFirst == '\'')
			{
				// A quoted token keeps both quotes. An unterminated quote runs to the end of the
				// statement. A doubled quote splits the text: 'it''s' gives 'it' and then 's'.
				int lEnd = m_Statement.IndexOf(lFirst, m_Position + 1);
				m_Position = lEnd < 0 ? m_Statement.Length : lEnd + 1;
			}
			else if (char.IsLetterOrDigit(lFirst) || lFirst == '_' || lFirst == '@' || lFirst == '#' || lFirst == '$')
			{
				// Letters, digits and _ @ # $ form one word, so "@p1" is a single token but "a.b"
				// is three tokens.
				while (m_Position < m_Statement.Length && (char.IsLetterOrDigit(m_Statement[m_Position]) || "_@#$".IndexOf(m_Statement[m_Position]) >= 0))
				{
					m_Position++;
				}
			}
			else
			{
				// Every other character is a token on its own, so "<=" comes back as "<" and then
				// "=".
				m_Position++;
			}
			return m_Statement.Substring(lStart, m_Position - lStart);
		}
	}
}
