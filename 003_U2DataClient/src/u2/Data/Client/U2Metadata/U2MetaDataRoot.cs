using System;

using U2.Data.Client.UO;

namespace U2.Data.Client.U2Metadata
{
	/// <summary>
	/// Base of U2MetaData: opens the UniObjects session and the SQL connection its calls run on.
	/// </summary>
	internal class U2MetaDataRoot : IDisposable
	{
		private static UniSession m_ActiveSession;

		/// <summary>
		/// Gets the session the last native call opened; the metadata POCOs read through it.
		/// </summary>
		public static UniSession ActiveSession
		{
			get
			{
				return m_ActiveSession;
			}
		}

		/// <summary>
		/// Opens a session on the account's server and account: the session of a native U2Connection, as the pool hands it out.
		/// </summary>
		/// <param name="pU2Account">The account, with its server, port, user, password and server type.</param>
		/// <returns>The connected session.</returns>
		protected UniSession GetActiveSession(U2Account pU2Account)
		{
			return OpenSession(pU2Account.ServerName, pU2Account.Port, pU2Account.UserName, pU2Account.Password, GetAccountName(pU2Account), pU2Account.ServerType, pU2Account.RpcServiceType);
		}

		/// <summary>
		/// Opens a session on a server's account.
		/// </summary>
		/// <param name="pServer">The server, optionally followed by ":port".</param>
		/// <param name="pUserName">The user.</param>
		/// <param name="pPassword">The password.</param>
		/// <param name="pAccount">The account.</param>
		/// <param name="pServerType">"uvcs" or "universe" for UniVerse, "udcs" or "unidata" for UniData.</param>
		/// <param name="pRpcServiceType">The RPC service, or empty for the server type's default.</param>
		/// <returns>The connected session.</returns>
		protected UniSession GetActiveSession(string pServer, string pUserName, string pPassword, string pAccount, string pServerType, string pRpcServiceType)
		{
			return OpenSession(pServer, null, pUserName, pPassword, pAccount, pServerType, pRpcServiceType);
		}

		/// <summary>
		/// Opens a SQL connection on the account's server and account.
		/// </summary>
		/// <param name="pU2Account">The account, with its server, port, user, password and server type.</param>
		/// <returns>The open connection.</returns>
		protected U2Connection GetActiveSQLConnection(U2Account pU2Account)
		{
			return OpenConnection(pU2Account.ServerName, pU2Account.Port, pU2Account.UserName, pU2Account.Password, GetAccountName(pU2Account), pU2Account.ServerType);
		}

		/// <summary>
		/// Opens a SQL connection on a server's account.
		/// </summary>
		/// <param name="pServer">The server, optionally followed by ":port".</param>
		/// <param name="pUserName">The user.</param>
		/// <param name="pPassword">The password.</param>
		/// <param name="pAccount">The account.</param>
		/// <param name="pServerType">"uvcs" or "universe" for UniVerse, "udcs" or "unidata" for UniData.</param>
		/// <returns>The open connection.</returns>
		protected U2Connection GetActiveSQLConnection(string pServer, string pUserName, string pPassword, string pAccount, string pServerType)
		{
			return OpenConnection(pServer, null, pUserName, pPassword, pAccount, pServerType);
		}

		private static string GetAccountName(U2Account pU2Account)
		{
			return string.IsNullOrEmpty(pU2Account.AccountName) ? pU2Account.AccountPath : pU2Account.AccountName;
		}

		private static string GetConnectionString(string pServer, string pPort, string pUserName, string pPassword, string pAccount, string pServerType)
		{
			string lServer = pServer;
			int lColon = pServer.LastIndexOf(':');
			if (string.IsNullOrEmpty(pPort) && lColon > 0)
			{
				lServer = pServer.Substring(0, lColon);
				pPort = pServer.Substring(lColon + 1);
			}
			string lServerType = pServerType.ToLower() == "uvcs" || pServerType.ToLower() == "universe" ? "UNIVERSE" : "UNIDATA";
			string lConnectionString = "Server=" + lServer + ";User ID=" + pUserName + ";Password=" + pPassword + ";Database=" + pAccount + ";ServerType=" + lServerType;
			if (!string.IsNullOrEmpty(pPort))
			{
				lConnectionString += ";Port=" + pPort;
			}
			return lConnectionString;
		}

		private static UniSession OpenSession(string pServer, string pPort, string pUserName, string pPassword, string pAccount, string pServerType, string pRpcServiceType)
		{
			string lConnectionString = GetConnectionString(pServer, pPort, pUserName, pPassword, pAccount, pServerType) + ";AccessMode=Native";
			if (!string.IsNullOrEmpty(pRpcServiceType))
			{
				lConnectionString += ";RpcServiceType=" + pRpcServiceType;
			}
			U2Connection lConnection = new U2Connection(lConnectionString);
			lConnection.Open();
			m_ActiveSession = lConnection.UniSession;
			return m_ActiveSession;
		}

		private static U2Connection OpenConnection(string pServer, string pPort, string pUserName, string pPassword, string pAccount, string pServerType)
		{
			U2Connection lConnection = new U2Connection(GetConnectionString(pServer, pPort, pUserName, pPassword, pAccount, pServerType));
			lConnection.Open();
			return lConnection;
		}

		/// <summary>
		/// Releases the metadata object; the sessions it opened stay with their callers.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
