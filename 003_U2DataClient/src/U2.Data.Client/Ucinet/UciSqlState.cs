/*
 * Holds one pair of error codes, a SQLSTATE and an ODBC code, which are set once in the
 * constructor and only read afterwards.
 */
using U2.Data.Client.U2Abstract;

namespace U2.Data.Client.Ucinet  {
	/// <summary>
	/// Sql State Error
	/// </summary>
	internal sealed class UciSqlState : U2Root	{
		private string m_SqlState;
		private string m_ODBCCode;

		//Properties
		public string SqlState {
			get {return m_SqlState;}
		}

		public string ODBCCode {
			get {return m_ODBCCode;}
		}


		//Constructor
		public UciSqlState (string pSqlState, string pODBCCode) {
			m_SqlState = pSqlState;
			m_ODBCCode = pODBCCode;
		}
	}
}
