/*
 * Manages one client session with a database server over an RPC connection. The constructor parses
 * a connection string into fields, InitDefaultValues builds an unopened connection from them, and
 * Connect logs in, reads NLS settings and the host type, then marks the session active. Server
 * requests share one pattern: lock the session and the outgoing message, write a request code in
 * argument 0 and its arguments, Call, then read the return code from argument 0 of the reply.
 * Factory methods pass this session to new objects after CheckEntryConditions. Disconnect closes
 * the link and resets state so that Connect can run again.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Text.RegularExpressions;
using U2.Data.Client.Unirpc;
using U2.Data.Client.Common;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Net.NetworkInformation;
using System.Net;
using System.Collections.Generic;
using System.Text;
using System.Linq;

namespace U2.Data.Client.UO
{
  /// <summary>
  /// Objects created by the factory methods below receive this instance in their constructors, so
  /// they all share its connection, marks and encoding.
  /// </summary>
  public class UniSession : U2Abstract.U2Root
  {
    /// <summary>
    /// Owning connection object, assigned from outside. The IPAddress getter reads its settings to
    /// decide whether to ask the terminal-server lookup for the client address. When it is null,
    /// that lookup is skipped.
    /// </summary>
    private U2Connection m_U2Connection;
    internal U2Connection U2Connection
    {
      get { return m_U2Connection; }
      set { m_U2Connection = value; }
    }

    /// <summary>
    /// Set from the useipv6 key or the UseIPv6 property. Within this class it is only stored,
    /// returned and written to the trace.
    /// </summary>
    private bool m_UseIPv6;
    /// <summary>
    /// Static, so every session in the process shares it. The first InitDefaultValues call builds
    /// it and later calls keep it. It holds IPv4 addresses of certain active adapters.
    /// </summary>
    private static List<IPAddress> m_IgnoredIPAddressList;
    
    /// <summary>
    /// Asks the server for its last error text with request code 85. The text is cached in
    /// m_lastServerError only when the return code is 0; on any other code the getter returns the
    /// previously cached text, which may be what a failed Connect stored, or null. A connection
    /// failure sets m_IsRPCError before rethrowing as UniSessionException; a packet failure
    /// rethrows without setting it.
    /// </summary>
    public virtual string LastServerError
    {
      get
      {
        lock (this)
        {
          try
          {
            UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, "UniSession:LastServerError");
            
            UniRPCPacket lOutPacket = m_Conn.InPacket;
            // Argument 0 of the outgoing message carries the request code, and no other arguments
            // are sent.
            m_Conn.OutPacket.UniRPCPMessage.WriteInteger(0, 85);
            m_Conn.Call();
            int ret = lOutPacket.UniRPCPMessage.ReadInteger(0);
            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "response:" + ret.ToString());
            if (ret == 0)
            {
              byte[] errstr = lOutPacket.UniRPCPMessage.ReadByteArray(1);
              // The text comes back as bytes in argument 1 and is decoded with the session
              // encoding, so a mismatched UOEncoding alters non-ASCII characters.
              m_lastServerError = ByteArrayToUniCodeString(errstr, UOEncoding).ToString();
              UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "m_lastServerError:" + m_lastServerError);
            }
          }
          catch (UniRPCConnectionException rpcE)
          {
            string msg = rpcE.Message
            + " Source: " + rpcE.Source
            + " Method: " + rpcE.TargetSite
            + rpcE.StackTrace;
            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg);

            //Since there was a problem in making the RPC Call we set this to a internal state
            //So that the calling client program can call this session's close method
            //In the state1="Open" and internalState = "RPCError" => client program can call this.Close()
            //In the state1="Closed" and internalState = "RPCError" => client program can destroy this object
            m_IsRPCError = true;
            throw new UniSessionException(msg);
          }
          catch (UniRPCPacketException pktE)
          {
            string msg = pktE.Message
              + " Source: " + pktE.Source
              + " Method: " + pktE.TargetSite
              + pktE.StackTrace;
            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg);
            throw new UniSessionException(msg);
          }

          UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, "UniSession:LastServerError");
        }
        return m_lastServerError;
      }
    }
    #region Constructor Methods and Properties

    /// <summary>
    /// Holds the raw string given to the constructor. Replacing it through ConnectionString later
    /// does not reparse it, because only the constructor calls ProcessConnectionString.
    /// </summary>
    private string m_ConnectionString = "";
    private bool m_UseFastGetRecordID = true;
    private bool m_NativeConcurrency = true;
    /// <summary>
    /// Acts as a floor during parsing: the nativefetch key can raise it above 10000 but never lower
    /// it. The NativeFetch setter accepts any value.
    /// </summary>
    private int  m_NativeFetch = 10000;
    /// <summary>
    /// Wallet credentials. Connect activates the wallet and Disconnect deactivates it, but only
    /// when both this ID and the password are non-empty.
    /// </summary>
    private string m_WalletID = string.Empty;
    private string m_WalletPwd = string.Empty;
    /// <summary>
    /// When non-empty, Connect loads a client certificate from this path for SSL. When empty, SSL
    /// connects without one.
    /// </summary>
    private string m_ClientCertificatePath = string.Empty;
    /// <summary>
    /// Chosen by the required servertype key. InitDefaultValues maps it onto the connection's own
    /// server type enum and onto the ServerType string.
    /// </summary>
    private UniSession.U2ServerType m_enumServerType = UniSession.U2ServerType.UNIVERSE;
    /// <summary>
    /// Char forms of the marks, one slot per default mark. Within this class only
    /// SetupUniMarkCharsArray writes it, so GetMarkCharacters returns '\0' entries until
    /// SessionMarkBytes is assigned.
    /// </summary>
    internal char[] uniMarkCharacters = new char[UniTokens.defaultMarkArray.Length];
    /// <summary>
    /// Text form of the server type. InitDefaultValues, run by the constructor and by Disconnect,
    /// overwrites it to match m_enumServerType, so a value set through ServerType lasts only until
    /// the next reset.
    /// </summary>
    private string m_ServerType = "UNIVERSE";

    /// <summary>
    /// Stays empty until the IPAddress getter runs and stores the chosen address text as a side
    /// effect. Connect reads IPAddress only when no device licence address is configured.
    /// </summary>
    public string ClientIPAddress
    {
        get { return m_ClientIPAddress; }
    }

    public bool UseIPv6
    {
        get { return m_UseIPv6; }
        set { m_UseIPv6 = value; }
    }

    public bool UseFastGetRecordID
    {
        get { return m_UseFastGetRecordID; }
        set { m_UseFastGetRecordID = value; }
    }

    public bool NativeConcurrency
    {
        get { return m_NativeConcurrency; }
        set { m_NativeConcurrency = value; }
    }

    public int NativeFetch
    {
      get { return m_NativeFetch; }
      set { m_NativeFetch = value; }
    }

    public string ConnectionString
    {
      get { return m_ConnectionString; }
      set { m_ConnectionString = value; }
    }

    /// <summary>
    /// The name must contain at least one character other than '@', or Connect rejects it after
    /// opening the link.
    /// </summary>
    public string UserName
    {
      get { return m_UserID; }
      set { m_UserID = value; }
    }

    public string Password
    {
      get { return m_Password; }
      set { m_Password = value; }
    }

    public string ServerType
    {
      get { return m_ServerType; }
      set { m_ServerType = value; }
    }

    #region Private variables

    private string m_UserID = "";
    private string m_Password = "";
    private string m_Account = "";
    private string m_HostName = "";
    /// <summary>
    /// Fixed text sent as argument 8 of the login request and returned by MacAddress.
    /// </summary>
    private const string m_MAC_ADDRESS = "JAVA";
    /// <summary>
    /// Fallback that DeviceName returns when the host name lookup throws.
    /// </summary>
    private const string m_DEVICE_NAME = "unknown host";
    /// <summary>
    /// Sent as argument 5 of the login request. Nothing in this class assigns it, so it stays
    /// empty.
    /// </summary>
    private string m_LicenseToken = "";
    /// <summary>
    /// Sent as argument 10 of the login request and exposed through DeviceSubKey. Like the licence
    /// token, it is never assigned in this class.
    /// </summary>
    private string m_UniSubKey = "";
    private int m_HostPort = 31438; //default RPC Port
    private int m_TransportType = 1; //TCP
    /// <summary>
    /// ProcessConnectionString always overwrites this value and uses 300 when ConnectTimeout is
    /// absent or empty. Connect passes the result to the connection as TimeoutSeconds.
    /// </summary>
    private int m_Timeout = 30000;
    /// <summary>
    /// Blocking and release defaults that InitDefaultValues restores on every reset.
    /// </summary>
    private int m_BlockingStrategy = 2;
    private int m_ReleaseStrategy = 12;
    private DateTime m_CreationTime;
    private bool m_Pooling = false;
    private bool m_disposed = false;
    /// <summary>
    /// Session encoding for strings on the wire. NLSInit sets it to ISO-8859-1 when NLS is off or
    /// the NLS value is 2, and UOEncoding can replace it.
    /// </summary>
    private System.Text.Encoding m_Encoding = System.Text.Encoding.Latin1;
    private string m_Service = "defcs";
    /// <summary>
    /// Reported by MaxOpenFiles. Nothing else in this class reads it.
    /// </summary>
    private int m_MaxOpenFiles = 32;
    /// <summary>
    /// One byte array per mark, so a mark may take more than one byte in the session encoding.
    /// SetupUniMarkCharsArray turns each entry into one char.
    /// </summary>
    internal System.Collections.ArrayList m_UniMarkBytes = new System.Collections.ArrayList();
    private string m_NLSMapName = "";
    private string m_NLSLocaleName = "";
    /// <summary>
    /// Optional uoreserved2 value. ParseDevLicInfo reads a login address number from its third
    /// comma-separated part.
    /// </summary>
    private string m_UOReserved2 = null;
    private string m_lastServerError = null;
    private string m_ClientIPAddress = string.Empty;
    private int m_CodePage;
    private bool m_ConvertDateFormat = false;
    private bool m_IsActive = false;
    /// <summary>
    /// Set when an RPC connection call fails and cleared by InitDefaultValues. IsRPCError exposes
    /// it so callers can tell a broken link from an error the server reported.
    /// </summary>
    private bool m_IsRPCError = false;
    /// <summary>
    /// Current RPC connection, whose InPacket and OutPacket are reused by every request.
    /// InitDefaultValues replaces it with a new unopened object, so each Connect after a Disconnect
    /// works on a fresh one.
    /// </summary>
    private UniRPCConnection m_Conn;
    /// <summary>
    /// Mark bytes indexed 0 to 5 by GetMarkCharacter. They start as the shared default array, and
    /// NLSInit replaces them with the server map's marks when a map is built.
    /// </summary>
    private byte[] m_UniMarkCharacters;
    /// <summary>
    /// The session's single command object, created lazily. CheckEntryConditions inspects its
    /// status before every guarded operation.
    /// </summary>
    private UniCommand m_UniCommand;
    private UniNLSLocale m_UniNLSLocale;
    private UniNLSMap m_UniNLSMap;
    /// <summary>
    /// Reset to 0 by InitDefaultValues; the setter accepts 0 to 2.
    /// </summary>
    private int m_LockStrategy;

    /// <summary>
    /// The only values the servertype key may select; any other text makes ProcessConnectionString
    /// throw.
    /// </summary>
    private enum U2ServerType
    {
      UNIVERSE = 1,
      UNIDATA = 2
    }

    #endregion

    /// <summary>
    /// Order matters here. ProcessConnectionString must fill m_IsSecure and m_enumServerType before
    /// InitDefaultValues builds the connection from them, and the SSL flags can be copied onto the
    /// connection only after it exists. The session is not connected on return; Connect does that.
    /// </summary>
    internal UniSession(string pConnectionString)
    {
      UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, "UniSession(string pConnectionString)");
      m_ConnectionString = pConnectionString;
      this.ProcessConnectionString(pConnectionString);
      InitDefaultValues();
      if (m_Conn != null)
      {
        m_Conn.SslCheckCertificateRevocation = m_SslCheckCertificateRevocation;
        m_Conn.SslIgnoreIncompleteCertificateChain = m_SslIgnoreIncompleteCertificateChain;
        m_Conn.SslIgnoreCertificateNameMismatch = m_SslIgnoreCertificateNameMismatch;
      }
      
      UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, "UniSession(string pConnectionString)");
    }

    /// <summary>
    /// Reads keys through DbConnectionStringBuilder, whose key lookup ignores case. Where two keys
    /// set one field, the later check wins: server over hostname, user id over uid, password over
    /// pwd, and sslconnection over security. Booleans go through Convert.ToBoolean and numbers
    /// through int.Parse, so text such as "yes" or "30s" throws FormatException.
    /// </summary>
    private void ProcessConnectionString(string pConnectionString)
    {
      DbConnectionStringBuilder connBuilder = new DbConnectionStringBuilder();
      connBuilder.ConnectionString = pConnectionString;

      string pServerType = string.Empty;

      if (connBuilder.ContainsKey("servertype"))
        pServerType = (string)connBuilder["servertype"];

      // servertype is mandatory. A missing key leaves an empty string, which matches neither name
      // and throws. Upper-casing first lets lower or mixed case pass.
      string pServerTypeUpper = pServerType.ToUpper();

      if (pServerTypeUpper == "UNIVERSE")
        m_enumServerType = UniSession.U2ServerType.UNIVERSE;
      else if (pServerTypeUpper == "UNIDATA")
        m_enumServerType = UniSession.U2ServerType.UNIDATA;
      else
        throw new Exception("Invalid U2 Database Type (UNIVERSE or UNIDATA allowed");

      if (connBuilder.ContainsKey("hostname"))
        m_HostName = (string)connBuilder["hostname"];
      
      if (connBuilder.ContainsKey("server"))
        m_HostName = (string)connBuilder["server"];
      
      if (connBuilder.ContainsKey("uid"))
        m_UserID = (string)connBuilder["uid"];

      if (connBuilder.ContainsKey("user id"))
        m_UserID = (string)connBuilder["user id"];

      if (connBuilder.ContainsKey("pwd"))
        m_Password = (string)connBuilder["pwd"];

      if (connBuilder.ContainsKey("password"))
        m_Password = (string)connBuilder["password"];

      string pConnectTimeout = string.Empty;

      if (connBuilder.ContainsKey("ConnectTimeout"))
        pConnectTimeout = (string)connBuilder["ConnectTimeout"];

      // An absent or empty ConnectTimeout becomes "300", so m_Timeout is 300 unless the key gives
      // another number.
      if (string.IsNullOrEmpty(pConnectTimeout))
        pConnectTimeout = "300";

      m_Timeout = int.Parse(pConnectTimeout);

      string pPort = string.Empty;
      if (connBuilder.ContainsKey("Port"))
        pPort = (string)connBuilder["Port"];

      // An empty Port and a Port of "50000" are both skipped, leaving the default 31438. Any other
      // value is parsed, so "31440" sets m_HostPort to 31440.
      if (!string.IsNullOrEmpty(pPort) && pPort != "50000")
        m_HostPort = int.Parse(pPort);

      if (connBuilder.ContainsKey("database"))
        m_Account = (string)connBuilder["database"];

      if (connBuilder.ContainsKey("Pooling"))
        this.m_Pooling = System.Convert.ToBoolean((string)connBuilder["Pooling"]);

      string pSecurity = string.Empty;
      if (connBuilder.ContainsKey("security"))
        pSecurity = (string)connBuilder["security"];

      // security=SSL in any case turns SSL on, and any other value turns it off. A later
      // sslconnection key overrides both, so security=SSL;sslconnection=false ends with SSL off.
      if (pSecurity.ToUpper() == "SSL")
        m_IsSecure = true;
      else 
        m_IsSecure = false;
      
      if (connBuilder.ContainsKey("sslconnection"))
        m_IsSecure = System.Convert.ToBoolean((string)connBuilder["sslconnection"]);

      if (connBuilder.ContainsKey("sslignorecertificatenamemismatch"))
        m_SslIgnoreCertificateNameMismatch = System.Convert.ToBoolean((string)connBuilder["sslignorecertificatenamemismatch"]);

      if (connBuilder.ContainsKey("sslcheckcertificaterevocation"))
        m_SslCheckCertificateRevocation = System.Convert.ToBoolean((string)connBuilder["sslcheckcertificaterevocation"]);

      if (connBuilder.ContainsKey("sslignoreincompletecertificatechain"))
        m_SslIgnoreIncompleteCertificateChain = System.Convert.ToBoolean((string)connBuilder["sslignoreincompletecertificatechain"]);

      if (connBuilder.ContainsKey("clientcertificatepath"))
        m_ClientCertificatePath = (string)connBuilder["clientcertificatepath"];

      string pCodePage = string.Empty;
      if (connBuilder.ContainsKey("codepage"))
        pCodePage = (string)connBuilder["codepage"];

      // An empty or absent codepage leaves m_CodePage at 0.
      if (!string.IsNullOrEmpty(pCodePage))
        m_CodePage = int.Parse(pCodePage);

      if (connBuilder.ContainsKey("walletid"))
        m_WalletID = (string)connBuilder["walletid"];

      if (connBuilder.ContainsKey("walletpwd"))
        m_WalletPwd = (string)connBuilder["walletpwd"];

      if (connBuilder.ContainsKey("rpcservicetype"))
        m_Service = (string)connBuilder["rpcservicetype"];

      if (connBuilder.ContainsKey("uoreserved2"))
        m_UOReserved2 = (string)connBuilder["uoreserved2"]; //for dev license info

      if (connBuilder.ContainsKey("useipv6"))
        this.m_UseIPv6 = System.Convert.ToBoolean((string)connBuilder["useipv6"]);

      if (connBuilder.ContainsKey("usefastgetrecordid"))
        this.m_UseFastGetRecordID = System.Convert.ToBoolean((string)connBuilder["usefastgetrecordid"]);

      if (connBuilder.ContainsKey("nativeconcurrency"))
        this.m_NativeConcurrency = System.Convert.ToBoolean((string)connBuilder["nativeconcurrency"]);

      if (connBuilder.ContainsKey("nativefetch"))
      {
        int nativeFetch = System.Convert.ToInt32((string)connBuilder["nativefetch"]);
        // Can only raise the fetch size: nativefetch=20000 gives 20000, while 500 leaves 10000.
        if (nativeFetch > m_NativeFetch)
          m_NativeFetch = nativeFetch;
      }

      string pNLSMapName = "";
      if (connBuilder.ContainsKey("nlsmapname"))
        pNLSMapName = (string)connBuilder["nlsmapname"];
      m_NLSMapName = pNLSMapName;

      string pNLSLocaleName = "";
      if (connBuilder.ContainsKey("nlslocalename"))
        pNLSLocaleName = (string)connBuilder["nlslocalename"];
      m_NLSLocaleName = pNLSLocaleName;

      bool pConvertDateFormat = false;
      if (connBuilder.ContainsKey("convertdateformat"))
      {
        pConvertDateFormat = System.Convert.ToBoolean((string)connBuilder["convertdateformat"]);
        m_ConvertDateFormat = pConvertDateFormat;
      }

      // Trace text of the parsed settings. The wallet password appears as asterisks when set, and
      // the login password is not included.
      string strLogInfo = "Servertype:" + pServerType + System.Environment.NewLine
        + "hostname:" + m_HostName + System.Environment.NewLine
        + "ConnectTimeout:" + pConnectTimeout + System.Environment.NewLine
        + "uid:" + m_UserID + System.Environment.NewLine
        + "ConnectTimeout:" + pConnectTimeout + System.Environment.NewLine
        + "Port:" + pPort + System.Environment.NewLine
        + "database:" + m_Account + System.Environment.NewLine
        + "DatabaseType:" + m_enumServerType.ToString() + System.Environment.NewLine
        + "Pooling:" + m_Pooling.ToString() + System.Environment.NewLine
        + "CodePage:" + pCodePage + System.Environment.NewLine
        + "WalletID:" + m_WalletID + System.Environment.NewLine
        + "WalletPwd:" + (string.IsNullOrEmpty(m_WalletPwd) ? string.Empty : "********") + System.Environment.NewLine
        + "rpcservicetype:" + m_Service + System.Environment.NewLine
        + "Port:" + m_HostPort + System.Environment.NewLine
        + "NativeFetch:" + m_NativeFetch + System.Environment.NewLine
        + "NativeConcurrency:" + m_NativeConcurrency + System.Environment.NewLine
        + "UseFastGetRecordID:" + m_UseFastGetRecordID + System.Environment.NewLine
        + "UseIPv6:" + m_UseIPv6 + System.Environment.NewLine
        + "security:" + pSecurity + System.Environment.NewLine
        + "nlsMapName:" + pNLSMapName + System.Environment.NewLine
        + "nlsLocaleName:" + pNLSLocaleName + System.Environment.NewLine
        + "convertDateFormat:" + pConvertDateFormat.ToString() + System.Environment.NewLine;
      UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "In UniSession(string pConnectionString)" + strLogInfo);
    }

    #endregion

    /// <summary>
    /// Connect runs in a fixed order: open the link, check user and account, send the login
    /// request, then on a zero return run NLSInit and GetHostInfo before setting m_IsActive. Wallet
    /// activation comes last because it creates a subroutine, which CheckEntryConditions refuses
    /// until m_IsActive is true. Only UniRPCConnectionException is converted here. A
    /// UniSessionException from the checks passes straight out after the finally block releases the
    /// message lock.
    /// </summary>
    internal void Connect()
    {
      lock (this)
      {
        UniRPCPMessage lOutMsg = null;
        try
        {
          UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, "UniSession::Connect()");
        
          UniRPCPacket lInPacket  = m_Conn.InPacket;
          UniRPCPacket lOutPacket = m_Conn.OutPacket;
          lOutMsg = lOutPacket.UniRPCPMessage;
          // Locks the outgoing message as well as the session, as the other request methods do.
          // The finally block releases it.
          System.Threading.Monitor.Enter(lOutMsg);

          m_Conn.Host = m_HostName;
          m_Conn.Port = m_HostPort;
          m_Conn.Service = m_Service;
          m_Conn.TimeoutSeconds = m_Timeout;
          m_Conn.TransportType  = m_TransportType;
          // With SSL on, a client certificate is loaded only when a path was configured. A load
          // failure yields null, and the SSL connection then proceeds without a certificate.
          if (m_IsSecure)
          {
         
                if(string.IsNullOrEmpty(m_ClientCertificatePath))
                    m_Conn.ConnectInternalSSL(0, null);
                else
                    m_Conn.ConnectInternalSSL(0, GetX509Certificate());
            
            
          }
          else
          {
            m_Conn.ConnectInternal(0);
          }

          // The pattern matches any run of characters other than '@', so the check fails only for
          // an empty name or one made entirely of '@'. "user@domain" passes. The link is already
          // open when this runs.
          Regex tr = new Regex(@"(?<user>[^@]+)");
          Match mtch = tr.Match(m_UserID);
          if (!mtch.Success)
          {
            UniSessionException e1 = new UniSessionException(UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_UVS_BAD_LOGIN_DETAILS));
            string msg1 = e1.Message + " Source: " + e1.Source + " Method: void Connect()";
            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg1);
            throw e1;
          }
          // Applies the same test to the account: an empty or all-'@' account is rejected with
          // E_UVR_BAD_ACCOUNT_NAME.
          Regex trAccount = new Regex(@"(?<Account>[^@]+)");
          Match mtchAccount = trAccount.Match(m_Account);
          if (!mtchAccount.Success)
          {
            UniSessionException e2 = new UniSessionException(UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_UVR_BAD_ACCOUNT_NAME));
            string msg2 = e2.Message + " Source: " + e2.Source + " Method: void Connect()";
            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg2);
            throw e2;
          }

          lOutPacket.UniRPCPMessage.WriteInteger(0,4); //call ID
          lOutPacket.UniRPCPMessage.WriteInteger(1,6); //number of args

          // Arguments 2 to 5 are the user, the transformed password, the account and the licence
          // token, each sent as bytes in the session encoding.
          lOutPacket.UniRPCPMessage.WriteByteArray(2, UniCodeStringToByteArray(m_UserID, m_Encoding));
          //encrypt the password for transmission
          string lTableMatchPassword = U2Helper.Encrypt(m_Password, m_Encoding, 4);    
          // Only the output of U2Helper.Encrypt with key 4 goes into the packet, not m_Password
          // itself.
          lOutPacket.UniRPCPMessage.WriteByteArray(3, UniCodeStringToByteArray(lTableMatchPassword, m_Encoding));
          lOutPacket.UniRPCPMessage.WriteByteArray(4, UniCodeStringToByteArray(m_Account, m_Encoding));
          lOutPacket.UniRPCPMessage.WriteByteArray(5, UniCodeStringToByteArray(m_LicenseToken, m_Encoding));
          lOutPacket.UniRPCPMessage.WriteInteger(6, 0);//Connect Flag
          //Only in some circumstances, server side need device license IP address for server side device license checking
          int ipAddressForDevLic = ParseDevLicInfo();
          // Argument 7 carries a 32-bit address number. It uses the number parsed from uoreserved2
          // when that is nonzero; otherwise it uses the IPAddress getter's result, which also
          // fills ClientIPAddress.
          if (ipAddressForDevLic == 0)
          {
            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "UniSession::Connect() : Not using dev lic info");
            lOutPacket.UniRPCPMessage.WriteInteger(7, IPAddress);
          }
          else
          {
            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "UniSession::Connect() : using dev lic info");
            lOutPacket.UniRPCPMessage.WriteInteger(7, ipAddressForDevLic);
          }

          lOutPacket.UniRPCPMessage.WriteByteArray(8, UniCodeStringToByteArray(m_MAC_ADDRESS, m_Encoding));
          // Argument 9 uses the host name looked up directly rather than through DeviceName. A
          // lookup failure here therefore throws instead of falling back, and it is not converted
          // by the catch below.
          string hostName = System.Net.Dns.GetHostName();
          lOutPacket.UniRPCPMessage.WriteByteArray(9, UniCodeStringToByteArray(hostName, m_Encoding));//Device Name
          lOutPacket.UniRPCPMessage.WriteByteArray(10, UniCodeStringToByteArray(m_UniSubKey, m_Encoding));

          // Pooling adds argument 11 only when the connection's ServerId starts with udapi or
          // uvapi. Otherwise login stops with the message for code 92 before the login call is
          // made.
          if (m_Pooling)
          {
            if (IsCPSupported(m_Conn.ServerId))
            {
              lOutPacket.UniRPCPMessage.WriteInteger(11,1) ;//To create defcs pool
            }
            else
            {
              UniSessionException e1 = new UniSessionException(UniErrorMessage.GetErrorMessage(92));
              string msg1 = e1.Message + " Source: UniSession Class Method: Connect()";
              UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg1);
              throw e1;
            }
          }

          // A single round trip sends the whole login. Argument 0 of the reply is the return code,
          // and 0 means success.
          m_Conn.Call();
          m_UniReturnCode = lInPacket.UniRPCPMessage.ReadInteger(0); //And checks for the result of the call
          if (m_UniReturnCode == 0)
          {
            //Call was successful, then
            //1. Initialize NLS
            NLSInit();
            //2. Set host information
            GetHostInfo();
            // Set only after NLSInit and GetHostInfo both succeed, so a failure in either leaves
            // the session inactive.
            m_IsActive = true;
            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "UniSession::Connect()"
              + "Connection Passed");
          }
          else
          {
            try
            {
              // Reads the error text only when the reply carries more than one argument. A failure
              // while reading it is traced and ignored, so the login error code still reaches the
              // caller.
              if (lInPacket.UniRPCPMessage.ArgumentCount > 1)
                m_lastServerError = ByteArrayToUniCodeString(lInPacket.UniRPCPMessage.ReadByteArray(1), UOEncoding).ToString();
            }
            catch (Exception exc)
            {
              UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, "Error in m_lastServerError:" + exc.Message);
            }
            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, "m_lastServerError:" + m_lastServerError);
            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, "m_UniReturnCode:" + m_UniReturnCode.ToString());

            UniSessionException e1 = new UniSessionException(UniErrorMessage.GetErrorMessage(m_UniReturnCode) + " : "+ m_lastServerError);
            string msg1 = e1.Message + " Source: " + e1.Source + " Method: void Connect()";
            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg1);
            // Closes the link before throwing, so a refused login leaves nothing open. A close
            // failure is only traced, so e1 remains the exception the caller sees.
            try
            {
              m_Conn.Close();
            }
            catch (UniRPCConnectionException closeE)
            {
              UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, "Error closing connection:" + closeE.Message);
            }
            throw e1;
          }

          // Copies the host type that GetHostInfo just read into the connection.
          m_Conn.HostType = HostType;
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "Code Page:" + m_Encoding.CodePage.ToString());
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "WindowsCodePage:" + m_Encoding.WindowsCodePage.ToString());
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "EncodingName:" + m_Encoding.EncodingName);
          foreach (byte mark in m_UniMarkCharacters)
          {
            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "Marks:" + mark.ToString());
          }

          // Both wallet values must be non-empty. Activate_Wallet swallows its own errors, so a
          // wallet problem never fails Connect.
          if ((!string.IsNullOrEmpty(m_WalletID))
            && (!string.IsNullOrEmpty(m_WalletPwd)))
          {
            Activate_Wallet();
          }
        }
        catch (UniRPCConnectionException rpcE)
        {
          string msg = rpcE.Message;
          // Appends the inner exception's message when there is one, so the underlying cause
          // reaches the caller's message text.
          if (rpcE.InnerException != null)
            msg += rpcE.InnerException.Message;
          msg = msg + " Source: " + rpcE.Source
            + " Method: " + rpcE.TargetSite
            + rpcE.StackTrace;
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg);

          //Since there was a problem in making the RPC Call we set this to a internal state
          //So that the calling client program can call this session's close method
          //In the state1="Open" and internalState = "RPCError" => client program can call this.Close()
          //In the state1="Closed" and internalState = "RPCError" => client program can destroy this object
          m_IsRPCError = true;
          throw new UniSessionException(msg);
        }
        finally
        {
            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, "ServerType:" + this.ServerType);
            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, "ServerVersion:" + Convert.ToString(this.ServerVersion));
            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, "ServerReleaseVersion:" + this.ServerReleaseVersion);
          // Releases the message lock taken above, whether Connect succeeded or failed.
          System.Threading.Monitor.Exit(lOutMsg);
        }
        UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, "UniSession::Connect()");
      }
    }

    /// <summary>
    /// An empty list is first filled with one single-byte array per default mark. Assigning an
    /// empty SessionMarkBytes therefore restores the defaults before the chars are rebuilt.
    /// </summary>
    private void SetupMarkBytesArray ()
    {
      if (m_UniMarkBytes.Count == 0)
      {
          for (int i = 0; i < UniTokens.defaultMarkArray.Length; i++)
          {
              m_UniMarkBytes.Add(new byte[] { UniTokens.defaultMarkArray[i] });
          }
      }

      SetupUniMarkCharsArray();
    }

    /// <summary>
    /// Writes chars into uniMarkCharacters in list order, so the list must hold no more entries
    /// than that array's length. A single byte becomes the char with the same code, so 0xFE becomes
    /// U+00FE regardless of the session encoding. A multi-byte entry is decoded from UOEncoding to
    /// UTF-16, and only its first char is kept.
    /// </summary>
    private void SetupUniMarkCharsArray ()
    {
        int i = 0;
        foreach (byte[] bytes in m_UniMarkBytes)
        {
            char mark;
            if (bytes.Length == 1)
            {
                mark = Convert.ToChar(bytes[0]);
            }
            else
            {
                byte[] ucsbytes = Encoding.Convert(UOEncoding, Encoding.Unicode, bytes);
                mark = Encoding.Unicode.GetString(ucsbytes)[0];
            }
            uniMarkCharacters[i] = mark;
            i++;
        }
    }

    /// <summary>
    /// Returns 0 to mean not configured. The value needs exactly three comma-separated parts, and
    /// the third is parsed as a signed 32-bit number. "a,b,12345" gives 12345; "a,b" and "a,b,c,d"
    /// give 0; "a,b,x" throws internally, is traced and gives 0. Because 0 means unused, a third
    /// part of "0" also falls back to the IPAddress getter in Connect.
    /// </summary>
    private int ParseDevLicInfo()
    {
      int ipForDevLic = 0;

      if (m_UOReserved2 == null || String.IsNullOrEmpty(m_UOReserved2))
      {
        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "UniSession::ParseDevLicInfo() : m_UOReserved2 is null");
        return ipForDevLic;
      }

      try
      {
        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "UniSession::ParseDevLicInfo() : m_UOReserved2 is not null");
        string[] split = m_UOReserved2.Split(',');
        if (split != null && split.Count() == 3)
        {
          ipForDevLic = Convert.ToInt32(split[2]);
        }
      }
      catch (System.Exception ex)
      {
        ipForDevLic = 0;
        string msgError = "Got Exception in UniSession::ParseDevLicInfo() : " + ex.Message;
        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msgError);
      }
      return ipForDevLic;
    }

    internal DateTime CreationTime
    {
      get { return m_CreationTime; }
      set { m_CreationTime = value; }
    }

    public int CurrentOpenFiles
    {
      get { return m_NumOpenFiles; }
    }

    /// <summary>
    /// Asks the current connection each time. It is false only when no connection object exists.
    /// </summary>
    public bool EncryptionEnabled
    {
      get
      {
        return this.m_Conn != null ? this.m_Conn.IsEncryptionSupported() : false;
      }
    }

    /// <summary>
    /// Falls back to the fixed "unknown host" text when the lookup throws; the exception text is
    /// discarded.
    /// </summary>
    internal string DeviceName
    {
      get 
      {
        try
        {
          return System.Net.Dns.GetHostName();
        }
        catch (Exception exc)
        {
          string ErrStr = exc.Message;
          return m_DEVICE_NAME;
        }
      }
    }

    internal string DeviceSubKey
    {
      get { return m_UniSubKey; }
    }

    /// <summary>
    /// The setter rejects any value unless the connection supports compression, and then rejects
    /// negatives; 0 is accepted. The value is only stored in this class.
    /// </summary>
    public int CompressionThreshold
    {
      get { return m_CompressionThreshold; }
      set
      {
        if (!CompressionEnabled)
        {
          UniSessionException e1 = new UniSessionException(UniErrorMessage.GetErrorMessage(81026));
          string msg1 = e1.Message + " Source: " + e1.Source + " Property: int CompressionThreshold";
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg1);
          throw e1;
        }
        if (value < 0)
        {
          UniSessionException e1 = new UniSessionException("Compression threshold must be a positive value"
            + UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_EINVAL));
          string msg1 = e1.Message + " Source: " + e1.Source + " Property: int CompressionThreshold";
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg1);
          throw e1;
        }

        m_CompressionThreshold = value;
      }
    }
    private int m_CompressionThreshold;

    private int m_EncryptionType;

    /// <summary>
    /// Filled by GetHostInfo from argument 2 of its reply. It stays at its earlier value, initially
    /// 0, when that request returns nonzero.
    /// </summary>
    private int m_HostType;
    private bool m_IsNLSEnabled = false;
    private bool m_IsNLSLocalesEnabled = false;
    /// <summary>
    /// Set when NLSInit receives the value 2 for NLS. Such sessions get a map but no locale, and
    /// CreateUniNLSMap and CreateUniNLSLocale then return null unless one already exists.
    /// </summary>
    private bool m_IsNLSUnidataSession = false;
    private bool m_IsSecure = false;
    /// <summary>
    /// SSL policy flags parsed from the connection string. The constructor copies them onto the
    /// connection after InitDefaultValues creates it.
    /// </summary>
    private bool m_SslIgnoreCertificateNameMismatch = false;
    private bool m_SslCheckCertificateRevocation = false;
    private bool m_SslIgnoreIncompleteCertificateChain = false;
    private X509Certificate m_ClientCertificate = null;//Certificate for SSL support

    public bool CompressionEnabled
    {
      get
      {
        return this.m_Conn != null ? this.m_Conn.IsCompressionSupported() : false;
      }
    }

    internal X509Certificate ClientCertificate
    {
      get { return m_ClientCertificate; }
      set { m_ClientCertificate = value; }
    }

    /// <summary>
    /// Only 1 and 2 pass; InitDefaultValues resets the value to 2.
    /// </summary>
    public int BlockingStrategy
    {
      get { return m_BlockingStrategy; }
      set
      {
        if ((value < 1) || (value > 2))
        {
          UniSessionException e1 = new UniSessionException("UniSession.BlockingStrategy failed:  Strategy either"
            + "WAIT_ON_LOCKED (1) or RETURN_ON_LOCKED(2)" + UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_EINVAL));
          string msg1 = e1.Message + " Source: " + e1.Source + " Property: int BlockingStrategy";
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg1);
          throw e1;
        }

        m_BlockingStrategy = value;
      }
    }

    /// <summary>
    /// Used to return a marked value delimited string of items passsed in from a collection (i.e. Array). This method will create a string containing all the items from the collection into a string where there is a delimiter between each item. The string which is returned can then be used to set the record id of a UniFile object.
    /// </summary>
    /// <param name="pRecordID">A collection of items</param>
    /// <param name="pDelimeter">The delimiter to separate the items with, could be marks or any other characters</param>
    /// <returns>A string which contains all the items from the collection with the delimiters between each. Returning this string which can then be used to set the UniFile's Record ID.</returns>
    /// 
    public string GetDelimitedString(string[] pRecordID, int pDelimeter)
    {

      // Appends every item followed by the delimiter, then removes the final char. With items
      // {"A","B"} the result is A, mark, B. pDelimeter must be 0 to 5, because GetMarkCharacter
      // throws outside that range.
      UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::GetDelimitedString()");
      StringCollection lRecCollection = new StringCollection();
      lRecCollection.AddRange(pRecordID);

      StringBuilder lDelimitedString = new StringBuilder();
      String sDelimitedString = "";

      byte[] delimByte = new byte[1];

      byte bDelimeter = this.GetMarkCharacter(pDelimeter);
      Char cDelimeter = System.Convert.ToChar(bDelimeter);
      delimByte[0] = bDelimeter;
      // Decodes the single mark byte with the session encoding. The mark in the result is the char
      // that encoding assigns to that byte, not simply the byte value.
      Byte[] bUniDelim = Encoding.Convert(UOEncoding, Encoding.Unicode, delimByte, 0, delimByte.Length);
      sDelimitedString = Encoding.Unicode.GetString(bUniDelim);

      StringEnumerator sEnum = lRecCollection.GetEnumerator();
      while (sEnum.MoveNext())
      {
        lDelimitedString.Append(sEnum.Current);
        lDelimitedString.Append(sDelimitedString);
      }

      int bufferSize = lDelimitedString.Length;
      // Drops the trailing delimiter left by the loop.
      lDelimitedString.Remove(bufferSize - 1, 1);
      string sRecordID = lDelimitedString.ToString();
      UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, "UniSession GetDelimitedString is " + sRecordID);
      UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::GetDelimitedString()");
      return sRecordID;
    }

    /// <summary>
    /// Used to return a marked delimited string of recordIDs or filenames from an array passsed in. This method will create a string containing all the items from the collection into a string where there is a delimiter between each item. The string which is returned can then be used to set the record id of a UniFile object.
    /// </summary>
    /// <param name="pFieldNumber">An array of record ids or file names</param>
    /// <param name="pDelimeter">The delimiter to separate the items with, usually a mark (values 0 to 5)</param>
    /// <returns>A string of delimited string of recordIds or filenames from an array. This string which can then be used when setting a UniFile object's Record ID or for creating a UniFile object with a file name.</returns>
    /// 
    public string GetDelimitedString(int[] pFieldNumber, int pDelimeter)
    {
      // Each number is appended in its ToString form, so {10, 25} gives "10", mark, "25".
      // Otherwise it builds and trims the string exactly as the string[] overload does.
      UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::GetDelimitedString()");
      ArrayList lRecCollection = new ArrayList();
      lRecCollection.AddRange(pFieldNumber);

      StringBuilder lDelimitedString = new StringBuilder();

      String sDelimitedString = "";

      byte[] delimByte = new byte[1];

      byte bDelimeter = this.GetMarkCharacter(pDelimeter);
      delimByte[0] = bDelimeter;
      Byte[] bUniDelim = Encoding.Convert(UOEncoding, Encoding.Unicode, delimByte, 0, delimByte.Length);
      sDelimitedString = Encoding.Unicode.GetString(bUniDelim);

      IEnumerator sEnum = lRecCollection.GetEnumerator();
      while (sEnum.MoveNext())
      {
        lDelimitedString.Append(sEnum.Current);
        lDelimitedString.Append(sDelimitedString);
      }

      int bufferSize = lDelimitedString.Length;
      lDelimitedString.Remove(bufferSize - 1, 1);
      string sRecordID = lDelimitedString.ToString();
      UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, "UniSession GetDelimitedString is " + sRecordID);
      UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::GetDelimitedString()");
      return sRecordID;
    }

    /// <summary>
    /// Decodes the mark byte through UOEncoding. GetMarkCharacters instead reads the separate
    /// uniMarkCharacters array.
    /// </summary>
    internal char GetMarkCharacterAsChar(int aMarkChar)
    {
      return ByteArrayToUniCodeString(new byte[] { GetMarkCharacter(aMarkChar) }, UOEncoding).ToCharArray(0, 1)[0];
    }

    /// <summary>
    /// Returns the cached locale. A new one is created only when NLS is enabled and
    /// m_IsNLSUnidataSession is false; otherwise the result is whatever is cached, which may be
    /// null.
    /// </summary>
    public virtual UniNLSLocale CreateUniNLSLocale()
    {
      UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::CreateUniNLSLocale()");
      CheckEntryConditions();
      if (m_IsNLSEnabled && (!m_IsNLSUnidataSession) && (m_UniNLSLocale == null))
      {
        m_UniNLSLocale = new UniNLSLocale(this);
      }
      UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::CreateUniNLSLocale()");
      return m_UniNLSLocale;
    }

    /// <summary>
    /// Used to create a UniDynArray 
    /// </summary>
    /// <returns>A UniDynArray.</returns>
    public virtual UniDynArray CreateUniDynArray()
    {
      // Wraps construction failures in UniSessionException so callers handle one exception type;
      // the other factory methods follow the same pattern.
      UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::CreateUniDynArray()");
      CheckEntryConditions();
      try
      {
        UniDynArray lRet = new UniDynArray(this);
        UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::CreateUniDynArray()");
        return lRet;
      }
      catch (UniDynArrayException e)
      {
        string msg = e.Message
          + " Source: " + e.Source
          + " Method: " + e.TargetSite
          + e.StackTrace;
        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg);
        throw new UniSessionException(msg);

      }
    }

    /// <summary>
    /// Used to create a UniDynArray which contains a string which is delimited by a delimiter where the defdault delimiter is a Chr(254).
    /// </summary>
    /// <param name="s">The string which will be included in the UniDynArray.</param>
    /// <returns>A UniDynArray which contains a string which is delimited by Chr(254).</returns>
    /// 
    public virtual UniDynArray CreateUniDynArray(String s)
    {
      UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::CreateUniDynArray(string s)");
      CheckEntryConditions();
      try
      {
        UniDynArray lRet = new UniDynArray(this, s);
        UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::CreateUniDynArray(string s)");
        return lRet;
      }
      catch (UniDynArrayException e)
      {
        string msg = e.Message
          + " Source: " + e.Source
          + " Method: " + e.TargetSite
          + e.StackTrace;
        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg);
        throw new UniSessionException(msg);

      }
    }

    /// <summary>
    /// Builds a new list object on every call, unlike the command and the transaction, which are
    /// cached.
    /// </summary>
    public virtual UniSelectList CreateUniSelectList(int aSelectListNumber)
    {
      UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::CreateUniSelectList()");
      CheckEntryConditions();
      try
      {
        UniSelectList lRet = new UniSelectList(this, aSelectListNumber);
        UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::CreateUniSelectList()");
        return lRet;
      }
      catch (UniSelectListException e1)
      {
        string msg = e1.Message
          + " Source: " + e1.Source
          + " Method: " + e1.TargetSite
          + e1.StackTrace;
        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg);
        throw new UniSessionException(msg);

      }

    }

    /// <summary>
    /// Cached by CreateUniTransaction and cleared by InitDefaultValues, so a reconnected session
    /// gets a new transaction object.
    /// </summary>
    private UniTransaction m_UniTransaction;
    /// <summary>
    /// access the UniTransaction class methods and properties
    /// </summary>
    /// <returns>A UniTransaction Class</returns>
    /// 
    public virtual UniTransaction CreateUniTransaction()
    {
      UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::CreateUniTransaction()");
      CheckEntryConditions();
      if (m_UniTransaction == null)
      {
        try
        {
          m_UniTransaction = new UniTransaction(this);
        }
        catch (UniTransactionException e)
        {
          string msg = e.Message
            + " Source: " + e.Source
            + " Method: " + e.TargetSite
            + e.StackTrace;
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg);
          throw new UniSessionException(msg);
        }
      }
      UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::CreateUniTransaction()");
      return m_UniTransaction;
    }

    /// <summary>
    /// Skips CheckEntryConditions, so it succeeds even on an inactive session.
    /// </summary>
    public virtual UniXML CreateUniXML()
    {
      return new UniXML(this);
    }

    /// <summary>
    /// access the UniSequentialFile class methods and properties
    /// </summary>
    /// <returns>A UniSequentialFile object which is setup with the values from the parameters.</returns>
    /// 
    public virtual UniSequentialFile CreateSequentialFile(string pFileName, string pRecordID, bool pCreateFlag)
    {
      UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::CreateSequentialFile()");
      CheckEntryConditions();
      try
      {
        UniSequentialFile lRet = new UniSequentialFile(this, pFileName, pRecordID, pCreateFlag);
        UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo,
          " UniSession::CreateSequentialFile()");
        return lRet;
      }
      catch (UniSequentialFileException e)
      {
        string msg = e.Message
          + " Source: " + e.Source
          + " Method: " + e.TargetSite
          + e.StackTrace;
        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg);
        throw new UniSessionException(msg);
      }
    }

    /// <summary>
    /// access the TaskLock class methods and properties
    /// </summary>
    /// 
    public virtual void CreateTaskLock(int aLockNum)
    {
      // Accepts lock numbers 0 to 64 inclusive, sent with request code 31. Any nonzero return
      // becomes an E_LOCKED exception. It is thrown inside the try, so only the finally runs and
      // m_IsRPCError stays unset.
      lock (this)
      {
        UniRPCPMessage lOutMsg = null;
        UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::CreateTaskLock()");
        CheckEntryConditions();
        if ((aLockNum < 0) || (aLockNum > 64))
        {
          UniSessionException e1 = new UniSessionException(UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_INVALID_TASK_LOCK));
          string msg1 = e1.Message
            + " Source: " + e1.Source
            + " Method: CreateTaskLock( int aLockNum )";
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg1);
          throw e1;
        }
        try
        {
          UniRPCPacket lInPacket = m_Conn.InPacket;
          UniRPCPacket lOutPacket = m_Conn.OutPacket;
          lOutMsg = lOutPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter(lOutMsg);

          lOutPacket.UniRPCPMessage.WriteInteger(0, 31);
          lOutPacket.UniRPCPMessage.WriteInteger(1, aLockNum);
          m_Conn.Call();
          m_UniReturnCode = lInPacket.UniRPCPMessage.ReadInteger(0);
          if (m_UniReturnCode != 0)
          {
            UniSessionException e1 = new UniSessionException(UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_LOCKED));
            string msg1 = e1.Message + " Source: " + e1.Source + " Method: CreateTaskLock( int aLockNum )";
            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg1);
            throw e1;
          }
        }
        catch (UniRPCConnectionException rpcE)
        {
          string msg = rpcE.Message
            + " Source: " + rpcE.Source
            + " Method: " + rpcE.TargetSite
            + rpcE.StackTrace;
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg);
          //Since there was a problem in making the RPC Call we set this to a internal state
          //So that the calling client program can call this session's Closemethod
          //In the state1="Open" and internalState = "RPCError" => client program can call this.Close()
          //In the state1="Closed" and internalState = "RPCError" => client program can destroy this object
          m_IsRPCError = true;
          throw new UniSessionException(msg);
        }
        finally
        {
          System.Threading.Monitor.Exit(lOutMsg);

        }
        UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::CreateTaskLock()");
      }
    }

    /// <summary>
    /// access the UniNLSMap class methods and properties
    /// </summary>
    /// 
    public virtual UniNLSMap CreateUniNLSMap()
    {
      UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::CreateUniNLSMap()");
      CheckEntryConditions();
      if (m_IsNLSEnabled && (!m_IsNLSUnidataSession) && (m_UniNLSMap == null))
      {
        m_UniNLSMap = new UniNLSMap(this);
      }
      UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::CreateUniNLSMap()");
      return m_UniNLSMap;
    }

    /// <summary>
    /// Used to execute a command.
    /// </summary>
    /// <returns>A UniCommand Class</returns>
    /// 
    public virtual UniCommand CreateUniCommand()
    {
      // Locked so the cached command is created at most once per session. CheckEntryConditions
      // runs first, so the call is refused while the existing command is still in progress.
      lock (this)
      {
        UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::CreateUniCommand()");
        CheckEntryConditions();
        if (m_UniCommand == null)
        {
          try
          {
            m_UniCommand = new UniCommand(this);
          }
          catch (UniCommandException e)
          {
            string msg = e.Message
              + " Source: " + e.Source
              + " Method: " + e.TargetSite
              + e.StackTrace;
            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg);
            throw new UniSessionException(msg);

          }
        }
        UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::CreateUniCommand()");
        return m_UniCommand;
      }
    }

    /// <summary>
    /// Used to set the locking strategy.  The default locking strategy is LOCKS_EXCLUSIVE_UPDATE (1).  The default lock won't allow anyone else to access the file when the file has been open for update until the file is closed.  With LOCKS_SHARED_READ (2), you can open the file for update and allow others to read the file.  To turn off all locking during updating, set the LockStrategy to NO_LOCKS (0).  LockStrategy should be used in conjuction with the BlockingStrategy.
    /// </summary>
    /// <returns>A number corresponding to the lock strategy, either NO_LOCKS (0), LOCKS_EXCLUSIVE_UPDATE (1), or LOCKS_SHARED_READ (2). NO_LOCKS (0) sets no lock, LOCKS_EXCLUSIVE_UPDATE (1) sets default exclusive write lock, LOCKS__SHARED_READ (2) sets a shared read lock. BI.Net compatiable only accepts 0 - 2 values for a lockstrategy.</returns>
    /// 
    public int LockStrategy
    {
      get { return m_LockStrategy; }
      set
      {
        // BI.Net compatiable only accepts 0 - 2 for a lockstrategy
        if ((value < 0) || (value > 2))
        {
          UniSessionException e1 = new UniSessionException("UniSession.LockStrategy failed:  Strategy either"
            + "NO_LOCKS (0) or EXCLUSIVE_UPDATE(1) or SHARED_READ(2)"
            + UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_EINVAL));
          string msg1 = e1.Message + " Source: " + e1.Source + " Property: int LockStrategy";
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg1);
          throw e1;
        }

        m_LockStrategy = value;
      }
    }

    public int ReleaseStrategy
    {
      get { return m_ReleaseStrategy; }
      set
      {
        // A range check only: every value from 0 to 8 passes, including combinations such as 3.
        if ((value < 0) || (value > 8))
        {
          UniSessionException e1 = new UniSessionException(
            "UniSession.LockStrategy failed:  Strategy either WRITE_RELEASE (1), READ_RELEASE (2), EXPLICIT_RELEASE (4) or CHANGE_RELEASE (8)" 
            + UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_EINVAL));
          string msg1 = e1.Message + " Source: " + e1.Source + " Property: int ReleaseStrategy";
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg1);
          throw e1;
        }

        m_ReleaseStrategy = value;
      }
    }

    /// <summary>
    /// Guard run by most factory and request methods. It throws E_UVR_NO_SESSION before Connect
    /// succeeds or after Disconnect. It throws E_EXECUTE_IS_ACTIVE while the session's command is
    /// in the RPCINITIATED or DATARECEIVING state.
    /// </summary>
    private void CheckEntryConditions()
    {
      if (!m_IsActive)
      {
        UniSessionException e1 = new UniSessionException(UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_UVR_NO_SESSION));
        string msg1 = e1.Message
           + " Source: " + e1.Source
          + " Method: void CheckEntryConditions() ";
        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg1);
        throw e1;
      }

      if (m_UniCommand != null)
      {
        if ((m_UniCommand.CommandStatus == (int)UniCommand.enumCommandErrorCode.RPCINITIATED) ||
            (m_UniCommand.CommandStatus == (int)UniCommand.enumCommandErrorCode.DATARECEIVING))
        {
          UniSessionException e1 = new UniSessionException(
            UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_EXECUTE_IS_ACTIVE));
          string msg1 = e1.Message
            + " Source: " + e1.Source
            + " Method: void CheckEntryConditions() ";
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg1);
          throw e1;
        }
      }
    }

    /// <summary>
    /// Used to create a Subroutine object to call a universe or unidata subroutine on the server.
    /// </summary>
    /// <param name="aSubName">The name of the subroutine to call on the host</param>
    /// <param name="aNumArgs">The number of arguments to be passed</param>
    /// <returns>A UniSubroutine Object</returns>
    /// 
    public virtual UniSubroutine CreateUniSubroutine(string aSubName, int aNumArgs)
    {
      UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::CreateUniSubroutine()");
      CheckEntryConditions();
      try
      {
        UniSubroutine lRet = new UniSubroutine(this, aSubName, aNumArgs);
        UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::CreateUniSubroutine()");
        return lRet;
      }
      catch (UniSubroutineException e)
      {
        string msg = e.Message
          + " Source: " + e.Source
          + " Method: " + e.TargetSite
          + e.StackTrace;
        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg);
        throw new UniSessionException(msg);
      }
    }

    /// <summary>
    /// access the UniFile class methods and properties
    /// </summary>
    /// 
    public virtual UniDictionary CreateUniDictionary(string pFileName)
    {
      UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::CreateUniDictionary()");
      CheckEntryConditions();
      try
      {
        // Calls the same constructor CreateUniFile uses, passing 1 as the third argument where
        // CreateUniFile passes 0.
        UniDictionary lRet = new UniDictionary(this, pFileName, 1);
        UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::CreateUniDictionary()");
        return lRet;
      }
      catch (UniFileException e)
      {
        string msg = e.Message
          + " Source: " + e.Source
          + " Method: " + e.TargetSite
          + e.StackTrace;
        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg);
        throw new UniSessionException(msg);

      }
    }

    /// <summary>
    /// Traces each record ID before building the set. RecId may be null, in which case nothing
    /// about the IDs is traced.
    /// </summary>
    internal UniDataSet CreateUniDataSet(string[] RecId, byte[] RetData, byte[] StatusData, byte[] RetValData,int optionalRecordSeparator=0)
    {
      UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::CreateUniDataSet() with argument");
      if (RecId != null)
      {
        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::CreateUniDataSet() Total RecIDs:" + RecId.Count().ToString());
        foreach (String s in RecId)
        {
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::CreateUniDataSet() RecID:" + s);
        }
      }
      UniDataSet lRet = new UniDataSet(this, RecId, RetData, StatusData, RetValData, optionalRecordSeparator);
      UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::CreateUniDataSet() with argument");
      return lRet;
    }

    /// <summary>
    /// Needs no active session, as neither CreateUniDataSet overload calls CheckEntryConditions.
    /// </summary>
    public UniDataSet CreateUniDataSet()
    {
      UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::CreateUniDataSet() no argument");
      UniDataSet lRet = new UniDataSet(this);
      UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::CreateUniDataSet() no argument");
      return lRet;
    }

    /// <summary>
    /// Does nothing on an inactive session. Wallet deactivation runs first, while m_IsActive is
    /// still true, because it creates a subroutine through the guarded factory. After Close,
    /// InitDefaultValues discards the connection and resets flags and cached objects, so the same
    /// session can Connect again. If Close throws, that reset is skipped and the session stays
    /// marked active with m_IsRPCError set.
    /// </summary>
    internal void Disconnect()
    {
      lock (this)
      {
        UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::Disconnect()");
        if (!m_IsActive)
        {
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "return " + " UniSession::Disconnect()"
            + " Connection is not Active");
          return;

        }

        if ((!string.IsNullOrEmpty(m_WalletID))
          && (!string.IsNullOrEmpty(m_WalletPwd)))
        {
          DeActivate_Wallet();
        }

        try
        {
          m_Conn.Close();
          InitDefaultValues();
        }
        catch (UniRPCConnectionException rpcE)
        {
          string msg = rpcE.Message
            + " Source: " + rpcE.Source
            + " Method: " + rpcE.TargetSite
            + rpcE.StackTrace;
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg);
          //Since there was a problem in making the RPC Call we set this to a internal state
          //So that the calling client program can call this session's Closemethod
          //In the state1="Open" and internalState = "RPCError" => client program can call this.Close()
          //In the state1="Closed" and internalState = "RPCError" => client program can destroy this object
          m_IsRPCError = true;
          throw new UniSessionException(msg);
        }
        UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::Disconnect()");
      }
    }

    /// <summary>
    /// Get the delimited byte arry of record ID, for Native Concurrency, it needs raw formatted recordID to achieve maximum performance.
    /// </summary>
    /// <param name="pFieldNumber">The iteam that wants to follow the delimiter</param>
    /// <param name="pDelimeter">The delimiter that should follow the item</param>
    /// <returns></returns>
    public byte[] GetDelimitedByteArrayRecordID(int[] pFieldNumber, int pDelimeter)
    {
      // Builds raw bytes: each number's text in the session encoding, then the mark byte, and
      // finally copies all but the last byte. {7, 42} gives '7', mark, '4', '2'. An empty array
      // makes the length -1, and the array allocation throws OverflowException.
      byte Delimeter = this.GetMarkCharacter(pDelimeter);
      byte[] lRet = null;
      List<byte> lByteListtmp = new List<byte>();
      ArrayList lRecCollection = new ArrayList();
      lRecCollection.AddRange(pFieldNumber);

      IEnumerator sEnum = lRecCollection.GetEnumerator();
      while (sEnum.MoveNext())
      {
        byte[] b = UniCodeStringToByteArray(Convert.ToString(sEnum.Current), UOEncoding);
        lByteListtmp.AddRange(b);
        lByteListtmp.Add(Delimeter);
      }

      //remove extra Mark as we don't need the last Delimiter
      lRet = new byte[lByteListtmp.Count - 1];
      lByteListtmp.CopyTo(0, lRet, 0, lByteListtmp.Count - 1);
      return lRet;
    }

    /// <summary>
    /// Get the delimited byte array of record ID
    /// </summary>
    /// <param name="pRecordID">The item that want to follow the delimiter</param>
    /// <param name="pDelimeter">The delimiter, most of time, this would be a BI supported mark, but throuthoguy using .net, user could use anyother delimiter</param>
    /// <returns></returns>
    public byte[] GetDelimitedByteArrayRecordID(string[] pRecordID, int pDelimeter)
    {
        // Adds the delimiter only between items, counting with the variable i captured by the
        // lambda. {"A","B"} gives 'A', mark, 'B', and an empty array gives an empty result. Unlike
        // the int overload, it encodes with UOEncoding.GetBytes directly.
        byte Delimeter = this.GetMarkCharacter(pDelimeter);
        List<byte> lByteListtmp = new List<byte>();
        int lLen = pRecordID.Length;
        int i = 0;
        Array.ForEach(pRecordID, x =>
        {
            byte[] b = UOEncoding.GetBytes(x);
            lByteListtmp.AddRange(b);
            if (i < lLen - 1)//to check if it's the last addtion, if it's, don't need to add the delimit
            {
                lByteListtmp.Add(Delimeter);
            }
            i++;
        });

        return lByteListtmp.ToArray();
    }

    /// <summary>
    /// Earlier implementation of GetDelimitedByteArrayRecordID for string arrays.
    /// </summary>
    /// <param name="pRecordID">The item that want to follow the delimiter</param>
    /// <param name="pDelimeter">The delimiter, most of time, this would be a BI supported mark, but throuthoguy using .net, user could use anyother delimiter</param>
    /// <returns></returns>
    private byte[] GetDelimitedByteArrayRecordID_old(string[] pRecordID, int pDelimeter)
    {
      // Appends every item's bytes and a delimiter, then copies all but the last byte. An empty
      // array throws OverflowException at the allocation.
      byte Delimeter = this.GetMarkCharacter(pDelimeter);
      byte[] lRet = null;
      List<byte> lByteListtmp = new List<byte>();
      StringCollection lRecCollection = new StringCollection();
      lRecCollection.AddRange(pRecordID);

      StringEnumerator sEnum = lRecCollection.GetEnumerator();
      while (sEnum.MoveNext())
      {
        byte[] b = UniCodeStringToByteArray(Convert.ToString(sEnum.Current), UOEncoding);
        lByteListtmp.AddRange(b);
        lByteListtmp.Add(Delimeter);
      }

      //remove extra Mark as we don't need the last Delimiter
      lRet = new byte[lByteListtmp.Count - 1];
      lByteListtmp.CopyTo(0, lRet, 0, lByteListtmp.Count - 1);
      return lRet;
    }

    /// <summary>
    /// Runs inside Connect before m_IsActive is set, so it builds UniNLSMap and UniNLSLocale
    /// directly instead of through the guarded factory methods. Request 75 returns the NLS value in
    /// argument 1 and the locale flag in argument 2. A value of 1 enables NLS and lets the locale
    /// flag count, 2 sets m_IsNLSUnidataSession, and anything else leaves NLS off.
    /// </summary>
    private void NLSInit()
    {
      UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, "UniSession::NLSInit");
      try
      {
        m_Conn.OutPacket.UniRPCPMessage.WriteInteger(0, 75); //call ID
        m_Conn.Call();
        m_UniReturnCode = m_Conn.InPacket.UniRPCPMessage.ReadInteger(0);
        int pNLSEnabled = m_Conn.InPacket.UniRPCPMessage.ReadInteger(1);
        int pNLSLocalesEnabled = m_Conn.InPacket.UniRPCPMessage.ReadInteger(2);

        if (pNLSEnabled == 1)
        {
          m_IsNLSEnabled = true;
          // The locale flag counts only when NLS is 1; a reply of NLS 2 with locale 1 enables no
          // locales.
          if (pNLSLocalesEnabled == 1)
            m_IsNLSLocalesEnabled = true;
        }

        if (pNLSEnabled == 2) 
        { 
          m_IsNLSUnidataSession = true; 
        }

        if (m_IsNLSEnabled || m_IsNLSUnidataSession)
        {
          m_UniNLSMap = new UniNLSMap(this);
          try
          {
            // Tries the configured map name first. If the server rejects it, the catch falls back
            // to "DEFAULT" and reads the marks again; an error in that fallback is not caught
            // here.
            if (!string.IsNullOrEmpty(m_NLSMapName))
            {
              m_UniNLSMap.SetName(m_NLSMapName);
            }
            else
            {
              m_UniNLSMap.SetName("DEFAULT");
            }
            // Replaces the default marks, so mark lookups after login use the bytes from the
            // server map.
            m_UniMarkCharacters = m_UniNLSMap.GetUniMarks();
          }
          catch (UniNLSMapException e1)
          {
            UniTrace.WriteExceptionIf(UniTrace.UniTraceSwitch.TraceError, e1);
            m_UniNLSMap.SetName("DEFAULT");
            m_UniMarkCharacters = m_UniNLSMap.GetUniMarks();
          }

          if (m_IsNLSLocalesEnabled)
          {
            m_UniNLSLocale = new UniNLSLocale(this);
            try
            {
              // Tries the configured locale name first and falls back to "DEFAULT" on failure,
              // passing -1 in both attempts.
              if (!string.IsNullOrEmpty(m_NLSLocaleName))
              {
                m_UniNLSLocale.SetLocaleName(m_NLSLocaleName, -1);
              }
              else
              {
                m_UniNLSLocale.SetLocaleName("DEFAULT", -1);
              }
            }
            catch (UniNLSLocaleException e2)
            {
              UniTrace.WriteExceptionIf(UniTrace.UniTraceSwitch.TraceError, e2);
              m_UniNLSLocale.SetLocaleName("DEFAULT", -1);
            }
          }
          else if (m_IsNLSUnidataSession)
          {
            // Reached only with an NLS value of 2, because locales can be enabled only with 1. A
            // session with NLS value 1 keeps whatever encoding it already had.
            m_Encoding = System.Text.Encoding.GetEncoding("ISO-8859-1");
          }

        }
        else
        {
          // With NLS off the encoding becomes ISO-8859-1. This also undoes any UOEncoding
          // assignment made before Connect.
          m_Encoding = System.Text.Encoding.GetEncoding("ISO-8859-1");
        }


      }
      catch (UniRPCConnectionException rpcE)
      {
        string msg = rpcE.Message
        + " Source: " + rpcE.Source
        + " Method: " + rpcE.TargetSite
        + rpcE.StackTrace;
        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg);
        //Since there was a problem in making the RPC Call we set this to a internal state
        //So that the calling client program can call this session's Closemethod
        //In the state1="Open" and internalState = "RPCError" => client program can call this.Close()
        //In the state1="Closed" and internalState = "RPCError" => client program can destroy this object
        m_IsRPCError = true;
        throw new UniSessionException(msg);
      }

      UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, "UniSession::NLSInit ");
    }

    /// <summary>
    /// A case-sensitive prefix test on the server ID: "uvapi_x" passes and "UVAPI" does not.
    /// </summary>
    private bool IsCPSupported(string pServerId)
    {
      if (pServerId.StartsWith("udapi") || pServerId.StartsWith("uvapi"))
        return true;

      return false;
    }

    /// <summary>
    /// Used to retrieve all the current marks from defined by the server, including the IM, SQLNULL, WORD DELIMITER, ROW DELIMITER, COLUMN DELIMITER.
    /// </summary>
    /// <returns>All current marks defined by the server including the IM, SQLNULL, WORD DELIMITER, ROW DELIMITER, COLUMN DELIMITER. These marks are return in an array of bytes</returns>
    /// 
    public byte[] GetMarksCharacter()
    {
      // Returns a copy, so callers cannot change the session's marks or the shared default array
      // it may point to.
      return (byte[])m_UniMarkCharacters.Clone();
    }

    /// <summary>
    /// Used to retrieve a mark corresponding to the value passed in
    /// </summary>
    /// <param name="aMarkChar">Value corresponding to the mark you want returned, a valid value is an integer between 0 to 5.</param>
    /// <returns>A specific mark returned as a byte</returns>
    /// 
    public byte GetMarkCharacter(int aMarkChar)
    {
      // Indexes 0 to 5 into the current mark bytes and throws outside that range.
      // GetDelimitedString and the byte-array helpers inherit this check.
      if ((aMarkChar < 0) || (aMarkChar > 5))
      {
        UniSessionException e1 = new UniSessionException(
          "Mark Character  must be between IM-SQLNULL"
          + UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_EINVAL));
        string msg1 = e1.Message
          + " Source: " + e1.Source
          + " Method: byte GetMarkCharacter( int aMarkChar )";
        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg1);
        throw e1;
      }
      return m_UniMarkCharacters[aMarkChar];
    }

    /// <summary>
    /// Uses the same range check but reads uniMarkCharacters, which this class fills only when
    /// SessionMarkBytes is assigned. Until then each entry is '\0'.
    /// </summary>
    public char GetMarkCharacters(int aMarkChar)
    {
      if ((aMarkChar < 0) || (aMarkChar > 5))
      {
        UniSessionException e1 = new UniSessionException(
          "Mark Character  must be between IM-SQLNULL"
          + UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_EINVAL));
        string msg1 = e1.Message
          + " Source: " + e1.Source
          + " Method: byte GetMarkCharacter( int aMarkChar )";
        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg1);
        throw e1;
      }
      return uniMarkCharacters[aMarkChar];
    }

    public bool IsSecure
    {
      get { return m_IsSecure; }
      internal set { m_IsSecure = value; }

    }

    internal string MacAddress
    {
      get { return m_MAC_ADDRESS; }
    }

    public int MaxOpenFiles
    {
      get { return m_MaxOpenFiles; }
    }

    /// <summary>
    /// Returns -1 when no connection object exists. Encrypt reads this property once per byte.
    /// </summary>
    public int ServerVersion
    {
      get
      {
        return m_Conn != null ? m_Conn.Version : -1;
      }
    }

    public string ServerReleaseVersion
    {
      get
      {
        return m_Conn != null ? m_Conn.ReleaseVersion : U2_All_Resource.UNKNOWN;
      }
    }

    /// <summary>
    /// The setter rejects negatives, stores the value and pushes it to the current connection; a
    /// connection failure there sets m_IsRPCError. A later Connect also passes m_Timeout to the
    /// connection.
    /// </summary>
    public int Timeout
    {
      get { return m_Timeout; }
      set
      {
        if (value < 0)
        {
          UniSessionException e1 = new UniSessionException("Timeout value must be a positive value"
            + UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_EINVAL));
          string msg1 = e1.Message + " Source: " + e1.Source + " Property: int Timeout";
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg1);
          throw e1;
        }

        m_Timeout = value;

        if (m_Conn != null)
        {
          try
          {
            m_Conn.TimeoutSeconds = value;
          }
          catch (UniRPCConnectionException rpcE)
          {
            string msg = "Get Property UniSession::Timeout "+rpcE.Message
              + " Source: " + rpcE.Source
              + " Property: int Timeout";
            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg);
            //Since there was a problem in making the RPC Call we set this to a internal state
            //So that the calling client program can call this session's Closemethod
            //In the state1="Open" and internalState = "RPCError" => client program can call this.Close()
            //In the state1="Closed" and internalState = "RPCError" => client program can destroy this object
            m_IsRPCError = true;
            throw new UniSessionException(msg);
          }
        }
      }
    }

    /// <summary>
    /// Connect, Iconv, Oconv and Encrypt use this same field for strings. NLSInit may replace a
    /// value assigned before Connect.
    /// </summary>
    public Encoding UOEncoding
    {
      get { return m_Encoding; }
      set { m_Encoding = value; }
    }

    internal UniTransaction UniTransaction
    {
      get { return m_UniTransaction; }
    }

    internal int TransportType
    {
      get { return m_TransportType; }
      set { m_TransportType = value; }
    }

    internal string WalletID
    {
      get { return m_WalletID; }
      set { m_WalletID = value; }
    }

    internal string WalletPwd
    {
      get { return m_WalletPwd; }
      set { m_WalletPwd = value; }
    }

    /// <summary>
    /// Status from the last Iconv or Oconv reply. Both set it to 0 before sending, so it stays 0
    /// when the call's return code was nonzero.
    /// </summary>
    public int Status
    {
      get
      {
        return m_UniStatus;
      }
    }

    #region Public General NLS Info Properties
    public bool NLSLocalesEnabled
    {
      get { return m_IsNLSLocalesEnabled; }
    }

    public bool NLSEnabled
    {
      get { return m_IsNLSEnabled; }
    }

    #endregion
    #region Get/Set Values
    /// <summary>
    /// Sends request 25 with the key in argument 1. On a zero return it wraps the bytes of argument
    /// 1 in a new UniDynArray; any other return throws with the client message for that code. It
    /// does not call CheckEntryConditions.
    /// </summary>
    internal UniDynArray GetValue(int pKey)
    {
      lock (this)
      {
        UniRPCPMessage lOutMsg = null;
        UniDynArray lRetArray = null;
        try
        {
          UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, "UniSession::GetValue() ");
          UniRPCPacket lInPacket = m_Conn.InPacket;
          UniRPCPacket lOutPacket = m_Conn.OutPacket;
          lOutMsg = lOutPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter(lOutMsg);

          lOutPacket.UniRPCPMessage.WriteInteger(0, 25);
          lOutPacket.UniRPCPMessage.WriteInteger(1, pKey);
          m_Conn.Call();
          int ret = lInPacket.UniRPCPMessage.ReadInteger(0);
          if (ret == 0)
          {
            UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, "UniSession::GetValue() ");
            byte[] lAtResult = lInPacket.UniRPCPMessage.ReadByteArray(1);
            lRetArray = new UniDynArray(this, lAtResult);
            return lRetArray;
          }
          else
          {
            UniSessionException e1 = new UniSessionException(UniErrorMessage.GetErrorMessage(ret));
            string msg1 = e1.Message + " Source: " + e1.Source
              + " Method: " + "string GetValue(int pKey)";
            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg1);
            throw e1;
          }
        }
        catch (UniRPCConnectionException rpcE)
        {
          string msg = rpcE.Message
            + " Source: " + rpcE.Source
            + " Method: " + rpcE.TargetSite
            + rpcE.StackTrace;
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg);
          //Since there was a problem in making the RPC Call we set this to a internal state
          //So that the calling client program can call this session's Closemethod
          //In the state1="Open" and internalState = "RPCError" => client program can call this.Close()
          //In the state1="Closed" and internalState = "RPCError" => client program can destroy this object
          m_IsRPCError = true;
          throw new UniSessionException(msg);
        }
        finally
        {
          System.Threading.Monitor.Exit(lOutMsg);
        }
      }

    }

    #endregion

    internal UniCommand UniCommand
    {
      get { return m_UniCommand; }
    }

    public bool IsActive
    {
      get { return m_IsActive; }
    }

    internal bool IsRPCError
    {
      get { return m_IsRPCError; }
      set { m_IsRPCError = value; }
    }
    /// <summary>
    /// Gives direct access to the mark array without copying, unlike GetMarksCharacter.
    /// </summary>
    internal byte[] SessionMarks
    {
      get { return m_UniMarkCharacters; }
      set { m_UniMarkCharacters = value; }
    }
    /// <summary>
    /// Assigning a list rebuilds uniMarkCharacters immediately. An empty list is first filled with
    /// the default single-byte marks.
    /// </summary>
    internal ArrayList SessionMarkBytes
    {
      get { return m_UniMarkBytes; }
      set 
      { 
          m_UniMarkBytes = value;
          SetupMarkBytesArray ();
      }
    }

    /// <summary>
    /// The setter rejects any value unless the connection supports encryption, and then accepts
    /// only 0 or 1. The value is only stored in this class.
    /// </summary>
    public int EncryptionType
    {
      get { return m_EncryptionType; }
      set
      {
        if (!EncryptionEnabled)
        {
          UniSessionException e1 = new UniSessionException(UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_UNSUPPORTED_ENCRYPTION));
          string msg1 = e1.Message + " Source: " + e1.Source + " Property: int EncryptionType";
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg1);
          throw e1;
        }
        if ((value != 0) && (value != 1))
        {
          UniSessionException e2 = new UniSessionException("Invalid Encryption Type"
            + UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_UNSUPPORTED_ENCRYPTION));
          string msg2 = e2.Message + " Source: " + e2.Source + " Property: int EncryptionType";
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg2);
          throw e2;
        }

        m_EncryptionType = value;
      }
    }

    /// <summary>
    /// Returns the session to its unconnected state. It clears flags and the cached command,
    /// transaction, NLS map and locale, and restores the default strategies and marks. It then
    /// replaces m_Conn with a new connection set up for the parsed security and server type. It
    /// runs from the constructor and after a successful Close in Disconnect.
    /// </summary>
    internal void InitDefaultValues()
    {
      m_IsNLSUnidataSession = false;
      // Points back at the shared default array rather than at a copy.
      m_UniMarkCharacters = UniTokens.defaultMarkArray;
      m_IsActive = false;
      m_IsRPCError = false;
      m_IsNLSEnabled = false;
      m_UniCommand = null;
      m_UniTransaction = null;
      m_UniNLSLocale = null;
      m_UniNLSMap = null;

      m_BlockingStrategy = 2;
      m_LockStrategy = 0;
      m_ReleaseStrategy = 12;
      // internal variables
      m_UniReturnCode = 0;
      m_NumOpenFiles = 0;
      m_UniStatus = 0;
      m_Conn = null;
      m_Conn = new UniRPCConnection(this);
      if (m_Conn != null)
      {
          // The security flag is copied from the session field, so ProcessConnectionString must
          // already have run.
          m_Conn.IsSecure = m_IsSecure;
        // settup server type
        if (m_enumServerType == U2ServerType.UNIVERSE)
        {
          m_Conn.ServerType = UniRPCConnection.U2ServerType.UNIVERSE;
          this.ServerType = "UNIVERSE";
        }
        else if (m_enumServerType == U2ServerType.UNIDATA)
        {
          m_Conn.ServerType = UniRPCConnection.U2ServerType.UNIDATA;
          this.ServerType = "UNIDATA";
        }
      }

      // The static list is built once per process, and later sessions reuse it. For each adapter
      // that is up, the inner loop runs once per gateway. Adapters whose name contains the tested
      // text add their IPv4 unicast addresses on each pass, so one with two gateways adds them
      // twice. Adapters without a gateway add nothing.
      if (m_IgnoredIPAddressList == null)
      {
        m_IgnoredIPAddressList = new List<IPAddress>();

        foreach (NetworkInterface netI in NetworkInterface.GetAllNetworkInterfaces())
        {
          if (netI.OperationalStatus == OperationalStatus.Up)
          {
            using (IEnumerator<GatewayIPAddressInformation> gatewayIP = netI.GetIPProperties().GatewayAddresses.GetEnumerator())
            {
              while (gatewayIP.MoveNext())
              {
                if (netI.Name.Contains("VMnet"))
                {
                  //used to check return values in UnicastIPAddressInformation instances.
                  foreach (IPAddressInformation ipInfo in netI.GetIPProperties().UnicastAddresses)
                  {
                    UnicastIPAddressInformation ipInfo2 = (UnicastIPAddressInformation)ipInfo;
                    if (ipInfo2.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                      IPAddress ipAddress = ipInfo2.Address;
                      m_IgnoredIPAddressList.Add(ipAddress);
                    }
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Sends request 69. On a zero return it stores the host type from argument 2 and reads and
    /// discards the text in argument 1. A nonzero return is ignored and leaves m_HostType
    /// unchanged. A connection failure sets m_IsRPCError; a packet failure does not.
    /// </summary>
    private void GetHostInfo()
    {
      lock (this)
      {
        UniRPCPMessage lOutMsg = null;
        try
        {
          UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::GetHostInfo ");
          UniRPCPacket lInPacket = m_Conn.InPacket;
          UniRPCPacket lOutPacket = m_Conn.OutPacket;
          lOutMsg = lOutPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter(lOutMsg);

          lOutPacket.UniRPCPMessage.WriteInteger(0, 69);
          m_Conn.Call();
          int i = lInPacket.UniRPCPMessage.ReadInteger(0);
          if (i == 0)
          {
            m_HostType = lInPacket.UniRPCPMessage.ReadInteger(2);
            lInPacket.UniRPCPMessage.ReadByteArray(1); // database
          }
        }
        catch (UniRPCConnectionException rpcE)
        {
          string msg = rpcE.Message
            + " Source: " + rpcE.Source
            + " Method: " + rpcE.TargetSite
            + rpcE.StackTrace;
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg);
          //Since there was a problem in making the RPC Call we set this to a internal state
          //So that the calling client program can call this session's Closemethod
          //In the state1="Open" and internalState = "RPCError" => client program can call this.Close()
          //In the state1="Closed" and internalState = "RPCError" => client program can destroy this object
          m_IsRPCError = true;
          throw new UniSessionException(msg);
        }
        catch (UniRPCPacketException pktE)
        {
          string msg = pktE.Message
            + " Source: " + pktE.Source
            + " Method: " + pktE.TargetSite
            + pktE.StackTrace;
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg);
          throw new UniSessionException(msg);
        }
        finally
        {
          System.Threading.Monitor.Exit(lOutMsg);
        }
        UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::GetHostInfo ");
      }
    }

    #region Public Properties
    public string HostName
    {
      get { return m_HostName; }
      set { m_HostName = value; }
    }

    public string Account
    {
      get { return m_Account; }
      set { m_Account = value; }
    }

    public int HostType
    {
      get { return m_HostType; }
    }

    public int HostPort
    {
      get { return m_HostPort; }
      set { m_HostPort = value; }
    }

    public string RpcServiceType
    {
      get { return m_Service; }
      set { m_Service = value; }
    }
    #endregion

    /// <summary>
    /// Calls the server subroutine *ACTIVATE_WALLET with the ID, the password and two empty
    /// outputs. Arguments 2 and 3 come back as an error number and message and are only traced.
    /// Every exception is caught and traced, so wallet errors never reach the caller. The session
    /// must already be active, because CreateUniSubroutine checks it.
    /// </summary>
    private void Activate_Wallet()
    {
      UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "Activate_Wallet()");
      try
      {
        string errNo = "";
        string errMsg = "";
        string sSubroutineName = "*ACTIVATE_WALLET";
        int iArgCnt = 4;
        string[] sArgs = new string[iArgCnt];

        sArgs[0] = m_WalletID;
        sArgs[1] = m_WalletPwd;
        sArgs[2] = errNo;
        sArgs[3] = errMsg;

        UniSubroutine subr = CreateUniSubroutine(sSubroutineName, iArgCnt);
        for (int ii = 0; ii < iArgCnt; ++ii)
        {
          subr.SetArg(ii, sArgs[ii]);
        }

        subr.Call();

        UniDynArray errNoDynArray = subr.GetArgDynArray(2);
        UniDynArray errMsgDynArray = subr.GetArgDynArray(3);

        errNo = errNoDynArray.StringValue;
        errMsg = errMsgDynArray.StringValue;

        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Error Number in Activate_Wallet():" + errNo);
        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Error Message in Activate_Wallet():" + errMsg);
        UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "Activate_Wallet()");

      }
      catch (Exception e)
      {
        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), "Got Error in Activate_Wallet():"+e.Message);
      }
    }

    /// <summary>
    /// Mirrors Activate_Wallet with *DEACTIVATE_WALLET. It runs from Disconnect before the link
    /// closes and likewise swallows its errors.
    /// </summary>
    private void DeActivate_Wallet()
    {
      UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "DeActivate_Wallet()");
      try
      {
        string errNo = "";
        string errMsg = "";
        string sSubroutineName = "*DEACTIVATE_WALLET";
        int iArgCnt = 4;
        string[] sArgs = new string[iArgCnt];

        sArgs[0] = m_WalletID;
        sArgs[1] = m_WalletPwd;
        sArgs[2] = errNo;
        sArgs[3] = errMsg;

        UniSubroutine subr = CreateUniSubroutine(sSubroutineName, iArgCnt);
        for (int ii = 0; ii < iArgCnt; ++ii)
        {
          subr.SetArg(ii, sArgs[ii]);
        }

        subr.Call();

        UniDynArray errNoDynArray = subr.GetArgDynArray(2);
        UniDynArray errMsgDynArray = subr.GetArgDynArray(3);

        errNo = errNoDynArray.StringValue;
        errMsg = errMsgDynArray.StringValue;

        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Error Number in DeActivate_Wallet():" + errNo);
        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Error Message in DeActivate_Wallet():" + errMsg);
        UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "DeActivate_Wallet()");

      }
      catch (Exception e)
      {
        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), "Got Error in Activate_Wallet():" + e.Message);
      }
    }

    /// <summary>
    /// Sends request 26 with the string and the conversion code as encoded bytes. The converted
    /// string is returned only when both the return code and the status in argument 1 are 0.
    /// Otherwise the input comes back unchanged, and Status tells the cases apart, for example
    /// status 1 with the original text. Unlike Oconv, it does not record the return code.
    /// </summary>
    public virtual string Iconv(string aString, string aConvCode)
    {

      lock (this)
      {
        UniRPCPMessage lOutMsg = null;
        try
        {
          UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::Iconv()");
          m_UniStatus = 0;
          UniRPCPacket lInPacket = m_Conn.InPacket;
          UniRPCPacket lOutPacket = m_Conn.OutPacket;
          lOutMsg = lOutPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter(lOutMsg);

          lOutPacket.UniRPCPMessage.WriteInteger(0, 26);
          lOutPacket.UniRPCPMessage.WriteByteArray(1, UniCodeStringToByteArray(aString, m_Encoding));
          lOutPacket.UniRPCPMessage.WriteByteArray(2, UniCodeStringToByteArray(aConvCode, m_Encoding));
          m_Conn.Call();
          int ret = lInPacket.UniRPCPMessage.ReadInteger(0);
          if (ret == 0)
          {
            m_UniStatus = lInPacket.UniRPCPMessage.ReadInteger(1);
            if (m_UniStatus == 0)
            {
              string lIMConvertString = ByteArrayToUniCodeString(lInPacket.UniRPCPMessage.ReadByteArray(2), m_Encoding);
              UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, "UniSession::Iconv() Converted String is " + lIMConvertString);
              UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::Iconv()");
              return lIMConvertString;
            }
          }
        }
        catch (UniRPCConnectionException rpcE)
        {
          string msg = rpcE.Message
            + " Source: " + rpcE.Source
            + " Method: " + rpcE.TargetSite
            + rpcE.StackTrace;
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg);
          //Since there was a problem in making the RPC Call we set this to a internal state
          //So that the calling client program can call this session's Closemethod
          //In the state1="Open" and internalState = "RPCError" => client program can call this.Close()
          //In the state1="Closed" and internalState = "RPCError" => client program can destroy this object
          m_IsRPCError = true;
          throw new UniSessionException(msg);
        }
        finally
        {
          System.Threading.Monitor.Exit(lOutMsg);
        }

        UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::Iconv()");
        return aString;
      }

    }

    /// <summary>
    /// Sends request 33 and otherwise follows the same flow as Iconv, but also stores the return
    /// code in m_UniReturnCode. The result bytes are decoded once for the trace and again for the
    /// return value.
    /// </summary>
    public virtual string Oconv(string aString, string aConvCode)
    {

      lock (this)
      {
        UniRPCPMessage lOutMsg = null;
        try
        {
          UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::Oconv()");
          m_UniStatus = 0;
          UniRPCPacket lInPacket = m_Conn.InPacket;
          UniRPCPacket lOutPacket = m_Conn.OutPacket;
          lOutMsg = lOutPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter(lOutMsg);

          lOutPacket.UniRPCPMessage.WriteInteger(0, 33);
          lOutPacket.UniRPCPMessage.WriteByteArray(1, UniCodeStringToByteArray(aString, m_Encoding));
          lOutPacket.UniRPCPMessage.WriteByteArray(2, UniCodeStringToByteArray(aConvCode, m_Encoding));
          m_Conn.Call();
          m_UniReturnCode = lInPacket.UniRPCPMessage.ReadInteger(0);
          if (m_UniReturnCode == 0)
          {
            m_UniStatus = lInPacket.UniRPCPMessage.ReadInteger(1);
            if (m_UniStatus == 0)
            {
              byte[] lAtResult = lInPacket.UniRPCPMessage.ReadByteArray(2);
              string lOMConvertString = ByteArrayToUniCodeString(lAtResult, m_Encoding);
              UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, "UniSession::Oconv() Converted String is " + lOMConvertString);
              UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::Oconv()");
              return ByteArrayToUniCodeString(lAtResult, m_Encoding);

            }
          }
        }
        catch (UniRPCConnectionException rpcE)
        {
          string msg = rpcE.Message
            + " Source: " + rpcE.Source
            + " Method: " + rpcE.TargetSite
            + rpcE.StackTrace;
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg);
          //Since there was a problem in making the RPC Call we set this to a internal state
          //So that the calling client program can call this session's Closemethod
          //In the state1="Open" and internalState = "RPCError" => client program can call this.Close()
          //In the state1="Closed" and internalState = "RPCError" => client program can destroy this object
          m_IsRPCError = true;
          throw new UniSessionException(msg);
        }
        finally
        {
          System.Threading.Monitor.Exit(lOutMsg);
        }
        UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::Oconv()");
        return aString;
      }

    }

    #region AT variable methods
    /// <summary>
    /// Accepts tokens 1 to 10, then GetValue fetches the value; no active-session check is made
    /// first.
    /// </summary>
    public virtual UniDynArray GetAtVariable(int aTokenVal)
    {
      UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::GetAtVariable()");
      if ((aTokenVal < 1) || (aTokenVal > 10))
      {
        UniSessionException e1 = new UniSessionException(
          "@Variable key must be between 1-10" + UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_EINVAL));
        string msg1 = e1.Message
          + " Source: " + e1.Source
          + " Method: String GetAtVariable( int aTokenVal )";
        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg1);
        throw e1;
      }
      UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::GetAtVariable()");
      return GetValue(aTokenVal);

    }

    /// <summary>
    /// Only token 7 is sent to the server; every other token is accepted and silently ignored.
    /// </summary>
    public virtual void SetAtVariable(int aTokenVal, UniDynArray aAtVariable)
    {
      UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::SetAtVariable()");
      if (aTokenVal == 7)
      {
        SetValue(aTokenVal, aAtVariable);
      }
      UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::SetAtVariable()");
    }

    #endregion
    #region UniFile Methods

    /// <summary>
    /// access the UniFile class methods and properties
    /// </summary>
    /// 
    public virtual UniFile CreateUniFile(string pFileName)
    {
      // Holds the session lock during creation and passes 0 where CreateUniDictionary passes 1.
      lock (this)
      {
        UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::CreateUniFile()");
        CheckEntryConditions();
        try
        {
          UniFile lRet = new UniFile(this, pFileName, 0);
          UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::CreateUniFile()");
          return lRet;
        }
        catch (UniFileException e)
        {
          string msg = e.Message
            + " Source: " + e.Source
            + " Method: " + e.TargetSite
            + e.StackTrace;
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg);
          throw new UniSessionException(msg);
        }
      }
    }
    #endregion

    /// <summary>
    /// Retrieve the client's IP Address
    /// </summary>
    /// <returns></returns>
    /// 
    #region IPAddress
    public virtual int IPAddress
    {
      // Tries the terminal-server lookup first when U2Connection exists and its settings flag a
      // terminal server, and returns that value unless it is -1. Otherwise it resolves this
      // machine's host name and picks the first IPv4 address in the order DNS returns. It stores
      // that address's text in m_ClientIPAddress and returns its hash code in network byte order.
      // Every exception is rethrown as UniSessionException.
      get
      {
        try
        {
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "UniSession::IPAddress");
          string hostName = System.Net.Dns.GetHostName();

          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "Server Name:"+hostName);
    	    if (this.U2Connection != null && this.U2Connection._connSettings._bIsTerminalServer)
          {
            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "IsTerminalServer is true");
            bool sessionIDAsIPAddress = this.U2Connection._connSettings._bSessionIDAsIPAddress;
            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "SessionIDAsIPAddress=" + sessionIDAsIPAddress.ToString());

            // The out argument is always assigned on a normal return, so m_ClientIPAddress changes
            // even when the lookup returns -1.
            int TS_IpAddress = UniTerminalServer.GetClientIPAddressTerminalServer(out m_ClientIPAddress, sessionIDAsIPAddress);
            if (TS_IpAddress != -1)
            {
              UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "this is terminal server client:" + m_ClientIPAddress);
              return TS_IpAddress;
            }
            else
            {
    		      UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "this is not terminal server client");
            }
          }
          else
          {
            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "IsTerminalServer is false");
          }

          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "UniSession::IPAddress Exit string s = System.Net.Dns.GetHostName();");
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "Get Property UniSession::IPAddress  HostName is =>" + hostName);
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "UniSession::IPAddress :Enter  IPAddress[] ips = Dns.GetHostAddresses(s);");

          IPAddress[] ips = Dns.GetHostAddresses(hostName);//It will return all IPV on this machine
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "UniSession::IPAddress :Exit  IPAddress[] ips = Dns.GetHostAddresses(s);");
          foreach (IPAddress ip in ips)
          {
            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "UniSession::IPAddress registered ip address: =>" + ip.ToString() + "  " + ip.AddressFamily.ToString());
          }

          int iIP = -1;
          foreach (IPAddress ip in ips)
          {
            if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
            {
              // The integer is the address object's hash code. HostToNetworkOrder then reverses
              // its byte order on little-endian machines.
              iIP = ip.GetHashCode();
              m_ClientIPAddress = ip.ToString();
              UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "Get Property UniSession::IPAddress IPAddress is " + ip.ToString());
              UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "this is NOT terminal server client:" + m_ClientIPAddress);
              return System.Net.IPAddress.HostToNetworkOrder(iIP);
            }
          }
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "Get Property UniSession::IPAddress Error : it should not come here");
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "Get Property UniSession::IPAddress IPAddress is " + System.Net.IPAddress.HostToNetworkOrder(iIP));
          // When no IPv4 address exists, -1 is returned and Connect sends it as argument 7.
          return iIP;
        }
        catch (System.Net.Sockets.SocketException s5)
        {
          UniSessionException e1 = new UniSessionException("SocketException caught!!!=>" + s5.Source + s5.Message
            + " Source: " + s5.Source +" Method: " +s5.TargetSite);
          string msg1 = e1.Message + " Source: " + e1.Source
                    + " Property: int IPAddress";
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg1);
          throw e1;
        }
        catch (System.ArgumentNullException s5)
        {
          UniSessionException e1 = new UniSessionException("ArgumentNullException caught!!!=>" + s5.Source + s5.Message
            + " Source: " + s5.Source + " Property: int IPAddress");
          string msg1 = e1.Message + " Source: " + e1.Source
                    + " Method: " + e1.TargetSite;
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg1);
          throw e1;
        }
        catch (Exception s5)
        {
          UniSessionException e1 = new UniSessionException("ArgumentNullException caught!!!=>" + s5.Source + s5.Message
                                                           + " Source: " + s5.Source + " Property: int IPAddress");
          string msg1 = e1.Message + " Source: " + e1.Source
                    + " Method: " + e1.TargetSite;
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg1);
          throw e1;
        }
      }
    }
    #endregion

    #region Callback Methods

    /// <summary>
    /// Return code and status from the last request. m_UniReturnCode is written by several methods
    /// and m_UniStatus only by Iconv and Oconv. InitDefaultValues zeroes all three fields.
    /// </summary>
    private int m_UniReturnCode = 0;
    private int m_NumOpenFiles = 0;
    private int m_UniStatus = 0;

    #endregion

    internal UniRPCConnection UniRPCConnection
    {
      get
      {
        return m_Conn;
      }
    }
    /// <summary>
    /// Encodes with the session encoding, XORs each byte with 3 when ServerVersion is 1 and with 4
    /// otherwise, then decodes with the same encoding. For example, 'A' (0x41) XOR 4 gives 0x45,
    /// which is 'E'. With a single-byte encoding such as Latin-1, applying it twice on the same
    /// server version restores the text. Without a connection ServerVersion is -1, which selects 4.
    /// </summary>
    public string Encrypt(string aString)
    {
      UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::Encrypt()");
      byte[] bSource = UniCodeStringToByteArray(aString, m_Encoding);
      for (int i = 0; i < bSource.Length; i++)
      {
        if (ServerVersion == 1)
        {
          bSource[i] = (byte)(bSource[i] ^ 3);
        }
        else
        {
          bSource[i] = (byte)(bSource[i] ^ 4);
        }
      }
      UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::Encrypt()");
      return ByteArrayToUniCodeString(bSource, m_Encoding);
    }

    /// <summary>
    /// Release the task lock
    /// </summary>
    /// <param name="pLockNum">lock number the lock to be released</param>
    /// <returns></returns>
    /// <exception cref="UniSessionException">If LockNum is invalid</exception>
    public virtual void ReleaseTaskLock(int pLockNum)
    {
      // Uses the same 0 to 64 range as CreateTaskLock and sends request 59. The return code is
      // stored in m_UniReturnCode but not tested, so a nonzero reply does not throw.
      lock (this)
      {
        UniRPCPMessage lOutMsg = null;
        UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::ReleaseTaskLock()");
        CheckEntryConditions();
        if ((pLockNum < 0) || (pLockNum > 64))
        {
          UniSessionException e1 = new UniSessionException(UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_INVALID_TASK_LOCK));
          string msg1 = e1.Message
            + " Source: " + e1.Source
            + " Method: void ReleaseTaskLock( int pLockNum ) ";
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg1);
          throw e1;
        }
        try
        {
          UniRPCPacket lInPacket = m_Conn.InPacket;
          UniRPCPacket lOutPacket = m_Conn.OutPacket;
          lOutMsg = lOutPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter(lOutMsg);

          lOutPacket.UniRPCPMessage.WriteInteger(0, 59);
          lOutPacket.UniRPCPMessage.WriteInteger(1, pLockNum);

          m_Conn.Call();
          m_UniReturnCode = lInPacket.UniRPCPMessage.ReadInteger(0);
        }
        catch (UniRPCConnectionException rpcE)
        {
          string msg = rpcE.Message
            + " Source: " + rpcE.Source
            + " Method: " + rpcE.TargetSite
            + rpcE.StackTrace;
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg);
          //Since there was a problem in making the RPC Call we set this to a internal state
          //So that the calling client program can call this session's Closemethod
          //In the state1="Open" and internalState = "RPCError" => client program can call this.Close()
          //In the state1="Closed" and internalState = "RPCError" => client program can destroy this object
          m_IsRPCError = true;
          throw new UniSessionException(msg);
        }
        finally
        {
          System.Threading.Monitor.Exit(lOutMsg);
        }
        UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::ReleaseTaskLock()");
      }
    }

    /// <summary>
    /// Sends request 50 with the key and the array's bytes. The return code is read and dropped, so
    /// only connection failures raise an error.
    /// </summary>
    private void SetValue(int pKey, UniDynArray pNewVal)
    {
      lock (this)
      {
        UniRPCPMessage lOutMsg = null;
        try
        {
          UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::SetValue ");
          UniRPCPacket lInPacket = m_Conn.InPacket;
          UniRPCPacket lOutPacket = m_Conn.OutPacket;
          lOutMsg = lOutPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter(lOutMsg);

          lOutPacket.UniRPCPMessage.WriteInteger(0, 50);
          lOutPacket.UniRPCPMessage.WriteInteger(1, pKey);
          lOutPacket.UniRPCPMessage.WriteByteArray(2, pNewVal.ToByteArray());
          m_Conn.Call();
          lInPacket.UniRPCPMessage.ReadInteger(0);
        }
        catch (UniRPCConnectionException rpcE)
        {
          string msg = rpcE.Message
            + " Source: " + rpcE.Source
            + " Method: " + rpcE.TargetSite
            + rpcE.StackTrace;
          UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, msg);
          //Since there was a problem in making the RPC Call we set this to a internal state
          //So that the calling client program can call this session's Closemethod
          //In the state1="Open" and internalState = "RPCError" => client program can call this.Close()
          //In the state1="Closed" and internalState = "RPCError" => client program can destroy this object
          m_IsRPCError = true;
          throw new UniSessionException(msg);
        }
        finally
        {
          System.Threading.Monitor.Exit(lOutMsg);
        }


        UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSession::SetValue ");
      }

    }

    /// <summary>
    /// Disconnects only when called with disposing true, and m_disposed makes later calls do
    /// nothing. If Disconnect throws, m_disposed stays false, and base.Dispose still runs from the
    /// finally block.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (!m_disposed)
      {
        try
        {
          if (disposing)
          {
            Disconnect();
          }
          m_disposed = true;
        }
        finally
        {
          base.Dispose(disposing);
        }
      }
    }

    /// <summary>
    /// Loads the certificate from m_ClientCertificatePath into m_ClientCertificate. Any load error
    /// is traced and gives null, and Connect then opens SSL without a client certificate.
    /// </summary>
    private X509Certificate GetX509Certificate()
    {
      try
      {
        string ccpath = m_ClientCertificatePath;
        m_ClientCertificate = X509Certificate.CreateFromCertFile(ccpath);
        string tmp = m_ClientCertificate.ToString(true);
        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, tmp);
        string tmp1 = m_ClientCertificate.ToString(false);
        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, tmp1);
      

      }catch (Exception e){
        m_ClientCertificate = null;
        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, e.Message);
      }
      if (m_ClientCertificate != null)
      {
        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose,"GetX509Certificate() returns:"+ m_ClientCertificate.ToString(true));
      }
      else
      {
        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, "GetX509Certificate() returns:null");
      }
      return m_ClientCertificate;
    }

    /// <summary>
    /// A call with no arguments binds to this overload rather than the one with optional
    /// parameters, because C# prefers a candidate that needs no defaults filled in.
    /// </summary>
    public static UniSession NullSession()
    {
      return new UniStatelessSession();
    }

    /// <summary>
    /// Passes the map name and encoding through to the new session; either may be null.
    /// </summary>
    public static UniSession NullSession(string nlsMapName = null, Encoding uoEncoding = null)
    {
      return new UniStatelessSession(nlsMapName, uoEncoding);
    }
  }
}
