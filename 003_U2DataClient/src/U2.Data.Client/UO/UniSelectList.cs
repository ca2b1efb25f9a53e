/*
 * Wraps one numbered server-side select list of a UniSession and drives it through UniRPC calls.
 * The list can be built from a file, an alternate-key index, a saved list or supplied record IDs;
 * it can be read one key at a time or all at once, cleared, and saved by name. Each server
 * operation follows the same path: check that no command is executing, take the shared outgoing
 * message, write the operation's code and arguments into numbered slots, call the connection with
 * the encryption type captured at construction, and read a status integer from slot 0 of the
 * reply. LastRecordRead and the item count set by ReadList are the state that other methods and
 * callers rely on after each call.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using U2.Data.Client.Common;
using U2.Data.Client.Unirpc;
using U2.Data.Client.U2Abstract;

using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace U2.Data.Client.UO
{
    /// <summary>
    /// Every public member that does work locks on the instance, so calls on one list object run
    /// one at a time; the nested FormList call relies on Monitor being reentrant on the same
    /// thread.
    /// </summary>
    public sealed class UniSelectList : U2Root
    {
        /// <summary>
        /// Status from the last reply; Next and ReadList reset it to 0 when the server reports no
        /// more rows.
        /// </summary>
        private int m_UniReturnCode;
        /// <summary>
        /// Item count from the last ReadList, zeroed by ClearList; ReadListAsStringArray reads it
        /// right after ReadList to decide whether to split.
        /// </summary>
        private int m_NumberOfSelectListItems;
        /// <summary>
        /// True once the list is known to be exhausted or empty, false after any call that fills or
        /// advances it.
        /// </summary>
        private bool m_LastRecordRead;
        private UniSession m_Session;
        /// <summary>
        /// Holds -1 only until the constructor validates and stores the number.
        /// </summary>
        private int m_UniSelectListNumber = -1;
        /// <summary>
        /// Second reply value of the last alternate-key select.
        /// </summary>
        private int m_UniSelStatus;
        /// <summary>
        /// Copied from the session once; every Call passes it as a byte.
        /// </summary>
        private int m_FileEncryptionType;

        /// <summary>
        /// Accepts list numbers 0 through 10 inclusive, which is 11 values; -1 or 11 raise
        /// UniSelectListException, as does a null session. The constructor is internal, so lists
        /// are created inside the library.
        /// </summary>
        internal UniSelectList(UniSession pSession, int pSelectListNumber)
        {
            lock (this)
            {
                UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSelectList::UniSelectList(UniSession pSession, int pSelectListNumber)");
                if (pSession == null)
                {
                    UniSelectListException ue = new UniSelectListException(UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_UVR_NO_SESSION));
                    string UniTraceMessage = ue.Message + " Source: " + ue.Source + " Method: " + ue.TargetSite;
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, UniTraceMessage);
                    throw ue;
                }
                if (pSelectListNumber < 0 ||  pSelectListNumber > 10)
                {
                    string MyErrorMessage = "Select List Number must be between 0 and 10" +  UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_EINVAL);
                    UniSelectListException ue = new UniSelectListException(MyErrorMessage);
                    string UniTraceMessage = ue.Message + " Source: " + ue.Source + " Method: " + ue.TargetSite;
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, MyErrorMessage);
                    throw ue;
                }
                else
                {
                    m_Session = pSession;
                    m_UniSelectListNumber = pSelectListNumber;
                    // Captured now, so each later call uses the session's encryption type as it
                    // was when this list was made.
                    m_FileEncryptionType = pSession.EncryptionType;
                    m_LastRecordRead = false;
                    UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSelectList::UniSelectList(UniSession pSession, int pSelectListNumber)");
                }
            }
        }

        /// <summary>
        /// Asks the server to clear this list; on status 0 the list is marked read to the end with
        /// zero items, and any other status throws with its error message.
        /// </summary>
        public void ClearList()
        {
            lock (this)
            {
                UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSelectList::ClearList()");
                // Runs before any packet is touched, so a select-list request is never sent while
                // a command is active.
                CheckEntryConditions();

                UniRPCPMessage umsg = null;
                try
                {
                    // The in and out packets belong to the session's connection, so every list on
                    // that session writes into the same objects.
                    UniRPCPacket InPacket = m_Session.UniRPCConnection.InPacket;
                    UniRPCPacket OutPacket = m_Session.UniRPCConnection.OutPacket;
                    umsg = OutPacket.UniRPCPMessage;
                    // Locking the session's outgoing message keeps this request, its Call and the
                    // reply read from interleaving with another caller that locks the same
                    // message; finally always releases it.
                    Monitor.Enter(umsg);
                    // Slot 0 takes the integer that picks the server operation, here 4; each
                    // method writes its own value, with the list number following in slot 1.
                    OutPacket.UniRPCPMessage.WriteInteger(0, 4);
                    OutPacket.UniRPCPMessage.WriteInteger(1, m_UniSelectListNumber);
                    // Call sends the out packet and fills the in packet; a connection failure
                    // surfaces as UniRPCConnectionException, caught below.
                    m_Session.UniRPCConnection.Call((byte)m_FileEncryptionType);

                    m_UniReturnCode = InPacket.UniRPCPMessage.ReadInteger(0);
                    if (m_UniReturnCode == 0)
                    {
                        m_LastRecordRead = true;
                        m_NumberOfSelectListItems = 0;
                    }
                    else
                    {
                        UniSelectListException ue = new UniSelectListException(UniErrorMessage.GetErrorMessage(m_UniReturnCode));
                        string UniTraceMessage = ue.Message + " Source: " + ue.Source + " Method: " + ue.TargetSite;
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, UniTraceMessage);
                        throw ue;
                    }
                }
                catch (UniRPCConnectionException ex)
                {
                    // Connection failures flag the session with IsRPCError before being rethrown
                    // as UniSelectListException, so callers see one exception type.
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, ex.Message);
                    m_Session.IsRPCError = true;
                    throw new UniSelectListException(ex.Message);
                }
                finally
                {
                    Monitor.Exit(umsg);
                }
                UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSelectList::ClearList()");
            }
        }

        /// <summary>
        /// Sends the given record IDs as one string to fill this list and marks it as not yet read.
        /// An empty string returns at once without a server call; a null one throws
        /// NullReferenceException at the Length check.
        /// </summary>
        public void FormList(String pRecID)
        {
            lock (this)
            {
                UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSelectList::FormList( UniDynArray  aString )");
                CheckEntryConditions();

                if (pRecID.Length == 0)
                {
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "UniSelectList::FormList( UniDynArray  aString ) Return from  aString.Equals(\"\")");
                    return;
                }

                UniRPCPMessage umsg = null;
                try
                {
                    UniRPCPacket InPacket = m_Session.UniRPCConnection.InPacket;
                    UniRPCPacket OutPacket = m_Session.UniRPCConnection.OutPacket;
                    umsg = OutPacket.UniRPCPMessage;
                    Monitor.Enter(umsg);
                    OutPacket.UniRPCPMessage.WriteInteger(0, 23);
                    OutPacket.UniRPCPMessage.WriteInteger(1, m_UniSelectListNumber);
                    // Slot 2 carries the IDs as bytes in the session's UOEncoding, the same
                    // encoding Next uses to decode keys.
                    OutPacket.UniRPCPMessage.WriteByteArray(2, UniCodeStringToByteArray(pRecID, m_Session.UOEncoding));
                    m_Session.UniRPCConnection.Call((byte)m_FileEncryptionType);

                    m_UniReturnCode = InPacket.UniRPCPMessage.ReadInteger(0);
                    if (m_UniReturnCode == 0)
                    {
                        // A freshly formed list has keys to read, so the end flag is cleared.
                        m_LastRecordRead = false;
                    }
                    else
                    {
                        UniSelectListException ue = new UniSelectListException(UniErrorMessage.GetErrorMessage(m_UniReturnCode));
                        string UniTraceMessage = ue.Message + " Source: " + ue.Source + " Method: " + ue.TargetSite;
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, UniTraceMessage);
                        throw ue;
                    }
                }
                catch (UniRPCConnectionException ex)
                {
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, ex.Message);
                    m_Session.IsRPCError = true;
                    throw new UniSelectListException(ex.Message);
                }
                finally
                {
                    Monitor.Exit(umsg);
                }
                UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSelectList::FormList( UniDynArray  aString )");
            }
        }

        /// <summary>
        /// Joins the array with the session's mark character 1 and hands the result to the string
        /// overload, which takes the lock again on the same thread; a null array throws before any
        /// joining.
        /// </summary>
        public void FormList(String[] pRecIDSet)
        {
            lock (this)
            {
                UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSelectList::FormList(string[] pRecIDSet)");
                if (pRecIDSet == null)
                {
                    UniSelectListException ue = new UniSelectListException(UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_EINVAL));
                    string UniTraceMessage = ue.Message + " Source: " + ue.Source + " Method: " + ue.TargetSite;
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, UniTraceMessage);
                    throw ue;
                }

                String RecIDSet = m_Session.GetDelimitedString(pRecIDSet, 1);
                FormList(RecIDSet);
                UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSelectList::FormList(string[] pRecIDSet)");
            }
        }

        /// <summary>
        /// Loads a list stored on the server under aListName into this list number; an empty name
        /// returns silently without an exit trace, and a null name throws NullReferenceException.
        /// </summary>
        public void GetList(string aListName)
        {
            lock (this)
            {
                UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSelectList::GetList( string  aListName )");
                CheckEntryConditions();

                if (aListName.Length == 0)
                {
                    return;
                }

                UniRPCPMessage umsg = null;
                try
                {
                    UniRPCPacket InPacket = m_Session.UniRPCConnection.InPacket;
                    UniRPCPacket OutPacket = m_Session.UniRPCConnection.OutPacket;
                    umsg = OutPacket.UniRPCPMessage;
                    Monitor.Enter(umsg);
                    OutPacket.UniRPCPMessage.WriteInteger(0, 24);
                    OutPacket.UniRPCPMessage.WriteInteger(1, m_UniSelectListNumber);
                    OutPacket.UniRPCPMessage.WriteByteArray(2, UniCodeStringToByteArray(aListName, m_Session.UOEncoding));
                    m_Session.UniRPCConnection.Call((byte)m_FileEncryptionType);

                    m_UniReturnCode = InPacket.UniRPCPMessage.ReadInteger(0);
                    if (m_UniReturnCode == 0)
                    {
                        m_LastRecordRead = false;
                    }
                    else
                    {
                        UniSelectListException ue = new UniSelectListException(UniErrorMessage.GetErrorMessage(m_UniReturnCode));
                        string UniTraceMessage = ue.Message + " Source: " + ue.Source + " Method: " + ue.TargetSite;
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, UniTraceMessage);
                        throw ue;
                    }
                }
                catch (UniRPCConnectionException ex)
                {
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, ex.Message);
                    m_Session.IsRPCError = true;
                    throw new UniSelectListException(ex.Message);
                }
                finally
                {
                    Monitor.Exit(umsg);
                }
                UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSelectList::GetList( string  aListName )");
            }
        }

        /// <summary>
        /// Fetches one key per call. On success it returns the decoded key; when the server answers
        /// E_NO_MORE_ROWS, it returns string.Empty, sets LastRecordRead and clears the return code
        /// instead of throwing. Because an empty key and the end of the list both give
        /// string.Empty, loops should stop on LastRecordRead: with keys A and B, calls return A, B,
        /// then empty with LastRecordRead true.
        /// </summary>
        public string Next()
        {
            lock (this)
            {
                string Key;
                CheckEntryConditions();
                UniRPCPMessage umsg = null;
                try
                {
                    UniRPCPacket InPacket = m_Session.UniRPCConnection.InPacket;
                    UniRPCPacket OutPacket = m_Session.UniRPCConnection.OutPacket;
                    umsg = OutPacket.UniRPCPMessage;
                    Monitor.Enter(umsg);
                    OutPacket.UniRPCPMessage.WriteInteger(0, 40);
                    OutPacket.UniRPCPMessage.WriteInteger(1, m_UniSelectListNumber);
                    m_Session.UniRPCConnection.Call((byte)m_FileEncryptionType);
                    m_UniReturnCode = InPacket.UniRPCPMessage.ReadInteger(0);
                    if (m_UniReturnCode == 0)
                    {
                        m_LastRecordRead = false;
                        // Slot 1 of the reply holds the key bytes.
                        Key = ByteArrayToUniCodeString(InPacket.UniRPCPMessage.ReadByteArray(1), m_Session.UOEncoding);
                    }
                    else if(m_UniReturnCode == UniObjectsTokens.E_NO_MORE_ROWS)
                    {
                        m_LastRecordRead = true;
                        // Reset so that reaching the end is not recorded as an error status.
                        m_UniReturnCode = 0;
                        Key = string.Empty;
                    }
                    else
                    {
                        UniSelectListException ue = new UniSelectListException(UniErrorMessage.GetErrorMessage(m_UniReturnCode));
                        string UniTraceMessage = ue.Message + " Source: " + ue.Source + " Method: " + ue.TargetSite;
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, UniTraceMessage);
                        throw ue;
                    }
                }
                catch (UniRPCConnectionException ex)
                {
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, ex.Message);
                    m_Session.IsRPCError = true;
                    throw new UniSelectListException(ex.Message);
                }
                finally
                {
                    Monitor.Exit(umsg);
                }
                return Key;
            }
        }

        /// <summary>
        /// Fetches the remaining keys in one reply as a UniDynArray. The item count is zeroed
        /// before the call, so a thrown error leaves it at 0. An empty result or E_NO_MORE_ROWS
        /// both return an empty array with LastRecordRead true, never null.
        /// </summary>
        public UniDynArray ReadList()
        {
            lock (this)
            {
                UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSelectList::ReadList()");
                CheckEntryConditions();

                UniDynArray KeySet = null;
                m_NumberOfSelectListItems = 0;

                UniRPCPMessage umsg = null;
                try
                {
                    UniRPCPacket InPacket = m_Session.UniRPCConnection.InPacket;
                    UniRPCPacket OutPacket = m_Session.UniRPCConnection.OutPacket;
                    umsg = OutPacket.UniRPCPMessage;
                    Monitor.Enter(umsg);
                    OutPacket.UniRPCPMessage.WriteInteger(0, 39);
                    OutPacket.UniRPCPMessage.WriteInteger(1, m_UniSelectListNumber);
                    m_Session.UniRPCConnection.Call((byte)m_FileEncryptionType);

                    m_UniReturnCode = InPacket.UniRPCPMessage.ReadInteger(0);
                    if (m_UniReturnCode == 0)
                    {
                        // Slot 1 is the count, and slot 2, read only when the count is positive,
                        // holds the key data; for example, count 3 with bytes for A, B and C gives
                        // a three-item array.
                        m_NumberOfSelectListItems = InPacket.UniRPCPMessage.ReadInteger(1);
                        if (m_NumberOfSelectListItems > 0)
                        {
                            byte[] InValue = InPacket.UniRPCPMessage.ReadByteArray(2);
                            KeySet = new UniDynArray(m_Session,InValue);
                            m_LastRecordRead = false;
                        }
                        else
                        {
                            // Count 0 gives an empty array and marks the list as read to the end.
                            KeySet = new UniDynArray(m_Session,string.Empty);
                            m_LastRecordRead = true;
 
                        }
                        UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSelectList::ReadList()");
                        // Returning inside try still runs finally, so the message lock is released
                        // on every path.
                        return KeySet;
                    }
                    else if(m_UniReturnCode == UniObjectsTokens.E_NO_MORE_ROWS)
                    {
                        m_LastRecordRead = true;
                        m_UniReturnCode = 0;
                        KeySet = new UniDynArray(m_Session,string.Empty);
                        UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSelectList::ReadList()");
                        return KeySet;
                    }
                    else
                    {
                        UniSelectListException ue = new UniSelectListException(UniErrorMessage.GetErrorMessage(m_UniReturnCode));
                        string UniTraceMessage = ue.Message + " Source: " + ue.Source + " Method: " + ue.TargetSite;
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, UniTraceMessage);
                        throw ue;
                    }
                }
                catch (UniRPCConnectionException ex)
                {
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, ex.Message);
                    m_Session.IsRPCError = true;
                    throw new UniSelectListException(ex.Message);
                }
                finally
                {
                    Monitor.Exit(umsg);
                }
            }
        }

        /// <summary>
        /// Calls ReadList and splits its text on mark character 1, the same delimiter
        /// FormList(string[]) joins with. It depends on ReadList having just set the item count:
        /// with count 3 and text A, mark, B, mark, C it returns {A, B, C}; with count 0 it returns
        /// an empty array rather than one empty string.
        /// </summary>
        public String[] ReadListAsStringArray()
        {
            lock (this)
            {
                String[] SelectKeys = new String[0];
                UniDynArray KeySet = ReadList();
                if (m_NumberOfSelectListItems > 0)
                {
                    string SelString = KeySet.ToString();
                    char AMC = m_Session.GetMarkCharacterAsChar(1);
                    SelectKeys = SelString.Split(AMC);
                }
                return SelectKeys;
            }
        }

        /// <summary>
        /// Saves this list on the server under aListName by running a SAVE.LIST command through a
        /// new UniCommand rather than a direct RPC request. Empty names return without doing
        /// anything; null throws NullReferenceException.
        /// </summary>
        public void SaveList(string aListName)
        {
            lock (this)
            {
                UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSelectList::SaveList( string aListName )");
                CheckEntryConditions();

                if (aListName.Length == 0)
                {
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSelectList::SaveList( string aListName ) Return from aListName.Equals(\"\")");
                    return;
                }

                // Because the name is placed directly into a command line, any whitespace or
                // control character is rejected before anything is sent.
                foreach (char c in aListName)
                {
                    if (char.IsWhiteSpace(c) || char.IsControl(c))
                    {
                        UniSelectListException ue = new UniSelectListException("List name must not contain spaces or control characters");
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, ue.Message);
                        throw ue;
                    }
                }

                try
                {
                    UniCommand MyCommand = m_Session.CreateUniCommand();
                    // For list 2 and name MYLIST, the text is SAVE.LIST MYLIST FROM 2.
                    string TheCommand = "SAVE.LIST " + aListName + " FROM " + m_UniSelectListNumber.ToString();
                    MyCommand.Command = TheCommand;
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSelectList::SaveList( string aListName )" + TheCommand);
                    MyCommand.Execute();

                    // A status other than 0 after Execute gets an empty reply sent back; 1 and 2
                    // are the statuses CheckEntryConditions treats as an active command.
                    if (MyCommand.CommandStatus != 0)
                    {
                        MyCommand.Reply(string.Empty);
                    }
                }
                catch (UniCommandException ex)
                {
                    // Only command errors are converted here; the session's RPC-error flag is not
                    // set on this path.
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, ex.Message);
                    throw new UniSelectListException(ex.Message);
                }
                UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSelectList::SaveList( string aListName )");
            }
        }

        /// <summary>
        /// Builds this list from the records of an open file, identified by its FileHandle.
        /// CheckEntryConditions runs before the null and open checks, so an active command is
        /// reported first.
        /// </summary>
        public void Select(UniFile uniFile)
        {
            lock (this)
            {
                UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSelectList::Select( UniFile uniFile )");
                CheckEntryConditions();

                if (uniFile == null)
                {
                    UniSelectListException ue = new UniSelectListException(UniErrorMessage.GetErrorMessage(14023));
                    string UniTraceMessage = ue.Message + " Source: " + ue.Source + " Method: " + ue.TargetSite;
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, UniTraceMessage);
                    throw ue;
                }

                // A closed file is refused locally, with its name appended to the message, before
                // any handle is sent.
                if (uniFile.IsFileOpen == false)
                {
                    UniSelectListException ue = new UniSelectListException(UniErrorMessage.GetErrorMessage(UniObjectsTokens.UCI_E_CACHE_INVALID_FILE_NAME_OBJECT_UPDATE) + uniFile.FileName);
                    string UniTraceMessage = ue.Message + " Source: " + ue.Source + " Method: " + ue.TargetSite;
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, UniTraceMessage);
                    throw ue;
                }

                UniRPCPMessage umsg = null;
                try
                {
                    UniRPCPacket InPacket = m_Session.UniRPCConnection.InPacket;
                    UniRPCPacket OutPacket = m_Session.UniRPCConnection.OutPacket;
                    umsg = OutPacket.UniRPCPMessage;
                    Monitor.Enter(umsg);
                    // Here the file handle goes in slot 1, and the list number moves to slot 2.
                    OutPacket.UniRPCPMessage.WriteInteger(0, 48);
                    OutPacket.UniRPCPMessage.WriteInteger(1, uniFile.FileHandle);
                    OutPacket.UniRPCPMessage.WriteInteger(2, m_UniSelectListNumber);
                    m_Session.UniRPCConnection.Call((byte)m_FileEncryptionType);

                    m_UniReturnCode = InPacket.UniRPCPMessage.ReadInteger(0);
                    if (m_UniReturnCode == 0)
                    {
                        m_LastRecordRead = false;
                    }
                    else
                    {
                        UniSelectListException ue = new UniSelectListException(UniErrorMessage.GetErrorMessage(m_UniReturnCode));
                        string UniTraceMessage = ue.Message + " Source: " + ue.Source + " Method: " + ue.TargetSite;
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, UniTraceMessage);
                        throw ue;
                    }
                    UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSelectList::Select( UniFile uniFile )");
                }
                catch (UniRPCConnectionException ex)
                {
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, ex.Message);
                    m_Session.IsRPCError = true;
                    throw new UniSelectListException(ex.Message);
                }
                finally
                {
                    Monitor.Exit(umsg);
                }
            }
        }

        /// <summary>
        /// Routes a dictionary through the file overload by casting it to UniFile.
        /// </summary>
        public void Select(UniDictionary uniFile)
        {
            Select((UniFile)uniFile);
        }


        /// <summary>
        /// Passes length -1 and an empty value, the form DoAKSelect sends when no index value is
        /// given.
        /// </summary>
        public void SelectAlternateKey(UniFile uniFile, String aIndexName)
        {
            DoAKSelect(uniFile,aIndexName, -1, string.Empty);
        }

        public void SelectAlternateKey(UniDictionary unid, String aIndexName)
        {
            DoAKSelect(unid,aIndexName, -1, string.Empty);
        }

        /// <summary>
        /// Sends the value's character count alongside it, for example 3 for ABC; a null value
        /// throws NullReferenceException before any check.
        /// </summary>
        public void SelectMatchingAK(UniFile uniFile, String aIndexName, String aIndexValue)
        {
            DoAKSelect(uniFile,aIndexName, aIndexValue.Length, aIndexValue);
        }

        public void SelectMatchingAK(UniDictionary unid, String aIndexName, String aIndexValue)
        {
            DoAKSelect(unid,aIndexName, aIndexValue.Length, aIndexValue);
        }

        /// <summary>
        /// Shared body for both alternate-key selects. After the same entry, null and open-file
        /// checks as Select, it sends the file handle, list number, encoded index name, length and
        /// value as characters. It then sets LastRecordRead from a second status in the reply.
        /// </summary>
        private void DoAKSelect(UniFile uniFile, String aIndexName, int aIndexLen, string aIndexValue)
        {
            lock (this)
            {
                UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSelectList::DoAKSelect( UniFile uniFile,  string aIndexName, int aIndexLen, string aIndexValue )");
                CheckEntryConditions();

                if (uniFile == null)
                {
                    UniSelectListException ue = new UniSelectListException(UniErrorMessage.GetErrorMessage(14023));
                    string UniTraceMessage = ue.Message + " Source: " + ue.Source + " Method: " + ue.TargetSite;
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, UniTraceMessage);
                    throw ue;
                }

                if (uniFile.IsFileOpen == false)
                {
                    UniSelectListException ue = new UniSelectListException(UniErrorMessage.GetErrorMessage(UniObjectsTokens.UCI_E_CACHE_INVALID_FILE_NAME_OBJECT_UPDATE) + uniFile.FileName);
                    string UniTraceMessage = ue.Message + " Source: " + ue.Source + " Method: " + ue.TargetSite;
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, UniTraceMessage);
                    throw ue;
                }

                UniRPCPMessage umsg = null;
                try
                {
                    // Cleared first so a failed call does not leave the previous select's status
                    // behind.
                    m_UniSelStatus = 0;
                    UniRPCPacket InPacket = m_Session.UniRPCConnection.InPacket;
                    UniRPCPacket OutPacket = m_Session.UniRPCConnection.OutPacket;
                    umsg = OutPacket.UniRPCPMessage;
                    Monitor.Enter(umsg);
                    OutPacket.UniRPCPMessage.WriteInteger(0, 49);
                    OutPacket.UniRPCPMessage.WriteInteger(1, uniFile.FileHandle);
                    OutPacket.UniRPCPMessage.WriteInteger(2, m_UniSelectListNumber);
                    OutPacket.UniRPCPMessage.WriteByteArray(3, UniCodeStringToByteArray(aIndexName, m_Session.UOEncoding));
                    // Length -1 pairs with an empty value; otherwise it matches the value's
                    // character count.
                    OutPacket.UniRPCPMessage.WriteInteger(4, aIndexLen);
                    OutPacket.UniRPCPMessage.WriteCharArray(5, aIndexValue.ToCharArray());
                    m_Session.UniRPCConnection.Call((byte)m_FileEncryptionType);

                    m_UniReturnCode = InPacket.UniRPCPMessage.ReadInteger(0);
                    if (m_UniReturnCode != 0)
                    {
                        UniSelectListException ue = new UniSelectListException(UniErrorMessage.GetErrorMessage(m_UniReturnCode));
                        string UniTraceMessage = ue.Message + " Source: " + ue.Source + " Method: " + ue.TargetSite;
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, UniTraceMessage);
                        throw ue;
                    }
                    // Slot 1 is read only after a zero return code; status 1 marks the list as
                    // already at its end, and any other value marks it as ready for Next or
                    // ReadList.
                    m_UniSelStatus = InPacket.UniRPCPMessage.ReadInteger(1);
                    if (m_UniSelStatus == 1)
                    {
                        m_LastRecordRead = true;
                    }
                    else
                    {
                        m_LastRecordRead = false;
                    }
                }
                catch (UniRPCConnectionException ex)
                {
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, ex.Message);
                    m_Session.IsRPCError = true;
                    throw new UniSelectListException(ex.Message);
                }
                finally
                {
                    Monitor.Exit(umsg);
                }
                UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, " UniSelectList::DoAKSelect( UniFile uniFile,  string aIndexName, int aIndexLen, string aIndexValue )");
            }
        }

        /// <summary>
        /// Callers check this after Next or ReadList to tell the end of the list apart from an
        /// empty key.
        /// </summary>
        public bool LastRecordRead
        {
            get { return m_LastRecordRead; }
        }

        /// <summary>
        /// Throws E_EXECUTE_IS_ACTIVE when the session's current command has status 1 or 2; with no
        /// command, or any other status, it returns. Each method that talks to the server calls it
        /// first.
        /// </summary>
        private void CheckEntryConditions()
        {
            if (m_Session.UniCommand != null)
            {
                int commandstatus = m_Session.UniCommand.CommandStatus;
                if ((commandstatus == 1) || (commandstatus == 2))
                {
                    UniSelectListException ue = new UniSelectListException(UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_EXECUTE_IS_ACTIVE));
                    string UniTraceMessage = ue.Message + " Source: " + ue.Source + " Method: " + ue.TargetSite;
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, UniTraceMessage);
                    throw ue;
                }
            }
        }
    }
}
