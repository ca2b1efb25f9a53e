using System.Collections.Generic;

namespace U2.Data.Client.Ucinet
{
	/// <summary>
	/// The SQL state and native error that a server error code maps to.
	/// </summary>
	internal sealed class UciMapError
	{
		/// <summary>Gets the SQL state.</summary>
		internal string SqlState { get; }
		/// <summary>Gets the native error code.</summary>
		internal int NativeErrorCode { get; }

		internal UciMapError(string pSqlState, int pNativeErrorCode)
		{
			SqlState = pSqlState;
			NativeErrorCode = pNativeErrorCode;
		}
	}

	/// <summary>
	/// The server error codes that map to an SQL state. A code it does not hold gives null.
	/// </summary>
	internal sealed class UciMapErrorCollection
	{
		private readonly Dictionary<int, UciMapError> m_Map = new Dictionary<int, UciMapError>();

		internal UciMapErrorCollection(U2DatabaseType pType)
		{
			m_Map[930115] = new UciMapError("02000", 930115);
			m_Map[930187] = new UciMapError("01000", 930187);
		}

		/// <summary>
		/// Gets the mapping of a server code, or null.
		/// </summary>
		internal UciMapError this[int pServerCode]
		{
			get { return m_Map.TryGetValue(pServerCode, out UciMapError lError) ? lError : null; }
		}
	}
}
