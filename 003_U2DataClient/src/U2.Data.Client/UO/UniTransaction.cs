/*
 * Sends begin, commit and rollback requests for a session's transaction to the server, and asks
 * the server whether a transaction is active and at what level. Begin, Commit and Rollback each
 * pass a token to ServerTransaction. ServerTransaction writes a two-integer request into the
 * outgoing message of the session's RPC connection, makes the call and turns a nonzero reply code
 * into a UniTransactionException. IsActive and GetLevel instead query m_Session.GetValue with
 * their own tokens and convert the reply. Each of these four paths first rejects the call while
 * the session's command has status 1 or 2, and each takes a lock on the instance.
 */
using System;
using U2.Data.Client.Common;
using U2.Data.Client.U2Abstract;
using U2.Data.Client.Unirpc;

namespace U2.Data.Client.UO
{
    /// <summary>
    /// The UniTransaction class contains methods to begin, commit, rollback transactions.
    /// You can obtain UniTransaction object by calling
    /// Session.CreateUniTransaction().
    /// </summary>
    /// <example>
	/// <code>
    /// using System;
    ///	using U2.Data.Client.UO;
    ///	namespace U2.Data.Client.UO.Sample
    ///	{
    ///		class TransactionSample
    ///		{
    ///			public static int Main( string[] args )
    ///			{
    ///				UniSession session = null;
    ///				UniTransaction utrans = null;
    ///				try
    ///				{
    ///					session = UniObjects.OpenSession( "MyUniObjectNode" );
    ///					utrans = session.CreateUniTransaction();
    ///					Console.WriteLine( "Starting a transaction " );
    ///					utrans.Begin();
    ///					if ( utrans.IsActive())
    ///						Console.WriteLine( "UniTransaction is active. \n");
    ///					else
    ///						Console.WriteLine( "UniTransaction is inactive. \n");
    ///
    ///					Console.WriteLine( "Committing a transaction" );
    ///					utrans.Commit();
    ///					if ( utrans.IsActive())
    ///						Console.WriteLine( "U2.Data.Client.UO.UniTransaction is active. \n");
    ///					else
    ///						Console.WriteLine( "UniTransaction is inactive. \n");
    ///				}
    ///				catch ( Exception ex )
    ///				{
    ///					Console.WriteLine( "Exception caught:" + ex.Message );
    ///				}
    /// 			finally
    ///				{
    ///					UniObjects.CloseSession( session );
    ///				}
    ///			}
    ///		}
    ///	}
    /// </code>
    /// </example>
    public sealed class UniTransaction : U2Root
    {
        // Write-execute tokens
        // The write execute token will be used in ServerTransaction() method
        private const int UVI_TRANS_START = 1;
        /// <summary>
        /// ServerTransaction writes one of these tokens into slot 1 of the outgoing message: Begin
        /// sends 1, Commit sends 2 and Rollback sends 3.
        /// </summary>
        private const int UVI_TRANS_COMMIT = 2;
        private const int UVI_TRANS_ROLLBACK = 3;
        // writeread-execute tokens
        private const int UVI_AT_TRANSACTION = 5;
        /// <summary>
        /// These tokens are not sent through ServerTransaction; they are passed to
        /// m_Session.GetValue, 5 by IsActive and 11 by GetLevel.
        /// </summary>
        private const int UVI_AT_TRANSACTION_LEVEL = 11;

        /// <summary>
        /// This is false after construction and is changed only by IsActive; Begin, Commit and
        /// Rollback leave it untouched, so it reflects the last IsActive result and not the last
        /// request.
        /// </summary>
        private bool m_IsTransActive;
        /// <summary>
        /// Holds the integer read from slot 0 of the reply to the last ServerTransaction call; 0
        /// means success, and any other value is turned into an error message and thrown.
        /// </summary>
        private int m_UniReturnCode;
        private UniSession m_Session;
        /// <summary>
        /// Set to 0 after a successful ServerTransaction call; on a nonzero return code it is read
        /// from the reply before the exception is thrown.
        /// </summary>
        private int m_UniTransactionStatus;
        /// <summary>
        /// This is read from the session once, at construction, then cast to a byte and passed to
        /// every RPC Call made by ServerTransaction.
        /// </summary>
        private int m_FileEncryptionType;

        /// <summary>
        /// Creates a UniTransaction object.
        /// </summary>
        /// <param name="pSession">
        /// UniSession object to use.
        /// </param>
        /// <exception cref="UniTransactionException">
        /// UniSession object is null.
        /// </exception>
        //This method is be internal so that users can just call Session.CreateUniTransaction(),
        //instead of new UniTransaction(), which they are not allowed to do.
        internal UniTransaction(UniSession pSession)
        {
            // Locks the same instance monitor as GetLevel, IsActive and ServerTransaction.
            lock (this)
            {
                UniTrace
                    .EnterIf(
                        UniTrace.UniTraceSwitch.TraceInfo,
                        "UniTransaction::UniTransaction(UniSession pSession)");

                // If the passed in session is null, throw an UniTransactionException.
                if (pSession == null)
                {
                    // A null session is rejected before any field is set, because every other
                    // member dereferences m_Session without checking it; the message is traced at
                    // error level and then thrown.
                    var exp =
                        new UniTransactionException(
                            UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_UVR_NO_SESSION));
                    string assertStr = exp.Message
                        + " Source: "
                        + exp.Source
                        + " Method: "
                        + exp.TargetSite;

                    UniTrace
                        .WriteLineIf(
                            UniTrace.UniTraceSwitch.TraceError,
                            assertStr);
                    throw exp;
                }

                m_Session = pSession;
                m_IsTransActive = false;
                // save the encryption type for the server call method, no need to get it every loop
                // this is only for the file encryption
                m_FileEncryptionType = pSession.EncryptionType;
                UniTrace
                    .ExitIf(
                        UniTrace.UniTraceSwitch.TraceInfo,
                        "UniTransaction::UniTransaction(UniSession pSession)");

            }
        }

        // Commit transaction.
        /// <summary>
        /// Performs a commit.
        /// </summary>
        public void Commit()
        {
            UniTrace
                .EnterIf(
                    UniTrace.UniTraceSwitch.TraceInfo,
                    "UniTransaction::Commit()");
            // Sends token 2; a nonzero server reply or a connection failure reaches the caller as
            // a UniTransactionException.
            ServerTransaction(UVI_TRANS_COMMIT);
            UniTrace
                .ExitIf(
                    UniTrace.UniTraceSwitch.TraceInfo,
                    "UniTransaction::Commit()");

        }

        // Rollback transaction.

        /// <summary>
        /// Rolls back a transaction.
        /// </summary>
        public void Rollback()
        {
            UniTrace
                .EnterIf(
                    UniTrace.UniTraceSwitch.TraceInfo,
                    "UniTransaction::Rollback()");
            // Sends token 3 through the same request path as Commit.
            ServerTransaction(UVI_TRANS_ROLLBACK);
            UniTrace
                .ExitIf(
                    UniTrace.UniTraceSwitch.TraceInfo,
                    "UniTransaction::Rollback()");

        }

        // Begin transaction.
        /// <summary>
        /// Begins a transaction.
        /// </summary>
        public void Begin()
        {
            UniTrace
                .EnterIf(
                    UniTrace.UniTraceSwitch.TraceInfo,
                    " UniTransaction::Begin()");
            // Sends token 1; the cached active flag is not updated here, so callers that need the
            // state must call IsActive afterwards.
            ServerTransaction(UVI_TRANS_START);
            UniTrace
                .ExitIf(
                    UniTrace.UniTraceSwitch.TraceInfo,
                    " UniTransaction::Begin()");

        }

        /// <summary>
        /// Gets the transaction level.
        /// </summary>
        /// <returns>
        /// The transaction level reported by the server.
        /// </returns>
        public int GetLevel()
        {
            lock (this)
            {
                UniTrace
                    .EnterIf(
                        UniTrace.UniTraceSwitch.TraceInfo,
                        "Enter UniTransaction::GetLevel()");
                // A command with status 1 or 2 raises the E_EXECUTE_IS_ACTIVE error before any
                // server query; a different status, or no command at all, lets the query go ahead.
                if (m_Session.UniCommand != null)
                {
                    int CommandStatus = m_Session.UniCommand.CommandStatus;
                    if (CommandStatus == 1
                        ||
                        CommandStatus == 2)
                    {
                        var exp =
                            new UniTransactionException(
                                UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_EXECUTE_IS_ACTIVE));
                        string assertStr = exp.Message
                            + " Source: "
                            + exp.Source
                            + " Method: "
                            + exp.TargetSite;

                        UniTrace
                            .WriteLineIf(
                                UniTrace.UniTraceSwitch.TraceError,
                                assertStr);
                        throw exp;
                    }
                }
                try
                {
                    // Asks the session for value 11; the reply's string form is parsed as the
                    // level.
                    UniDynArray returnDynArray =
                        m_Session
                            .GetValue(UVI_AT_TRANSACTION_LEVEL);
                    UniTrace
                        .WriteLineIf(
                            UniTrace.UniTraceSwitch.TraceVerbose,
                            "UniTransaction::GetLevel() "
                                + returnDynArray);
                    UniTrace
                        .ExitIf(
                            UniTrace.UniTraceSwitch.TraceInfo,
                            "UniTransaction::GetLevel()");
                    // Convert.ToInt32 parses the reply text, so a reply of "2" gives 2; a reply
                    // that is not numeric raises a FormatException, which the catch below does not
                    // convert.
                    return Convert
                        .ToInt32(returnDynArray.ToString());
                }
                catch (UniSessionException exp)
                {
                    UniTrace.WriteLineIf(
                        UniTrace.UniTraceSwitch.TraceError,
                        exp.Message);
                    // Only session errors are wrapped, and only their message is kept; the
                    // UniTransactionException message constructor then takes ErrorCode from an
                    // "ErrorCode=" pattern in that text, or -1 if there is none.
                    throw new UniTransactionException(exp.Message);
                }
            }
        }

        /// <summary>
        /// Returns whether transaction is active.
        /// </summary>
        /// <returns>
        /// The transaction status.
        /// </returns>
        /// <exception cref="UniTransactionException">
        /// </exception>
        public bool IsActive()
        {
            lock (this)
            {
                UniTrace
                    .EnterIf(
                        UniTrace.UniTraceSwitch.TraceInfo,
                        " UniTransaction::IsActive()");
                // This is the same busy-command check as in GetLevel, done before asking the
                // server.
                if (m_Session.UniCommand != null)
                {
                    int CommandStatus =
                        m_Session.UniCommand.CommandStatus;
                    if (CommandStatus == 1
                        ||
                        CommandStatus == 2)
                    {
                        var exp =
                            new UniTransactionException(
                                UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_EXECUTE_IS_ACTIVE));
                        string assertStr = exp.Message
                            + " Source: "
                            + exp.Source
                            + " Method: "
                            + exp.TargetSite;
                        UniTrace
                            .WriteLineIf(
                                UniTrace.UniTraceSwitch.TraceError,
                                assertStr);
                        throw exp;
                    }
                }
                UniDynArray returnDynArray;
                try
                {
                    // Asks the session for value 5; the reply is used only for whether it is
                    // empty.
                    returnDynArray =
                        m_Session
                            .GetValue(UVI_AT_TRANSACTION);
                }
                catch (UniSessionException exp)
                {
                    throw new UniTransactionException(exp.Message);
                }
                // The reply is not parsed: an empty string means inactive, and any text at all,
                // even "0", means active.
                if (returnDynArray.ToString().Length != 0)
                {
                    m_IsTransActive = true;
                }
                else
                {
                    m_IsTransActive = false;
                }
                UniTrace
                    .WriteLineIf(
                        UniTrace.UniTraceSwitch.TraceVerbose,
                        "UniTransaction::IsActive() "
                            + Convert.ToString(m_IsTransActive));

                UniTrace
                    .ExitIf(
                        UniTrace.UniTraceSwitch.TraceInfo,
                        " UniTransaction::IsActive()");
                // The result is returned and also cached in m_IsTransActive.
                return m_IsTransActive;

            }
        }

        /// <summary>
        /// Handles the transaction and whether or not the command
        /// is busy and collisions.
        /// </summary>
        /// <param name="aKey">
        /// The transaction token.
        /// </param>
        /// <returns>
        /// An int.
        /// </returns>
        private int ServerTransaction(int aKey)
        {
            // Declared outside the try so that the finally block can release the monitor taken on
            // the outgoing message.
            UniRPCPMessage outMsg = null;
            lock (this)
            {
                UniTrace
                    .EnterIf(
                        UniTrace.UniTraceSwitch.TraceInfo,
                        "UniTransaction::ServerTransaction( int aKey )");
                // This is the same busy-command check; when it passes, the command text is traced
                // before the request is sent.
                if (m_Session.UniCommand != null)
                {
                    int CommandStatus =
                        m_Session.UniCommand.CommandStatus;
                    if (CommandStatus == 1
                        ||
                        CommandStatus == 2)
                    {
                        var exp =
                            new UniTransactionException(
                                UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_EXECUTE_IS_ACTIVE));
                        string assertStr = exp.Message
                            + " Source: "
                            + exp.Source
                            + " Method: "
                            + exp.TargetSite;
                        UniTrace
                            .WriteLineIf(
                                UniTrace.UniTraceSwitch.TraceError,
                                assertStr);
                        throw exp;
                    }
                    UniTrace
                        .WriteLineIf(
                            UniTrace.UniTraceSwitch.TraceInfo,
                            "Command Text in UniTransaction::ServerTransaction( int aKey )"
                                + m_Session.UniCommand.Command);
                }
                try
                {
                    // The in and out packets belong to the session's connection, not to this
                    // object, so lock(this) alone does not keep other users of the connection off
                    // them.
                    UniRPCPacket inPacket =
                        m_Session.UniRPCConnection.InPacket;
                    UniRPCPacket outPacket =
                        m_Session.UniRPCConnection.OutPacket;
                    outMsg = outPacket.UniRPCPMessage;
                    // The monitor on the outgoing message guards the write, call and read sequence
                    // against other objects that use the same connection; the finally block
                    // releases it on both success and failure.
                    System.Threading.Monitor.Enter(outMsg);
                    // Setup the write transaction
                    // Setup the RPC "write exec"
                    outPacket.UniRPCPMessage

                        .WriteInteger(
                            0,
                            57);
                    // Slot 0 was just set to 57 and slot 1 now carries the begin, commit or
                    // rollback token; these two integers are the whole request.
                    outPacket.UniRPCPMessage.WriteInteger(
                        1,
                        aKey);
                    // Sends the outgoing message using the encryption byte saved at construction;
                    // the reply is then read from inPacket.
                    m_Session.UniRPCConnection.Call(
                        (byte)m_FileEncryptionType);

                    // Slot 0 of the reply is the server's return code for the request.
                    m_UniReturnCode = inPacket.UniRPCPMessage
                        .ReadInteger(
                            0);

                    if (m_UniReturnCode !=
                        0)
                    {
                        m_UniTransactionStatus = inPacket
                            .UniRPCPMessage.ReadInteger(
                                0);
                        // The exception message is looked up from the server's return code, so the
                        // caller can tell a failed begin, commit or rollback from a lost
                        // connection.
                        throw new UniTransactionException(UniErrorMessage.GetErrorMessage(m_UniReturnCode));

                    }
                    else
                    {
                        m_UniTransactionStatus = 0;
                    }
                    UniTrace
                        .WriteLineIf(
                            UniTrace.UniTraceSwitch.TraceVerbose,
                            "UniTransaction::ServerTransaction( int aKey ) "
                                + m_UniReturnCode);
                    UniTrace
                        .ExitIf(
                            UniTrace.UniTraceSwitch.TraceInfo,
                            " UniTransaction::ServerTransaction( int aKey )");
                    // Returns 0 on success, because a nonzero code has already thrown; Begin,
                    // Commit and Rollback ignore the value.
                    return m_UniReturnCode;
                }
                catch (UniRPCConnectionException osce)
                {
                    UniTrace
                        .WriteLineIf(
                            UniTrace.UniTraceSwitch.TraceError,
                            osce.Message);
                    // A connection failure is flagged on the session before it is rethrown as a
                    // UniTransactionException carrying the same message.
                    m_Session.IsRPCError = true;
                    throw new UniTransactionException(
                        osce.Message);

                }
                finally
                {
                    // make sure the packet is released
                    System.Threading.Monitor.Exit(outMsg);
                }
            }
        }
    }
}
