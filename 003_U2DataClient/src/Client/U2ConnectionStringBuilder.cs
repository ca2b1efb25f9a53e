/*
 * Keeps a connection string in two synchronized forms: the name/value store inherited from
 * DbConnectionStringBuilder and a set of typed backing fields with their own defaults. Names
 * arriving through the string indexer, or from a connection string handed to the constructor, are
 * matched case-insensitively against an alias table and reduced to one Keywords value.
 * PerformAction then dispatches that value to the matching typed property, whose setter validates
 * the value, writes it into the base store under a single canonical name and updates the field.
 * Reads come from the fields, so keywords that were never set still report defaults. Passwords are
 * stored with spaces and quotes replaced by marker words, and ToString restores them.
 */
using System.Threading;
using System.Text;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Resources;
using U2;

namespace U2.Data.Client
{
	/// <summary>
	/// Registers U2ConnectionStringBuilderConverter so designers can serialize an instance as a
	/// constructor call, and marks Database as the property a property grid selects first. The
	/// class is sealed, so the overridden indexer, Remove, Clear and lookup members below fully
	/// define how keywords are stored.
	/// </summary>
	[DefaultProperty("Database")]
	[TypeConverter(typeof(U2ConnectionStringBuilder.U2ConnectionStringBuilderConverter))]
    public sealed class U2ConnectionStringBuilder : DbConnectionStringBuilder
	{
		/// <summary>
		/// Holds the canonical spelling for each Keywords value, indexed by the enum's integer
		/// value; its length is LastCount. Remove, ShouldSerialize, Keys and Values rely on
		/// position i holding exactly the name that the property setters write into the base store.
		/// </summary>
		private static readonly string[] _validKeywords;

		/// <summary>
		/// Maps every accepted spelling, including aliases such as uid, pwd and Connect Timeout, to
		/// its Keywords value, compared case-insensitively under the invariant culture. This table
		/// is the only gate for caller-supplied names: a name missing here makes the indexer throw,
		/// Remove return false and ContainsKey return false.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification="Shared with other DataSource files, and used to build up other dictionaries programmatically.")]
		internal static readonly Dictionary<string, U2ConnectionStringBuilder.Keywords> _keywords;

		// collection of combined builder keywords for synchronization coordination
		private static StringCollection _keysCollection = null;

		/// <summary>
		/// Flag values for the encode argument of ProcessSpecialCharsInPassword. That method
		/// compares against PASS_ENCODE, so any value other than true selects decoding.
		/// </summary>
		internal static bool PASS_ENCODE = true;
		internal static bool PASS_DECODE = false;

		// Mutex for this class.
		private static Mutex _conn_bld_mutex = new Mutex();

		// Use this constant to build an ECF id with ECF_ID_PACK
		internal static uint ECF_ID_CAT_INTERNAL_API = 2;
		/// <summary>
		/// Category field values: NMP_API_ID packs the external category and NMP_FNC_ID the
		/// internal one. Both must fit the three bits between ECF_ID_CAT_SHIFT and
		/// ECF_ID_COMP_SHIFT.
		/// </summary>
		internal static uint ECF_ID_CAT_EXTERNAL_API = 3;

		/// <summary>
		/// Product and component fields used by both NMP_API_ID and NMP_FNC_ID. The component value
		/// must stay below 256 to fit its eight-bit slot between bits 19 and 26.
		/// </summary>
		internal static uint PROD_DB2 = 3;
		internal static uint SQLT_NMP = 84;

		// Constants used by ECF_ID_PACK
		internal static uint ECF_ID_CAT_SHIFT = 16;
		/// <summary>
		/// Bit positions for ECF_ID_PACK: the function number occupies bits 0 to 15, the category
		/// bits 16 to 18, the component bits 19 to 26 and the product bits 27 and up.
		/// </summary>
		internal static uint ECF_ID_COMP_SHIFT = 19;
		internal static uint ECF_ID_PROD_SHIFT = 27;

		// data value types for use with PDEntry
		internal static uint PD_TYPE_BOOL = 33;	// Boolean val
		/// <summary>
		/// Type tags passed as the t arguments of the trace helpers and forwarded unchanged to
		/// U2Trace.
		/// </summary>
		internal static uint PD_TYPE_STRING = 33;	// Character string
		internal static uint PD_TYPE_SINT = 33; // Signed integer
		internal static uint PD_TYPE_UINT = 33; // Unsigned integer
		internal static uint PD_TYPE_PTR = 33; // pointer
		internal static uint PD_TYPE_HEXDUMP = 33; // Raw data
		internal static uint PD_TYPE_DECIMAL = 33; // a float or double
		internal static uint PD_TYPE_NMP_CONNECTIONSTRING = 33; // Package connect options

		/// <summary>
		/// Builds both lookup tables once, before any instance or static member is used. A
		/// duplicate key in InitHash, even one differing only in letter case, makes Dictionary.Add
		/// throw here and leaves the type unusable.
		/// </summary>
		static U2ConnectionStringBuilder()
		{
			_validKeywords = InitKeywords();
			_keywords = InitHash();
		}

		// symmetric InitKeywords and InitHash
		internal enum Keywords
		{
			/// <summary>
			/// Values are consecutive from zero and double as array indexes into _validKeywords;
			/// Values walks them in this order. A new keyword needs an entry before LastCount, a
			/// name in InitKeywords, at least one spelling in InitHash and a case in PerformAction,
			/// or PerformAction throws for it.
			/// </summary>
			Database = 0,
			User_ID,
			Password,
			Server,
			ConnectionLifetime,
			ConnectionReset,
			Enlist,
			MaxPoolSize,
			MinPoolSize,
			PersistSecurityInfo,
			ConnStrPwdEncrypt,
			Pooling,
			Connect_Timeout,
			QueryTimeout,
			IsolationLevel,
			DBName,
			ServerType,
			NamedParameters,
			CodePage,
			WalletID,
			WalletPwd,
			FirstNormalForm,
			AccessMode,
			RpcServiceType,
			MaxFetchCols,
			MaxFetchBuff,
			UseSameSocketOnClose,
			UseMDM,
			ClientCertificatePath,
			SslIgnoreCertificateNameMismatch,
			SslCheckCertificateRevocation,
			SslIgnoreIncompleteCertificateChain,
			SSLConnection,
			SleepAfterClose,
			ExpandMultiValueRows,
			CacheMetaDataOnConnection,
			AppendParameterMarker,
			UOReserved2,
			ThrowMismatchDataTypeException,
			UseIPv6,
			NativeFetch,
			NativeConcurrency,
			UseFastGetRecordID,
			UseATSelect,
			IsTerminalServer,
			SessionIDAsIPAddress,
			SslProtocols,
			ExecuteSQLTAB,
			AllowNonExistentID,
			NLSMapName,
			NLSLocaleName,
			ConvertDateFormat,
			/// <summary>
			/// Not a keyword: its value equals the number of keywords and sizes _validKeywords, so
			/// it must stay last.
			/// </summary>
			LastCount,
		};

        /// <summary>
        /// Any slot left unassigned here stays null. These spellings must also match the keys the
        /// property setters pass to SetValue, or Remove and ShouldSerialize will look under a
        /// different name than the one the value was stored under.
        /// </summary>
        private static string[] InitKeywords()
		{
			// Note that the U2ConnectionStringBuilder does not conform to the alias/synonym rules for string storage
			string[] tmp = new string[(int)Keywords.LastCount];
			tmp[(int)Keywords.Database] = "Database";
			tmp[(int)Keywords.User_ID] = "User ID";
			tmp[(int)Keywords.Password] = "Password";
			tmp[(int)Keywords.Server] = "Server";
			tmp[(int)Keywords.ConnectionLifetime] = "Connection Lifetime";
			tmp[(int)Keywords.ConnectionReset] = "Connection Reset";
			tmp[(int)Keywords.Enlist] = "Enlist";
			tmp[(int)Keywords.MaxPoolSize] = "Max Pool Size";
			tmp[(int)Keywords.MinPoolSize] = "Min Pool Size";
			tmp[(int)Keywords.PersistSecurityInfo] = "Persist Security Info";
			tmp[(int)Keywords.ConnStrPwdEncrypt] = "ConnStrPwdEncrypt";
			tmp[(int)Keywords.Pooling] = "Pooling";
			tmp[(int)Keywords.Connect_Timeout] = "Connect_Timeout";
			tmp[(int)Keywords.QueryTimeout] = "QueryTimeout";
			tmp[(int)Keywords.IsolationLevel] = "IsolationLevel";
			tmp[(int)Keywords.DBName] = "DBName";
			tmp[(int)Keywords.ServerType] = "ServerType";
			tmp[(int)Keywords.NamedParameters] = "NamedParameters";
			tmp[(int)Keywords.CodePage] = "CodePage";
			tmp[(int)Keywords.WalletID] = "WalletID";
			tmp[(int)Keywords.WalletPwd] = "WalletPwd";
			tmp[(int)Keywords.FirstNormalForm] = "FirstNormalForm";
			tmp[(int)Keywords.AccessMode] = "AccessMode";
			tmp[(int)Keywords.RpcServiceType] = "RpcServiceType";
			// These two canonical names are upper case. Lookups ignore case, but the base store
			// and ToString output use this spelling.
			tmp[(int)Keywords.MaxFetchCols] = "MAXFETCHCOLS";
			tmp[(int)Keywords.MaxFetchBuff] = "MAXFETCHBUFF";
			tmp[(int)Keywords.UseSameSocketOnClose] = "UseSameSocketOnClose";
			tmp[(int)Keywords.UseMDM] = "UseMDM";
			tmp[(int)Keywords.ClientCertificatePath] = "ClientCertificatePath";
			tmp[(int)Keywords.SslIgnoreCertificateNameMismatch] = "SslIgnoreCertificateNameMismatch";
			tmp[(int)Keywords.SslCheckCertificateRevocation] = "SslCheckCertificateRevocation";
			tmp[(int)Keywords.SslIgnoreIncompleteCertificateChain] = "SslIgnoreIncompleteCertificateChain";
			tmp[(int)Keywords.SSLConnection] = "SSLConnection";
			tmp[(int)Keywords.SleepAfterClose] = "SleepAfterClose";
			tmp[(int)Keywords.ExpandMultiValueRows] = "ExpandMultiValueRows";
			tmp[(int)Keywords.CacheMetaDataOnConnection] = "CacheMetaDataOnConnection";
			tmp[(int)Keywords.AppendParameterMarker] = "AppendParameterMarker";
			tmp[(int)Keywords.UOReserved2] = "UOReserved2";
			tmp[(int)Keywords.ThrowMismatchDataTypeException] = "ThrowMismatchDataTypeException";
			tmp[(int)Keywords.UseIPv6] = "UseIPv6";
			tmp[(int)Keywords.NativeFetch] = "NativeFetch";
			tmp[(int)Keywords.NativeConcurrency] = "NativeConcurrency";
			tmp[(int)Keywords.UseFastGetRecordID] = "UseFastGetRecordID";
			tmp[(int)Keywords.UseATSelect] = "UseATSelect";
			tmp[(int)Keywords.IsTerminalServer] = "IsTerminalServer";
			tmp[(int)Keywords.SessionIDAsIPAddress] = "SessionIDAsIPAddress";
			tmp[(int)Keywords.SslProtocols] = "SslProtocols";
			tmp[(int)Keywords.ExecuteSQLTAB] = "ExecuteSQLTAB";
			tmp[(int)Keywords.AllowNonExistentID] = "AllowNonExistentID";
			tmp[(int)Keywords.NLSMapName] = "NLSMapName";
			tmp[(int)Keywords.NLSLocaleName] = "NLSLocaleName";
			tmp[(int)Keywords.ConvertDateFormat] = "ConvertDateFormat";
			return tmp;
		}

		private static Dictionary<string, Keywords> InitHash()
		{
			// 73 is only an initial capacity; the table grows if more spellings are added.
			// InvariantCultureIgnoreCase lets "connect timeout" and "CONNECT TIMEOUT" both resolve
			// to Connect_Timeout.
			Dictionary<string, Keywords> hash = new Dictionary<string, Keywords>(73, StringComparer.InvariantCultureIgnoreCase);
			hash.Add("Database", Keywords.Database);
			// Several spellings map to one keyword. Whichever is used, the setter stores the value
			// under the single canonical name, so "uid=bob" comes back as "User ID=bob".
			hash.Add("UserID", Keywords.User_ID);
			hash.Add("User ID", Keywords.User_ID);
			hash.Add("uid", Keywords.User_ID);
			hash.Add("Password", Keywords.Password);
			hash.Add("pwd", Keywords.Password);
			hash.Add("Server", Keywords.Server);
			hash.Add("Connection Lifetime", Keywords.ConnectionLifetime);
			hash.Add("Connection Reset", Keywords.ConnectionReset);
			hash.Add("Enlist", Keywords.Enlist);
			hash.Add("Max Pool Size", Keywords.MaxPoolSize);
			hash.Add("Min Pool Size", Keywords.MinPoolSize);
			hash.Add("PersistSecurityInfo", Keywords.PersistSecurityInfo);
			hash.Add("Persist Security Info", Keywords.PersistSecurityInfo);
			hash.Add("ConnStrPwdEncrypt", Keywords.ConnStrPwdEncrypt);
			hash.Add("Pooling", Keywords.Pooling);
			// Three spellings are accepted for the connect timeout, while the canonical form
			// written back keeps the underscore.
			hash.Add("ConnectTimeout", Keywords.Connect_Timeout);
			hash.Add("Connect_Timeout", Keywords.Connect_Timeout);
			hash.Add("Connect Timeout", Keywords.Connect_Timeout);
			hash.Add("QueryTimeout", Keywords.QueryTimeout);
			hash.Add("Query Timeout", Keywords.QueryTimeout);
			hash.Add("IsolationLevel", Keywords.IsolationLevel);
			hash.Add("Isolation Level", Keywords.IsolationLevel);
			hash.Add("DBName", Keywords.DBName);
			hash.Add("ServerType", Keywords.ServerType);
			hash.Add("NamedParameters", Keywords.NamedParameters);
			hash.Add("CodePage", Keywords.CodePage);
			hash.Add("WalletID", Keywords.WalletID);
			hash.Add("WalletPwd", Keywords.WalletPwd);
			hash.Add("FirstNormalForm", Keywords.FirstNormalForm);
			hash.Add("AccessMode", Keywords.AccessMode);
			hash.Add("RpcServiceType", Keywords.RpcServiceType);
			hash.Add("MAXFETCHCOLS", Keywords.MaxFetchCols);
			hash.Add("MAXFETCHBUFF", Keywords.MaxFetchBuff);
			hash.Add("UseSameSocketOnClose", Keywords.UseSameSocketOnClose);
			hash.Add("UseMDM", Keywords.UseMDM);
			hash.Add("ClientCertificatePath", Keywords.ClientCertificatePath);
			hash.Add("SslIgnoreCertificateNameMismatch", Keywords.SslIgnoreCertificateNameMismatch);
			hash.Add("SslCheckCertificateRevocation", Keywords.SslCheckCertificateRevocation);
			hash.Add("SslIgnoreIncompleteCertificateChain", Keywords.SslIgnoreIncompleteCertificateChain);
			hash.Add("SSLConnection", Keywords.SSLConnection);
			hash.Add("SleepAfterClose", Keywords.SleepAfterClose);
			hash.Add("ExpandMultiValueRows", Keywords.ExpandMultiValueRows);
			hash.Add("CacheMetaDataOnConnection", Keywords.CacheMetaDataOnConnection);
			hash.Add("AppendParameterMarker", Keywords.AppendParameterMarker);
			hash.Add("UOReserved2", Keywords.UOReserved2);
			hash.Add("ThrowMismatchDataTypeException", Keywords.ThrowMismatchDataTypeException);
			hash.Add("UseIPv6", Keywords.UseIPv6);
			hash.Add("NativeFetch", Keywords.NativeFetch);
			hash.Add("NativeConcurrency", Keywords.NativeConcurrency);
			hash.Add("UseFastGetRecordID", Keywords.UseFastGetRecordID);
			hash.Add("UseATSelect", Keywords.UseATSelect);
			hash.Add("IsTerminalServer", Keywords.IsTerminalServer);
			hash.Add("SessionIDAsIPAddress", Keywords.SessionIDAsIPAddress);
			hash.Add("SslProtocols", Keywords.SslProtocols);
			hash.Add("ExecuteSQLTAB", Keywords.ExecuteSQLTAB);
			hash.Add("AllowNonExistentID", Keywords.AllowNonExistentID);
			hash.Add("NLSMapName", Keywords.NLSMapName);
			hash.Add("NLSLocaleName", Keywords.NLSLocaleName);
			hash.Add("ConvertDateFormat", Keywords.ConvertDateFormat);
			return hash;
		}
		
		/// <summary>
		/// Chains to the string constructor with null, which skips parsing and already sets the
		/// construction flag before this body runs.
		/// </summary>
		public U2ConnectionStringBuilder() : this(null)
		{
			pdApiEntry(460);
			_bDoneConstructor = true;
			pdApiExit(460);
		}

		/// <summary>
		/// False while a constructor runs. Assigning base.ConnectionString makes the base class
		/// clear the store and feed each pair back through the overridden members. Clear checks
		/// this flag so that it skips resetting fields during that window, when they still hold
		/// their initializer defaults.
		/// </summary>
		private bool _bDoneConstructor = false;

		/// <summary>
		/// Fields without initializers start at null, false or 0. String getters such as Database
		/// map null to an empty string, and the Reset branches put these fields back to the same
		/// null, false or 0 values.
		/// </summary>
		private string _Database;
		private string _UserID;
		private string _Password;
		private string _Server;
		private bool _ConnectionReset;
		private bool _Pooling;
		private bool _PersistSecurityInfo;
		private string _IsolationLevel;
		private string _DBName;
		private int _CodePage;
		private bool _UseSameSocketOnClose;
		private bool _UseMDM;
		private bool _SslIgnoreCertificateNameMismatch;
		private bool _SslCheckCertificateRevocation;
		private bool _SslIgnoreIncompleteCertificateChain;
		private bool _SSLConnection;
		private int _SleepAfterClose;
		private bool _ExpandMultiValueRows;
		private bool _AppendParameterMarker;
		private bool _ThrowMismatchDataTypeException;
		private bool _UseIPv6;
		private bool _UseATSelect;
		private bool _IsTerminalServer;
		private bool _SessionIDAsIPAddress;
		private bool _AllowNonExistentID;
		private bool _ConvertDateFormat;

		// NDP specific override for defaults
		private int	_MinPoolSize = 1;
		/// <summary>
		/// The defaults below are repeated literally in the Reset branches of PerformAction. If one
		/// is changed here without the matching Reset branch, Clear and Remove restore a different
		/// value than a new instance starts with.
		/// </summary>
		private int _MaxPoolSize = 10;
		private int _ConnectTimeout = 60;       // in seconds
		private int _ConnectionLifetime = 60;   // in seconds
		private bool _Enlist = true;
		private bool _ConnStrPwdEncrypt = true;
		/// <summary>
		/// -1 is reachable only as the initial or reset value, since the QueryTimeout setter
		/// rejects every negative number.
		/// </summary>
		private int _QueryTimeout = -1;
		private string _ServerType = "";
		private bool _NamedParameters = true;
		private string _WalletID = "";
		private string _WalletPwd = "";
		private bool _FirstNormalForm = true;
		private string _AccessMode = "Uci";
		private string _RpcServiceType = "defcs";
		private int _MaxFetchCols = 400;
		private int _MaxFetchBuff = 8192;
		private string _ClientCertificatePath = "";
		private bool _CacheMetaDataOnConnection = true;
		private string _UOReserved2 = "";
		private bool _NativeConcurrency = true;
		private bool _UseFastGetRecordID = true;
		private int _NativeFetch = 10000;
		private string _SslProtocols = "Tls";
		private bool _ExecuteSQLTAB = true;
		private string _NLSMapName = "";
		private string _NLSLocaleName = "";

		/// <summary>
		/// Null and empty strings are both skipped, leaving every field at its default. Otherwise
		/// the base setter parses the text and sends each name/value pair through the overridden
		/// indexer. An unknown keyword, or a value that fails a property check, therefore throws
		/// out of the constructor.
		/// </summary>
		public U2ConnectionStringBuilder(string connectionString)
		{
			pdApiEntry(461);
			if (null != connectionString)
			{
				if (0 < connectionString.Length)
				{
					base.ConnectionString = connectionString;
				}
			}
			_bDoneConstructor = true;
			pdApiExit(461);
		}

		/// <summary>
		/// Both accessors translate the incoming name through GetIndex, which throws for null or
		/// unrecognized names, so every alias reaches the same field.
		/// </summary>
		public override object this[string keyword]
		{
			get
			{
				pdApiEntry(583);
				pdApiExit(583);
				// Reads the typed field rather than the base store, so a keyword that was never
				// set still returns its default, for example 10 for "Max Pool Size".
				return GetKeywordValue(GetIndex(keyword));
			}
			set
			{
				pdApiEntry(584);
				// A null value means removal rather than assignment. On this path an unknown name
				// makes Remove return false instead of throwing, while a non-null value for the
				// same name throws in GetIndex.
				if (null != value) 
				{
					Keywords index = GetIndex(keyword);
					// PerformAction converts the object to the keyword's type and assigns through
					// the typed property, so the range checks in those setters apply to indexer
					// writes too.
					PerformAction(index, value, ActionType.SetKeyword);
				} 
				else
				{
					Remove(keyword);
				}
				pdApiExit(584);
			}
		}


		/// <summary>
		/// The getter maps a null field to an empty string. The setter writes the base store first
		/// and the field second. SetValue(string, string) throws on null, so assigning null throws
		/// before the field changes; most string properties below follow this pattern.
		/// </summary>
		[DisplayName("Database")]
		[U2Description("U2ConnectionStringBuilder_Database")]
		[U2Category("U2ConnectionStringBuilder_Category_Source")]
		[RefreshProperties(RefreshProperties.All)]
		public string Database
		{
			get {
				pdApiEntry(589);
				pdApiExit(589);
				if (null == _Database) return "";
				return _Database;
			}
			set
			{
				pdApiEntry1(590,
					PD_TYPE_STRING, 0, value);
				SetValue("Database", value);
				_Database = value;
				pdApiExit(590);
			}
		}

		/// <summary>
		/// Stored under the canonical name "User ID", whichever alias the caller used.
		/// </summary>
		[DisplayName("UserID")]
		[U2Description("U2ConnectionStringBuilder_UserID")]
		[U2Category("U2ConnectionStringBuilder_Category_Security")]
		[RefreshProperties(RefreshProperties.All)]
		public string UserID
		{
			get {
				pdApiEntry(462);
				pdApiExit(462);

				if (null == _UserID) return "";
				return _UserID;
			}
			set
			{
				pdApiEntry1(463,
					PD_TYPE_STRING, 0, value);
				SetValue("User ID", value);
				_UserID = value;
				pdApiExit(462);
			}
		}

		/// <summary>
		/// The field and the base store hold the encoded form produced by
		/// ProcessSpecialCharsInPassword; only this getter and ToString decode it. For example,
		/// assigning "a b" stores a, then the word space followed by the fixed suffix, then b, and
		/// the getter returns "a b" again.
		/// </summary>
		[DisplayName("Password")]
		[PasswordPropertyText(true)]
		[U2Description("U2ConnectionStringBuilder_Password")]
		[U2Category("U2ConnectionStringBuilder_Category_Security")]
		[RefreshProperties(RefreshProperties.All)]
		public string Password
		{
			get 
			{
				pdApiEntry(587);
				pdApiExit(587);

				if (null == _Password)
				{
					return "";
				}

				return ProcessSpecialCharsInPassword(_Password, PASS_DECODE);
			} // end get
			set {
				pdApiEntry(588);
				// Unlike the other string setters, null here becomes an empty password instead of
				// throwing.
				value = (null == value) ? "" : value;
				// Encoding an already encoded value leaves it unchanged, because the marker words
				// contain no spaces or quotes. PerformAction relies on this when it encodes a
				// second time.
				value = ProcessSpecialCharsInPassword(value, PASS_ENCODE);
				SetValue("Password", value);    
				_Password = value;
				pdApiExit(588);
			} // end set
		} // end public string Password


		/// <summary>
		/// Both accessors also pass _Server to U2Trace.PDExit1 through pdApiExit1 on every get and
		/// set.
		/// </summary>
		[DisplayName("Server")]
		[U2Description("U2ConnectionStringBuilder_Server")]
		[U2Category("U2ConnectionStringBuilder_Category_Source")]
		[RefreshProperties(RefreshProperties.All)]
		public string Server
		{
			get {
				pdApiEntry(591);
				pdApiExit1(591, 0, PD_TYPE_STRING, 0, _Server );			 
				if (null == _Server) return "";
				return _Server;
			}
			set {
				pdApiEntry1(592,
					PD_TYPE_STRING, 0, value);
				SetValue("Server", value);
				_Server = value;
				pdApiExit1(592, 0, PD_TYPE_STRING, 0, _Server );	

			}
		}

		/// <summary>
		/// Defaults to false, the field's implicit value, and Reset also restores false. Bool
		/// values reach the base store as the text True or False.
		/// </summary>
		[DisplayName("Pooling")]
		[U2Description("U2ConnectionStringBuilder_Pooling")]
		[U2Category("U2ConnectionStringBuilder_Category_Pooling")]
		[RefreshProperties(RefreshProperties.All)]
		public bool Pooling
		{
			get {
				pdApiEntry(593);
				pdApiExit(593);
				return _Pooling;
			}
			set {
				pdApiEntry1(594,
					PD_TYPE_STRING, 0, value);
				SetValue("Pooling", value);
				_Pooling = value;
				pdApiExit(594);
			}
		}

		/// <summary>
		/// Negative values throw before the store or field changes; zero is accepted. The default
		/// and reset value is 1.
		/// </summary>
		[DisplayName("Min Pool Size")]
		[U2Description("U2ConnectionStringBuilder_MinPoolSize")]
		[U2Category("U2ConnectionStringBuilder_Category_Pooling")]
		[RefreshProperties(RefreshProperties.All)]
		public int MinPoolSize
		{
			get {
				pdApiEntry(595);
				pdApiExit(595);
				return _MinPoolSize;
			}
			set {
				pdApiEntry1(596,
					PD_TYPE_STRING, 0, value);
				if (value < 0) throw ADP.InvalidConnectionOption("Min Pool Size");
				SetValue("Min Pool Size", value);
				_MinPoolSize = value;
				pdApiExit(596);

			}
		}

		/// <summary>
		/// Same nonnegative check as MinPoolSize. The default and reset value is 10.
		/// </summary>
		[DisplayName("Max Pool Size")]
		[U2Description("U2ConnectionStringBuilder_MaxPoolSize")]
		[U2Category("U2ConnectionStringBuilder_Category_Pooling")]
		[RefreshProperties(RefreshProperties.All)]
		public int MaxPoolSize
		{
			get {
				pdApiEntry(597);
				pdApiExit(597);
				return _MaxPoolSize;
			}
			set {
				pdApiEntry1(598,
					PD_TYPE_STRING, 0, value);
				if (value < 0) throw ADP.InvalidConnectionOption("Max Pool Size");
				SetValue("Max Pool Size", value);
				_MaxPoolSize = value;
				pdApiExit(598);
			}
		}

		/// <summary>
		/// Defaults and resets to false.
		/// </summary>
		[DisplayName("Connection Reset")]
		[U2Description("U2ConnectionStringBuilder_ConnectionReset")]
		[U2Category("U2ConnectionStringBuilder_Category_Pooling")]
		[RefreshProperties(RefreshProperties.All)]
		public bool ConnectionReset
		{
			get {
				pdApiEntry(601);
				pdApiExit(601);
				return _ConnectionReset;
			}
			set {
				pdApiEntry1(602,
					PD_TYPE_STRING, 0, value);
				SetValue("Connection Reset", value);
				_ConnectionReset = value;
				pdApiExit(602);
			}
		}

		/// <summary>
		/// Accepts -1 and any larger value; -2 or below throws. The default and reset value is 60,
		/// in seconds per the field comment. The property is spelled ConnectionLifeTime while its
		/// keyword is Connection Lifetime.
		/// </summary>
		[DisplayName("Connection Lifetime")]
		[U2Description("U2ConnectionStringBuilder_ConnectionLifetime")]
		[U2Category("U2ConnectionStringBuilder_Category_Pooling")]
		[RefreshProperties(RefreshProperties.All)]
		public int ConnectionLifeTime
		{
			get {
				pdApiEntry(603);
				pdApiExit(603);
				return _ConnectionLifetime;
			}
			set {
				pdApiEntry1(604,
					PD_TYPE_STRING, 0, value);
				if (value < -1) throw ADP.InvalidConnectionOption("Connection Lifetime");
				SetValue("Connection Lifetime", value);
				_ConnectionLifetime = value;
				pdApiExit(604);
			}
		}

		/// <summary>
		/// Hidden from property grids by Browsable(false), but still reachable through the indexer
		/// and connection strings. Defaults and resets to true.
		/// </summary>
		[Browsable(false)]
		[DisplayName("Enlist")]
		[U2Description("U2ConnectionStringBuilder_Enlist")]
		[U2Category("U2ConnectionStringBuilder_Category_Pooling")]
		[RefreshProperties(RefreshProperties.All)]
		public bool Enlist
		{
			get {
				pdApiEntry(605);
				pdApiExit(605);
				return _Enlist;
			}
			set {
				pdApiEntry1(606,
					PD_TYPE_STRING, 0, value);
				SetValue("Enlist", value);
				_Enlist = value;
				pdApiExit(606);
			}
		}

		/// <summary>
		/// Accepts both PersistSecurityInfo and Persist Security Info as input, but always writes
		/// the spaced form to the store.
		/// </summary>
		[DisplayName("PersistSecurityInfo")]
		[U2Description("U2ConnectionStringBuilder_PersistSecurityInfo")]
		[U2Category("U2ConnectionStringBuilder_Category_Security")]
		[RefreshProperties(RefreshProperties.All)]
		public bool PersistSecurityInfo
		{
			get {
				pdApiEntry(607);
				pdApiExit(607);
				return _PersistSecurityInfo;
			}
			set {
				pdApiEntry1(608,
					PD_TYPE_STRING, 0, value);
				SetValue("Persist Security Info", value);
				_PersistSecurityInfo = value;
				pdApiExit(608);
			}
		}

		/// <summary>
		/// Hidden from the designer and carries no display metadata. Defaults and resets to true.
		/// </summary>
		[Browsable(false)]
		public bool ConnStrPwdEncrypt
		{
			get {
				pdApiEntry(609);
				pdApiExit(609);
				return _ConnStrPwdEncrypt;
			}
			set {
				pdApiEntry1(610,
					PD_TYPE_STRING, 0, value);
				SetValue("ConnStrPwdEncrypt", value);
				_ConnStrPwdEncrypt = value;
				pdApiExit(610);
			}
		}

		/// <summary>
		/// The valid range is 0 to 32767 inclusive; 32768 or -1 throws before anything is stored.
		/// The default and reset value is 60.
		/// </summary>
		[DisplayName("Connect_Timeout")]
		[U2Description("U2ConnectionStringBuilder_ConnectionTimeout")]
		[U2Category("U2ConnectionStringBuilder_Category_Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public int Connect_Timeout
		{
			get {
				pdApiEntry(599);
				pdApiExit(599);
				return _ConnectTimeout;
			}
			set {
				pdApiEntry1(600,
					PD_TYPE_STRING, 0, value);

				if (value < 0 || value > 32767) throw ADP.InvalidConnectionOption("Connect_Timeout");
				SetValue("Connect_Timeout", value);
				_ConnectTimeout = value;
				pdApiExit(600);
			}
		}

		/// <summary>
		/// Zero and positive values are accepted. The -1 default cannot be assigned back through
		/// this setter; only Clear or Remove restore it.
		/// </summary>
		[DisplayName("QueryTimeout")]
		[U2Description("U2ConnectionStringBuilder_QueryTimeout")]
		[U2Category("U2ConnectionStringBuilder_Category_Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public int QueryTimeout
		{
			get {
				pdApiEntry(1119);
				pdApiExit(1119);
				return _QueryTimeout; 
			}
			set {
				pdApiEntry1(1120,
					PD_TYPE_STRING, 0, value);

				if (value < 0 ) throw ADP.InvalidConnectionOption("QueryTimeout");
				SetValue("QueryTimeout", value);
			
				_QueryTimeout = value;
				pdApiExit(1120);
			}
		}

		/// <summary>
		/// Kept as a plain string. The getter maps null to an empty string, and Reset sets the
		/// field back to null.
		/// </summary>
		[Browsable(false)]
		[DisplayName("IsolationLevel")]
		[U2Description("U2ConnectionStringBuilder_IsolationLevel")]
		[U2Category("U2ConnectionStringBuilder_Category_Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public string IsolationLevel
		{
			get {
				pdApiEntry(613);
				pdApiExit(613);
				if (null == _IsolationLevel) 
				{
					return "";
				}
				return _IsolationLevel;
			}
			set {
				pdApiEntry1(614, PD_TYPE_STRING, 0, value);
				SetValue("IsolationLevel", value);
				_IsolationLevel = value;
				pdApiExit(614);
			}
		}

		/// <summary>
		/// This and the following SSL and certificate properties make no trace calls. Their setters
		/// write the base store and then the field, and the boolean ones default and reset to
		/// false.
		/// </summary>
		[DisplayName("SslIgnoreIncompleteCertificateChain")]
		[U2Description("U2ConnectionStringBuilder_SslIgnoreIncompleteCertificateChain")]
		[U2Category("U2ConnectionStringBuilder_Category_Security")]
		[RefreshProperties(RefreshProperties.All)]
		public bool SslIgnoreIncompleteCertificateChain
		{
			get
			{
				return (_SslIgnoreIncompleteCertificateChain);
			}
			set
			{
				SetValue("SslIgnoreIncompleteCertificateChain", value);
				_SslIgnoreIncompleteCertificateChain = value;
			} // end set
		} // end public bool SslIgnoreIncompleteCertificateChain

		[DisplayName("SslCheckCertificateRevocation")]
		[U2Description("U2ConnectionStringBuilder_SslCheckCertificateRevocation")]
		[U2Category("U2ConnectionStringBuilder_Category_Security")]
		[RefreshProperties(RefreshProperties.All)]
		public bool SslCheckCertificateRevocation
		{
			get
			{
				return (_SslCheckCertificateRevocation);
			}
			set
			{
				SetValue("SslCheckCertificateRevocation", value);
				_SslCheckCertificateRevocation = value;
			} // end set
		} // end public bool SslCheckCertificateRevocation

		[DisplayName("SslIgnoreCertificateNameMismatch")]
		[U2Description("U2ConnectionStringBuilder_SslIgnoreCertificateNameMismatch")]
		[U2Category("U2ConnectionStringBuilder_Category_Security")]
		[RefreshProperties(RefreshProperties.All)]
		public bool SslIgnoreCertificateNameMismatch
		{
			get
			{
				return (_SslIgnoreCertificateNameMismatch);
			}
			set
			{
				SetValue("SslIgnoreCertificateNameMismatch", value);
				_SslIgnoreCertificateNameMismatch = value;
			} // end set
		} // end public bool SslIgnoreCertificateNameMismatch

		[DisplayName("SSLConnection")]
		[U2Description("U2ConnectionStringBuilder_Security")]
		[U2Category("U2ConnectionStringBuilder_Category_Security")]
		[RefreshProperties(RefreshProperties.All)]
		public bool SSLConnection
		{
			get 
			{
				return (_SSLConnection);
			}
			set 
			{
				SetValue("SSLConnection", value);
				_SSLConnection = value;
			} // end set
		} // end public bool SSLConnection

		/// <summary>
		/// Assigning null throws from SetValue. The default and reset value is an empty string.
		/// </summary>
		[DisplayName("ClientCertificatePath")]
		[U2Description("U2ConnectionStringBuilder_Security")]
		[U2Category("U2ConnectionStringBuilder_Category_Security")]
		[RefreshProperties(RefreshProperties.All)]
		public string ClientCertificatePath
		{
			get 
			{
				return (_ClientCertificatePath);
			}
			set 
			{
				SetValue("ClientCertificatePath", value);
				_ClientCertificatePath = value;
			} // end set
		} // end public string ClientCertificatePath

		/// <summary>
		/// Separate from Database: each has its own keyword, field and stored entry, and setting
		/// one does not touch the other.
		/// </summary>
		[DisplayName("DBName")]
		[U2Description("U2ConnectionStringBuilder_DBName")]
		[U2Category("U2ConnectionStringBuilder_Category_SchemaKeywords")]
		[RefreshProperties(RefreshProperties.All)]
		public string DBName
		{
			get {
				pdApiEntry(1127);
				pdApiExit(1127);
				if (null == _DBName) return "";
				return _DBName;
			}
			set {
				pdApiEntry1(1128,
					PD_TYPE_STRING, 0, value);
				SetValue("DBName", value);
				_DBName = value;
				pdApiExit(1128);
			}
		}

		/// <summary>
		/// Has no designer attributes. Defaults and resets to an empty string, and null throws from
		/// SetValue.
		/// </summary>
		public string ServerType
		{
			get {
				pdApiEntry(1345);
				pdApiExit(1345);
				return _ServerType;
			}
			set {
				pdApiEntry1(1346,
					PD_TYPE_STRING, 0, value);
				SetValue("ServerType", value);
				_ServerType = value;
				pdApiExit(1346);
			}
		}

		/// <summary>
		/// Defaults and resets to true.
		/// </summary>
		[DisplayName("NamedParameters")]
		[U2Description("U2ConnectionStringBuilder_NamedParameters")]
		[U2Category("U2ConnectionStringBuilder_Category_Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public bool NamedParameters
		{
			get {
				pdApiEntry(1291);
				pdApiExit(1291);
				return _NamedParameters;
			}
			set {
				pdApiEntry1(1292,
					PD_TYPE_SINT, 0, value);
				SetValue("NamedParameters", value);
				_NamedParameters = value;
				pdApiExit(1292);
			}
		}

		/// <summary>
		/// Defaults and resets to false.
		/// </summary>
		[DisplayName("AppendParameterMarker")]
		[U2Description("U2ConnectionStringBuilder_AppendParameterMarker")]
		[U2Category("U2ConnectionStringBuilder_Category_Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public bool AppendParameterMarker
		{
			get {
				return _AppendParameterMarker;
			}
			set {
				SetValue("AppendParameterMarker", value);
				_AppendParameterMarker = value;
			}
		}

		/// <summary>
		/// ConvertToString is called here only for its null check: it throws for null before
		/// anything is stored. The default and reset value is an empty string.
		/// </summary>
		public string UOReserved2
		{
			get {
				return _UOReserved2;
			}
			set {
				ConvertToString(value);
				SetValue("UOReserved2", value);
				_UOReserved2 = value;
			}
		}

		/// <summary>
		/// Defaults and resets to false.
		/// </summary>
		[DisplayName("ExpandMultiValueRows")]
		[U2Description("U2ConnectionStringBuilder_ExpandMultiValueRows")]
		[U2Category("U2ConnectionStringBuilder_Category_Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public bool ExpandMultiValueRows
		{
			get {
				return _ExpandMultiValueRows;
			}
			set {
				SetValue("ExpandMultiValueRows", value);
				_ExpandMultiValueRows = value;
			}
		}

		/// <summary>
		/// Defaults and resets to true.
		/// </summary>
		[DisplayName("CacheMetaDataOnConnection")]
		[U2Description("U2ConnectionStringBuilder_CacheMetaDataOnConnection")]
		[U2Category("U2ConnectionStringBuilder_Category_Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public bool CacheMetaDataOnConnection
		{
			get {
				return _CacheMetaDataOnConnection;
			}
			set {
				SetValue("CacheMetaDataOnConnection", value);
				_CacheMetaDataOnConnection = value;
			}
		}

		/// <summary>
		/// The default and reset value is 0.
		/// </summary>
		[DisplayName("SleepAfterClose")]
		[U2Description("U2ConnectionStringBuilder_SleepAfterClose")]
		[U2Category("U2ConnectionStringBuilder_Category_Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public int SleepAfterClose
		{
			get {
				return _SleepAfterClose;
			}
			set {
				SetValue("SleepAfterClose", value);
				_SleepAfterClose = value;
			}
		}

		/// <summary>
		/// The default and reset value is 0.
		/// </summary>
		[DisplayName("CodePage")]
		[U2Description("U2ConnectionStringBuilder_CodePage")]
		[U2Category("U2ConnectionStringBuilder_Category_Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public int CodePage
		{
			get {
				pdApiEntry(1394);
				pdApiExit(1394);
				return _CodePage;
			}
			set {
				pdApiEntry1(1395,
					PD_TYPE_STRING, 0, value);
				SetValue("CodePage", value);
				_CodePage = value;
				pdApiExit(1395);
			}
		}

		/// <summary>
		/// Null throws from SetValue. The default and reset value is an empty string.
		/// </summary>
		[DisplayName("WalletID")]
		[U2Description("U2ConnectionStringBuilder_WalletID")]
		[U2Category("U2ConnectionStringBuilder_Category_Security")]
		[RefreshProperties(RefreshProperties.All)]
		public string WalletID
		{
			get {
				pdApiEntry(1396);
				pdApiExit(1396);
				return _WalletID;
			}
			set {
				pdApiEntry1(1397,
					PD_TYPE_STRING, 0, value);
				SetValue("WalletID", value);
				_WalletID = value;
				pdApiExit(1397);
			}
		}

		/// <summary>
		/// Stored as given; unlike Password, it is not passed through
		/// ProcessSpecialCharsInPassword.
		/// </summary>
		[DisplayName("WalletPwd")]
		[U2Description("U2ConnectionStringBuilder_WalletPwd")]
		[U2Category("U2ConnectionStringBuilder_Category_Security")]
		[RefreshProperties(RefreshProperties.All)]
		public string WalletPwd
		{
			get {
				pdApiEntry(1398);
				pdApiExit(1398);
				return _WalletPwd;
			}
			set {
				pdApiEntry1(1399,
					PD_TYPE_STRING, 0, value);
				SetValue("WalletPwd", value);
				_WalletPwd = value;
				pdApiExit(1399);
			}
		}

		/// <summary>
		/// Defaults and resets to true.
		/// </summary>
		[DisplayName("FirstNormalForm")]
		[U2Description("U2ConnectionStringBuilder_FirstNormalForm")]
		[U2Category("U2ConnectionStringBuilder_Category_Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public bool FirstNormalForm
		{
			get {
				return _FirstNormalForm;
			} // end get
			set {
				SetValue("FirstNormalForm", value);
				_FirstNormalForm = value;
			}
		} // end public bool FirstNormalForm

		/// <summary>
		/// Null is written to the base store as an empty string, since SetValue(string) rejects
		/// null, while the field receives the value as given. The default and reset value is Uci.
		/// </summary>
		[DisplayName("AccessMode")]
		[U2Description("U2ConnectionStringBuilder_AccessMode")]
		[U2Category("U2ConnectionStringBuilder_Category_Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public string AccessMode
		{
			get {
				return _AccessMode;
			} // end get
			set {
				SetValue("AccessMode", value ?? "");
				_AccessMode = value;
			}
		} // end public string AccessMode

		/// <summary>
		/// Same null handling as AccessMode. The default and reset value is defcs.
		/// </summary>
		[DisplayName("RpcServiceType")]
		[U2Description("U2ConnectionStringBuilder_RpcServiceType")]
		[U2Category("U2ConnectionStringBuilder_Category_Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public string RpcServiceType
		{
			get {
				return _RpcServiceType;
			} // end get
			set {
				SetValue("RpcServiceType", value ?? "");
				_RpcServiceType = value;
			}
		} // end public string RpcServiceType

		/// <summary>
		/// Same null handling as AccessMode. Kept as text and not parsed here; the default and
		/// reset value is Tls.
		/// </summary>
		[DisplayName("SslProtocols")]
		[U2Description("U2ConnectionStringBuilder_SslProtocols")]
		[U2Category("U2ConnectionStringBuilder_Category_Security")]
		[RefreshProperties(RefreshProperties.All)]
		public string SslProtocols
		{
			get {
				return _SslProtocols;
			}
			set {
				SetValue("SslProtocols", value ?? "");
				_SslProtocols = value;
			}
		}

		/// <summary>
		/// The default and reset value is 400, written under the upper-case name MAXFETCHCOLS.
		/// </summary>
		[DisplayName("MAXFETCHCOLS")]
		[U2Description("U2ConnectionStringBuilder_MaxFetchCols")]
		[U2Category("U2ConnectionStringBuilder_Category_Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public int MaxFetchCols
		{
			get {
				return _MaxFetchCols;
			} // end get
			set {
				SetValue("MAXFETCHCOLS", value);
				_MaxFetchCols = value;
			}
		} // end public int MaxFetchCols

		/// <summary>
		/// The default and reset value is 8192, written under the upper-case name MAXFETCHBUFF.
		/// </summary>
		[DisplayName("MAXFETCHBUFF")]
		[U2Description("U2ConnectionStringBuilder_MaxFetchBuff")]
		[U2Category("U2ConnectionStringBuilder_Category_Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public int MaxFetchBuff
		{
			get {
				return _MaxFetchBuff;
			} // end get
			set {
				SetValue("MAXFETCHBUFF", value);
				_MaxFetchBuff = value;
			}
		} // end public int MaxFetchBuff


		/// <summary>
		/// Defaults and resets to false.
		/// </summary>
		[DisplayName("UseSameSocketOnClose")]
		[U2Description("U2ConnectionStringBuilder_UseSameSocketOnClose")]
		[U2Category("U2ConnectionStringBuilder_Category_Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public bool UseSameSocketOnClose
		{
			get {
				return _UseSameSocketOnClose;
			} // end get
			set {
				SetValue("UseSameSocketOnClose", value);
				_UseSameSocketOnClose = value;
			}
		} // end public bool UseSameSocketOnClose

		/// <summary>
		/// Defaults and resets to false.
		/// </summary>
		[DisplayName("ThrowMismatchDataTypeException")]
		[U2Description("U2ConnectionStringBuilder_ThrowMismatchDataTypeException")]
		[U2Category("U2ConnectionStringBuilder_Category_Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public bool ThrowMismatchDataTypeException
		{
			get {
				return _ThrowMismatchDataTypeException;
			} // end get
			set {
				SetValue("ThrowMismatchDataTypeException", value);
				_ThrowMismatchDataTypeException = value;
			}
		} // end public bool ThrowMismatchDataTypeException

		/// <summary>
		/// Defaults and resets to false.
		/// </summary>
		[DisplayName("UseIPv6")]
		[U2Description("U2ConnectionStringBuilder_UseIPv6")]
		[U2Category("U2ConnectionStringBuilder_Category_Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public bool UseIPv6
		{
			get {
				return _UseIPv6;
			} // end get
			set {
				SetValue("UseIPv6", value);
				_UseIPv6 = value;
			}
		} // end public bool UseIPv6

		/// <summary>
		/// Defaults and resets to false.
		/// </summary>
		[DisplayName("AllowNonExistentID")]
		[U2Description("U2ConnectionStringBuilder_AllowNonExistentID")]
		[U2Category("U2ConnectionStringBuilder_Category_Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public bool AllowNonExistentID
		{
			get {
				return _AllowNonExistentID;
			} // end get
			set {
				SetValue("AllowNonExistentID", value);
				_AllowNonExistentID = value;
			}
		} // end public bool AllowNonExistentID

		/// <summary>
		/// Defaults and resets to true.
		/// </summary>
		[DisplayName("ExecuteSQLTAB")]
		[U2Description("U2ConnectionStringBuilder_ExecuteSQLTAB")]
		[U2Category("U2ConnectionStringBuilder_Category_Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public bool ExecuteSQLTAB
		{
			get {
				return _ExecuteSQLTAB;
			} // end get
			set {
				SetValue("ExecuteSQLTAB", value);
				_ExecuteSQLTAB = value;
			}
		} // end public bool ExecuteSQLTAB

		/// <summary>
		/// Defaults and resets to true.
		/// </summary>
		[DisplayName("NativeConcurrency")]
		[U2Description("U2ConnectionStringBuilder_NativeConcurrency")]
		[U2Category("U2ConnectionStringBuilder_Category_Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public bool NativeConcurrency
		{
			get {
				return _NativeConcurrency;
			} // end get
			set {
				SetValue("NativeConcurrency", value);
				_NativeConcurrency = value;
			}
		} // end public bool NativeConcurrency


		/// <summary>
		/// Defaults and resets to true.
		/// </summary>
		[DisplayName("UseFastGetRecordID")]
		[U2Description("U2ConnectionStringBuilder_UseFastGetRecordID")]
		[U2Category("U2ConnectionStringBuilder_Category_Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public bool UseFastGetRecordID
		{
			get {
				return _UseFastGetRecordID;
			} // end get
			set {
				SetValue("UseFastGetRecordID", value);
				_UseFastGetRecordID = value;
			}
		} // end public bool UseFastGetRecordID

		/// <summary>
		/// Defaults and resets to false.
		/// </summary>
		[DisplayName("UseATSelect")]
		[U2Description("U2ConnectionStringBuilder_UseATSelect")]
		[U2Category("U2ConnectionStringBuilder_Category_Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public bool UseATSelect
		{
			get {
				return _UseATSelect;
			} // end get
			set {
				SetValue("UseATSelect", value);
				_UseATSelect = value;
			}
		} // end public bool UseATSelect

		/// <summary>
		/// Defaults and resets to false.
		/// </summary>
		[DisplayName("IsTerminalServer")]
		[U2Description("U2ConnectionStringBuilder_IsTerminalServer")]
		[U2Category("U2ConnectionStringBuilder_Category_Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public bool IsTerminalServer
		{
			get {
				return _IsTerminalServer;
			} // end get
			set {
				SetValue("IsTerminalServer", value);
				_IsTerminalServer = value;
			}
		} // end public bool IsTerminalServer

		/// <summary>
		/// Defaults and resets to false.
		/// </summary>
		[DisplayName("SessionIDAsIPAddress")]
		[U2Description("U2ConnectionStringBuilder_SessionIDAsIPAddress")]
		[U2Category("U2ConnectionStringBuilder_Category_Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public bool SessionIDAsIPAddress
		{
			get {
				return _SessionIDAsIPAddress;
			} // end get
			set {
				SetValue("SessionIDAsIPAddress", value);
				_SessionIDAsIPAddress = value;
			}
		} // end public bool SessionIDAsIPAddress

		/// <summary>
		/// The default and reset value is 10000.
		/// </summary>
		[DisplayName("NativeFetch")]
		[U2Description("U2ConnectionStringBuilder_NativeFetch")]
		[U2Category("U2ConnectionStringBuilder_Category_Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public int NativeFetch
		{
			get {
				return _NativeFetch;
			} // end get
			set {
				SetValue("NativeFetch", value);
				_NativeFetch = value;
			}
		} // end public int NativeFetch

		/// <summary>
		/// Defaults and resets to false.
		/// </summary>
		[DisplayName("UseMDM")]
		[U2Description("U2ConnectionStringBuilder_UseMDM")]
		[U2Category("U2ConnectionStringBuilder_Category_Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public bool UseMDM
		{
			get {
				return _UseMDM;
			} // end get
			set {
				SetValue("UseMDM", value);
				_UseMDM = value;
			}
		} // end public bool UseMDM

		/// <summary>
		/// Null is handled as in AccessMode. The default and reset value is an empty string.
		/// </summary>
		[DisplayName("NLSMapName")]
		[U2Description("U2ConnectionStringBuilder_NLSMapName")]
		[U2Category("U2ConnectionStringBuilder_Category_Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public string NLSMapName
		{
			get {
				return _NLSMapName;
			} // end get
			set {
				SetValue("NLSMapName", value ?? "");
				_NLSMapName = value;
			}
		} // public string NLSMapName

		/// <summary>
		/// Same handling as NLSMapName.
		/// </summary>
		[DisplayName("NLSLocaleName")]
		[U2Description("U2ConnectionStringBuilder_NLSLocaleName")]
		[U2Category("U2ConnectionStringBuilder_Category_Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public string NLSLocaleName
		{
			get {
				return _NLSLocaleName;
			} // end get
			set {
				SetValue("NLSLocaleName", value ?? "");
				_NLSLocaleName = value;
			}
		} // public string NLSLocaleName

		/// <summary>
		/// Looks up the alias, deletes the canonical entry from the base store and resets the field
		/// to its default. It returns true even when that keyword had never been set. Unknown names
		/// return false, and a null name throws.
		/// </summary>
		public override bool Remove(string keyword)
		{
			pdApiEntry1(1143, PD_TYPE_STRING, 0, keyword);

			ADP.CheckArgumentNull(keyword, "keyword");
			Keywords index;
			if (_keywords.TryGetValue(keyword, out index))
			{
				// Converts the alias to its canonical name because setters store values only under
				// that name; removing by the alias itself would miss the stored entry.
				base.Remove(_validKeywords[(int)index]);
				// Resetting the field as well keeps later typed reads in step with the now-missing
				// entry.
				Reset(index);
				pdApiExit(1143);
				return true;
			} // end if _keywords.TryGetValue

			pdApiExit(1143);
			return false;
	} // end public override bool Remove

		/// <summary>
		/// True only when the name is recognized and the base store holds an entry under its
		/// canonical spelling, so defaults that were never assigned are not serialized.
		/// </summary>
		public override bool ShouldSerialize(string keyword)
		{
			ADP.CheckArgumentNull(keyword, "keyword");
			Keywords index;
			if (_keywords.TryGetValue(keyword, out index) && base.ShouldSerialize(_validKeywords[(int)index])) {
					return true;
			}
			return false;
		} // end public override bool ShouldSerialize

		/// <summary>
		/// Trims surrounding whitespace before lookup, so " Server " matches. Like the indexer, it
		/// reads the typed field, so it returns true with the default for any recognized keyword
		/// even when nothing was set.
		/// </summary>
		public override Boolean TryGetValue(string keyword, out Object value)
		{
			if (null != keyword)
			{
				keyword = keyword.Trim();
			}

			Keywords index;
			if (_keywords.TryGetValue(keyword, out index))
			{
				value = GetKeywordValue(index);
				return true;
			}
			value = null;
			return false;
		} // end public override bool TryGetValue

		/// <summary>
		/// Reports a fixed key set: only names in _keywords can be stored, and the indexer throws
		/// for anything else.
		/// </summary>
		public override bool IsFixedSize
		{
			get {
				pdApiEntry(465);
				pdApiExit(465);
				return true;
			}
		} // end isFixedSize

		/// <summary>
		/// Returns one shared list of canonical names for all instances. It lists every keyword,
		/// set or not, and leaves out aliases.
		/// </summary>
		public override ICollection Keys
		{
			get 
			{
				pdApiEntry(582);
				// Built on first access; later calls return the same collection object.
				if (null == _keysCollection) 
				{
					_keysCollection = new StringCollection();
					_keysCollection.AddRange(_validKeywords);
				} // end if null == _keysCollection
				pdApiExit(582);
				return _keysCollection;
			} // end get 
		} // end public override ICollection Keys

		/// <summary>
		/// Builds a new list on each call, with one entry per keyword in enum order, each read
		/// through GetKeywordValue. Position i therefore lines up with position i of Keys, and
		/// unset keywords show their defaults.
		/// </summary>
		public override ICollection Values
		{
			get {

				pdApiEntry(581);
				ArrayList values = new ArrayList();
				for (int i = 0; i < _validKeywords.Length; ++i) 
				{
					values.Add(GetKeywordValue((Keywords)i));
				} // end for int i..
				pdApiExit(581);
				return values;
			} // end get
		} // end public override ICollection Values

		/// <summary>
		/// Answers whether the name is a recognized keyword or alias, not whether a value has been
		/// stored; "uid" returns true on an empty builder.
		/// </summary>
		public override bool ContainsKey(string keyword)
		{
			pdApiEntry1(1115,
				PD_TYPE_STRING, 0, keyword);
			ADP.CheckArgumentNull(keyword, "keyword");
			
			bool containsKey = _keywords.ContainsKey(keyword);
			pdApiExit(1115);
			return containsKey;

		} // end public override bool ContainsKey

		public override void Clear()
		{
			pdApiEntry(1290);

			// The store is emptied before the fields are reset, so the two agree once the loop
			// finishes.
			base.Clear();
			if (_bDoneConstructor) // do not call reset in the constructor
			{ 
				for (int i = 0; i < _validKeywords.Length; ++i) 
				{
					Reset((Keywords)i);
				} // end for int i
			} // end if _bDoneConstructor

			pdApiExit(1290);
		} // end public override void Clear


		/// <summary>
		/// Restores one field to its declared default by running the Reset branch of PerformAction.
		/// It does not touch the base store, so callers remove the stored entry themselves.
		/// </summary>
		private void Reset(Keywords index)
		{
			pdApiEntry(1289);
			PerformAction(index, null, ActionType.Reset);
			pdApiExit(1289);
		} // end private void Reset

		/// <summary>
		/// Returns the boxed field value, with nullable string fields mapped to an empty string.
		/// For Password this is the encoded form, unlike the Password property getter.
		/// </summary>
		private object GetKeywordValue(Keywords index)
		{
			return PerformAction(index, null, ActionType.GetKeywordValue);
		} // end private object GetKeywordValue

		/// <summary>
		/// Central per-keyword dispatch. SetKeyword converts the value and assigns it through the
		/// typed property, so validation and store writes happen in one place; GetKeywordValue
		/// returns the field; Reset writes the default straight to the field. Only GetKeywordValue
		/// returns a value, and the other actions fall through to null. Every Keywords member
		/// before LastCount has a case, so the default branch fires only for LastCount or an
		/// out-of-range cast.
		/// </summary>
		private Object PerformAction(Keywords index, object value, ActionType action)
		{
			try
			{
				switch (index) 
				{
							case Keywords.Database:
								if (action == ActionType.SetKeyword) 
								{
									Database = ConvertToString(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return(null != _Database)? _Database : ""; 
								} 
								else 
								{
									_Database = null;
								}
								break;
							case Keywords.User_ID:
								if (action == ActionType.SetKeyword) 
								{
									UserID = ConvertToString(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return (null != _UserID) ? _UserID : ""; 
								} 
								else 
								{
									_UserID = null;
								}
								break;
							case Keywords.Password:
								if (action == ActionType.SetKeyword) 
								{
									// The first assignment already encodes through the setter.
									// Reading Password back decodes it, and encoding again and
									// assigning once more yields the same encoded text.
									Password = ConvertToString(value);
									Password = ProcessSpecialCharsInPassword(Password, PASS_ENCODE);

								}
								else if (action == ActionType.GetKeywordValue) 
								{
									return (null != _Password) ? _Password : ""; 
								} 
								else 
								{
									_Password = null;
								}
								break;
							case Keywords.Server:
								if (action == ActionType.SetKeyword) 
								{
									Server = ConvertToString(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return (null != _Server) ? _Server : ""; 
								} 
								else 
								{
									_Server = null;
								}
								break;
							case Keywords.Pooling:
								if (action == ActionType.SetKeyword) 
								{
									Pooling = ConvertToBoolean(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _Pooling;
								} 
								else 
								{
									_Pooling = false;
								}
								break;
							case Keywords.MinPoolSize:
								if (action == ActionType.SetKeyword) 
								{
									MinPoolSize = ConvertToInt32(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _MinPoolSize;
								} 
								else 
								{
									_MinPoolSize = 1;
								}
								break;
							case Keywords.MaxPoolSize:
								if (action == ActionType.SetKeyword) 
								{
									MaxPoolSize = ConvertToInt32(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _MaxPoolSize;
								} 
								else 
								{
									_MaxPoolSize = 10;
								}
								break;
							case Keywords.ConnectionReset:
								if (action == ActionType.SetKeyword) 
								{
									ConnectionReset = ConvertToBoolean(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _ConnectionReset;
								} 
								else 
								{
									_ConnectionReset = false;
								}
								break;
							case Keywords.ConnectionLifetime:
								if (action == ActionType.SetKeyword) 
								{
									ConnectionLifeTime = ConvertToInt32(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _ConnectionLifetime;
								} 
								else 
								{
									_ConnectionLifetime = 60;
								}
								break;
							case Keywords.Enlist:
								if (action == ActionType.SetKeyword) 
								{
									Enlist = ConvertToBoolean(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _Enlist;
								} 
								else 
								{
									_Enlist = true;
								}
								break;
							case Keywords.PersistSecurityInfo:
								if (action == ActionType.SetKeyword) 
								{
									PersistSecurityInfo = ConvertToBoolean(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _PersistSecurityInfo;
								} 
								else 
								{
									_PersistSecurityInfo = false;
								}
								break;
							case Keywords.ConnStrPwdEncrypt:
								if (action == ActionType.SetKeyword) 
								{
									ConnStrPwdEncrypt = ConvertToBoolean(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _ConnStrPwdEncrypt;
								} 
								else 
								{
									_ConnStrPwdEncrypt = true;
								}
								break;
							case Keywords.Connect_Timeout:
								if (action == ActionType.SetKeyword) 
								{
									// A string such as "2.7" makes ConvertToInt32 throw a
									// FormatException; the catch retries through ConvertToDouble
									// and truncates, storing 2. The catch also traps the setter's
									// own range exception, so 40000 is retried, fails the same
									// check, and that second exception propagates.
									try 
									{
										Connect_Timeout = ConvertToInt32(value);
									}
									catch 
									{
										Connect_Timeout = (int)((ConvertToDouble(value))); // This is a backcompat case
									}
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _ConnectTimeout;
								} 
								else 
								{
									_ConnectTimeout = 60;
								}
								break;
							case Keywords.QueryTimeout:
								if (action == ActionType.SetKeyword) 
								{
									QueryTimeout = ConvertToInt32(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _QueryTimeout;
								} 
								else 
								{
									_QueryTimeout = -1;
								}
								break;
							case Keywords.IsolationLevel:
								if (action == ActionType.SetKeyword) 
								{
									IsolationLevel = ConvertToString(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return (null != _IsolationLevel) ? _IsolationLevel : ""; 
								} 
								else 
								{
									_IsolationLevel = null;
								}
								break;
							case Keywords.DBName:
								if (action == ActionType.SetKeyword) 
								{
									DBName = ConvertToString(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return (null != _DBName) ? _DBName : ""; 
								} 
								else 
								{
									_DBName = null;
								}
								break;
							case Keywords.ServerType:
								if (action == ActionType.SetKeyword) 
								{
									ServerType = ConvertToString(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _ServerType;
								} 
								else 
								{
									_ServerType = "";
								}
								break;
							case Keywords.NamedParameters:
								if (action == ActionType.SetKeyword) 
								{
									NamedParameters = ConvertToBoolean(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _NamedParameters;
								} 
								else 
								{
									_NamedParameters = true;
								}
								break;
							case Keywords.AppendParameterMarker:
								if (action == ActionType.SetKeyword) 
								{
									AppendParameterMarker = ConvertToBoolean(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _AppendParameterMarker;
								} 
								else 
								{
									_AppendParameterMarker = false;
								}
								break;
							case Keywords.UOReserved2:
								if (action == ActionType.SetKeyword) 
								{
									UOReserved2 = ConvertToString(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _UOReserved2;
								} 
								else 
								{
									_UOReserved2 = "";
								}
								break;
							case Keywords.ThrowMismatchDataTypeException:
								if (action == ActionType.SetKeyword) 
								{
									ThrowMismatchDataTypeException = ConvertToBoolean(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _ThrowMismatchDataTypeException;
								} 
								else 
								{
									_ThrowMismatchDataTypeException = false;
								}
								break;
							case Keywords.UseIPv6:
								if (action == ActionType.SetKeyword) 
								{
									UseIPv6 = ConvertToBoolean(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _UseIPv6;
								} 
								else 
								{
									_UseIPv6 = false;
								}
								break;
							case Keywords.AllowNonExistentID:
								if (action == ActionType.SetKeyword) 
								{
									AllowNonExistentID = ConvertToBoolean(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _AllowNonExistentID;
								} 
								else 
								{
									_AllowNonExistentID = false;
								}
								break;
							case Keywords.ExecuteSQLTAB:
								if (action == ActionType.SetKeyword) 
								{
									ExecuteSQLTAB = ConvertToBoolean(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _ExecuteSQLTAB;
								} 
								else 
								{
									_ExecuteSQLTAB = true;
								}
								break;
							case Keywords.NativeConcurrency:
								if (action == ActionType.SetKeyword) 
								{
									NativeConcurrency = ConvertToBoolean(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _NativeConcurrency;
								} 
								else 
								{
									_NativeConcurrency = true;
								}
								break;
							case Keywords.UseFastGetRecordID:
								if (action == ActionType.SetKeyword) 
								{
									UseFastGetRecordID = ConvertToBoolean(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _UseFastGetRecordID;
								} 
								else 
								{
									_UseFastGetRecordID = true;
								}
								break;
							case Keywords.UseATSelect:
								if (action == ActionType.SetKeyword) 
								{
									UseATSelect = ConvertToBoolean(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _UseATSelect;
								} 
								else 
								{
									_UseATSelect = false;
								}
								break;
							case Keywords.IsTerminalServer:
								if (action == ActionType.SetKeyword) 
								{
									IsTerminalServer = ConvertToBoolean(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _IsTerminalServer;
								} 
								else 
								{
									_IsTerminalServer = false;
								}
								break;
							case Keywords.SessionIDAsIPAddress:
								if (action == ActionType.SetKeyword) 
								{
									SessionIDAsIPAddress = ConvertToBoolean(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _SessionIDAsIPAddress;
								} 
								else 
								{
									_SessionIDAsIPAddress = false;
								}
								break;
							case Keywords.NativeFetch:
								if (action == ActionType.SetKeyword) 
								{
									// Uses Convert.ToInt32 directly rather than ConvertToInt32.
									// The indexer never passes null here, because null values are
									// routed to Remove.
									NativeFetch = Convert.ToInt32(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _NativeFetch;
								} 
								else 
								{
									_NativeFetch = 10000;
							}
								break;
							case Keywords.SleepAfterClose:
								if (action == ActionType.SetKeyword) 
								{
									SleepAfterClose = ConvertToInt32(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _SleepAfterClose;
								} 
								else 
								{
									_SleepAfterClose = 0;
								}
								break;
							case Keywords.CodePage:
								if (action == ActionType.SetKeyword) 
								{
									CodePage = ConvertToInt32(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _CodePage;
								} 
								else 
								{
									_CodePage = 0;
								}
								break;
							case Keywords.WalletID:
								if (action == ActionType.SetKeyword) 
								{
									WalletID = ConvertToString(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _WalletID;
								} 
								else 
								{
									_WalletID = "";
								}
								break;
							case Keywords.WalletPwd:
								if (action == ActionType.SetKeyword) 
								{
									WalletPwd = ConvertToString(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _WalletPwd;
								} 
								else 
								{
									_WalletPwd = "";
								}
								break;
							case Keywords.FirstNormalForm:
								if (action == ActionType.SetKeyword) 
								{
									FirstNormalForm = ConvertToBoolean(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _FirstNormalForm;
								} 
								else 
								{
									_FirstNormalForm = true;
								}
								break;
							case Keywords.AccessMode:
								if (action == ActionType.SetKeyword) 
								{
									AccessMode = ConvertToString(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _AccessMode;
								} 
								else 
								{
									_AccessMode = "Uci";
								}
								break;
							case Keywords.RpcServiceType:
								if (action == ActionType.SetKeyword) 
								{
									RpcServiceType = ConvertToString(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _RpcServiceType;
								} 
								else 
								{
									_RpcServiceType = "defcs";
								}
								break;
							case Keywords.SslProtocols:
								if (action == ActionType.SetKeyword) 
								{
									SslProtocols = ConvertToString(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _SslProtocols;
								} 
								else 
								{
									_SslProtocols = "Tls";
								}
								break;

							case Keywords.MaxFetchCols:
								if (action == ActionType.SetKeyword) 
								{
									MaxFetchCols = ConvertToInt32(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _MaxFetchCols;
								} 
								else 
								{
									_MaxFetchCols = 400;
								}
								break;

							case Keywords.MaxFetchBuff:
								if (action == ActionType.SetKeyword) 
								{
									MaxFetchBuff = ConvertToInt32(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _MaxFetchBuff;
								} 
								else 
								{
									_MaxFetchBuff = 8192;
								}
								break;


							case Keywords.UseSameSocketOnClose:
								if (action == ActionType.SetKeyword) 
								{
									UseSameSocketOnClose = ConvertToBoolean(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _UseSameSocketOnClose;
								} 
								else 
								{
									_UseSameSocketOnClose = false;
								}
								break;

							case Keywords.UseMDM:
								if (action == ActionType.SetKeyword) 
								{
									UseMDM = ConvertToBoolean(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _UseMDM;
								} 
								else 
								{
									_UseMDM = false;
								}
								break;

							case Keywords.ExpandMultiValueRows:
								if (action == ActionType.SetKeyword) 
								{
									ExpandMultiValueRows = ConvertToBoolean(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _ExpandMultiValueRows;
								} 
								else 
								{
									_ExpandMultiValueRows = false;
								}
								break;
							case Keywords.CacheMetaDataOnConnection:
								if (action == ActionType.SetKeyword) 
								{
									CacheMetaDataOnConnection = ConvertToBoolean(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _CacheMetaDataOnConnection;
								} 
								else 
								{
									_CacheMetaDataOnConnection = true;
								}
								break;
							case Keywords.SSLConnection:
								if (action == ActionType.SetKeyword) 
								{
									SSLConnection = ConvertToBoolean(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _SSLConnection;
								} 
								else 
								{
									_SSLConnection = false;
								}
								break;
							case Keywords.SslIgnoreCertificateNameMismatch:
								if (action == ActionType.SetKeyword) 
								{
									SslIgnoreCertificateNameMismatch = ConvertToBoolean(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _SslIgnoreCertificateNameMismatch;
								} 
								else 
								{
									_SslIgnoreCertificateNameMismatch = false;
								}
								break;
							case Keywords.SslCheckCertificateRevocation:
								if (action == ActionType.SetKeyword) 
								{
									SslCheckCertificateRevocation = ConvertToBoolean(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _SslCheckCertificateRevocation;
								} 
								else 
								{
									_SslCheckCertificateRevocation = false;
								}
								break;
							case Keywords.SslIgnoreIncompleteCertificateChain:
								if (action == ActionType.SetKeyword) 
								{
									SslIgnoreIncompleteCertificateChain = ConvertToBoolean(value);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _SslIgnoreIncompleteCertificateChain;
								} 
								else 
								{
									_SslIgnoreIncompleteCertificateChain = false;
								}
								break;

							case Keywords.ClientCertificatePath:
								if (action == ActionType.SetKeyword) 
								{
									// A direct cast, so a non-string value such as an int throws
									// InvalidCastException instead of being converted as Database
									// would convert it. NLSMapName and NLSLocaleName below work
									// the same way.
									ClientCertificatePath = (string)value;
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _ClientCertificatePath;
								} 
								else 
								{
									_ClientCertificatePath = "";
								}
								break;
							case Keywords.NLSMapName:
								if (action == ActionType.SetKeyword) 
								{
									NLSMapName = (string)value;
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _NLSMapName;
								} 
								else 
								{
									_NLSMapName = "";
								}
								break;
							case Keywords.NLSLocaleName:
								if (action == ActionType.SetKeyword) 
								{
									NLSLocaleName = (string)value;
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _NLSLocaleName;
								} 
								else 
								{
									_NLSLocaleName = "";
								}
								break;
							case Keywords.ConvertDateFormat:
								// The only keyword without a public property: the field and the
								// store are set directly here. Because the conversion runs before
								// either assignment, a failing conversion leaves both unchanged.
								if (action == ActionType.SetKeyword) 
								{
									_ConvertDateFormat = ConvertToBoolean(value);
									SetValue("ConvertDateFormat", _ConvertDateFormat);
								} 
								else if (action == ActionType.GetKeywordValue) 
								{
									return _ConvertDateFormat;
								} 
								else 
								{
									_ConvertDateFormat = false;
								}
								break;
							default:
								throw ADP.Argument("Invalid argument for index " + index.ToString());
					} // end switch
			}
			finally
			{
				// pdFncExit runs on every exit, including the early returns of GetKeywordValue and
				// any conversion exception.
				pdFncExit(1116);
			}
			return null;
		} // end private Object PerformAction

		/// <summary>
		/// Joins exactly three parts with commas; for example, {1, "x", true} becomes "1,x,True".
		/// Null or an array of any other length yields an empty string, and a value that is not an
		/// object[] throws InvalidCastException at the cast.
		/// </summary>
		public static string GetUOReserved2AsString(object pObjVal)
		{
			StringBuilder sb = new StringBuilder();
			if (null != pObjVal)
			{
				object[] parts = (object[])pObjVal;
				if (parts.Length == 3)
				{
					sb.AppendFormat("{0},{1},{2}", parts);
				}
			}
			return sb.ToString();
		} // end public static string GetUOReserved2AsString

		/// <summary>
		/// Shared lookup for the indexer. Null throws through ADP.CheckArgumentNull and an
		/// unrecognized name through ODC.InvalidArgument, and the finally keeps the trace exit
		/// paired with the entry on both paths.
		/// </summary>
		private static Keywords GetIndex(string keyword)
		{
			pdFncEntry1(1144, PD_TYPE_STRING, 0, keyword);
			try
			{
				ADP.CheckArgumentNull(keyword, "keyword");
				Keywords index;
				if (_keywords.TryGetValue(keyword, out index))
				{
					return index;
				}
				throw ODC.InvalidArgument();
			}
			finally
			{
				pdFncExit(1144);
			}
		} // end private static Keywords GetIndex

		/// <summary>
		/// Each overload formats its value as text and writes it to the base store under the given
		/// canonical name, replacing any earlier entry. bool.ToString with a provider yields True
		/// or False.
		/// </summary>
		private void SetValue(string keyword, bool value)
		{
			base[keyword] = value.ToString(null);
		}

		/// <summary>
		/// A null provider means the current culture's number format.
		/// </summary>
		private void SetValue(string keyword, int value)
		{
			base[keyword] = value.ToString((IFormatProvider)null);
		}

		private void SetValue(string keyword, double value)
		{
			base[keyword] = value.ToString((IFormatProvider)null);
		}

		/// <summary>
		/// Null is rejected rather than stored, which is why several property setters coalesce null
		/// to an empty string first.
		/// </summary>
		private void SetValue(string keyword, string value)
		{
			if (null == value)
			{
				throw ODC.InvalidArgument();
			}
			base[keyword] = value;
		}

		/// <summary>
		/// Fallback overload: null is rejected, and anything else is stored through its ToString.
		/// </summary>
		private void SetValue(string keyword, object value)
		{
			if (null == value)
			{
				throw ODC.InvalidArgument();
			}
			base[keyword] = value.ToString();
		}

		/// <summary>
		/// Null throws, and a string is returned as is. Anything else goes through
		/// Convert.ToString, which formats with the current culture, so 1.5 can become 1,5 under a
		/// culture that uses a decimal comma.
		/// </summary>
		private static string ConvertToString(object value)
		{
			if (null == value)
			{
				throw ODC.InvalidArgument();
			}
			if (value is string)
			{
				return value as string;
			}
			return Convert.ToString(value);
		}

		/// <summary>
		/// An int is unboxed directly. Other values go through Convert.ToInt32, so "15" becomes 15,
		/// the double 2.5 rounds to 2 by round-half-to-even, and the string "2.5" throws
		/// FormatException.
		/// </summary>
		private static int ConvertToInt32(object value)
		{
			if (null == value)
			{
				throw ODC.InvalidArgument();
			}
			if (value is int)
			{
				return (int)value;
			}
			return Convert.ToInt32(value);
		}

		private static double ConvertToDouble(object value)
		{
			if (null == value)
			{
				throw ODC.InvalidArgument();
			}
			if (value is double)
			{
				return (double)value;
			}
			return Convert.ToDouble(value);
		}

		/// <summary>
		/// Checks run in this order: a bool is used as is; an int is accepted only as 0 or 1 and
		/// any other int throws; the strings yes, true, no and false match in any letter case; the
		/// strings "0" and "1" are rejected outright; anything else goes to Convert.ToBoolean, with
		/// FormatException rewrapped as an argument exception. So " True " reaches
		/// Convert.ToBoolean and yields true, and a long 2 yields true even though the int 2
		/// throws.
		/// </summary>
		private static bool ConvertToBoolean(object value)
		{
			ADP.CheckArgumentNull(value, "value");
			if (value is bool)
			{
				return (bool)value;
			}
			if (value is int)
			{
				int intValue = (int)value;
				if (intValue == 1)
				{
					return true;
				}
				if (intValue == 0)
				{
					return false;
				}
				throw ADP.Argument("value=" + value.ToString());
			}
			string strValue = value as string;
			if (null != strValue)
			{
				strValue = strValue.ToLower();
				if (strValue == "yes" || strValue == "true")
				{
					return true;
				}
				if (strValue == "no" || strValue == "false")
				{
					return false;
				}
				if (strValue == "0" || strValue == "1")
				{
					throw ADP.Argument("value=" + strValue);
				}
			}
			bool result;
			try
			{
				result = Convert.ToBoolean(value);
			}
			catch (FormatException e)
			{
				throw ADP.Argument(e.Message);
			}
			return result;
		} // end private static bool ConvertToBoolean

		/// <summary>
		/// Swaps spaces, single quotes and double quotes for marker words (space, squote or dquote
		/// followed by one fixed suffix) and swaps them back when decoding. Encoding and then
		/// decoding returns the original text for passwords that do not already contain a marker
		/// word. value must not be null; the Password setter coalesces null to an empty string
		/// before calling.
		/// </summary>
		internal static string ProcessSpecialCharsInPassword(string value, bool encode) 
		{
			string space = " ";
			string squote = "'";
			string dquote = "\"";
			string strRepl = "07gpm0123456789";
			string space2 = "space" + strRepl;
			string squote2 = "squote" + strRepl;
			string dquote2 = "dquote" + strRepl;
			if (encode == PASS_ENCODE) 
			{
				// Spaces are replaced first. The markers contain no space or quote, so later
				// replacements cannot alter earlier ones.
				value = value.Replace(space, space2);
				value = value.Replace(squote, squote2);
				value = value.Replace(dquote, dquote2);
			} 
			else 
			{
				// Markers are restored in the same order in which encoding created them.
				value = value.Replace(space2, space);
				value = value.Replace(squote2, squote);
				value = value.Replace(dquote2, dquote);
			} 
			return value;
		}
		// finish password

		public override string ToString()
		{
			// Returns the connection string with password markers turned back into spaces and
			// quotes; base.ToString yields the stored, still-encoded text. The static mutex
			// serializes this call across all instances and threads.
			_conn_bld_mutex.WaitOne();
			string s = ProcessSpecialCharsInPassword(base.ToString(), PASS_DECODE);
			_conn_bld_mutex.ReleaseMutex();
			return s;
		}
		//------------------------------------------------------------------------------

		internal static uint ECF_ID_PACK(uint prod, uint comp, uint cat, uint func)
		{
			// ORs the four fields into their bit slots without masking, so a func of 65536 or more
			// spills into the category bits. Example: NMP_API_ID(5) is 5 | 3<<16 | 84<<19 | 3<<27
			// = 5 + 196608 + 44040192 + 402653184 = 446889989.
			return (func | (cat << (int)ECF_ID_CAT_SHIFT) | (comp << (int)ECF_ID_COMP_SHIFT) | (prod <<(int)ECF_ID_PROD_SHIFT));

		} // ECF_ID_PACK

		/// <summary>
		/// Tags a function number with the external category; the API-level helpers below pack
		/// their ids with it.
		/// </summary>
		internal static uint NMP_API_ID (uint fnc)
		{
			// This is the EXTERNAL API macro.
			return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_EXTERNAL_API, fnc);

		} // NMP_API_ID

		/// <summary>
		/// Same packing with the internal category, used by most of the function-level helpers.
		/// </summary>
		internal static uint NMP_FNC_ID(uint fnc)
		{
			// This is the INTERNAL FUNCTION macro.
			return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_INTERNAL_API, fnc);

		} // NMP_FNC_ID

		/////////////////////////////////////////////////////////////////////////////
		////////// API LEVEL MACROS
		/////////////////////////////////////////////////////////////////////////////
		internal static void pdApiEntry (uint fnc)
		{
		} // end pdApiEntry

		internal static void pdApiEntry1 (uint fnc, uint t1, Int32 s1, object d1)
		{
		} // end pdApiEntry1

		/// <summary>
		/// The numbered entry helpers pass each argument's type tag, size and value as a triple to
		/// the U2Trace method with the same count, under the packed external id.
		/// </summary>
		internal static void pdApiEntry2 (uint fnc, uint t1, Int32 s1, Object d1, uint t2, Int32 s2, Object d2)
		{
			U2Trace.PDEntry2(NMP_API_ID(fnc),
				t1, s1, d1,
				t2, s2, d2);
		} // end pdApiEntry2

		internal static void pdApiEntry3 (uint fnc, uint t1, Int32 s1, Object d1, uint t2, Int32 s2, Object d2, uint t3, Int32 s3, Object d3)
		{
			U2Trace.PDEntry3(NMP_API_ID(fnc),
				t1, s1, d1,
				t2, s2, d2,
				t3, s3, d3);
		} // end pdApiEntry3

		internal static void pdApiEntry4 (uint fnc, uint t1, Int32 s1, Object d1, uint t2, Int32 s2, Object d2, uint t3, Int32 s3, Object d3, uint t4, Int32 s4, Object d4)
		{
			U2Trace.PDEntry4(NMP_API_ID(fnc),
				t1, s1, d1,
				t2, s2, d2,
				t3, s3, d3,
				t4, s4, d4);
		} // pdApiEntry4

		internal static void pdApiEntry5 (uint fnc, uint t1, Int32 s1, Object d1, uint t2, Int32 s2, Object d2, uint t3, Int32 s3, Object d3, uint t4, Int32 s4, Object d4, uint t5, Int32 s5, Object d5)
		{
			U2Trace.PDEntry5(NMP_API_ID(fnc),
				t1, s1, d1,
				t2, s2, d2,
				t3, s3, d3,
				t4, s4, d4,
				t5, s5, d5);
		} // pdApiEntry5

		internal static void pdApiEntry7 (uint fnc, uint t1, Int32 s1, Object d1, uint t2, Int32 s2, Object d2, uint t3, Int32 s3, Object d3, uint t4, Int32 s4, Object d4, uint t5, Int32 s5, Object d5, uint t6, Int32 s6, Object d6, uint t7, Int32 s7, Object d7)
		{
			U2Trace.PDEntry7(NMP_API_ID(fnc),
				t1, s1, d1,
				t2, s2, d2,
				t3, s3, d3,
				t4, s4, d4,
				t5, s5, d5,
				t6, s6, d6,
				t7, s7, d7);
		} // pdApiEntry7

		internal static void pdApiExit (uint fnc)
		{
		} // pdApiExit

		/// <summary>
		/// The exit helpers report rc together with a secondary code fixed at zero.
		/// </summary>
		internal static void pdApiExitRC (uint fnc, Int32 rc)
		{
			ulong rcx = 0;
			U2Trace.PDExit(NMP_API_ID(fnc), rc, rcx);
		} // pdApiExitRC

		internal static void pdApiExit1 (uint fnc, Int32 rc, uint t1, Int32 s1, Object d1)
		{
			ulong rcx = 0;
			U2Trace.PDExit1(NMP_API_ID(fnc), rc, rcx, t1, s1, d1);
		} // pdApiExit1

		internal static void pdApiExit2 (uint fnc, Int32 rc, uint t1, Int32 s1, Object d1, uint t2, Int32 s2, Object d2)
		{
			ulong rcx = 0;
			U2Trace.PDExit2(NMP_API_ID(fnc), rc, rcx,
				t1, s1, d1,
				t2, s2, d2);
		} // pdApiExit2

		internal static void pdApiExit3 (uint fnc, Int32 rc, uint t1, Int32 s1, Object d1, uint t2, Int32 s2, Object d2, uint t3, Int32 s3, Object d3)
		{
			ulong rcx = 0;
			U2Trace.PDExit3(NMP_API_ID(fnc), rc, rcx,
				t1, s1, d1,
				t2, s2, d2,
				t3, s3, d3);
		} // pdApiExit3

		/// <summary>
		/// The data helpers also pass a probe value through to U2Trace, ahead of the data triples.
		/// </summary>
		internal static void pdApiData1 (uint fnc, uint probe, uint t1, Int32 s1, Object d1)
		{
			U2Trace.PDData1(NMP_API_ID(fnc),
				probe, t1, s1, d1);
		} // pdApiData1

		internal static void pdApiData2 (uint fnc, uint probe, uint t1, Int32 s1, Object d1, uint t2, Int32 s2, Object d2)
		{
			U2Trace.PDData2(NMP_API_ID(fnc),
				probe, t1, s1, d1,
				t2, s2, d2);
		} // pdApiData2

		internal static void pdApiData3 (uint fnc, uint probe, uint t1, Int32 s1, Object d1, uint t2, Int32 s2, Object d2, uint t3, Int32 s3, Object d3)
		{
			U2Trace.PDData3(NMP_API_ID(fnc),
				probe, t1, s1, d1,
				t2, s2, d2,
				t3, s3, d3);
		} // pdApiData3

		internal static void pdApiData4 (uint fnc, uint probe, uint t1, Int32 s1, Object d1, uint t2, Int32 s2, Object d2, uint t3, Int32 s3, Object d3, uint t4, Int32 s4, Object d4)
		{
			U2Trace.PDData4(NMP_API_ID(fnc),
				probe, t1, s1, d1,
				t2, s2, d2,
				t3, s3, d3,
				t4, s4, d4);
		} // pdApiData4
		/////////////////////////////////////////////////////////////////////////////
		////////// FUNCTION LEVEL MACROS
		/////////////////////////////////////////////////////////////////////////////

		internal static void pdFncEntry (uint fnc)
		{
			U2Trace.PDEntry(fnc);
		} // pdFncEntry

		internal static void pdFncEntry1 (uint fnc, uint t1, Int32 s1, Object oData1)
		{
		} // pdFncEntry1


		/// <summary>
		/// Function-level counterparts of the API entry helpers, packing their ids with NMP_FNC_ID.
		/// </summary>
		internal static void pdFncEntry2 (uint fnc, uint t1, Int32 s1, Object oData1, uint t2, Int32 s2, Object oData2)
		{
			U2Trace.PDEntry2(NMP_FNC_ID (fnc),
				t1, s1, oData1,
				t2, s2, oData2);
		} // pdFncEntry2


		internal static void pdFncEntry3 (uint fnc, uint t1, Int32 s1, Object oData1, uint t2, Int32 s2, Object oData2, uint t3, Int32 s3, Object oData3)
		{
			U2Trace.PDEntry3(NMP_FNC_ID (fnc),
				t1, s1, oData1,
				t2, s2, oData2,
				t3, s3, oData3);
		} // pdFncEntry3

		internal static void pdFncEntry4 (uint fnc, uint t1, Int32 s1, Object oData1, uint t2, Int32 s2, Object oData2, uint t3, Int32 s3, Object oData3, uint t4, Int32 s4, Object oData4)
		{
			U2Trace.PDEntry4(NMP_FNC_ID (fnc),
				t1, s1, oData1,
				t2, s2, oData2,
				t3, s3, oData3,
				t4, s4, oData4);
		} // pdFncEntry4

		internal static void pdFncEntry5 (uint fnc, uint t1, Int32 s1, Object oData1, uint t2, Int32 s2, Object oData2, uint t3, Int32 s3, Object oData3, uint t4, Int32 s4, Object oData4, uint t5, Int32 s5, Object oData5)
		{
			U2Trace.PDEntry5(NMP_FNC_ID (fnc),
				t1, s1, oData1,
				t2, s2, oData2,
				t3, s3, oData3,
				t4, s4, oData4,
				t5, s5, oData5);
		} // pdFncEntry5

		internal static void pdFncExit (uint fnc)
		{			
		} // pdFncExit

		internal static void pdFncExitRC (uint fnc, int rc)
		{
			ulong rcx = 0;
			U2Trace.PDExit(NMP_FNC_ID (fnc), rc, rcx);
		} // pdFncExitRC

		internal static void pdFncExit1 (uint fnc, int rc, uint t1, int s1, Object d1)
		{
			ulong rcx = 0;
			U2Trace.PDExit1(NMP_FNC_ID (fnc), rc, rcx,
				t1, s1, d1);
		} // pdFncExit1

		internal static void pdFncExit2 (uint fnc, int rc, uint t1, int s1, Object d1, uint t2, int s2, Object d2)
		{
			ulong rcx = 0;
			U2Trace.PDExit2(NMP_FNC_ID (fnc), rc, rcx,
				t1, s1, d1,
				t2, s2, d2);
		} // pdFncExit2



		internal static void pdFncData (uint fnc, uint probe)
		{
			// Sends the probe with the fixed text PROBE ONLY as its single data item.
			U2Trace.PDData1(NMP_FNC_ID(fnc), probe, PD_TYPE_STRING, 0, "PROBE ONLY");
		} // pdFncData

		internal static void pdFncData1 (uint fnc, uint probe, uint t1, int s1, Object d1)
		{
			U2Trace.PDData1(NMP_FNC_ID(fnc), probe, t1, s1, d1);
		} // pdFncData1

		internal static void pdFncData2 (uint fnc, uint probe, uint t1, int s1, Object d1, uint t2, int s2, Object d2)
		{
			U2Trace.PDData2(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2);
		} // pdFncData2

		internal static void pdFncData3 (uint fnc, uint probe, uint t1, int s1, Object d1, uint t2, int s2, Object d2, uint t3, int s3, Object d3)
		{
			U2Trace.PDData3(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3);
		} // pdFncData3

		internal static void pdFncData4 (uint fnc, uint probe, uint t1, int s1, Object d1, uint t2, int s2, Object d2, uint t3, int s3, Object d3, uint t4, int s4, Object d4)
		{
			U2Trace.PDData4(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
		} // pdFncData4

		internal static void pdFncData5 (uint fnc, uint probe, uint t1, int s1, Object d1, uint t2, int s2,Object d2,uint t3, int s3, Object d3,uint t4, int s4, Object d4,uint t5, int s5, Object d5)
		{
			U2Trace.PDData5(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5);
		} // pdFncData5

		internal static void pdFncStackTrace (uint fnc, uint probe)
		{
			// Passes the probe to U2Trace.PDStackTrace under the packed external id.
			U2Trace.PDStackTrace(NMP_API_ID(fnc), probe);
		} // pdFncStackTrace

		internal static void pdTraceCodePath(uint nbit)
		{
		} // pdTraceCodePath

		/// <summary>
		/// Lets design-time serializers describe a builder as a call to its string constructor.
		/// Only InstanceDescriptor gets special handling; every other destination type goes to
		/// ExpandableObjectConverter, which also shows the properties as expandable in a property
		/// grid.
		/// </summary>
		internal sealed class U2ConnectionStringBuilderConverter : ExpandableObjectConverter 
		{
			public U2ConnectionStringBuilderConverter() 
			{
				pdFncEntry(1112);
				pdFncExit(1112);
			}

			public override Boolean CanConvertTo(ITypeDescriptorContext context, Type destinationType) 
			{
				pdFncEntry(1113);

				bool result;
				if (typeof (System.ComponentModel.Design.Serialization.InstanceDescriptor) == destinationType) 
				{
					result = true;
				}
				else
				{
					result = base.CanConvertTo(context, destinationType);
				}
				pdFncExit1(1113, 0, PD_TYPE_STRING, 0, result.ToString() ); 
				return result;
			} // end public override Boolean CanConvertTo

			/// <summary>
			/// A null destinationType throws. An InstanceDescriptor request for a
			/// U2ConnectionStringBuilder value gets a constructor descriptor, while other values
			/// and types fall through to the base converter after the finally has run.
			/// </summary>
			public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destinationType) 
			{
				pdFncEntry4(1114,
					PD_TYPE_STRING, 0, context,	
					PD_TYPE_STRING, 0, culture,	
					PD_TYPE_STRING, 0, value,	
					PD_TYPE_STRING, 0, destinationType);	
				try 
				{
					if (destinationType == null) 
					{
						throw ADP.ArgumentNull("destinationType");
					}
					if (typeof (System.ComponentModel.Design.Serialization.InstanceDescriptor) == destinationType) 
					{
						U2ConnectionStringBuilder obj = (value as U2ConnectionStringBuilder);
						if (null != obj) 
						{
							return ConvertToInstanceDescriptor(obj);
						}
					}
				}
				finally
				{
					pdFncExit(1114);
				} // end finally
				return base.ConvertTo(context, culture, value, destinationType);
			} // end public override Object ConvertTo

			/// <summary>
			/// Captures builder.ConnectionString, which is the stored, encoded form. Replaying it
			/// through the constructor encodes the password again to the same text, so the rebuilt
			/// instance matches.
			/// </summary>
			private static System.ComponentModel.Design.Serialization.InstanceDescriptor ConvertToInstanceDescriptor(U2ConnectionStringBuilder builder) 
			{
				System.Type[] ctorParams = new System.Type[] {typeof(String)};
				object[] ctorValues = new object[] {builder.ConnectionString};
				return new System.ComponentModel.Design.Serialization.InstanceDescriptor( typeof(U2ConnectionStringBuilder).GetConstructor(ctorParams), ctorValues);
			} // end private static System.ComponentModel.Design.Serialization.InstanceDescriptor ConvertToInstanceDescriptor
		} // end internal sealed class U2ConnectionStringBuilderConverter

		/// <summary>
		/// Selects the branch PerformAction takes for a keyword: assign through the property,
		/// restore the default, or read the field.
		/// </summary>
		private enum ActionType
		{
			SetKeyword,
			Reset,
			GetKeywordValue,
		};
	}
}
