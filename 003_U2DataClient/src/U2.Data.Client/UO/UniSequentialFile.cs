/*
 * Wraps one sequential file on the server and reaches it through the session's UniRPC connection;
 * the constructor stores the file and record names and opens the file straight away, and every
 * later request carries the handle that Open received. Apart from Open, each RPC method follows
 * the same path: lock this object, run CheckEntryConditions, lock the connection's outbound
 * message, fill numbered slots, call the server with the file's encryption type, then read a
 * return code from slot 0 of the inbound message. A zero code lets the method read status or data
 * from the later slots, while any other code becomes a UniSequentialFileException carrying the
 * looked-up message. Connection failures also set IsRPCError on the session. The handle, the open
 * flag and the status value are shared between calls: Close clears the first two, and ReadBlk
 * loops on the status, while the exception type at the end pulls a numeric ErrorCode out of its
 * message text when one is embedded.
 */
using System;
using System.Collections.Generic;

using U2.Data.Client.Common; // For UniTrace
using U2.Data.Client.U2Abstract;
using U2.Data.Client.Unirpc; // For UniRPC calls

namespace U2.Data.Client.UO
{
    /// <summary>
    /// Provides methods for the UniSequentialFile class
    /// </summary>
    public sealed class UniSequentialFile : U2Root
    {
        /// <summary>
        /// Server handle taken from slot 2 of a successful Open reply; every later request sends it
        /// in slot 1, and a successful Close sets it back to 0.
        /// </summary>
        private int m_UniSeqFileHandle;
        /// <summary>
        /// Holds the most recent result of ReadBlk or ReadLine; each read replaces it with a new
        /// UniDynArray and returns that same object to the caller.
        /// </summary>
        private UniDynArray m_UniSeqReturnString;
        /// <summary>
        /// Sent in slot 1 of the open request, and joined with the record name as "file:record" in
        /// the closed-file error raised by CheckEntryConditions.
        /// </summary>
        private string m_UniSeqFileName = "";
        /// <summary>
        /// Sent in slot 2 of the open request, and used as the right-hand part of the "file:record"
        /// text in the closed-file error.
        /// </summary>
        private string m_UniSeqRecordName = "";
        /// <summary>
        /// Integer form of the constructor's bool, 1 for true and 0 for false, sent in slot 3 of
        /// the open request.
        /// </summary>
        private int m_UniSeqCreateFlag;
        /// <summary>
        /// Backing value of ReadSize. Zero makes ReadBlk request 8192 bytes per call and gather
        /// chunks until the status changes; any positive value makes ReadBlk send a single request
        /// of that size.
        /// </summary>
        private int m_UniSeqBlockSize;
        /// <summary>
        /// Return code from slot 0 of the latest reply; it stays -1 until the first reply arrives.
        /// </summary>
        private int m_UniSeqReturnCode = -1;
        /// <summary>
        /// Last timeout given to the TimeOut setter, clamped to 0 or more; the getter returns it
        /// without asking the server.
        /// </summary>
        private int m_UniSeqTimeout;
        /// <summary>
        /// True only from a successful Open reply until a successful Close reply;
        /// CheckEntryConditions reads it through IsFileOpen.
        /// </summary>
        private bool m_IsFileOpen;
        /// <summary>
        /// Session whose connection packets carry every request; the constructor rejects null, so
        /// no later method checks it again.
        /// </summary>
        private UniSession m_Session;
        /// <summary>
        /// Status read from slot 1 of successful replies. CheckEntryConditions sets it to 0 before
        /// a request and to -1 when it rejects a closed file, and ReadBlk keeps looping while it
        /// stays 0.
        /// </summary>
        private int m_UniSeqStatus;
        /// <summary>
        /// Copied from the session once, then cast to byte for every Call; the EncryptionType
        /// setter changes it for later requests only.
        /// </summary>
        private int m_FileEncryptionType;
        //
        // Constructor
        //
        // INPUT
        // UniSession - a Connectd Session
        // String     - File Name
        // String     - Record ID
        // boolean    - true if this is the first read or write from the file or create a new file for output
        //
        // OUTPUT
        // Throws a UniSequentialFileException on failure
        //
        internal UniSequentialFile(UniSession pSession, string pFileName, string pRecordID, bool pCreateFlag)
        {
            // The instance lock is held while Open runs, and Open takes the same lock again;
            // Monitor locks are re-entrant, so this does not block.
            lock (this)
            {
                UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo,
                    " UniSequentialFile::UniSequentialFile(UniSession pSession, string pFileName,string pRecordID,bool pCreateFlag)");

                // A null session is rejected before any field is set, because every RPC method
                // dereferences m_Session without checking it.
                if (pSession == null)
                {
                    UniSequentialFileException ex = new UniSequentialFileException(UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_UVR_NO_SESSION));

                    String TraceMsg = ex.Message + " Source: " + ex.Source + " Method: " + ex.TargetSite;
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, TraceMsg);
                    throw ex;
                }

                m_Session = pSession;
                m_UniSeqFileName = pFileName;
                m_UniSeqRecordName = pRecordID;
                // The session's encryption type is copied as an int, so later changes on the
                // session do not change this file's value.
                m_FileEncryptionType = pSession.EncryptionType;
                // The file counts as closed, with handle 0 and no timeout or block size, until
                // Open below succeeds.
                m_IsFileOpen = false;
                m_UniSeqTimeout = 0;
                m_UniSeqBlockSize = 0;
                m_UniSeqFileHandle = 0;

                // Turns the bool into the integer the open request carries in slot 3: true gives 1
                // and false gives 0.
                if (pCreateFlag)
                {
                    m_UniSeqCreateFlag = 1;
                }
                else
                {
                    m_UniSeqCreateFlag = 0;
                }

                // The file is opened during construction. A nonzero server code or a connection
                // failure makes Open throw, so the exception leaves the constructor and no
                // instance is produced.
                Open();

                UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo,
                    " UniSequentialFile::UniSequentialFile(UniSession pSession, string pFileName,string pRecordID,bool pCreateFlag)");

            }
        }

        //
        // PUBLIC
        // Opens a Sequential file
        //
        // INPUT
        //     NONE
        //
        // OUPUT
        //     NONE
        //
        public void Open()
        {
            // Declared outside the try block so the finally block can release the same message
            // object that was entered.
            UniRPCPMessage uniRPCPMessage = null;
            lock (this)
            {
                // Open does not call CheckEntryConditions, so it runs whatever IsFileOpen says. A
                // success replaces the handle and status with the server's new values.
                try
                {
                    UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSequentialFile::Open()");
                    // The inbound and outbound packets belong to the session's connection and are
                    // reused by every request; the reply is read from InPacket after Call returns.
                    UniRPCPacket inboundPacket = m_Session.UniRPCConnection.InPacket;
                    UniRPCPacket outboundPacket = m_Session.UniRPCConnection.OutPacket;
                    uniRPCPMessage = outboundPacket.UniRPCPMessage;
                    // Locking the outbound message stops other code that locks the same object
                    // from writing its slots between this request's writes and the reading of its
                    // reply.
                    System.Threading.Monitor.Enter(uniRPCPMessage);
                    // A fixed value goes in slot 0 and the arguments in slots 1 to 3; both names
                    // are encoded with the session's UOEncoding before they are written.
                    outboundPacket.UniRPCPMessage.WriteInteger(0, 35);
                    outboundPacket.UniRPCPMessage.WriteByteArray(1, UniCodeStringToByteArray(m_UniSeqFileName, m_Session.UOEncoding));
                    outboundPacket.UniRPCPMessage.WriteByteArray(2, UniCodeStringToByteArray(m_UniSeqRecordName, m_Session.UOEncoding));
                    outboundPacket.UniRPCPMessage.WriteInteger(3, m_UniSeqCreateFlag);

                    // Call sends the outbound message and fills the inbound one. In an unchecked
                    // context the (byte) cast keeps only the low eight bits of the encryption
                    // type.
                    m_Session.UniRPCConnection.Call((byte)m_FileEncryptionType);

                    // A zero code means success, and only then do slots 1 and 2 hold the status
                    // and the handle.
                    m_UniSeqReturnCode = inboundPacket.UniRPCPMessage.ReadInteger(0);
                    if (m_UniSeqReturnCode == 0)
                    {
                        m_UniSeqStatus = inboundPacket.UniRPCPMessage.ReadInteger(1);
                        m_UniSeqFileHandle = inboundPacket.UniRPCPMessage.ReadInteger(2);
                        // The open flag is set only after the handle is stored, so passing the
                        // open check in CheckEntryConditions implies a handle that came from the
                        // server.
                        m_IsFileOpen = true;
                    }
                    else
                    {
                        // This exception is not a UniRPCConnectionException, so it skips the catch
                        // below and leaves through the finally block with its server message
                        // intact.
                        UniSequentialFileException ex = new UniSequentialFileException(UniErrorMessage.GetErrorMessage(m_UniSeqReturnCode));
                        String TraceMsg = ex.Message + " Source: " + ex.Source + " Method: " + ex.TargetSite;
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, TraceMsg);
                        throw ex;
                    }
                }
                catch (UniRPCConnectionException ex)
                {
                    // A transport failure marks the session with IsRPCError and is rethrown as
                    // UniSequentialFileException carrying only the message, so callers handle a
                    // single exception type.
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, ex.Message);
                    m_Session.IsRPCError = true;
                    throw new UniSequentialFileException(ex.Message);
                }
                finally
                {
                    // Releases the message lock on every path, including the exceptions thrown
                    // above.
                    System.Threading.Monitor.Exit(uniRPCPMessage);
                }
                UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSequentialFile::Open()");
            }
        }

        //
        // PUBLIC
        // CLoses a Sequential file
        //
        // INPUT
        //  NONE
        //
        // OUTPUT
        //  NONE
        //
        public void Close()
        {
            UniRPCPMessage uniRPCPMessage = null;
            lock (this)
            {
                UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSequentialFile::Close()");
                // A closed file throws here with the status set to -1, before the message lock is
                // taken.
                CheckEntryConditions(true); // Conditions to make RPC calls
                try
                {
                    UniRPCPacket inboundPacket = m_Session.UniRPCConnection.InPacket;
                    UniRPCPacket outboundPacket = m_Session.UniRPCConnection.OutPacket;
                    uniRPCPMessage = outboundPacket.UniRPCPMessage;
                    System.Threading.Monitor.Enter(uniRPCPMessage);
                    // The close request carries only a fixed slot-0 value and the handle in slot
                    // 1.
                    outboundPacket.UniRPCPMessage.WriteInteger(0, 6);
                    outboundPacket.UniRPCPMessage.WriteInteger(1, m_UniSeqFileHandle);

                    m_Session.UniRPCConnection.Call((byte)m_FileEncryptionType);

                    m_UniSeqReturnCode = inboundPacket.UniRPCPMessage.ReadInteger(0);
                    // On success the handle is cleared and the file marked closed, so a second
                    // Close then fails in CheckEntryConditions. On a nonzero code the file stays
                    // marked open and Close can be tried again.
                    if (m_UniSeqReturnCode == 0)
                    {
                        m_IsFileOpen = false;
                        m_UniSeqFileHandle = 0;
                    }
                    else
                    {
                        UniSequentialFileException ex = new UniSequentialFileException(UniErrorMessage.GetErrorMessage(m_UniSeqReturnCode));
                        String TraceMsg = ex.Message + " Source: " + ex.Source + " Method: " + ex.TargetSite;
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, TraceMsg);
                        throw ex;
                    }
                }
                catch (UniRPCConnectionException ex)
                {
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, ex.Message);
                    m_Session.IsRPCError = true;
                    throw new UniSequentialFileException(ex.Message);
                }
                finally
                {
                    System.Threading.Monitor.Exit(uniRPCPMessage);
                }
                UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSequentialFile::Close()");
            }
        }

        //
        // PUBLIC
        // Positions the file pointer.
        //
        // INPUT
        // aRelPos    - Relative to one of three positions in the file.
        //                0: Start of file
        //                1: Current location
        //                2: End of file
        // aOffset    - Bytes to move (can be negative)
        //
        // OUTPUT
        //  NONE
        //
        public void FileSeek(int aRelPos, int aOffset)
        {
            UniRPCPMessage uniRPCPMessage = null;
            lock (this)
            {
                UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSequentialFile::FileSeek( int aRelPos, int aOffset )");

                // The position mode is checked before anything else. For example, FileSeek(3, 10)
                // throws the E_EINVAL message without contacting the server, while a negative
                // aOffset passes through unchanged.
                if (aRelPos < 0 || aRelPos > 2)
                {
                    UniSequentialFileException ex = new UniSequentialFileException(UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_EINVAL));
                    String TraceMsg = ex.Message + " Source: " + ex.Source + " Method: " + ex.TargetSite;
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, TraceMsg);
                    throw ex;
                }

                // Passing false means a closed file does not throw here. The request still goes
                // out with the current handle, which is 0 after Close, and the server's return
                // code decides the outcome; an active command still throws.
                CheckEntryConditions(false); // Conditions to make RPC calls
                try
                {
                    UniRPCPacket inboundPacket = m_Session.UniRPCConnection.InPacket;
                    UniRPCPacket outboundPacket = m_Session.UniRPCConnection.OutPacket;
                    uniRPCPMessage = outboundPacket.UniRPCPMessage;
                    System.Threading.Monitor.Enter(uniRPCPMessage);
                    outboundPacket.UniRPCPMessage.WriteInteger(0, 47);
                    outboundPacket.UniRPCPMessage.WriteInteger(1, m_UniSeqFileHandle);
                    // The offset goes in slot 2 and the position mode in slot 3, the reverse of
                    // the parameter order.
                    outboundPacket.UniRPCPMessage.WriteInteger(2, aOffset);
                    outboundPacket.UniRPCPMessage.WriteInteger(3, aRelPos);

                    m_Session.UniRPCConnection.Call((byte)m_FileEncryptionType);

                    m_UniSeqReturnCode = inboundPacket.UniRPCPMessage.ReadInteger(0);
                    // A successful seek reads nothing beyond the return code, so the status keeps
                    // the 0 set by CheckEntryConditions.
                    if (m_UniSeqReturnCode != 0)
                    {
                        UniSequentialFileException ex = new UniSequentialFileException(UniErrorMessage.GetErrorMessage(m_UniSeqReturnCode));
                        String TraceMsg = ex.Message + " Source: " + ex.Source + " Method: " + ex.TargetSite;
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, TraceMsg);
                        throw ex;
                    }
                }
                catch (UniRPCConnectionException ex)
                {
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, ex.Message);
                    m_Session.IsRPCError = true;
                    throw new UniSequentialFileException(ex.Message);
                }
                finally
                {
                    System.Threading.Monitor.Exit(uniRPCPMessage);
                }
                UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSequentialFile::FileSeek( int aRelPos, int aOffset )");
            }
        }

        //
        // PUBLIC
        // Reads a block of data from an open Sequential file.
        //
        // INPUT
        //  NONE
        //
        // OUTPUT
        //  UniDynArray - Block read from file
        public UniDynArray ReadBlk()
        {
            UniRPCPMessage uniRPCPMessage = null;
            lock (this)
            {
                UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSequentialFile::ReadBlk()");
                CheckEntryConditions(true); // Conditions to make RPC calls
                try
                {
                    UniRPCPacket inboundPacket = m_Session.UniRPCConnection.InPacket;
                    UniRPCPacket outboundPacket = m_Session.UniRPCConnection.OutPacket;
                    uniRPCPMessage = outboundPacket.UniRPCPMessage;
                    System.Threading.Monitor.Enter(uniRPCPMessage);
                    outboundPacket.UniRPCPMessage.WriteInteger(0, 38);
                    outboundPacket.UniRPCPMessage.WriteInteger(1, m_UniSeqFileHandle);

                    // The request size is chosen once. For example, ReadSize 100 asks for 100
                    // bytes, while ReadSize 0 asks for 8192 bytes on each call.
                    int vReadSize = 0;
                    if (m_UniSeqBlockSize != 0)
                    {
                        vReadSize = m_UniSeqBlockSize;
                    }
                    else
                    {
                        vReadSize = 8192;
                    }

                    // The request is built once, before the loop; each pass calls Call again
                    // without rewriting these slots.
                    outboundPacket.UniRPCPMessage.WriteInteger(2, vReadSize);

                    // Gathers the chunks in zero-ReadSize mode, in the order the replies arrive.
                    List<byte> vByteArray = new List<byte>();
                    // CheckEntryConditions has just set the status to 0, so the loop runs at least
                    // once; it ends after a reply reports a nonzero status.
                    while (m_UniSeqStatus == 0)
                    {

                        m_Session.UniRPCConnection.Call((byte)m_FileEncryptionType);

                        m_UniSeqReturnCode = inboundPacket.UniRPCPMessage.ReadInteger(0);
                        if (m_UniSeqReturnCode == 0)
                        {

                            m_UniSeqStatus = inboundPacket.UniRPCPMessage.ReadInteger(1);

                            // When ReadSize is set, the first successful reply is returned as it
                            // is, whatever status it carries, and no further calls are made.
                            if (m_UniSeqBlockSize != 0)
                            {
                                byte[] vUniCodeByteArray1 = inboundPacket.UniRPCPMessage.ReadByteArray(2);
                                m_UniSeqReturnString = new UniDynArray(m_Session, vUniCodeByteArray1);
                                UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose, "UniSequentialFile::ReadBlk() " +
                                                     m_UniSeqReturnString.ToString());
                                UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSequentialFile::ReadBlk()");
                                return m_UniSeqReturnString;
                            }
                            else
                            {
                                // The status is read before the data, so the block that arrives
                                // with the ending status is still appended. For example, replies
                                // of 8192, 8192 and 300 bytes with statuses 0, 0 and nonzero give
                                // a 16684-byte result.
                                byte[] block = inboundPacket.UniRPCPMessage.ReadByteArray(2);
                                vByteArray.AddRange(block);
                            }
                        }
                        else
                        {
                            // A nonzero code in any pass throws, and the bytes gathered in earlier
                            // passes are dropped.
                            UniSequentialFileException ex =
                                new UniSequentialFileException(UniErrorMessage.GetErrorMessage(m_UniSeqReturnCode));
                            String TraceMsg = ex.Message + " Source: " + ex.Source + " Method: " + ex.TargetSite;
                            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, TraceMsg);
                            throw ex;
                        }
                    }
                    // The gathered bytes are copied into an exact-size array, because the
                    // UniDynArray constructor takes a byte array.
                    byte[] vUniCodeByteArray = new byte[vByteArray.Count];

                    vByteArray.CopyTo(vUniCodeByteArray, 0);
                    m_UniSeqReturnString = new UniDynArray(m_Session, vUniCodeByteArray);
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose,
                        "UniSequentialFile::ReadBlk() " + m_UniSeqReturnString.ToString());
                    UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSequentialFile::ReadBlk()");
                    return m_UniSeqReturnString;
                }
                catch (UniRPCConnectionException ex)
                {
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, ex.Message);
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, ex.Message);
                    m_Session.IsRPCError = true;
                    throw new UniSequentialFileException(ex.Message);
                }
                finally
                {
                    // The finally block also runs on both return paths, so the message lock is
                    // released after the result is built.
                    System.Threading.Monitor.Exit(uniRPCPMessage);
                }
            }
        }

        //
        // PUBLIC
        // Reads a delimited line of data from an open Sequential file.
        //
        // INPUT
        //  NONE
        //
        // OUTPUT
        //  UniDynArray - Line read from file

        public UniDynArray ReadLine()
        {
            UniRPCPMessage uniRPCPMessage = null;
            lock (this)
            {
                UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSequentialFile::ReadLine()");
                CheckEntryConditions(true); // Conditions to make RPC calls
                try
                {
                    UniRPCPacket inboundPacket = m_Session.UniRPCConnection.InPacket;
                    UniRPCPacket outboundPacket = m_Session.UniRPCConnection.OutPacket;
                    uniRPCPMessage = outboundPacket.UniRPCPMessage;
                    System.Threading.Monitor.Enter(uniRPCPMessage);
                    // Unlike ReadBlk, this is a single request and reply with no size argument and
                    // no loop.
                    outboundPacket.UniRPCPMessage.WriteInteger(0, 41);
                    outboundPacket.UniRPCPMessage.WriteInteger(1, m_UniSeqFileHandle);

                    m_Session.UniRPCConnection.Call((byte)m_FileEncryptionType);

                    m_UniSeqReturnCode = inboundPacket.UniRPCPMessage.ReadInteger(0);
                    if (m_UniSeqReturnCode == 0)
                    {
                        // The status from slot 1 is kept so callers can read it through
                        // UniSequentialStatus after the line is returned.
                        m_UniSeqStatus = inboundPacket.UniRPCPMessage.ReadInteger(1);
                        byte[] vUniCodeByteArray = inboundPacket.UniRPCPMessage.ReadByteArray(2);
                        m_UniSeqReturnString = new UniDynArray(m_Session, vUniCodeByteArray);

                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose,
                            "UniSequentialFile::ReadLine() " + m_UniSeqReturnString.ToString());
                        UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSequentialFile::ReadLine()");
                        return m_UniSeqReturnString;
                    }
                    else
                    {
                        // A failing reply resets the status to 0 before throwing, so
                        // UniSequentialStatus then reads 0 rather than the previous reply's
                        // status.
                        m_UniSeqStatus = 0;
                        UniSequentialFileException ex =
                            new UniSequentialFileException(UniErrorMessage.GetErrorMessage(m_UniSeqReturnCode));
                        String TraceMsg = ex.Message + " Source: " + ex.Source + " Method: " + ex.TargetSite;
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, TraceMsg);
                        throw ex;
                    }
                }
                catch (UniRPCConnectionException ex)
                {
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, ex.Message);
                    m_Session.IsRPCError = true;
                    throw new UniSequentialFileException(ex.Message);
                }
                finally
                {
                    System.Threading.Monitor.Exit(uniRPCPMessage);
                }
            }
        }
        //
        // PUBLIC
        // Writes a block of data to a Sequential file.
        //
        // INPUT
        //  String -    block
        //
        // OUTPUT
        //  NONE
        //
        public void WriteBlk(string aString)
        {
            lock (this)
            {
                // The string is wrapped in a UniDynArray tied to the session, so its bytes come
                // from the same ToByteArray path as the other overload. The nested lock is
                // re-entrant.
                UniDynArray vUniDynarray = new UniDynArray(m_Session, aString);
                WriteBlk(vUniDynarray);
            }
        }

        //
        // PUBLIC
        // Writes a block of data to a Sequential file.
        //
        // INPUT
        //  UniDynArray -    block
        //
        // OUTPUT
        //  NONE
        //
        public void WriteBlk(UniDynArray aString)
        {
            UniRPCPMessage uniRPCPMessage = null;
            lock (this)
            {
                UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, "UniSequentialFile::WriteBlk( string  aString )");
                // A closed file or an active command throws here, before any message slot is
                // written.
                CheckEntryConditions(true); // Conditions to make RPC calls
                try
                {
                    UniRPCPacket inboundPacket = m_Session.UniRPCConnection.InPacket;
                    UniRPCPacket outboundPacket = m_Session.UniRPCConnection.OutPacket;
                    uniRPCPMessage = outboundPacket.UniRPCPMessage;
                    System.Threading.Monitor.Enter(uniRPCPMessage);
                    outboundPacket.UniRPCPMessage.WriteInteger(0, 62);
                    outboundPacket.UniRPCPMessage.WriteInteger(1, m_UniSeqFileHandle);
                    // The payload goes in slot 2 as the UniDynArray's bytes. A null aString throws
                    // NullReferenceException inside the message lock, and the finally block still
                    // releases it.
                    outboundPacket.UniRPCPMessage.WriteByteArray(2, aString.ToByteArray());

                    m_Session.UniRPCConnection.Call((byte)m_FileEncryptionType);

                    m_UniSeqReturnCode = inboundPacket.UniRPCPMessage.ReadInteger(0);
                    if (m_UniSeqReturnCode == 0)
                    {
                        // A successful write still returns a status in slot 1, which
                        // UniSequentialStatus exposes.
                        m_UniSeqStatus = inboundPacket.UniRPCPMessage.ReadInteger(1);
                    }
                    else
                    {
                        // As in ReadLine, a failing reply resets the status to 0 before the
                        // exception is thrown.
                        m_UniSeqStatus = 0;
                        UniSequentialFileException ex =
                            new UniSequentialFileException(UniErrorMessage.GetErrorMessage(m_UniSeqReturnCode));
                        String TraceMsg = ex.Message + " Source: " + ex.Source + " Method: " + ex.TargetSite;
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, TraceMsg);
                        throw ex;
                    }
                }
                catch (UniRPCConnectionException ex)
                {
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, ex.Message);
                    m_Session.IsRPCError = true;
                    throw new UniSequentialFileException(ex.Message);
                }
                finally
                {
                    System.Threading.Monitor.Exit(uniRPCPMessage);
                }
                UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, "UniSequentialFile::WriteBlk( string  aString )");
            }
        }

        //
        // PUBLIC
        // Writes a block of data to a Sequential file using a string type
        //
        // INPUT
        //  String - line
        //
        // OUTPUT
        //  NONE
        public void WriteLine(string aString)
        {
            lock (this)
            {
                // Wraps the string the same way as the string overload of WriteBlk, then relies on
                // the re-entrant instance lock for the nested call.
                UniDynArray vUniDynarray = new UniDynArray(m_Session, aString);
                WriteLine(vUniDynarray);
            }
        }
        //
        // PUBLIC
        // Writes a block of data to a Sequential file.
        //
        // INPUT
        //  UniDynArray - line
        //
        // OUTPUT
        //  NONE
        //
        public void WriteLine(UniDynArray aString)
        {
            UniRPCPMessage uniRPCPMessage = null;
            lock (this)
            {
                UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSequentialFile::WriteLine( string  aString )");
                CheckEntryConditions(true); // Conditions to make RPC calls
                try
                {
                    UniRPCPacket inboundPacket = m_Session.UniRPCConnection.InPacket;
                    UniRPCPacket outboundPacket = m_Session.UniRPCConnection.OutPacket;
                    uniRPCPMessage = outboundPacket.UniRPCPMessage;
                    System.Threading.Monitor.Enter(uniRPCPMessage);
                    // Same slot layout as WriteBlk; only the fixed value in slot 0 differs.
                    outboundPacket.UniRPCPMessage.WriteInteger(0, 64);
                    outboundPacket.UniRPCPMessage.WriteInteger(1, m_UniSeqFileHandle);
                    outboundPacket.UniRPCPMessage.WriteByteArray(2, aString.ToByteArray());
                    m_Session.UniRPCConnection.Call((byte)m_FileEncryptionType);
                    m_UniSeqReturnCode = inboundPacket.UniRPCPMessage.ReadInteger(0);
                    if (m_UniSeqReturnCode == 0)
                    {
                        m_UniSeqStatus = inboundPacket.UniRPCPMessage.ReadInteger(1);
                    }
                    else
                    {
                        // A failing reply leaves the status at 0, matching WriteBlk and ReadLine.
                        m_UniSeqStatus = 0;
                        UniSequentialFileException ex =
                            new UniSequentialFileException(UniErrorMessage.GetErrorMessage(m_UniSeqReturnCode));
                        String TraceMsg = ex.Message + " Source: " + ex.Source + " Method: " + ex.TargetSite;
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, TraceMsg);
                        throw ex;
                    }
                }
                catch (UniRPCConnectionException ex)
                {
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, ex.Message);
                    m_Session.IsRPCError = true;
                    throw new UniSequentialFileException(ex.Message);
                }
                finally
                {
                    System.Threading.Monitor.Exit(uniRPCPMessage);
                }
                UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSequentialFile::WriteLine( string  aString )");
            }
        }
        //
        // PUBLIC
        // Write an end of file mark on a Sequential file.
        //
        // INPUT
        //  NONE
        //
        // OUPUT
        //  NONE
        //
        public void WriteEOF()
        {
            UniRPCPMessage uniRPCPMessage = null;
            lock (this)
            {
                UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSequentialFile::WriteEOF()");
                CheckEntryConditions(true); // Conditions to make RPC calls
                try
                {
                    UniRPCPacket inboundPacket = m_Session.UniRPCConnection.InPacket;
                    UniRPCPacket outboundPacket = m_Session.UniRPCConnection.OutPacket;
                    uniRPCPMessage = outboundPacket.UniRPCPMessage;
                    System.Threading.Monitor.Enter(uniRPCPMessage);
                    // Only the handle is sent; the request carries no data.
                    outboundPacket.UniRPCPMessage.WriteInteger(0, 60);
                    outboundPacket.UniRPCPMessage.WriteInteger(1, m_UniSeqFileHandle);

                    m_Session.UniRPCConnection.Call((byte)m_FileEncryptionType);

                    m_UniSeqReturnCode = inboundPacket.UniRPCPMessage.ReadInteger(0);
                    // A success reads no status, so UniSequentialStatus keeps the 0 set by
                    // CheckEntryConditions.
                    if (m_UniSeqReturnCode != 0)
                    {
                        UniSequentialFileException ex =
                            new UniSequentialFileException(UniErrorMessage.GetErrorMessage(m_UniSeqReturnCode));
                        String TraceMsg = ex.Message + " Source: " + ex.Source + " Method: " + ex.TargetSite;
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, TraceMsg);
                        throw ex;
                    }
                }
                catch (UniRPCConnectionException ex)
                {
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, ex.Message);
                    m_Session.IsRPCError = true;
                    throw new UniSequentialFileException(ex.Message);
                }
                finally
                {
                    System.Threading.Monitor.Exit(uniRPCPMessage);
                }
                UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSequentialFile::WriteEOF()");
            }
        }

        //
        // Determines whether the file is open
        // Indicates true if the file is open
        //
        public bool IsFileOpen
        {
            // Read without taking the instance lock; the value changes only inside Open and Close.
            get { return m_IsFileOpen; }
        }


        //
        // Determines the block size of this UniSequentialFile
        // Indicates the number of bytes of a Sequential file for the ReadBlk.
        //
        public int ReadSize
        {
            // Returns the stored size, which the setter has already clamped to 0 or more.
            get { return m_UniSeqBlockSize; }
            set
            {
                lock (this)
                {
                    // Negative sizes are clamped. For example, ReadSize = -5 stores 0, which sends
                    // ReadBlk into its gathering mode with 8192-byte requests; the setter makes no
                    // server call.
                    if (value < 0)
                        value = 0;
                    m_UniSeqBlockSize = value;
                }
            }
        }
        //
        // Determines the file EncryptionType of this UniSequentialFile
        // Indicates EncryptionType of the file
        //
        public int EncryptionType
        {
            get { return m_FileEncryptionType; }
            set
            {
                // Not validated; only the low eight bits take effect through the byte cast in the
                // next Call.
                m_FileEncryptionType = value;
            }
        }
        //
        // Represents UniSequentialStatus value for file
        //
        public int UniSequentialStatus
        {
            get { return m_UniSeqStatus; }
            set
            {
                // Written directly. The next operation that passes CheckEntryConditions overwrites
                // it with 0, so a value set here is only seen before that point.
                m_UniSeqStatus = value;
            }
        }
        //
        // Determines the file timeout value of this UniSequentialFile
        // Indicates any timeout for the file reads and writes.
        //
        // OUTPUT: 
        // Setting the value throws a UniSequentialFileException on failure.
        public int TimeOut
        {
            set
            {
                UniRPCPMessage uniRPCPMessage = null;
                lock (this)
                {
                    // The entry trace shows the previous timeout, because the field has not been
                    // updated yet.
                    UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, "  UniSequentialFile::TimeOut Property " + m_UniSeqTimeout.ToString());
                    // A closed file throws before the new value is stored.
                    CheckEntryConditions(true); // Conditions to make RPC calls
                    // Negative timeouts are clamped, so setting -1 sends 0 to the server.
                    if (value < 0)
                        value = 0;
                    // The field is updated before the server call, so after a nonzero return code
                    // the getter still reports the new value.
                    m_UniSeqTimeout = value;
                    try
                    {
                        UniRPCPacket inboundPacket = m_Session.UniRPCConnection.InPacket;
                        UniRPCPacket outboundPacket = m_Session.UniRPCConnection.OutPacket;
                        uniRPCPMessage = outboundPacket.UniRPCPMessage;
                        System.Threading.Monitor.Enter(uniRPCPMessage);
                        // The handle goes in slot 1 and the clamped timeout in slot 2.
                        outboundPacket.UniRPCPMessage.WriteInteger(0, 55);
                        outboundPacket.UniRPCPMessage.WriteInteger(1, m_UniSeqFileHandle);
                        outboundPacket.UniRPCPMessage.WriteInteger(2, m_UniSeqTimeout);

                        m_Session.UniRPCConnection.Call((byte)m_FileEncryptionType);

                        m_UniSeqReturnCode = inboundPacket.UniRPCPMessage.ReadInteger(0);
                        if (m_UniSeqReturnCode != 0)
                        {
                            UniSequentialFileException ex =
                                new UniSequentialFileException(UniErrorMessage.GetErrorMessage(m_UniSeqReturnCode));
                            String TraceMsg = ex.Message + " Source: " + ex.Source + " Method: " + ex.TargetSite;
                            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, TraceMsg);
                            throw ex;
                        }
                    }
                    catch (UniRPCConnectionException ex)
                    {
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, ex.Message);
                        m_Session.IsRPCError = true;
                        throw new UniSequentialFileException(ex.Message);
                    }
                    finally
                    {
                        System.Threading.Monitor.Exit(uniRPCPMessage);
                    }
                    UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, "  UniSequentialFile::TimeOut Property " + m_UniSeqTimeout.ToString());
                }
            }
            get
            {
                // The getter only traces and returns the stored value; it makes no server call.
                UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "UniSequentialFile::TimeOut Property " + m_UniSeqTimeout.ToString());
                return m_UniSeqTimeout;
            }
        }

        /// <summary>
        /// Shared precondition for every RPC method except Open. It applies the open-file check and
        /// the active-command check, then resets the status to 0.
        /// </summary>
        private void CheckEntryConditions(bool shouldThrow)
        {
            if (!IsFileOpen)
            {
                // With shouldThrow false, a closed file falls through to the command check instead
                // of failing.
                if (shouldThrow == true)
                {
                    // The error text is the looked-up message followed by "file:record". For
                    // example, file ORDERS and record R1 add the suffix "ORDERS:R1".
                    String vFile = m_UniSeqFileName + ":" + m_UniSeqRecordName;
                    m_UniSeqStatus = -1;
                    UniSequentialFileException ex = new UniSequentialFileException(UniErrorMessage.GetErrorMessage(UniObjectsTokens.UCI_E_CACHE_INVALID_FILE_NAME_OBJECT_UPDATE) + vFile);
                    String TraceMsg = ex.Message + " Source: " + ex.Source + " Method: " + ex.TargetSite;
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, TraceMsg);
                    throw ex;
                }
            }
            // While the session's command is in the ClosedReader or Executing state, no sequential
            // file request is sent, whichever flag value was passed.
            if (m_Session.UniCommand != null)
            {
                int command_status = m_Session.UniCommand.CommandStatus;
                if (command_status == (int)UniCommand.CommandState.ClosedReader || command_status == (int)UniCommand.CommandState.Executing)
                {
                    UniSequentialFileException ex = new UniSequentialFileException(UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_EXECUTE_IS_ACTIVE));
                    String TraceMsg = ex.Message + " Source: " + ex.Source + " Method: " + ex.TargetSite;
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, TraceMsg);
                    throw ex;
                }
            }
            // Reached only when neither check threw, so every operation that passes starts with
            // the status at 0.
            m_UniSeqStatus = 0;
        }
    }
    //
    // Class UniSequentialFileException
    //
    // Contains properties and methods to manage the UniSequentialFile class Exception.
    //
    public sealed class UniSequentialFileException : System.ApplicationException
    {
        // Private Member Variables
        // NamedProperty 
        private int m_ErrorCode;

        #region Properties

        //
        //  Gets or sets the ErrorCode value
        //
        public int ErrorCode
        {
            // Parsed from the message by the string constructor; the other constructors leave it
            // at 0 unless a caller sets it.
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }
        #endregion

        #region Methods



        //
        // Default Constructor
        //
        public UniSequentialFileException() : base()
        {
            // Source starts with a newline, so the trace lines built as " Source: " + Source put
            // the class name on a line of its own.
            Source = Environment.NewLine + "UniSequentialFile Class";
        }

        //
        // Parameterized Constructor for setting the Error String
        //
        public UniSequentialFileException(string message) : base(message)
        {
            Source = Environment.NewLine + "UniSequentialFile Class";
            // Matches "ErrorCode", optional spaces, "=", then either a quoted value or a run of
            // non-space characters, with a closing "]" required right after; case is ignored.
            System.Text.RegularExpressions.Regex ErrCode =
                new System.Text.RegularExpressions.Regex("ErrorCode" + "\\s*=\\s*(?:\"(?<1>[^\"]*)\"|(?<1>\\S+))]"
                                                         , System.Text.RegularExpressions.RegexOptions.IgnoreCase |
                                                           System.Text.RegularExpressions.RegexOptions.Compiled);
            System.Text.RegularExpressions.Match m;
            // Stays "-1" when the message contains no match, so ErrorCode then becomes -1.
            string strID = "-1";
            // Each match overwrites strID, so the last one wins. For example, "[ErrorCode=12] and
            // [errorcode = \"34\"]" gives 34.
            for (m = ErrCode.Match(message); m.Success; m = m.NextMatch())
            {
                strID = m.Groups[1].Value;
            }
            // Convert.ToInt32 throws FormatException when the captured text is not an integer,
            // such as the value in "ErrorCode=abc]".
            m_ErrorCode = System.Convert.ToInt32(strID);
        }

        //
        // Parameterized Constructor for setting the Error String and Inner Exception
        //
        public UniSequentialFileException(string message, System.Exception inner)
            : base(message, inner)
        {
            // The message is not parsed here, so ErrorCode stays 0 unless a caller sets it.
            Source = Environment.NewLine + "UniSequentialFile Class";
        }
        #endregion
    }
}
