/*
 * Implements the ADO.NET connection object for U2 and DB2-style servers. It parses and stores the
 * connection string, opens and closes a pooled physical connection held in a DBCWrapper, and
 * exposes server identity, transactions, statement chaining and error mapping. Open asks the
 * shared static pool manager for a handle and fills the UCI or UO wrapper fields. DisposeClose
 * undoes this in a fixed order (chain, transaction, commands, isolation level, client info, pool
 * release) and only then marks the state Closed. The private state field carries Open plus the
 * Executing and Fetching bits that commands set through SetStateExecuting, while the public State
 * reports only the Open bit. Transactions and commands are tracked through weak references, so
 * objects the caller drops are detected as dead and are rolled back or skipped.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Schema;
using System.IO;
using System.Transactions;
using System.Collections.Specialized;
using System.Collections.Generic;
using U2.Data.Client.Common;
using System.Xml.Serialization;
using U2.Data.Client.Ucinet;
using TraceLevel = System.Diagnostics.TraceLevel;

namespace U2.Data.Client
{
  	/// <include file='Doc_Mine/Mine.xml' path='Mine/Classes/Class[@name="U2Connection"]/Docs/*' />
	[DefaultEvent("InfoMessage")]
	public sealed partial class U2Connection : System.Data.Common.DbConnection, ICloneable, IDbConnection, IDisposable
	{
		// ADONET methods and properties are
		// defined in this file.
		// Construction, properties, etc. are
		// defined in the main file.
		// Contructors/Destructor
		// ----------------------
		static internal readonly U2Permission U2Permission = new U2Permission();
		/// <summary>
		/// Process-wide pool manager shared by every connection. Open hands it to a DBCWrapper the
		/// first time that wrapper has no pool. ResetConnPoolRef can set it to null, and the next
		/// constructor then creates a fresh one.
		/// </summary>
		static private U2PoolManager g_ConnPool = new U2PoolManager();

		/// <include file="Doc_Mine/Mine.xml" path="Mine/Classes/Class[@name='U2Connection']/Members[@name='', @param='connectionString']/Docs/*"/>

		
		/// <summary>
		/// Constructor for instantiating a connection object.
		/// </summary>
		/// <param name="connectionString">Connection string to the U2 database server.</param>
		/// <include file="Doc_Mine/Mine.xml" path='Mine/Classes/Class[@name="U2Connection"]/Members[@name="U2Connection.WriteDataReader(System.IO.TextWriter)"]/Docs/*' />
		public U2Connection(string connectionString)
		{
			// Each instance gets its own DBCWrapper, memory pool pointer and mutex before the
			// connection string is applied, because the ConnectionString setter calls
			// InitDBCWrapper on that wrapper. A null or empty string leaves the connection without
			// a string, so Open later throws NoConnectionString unless attach mode has been set.
			pdApiEntry(30);

			U2.Data.Client.Common.UniTrace.initlogger();
			IsFromEFcore = false;
			if( g_ConnPool == null )
	        {
				pdFncData(30, 10);  // NOT pooling connections
				g_ConnPool = new U2PoolManager();
	        }
			// The memory pool pointer is taken from the wrapper just created, so both belong to
			// this connection and are never shared with another instance.
			_dbcWrapper = new DBCWrapper();
			_pMemPool = _dbcWrapper._pool;
			_mutex = new System.Threading.Mutex();
			// A zero bitmask means DisposeClose has no client info fields to reset until something
			// sets a bit.
			_SetiInfoStruct.bitMask = 0;
			if (!string.IsNullOrEmpty(connectionString))
            {
				this.ConnectionString = connectionString;
			}
            else if (_bAttach)
            {
				this.ConnectionString = connectionString;
			}
			pdApiExitRC(30, 0);
		}
        /// <summary>                                                             
        /// Contructor needed for cloning a connection.                            
        /// </summary>                                                            
        /// <returns>Nothing.</returns>                                           
        /// <include file="Doc_Mine/Mine.xml" path="Mine/Classes/Class[@name='Connection']/Members[@name='Connection_str']/Docs/*"/>
        public U2Connection()
		{
			// Parameterless form used by Clone. It prepares the same wrapper, memory pool and
			// mutex as the other constructor but leaves connectionString null, so a string must be
			// copied in or assigned before Open.
			pdApiEntry(29);
			U2.Data.Client.Common.UniTrace.initlogger();
			IsFromEFcore = false;
			if( g_ConnPool == null )
			{
				pdFncData(29, 10);  // NOT pooling connections
				g_ConnPool = new U2PoolManager();
			}
			_dbcWrapper = new DBCWrapper();
			_pMemPool = _dbcWrapper._pool;
			_mutex = new System.Threading.Mutex();
			_SetiInfoStruct.bitMask = 0;
			pdApiExit(29);
		}
		/// <summary>                                                             
		/// Finalizer.                                                            
		/// </summary>                                                            
		~U2Connection()
		{
			pdApiEntry(128);
			pdApiExit(128);
		}
		internal byte[] ARMCorrelator
		{
			set
			{
			}
		}

		#region DbConnection

		protected override System.Data.Common.DbProviderFactory DbProviderFactory
		{
			get
			{
				// Returns the provider factory singleton, so code that only holds a DbConnection
				// can obtain the matching factory.
				return U2.Data.Client.U2Factory.Instance;
			}
		}

		/// <summary>
		///  DbConnection.ConnectionString
		/// </summary>
		[U2Category("DataCategory_Data")]
		[DefaultValue("")]
		[SettingsBindable(true)]
		[RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[U2Description("U2Connection_ConnectionString")]
		public override string ConnectionString
		{
			// When hidePassword is set, the returned string has the password keywords removed, not
			// masked. Open sets the flag unless the settings ask to persist the password. The
			// trace call strips the passwords again whichever value is returned.
			get
			{
				string s = string.Empty;
				pdApiEntry(31);
				s = hidePassword ? RemoveConnectionStringPassword(connectionString, false) : connectionString;
				pdApiExit1(31, 0, PD_TYPE_NMP_CONNECTIONSTRING, 0, RemoveConnectionStringPassword(s, false));
				return s;
			}
			set
			{
				// A null assignment is treated as an empty string. That string then skips parsing
				// in ConnectionStringContainsKeyword unless attach mode is on.
				if (value == null)
					value = string.Empty;
				pdApiEntry1(32, PD_TYPE_STRING, 0, RemoveConnectionStringPassword(value, false));
				// The string may change only while closed. ChangeDatabase relies on DisposeClose
				// having set the state to Closed before it assigns the new string.
				if (State != ConnectionState.Closed)
					throw ADP.OpenConnectionPropertySet("ConnectionString", State);

				// A string made only of semicolons and spaces skips parsing entirely. The parsed
				// settings keep their previous values, but connectionString is still replaced
				// below.
				if (ConnectionStringContainsKeyword(value))
				{
					try
					{
						// ReplaceConnectionStringParms fills _connSettings and _settingsInternal
						// from the string and returns the normalized form that Open later passes
						// to the pool. Any failure is traced and rethrown as a U2 exception that
						// carries the message, source and target site.
						normalizedConnStr = U2PoolManager.ReplaceConnectionStringParms(this, value, ref _connSettings, ref _settingsInternal, _bAttach);
					}
					catch (Exception e)
					{
						U2.Data.Client.Common.UniTrace.WriteLineIf(U2.Data.Client.Common.UniTrace.GetTraceCond(TraceLevel.Verbose), e.Message + e.Source + e.TargetSite);
						throw U2.Data.Client.Common.U2Helper.GetU2Exception(e.Message + Environment.NewLine + "Source:" + e.Source + Environment.NewLine + "TargetSite:" + e.TargetSite);
					}
					WriteConnectionStringLogFile();
					// The 1024-character limit is checked on the normalized string here and on the
					// raw string in Open, so either form that exceeds it is rejected.
					if (1024 < normalizedConnStr.Length)
					{
						throw ODC.ConnectionStringTooLong();
					}
					// The wrapper is initialized when no pool initialization exception is
					// recorded, and for U2 server types even when one is.
					if (null == U2PoolManager._mInitException || (_connSettings._bIsU2ServerType))
					{
						_dbcWrapper.InitDBCWrapper(_connSettings._bIsU2ServerType);
					}
					_UserId = _connSettings.userid;
				}
				connectionString = value;
				// A new string undoes only a one-off hide. Once HidePassword has set
				// hidePasswordAlways, the getter keeps hiding after every later assignment.
				if (!hidePasswordAlways)
				{
					hidePassword = false;
				}

				// Clearing out testedSQLTypes and supportedSQLTypes
				supportedSQLTypes = 0;
				// Both SQL type fields are reset to zero on every assignment, whether or not the
				// string was parsed.
				testedSQLTypes = 0;

				pdApiExit(32);
			}
		}
		/// <summary>
		/// Dumps the normalized string, with passwords masked, to the verbose trace. It then writes
		/// every private instance field declared on the two settings types, read by reflection.
		/// Fields whose names contain pwd or password in any case print eight asterisks instead of
		/// their value, so a new secret field is masked only if its name follows that pattern.
		/// </summary>
		private void WriteConnectionStringLogFile()
		{
			Type type1 = typeof(U2PoolManager.U2ConnSettings);
			FieldInfo[] fields1 = type1.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			// The mask form (true) is used here, so the log shows that a password keyword was
			// present without showing its value.
			UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "U2Connection:normalizedConnStr=>" + RemoveConnectionStringPassword(normalizedConnStr, true));
			foreach (FieldInfo item in fields1)
			{
				string name = item.Name;
				var value = item.GetValue(_connSettings);
				bool isSecret = name.IndexOf("pwd", StringComparison.OrdinalIgnoreCase) >= 0 || name.IndexOf("password", StringComparison.OrdinalIgnoreCase) >= 0;
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "U2Connection:ConnectionString:_connSettings=>Property:" + name + "::Value:" + (isSecret ? "********" : value));
			}
			Type type2 = typeof(U2PoolManager.U2ConnSettingsInternal);
			FieldInfo[] fields2 = type2.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			foreach (FieldInfo item in fields2)
			{
				string name = item.Name;
				var value = item.GetValue(_settingsInternal);
				bool isSecret = name.IndexOf("pwd", StringComparison.OrdinalIgnoreCase) >= 0 || name.IndexOf("password", StringComparison.OrdinalIgnoreCase) >= 0;
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "U2Connection:ConnectionString:_settingsInternal=>Property:" + name + "::Value:" + (isSecret ? "********" : value));
			}
		}
		public bool IsConnectionFromPool { get { return _isConnFromPool; } }
		/// <summary>
		/// Returns true as soon as any character is neither a semicolon nor a space. Example: "; ;"
		/// gives false, and ";UID=x" gives true at index 1. A null or empty string counts as having
		/// keywords only in attach mode.
		/// </summary>
		private bool ConnectionStringContainsKeyword(string constr)
		{
			if (string.IsNullOrEmpty(constr))
			{
				if (_bAttach)
				{
					return true;
				}
				return false;
			}
			char[] carray = constr.ToCharArray();
			for (int i = 0; i < carray.Length; i++)
			{
				if (carray[i] != ';' && carray[i] != ' ')
				{
					return true;
				}
			}
			return false;
		}
        /// <summary>                                                             
        /// Copies the connection strings from one instance to another.            
        /// </summary>                                                            
        /// <returns>Nothing.</returns>                                           
        /// <include file="Doc_Mine/Mine.xml" path="Mine/Classes/Class[@name='Connection']/Members[@name='Connection_str']/Docs/*"/>
        public void SetConnectionString(U2Connection conn1)
		{
			// Copies only the raw and normalized strings. The parsing and wrapper initialization
			// that the ConnectionString setter performs are not repeated, so this connection keeps
			// its own _connSettings.
			pdFncEntry(232);
			connectionString = conn1.connectionString;
			normalizedConnStr = conn1.normalizedConnStr;
			U2Trace.FncDataPW(232, 10, connectionString);
			pdFncExit(232);
		}
		internal bool ServerSupports(U2ServerFeatures eFeature)
		{
			// The version tests use ServerMajorVersion and ServerMinorVersion, which parse
			// ServerVersion and so throw when the connection is closed. Features missing from the
			// switch fall through to false.
			switch (eFeature)
			{
				case U2ServerFeatures.SUPPORTS_NAMED_PARAMETER:
				case U2ServerFeatures.VARIABLE_LEN_TIMESTAMP:
					// Named parameters and variable-length timestamps are supported on DB2_UW from
					// 9.7 or any 10+ version, and on DB2_390 from version 10. Example: DB2_UW 9.5
					// fails, because the major is 9 and the minor is below 7. Every other server
					// type returns false.
					if (m_eServerType == U2ServerTypes.DB2_UW
						&& (ServerMajorVersion == 9 && ServerMinorVersion >= 7 || ServerMajorVersion >= 10)
						|| m_eServerType == U2ServerTypes.DB2_390 && ServerMajorVersion >= 10)
						return true;
					else
						return false;
				case U2ServerFeatures.RESULTSET_AS_RETURNVALUE:
					{
						// Only IDS servers can return a result set as the return value. No version
						// test is made, so closed connections answer this feature too.
						if (m_eServerType != U2ServerTypes.DB2_IDS)
							return false;
						return true;
					}
				// BIGINT check, worked through. IDS 11.50 passes, because the major is 11 and the
				// minor is not below 50. IDS 11.10 fails. IDS 12.x passes, because the major
				// exceeds 11. A non-IDS server returns false before any version is parsed.
				case U2ServerFeatures.BIGSERIAL_AND_BIGINT:
					{
						//bigint not supported before IDS 11.50
						if (m_eServerType != U2ServerTypes.DB2_IDS
						    || ServerMajorVersion <= 11 && (ServerMajorVersion != 11 || ServerMinorVersion < 50))
							return false;
						return true;
					}
			}
			return false;
		}

		/// <summary>
		/// U2Connection.HidePassword
		/// 
		/// This method will remove the password
		/// from the connectionstring as the value
		/// is already stored in the connSettings.
		/// It is used to mask the workstation 
		/// password from a client. 
		/// 
		/// 
		/// </summary>
		public void HidePassword()
		{
			// Both flags follow the persist setting. When the password is not persisted, the
			// getter hides it from now on and later ConnectionString assignments cannot turn
			// hiding off. When it is persisted, both flags are cleared.
			pdFncEntry(455);
			hidePassword = !_connSettings._bPersist;
			hidePasswordAlways = !_connSettings._bPersist;
			pdFncData1(455, 10, PD_TYPE_BOOL, 0, hidePassword);
			pdFncExit(455);
		}

		/// <summary>
		/// Check whether otherConn and current connections are same connections using dbc handler.
		/// </summary>
		/// <param name="otherConn"></param>
		/// <returns></returns>
		internal bool IsSameConnection(U2Connection otherConn)
		{
			// Compares the raw handles held by the two wrappers, so two U2Connection objects
			// holding the same pooled handle count as the same connection.
			return (otherConn._dbcWrapper._dbc == _dbcWrapper._dbc);
		}
		private U2MetaDataFactory MetaDataFactory
		{
			get
			{
				// Created on first use and kept for the life of the connection. GetSchema reaches
				// the metadata factory only through this property.
				pdApiEntry(1070);
				if (_metaData == null)
				{
					pdTraceCodePath(1);
					_metaData = new U2MetaDataFactory(this);
				}
				pdApiExit(1070);
				return _metaData;
			}
		}

		/// <summary>
		/// Attach mode lets an empty connection string pass both ConnectionStringContainsKeyword
		/// and the empty-string check in Open. It is also forwarded to ReplaceConnectionStringParms
		/// when a string is parsed.
		/// </summary>
		internal bool Attach
		{
			set
			{
				_bAttach = value;
			}
			get
			{
				return _bAttach;
			}
		}

		#endregion

		#region Properties

		/// <include file='Doc_Mine/Mine.xml' path="Mine/Classes/Class[@name='U2Connection']/Members[@name='U2Connection.DebugOn']/Docs/*" />
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool DebugOn
		{
			get 
			{
				U2Trace.ApiEntry(197);
				U2Trace.ApiRetcode(197, _bDebug);
				return _bDebug;
			}
			set 
			{
				U2Trace.ApiRetcode(198);
				U2Trace.ApiData(198, 10, value);
				_bDebug = value;
				U2Trace.ApiRetcode(198);
			}
		}

		/// <summary>
		///  DbConnection.ConnectionTimeout
		/// </summary>
		[DefaultValue(60)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[U2Description("U2Connection_ConnectionTimeout")]
		public override int ConnectionTimeout
		{
			get
			{
				U2Trace.ApiEntry(33);
				U2Trace.ApiRetcode( 33 );

				// Comes from the parsed settings and has no setter, so it changes only when a new
				// connection string is assigned.
				return _connSettings._iConnectionTimeout;
			}
		}

		/// <summary>
		///  DbConnection.Database
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[U2Description("U2Connection_Database")]
		public override string Database
		{
			get
			{
				string Database = string.Empty;
				// Returns an empty string while the connection is closed. For U2 server types the
				// account name comes from the UCI wrapper when one is present, and otherwise from
				// the UO wrapper.
				if (IsOpen)
				{

					if (!_connSettings._bIsU2ServerType)
					{
						this.GetInfo(U232.SQL_INFO.DATABASE_NAME);
					}

					else if (_dbcWrapper._mUciConnectionWrapper != null)
					{
						Database = _dbcWrapper._mUciConnectionWrapper.AccountName;
					}

					else if (_dbcWrapper._mUOConnectionWrapper != null)
					{
						Database = _dbcWrapper._mUOConnectionWrapper.Account;
					}
				}

				return Database;
			}
		}

		/// <include file='Doc_Mine/Mine.xml' path="Mine/Classes/Class[@name='U2Connection']/Members[@name='U2Connection.IsOpen']/Docs/*" />
		public bool IsOpen
		{
			get
			{
				// Masks the Open bit out of State, so a connection that is executing a command
				// still counts as open here.
				return (ConnectionState.Open == (State & ConnectionState.Open));
			}
		}

		/// <include file='Doc_Mine/Mine.xml' path="Mine/Classes/Class[@name='U2Connection']/Members[@name='U2Connection.CacheData']/Docs/*" />
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal bool CacheData
		{
			get
			{
				pdApiEntry(1241);
				pdApiExit(1241);
				return _bCacheData;
			}
			set
			{
				pdApiEntry1(1242, PD_TYPE_BOOL, 0, value);
				_bCacheData = value;
				// Setting CacheData, ExpressionColumnNameAsEmptyString, ParameterStreaming or
				// ResultSetAsReturnValue clears canChangeConnUnderCovers, whichever value is
				// assigned.
				canChangeConnUnderCovers = false;
				pdApiExit(1242);
			}
		}

		/// <include file='Doc_Mine/Mine.xml' path="Mine/Classes/Class[@name='U2Connection']/Members[@name='U2Connection.ExpressionColumnNameAsEmptyString']/Docs/*" />
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ExpressionColumnNameAsEmptyString
		{
			get
			{
				pdApiEntry(1417);
				pdApiExit(1417);
				return _bExprNameAsEmptyStr;
			}
			set
			{
				pdApiEntry1(1418, PD_TYPE_BOOL, 0, value);
				_bExprNameAsEmptyStr = value;
				this.canChangeConnUnderCovers = false;
				pdApiExit(1418);
			}
		}

		/// <include file='Doc_Mine/Mine.xml' path="Mine/Classes/Class[@name='U2Connection']/Members[@name='U2Connection.ParameterStreaming']/Docs/*" />
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ParameterStreaming
		{
			get
			{
				pdApiEntry(1419);
				pdApiExit(1419);
				return _bParamStreaming;
			}
			set
			{
				pdApiEntry1(1420, PD_TYPE_BOOL, 0, value);
				_bParamStreaming = value;
				this.canChangeConnUnderCovers = false;
				pdApiExit(1420);
			}
		}

		/// <summary>
		/// Rounding mode for the DECFLOAT
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public U2.Data.ClientTypes.U2RoundingMode DecimalFloatRoundingMode
		{
            get { return U2.Data.ClientTypes.U2RoundingMode.HalfEven; }
            set { }            
        }

		/// <include file='Doc_Mine/Mine.xml' path="Mine/Classes/Class[@name='U2Connection']/Members[@name='U2Connection.ServerVersion']/Docs/*" />
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[U2Description("U2Connection_ServerVersion")]
		public override string ServerVersion
		{
			get
			{
				pdApiEntry(92);
				// Requires an open connection. The value is cached in m_szServerVersion after the
				// first successful read, and DisposeClose empties the cache, so a reopened
				// connection reads it again. For U2 servers the UCI wrapper's version string is
				// preferred over the UO release version, which is converted to a string.
				if (!IsOpen)
				{
					throw ADP.ClosedConnectionError();
				}

				if (m_szServerVersion.Length == 0)
				{
					if (!_connSettings._bIsU2ServerType)
					{
						this.GetInfo(U232.SQL_INFO.DBMS_VER);
					}
                    else if (_dbcWrapper._mUciConnectionWrapper != null)
                    {
                        m_szServerVersion = _dbcWrapper._mUciConnectionWrapper.ServerVersion;
                    }
                    else if (_dbcWrapper._mUOConnectionWrapper != null)
                    {
                        m_szServerVersion = Convert.ToString(_dbcWrapper._mUOConnectionWrapper.ServerReleaseVersion);
                    }
				}
				pdApiExit1(92, 0, PD_TYPE_STRING, 0, m_szServerVersion);
				return m_szServerVersion;
			}
		}

		/// <include file='Doc_Mine/Mine.xml' path="Mine/Classes/Class[@name='U2Connection']/Members[@name='U2Connection.ServerType']/Docs/*" />
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[U2Description("U2Connection_ServerType")]
		public string ServerType
		{
			get
			{
				pdApiEntry(99);
				// Throws on a closed connection. Non-U2 types return the cached m_szServerType,
				// which DisposeClose resets to null. U2 types ask the UCI wrapper first, then the
				// UO wrapper, and return an empty string when neither exists.
				if (!IsOpen)
				{
					throw ADP.ClosedConnectionError();
				}
				if (!_connSettings._bIsU2ServerType)
				{
					pdApiExit1(99, 0, PD_TYPE_STRING, 0, m_szServerType);
					return m_szServerType;
				}
				else
				{
					string servertype = string.Empty;
					if (_dbcWrapper._mUciConnectionWrapper != null)
					{
						servertype = _dbcWrapper._mUciConnectionWrapper.ServerType;
					}
					else if (_dbcWrapper._mUOConnectionWrapper != null)
					{
						servertype = _dbcWrapper._mUOConnectionWrapper.ServerType;
					}
					pdApiExit1(99, 0, PD_TYPE_STRING, 0, servertype);
					return servertype;
				}
			}
		}

		internal bool ConvertDateFormat
		{
			get { return _connSettings._bConvertDateFormat; }
		}

		internal bool IsU2Files
		{
			// Reads straight from the UCI wrapper with no null check, so callers need an open
			// connection that uses the UCI path. SchemaCollection below has the same requirement.
			get { return _dbcWrapper._mUciConnectionWrapper.IsU2File; }
		}

        internal StringCollection SchemaCollection
        {
			get { return _dbcWrapper._mUciConnectionWrapper.SchemaCollection; }
        }

        /// <include file='Doc_Mine/Mine.xml' path="Mine/Classes/Class[@name='U2Connection']/Members[@name='U2Connection.ServerMajorVersion']/Docs/*" />
        public int ServerMajorVersion
		{
			get
			{
				// ServerVersion is read at fixed positions: major at 0-1, minor at 3-4, build at
				// 6-7 and revision at 8-9. Example: "11.10.0000" gives major 11, minor 10, build 0
				// from "00" and revision 0 from "00". A shorter or non-numeric string makes
				// Substring or Int32.Parse throw.
				return Int32.Parse(ServerVersion.Substring(0, 2));
			}
		}

		/// <include file='Doc_Mine/Mine.xml' path="Mine/Classes/Class[@name='U2Connection']/Members[@name='U2Connection.ServerMinorVersion']/Docs/*" />
		public int ServerMinorVersion
		{
			get
			{
				return Int32.Parse(ServerVersion.Substring(3, 2));
			}
		}
		/// <include file='Doc_Mine/Mine.xml' path="Mine/Classes/Class[@name='U2Connection']/Members[@name='U2Connection.ServerBuildVersion']/Docs/*" />
		public int ServerBuildVersion
		{
			get
			{
				return Int32.Parse(ServerVersion.Substring(6, 2));
			}
		}
		/// <include file='Doc_Mine/Mine.xml' path="Mine/Classes/Class[@name='U2Connection']/Members[@name='U2Connection.ServerRevisionVersion']/Docs/*" />
		public int ServerRevisionVersion
		{
			get
			{
				return Int32.Parse(ServerVersion.Substring(8, 2));
			}
		}

		/// <summary>                                                             
		/// Gets a string that identifies the database.          
		/// </summary>                               
		public override string DataSource
		{
			get
			{
				// Returns the same value as Database, so it is empty while the connection is
				// closed.
				return this.Database;
			}
		}

		/// <summary>                                                             
		/// Gets a string with the user id.          
		/// </summary>                               
		public string UserId
		{
			get
			{
				return _UserId;
			}
		}

		/// <summary>
		/// Retrieves a reference to the UniSession object for the this U2Connection. The U2Connection instance must not be closed.
		/// </summary>
		public U2.Data.Client.UO.UniSession UniSession
		{
			get
			{
				// Returns the UO wrapper, which is null when the open connection uses the UCI path
				// instead.
				if (this.IsOpen == false)
				{
					throw ADP.ClosedConnectionError();
				}

				return _dbcWrapper._mUOConnectionWrapper;
			}
		}
		/// <summary>
		/// Retrieves the server marks for this U2Connection.
		/// </summary>
        public U2ServerMarks U2ServerMarks
        {
            get
            {
                // Builds a new marks object on each read, from the UO wrapper when one exists and
                // otherwise from the UCI wrapper. No open-state check is made.
                U2ServerMarks servermarks = null;
                if (_dbcWrapper._mUOConnectionWrapper == null)
                {
                    servermarks = new U2ServerMarks(_dbcWrapper._mUciConnectionWrapper);
                }
                else
                {
                    servermarks = new U2ServerMarks(_dbcWrapper._mUOConnectionWrapper);
                }
                return servermarks;
            }
        }
        internal U2ServerTypes eServerType
		{
			get
			{
				return m_eServerType;
			}
		}
		internal U2ServerTypes cachedEServerType
		{
			get
			{
				return cached_eServerType;
			}
		}

		private string CurrentSchemaSqlString
		{
			get
			{
				// Supplies the special register that the XML repository queries use as the default
				// schema. The test is a flag mask, so any server type that includes the DB2_390
				// bits gets CURRENT SQLID, and every other type gets CURRENT SCHEMA.
				if ((m_eServerType & U2ServerTypes.DB2_390) != U2ServerTypes.DB2_390)
					return "CURRENT SCHEMA";
				return "CURRENT SQLID";
			}
		}

		/// <summary>                                                             
		/// Retrieves a value indicating the state of the U2Connection object.             
		/// Only the bit that indicates whether the connection to the server is open is returned.
		/// </summary>   
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[U2Description("DbConnection_State")]
		public override ConnectionState State
		{
			// return the current state (fetching or executing is not an issue)
			get
			{
                // The UniRPCConnection property is read and its value discarded. Only the Open bit
                // of the internal state is then returned, so the Executing and Fetching bits that
                // commands set are never visible to callers.
                if (null != this._dbcWrapper && (null != _dbcWrapper._mUciConnectionWrapper))
				{
                    _ = this._dbcWrapper._mUciConnectionWrapper.UniRPCConnection;
                }
				return ConnectionState.Open & state;
			}
		}

		/// <summary>                                                             
		/// Sets the delegate that will be executed when the U2Connection throws an informational
		/// message                                                                 
		/// </summary>                                                            
		/// <returns>Nothing.</returns>                                           
		/// <include file="Doc_Mine/Mine.xml" path="Mine/Classes/Class[@name='Connection']/Members[@name='Connection_InfoMessage']/Docs/*"/>
		[U2Category("DataCategory_InfoMessage")]
		[U2Description("DbConnection_InfoMessage")]
		public event U2InfoMessageEventHandler InfoMessage
		{
			add
			{
				// Handlers are combined into a plain multicast delegate field without locking.
				// HandleErrorNoThrow checks that field to decide whether warning diagnostics are
				// fetched at all.
				infoMessageEventHandler = infoMessageEventHandler + value;
			}
			remove
			{
				infoMessageEventHandler = infoMessageEventHandler - value;
			}
		}

		internal bool IsAlive
		{
			get
			{
				// Reflects _connectionIsDead, which starts true and is cleared by Open.
				// DisposeClose uses it to cancel commands and to skip resetting the isolation
				// level on a dead link.
				return !_connectionIsDead;
			}
		}

		/// <summary>
		/// Use U2 database server Direct driver to detect transaction status.
		/// This will avoid an extra roundtrip.
		/// By default, this value is false. 
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool UseLocalTransaction
		{
			get
			{
				return _bUseLocalTransaction;
			}
			set
			{
				pdApiEntry1(1163, PD_TYPE_BOOL, 0, value);
				_bUseLocalTransaction = value;
				pdApiExit(1163);
			}
		}

		/// <summary>                                                             
		/// Sets the delegate that will be executed when the U2Connection object changes
		/// state.                                                                  
		/// </summary>                                                            
		/// <returns>Nothing.</returns>                                           
		/// <include file="Doc_Mine/Mine.xml" path="Mine/Classes/Class[@name='Connection']/Members[@name='Connection_StateChange']/Docs/*"/>
		[U2Category("DataCategory_StateChange")]
		[U2Description("DbConnection_StateChange")]
		public override event StateChangeEventHandler StateChange
		{
			add
			{
				// Stored in a private delegate field that OnStateChange invokes. Open raises the
				// event only when this field is non-null.
				stateChangeEventHandler = stateChangeEventHandler + value;
			}
			remove
			{
				stateChangeEventHandler = stateChangeEventHandler - value;
			}
		}
		/// <summary>
		/// Use this flag if the next command on this connection will be creating a result set through a procedure, function, or other method.
		/// This gives the optimization to drivers to set appropriate flags and work accordingly, this will bring better performance and avoid deadlock situation.
		/// Use general select command for accessing result accessing within the procedure/function.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ResultSetAsReturnValue
		{
			get
			{
				pdApiEntry(1412);
				pdApiExit(1412);
				return _bResultSetAsReturnValue;
			}
			set
			{
				pdApiEntry1(1413, PD_TYPE_BOOL, 0, value);
				// Turning the option on is checked against the server only while open, and only
				// IDS passes that check. A value set on a closed connection is stored without any
				// check.
				if (value == true && this.IsOpen && !this.ServerSupports(U2ServerFeatures.RESULTSET_AS_RETURNVALUE))
				{
					throw ADP.PropertyOrKeywordNotSupported("ResultSetAsReturnValue");
				}

				_bResultSetAsReturnValue = value;
				canChangeConnUnderCovers = false;
				pdApiExit(1413);
			}
		}

		#endregion

		#region Chaining

		public bool Chaining
		{
			get
			{
				// True from the end of a successful BeginChain until EndChain clears it at the
				// start of its work.
				return _bChainStarted;
			}
		}

		public Dictionary<string,string> BaseEntitiesDict
        {
			// Exposes the live dictionary, not a copy, so changes made by callers are seen by the
			// connection.
			get { return _baseEntitiesDict; }
        }

		/// <summary>
		/// Eventually, this should measure the server of messages and throttle chain length accordingly.
		/// For now, we'll fix the max server per chain so that a really long chain doesn't block so
		/// much memory on the server that the chain can't be finished.
		/// </summary>
		private readonly int _iChainRequestMax = 2147483646; // So chaining inserts really get the max buffer performance, allow several million row inserts


		/// <summary>
		/// Starts statement chaining by executing BEGIN COMPOUND NOT ATOMIC STATIC on a dedicated
		/// command. It returns silently for XA connections on z/OS, for U2 server types, for IDS
		/// version 11.10.0000 and when a chain is already running. It throws when UpdateBatch owns
		/// the connection or the connection is closed. Because the UpdateBatch check comes before
		/// the already-started check, a batch-owned connection always throws.
		/// </summary>
		public void BeginChain()
		{
			pdApiEntry(615);
			try
			{
				if ((m_eServerType & U2ServerTypes.DB2_390) == U2ServerTypes.DB2_390
					&& U2PoolManager.IsXAConnection(_dbcWrapper._pConn))
				{  // No chaining when enlisted in a Distributed Transaction.
					pdTraceCodePath(10);
					return;
				}

				if (_connSettings._bIsU2ServerType)
				{  // Chaining not supported by U2 database server
					pdTraceCodePath(11);
					return;
				}

				//for IDS as open source version, 11.10.0000, chaining is not supported so when that version is encountered, we just move on
				if (m_eServerType == U2ServerTypes.DB2_IDS && this.ServerVersion == "11.10.0000")
				{
					pdTraceCodePath(12);
					return;
				}

				if (_bLockedbyUpdateBatch)
				{  // UpdateBatch has locked this connection and is in charge of starting and stopping the chain.
					pdTraceCodePath(15);
					throw ADP.ConnectionBusyWithUpdateBatch("BeginChain");
				}

				if (_bChainStarted)
				{   // This connection is already chaining
					pdTraceCodePath(20);
					return;
				}

				if (!IsOpen)
				{
					throw ADP.OpenConnectionRequired("BeginChain", state);
				}
				// The chain command is created once and reused for every BEGIN and END COMPOUND on
				// this connection.
				if (null == _cmdChain)
				{
					_cmdChain = CreateCommand();
				}

				// A live transaction is attached so the chained statements run inside it. If the
				// transaction object has been collected, the weak Target is null and the command
				// runs with no transaction.
				if (null != weakTransaction)
				{ // Chaining to be transactioned
					pdTraceCodePath(25);
					this._cmdChain.Transaction = (U2Transaction)weakTransaction.Target;
				}

				_cmdChain.CommandText = "BEGIN COMPOUND NOT ATOMIC STATIC";
				_cmdChain.ExecuteNonQuery();

				pdApiData1(615, 30, PD_TYPE_BOOL, 0, _bChainStarted);
				// When the execution did not already set the flag, a trace exception is recorded,
				// and the flag is then set below anyway.
				if (!_bChainStarted)
				{
					ADP.TraceException(new Exception("Chain started not set from CLI"));
				}

				// Both counters restart at zero for every new chain. UpdateChain relies on this
				// when it compares the completed count with the batch size.
				_bChainStarted = true;
				_iChainRequestCount = 0;
				_iChainRequestsCompleteCount = 0;
			}
			finally
			{
				pdApiExit(615);
			}
		}

		/// <summary>
		/// Counts one request per call while a chain runs. When the count reaches _iChainRequestMax
		/// (2147483646, one below Int32.MaxValue, so the increment cannot overflow), the chain is
		/// ended and a new one started. An EndChain failure is kept only if no earlier one is
		/// stored, and BeginChain still runs afterwards.
		/// </summary>
		internal void CheckChain()
		{
			if (!_bChainStarted)
				return;

			_iChainRequestCount++;
			if (_iChainRequestCount >= _iChainRequestMax)
			{
				try
				{
					this.EndChain();
				}
				catch (Exception e)
				{
					if (_chainExceptionRoot == null)
					{
						// Don't overwrite a failure with a success
						_chainExceptionRoot = e;
					}
				}
				this.BeginChain();
			}
		}

		public void EndChain()
		{
			pdApiEntry(616);
			if (_bLockedbyUpdateBatch)
			{   // UpdateBatch has locked this connection and is in charge of starting and stopping the chain
				pdTraceCodePath(1);
				throw ADP.ConnectionBusyWithUpdateBatch("EndChain");
			}

			// Ending when no chain is running, or when no chain command was ever created, is a
			// silent no-op. A batch-owned connection throws before this check.
			if (!_bChainStarted || null == _cmdChain)
			{
				pdTraceCodePath(10);
				pdApiExit(616);
				return;
			}

			pdTraceCodePath(20);
			// The flag is cleared before END COMPOUND executes. A failing execution therefore
			// still leaves the connection out of chaining mode, and DisposeClose will not try to
			// end the chain again.
			_bChainStarted = false;
			this._iChainRequestCount = 0;

			// Clear StatementHandle so as not to return the previous RecordsAffected            
			_iRecordsAffected = -1;

			pdApiData1(616, 10, PD_TYPE_SINT, 0, _iChainRequestsCompleteCount);

			this._cmdChain.CommandText = "END COMPOUND";

			try
			{
				_cmdChain.ExecuteNonQuery();
			}
			finally
			{
				// Runs even when END COMPOUND throws. The row count and the statement's diagnostic
				// records are collected from the chain command, and any exception then continues
				// to the caller.
				_iRecordsAffected = _cmdChain.m_iRowsAffected;

				pdApiData1(616, 50, PD_TYPE_SINT, 0, _iRecordsAffected);

				m_errors = new U2ErrorCollection();
				nint hINVALID_HANDLE = _cmdChain.GetStatementHandle();
				m_errors = U232.GetDiagErrors(hINVALID_HANDLE, U232.SQL_HANDLE.STMT, U232.RETCODE.SUCCESS_WITH_INFO, m_errors);

			}
			pdApiExit(616);
		}

		//
		// This methods manages some state for automatic chaining with updatebatch.
		//
		internal void UpdateChain(int updateBatchSize)
		{
			// Called once per completed command in a batch. Example with updateBatchSize 3: the
			// first call starts a chain (resetting the completed count to 0) and raises the count
			// to 1, the second raises it to 2, and the third reaches 3 and ends the chain. An
			// EndChain failure overwrites _chainExceptionRoot instead of being thrown.
			pdFncEntry1(1093, PD_TYPE_SINT, 0, updateBatchSize);

			if (!_bChainStarted)
			{
				pdTraceCodePath(1);
				this.BeginChain();
			}

			_iChainRequestsCompleteCount++;

			if (_iChainRequestsCompleteCount == updateBatchSize)
			{
				// All the commands have executed, so the user needs to check for errors in the DataStatus.
				try
				{
					pdTraceCodePath(2);
					this.EndChain();
				}
				catch (Exception e)
				{
					_chainExceptionRoot = e;
				}
			}
			pdFncExit(1093);
		}

		#endregion

		#region Transactions

		/// <include file='Doc_Mine/Mine.xml' path="Mine/Classes/Class[@name='U2Connection']/Members[@name='U2Connection.BeginDbTransaction']/Docs/*" />
		protected override System.Data.Common.DbTransaction BeginDbTransaction(System.Data.IsolationLevel isolevel)
		{
			U2Trace.ApiEntry(546);
			U2Transaction transaction = this.BeginTransaction(isolevel);
			U2Trace.ApiRetcode(546, 0);
			return transaction;
		}

		/// <include file='Doc_Mine/Mine.xml' path="Mine/Classes/Class[@name='U2Connection']/Members[@name='U2Connection.BeginTransaction']/Docs/*" />
		public U2Transaction BeginTransaction()
		{
			pdApiEntry(39);
			// Uses _default_isolevel, which starts as Unspecified, so by default no isolation
			// level is sent before the transaction begins.
			U2Transaction transaction = this.BeginTransaction(_default_isolevel);
			pdApiExit(39);
			return transaction;
		}

		/// <include file='Doc_Mine/Mine.xml' path="Mine/Classes/Class[@name='U2Connection']/Members[@name='U2Connection.BeginTransaction']/Docs/*" />
		IDbTransaction IDbConnection.BeginTransaction()
		{
			pdApiEntry(40);
			U2Transaction tran = this.BeginTransaction();
			pdApiExit(40);
			return tran;
		}

		/// <include file='Doc_Mine/Mine.xml' path="Mine/Classes/Class[@name='U2Connection']/Members[@name='U2Connection.BeginTransaction2']/Docs/*" />
		public U2Transaction BeginTransaction(System.Data.IsolationLevel isolevel)
		{
			pdApiEntry1(41, PD_TYPE_STRING, 0, isolevel);
			// All public and interface overloads end here. BeginTransactionObject does the state
			// checks and creates the transaction.
			U2Transaction tran = (U2Transaction)this.BeginTransactionObject(isolevel);
			pdApiExit(41);
			return tran;
		}

		/// <include file='Doc_Mine/Mine.xml' path="Mine/Classes/Class[@name='U2Connection']/Members[@name='U2Connection.BeginTransaction2']/Docs/*" />
		IDbTransaction IDbConnection.BeginTransaction(System.Data.IsolationLevel isolevel)
		{
			pdApiEntry1(42, PD_TYPE_STRING, 0, isolevel);
			U2Transaction tran = this.BeginTransaction(isolevel);
			pdApiExit(42);
			return tran;
		}

		internal object BeginTransactionObject(System.Data.IsolationLevel isolevel)
		{
			U2Trace.FncEntry(93);

			// CheckState requires the state to equal Open exactly, so a transaction cannot begin
			// while a command has the Executing bit set.
			CheckState("BeginTransaction");

			// A transaction object that the caller dropped, and the collector reclaimed, is rolled
			// back first. A still-reachable one means a transaction is already open, and a second
			// one is refused.
			if (null != weakTransaction)
			{
				if (!weakTransaction.IsAlive)
					RollbackDeadTransaction();
			}
			if (null != weakTransaction)
			{ 
				if (weakTransaction.IsAlive)
					throw ADP.ParallelTransactionsNotSupported(this);
			}
			// Unspecified leaves the current level untouched. Any other level is applied before
			// U2Transaction.BeginTransaction runs, through the UCI path for U2 server types.
			if (System.Data.IsolationLevel.Unspecified != isolevel)
			{
				if ( ! _connSettings._bIsU2ServerType )
				{
					SetIsolationLevel(isolevel);
				}
				else
				{
					SetIsolationLevelUci(isolevel, null);
				}
			}

			U2Transaction transaction = new U2Transaction(this);
			transaction.BeginTransaction();
			_dbcWrapper._isInTransaction = true;
			// Only a weak reference is held, so a transaction abandoned without Commit or Rollback
			// can be collected and later rolled back through RollbackDeadTransaction.
			weakTransaction = new WeakReference(transaction);

			U2Trace.FncRetcode(93, 0);
			return transaction;
		}

		#endregion

		#region object methods

		/// <include file='Doc_Mine/Mine.xml' path="Mine/Classes/Class[@name='U2Connection']/Members[@name='U2Connection.ChangeDatabase']/Docs/*" />
		public override void ChangeDatabase(string value)
		{
			pdApiEntry1(43, PD_TYPE_STRING, 0, value);
			if (!IsOpen)
				throw ADP.OpenConnectionRequired("ChangeDatabase", state);

			// Requires an open connection and a name that is not null, empty or whitespace only. A
			// dead transaction is rolled back before the switch.
			if ((null == value) || (0 == value.Trim().Length))
			{
				throw ADP.EmptyDatabaseName();
			}

			U2Permission.Demand();

			if (null != weakTransaction)
			{
				if (!weakTransaction.IsAlive)
					RollbackDeadTransaction();
			}

			string old_database = _connSettings.database_ori;

			// The connection must be fully closed before ConnectionString is assigned, because the
			// setter throws when the state is not Closed.
			DisposeClose();

			string constr_old = connectionString;
			string norm_old = normalizedConnStr;

			// Replacing the database name in the connection string, and the settings read from it
			ConnectionString = U2PoolManager.ReplaceConnStrDatabase(connectionString, value);
			U2Trace.FncDataPW(43, 20, connectionString);

            //Open New Connection
            try
            {
				// If opening with the new database fails, the previous raw and normalized strings
				// are written back directly to the fields, and the connection is reopened before
				// the original exception is rethrown. If that reopen also fails, its exception
				// propagates instead.
				Open();
			}
			catch (Exception e)
			{
				connectionString = constr_old;
				normalizedConnStr = norm_old;
				Open();
				throw e;
			}

			pdApiExit(43);
		}

		internal void CheckState(string method)
		{
			// Compares for equality, so Open combined with Executing or Fetching counts as not
			// open here, unlike IsOpen.
			if (ConnectionState.Open != state)
			{
				throw ADP.OpenConnectionRequired(method, state);
			}
		}
		/// <include file='Doc_Mine/Mine.xml' path="Mine/Classes/Class[@name='U2Connection']/Members[@name='U2Connection.Clone']/Docs/*" />
		Object ICloneable.Clone()
		{
			U2Trace.ApiEntry(94);
			// The clone starts closed and gets its own DBCWrapper. The string, settings, SQL type
			// fields, password flags, dead flag and ResultSetAsReturnValue are copied, but no
			// handle, transaction or command is shared.
			U2Connection clone = new U2Connection();
			clone.connectionString = this.connectionString;
			clone._connSettings._bIsU2ServerType = this._connSettings._bIsU2ServerType;
			clone._connSettings.servertype = this._connSettings.servertype;
			clone._connSettings._accessmode = this._connSettings._accessmode;
			clone._connSettings._bFirstNormalForm = this._connSettings._bFirstNormalForm;

			clone.normalizedConnStr = normalizedConnStr;
			this._connSettings.Copy(clone._connSettings);
			this._settingsInternal.Copy(clone._settingsInternal);
			clone.supportedSQLTypes = supportedSQLTypes;
			clone.testedSQLTypes = testedSQLTypes;
			clone.hidePassword = this.hidePassword;
			clone.hidePasswordAlways = this.hidePasswordAlways;
			// We need to create new instances for any control blocks,
			// or the clone and the connection will share these control blocks.
			clone._connectionIsDead = this._connectionIsDead;
			// The clone's wrapper is initialized here for the source's server kind, because the
			// string was copied into the field without running the ConnectionString setter that
			// normally does this.
			clone._dbcWrapper.InitDBCWrapper(_connSettings._bIsU2ServerType);
			clone._bResultSetAsReturnValue = this._bResultSetAsReturnValue;
			U2Trace.ApiRetcode(94, 0);
			return clone;
		}

		/// <include file='Doc_Mine/Mine.xml' path="Mine/Classes/Class[@name='U2Connection']/Members[@name='U2Connection.Close']/Docs/*" />
		public override void Close()
		{
			pdApiEntry(45);
			// The latch is always taken, and it is released in finally even when DisposeClose
			// throws. Mutex is reentrant for its owning thread, and DisposeClose sets the state to
			// Closed before it raises close errors. A nested Close reached through error handling
			// therefore neither blocks nor repeats the work.
			GetLatch("U2Connection.Close");
			try
			{
			if (state != ConnectionState.Closed)
			{
				DisposeClose();
				// StateChange is raised only when a real close happened. Closing an already closed
				// connection raises nothing.
				OnStateChange(new StateChangeEventArgs(ConnectionState.Open, ConnectionState.Closed));
			}
			}
			finally
			{
				ReleaseLatch("U2Connection.Close");
			}
			pdApiExit(45);
		}

		internal void AddCommand(U2Command value)
		{
			// Commands are tracked weakly, so the connection never keeps a dropped command alive.
			// The array starts with 10 slots and grows by 10. Free slots are taken front to back,
			// and a slot whose command was collected is reused in place. Because slots are filled
			// in order and never reset to null, the first null slot marks the end of the used
			// part.
			if (null == weakCommandCache)
			{ // first command on this connection
				weakCommandCache = new WeakReference[10];
				weakCommandCache[0] = new WeakReference(value);
				return;
			}

			// find a usable reference in our weakly typed array
			int capacity = weakCommandCache.Length;
			for (int i = 0; i < capacity; ++i)
			{
				WeakReference reference = weakCommandCache[i];
				if (null == reference)
				{	// no weakreference at this index, so create one
					weakCommandCache[i] = new WeakReference(value);
					return;
				}
				else if (!reference.IsAlive)
				{	// weakreference is not alive, so replace its target
					// Reusing the existing WeakReference keeps the slot in place and avoids an
					// allocation.
					reference.Target = value;
					return;
				}
				// otherwise, check next index
			}

			// didn't find an available spot in the weak array

			// make our array bigger to prevent per statement overhead
			WeakReference[] newarray = new WeakReference[capacity + 10];
			// Example: with all 10 slots holding live commands, the existing references are copied
			// into a new 20-slot array and the eleventh command goes into index 10.
			for (int i = 0; i < capacity; ++i)
			{
				newarray[i] = weakCommandCache[i];
			}
			newarray[capacity] = new WeakReference(value);
			weakCommandCache = newarray;
		}

		internal void RemoveCommand(U2Command value)
        {
			if (null != weakCommandCache)
			{
				int capacity = weakCommandCache.Length;
				for (int i = 0; i < capacity; ++i)
				{
					WeakReference reference = weakCommandCache[i];
					// Stopping at the first null slot is enough, because AddCommand never leaves a
					// gap before a used slot.
					if (null == reference) {
						return;
					}

					// Clears the target but keeps the WeakReference in its slot. This preserves
					// the no-gaps rule, and AddCommand later reuses the slot as a dead one.
					if (value == (U2Command)reference.Target) {
						reference.Target = null;
						return;
					}
				}
			}
		}

		private void RollbackDeadTransaction()
		{
			// A null weakTransaction is only traced. The wrapper rollback still runs, and the
			// reference is cleared either way.
			if (null == weakTransaction)
			{ // consider a message that states rollback is called when m_weakTransaction is null
				ADP.TraceException(new Exception("Odbc.U2Connection:: RollbackDeadTransaction called when weakTransaction null"));
			}
			_dbcWrapper.RollbackDeadTransaction();
			weakTransaction = null;
		}

		private void CommandRecover()
		{
			if (null != weakCommandCache)
			{
				// Each live command is asked to recover, and the first failure stops the loop.
				// Only when every command recovered are all bits except Open cleared from state.
				// With no command cache, nothing changes.
				bool restored = true;
				int capacity = weakCommandCache.Length;
				for (int i = 0; i < capacity; ++i)
				{
					WeakReference reference = weakCommandCache[i];
					if (null == reference)
						break;
					// Target is read once into a local before IsAlive is tested, so the strong
					// local keeps the command from being collected between the test and the call.
					U2Command command = (U2Command)reference.Target;
					if ((null != command) && reference.IsAlive)
					{
						restored = command.RecoverFromConnection();
						if (!restored)
						{
							break;
						}
					}
				}
				if (restored)
				{
					state &= ConnectionState.Open;
				}
				// no commands are executing, so no fetching
				// restored will only be false if reconnect failed
			}
		}

		private bool ConnectionIsAlive()
		{
			return false;
		}

		/// <include file='Doc_Mine/Mine.xml' path="Mine/Classes/Class[@name='U2Connection']/Members[@name='U2Connection.CreateCommand']/Docs/*" />
		protected override System.Data.Common.DbCommand CreateDbCommand()
		{
			U2Trace.ApiEntry(547);
			// Every new command gets empty text and this connection. The U2Command constructor is
			// where it gets tracked.
			U2Command cmd = new U2Command(string.Empty, this);
			U2Trace.ApiRetcode(547, 0);
			return cmd;
		}
		/// <include file='Doc_Mine/Mine.xml' path="Mine/Classes/Class[@name='U2Connection']/Members[@name='U2Connection.CreateCommand']/Docs/*" />
		public U2Command CreateCommand()
		{
			pdApiEntry(46);
			U2Command cmd = new U2Command(string.Empty, this);
			pdApiExit(46);
			return cmd;

		}

		/// <include file='Doc_Mine/Mine.xml' path="Mine/Classes/Class[@name='U2Connection']/Members[@name='U2Connection.CreateCommand']/Docs/*" />
		IDbCommand IDbConnection.CreateCommand()
		{
			pdApiEntry(47);
			U2Command cmd = this.CreateCommand();
			pdApiExit(47);
			return cmd;
		}

		/// <include file='Doc_Mine/Mine.xml' path="Mine/Classes/Class[@name='U2Connection']/Members[@name='U2Connection.Dispose']/Docs/*" /> 
		protected override void Dispose(bool disposing)
		{
			if (U2Trace.IsTraceOn())
			{
				U2Trace.ApiEntry(48);
				U2Trace.ApiData(48, 10, disposing);
			}
			// Close errors are swallowed during disposal, so the base cleanup and SuppressFinalize
			// always run. When Close throws, the strings keep their values. Otherwise they are
			// nulled, and a new ConnectionString is needed before Open.
			if (disposing)
			{
				try
				{
					this.Close();
					this.connectionString = null;
					this.normalizedConnStr = null;
				}
				catch
				{
				}
			}
			base.Dispose(disposing);
			GC.SuppressFinalize(this);
			U2Trace.ApiRetcode(48, 0);
		}

		#endregion

		#region Private methods

		/// <CS_Doc>
		/// <method name="DisposeClose" >
		/// <summary> DisposeClose </summary>
		/// <requires>
		/// <item> nothing </item>
		/// </requires>
		/// </method>
		/// </CS_Doc>
		internal void DisposeClose()
		{
			// Tears the session down in a fixed order: end any chain, dispose or roll back the
			// transaction, close every tracked command and the XML schema command, restore the
			// default isolation level, clear client info, and release the handle to the pool.
			// EndChain executes a statement, so it runs before anything is released.
			U2Trace.FncEntry(89);
			if (_bChainStarted)
				EndChain();

			if (null != weakTransaction)
			{
				// A transaction the caller still holds is disposed. One that was already collected
				// is rolled back through the wrapper instead.
				System.IDisposable value = (System.IDisposable)weakTransaction.Target;
				if ((null != value) && weakTransaction.IsAlive)
				{
					value.Dispose();
				}
				else if (!weakTransaction.IsAlive)
				{
					RollbackDeadTransaction();
				}
			}
			// Close/Free Command.

			if (null != weakCommandCache)
			{
				int capacity = weakCommandCache.Length;
				for (int i = 0; i < capacity; ++i)
				{
					WeakReference reference = weakCommandCache[i];
					if (null == reference)
						break;
					U2Command command = (U2Command)reference.Target;
					if ((null != command) && reference.IsAlive)
					{
						// On a dead link each command is marked as canceling before it is closed.
						// A failure while closing one command is traced and does not stop the
						// others.
						if (!IsAlive)
						{
							command.Canceling = true;
						}
						try
						{
							UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Before calling command.CloseFromConnection();");
							command.CloseFromConnection();
							UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "After calling command.CloseFromConnection();");
						}
						catch (Exception e)
						{
							UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Got Exception in while calling command.CloseFromConnection(); Source:" + e.Source + " TargetSite:" + e.TargetSite);
						}
					}
				}
			}

			if (null != _xmlSchemaCommand)
			{
				if (!IsAlive)
				{
					_xmlSchemaCommand.Canceling = true;
				}
				// The internal XML schema command is closed like a tracked command, but its
				// exceptions are not caught here.
				_xmlSchemaCommand.CloseFromConnection();
			}

			// The default level is restored only when the current one differs, the link is alive
			// and no error is pending, so a failed connection is not asked to run another request.
			if (_current_isolevel != _default_isolevel)
			{
				if (IsAlive && !_bError)
				{
					if (!_connSettings._bIsU2ServerType)
					{
						SetIsolationLevel(_default_isolevel);
					}
					else
					{
						SetIsolationLevelUci(_default_isolevel, null);
					}
				}
			}

			// When any client info bit was set, the six cached client strings are emptied and the
			// mask is copied to the pooled connection wrapper.
			if (_SetiInfoStruct.bitMask != 0)
			{
				_ClientUser = string.Empty;
				_ClientWorkStation = string.Empty;
				_ClientAccountingInformation = string.Empty;
				_ClientApplicationInformation = string.Empty;
				_ClientProgramName = string.Empty;
				_ClientProgramID = string.Empty;
				if (_dbcWrapper._pConn != null)
				{
					U2PoolManager.U2ConnWrapper connWr = (U2PoolManager.U2ConnWrapper)_dbcWrapper._pConn;
					connWr._SetiInfoBitMask = _SetiInfoStruct.bitMask;
				}
			}

			U232.RETCODE retcode = U232.RETCODE.SUCCESS;
			// When the link no longer reports connected, the handle is released with error and
			// flush both forced true. Otherwise the accumulated _bError and _bFlushPool flags are
			// passed on. With neither wrapper present, retcode stays SUCCESS and no release call
			// is made.
			if (null != _dbcWrapper._mUciConnectionWrapper)
            {
				if (!IsUciConnected())
				{
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "U2Connection:DisposeClose(): Before calling retcode = _dbcWrapper.CloseAndRelease(true, true);     ");
					retcode = _dbcWrapper.CloseAndRelease(true, true);
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "U2Connection:DisposeClose(): After calling retcode = _dbcWrapper.CloseAndRelease(true, true);     ");
				}
				else
				{
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "U2Connection:DisposeClose(): Before calling retcode = _dbcWrapper.CloseAndRelease(..., ...);");
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "U2Connection:DisposeClose(): _bError:" + _bError);
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "U2Connection:DisposeClose(): _bFlushPool:" + _bFlushPool);
					retcode = _dbcWrapper.CloseAndRelease(_bError, _bFlushPool);
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "U2Connection:DisposeClose(): After calling retcode = _dbcWrapper.CloseAndRelease(..., ...);");
				}
			}
			else if (null != _dbcWrapper._mUOConnectionWrapper)
            {
				if (!IsUOConnected())
				{
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "U2Connection:DisposeClose(): Before calling retcode = _dbcWrapper.CloseAndRelease(true, true);     ");
					retcode = _dbcWrapper.CloseAndRelease(true, true);
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "U2Connection:DisposeClose(): After calling retcode = _dbcWrapper.CloseAndRelease(true, true);     ");
				}
				else
				{
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "U2Connection:DisposeClose(): Before calling retcode = _dbcWrapper.CloseAndRelease(..., ...);");
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "U2Connection:DisposeClose(): _bError" + _bError);
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "U2Connection:DisposeClose(): _bFlushPool" + _bFlushPool);
					retcode = _dbcWrapper.CloseAndRelease(_bError, _bFlushPool);
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "U2Connection:DisposeClose(): After calling retcode = _dbcWrapper.CloseAndRelease(..., ...);");
				}
			}
			// The server identity caches are cleared and the state is set to Closed before any
			// close error is raised. A failing close therefore still leaves the object closed, and
			// Open can run again.
			m_szServerType = null;
			m_eServerType = U2ServerTypes.DB2_UNKNOWN;
			m_szServerVersion = string.Empty;
			state = ConnectionState.Closed;
			m_bIsAsync = false;

			// A non-success release code is handed to HandleError, which may throw. By then the
			// connection is already marked closed.
			if (U232.RETCODE.SUCCESS != retcode)
			{
				// An error occurred closing the Connection.
				HandleError(_dbcWrapper._dbc, U232.SQL_HANDLE.DBC, retcode);
			}

			U2Trace.FncRetcode(89, (int)retcode);
		}

		internal bool IsUciConnected()
		{
			UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "U2Connection:IsUciConnected()"); 

			// A missing wrapper or RPC object counts as connected. Only an explicit false from the
			// RPC connection or from the wrapper's IsConnected gives false.
			bool ret = true;
			
			bool uniRPCConnected = true;
			if ((null != _dbcWrapper) && 
				(null != _dbcWrapper._mUciConnectionWrapper) && 
				(null != _dbcWrapper._mUciConnectionWrapper.UniRPCConnection))
            {
				uniRPCConnected = _dbcWrapper._mUciConnectionWrapper.UniRPCConnection.Connected;
			}

			bool mUciConnectionWrapperConnected = true;
			if ((null != _dbcWrapper) && 
				(null != _dbcWrapper._mUciConnectionWrapper))
            {
				mUciConnectionWrapperConnected = _dbcWrapper._mUciConnectionWrapper.IsConnected;
			}

			UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "U2Connection:IsUciConnected():UniRPCConnection.Connected:" + Convert.ToString(uniRPCConnected));
			UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "U2Connection:IsUciConnected():_mUciConnectionWrapper.IsConnected:" + Convert.ToString(mUciConnectionWrapperConnected));

			if (uniRPCConnected && mUciConnectionWrapperConnected != false)
            {
				ret = true;
			}
            else
            {
				ret = false;
            }

			UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "U2Connection:IsUciConnected()");
			return ret;
		}

		internal bool IsUOConnected()
		{
			UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "U2Connection:IsUOConnected()");

			// Same rule as IsUciConnected, applied to the UO wrapper's RPC connection and its
			// IsActive flag.
			bool ret = true;

			bool uniRPCConnected = true;
			if ((null != _dbcWrapper) &&
				(null != _dbcWrapper._mUOConnectionWrapper) &&
				(null != _dbcWrapper._mUOConnectionWrapper.UniRPCConnection))
			{
				uniRPCConnected = _dbcWrapper._mUOConnectionWrapper.UniRPCConnection.Connected;
			}

			bool moConnectionWrapperConnected = true;
			if ((null != _dbcWrapper) &&
				(null != _dbcWrapper._mUOConnectionWrapper))
			{
				moConnectionWrapperConnected = _dbcWrapper._mUOConnectionWrapper.IsActive;
			}

			UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "U2Connection:IsUOConnected():UniRPCConnection.Connected:" + Convert.ToString(uniRPCConnected));
			UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "U2Connection:IsUOConnected():_mUOConnectionWrapper.IsActive:" + Convert.ToString(moConnectionWrapperConnected));

			if (uniRPCConnected && moConnectionWrapperConnected != false)
			{
				ret = true;
			}
			else
			{
				ret = false;
			}

			UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "U2Connection:IsUOConnected()");
			return ret;
		}

		/// <summary>
		/// U2Connection.GetInfo 
		/// </summary>
		/// <param name="info"></param>
		/// <returns></returns>
		internal int GetInfo(U232.SQL_INFO info)
		{
			return 0;
		}

			/// <summary>
			///	retcode = SQLGetDiagRec(hType, hHandle, 1, buffer, &nativerror, message, sizeof(message), &messageLen);
			/// </summary>
			/// <param name="hHandle"></param>
			/// <param name="hType"></param>
			/// <param name="retcode"></param>
			/// <returns></returns>
		internal Exception HandleErrorNoThrow(nint hHandle, U232.SQL_HANDLE hType, U232.RETCODE retcode)
		{
			Exception ex;

			try
			{
				U2Trace.FncEntry(151);
				// Passes true for markForCleanup, so error cleanup in the four-argument form also
				// sets _bError.
				ex = HandleErrorNoThrow(hHandle, hType, retcode, true);
			}
			finally
			{
				U2Trace.FncRetcode(151, 0);
			}
			return ex;
		}

		internal Exception HandleErrorNoThrow(nint hHandle, U232.SQL_HANDLE hType, U232.RETCODE retcode, bool markForCleanup)
		{
			Exception exceptionFromFailure;

			try
			{
				U2Trace.FncEntry(151);

				switch (retcode)
				{
					// Warnings raise InfoMessage only when a handler is attached. They then fall
					// through to the SUCCESS case and return null, so no exception results.
					case U232.RETCODE.SUCCESS_WITH_INFO:
						{
							if (null != infoMessageEventHandler)
							{   // If there is an attached event handler to receive info messages, create/raise the event
								U2ErrorCollection errors = U232.GetDiagErrors(hHandle, hType, retcode);
								OnInfoMessage(new U2InfoMessageEventArgs(errors));
							}
						}
						goto case U232.RETCODE.SUCCESS;

					case U232.RETCODE.INVALID_HANDLE:
						{
							return ODC.InvalidHandle();
						}

					default:
						{
							// Only the last diagnostic record decides the mapping, because the
							// loop keeps overwriting message and nativeError. With no records,
							// nativeError stays 0 and message stays null.
							U2ErrorCollection errors = U232.GetDiagErrors(hHandle, hType, retcode);
							int nativeError = 0;
							string message = null;
							bool wasConnectionClosed = false;
							foreach (U2Error error in errors)
							{
								message = error.Message;
								nativeError = error.NativeError;
							}
							// Native errors -1224 and -1226 mark the connection as errored for the
							// pool release, and -1224 also requests a pool flush.
							if (nativeError == -1224 || nativeError == -1226)
							{
								_bError = true;
								if (nativeError == -1224 )
								{   // This is a reboot.
									_bFlushPool = true;
								}
							}
							// Mapped cases: -998 with a message containing "15" in quotes becomes
							// U2NotInTransactionException and sets _bError. -713 with DECFLOAT in
							// the message becomes U2RoundingModeException. Everything else becomes
							// U2Exception, with the special cases below.
							if (nativeError == -998 && message != null && message.IndexOf("\"15\"") != -1)
							{
								_bError = true;
								exceptionFromFailure = new U2NotInTransactionException(errors, retcode);
							}
							else if (nativeError == -713 && null != message && message.IndexOf("DECFLOAT") != -1)
							{
								exceptionFromFailure = new U2RoundingModeException(errors, retcode);
							}
							//Wrong Password (20361 or 30082 or 1046 (when connecting to some sql servers directly) or 567 or HY009 (when connecting to unidata / universe servers with an invalid password))
							else if (_connSettings._bTrusted
								&& (nativeError == -20361 || nativeError == -30082 || nativeError == -1046 || nativeError == -567 || message.IndexOf("=HY009") != -1))
							{
								// On a trusted connection, the listed native codes or an =HY009
								// message close the connection before the exception is built, and
								// the closing step below is skipped.
								this.Close();
								exceptionFromFailure = new U2Exception(errors, retcode);
								wasConnectionClosed = true;
							}
							else if (nativeError == -1531)
							{
								// -1531 is treated as if the connection were already closed, so
								// the closing step below is skipped even though Close is not
								// called here.
								exceptionFromFailure = new U2Exception(errors, retcode);
								wasConnectionClosed = true;
							}
							else
							{
								exceptionFromFailure = new U2Exception(errors, retcode);
							}

							// _bCleaningUpOnError allows Close to run only once per error
							// sequence, blocking the nested HandleError that Close can reach
							// through DisposeClose. Open clears the flag again. markForCleanup
							// decides whether _bError is set before Close, so DisposeClose passes
							// error true to the pool release.
							if ((!ConnectionIsAlive()) && (!_bCleaningUpOnError) && (!wasConnectionClosed))
                            {
								if (markForCleanup)
								{
									_bError = true;
								}
								_bCleaningUpOnError = true;
								this.Close();
								// _bFlushPool is reset only after Close has used it, so the flush
								// request applies to this release alone.
								_bFlushPool = false;
                            }
							return exceptionFromFailure;
						}
					case U232.RETCODE.SUCCESS:
						return null;     // There are only warnings, which is not an exception
				}
			}
			finally
			{
				U2Trace.FncRetcode(151, 0);
			}
		}

		/// <include file='Doc_Mine/Mine.xml' path='Mine/Classes/Class[@name="U2Connection"]/Members[@name="U2Connection.HandleErrorStatic(IntPtr)"]/Docs/*' />
		internal static Exception HandleErrorStatic(nint hHandle, U232.SQL_HANDLE hType, U232.RETCODE retcode, U2Connection pConn)
		{
			// Static counterpart for callers that may have no connection. With a null pConn, no
			// info event is raised and no flags or cleanup are applied. Besides the -998 case it
			// returns a plain U2Exception. Unlike the instance form, it has no -1224, DECFLOAT,
			// password or -1531 handling.
			Exception exceptionFromFailure;

			try
			{
				U2Trace.FncEntry(252);

				switch (retcode)
				{
					case U232.RETCODE.SUCCESS_WITH_INFO:
						{
							if (null != pConn && null != pConn.infoMessageEventHandler)
							{   // If there is an attached event handler to receive info messages, create/raise the event
								U2ErrorCollection errors = U232.GetDiagErrors(hHandle, hType, retcode);
								pConn.OnInfoMessage(new U2InfoMessageEventArgs(errors));
							}
						}
						goto case U232.RETCODE.SUCCESS;

					case U232.RETCODE.INVALID_HANDLE:
						{
							return ODC.InvalidHandle();
						}


					default:
						{
							U2ErrorCollection errors = U232.GetDiagErrors(hHandle, hType, retcode);

							int nativeError = 0;
							string message = null;
							foreach (U2Error error in errors)
							{
								message = error.Message;
								nativeError = error.NativeError;
							}
							if (nativeError == -998 && null != message && -1 != message.IndexOf("\"15\""))
							{
								if (pConn != null)
                                {
									pConn._bError = true;
								}
								exceptionFromFailure = new U2NotInTransactionException(errors, retcode);
							}
							else
							{
								exceptionFromFailure = new U2Exception(errors, retcode);
							}

							// Cleanup here always sets _bError, since there is no markForCleanup
							// argument. The same _bCleaningUpOnError guard stops repeated closes.
							if ((null != pConn) && (!pConn.ConnectionIsAlive()) && (!pConn._bCleaningUpOnError))
							{
								pConn._bError = true;
								pConn._bCleaningUpOnError = true;
								pConn.Close();
							}
							return exceptionFromFailure;
						}
					case U232.RETCODE.SUCCESS:
						return null;     // There are only warnings, which is not an exception
				}
			}
			finally
			{
				U2Trace.FncRetcode(252, 0);
			}
		}


		internal void HandleError(nint  hHandle, U232.SQL_HANDLE hType, U232.RETCODE retcode)
		{
			U2Trace.FncEntry(152);

			Exception exceptionFromFailure = HandleErrorNoThrow(hHandle, hType, retcode );
			if (null != exceptionFromFailure )
			{
				U2Trace.FncRetcode(152, 1);
				// Throws whatever HandleErrorNoThrow mapped. SUCCESS and SUCCESS_WITH_INFO return
				// normally.
				throw exceptionFromFailure;
			}
				U2Trace.FncRetcode(152, 0);
		}

		internal bool InsertStmtListLink(nint pNewItem, ref nint pListLock)
		{
			// Delegates straight to the wrapper, which may update pListLock through the ref
			// parameter.
			return _dbcWrapper.InsertStmtListLink(pNewItem, ref pListLock);
		}

		/// <include file='Doc_Mine/Mine.xml' path="Mine/Classes/Class[@name='U2Connection']/Members[@name='U2Connection.OnInfoMessage']/Docs/*" />
		internal void OnInfoMessage(U2InfoMessageEventArgs args)
		{
			// Exceptions from user handlers are traced and swallowed, so an info message cannot
			// abort the driver call that produced it.
			if (null != infoMessageEventHandler)
			{
				try
				{
					infoMessageEventHandler(this, args);
				}
				catch (Exception e)
				{
					ADP.TraceException(e);
				}
			}
		}

		/// <include file='Doc_Mine/Mine.xml' path="Mine/Classes/Class[@name='U2Connection']/Members[@name='U2Connection.OnStateChange']/Docs/*" />
		protected override void OnStateChange(StateChangeEventArgs scevent)
		{
			if (null != stateChangeEventHandler)
			{
				// Unlike OnInfoMessage, exceptions from these handlers propagate to the caller of
				// Open or Close.
				stateChangeEventHandler(this, scevent);
			}
		}

		/// <CS_Doc>
		/// <method name="Open" >
		/// <summary> Open </summary>
		/// <requires>
		/// <item> nothing </item>
		/// </requires> 
		/// <returns>
		/// 	<item>Nothing</item>
		/// </returns>
		/// </method>
		/// </CS_Doc>
		public override void Open()
		{
			pdApiEntry(44);
			if (State != ConnectionState.Closed)
			{
				throw ADP.ConnectionAlreadyOpen(State);
			}
			
			// Rejects any state but Closed, an empty string unless in attach mode, and a raw
			// string over 1024 characters. The provider permission is then demanded before the
			// pool is touched.
			if (ADP.IsEmpty(connectionString) && !_bAttach)
				throw ADP.NoConnectionString();

			if (connectionString.Length > 1024)
			{
				throw ODC.ConnectionStringTooLong();
			}
			
			U2Permission.Demand();

			// The first Open on a wrapper binds it to the shared static pool.
			if (null == _dbcWrapper._pConnPool)
			{
				_dbcWrapper._pConnPool = g_ConnPool;
				g_ConnPool.GetU2PoolManager();
			}


			if (!IsOpen)
			{
				// The pool may update normalizedConnStr, _connSettings and the pooled connection
				// object through the ref parameters. The returned handle is stored as _dbc.
				_dbcWrapper._dbc = _dbcWrapper._pConnPool.Open(this, ref normalizedConnStr, ref _connSettings, ref _dbcWrapper._pConn);
				// _pConn must be non-null after the pool Open, because its hash code is traced
				// here.
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "HashCode for a connection in Open() = " + _dbcWrapper._pConn.GetHashCode());
				// We don't own the dbc, since is is pooled
				_connectionIsDead = false;
				// The error flags from any previous session are reset, so a reopened connection
				// starts clean and HandleErrorNoThrow can run its cleanup again.
				_bCleaningUpOnError = false;
				_bError = false;
				_dbcWrapper._isOpen = true;
				if (!_connSettings._bPersist)
				{
					//After open connection, hide the password.
					hidePassword = true;
				}
				// The server code page is copied from the settings that the pool filled during
				// Open.
				_iServerCP = _connSettings._iServerCP;
				// In case close is called with the thread aborted.
				_dbcWrapper._bThreadAborted = this._bThreadAborted;

				// The state is set to Open before ServerVersion is read below, because
				// ServerVersion throws on a closed connection.
				state = ConnectionState.Open;
				if (_connSettings._bIsU2ServerType)
				{
					// For U2 server types the UCI and UO wrappers are copied from the pooled
					// connection. Normally only one of them is in use, and the properties of this
					// class test them in that order.
					U2PoolManager.U2ConnWrapper connWrapper = (U2PoolManager.U2ConnWrapper)_dbcWrapper._pConn;
					_dbcWrapper._mUciConnectionWrapper = connWrapper._mUciConnectionWrapper;
					_dbcWrapper._mUOConnectionWrapper = connWrapper._mUOConnectionWrapper;

					// The match ignores case: UNIVERSE maps to U2_UV and UNIDATA to U2_UD. Any
					// other value leaves m_eServerType unchanged.
					if (_connSettings.servertype.ToUpper() == "UNIVERSE")
						m_eServerType = U2ServerTypes.U2_UV;
					else if (_connSettings.servertype.ToUpper() == "UNIDATA")
						m_eServerType = U2ServerTypes.U2_UD;
				}
			}
			// We have a valid DBC, cache some values
			string temp = this.ServerVersion;
			if (null != stateChangeEventHandler)
			{
				// Reading ServerVersion just above fills its cache. StateChange is raised only
				// after the connection is fully set up, so handlers can query server details.
				OnStateChange(new StateChangeEventArgs(ConnectionState.Closed, ConnectionState.Open));
			}

			try
			{
				if (_connSettings._bEnsureDefaultDFRM)
				{
					//set default DECFLOAT(34) Rounding mode to HalfEven (to be in sync with DB2 DB2_DEFAULT_DECFLT_ROUNDING)
					this.DecimalFloatRoundingMode = U2.Data.ClientTypes.U2RoundingMode.HalfEven;
				}
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				pdApiExit(44);
			}
		}

		/// <summary>
		/// Same sequence as Open, except that with bIsAsync true the pool Open call is skipped. In
		/// that case _dbcWrapper._dbc and _pConn must already have been set by the caller, because
		/// the U2 branch casts _pConn. With false, it behaves like Open without the hash-code
		/// trace.
		/// </summary>
		private void OpenInternalAsync(bool bIsAsync = false)
		{
			pdApiEntry(44);
			if (State != ConnectionState.Closed)
			{
				throw ADP.ConnectionAlreadyOpen(State);
			}

			if (ADP.IsEmpty(connectionString) && !_bAttach)
				throw ADP.NoConnectionString();

			if (connectionString.Length > 1024)
			{
				throw ODC.ConnectionStringTooLong();
			}

			U2Permission.Demand();

			if (null == _dbcWrapper._pConnPool)
			{
				_dbcWrapper._pConnPool = g_ConnPool;
				g_ConnPool.GetU2PoolManager();
			}


			if (!IsOpen)
			{
				if (!bIsAsync)
				{
					_dbcWrapper._dbc = _dbcWrapper._pConnPool.Open(this, ref normalizedConnStr, ref _connSettings, ref _dbcWrapper._pConn);
				}
				// We don't own the dbc, since is is pooled
				_connectionIsDead = false;
				_bCleaningUpOnError = false;
				_bError = false;
				_dbcWrapper._isOpen = true;
				if (!_connSettings._bPersist)
				{
					//After open connection, hide the password.
					hidePassword = true;
				}
				_iServerCP = _connSettings._iServerCP;
				// In case close is called with the thread aborted.
				_dbcWrapper._bThreadAborted = this._bThreadAborted;

				state = ConnectionState.Open;
				if (_connSettings._bIsU2ServerType)
				{
					U2PoolManager.U2ConnWrapper connWrapper = (U2PoolManager.U2ConnWrapper)_dbcWrapper._pConn;
					_dbcWrapper._mUciConnectionWrapper = connWrapper._mUciConnectionWrapper;
					_dbcWrapper._mUOConnectionWrapper = connWrapper._mUOConnectionWrapper;

					if (_connSettings.servertype.ToUpper() == "UNIVERSE")
						m_eServerType = U2ServerTypes.U2_UV;
					else if (_connSettings.servertype.ToUpper() == "UNIDATA")
						m_eServerType = U2ServerTypes.U2_UD;
				}
			}
			// We have a valid DBC, cache some values
			string temp = this.ServerVersion;
			if (null != stateChangeEventHandler)
			{
				OnStateChange(new StateChangeEventArgs(ConnectionState.Closed, ConnectionState.Open));
			}

			try
			{
				if (_connSettings._bEnsureDefaultDFRM)
				{
					//set default DECFLOAT(34) Rounding mode to HalfEven (to be in sync with DB2 DB2_DEFAULT_DECFLT_ROUNDING)
					this.DecimalFloatRoundingMode = U2.Data.ClientTypes.U2RoundingMode.HalfEven;
				}
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				pdApiExit(44);
			}
		}

		internal void OpenNull(U2Context.U2ContextInternal context)
		{
			U2Trace.FncEntry(231);
	
			// Switches this connection into null-connect mode for the given context, then opens
			// with a fixed connection string that turns pooling off. AddRsRef and DelRsRef forward
			// readers to that context only in this mode.
			_bNullConnect = true;
			contextInternal = context;
			this.ConnectionString = "DATABASE=NULLCONNECT;UID=STP;POOLING=FALSE";
			this.Open();

			U2Trace.FncRetcode(231, 0);
		}

		/// <include file='Doc_Mine/Mine.xml' path='Mine/Classes/Class[@name="U2Connection"]/Members[@name="U2Connection.EnlistDistributedTransaction(ITransaction)"]/Docs/*' />
		public override void EnlistTransaction(Transaction txn)
        {
			EnlistDistributedTransaction2(txn);
		}

		private void EnlistDistributedTransaction2(object iTxn)
		{
			pdApiEntry(389);
			pdApiExit(389);
		}

		internal bool AddRsRef(U2DataReader dr)
		{
			U2Trace.FncEntry(255);
			if (_bNullConnect)
			{
				// Returns whether the reader was handed to the context, which happens only for
				// null-connect connections.
				contextInternal.AddResult(dr);
			}
			U2Trace.FncRetcode(255);
			return _bNullConnect;
		}

		internal void DelRsRef(U2DataReader dr)
		{
			U2Trace.FncEntry(256);
			if (_bNullConnect)
			{
				contextInternal.DelResult(dr);
			}
			U2Trace.FncRetcode(256);
		}
		#endregion		// Private methods

		#region IIS pooling support

		/// <summary>
		/// When called, releases all pools for all connection strings.
		/// The next call to Open() will get a connection from a pool if pooling is enabled. 
		/// </summary>
		public static void ReleaseObjectPool()
		{
			U2Trace.ApiEntry(90);
			U2PoolManager.FreeU2PoolManager();
			U2Trace.ApiRetcode(90, 0);
		}
		#endregion

		#region ADO.NET commitment internal helper methods

		internal static void ResetConnPoolRef()
		{
			U2Trace.ApiEntry(421);
			// After this, the next constructor creates a new pool manager. Wrappers that already
			// hold the old one keep it, because Open assigns g_ConnPool only when a wrapper has no
			// pool.
			g_ConnPool = null;
			U2Trace.ApiRetcode(421);
		}

		internal U2Transaction SetStateExecuting(string method, U2Transaction transaction)
		{
			// Reconciles the transaction a command carries with the one this connection has open.
			// Passing exactly the live transaction returns it unchanged. Passing null while one is
			// live throws TransactionRequired. Passing a different transaction throws if it still
			// belongs to a connection. If it no longer has one, it is replaced by null.
			if (null != weakTransaction)
			{
				U2Transaction tr = (U2Transaction)weakTransaction.Target;
				// This is a reference comparison: the command's transaction must be the very
				// object this connection began. When the connection's own transaction was
				// collected, it is rolled back before the passed one is judged.
				if (transaction != tr)
				{
					if (null == tr)
					{
						RollbackDeadTransaction();
					}
					if (null == transaction)
					{
						throw ADP.TransactionRequired();
					}
					if (null != transaction.connection)
					{
						throw ADP.TransactionConnectionMismatch();
					}
					transaction = null;
				}
			}
			else if (null != transaction)
			{
				if (null != transaction.connection)
				{
					throw ADP.TransactionConnectionMismatch();
				}
				transaction = null;
			}

			// called by command before begin executing
			if (ConnectionState.Open != state)
			{
				// Executing or Fetching bits left from an earlier command make the state differ
				// from Open, so recovery is tried before the open check. CommandRecover clears
				// those bits only if every command recovers.
				CommandRecover();
				if (!IsOpen)
				{
					throw ADP.OpenConnectionRequired(method, state);
		}
			}
			// The Executing bit is added on top of Open and stays until SetStateExecutingFalse.
			// While it is set, CheckState, and so BeginTransaction, refuses to run.
			state |= ConnectionState.Executing;

			return transaction;
		}
		internal void SetStateExecutingFalse()
		{
			UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "Before this.state &= ~ConnectionState.Executing;");
			// Clears only the Executing bit and the UCI wrapper's in-progress flag. Fetching is
			// cleared separately by SetStateFetchingFalse.
			this.state &= ~ConnectionState.Executing;
			UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "After this.state &= ~ConnectionState.Executing;");

			if (null != this._dbcWrapper._mUciConnectionWrapper)
			{
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "Before this._dbcWrapper._mUciConnectionWrapper.ExecInProgress = false;");
				this._dbcWrapper._mUciConnectionWrapper.ExecInProgress = false;
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "After this._dbcWrapper._mUciConnectionWrapper.ExecInProgress = false;");
			}
		}

		internal void SetStateFetchingFalse()
		{
			this.state &= ~ConnectionState.Fetching;
		}

		#endregion

		#region Connection helper functions from ADO.Net odbc managed driver
		// connection helper functions
		internal static string RemoveConnectionStringPassword(string value, bool bMask)
		{
			// Both the PWD and PASSWORD keywords are processed. With bMask the value is replaced
			// by text that begins with ${a} followed by eight asterisks, which is the form the log
			// dump uses. Without bMask it is replaced by an empty string, which is the form the
			// ConnectionString getter and entry traces use.
			string pwd = "********";
			if (bMask)
            {
				value = U2PoolManager.ReplaceConnStrPwd(value, "${a}" + pwd, false);
				value = U2PoolManager.ReplaceConnStrPassword(value, "${a}" + pwd, false);
			}
            else
            {
				value = U2PoolManager.ReplaceConnStrPwd(value, "", false);
				value = U2PoolManager.ReplaceConnStrPassword(value, "", false);
			}			
			return value;
		}
		#endregion
	}
}
