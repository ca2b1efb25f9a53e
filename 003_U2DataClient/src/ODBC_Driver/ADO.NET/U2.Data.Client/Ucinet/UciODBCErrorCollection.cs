using System.Collections.Generic;
using System.Globalization;

namespace U2.Data.Client.Ucinet
{
	/// <summary>
	/// An ODBC error: its code and description.
	/// </summary>
	internal sealed class UciODBCError
	{
		/// <summary>Gets the ODBC code (ODB930000 ...).</summary>
		internal string UciODBCErrorCode { get; }
		/// <summary>Gets the description, ending with a blank.</summary>
		internal string UciODBCErrorDescription { get; }

		internal UciODBCError(string pCode, string pDescription)
		{
			UciODBCErrorCode = pCode;
			UciODBCErrorDescription = pDescription;
		}
	}

	/// <summary>
	/// The ODBC errors by ODBC code: one for each SQL state of the database type, described by its state's name.
	/// </summary>
	internal sealed class UciODBCErrorCollection : SortedList<string, UciODBCError>
	{
		internal UciODBCErrorCollection(U2DatabaseType pType)
		{
			foreach (KeyValuePair<string, UciSqlState> lState in new UciSqlStateCollection(pType))
			{
				string lWords = lState.Key.StartsWith("SS_") ? lState.Key.Substring(3) : lState.Key;
				lWords = CultureInfo.InvariantCulture.TextInfo.ToTitleCase(lWords.Replace('_', ' ').ToLowerInvariant());
				this[lState.Value.ODBCCode] = new UciODBCError(lState.Value.ODBCCode, lWords + " ");
			}
		}
	}
}
