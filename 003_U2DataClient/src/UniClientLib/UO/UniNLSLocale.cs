using System;
using System.Threading;
using System.Text.RegularExpressions;

using U2.Data.Client;
using U2.Data.Client.Unirpc;
using U2.Data.Client.U2Abstract;
using U2.Data.Client.Common;

namespace U2.Data.Client.UO {
    /// <summary>
    /// Provides a structured representation of the NLS language attribute.
    /// </summary>
    /// <remarks>
    /// This class provides a structured representation of the NLS language attribute.
    /// This attribute's value can be used to control the language or locale being
    /// applied to an UniSession.
    /// </remarks>

    public sealed class UniNLSLocale : U2Root {

        /// <summary>
        /// Return code of the latest server call made by this object. It stays -1 until the first
        /// reply is read, and 0 means success.
        /// </summary>
        int m_UniReturnCode = -1;
        /// <summary>
        /// Client-side locale names, indexed directly by locale key. The length is NUM_OF_ELEMENTS
        /// + 1 = 6 so keys 1 to 5 need no offset. Slot 0 is set to an empty string by the
        /// constructor and never written afterwards.
        /// </summary>
        private string[] m_ClientArray;
        private UniSession m_Session;
        private int m_UniNLSLocaleStatus;
        /// <summary>
        /// Passed as the byte argument of every UniRPCConnection.Call in this class. Nothing here
        /// changes it from 0.
        /// </summary>
        private int m_FileEncryptionType = 0;

        /// <summary>
        /// UniNLSLocale Constructor.
        /// </summary>
        internal UniNLSLocale(UniSession aSession) {
            UniTrace.EnterIf ( UniTrace.UniTraceSwitch.TraceInfo, "UniNLSLocale(UniSession aSession)" );

            this.m_Session = aSession;
            // Every slot starts as an empty string, so ClientNames returns empty fields rather
            // than null for keys that were never set.
            m_ClientArray = new string[ UniObjectsTokens.NUM_OF_ELEMENTS + 1];
            for ( int i = 0; i < m_ClientArray.Length; i++ ) {
                m_ClientArray[i] = string.Empty;
            }
            UniTrace.ExitIf ( UniTrace.UniTraceSwitch.TraceInfo, "UniNLSLocale(UniSession aSession)" );
        }

        /// <summary>
        /// Get the list of names that can be used for local language
        /// attributes settings.
        /// </summary>
        /// <remarks>
        /// Returns the client locale names set through SetLocaleName.
        /// </remarks>

        public UniDynArray ClientNames {
            get {
                // A new array is built from the client slots on every read. Changing the returned
                // array does not change this locale.
                UniDynArray aDynArray = new UniDynArray(m_Session, "");
                // Keys 1 to 5 are inserted at their own positions, so field n of the result holds
                // the name for key n. Slot 0 is not included.
                for ( int i = UniObjectsTokens.UVT_NLS_TIME; i <= UniObjectsTokens.NUM_OF_ELEMENTS; i++ ) {
                    aDynArray.Insert(i, m_ClientArray[i]);
                }
                UniTrace.WriteLineIf( UniTrace.UniTraceSwitch.TraceVerbose , "UniNLSLocale::ClientNames Property" + aDynArray.ToString() );
                return aDynArray;
            }
        }

        /// <summary>
        /// Get the list of names which can be used for local language attributes settings.
        /// </summary>
        /// <remarks>
        /// The names are read from the server.
        /// </remarks>
        public UniDynArray ServerNames {
            get {
                // Same layout as ClientNames, but each field is fetched from the server.
                UniDynArray aDynArray = new UniDynArray(m_Session, "");
                for ( int i = UniObjectsTokens.UVT_NLS_TIME; i <= UniObjectsTokens.NUM_OF_ELEMENTS; i++ ) {
                    // This makes one server round trip per key, five in all. If any of them fails
                    // the property throws and no partial array is returned.
                    aDynArray.Insert(i, GetLocaleName(i));
                }
                UniTrace.WriteLineIf( UniTrace.UniTraceSwitch.TraceVerbose , "UniNLSLocale::ServerNames Property" + aDynArray.ToString() );
                return aDynArray;
            }
        }

        /// <summary>
        /// Set NLS locale names for ICONV / OCONV.
        /// </summary>
        /// <param name="aName">Client locale name</param>
        /// <param name="anIndex">Local language attribute</param>
        /// <remarks>
        /// <ul>
        ///     <li>UVT_NLS_NUMERIC = 2 Controlling the character set used to represent decimal numbers</li>
        ///     <li>UVT_NLS_MONETARY = 3 Controlling the currency sign used in money values</li>
        ///     <li>UVT_NLS_CTYPE = 4 Controlling the case and numeric equivalence of the character set</li>
        ///     <li>UVT_NLS_COLLATE = 5 Controlling the collating sequence over which comparisons take place</li>
        /// </ul>
        /// </remarks>
        public void SetLocaleName(string aName, int anIndex) {
            // Locking this instance keeps a client slot update and its server call together
            // against other threads using the same UniNLSLocale.
            lock ( this ) {
                UniRPCPMessage lockMsg = null;
                UniTrace.EnterIf ( UniTrace.UniTraceSwitch.TraceInfo, "SetLocaleName( string aName, int anIndex ) " );
                // Check the index.
                if ( anIndex != -1 ) {
                    if ( anIndex < UniObjectsTokens.UVT_NLS_TIME || anIndex > UniObjectsTokens.NUM_OF_ELEMENTS ) {
                        string invokeMsg = UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_EINVAL);
                        UniTrace.WriteLineIf( UniTrace.UniTraceSwitch.TraceError, invokeMsg );
                        throw new UniNLSLocaleException(invokeMsg);
                    }
                }
                if ( anIndex == -1 ) {
                    // With -1, every client slot gets the same name, and -1 itself is sent to the
                    // server as the key.
                    for ( int i = UniObjectsTokens.UVT_NLS_TIME; i <= UniObjectsTokens.NUM_OF_ELEMENTS; i++ ) {
                        m_ClientArray[i] = aName.ToString();
                    }
                } else {
                    // A null aName throws NullReferenceException here, before any server call. The
                    // client slot is updated before the entry check and the call, so ClientNames
                    // shows the new name even when the code below throws.
                    m_ClientArray[anIndex] = aName.ToString();
                }
                CheckEntryConditions();
                try {
                    UniRPCPacket inPacket = m_Session.UniRPCConnection.InPacket;
                    UniRPCPacket outPacket = m_Session.UniRPCConnection.OutPacket;
                    lockMsg = outPacket.UniRPCPMessage;
                    // The outgoing message stays locked from the first write until the reply has
                    // been read, so no other holder of the same lock can write into it in between.
                    // The finally block releases it on every path.
                    Monitor.Enter(lockMsg);
                    // Field 0 carries the request code. This method sends 72 to set a name, and
                    // GetLocaleName sends 73 to read one.
                    outPacket.UniRPCPMessage.WriteInteger(0, 72);
                    outPacket.UniRPCPMessage.WriteInteger(1, anIndex);
                    // The name is encoded with the session's UOEncoding, the same encoding
                    // GetLocaleName uses to decode replies.
                    outPacket.UniRPCPMessage.WriteByteArray(2, UniCodeStringToByteArray(aName, m_Session.UOEncoding));
                    // Sends the message and leaves the server's reply in inPacket.
                    m_Session.UniRPCConnection.Call((byte)m_FileEncryptionType);

                    // Check Return code 0 for SUCCESS
                    m_UniReturnCode = inPacket.UniRPCPMessage.ReadInteger(0);
                    if (m_UniReturnCode == 0) {
                        // Field 1 of the reply is read only when the return code is 0.
                        m_UniNLSLocaleStatus = inPacket.UniRPCPMessage.ReadInteger(1);
                    }
                    else {
                        // A non-zero return code is turned into the exception message. The
                        // UniNLSLocaleException constructor then parses its ErrorCode out of that
                        // text.
                        string errMsg = UniErrorMessage.GetErrorMessage(m_UniReturnCode);
                        UniNLSLocaleException reportEx = new UniNLSLocaleException(errMsg);
                        string ex = reportEx.Message + " Source: " + reportEx.Source + " Method: " + reportEx.TargetSite;
                        UniTrace.WriteLineIf( UniTrace.UniTraceSwitch.TraceError, errMsg );
                        throw reportEx;
                    }
                }
                catch(UniRPCConnectionException connEx) {
                    string ex = connEx.Message + " Source: " + connEx.Source + " Method: " + connEx.TargetSite;
                    UniTrace.WriteLineIf( UniTrace.UniTraceSwitch.TraceError, ex );
                    m_Session.IsRPCError = true;
                    throw new UniNLSLocaleException(ex);
                }
                finally {
                    Monitor.Exit(lockMsg);
                }
                UniTrace.ExitIf ( UniTrace.UniTraceSwitch.TraceInfo, "SetLocaleName( string aName, int anIndex ) " );
            }
        }

        /// <summary>
        /// Set NLS locale names for ICONV / OCONV.
        /// </summary>
        /// <param name="aName">Client locale name list</param>
        /// <param name="anIndex">Local language attribute</param>
        /// <remarks>
        /// Refer {@link #SetLocaleName(string aName, int anIndex) SetLocaleName} 
        /// for more information on anIndex values.
        /// </remarks>
        public void SetLocaleName(UniDynArray aName, int anIndex) {
            lock ( this ) {
                UniRPCPMessage lockMsg = null;
                UniTrace.EnterIf ( UniTrace.UniTraceSwitch.TraceInfo, "SetLocaleName( UniDynArray aName, int anIndex ) " );
                // Check the index.
                if ( anIndex < UniObjectsTokens.UVT_NLS_TIME || anIndex > UniObjectsTokens.NUM_OF_ELEMENTS ) {
                    string invokeMsg = UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_EINVAL);
                    UniTrace.WriteLineIf( UniTrace.UniTraceSwitch.TraceError, invokeMsg );
                    throw new UniNLSLocaleException(invokeMsg);
                }
                // The client slot keeps the array's string form. It is updated before the entry
                // check and the server call.
                m_ClientArray[anIndex] = aName.ToString();
                CheckEntryConditions() ;
                try {
                    UniRPCPacket inPacket = m_Session.UniRPCConnection.InPacket;
                    UniRPCPacket outPacket = m_Session.UniRPCConnection.OutPacket;
                    lockMsg = outPacket.UniRPCPMessage;
                    Monitor.Enter(lockMsg);
                    outPacket.UniRPCPMessage.WriteInteger(0, 72);
                    outPacket.UniRPCPMessage.WriteInteger(1, anIndex);
                    // The array is sent as its own ToByteArray bytes, not through UOEncoding as in
                    // the string overload.
                    outPacket.UniRPCPMessage.WriteByteArray( 2 , aName.ToByteArray() );
                    m_Session.UniRPCConnection.Call((byte)m_FileEncryptionType);

                    // Check Return code 0 for SUCCESS
                    m_UniReturnCode = inPacket.UniRPCPMessage.ReadInteger(0);
                    if ( m_UniReturnCode == 0 ) {
                        m_UniNLSLocaleStatus = inPacket.UniRPCPMessage.ReadInteger(1);
                    }
                    else {
                        UniNLSLocaleException nlse = new UniNLSLocaleException(
                            UniErrorMessage.GetErrorMessage(m_UniReturnCode));
                        string ex = nlse.Message + " Source: " + nlse.Source + " Method: " + nlse.TargetSite;
                        UniTrace.WriteLineIf( UniTrace.UniTraceSwitch.TraceError, ex );
                        throw nlse;
                    }
                }
                catch(UniRPCConnectionException connEx) {
                    string ex = connEx.Message + " Source: " + connEx.Source + " Method: " + connEx.TargetSite;
                    UniTrace.WriteLineIf( UniTrace.UniTraceSwitch.TraceError, ex );
                    m_Session.IsRPCError = true;
                    throw new UniNLSLocaleException(ex);
                }
                finally {
                    Monitor.Exit(lockMsg);
                }
                UniTrace.ExitIf ( UniTrace.UniTraceSwitch.TraceInfo, "SetLocaleName( UniDynArray aName, int anIndex ) " );
            }
        }

        /// <summary>
        /// Sets the Client Locale Names.
        /// </summary>
        /// <remarks>
        /// If you specify the locale name as a single value or with few 
        /// values, the mark C and the mark D/O/F are all set to the same value.
        /// </remarks>
        /// <param name="aName"></param>
        public void SetLocaleName( string aName ) {
            // The string is parsed as a dynamic array. With exactly NUM_OF_ELEMENTS (5) fields,
            // field n goes to key n. With any other count, the whole string goes unchanged to each
            // of the five keys.
            UniDynArray aDynArray = new UniDynArray(m_Session, aName);
            if ( aDynArray.Dcount() == UniObjectsTokens.NUM_OF_ELEMENTS ) {
                for ( int i = UniObjectsTokens.UVT_NLS_TIME; i <= UniObjectsTokens.NUM_OF_ELEMENTS; i++ ) {
                    // Each key gets its own server call. If a later call throws, the keys already
                    // sent stay set on the server and in the client slots.
                    SetLocaleName(aDynArray.Extract(i).ToString(), i);
                }
            }
            else {
                for ( int i = UniObjectsTokens.UVT_NLS_TIME; i <= UniObjectsTokens.NUM_OF_ELEMENTS; i++ ) {
                    SetLocaleName(aName, i );
                }
            }
        }

        /// <summary>
        /// Sets the Client Locale Names.
        /// </summary>
        /// <remarks>If you specify the locale name as a single value 
        /// or with few values, the mark C and the mark D/O/F are all 
        /// set to the same value.</remarks>
        /// <param name="localeName"></param>
        public void SetLocaleName( UniDynArray localeName ) {
            // Same rule as the string overload. Five fields are split by key, and any other count
            // sends the whole array to every key through the UniDynArray overload.
            if ( localeName.Dcount() == UniObjectsTokens.NUM_OF_ELEMENTS ) {
                for ( int i = UniObjectsTokens.UVT_NLS_TIME; i <= UniObjectsTokens.NUM_OF_ELEMENTS; i++ ) {
                    SetLocaleName(localeName.Extract(i).ToString(), i);
                }
            }
            else {
                for ( int i = UniObjectsTokens.UVT_NLS_TIME; i <= UniObjectsTokens.NUM_OF_ELEMENTS; i++ ) {
                    SetLocaleName(localeName, i );
                }
            }
        }

        /// <summary>
        /// Get locale name for ICONV/OCONV from Server.
        /// </summary>
        /// <remarks>
        /// Locale keys :
        /// <ul>
        ///     <li>UVT_NLS_NUMERIC = 2</li>
        ///     <li>UVT_NLS_MONETARY = 3</li>
        ///     <li>UVT_NLS_CTYPE = 4</li>
        ///     <li>UVT_NLS_COLLATE = 5</li>
        /// </ul>
        /// </remarks>
        /// <param name="localeKey"></param>
        /// <returns></returns>
        private string GetLocaleName( int localeKey ) {
            lock ( this ) {
                UniRPCPMessage lockMsg = null;
                UniTrace.EnterIf ( UniTrace.UniTraceSwitch.TraceInfo, "GetLocaleName( int localeKey )" );
                CheckEntryConditions();
                try {
                    UniRPCPacket inPacket = m_Session.UniRPCConnection.InPacket;
                    UniRPCPacket outPacket = m_Session.UniRPCConnection.OutPacket;
                    lockMsg = outPacket.UniRPCPMessage;
                    Monitor.Enter(lockMsg);
                    // Request code 73 reads one locale name, with the key in field 1. The callers
                    // shown keep the key in 1 to 5.
                    outPacket.UniRPCPMessage.WriteInteger(0, 73);
                    outPacket.UniRPCPMessage.WriteInteger(1, localeKey);
                    m_Session.UniRPCConnection.Call((byte)m_FileEncryptionType);

                    // Check Return code
                    m_UniReturnCode = inPacket.UniRPCPMessage.ReadInteger(0);
                    if (m_UniReturnCode == 0) {
                        // Reply field 1 holds the name, decoded with the session's UOEncoding to
                        // match how SetLocaleName encodes it.
                        string localeName = ByteArrayToUniCodeString(inPacket.UniRPCPMessage.ReadByteArray(1), m_Session.UOEncoding);
                        UniTrace.WriteLineIf( UniTrace.UniTraceSwitch.TraceError, "UniNLSLocale::GetLocaleName( int localeKey ) " + localeName );
                        UniTrace.ExitIf ( UniTrace.UniTraceSwitch.TraceInfo, "GetLocaleName( int localeKey )" );
                        return localeName;
                    }
                    else {
                        UniNLSLocaleException nlse = new UniNLSLocaleException(
                            UniErrorMessage.GetErrorMessage(m_UniReturnCode));
                        string ex = nlse.Message + " Source: " + nlse.Source + " Method: " + nlse.TargetSite;
                        UniTrace.WriteLineIf( UniTrace.UniTraceSwitch.TraceError, ex );
                        throw nlse;
                    }
                }
                catch(UniRPCConnectionException connEx) {
                    string ex = connEx.Message + " Source: " + connEx.Source + " Method: " + connEx.TargetSite;
                    UniTrace.WriteLineIf( UniTrace.UniTraceSwitch.TraceError, ex );
                    m_Session.IsRPCError = true;
                    throw new UniNLSLocaleException(ex);
                }
                finally {
                    Monitor.Exit(lockMsg);
                }
            }
        }

        /// <summary>
        /// Check Pre-conditions
        /// </summary>
        private void CheckEntryConditions() {
            // With no command on the session there is no restriction. While the command status is
            // EXECUTED or SUBROUTINE_EXECUTED, every NLS request is refused with
            // E_EXECUTE_IS_ACTIVE before anything is sent.
            if ( null != m_Session.UniCommand ) {
                int commandStatus = m_Session.UniCommand.CommandStatus;
                if(commandStatus == (int)UniCommandStatus.EXECUTED || commandStatus == (int)UniCommandStatus.SUBROUTINE_EXECUTED) {
                    UniNLSLocaleException nlse = new UniNLSLocaleException( UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_EXECUTE_IS_ACTIVE) );
                    string ex = nlse.Message + " Source: " + nlse.Source + " Method: " + nlse.TargetSite;
                    UniTrace.WriteLineIf( UniTrace.UniTraceSwitch.TraceError, ex );
                    throw nlse;
                }
            }
        }
    }

    /// <summary>
    /// The UniNLSLocaleException is thrown when an exception occurs during the
    /// execution of a UniNLSLocale.
    /// </summary>

    public class UniNLSLocaleException : System.ApplicationException {
        /// <summary>
        /// This stays 0 when the parameterless or inner-exception constructor is used. Only the
        /// message constructor parses it, and the setter can overwrite it.
        /// </summary>
        private int m_ErrorCode;

        /// <summary>
        /// Get/Set Error Code associated with this Exception.
        /// </summary>

        public int ErrorCode {
            get {
                return m_ErrorCode;
            }
            set {
                m_ErrorCode = value;
            }
        }

        /// <summary>
        /// This constructor creates a UniNLSLocaleException with
        /// its properties set to default values .
        /// </summary>

        public UniNLSLocaleException() {
            // The leading newline puts the class name on a new line when callers append " Source:
            // " and the Source text.
            this.Source = Environment.NewLine + "UniNLSLocale Class";
        }

        /// <summary>
        /// This constructor creates a UniNLSLocaleException with
        /// its properties set to the specified values.
        /// </summary>

        public UniNLSLocaleException(string message) : base(message) {
            this.Source = Environment.NewLine + "UniNLSLocale Class";
            // Finds ErrorCode=value] or ErrorCode="value"], with optional spaces around "=" and in
            // any letter case. The value must be followed directly by "]". Example: a message
            // containing "[ErrorCode = 14022]" yields 14022.
            Regex r1 = new Regex("ErrorCode\\s*=\\s*(?:\"(?<1>[^\"]*)\"|(?<1>\\S+))]", RegexOptions.Compiled | RegexOptions.IgnoreCase);
            Match m = r1.Match(message);
            // With no match, the code stays -1.
            string errCode = "-1";
            // With several matches, the last one wins.
            while (m.Success) {
                errCode = m.Groups[1].Value;
                m = m.NextMatch();
            }
            // A captured value that is not an integer makes Convert.ToInt32 throw FormatException
            // from this constructor. Messages passed here must carry a numeric code in that form
            // or no such text at all.
            m_ErrorCode = Convert.ToInt32(errCode);
        }

        /// <summary>
        /// This constructor creates a UniNLSLocaleException with
        /// its properties set to the specified values .
        /// </summary>

        public UniNLSLocaleException( string message , Exception inner ) : base ( message ,inner ) {
            this.Source = Environment.NewLine + "UniNLSLocale Class";
        }
    }
}
