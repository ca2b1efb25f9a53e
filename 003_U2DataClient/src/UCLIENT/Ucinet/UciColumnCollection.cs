using System;
using System.Collections.Generic;

namespace U2.Data.Client.Ucinet
{
	/// <summary>
	/// The result columns of a UciStatement, in order.
	/// </summary>
	public sealed class UciColumnCollection : List<UciColumn>
	{
		/// <summary>
		/// Returns the index of the column with the name given (ignoring case), or -1.
		/// </summary>
		public int FindColumnIndex(string pColumnName)
		{
			return FindIndex(c => string.Equals(c.Name, pColumnName, StringComparison.OrdinalIgnoreCase));
		}
	}
}
