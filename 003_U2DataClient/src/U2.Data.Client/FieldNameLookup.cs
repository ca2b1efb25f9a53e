using System;
using System.Collections.Generic;
using System.Data;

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
		internal FieldNameLookup(IDataReader pReader, int pDefaultLocaleID)
		{
			// Names are copied once here, so later renames or added columns are not seen.
			m_Names = new string[pReader.FieldCount];
			for (int i = 0; i < m_Names.Length; i++)
			{
				m_Names[i] = pReader.GetName(i);
			}
		}

		/// <summary>
		/// Reads the column names of a table.
		/// </summary>
		internal FieldNameLookup(DataColumnCollection pColumns, int pDefaultLocaleID)
		{
			m_Names = new string[pColumns.Count];
			for (int i = 0; i < m_Names.Length; i++)
			{
				m_Names[i] = pColumns[i].ColumnName;
			}
		}

		/// <summary>
		/// Reads the column names of a row's table.
		/// </summary>
		internal FieldNameLookup(DataRow pRow, int pDefaultLocaleID) : this(pRow.Table.Columns, pDefaultLocaleID)
		{
		}

		/// <summary>Gets the number of columns.</summary>
		internal int Length
		{
			get { return m_Names.Length; }
		}

		/// <summary>Gets the name of a column.</summary>
		internal string this[int pIndex]
		{
			get { return m_Names[pIndex]; }
		}

		/// <summary>
		/// Returns the name of a column, or null when there is no such column.
		/// </summary>
		internal string GetColumnName(int pIndex)
		{
			// Unlike the indexer, an index out of range gives null instead of an exception.
			return pIndex >= 0 && pIndex < m_Names.Length ? m_Names[pIndex] : null;
		}

		/// <summary>
		/// Returns the ordinal of a column, or -1.
		/// </summary>
		internal int IndexOf(string pName)
		{
			// An exact, case-sensitive match wins over a case-insensitive one, and among
			// duplicates the first is taken. For columns "id" and "ID", "ID" gives 1 and "Id"
			// gives 0.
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
				// This is the exception type IDataRecord.GetOrdinal uses for an unknown name.
				throw new IndexOutOfRangeException(pName);
			}
			return lIndex;
		}
	}
}
