/*
 * Creates, tracks and closes connections to UniVerse or UniData servers, lists the databases on a
 * server, and builds the error text and exceptions for this layer. UciEnv.CreateConnection reads a
 * connection string into a new UciConnection and connects it. The connection is added to the
 * shared list only after Connect succeeds, and Close later disconnects every listed connection and
 * empties the list. EnumerateU2DBs opens a short-lived, non-pooled connection of each database
 * type, calls a server subroutine twice, and splits the returned marked string into DataTable
 * rows. UciError formats messages from lookup tables that all its instances share, and
 * UciException reads a numeric code out of its own message text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Diagnostics;

using U2.Data.Client.U2Abstract;
using U2.Data.Client.Unirpc;
using U2.Data.Client.Common;

using System.Text.RegularExpressions;


namespace U2.Data.Client.Ucinet
{
	/// <summary>
	/// Owns the connections created through it; CreateConnection and Close take a lock on the
	/// instance, so one connection can be added while another thread closes the list.
	/// </summary>
	public sealed class UciEnv : U2Root {
		/// <summary>
		/// Connections in creation order; a connection is added only after Connect succeeds, and
		/// the list is emptied by Close or CloseAllDisposedConnection.
		/// </summary>
		UciConnectionCollection m_UciConnections;
		UciErrorCollection		m_Error;

		/// <summary>
		/// Init must run before CreateConnection or Close, because both use m_UciConnections
		/// without a null check.
		/// </summary>
		public UciEnv() {
			UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciEnv()");
			Init();
			UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciEnv()");
		}

		/// <summary>
		/// The finalizer only writes trace lines; it releases no connections, so callers must call
		/// Close themselves.
		/// </summary>
		~UciEnv() {
			try {
				UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "~UciEnv()");
				UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "~UciEnv()");
			} catch ( ObjectDisposedException  ) {
				//if UniTrace.s_TraceSwitch is disposed alredy by the system, no need to throw
				return;
			}
		}

		/// <summary>
		/// The UniVerse enumeration runs first; if it throws, the exception propagates and the
		/// UniData enumeration never runs.
		/// </summary>
		public static DataTable EnumerateU2DBs(string pServer, String port, string pUserid, string pPassword) {
			UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciEnv::EnumerateU2DBs()");
			// The table starts with no columns; the first Merge copies the column schema from the
			// source table, and the second Merge appends its rows under the same column names.
			DataTable dataSources = new DataTable("DB2DataSources");
			DataTable uvDataSources = EnumUVDBs(pServer, port, pUserid, pPassword);
			DataTable udDataSources = EnumUDDBs(pServer, port, pUserid, pPassword);
			dataSources.Merge(uvDataSources);
			dataSources.Merge(udDataSources);
			UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciEnv::EnumerateU2DBs()");
			return dataSources;
		}

		/// <summary>
		/// Connects with the fixed account name "uv" and returns one row for each
		/// field-mark-separated entry in the result string from the second subroutine call.
		/// </summary>
		static DataTable EnumUVDBs(string pServerName, string port, string pUser, string pPassword) {
			DataTable dataSources = new DataTable("DB2DataSources");
			String indexData = string.Empty;
			UciConnection U2Connection = null;
			try {
				U2Connection = new UciConnection( U2DatabaseType.Universe );
				U2Connection.AccountName = "uv";
				U2Connection.HostName = pServerName;
				U2Connection.UserName = pUser;
				U2Connection.Password = pPassword;
				// The port is overridden only when it is given and is not "50000"; otherwise the
				// RPC connection keeps whatever port it already holds.
				if ( !string.IsNullOrEmpty(port) && port != "50000" ) {
					U2Connection.UniRPCConnection.Port = Int32.Parse(port);
				}
				// Pooling is turned off so that the DisconnectServer call in finally closes this
				// connection rather than keeping it for reuse.
				U2Connection.UniRPCConnection.IsPooling = false;
				U2Connection.Connect();
				UciStatement stmt1 = new UciStatement(U2Connection);
				// The same four-argument call runs twice on separate statements; the first passes
				// "0" as its first argument, and its outputs are discarded.
				String sqlString = "CALL *XTOOLSUB(?,?,?,?)";
				UciParameter p1 = new UciParameter(0, "@arg1",ParameterDirection.InputOutput, DbType.AnsiString, "0", 255);
				stmt1.GetUciParameterCollection().Add(p1);
				UciParameter p2 = new UciParameter(1, "@arg2", ParameterDirection.InputOutput, DbType.AnsiString, "", 255);
				stmt1.GetUciParameterCollection().Add(p2);
				UciParameter p3 = new UciParameter(2, "@arg3", ParameterDirection.InputOutput, DbType.AnsiString, "", 255);
				stmt1.GetUciParameterCollection().Add(p3);
				UciParameter p4 = new UciParameter(3, "@arg4", ParameterDirection.InputOutput, DbType.AnsiString, "", 255);
				stmt1.GetUciParameterCollection().Add(p4);
				stmt1.ExecuteDirect(sqlString);
				// The first statement's parameters are cleared before it closes, and the second
				// statement gets fresh parameter objects.
				stmt1.GetUciParameterCollection().Clear();
				stmt1.Close();

				UciStatement stmt2 = new UciStatement(U2Connection);
				// The second call passes "1" as its first argument; only its third parameter
				// (index 2) is read back as the database list.
				p1 = new UciParameter(0, "@arg1", ParameterDirection.InputOutput, DbType.AnsiString, "1", 255);
				stmt2.GetUciParameterCollection().Add(p1);
				p2 = new UciParameter(1, "@arg2", ParameterDirection.InputOutput, DbType.AnsiString, "", 255);
				stmt2.GetUciParameterCollection().Add(p2);
				p3 = new UciParameter(2, "@arg3", ParameterDirection.InputOutput, DbType.AnsiString, "", 255);
				stmt2.GetUciParameterCollection().Add(p3);
				p4 = new UciParameter(3, "@arg4", ParameterDirection.InputOutput, DbType.AnsiString, "", 255);
				stmt2.GetUciParameterCollection().Add(p4);
				stmt2.ExecuteDirect(sqlString);
				indexData = (String)stmt2.GetUciParameterCollection()[2].GetUciParamValue();
				stmt2.Close();

				// The field mark is a single byte in the connection's encoding, so it is converted
				// to a UTF-16 string before it can be used as a separator with string.Split.
				byte[] ary1 = Encoding.Convert(U2Connection.UciEncoding, Encoding.Unicode, new byte[] {U2Connection.FieldMark});
				string fieldMarkStr = Encoding.Unicode.GetString(ary1);
				string[] stringSeparator = new string[] {fieldMarkStr};
				// StringSplitOptions.None keeps empty pieces, so an empty result string still
				// gives one row, made from the empty string.
				string[] rows = indexData.Split(stringSeparator, StringSplitOptions.None);

				DataColumnCollection columns = dataSources.Columns;
				columns.Add(new DataColumn("DatabaseAlias", typeof(string)));
				columns.Add(new DataColumn("DatabaseName", typeof(string)));
				columns.Add(new DataColumn("ServerName", typeof(string)));
				columns.Add(new DataColumn("ServiceName", typeof(string)));
				columns.Add(new DataColumn("InstanceName", typeof(string)));
				columns.Add(new DataColumn("DatabaseLocation", typeof(string)));
				foreach (string str in rows)
				{
					// Each row must contain at least one value mark, because values[1] is read
					// below. A row without one makes that index throw, and the exception goes
					// through the catch below.
					byte[] ary2 = Encoding.Convert(U2Connection.UciEncoding, Encoding.Unicode, new byte[] {U2Connection.ValueMark});
					string valueMarkStr = Encoding.Unicode.GetString(ary2);
					string[] stringSeparator2 = new string[] {valueMarkStr};
					String[] values = str.Split(stringSeparator2, StringSplitOptions.None);

					DataRow odbcDataSource = dataSources.NewRow();
					// The first value fills both the alias and the name column, and the second
					// becomes the location; values after the second are ignored.
					odbcDataSource["DatabaseAlias"] = values[0];
					odbcDataSource["DatabaseName"] = values[0];
					odbcDataSource["ServerName"] = pServerName;
					// ServiceName records the port in effect on the RPC connection, which is the
					// override above or the connection's existing value.
					odbcDataSource["ServiceName"] = Convert.ToString(U2Connection.UniRPCConnection.Port);
					odbcDataSource["InstanceName"] = pServerName;
					odbcDataSource["DatabaseLocation"] =  values[1];
					dataSources.Rows.Add(odbcDataSource);
				}
				// AcceptChanges marks the added rows as unchanged, so the merged table in
				// EnumerateU2DBs does not report them as pending inserts.
				dataSources.AcceptChanges();
			}
			catch (Exception e)
			{
				// The message is written to the error trace and the same exception is rethrown to
				// the caller.
				string serverInfo = e.Message;
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), serverInfo);
				throw e;
			}
			finally
			{
				// Runs after success and after failure; the IsConnected check skips the disconnect
				// when the connection was never established.
				if (U2Connection != null && U2Connection.IsConnected) {
					U2Connection.DisconnectServer();
				}
			}
			return dataSources;
		}

		/// <summary>
		/// Works the same way as EnumUVDBs, but uses the UniData database type, the fixed account
		/// "demo" and a call name without the leading asterisk.
		/// </summary>
		static DataTable EnumUDDBs(string pServerName, string port, string pUser, string pPassword) {
			DataTable dataSources = new DataTable("DB2DataSources");
			String indexData = string.Empty;
			UciConnection U2Connection = null;
			try {
				U2Connection = new UciConnection( U2DatabaseType.Unidata );
				U2Connection.AccountName = "demo";
				U2Connection.HostName = pServerName;
				U2Connection.UserName = pUser;
				U2Connection.Password = pPassword;
				if ( !string.IsNullOrEmpty(port) && port != "50000") {
					U2Connection.UniRPCConnection.Port = Int32.Parse(port);
				}
				U2Connection.UniRPCConnection.IsPooling = false;
				U2Connection.Connect();

				UciStatement stmt1 = new UciStatement(U2Connection);
				// This statement text differs from the UniVerse one only by the missing asterisk
				// before the subroutine name.
				String sqlString = "CALL XTOOLSUB(?,?,?,?)";
				UciParameter p1 = new UciParameter(0, "@arg1", ParameterDirection.InputOutput, DbType.AnsiString, "0", 255);
				stmt1.GetUciParameterCollection().Add(p1);
				UciParameter p2 = new UciParameter(1, "@arg2", ParameterDirection.InputOutput, DbType.AnsiString, "", 255);
				stmt1.GetUciParameterCollection().Add(p2);
				UciParameter p3 = new UciParameter(2, "@arg3", ParameterDirection.InputOutput, DbType.AnsiString, "", 255);
				stmt1.GetUciParameterCollection().Add(p3);
				UciParameter p4 = new UciParameter(3, "@arg4", ParameterDirection.InputOutput, DbType.AnsiString, "", 255);
				stmt1.GetUciParameterCollection().Add(p4);
				stmt1.ExecuteDirect(sqlString);
				stmt1.GetUciParameterCollection().Clear();
				stmt1.Close();

				UciStatement stmt2 = new UciStatement(U2Connection);
				p1 = new UciParameter(0, "@arg1", ParameterDirection.InputOutput, DbType.AnsiString, "1", 255);
				stmt2.GetUciParameterCollection().Add(p1);
				p2 = new UciParameter(1, "@arg2", ParameterDirection.InputOutput, DbType.AnsiString, "", 255);
				stmt2.GetUciParameterCollection().Add(p2);
				p3 = new UciParameter(2, "@arg3", ParameterDirection.InputOutput, DbType.AnsiString, "", 255);
				stmt2.GetUciParameterCollection().Add(p3);
				p4 = new UciParameter(3, "@arg4", ParameterDirection.InputOutput, DbType.AnsiString, "", 255);
				stmt2.GetUciParameterCollection().Add(p4);
				stmt2.ExecuteDirect(sqlString);
				// As in the UniVerse path, the database list comes from parameter index 2 of the
				// second call.
				indexData = (String)stmt2.GetUciParameterCollection()[2].GetUciParamValue();
				stmt2.Close();

				byte[] ary1 = Encoding.Convert(U2Connection.UciEncoding, Encoding.Unicode, new byte[] {U2Connection.FieldMark});
				string fieldMarkStr = Encoding.Unicode.GetString(ary1);
				string[] stringSeparator = new string[] {fieldMarkStr};
				string[] rows = indexData.Split(stringSeparator, StringSplitOptions.None);

				DataColumnCollection columns = dataSources.Columns;
				columns.Add(new DataColumn("DatabaseAlias", typeof(string)));
				columns.Add(new DataColumn("DatabaseName", typeof(string)));
				columns.Add(new DataColumn("ServerName", typeof(string)));
				columns.Add(new DataColumn("ServiceName", typeof(string)));
				columns.Add(new DataColumn("InstanceName", typeof(string)));
				columns.Add(new DataColumn("DatabaseLocation", typeof(string)));
				foreach (string str in rows)
				{
					// The value-mark separator depends only on the connection, so it is the same
					// for every row; each row must hold a value mark before values[1] is read.
					byte[] ary2 = Encoding.Convert(U2Connection.UciEncoding, Encoding.Unicode, new byte[] {U2Connection.ValueMark});
					string valueMarkStr = Encoding.Unicode.GetString(ary2);
					string[] stringSeparator2 = new string[] {valueMarkStr};
					String[] values = str.Split(stringSeparator2, StringSplitOptions.None);

					DataRow odbcDataSource = dataSources.NewRow();
					odbcDataSource["DatabaseAlias"] = values[0];
					odbcDataSource["DatabaseName"] = values[0];
					odbcDataSource["ServerName"] = pServerName;
					odbcDataSource["ServiceName"] = Convert.ToString(U2Connection.UniRPCConnection.Port);
					odbcDataSource["InstanceName"] = pServerName;
					odbcDataSource["DatabaseLocation"] =  values[1];
					dataSources.Rows.Add(odbcDataSource);
				}
				dataSources.AcceptChanges();
			}
			catch (Exception e)
			{
				string serverInfo = e.Message;
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), serverInfo);
				throw e;
			}
			finally
			{
				if (U2Connection != null && U2Connection.IsConnected) {
					U2Connection.DisconnectServer();
				}
			}
			return dataSources;
		}

		/// <summary>
		/// Safe to call more than once, because each collection is created only when its field is
		/// still null.
		/// </summary>
		void Init() {
			if (m_UciConnections == null) {
				m_UciConnections = new UciConnectionCollection();
			}
			if (m_Error == null) {
				m_Error = new UciErrorCollection();
			}
		}

		/// <summary>
		/// Connects and registers a new connection. The servertype, hostname, uid and database keys
		/// are read with the indexer, so leaving any of them out throws, and that exception is not
		/// one of the types caught below. The other keys are optional and fall back to defaults.
		/// </summary>
		public UciConnection CreateConnection(string pConnectString, U2Connection pU2Connection = null) {
			lock (this) {
				try {
					UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "CreateConnection()");

					DbConnectionStringBuilder ConnectStringBuilder = new DbConnectionStringBuilder();
					// DbConnectionStringBuilder matches keys without regard to case, so "Pooling"
					// and "pooling" name the same entry.
					ConnectStringBuilder.ConnectionString = pConnectString;
					string lTServerType =  (string) ConnectStringBuilder["servertype"];
					// Upper-casing makes the server type check case-insensitive; for example
					// "UniVerse" becomes "UNIVERSE" and is accepted.
					string lServerType = lTServerType.ToUpper();
					string lHostName = (string) ConnectStringBuilder["hostname"];
					string lUserName = (string) ConnectStringBuilder["uid"];
					string lPassword = string.Empty;
					if ( ConnectStringBuilder.ContainsKey("pwd")) {
						lPassword = (string) ConnectStringBuilder["pwd"];
					}
					string lConnectionTimeout = string.Empty ;
					if (  ConnectStringBuilder.ContainsKey("ConnectTimeout")) {
						lConnectionTimeout = (string) ConnectStringBuilder["ConnectTimeout"];
					}
					string lQueryTimeout = string.Empty ;
					if (  ConnectStringBuilder.ContainsKey("QueryTimeout")) {
						lQueryTimeout = (string) ConnectStringBuilder["QueryTimeout"];
					}
					string lPort = string.Empty;
					if (ConnectStringBuilder.ContainsKey ("Port")) {
						lPort = (string) ConnectStringBuilder["Port"];
					}
					// The "database" key supplies the account name on the connection.
					string lAccountName = (string) ConnectStringBuilder["database"];

					U2DatabaseType lDatabaseType;
					if ( lServerType == "UNIVERSE" ) {
						lDatabaseType = U2DatabaseType.Universe;
					}
					else if ( lServerType == "UNIDATA" ) {
						lDatabaseType = U2DatabaseType.Unidata;
					}
					else {
						throw new UciException("Invalid U2 Database Type (UNIVERSE or UNIDATA allowed");
					}
					Boolean lIsPooling = false;
					if (ConnectStringBuilder.ContainsKey("Pooling")) {
						// Convert.ToBoolean on a string accepts only "true" or "false" in any
						// case; other text throws FormatException, which propagates without being
						// wrapped.
						lIsPooling = Convert.ToBoolean((string)ConnectStringBuilder["Pooling"]);
					}
					int lMinPoolSize = 0;
					if (ConnectStringBuilder.ContainsKey("minpoolsize")) {
						lMinPoolSize = Convert.ToInt32((string)ConnectStringBuilder["minpoolsize"]);
					}
					int lMaxPoolSize = 0;
					if (ConnectStringBuilder.ContainsKey("maxpoolsize")) {
						lMaxPoolSize = Convert.ToInt32((string)ConnectStringBuilder["maxpoolsize"]);
					}
					Boolean lIsSecure = false;
					if (ConnectStringBuilder.ContainsKey("sslconnection")) {
						lIsSecure = Convert.ToBoolean((string)ConnectStringBuilder["sslconnection"]);
					}
					Boolean lSSLIgnoreCertificateNameMismatch = false;
					if (ConnectStringBuilder.ContainsKey("sslignorecertificatenamemismatch")) {
						lSSLIgnoreCertificateNameMismatch = Convert.ToBoolean((string)ConnectStringBuilder["sslignorecertificatenamemismatch"]);
					}
					Boolean lSSLCheckCertificateRevocation = false;
					if (ConnectStringBuilder.ContainsKey("sslcheckcertificaterevocation")) {
						lSSLCheckCertificateRevocation = Convert.ToBoolean((string)ConnectStringBuilder["sslcheckcertificaterevocation"]);
					}
					Boolean lSSLIgnoreIncompleteCertificateChain = false;
					if ( ConnectStringBuilder.ContainsKey("sslignoreincompletecertificatechain")) {
						lSSLIgnoreIncompleteCertificateChain = Convert.ToBoolean((string)ConnectStringBuilder["sslignoreincompletecertificatechain"]);
					}
					string lClientCertificatePath = string.Empty ;
					if ( ConnectStringBuilder.ContainsKey("clientcertificatepath")) {
						lClientCertificatePath = (string) ConnectStringBuilder["clientcertificatepath"];
					}
					string lCodePage = string.Empty;
					if (ConnectStringBuilder.ContainsKey("codepage")) {
						lCodePage = (string) ConnectStringBuilder["codepage"] ;
					}
					string lWalletID = string.Empty;
					if (ConnectStringBuilder.ContainsKey("walletid")) {
						lWalletID = (string) ConnectStringBuilder["walletid"];
					}
					string lWalletPwd = string.Empty;
					if (ConnectStringBuilder.ContainsKey("walletpwd")) {
						lWalletPwd = (string) ConnectStringBuilder["walletpwd"];
					}
					// First normal form and metadata caching default to true, and the other flags
					// default to false.
					Boolean lIsNF1 = true;
					if (ConnectStringBuilder.ContainsKey("firstnormalform")) {
						lIsNF1 = Convert.ToBoolean((string)ConnectStringBuilder["firstnormalform"]);
					}
					Boolean lIsCacheMetadataOnConnection = true;
					if (ConnectStringBuilder.ContainsKey("cachemetadataonconnection")) {
						lIsCacheMetadataOnConnection = Convert.ToBoolean((string)ConnectStringBuilder["cachemetadataonconnection"]);
					}
					// Fetch limits default to 400 columns and 65536 bytes when the string does not
					// set them.
					int lMaxFetchCols = 400;
					if (ConnectStringBuilder.ContainsKey("maxfetchcols")) {
						lMaxFetchCols = Convert.ToInt32((String)ConnectStringBuilder["maxfetchcols"]);
					}
					int lMaxFetchBuff = 65536;
					if (ConnectStringBuilder.ContainsKey("maxfetchbuff")) {
						lMaxFetchBuff = Convert.ToInt32((String)ConnectStringBuilder["maxfetchbuff"]);
					}
					Boolean lUseSameSocketOnClose = false;
					if (ConnectStringBuilder.ContainsKey("usesamesocketonclose")) {
						lUseSameSocketOnClose = Convert.ToBoolean((string)ConnectStringBuilder["usesamesocketonclose"]);
					}
					int lSleepAfterClose = 0;
					if (ConnectStringBuilder.ContainsKey("sleepafterclose")) {
						lSleepAfterClose =  Convert.ToInt32((String)ConnectStringBuilder["sleepafterclose"]);
					}
					string lRPCServicetype =  string.Empty;
					if (ConnectStringBuilder.ContainsKey("rpcservicetype")) {
						lRPCServicetype = (string)ConnectStringBuilder["rpcservicetype"];
					}
					bool lThrowMismatchDataTypeException = false;
					if (ConnectStringBuilder.ContainsKey("throwmismatchdatatypeexception")) {
						lThrowMismatchDataTypeException = Convert.ToBoolean((string)ConnectStringBuilder["throwmismatchdatatypeexception"]);
					}
					Boolean lUseIPv6 = false;
					if (ConnectStringBuilder.ContainsKey("useipv6")) {
						lUseIPv6 = Convert.ToBoolean((string)ConnectStringBuilder["useipv6"]);
					}
					string lNlsMapname = "";
					if (ConnectStringBuilder.ContainsKey("nlsmapname")) {
						lNlsMapname = (string)ConnectStringBuilder["nlsmapname"];
					}
					string lNLSLocalename = "";
					if (ConnectStringBuilder.ContainsKey ("nlslocalename")) {
						lNLSLocalename = (string) ConnectStringBuilder["nlslocalename"];
					}
					Boolean lConvertDateFormat = false;
					if (ConnectStringBuilder.ContainsKey("convertdateformat")) {
						lConvertDateFormat = Convert.ToBoolean((string)ConnectStringBuilder["convertdateformat"]);
					}

					// The database type and the IPv6 choice are passed at construction, before any
					// other property is set.
					UciConnection lUciConnection = new UciConnection( new U2InitClass() {U2DatabaseType = lDatabaseType, UseIPv6 = lUseIPv6} )  ;
					lUciConnection.AccountName = lAccountName;
					lUciConnection.HostName = lHostName;
					lUciConnection.UserName = lUserName;
					lUciConnection.Password = lPassword;
					// When a U2Connection is given, its async flag is copied; when it is null,
					// IsAsync keeps the value the UciConnection already holds.
					lUciConnection.U2Connection = pU2Connection;
					if (pU2Connection != null) {
						lUciConnection.IsAsync = pU2Connection.m_bIsAsync;
					}
					lUciConnection.IsNF1 = lIsNF1;
					lUciConnection.IsCacheMetaDataOnConnection = lIsCacheMetadataOnConnection;
					lUciConnection.UniRPCConnection.UseSameSocketOnClose = lUseSameSocketOnClose;
					lUciConnection.UniRPCConnection.SleepAfterClose = lSleepAfterClose;
					lUciConnection.UniRPCConnection.Service = lRPCServicetype;

					// Secure
					lUciConnection.IsSecure = lIsSecure;
					lUciConnection.SslCheckCertificateRevocation = lSSLCheckCertificateRevocation;
					lUciConnection.SslIgnoreCertificateNameMismatch = lSSLIgnoreCertificateNameMismatch;
					lUciConnection.SslIgnoreIncompleteCertificateChain = lSSLIgnoreIncompleteCertificateChain;
					lUciConnection.ClientCertificatePath = lClientCertificatePath;

					// Throw Mismatch Data Type Exception
					lUciConnection.ThrowMismatchDataTypeException = lThrowMismatchDataTypeException;

					lUciConnection.UseIPv6 = lUseIPv6;
					lUciConnection.NLSMapName = lNlsMapname;
					lUciConnection.NLSLocaleName = lNLSLocalename;
					lUciConnection.ConvertDateFormat = lConvertDateFormat;

					// Connection Timeout and Query Timeout
					if (String.IsNullOrEmpty(lConnectionTimeout))
						lConnectionTimeout = "300"; // Default Connection Timeout 300 sec
					int lConnectionTimeoutInt = Int32.Parse(lConnectionTimeout);
					
					if (String.IsNullOrEmpty(lQueryTimeout))
						lQueryTimeout = "300";	// Default Query Timeout 300 sec
					int lQueryTimeOutInt = Int32.Parse(lQueryTimeout);

					// The connection timeout is raised to the query timeout when that is larger,
					// and only the result is stored. For example, ConnectTimeout=60 with
					// QueryTimeout=120 gives 120, and with neither set the result is 300.
					if (lQueryTimeOutInt > lConnectionTimeoutInt) {
						lConnectionTimeoutInt = lQueryTimeOutInt;
					}
					lUciConnection.ConnectionTimeout = lConnectionTimeoutInt;
				 
					// Code page, wallet ID and wallet password are assigned only when non-empty,
					// so otherwise the connection keeps its own defaults.
					if (!string.IsNullOrEmpty(lCodePage)) {
						lUciConnection.CodePage = Int32.Parse(lCodePage);
					}
					if (!string.IsNullOrEmpty(lWalletID)) {
						lUciConnection.WalletID = lWalletID;
					}
					if (!string.IsNullOrEmpty(lWalletPwd)) {
						lUciConnection.WalletPwd = lWalletPwd;
					}
					// Same port rule as the enumeration methods: an empty value or "50000" leaves
					// the RPC port unchanged.
					if (!string.IsNullOrEmpty(lPort) && lPort != "50000") {
						lUciConnection.UniRPCConnection.Port = Int32.Parse(lPort);
					}
					lUciConnection.UciDSConfig.MaxFetchBuff = lMaxFetchBuff ;
					lUciConnection.UciDSConfig.MaxFetchCols = lMaxFetchCols;
					lUciConnection.UniRPCConnection.IsPooling = lIsPooling;

					// The trace text leaves out the login password and shows the wallet password
					// only as "****" when one is set. ConnectTimeout appears after the default is
					// applied but before it is raised to the query timeout.
					string s1 =		 "Servertype:" + lTServerType + System.Environment.NewLine
						+ "hostname:" + lHostName + System.Environment.NewLine
						+ "uid:" + lUserName + System.Environment.NewLine
						+ "ConnectTimeout:" + lConnectionTimeout + System.Environment.NewLine
						+ "Port:" + lPort + System.Environment.NewLine
						+ "database:" + lAccountName  + System.Environment.NewLine
						+ "DatabaseType:" + lDatabaseType.ToString()  + System.Environment.NewLine
						+ "Pooling:" + lIsPooling.ToString() + System.Environment.NewLine
						+ "Minpoolsize:"  + lMinPoolSize.ToString() + System.Environment.NewLine
						+ "Maxpoolsize:" + lMaxPoolSize.ToString() + System.Environment.NewLine
						+ "CodePage:" + lCodePage + System.Environment.NewLine
						+ "WalletID:" + lWalletID + System.Environment.NewLine
						+ "WalletPwd:" + (string.IsNullOrEmpty(lWalletPwd) ? string.Empty : "****") + System.Environment.NewLine
						+ "firstnormalform:" + lIsNF1.ToString() + System.Environment.NewLine
						+ "RpcServiceType:" + lRPCServicetype + System.Environment.NewLine
						+ "UseSameSocketOnClose:" + lUseSameSocketOnClose.ToString() + System.Environment.NewLine
						+ "maxfetchcols:" + lMaxFetchCols.ToString() + System.Environment.NewLine
						+ "_MaxFetchBuff:" + lMaxFetchBuff.ToString() + System.Environment.NewLine
						+ "sslignorecertificatenamemismatch:" + lSSLIgnoreCertificateNameMismatch.ToString() + System.Environment.NewLine
						+ "sslcheckcertificaterevocation:" + lSSLCheckCertificateRevocation.ToString() + System.Environment.NewLine
						+ "sslignoreincompletecertificatechain:" + lSSLIgnoreIncompleteCertificateChain.ToString() +System.Environment.NewLine
						+ "clientcertificatepath:" + lClientCertificatePath + System.Environment.NewLine
						+ "sslconnection:" + lIsSecure.ToString() + System.Environment.NewLine
						+ "nlsMapName:" + lNlsMapname + System.Environment.NewLine
						+ "nlsLocaleName:" + lNLSLocalename + System.Environment.NewLine
						+ "convertDateFormat:" + lConvertDateFormat.ToString() + System.Environment.NewLine;
					UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "In CreateConnection(), ConnectString from ucinet to unirpc" + s1);
					// Connect runs before the connection is added to the list, so a connection
					// that fails to connect is never tracked or closed by Close.
					lUciConnection.Connect();
					LinkedListNode<UciConnection> lUciConnectionNode = new LinkedListNode<UciConnection> (lUciConnection);
					m_UciConnections.AddLast (lUciConnectionNode);
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Total Connections:" + m_UciConnections.Count);
					UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "CreateConnection()");
					return lUciConnection;
				}
				catch (UniRPCConnectionException e) {
					string message = GenericErrorMessage + e.Message;
					if ( e.InnerException != null ) {
						message = message + " Inner Exception:" + e.InnerException.Message;
					}
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), message);
					throw new UciException(message, e);
				}
				catch (UniRPCPacketException e) {
					string message = GenericErrorMessage + e.Message;
					if ( e.InnerException != null ) {
						message = message + " Inner Exception:" + e.InnerException.Message;
					}
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), message);
					throw new UciException(message, e);
				}
				catch (UciException e) {
					// For a UciException, the combined message is only written to the trace, and
					// the caught exception itself is rethrown with its own message and ErrorCode.
					string message = GenericErrorMessage + e.Message;
					if ( e.InnerException != null ) {
						message = message + " Inner Exception:" + e.InnerException.Message;
					}
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), message);
					UciException lUciException = new UciException(message, e);
					lUciException.ErrorCode = e.ErrorCode;
					throw e;
				}
			}
		}

		/// <summary>
		/// Disconnects each connected connection in turn. A failure on one is traced and the loop
		/// moves on, and the finally block empties the list even if the loop itself throws.
		/// </summary>
		public void Close() {
			lock (this) {
				try {
					UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciEnv::Close()");
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "In UciEnv::Close(), Total Connections:" + m_UciConnections.Count);
					foreach (UciConnection lUciConnection in m_UciConnections) {
						if (lUciConnection.IsConnected) {
							try {
								UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciEnv::Close() before calling DisconnectServer() :");
								lUciConnection.DisconnectServer();
								UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciEnv::Close() after calling DisconnectServer() :");
							} catch (Exception e) {
								UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciEnv::Close() Got Exception:" + e.Message);
							}
						} else {
							UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "In UciEnv::Close(), var.IsConnected is false");
						}
					}
				} catch (Exception e) {
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), "UciEnv::Close() Got Exception: " + e.Message);
				} finally {
					// After Close the list is empty, so a second call finds nothing to disconnect.
					m_UciConnections.Clear();
					UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciEnv::Close()");
				}
			}
		}

		/// <summary>
		/// Closes statements and disconnects only the connections marked disposed. It then clears
		/// the whole list, including connections that are not disposed and are still open. An
		/// exception stops the loop but still reaches the clear.
		/// </summary>
		void CloseAllDisposedConnection() {
			try {
				UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciEnv::CloseAllDisposedConnection()");
				foreach (UciConnection lUciConnection in m_UciConnections) {
					if (lUciConnection.IsDisposed) {
						lUciConnection.CloseAllStatements();
						lUciConnection.DisconnectServer();
					}
				}
			} catch (Exception e) {
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), "UciEnv::CloseAllDisposedConnection() : " + e.Message);
			} finally {
				m_UciConnections.Clear();
				UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciEnv::CloseAllDisposedConnection()");
			}
		}
	}

	public class UciEnvs : LinkedList<UciEnv> {
		public UciEnvs() { }
	}

	/// <summary>
	/// Builds a formatted message from an error number or an SQL state text, using three lookup
	/// tables shared by all instances.
	/// </summary>
	public sealed class UciError : U2Root {
		string m_Message = string.Empty;
		string m_DatabaseType = string.Empty;
		/// <summary>
		/// These static tables are built once, from the database type passed to the first UciError
		/// constructed, and later instances reuse them whatever their own database type is.
		/// </summary>
		static UciMapErrorCollection	m_UciMapErrorCollection;
		static UciSqlStateCollection	m_UciSqlStateCollection;
		static UciODBCErrorCollection	m_UciODBCErrorCollection;

		public string Message { get { return m_Message; } }

		/// <summary>
		/// The message depends on pU2ErrorType; any other error type matches neither case and
		/// leaves Message as the empty string.
		/// </summary>
		internal UciError(int pErrorCode, string pMessage, U2ErrorType pU2ErrorType, U2DatabaseType lDatabaseType) {
			if (m_UciMapErrorCollection == null) {
				m_UciMapErrorCollection = new UciMapErrorCollection(lDatabaseType);
			}
			if (m_UciSqlStateCollection == null) {
				m_UciSqlStateCollection = new UciSqlStateCollection(lDatabaseType);
			}
			if (m_UciODBCErrorCollection == null) {
				m_UciODBCErrorCollection = new UciODBCErrorCollection(lDatabaseType);
			}
			// The name set here appears in brackets in every message, for example "
			// [U2][UCINET][UNIVERSE]:".
			if ( lDatabaseType == U2DatabaseType.Universe ) {
				m_DatabaseType = "UNIVERSE";
			}
			else if ( lDatabaseType == U2DatabaseType.Unidata ) {
				m_DatabaseType = "UNIDATA";
			}
			else {
				m_DatabaseType = "UNKNOWN";
			}

			switch (pU2ErrorType) {
				case U2ErrorType.ServerCode:
					ServerCode(pErrorCode, pMessage);
					break;
				case U2ErrorType.ErrorCode:
					ErrorCode(pErrorCode, pMessage);
					break;
			}
		}

		/// <summary>
		/// pMessage is used as an SQL state key; its entry gives an ODBC code, which then gives the
		/// description. An unknown key leaves the description, state and ODBC fields empty but
		/// still keeps the number.
		/// </summary>
		void ErrorCode(int pErrorCode, string pMessage) {
			UciSqlState lUciSqlState = m_UciSqlStateCollection[pMessage];
			try {
				if (lUciSqlState != null) {
					UciODBCError lUciODBCError = m_UciODBCErrorCollection[lUciSqlState.ODBCCode];
					m_Message = " [U2][UCINET][" + m_DatabaseType + "]:" + lUciODBCError.UciODBCErrorDescription + "SQLSTATE:" + lUciSqlState.SqlState + ";ODBC Error:" + lUciSqlState.ODBCCode + ";Error:" + pErrorCode + System.Environment.NewLine;
				} else {
					m_Message = " [U2][UCINET][" + m_DatabaseType + "]:" + string.Empty + "SQLSTATE:" + string.Empty + ";ODBC Error:" + string.Empty + ";Error:" + pErrorCode + System.Environment.NewLine;
				}
			} catch (Exception) {
				m_Message = " [U2][UCINET][" + m_DatabaseType + "]:" + string.Empty + "SQLSTATE:" + string.Empty + ";ODBC Error:" + string.Empty + ";Error:" + pErrorCode + System.Environment.NewLine;
			}
		}

		/// <summary>
		/// Keeps the server's message text and appends the mapped SQL state and native code when
		/// pErrorCode has an entry in the map table; otherwise it keeps the text alone.
		/// </summary>
		void ServerCode(int pErrorCode, string pMessage) {
			try
			{
				UciMapError lUciMapError = m_UciMapErrorCollection[pErrorCode];
				if (lUciMapError != null) {
					m_Message = " [U2][UCINET][" + m_DatabaseType + "]:" + pMessage + "SQLSTATE:" + lUciMapError.SqlState + ";Native Error:" + lUciMapError.NativeErrorCode + System.Environment.NewLine;
				}
				else
				{
					m_Message = " [U2][UCINET][" + m_DatabaseType + "]:" + pMessage + System.Environment.NewLine;
				}
			} catch (Exception) {
				m_Message = " [U2][UCINET][" + m_DatabaseType + "]:" + pMessage + System.Environment.NewLine;
			}
		}
	}

	sealed class UciErrorCollection : LinkedList<UciError> {
		public UciErrorCollection() { }
	}

	/// <summary>
	/// Carries a numeric ErrorCode taken from the message text, or set directly through the
	/// property.
	/// </summary>
	public class UciException : System.Exception {
		int m_ErrorCode;
		public int ErrorCode {
			get {
				return m_ErrorCode;
			}
			set {
				m_ErrorCode=value;
			}
		}
		/// <summary>
		/// The parameterless constructor parses nothing, so ErrorCode stays 0 and no error code
		/// entry is added to Data.
		/// </summary>
		public UciException():base() {}
		public UciException(string message) : base(message) {
			ExtractErrorCode(message);
		}

		/// <summary>
		/// Finds every "ErrorCode = value]" fragment, quoted or not, and keeps the last one. For
		/// example, "... [ErrorCode=81011]" gives 81011, and ErrorCode="12"] gives 12. Without a
		/// match, or with a value that is not an integer, the code is -1, and it is also stored in
		/// Data under the shared error-code key.
		/// </summary>
		void ExtractErrorCode(string message) {
			Regex lRegex = new Regex(@"ErrorCode\s*=\s*(?:""(?<1>[^""]*)""|(?<1>\S+))]", RegexOptions.Compiled | RegexOptions.IgnoreCase);
			Match lMatch;
			string lErrorCode = "-1";
			// Each later match overwrites lErrorCode, so when the message holds several codes, the
			// last one wins.
			for (lMatch = lRegex.Match(message); lMatch.Success; lMatch = lMatch.NextMatch()) {
				lErrorCode = lMatch.Groups[1].Value;
			}
			if (!int.TryParse(lErrorCode, out m_ErrorCode))
				m_ErrorCode = -1;
			this.Data[U2_All_Resource.ERROR_CODE] = m_ErrorCode;
		}

		/// <summary>
		/// The inner exception plays no part in parsing; the code comes only from this message.
		/// </summary>
		public UciException(string message,System.Exception inner) : base(message,inner) {
			ExtractErrorCode(message);
		}
	}

	class UciLocale {
		public UciLocale() { }

	}
}
