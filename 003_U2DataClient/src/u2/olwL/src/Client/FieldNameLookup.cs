using System;
using System.Collections.Generic;

namespace U2.Data.Client
{
	/// <summary>
	/// Finds a column of a reader by name: first as written, then ignoring case.
	/// </summary>
	internal sealed class FieldNameLookup
	{
		private readonly string[] m_Names;

		/// <summary>
		/// Reads the column names of a reader.
		/// </summary>
		internal FieldNameLookup(U2DataReader pReader, int pDefaultLocaleID)
		{
			m_Names = new string[pReader.FieldCount];
			for (int i = 0; i < m_Names.Length; i++)
			{
				m_Names[i] = pReader.GetName(i);
			}
		}

		/// <summary>
		/// Returns the ordinal of a column, or -1.
		/// </summary>
		internal int IndexOf(string pName)
		{
			int lIndex = Array.IndexOf(m_Names, pName);
			return lIndex >= 0 ? lIndex : Array.FindIndex(m_Names, n => string.Equals(n, pName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Returns the ordinal of a column; a name that no column has is refused.
		/// </summary>
		internal int GetOrdinal(string pName)
		{
			int lIndex = IndexOf(pName);
			if (lIndex < 0)
			{
				throw new IndexOutOfRangeException(pName);
			}
			return lIndex;
		}
	}
}
