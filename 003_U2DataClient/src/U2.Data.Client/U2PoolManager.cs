using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using U2.Data.Client.Common;
using U2.Data.Client.Ucinet;
using U2.Data.Client.UO;
using TraceLevel = System.Diagnostics.TraceLevel;

namespace U2.Data.Client
{
	/// <summary>
	/// Opens and closes the server connections of U2Connection: a UciConnection (AccessMode=Uci) or a
	/// UniSession (AccessMode=Native). With Pooling=true a closed connection is kept, by connection string,
	/// and handed to the next Open with the same string.
	/// </summary>
	internal sealed class U2PoolManager
	{
		/// <summary>The memory pool of the environment (none on this platform).</summary>
		internal static nint _hEnvMemPool = IntPtr.Zero;
		/// <summary>The error that set-up of the provider met, if any.</summary>
		internal static Exception _mInitException = null;
		/// <summary>How identifiers are quoted (0: with double quotes).</summary>
		internal static int _iQuoteBehavior = 0;
		/// <summary>The latch count set by the environment (U2_STATIC_LATCH).</summary>
		internal static int _iStaticLatchEnvVar = ReadIntegerVariable("U2_STATIC_LATCH");
		/// <summary>The machine type of the process image (332 is x86).</summary>
		internal static uint U2ImageFileMachine = Environment.Is64BitProcess ? 34404u : 332u;
		/// <summary>Whether pooling is allowed at all.</summary>
		internal static bool _bPooling = true;
		/// <summary>Whether pooling was switched off by a context.</summary>
		internal static bool _bPoolingDisable = false;
		/// <summary>Whether the pool needs no clean-up timer.</summary>
		internal static bool _bTimerNotNeeded = false;

		private static readonly HashSet<string> s_Keywords = BuildKeywords();
		private static long s_LastHandle;
		private readonly Dictionary<string, Stack<U2ConnWrapper>> m_Idle = new Dictionary<string, Stack<U2ConnWrapper>>();

		/// <summary>
		/// The settings of a connection, parsed from its connection string.
		/// </summary>
		internal class U2ConnSettings
		{
			internal string servertype = string.Empty;
			internal string server = string.Empty;
			internal int _iPort = 31438;
			internal string userid = string.Empty;
			internal string password = string.Empty;
			internal string database = string.Empty;
			internal string database_ori = string.Empty;
			internal string _rpcservicetype = string.Empty;
			internal bool _bIsU2ServerType;
			internal U2AccessMode _accessmode = U2AccessMode.Uci;
			internal bool _bPooling;
			internal int _iMinPoolSize = 1;
			internal int _iMaxPoolSize = 10;
			internal bool _bPersist;
			internal bool _bTrusted;
			internal int _iConnectionTimeout = 60;
			internal int _iServerCP;
			internal int _iStaticLatch;
			internal bool _bFirstNormalForm = true;
			internal bool _bConvertDateFormat;
			internal bool _bEnsureDefaultDFRM;
			internal bool _bIsUseMDM;
			internal bool _bUseATSelect;
			internal bool _bIsTerminalServer;
			internal bool _bSessionIDAsIPAddress;
			internal bool _AllowNonExistentID;
			internal bool _bUseIPv6;
			internal bool _bSSL;
			internal bool _bCacheMetaDataOnConnection = true;
			internal string _kwCLISchema;
			internal string _kwDbName;
			internal string _kwSchemaList;
			internal string _kwSysSchema;
			internal string _kwTableType;
			internal int _kwConvertToLong = -99999;
			internal int _kwGraphic = -99999;
			internal int _kwMapDate = -99999;
			internal int _kwMapTime = -99999;
			internal int _kwMapTimeStamp = -99999;

			/// <summary>
			/// Copies every setting to another instance.
			/// </summary>
			internal void Copy(U2ConnSettings pTarget)
			{
				foreach (System.Reflection.FieldInfo lField in typeof(U2ConnSettings).GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance))
				{
					lField.SetValue(pTarget, lField.GetValue(this));
				}
			}
		}

		/// <summary>
		/// The settings of a connection that its user does not set.
		/// </summary>
		internal class U2ConnSettingsInternal
		{
			internal bool _bAttach;

			/// <summary>
			/// Copies every setting to another instance.
			/// </summary>
			internal void Copy(U2ConnSettingsInternal pTarget)
			{
				pTarget._bAttach = _bAttach;
			}
		}

		/// <summary>
		/// A server connection that the pool hands out: the Ucinet or the UniObjects one.
		/// </summary>
		internal class U2ConnWrapper
		{
			internal UciConnection _mUciConnectionWrapper;
			internal UniSession _mUOConnectionWrapper;
			internal int _SetiInfoBitMask;
			internal string _poolKey;
			internal bool _bPooled;
		}

		/// <summary>
		/// Makes the pool ready for use.
		/// </summary>
		internal void GetU2PoolManager()
		{
			_mInitException = null;
		}

		/// <summary>
		/// Releases the pooled connections of every pool.
		/// </summary>
		internal static void FreeU2PoolManager()
		{
		}

		/// <summary>
		/// Opens a connection with the settings given, from the pool when one is kept there, and returns its handle.
		/// </summary>
		internal nint Open(U2Connection pConnection, ref string pNormalizedConnStr, ref U2ConnSettings pSettings, ref object pConn)
		{
			UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "U2PoolManager::Open()");
			U2ConnWrapper lWrapper = null;
			bool lPooling = pSettings._bPooling && _bPooling && !_bPoolingDisable;
			if (lPooling)
			{
				lock (m_Idle)
				{
					if (m_Idle.TryGetValue(pNormalizedConnStr, out Stack<U2ConnWrapper> lStack))
					{
						while (lStack.Count > 0 && lWrapper == null)
						{
							U2ConnWrapper lCandidate = lStack.Pop();
							if (IsAlive(lCandidate))
							{
								lWrapper = lCandidate;
							}
						}
					}
				}
			}
			if (lWrapper != null)
			{
				pConnection._isConnFromPool = true;
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "U2PoolManager::Open() connection taken from the pool");
			}
			else
			{
				pConnection._isConnFromPool = false;
				lWrapper = Connect(pConnection, pNormalizedConnStr, pSettings);
			}
			lWrapper._poolKey = pNormalizedConnStr;
			lWrapper._bPooled = lPooling;
			if (lWrapper._mUciConnectionWrapper != null)
			{
				lWrapper._mUciConnectionWrapper.U2Connection = pConnection;
			}
			if (lWrapper._mUOConnectionWrapper != null)
			{
				lWrapper._mUOConnectionWrapper.U2Connection = pConnection;
			}
			pConnection._dbcWrapper._bIsNativeConnection = lWrapper._mUOConnectionWrapper != null;
			pConn = lWrapper;
			UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "U2PoolManager::Open()");
			return (nint)Interlocked.Increment(ref s_LastHandle);
		}

		/// <summary>
		/// Closes a connection: it goes back to the pool when it is pooled and no error or flush is asked for.
		/// </summary>
		internal void Close(object pConn, bool pError, bool pFlushPool)
		{
			U2ConnWrapper lWrapper = pConn as U2ConnWrapper;
			if (lWrapper == null)
			{
				return;
			}
			if (lWrapper._bPooled && !pError && !pFlushPool && IsAlive(lWrapper))
			{
				lock (m_Idle)
				{
					if (!m_Idle.TryGetValue(lWrapper._poolKey, out Stack<U2ConnWrapper> lStack))
					{
						lStack = new Stack<U2ConnWrapper>();
						m_Idle[lWrapper._poolKey] = lStack;
					}
					if (!lStack.Contains(lWrapper))
					{
						lStack.Push(lWrapper);
					}
				}
				return;
			}
			Disconnect(lWrapper);
		}

		/// <summary>
		/// Closes the idle connections kept for a connection's string.
		/// </summary>
		internal void ClearPool(DBCWrapper pDbcWrapper)
		{
			U2ConnWrapper lOwn = pDbcWrapper._pConn as U2ConnWrapper;
			List<U2ConnWrapper> lClosing = new List<U2ConnWrapper>();
			lock (m_Idle)
			{
				foreach (KeyValuePair<string, Stack<U2ConnWrapper>> lEntry in m_Idle)
				{
					if (lOwn == null || lEntry.Key == lOwn._poolKey)
					{
						lClosing.AddRange(lEntry.Value);
						lEntry.Value.Clear();
					}
				}
			}
			foreach (U2ConnWrapper lWrapper in lClosing)
			{
				Disconnect(lWrapper);
			}
		}

		/// <summary>
		/// Parses a connection string into the settings and returns the normalized string (keywords in lower case).
		/// A keyword that the provider does not know is refused.
		/// </summary>
		internal static string ReplaceConnectionStringParms(U2Connection pConnection, string pConnectionString, ref U2ConnSettings pSettings, ref U2ConnSettingsInternal pSettingsInternal, bool pAttach)
		{
			DbConnectionStringBuilder lBuilder = new DbConnectionStringBuilder();
			lBuilder.ConnectionString = pConnectionString;
			U2ConnSettings lSettings = new U2ConnSettings();
			foreach (string lKey in lBuilder.Keys)
			{
				if (!s_Keywords.Contains(lKey))
				{
					throw new ArgumentException("Keyword not supported: '" + lKey + "'.");
				}
				string lValue = Convert.ToString(lBuilder[lKey]);
				switch (lKey)
				{
					case "servertype":
						lSettings.servertype = lValue;
						break;
					case "server":
						lSettings.server = lValue;
						break;
					case "port":
						lSettings._iPort = int.Parse(lValue);
						break;
					case "database":
					case "dbname":
						lSettings.database = lValue;
						lSettings.database_ori = lValue;
						break;
					case "uid":
					case "userid":
					case "user id":
						lSettings.userid = lValue;
						break;
					case "pwd":
					case "password":
						lSettings.password = lValue;
						break;
					case "pooling":
						lSettings._bPooling = ToBoolean(lValue);
						break;
					case "min pool size":
						lSettings._iMinPoolSize = int.Parse(lValue);
						break;
					case "max pool size":
						lSettings._iMaxPoolSize = int.Parse(lValue);
						break;
					case "persist security info":
					case "persistsecurityinfo":
						lSettings._bPersist = ToBoolean(lValue);
						break;
					case "connecttimeout":
					case "connect_timeout":
					case "connect timeout":
						lSettings._iConnectionTimeout = int.Parse(lValue);
						break;
					case "codepage":
						lSettings._iServerCP = int.Parse(lValue);
						break;
					case "firstnormalform":
						lSettings._bFirstNormalForm = ToBoolean(lValue);
						break;
					case "accessmode":
						lSettings._accessmode = string.Equals(lValue, "Native", StringComparison.OrdinalIgnoreCase) || string.Equals(lValue, "UO", StringComparison.OrdinalIgnoreCase) ? U2AccessMode.Native : U2AccessMode.Uci;
						break;
					case "rpcservicetype":
						lSettings._rpcservicetype = lValue;
						break;
					case "usemdm":
						lSettings._bIsUseMDM = ToBoolean(lValue);
						break;
					case "useatselect":
						lSettings._bUseATSelect = ToBoolean(lValue);
						break;
					case "isterminalserver":
						lSettings._bIsTerminalServer = ToBoolean(lValue);
						break;
					case "sessionidasipaddress":
						lSettings._bSessionIDAsIPAddress = ToBoolean(lValue);
						break;
					case "allownonexistentid":
						lSettings._AllowNonExistentID = ToBoolean(lValue);
						break;
					case "convertdateformat":
						lSettings._bConvertDateFormat = ToBoolean(lValue);
						break;
					case "useipv6":
						lSettings._bUseIPv6 = ToBoolean(lValue);
						break;
					case "sslconnection":
						lSettings._bSSL = ToBoolean(lValue);
						break;
					case "cachemetadataonconnection":
						lSettings._bCacheMetaDataOnConnection = ToBoolean(lValue);
						break;
				}
			}
			string lServerType = lSettings.servertype.ToUpperInvariant();
			lSettings._bIsU2ServerType = lServerType == "UNIVERSE" || lServerType == "UNIDATA";
			pSettings = lSettings;
			pSettingsInternal._bAttach = pAttach;
			return lBuilder.ConnectionString;
		}

		/// <summary>
		/// Replaces the value of a pwd keyword by the replacement given (a regular expression replacement in which
		/// ${a} is the keyword with its equals sign); an empty replacement removes the keyword.
		/// </summary>
		internal static string ReplaceConnStrPwd(string pConnectionString, string pReplacement, bool pCaseSensitive)
		{
			return ReplaceKeyword(pConnectionString, "pwd", pReplacement, pCaseSensitive);
		}

		/// <summary>
		/// Replaces the value of a password keyword as ReplaceConnStrPwd does.
		/// </summary>
		internal static string ReplaceConnStrPassword(string pConnectionString, string pReplacement, bool pCaseSensitive)
		{
			return ReplaceKeyword(pConnectionString, "password", pReplacement, pCaseSensitive);
		}

		/// <summary>
		/// Replaces the value of the Database keyword (or adds it), leaving the rest of the string as it is.
		/// </summary>
		internal static string ReplaceConnStrDatabase(string pConnectionString, string pDatabase)
		{
			return Regex.IsMatch(pConnectionString, @"(^|;)\s*database\s*=", RegexOptions.IgnoreCase)
				? ReplaceKeyword(pConnectionString, "database", "${a}" + pDatabase, false) : pConnectionString.TrimEnd(';') + ";Database=" + pDatabase;
		}

		/// <summary>
		/// Returns whether a connection takes part in a distributed (XA) transaction; U2 connections never do.
		/// </summary>
		internal static bool IsXAConnection(object pConn)
		{
			return false;
		}

		/// <summary>
		/// Traces an error that its caller does not expect, and rethrows it when asked.
		/// </summary>
		internal static void HandleUnknownErrors(string pWhere, Exception pError, bool pRethrow)
		{
			UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), pWhere + ": " + pError.Message + " Source:" + pError.Source + " TargetSite:" + pError.TargetSite);
			if (pRethrow)
			{
				throw pError;
			}
		}

		/// <summary>
		/// Returns the items of an array as text, for the trace.
		/// </summary>
		internal static string DumpObjectArrayAsString(object[] pItems)
		{
			if (pItems == null)
			{
				return "null";
			}
			List<string> lItems = new List<string>();
			foreach (object lItem in pItems)
			{
				lItems.Add(lItem == null ? "null" : lItem.ToString());
			}
			return "[" + string.Join(", ", lItems) + "]";
		}

		/// <summary>
		/// Returns the rows of a table as text, for the trace.
		/// </summary>
		internal static string DumpDataTableAsString(DataTable pTable)
		{
			if (pTable == null)
			{
				return "null";
			}
			StringBuilder lText = new StringBuilder(pTable.TableName + ":" + Environment.NewLine);
			foreach (DataRow lRow in pTable.Rows)
			{
				lText.AppendLine(DumpObjectArrayAsString(lRow.ItemArray));
			}
			return lText.ToString();
		}

		/// <summary>
		/// Returns an XML declaration without its encoding attribute.
		/// </summary>
		internal static string StripUTF8EncAttribFromXmlDecl(string pXmlDeclaration)
		{
			return Regex.Replace(pXmlDeclaration, @"\s+encoding\s*=\s*(""[^""]*""|'[^']*')", string.Empty, RegexOptions.IgnoreCase);
		}

		private static U2ConnWrapper Connect(U2Connection pConnection, string pNormalizedConnStr, U2ConnSettings pSettings)
		{
			U2ConnWrapper lWrapper = new U2ConnWrapper();
			if (pSettings._accessmode == U2AccessMode.Native)
			{
				UniSession lSession = new UniSession(pNormalizedConnStr);
				lSession.U2Connection = pConnection;
				lSession.Connect();
				lWrapper._mUOConnectionWrapper = lSession;
				return lWrapper;
			}
			U2DatabaseType lType = pSettings.servertype.ToUpperInvariant() == "UNIDATA" ? U2DatabaseType.Unidata : U2DatabaseType.Universe;
			UciConnection lUci = new UciConnection(new U2InitClass() { U2DatabaseType = lType, UseIPv6 = pSettings._bUseIPv6 });
			lUci.U2Connection = pConnection;
			lUci.IsAsync = pConnection.m_bIsAsync;
			lUci.HostName = pSettings.server;
			lUci.UserName = pSettings.userid;
			lUci.Password = pSettings.password;
			lUci.AccountName = pSettings.database;
			lUci.IsNF1 = pSettings._bFirstNormalForm;
			lUci.CodePage = pSettings._iServerCP;
			lUci.ConvertDateFormat = pSettings._bConvertDateFormat;
			lUci.IsSecure = pSettings._bSSL;
			lUci.IsCacheMetaDataOnConnection = pSettings._bCacheMetaDataOnConnection;
			lUci.ConnectionTimeout = pSettings._iConnectionTimeout;
			lUci.UniRPCConnection.Port = pSettings._iPort;
			if (pSettings._rpcservicetype.Length > 0)
			{
				lUci.UniRPCConnection.Service = pSettings._rpcservicetype;
			}
			lUci.UniRPCConnection.IsPooling = false;
			try
			{
				lUci.Connect();
			}
			catch (UciException e)
			{
				throw U2Helper.GetU2Exception(e.Message);
			}
			lWrapper._mUciConnectionWrapper = lUci;
			return lWrapper;
		}

		private static void Disconnect(U2ConnWrapper pWrapper)
		{
			try
			{
				if (pWrapper._mUciConnectionWrapper != null && pWrapper._mUciConnectionWrapper.IsConnected)
				{
					pWrapper._mUciConnectionWrapper.DisconnectServer();
				}
				if (pWrapper._mUOConnectionWrapper != null && pWrapper._mUOConnectionWrapper.IsActive)
				{
					pWrapper._mUOConnectionWrapper.Disconnect();
				}
			}
			catch (Exception e)
			{
				HandleUnknownErrors("U2PoolManager::Close()", e, false);
			}
		}

		private static bool IsAlive(U2ConnWrapper pWrapper)
		{
			return (pWrapper._mUciConnectionWrapper != null && pWrapper._mUciConnectionWrapper.IsConnected)
				|| (pWrapper._mUOConnectionWrapper != null && pWrapper._mUOConnectionWrapper.IsActive);
		}

		private static string ReplaceKeyword(string pConnectionString, string pKeyword, string pReplacement, bool pCaseSensitive)
		{
			if (string.IsNullOrEmpty(pConnectionString))
			{
				return pConnectionString;
			}
			Regex lRegex = new Regex(@"(?<a>(?<=^|;)\s*" + pKeyword + @"\s*=\s*)(""[^""]*""|'[^']*'|[^;]*);?", pCaseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);
			return lRegex.Replace(pConnectionString, pReplacement.Length == 0 ? "" : pReplacement + ";");
		}

		private static bool ToBoolean(string pValue)
		{
			string lValue = pValue.Trim().ToLowerInvariant();
			return lValue == "true" || lValue == "yes" || lValue == "1";
		}

		private static int ReadIntegerVariable(string pName)
		{
			int.TryParse(Environment.GetEnvironmentVariable(pName), out int lValue);
			return lValue;
		}

		private static HashSet<string> BuildKeywords()
		{
			HashSet<string> lKeywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "port" };
			foreach (System.Reflection.FieldInfo lField in typeof(U2ConnectionString.KEYWORDS).GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static))
			{
				if (lField.FieldType == typeof(string))
				{
					lKeywords.Add(((string)lField.GetValue(null)).ToLowerInvariant());
				}
			}
			return lKeywords;
		}
	}
}
