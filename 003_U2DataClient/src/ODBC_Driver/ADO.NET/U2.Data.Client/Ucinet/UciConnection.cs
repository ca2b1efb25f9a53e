/*
 * Keeps one client session with a U2 database server over a UniRPC channel and exposes the session
 * settings and metadata helpers that statements use. Connect opens the socket, logs in, picks the
 * encoding, pushes server options, and can cache schema and table names. DisconnectServer reverses
 * this, and CleanUp then drops the owned objects. Every server exchange writes numbered arguments
 * into the out-packet message, calls the RPC connection and reads numbered results from the
 * in-packet, holding lock(this) and a monitor on the out-packet message. Both locks are
 * re-entrant, so an error-text lookup can run inside another exchange on the same thread. The
 * metadata caches are static dictionaries keyed by user, password, host and account and guarded by
 * m_DictionaryLock.
 */
namespace U2.Data.Client.Ucinet
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Data;
    using System.Data.Common;
    using System.Diagnostics;
    using System.Dynamic;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Net.NetworkInformation;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using Microsoft.Win32;
    using U2.Data.Client.Unirpc;
    using U2.Data.Client;
    using U2.Data.Client.Common;
    using U2.Data.Client.U2Abstract;
    using U2.Data.Client.UO;

    public sealed class UciConnection : U2Root
    {        private U2Connection m_U2Connection = null;
        /// <summary>
        /// Per-instance value written by CreateEDMSchema and by the EdmSchema setter. The EdmSchema
        /// getter reads the shared dictionary instead, so this field is not what callers get back.
        /// </summary>
        private string m_edmSchemaWHO = string.Empty;
        private bool m_bIsAsync = false;
        private string m_walletID = string.Empty;
        private string m_walletPwd = string.Empty;
        /// <summary>
        /// Map name built from the process default encoding's Windows code page, for example
        /// "WIN:1252" when that page is 1252.
        /// </summary>
        private string m_NLSMap = "WIN:" + Encoding.Default.WindowsCodePage;
        /// <summary>
        /// Starts as the process default code page. SetSourceCodePage overwrites it after login
        /// with the connection encoding's Windows code page, and U2CodePage exposes it.
        /// </summary>
        private int m_NLSMapInt = Encoding.Default.CodePage;
        /// <summary>
        /// Connection-wide primary key table filled once by CreatePrimaryKeyCollection.
        /// GetPrimaryKeyDataTable() without arguments returns this instance itself.
        /// </summary>
        private DataTable m_PrimaryKeyDataTable = new DataTable();
        private char[] m_ServerVersion = new char[10];
        /// <summary>
        /// Recomputed on every IsU2File read, so its stored value only reflects the last read.
        /// </summary>
        private bool m_isU2File = true;
        /// <summary>
        /// Each locale string is captured from the constructing thread's culture as "WIN:" plus its
        /// LCID, for example "WIN:1033" for en-US. SetAllServerOptions sends the five LC values
        /// only when locale mode is on.
        /// </summary>
        private string m_NLSLocale = "WIN:" + System.Threading.Thread.CurrentThread.CurrentCulture.LCID;
        private string m_NLSLCtime = "WIN:" + System.Threading.Thread.CurrentThread.CurrentCulture.LCID;
        private string m_NLSLCnumeric = "WIN:" + System.Threading.Thread.CurrentThread.CurrentCulture.LCID;
        private string m_NLSLCmonetary = "WIN:" + System.Threading.Thread.CurrentThread.CurrentCulture.LCID;
        private string m_NLSLCtype = "WIN:" + System.Threading.Thread.CurrentThread.CurrentCulture.LCID;
        private string m_NLSLCcollate = "WIN:" + System.Threading.Thread.CurrentThread.CurrentCulture.LCID;
        /// <summary>
        /// Both levels default to read-uncommitted here; Init raises both to read-committed for
        /// Unidata connections.
        /// </summary>
        private SQL_ISOLATION m_ProcessIsolationLevel = SQL_ISOLATION.SQL_TXN_READ_UNCOMMITTED;
        private SQL_ISOLATION m_ActiveIsolationLevel = SQL_ISOLATION.SQL_TXN_READ_UNCOMMITTED;
        internal string CurrentVSSchema { get; set; }
        /// <summary>
        /// Static, so every connection in the process shares it. SqlNulStr fills it once, from
        /// whichever connection reads it first, and never refreshes it.
        /// </summary>
        private static string m_SqlNulStr = null;
        /// <summary>
        /// Static and shared by all connections. Each Init creates it if missing, and CleanUp on
        /// any connection clears it and sets it to null.
        /// </summary>
        private static UciODBCErrorCollection m_UciODBCErrorCollection = null;
        private int m_TxNextLevel = 0;
        /// <summary>
        /// Explicit code page set through CodePage. A value of 0 makes SetSourceCodePage fall back
        /// to the UCINETCODEPAGE environment variable.
        /// </summary>
        private int m_CodePage = 0;
        private bool m_IsConnected = false;
		/// <summary>
		/// Session number the server returns in login reply argument 2. DisconnectServer and the
		/// first GetErrorMsg overload send it as their first request argument.
		/// </summary>
		private int m_LogNum;
		/// <summary>
		/// Fallback that DeviceName returns when the host name lookup fails. After a successful
		/// lookup it holds that name instead.
		/// </summary>
		private string m_DeviceName = "unknown_host";
		/// <summary>
		/// Last IPv4 value IPAddress computed before the byte swap. It is returned unchanged when
		/// no usable address is found, so it is 0 until one lookup succeeds.
		/// </summary>
		private int m_IPAddress = 0;	
		/// <summary>
		/// The mark bytes default to 255 down to 251, and the SQL null byte defaults to 128.
		/// GetServerMarks replaces each with the first byte the server reports, or resets it to
		/// this default when the server returns nothing.
		/// </summary>
		private byte m_ItemMark = 255;
		private byte m_FieldMark = 254;
		private byte m_ValueMark = 253;
		private byte m_SubValueMark = 252;
		private byte m_TextMark = 251;
		private byte m_SqlNul = 128;
	    /// <summary>
	    /// Local copy only; the AutoCommit setter sends the new value to the server before storing
	    /// it here.
	    /// </summary>
	    private bool m_AutoCommit = true;
		private byte m_EuroCode = 0;
		private bool m_NLSon = false;
		private bool m_NLSLCmode = false;
		private string m_UserName = null;
		private string m_Password = null;
		private string m_HostName= null;
		private string m_AccountName = null;
		/// <summary>
		/// Sent to the server as option 1003 in SetAllServerOptions. CreateSocketConnection sets it
		/// true on every successful connect, before that send.
		/// </summary>
		private bool m_EmptyNull = false;
		private bool m_OdbcPrecision = true;
        private bool m_ThrowMismatchDataTypeException = false;
        private bool m_UseIPv6 = false;
        private bool m_UseFastGetRecordID = false;
        /// <summary>
        /// Sent as login argument 3 and then replaced by the server's value from reply argument 3.
        /// Unidata connections also push it back to the server as option 1002.
        /// </summary>
        private bool m_IsNF1 = true;
        /// <summary>
        /// While true, DisconnectServer refuses to disconnect and throws SS_INVALID_XACT_STATE.
        /// </summary>
        private bool m_IsTxStarted = false;
        private bool m_EuroEnabled = false;
        private bool m_Disposed = false;
        private bool m_ConvertDateFormat = false;
        private bool m_NativeConcurrency = true;
        /// <summary>
        /// Value exposed through NativeFetch, 10000 unless set.
        /// </summary>
        private long m_NativeFetch = 10000L;
        /// <summary>
        /// Requested server map and locale names. An empty value skips the matching option in
        /// SetAllServerOptions.
        /// </summary>
        private string m_ServerNLSMapName = "";
        private string m_ServerNLSLocaleName = "";
        /// <summary>
        /// Written only by the terminal-server lookup in IPAddress; it stays empty when that path
        /// is not taken or finds nothing.
        /// </summary>
        private string m_ClientIPAddress = string.Empty;
        /// <summary>
        /// Statements that CloseAllStatements closes. Created in Init; CleanUp clears it and sets
        /// it to null, after which GetUciStatements returns null.
        /// </summary>
        private UciStatementCollection m_UciStatements = null;
        /// <summary>
        /// Receives errors from the statement overload of ProcessServerError. CleanUp clears it and
        /// sets it to null.
        /// </summary>
        private UciErrorCollection m_UciErrorCollection = null;
        private U2DatabaseType m_DatabaseType;
        /// <summary>
        /// Null until BeginTransaction creates it; later calls return the same object.
        /// </summary>
        private UciTransaction m_UciTransaction = null;
		/// <summary>
		/// Connect sets STATE3 after a successful login. DisconnectServer and a failed login set
		/// STATE2, and DisconnectServer requires STATE3 before it sends anything.
		/// </summary>
		private States m_State = States.STATE0;
		/// <summary>
		/// Versions taken from the login reply: middleware version from argument 5, and the server
		/// release level decoded from argument 4.
		/// </summary>
		private int m_ServerMWVersion = 0;
        private int m_ServerUVVersion = 0;
        private int m_ClientMWVersion = 0;
        /// <summary>
        /// Instance lists that the metadata loads fill. Once filled, the same list object is stored
        /// in the static dictionary under this connection's key, so both references share one set
        /// of contents.
        /// </summary>
        private StringCollection m_SchemaCollection = null;
        /// <summary>
        /// Process-wide caches keyed by UserName + Password + HostName + AccountName. Connections
        /// with the same four values reuse one list and skip the metadata query. They are created
        /// in Init and always read or written under m_DictionaryLock.
        /// </summary>
        private static Dictionary<string, StringCollection> m_DictionarySchemaCollection = null;
        private StringCollection m_TableCollection = null;
        private static  Dictionary<string, StringCollection> m_DictionaryTableCollection = null;
        /// <summary>
        /// Guards the three static dictionaries. Connect holds it across both metadata loads, so
        /// each load's check-then-Add cannot interleave with another connection's load.
        /// </summary>
        private static readonly object m_DictionaryLock = new object();
        internal bool IsSchemaDotTableSupported
        {            
            get 
            {
                bool m_IsSchemaDotTableSupported = false;

                if (m_DatabaseType == U2DatabaseType.Universe) 
                {
                    string version = "11.1.10";
                    // Only Universe connections can qualify, and only when the release string
                    // sorts at or above "11.1.10" under string.Compare. For example, "11.2.1"
                    // qualifies because its fourth character '2' sorts after '1'. Unidata always
                    // yields false.
                    if (string.Compare(this.ServerVersion, version) >= 0)
                    {
                        m_IsSchemaDotTableSupported = true;
                    }
                }

                return m_IsSchemaDotTableSupported;
            }
        }
        /// <summary>
        /// Read by Connect. When true, which is the default, schema and table names are loaded into
        /// the caches at connect time.
        /// </summary>
        internal bool IsCacheMetaDataOnConnection
        {
            set
            {
                m_IsCacheMetaDataOnConnection = value;
            }
            get
            {
                return m_IsCacheMetaDataOnConnection;
            }
        }
        /// <summary>
        /// Built lazily by ExecuteHSFILEINFO and returned as-is by GetHSFILEINFODataTable. It stays
        /// null until that method runs.
        /// </summary>
        private DataTable m_HSFILEINFODataTable = null;
        /// <summary>
        /// Source of the default settings that ApplyDefaultConfiguration copies into mUciDSConfig
        /// during Init.
        /// </summary>
        private UciConfiguration m_UciConfiguration = null;
        /// <summary>
        /// Read by SetAllServerOptions after login. On Universe with NLS on, a non-empty name is
        /// sent as option 1005, and "DEFAULT" is sent instead if the server rejects it.
        /// </summary>
        public string NLSMapName
        {
            set
            {
                m_ServerNLSMapName = value;
            }
            get
            {
                return m_ServerNLSMapName;
            }
        }

        /// <summary>
        /// On Universe with NLS on, SetAllServerOptions sends a non-empty value as option 1006. If
        /// the server rejects it, the rejection is only traced and no fallback is sent.
        /// </summary>
        public string NLSLocaleName
        {
            set
            {
                m_ServerNLSLocaleName = value;
            }
            get
            {
                return m_ServerNLSLocaleName;
            }
        }
        internal bool ThrowMismatchDataTypeException
        {            
            set 
            {
                m_ThrowMismatchDataTypeException = value;
            }
            get
            {
                return m_ThrowMismatchDataTypeException;
            }
        }
		/// <summary>
		/// Data source settings created in Init and filled from the defaults by
		/// ApplyDefaultConfiguration. CleanUp sets it to null.
		/// </summary>
		private UciDSConfig mUciDSConfig = null;
        public bool ConvertDateFormat
        {            
            set 
            {
                m_ConvertDateFormat = value;
            }
            get
            {
                return m_ConvertDateFormat;
            }
        }
        public string ClientIPAddress
        {
            get
            {
                return m_ClientIPAddress;
            }
        }
        public U2Connection U2Connection
        {
            set
            {
                m_U2Connection = value;
            }
            get
            {
                return m_U2Connection;
            }
        }
        public bool UseIPv6
        {
            set
            {
                m_UseIPv6 = value;
            }
            get
            {
                return m_UseIPv6;
            }
        }
        /// <summary>
        /// When true, the Universe metadata loads flag their statements as asynchronous, and all
        /// metadata loads pass true to Fetch. The RPC calls in this class are issued the same way
        /// in both modes.
        /// </summary>
        public bool IsAsync
        {
            set
            {
                m_bIsAsync = value;
            }
            get
            {
                return m_bIsAsync;
            }
        }
        public bool UseFastGetRecordID
        {
            set
            {
                m_UseFastGetRecordID = value;
            }
            get
            {
                return m_UseFastGetRecordID;
            }
        }
        public bool NativeConcurrency
        {
            set
            {
                m_NativeConcurrency = value;
            }
            get
            {
                return m_NativeConcurrency;
            }
        }
        public long NativeFetch
        {
            set
            {
                m_NativeFetch = value;
            }
            get
            {
                return m_NativeFetch;
            }
        }
        /// <summary>
        /// When non-empty and IsSecure is true, CreateSocketConnection loads the client certificate
        /// from this path through GetX509Certificate. When empty, the secure connect is made
        /// without a client certificate.
        /// </summary>
        internal string ClientCertificatePath 
        {            
            set 
            {
                m_ClientCertificatePath = value;
            }
            get
            {
                return m_ClientCertificatePath;
            }
        }
        /// <summary>
        /// This and the two flags below are copied onto the RPC connection only when IsSecure is
        /// true, just before the secure connect.
        /// </summary>
        internal bool SslIgnoreIncompleteCertificateChain 
        {            
            set 
            {
                m_SslIgnoreIncompleteCertificateChain = value;
            }
            get
            {
                return m_SslIgnoreIncompleteCertificateChain;
            }
        }
        internal bool SslCheckCertificateRevocation 
        {            
            set 
            {
                m_SslCheckCertificateRevocation = value;
            }
            get
            {
                return m_SslCheckCertificateRevocation;
            }
        }

        internal bool SslIgnoreCertificateNameMismatch 
        {            
            set 
            {
                m_SslIgnoreCertificateNameMismatch = value;
            }
            get
            {
                return m_SslIgnoreCertificateNameMismatch;
            }
        }

        internal bool IsSecure 
        {            
            set 
            {
                m_IsSecure = value;
            }
            get
            {
                return m_IsSecure;
            }
        }

        /// <summary>
        /// The setter traces value.ToString(), so the value assigned must be non-null.
        /// GetX509Certificate overwrites this field whenever a certificate path is used at connect
        /// time.
        /// </summary>
        public X509Certificate ClientCertificate 
        {            
            set 
            {
                m_ClientCertificate = value;
                string s = "set X509Certificate :" + value.ToString();
                UniTrace.EnterIf( UniTrace.GetTraceCond( TraceLevel.Info ), s );
            }
            get
            {
                if (m_ClientCertificate != null)
                {
                    string s = "get X509Certificate :" + m_ClientCertificate.ToString();
                    UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), s);
                }
                return m_ClientCertificate;
            }
        }
        /// <summary>
        /// Secure-connection settings. CreateSocketConnection reads them only when m_IsSecure is
        /// true.
        /// </summary>
        private string m_ClientCertificatePath = string.Empty;
        private bool m_IsSecure = false;
        private X509Certificate m_ClientCertificate = null;
        private bool m_SslIgnoreCertificateNameMismatch = false;
        private bool m_SslCheckCertificateRevocation = false;
        private bool m_SslIgnoreIncompleteCertificateChain = false;
        /// <summary>
        /// The getter returns the shared cached list for this connection's key, or a new empty list
        /// when the cache is empty or has no entry for that key. It never reads m_SchemaCollection,
        /// which is the field the setter replaces. For example, user "u", password "p", host "h"
        /// and account "a" give the key "upha".
        /// </summary>
        public StringCollection SchemaCollection
        {
            set
            {
                m_SchemaCollection = value;
            }
            get
            {
                StringCollection mSchemaCollection = new StringCollection();
                lock (m_DictionaryLock)
                {
                    if (m_DictionarySchemaCollection.Count > 0)
                    {
                        string calc_key = UserName + Password + HostName + AccountName;

                        if (!m_DictionarySchemaCollection.TryGetValue(calc_key, out mSchemaCollection))
                        {
                            mSchemaCollection = new StringCollection();
                        }
                    }
                }
                return mSchemaCollection;
            }
        }
        /// <summary>
        /// Same lookup as SchemaCollection, made against the table-name cache.
        /// </summary>
        public StringCollection TableCollection
        {
            set
            {
                m_TableCollection = value;
            }
            get
            {
                StringCollection mTableCollection = new StringCollection();
                lock (m_DictionaryLock)
                {
                    if (m_DictionaryTableCollection.Count > 0)
                    {
                        string calc_key = UserName + Password + HostName + AccountName;

                        if (!m_DictionaryTableCollection.TryGetValue(calc_key, out mTableCollection))
                        {
                            mTableCollection = new StringCollection();
                        }
                    }
                }
                return mTableCollection;
            }
        }
        public UciTransaction UciTransaction
        {
            get 
            {
                return m_UciTransaction;
            }
        }
        public U2DatabaseType DatabaseType
        {
            set 
            {
                m_DatabaseType = value;
            }
            get 
            {               
                return m_DatabaseType;
            }
        }
        /// <summary>
        /// The mark setters change only the local byte. The *AsString properties reread these
        /// fields on each call, while SqlNulStr is computed once per process.
        /// </summary>
        public byte ItemMark 
        {
            set 
            {
                m_ItemMark = value;
            }
            get 
            {
                return m_ItemMark;
            }
        }
        public byte FieldMark 
        {
            set 
            {
                m_FieldMark = value;
            }
            get 
            {
                return m_FieldMark;
            }
        }
        public byte ValueMark 
        {
            set 
            {
                m_ValueMark = value;
            }
            get 
            {
                return m_ValueMark;
            }
        }
        public byte SubValueMark 
        {
            set 
            {
                m_SubValueMark = value;
            }
            get 
            {
                return m_SubValueMark;
            }
        }
        public byte TextMark 
        {
            set 
            {
                m_TextMark = value;
            }
            get 
            {
                return m_TextMark;
            }
        }

        /// <summary>
        /// ISO-8859-1 until SetSourceCodePage runs after login, so on a fresh connection U2Login
        /// encodes the user name, password and account with ISO-8859-1. CleanUp sets it to null.
        /// </summary>
        private System.Text.Encoding m_UciEncoding = Encoding.GetEncoding("ISO-8859-1");

        /// <summary>
        /// Falls back to a new ISO-8859-1 encoding when CleanUp has cleared m_UciEncoding, so the
        /// mark-string properties still work after a disconnect.
        /// </summary>
        internal Encoding uci_encoding
        {
            get
            {
                if (m_UciEncoding != null)
                {
                    return m_UciEncoding;
                }
                else
                {
                    return Encoding.GetEncoding("ISO-8859-1");
                }
            }
        }
        /// <summary>
        /// Sent unchanged as login argument 10.
        /// </summary>
        int m_UciClt = 16;

        /// <summary>
        /// Each *AsString property converts its single mark byte from the connection encoding to
        /// UTF-16 and returns a one-character string. With ISO-8859-1, byte 251 becomes U+00FB,
        /// because that encoding maps every byte to the code point of the same value.
        /// </summary>
        public string TextMarkAsString
        {
            get
            {
                byte[] bytes = Encoding.Convert(uci_encoding, Encoding.Unicode, new byte[] { m_TextMark });
                return Encoding.Unicode.GetString(bytes);

            }
        }

        public string SubValueMarkAsString
        {
            get
            {
                byte[] bytes = Encoding.Convert(uci_encoding, Encoding.Unicode, new byte[] { m_SubValueMark });
                return Encoding.Unicode.GetString(bytes);

            }
        }

        public string ValueMarkAsString
        {
            get
            {
                byte[] bytes = Encoding.Convert(uci_encoding, Encoding.Unicode, new byte[] { m_ValueMark});
                return Encoding.Unicode.GetString(bytes);

            }
        }
        public string FieldMarkAsString
        {
            get
            {
                byte[] bytes = Encoding.Convert(uci_encoding, Encoding.Unicode, new byte[] {m_FieldMark});
                return Encoding.Unicode.GetString(bytes);

            }
        }
        public string ItemMarkAsString
        {
            get
            {
                byte[] bytes = Encoding.Convert(uci_encoding, Encoding.Unicode, new byte[] { m_ItemMark });
                return Encoding.Unicode.GetString(bytes);

            }
        }
        public string SqlNulAsString
        {
            get
            {
                byte[] bytes = Encoding.Convert(uci_encoding, Encoding.Unicode, new byte[] {m_SqlNul});
                return Encoding.Unicode.GetString(bytes);

            }
        }
        internal bool OdbcPrecision
        {
            set
            {
                m_OdbcPrecision = value;
            }
            get
            {
                return m_OdbcPrecision;
            } 

        }

        internal int TxNextLevel
        {
            set
            {
                m_TxNextLevel = value;
            }
            get
            {
                return m_TxNextLevel;
            }

        }
        internal bool IsDisposed
        {
            get
            {
                return m_Disposed;
            }
        }

        /// <summary>
        /// The getter looks up the shared cache under this connection's key and returns empty when
        /// the cache is empty or lacks the key. The setter writes only m_edmSchemaWHO, which the
        /// getter does not read.
        /// </summary>
        internal string EdmSchema
        {
            set
            {
                m_edmSchemaWHO = value;
            }

            get
            {
                string m_Local_edmSchema = string.Empty;
                lock (m_DictionaryLock)
                {
                    if (m_Dictionarym_EdmSchema.Count > 0)
                    {
                        string calc_key = UserName + Password + HostName + AccountName;

                        if (!m_Dictionarym_EdmSchema.TryGetValue(calc_key, out m_Local_edmSchema))
                        {
                            m_Local_edmSchema = string.Empty;
                        }
                    }
                }
                return m_Local_edmSchema;
            }

        }
        /// <summary>
        /// While true, DisconnectServer throws SS_FUNC_SEQ_ERR instead of disconnecting.
        /// </summary>
        internal bool ExecInProgress
        {
            get
            {
                return m_ExecInProgress;
            }
            set
            {
                m_ExecInProgress = value;
            }
        }

        public SQL_ISOLATION ProcessIsolationLevel
        {
            get
            {
                return m_ProcessIsolationLevel;
            }
            set
            {
                m_ProcessIsolationLevel = value;
            }
        }
        internal SQL_ISOLATION ActiveIsolationLevel
        {
            get
            {
                return m_ActiveIsolationLevel;
            }
            set
            {
                m_ActiveIsolationLevel = value;
            }
        }

        internal bool IsTxStarted
        {
            get
            {
                return m_IsTxStarted;
            }
            set
            {
                m_IsTxStarted = value;
            }

        }
        /// <summary>
        /// The setter sends option 102 with 1 for true and 0 for false, then stores the value
        /// whatever the send returned. Before Connect, SetServerConnectOption throws from its
        /// not-connected branch, so set this only on an open connection.
        /// </summary>
        public bool AutoCommit
        {
            set
            {
                bool lRetVal = SetServerConnectOption(102, System.Convert.ToInt32(value), string.Empty);
                m_AutoCommit = value;
            }
            get
            {
                return m_AutoCommit;
            }

        }

        public UciDSConfig UciDSConfig
        {
            set
            {
                mUciDSConfig = value;
            }
            get
            {
                return mUciDSConfig;
            }

        }
        internal int LogNum
        {
            set
            {
                m_LogNum = value;
            }
            get
            {
                return m_LogNum;
            }
        }
        internal string NLSLCtime
        {
            get
            {
                return this.m_NLSLCtime;
            }

        }
        internal string NLSLCnumeric
        {
            get
            {
                return this.m_NLSLCnumeric;
            }

        }
        /// <summary>
        /// Zero leaves the choice to the UCINETCODEPAGE fallback in SetSourceCodePage. Set it
        /// before Connect, because the encoding is chosen during Connect.
        /// </summary>
        internal int CodePage
        {
            set
            {
                m_CodePage = value;
            }
            get
            {
                return m_CodePage;
            }
        }
        /// <summary>
        /// When both WalletID and WalletPwd are non-empty, Connect activates the wallet after
        /// login, and DisconnectServer deactivates it before closing statements.
        /// </summary>
        internal string WalletID
        {
            set
            {
                m_walletID = value;
            }
            get
            {
                return m_walletID;
            }
        }
        internal string WalletPwd
        {
            set
            {
                m_walletPwd = value;
            }
            get
            {
                return m_walletPwd;
            }
        }
        internal string NLSLCmonetary
        {
            get
            {
                return this.m_NLSLCmonetary;
            }

        }

        internal string NLSLCtype
        {
            set
            {
                m_NLSLCtype = value;            	 
            }
            get
            {
                return this.m_NLSLCtype;
            }

        }
       internal string NLSLCcollate
        {
            set
            {
                m_NLSLCcollate = value;
            }
            get
            {
                return this.m_NLSLCcollate;
            }

        }
        internal string NLSMap
        {
            get
            {
                return this.m_NLSMap;
            }
        }
        /// <summary>
        /// SetServerConnectOption and GetServerInfo check this before any exchange. That is why
        /// Connect sets it before pushing the server options.
        /// </summary>
        public bool IsConnected
        {
            set
            {
                m_IsConnected = value;
            }
            get
            {
                return m_IsConnected;
            }

        }
        internal bool EmptyNull
        {
            set
            {
                m_EmptyNull = value;
            }
            get
            {
                return m_EmptyNull;
            }
        }
        /// <summary>
        /// Reads the release string from the RPC connection, so it needs m_RpcConnection, which
        /// CleanUp sets to null at the end of DisconnectServer.
        /// </summary>
        public string ServerVersion
        {
            get
            {
                return m_RpcConnection.ReleaseVersion;
            }

        }
        internal int ClientMWVersion
        {
            set
            {
                m_ClientMWVersion = value;
            }
            get
            {
                return m_ClientMWVersion;
            }

        }
        internal int ServerMWVersion
        {
            set
            {
                m_ServerMWVersion = value;
            }
            get
            {
                return this.m_ServerMWVersion;
            }

        }

        internal bool IsNF1
        {
            get
            {
                return this.m_IsNF1;
            }
            set
            {
                this.m_IsNF1 = value;
            }

        }
        internal bool IsNLSOn
        {
            set
            {
                m_NLSon = value;
            }
            get
            {
                return m_NLSon;
            }
        }
        internal bool IsNLSLCMode
        {
            set
            {
                m_NLSLCmode = value;
            }
            get
            {
                return m_NLSLCmode;
            }
        }
        
        internal bool IsEuroEnabled
        {
            set
            {
                m_EuroEnabled = value;
            }
            get
            {
                return m_EuroEnabled;
            }
        }
        public byte EuroCode
        {
            set
            {
                m_EuroCode = value;
            }
            get
            {
                return m_EuroCode;
            }
        }
        public byte SqlNul
        {
            set
            {
                m_SqlNul = value;
            }
            get
            {
                return m_SqlNul;
            }
        }
        /// <summary>
        /// On first use, decodes m_SqlNul with m_UciEncoding into a static field. Every later read
        /// in the process, from any connection, returns that first string, even if this
        /// connection's SqlNul or encoding differs.
        /// </summary>
        public string SqlNulStr
        {
            get
            {
                if (m_SqlNulStr == null)
                {
                    byte[] tmpSqlNul = new byte[] { m_SqlNul };
                    m_SqlNulStr = m_UciEncoding.GetString(tmpSqlNul);
                }
                return m_SqlNulStr;
            }
        }
        internal UciErrorCollection GetUciErrorCollection()
        {
            return m_UciErrorCollection;
        }
        /// <summary>
        /// Stored on the RPC connection itself; this class keeps no copy, so reading it needs a
        /// live m_RpcConnection.
        /// </summary>
        public int ConnectionTimeout
        {
            set
            {
                m_RpcConnection.TimeoutSeconds = value;
            }
            get
            {
                return m_RpcConnection.TimeoutSeconds;
            }
        }

        internal UciStatementCollection GetUciStatements()
        {
            lock (this)
            {
                return m_UciStatements;
            }
        }

        internal UniRPCConnection UniRPCConnection
        {
            get
            {
                lock (this)
                {
                    return m_RpcConnection;
                }
            }
        }
        /// <summary>
        /// Queries the local host name on every read. On any failure it traces the error and
        /// returns the last name obtained, or "unknown_host" if none was. U2Login sends the result
        /// as argument 8.
        /// </summary>
        internal string DeviceName
        {
            get
            {
                try
                {
                    m_DeviceName = System.Net.Dns.GetHostName();
                    return m_DeviceName;
                }
                catch (SocketException e)
                {
                    String excep = GenericErrorMessage + e.Message;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), excep + " Source:" + e.Source + " TargetSite:" + e.TargetSite);
                    return m_DeviceName;
                }
                catch (Exception e)
                {
                    String excep = GenericErrorMessage + e.Message;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), excep + " Source:" + e.Source + " TargetSite:" + e.TargetSite);
                    return m_DeviceName;
                }
            }
        }
        /// <summary>
        /// Produces the integer client address that U2Login sends as argument 6. A terminal-server
        /// lookup is tried first when the owning connection's settings ask for it. Otherwise, or
        /// when that lookup returns -1, the first IPv4 address of the local host that is not in
        /// m_IgnoredIPAddressList is used. Lookup failures are wrapped in UciException.
        /// </summary>
        internal int IPAddress
        {
            get
            {
                try
                {
                    string Name;
                    IPHostEntry p;

                    Name = System.Net.Dns.GetHostName();
                    // The terminal-server path needs an owning U2Connection whose settings mark a
                    // terminal server. The SessionIDAsIPAddress setting is passed through to that
                    // lookup unchanged.
                    if ((m_U2Connection != null) && (m_U2Connection._connSettings._bIsTerminalServer))
                    {                        
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "IsTerminalServer is true");
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "check : Is this terminal server client:");
                        bool IsSessionIDAsIPAddress = m_U2Connection._connSettings._bSessionIDAsIPAddress;
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "SessionIDAsIPAddress=" + IsSessionIDAsIPAddress);
                        int clientIpAddress = UniTerminalServer.GetClientIPAddressTerminalServer(out  m_ClientIPAddress, IsSessionIDAsIPAddress);

                        // -1 means the terminal-server lookup found no client address, so control
                        // falls through to the local host addresses below.
                        if ( clientIpAddress != -1)
                        {
                            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "this is terminal server client:" + m_ClientIPAddress);
                            return clientIpAddress;
                        }
                        else
                        {
                            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "check : Is this NOT terminal server client:");
                        }
                    }
                    else
                    {
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "IsTerminalServer is false");
                    }

                    p = System.Net.Dns.GetHostEntry(Name);
                    String strI1 = "Class UciConnection, IPAddress Property, p.AddressList.Length:" + p.AddressList.Length;
                    String strI2 = "Class UciConnection, IPAddress Property, p.HostName:" + p.HostName;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), strI1);
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), strI2);
                    foreach (IPAddress var in p.AddressList)
                    {
                        String strI3 = "Class UciConnection, IPAddress Property, var.AddressFamily:" + var.AddressFamily;
                        String strI4 = "Class UciConnection, IPAddress Property, var.ToString():" + var.ToString();

                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), strI3);
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), strI4);
                        // Only IPv4 addresses count, and addresses in the ignore list are skipped.
                        // The first address that passes both tests is used.
                        if (var.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            if (m_IgnoredIPAddressList == null || m_IgnoredIPAddressList.IndexOf(var) == -1)
                            {
                                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Class UciConnection, IPAddress Property,AddressFamily is AddressFamily.InterNetwork");
                                // The address's hash code serves as its integer form.
                                // HostToNetworkOrder then reverses the byte order on a
                                // little-endian host, so 0x04030201 becomes 0x01020304.
                                m_IPAddress = var.GetHashCode();
                                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "IPAddress:" + m_IPAddress);
                                int lHostToNetworkOrder = System.Net.IPAddress.HostToNetworkOrder(m_IPAddress);
                                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "lHostToNetworkOrder:" + lHostToNetworkOrder);
                                return lHostToNetworkOrder;
                            }
                        }
                    }
                    // No usable IPv4 address was found, so the previous m_IPAddress is returned.
                    // That is 0 unless an earlier read succeeded.
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Should Fail, AddressFamily is NOT AddressFamily.InterNetwork");
                    return m_IPAddress; 
                }
                catch (System.Net.Sockets.SocketException e)
                {
                    // During U2Login this UciException lands in the login's UciException catch,
                    // which closes the socket like any other login failure.
                    String excep = GenericErrorMessage + e.Message;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), excep + " Source:" + e.Source + " TargetSite:" + e.TargetSite);
                    throw new UciException(excep, e);                    
                }
                catch (Exception e)
                {
                    String excep = GenericErrorMessage;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), excep + " Source:" + e.Source + " TargetSite:" + e.TargetSite);
                    throw new UciException(excep, e);
                }
            }
        }

        public Encoding UciEncoding
        {
            get
            {
                return this.m_UciEncoding;
            }
        }
        internal bool NLSLCmode
        {
            get
            {
                return m_NLSLCmode;
            }
        }

        public string ServerType
        {
            get
            {
                string serverType = String.Empty;
                if (DatabaseType == U2DatabaseType.Universe)
                {
                    serverType = "UNIVERSE";
                }
                else if (DatabaseType == U2DatabaseType.Unidata)
                {
                    serverType = "UNIDATA";
                }
                else 
                {
                    serverType = "Unknown";
                }

                return serverType;
            }
        }

        /// <summary>
        /// UserName, Password, HostName and AccountName together form the key of the static
        /// metadata caches and must be set before Connect. HostName also becomes the RPC target.
        /// </summary>
        internal string UserName
        {
            set
            {
                m_UserName = value;
            }
            get
            {
                return m_UserName;
            }
        }
        internal string Password
        {
            set
            {
                m_Password = value;
            }
            get
            {
                return m_Password;
            }

        }
        internal string HostName
        {
            set
            {
                m_HostName = value;
            }
            get
            {
                return m_HostName;
            }

        }
        public string AccountName
        {
            set
            {
                m_AccountName = value;
            }
            get
            {
                return m_AccountName;
            }

        }
        /// <summary>
        /// Create a UciStatement instance to execute SQL. 
        /// </summary>
        /// <returns>Returns a reference of UciStatement</returns>  
        public UciStatement CreateUciStatement()
        {
            lock (this)
            {
                UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "CreateUciStatement()");

                UciStatement mUciStatement;
                mUciStatement = new UciStatement(this);

                UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "CreateUciStatement()");
                return mUciStatement;
            }
        }
        /// <summary>
        /// Runs the connect sequence under lock(this): socket, login, state change, encoding,
        /// server options, optional metadata caches and optional wallet activation. Exceptions from
        /// the socket and login steps propagate to the caller. Metadata and wallet failures are
        /// only traced, so they do not fail the connect.
        /// </summary>
        internal void Connect()
        {
            lock (this)
            {
                UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "Connect()");

                // On an already connected instance ProcessReturnError throws, so nothing below
                // runs.
                if (m_IsConnected)
                {
                    ProcessReturnError("SS_ALREADY_CONNECTED", 0);
                }

                UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, "UciConnection:Connect() before CreateSocketConnection()");
                CreateSocketConnection();
                UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, "UciConnection:Connect() after CreateSocketConnection()");
                UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, "UciConnection:Connect() before  U2Login()");
                U2Login();
                UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, "UciConnection:Connect() after  U2Login()");
                // State and IsConnected must be set before SetSourceCodePage and
                // SetAllServerOptions, because SetServerConnectOption and GetServerInfo refuse to
                // contact the server while IsConnected is false.
                m_State = States.STATE3;
                IsConnected = true;
                UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, "UciConnection:Connect() before  SetSourceCodePage()");
                // The encoding is chosen only after login, so the login strings used the earlier
                // encoding. Everything sent from here on, including option strings, uses the new
                // one.
                SetSourceCodePage();
                UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, "UciConnection:Connect() after  SetSourceCodePage()");
                UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, "UciConnection:Connect() before  SetAllServerOptions()");
                SetAllServerOptions();
                UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, "UciConnection:Connect() after  SetAllServerOptions()");
                if (m_IsCacheMetaDataOnConnection)
                {
                    // Held across both loads, so no other connection can add the same key between
                    // a load's TryGetValue check and its Add.
                    lock (m_DictionaryLock)
                    {
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, "UciConnection:Connect() before  CreateSchemaCollection()");
                        CreateSchemaCollection();
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, "UciConnection:Connect() after  CreateSchemaCollection()");
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, "UciConnection:Connect() before  CreateTableCollection()");
                        CreateTableCollection();
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, "UciConnection:Connect() after  CreateTableCollection()");
                    }
                }
                else
                {
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, "UciConnection:Connect() IsCacheMetaDataOnConnection is false, not calling metadata subr");
                }
                // Activation needs both the id and the password to be non-empty; DisconnectServer
                // applies the same test before deactivating.
                if (!string.IsNullOrEmpty(m_walletID) && !string.IsNullOrEmpty(m_walletPwd))
                {
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, "UciConnection:Connect() before  Activate_Wallet()");
                    Activate_Wallet();
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, "UciConnection:Connect() after  Activate_Wallet()");
                }
                UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, "ServerType:" + ServerType);
                UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, "ServerVersion:" + ServerVersion);
                
                UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "Connect()");                
            }
        }

        /// <summary>
        /// Calls the wallet activation routine with four input-output parameters: wallet id, wallet
        /// password, and two slots the server fills with an error number and a message. Universe
        /// names the routine with a leading asterisk and Unidata without one. The returned error
        /// values are only traced and every exception is swallowed, so a failed activation never
        /// fails Connect.
        /// </summary>
        private void Activate_Wallet()
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "Activate_Wallet()");
            UciStatement mUciStatement = null;
            try
            {
                string ErrNum = "";
                string ErrMsg = "";
                string Stmt = string.Empty;
                mUciStatement = new UciStatement(this);

                UciParameter u2param = new UciParameter();
                u2param.Paramtype = ParamType.SQL_PARAM_INPUT_OUTPUT;
                u2param.ParamValue = m_walletID;
                u2param.ParameterName = "@WalletID";
                u2param.ParameterNumber = 1;

                UciParameter u2Tagparam = new UciParameter();
                u2Tagparam.Paramtype = ParamType.SQL_PARAM_INPUT_OUTPUT;
                u2Tagparam.ParamValue = m_walletPwd;
                u2Tagparam.ParameterName = "@WalletPwd";
                u2Tagparam.ParameterNumber = 2;

                UciParameter u2Errorparam = new UciParameter();
                u2Errorparam.Paramtype = ParamType.SQL_PARAM_INPUT_OUTPUT;
                u2Errorparam.ParamValue = ErrNum;
                u2Errorparam.ParameterName = "@ErrNum";
                u2Errorparam.ParameterNumber = 3;

                UciParameter u2ExceptionErrorparam = new UciParameter();
                u2ExceptionErrorparam.Paramtype = ParamType.SQL_PARAM_INPUT_OUTPUT;
                u2ExceptionErrorparam.ParamValue = ErrMsg;
                u2ExceptionErrorparam.ParameterName = "@ErrMsg";
                u2ExceptionErrorparam.ParameterNumber = 4;

                UciParamCollection mUciParams = mUciStatement.GetUciParameterCollection();
                mUciParams.Add(u2param);
                mUciParams.Add(u2Tagparam);
                mUciParams.Add(u2Errorparam);
                mUciParams.Add(u2ExceptionErrorparam);

                if (m_DatabaseType == U2DatabaseType.Universe)
                {
                    Stmt = "CALL *ACTIVATE_WALLET(?,?,?,?)";
                }
                else if (m_DatabaseType == U2DatabaseType.Unidata)
                {
                    Stmt = "CALL ACTIVATE_WALLET(?,?,?,?)";
                }

                // ExecuteDirect sends the four parameters; the error number and message are then
                // read back from the same parameter objects.
                mUciStatement.ExecuteDirect(Stmt);

                ErrNum = (string)u2Errorparam.ParamValue;

                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Error Number in Activate_Wallet():" + ErrNum);

                ErrMsg = (string)u2ExceptionErrorparam.ParamValue;

                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Error Message in Activate_Wallet():" + ErrMsg);

                UniTrace.ExitIf( UniTrace.GetTraceCond( TraceLevel.Info ), "Activate_Wallet()" );

                return;
            }
            catch (Exception e)
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), "Got Error in Activate_Wallet():" + e.Message + " Source:" + e.Source + " TargetSite:" + e.TargetSite);
                return;
            }
            finally
            {
                // Runs after success and after a swallowed failure alike, so the temporary
                // statement's parameters are removed and the statement is closed either way.
                if (mUciStatement != null)
                {
                    mUciStatement.RemoveAllParameters();
                    mUciStatement.Close();
                }
            }
        }

        /// <summary>
        /// Counterpart of Activate_Wallet for the deactivation routine, which DisconnectServer
        /// calls before CloseAllStatements. Its results are only traced and exceptions are
        /// swallowed, so the disconnect always continues past it.
        /// </summary>
        private void DeActivate_Wallet()
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "Activate_Wallet()");
            UciStatement mUciStatement = null;
            try
            {
                string ErrNum = "";
                string ErrMsg = "";
                string Stmt = string.Empty;
                mUciStatement = new UciStatement(this);

                UciParameter u2param = new UciParameter();
                u2param.Paramtype = ParamType.SQL_PARAM_INPUT_OUTPUT;
                u2param.ParamValue = m_walletID;
                u2param.ParameterName = "@WalletID";

                UciParameter u2Tagparam = new UciParameter();
                u2Tagparam.Paramtype = ParamType.SQL_PARAM_INPUT_OUTPUT;
                u2Tagparam.ParamValue = m_walletPwd;
                u2Tagparam.ParameterName = "@WalletPwd";

                UciParameter u2Errorparam = new UciParameter();
                u2Errorparam.Paramtype = ParamType.SQL_PARAM_INPUT_OUTPUT;
                u2Errorparam.ParamValue = ErrNum;
                u2Errorparam.ParameterName = "@ErrNum";

                UciParameter u2ExceptionErrorparam = new UciParameter();
                u2ExceptionErrorparam.Paramtype = ParamType.SQL_PARAM_INPUT_OUTPUT;
                u2ExceptionErrorparam.ParamValue = ErrMsg;
                u2ExceptionErrorparam.ParameterName = "@ErrMsg";

                UciParamCollection mUciParams = mUciStatement.GetUciParameterCollection();
                mUciParams.Add(u2param);
                mUciParams.Add(u2Tagparam);
                mUciParams.Add(u2Errorparam);
                mUciParams.Add(u2ExceptionErrorparam);

                if (m_DatabaseType == U2DatabaseType.Universe)
                {
                    Stmt = "CALL *DEACTIVATE_WALLET(?,?,?,?)";
                }
                else if (m_DatabaseType == U2DatabaseType.Unidata)
                {
                    Stmt = "CALL DEACTIVATE_WALLET(?,?,?,?)";
                }

                mUciStatement.ExecuteDirect(Stmt);

                ErrNum = (string)u2Errorparam.ParamValue;

                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Error Number in Activate_Wallet():" + ErrNum);

                ErrMsg = (string)u2ExceptionErrorparam.ParamValue;

                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Error Message in Activate_Wallet():" + ErrMsg);

                UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "Activate_Wallet()");

                return;
            }
            catch (Exception e)
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), "Got Error in Activate_Wallet():" + e.Message + " Source:" + e.Source + " TargetSite:" + e.TargetSite);
                return;
            }
            finally
            {
                if (mUciStatement != null)
                {
                    mUciStatement.RemoveAllParameters();
                    mUciStatement.Close();
                }
            }
        }

        /// <summary>
        /// Chooses the connection encoding. CodePage wins when non-zero; otherwise UCINETCODEPAGE
        /// is used when it holds a non-zero number; otherwise the current encoding stays. For
        /// example, UCINETCODEPAGE=1252 selects code page 1252, and U2CodePage then becomes 1252.
        /// </summary>
        private void SetSourceCodePage()
        {
            try
            {
                if (m_CodePage != 0)
                {
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Code Page:" + m_CodePage);
                    m_UciEncoding = Encoding.GetEncoding(m_CodePage);
                }
                else 
                {
                    string env = Environment.GetEnvironmentVariable("UCINETCODEPAGE");
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "UCINETCODEPAGE:" + env);
                    if (!string.IsNullOrEmpty(env))
                    {
                        int int_env = System.Convert.ToInt32(env);
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "UCINETCODEPAGE as int:" + int_env);
                        if (int_env != 0)
                        {
                            m_UciEncoding = Encoding.GetEncoding(int_env);
                            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "setting UCINETCODEPAGE from env variable:" + m_UciEncoding.CodePage);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Covers a non-numeric UCINETCODEPAGE, where Convert.ToInt32 throws, and a code
                // page the runtime does not know, where GetEncoding throws. Both end with
                // ISO-8859-1.
                m_UciEncoding = Encoding.GetEncoding("ISO-8859-1");
            }
            m_NLSMapInt = m_UciEncoding.WindowsCodePage;
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciEncoding for this connection:" + m_UciEncoding.CodePage);
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal: it's becomes
        /// it''s. Null passes through as null.
        /// </summary>
        private static string EscapeSqlLiteral(string pValue)
        {
            return pValue == null ? null : pValue.Replace("'", "''");
        }

        ///<summary>
        ///Returns the primary key information for the table specified. These are the columns in the table's primary key.
        ///</summary>
        ///<remarks>Returns a DataTable with the following columns:
        ///<list type="table">
        /// <item><term><b>TABLE_CATALOG</b></term><description>Table Catalog. As call returns NULL the column value would be String.Empty</description></item> 
        /// <item><term><b>TABLE_SCHEMA</b></term><description>Table schema.</description></item> 
        /// <item><term><b>TABLE_NAME</b></term><description>Table Name.</description></item>
        /// <item><term><b>COLUMN_NAME</b></term><description>Column Name.</description></item> 
        /// <item><term><b>KEY_SEQ</b></term><description>Key Sequence.</description></item> 
        /// <item><term><b>PK_NAME</b></term><description>Primary Key Name.</description></item> 
        /// </list>
        /// </remarks>
        public DataTable GetPrimaryKeyDataTable(string pSchema, string pTableName)
        {
            lock (this)
            {
                UciStatement mUciStatement = null;
                DataTable mPrimaryKeyDataTable = new DataTable();
                try
                {
                    if (mPrimaryKeyDataTable.Columns.Count == 0)
                    {
                        if (m_DatabaseType == U2DatabaseType.Universe)
                        {
                            // An empty or null schema becomes "." for the Universe call.
                            if (string.IsNullOrEmpty(pSchema)) { pSchema = "."; }
                            mPrimaryKeyDataTable.Columns.Add(new DataColumn("TABLE_CATALOG", typeof(string))); //Table Catalog. As call returns NULL the column value would be String.Empty
                            mPrimaryKeyDataTable.Columns.Add(new DataColumn("TABLE_SCHEMA", typeof(string)));//Table schema
                            mPrimaryKeyDataTable.Columns.Add(new DataColumn("TABLE_NAME", typeof(string)));//Table Name
                            mPrimaryKeyDataTable.Columns.Add(new DataColumn("COLUMN_NAME", typeof(string)));//Column Name
                            mPrimaryKeyDataTable.Columns.Add(new DataColumn("KEY_SEQ", typeof(short)));//Key Sequence
                            mPrimaryKeyDataTable.Columns.Add(new DataColumn("PK_NAME", typeof(string)));//Primary Key Name
                            mUciStatement = new UciStatement(this);

                            string Stmt = string.Empty;
                            if (IsU2File)
                            {
                                Stmt = string.Format("call *HS.OLEDBINFO('KEYS', '{0}', '{1}', '', '', '1', '', 0, 1)", EscapeSqlLiteral(pSchema), EscapeSqlLiteral(pTableName));
                            }
                            else
                            {
                                Stmt = string.Format("call *HS.OLEDBINFO('KEYS', '{0}', '{1}', '', '', '1', '', 0, 1)", EscapeSqlLiteral(pSchema), EscapeSqlLiteral(pTableName));
                            }
                            mUciStatement.ExecuteDirect(Stmt);
                            UciResult mUciResult = mUciStatement.CreateResultSet();//Create a UciResult

                            // Fields are copied by position, so the KEYS result must list its
                            // fields in the order of the six columns above. A result with more
                            // than six fields throws on the seventh, and the load stops with the
                            // rows read so far.
                            while (mUciResult.Fetch(false, true))
                            {
                                int FieldCount = mUciResult.FieldCount;

                                DataRow dr = mPrimaryKeyDataTable.NewRow();
                                for (int i = 0; i < FieldCount; i++)
                                {
                                    dr[i] = mUciResult.GetUciValue(i);
                                }
                                mPrimaryKeyDataTable.Rows.Add(dr);
                            }
                            mUciStatement.Close();
                            mPrimaryKeyDataTable.AcceptChanges();
                        }
                        else if (m_DatabaseType == U2DatabaseType.Unidata)
                        {
                            mPrimaryKeyDataTable.Columns.Add(new DataColumn("TABLE_CATALOG", typeof(string))); //Table Catalog. As call returns NULL the column value would be String.Empty
                            mPrimaryKeyDataTable.Columns.Add(new DataColumn("TABLE_SCHEMA", typeof(string)));//Table schema
                            mPrimaryKeyDataTable.Columns.Add(new DataColumn("TABLE_NAME", typeof(string)));//Table Name
                            mPrimaryKeyDataTable.Columns.Add(new DataColumn("COLUMN_NAME", typeof(string)));//Column Name
                            mPrimaryKeyDataTable.Columns.Add(new DataColumn("KEY_SEQ", typeof(short)));//Key Sequence
                            mPrimaryKeyDataTable.Columns.Add(new DataColumn("PK_NAME", typeof(string)));//Primary Key Name
                            mUciStatement = new UciStatement(this);
                            string Command = string.Empty;

                            // The "1 = 1" condition lets each optional filter be appended with
                            // AND. Schema and table are matched with LIKE, so % and _ inside them
                            // act as wildcards. Passing neither returns every table's keys,
                            // ordered by table name and key sequence.
                            Command = string.Format("SELECT * FROM SQLSpecialColumns  WHERE 1 = 1 ");

                            if (!string.IsNullOrEmpty(pSchema))
                            {
                                Command += " AND TABLE_OWNER LIKE '" + EscapeSqlLiteral(pSchema) + "' ";
                            }
                            if (!string.IsNullOrEmpty(pTableName))
                            {
                                Command += " AND TABLE_NAME LIKE '" + EscapeSqlLiteral(pTableName) + "' ";
                            }
                            Command += " ORDER BY TABLE_NAME, KEY_SEQ;";
    
                            mUciStatement.ExecuteDirect(Command);
                            UciResult mUciResult = mUciStatement.CreateResultSet();//Create a UciResult

                            int fields = mUciResult.FieldCount;
                            while (mUciResult.Fetch(false, true))
                            {
                                DataRow dr = mPrimaryKeyDataTable.NewRow();
                                // Only the catalog is fixed to empty. The other five columns come
                                // from fixed positions 2, 3, 4, 18 and 19 of the SQLSpecialColumns
                                // result.
                                dr["TABLE_CATALOG"] = string.Empty;
                                dr["TABLE_SCHEMA"] = mUciResult.GetUciValue(2);
                                dr["TABLE_NAME"] = mUciResult.GetUciValue(3);
                                dr["COLUMN_NAME"] = mUciResult.GetUciValue(4);
                                dr["KEY_SEQ"] = mUciResult.GetUciValue(18);
                                dr["PK_NAME"] = mUciResult.GetUciValue(19);
                                mPrimaryKeyDataTable.Rows.Add(dr);
                            }
                            mUciStatement.Close();
                            mPrimaryKeyDataTable.AcceptChanges();
                        }
                    }
                }
                catch (UciException e)
                {
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),e.Message + " Source:" + e.Source + " TargetSite:" + e.TargetSite);
                }
                catch (Exception e)
                {
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),e.Message + " Source:" + e.Source + " TargetSite:" + e.TargetSite);
                }
                finally
                {
                    if (mUciStatement != null)
                    {
                        mUciStatement.Close();
                    }
                    // AcceptChanges in the finally block marks the rows read so far as unchanged,
                    // even after an error.
                    mPrimaryKeyDataTable.AcceptChanges();
                }
                return mPrimaryKeyDataTable;
            }
        }

        /// <summary>
        /// Fills the connection-wide m_PrimaryKeyDataTable with the keys of every table, using the
        /// same queries as GetPrimaryKeyDataTable but without a table filter. The Columns.Count
        /// guard makes this a one-time load per instance. After the first call the columns exist,
        /// so later calls do nothing, even if the first load stopped part way.
        /// </summary>
        private void CreatePrimaryKeyCollection()
        {
            UciStatement mUciStatement = null;
            try
            {
                if (m_PrimaryKeyDataTable.Columns.Count == 0)
                {
                    if (m_DatabaseType == U2DatabaseType.Universe)
                    {
                        m_PrimaryKeyDataTable.Columns.Add(new DataColumn("TABLE_CATALOG", typeof(string))); //Table Catalog. As call returns NULL the column value would be String.Empty
                        m_PrimaryKeyDataTable.Columns.Add(new DataColumn("TABLE_SCHEMA", typeof(string)));//Table schema
                        m_PrimaryKeyDataTable.Columns.Add(new DataColumn("TABLE_NAME", typeof(string)));//Table Name
                        m_PrimaryKeyDataTable.Columns.Add(new DataColumn("COLUMN_NAME", typeof(string)));//Column Name
                        m_PrimaryKeyDataTable.Columns.Add(new DataColumn("KEY_SEQ", typeof(short)));//Key Sequence
                        m_PrimaryKeyDataTable.Columns.Add(new DataColumn("PK_NAME", typeof(string)));//Primary Key Name
                        mUciStatement = new UciStatement(this);

                        string Stmt = string.Empty;
                        // When IsU2File is true the schema argument is "."; otherwise the escaped
                        // account name is passed as the schema.
                        if (IsU2File)
                        {
                            Stmt = string.Format("call *HS.OLEDBINFO('KEYS', '{0}', '{1}', '', '', '1', '', 0, 1)", ".", string.Empty);
                        }
                        else
                        {
                            Stmt = string.Format("call *HS.OLEDBINFO('KEYS', '{0}', '{1}', '', '', '1', '', 0, 1)", EscapeSqlLiteral(m_AccountName), string.Empty);
                        }
                        mUciStatement.ExecuteDirect(Stmt);
                        UciResult mUciResult = mUciStatement.CreateResultSet();//Create a UciResult

                        while (mUciResult.Fetch(false, true))
                        {
                            int FieldCount = mUciResult.FieldCount;

                            DataRow dr = m_PrimaryKeyDataTable.NewRow();
                            for (int i = 0; i < FieldCount; i++)
                            {
                                dr[i] = mUciResult.GetUciValue(i);
                            }
                            m_PrimaryKeyDataTable.Rows.Add(dr);
                        }
                        mUciStatement.Close();
                        m_PrimaryKeyDataTable.AcceptChanges();
                    }
                    else if (m_DatabaseType == U2DatabaseType.Unidata)
                    {
                        m_PrimaryKeyDataTable.Columns.Add(new DataColumn("TABLE_CATALOG", typeof(string))); //Table Catalog. As call returns NULL the column value would be String.Empty
                        m_PrimaryKeyDataTable.Columns.Add(new DataColumn("TABLE_SCHEMA", typeof(string)));//Table schema
                        m_PrimaryKeyDataTable.Columns.Add(new DataColumn("TABLE_NAME", typeof(string)));//Table Name
                        m_PrimaryKeyDataTable.Columns.Add(new DataColumn("COLUMN_NAME", typeof(string)));//Column Name
                        m_PrimaryKeyDataTable.Columns.Add(new DataColumn("KEY_SEQ", typeof(short)));//Key Sequence
                        m_PrimaryKeyDataTable.Columns.Add(new DataColumn("PK_NAME", typeof(string)));//Primary Key Name
                        mUciStatement = new UciStatement(this);
                        string Command = string.Empty;

                        Command = string.Format("SELECT * FROM SQLSpecialColumns");

                        mUciStatement.ExecuteDirect(Command);
                        UciResult mUciResult = mUciStatement.CreateResultSet();//Create a UciResult

                        int fields = mUciResult.FieldCount;
                        while (mUciResult.Fetch(false, true))
                        {
                            DataRow dr = m_PrimaryKeyDataTable.NewRow();
                            dr["TABLE_CATALOG"] = string.Empty;
                            dr["TABLE_SCHEMA"] = mUciResult.GetUciValue(2);
                            dr["TABLE_NAME"] = mUciResult.GetUciValue(3);
                            dr["COLUMN_NAME"] = mUciResult.GetUciValue(4);
                            dr["KEY_SEQ"] = mUciResult.GetUciValue(18);
                            dr["PK_NAME"] = mUciResult.GetUciValue(19);
                            m_PrimaryKeyDataTable.Rows.Add(dr);
                        }
                        mUciStatement.Close();
                        m_PrimaryKeyDataTable.AcceptChanges();
                    }
                }
            }
            catch (Exception e)
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),e.Message + " Source:" + e.Source + " TargetSite:" + e.TargetSite);
            }
            finally
            {
                if (mUciStatement != null)
                {
                    mUciStatement.Close();
                }
                m_PrimaryKeyDataTable.AcceptChanges();
            }
            return;
        }
        /// <summary>
        /// Loads the schema names into m_SchemaCollection and publishes that list in the static
        /// cache under the user, password, host and account key. The query runs only when the
        /// instance list is empty and the cache has no entry for the key. Connect holds
        /// m_DictionaryLock around this call, so the Add cannot meet a duplicate key. Errors are
        /// traced; names fetched before an error stay in the instance list, but no cache entry is
        /// added.
        /// </summary>
        private void CreateSchemaCollection()
        {
            UciStatement mUciStatement = null;            
            string calc_key = UserName + Password + HostName + AccountName;
            try
            {
                if (m_DatabaseType == U2DatabaseType.Universe &&
                    m_SchemaCollection.Count == 0)
                {
                    StringCollection mSchemaCollection = null;
                    // TryGetValue leaves mSchemaCollection null when the key is absent, and that
                    // is the only case that queries the server.
                    m_DictionarySchemaCollection.TryGetValue(calc_key, out mSchemaCollection);
                    if (mSchemaCollection == null)
                    {
                        mUciStatement = new UciStatement(this);
                        // With IsAsync set, the Universe statement is flagged asynchronous and
                        // Fetch receives true. The Unidata branch passes the flag to Fetch without
                        // flagging its statement.
                        if (m_bIsAsync)
                        {
                            mUciStatement.m_bIsAsync = true;
                        }
                        string Stmt = string.Format("call *HS.OLEDBINFO('ACCTS', '', '', '', '', '1', '', 0, 1)");
                        mUciStatement.ExecuteDirect(Stmt);
                        UciResult mUciResult = mUciStatement.CreateResultSet();//Create a UciResult
                        while (mUciResult.Fetch(m_bIsAsync, true))
                        {
                            // Universe returns the schema name in column 0 of the ACCTS result.
                            String schema = (String)mUciResult.GetUciValue(0);
                            m_SchemaCollection.Add(schema);
                        }
                        // The dictionary stores the same list object as m_SchemaCollection, not a
                        // copy.
                        m_DictionarySchemaCollection.Add(calc_key, m_SchemaCollection);
                    }
                }
                else if (m_DatabaseType == U2DatabaseType.Unidata && m_SchemaCollection.Count == 0)
                {
                    StringCollection mSchemaCollection = null;
                    m_DictionarySchemaCollection.TryGetValue(calc_key, out mSchemaCollection);
                    if (mSchemaCollection == null)
                    {
                        mUciStatement = new UciStatement(this);
                        string Stmt = "SELECT DISTINCT TABLE_OWNER FROM SQLTables;";
                        mUciStatement.ExecuteDirect(Stmt);
                        UciResult mUciResult = mUciStatement.CreateResultSet();//Create a UciResult
                        while (mUciResult.Fetch(m_bIsAsync, true))
                        {
                            String schema = (String)mUciResult.GetUciValue(0);
                            m_SchemaCollection.Add(schema);
                        }
                        mUciStatement.Close();
                        m_DictionarySchemaCollection.Add(calc_key, m_SchemaCollection);
                    }
                }
            }
            catch (Exception e)
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),e.Message + " Source:" + e.Source + " TargetSite:" + e.TargetSite);
            }
            finally
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Schema Collection Count:" + m_SchemaCollection.Count);
            }
            return;
        }
        /// <summary>
        /// Same pattern as CreateSchemaCollection, for table names. Universe reads column 2 of the
        /// TABS result for schema ".", and Unidata reads column 0 of the distinct table names. The
        /// list is published in the static cache only after every row has been fetched.
        /// </summary>
        private void CreateTableCollection()
        {
            UciStatement mUciStatement = null;            
            string calc_key = UserName + Password + HostName + AccountName;
            try
            {
                if (m_DatabaseType == U2DatabaseType.Universe && 
                    m_TableCollection.Count == 0)
                {
                    StringCollection mTableCollection = null;
                    m_DictionaryTableCollection.TryGetValue(calc_key, out mTableCollection);
                    if(mTableCollection == null)
                    {
                        mUciStatement = new UciStatement(this);
                        if (m_bIsAsync)
                        {
                            mUciStatement.m_bIsAsync = true;
                        }
                        string Stmt = string.Format("call *HS.OLEDBINFO('TABS', '.', '', '', 'TABLE', '1', '', 0, 1)");
                        mUciStatement.ExecuteDirect(Stmt);
                        UciResult mUciResult = mUciStatement.CreateResultSet();//Create a UciResult
                        while (mUciResult.Fetch(m_bIsAsync, true))
                        {
                            String table1 = (String)mUciResult.GetUciValue(2);
                            m_TableCollection.Add(table1);
                        }

                        m_DictionaryTableCollection.Add(calc_key, m_TableCollection);
                    }
                }
                else if (m_DatabaseType == U2DatabaseType.Unidata && m_TableCollection.Count == 0)
                {
                    StringCollection mTableCollection = null;
                    m_DictionaryTableCollection.TryGetValue(calc_key, out mTableCollection);
                    if(mTableCollection == null)
                    {
                        mUciStatement = new UciStatement(this);
                        string Stmt = "SELECT DISTINCT TABLE_NAME FROM SQLTables;";
                        mUciStatement.ExecuteDirect(Stmt);
                        UciResult mUciResult = mUciStatement.CreateResultSet();//Create a UciResult
                        while (mUciResult.Fetch(m_bIsAsync, true))
                        {
                            String table1 = (String)mUciResult.GetUciValue(0);
                            m_TableCollection.Add(table1);
                        }
                        mUciStatement.Close();
                        m_DictionaryTableCollection.Add(calc_key, m_TableCollection);
                    }
                }
            }
            catch (Exception e)
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),e.Message + " Source:" + e.Source + " TargetSite:" + e.TargetSite);
            }
            finally
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Table Collection Count:" + m_TableCollection.Count);
            }
            return;
        }
        ///<summary>
        /// Closes all prepared UciStatements.
        ///</summary>        
        public void CloseAllStatements()
        {
            try
            {
                lock (this)
                {
                    UniTrace.EnterIf( UniTrace.GetTraceCond( TraceLevel.Info ), "CloseAllStatements()" );
                    int mCount = m_UciStatements.Count;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info),"Total Statements:" + mCount);
                    List<UciStatement> mList = new List<UciStatement>();
                    // The statements are copied into a list first, so the closing loop below runs
                    // over the copy and is unaffected if Close changes m_UciStatements.
                    foreach (UciStatement mem1 in m_UciStatements)
                    {
                        mList.Add(mem1);
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose),"Cursor #:" + mem1.CursorRefNum + "Stmt :" + mem1.InSql + "Cursor Open:" + mem1.CursorOpen);
                    }

                    foreach (UciStatement mem1 in mList)
                    {
                        mem1.Close();
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond( TraceLevel.Info ), "Closed Statement:" + mem1.InSql);
                    }
                    // Cleared after every statement has been closed, so the collection ends empty
                    // whatever Close did to it.
                    m_UciStatements.Clear();
                    
                    UniTrace.ExitIf( UniTrace.GetTraceCond( TraceLevel.Info ), "CloseAllStatements()" );
                }
            }
            catch (Exception e)
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),e.Message + " Source:" + e.Source + " TargetSite:" + e.TargetSite);
            }
        }
        /// <summary>
        /// Set through ExecInProgress; DisconnectServer throws SS_FUNC_SEQ_ERR while it is true.
        /// </summary>
        private bool m_ExecInProgress = false;
        /// <summary>
        /// Closes the U2 connection.
        /// This method also clears any resources associated with the connection.
        /// CloseAllStatements() method is called to close all prepared statements.
        /// </summary>
        public void DisconnectServer()
        {
            lock (this)
            {                
                UniTrace.EnterIf( UniTrace.GetTraceCond( TraceLevel.Info ), "DisconnectServer()" );
                if (m_RpcConnection == null)
                {
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), " m_RpcConnection is NULL in UciConnection::DisconnectServer()");
                    return;
                }
                // Both packets are needed for the exchange; without them there is nothing to send,
                // so the method returns.
                UniRPCPacket mInPacket = m_RpcConnection.InPacket;
                UniRPCPacket mOutPacket = m_RpcConnection.OutPacket;
                if ((mOutPacket == null) || (mInPacket == null))
                {
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), " OutPacket/InPacket is NULL in UciConnection::DisconnectServer()");
                    return;
                }
				
                // A socket that is already down returns without error; only a live socket in the
                // wrong state throws SS_NOT_CONNECTED.
                if (m_State != States.STATE3 ||
                    m_IsConnected == false ||
                    m_RpcConnection.Connected == false)
                {
                    if (m_RpcConnection.Connected == false)
                    {
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), " m_RpcConnection.Connected == false in UciConnection::DisconnectServer()");
                        return;
                    }
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), " SS_NOT_CONNECTED in UciConnection::DisconnectServer()");
                    ProcessReturnError("SS_NOT_CONNECTED", 0);
                }
                if (m_IsTxStarted)
                {
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), " SS_INVALID_XACT_STATE in UciConnection::DisconnectServer()");
                    ProcessReturnError("SS_INVALID_XACT_STATE", 0);
                }
                if (m_ExecInProgress)
                {
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), "SS_FUNC_SEQ_ERR in UciConnection::DisconnectServer()");
                    ProcessReturnError("SS_FUNC_SEQ_ERR", 0);
                }
                if (m_RpcConnection.Connected == false)
                {
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), " m_RpcConnection.Connected == false 2 in UciConnection::DisconnectServer()");
                    return;
                }

                // Taken before wallet deactivation and statement closing, whose own server calls
                // re-enter this monitor on the same thread. The finally block below releases it.
                // The checks above throw before this point, so they need no release.
                System.Threading.Monitor.Enter(mOutPacket.UniRPCPMessage);

                if (!string.IsNullOrEmpty(m_walletID) && !string.IsNullOrEmpty(m_walletPwd))
                {
                    DeActivate_Wallet();
                }

                CloseAllStatements();
                try
                {
                    // Request layout: session number, then the integer 11, then 0. The reply
                    // carries a return code in argument 0 and a server code in argument 1.
                    mOutPacket.UniRPCPMessage.WriteInteger(0, m_LogNum);
                    mOutPacket.UniRPCPMessage.WriteInteger(1, 11);
                    mOutPacket.UniRPCPMessage.WriteInteger(2, 0);
                    if (m_bIsAsync)
                    {
                        m_RpcConnection.Call();
                    }
                    else
                    {
                        m_RpcConnection.Call();
                    }
                    int lReturnCode = mInPacket.UniRPCPMessage.ReadInteger(0);
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond( TraceLevel.Info ), "lReturnCode in UciConnection::DisconnectServer(): " + lReturnCode);

                    int lServerCode = mInPacket.UniRPCPMessage.ReadInteger(1);
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond( TraceLevel.Info ), "lServerCode in UciConnection::DisconnectServer(): " + lServerCode);
                    // A non-zero code throws a UciException. The UciException catch below rethrows
                    // it without closing the socket, so IsConnected stays true in that case.
                    if (lReturnCode != 0)
                    {
                        ProcessReturnError("SS_DISCONNECT_ERR", lReturnCode);
                    }
                    if (lServerCode != 0)
                    {
                        ProcessServerError("SS_SERVER", lServerCode);
                    }
                    m_RpcConnection.Close();
                    m_IsConnected = false;
					m_State = States.STATE2;
                    m_NLSon = false;				
					m_NLSLCmode = false;
                    // CleanUp sets m_RpcConnection to null, which makes the first check of any
                    // later DisconnectServer return at once.
                    CleanUp();
                    UniTrace.ExitIf( UniTrace.GetTraceCond( TraceLevel.Info ), "DisconnectServer()" );
                    return;
                }
                catch (ObjectDisposedException odbe)
                {
                    // A disposed socket counts as already disconnected: IsConnected is cleared and
                    // no exception leaves the method.
                    m_IsConnected = false;
                    String excep = GenericErrorMessage + odbe.Message;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),excep + " Source:" + odbe.Source + " TargetSite:" + odbe.TargetSite);
                    return;
                }
                catch (UniRPCConnectionException rpce)
                {
                    String excep = GenericErrorMessage + rpce.Message;
                    if (rpce.InnerException != null)
                    {
                        excep += " Inner Exception:" + rpce.InnerException.Message;
                    }
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),excep + " Source:" + rpce.Source + " TargetSite:" + rpce.TargetSite);
                    throw new UciException(excep, rpce);
                }
                catch (UniRPCPacketException rpce)
                {
                    String excep = GenericErrorMessage + rpce.Message;
                    if (rpce.InnerException != null)
                    {
                        excep += " Inner Exception:" + rpce.InnerException.Message;
                    }
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),excep + " Source:" + rpce.Source + " TargetSite:" + rpce.TargetSite);
                    throw new UciException(excep, rpce);
                }
                catch (ThreadAbortException tae)
                {
                    // On a thread abort the socket is closed on a best-effort basis, both
                    // connection flags are cleared, and the abort is wrapped in a UciException.
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond( TraceLevel.Info ), "Got ThreadAbortException , internal bool UciConnection::DisconnectServer()");
                    try
                    {
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond( TraceLevel.Info ), "Before this.UciConnection.UniRPCConnection.Close(); in UciConnection::DisconnectServer()");
                        this.UniRPCConnection.Close();
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond( TraceLevel.Info ), "After this.UciConnection.UniRPCConnection.Close(); in UciConnection::DisconnectServer()");
                    }
                    catch (Exception)
                    { }
                    this.IsConnected = false;
                    this.UniRPCConnection.Connected = false;
                    String excep = GenericErrorMessage + tae.Message;
                    if (tae.InnerException != null)
                    {
                        excep += " Inner Exception:" + tae.InnerException.Message;
                    }
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),excep + " Source:" + tae.Source + " StackTrace:" + tae.StackTrace + " TargetSite:UciConnection::DisconnectServer()");
                    throw new UciException(excep, tae);
                }
                catch (UciException aoe)
                {
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), aoe.Message + " Source:" + aoe.Source + " TargetSite:" + aoe.TargetSite);
                    throw aoe;
                }
                catch (Exception e)
                {
                    String excep = GenericErrorMessage + e.Message;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), excep + " Source:" + e.Source + " TargetSite:" + e.TargetSite);
                    throw new UciException(excep, e);
                }
                finally
                {
                    System.Threading.Monitor.Exit(mOutPacket.UniRPCPMessage);
                }
            }
        }
        
        /// <summary>
        /// Always throws. It fetches the server's text for pServerCode through GetErrorMsg, which
        /// is itself a server round trip, and throws a UciException with ErrorCode set to the
        /// server code. On Unidata with pooling, code -1 also gets the pooling mismatch text
        /// appended.
        /// </summary>
        internal void ProcessServerError(	String pKey, 
                                            int pServerCode)
        {
            string ErrorMsg = GetErrorMsg(pServerCode);
             
            if(m_DatabaseType == U2DatabaseType.Universe)
            { 
            }
            else if(m_DatabaseType == U2DatabaseType.Unidata)
            { 
                if (pServerCode == -1)
                {
                    if (UniRPCConnection.IsPooling)
                    {
                        ErrorMsg += U2_All_Resource.MISMATCH_CP;
                    }
                }
            }
            UciError mUciError = new UciError(pServerCode, ErrorMsg, U2ErrorType.ServerCode, m_DatabaseType);
            String excep = mUciError.Message;            
            String excepString = " pKey:" + pKey + " pServerCode:" + pServerCode + mUciError.Message;
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),excep);
            
            // ErrorCode carries the server code, so callers can test it without parsing the
            // message.
            throw new UciException(excepString) { ErrorCode = pServerCode };
        }

        /// <summary>
        /// Statement variant. The message is looked up with the statement's cursor number, the
        /// error is also recorded in m_UciErrorCollection, and the exception carries ErrorCode.
        /// </summary>
        internal void ProcessServerError(String pKey, 
                                         int pServerCode,
                                         UciStatement pStmt)
        {
            string ErrorMsg = GetErrorMsg(pServerCode, pStmt);
            string excepString = " pKey:" + pKey + " pServerCode:" + pServerCode + ErrorMsg;
             
            if(m_DatabaseType == U2DatabaseType.Universe)
            { 
            }
            else if(m_DatabaseType == U2DatabaseType.Unidata)
            { 
                if (pServerCode == -1)
                {
                    if (UniRPCConnection.IsPooling)
                    {
                        excepString += U2_All_Resource.MISMATCH_CP;
                    }
                }
            }

            UciError mUciError = new UciError(pServerCode, excepString, U2ErrorType.ServerCode, m_DatabaseType);

            // Recorded before the throw, so the error stays available from GetUciErrorCollection
            // after the exception has been handled.
            m_UciErrorCollection.AddLast(mUciError);            

            String excep = mUciError.Message;            
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),excep);            
            throw new UciException(excep) { ErrorCode = pServerCode };
        }

        /// <summary>
        /// Traces the server message and then throws a UciException without setting ErrorCode.
        /// SetServerConnectOption and GetServerInfo catch it inside their try blocks and return
        /// false.
        /// </summary>
        internal void ProcessServerErrorNoThrowException(	String pKey, 
                                                int pServerCode)
        {
            string tmp = GetErrorMsg(pServerCode);
            UciError mUciError = new UciError(pServerCode, tmp, U2ErrorType.ServerCode, m_DatabaseType);

            String excep = "internal void ProcessServerErrorNoThrowException(string pKey, int pServerCode) pKey:" + pKey + 
                           " pServerCode:" + pServerCode + 
                           mUciError.Message;

            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),excep);
            throw new UciException(excep);
        }
        /// <summary>
        /// Always throws a UciException built from the client-side key and the return code. On
        /// Universe with pooling, return code 73144 gets the pooling mismatch text appended.
        /// </summary>
        internal void ProcessReturnError(	String pKey, 
                                            int pReturnCode)
        {
            string addedMsg = string.Empty;
            UciError mUciError = new UciError(pReturnCode, pKey, U2ErrorType.ErrorCode, m_DatabaseType);
            
            switch(m_DatabaseType)
            {
                case U2DatabaseType.Universe:
                        if (pReturnCode == 73144)
                        {
                            if (UniRPCConnection.IsPooling)
                            {
                                addedMsg += U2_All_Resource.MISMATCH_CP;
                            }
                        }
                        break;
                    case U2DatabaseType.Unidata:
                        break;

            }            
            
            String excep = "internal void ProcessReturnError(string pKey, int pReturnCode) pKey:" + pKey + 
                           " pServerCode:" + pReturnCode + 
                           mUciError.Message +
                            addedMsg + Environment.NewLine;

            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),excep);
            throw new UciException(excep);
        }

        /// <summary>
        /// Only traces the error and lets the caller continue. In GetServerInfo this means a
        /// non-zero return code does not by itself stop the reply from being read.
        /// </summary>
        internal void ProcessReturnErrorNoThrowException(	String pKey, 
                                                            int pReturnCode)
        {
            UciError mUciError = new UciError(pReturnCode, pKey, U2ErrorType.ErrorCode, m_DatabaseType);

            String excep = "internal void ProcessReturnErrorNoThrowException(string pKey, int pReturnCode) pKey:" + pKey + 
                           " pServerCode:" + pReturnCode + 
                           mUciError.Message;

            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),excep);
        }

        /// <summary>
        /// Pushes the session options right after login, in a fixed order: empty-null flag, locale
        /// and map, server marks, the five locale categories, and the IsNF1 flag on Unidata.
        /// SetServerConnectOption returns false for most failures instead of throwing, so a
        /// rejected option is traced and the connect still completes. Only the three exception
        /// types caught here become UciException.
        /// </summary>
        private void SetAllServerOptions()
        {
            lock (this)
            {
                try
                {
                    UniTrace.EnterIf( UniTrace.GetTraceCond( TraceLevel.Info ), "SetAllServerOptions()" );

                    bool lSetServerConnectOptionStatus = false;

                    // The return value is not checked; SetServerConnectOption has already traced
                    // any failure.
                    lSetServerConnectOptionStatus = SetServerConnectOption(1003, System.Convert.ToInt32(EmptyNull), string.Empty);

                    if (!string.IsNullOrEmpty(NLSLocaleName) && IsNLSOn && DatabaseType == U2DatabaseType.Universe)
                    {
                        if (SetServerConnectOption(1006, 0, NLSLocaleName) == false)
                        {
                            UniTrace.EnterIf( UniTrace.GetTraceCond( TraceLevel.Info ), "Fail to set server locale:" + NLSLocaleName );
                        }                        
                    }
                    // Map selection works as follows. Universe with NLS on and a map name tries
                    // that name and falls back to "DEFAULT". Unidata without NLS only reads marks.
                    // Any other NLS-on case sends "DEFAULT". Universe with NLS off reads no marks,
                    // so the field defaults stay.
                    if (!string.IsNullOrEmpty(NLSMapName) && IsNLSOn && DatabaseType == U2DatabaseType.Universe)
                    {
                        if (SetServerConnectOption(1005, 0, NLSMapName) == false)
                        {
                            SetServerConnectOption(1005, 0, "DEFAULT");
                        }
                        GetServerMarks();
                    }
                    else if (IsNLSOn == false && DatabaseType == U2DatabaseType.Unidata)
                    {
                        GetServerMarks();
                    }
                    else if (IsNLSOn)
                    {
                        lSetServerConnectOptionStatus = SetServerConnectOption(1005, 0, "DEFAULT");
                        GetServerMarks();
                    }

                    // The locale values default to "WIN:" plus the culture LCID captured at
                    // construction. Options 1007 to 1011 are sent in that order, and only when
                    // locale mode is on.
                    if (m_NLSLCmode && !string.IsNullOrEmpty(m_NLSLCtime))
                    {
                        SetServerConnectOption(1007, 0, m_NLSLCtime);
                    }
                    if (m_NLSLCmode && !string.IsNullOrEmpty(m_NLSLCnumeric))
                    {
                        SetServerConnectOption(1008, 0, m_NLSLCnumeric);
                    }
                    if (m_NLSLCmode && !String.IsNullOrEmpty(m_NLSLCmonetary))
                    {
                        SetServerConnectOption(1009, 0, m_NLSLCmonetary);
                    }
                    if (m_NLSLCmode && !string.IsNullOrEmpty(m_NLSLCtype))
                    {
                        SetServerConnectOption(1010, 0, m_NLSLCtype);
                    }
                    if (m_NLSLCmode && !String.IsNullOrEmpty(m_NLSLCcollate))
                    {
                        SetServerConnectOption(1011, 0, m_NLSLCcollate);
                    }

                    // Only Unidata receives the IsNF1 flag, sent as option 1002 with 1 or 0.
                    if (DatabaseType == U2DatabaseType.Unidata)
                    {
                        SetServerConnectOption(1002, System.Convert.ToInt32(IsNF1), string.Empty);
                    }
                    UniTrace.ExitIf( UniTrace.GetTraceCond( TraceLevel.Info ), "SetAllServerOptions()" );
                    return;
                }
                catch (System.OverflowException ovfe)
                {
                    String excep = GenericErrorMessage + ovfe.Message;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),excep + " Source:" + ovfe.Source + " TargetSite:" + ovfe.TargetSite);
                    throw new UciException(excep, ovfe);
                }
                catch (System.FormatException fe)
                {
                    String excep = GenericErrorMessage + fe.Message;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond( TraceLevel.Error ),excep + " Source:" + fe.Source + " TargetSite:" + fe.TargetSite);
                    throw new UciException(excep, fe);
                }
                catch (System.ArgumentNullException aoe)
                {
                    String excep = GenericErrorMessage + aoe.Message;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), excep + " Source:" + aoe.Source + " TargetSite:" + aoe.TargetSite);
                    throw new UciException(excep, aoe);
                }
            }
        }

        /// <summary>
        /// Only traces entry and exit; it changes no settings.
        /// </summary>
        private void ApplyConfiguration()
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "ApplyConfiguration()");

            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "ApplyConfiguration()");
            return;
        }        

        
        /// <summary>
        /// Copies the defaults for the database type from m_UciConfiguration into mUciDSConfig, key
        /// by key. Numeric values are parsed with the Int16, Int32 or Int64 parse methods, so a
        /// malformed value throws out of Init and therefore out of the constructor. Keys not listed
        /// here fall to the default branch, which writes a console line. The list received is
        /// cleared afterwards.
        /// </summary>
        private void ApplyDefaultConfiguration()
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "ApplyDefaultConfiguration()");

            SortedList<string, string> mUciConfiguration = null;

            if (DatabaseType == U2DatabaseType.Universe)
            {
                mUciConfiguration = m_UciConfiguration.GetUciConfiguration(U2DatabaseType.Universe);
            }

            if (DatabaseType == U2DatabaseType.Unidata)
            {
                mUciConfiguration = m_UciConfiguration.GetUciConfiguration(U2DatabaseType.Unidata);
            }
                        
            foreach(System.Collections.Generic.KeyValuePair<string, string> kvp in mUciConfiguration)
            {
                string key = kvp.Key;
                string val = kvp.Value;

                switch (key)
                {
                    case "MAXCHAR":
                        // Int16.Parse accepts -32768 to 32767, so a value such as 40000 throws
                        // OverflowException out of Init.
                        mUciDSConfig.MaxChar = Int16.Parse(val);
                        break;
                    case "MAXVARCHAR":
                        mUciDSConfig.MaxVarChar = Int16.Parse(val);
                        break;
                    case "MAXLONGVARCHAR":
                        mUciDSConfig.MaxLongVarChar = Int64.Parse(val);
                        break;
                    case "SMINTPREC":
                        mUciDSConfig.SmallIntPrec = Int16.Parse(val);
                        break;
                    case "INTPREC":
                        mUciDSConfig.IntPrec = Int16.Parse(val);
                        break;
                    case "BIGINTPREC":
                        mUciDSConfig.BigIntPrec = Int64.Parse(val);
                        break;
                    case "FLOATPREC":
                        mUciDSConfig.FloatPrec = Int16.Parse(val);
                        break;
                    case "REALPREC":
                        mUciDSConfig.RealPrec = Int16.Parse(val);
                        break;
                    case "DBLPREC":
                        mUciDSConfig.DoublePrec = Int16.Parse(val);
                        break;
                    case "DATEFORM":
                        mUciDSConfig.DateForm = val;
                        break;
                    case "PRECISION":
                        // string.CompareOrdinal(val, "YES") == 0 is true only for exactly "YES",
                        // so "Yes" or "yes" turn the flag off; the same rule applies to every YES
                        // key below.
                        mUciDSConfig.KnowPrecision = (string.CompareOrdinal(val, "YES") == 0);
                        break;
                    case "SCALE":
                        mUciDSConfig.KnowScale = (string.CompareOrdinal(val, "YES") == 0);
                        break;
                    case "MONEY":
                        mUciDSConfig.KnowMoney = (string.CompareOrdinal(val, "YES") == 0);
                        break;
                    case "UPDATE":
                        mUciDSConfig.KnowUpdate = (string.CompareOrdinal(val, "YES") == 0);
                        break;
                    case "AUTOINC":
                        mUciDSConfig.KnowAutoInc = (string.CompareOrdinal(val, "YES") == 0);
                        break;
                    case "CASE":
                        mUciDSConfig.KnowCase = (string.CompareOrdinal(val, "YES") == 0);
                        break;
                    case "SEARCH":
                        mUciDSConfig.KnowSearch = (string.CompareOrdinal(val, "YES") == 0);
                        break;
                    case "TYPENAME":
                        mUciDSConfig.KnowTypeName = (string.CompareOrdinal(val, "YES") == 0);
                        break;
                    case "MARKERNAME":
                        mUciDSConfig.MarkerName = (string.CompareOrdinal(val, "YES") == 0);
                        break;
                    case "TXSTART":
                        mUciDSConfig.TxStart = val;
                        break;
                    case "TXROLL":
                        mUciDSConfig.TxRoll = val;
                        break;
                    case "TXCOMMIT":
                        mUciDSConfig.TxCommit = val;
                        break;
                    case "TXBEHAVIOR":
                        // TXBEHAVIOR uses the inverted test: any value other than exactly "0"
                        // turns it on.
                        mUciDSConfig.TxBehavior = (string.CompareOrdinal(val, "0") != 0);
                        break;
                    case "SSPPORTNUMBER":
                        // int.Parse throws FormatException for a non-numeric port, which ends
                        // Init.
                        mUciDSConfig.PortNumber = int.Parse(val);
                        break;
                    case "USETGITX":
                        mUciDSConfig.UseTgiTx = (string.CompareOrdinal(val, "YES") == 0);
                        break;
                    case "DESCB4EXEC":
                        mUciDSConfig.DescB4Exec = (string.CompareOrdinal(val, "YES") == 0);
                        break;
                    case "EODCODE":
                        mUciDSConfig.EndOfDataCode = int.Parse(val);
                        break;
                    case "DATEPREC":
                        mUciDSConfig.DatePrec = Int16.Parse(val);
                        break;
                    case "DATEFETCH":
                        mUciDSConfig.DateFetch = Int16.Parse(val);
                        break;
                    case "MAXFETCHBUFF":
                        mUciDSConfig.MaxFetchBuff = Int32.Parse(val);
                        break;
                    case "MAXFETCHCOLS":
                        mUciDSConfig.MaxFetchCols = Int32.Parse(val);
                        break;
                    case "DSPSIZE":
                        mUciDSConfig.KnowDspSize = (string.CompareOrdinal(val, "YES") == 0);
                        break;
                    case "NULLABLE":
                        mUciDSConfig.KnowNullable = (string.CompareOrdinal(val, "YES") == 0);
                        break;
                    case "UNSIGNED":
                        mUciDSConfig.KnowUnsigned = (string.CompareOrdinal(val, "YES") == 0);
                        break;
                    default:
                        Console.WriteLine("Sorry, invalid selection.");
                        break;
                }
            }
            if (mUciConfiguration != null)
            {
                mUciConfiguration.Clear();
                mUciConfiguration = null;
            }
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "ApplyDefaultConfiguration()");
            return;
        }
        private bool m_IsCacheMetaDataOnConnection = true;
        /// <summary>
        /// Created once in Init and set to null by CleanUp. ServerVersion, ConnectionTimeout and
        /// every server exchange go through it.
        /// </summary>
        private UniRPCConnection m_RpcConnection = null;

        /// <summary>
        /// Both constructors run Init, which builds the RPC connection and applies the defaults;
        /// the second constructor copies UseIPv6 from the init object first.
        /// </summary>
        public UciConnection(U2DatabaseType databaseType) 
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciConnection()");
            Init(databaseType);                
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciConnection()");
        }

        public UciConnection(U2InitClass pU2InitClass)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciConnection()");
            this.UseIPv6 = pU2InitClass.UseIPv6;
            Init(pU2InitClass.U2DatabaseType);
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciConnection()");
        }        
        ///<summary>
        /// Finalizer disconnects from the server.
        ///</summary>
        ~UciConnection()
        {
            try
            {
                UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "~UciConnection()");
                try
                {
                    UniTrace.WriteLineIf( UniTrace.GetTraceCond( TraceLevel.Info ), "In ~UciConnection() Before calling DisconnectServer();" );
                    this.DisconnectServer();
                    UniTrace.WriteLineIf( UniTrace.GetTraceCond( TraceLevel.Info ), "In ~UciConnection() After calling DisconnectServer();" );
                }
                catch (Exception ex)
                {
                    UniTrace.WriteLineIf( UniTrace.GetTraceCond( TraceLevel.Info ), "In ~UciConnection() Got Exception:" + ex.Message );
                }
                // The flags are cleared even if DisconnectServer failed, so the object is not
                // reported as connected after finalization.
                if (m_IsConnected)
                {
                    m_IsConnected = false;
                }
                if (m_RpcConnection != null)
                {
                    if (m_RpcConnection.Connected)
                    {
                        m_RpcConnection.Connected = false;
                    }
                }
                Dispose(false);
                UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "~UciConnection()");
            }
            catch (ObjectDisposedException)
            {
            }
        }
        /// <summary>
        /// Drops every owned object after a disconnect. The static ODBC error collection is cleared
        /// and nulled too, which every connection sharing it will see. Afterwards m_UciEncoding is
        /// null, so uci_encoding falls back to ISO-8859-1 while UciEncoding returns null.
        /// </summary>
        void CleanUp()
        {
            if (mUciDSConfig != null)
            {
                mUciDSConfig = null;
            }
            if (m_RpcConnection != null)
            {
                m_RpcConnection = null;
            }
            if (m_UciConfiguration != null)
            {
                m_UciConfiguration = null;
            }
            if (m_UciStatements != null)
            {
                m_UciStatements.Clear();
                m_UciStatements = null;
            }
            if (m_UciErrorCollection != null)
            {
                m_UciErrorCollection.Clear();
                m_UciErrorCollection = null;
            }
            if (m_UciODBCErrorCollection != null)
            {
                m_UciODBCErrorCollection.Clear();
                m_UciODBCErrorCollection = null;
            }
            if ( m_ServerVersion != null )
            {
                m_ServerVersion = null;
            }
            if (m_PrimaryKeyDataTable != null)
            {
                m_PrimaryKeyDataTable = null;
            }
            if (m_UciEncoding != null)
            {
                m_UciEncoding = null;
            }
        }
        /// <summary>
        /// Marks the connection as disposed.
        /// </summary>        
        public void Dispose()
        {
            try
            {
                UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciConnection::Dispose()");
                Dispose(true);
                GC.SuppressFinalize(this);
                UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciConnection::Dispose()");
            }
            catch (ObjectDisposedException)
            {
            }
        }
        /// <summary>
        /// Ignores disposing and only records the disposed state that IsDisposed reports.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            m_Disposed = true;
        }
        /// <summary>
        /// Sets up the per-instance helpers and the shared static caches, and Unidata connections
        /// start at read-committed isolation. Order matters here: m_UciConfiguration and
        /// mUciDSConfig must exist before ApplyDefaultConfiguration, which reads the first and
        /// writes the second.
        /// </summary>
        private void Init(U2DatabaseType databaseType)
        {
            lock (this)
            {
                UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "Init()");
                m_DatabaseType = databaseType;
                if (m_DatabaseType == U2DatabaseType.Unidata)
                {
                    m_ProcessIsolationLevel = SQL_ISOLATION.SQL_TXN_READ_COMMITTED;
                    m_ActiveIsolationLevel = SQL_ISOLATION.SQL_TXN_READ_COMMITTED;
                }
                
                if (m_UciStatements == null)
                {
                    m_UciStatements = new UciStatementCollection();
                }

                if (m_UciConfiguration == null)
                {
                    m_UciConfiguration = new UciConfiguration();
                }
                if (mUciDSConfig == null)
                {
                    mUciDSConfig = new UciDSConfig();
                }
                if (m_RpcConnection == null)
                {
                    m_RpcConnection = new UniRPCConnection(this);
                    // Any database type other than Universe and Unidata is treated as Universe on
                    // the RPC side.
                    if (databaseType == U2DatabaseType.Universe)
                    {
                        m_RpcConnection.ServerType = UniRPCConnection.U2ServerType.UNIVERSE;
                    }
                    else if (databaseType == U2DatabaseType.Unidata)
                    {
                        m_RpcConnection.ServerType = UniRPCConnection.U2ServerType.UNIDATA;
                    }
                    else // default value
                    {
                        m_RpcConnection.ServerType = UniRPCConnection.U2ServerType.UNIVERSE;  
                    }
                    // The RPC connection's own finalizer is suppressed; this class's finalizer
                    // disconnects through DisconnectServer instead.
                    GC.SuppressFinalize(m_RpcConnection);
                }
                if (m_UciErrorCollection == null)
                {
                    m_UciErrorCollection = new UciErrorCollection();
                }

                ApplyDefaultConfiguration();
                
                if (m_UciODBCErrorCollection == null)
                {
                    m_UciODBCErrorCollection = new UciODBCErrorCollection(this.m_DatabaseType);
                }
                // The static dictionaries are created once per process under m_DictionaryLock, and
                // this instance's lists are created in the same block.
                lock (m_DictionaryLock)
                {
                    if (m_DictionarySchemaCollection == null)
                    {
                        m_DictionarySchemaCollection = new Dictionary<string, StringCollection>();
                    }
                    if (m_DictionaryTableCollection == null)
                    {
                        m_DictionaryTableCollection = new Dictionary<string, StringCollection>();
                    }
                    if (m_SchemaCollection == null)
                    {
                        m_SchemaCollection = new StringCollection();
                    }
                    if (m_TableCollection == null)
                    {
                        m_TableCollection = new StringCollection();
                    }
                    if (m_Dictionarym_EdmSchema == null)
                    {
                        m_Dictionarym_EdmSchema = new Dictionary<string,string>();
                    }
                }

                // Builds the process-wide ignore list that IPAddress uses; only the first Init in
                // the process performs the scan.
                GetAllNetworkDetails();
                
                UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "Init()");
            }
        }
        /// <summary>
        /// IPv4 addresses of adapters whose name contains "VMnet"; IPAddress skips them. Null until
        /// the first Init.
        /// </summary>
        static List<IPAddress> m_IgnoredIPAddressList = null;
        /// <summary>
        /// Shared cache behind the EdmSchema getter, keyed like the schema and table caches.
        /// </summary>
        static Dictionary<string, string> m_Dictionarym_EdmSchema = null;

        /// <summary>
        /// Scans the operational adapters once per process. An adapter is inspected only inside its
        /// gateway loop, so one with no gateway address is never added. One with several gateways
        /// adds its addresses once per gateway, and these duplicates do not change the IndexOf test
        /// in IPAddress.
        /// </summary>
        private void GetAllNetworkDetails()
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "GetAllNetworkDetails()");            
            if (m_IgnoredIPAddressList == null)
            {
                m_IgnoredIPAddressList = new List<IPAddress>();

                foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (adapter.OperationalStatus == OperationalStatus.Up)
                    {
                        foreach (GatewayIPAddressInformation gw in adapter.GetIPProperties().GatewayAddresses)
                        {
                            IPAddress gwy = gw.Address;

                            //gets the IP address of all VMware Networks, used by VMWare workstation
                            if (adapter.Name.Contains("VMnet"))
                            {
                                foreach (UnicastIPAddressInformation UAI in adapter.GetIPProperties().UnicastAddresses)
                                {
                                    if (UAI.Address.AddressFamily == AddressFamily.InterNetwork)
                                    {
                                        IPAddress Out = UAI.Address;
                                        m_IgnoredIPAddressList.Add(Out);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "GetAllNetworkDetails()");
            return;
        }
        /// <summary>
        /// Creates the connection's single UciTransaction on the first call and returns that same
        /// object on every later call.
        /// </summary>
        public UciTransaction BeginTransaction()
        {
            lock (this)
            {                
                UniTrace.EnterIf( UniTrace.GetTraceCond( TraceLevel.Info ), "BeginTransaction()" );

                if (m_UciTransaction == null)
                {
                    m_UciTransaction = new UciTransaction(this);
                }
                UniTrace.WriteLineIf( UniTrace.GetTraceCond( TraceLevel.Info ), m_UciTransaction.ToString() );
                UniTrace.ExitIf( UniTrace.GetTraceCond( TraceLevel.Info ), "BeginTransaction()" );
                return m_UciTransaction;
            }
        }
        public void EndTransaction()
        {            
        }

        /// <summary>
        /// Opens the transport to HostName. When IsSecure is true it makes a secure connect with
        /// the copied certificate settings, attaching a client certificate only when a path is set;
        /// otherwise it makes a plain connect. It also presets the NLS flags from the database
        /// type, on for Universe and off for Unidata, and the login reply may overwrite them. RPC
        /// connection failures are rethrown as UciException.
        /// </summary>
        private void CreateSocketConnection()
        {
            lock (this)
            {
                try
                {
                    UniTrace.EnterIf( UniTrace.GetTraceCond( TraceLevel.Verbose ), "CreateSocketConnection()" );
                    
                    // HostName must be set before Connect; it is copied to the RPC connection
                    // here.
                    m_RpcConnection.Host = HostName;
                    m_RpcConnection.TimeoutSeconds = ConnectionTimeout;
                    if (DatabaseType == U2DatabaseType.Universe)
                    {
                        m_NLSon = true;
                        m_NLSLCmode = true;
                    }
                    if (DatabaseType == U2DatabaseType.Unidata)
                    {
                        m_NLSon = false;
                        m_NLSLCmode = false;
                    }
                    if (m_IsSecure)
                    {
                        m_RpcConnection.SslCheckCertificateRevocation = SslCheckCertificateRevocation;
                        m_RpcConnection.SslIgnoreCertificateNameMismatch = SslIgnoreCertificateNameMismatch;
                        m_RpcConnection.SslIgnoreIncompleteCertificateChain = SslIgnoreIncompleteCertificateChain;
                        m_RpcConnection.IsSecure = IsSecure;
                        if (string.IsNullOrEmpty(m_ClientCertificatePath))
                        {
                            m_RpcConnection.ConnectInternalSSL(0, null);
                        }
                        else
                        {
                            m_RpcConnection.ConnectInternalSSL(0, GetX509Certificate());
                        }
                    }
                    else
                    {
                        if (m_bIsAsync)
                        {
                            m_RpcConnection.Connect();
                        }
                        else
                        {
                            m_RpcConnection.Connect();
                        }
                    }                                        
                    // Every successful connect forces EmptyNull on, and SetAllServerOptions then
                    // sends it as option 1003 with value 1.
                    EmptyNull = true;
                    UniTrace.ExitIf( UniTrace.GetTraceCond( TraceLevel.Verbose ), "CreateSocketConnection()" );
                    return;
                }
                catch (UniRPCConnectionException rce)
                {
                    String excep = rce.Message;
                    if (rce.InnerException != null)
                    {
                        excep += " Inner Exception:" + rce.InnerException.Message;
                    }
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),excep + " Source:" + rce.Source + " TargetSite:" + rce.TargetSite);
                    throw new UciException(excep, rce);
                }
            }
        }

        /// <summary>
        /// Loads the client certificate from m_ClientCertificatePath into m_ClientCertificate and
        /// returns it. Any load failure is traced and yields null, and the secure connect then goes
        /// ahead without a client certificate.
        /// </summary>
        private X509Certificate GetX509Certificate()
        {
            try
            {                
                string certPath = m_ClientCertificatePath;
                m_ClientCertificate = X509Certificate.CreateFromCertFile(certPath);
                string strClientCert = m_ClientCertificate.ToString(true);
                UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, strClientCert);
                string strClientCertNoInfo = m_ClientCertificate.ToString(false);
                UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, strClientCertNoInfo);
            }
            catch (Exception e)
            {
                m_ClientCertificate = null;
                UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, e.Message + " Source:" + e.Source + " TargetSite:" + e.TargetSite);
            }
            if (m_ClientCertificate != null)
            {                
                UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, "GetX509Certificate() returns:" + m_ClientCertificate.ToString(true));
            }
            else
            {
                UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, "GetX509Certificate() returns:null");
            }

            return m_ClientCertificate;
        }
        /// <summary>
        /// Sends the login request and interprets the reply. Request arguments 0 to 13 carry the
        /// user name, the transformed password, the account, the IsNF1 flag, fixed integers, the
        /// client address, a resource string, the device name, another resource string, m_UciClt,
        /// the pooling flag and two trailing integers. Any UciException raised inside closes the
        /// socket, resets the state to STATE2, clears the NLS flags and is rethrown; this includes
        /// the ones from ProcessReturnError and ProcessServerError.
        /// </summary>
        private void U2Login()
        {
            lock( this )
            {                
                UniTrace.EnterIf( UniTrace.GetTraceCond( TraceLevel.Verbose ), "U2Login()" );
                UniRPCPacket mInPacket = m_RpcConnection.InPacket;
                UniRPCPacket mOutPacket = m_RpcConnection.OutPacket;				
                // Held for the whole exchange and released in the finally block; nested error
                // lookups on this thread re-enter it.
                System.Threading.Monitor.Enter( mOutPacket.UniRPCPMessage );

				try
				{                    
					mOutPacket.UniRPCPMessage.WriteByteArrayAsCHAR(0, U2Root.UniCodeStringToByteArray(this.UserName, m_UciEncoding));
                    // The password is sent after Encrypt inverts its bytes, while the user name
                    // and account are sent as plain encoded bytes.
                    mOutPacket.UniRPCPMessage.WriteByteArrayAsCHAR(1, Encrypt(Password));
					mOutPacket.UniRPCPMessage.WriteByteArrayAsCHAR(2, U2Root.UniCodeStringToByteArray(this.AccountName, m_UciEncoding));
					mOutPacket.UniRPCPMessage.WriteInteger(3,System.Convert.ToInt32(m_IsNF1));
					mOutPacket.UniRPCPMessage.WriteInteger(4,4);
					mOutPacket.UniRPCPMessage.WriteInteger(5,10);
					// Reading IPAddress and DeviceName here performs DNS lookups during login. An
					// IPAddress failure throws a UciException, which the catch below handles like
					// any other login failure.
					mOutPacket.UniRPCPMessage.WriteInteger(6,IPAddress);
                    mOutPacket.UniRPCPMessage.WriteByteArrayAsCHAR(7, U2Root.UniCodeStringToByteArray(U2_All_Resource.MAC_ADDRESS, m_UciEncoding));
                    mOutPacket.UniRPCPMessage.WriteByteArrayAsCHAR(8, U2Root.UniCodeStringToByteArray(this.DeviceName, m_UciEncoding));
                    mOutPacket.UniRPCPMessage.WriteByteArrayAsCHAR(9, U2Root.UniCodeStringToByteArray(U2_All_Resource.DEVICE_SUBKEY, m_UciEncoding));
                    mOutPacket.UniRPCPMessage.WriteInteger(10, m_UciClt);


                    // With pooling on, the server must support it. Otherwise the socket is closed
                    // and the login fails before any request is sent.
                    if (UniRPCConnection.IsPooling)
					{
                        if (UniRPCConnection.IsCPSupported())
                        {                            
                            mOutPacket.UniRPCPMessage.WriteInteger(11, 1);
                        }
                        else
                        {
                            string excep = GenericErrorMessage + "[" + this.ServerType + ":" + m_RpcConnection.ReleaseVersion + "]" + U2_All_Resource.CP_NOT_SUPPORTED;                            
                            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), excep);
                            UniRPCConnection.Close();                                                        
                            throw new UciException(excep);
                        }                        
					}
					else
					{
						mOutPacket.UniRPCPMessage.WriteInteger(11, 0);
					}
										
					mOutPacket.UniRPCPMessage.WriteInteger(12,12);
					mOutPacket.UniRPCPMessage.WriteInteger(13,0);
					if( m_bIsAsync )
					{
						m_RpcConnection.Call();
					}
					else
					{
						m_RpcConnection.Call();
					}
                    int lReturnCode = mInPacket.UniRPCPMessage.ReadInteger(0);
					UniTrace.WriteLineIf(UniTrace.GetTraceCond( TraceLevel.Info ), "lReturnCode in UciConnection::U2Login(): " + lReturnCode );
                    int lServerCode = mInPacket.UniRPCPMessage.ReadInteger(1);
					UniTrace.WriteLineIf(UniTrace.GetTraceCond( TraceLevel.Info ), "lServerCode in UciConnection::U2Login(): " + lServerCode );
                    
					// Return code errors are checked before server code errors; both throw and
					// land in the UciException catch below.
					if( lReturnCode != 0 )
					{
                        ProcessReturnError("SS_MW_CNCT_FAIL", lReturnCode);
					}
					if( lServerCode != 0 )
					{
                        ProcessServerError("SS_SERVER", lServerCode);
					}

					// Reply arguments: 2 is the session number, 3 is the server's NF1 flag, 4 is
					// the packed release level, and 5 is the middleware version.
					LogNum = mInPacket.UniRPCPMessage.ReadInteger(2);
					int lServerNF1 = mInPacket.UniRPCPMessage.ReadInteger(3);
					IsNF1 = System.Convert.ToBoolean(lServerNF1);
					int lServerReleaseLevel = mInPacket.UniRPCPMessage.ReadInteger(4);
					// The release level holds one decimal digit in each 4-bit group, so 0x1132
					// gives 1*1000 + 1*100 + 3*10 + 2 = 1132.
					m_ServerUVVersion = ((lServerReleaseLevel >> 12) & 0xF)*1000 + ((lServerReleaseLevel >> 8) & 0xF)*100
						+ ((lServerReleaseLevel >> 4) & 0xF)*10 + (lServerReleaseLevel & 0xF); //The above shifting is done to get the version info.
					ClientMWVersion = 4;
					ServerMWVersion = mInPacket.UniRPCPMessage.ReadInteger(5); //Middle ware version
					int capabilities = mInPacket.UniRPCPMessage.ReadInteger(6); //not used
								
					// Optional reply parts depend on the argument count. More than 8 arguments
					// enables the euro flag and takes the SQL null byte from argument 7, cut to
					// its low 8 bits. Exactly 11 also takes the NLS and locale-mode flags from
					// arguments 8 and 9. With 9 or 10 arguments the NLS flags keep the values
					// CreateSocketConnection set.
					if(mInPacket.UniRPCPMessage.ArgumentCount > 8)
					{
						IsEuroEnabled = true;
						int uvServerSqlNull = mInPacket.UniRPCPMessage.ReadInteger(7);
						byte[] sqlNul = new byte[1];
						sqlNul[0] = (byte)uvServerSqlNull;
						SqlNul = sqlNul[0];
					}

					if(mInPacket.UniRPCPMessage.ArgumentCount == 11)
					{
						IsNLSOn = System.Convert.ToBoolean(mInPacket.UniRPCPMessage.ReadInteger(8));
						IsNLSLCMode = System.Convert.ToBoolean(mInPacket.UniRPCPMessage.ReadInteger(9));
					}					

					UniTrace.ExitIf( UniTrace.GetTraceCond( TraceLevel.Info ), "U2Login()" );
					return;
				}
				catch(UniRPCConnectionException rce)
				{
					String excep = GenericErrorMessage + rce.Message;
					if (rce.InnerException != null)
					{
						excep += " Inner Exception:" + rce.InnerException.Message;
					}
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), excep + " Source:" + rce.Source + " TargetSite:" + rce.TargetSite);
					throw new UciException(excep, rce);
				}
                catch(ThreadAbortException tae)
                {
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond( TraceLevel.Info ), "Got ThreadAbortException , in UciConnection::U2Login()");
                    
                    try
                    {
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Before this.UciConnection.UniRPCConnection.Close(); in UciConnection::U2Login()");
                        this.UniRPCConnection.Close();
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "After this.UciConnection.UniRPCConnection.Close(); in UciConnection::U2Login()");
                    }
                    catch (Exception)
                    { }

                    this.IsConnected = false;
                    this.UniRPCConnection.Connected = false;
                    String excep = tae.Message;                        
                    if (tae.InnerException != null)
                    {
                        excep += " Inner Exception:" + tae.InnerException.Message;
                    }
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),excep + " Source:" + tae.Source + " TargetSite:UciConnection::U2Login()");
                    // The wrapped exception gets ErrorCode -1.
                    throw new UciException(GenericErrorMessage + tae.Message) { ErrorCode = -1 };
                }
                catch (UciException upae1)
                {                    
                    // Any UciException ends here, whether from the pooling check, the return and
                    // server code checks, or the address lookup. The connection is left closed and
                    // in STATE2 before the exception is rethrown.
                    m_RpcConnection.Close();
                    m_IsConnected = false;
                    m_State = States.STATE2;
                    m_NLSon = false;
                    m_NLSLCmode = false;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), GenericErrorMessage + upae1.Message + " Source:" + upae1.Source + " TargetSite:" + upae1.TargetSite);
                    throw upae1;
                }
                finally
                {
					System.Threading.Monitor.Exit(mOutPacket.UniRPCPMessage);
                }
            }
        }
        /// <summary>
        /// Sends one option as option number, integer value, string value encoded with the
        /// connection encoding, 18 and 0, and returns true when the exchange completes. When not
        /// connected, the UciException from ProcessServerErrorNoThrowException propagates to the
        /// caller. Inside the try, every failure is traced and turned into false.
        /// </summary>
        internal bool SetServerConnectOption(	int lOption, 
                                                int lOptionValue, 
                                                string lStringOptionValue)
        {
            lock (this)
            {
                UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "SetServerConnectOption():Option" + lOption + " OptionValue:" + lOptionValue + " lStringOptionValue:" + lStringOptionValue);

                UniRPCPacket mInPacket = m_RpcConnection.InPacket;
                UniRPCPacket mOutPacket = m_RpcConnection.OutPacket;
				System.Threading.Monitor.Enter(mOutPacket.UniRPCPMessage);
				
				// This check sits outside the try, so it must release the monitor itself before
				// leaving; the finally block below does not cover it.
				if (IsConnected == false)
				{
                    System.Threading.Monitor.Exit(mOutPacket.UniRPCPMessage);
                    ProcessServerErrorNoThrowException("SS_NOT_CONNECTED", 0);
                    return false;
				}
				try
				{
					mOutPacket.UniRPCPMessage.WriteInteger(0, lOption);
					mOutPacket.UniRPCPMessage.WriteInteger(1, lOptionValue);
					// Options that carry only an integer pass string.Empty here.
					mOutPacket.UniRPCPMessage.WriteByteArrayAsCHAR(2, U2Root.UniCodeStringToByteArray(lStringOptionValue, m_UciEncoding));
                    mOutPacket.UniRPCPMessage.WriteInteger(3, 18);
					mOutPacket.UniRPCPMessage.WriteInteger(4, 0);
					if( m_bIsAsync )
					{
						m_RpcConnection.Call();
					}
					else
					{
						m_RpcConnection.Call();
					}
					int lReturnCode = mInPacket.UniRPCPMessage.ReadInteger(0);
					UniTrace.WriteLineIf(UniTrace.GetTraceCond( TraceLevel.Info ), "lReturnCode in UciConnection::SetServerConnectOption(): " + lReturnCode );
					int lServerCode = mInPacket.UniRPCPMessage.ReadInteger(1);
					UniTrace.WriteLineIf(UniTrace.GetTraceCond( TraceLevel.Info ), "lServerCode in UciConnection::SetServerConnectOption(): " + lServerCode );

					if (lReturnCode != 0)
					{
                        ProcessServerErrorNoThrowException("SS_RPC_ERR", lReturnCode);
					}
					// Server codes 0 and 930187 count as success, and so do 930077, 930078, 930079
					// and 930089. Any other code throws, is caught below, and makes the method
					// return false. A non-zero return code above also throws before this switch is
					// reached.
					switch (lServerCode)
					{
                        case 0:
                            break;
                        case 930187:
                            break;
                        default:
						    if (lServerCode != 930079 && lServerCode != 930078 && lServerCode != 930077 && lServerCode != 930089)
						    {
                                ProcessServerErrorNoThrowException("SS_SERVER", lServerCode);
						    }
                            break;
					}
                    UniTrace.ExitIf( UniTrace.GetTraceCond( TraceLevel.Info ), "SetServerConnectOption():Option" + lOption + " OptionValue:" + lOptionValue + " lStringOptionValue:" + lStringOptionValue );
					return true;
				}
				catch(UniRPCConnectionException rce)
				{
					String excep = GenericErrorMessage + rce.Message;
					if (rce.InnerException != null)
					{
						excep += " Inner Exception:" + rce.InnerException.Message;
					}
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),excep + " Source:" + rce.Source + " TargetSite:" + rce.TargetSite);
					return false;
				}
                catch(UniRPCPacketException rpce)
                {
                    String excep = GenericErrorMessage + rpce.Message;
                    if (rpce.InnerException != null)
                    {
                        excep += " Inner Exception:" + rpce.InnerException.Message;
                    }
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),excep + " Source:" + rpce.Source + " TargetSite:" + rpce.TargetSite);
                    return false;
                }
                catch (ThreadAbortException tae)
                {
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond( TraceLevel.Info ), "Got ThreadAbortException , internal bool UciConnection::SetServerConnectOption(int lOption, int lOptionValue, string lStringOptionValue)");
                    
                    try
                    {
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Before this.UciConnection.UniRPCConnection.Close(); in UciConnection::SetServerConnectOption()");
                        this.UniRPCConnection.Close();
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "After this.UciConnection.UniRPCConnection.Close(); in UciConnection::SetServerConnectOption()");
                    }
                    catch (Exception)
                    { }

                    this.IsConnected = false;
                    this.UniRPCConnection.Connected = false;
                    String excep = GenericErrorMessage + tae.Message + tae.StackTrace;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), excep + " Source:" + tae.Source + " TargetSite:UciConnection::SetServerConnectOption()");
                    return false;
                }
                catch (UciException e)
                {
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),e.Message + " Source:" + e.Source + " TargetSite:" + e.TargetSite);
                    return false;
                }
                catch (Exception e)
                {
                    String excep = GenericErrorMessage + e.Message + "In UciConnection::SetServerConnectOption()";
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),excep + " Source:" + e.Source + " TargetSite:" + e.TargetSite);
                    return false;
                }
                finally
				{
					System.Threading.Monitor.Exit(mOutPacket.UniRPCPMessage);
				}
            }
        }
        /// <summary>
        /// Requests one server value as option, maximum length, 19 and 0. A non-zero return code is
        /// only traced. A non-zero server code throws internally, so the method returns false with
        /// pServerInfoData still null. When not connected it returns false without throwing.
        /// </summary>
        internal bool GetServerInfo(int pOption, int pMaxLen, out byte[] pServerInfoData)
        {
            lock (this)
            {
                pServerInfoData = null;
                UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "GetServerInfo()Getting Server Value:" + pOption);

                UniRPCPacket mInPacket = m_RpcConnection.InPacket;
                UniRPCPacket mOutPacket = m_RpcConnection.OutPacket;

                System.Threading.Monitor.Enter(mOutPacket.UniRPCPMessage);
				
				// Outside the try, so this branch releases the monitor before returning false; the
				// error is only traced.
				if (IsConnected == false)
				{
                    System.Threading.Monitor.Exit(mOutPacket.UniRPCPMessage);
                    ProcessReturnErrorNoThrowException("SS_NOT_CONNECTED", 0);
                    return false;
				}
				try
				{
					mOutPacket.UniRPCPMessage.WriteInteger(0, pOption);
					mOutPacket.UniRPCPMessage.WriteInteger(1, pMaxLen);
					mOutPacket.UniRPCPMessage.WriteInteger(2, 19);
					mOutPacket.UniRPCPMessage.WriteInteger(3, 0); //Unused
					if( m_bIsAsync )
					{
						m_RpcConnection.Call();
					}
					else
					{
						m_RpcConnection.Call();
					}

					int lReturnCode = mInPacket.UniRPCPMessage.ReadInteger(0);
					UniTrace.WriteLineIf(UniTrace.GetTraceCond( TraceLevel.Info ), "lReturnCode in UciConnection::GetServerInfo(): " + lReturnCode );
					int lServerCode = mInPacket.UniRPCPMessage.ReadInteger(1);
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond( TraceLevel.Info ), "lServerCode in UciConnection::GetServerInfo(): " + lServerCode );

					if (lReturnCode != 0)
					{
                        ProcessReturnErrorNoThrowException("SS_RPC_ERR", lReturnCode);
					}
					if (lServerCode != 0)
					{
                        ProcessServerErrorNoThrowException("SS_SERVER", lServerCode);
					}
					// Argument 3 gives the length of argument 2. Zero means no data and leaves the
					// out value null; otherwise argument 2 is returned as raw bytes.
					int lRetMaxLen = mInPacket.UniRPCPMessage.ReadInteger(3); //Length of the next argument
					if (lRetMaxLen == 0)
					{
						pServerInfoData = null;
					}
					else
					{
						pServerInfoData = mInPacket.UniRPCPMessage.ReadByteArray(2);//Data from server is always returned as byte array
					}
                    UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "GetServerInfo()Getting Server Value:" + pOption);
                    return true;
				}
				catch(UniRPCConnectionException rce)
				{
					String excep = GenericErrorMessage + rce.Message;
					if (rce.InnerException != null)
					{
						excep += " Inner Exception:" + rce.InnerException.Message;
					}
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),excep + "in UciConnection::GetServerInfo() Source:" + rce.Source + " TargetSite:" + rce.TargetSite);
                    return false;
				}
                catch(UniRPCPacketException rpce)
                {
                    String excep = GenericErrorMessage + rpce.Message;
                    if (rpce.InnerException != null)
                    {
                        excep += " Inner Exception:" + rpce.InnerException.Message;
                    }
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), excep + "in UciConnection::GetServerInfo() Source:" + rpce.Source + " TargetSite:" + rpce.TargetSite);
                    return false;
                }
                catch (ThreadAbortException tae)
                {
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond( TraceLevel.Info ), "Got ThreadAbortException , internal bool UciConnection::GetServerInfo()");
                    
                    try
                    {
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Before this.UciConnection.UniRPCConnection.Close(); in UciConnection::GetServerInfo()");
                        this.UniRPCConnection.Close();
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "After this.UciConnection.UniRPCConnection.Close(); in UciConnection::GetServerInfo()");
                    }
                    catch (Exception)
                    { }

                    this.IsConnected = false;
                    this.UniRPCConnection.Connected = false;
                    String excep = GenericErrorMessage + tae.Message + tae.StackTrace;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), excep + " Source:" + tae.Source + " TargetSite:UciConnection::GetServerInfo()");
                    return false;
                }
                catch (UciException e)
                {
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), e.Message + "in UciConnection::GetServerInfo() Source:" + e.Source + " TargetSite:" + e.TargetSite);
                    return false;
                }
                catch (Exception e)
                {
                    String excep = GenericErrorMessage + e.Message;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),excep + "in UciConnection::GetServerInfo() Source:" + e.Source + " TargetSite:" + e.TargetSite);
                    return false;
                }
				finally
				{
					System.Threading.Monitor.Exit(mOutPacket.UniRPCPMessage);
				}
			}
		}

        /// <summary>
        /// Asks the server for the item, field, value, subvalue and text marks and the SQL null
        /// byte, using options 1018 down to 1013 with at most three bytes each. Only the first
        /// returned byte is kept. A failed or empty reply leaves markChar null and resets that mark
        /// to its default, for example 254 for the field mark.
        /// </summary>
        private void GetServerMarks()
        {
            UniTrace.EnterIf( UniTrace.GetTraceCond( TraceLevel.Verbose ), "GetServerMarks()" );
			byte[] markChar = null;
			// GetServerInfo sets its out value to null before anything else, so reusing markChar
			// cannot carry a byte over from the previous option.
			GetServerInfo(1018, 3, out markChar);
			if (markChar == null)
			{
				m_ItemMark = 255;
			}
			else
			{
				m_ItemMark = markChar[0];
			}
			GetServerInfo(1017, 3, out markChar);
			if (markChar == null)
			{
				m_FieldMark = 254;
			}
			else
			{
				m_FieldMark = markChar[0];
			}
			GetServerInfo(1016, 3, out markChar);
			if (markChar == null)
			{
				m_ValueMark = 253;
			}
			else
			{
				m_ValueMark = markChar[0];
			}
			GetServerInfo(1015, 3, out markChar);
			if (markChar == null)
			{
				m_SubValueMark = 252;
			}
			else
			{
				m_SubValueMark = markChar[0];
			}
			GetServerInfo(1014, 3, out markChar);
			if (markChar == null)
			{
				m_TextMark = 251;
			}
			else
			{
				m_TextMark = markChar[0];
			}
			GetServerInfo(1013, 3, out markChar);
			if (markChar == null)
			{
				m_SqlNul = 128;
			}
			else
			{
				m_SqlNul = markChar[0];
			}
            UniTrace.ExitIf( UniTrace.GetTraceCond( TraceLevel.Verbose ), "GetServerMarks()" );
        }
        /// <summary>
        /// Encodes the string with the connection encoding and inverts every bit of each byte; null
        /// is treated as empty. For example, byte 0x41 XOR -1 is -66, which casts to 0xBE. Applying
        /// it twice gives back the input bytes.
        /// </summary>
        private byte[] Encrypt(String pStrVal)
        {
            UniTrace.EnterIf( UniTrace.GetTraceCond( TraceLevel.Verbose ), "Encrypt()" );
            if (pStrVal == null)
            {
                pStrVal = string.Empty;
            }
            byte[] aByteArr = U2Root.UniCodeStringToByteArray(pStrVal, m_UciEncoding);
            int aInt;
            for (int i = 0; i < aByteArr.Length; i++)
            {
                aInt = aByteArr[i] ^ -1;
                aByteArr[i] = (byte) aInt;
            }
            UniTrace.ExitIf( UniTrace.GetTraceCond( TraceLevel.Verbose ), "Encrypt()" );
            return aByteArr;
        }
        public override String ToString()
        {
            return "User:" + m_UserName + " Password:" + m_Password + " Host:" + m_HostName + " Account:" + m_AccountName + " ServerType:"+ ServerType;
        }
        /// <summary>
        /// Returns the shared table itself, which is empty unless CreatePrimaryKeyCollection has
        /// run.
        /// </summary>
        internal DataTable GetPrimaryKeyDataTable()
        {
            lock (this)
            {
                return m_PrimaryKeyDataTable;
            }
        }
        internal DataTable GetHSFILEINFODataTable()
        {
            return m_HSFILEINFODataTable;
        }

        /// <summary>
        /// Gets Data in the XML format for the specified Command
        /// </summary>
        /// <returns>Returns a DataSet read from the XML data.</returns>
        public DataSet GetTOXMLData(string CmdName, string Options, out string XmlData, out string XsdData, out string Error, out string ErrMsg)
        {
            lock (this)
            {
                UciStatement mUciStatement = null;
                DataSet mDataSet = new DataSet();
                XmlData = string.Empty;
                XsdData = string.Empty;
                Error = string.Empty;
                ErrMsg = string.Empty;

                try
                {
                    if (m_DatabaseType == U2DatabaseType.Universe)
                    {
                        mUciStatement = new UciStatement(this);
                        string Stmt = string.Empty;


                        Stmt = "CALL *GETXMLSUB(?,?,?,?,?,?)";

                        UciParameter u2param = new UciParameter();
                        u2param.ParamDirection = System.Data.ParameterDirection.InputOutput;
                        u2param.ParamValue = CmdName;
                        u2param.ParameterName = "@arg1";
                        u2param.ParameterNumber = 1;

                        UciParameter u2Tagparam = new UciParameter();
                        u2Tagparam.ParamDirection = System.Data.ParameterDirection.InputOutput;
                        u2Tagparam.ParamValue = Options;
                        u2Tagparam.ParameterName = "@arg2";
                        u2Tagparam.ParameterNumber = 2;

                        UciParameter u2Errorparam = new UciParameter();
                        u2Errorparam.ParamDirection = System.Data.ParameterDirection.InputOutput;
                        u2Errorparam.ParamValue = XmlData;
                        u2Errorparam.ParameterName = "@arg3";
                        u2Errorparam.ParameterNumber = 3;

                        UciParameter u2ExceptionErrorparam = new UciParameter();
                        u2ExceptionErrorparam.ParamDirection = System.Data.ParameterDirection.InputOutput;
                        u2ExceptionErrorparam.ParamValue = XsdData;
                        u2ExceptionErrorparam.ParameterName = "@arg4";
                        u2ExceptionErrorparam.ParameterNumber = 4;

                        UciParameter E1 = new UciParameter();
                        E1.ParamDirection = System.Data.ParameterDirection.InputOutput;
                        E1.ParamValue = Error;
                        E1.ParameterName = "@arg5";
                        E1.ParameterNumber = 5;

                        UciParameter E2 = new UciParameter();
                        E2.ParamDirection = System.Data.ParameterDirection.InputOutput;
                        E2.ParamValue = ErrMsg;
                        E2.ParameterName = "@arg6";
                        E2.ParameterNumber = 6;

                        mUciStatement.GetUciParameterCollection().Add(u2param);
                        mUciStatement.GetUciParameterCollection().Add(u2Tagparam);
                        mUciStatement.GetUciParameterCollection().Add(u2Errorparam);
                        mUciStatement.GetUciParameterCollection().Add(u2ExceptionErrorparam);
                        mUciStatement.GetUciParameterCollection().Add(E1);
                        mUciStatement.GetUciParameterCollection().Add(E2);

                        mUciStatement.ExecuteDirect(Stmt);
                        UciResult mUciResult = mUciStatement.CreateResultSet();//Create a UciResult

                        // The loop reads no fields; the output parameters are read once it
                        // finishes.
                        while (mUciResult.Fetch(false, true))
                        {
                            int FieldCount = mUciResult.FieldCount;

                            for (int i = 0; i < FieldCount; i++)
                            {
                            }
                        }
                        // Each output slot must come back as a string or null, otherwise the cast
                        // throws and the catch below traces it.
                        XmlData = (string)u2Errorparam.ParamValue;
                        XsdData = (string)u2ExceptionErrorparam.ParamValue;
                        Error = (string)E1.ParamValue;
                        ErrMsg = (string)E2.ParamValue;

                        // An empty XmlData makes ReadXml throw. The catch below traces it, and the
                        // DataSet is returned empty.
                        System.IO.StringReader reader = new System.IO.StringReader(XmlData);
                        mDataSet.ReadXml(reader);

                        mUciStatement.Close();
                    }
                }
                catch (UciException e)
                {
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),e.Message + " Source:" + e.Source + " TargetSite:" + e.TargetSite);
                }
                catch (Exception e)
                {
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),e.Message + " Source:" + e.Source + " TargetSite:" + e.TargetSite);
                }
                finally
                {
                    if (mUciStatement != null)
                    {
                        mUciStatement.Close();
                    }
                    mDataSet.AcceptChanges();
                }
                return mDataSet;
            }
        }
        /// <summary>
        /// Universe only, and only while the instance schema list is empty. When the shared cache
        /// has no entry for this connection's key, it runs a one-row query and stores the value
        /// from the last row fetched in m_edmSchemaWHO and in the cache. TryGetValue sets edmSchema
        /// to null for a missing key, and that is what triggers the query. Errors are traced.
        /// </summary>
        private void CreateEDMSchema()
        {
            UciStatement mUciStatement = null;
            string calc_key = UserName + Password + HostName + AccountName;
            try
            {
                if (m_DatabaseType == U2DatabaseType.Universe &&
                    m_SchemaCollection.Count == 0)
                {
                    string edmSchema = string.Empty;
                    m_Dictionarym_EdmSchema.TryGetValue(calc_key, out edmSchema);

                    if (edmSchema == null)
                    {
                        mUciStatement = new UciStatement(this);
                        string Stmt = string.Format("SELECT EVAL '@WHO' FROM VOC SAMPLE 1");

                        mUciStatement.ExecuteDirect(Stmt);
                        UciResult mUciResult = mUciStatement.CreateResultSet();//Create a UciResult

                        while (mUciResult.Fetch(false, true))
                        {
                            m_edmSchemaWHO = (String)mUciResult.GetUciValue(0);
                        }
                        mUciStatement.Close();
                        m_Dictionarym_EdmSchema.Add(calc_key, m_edmSchemaWHO);
                    }
                }
            }
            catch (Exception e)
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),e.Message + " Source:" + e.Source + " TargetSite:" + e.TargetSite);
            }
            finally
            {
                if (mUciStatement != null)
                {
                    mUciStatement.Close();
                }
            }
            return;
        }
        /// <summary>
        /// Builds m_HSFILEINFODataTable once per instance. On Universe, each row's first field is
        /// split on commas into at least seven parts, and single quotes are stripped from each, so
        /// "'A','B',..." yields A, B and so on. A row with fewer than seven parts throws; the error
        /// is traced and the table keeps the earlier rows. On Unidata the table is created without
        /// columns and stays empty, and since it is no longer null it is never rebuilt.
        /// </summary>
        internal void ExecuteHSFILEINFO()
        {
            UciStatement mUciStatement = null;
            try
            {
                if (m_HSFILEINFODataTable == null)
                {
                    m_HSFILEINFODataTable = new DataTable();
                    if (m_DatabaseType == U2DatabaseType.Universe)
                    {
                        
                        m_HSFILEINFODataTable.Columns.Add(new DataColumn("TableName", typeof(string)));
                        m_HSFILEINFODataTable.Columns.Add(new DataColumn("BaseFileName", typeof(string)));
                        m_HSFILEINFODataTable.Columns.Add(new DataColumn("TableExpression", typeof(string)));
                        m_HSFILEINFODataTable.Columns.Add(new DataColumn("Association", typeof(string)));
                        m_HSFILEINFODataTable.Columns.Add(new DataColumn("SlistName", typeof(string)));
                        m_HSFILEINFODataTable.Columns.Add(new DataColumn("AccessSetting", typeof(string)));
                        m_HSFILEINFODataTable.Columns.Add(new DataColumn("Description", typeof(string)));

                        mUciStatement = new UciStatement(this);

                        string Stmt = "CALL *HS.FILEINFO('','SQLTAB','1')";

                        mUciStatement.ExecuteDirect(Stmt);
                        UciResult mUciResult = mUciStatement.CreateResultSet();//Create a UciResult

                        char[] charSeparators = new char[] { ',' };

                        while (mUciResult.Fetch(false, true))
                        {
                            string[] g_Info;
                            g_Info = ((string)mUciResult.GetUciValue(0)).Split(charSeparators);

                            DataRow dr = m_HSFILEINFODataTable.NewRow();
                            dr[0] = System.Text.RegularExpressions.Regex.Replace(g_Info[0], "'", "");
                            dr[1] = System.Text.RegularExpressions.Regex.Replace(g_Info[1], "'", "");
                            dr[2] = System.Text.RegularExpressions.Regex.Replace(g_Info[2], "'", "");
                            dr[3] = System.Text.RegularExpressions.Regex.Replace(g_Info[3], "'", "");
                            dr[4] = System.Text.RegularExpressions.Regex.Replace(g_Info[4], "'", "");
                            dr[5] = System.Text.RegularExpressions.Regex.Replace(g_Info[5], "'", "");
                            dr[6] = System.Text.RegularExpressions.Regex.Replace(g_Info[6], "'", "");
                            m_HSFILEINFODataTable.Rows.Add(dr);
                        }
                        mUciStatement.Close();
                        m_HSFILEINFODataTable.AcceptChanges();
                    }
                }
            }
            catch (Exception e)
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),e.Message + " Source:" + e.Source + " TargetSite:" + e.TargetSite);
            }
            finally
            {
                if (mUciStatement != null)
                {
                    mUciStatement.Close();
                }
            }
            return;
        }
        /// <summary>
        /// Recomputed on every read. On Universe it is true unless the instance schema list
        /// contains the account name, so it is also true before that list is loaded. On Unidata it
        /// is always false.
        /// </summary>
        public bool IsU2File
        {
            get
            {
                if (m_DatabaseType == U2DatabaseType.Universe)
                {
                    m_isU2File = true;
                    if (m_SchemaCollection.Count > 0)
                    {
                        if (m_SchemaCollection.Contains(m_AccountName))
                        {
                            m_isU2File = false;
                        }
                    }
                    return m_isU2File;
                }
                return false;
            }
        }
        /// <summary>
        /// SetSourceCodePage overwrites this after login, so a value assigned before Connect does
        /// not last.
        /// </summary>
        public int U2CodePage
        {
            set
            {
                this.m_NLSMapInt = value;
            }
            get
            {
                return m_NLSMapInt;
            }
        }
        public string NLSLocale
        {
            set
            {
                m_NLSLocale = value;
            }
            get
            {
                return m_NLSLocale;
            }
        }

        /// <summary>
        /// Asks the server for the text of an error code as session number, code, 8 and 0. Every
        /// failure it catches becomes the returned message instead of an exception. A non-zero
        /// return code yields a client-side SS_RPC_ERR message, and server code 100 yields the
        /// no-data text. Otherwise argument 2 is decoded with the connection encoding.
        /// ProcessServerError calls it while U2Login or DisconnectServer may already hold
        /// lock(this) and the packet monitor, which works because both are re-entrant on one
        /// thread.
        /// </summary>
        public string GetErrorMsg(int pReturnErrorcode)
        {
            lock (this)
            {
                UniRPCPacket mInPacket = m_RpcConnection.InPacket;
                UniRPCPacket mOutPacket = m_RpcConnection.OutPacket;

                System.Threading.Monitor.Enter(mOutPacket.UniRPCPMessage);

                string rstring = string.Empty;
                try
                {
                    int lServerCode = 0;
                    mOutPacket.UniRPCPMessage.WriteInteger(0, m_LogNum);
                    mOutPacket.UniRPCPMessage.WriteInteger(1, pReturnErrorcode);
                    mOutPacket.UniRPCPMessage.WriteInteger(2, 8);
                    mOutPacket.UniRPCPMessage.WriteInteger(3, 0);
                    if (m_bIsAsync)
                    {
                        m_RpcConnection.Call();
                    }
                    else
                    {
                        m_RpcConnection.Call();
                    }
                    int lReturnCode = mInPacket.UniRPCPMessage.ReadInteger(0);
                    
                    if (lReturnCode != 0)
                    {
                        UciError mUciError = new UciError(lReturnCode, "SS_RPC_ERR", U2ErrorType.ErrorCode, m_DatabaseType);
                        rstring = mUciError.Message;
                        return rstring;
                    }
                    lServerCode = mInPacket.UniRPCPMessage.ReadInteger(1);
                    int lRetMaxLen = mInPacket.UniRPCPMessage.ReadInteger(3);
                    if (lServerCode == 100)
                    {
                        rstring = U2_All_Resource.NO_DATA_FOUND;
                        return rstring;
                    }
                    rstring = U2Root.ByteArrayToUniCodeString(mInPacket.UniRPCPMessage.ReadByteArray(2), m_UciEncoding);
                    // For code 80019 a known old message text is swapped for the new one; every
                    // other text passes through unchanged.
                    if (pReturnErrorcode == 80019 && rstring == U2_All_Resource.ERROR_MSG_80019_OLD)
                    {
                        rstring = U2_All_Resource.ERROR_MSG_80019_NEW;
                    }
                    return rstring;
                }
                catch (UniRPCConnectionException rce)
                {
                    rstring = GenericErrorMessage + rce.Message;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), rstring + " Source:" + rce.Source + " TargetSite:" + rce.TargetSite);
                    if (rce.InnerException != null)
                    {
                        rstring += " Inner Exception:" + rce.InnerException.Message;
                    }
                    return rstring;
                }
                catch (UciException e)
                {
                    rstring = GenericErrorMessage + e.Message;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),rstring + " Source:" + e.Source + " TargetSite:" + e.TargetSite);
                    return rstring;
                }
                catch (ThreadAbortException tae)
                {
                    rstring = GenericErrorMessage + tae.Message;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond( TraceLevel.Info ), "Got ThreadAbortException , internal bool UciConnection::GetErrorMsg()");

                    try
                    {
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Before this.UciConnection.UniRPCConnection.Close(); in UciConnection::GetErrorMsg()");
                        this.UniRPCConnection.Close();
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "After this.UciConnection.UniRPCConnection.Close(); in UciConnection::GetErrorMsg()");
                    }
                    catch (Exception)
                    { }

                    this.IsConnected = false;
                    this.UniRPCConnection.Connected = false;
                    String excep = GenericErrorMessage + tae.Message + tae.StackTrace;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), excep + " Source:" + tae.Source + " TargetSite:UciConnection::GetErrorMsg()");
                    return rstring;
                }
                catch (Exception e)
                {
                    rstring = GenericErrorMessage + e.Message;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),rstring + " Source:" + e.Source + " TargetSite:" + e.TargetSite);
                    return rstring;
                }
                finally
                {
                    System.Threading.Monitor.Exit(mOutPacket.UniRPCPMessage);
                }
            }
        }

        /// <summary>
        /// Same exchange, but keyed by the statement's cursor number instead of the session number,
        /// and without the 80019 text swap. pStmt must be non-null, because its cursor number is
        /// read before any exception handling.
        /// </summary>
        public string GetErrorMsg(int pReturnErrorcode, UciStatement pStmt)
        {
            lock (this)
            {
                UniRPCPacket mInPacket = m_RpcConnection.InPacket;
                UniRPCPacket mOutPacket = m_RpcConnection.OutPacket;

                System.Threading.Monitor.Enter(mOutPacket.UniRPCPMessage);

                string rstring = string.Empty;
                try
                {
                    int lServerCode = 0;
                    mOutPacket.UniRPCPMessage.WriteInteger(0, pStmt.CursorRefNum);
                    mOutPacket.UniRPCPMessage.WriteInteger(1, pReturnErrorcode);
                    mOutPacket.UniRPCPMessage.WriteInteger(2, 8);
                    mOutPacket.UniRPCPMessage.WriteInteger(3, 0);
                    if (m_bIsAsync)
                    {
                        this.UniRPCConnection.Call();
                    }
                    else
                    {
                        this.UniRPCConnection.Call();
                    }
                    int lReturnCode = mInPacket.UniRPCPMessage.ReadInteger(0);

                    UniTrace.WriteLineIf(UniTrace.GetTraceCond( TraceLevel.Info ), "lReturnCode in UciConnection::GetErrorMsg(): " + lReturnCode );
                    if (lReturnCode != 0)
                    {
                        UciError mUciError = new UciError(lReturnCode, "SS_RPC_ERR", U2ErrorType.ErrorCode, m_DatabaseType);
                        rstring = mUciError.Message;
                        return rstring;
                    }
                    lServerCode = mInPacket.UniRPCPMessage.ReadInteger(1);
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond( TraceLevel.Info ), "lServerErrorcode in UciConnection::GetErrorMsg(): " + lServerCode );
                    int lRetMaxLen = mInPacket.UniRPCPMessage.ReadInteger(3);
                    if (lServerCode == 100)
                    {
                        rstring = U2_All_Resource.NO_DATA_FOUND;
                        return rstring;
                    }
                    rstring = U2Root.ByteArrayToUniCodeString(mInPacket.UniRPCPMessage.ReadByteArray(2), m_UciEncoding);
                    return rstring;
                }
                catch (UniRPCConnectionException rce)
                {
                    rstring = rce.Message;
                    if (rce.InnerException != null)
                    {
                        rstring += " Inner Exception:" + rce.InnerException.Message;
                    }
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), rstring + " Source:" + rce.Source + " TargetSite:" + rce.TargetSite);
                    return rstring;
                }
                catch (UciException e)
                {
                    rstring = GenericErrorMessage + e.Message;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),rstring + " Source:" + e.Source + " TargetSite:" + e.TargetSite);
                    return rstring;
                }
                catch (ThreadAbortException tae)
                {
                    rstring = GenericErrorMessage + tae.Message;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond( TraceLevel.Info ), "Got ThreadAbortException , internal bool UciConnection::GetErrorMsg()");

                    try
                    {
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Before this.UciConnection.UniRPCConnection.Close(); in UciConnection::GetErrorMsg()");
                        this.UniRPCConnection.Close();
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "After this.UciConnection.UniRPCConnection.Close(); in UciConnection::GetErrorMsg()");
                    }
                    catch (Exception)
                    { }

                    this.IsConnected = false;
                    this.UniRPCConnection.Connected = false;
                    String excep = GenericErrorMessage + tae.Message + tae.StackTrace;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), excep + " Source:" + tae.Source + " TargetSite:UciConnection::GetErrorMsg()");
                    return rstring;
                }
                catch (Exception e)
                {
                    rstring = GenericErrorMessage + e.Message;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error),rstring + " Source:" + e.Source + " TargetSite:" + e.TargetSite);
                    return rstring;
                }
                finally
                {
                    System.Threading.Monitor.Exit(mOutPacket.UniRPCPMessage);
                }
            }
        }
    }
}
