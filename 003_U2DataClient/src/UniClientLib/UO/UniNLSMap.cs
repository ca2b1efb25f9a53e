using System;
using System.Collections;
using System.Threading;
using System.Text.RegularExpressions;

using U2.Data.Client;
using U2.Data.Client.Unirpc;
using U2.Data.Client.U2Abstract;
using U2.Data.Client.Common;

namespace U2.Data.Client.UO {
    /// <summary>
    /// Provides a structured representation of the NLS map attribute.
    /// </summary>
    /// <remarks>
    /// This class provides a structured representation of the NLS map
    /// attribute. The map defines how strings displayed on the screen
    /// are internationalized.
    /// The operating system and the Unidata server each have a map.
    /// The maps are named. The names are set using the {@link UniSession#Map NLS Map}.
    /// </remarks>

    public sealed class UniNLSMap : U2Root {

        /// <summary>
        /// First byte of each of the six mark arrays returned to SetName. The length
        /// NUM_OF_ELEMENTS + 1 = 6 matches the six reply fields. All bytes stay zero until SetName
        /// succeeds.
        /// </summary>
        private byte[] m_NLSMarkChars;
        /// <summary>
        /// Last name given to SetName, kept even when the server rejects it. It stays empty until
        /// then.
        /// </summary>
        private string m_ClientName;
        private UniSession m_Session;
        private int m_UniNLSMapStatus;
        private int m_FileEncryptionType = 0;
        /// <summary>
        /// Return code of the latest server call. It stays -1 until the first reply, and 0 means
        /// success.
        /// </summary>
        int m_UniReturnCode = -1;

        internal UniNLSMap(UniSession aSession) {
            lock ( this ) {
                UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, "UniNLSMap(UniSession aSession)");

                m_Session = aSession;
                m_NLSMarkChars = new byte[UniObjectsTokens.NUM_OF_ELEMENTS + 1];
                m_ClientName = string.Empty;

                UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, "UniNLSMap(UniSession aSession)");
            }
        }

        /// <summary>
        /// Gets the NLS map on the Server.
        /// </summary>

        public string ServerMapName {
            get{
                // Every read is a server round trip. It can throw UniNLSMapException, and it is
                // refused while a command is executing.
                lock ( this ) {
                    UniRPCPMessage lockMsg = null;
                    CheckEntryConditions();
                    try {
                        UniRPCPacket inPacket = m_Session.UniRPCConnection.InPacket;
                        UniRPCPacket outPacket = m_Session.UniRPCConnection.OutPacket;
                        lockMsg = outPacket.UniRPCPMessage;
                        Monitor.Enter(lockMsg);
                        // Request code 71 carries no further fields. SetName uses 70.
                        outPacket.UniRPCPMessage.WriteInteger(0, 71);
                        m_Session.UniRPCConnection.Call((byte)m_FileEncryptionType);

                        // Check Return code 0 for SUCCESS
                        m_UniReturnCode = inPacket.UniRPCPMessage.ReadInteger(0);
                        if (m_UniReturnCode == 0) {
                            // Reply field 1 holds the map name, decoded with the session's
                            // UOEncoding.
                            string serverMapName = ByteArrayToUniCodeString(inPacket.UniRPCPMessage.ReadByteArray(1), m_Session.UOEncoding);
                            UniTrace.WriteLineIf( UniTrace.UniTraceSwitch.TraceVerbose, serverMapName);
                            return serverMapName;
                        }
                        else {
                            UniNLSMapException nlsme = new UniNLSMapException(
                                UniErrorMessage.GetErrorMessage(m_UniReturnCode));
                            string ex = nlsme.Message + " Source: " + nlsme.Source + " Method: " + nlsme.TargetSite;
                            UniTrace.WriteLineIf( UniTrace.UniTraceSwitch.TraceError, ex );
                            throw nlsme;
                        }
                    }
                    catch(UniRPCConnectionException connEx) {
                        string ex = connEx.Message + " Source: " + connEx.Source + " Method: " + connEx.TargetSite;
                        UniTrace.WriteLineIf( UniTrace.UniTraceSwitch.TraceError, ex );
                        m_Session.IsRPCError = true;
                        throw new UniNLSMapException(ex);
                    }
                    finally {
                        Monitor.Exit(lockMsg);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the NLS map on the Client.
        /// </summary>

        public string ClientMapName {
            get {
                // Local value only; no server call is made.
                UniTrace.WriteLineIf( UniTrace.UniTraceSwitch.TraceVerbose, "UniNLSMap::ClientMapName property " + m_ClientName );
                return m_ClientName ;
            }
        }

        /// <summary>
        /// Sets the NLS map for the Unidata server.
        /// </summary>

        public void SetName(string pName) {
            UniRPCPMessage lockMsg = null;
            lock ( this ) {
                // The name is stored before the entry check and the call, so ClientMapName reports
                // it even if the request is refused or fails.
                m_ClientName = pName;
                CheckEntryConditions();
                try {
                    UniRPCPacket inPacket = m_Session.UniRPCConnection.InPacket;
                    UniRPCPacket outPacket = m_Session.UniRPCConnection.OutPacket;
                    lockMsg = outPacket.UniRPCPMessage;
                    Monitor.Enter(lockMsg);
                    outPacket.UniRPCPMessage.WriteInteger(0, 70);
                    // The name is encoded with the session's UOEncoding, matching how
                    // ServerMapName decodes.
                    outPacket.UniRPCPMessage.WriteByteArray(1, UniCodeStringToByteArray(m_ClientName, m_Session.UOEncoding));
                    m_Session.UniRPCConnection.Call((byte)m_FileEncryptionType);

                    // Check Return code 0 for SUCCESS
                    m_UniReturnCode = inPacket.UniRPCPMessage.ReadInteger(0);
                    if (m_UniReturnCode == 0) {
                        m_UniNLSMapStatus = inPacket.UniRPCPMessage.ReadInteger(1);
                        ArrayList arrxlatetablelist = new ArrayList();
                        // Reply fields 2 to 7 hold six mark byte arrays. Each one is stored at
                        // index 5 - i and also inserted at the front of the list. Both therefore
                        // end up in reverse reply order and agree by index: field 7 sits at
                        // position 0 and field 2 at position 5.
                        for ( int i = 0; i < 6; i++ ) {
                            // Each array must hold at least one byte, since charx[0] is read. Only
                            // that first byte is kept in m_NLSMarkChars; the whole array goes into
                            // the list.
                            byte[] charx = inPacket.UniRPCPMessage.ReadByteArray( 2 + i );
                            m_NLSMarkChars[6 - i - 1] = charx[0];
                            arrxlatetablelist.Insert( 0, charx );
                        }
                        // The session's mark bytes are replaced only after all six were read under
                        // a zero return code.
                        m_Session.SessionMarkBytes = arrxlatetablelist;
                    }
                    else {
                        UniNLSMapException nlsme = new UniNLSMapException(
                            UniErrorMessage.GetErrorMessage(m_UniReturnCode));
                        string ex = nlsme.Message + " Source: " + nlsme.Source + " Method: " + nlsme.TargetSite;
                        UniTrace.WriteLineIf( UniTrace.UniTraceSwitch.TraceError, ex );
                        throw nlsme;
                    }
                }
                catch(UniRPCConnectionException connEx) {
                    string ex = connEx.Message + " Source: " + connEx.Source + " Method: " + connEx.TargetSite;
                    UniTrace.WriteLineIf( UniTrace.UniTraceSwitch.TraceError, ex );
                    m_Session.IsRPCError = true;
                    throw new UniNLSMapException(ex);
                }
                finally {
                    Monitor.Exit(lockMsg);
                }
            }
        }

        /// <summary>
        /// Gets the mark characters received from the server by SetName.
        /// </summary>

        public byte[] GetUniMarks() {
            // Returns the internal array itself, so a caller that writes to it changes the marks
            // this object reports.
            return m_NLSMarkChars;
        }

        /// <summary>
        /// Check Pre-conditions.
        /// </summary>
        private void CheckEntryConditions() {
            // With no command on the session there is no restriction. While the command status is
            // EXECUTED or SUBROUTINE_EXECUTED, map requests are refused with E_EXECUTE_IS_ACTIVE
            // before anything is sent.
            if ( null != m_Session.UniCommand ) {
                int commandStatus = m_Session.UniCommand.CommandStatus;
                if(commandStatus == (int)UniCommandStatus.EXECUTED || commandStatus == (int)UniCommandStatus.SUBROUTINE_EXECUTED) {
                    UniNLSMapException me = new UniNLSMapException( UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_EXECUTE_IS_ACTIVE) );
                    string ex = me.Message + " Source: " + me.Source + " Method: " + me.TargetSite;
                    UniTrace.WriteLineIf( UniTrace.UniTraceSwitch.TraceError, ex );
                    throw me;
                }
            }
        }
    }

    /// <summary>
    /// The UniNLSMapException is thrown when an exception occurs during the
    /// execution of a UniNLSMap.
    /// </summary>

    public sealed class UniNLSMapException : System.ApplicationException {
        /// <summary>
        /// This stays 0 when the parameterless or inner-exception constructor is used. Only the
        /// message constructor parses it.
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
        /// This constructor creates a UniNLSMapException with
        /// its properties set to default values.
        /// </summary>

        public UniNLSMapException() {
            this.Source = Environment.NewLine + "UniNLSMap Class";
        }

        /// <summary>
        /// This constructor creates a UniNLSMapException with
        /// its properties set to the specified values.
        /// </summary>

        public UniNLSMapException(string message) : base(message) {
            this.Source = Environment.NewLine + "UniNLSMap Class";
            // Same rule as UniNLSLocaleException. The last "ErrorCode=value]" in the message sets
            // the code, and with no match it is -1.
            Regex r1 = new Regex("ErrorCode\\s*=\\s*(?:\"(?<1>[^\"]*)\"|(?<1>\\S+))]", RegexOptions.Compiled | RegexOptions.IgnoreCase);
            Match m = r1.Match(message);
            string errCode = "-1";
            while (m.Success) {
                errCode = m.Groups[1].Value;
                m = m.NextMatch();
            }
            // A captured value that is not an integer makes this constructor throw
            // FormatException.
            m_ErrorCode = Convert.ToInt32(errCode);
        }

        /// <summary>
        /// This constructor creates a UniNLSMapException with
        /// its properties set to the specified values .
        /// </summary>
        public UniNLSMapException( string message , Exception inner ) : base( message , inner ) {
            this.Source = Environment.NewLine + "UniNLSMap Class";
        }
    }
}
