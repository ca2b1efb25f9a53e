using System;
using System.IO;
using U2.Data.Client;
using U2.Data.Client.Unirpc;
using U2.Data.Client.Common;
using U2.Data.Client.U2Abstract;

namespace U2.Data.Client.UO
{
  /// <summary>
  /// U2.Data.Client.UO representation of an UniVerse file.
  /// </summary>
  /// <remarks><para>The <c>UniFile</c> provides access to UniVerse data files. This class provides methods for accessing records in the database and file. 
  /// In addition, the <c>UniFile</c> class provides methods and properties for global release of resources, command timeout, data tracing and logging. <c>UniFile</c> is made up of a collection of <see cref="UniRecordset"/> objects.
  /// </para></remarks>
  /// <seealso cref="UniCommand.UniCommand"/>
  /// <seealso cref="UniDataReader.UniFileReader"/>
  /// <seealso cref="UniJournal.UniJournal"/>
  /// <seealso cref="UniSession.UniSession"/>
  public class UniFile : U2Root
  {
    // Constants
    private const bool THROW_EXCEPTION	= true;
    private const bool NO_EXCEPTION		= false;
    private const bool CHECK_RECORD		= true;
    private const bool NO_RECORD		= false;

    // Fields
    private String m_UniFileName		= "";
    private int m_FileEncryptionType;
    private String m_UniRecordID		= "";
    private int m_UniFileHandle;
    internal UniSession m_Session;
    private UniDynArray m_UniRecord;
    private int m_UniFileLockFlag;
    private int m_UniFileDictFlag;
    private int m_UniFileType;
    /// <summary>
    /// Holds the return code of the most recent request on this file. Each call overwrites it.
    /// </summary>
    private int m_UniFileReturnCode;
    private int m_UniFileLockCount;
    private int m_UniFileReleaseStrategy;
    private int m_UniFileLockStrategy;
    private int m_UniFileBlockingStrategy;
    private bool m_IsFileOpen;
    private int m_UniFileStatus;

    /// <summary>
    /// Creates the file object and opens it on the server at once. The caller never sees an
    /// unopened instance, because Open either succeeds or throws.
    /// </summary>
    internal UniFile (UniSession pSession, String pFileName, int pOption)
    {
      // Monitor locks are re-entrant, so the overloads that lock and then call another locking
      // method on this object do not deadlock. Open runs last, so a constructed UniFile is either
      // open or the constructor has thrown.
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, "UniFile::UniFile(UniSession pSession, string pFileName, int pOption)");

        // Checked before any field is set, so a missing session or connection throws without
        // leaving a half-built object.
        if (pSession == null || pSession.UniRPCConnection == null)
        {
          var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (UniObjectsTokens.E_UVR_NO_SESSION));
          String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: UniFile(UniSession pSession, string pFileName, int pOption)";
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          throw unifileException;
        }

        // A null or empty file name is rejected here, before any request is sent to the server.
        if (pFileName == null || pFileName.Length == 0)
        {
          var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (UniObjectsTokens.E_INVALID_FILENAME));
          String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: UniFile(UniSession pSession, string pFileName, int pOption)";
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          throw unifileException;
        }

        // Session, name and option have to be stored before Open, because Open reads all three to
        // build its request.
        m_Session				= pSession;
        m_UniFileName			= pFileName;
        m_UniFileDictFlag		= pOption;
        m_UniFileLockCount		= 0;
        m_IsFileOpen			= false;
        // The encryption type is copied from the session once. Later changes to the session value
        // do not reach this file; EncryptionType has to be set on the file itself.
        m_FileEncryptionType	= pSession.EncryptionType;
        // The strategies are set through the properties rather than the fields, so the range
        // checks in the setters apply to the session values too.
        UniFileBlockingStrategy = pSession.BlockingStrategy;
        UniFileLockStrategy		= pSession.LockStrategy;
        UniFileReleaseStrategy	= pSession.ReleaseStrategy;
        Open ();

        UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::UniFile(UniSession pSession, string pFileName, int pOption)");
      }
    } // UniFile ()

    /// <summary>
    /// Clears a file of all records.
    /// </summary>
    /// <para>
    ///		Clears the file, deleting all records. This method performs the UniVerse CLEARFILE command.
    ///	</para>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- file is not open<br/>
    ///		- file is being used by a command<br/>
    ///		- clear on a part file<br/>
    ///		- number of files to open has been exceeded.
    ///		</exception>
    /// <example><code language="Visual Basic">
    /// ' Create the session object
    /// Dim mysession As UniAccess.U2.Data.Client.UO.UniSession
    ///
    /// ' Set the session values
    /// mysession.Password = myPassword
    /// mysession.Server = myServer
    /// mysession.UserName = myUserName
    /// mysession.AccountPath = myPath
    ///
    /// ' Create the file object and connect to TESTFILE
    /// Dim myfile As UniAccess.U2.Data.Client.UO.UniFile = mysession.CreateUniFile(&quot;TESTFILE&quot;)
    /// myfile.ClearFile()
    /// </code></example>
    public void ClearFile ()
    {
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, "UniFile::ClearFile():" + m_UniFileName);

        // Check the entry conditions!
        CheckEntryConditions (THROW_EXCEPTION, NO_RECORD);
        UniRPCPMessage uniRPCPMessage = null;
        try
        {
          UniRPCPacket inPacket				= m_Session.UniRPCConnection.InPacket;
          UniRPCPacket outPacket			= m_Session.UniRPCConnection.OutPacket;
          uniRPCPMessage						= outPacket.UniRPCPMessage;
          // lock(this) only serialises callers of this UniFile. The outgoing message belongs to
          // the session connection, so it is monitored as well, which keeps other objects on the
          // same session from interleaving writes into the same packet. Every method below takes
          // the same two locks, always in this order.
          System.Threading.Monitor.Enter (uniRPCPMessage);
          outPacket.UniRPCPMessage.WriteInteger (0, 3);
          outPacket.UniRPCPMessage.WriteInteger (1, m_UniFileHandle);

          // The file's encryption type goes with every call as a byte; see EncryptionType for how
          // larger values are cut down.
          m_Session.UniRPCConnection.Call ((byte)m_FileEncryptionType);
          // Slot 0 of the reply always carries the return code; 0 means success.
          m_UniFileReturnCode		= inPacket.UniRPCPMessage.ReadInteger (0);
          if (m_UniFileReturnCode != 0)
          {
            var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (m_UniFileReturnCode));
            String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: void ClearFile()";
            UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
            throw unifileException;
          }
        }
        catch (UniRPCConnectionException e)
        {
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, e.Message);
          m_Session.IsRPCError = true;
          throw new UniFileException (e.Message);
        }
        finally
        {
          System.Threading.Monitor.Exit (uniRPCPMessage);
        }

        UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, "UniFile::ClearFile():" + m_UniFileName);
      }
    } // ClearFile()


    /// <summary>
    /// Closes a UniFile.
    /// </summary>
    /// <para>
    ///		Closes a UniFile, releasing the file variable from the UniFile variable. This command closes the file referenced by a specified UniFile variable. 
    ///		The UniVerse CLOSE statement releases the file variable, allowing it to be used for opening other files.
    ///	</para>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- number of files being used exceeds account settings limits.
    ///		</exception>
    /// <example><code language="Visual Basic">
    /// ' Create the session object
    /// Dim mysession As UniAccess.U2.Data.Client.UO.UniSession
    ///
    /// ' Set the session values
    /// mysession.Password = myPassword
    /// mysession.Server = myServer
    /// mysession.UserName = myUserName
    /// mysession.AccountPath = myPath
    ///
    /// Dim myfile As UniAccess.U2.Data.Client.UO.UniFile = mysession.CreateUniFile(&quot;TESTFILE&quot;)
    /// myfile.Close()
    /// </code></example>
    public void Close ()
    {
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, "UniFile::Close():" + m_UniFileName);

        // Check the entry conditions!
        CheckEntryConditions (NO_EXCEPTION, NO_RECORD);
        UniRPCPMessage uniRPCPMessage = null;
        try
        {
          UniRPCPacket inPacket				= m_Session.UniRPCConnection.InPacket;
          UniRPCPacket outPacket			= m_Session.UniRPCConnection.OutPacket;
          uniRPCPMessage						= outPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter (uniRPCPMessage);
          outPacket.UniRPCPMessage.WriteInteger (0, 5);
          outPacket.UniRPCPMessage.WriteInteger (1, m_UniFileHandle);
          m_Session.UniRPCConnection.Call ((byte)m_FileEncryptionType);
          m_UniFileReturnCode		= inPacket.UniRPCPMessage.ReadInteger (0);
          // The lock count and the open flag are reset before the return code is checked. The
          // object therefore counts as closed even when the server reports an error and the call
          // throws.
          m_UniFileLockCount		= 0;
          m_IsFileOpen				= false;
          if (m_UniFileReturnCode != 0)
          {
            var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (m_UniFileReturnCode));
            String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: void Close()";
            UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
            throw unifileException;
          }
        }
        catch (UniRPCConnectionException e)
        {
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, e.Message);
          m_Session.IsRPCError = true;
          throw new UniFileException (e.Message);
        }
        finally
        {
          System.Threading.Monitor.Exit (uniRPCPMessage);
        }

        UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, "UniFile::Close():" + m_UniFileName);
      }
    } // Close()


    /// <summary>
    /// Deletes a record from the file specified by a UniFile object.
    /// </summary>
    /// <para>
    ///		Deletes a record from the file specified by a UniFile object. 
    ///	</para>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- file is not open<br/>
    ///		- record exceeds size of dynamic array<br/>
    ///		- record id is empty<br/>
    ///		- attept to write to file opened in read only or attept to perform write function after service has been shutdown<br/>
    ///		- attempt to write to offline part file.
    ///		</exception>
    /// <example><code language="Visual Basic">
    /// ' Create the session object
    /// Dim mysession As UniAccess.U2.Data.Client.UO.UniSession
    ///
    /// ' Set the session values
    /// mysession.Password = myPassword
    /// mysession.Server = myServer
    /// mysession.UserName = myUserName
    /// mysession.AccountPath = myPath
    ///
    /// Dim myfile As UniAccess.U2.Data.Client.UO.UniFile = mysession.CreateUniFile(&quot;TESTFILE&quot;)
    /// Dim myrecord As UniAccess.U2.Data.Client.UO.UniDynArray = mysession.CreateUniDynArray(&quot;RECORD1&quot;)
    /// myfile.DeleteRecord(&quot;RECORD1&quot;)
    /// </code></example>
    public void DeleteRecord ()
    {

      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::DeleteRecord()");

        // Check the entry conditions!
        CheckEntryConditions (THROW_EXCEPTION, CHECK_RECORD);
        UniRPCPMessage uniRPCPMessage = null;
        try
        {
          UniRPCPacket inPacket				= m_Session.UniRPCConnection.InPacket;
          UniRPCPacket outPacket			= m_Session.UniRPCConnection.OutPacket;
          uniRPCPMessage						= outPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter (uniRPCPMessage);
          outPacket.UniRPCPMessage.WriteInteger (0, 14);
          outPacket.UniRPCPMessage.WriteInteger (1, m_UniFileHandle);
          outPacket.UniRPCPMessage.WriteInteger (2, FindDeleteLock ());

          outPacket.UniRPCPMessage.WriteByteArray (3, UniCodeStringToByteArray (m_UniRecordID, m_Session.UOEncoding));

          m_Session.UniRPCConnection.Call ((byte) m_FileEncryptionType);
          m_UniFileReturnCode		= inPacket.UniRPCPMessage.ReadInteger (0);
          // FileStatus is 0 on success and is taken from reply slot 1 on failure.
          if (m_UniFileReturnCode == 0)
          {
            m_UniFileStatus = 0;
          }
          else
          {
            m_UniFileStatus = inPacket.UniRPCPMessage.ReadInteger (1);
            var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (m_UniFileReturnCode));
            String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: void DeleteRecord()";
            UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
            throw unifileException;
          }
        }
        catch (UniRPCConnectionException e)
        {
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, e.Message);
          m_Session.IsRPCError = true;
          throw new UniFileException (e.Message);
        }
        finally
        {
          System.Threading.Monitor.Exit (uniRPCPMessage);
        }
        UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, "UniFile::DeleteRecord()");
      }
    } // DeleteRecord()

    /// <summary>
    /// Deletes a record from the file.
    /// </summary>
    /// <para>
    ///		Deletes a record from the file specified by a UniFile object. 
    /// This method performs the UniBasic DELETE statement.
    /// </para>
    /// <exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- file is not open<br/>
    ///		- record exceeds size of dynamic array<br/>
    ///		- record id is empty<br/>
    ///		- attept to write to file opened in read only or attept to perform write function after service has been shutdown<br/>
    ///		- attempt to write to offline part file.
    ///		</exception>
    /// <example><code language="Visual Basic">
    /// ' Create the session object
    /// Dim mysession As UniAccess.U2.Data.Client.UO.UniSession
    ///
    /// ' Set the session values
    /// mysession.Password = myPassword
    /// mysession.Server = myServer
    /// mysession.UserName = myUserName
    /// mysession.AccountPath = myPath
    ///
    /// ' Create the file object and delete RECORD1 from the file
    /// Dim myfile As UniAccess.U2.Data.Client.UO.UniFile = mysession.CreateUniFile(&quot;TESTFILE&quot;)
    /// Dim myrecord As UniAccess.U2.Data.Client.UO.UniDynArray = mysession.CreateUniDynArray(&quot;RECORD1&quot;)
    /// Dim i As UniAccess.U2.Data.Client.UO.UniDataSet = mysession.CreateUniDataSet()
    /// i.Add(&quot;RECORD1&quot;, myrecord)
    /// myfile[&quot;RECORD1&quot;] = myrecord
    /// myfile.DeleteRecord (i)
    /// </code></example>
    public void DeleteRecord (UniDataSet aDataSet)
    {
      lock (this)
      {
        UniRPCPMessage uniRPCPMessage = null;
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, "UniFile::DeleteRecord( UniDataSet aDataSet )");

        // Check the entry conditions!
        CheckEntryConditions (THROW_EXCEPTION, NO_RECORD);

        // An empty set gets one empty entry inserted so the request always carries at least one
        // ID. The insert changes the caller's data set, and the entry stays there after the call
        // returns.
        if (aDataSet.RowCount == 0)
          aDataSet.Insert ("");
        try
        {
          UniRPCPacket inPacket				= m_Session.UniRPCConnection.InPacket;
          UniRPCPacket outPacket			= m_Session.UniRPCConnection.OutPacket;
          uniRPCPMessage						= outPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter (uniRPCPMessage);
          outPacket.UniRPCPMessage.WriteInteger (0, 79);
          outPacket.UniRPCPMessage.WriteInteger (1, m_UniFileHandle);
          outPacket.UniRPCPMessage.WriteInteger (2, FindReadLock ());
          // IDs and record data both come from the data set, so each ID lines up with its record
          // in the order the set holds them.
          outPacket.UniRPCPMessage.WriteByteArray (3, aDataSet.GetDelimitedByteArrayRecordID ());
          outPacket.UniRPCPMessage.WriteByteArray (4, aDataSet.GetDelimitedByteArrayRecord ());
          m_Session.UniRPCConnection.Call ((byte)m_FileEncryptionType);
          m_UniFileReturnCode		= inPacket.UniRPCPMessage.ReadInteger (0);
          inPacket.UniRPCPMessage.ReadByteArray (1);
          inPacket.UniRPCPMessage.ReadByteArray (2);
          // A return code of 88888 is not treated as failure here, and neither is 0. The same pair
          // of codes is accepted by the other multi-record lock, unlock and write calls.
          if (m_UniFileReturnCode != 0 && m_UniFileReturnCode != 88888)
          {
            var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (m_UniFileReturnCode));
            String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: void DeleteRecord( UniDataSet aDataSet )";
            UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
            throw unifileException;
          }
        } // try
        catch (UniRPCConnectionException e)
        {
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, e.Message);
          m_Session.IsRPCError = true;
          throw new UniFileException (e.Message);
        }
        finally
        {
          System.Threading.Monitor.Exit (uniRPCPMessage);
        }
        UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::DeleteRecord( UniDataSet aDataSet )");
      }
    }

    /// <summary>
    /// Deletes from the active file the record identified by RecordID.
    /// </summary>
    /// <example>This example illustrates using the DeleteRecord method to delete a specified record from a file.
    /// <code>
    /// Dim Session As New UniSession
    /// Dim File As UniFile
    /// Session.OpenSession(Service, Username, Password, Account)
    /// File = Session.CreateUniFile("TestFile", UniFile.UNI_JOURNAL + UniFile.UNI_OVERLAY)
    /// File.DeleteRecord(RecordID)
    /// </code></example>
    public void DeleteRecord (string aRecordIDObj)
    {
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, "UniFile::DeleteRecord( string  aRecordIDObj )");

        // The field is set directly and the RecordID setter is not used. Because of that, the
        // change-release step (release strategy bit 8) does not run when a caller switches records
        // through this overload.
        m_UniRecordID = aRecordIDObj;

        DeleteRecord ();

        UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, "UniFile::DeleteRecord( string  aRecordIDObj )");
      }
    }

    /// <summary>
    /// Gets the AK definition specified by aKeyName.
    /// </summary>
    /// <para>
    ///		This method is defined in the UniFile class to retrieve any of a file's AK definitions.  The method takes a single argument, 
    ///		the name of the AK definition in the DICT portion of the file.
    ///	</para>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- file not open<br/>
    ///		- invalid AK definition<br/>
    ///		- closed file variable<br/>
    ///		- file not catalogued.
    ///		</exception>
    /// <example>This example illustrates using the GetAkInfo method to retrieve specific AK information.
    /// <code>
    /// ' Create the session object
    /// Dim mysession As UniAccess.U2.Data.Client.UO.UniSession
    ///
    /// ' Set the session values
    /// mysession.Password = myPassword
    /// mysession.Server = myServer
    /// mysession.UserName = myUserName
    /// mysession.AccountPath = myPath
    ///
    /// Dim myfile As UniAccess.U2.Data.Client.UO.UniFile = mysession.CreateUniFile(&quot;TESTFILE&quot;)
    /// Dim info As UniAccess.U2.Data.Client.UO.UniDynArray = myfile.GetAkInfo(&quot;AK_SALARY&quot;)
    /// </code></example>
    public UniDynArray GetAkInfo (String akNameObj)
    {
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::GetAkInfo( string  akNameObj )");

        // Check the entry conditions!
        CheckEntryConditions (THROW_EXCEPTION, NO_RECORD);
        UniRPCPMessage uniRPCPMessage = null;
        try
        {
          UniRPCPacket inPacket				= m_Session.UniRPCConnection.InPacket;
          UniRPCPacket outPacket			= m_Session.UniRPCConnection.OutPacket;
          uniRPCPMessage						= outPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter (uniRPCPMessage);
          outPacket.UniRPCPMessage.WriteInteger (0, 27);
          outPacket.UniRPCPMessage.WriteInteger (1, m_UniFileHandle);
          // The length is the count of UTF-16 chars in the name, matching the char array in slot
          // 3. Unlike the other methods, the name is not converted with the session encoding. A
          // null name throws a NullReferenceException here.
          outPacket.UniRPCPMessage.WriteInteger (2, akNameObj.Length);
          outPacket.UniRPCPMessage.WriteCharArray (3, akNameObj.ToCharArray ());
          m_Session.UniRPCConnection.Call ((byte)m_FileEncryptionType);
          m_UniFileReturnCode		= inPacket.UniRPCPMessage.ReadInteger (0);
          if (m_UniFileReturnCode == 0)
          {
            m_UniFileStatus = 0;
            byte[] byteRetArray = inPacket.UniRPCPMessage.ReadByteArray (1);
            // The AK information replaces the active record, so after this call Record holds it
            // and no longer holds the data read before.
            m_UniRecord = new UniDynArray (m_Session, byteRetArray);

            UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::GetAkInfo( string  akNameObj )");

            return m_UniRecord;
          }
          var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (m_UniFileReturnCode));
          String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: UniDynArray GetAkInfo( string  akNameObj )";
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          throw unifileException;
        }
        catch (UniRPCConnectionException e)
        {
          string strMessage = e.Message + m_UniFileName;
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          m_Session.IsRPCError = true;
          throw new UniFileException (strMessage);
        }
        finally
        {
          System.Threading.Monitor.Exit (uniRPCPMessage);
        }
      }
    }

    /// <summary>
    /// Opens a UniFile using the file variable (or UniFile object) specified.
    /// </summary>
    /// <para>
    ///		This method performs the UniVerse OPEN statement, opening a UniFile specified by a UniFile object, allowing access to that file.
    ///	</para>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- no such file.
    ///		</exception>
    /// <example><code language="Visual Basic">
    /// ' Create the session object
    /// Dim mysession As UniAccess.U2.Data.Client.UO.UniSession
    ///
    /// ' Set the session values
    /// mysession.Password = myPassword
    /// mysession.Server = myServer
    /// mysession.UserName = myUserName
    /// mysession.AccountPath = myPath
    ///
    /// ' Create the file object and open the TESTFILE
    /// Dim myfile As UniAccess.U2.Data.Client.UO.UniFile = mysession.CreateUniFile(&quot;TESTFILE&quot;);
    /// </code></example>
    /// <seealso cref="Close"/>
    public void Open ()
    {
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, "UniFile::Open():" + m_UniFileName);

        // Check the entry conditions!
        CheckEntryConditions (NO_EXCEPTION, NO_RECORD);
        UniRPCPMessage uniRPCPMessage = null;
        try
        {
          UniRPCPacket inPacket				= m_Session.UniRPCConnection.InPacket;
          UniRPCPacket outPacket			= m_Session.UniRPCConnection.OutPacket;
          uniRPCPMessage						= outPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter (uniRPCPMessage);
          outPacket.UniRPCPMessage.WriteInteger (0, 34);
          // The option passed at construction goes out as slot 1 here.
          outPacket.UniRPCPMessage.WriteInteger (1, m_UniFileDictFlag);
          outPacket.UniRPCPMessage.WriteByteArray (2, UniCodeStringToByteArray (m_UniFileName, m_Session.UOEncoding));

          m_Session.UniRPCConnection.Call ((byte)m_FileEncryptionType);

          // The status is reset before reading the return code, so a failed open leaves FileStatus
          // at 0.
          m_UniFileStatus			= 0;
          m_UniFileReturnCode		= inPacket.UniRPCPMessage.ReadInteger (0);
          if (m_UniFileReturnCode == 0)
          {
            m_UniFileStatus		= inPacket.UniRPCPMessage.ReadInteger (1);
            // The handle from this reply is what every later request on this file sends in slot 1.
            m_UniFileHandle		= inPacket.UniRPCPMessage.ReadInteger (2);
            // On a successful open, the status from slot 1 is also kept as the file type that
            // FileType returns.
            m_UniFileType			= m_UniFileStatus;
            m_IsFileOpen			= true;
          }
          else
          {
            var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (m_UniFileReturnCode));
            String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: void Open()";
            UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
            throw unifileException;
          }
        }
        catch (UniRPCConnectionException e)
        {
          String strMessage = e.Message + m_UniFileName;
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          m_Session.IsRPCError = true;
          throw new UniFileException (strMessage);
        }
        finally
        {
          System.Threading.Monitor.Exit (uniRPCPMessage);
        }

        UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::Open():" + m_UniFileName);
      }
    } // Open()

    /// <summary>
    /// Determines if the target record is being used by another user.
    /// </summary>
    /// <para>
    ///		This method determines if the target record is being used by another user. It simply returns true if another 
    ///		user has a record lock on the record, or false otherwise.
    ///	</para>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- file closed<br/>
    ///		- unidynArray too large for VMS.
    ///		</exception>
    /// <example><code language="Visual Basic">
    /// ' Create the session object
    /// Dim mysession As UniAccess.U2.Data.Client.UO.UniSession
    ///
    /// ' Set the session values
    /// mysession.Password = myPassword
    /// mysession.Server = myServer
    /// mysession.UserName = myUserName
    /// mysession.AccountPath = myPath
    ///
    /// ' Create the file object and check if RECORD1 is being used
    /// Dim myfile As UniAccess.U2.Data.Client.UO.UniFile = mysession.CreateUniFile(&quot;TESTFILE&quot;)
    /// myfile.RecordID = "RECORD1"
    /// Dim b As Boolean = myfile.IsRecordLocked()
    /// </code></example>
    public bool IsRecordLocked ()
    {
      UniRPCPMessage uniRPCPMessage = null;
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, "UniFile::IsRecordLocked()");

        CheckEntryConditions (THROW_EXCEPTION, CHECK_RECORD);
        try
        {
          UniRPCPacket inPacket				= m_Session.UniRPCConnection.InPacket;
          UniRPCPacket outPacket			= m_Session.UniRPCConnection.OutPacket;
          uniRPCPMessage						= outPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter (uniRPCPMessage);
          outPacket.UniRPCPMessage.WriteInteger (0, 44);
          outPacket.UniRPCPMessage.WriteInteger (1, m_UniFileHandle);
          outPacket.UniRPCPMessage.WriteByteArray (2, UniCodeStringToByteArray (m_UniRecordID, m_Session.UOEncoding));

          m_Session.UniRPCConnection.Call ((byte)m_FileEncryptionType);

          m_UniFileReturnCode = inPacket.UniRPCPMessage.ReadInteger (0);
          if (m_UniFileReturnCode == 0)
          {
            // Both integers are read only on success. On failure FileStatus keeps the value
            // CheckEntryConditions set, which is 0.
            int lockstatus		= inPacket.UniRPCPMessage.ReadInteger (1);
            m_UniFileStatus		= inPacket.UniRPCPMessage.ReadInteger (2);
            // Any nonzero lock status counts as locked; only 0 returns false.
            if (lockstatus == 0)
            {
              UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceInfo, "Exit UniFile::IsRecordLocked() lock status is false");

              return false;
            }
            UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceInfo, "Exit UniFile::IsRecordLocked() lock status is true");

            return true;
          }
          var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (m_UniFileReturnCode));
          String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: bool IsRecordLocked()";
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          throw unifileException;
        }
        catch (UniRPCConnectionException e)
        {
          String strMessage = e.Message + m_UniFileName;
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          m_Session.IsRPCError = true;
          throw new UniFileException (strMessage);
        }
        finally
        {
          System.Threading.Monitor.Exit (uniRPCPMessage);
        }
      }
    }

    /// <summary>
    /// Determines if the target record is being used by another user.
    /// </summary>
    /// <para>
    ///		This method determines if the target record is being used by another user. It simply returns true if 
    ///		another user has a record lock on the record, or false otherwise.
    ///	</para>
    /// <example>This example illustrates using the IsRecordLocked method to check the lock status of a specified record.
    /// <code>
    /// Dim Session As New UniSession
    /// Dim File As UniFile
    /// Dim Status As Boolean
    /// Session.OpenSession(Service, Username, Password, Account)
    /// File = Session.CreateUniFile("TestFile", UniFile.UNI_JOURNAL + UniFile.UNI_OVERLAY)
    /// 'to determine if this record is locked by this user or anyone else
    /// Status = File.IsRecordLocked(RecordID)
    ///
    /// </code></example>
    public bool IsRecordLocked (string aRecordIDObj)
    {
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::IsRecordLocked( string  aRecordIDObj )");

        m_UniRecordID = aRecordIDObj;

        bool boolValue = IsRecordLocked ();

        UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::IsRecordLocked( string  aRecordIDObj )");

        return boolValue;
      }
    }

    /// <summary>
    /// Gets requested index posting file name.
    /// </summary>
    /// <para>
    ///		This method returns the requested index posting file name called itype. 
    ///	</para>
    /// <example><code language="Visual Basic">
    /// ' Create the session object
    /// Dim mysession As UniAccess.U2.Data.Client.UO.UniSession
    ///
    /// ' Set the session values
    /// mysession.Password = myPassword
    /// mysession.Server = myServer
    /// mysession.UserName = myUserName
    /// mysession.AccountPath = myPath
    ///
    /// ' Create the file object, connect to TESTFILE and output type of
    /// ' index posting file for RECORD1.
    /// Dim myfile As UniAccess.U2.Data.Client.UO.UniFile = mysession.CreateUniFile(&quot;TESTFILE&quot;)
    /// Dim itype As UniAccess.U2.Data.Client.UO.UniDynArray = myfile.iType(&quot;RECORD1&quot;)
    /// System.Console.WriteLine(&quot;Index posting file ID: {0}&quot;, itype)
    /// </code></example>
    public UniDynArray iType (String aRecordID, String aITypeID)
    {
      UniRPCPMessage uniRPCPMessage = null;
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::iType( string  aRecordID, string  aITypeID ):" + m_UniFileName);

        // The ID is stored before the entry checks. A rejected call still changes the active
        // record ID, and the change-release step does not run.
        m_UniRecordID = aRecordID;

        CheckEntryConditions (THROW_EXCEPTION, CHECK_RECORD);
        try
        {
          UniRPCPacket inPacket				= m_Session.UniRPCConnection.InPacket;
          UniRPCPacket outPacket			= m_Session.UniRPCConnection.OutPacket;
          uniRPCPMessage						= outPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter (uniRPCPMessage);
          // This request identifies the file by name and not by handle.
          outPacket.UniRPCPMessage.WriteInteger (0, 29);
          outPacket.UniRPCPMessage.WriteByteArray (1, UniCodeStringToByteArray (m_UniFileName, m_Session.UOEncoding));
          outPacket.UniRPCPMessage.WriteByteArray (2, UniCodeStringToByteArray (m_UniRecordID, m_Session.UOEncoding));
          outPacket.UniRPCPMessage.WriteByteArray (3, UniCodeStringToByteArray (aITypeID, m_Session.UOEncoding));

          m_Session.UniRPCConnection.Call ((byte)m_FileEncryptionType);

          m_UniFileReturnCode = inPacket.UniRPCPMessage.ReadInteger (0);
          if (m_UniFileReturnCode == 0)
          {
            byte[] byteRetArray = inPacket.UniRPCPMessage.ReadByteArray (1);
            UniDynArray iTypeValue = new UniDynArray (m_Session, byteRetArray);

            UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, "UniFile::iType( string  aRecordID, string  aITypeID ) " + iTypeValue.ToString ());
            UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::iType( string  aRecordID, string  aITypeID )");

            return iTypeValue;
          }
          var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (m_UniFileReturnCode));
          String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: string  iType( string  aRecordID, string  aITypeID )";
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          throw unifileException;
        }
        catch (UniRPCConnectionException e)
        {
          String strMessage = e.Message + m_UniFileName;
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          m_Session.IsRPCError = true;
          throw new UniFileException (strMessage);
        }
        finally
        {
          System.Threading.Monitor.Exit (uniRPCPMessage);
        }
      }
    }

    /// <summary>
    /// Locks a UniFile against update.
    /// </summary>
    /// <para>
    ///		This method locks the file specified by a UniFile object against update. At the application level, a file with a file lock shows as a locked
    ///		resource in the resource list on the Management Console.
    ///	</para>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- another user has file locked against access by all users<br/>
    ///		- file is not open.
    ///		</exception>
    /// <example><code language="Visual Basic">
    /// ' Create the session object
    /// Dim mysession As UniAccess.U2.Data.Client.UO.UniSession
    ///
    /// ' Set the session values
    /// mysession.Password = myPassword
    /// mysession.Server = myServer
    /// mysession.UserName = myUserName
    /// mysession.AccountPath = myPath
    ///
    /// ' Create the file object, connect to TESTFILE and lock it against updates
    /// Dim myfile As UniAccess.U2.Data.Client.UO.UniFile = mysession.CreateUniFile(&quot;TESTFILE&quot;)
    /// myfile.LockFile();
    /// </code></example>
    public void LockFile ()
    {
      UniRPCPMessage uniRPCPMessage = null;
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, "UniFile::LockFile()");

        // Check the entry conditions!
        CheckEntryConditions (THROW_EXCEPTION, NO_RECORD);
        try
        {
          UniRPCPacket inPacket				= m_Session.UniRPCConnection.InPacket;
          UniRPCPacket outPacket			= m_Session.UniRPCConnection.OutPacket;
          uniRPCPMessage						= outPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter (uniRPCPMessage);
          outPacket.UniRPCPMessage.WriteInteger (0, 20);
          outPacket.UniRPCPMessage.WriteInteger (1, m_UniFileHandle);

          m_Session.UniRPCConnection.Call ((byte)m_FileEncryptionType);

          m_UniFileReturnCode = inPacket.UniRPCPMessage.ReadInteger (0);
          if (m_UniFileReturnCode != 0)
          {
            // The status is read only when the lock fails; on success it stays at the 0 set by the
            // entry check.
            m_UniFileStatus = inPacket.UniRPCPMessage.ReadInteger (1);
            var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (m_UniFileReturnCode));
            String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: void LockFile()";
            UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
            throw unifileException;
          }
        }
        catch (UniRPCConnectionException e)
        {
          String strMessage = e.Message + m_UniFileName;
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          m_Session.IsRPCError = true;
          throw new UniFileException (strMessage);
        }
        finally
        {
          System.Threading.Monitor.Exit (uniRPCPMessage);
        }

        UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, "UniFile::LockFile()");
      }
    }


    /// <summary>
    /// Locks a record.
    /// </summary>
    /// <para>
    ///		This method locks the record specified by the record ID of a UniFile object.
    /// This method performs the UniBasic RECORDLOCKED statement.
    ///	</para>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- another user has file locked against access by all users<br/>
    ///		- file is not open.
    ///		</exception>
    /// <example>This example illustrates using the LockRecord method to lock the record specified by a UniFile object using Shared and Exclusive locks.
    /// <code>
    /// Dim mysession As UniSession
    /// Dim myfile As UniFile
    ///
    /// ' Set the session values
    /// mysession.Password = myPassword
    /// mysession.Server = myServer
    /// mysession.UserName = myUserName
    /// mysession.AccountPath = myPath
    /// myfile = mysession.CreateUniFile ("TestFile", UniFile.UNI_JOURNAL + UniFile.UNI_OVERLAY)
    ///
    /// myfile.RecordID = "TestRecord"
    /// 'lock this record for exclusive updates
    /// myfile.LockRecord = 1
    ///
    /// myfile.RecordID = "TestRecord1"
    /// 'lock this record for sharing
    /// myfile.LockRecord = 2
    ///
    /// myfile.RecordID = "TestRecord2"
    /// 'lock this record for read-only with no sharing
    /// myfile.LockRecord = 4
    ///
    /// </code></example>
    /// <seealso cref="UniFile::UnlockRecord"/>
    /// <seealso cref="UniFile::UnlockFile"/>
    /// <seealso cref="UniFile::LockFile"/>
    public void LockRecord (int aLockFlag)
    {
      UniRPCPMessage uniRPCPMessage = null;
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::LockRecord( int aLockFlag )");

        // A request for no lock returns before the entry checks. It therefore succeeds even on a
        // closed file or with an empty record ID, and nothing is sent to the server.
        if (aLockFlag == 0 /* UVT_NO_LOCKS */)
        {
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, "return from UniFile::LockRecord( int aLockFlag ) UniObjectsTokens.UVT_NO_LOCKS  found ");

          return;
        }

        CheckEntryConditions (THROW_EXCEPTION, CHECK_RECORD);

        // Any flag other than 0 or 2 ends up as the exclusive value 2, so 1 and 4 are sent the
        // same way. With blocking strategy 1 the value sent is 3 for exclusive and 5 for shared.
        m_UniFileLockFlag = 2;              // Corresponds to LOCKING EXC UPDATE

        if (aLockFlag == 2)       // Corresponds to LOCKING SHARED READ
        {
          m_UniFileLockFlag = 4;
        }

        // Wait-on-lock adds one to the flag; blocking strategy 2 leaves it unchanged.
        if (m_UniFileBlockingStrategy == 1)       // Corresponds to LOCKED WAIT
        {
          m_UniFileLockFlag += 1;
        }

        try
        {
          UniRPCPacket inPacket				= m_Session.UniRPCConnection.InPacket;
          UniRPCPacket outPacket			= m_Session.UniRPCConnection.OutPacket;
          uniRPCPMessage						= outPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter (uniRPCPMessage);
          outPacket.UniRPCPMessage.WriteInteger (0, 43);
          outPacket.UniRPCPMessage.WriteInteger (1, m_UniFileHandle);
          outPacket.UniRPCPMessage.WriteInteger (2, m_UniFileLockFlag);
          outPacket.UniRPCPMessage.WriteByteArray (3, UniCodeStringToByteArray (m_UniRecordID, m_Session.UOEncoding));

          m_Session.UniRPCConnection.Call ((byte)m_FileEncryptionType);

          m_UniFileReturnCode = inPacket.UniRPCPMessage.ReadInteger (0);
          if (m_UniFileReturnCode != 0)
          {
            m_UniFileStatus = inPacket.UniRPCPMessage.ReadInteger (1);
            var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (m_UniFileReturnCode));
            String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: void LockRecord( int aLockFlag )";
            UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
            throw unifileException;
          }
        }
        catch (UniRPCConnectionException e)
        {
          String strMessage = e.Message + m_UniFileName;
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          m_Session.IsRPCError = true;
          throw new UniFileException (strMessage);
        }
        finally
        {
          System.Threading.Monitor.Exit (uniRPCPMessage);
        }

        UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::LockRecord( int aLockFlag )");
      }
    }

    /// <summary>
    /// Specifies the record that determines the type of lock to perform on the record in the file specified.
    /// </summary>
    /// <example>This example illustrates using the LockRecord method to lock the record specified by a UniFile object using Shared and Exclusive locks.
    /// <code>
    /// Dim mysession As UniSession
    /// Dim myfile As UniFile
    ///
    /// ' Set the session values
    /// mysession.Password = myPassword
    /// mysession.Server = myServer
    /// mysession.UserName = myUserName
    /// mysession.AccountPath = myPath
    /// myfile = mysession.CreateUniFile ("TestFile", UniFile.UNI_JOURNAL + UniFile.UNI_OVERLAY)
    ///
    /// ' lock this record for exclusive updates
    /// myfile.LockRecord ("TestRecord",1)
    ///
    /// ' lock this record for sharing
    /// myfile.LockRecord ("TestRecord1", 2)
    ///
    /// ' lock this record for read-only with no sharing
    /// myfile.LockRecord ("TestRecord2",4)
    ///
    /// </code></example>
    /// <seealso cref="UniFile::UnlockRecord"/>
    /// <seealso cref="UniFile::UnlockFile"/>
    /// <seealso cref="UniFile::LockFile"/>
    public void LockRecord (string aRecordID, int aLockFlag)
    {
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::LockRecord( string  aRecordID, int aLockFlag )");

        m_UniRecordID = aRecordID;

        LockRecord (aLockFlag);

        UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::LockRecord( string  aRecordID, int aLockFlag )");
      }
    }

    /// <summary>
    /// Locks the records specified in UniDataSet aDataSet in the file.
    /// </summary>
    /// <param name="aDataSet">UniDataSet object that stores a sorted collections of the IDs for the records to lock.</param>
    /// <param name="aLockFlag">The type of lock to perform.  Valid values compatible with the UniVerse console are: 0, no locks;
    /// 1, exclusive update; 2, shared read; and 4, Read-only locks with no sharing (NOLOCK).</param>
    /// <para>
    ///		This method locks the records specified in UniDataSet aDataSet in the file.
    ///	</para>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- file is not open<br/>
    ///		- rpc transmission fails<br/>
    ///		- record list is too long to process.
    ///		</exception>
    public void LockRecord (UniDataSet aDataSet, int aLockFlag)
    {
      lock (this)
      {
        UniRPCPMessage uniRPCPMessage = null;
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::LockRecord( UniDataSet aDataSet, int aLockFlag )");

        // Check the entry conditions!
        CheckEntryConditions (THROW_EXCEPTION, NO_RECORD);
        // Unlike the single-record overload, a flag of 0 does not return early here. It maps like
        // any value other than 2, so 0 is sent as 2, or as 3 under blocking strategy 1.
        m_UniFileLockFlag = 2;              // => Corresponds to LOCKING EXC UPDATE

        if (aLockFlag == 2)       // => Corresponds to LOCKING SHARED READ
        {
          m_UniFileLockFlag = 4;
        }

        if (m_UniFileBlockingStrategy == 1)       // => Corresponds to LOCKED WAIT
        {
          m_UniFileLockFlag += 1;
        }

        try
        {
          UniRPCPacket inPacket				= m_Session.UniRPCConnection.InPacket;
          UniRPCPacket outPacket			= m_Session.UniRPCConnection.OutPacket;
          uniRPCPMessage						= outPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter (uniRPCPMessage);
          outPacket.UniRPCPMessage.WriteInteger (0, 83);
          outPacket.UniRPCPMessage.WriteInteger (1, m_UniFileHandle);
          outPacket.UniRPCPMessage.WriteInteger (2, m_UniFileLockFlag);
          // The record data is sent along with the IDs even though this is a lock request.
          outPacket.UniRPCPMessage.WriteByteArray (3, aDataSet.GetDelimitedByteArrayRecordID ());
          outPacket.UniRPCPMessage.WriteByteArray (4, aDataSet.GetDelimitedByteArrayRecord ());

          m_Session.UniRPCConnection.Call ((byte)m_FileEncryptionType);

          m_UniFileReturnCode = inPacket.UniRPCPMessage.ReadInteger (0);
          if (m_UniFileReturnCode != 0 && m_UniFileReturnCode != 88888)
          {
            var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (m_UniFileReturnCode));
            String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: void LockRecord( UniDataSet aDataSet, int aLockFlag )";
            UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
            throw unifileException;
          }
        }
        catch (UniRPCConnectionException e)
        {
          String strMessage = e.Message + m_UniFileName;
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          m_Session.IsRPCError = true;
          throw new UniFileException (strMessage);
        }
        finally
        {
          System.Threading.Monitor.Exit (uniRPCPMessage);
        }

        UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::LockRecord( UniDataSet aDataSet, int aLockFlag )");
      }
    }

    /// <summary>
    /// Reads a record.
    /// </summary>
    /// <returns>A UniDynArray that contains the data in records being retrieved.</returns>
    /// <para>
    ///		This method reads a record.
    ///	</para>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- file is not open<br/>
    ///		- rpc transmission fails<br/>
    ///		- data variable not of type UniDynArray<br/>
    ///		- attempt to store too much data into a unidynarray.
    ///		</exception>
    /// <example><code language="Visual Basic">
    /// ' Create the session object
    /// Dim mysession As UniAccess.U2.Data.Client.UO.UniSession
    ///
    /// ' Set the session values
    /// mysession.Password = myPassword
    /// mysession.Server = myServer
    /// mysession.UserName = myUserName
    /// mysession.AccountPath = myPath
    ///
    /// ' Create the file object, connect to TESTFILE
    /// ' And output the block defined by RECORD1
    /// Dim myfile As UniAccess.U2.Data.Client.UO.UniFile = mysession.CreateUniFile(&quot;TESTFILE&quot;)
    /// myfile.Recordid = &quot;RECORD1&quot;
    /// Dim firststr As UniAccess.U2.Data.Client.UO.UniDynArray = myfile.Read()
    /// System.Console.WriteLine(&quot;RECORD1 > {0}&quot;, firststr)
    /// </code></example>
    /// <seealso cref="Write()"/>
    public UniDynArray Read ()
    {
      UniRPCPMessage uniRPCPMessage = null;
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::Read()");

        // Check the entry conditions!
        CheckEntryConditions (THROW_EXCEPTION, CHECK_RECORD);
        // Cleared first so that after a failed read the Record property is null and does not hold
        // the previous record.
        m_UniRecord = null;
        try
        {
          UniRPCPacket inPacket				= m_Session.UniRPCConnection.InPacket;
          UniRPCPacket outPacket			= m_Session.UniRPCConnection.OutPacket;
          uniRPCPMessage						= outPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter (uniRPCPMessage);
          outPacket.UniRPCPMessage.WriteInteger (0, 37);
          outPacket.UniRPCPMessage.WriteInteger (1, m_UniFileHandle);
          outPacket.UniRPCPMessage.WriteInteger (2, FindReadLock ());
          outPacket.UniRPCPMessage.WriteByteArray (3, UniCodeStringToByteArray (m_UniRecordID, m_Session.UOEncoding));
          m_Session.UniRPCConnection.Call ((byte)m_FileEncryptionType);
          m_UniFileReturnCode = inPacket.UniRPCPMessage.ReadInteger (0);
          // The status is read before branching, so FileStatus reflects every reply and not only
          // the failed ones. On an IO error it selects the message text below.
          m_UniFileStatus		= inPacket.UniRPCPMessage.ReadInteger (1);
          if (m_UniFileReturnCode == 0)
          {
            byte[] byteRetArray = inPacket.UniRPCPMessage.ReadByteArray (2);
            m_UniRecord = new UniDynArray (m_Session, byteRetArray);
            // The lock is counted before the read-release. With both a lock strategy and release
            // bit 2 set, the count goes up and the server lock is then released by DoReadRelease.
            Lock ();
            DoReadRelease ();
          }
          else if (m_UniFileReturnCode == UniObjectsTokens.E_IOERROR)
          {
            string errStr;
            switch (m_UniFileStatus)
            {
              case 1:
                errStr = "A bad partitioning algorithm exists for this file";

                break;
              case 2:
                errStr = "No such part file";

                break;
              case 3:
                errStr = "Record ID contains unmappable NLS characters";

                break;
              case 4:
                errStr = "Record data contains unmappable NLS characters";

                break;
              default:
                errStr = "An IO Error has occured";

                break;
            }
            var unifileException = new UniFileException(errStr + UniErrorMessage.GetErrorMessage (UniObjectsTokens.E_IOERROR));
            String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: UniDynArray \tRead()";
            UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
            throw unifileException;
          }
          else
          {
            var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (m_UniFileReturnCode));
            String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: UniDynArray \tRead()";
            UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
            throw unifileException;
          }

          UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::Read()");

          return m_UniRecord;
        }
        catch (UniRPCConnectionException e)
        {
          string strMessage = e.Message + m_UniFileName;
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          m_Session.IsRPCError = true;
          throw new UniFileException (strMessage);
        }
        finally
        {
          System.Threading.Monitor.Exit (uniRPCPMessage);
        }
      }
    }

    /// <summary>
    /// Reads the specified record in the file.
    /// </summary>
    /// <param name="aRecordID">The key to the record being retrieved.  The user will be responsible for the release of this lock.
    /// This routine can use the Profile Identifiers of this account's UVCONFIG.  Locks used in the process will be consistent with any shared locks
    /// of the same number.</param>
    /// <returns>A UniDynArray that contains the data in the record being retrieved.</returns>
    /// <para>
    ///		This method reads the specified record in the file.
    /// This method performs the Unibasic READ statement.
    ///	</para>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- file is not open<br/>
    ///		- rpc transmission fails<br/>
    ///		- data variable not of type UniDynArray<br/>
    ///		- attempt to store too much data into a UniDynArray.
    ///		</exception>
    /// <example>This example illustrates using the Read method to return the specified record in the file.
    /// <code>
    /// Dim mysession As UniSession
    /// Dim myfile As UniFile
    /// Dim myrec As UniDynArray
    ///
    /// ' Set the session values
    /// mysession.Password = myPassword
    /// mysession.Server = myServer
    /// mysession.UserName = myUserName
    /// mysession.AccountPath = myPath
    ///
    /// myfile = mysession.CreateUniFile ("TestFile", UniFile.UNI_JOURNAL + UniFile.UNI_OVERLAY)
    /// myrec = myfile.Read ("TestRecord")
    ///
    /// </code></example>
    /// <seealso cref="UniFile::Write()"/>
    public UniDynArray Read (string aRecordID)
    {
      // Sets the active ID and reads it, so Record and RecordID both describe this record
      // afterward.
      lock (this)
      {
        m_UniRecordID = aRecordID;

        return Read ();
      }
    }

    /// <summary>
    /// Gets the value defined by the specified field number.
    /// </summary>
    /// <param name="aFieldNumber">Specifies the field number to retrieve from the record ID.</param>
    /// <returns>A UniDynArray that contains contents of the specified record field.</returns>
    /// <para>
    ///		Reads the value defined by the specified field number.
    ///	</para>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- file is not open<br/>
    ///		- data variable not of type unidynarray<br/>
    ///		- attempt to store too much data into a unidynarray.
    ///		</exception>
    /// <example><code language="Visual Basic">
    /// ' Create the session object
    /// Dim mysession As UniAccess.U2.Data.Client.UO.UniSession
    ///
    /// ' Set the session values
    /// mysession.Password = myPassword
    /// mysession.Server = myServer
    /// mysession.UserName = myUserName
    /// mysession.AccountPath = myPath
    ///
    /// ' Create the file object, connect to TESTFILE, set
    /// ' the record to RECORD2 and set the field number to 1
    /// Dim myfile As UniAccess.U2.Data.Client.UO.UniFile = mysession.CreateUniFile(&quot;TESTFILE&quot;)
    /// myfile.RecordID = "RECORD2"
    /// Dim firststr As UniAccess.U2.Data.Client.UO.UniDynArray = myfile.ReadField(1)
    /// </code></example>
    public UniDynArray ReadField (int aFieldNumber)
    {
      // Reads from the active record ID. An empty ID goes to the server, since ReadField does not
      // check the record.
      lock (this)
      {
        return ReadField (m_UniRecordID, aFieldNumber);
      }
    }

    /// <summary>
    /// Reads a single field.
    /// </summary>
    /// <param name="aRecordID">The key to the record being retrieved.</param>
    /// <param name="aFieldNumber">The field number in the record to retrieve.</param>
    /// <returns>A UniDynArray that contains contents of the specified record field.</returns>
    /// <para>
    ///		Reads a single field.
    /// This method performs the Unibasic READ statement.
    ///	</para>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- file is not open<br/>
    ///		- data variable not of type unidynarray<br/>
    ///		- attempt to store too much data into a UniDynArray.
    ///		</exception>
    /// <example>This example illustrates using the ReadField method to retrieve the specified field from the specified record.
    /// <code>
    /// Dim mysession As UniSession
    /// Dim myfile As UniFile
    /// Dim myrec As UniDynArray
    ///
    /// ' Set the session values
    /// mysession.Password = myPassword
    /// mysession.Server = myServer
    /// mysession.UserName = myUserName
    /// mysession.AccountPath = myPath
    /// myfile = mysession.CreateUniFile ("TestFile", UniFile.UNI_JOURNAL + UniFile.UNI_OVERLAY)
    /// myrec = myfile.ReadField ("TestRecord", 10)
    ///
    /// </code></example>
    public UniDynArray ReadField (string aRecordID, int aFieldNumber)
    {
      UniRPCPMessage uniRPCPMessage = null;
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::ReadField( string  aRecordID, int aFieldNumber )");

        m_UniRecordID = aRecordID;
        // Only the file state is checked here, not the record ID. An empty ID is passed to the
        // server rather than rejected on the client.
        CheckEntryConditions (THROW_EXCEPTION, NO_RECORD);
        m_UniRecord = null;
        try
        {
          UniRPCPacket inPacket				= m_Session.UniRPCConnection.InPacket;
          UniRPCPacket outPacket			= m_Session.UniRPCConnection.OutPacket;
          uniRPCPMessage						= outPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter (uniRPCPMessage);
          outPacket.UniRPCPMessage.WriteInteger (0, 42);
          outPacket.UniRPCPMessage.WriteInteger (1, m_UniFileHandle);
          outPacket.UniRPCPMessage.WriteInteger (2, FindReadLock ());
          outPacket.UniRPCPMessage.WriteInteger (3, aFieldNumber);
          outPacket.UniRPCPMessage.WriteByteArray (4, UniCodeStringToByteArray (m_UniRecordID, m_Session.UOEncoding));

          m_Session.UniRPCConnection.Call ((byte)m_FileEncryptionType);

          // Both integers are read before branching, so FileStatus is updated on success as well
          // as on failure.
          m_UniFileStatus			= inPacket.UniRPCPMessage.ReadInteger (1);
          m_UniFileReturnCode		= inPacket.UniRPCPMessage.ReadInteger (0);
          if (m_UniFileReturnCode == 0)
          {
            byte[] byteRetArray = inPacket.UniRPCPMessage.ReadByteArray (2);
            m_UniRecord = new UniDynArray (m_Session, byteRetArray);
            // As in Read, a successful field read is counted as a lock and then released if
            // release bit 2 is set.
            Lock ();
            DoReadRelease ();
          }
          else if (m_UniFileReturnCode == UniObjectsTokens.E_IOERROR)
          {
            string errStr;
            switch (m_UniFileStatus)
            {
              case 1:
                errStr = "A bad partitioning algorithm exists for this file";

                break;
              case 2:
                errStr = "No such part file";

                break;
              case 3:
                errStr = "Record ID contains unmappable NLS characters";

                break;
              case 4:
                errStr = "Record data contains unmappable NLS characters";

                break;
              default:
                errStr = "An IO Error has occured";

                break;
            }
            var unifileException = new UniFileException(errStr + UniErrorMessage.GetErrorMessage (UniObjectsTokens.E_IOERROR));
            String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: UniDynArray ReadField( string  aRecordID, int aFieldNumber )";
            UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
            throw unifileException;
          }
          else
          {
            var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (m_UniFileReturnCode));
            String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: UniDynArray ReadField( string  aRecordID, int aFieldNumber )";
            UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
            throw unifileException;
          }
          // m_UniRecord is non-null here, because every failure path above throws.
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceVerbose, "UniFile::ReadField( string  aRecordID, int aFieldNumber ) " + m_UniRecord.ToString ());
          UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::ReadField( string  aRecordID, int aFieldNumber )");

          return m_UniRecord;
        }
        catch (UniRPCConnectionException e)
        {
          string strMessage = e.Message + m_UniFileName;
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          m_Session.IsRPCError = true;
          throw new UniFileException (strMessage);
        }
        finally
        {
          System.Threading.Monitor.Exit (uniRPCPMessage);
        }
      }
    }

    /// <summary>
    /// Reads values from a UniFile file.
    /// Allows multiple fields to be read as a single read operation.
    /// </summary>
    /// <param name="aFieldNumberSet">Specifies a dynamic array with multiple fields to be read from a file. A field number or field numbers.</param>
    /// <para>
    ///		Reads values from a UniFile file. Allows multiple fields to be read as a single read operation.
    ///	</para>
    ///	<returns>A single dynamic array with the requested fields in the order requested.</returns>
    /// <exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- file is not open<br/>
    ///		- data variable not of type UniDynArray<br/>
    ///		- attept to store too much data into a unidynarray.
    ///		</exception>
    public UniDynArray ReadFields (int[] aFieldNumberSet)
    {
      lock (this)
      {
        return ReadFields (m_UniRecordID, aFieldNumberSet);
      }
    }

    /// <summary>
    /// Reads values from a user's UniFile file, at a specified record address.
    /// </summary>
    /// <param name="aRecordID">The key to the record being retrieved.</param>
    /// <param name="aFieldNumberSet">This parameter is a dynamic array with multiple fields to be read from a file.  A 
    ///										   field number or field numbers.</param>
    /// <returns>A <c>UniDynArray</c> containing the requested values.</returns>
    public UniDynArray ReadFields (string aRecordID, int[] aFieldNumberSet)
    {
      UniRPCPMessage uniRPCPMessage = null;
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, "Enter UniFile::ReadFields( string  aRecordID, int[] aFieldNumberSet )");

        // Check the entry conditions!
        CheckEntryConditions (THROW_EXCEPTION, NO_RECORD);
        // The field numbers are encoded outside the try block. Any exception from the encoding is
        // therefore not rewrapped, and it leaves IsRPCError untouched.
        byte[] byteFieldNumbers = m_Session.GetDelimitedByteArrayRecordID (aFieldNumberSet, 1);
        try
        {
          UniRPCPacket inPacket				= m_Session.UniRPCConnection.InPacket;
          UniRPCPacket outPacket			= m_Session.UniRPCConnection.OutPacket;
          uniRPCPMessage						= outPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter (uniRPCPMessage);
          outPacket.UniRPCPMessage.WriteInteger (0, 77);
          outPacket.UniRPCPMessage.WriteInteger (1, m_UniFileHandle);
          outPacket.UniRPCPMessage.WriteInteger (2, FindReadLock ());
          outPacket.UniRPCPMessage.WriteByteArray (3, UniCodeStringToByteArray (aRecordID, m_Session.UOEncoding));
          outPacket.UniRPCPMessage.WriteByteArray (4, UniCodeStringToByteArray (String.Empty, m_Session.UOEncoding));
          outPacket.UniRPCPMessage.WriteByteArray (5, byteFieldNumbers);
          m_Session.UniRPCConnection.Call ((byte)m_FileEncryptionType);
          m_UniFileReturnCode		= inPacket.UniRPCPMessage.ReadInteger (0);
          // Slots 1 and 2 are read and discarded; only slot 3 is used as the result.
          inPacket.UniRPCPMessage.ReadByteArray (1);
          inPacket.UniRPCPMessage.ReadByteArray (2);
          byte[] byteRetArray			= inPacket.UniRPCPMessage.ReadByteArray (3);
          if (m_UniFileReturnCode != 0)
          {
            var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (m_UniFileReturnCode));
            String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: UniDataSet ReadField( string[] aRecordIDSet,  int aFieldNumberSet )";
            UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
            throw unifileException;
          }
          // Reached only after a zero return code, so a failed read neither counts a lock nor
          // releases one.
          Lock ();
          DoReadRelease ();
          m_UniRecord = new UniDynArray (m_Session, byteRetArray);

          UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, "Enter UniFile::ReadFields( string  aRecordID, int[] aFieldNumberSet )");

          // Returns a second instance built from the same bytes, not the object stored in Record.
          // Changes the caller makes to the result do not show up in Record.
          return new UniDynArray (m_Session, byteRetArray);
        }
        catch (UniRPCConnectionException e)
        {
          string strMessage = e.Message + m_UniFileName;
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          m_Session.IsRPCError = true;
          throw new UniFileException (strMessage);
        }
        finally
        {
          System.Threading.Monitor.Exit (uniRPCPMessage);
        }
      }
    }

    /// <summary>
    /// Reads multiple fields in the specified record by field names.
    /// </summary>
    /// <param name="aFieldName">The field to read by name.</param>
    /// <returns>A <c>UniDynArray</c> containing the requested value.</returns>
    public UniDynArray ReadNamedField (string aFieldName)
    {
      lock (this)
      {
        return ReadNamedField (m_UniRecordID, aFieldName);
      }
    }

    /// <summary>
    /// Gets the value defined by the specified field name in ID.
    /// </summary>
    /// <param name="aRecordID">Specifies the record ID where the field resides.  This is a dynamic array consisting of UniFile fields.</param>
    /// <param name="aFieldName">String value of the sequential field number in the record ID where the field resides.  This is a dynamic array 
    /// consisting of UniFile fields.</param>
    /// <returns>A <c>UniDynArray</c> containing the requested value.</returns>
    /// <para>
    ///		Reads the value defined by the specified field name in ID.
    ///	</para>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- file is not open<br/>
    ///		- data variable not of type unidynarray<br/>
    ///		- attempt to store too much data into a unidynarray.
    ///		</exception>
    /// <example><code language="Visual Basic">
    /// ' Create the session object
    /// Dim mysession As UniAccess.U2.Data.Client.UO.UniSession
    ///
    /// ' Set the session values
    /// mysession.Password = myPassword
    /// mysession.Server = myServer
    /// mysession.UserName = myUserName
    /// mysession.AccountPath = myPath
    ///
    /// ' Create the file object, connect to TESTFILE and
    /// ' read the LastName field of RECORD1
    /// Dim myfile As UniAccess.U2.Data.Client.UO.UniFile = mysession.CreateUniFile(&quot;TESTFILE&quot;)
    /// Dim lastname As UniAccess.U2.Data.Client.UO.UniDynArray = myfile.ReadNamedField(&quot;RECORD1&quot;, &quot;LastName&quot;)
    /// </code></example>
    public UniDynArray ReadNamedField (string aRecordID, string aFieldName)
    {
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::ReadNamedField( string  aRecordID, string aFieldName )");

        // Check the entry conditions!
        CheckEntryConditions (THROW_EXCEPTION, NO_RECORD);

        string[] strKeyArray = new string[] {aRecordID};
        string[] strFieldNameArray = new string[] {aFieldName};
        // Reads one record with a separator of 0. The result is then looked up by the same ID, so
        // the data set must hold an entry under exactly that key.
        UniDataSet uniDataSet = ReadRecords (strKeyArray, strFieldNameArray, 0);

        UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceVerbose, "UniFile::ReadNamedField( string  aRecordID, string aFieldName ) " + uniDataSet[aRecordID].ToString ());
        UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::ReadNamedField( string  aRecordID, string aFieldName )");

        return uniDataSet[aRecordID].Record;
      }
    }

    /// <summary>
    /// Get multiple fields reference by field names.
    /// </summary>
    /// <param name="pFieldNames">The fields names to read.</param>
    /// <returns>A <c>UniDynArray</c> containing the requested values.</returns>
    public UniDynArray ReadNamedFields (string[] pFieldNames)
    {
      lock (this)
      {
        return ReadNamedFields (m_UniRecordID, pFieldNames);
      }
    }

    /// <summary>
    /// Get multiple fields reference by field names for a specified record.
    /// </summary>
    /// <param name="pRecordID">The record where the fields are located.</param>
    /// <param name="pFieldNames">The fields to read.</param>
    /// <returns>A <c>UniDynArray</c> containing the requested values.</returns>
    public UniDynArray ReadNamedFields (string pRecordID, string[] pFieldNames)
    {
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::ReadNamedField( string  aRecordID, string aFieldName )");

        // Check the entry conditions!
        CheckEntryConditions (THROW_EXCEPTION, NO_RECORD);

        string[] strKeyArray = new string[] {pRecordID};
        // Same path as ReadNamedField, with the caller's field list. The result is taken from the
        // entry keyed by pRecordID.
        UniDataSet uniDataSet = ReadRecords (strKeyArray, pFieldNames, 0);

        UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceVerbose, "UniFile::ReadNamedField( string  aRecordID, string aFieldName ) " + uniDataSet[pRecordID].ToString ());
        UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::ReadNamedField( string  aRecordID, string aFieldName )");

        return uniDataSet[pRecordID].Record;
      }
    }

    /// <summary>
    /// Gets data records specified by an array of keys.
    /// </summary>
    /// <param name="aRecordIDSet">The dynamic array that contains the record IDs to read.</param>
    /// <param name="aFieldNameSet">A set of named fields to read from a group of records.</param>
    /// <param name="optionalRecordSeparator"> the character used to separate multiple strings. A range of 
    /// characters can be used as a record separator. The value argument is an integer that specifies either 
    /// a character or a range of characters used as the record separator. If value is 0, then the record separator 
    /// is the SVM character (CHAR(253)), the UniVerse separator for multiple strings. If value is a positive number,
    /// the characters between 0 and the number, including the number, are used as the record separator.<br></br>
    /// For example, if value is 5, then the following characters are used as the separator: NULL, SOH, STX, ETX, <br></br>
    /// EOT, and ENQ.</param>
    /// <returns>An array of records containing the data based on the supplied record IDs.</returns>
    public UniDataSet ReadRecords (string[] aRecordIDSet, string[] aFieldNameSet, int optionalRecordSeparator = 0)
    {
      UniRPCPMessage uniRPCPMessage = null;
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::public UniDataSet ReadRecords(string[] aRecordIDSet, string[] aFieldNameSet, int optionalRecordSeparator = 0)");

        // Check the entry conditions!
        CheckEntryConditions (THROW_EXCEPTION, NO_RECORD);
        // IDs are encoded with mode 0 and names or field numbers with mode 1. The same split is
        // used by every multi-record request in this class.
        byte[] RecordIDs	= m_Session.GetDelimitedByteArrayRecordID (aRecordIDSet, 0);
        byte[] FieldNames	= m_Session.GetDelimitedByteArrayRecordID (aFieldNameSet, 1);
        try
        {
          UniRPCPacket inPacket				= m_Session.UniRPCConnection.InPacket;
          UniRPCPacket outPacket			= m_Session.UniRPCConnection.OutPacket;
          uniRPCPMessage						= outPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter (uniRPCPMessage);
          outPacket.UniRPCPMessage.WriteInteger (0, 78);
          outPacket.UniRPCPMessage.WriteInteger (1, m_UniFileHandle);
          outPacket.UniRPCPMessage.WriteInteger (2, FindReadLock ());
          outPacket.UniRPCPMessage.WriteByteArray (3, RecordIDs);
          outPacket.UniRPCPMessage.WriteByteArray (4, UniCodeStringToByteArray (String.Empty, m_Session.UOEncoding));
          outPacket.UniRPCPMessage.WriteByteArray (5, FieldNames);
          m_Session.UniRPCConnection.Call ((byte)m_FileEncryptionType);
          m_UniFileReturnCode		= inPacket.UniRPCPMessage.ReadInteger (0);
          // The return code is checked before the reply arrays are read, so on failure no data set
          // is built.
          if (m_UniFileReturnCode != 0)
          {
            var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (m_UniFileReturnCode));
            String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: UniDataSet ReadNamedField( string[]  aRecordIDSet, string aFieldNameSet )";
            UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
            throw unifileException;
          }
          byte[] statusline	= inPacket.UniRPCPMessage.ReadByteArray (1);
          byte[] retarray		= inPacket.UniRPCPMessage.ReadByteArray (2);
          byte[] bytedata		= inPacket.UniRPCPMessage.ReadByteArray (3);
          // The data set is built from the caller's ID array together with the three reply arrays,
          // so the IDs passed in decide the keys of the result.
          UniDataSet uniDataSet = m_Session.CreateUniDataSet (aRecordIDSet, bytedata, retarray, statusline, optionalRecordSeparator);

          UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::public UniDataSet ReadRecords(string[] aRecordIDSet, string[] aFieldNameSet, int optionalRecordSeparator = 0)");

          return uniDataSet;
        }
        catch (UniRPCConnectionException e)
        {
          string strMessage = e.Message + " File Name=" + m_UniFileName;
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          m_Session.IsRPCError = true;
          throw new UniFileException (strMessage);
        }
        finally
        {
          System.Threading.Monitor.Exit (uniRPCPMessage);
        }
      }
    }

    /// <summary>
    /// Reads records one at a time instead of in a single request. The result holds one entry per
    /// ID, in input order.
    /// </summary>
    public UniDataSet ReadRecords2 (string[] aRecordIDSet, string[] aFieldNameSet, int optionalRecordSeparator = 0)
    {
      UniDataSet uniDataSetRet = new UniDataSet (m_Session);
      foreach (String uniRecordIDStrArr in aRecordIDSet)
      {
        string[] onlyOne = new string[1];
        onlyOne[0] = uniRecordIDStrArr;
        // One server call is made per ID, each with a separator of 1. The optionalRecordSeparator
        // argument is not passed on. There is no lock around the loop, so other threads can run
        // requests on this file between iterations.
        UniDataSet uniDataSet = ReadRecords (onlyOne, aFieldNameSet, 1);
        uniDataSetRet.Add (uniRecordIDStrArr, uniDataSet.GetRecord (uniRecordIDStrArr));
      }
      return uniDataSetRet;
    }

    /// <summary>
    /// Gets data records specified by an array of keys.
    /// </summary>
    /// <param name="aRecordIDSet">An array with multiple record IDs to be read from a file.</param>
    /// <param name="aFieldNameSet">Specifies a dynamic array with multiple fields to be read from a file. A field number or field numbers.</param>
    /// <param name="optionalRecordSeparator"> the character used to separate multiple strings. A range of 
    /// characters can be used as a record separator. The value argument is an integer that specifies either 
    /// a character or a range of characters used as the record separator. If value is 0, then the record separator 
    /// is the SVM character (CHAR(253)), the UniVerse separator for multiple strings. If value is a positive number,
    /// the characters between 0 and the number, including the number, are used as the record separator.<br></br>
    /// For example, if value is 5, then the following characters are used as the separator: NULL, SOH, STX, ETX, <br></br>
    /// EOT, and ENQ.</param>
    /// <returns>An array of records containing the data based on the supplied record IDs.</returns>
    public UniDataSet ReadRecords (string[] aRecordIDSet, int[] aFieldNameSet, int optionalRecordSeparator = 0)
    {
      UniRPCPMessage uniRPCPMessage = null;
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::public UniDataSet ReadRecords( string[]  aRecordIDSet, int[] aFieldNameSet,int optionalRecordSeparator=0 )");

        // Check the entry conditions!
        CheckEntryConditions (THROW_EXCEPTION, NO_RECORD);
        byte[] byteRecordIDs		= m_Session.GetDelimitedByteArrayRecordID (aRecordIDSet, 0);
        byte[] byteFieldNumbers	= m_Session.GetDelimitedByteArrayRecordID (aFieldNameSet, 1);
        try
        {
          UniRPCPacket inPacket				= m_Session.UniRPCConnection.InPacket;
          UniRPCPacket outPacket			= m_Session.UniRPCConnection.OutPacket;
          uniRPCPMessage						= outPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter (uniRPCPMessage);
          outPacket.UniRPCPMessage.WriteInteger (0, 77);
          outPacket.UniRPCPMessage.WriteInteger (1, m_UniFileHandle);
          outPacket.UniRPCPMessage.WriteInteger (2, FindReadLock ());
          outPacket.UniRPCPMessage.WriteByteArray (3, byteRecordIDs);
          outPacket.UniRPCPMessage.WriteByteArray (4, UniCodeStringToByteArray (String.Empty, m_Session.UOEncoding));
          outPacket.UniRPCPMessage.WriteByteArray (5, byteFieldNumbers);
          m_Session.UniRPCConnection.Call ((byte)m_FileEncryptionType);
          m_UniFileReturnCode		= inPacket.UniRPCPMessage.ReadInteger (0);
          byte[] statusline			= inPacket.UniRPCPMessage.ReadByteArray (1);
          byte[] retarray				= inPacket.UniRPCPMessage.ReadByteArray (2);
          byte[] bytedata				= inPacket.UniRPCPMessage.ReadByteArray (3);
          // In this overload the data set is built before the return code is checked. On a nonzero
          // code it is discarded when the exception is thrown.
          UniDataSet uniDataSet = m_Session.CreateUniDataSet (aRecordIDSet, bytedata, retarray, statusline, optionalRecordSeparator);
          if (m_UniFileReturnCode != 0)
          {
            var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (m_UniFileReturnCode));
            String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: UniDataSet ReadNamedField( string[]  aRecordIDSet, string aFieldNameSet )";
            UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
            throw unifileException;
          }

          UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::public UniDataSet ReadRecords( string[]  aRecordIDSet, int[] aFieldNameSet,int optionalRecordSeparator=0 )");

          return uniDataSet;
        }
        catch (UniRPCConnectionException e)
        {
          string strMessage = e.Message + " File Name=" + m_UniFileName;
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          m_Session.IsRPCError = true;
          throw new UniFileException (strMessage);
        }
        finally
        {
          System.Threading.Monitor.Exit (uniRPCPMessage);
        }
      }
    }
    public UniDataSet ReadRecords2 (string[] aRecordIDSet, int[] aFieldNameSet, int optionalRecordSeparator = 0)
    {
      UniDataSet uniDataSetRet = new UniDataSet (m_Session);
      foreach (String uniRecordIDStrArr in aRecordIDSet)
      {
        string[] onlyOne = new string[1];
        onlyOne[0] = uniRecordIDStrArr;
        // Same pattern as the string overload above: one call per ID with a separator of 1.
        // Records are added to the result in the order of aRecordIDSet.
        UniDataSet uniDataSet = ReadRecords (onlyOne, aFieldNameSet, 1);
        uniDataSetRet.Add (uniRecordIDStrArr, uniDataSet.GetRecord (uniRecordIDStrArr));
      }
      return uniDataSetRet;
    }

    /// <summary>
    /// Reads records specified in the aRecordIDSet and returns a UniDataSet object.
    /// </summary>
    /// <param name="aRecordIDSet">Record ID Set that identify the records to return.</param>
    /// <param name="optionalRecordSeparator">User-defined logic to select data from the specified records.</param>
    /// <returns>A UniDataSet object that contains the retrieved records and IDs.</returns>
    /// <para>
    ///		Reads records specified in the aRecordIDSet and returns a UniDataSet object.
    ///	</para>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- file is not open<br/>
    ///		- rpc transmission fails<br/>
    ///		- unidataset variable not created with the same file object<br/>
    ///		- record id and record array lengths do not match<br/>
    ///		- attempt to retrieve too much information.
    ///		</exception>
    public UniDataSet ReadRecords (string[] aRecordIDSet, int optionalRecordSeparator = 0)
    {
      UniRPCPMessage uniRPCPMessage = null;
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::Read( string[] aRecordIDSet)");

        // Check the entry conditions!
        CheckEntryConditions (THROW_EXCEPTION, NO_RECORD);
        // Encoded before the try block, so an exception from the encoding escapes unwrapped.
        byte[] RecordArray = m_Session.GetDelimitedByteArrayRecordID (aRecordIDSet, 0);
        try
        {
          UniRPCPacket inPacket				= m_Session.UniRPCConnection.InPacket;
          UniRPCPacket outPacket			= m_Session.UniRPCConnection.OutPacket;
          uniRPCPMessage						= outPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter (uniRPCPMessage);
          outPacket.UniRPCPMessage.WriteInteger (0, 76);
          outPacket.UniRPCPMessage.WriteInteger (1, m_UniFileHandle);
          outPacket.UniRPCPMessage.WriteInteger (2, FindReadLock ());
          outPacket.UniRPCPMessage.WriteByteArray (3, RecordArray);
          outPacket.UniRPCPMessage.WriteByteArray (4, UniCodeStringToByteArray (String.Empty, m_Session.UOEncoding));
          m_Session.UniRPCConnection.Call ((byte)m_FileEncryptionType);
          m_UniFileReturnCode		= inPacket.UniRPCPMessage.ReadInteger (0);
          if (m_UniFileReturnCode != 0)
          {
            var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (m_UniFileReturnCode));
            String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: UniDataSet ReadNamedField( string[]  aRecordIDSet, string aFieldNameSet )";
            UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
            // When the connection settings allow IDs that do not exist, a nonzero return code is
            // only traced. The reply arrays are then still read and turned into the data set, so
            // the caller gets a result for the IDs that were found.
            if (!m_Session.U2Connection._connSettings._AllowNonExistentID)
              throw unifileException;
          }
          byte[] statusline	= inPacket.UniRPCPMessage.ReadByteArray (1);
          byte[] retarray		= inPacket.UniRPCPMessage.ReadByteArray (2);
          byte[] bytedata		= inPacket.UniRPCPMessage.ReadByteArray (3);
          UniDataSet uniDataSetRet = m_Session.CreateUniDataSet (aRecordIDSet, bytedata, retarray, statusline, optionalRecordSeparator);

          UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::Read( string[] aRecordIDSet)");

          return uniDataSetRet;
        }
        catch (UniRPCConnectionException e)
        {
          String unifileException = e.Message + m_UniFileName;
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, unifileException);
          m_Session.IsRPCError = true;
          throw new UniFileException (unifileException);
        }
        catch (UniDataSetException e)
        {
          String unifileException = e.Message + " Source: " + e.Source + " Method: " + e.TargetSite;
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, unifileException);

          throw new UniFileException (unifileException);
        }
        finally
        {
          System.Threading.Monitor.Exit (uniRPCPMessage);
        }
      }
    }

    /// <summary>
    ///		Reads records specified in the aRecordIDSet and returns a UniDataSet object.
    ///	</summary>
    public UniDataSet ReadRecords2 (string[] aRecordIDSet, int optionalRecordSeparator = 0)
    {
      UniDataSet uniDataSetRet = new UniDataSet (m_Session);
      foreach (String uniRecordIDStrArr in aRecordIDSet)
      {
        string [] onlyOne = new string[1];
        onlyOne[0] = uniRecordIDStrArr;
        // Each ID is read on its own with a separator of 1. A failure on any ID throws and
        // discards the records already gathered.
        UniDataSet uniDataSet = ReadRecords (onlyOne, 1);
       uniDataSetRet.Add (uniRecordIDStrArr,uniDataSet.GetRecord(uniRecordIDStrArr));
      }
      return uniDataSetRet;
    }

    /// <summary>
    /// Unlocks a UniFile.
    /// </summary>
    /// <para>
    ///		This method unlocks a UniFile that has been locked by the UniFile.LockFile method.
    ///	</para>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- another user has file locked against access by all users<br/>
    ///		- user is not owner of filelock<br/>
    ///		- file is not open.
    ///		</exception>
    /// <example><code language="Visual Basic">
    /// ' Create the session object
    /// Dim mysession As UniAccess.U2.Data.Client.UO.UniSession
    ///
    /// ' Set the session values
    /// mysession.Password = myPassword
    /// mysession.Server = myServer
    /// mysession.UserName = myUserName
    /// mysession.AccountPath = myPath
    ///
    /// ' Create the file object, connect to TESTFILE, lock it against updates
    /// ' and unlock it
    /// Dim myfile As UniAccess.U2.Data.Client.UO.UniFile = mysession.CreateUniFile(&quot;TESTFILE&quot;)
    /// myfile.LockFile()
    /// myfile.UnlockFile()
    /// </code></example>
    public void UnlockFile ()
    {
      UniRPCPMessage uniRPCPMessage = null;
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::UnlockFile()");

        // Check the entry conditions!
        CheckEntryConditions (THROW_EXCEPTION, NO_RECORD);
        try
        {
          UniRPCPacket inPacket				= m_Session.UniRPCConnection.InPacket;
          UniRPCPacket outPacket			= m_Session.UniRPCConnection.OutPacket;
          uniRPCPMessage						= outPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter (uniRPCPMessage);
          outPacket.UniRPCPMessage.WriteInteger (0, 21);
          outPacket.UniRPCPMessage.WriteInteger (1, m_UniFileHandle);

          m_Session.UniRPCConnection.Call ((byte)m_FileEncryptionType);

          m_UniFileReturnCode = inPacket.UniRPCPMessage.ReadInteger (0);
          if (m_UniFileReturnCode != 0)
          {
            // As with LockFile, FileStatus is updated only when the unlock fails.
            m_UniFileStatus		= inPacket.UniRPCPMessage.ReadInteger (1);
            var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (m_UniFileReturnCode));
            String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: void UnlockFile()";
            UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
            throw unifileException;
          }
        }
        catch (UniRPCConnectionException e)
        {
          String strMessage = e.Message + m_UniFileName;
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          m_Session.IsRPCError = true;
          throw new UniFileException (strMessage);
        }
        finally
        {
          System.Threading.Monitor.Exit (uniRPCPMessage);
        }

        UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::UnlockFile()");
      }
    }

    /// <summary>
    /// Unlocks a record with the specified record ID of a UniFile object.
    /// </summary>
    /// <example>This example illustrates using the UnlockRecord method to unlock the record specified by the record id.
    /// <code>
    /// Dim mysession As UniSession
    /// Dim myfile As UniFile
    ///
    /// ' Set the session values
    /// mysession.Password = myPassword
    /// mysession.Server = myServer
    /// mysession.UserName = myUserName
    /// mysession.AccountPath = myPath
    /// myfile = mysession.CreateUniFile ("TestFile", UniFile.UNI_JOURNAL + UniFile.UNI_OVERLAY)
    /// 'lock this record
    /// myfile.RecordID = "testfile"
    /// myfile.LockRecord = UniObjectsTokens.UVT_LOCK_EXCLU
    /// '... other program code
    /// 'unlock this record
    /// myfile.UnLockRecord
    ///
    /// </code></example>
    /// <remarks>
    /// This method performs the Unibasic RELEASE statment as defined in the UniBasic Commands Reference.
    /// </remarks>
    /// <seealso cref="UniFile::LockRecord(System.Int32)"/>
    /// <seealso cref="UniFile::UnlockFile"/>
    /// <seealso cref="UniFile::LockFile"/>
    public void UnlockRecord ()
    {
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::UnlockRecord()");

        // Check the entry conditions!
        CheckEntryConditions (THROW_EXCEPTION, CHECK_RECORD);

        // Releases the lock on the active record with a clear flag of 0. The entry check above
        // ensures the ID is not empty.
        ReleaseLock (m_UniRecordID, 0);

        UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, "Exit UniFile::UnlockRecord()");
      }
    }

    /// <summary>
    /// Unlocks records with the specified record ID of a UniFile object.
    /// </summary>
    /// <param name="aRecordID">The string representing the record ID to unlock.</param>
    /// <para>
    ///		Unlocks records with the specified record ID of a UniFile object.
    ///	</para>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- file is not open<br/>
    ///		- rpc transmission fails<br/>
    ///		- identified record is locked by another connection<br/>
    ///		- record list is too long to process.
    ///		</exception>
    /// <example><code language="Visual Basic">
    /// ' Create the session object
    /// Dim mysession As UniAccess.U2.Data.Client.UO.UniSession
    ///
    /// ' Set the session values
    /// mysession.Password = myPassword
    /// mysession.Server = myServer
    /// mysession.UserName = myUserName
    /// mysession.AccountPath = myPath
    ///
    /// ' Create the file object, connect to TESTFILE, lock the file variable
    /// ' unlock RECORD1
    /// Dim myfile As UniAccess.U2.Data.Client.UO.UniFile = mysession.CreateUniFile(&quot;TESTFILE&quot;)
    /// Dim myrecord As UniAccess.U2.Data.Client.UO.UniDynArray = New UniAccess.U2.Data.Client.UO.UniDynArray(&quot;RECORD1&quot;)
    /// myfile.LockRecord(1)
    /// myfile.UnlockRecord(&quot;RECORD1&quot;)
    /// </code></example>
    public void UnlockRecord (String aRecordID)
    {
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::UnlockRecord( string  aRecordID)");
        // Set directly, bypassing the change-release step of the RecordID setter.
        m_UniRecordID = aRecordID;

        UnlockRecord ();

        UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::UnlockRecord( string  aRecordID)");
      }
    }

    /// <summary>
    /// Unlocks records with the specified record ID of a UniFile object.
    /// </summary>
    /// <param name="aRecordIDSet">The string array representing the record ID to unlock.</param>
    /// <para>
    ///		Unlocks records with the specified record ID of a UniFile object.
    ///	</para>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- file is not open<br/>
    ///		- rpc transmission fails<br/>
    ///		- identified record is locked by another connection<br/>
    ///		- record list is too long to process.
    ///		</exception>
    public void UnlockRecord (String[] aRecordIDSet)
    {
      UniRPCPMessage uniRPCPMessage = null;
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, "UniFile::UnlockRecord( UniDataSet aDataSet )");

        // Check the entry conditions!
        CheckEntryConditions (THROW_EXCEPTION, NO_RECORD);
        try
        {
          // Encoded inside the try block, but only connection exceptions are caught. Other
          // failures from the encoding propagate as they are and still pass through the finally
          // block.
          byte[] byteRecordID = m_Session.GetDelimitedByteArrayRecordID (aRecordIDSet, 0);
          UniRPCPacket inPacket				= m_Session.UniRPCConnection.InPacket;
          UniRPCPacket outPacket			= m_Session.UniRPCConnection.OutPacket;
          uniRPCPMessage						= outPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter (uniRPCPMessage);
          outPacket.UniRPCPMessage.WriteInteger (0, 84);
          outPacket.UniRPCPMessage.WriteInteger (1, m_UniFileHandle);
          // The clear flag is 0 here, the same value UnlockRecord passes for a single record.
          outPacket.UniRPCPMessage.WriteInteger (2, 0);
          outPacket.UniRPCPMessage.WriteByteArray (3, byteRecordID);
          outPacket.UniRPCPMessage.WriteByteArray (4, UniCodeStringToByteArray (String.Empty, m_Session.UOEncoding));

          m_Session.UniRPCConnection.Call ((byte)m_FileEncryptionType);

          m_UniFileReturnCode = inPacket.UniRPCPMessage.ReadInteger (0);
          if (m_UniFileReturnCode != 0 && m_UniFileReturnCode != 88888)
          {
            var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (m_UniFileReturnCode));
            String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: void UnlockRecord( UniDataSet aDataSet )";
            UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
            throw unifileException;
          }
        }
        catch (UniRPCConnectionException e)
        {
          String strMessage = e.Message + m_UniFileName;
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          m_Session.IsRPCError = true;
          throw new UniFileException (strMessage);
        }
        finally
        {
          System.Threading.Monitor.Exit (uniRPCPMessage);
        }

        UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::UnlockRecord( UniDataSet aDataSet )");
      }
    }

    /// <summary>
    /// Writes a dynamic array to a single or multiple records in a file.
    /// </summary>
    /// <para>
    ///		This method writes the data in the UniDynArray object to the key specified by the key ID in the same UniFile object 
    ///		and associates the dynamic array with the key (or creates a new key if the key ID does not exist in the file).
    ///	</para>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- file is not open<br/>
    ///		- no data to write<br/>
    ///		- attempt to write to file opened in read only.
    ///		</exception>
    public void Write ()
    {
      UniRPCPMessage uniRPCPMessage = null;
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, "Enter UniFile::Write()");

        // Check the entry conditions!
        CheckEntryConditions (THROW_EXCEPTION, CHECK_RECORD);
        try
        {
          UniRPCPacket inPacket				= m_Session.UniRPCConnection.InPacket;
          UniRPCPacket outPacket			= m_Session.UniRPCConnection.OutPacket;
          uniRPCPMessage						= outPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter (uniRPCPMessage);
          outPacket.UniRPCPMessage.WriteInteger (0, 61);
          outPacket.UniRPCPMessage.WriteInteger (1, m_UniFileHandle);
          outPacket.UniRPCPMessage.WriteInteger (2, FindWriteLock ());
          outPacket.UniRPCPMessage.WriteByteArray (3, UniCodeStringToByteArray (m_UniRecordID, m_Session.UOEncoding));
          // Record must be set before writing. The entry check only tests the ID, so a null Record
          // fails here with a NullReferenceException and not with a UniFileException.
          outPacket.UniRPCPMessage.WriteByteArray (4, m_UniRecord.ToByteArray ());

          m_Session.UniRPCConnection.Call ((byte)m_FileEncryptionType);

          m_UniFileReturnCode		= inPacket.UniRPCPMessage.ReadInteger (0);
          if (m_UniFileReturnCode != 0)
          {
            // Status is read only on failure; a successful write leaves it at 0.
            m_UniFileStatus		= inPacket.UniRPCPMessage.ReadInteger (1);
            var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (m_UniFileReturnCode));
            String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: void\tWrite()";
            UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
            throw unifileException;
          }
          // Reached only when the return code is 0. A failed write throws first, so the lock count
          // is left unchanged.
          UnLock ();

          UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::Write()");
        }
        catch (UniRPCConnectionException e)
        {
          string strMessage = e.Message + m_UniFileName;
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          m_Session.IsRPCError = true;
          throw new UniFileException (strMessage);
        }
        finally
        {
          System.Threading.Monitor.Exit (uniRPCPMessage);
        }
      }
    }

    /// <summary>
    /// Writes a dynamic array to a single or multiple records in a file.
    /// </summary>
    /// <param name="aRecordID">The key to the record being sent.</param>
    /// <param name="aRecordData">Contains the data being sent.</param>
    /// <para>
    ///		Writes data into the specified record in the file.  This method performs the Unibasic WRITE statement as defined in the UniBasic Commands Reference.
    ///	</para>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- file is not open<br/>
    ///		- no data to write<br/>
    ///		- attempt to write to file opened in read only.
    ///		</exception>
    public void Write (string aRecordID, UniDynArray aRecordData)
    {
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, "UniFile::Write( string  aRecordID, UniDynArray aRecordData )");

        m_UniRecordID = aRecordID;
        // The caller's array becomes the active record, so after the write Record refers to the
        // same object.
        m_UniRecord = aRecordData;

        Write ();

        UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::Write( string  aRecordID, UniDynArray aRecordData )");
      }
    }

    /// <summary>
    /// Writes a dynamic array to a single or multiple records in the UniFile object.
    /// </summary>
    /// <para>
    ///		This method writes the data in the UniDynArray object to the key specified by the key ID in the same UniFile object 
    ///		and associates the dynamic array with the key (or creates a new key if the key ID does not exist in the file).
    ///	</para>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- file is not open<br/>
    ///		- no data to write<br/>
    ///		- attempt to write to file opened in read only.
    ///		</exception>
    public void Write (string aRecordID, string aRecordData)
    {
      lock (this)
      {
        // The string is wrapped in a new array, which then becomes the active record through the
        // overload below.
        UniDynArray uniDynArray = new UniDynArray (m_Session, aRecordData);

        Write (aRecordID, uniDynArray);
      }
    }


    /// <summary>
    /// Writes one field of the active record, taking its value from m_UniRecord. The public
    /// overloads set the ID or data and then call this method.
    /// </summary>
    internal void WriteField (int uniFieldNumber)
    {
      UniRPCPMessage uniRPCPMessage = null;
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::WriteField( int uniFieldNumber )");

        // Check the entry conditions!
        CheckEntryConditions (THROW_EXCEPTION, CHECK_RECORD);
        try
        {
          UniRPCPacket inPacket				= m_Session.UniRPCConnection.InPacket;
          UniRPCPacket outPacket			= m_Session.UniRPCConnection.OutPacket;
          uniRPCPMessage						= outPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter (uniRPCPMessage);
          outPacket.UniRPCPMessage.WriteInteger (0, 65);
          outPacket.UniRPCPMessage.WriteInteger (1, m_UniFileHandle);
          outPacket.UniRPCPMessage.WriteInteger (2, FindWriteLock ());
          outPacket.UniRPCPMessage.WriteInteger (3, uniFieldNumber);
          outPacket.UniRPCPMessage.WriteByteArray (4, UniCodeStringToByteArray (m_UniRecordID, m_Session.UOEncoding));
          // The whole of m_UniRecord is sent as the value for the one field number in slot 3.
          outPacket.UniRPCPMessage.WriteByteArray (5, m_UniRecord.ToByteArray ());

          m_Session.UniRPCConnection.Call ((byte)m_FileEncryptionType);

          m_UniFileReturnCode		= inPacket.UniRPCPMessage.ReadInteger (0);
          if (m_UniFileReturnCode != 0)
          {
            m_UniFileStatus			= inPacket.UniRPCPMessage.ReadInteger (1);
            var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (m_UniFileReturnCode));
            String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: void\tWriteField( int uniFieldNumber )";
            UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
            throw unifileException;
          }
          // Only reached after a zero return code, as in Write.
          UnLock ();

          UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::WriteField( int uniFieldNumber )");
        }
        catch (UniRPCConnectionException e)
        {
          string strMessage = e.Message + m_UniFileName;
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          m_Session.IsRPCError = true;
          throw new UniFileException (strMessage);
        }
        finally
        {
          System.Threading.Monitor.Exit (uniRPCPMessage);
        }
      }
    }

    /// <summary>
    /// Writes a dynamic array to a single record in the UniFile object.
    /// </summary>
    /// <param name="aRecordID">The key to the record being sent.</param>
    /// <param name="aFieldNumber">Specifies the field number in the record to write.</param>
    /// <param name="aRecordData">Contains the data being sent.</param>
    /// <para>
    ///		Writes a value into the specified uniFieldNumber.  This does not adjust the corresponding referential link field(s).  
    ///		This method performs the Unibasic WRITEVU statement as defined in the UniBasic Commands Reference.
    ///	</para>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- file is not open<br/>
    ///		- no data to write<br/>
    ///		- attempt to write to file opened in read only.
    ///		</exception>
    public void WriteField (String aRecordID, int aFieldNumber, UniDynArray aRecordData)
    {
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::WriteField( string aRecordID, UniDynArray aRecordData, int aFieldNumber )");

        m_UniRecordID = aRecordID;
        m_UniRecord = aRecordData;

        WriteField (aFieldNumber);

        UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::WriteField( string aRecordID, UniDynArray aRecordData, int aFieldNumber )");
      }
    }

    /// <summary>
    /// Writes a dynamic array to a single or multiple records in the UniFile object.
    /// </summary>
    public void WriteField (String aRecordID, int aFieldNumber, string aRecordData)
    {
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::WriteField(string aRecordID,  int aFieldNumber,string aRecordData )");

        // The new array replaces Record, so later calls that use the active record send this
        // value.
        UniDynArray uniDynArray = new UniDynArray (m_Session, aRecordData);

        m_UniRecordID = aRecordID;
        m_UniRecord = uniDynArray;

        WriteField (aFieldNumber);

        UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::WriteField(string aRecordID,  int aFieldNumber,string aRecordData )");
      }
    }

    /// <summary>
    /// Writes a dynamic array to a single or multiple records in the UniFile object.
    /// </summary>
    public void WriteField (int aFieldNumber, string aRecordData)
    {
      lock (this)
      {
        UniDynArray uniDynArray = new UniDynArray (m_Session, aRecordData);

        WriteField (m_UniRecordID, aFieldNumber, uniDynArray);
      }
    }

    /// <summary>
    /// Writes a dynamic array to a single or multiple records in the UniFile object.
    /// </summary>
    public void WriteField (int aFieldNumber, UniDynArray aRecordData)
    {
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::WriteField( string aRecordID, UniDynArray aRecordData, int aFieldNumber )");

        // Only the data changes; the write goes to the record ID that is already active.
        m_UniRecord = aRecordData;

        WriteField (aFieldNumber);

        UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::WriteField( string aRecordID, UniDynArray aRecordData, int aFieldNumber )");
      }
    }

    /// <summary>
    /// Writes a dynamic array to a single or multiple records in the UniFile object.
    /// </summary>
    public void WriteField (String aRecordID, int aFieldNumber)
    {
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::WriteField( string aRecordID, UniDynArray aRecordData, int aFieldNumber )");

        m_UniRecordID = aRecordID;

        WriteField (aFieldNumber);

        UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::WriteField( string aRecordID, UniDynArray aRecordData, int aFieldNumber )");
      }
    }

    /// <summary>
    /// Writes a dynamic array to a single or multiple records in the UniFile object.
    /// </summary>
    /// <param name="aFieldName">The name of the field to write.</param>
    /// <param name="aRecordData">Contains the data being sent.</param>
    /// <para>
    ///		Writes a dynamic array to a single or multiple records in a UniFile object. 
    ///	</para>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- file is not open<br/>
    ///		- no data to write<br/>
    ///		- attempt to write to file opened in read only.
    ///		</exception>
    public void WriteNamedField (String aFieldName, UniDynArray aRecordData)
    {
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::WriteNamedField( string aFieldName, UniDynArray aString )");

        WriteNamedField (m_UniRecordID, aFieldName, aRecordData);

        UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::WriteNamedField( string aFieldName, UniDynArray aString )");
      }
    }

    /// <summary>
    /// Writes a dynamic array to a single or multiple records in the UniFile object.
    /// </summary>
    public void WriteNamedField (string aFieldName, string aRecordData)
    {
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::WriteNamedField( string aFieldName, string aString )");

        // The string is wrapped in an array, and the write goes to the active record ID.
        WriteNamedField (m_UniRecordID, aFieldName, new UniDynArray (m_Session, aRecordData));

        UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::WriteNamedField( string aFieldName, string aString )");
      }
    }

    /// <summary>
    /// Sends a UVT_DYNARRAY via RPC back to the designated field name of the ID.  This operator receives a UVT_DYNARRAY to the DBMS.
    /// </summary>
    /// <param name="aRecordID">The string value of the record ID.</param>
    /// <param name="aFieldName">The designated field name.</param>
    /// <param name="aRecordData">Contains the data being sent.</param>
    /// <para>
    ///		This has an effect of placing the data value in the corresponding field in the RETURN[] array.  
    ///	</para>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- file is not open<br/>
    ///		- no data to write<br/>
    ///		- attempt to write to file opened in read only<br/>
    ///		- attept to write to offline part file.
    ///		</exception>
    public void WriteNamedField (String aRecordID, String aFieldName, UniDynArray aRecordData)
    {
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::WriteNamedField( string aRecordID, string aFieldName, UniDynArray aString )");

        CheckEntryConditions (THROW_EXCEPTION, NO_RECORD);
        // A one-entry data set is used so the named-field write can go through WriteRecords.
        UniDataSet uniDataSet = new UniDataSet (m_Session);
        uniDataSet.Add (aRecordID, aRecordData);
        string[] strFieldNameArr = new string[] {aFieldName};

        WriteRecords (strFieldNameArr, uniDataSet);

        UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::WriteNamedField( string aRecordID, string aFieldName, UniDynArray aString )");
      }
    }

    /// <summary>
    /// Writes a field or fields.
    /// </summary>
    /// <param name="aFieldNumberSet">Specifies a dynamic array with multiple fields to be written to a file. A field number or field numbers.</param>
    /// <para>
    ///		This operator sends a list of UVT_DYNARRAY and their field numbers via RPC back to the DBMS.  
    ///		When the data is received, the list of UVT_DYNARRAY are placed in the respective field number provided within the response.
    ///	</para>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- file is not open<br/>
    ///		- no data to write<br/>
    ///		- attempt to write to file opened in read only<br/>
    ///		- attempt to write to offline part file.
    ///		</exception>
    public void WriteFields (int[] aFieldNumberSet)
    {
      lock (this)
      {
        // Uses the active ID and record; both must already be set.
        WriteFields (m_UniRecordID, aFieldNumberSet, m_UniRecord);
      }
    }

    /// <summary>
    /// Writes a field or fields.
    /// </summary>
    /// <param name="aRecID">The key to the record being sent.</param>
    /// <param name="aFieldNumberSet">Specifies a dynamic array with multiple fields to be written to a file. A field number or field numbers.</param>
    /// <example><code language="Visual Basic">
    /// Dim recids1(1) As String
    /// Dim recl1(1) As UniDataSets.UniDynArray
    /// Dim fldnames(3) As UniDataSets.UniDynArray
    /// Dim i As Integer
    /// For i = 0 To 1
    ///     recids1(i) = &quot;WriteRecNm1&quot; &amp; i
    ///     recl1(i) = unifileobj.Read(recids1(i))
    /// Next
    /// fldnames(0) = 1 : fldnames(1) = 2 : fldnames(2) = 3
    /// unifileobj.WriteFields(recids1(0), fldnames, recl1(0))
    /// </code></example>
    /// <para>
    ///		This operator sends a list of UVT_DYNARRAY and their field numbers via RPC back to the DBMS.  
    ///		When the data is received, the list of UVT_DYNARRAY are placed in the respective field number provided within the response.
    ///	</para>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- file is not open<br/>
    ///		- no data to write<br/>
    ///		- attempt to write to file opened in read only<br/>
    ///		- attempt to write to offline part file;<br/>
    ///		- array size incompatibility between a field array and a data array.
    ///		</exception>
    public void WriteFields (string aRecID, int[] aFieldNumberSet)
    {
      lock (this)
      {
        WriteFields (aRecID, aFieldNumberSet, m_UniRecord);
      }
    }

    /// <summary>
    /// Writes a field or fields.
    /// </summary>
    public void WriteFields (string aRecID, int[] aFieldNumberSet, UniDynArray aRecordData)
    {
      UniRPCPMessage uniRPCPMessage = null;
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, "UniFile::WriteField( UniDataSet aDataSet, int uniFieldNumber )");

        // Check the entry conditions!
        CheckEntryConditions (THROW_EXCEPTION, NO_RECORD);
        // Encoded before the try block, so encoding errors are not rewrapped.
        byte[] byteFields	= m_Session.GetDelimitedByteArrayRecordID (aFieldNumberSet, 1);
        try
        {
          UniRPCPacket inPacket				= m_Session.UniRPCConnection.InPacket;
          UniRPCPacket outPacket			= m_Session.UniRPCConnection.OutPacket;
          uniRPCPMessage						= outPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter (uniRPCPMessage);
          outPacket.UniRPCPMessage.WriteInteger (0, 81);
          outPacket.UniRPCPMessage.WriteInteger (1, m_UniFileHandle);
          outPacket.UniRPCPMessage.WriteInteger (2, FindWriteLock ());
          outPacket.UniRPCPMessage.WriteByteArray (3, UniCodeStringToByteArray (aRecID, m_Session.UOEncoding));
          outPacket.UniRPCPMessage.WriteByteArray (4, aRecordData.ToByteArray ());

          outPacket.UniRPCPMessage.WriteByteArray (5, byteFields);
          m_Session.UniRPCConnection.Call ((byte)m_FileEncryptionType);
          m_UniFileReturnCode		= inPacket.UniRPCPMessage.ReadInteger (0);
          if (m_UniFileReturnCode != 0 && m_UniFileReturnCode != 88888)
          {
            var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (m_UniFileReturnCode));
            String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: void WriteField( UniDataSet aDataSet, int uniFieldNumber )";
            UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
            throw unifileException;
          }
        }
        catch (UniRPCConnectionException e)
        {
          string strMessage = e.Message + m_UniFileName;
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          m_Session.IsRPCError = true;
          throw new UniFileException (strMessage);
        }
        finally
        {
          System.Threading.Monitor.Exit (uniRPCPMessage);
        }

        UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, "UniFile::WriteField( UniDataSet aDataSet, int uniFieldNumber )");
      }
    }

    /// <summary>
    /// Writes multiple fields by field name.
    /// </summary>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- file is not open<br/>
    ///		- no data to write<br/>
    ///		- attempt to write to file opened in read only and/or attempt to perform write function after service has been shutdown
    ///		</exception>
    public void WriteNamedFields (string[] aFieldNameSet)
    {
      lock (this)
      {
        WriteNamedFields (m_UniRecordID, aFieldNameSet, m_UniRecord);
      }
    }

    /// <summary>
    /// Writes multiple fields by field name.
    /// </summary>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- file is not open<br/>
    ///		- no data to write.
    ///		</exception>
    public void WriteNamedFields (string aRecID, string[] aFieldNameSet)
    {
      lock (this)
      {
        WriteNamedFields (aRecID, aFieldNameSet, m_UniRecord);
      }
    }

    /// <summary>
    /// Writes multiple fields by field name.
    /// </summary>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- file is not open<br/>
    ///		- no data to write.
    ///		</exception>
    public void WriteNamedFields (string aRecID, string[] aFieldNameSet, UniDynArray aRecordData)
    {
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::WriteNamedField( string aRecordID, string aFieldName, UniDynArray aString )");

        CheckEntryConditions (THROW_EXCEPTION, NO_RECORD);
        UniDataSet uniDataSet = new UniDataSet (m_Session);
        // The active record is sent when no data is given, so Record must not be null.
        uniDataSet.Add (aRecID, aRecordData);
        WriteRecords (aFieldNameSet, uniDataSet);

        UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::WriteNamedField( string aRecordID, string aFieldName, UniDynArray aString )");
      }
    }

    /// <summary>
    /// Writes a single record.
    /// </summary>
    /// <param name="aDataSet">	aDataSet a UVT_DATASET variable containing a list of the records to be written, and the associated data.</param>
    /// <para>
    ///		This operator sends a UVT_DATASET containing a list of UVT_DYNARRAY (s), and a list of keys to the DBMS via RPC.  
    ///		When the data is received, The DBMS writes the UVT_DYNARRAY (s) to the records identified by their keys (@ID).
    ///	</para>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- file is not open<br/>
    ///		- no data to write<br/>
    ///		- attempt to write to file opened in read only<br/>
    ///		- attempt to write to offline part file<br/>
    ///		- attempt to perform write function after service has been shut down.
    ///		</exception>
    public void WriteRecords (UniDataSet aDataSet)
    {
      UniRPCPMessage uniRPCPMessage = null;
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::Write( UniDataSet aDataSet )");

        // Check the entry conditions!
        CheckEntryConditions (THROW_EXCEPTION, NO_RECORD);
        try
        {
          UniRPCPacket inPacket				= m_Session.UniRPCConnection.InPacket;
          UniRPCPacket outPacket			= m_Session.UniRPCConnection.OutPacket;
          uniRPCPMessage						= outPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter (uniRPCPMessage);
          outPacket.UniRPCPMessage.WriteInteger (0, 80);
          outPacket.UniRPCPMessage.WriteInteger (1, m_UniFileHandle);
          outPacket.UniRPCPMessage.WriteInteger (2, FindWriteLock ());
          // IDs and data come from the same set, so the IDs and the records must stay paired in
          // the set's order.
          outPacket.UniRPCPMessage.WriteByteArray (3, aDataSet.GetDelimitedByteArrayRecordID ());
          outPacket.UniRPCPMessage.WriteByteArray (4, aDataSet.GetDelimitedByteArrayRecord ());
          m_Session.UniRPCConnection.Call ((byte)m_FileEncryptionType);
          m_UniFileReturnCode		= inPacket.UniRPCPMessage.ReadInteger (0);
          if (m_UniFileReturnCode != 0 && m_UniFileReturnCode != 88888)
          {
            var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (m_UniFileReturnCode));
            String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: void Write( UniDataSet aDataSet )";
            UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
            throw unifileException;
          }
        }
        catch (UniRPCConnectionException e)
        {
          string strMessage = e.Message + m_UniFileName;
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          m_Session.IsRPCError = true;
          throw new UniFileException (strMessage);
        }
        finally
        {
          System.Threading.Monitor.Exit (uniRPCPMessage);
        }

        UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, "Enter UniFile::Write( UniDataSet aDataSet )");
      }
    }

    /// <summary>
    /// Writes a single record.
    /// </summary>
    /// <param name="aFieldNameSet">aNamedFields a dynamic array containing a list of the named fields to be replaced in the record(s) identified by their keys (@ID).</param>
    /// <param name="aDataSet">	aDataSet a UVT_DATASET variable containing a list of the records to be written, and the associated data.</param>
    /// <para>
    ///		This operator sends a UVT_DATASET containing a list of UVT_DYNARRAY (s), and a list of keys to the DBMS via RPC.  
    ///		When the data is received, The DBMS writes the UVT_DYNARRAY (s) to the records identified by their keys (@ID).
    ///	</para>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- file object is not open<br/>
    ///		- column array is empty<br/>
    ///		- attempt to write to file opened in read only<br/>
    ///		- attempt to write to offline part file.
    ///		</exception>
    public void WriteRecords (string[] aFieldNameSet, UniDataSet aDataSet)
    {
      UniRPCPMessage uniRPCPMessage = null;
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::public void WriteRecords(string[] aFieldNameSet,UniDataSet aDataSet )");

        // Check the entry conditions!
        CheckEntryConditions (THROW_EXCEPTION, NO_RECORD);
        // Field names are encoded with mode 1, as in ReadRecords.
        byte[] byteFields	= m_Session.GetDelimitedByteArrayRecordID (aFieldNameSet, 1);
        try
        {
          UniRPCPacket inPacket				= m_Session.UniRPCConnection.InPacket;
          UniRPCPacket outPacket			= m_Session.UniRPCConnection.OutPacket;
          uniRPCPMessage						= outPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter (uniRPCPMessage);
          outPacket.UniRPCPMessage.WriteInteger (0, 82);
          outPacket.UniRPCPMessage.WriteInteger (1, m_UniFileHandle);
          outPacket.UniRPCPMessage.WriteInteger (2, FindWriteLock ());
          outPacket.UniRPCPMessage.WriteByteArray (3, aDataSet.GetDelimitedByteArrayRecordID ());
          outPacket.UniRPCPMessage.WriteByteArray (4, aDataSet.GetDelimitedByteArrayRecord ());
          outPacket.UniRPCPMessage.WriteByteArray (5, byteFields);
          m_Session.UniRPCConnection.Call ((byte)m_FileEncryptionType);
          m_UniFileReturnCode		= inPacket.UniRPCPMessage.ReadInteger (0);
          if (m_UniFileReturnCode != 0 && m_UniFileReturnCode != 88888)
          {
            var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (m_UniFileReturnCode));
            String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: void WriteNamedField( UniDataSet aDataSet, string aFieldName )";
            UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
            throw unifileException;
          }
        }
        catch (UniRPCConnectionException e)
        {
          string strMessage = e.Message + m_UniFileName;
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          m_Session.IsRPCError = true;
          throw new UniFileException (strMessage);
        }
        finally
        {
          System.Threading.Monitor.Exit (uniRPCPMessage);
        }

        UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::public void WriteRecords(string[] aFieldNameSet,UniDataSet aDataSet )");
      }
    }

    /// <summary>
    /// Writes a single record.
    /// </summary>
    /// <param name="aFieldNumberSet">A list of the field numbers to be replaced in the record(s) identified by their keys (@ID).</param>
    /// <param name="aDataSet">	aDataSet a UVT_DATASET variable containing a list of the records to be written, and the associated data.</param>
    public void WriteRecords (int[] aFieldNumberSet, UniDataSet aDataSet)
    {
      UniRPCPMessage uniRPCPMessage = null;
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::WriteNamedField( UniDataSet aDataSet, string aFieldName )");

        // Check the entry conditions!
        CheckEntryConditions (THROW_EXCEPTION, NO_RECORD);
        // Field numbers use the same encoding as the name lists, and the same request code as
        // WriteFields.
        byte[] byteFieldNumberSet	= m_Session.GetDelimitedByteArrayRecordID (aFieldNumberSet, 1);
        try
        {
          UniRPCPacket inPacket				= m_Session.UniRPCConnection.InPacket;
          UniRPCPacket outPacket			= m_Session.UniRPCConnection.OutPacket;
          uniRPCPMessage						= outPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter (uniRPCPMessage);
          outPacket.UniRPCPMessage.WriteInteger (0, 81);
          outPacket.UniRPCPMessage.WriteInteger (1, m_UniFileHandle);
          outPacket.UniRPCPMessage.WriteInteger (2, FindWriteLock ());
          // Field numbers go in slot 5, after the IDs and records, the same layout WriteFields
          // uses for one record.
          outPacket.UniRPCPMessage.WriteByteArray (3, aDataSet.GetDelimitedByteArrayRecordID ());
          outPacket.UniRPCPMessage.WriteByteArray (4, aDataSet.GetDelimitedByteArrayRecord ());
          outPacket.UniRPCPMessage.WriteByteArray (5, byteFieldNumberSet);
          m_Session.UniRPCConnection.Call ((byte)m_FileEncryptionType);
          m_UniFileReturnCode		= inPacket.UniRPCPMessage.ReadInteger (0);
          if (m_UniFileReturnCode != 0 && m_UniFileReturnCode != 88888)
          {
            var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (m_UniFileReturnCode));
            String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: void WriteNamedField( UniDataSet aDataSet, string aFieldName )";
            UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
            throw unifileException;
          }
        }
        catch (UniRPCConnectionException e)
        {
          string strMessage = e.Message + m_UniFileName;
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          m_Session.IsRPCError = true;
          throw new UniFileException (strMessage);
        }
        finally
        {
          System.Threading.Monitor.Exit (uniRPCPMessage);
        }

        UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::WriteNamedField( UniDataSet aDataSet, string aFieldName )");
      }
    }

    /// <summary>
    /// Builds the lock flag for write requests from the release strategy and the blocking strategy.
    /// If release bit 1 is set the base is 0, otherwise it is 5, and a blocking strategy of 1 adds
    /// one. Release 1 with blocking 2 gives 0; release 0 with blocking 1 gives 6.
    /// </summary>
    private int FindWriteLock ()
    {
      int lockflag = 0;
      if ((m_UniFileReleaseStrategy & 1) != 0)
      {
        lockflag = 0;
      }
      else
      {
        lockflag = 5;
      }

      if (m_UniFileBlockingStrategy == 1)
      {
        lockflag++;
      }
      return lockflag;
    }

    /// <summary>
    /// Counts down the client-side lock count only when a lock strategy is set. It never goes below
    /// zero, so an UnLock with no matching Lock leaves the count at 0 rather than −1.
    /// </summary>
    private void UnLock ()
    {
      if (m_UniFileLockStrategy != 0)
      {
        m_UniFileLockCount--;
        if (m_UniFileLockCount < 0)
        {
          m_UniFileLockCount = 0;
        }
      }
    }

    /// <summary>
    /// Counts up only when the lock strategy is not 0. With strategy 0 the count stays 0 however
    /// many reads succeed.
    /// </summary>
    private void Lock ()
    {
      if (m_UniFileLockStrategy != 0)
      {
        m_UniFileLockCount++;
      }
    }

    /// <summary>
    /// Release strategy bit 2 releases the active record's lock right after a successful read. A
    /// strategy of 3, which is bits 1 and 2, releases on both write and read.
    /// </summary>
    private void DoReadRelease ()
    {
      if ((m_UniFileReleaseStrategy & 2) != 0)
      {
        SingleRelease ();
      }
    }

    /// <summary>
    /// Releases the lock on the record ID that is active at the moment of the call.
    /// </summary>
    private void SingleRelease ()
    {
      ReleaseLock (m_UniRecordID, 0);
    }

    /// <summary>
    /// Sends the release for the active record with the given clear flag. It locks this object
    /// again, which is safe because callers already hold the re-entrant lock.
    /// </summary>
    private void ReleaseLock (String aRecordID, int aClearFlag)
    {
      UniRPCPMessage uniRPCPMessage = null;
      lock (this)
      {
        // Check the entry conditions!
        CheckEntryConditions (THROW_EXCEPTION, NO_RECORD);
        try
        {
          UniRPCPacket inPacket				= m_Session.UniRPCConnection.InPacket;
          UniRPCPacket outPacket			= m_Session.UniRPCConnection.OutPacket;
          uniRPCPMessage						= outPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter (uniRPCPMessage);
          outPacket.UniRPCPMessage.WriteInteger (0, 45);
          outPacket.UniRPCPMessage.WriteInteger (1, m_UniFileHandle);
          outPacket.UniRPCPMessage.WriteInteger (2, aClearFlag);
          outPacket.UniRPCPMessage.WriteByteArray (3, UniCodeStringToByteArray (m_UniRecordID, m_Session.UOEncoding));

          m_Session.UniRPCConnection.Call ((byte)m_FileEncryptionType);

          m_UniFileReturnCode = inPacket.UniRPCPMessage.ReadInteger (0);
          if (m_UniFileReturnCode != 0)
          {
            var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (m_UniFileReturnCode));
            String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: void ReleaseLock( string  aRecordID, int aClearFlag )";
            UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
            throw unifileException;
          }
        }
        catch (UniRPCConnectionException e)
        {
          String strMessage = e.Message + m_UniFileName;
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          m_Session.IsRPCError = true;
          throw new UniFileException (strMessage);
        }
        finally
        {
          System.Threading.Monitor.Exit (uniRPCPMessage);
        }
      }
    }

    /// <summary>
    /// Indicates whether the UniFile object is open.
    /// </summary>
    public bool IsFileOpen
    {
      get
      {
        return m_IsFileOpen;
      }
    }

    /// <summary>
    /// Determines the blocking strategy to use when the record being retrieved is locked.
    /// </summary>
    /// <para>
    ///		Determines if the read or write should be processed if a locked record exists (UVT_RETURN_LOCKED) or wait for the lock 
    ///		to clear before proceeding with the read or write (UVT_WAIT_LOCKED).
    ///	</para>
    /// <exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- record is locked and UVT_RETURN_LOCKED (2) was chosen.
    ///		</exception>
    /// <example>This example illustrates using the BlockingStrategy property to retrieve or set the blocking strategy.
    /// <code>
    /// Dim Session As UniSession
    /// Dim myFile As UniFile
    ///
    /// 'set the blocking strategy property
    /// myFile.BlockingStrategy = UniObjectsTokens.UVT_WAIT_LOCKED
    ///
    /// 'retrieve the blocking strategy property
    /// Console.WriteLine (myFile.BlockingStrategy)
    ///
    /// </code></example>
    public int UniFileBlockingStrategy
    {
      get
      {
        return m_UniFileBlockingStrategy;
      }
      set
      {
        // Only 1 and 2 are accepted; 0 throws. The constructor copies the session's blocking
        // strategy through this setter, so a session value outside 1..2 makes file creation fail.
        if (value < 1 || value > 2)
        {
          var unifileException = new UniFileException("Blocking strategy must be either UniObjectsTokens.UVT_WAIT_LOCKED(1) or UniObjectsTokens.UVT_RETURN_LOCKED(2)" + UniErrorMessage.GetErrorMessage (UniObjectsTokens.E_EINVAL));
          String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Property: int  UniFileBlockingStrategy";
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          throw unifileException;
        }
        else
        {
          m_UniFileBlockingStrategy = value;
        }
      }
    }

    /// <summary>
    /// Gets or sets the lock strategy to use when creating the UniFile object.
    /// </summary>
    /// <para>
    ///		If you are creating an application where there may be multiple users or processes accessing the same UniFile object and 
    ///		you want to ensure that no other users or processes can access the file while you are interacting with it, 
    ///		use the LockStrategy property to lock the file.  Use the locktype parameter to specify the type of lock to use, 
    ///		UVT_NO_LOCKS (0), UVT_EXCLUSIVE_UPDATE (1), or UVT_SHARED_READ (2).
    ///	</para>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- invalid lock strategy.
    ///		</exception>
    /// <example>This example illustrates using the LockStrategy property to configure locks if specified at the time the UniFile object is opened.
    /// <code>
    /// Dim Session As UniSession
    /// Dim File As UniFile
    /// Session.OpenSession(Service, Username, Password, Account)
    /// File = Session.CreateUniFile("TestFile", UniFile.UNI_JOURNAL + UniFile.UNI_OVERLAY)
    /// File.LockStrategy = UniObjectsTokens.UVT_SHARED_READ
    ///
    /// </code></example>
    /// <seealso cref="UniObjectsTokens::UVT_NO_LOCKS"/>
    /// <seealso cref="UniObjectsTokens::UVT_EXCLUSIVE_UPDATE"/>
    /// <seealso cref="UniObjectsTokens::UVT_SHARED_READ"/>
    public int UniFileLockStrategy
    {
      get
      {
        return m_UniFileLockStrategy;
      }
      set
      {
        // Values 0 to 2 are accepted. The constructor assigns the session value through this
        // setter, so the same check runs at creation.
        if (value < 0 || value > 2)
        {
          var unifileException = new UniFileException("Locking strategy must be either UniObjectsTokens.UVT_NO_LOCKS(0), UniObjectsTokens.UVT_EXCLUSIVE_UPDATE(1) or UniObjectsTokens.UVT_SHARED_READ(2)" + UniErrorMessage.GetErrorMessage (UniObjectsTokens.E_EINVAL));
          String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Property: int  UniFileLockStrategy";
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          throw unifileException;
        }
        else
        {
          m_UniFileLockStrategy = value;
        }
      }
    }

    /// <summary>
    /// Determines when records are released.  You may set various combinations of release strategies by stringing them together, separating them with the vertical bar (|) character.
    /// </summary>
    /// <para>
    ///		Determines when records are released, on read, write, explicit release or change of active record.
    ///	</para>
    ///	<exception cref="UniFileException">Source:  U2.Data.Client.UO<br/>
    ///		Possible Causes:<br/>
    ///		- an illegal argument
    ///		</exception>
    public int UniFileReleaseStrategy
    {
      get
      {
        return m_UniFileReleaseStrategy;
      }
      set
      {
        // Any combination of the four release bits is accepted, so 0 to 15 is the full range. For
        // example WRITE_RELEASE | READ_RELEASE = 1 | 2 = 3.
        if (value < 0 || value > 15)
        {
          var unifileException =
            new UniFileException("UniFile.setReleaseStrategy() failed:  Strategy eitherWRITE_RELEASE (1), READ_RELEASE (2), EXPLICIT_RELEASE (4) or CHANGE_RELEASE (8)" + UniErrorMessage.GetErrorMessage (UniObjectsTokens.E_EINVAL));
          String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Property: int  UniFileReleaseStrategy";
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          throw unifileException;
        }
        else
        {
          m_UniFileReleaseStrategy = value;
        }
      }
    }

    /// <summary>
    /// Indicates the status of last UniFile operation performed.
    /// </summary>
    public int FileStatus
    {
      get
      {
        return m_UniFileStatus;
      }
    }

    /// <summary>
    /// Gets or sets the encryption type of the file object.  You may set various combinations of encryption type by stringing them together, separating them with the vertical bar (|) character.
    /// </summary>
    /// <example>This example illustrates using the EncryptionType property to return the current encryption type setting or to define the encryption type to use.
    /// <code>
    /// Dim Session As UniSession
    /// Dim myFile As UniFile
    ///
    /// 'set the current encryption type
    /// myFile.EncryptionType = 1
    ///
    /// 'retrieve the current encryption type
    /// Console.WriteLine (myFile.EncryptionType)
    ///
    /// </code></example>
    public int EncryptionType
    {
      get
      {
        return m_FileEncryptionType;
      }
      set
      {
        // No check is made on the value. Each request casts it to a byte, so only the low eight
        // bits reach the connection; 257, for example, is sent as 1.
        m_FileEncryptionType = value;
      }
    }

    /// <summary>
    /// Gets or sets the record ID in the UniFile.
    /// </summary>
    /// <example>This example illustrates using the RecordID property to retrieve or set the recordid of the active record.
    /// <code>
    /// Dim Session As UniSession
    /// Dim myFile As UniFile
    ///
    /// 'set the recordid of the active record
    /// myFile.RecordID = "TestRecord"
    ///
    /// 'retrieve the recordid of the active record
    /// Console.WriteLine (myFile.RecordID)
    ///
    /// </code></example>
    public string RecordID
    {
      get
      {
        return (m_UniRecordID);
      }
      set
      {
        // The old ID must be released before the new one is stored. SingleRelease sends whatever
        // m_UniRecordID holds at the time of the call, so swapping these two lines would release
        // the new record instead of the old one.
        DoOnChangeRelease ();
        m_UniRecordID = value;
      }
    }

    /// <summary>
    /// Gets or sets the UniDynArray object representing a record.
    /// </summary>
    /// <example>This example illustrates using the Record property to retrieve or set the record of the UniFile object.
    /// <code>
    /// Dim Session As UniSession
    /// Dim myFile As UniFile
    /// Dim myRecord As UniDynArray
    ///
    /// <!-- Create the session object -->
    /// Dim mysession As UniAccess.U2.Data.Client.UO.UniSession
    ///
    /// <!-- Set the session values -->
    /// mysession.Password = myPassword
    /// mysession.Server = myServer
    /// mysession.UserName = myUserName
    /// mysession.AccountPath = myPath
    ///
    /// myFile = mysession.CreateUniFile ("TestFile", UniFile.UNI_JOURNAL + UniFile.UNI_OVERLAY)
    ///
    /// <!-- set the record of the UniFile object to myrecord -->
    /// myFile.Record = myrecord
    ///
    /// <!-- retrieve the record of the UniFile object -->
    /// Console.WriteLine(myFile.Record)
    ///
    /// </code></example>
    public UniDynArray Record
    {
      get
      {
        return (m_UniRecord);
      }
      set
      {
        m_UniRecord = value;
      }
    }

    /// <summary>
    /// Gets or sets the string representing the UniFile record.
    /// </summary>
    /// <example>This example illustrates using the RecordString property to set the record of the UniFile object.
    /// <code>
    /// Dim Session As UniSession
    /// Dim myFile As UniFile
    ///
    /// <!-- Create the session object -->
    /// Dim mysession As UniAccess.U2.Data.Client.UO.UniSession
    ///
    /// <!-- Set the session values -->
    /// mysession.Password = myPassword
    /// mysession.Server = myServer
    /// mysession.UserName = myUserName
    /// mysession.AccountPath = myPath
    ///
    /// myFile = mysession.CreateUniFile ("TestFile", UniFile.UNI_JOURNAL + UniFile.UNI_OVERLAY)
    /// myFile.RecordID = "myrecord"
    ///
    /// <!-- set the record string of the UniFile object to myrecord -->
    /// myFile.RecordString = "SampleValue"
    ///
    /// </code></example>
    public string RecordString
    {
      get
      {
        // Throws a NullReferenceException when no record has been read or set.
        return m_UniRecord.ToString ();
      }
      set
      {
        // Replaces the active record with a new array built from the string; the ID is left as it
        // is.
        m_UniRecord = new UniDynArray (m_Session, value);
      }
    }

    /// <summary>
    /// Gets the name of the UniFile.
    /// </summary>
    /// <example>This example illustrates using the FileName property to retrieve the current filename.
    /// <code>
    /// Dim Session As UniSession
    /// Dim myFile As UniFile
    ///
    /// 'retrieve the current filename
    /// Console.WriteLine (myFile.FileName)
    ///
    /// </code></example>
    public string FileName
    {
      get
      {
        return m_UniFileName;
      }
    }

    /// <summary>
    /// Gets the type of UniFile.
    /// </summary>
    /// <returns>One of the <see cref="FileType" /> values:
    /// <br />1 =&gt; UNI_FILEVAR</br>
    /// <br />2 =&gt; UNI_DATAFILE</br>
    /// <br />3 =&gt; UNI_CONTROLLED_FILE</br>
    /// <br />4 =&gt; UNI_SEQFILE</br>
    /// <br />5 =&gt; UNI_OPEN_SELECT_DATAFILE</br>
    /// </returns>
    /// <para>
    ///		This method retrieves the type of file: UNI_UNINITIALIZED (no file open), UNI_FILEVAR (standard unikeyed), UNI_DATAFILE (static hashed), 
    ///		UNI_CONTROLLED_FILE (dynamic hashed), and UNI_SEQFILE (sequential) file.
    ///	</para>
    ///	<example>This example illustrates using the FileType property to return the type of file (UNI_FILEVAR, UNI_DATAFILE, UNI_CONTROLLED_FILE or UNI_SEQFILE).
    /// <code>
    /// Dim Session As UniSession
    /// Dim myFile As UniFile
    ///
    /// 'retrieve the current filetype
    /// Console.WriteLine (myFile.FileType)
    ///
    /// </code></example>
    public int FileType
    {
      get
      {
        return m_UniFileType;
      }
    }

    /// <summary>
    /// Exposes the server handle for other classes in the assembly. It is 0 until the first
    /// successful open.
    /// </summary>
    internal int FileHandle
    {
      get
      {
        return m_UniFileHandle;
      }
    }
    /// <summary>
    /// Bit 8 releases the lock on the current record before the active record changes. Only the
    /// RecordID setter calls this.
    /// </summary>
    private void DoOnChangeRelease ()
    {

      //Check is the release on change bit is set
      if ((m_UniFileReleaseStrategy & 8) != 0)
      {
        SingleRelease ();
      }
    }

    /// <summary>
    /// Builds the lock flag for the single-record delete. If release bit 1 is clear the base is 3,
    /// otherwise it is 0, and a blocking strategy of 1 adds one. Release 0 with blocking 1 gives 4;
    /// release 1 with blocking 2 gives 0.
    /// </summary>
    private int FindDeleteLock ()
    {
      int lockflag = 0;

      //Check whether the release on write bit is clear
      if ((m_UniFileReleaseStrategy & 1) == 0)
      {
        lockflag = 3;
      }

      //Check to see if UVT_WAIT_LOCKED has been specified
      if (m_UniFileBlockingStrategy == 1)
      {
        lockflag++;
      }
      return lockflag;
    }

    /// <summary>
    /// Builds the lock flag for read requests. Lock strategy 1 gives 2, strategy 2 gives 4, and
    /// strategy 0 or any other value gives 0. A blocking strategy of 1 then adds one, so strategy 2
    /// with blocking 1 gives 5 and strategy 0 with blocking 1 gives 1.
    /// </summary>
    private int FindReadLock ()
    {
      int lockflag = 0;

      //Check is UVT_EXCLUSIVE_UPDATE or UVT_SHARED_READ has been specified
      switch (m_UniFileLockStrategy)
      {
        case 1:
          {
            lockflag = 2;

            break;
          }
        case 2:
          {
            lockflag = 4;

            break;
          }
      }

      //Check is UVT_WAIT_LOCKED has been specified
      if (m_UniFileBlockingStrategy == 1)
      {
        lockflag++;
      }
      return lockflag;
    }

    /// <summary>
    /// Gate for every request. A closed file throws only when shouldThrow is true; with false the
    /// request proceeds anyway, which is what lets Open run on a not-yet-open file. An active
    /// command blocks the request no matter which flags are passed.
    /// </summary>
    private void CheckEntryConditions (bool shouldThrow, bool checkForRecord)
    {
      if (!IsFileOpen)
      {
        if (shouldThrow)
        {
          // A closed file under the throwing check sets FileStatus to −1 before throwing, so
          // callers can read that value after catching.
          m_UniFileStatus = -1;
          var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (UniObjectsTokens.UCI_E_CACHE_INVALID_FILE_NAME_OBJECT_UPDATE));
          String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: void CheckEntryConditions( bool shouldThrow, bool checkForRecord )";
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          throw unifileException;
        }
      }

      // Status 1 or 2 of the session command blocks every file request, whatever shouldThrow says.
      if (m_Session.UniCommand != null)
      {
        int cmdStatus = m_Session.UniCommand.CommandStatus;

        if (cmdStatus == 1 ||
      cmdStatus == 2)
        {
          var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (UniObjectsTokens.E_EXECUTE_IS_ACTIVE));
          String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: void CheckEntryConditions( bool shouldThrow, bool checkForRecord )";
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          throw unifileException;
        }
      }
      if (checkForRecord)
      {
        // Null and empty IDs are treated the same and both rejected.
        if (m_UniRecordID == null || m_UniRecordID.Length == 0)
        {
          var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (UniObjectsTokens.UCI_E_CACHE_INVALID_RECORD_ID));
          String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: void CheckEntryConditions( bool shouldThrow, bool checkForRecord )";
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          throw unifileException;
        }
      }
      // Reached only when all checks pass, so every request that gets this far starts with
      // FileStatus at 0.
      m_UniFileStatus = 0;
    }

    /// <summary>
    /// Sends the same request as ReadRecords with string field names, but hands back the three raw
    /// reply arrays instead of a data set. The out values are assigned only when the call succeeds.
    /// </summary>
    internal void InternalReadRecords (string[] aRecordIDSet, string[] aFieldNameSet, out byte[] pData, out byte[] pStatus, out byte[] pRetVal, int optionalRecordSeparator = 0)
    {
      UniRPCPMessage uniRPCPMessage = null;
      lock (this)
      {
        UniTrace.EnterIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::internal void InternalReadRecords(string[] aRecordIDSet, string[] aFieldNameSet,...");

        // Check the entry conditions!
        CheckEntryConditions (THROW_EXCEPTION, NO_RECORD);
        byte[] RecordIDs	= m_Session.GetDelimitedByteArrayRecordID (aRecordIDSet, 0);
        byte[] FieldNames	= m_Session.GetDelimitedByteArrayRecordID (aFieldNameSet, 1);
        try
        {
          UniRPCPacket inPacket				= m_Session.UniRPCConnection.InPacket;
          UniRPCPacket outPacket			= m_Session.UniRPCConnection.OutPacket;
          uniRPCPMessage						= outPacket.UniRPCPMessage;
          System.Threading.Monitor.Enter (uniRPCPMessage);
          outPacket.UniRPCPMessage.WriteInteger (0, 78);
          outPacket.UniRPCPMessage.WriteInteger (1, m_UniFileHandle);
          outPacket.UniRPCPMessage.WriteInteger (2, FindReadLock ());
          outPacket.UniRPCPMessage.WriteByteArray (3, RecordIDs);
          outPacket.UniRPCPMessage.WriteByteArray (4, UniCodeStringToByteArray (String.Empty, m_Session.UOEncoding));
          outPacket.UniRPCPMessage.WriteByteArray (5, FieldNames);

          // The trace lines around the call and each read mark how far a reply got before a
          // failure.
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceInfo, " Before call ()");

          m_Session.UniRPCConnection.Call ((byte)m_FileEncryptionType);

          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceInfo, " After call ()");

          m_UniFileReturnCode		= inPacket.UniRPCPMessage.ReadInteger (0);

          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceInfo, " m_UniFileReturnCode:" + m_UniFileReturnCode.ToString ());

          if (m_UniFileReturnCode != 0)
          {
            var unifileException = new UniFileException(UniErrorMessage.GetErrorMessage (m_UniFileReturnCode));
            String strMessage = unifileException.Message + " Source: " + unifileException.Source + " Method: InternalReadRecords(...)";
            UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
            throw unifileException;
          }

          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceInfo, " Before ReadByteArray(1)");

          // The status, return values and data come back in slots 1, 2 and 3. The same order is
          // used in ReadRecords.
          pStatus = inPacket.UniRPCPMessage.ReadByteArray (1);

          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceInfo, " After ReadByteArray(1)");

          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceInfo, " Before ReadByteArray(2)");

          pRetVal = inPacket.UniRPCPMessage.ReadByteArray (2);

          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceInfo, " after ReadByteArray(2)");

          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceInfo, " Before ReadByteArray(3)");

          pData = inPacket.UniRPCPMessage.ReadByteArray (3);

          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceInfo, " Before ReadByteArray(3)");

          UniTrace.ExitIf (UniTrace.UniTraceSwitch.TraceInfo, " UniFile::internal void InternalReadRecords(string[] aRecordIDSet, string[] aFieldNameSet,...");
        }
        catch (UniRPCConnectionException e)
        {
          string strMessage = e.Message + " File Name=" + m_UniFileName;
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          m_Session.IsRPCError = true;
          throw new UniFileException (strMessage);
        }
        catch (Exception e)
        {
          string strMessage = e.Message + " File Name=" + m_UniFileName + " Exception Type:" + e.GetType ().ToString ();
          UniTrace.WriteLineIf (UniTrace.UniTraceSwitch.TraceError, strMessage);
          m_Session.IsRPCError = true;
          throw new UniFileException (strMessage);
        }
        finally
        {
          System.Threading.Monitor.Exit (uniRPCPMessage);
        }
      }
    }
  } // UniFile
}
