/*
 * Wraps one server cursor on a UciConnection and drives it over the connection's RPC packets.
 * Prepare and ExecuteDirect rewrite the SQL. ServerPrepare then replaces the server cursor and
 * classifies the statement, and ServerExecute binds parameters, executes, describes columns and
 * fetches output values. Each RPC helper holds the statement lock and a monitor on the outgoing
 * message, writes positional arguments, calls the server and checks two reply codes. Flags such as
 * m_CursorOpen, m_BindDefined, m_SqDescribe and m_State persist between calls and decide which
 * steps repeat. The constructor registers the statement with its connection and evicts disposed
 * peers; Close unregisters it when a cursor is open.
 */
namespace U2.Data.Client.Ucinet
{
	using System;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.Diagnostics;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Threading;

	using U2.Data.Client;
	using U2.Data.Client.Common;
	using U2.Data.Client.Unirpc;
	using U2.Data.Client.U2Abstract;

	/// <summary>
	/// Represents an SQL statement that is to be sent to the database. 
	/// </summary>
	public sealed class UciStatement:U2Root
	{
		/// <summary>
		/// Result objects tied to this statement, exposed internally through UciResultCollection;
		/// the list starts empty and the setter can replace it as a whole.
		/// </summary>
		private List<UciResult> m_UciResultCollection = new List<UciResult>();

		/// <summary>
		/// Read by every RPC helper before it calls the server; the public IsAsync property reads
		/// and writes it.
		/// </summary>
		internal bool m_bIsAsync = false;
		/// <summary>
		/// Becomes true only in ExecuteDirect, when it absorbs one of the recognised server errors
		/// and builds a substitute column set instead of throwing.
		/// </summary>
		private bool m_IsContinueOnException = false;
		/// <summary>
		/// Sent as the cursor name by OpenServerCursor, encoded with the connection encoding;
		/// nothing in this class assigns it after initialization.
		/// </summary>
		private string m_CursorName = String.Empty;
		/// <summary>
		/// Column descriptions for the current result. ServerColDescribe clears and refills it on
		/// every describe, and the ExecuteDirect fallback adds fixed columns to it. CleanUp sets it
		/// to null, after which ServerColDescribe creates a new one.
		/// </summary>
		private UciColumnCollection m_UciColumnCollection = null;
		/// <summary>
		/// SQL after the rewriting steps in Prepare or ExecuteDirect, before DoMarkers appends the
		/// terminator; the cursor traces log this form.
		/// </summary>
		private string m_InSql = null;
		/// <summary>
		/// Text actually sent by AssociateServerCursor: m_InSql plus a trailing semicolon, so
		/// 'SELECT A FROM T' is sent as 'SELECT A FROM T;'.
		/// </summary>
		private string m_OutSql = null;
		private int m_MaxUserBind = 0;
		/// <summary>
		/// Set to true by ServerExecute as soon as any parameter is output or input/output. Nothing
		/// in this class sets it back to false, so once set it stays set unless changed through the
		/// public setter. While true, ServerExecute fetches output values after every execution.
		/// </summary>
		private bool m_HasOutParams = false;
		/// <summary>
		/// Number of parameter markers the server reported in AssociateServerCursor; zero makes
		/// ServerExecute skip both define and bind.
		/// </summary>
		private int m_ParamCount = 0;
		/// <summary>
		/// Seeded by ServerPrepare with -1 for selects and unclassified statements and with 0 for
		/// the other kinds; ServerExecuteSql then adds the count the server reports.
		/// </summary>
		private int m_RecordsAffected = -1;
		/// <summary>
		/// Parameters in collection order. The constructor creates it empty, AssociateServerCursor
		/// adds entries for undeclared markers, RemoveAllParameters empties it, and CleanUp sets it
		/// to null.
		/// </summary>
		private UciParamCollection m_UciParameterCollection = null;
		/// <summary>
		/// Copied from the connection's TxNextLevel just before each execute request.
		/// </summary>
		private int m_ExecNestLevel = 0;
		/// <summary>
		/// Isolation level for the execute request: SQL_TXN_CURRENT inside a nested transaction,
		/// otherwise the connection's ProcessIsolationLevel. It is then overwritten with the level
		/// the server reports back.
		/// </summary>
		private SQL_ISOLATION m_ExecISOLevel;
		/// <summary>
		/// Reset to false after every successful column describe.
		/// </summary>
		private bool m_IsBadType = false;
		/// <summary>
		/// True once ExecuteDirect has completed. Close uses it to send an executed statement back
		/// to STATE1 instead of STATE2.
		/// </summary>
		private bool m_ExecType = false;
		/// <summary>
		/// True while the server holds a cursor for this statement. It is set after
		/// OpenServerCursor, kept by ServerColDescribe only when columns come back, and cleared by
		/// CloseCursor.
		/// </summary>
		private bool m_CursorOpen = false;
		/// <summary>
		/// The three kind flags come from the call flag returned by AssociateServerCursor: 1 sets
		/// m_IsaCall, 2 sets m_IsaSelect and 3 sets m_IsaDatam. They survive ServerPrepare only
		/// when it returns before the describe-before-execute step.
		/// </summary>
		private bool m_IsaCall = false;
		private bool m_IsaSelect = false;
		private bool m_IsaDatam = false;
		/// <summary>
		/// Cursor number returned by OpenServerCursor; every later cursor request writes it as its
		/// first argument.
		/// </summary>
		private int m_CursRefNum = 0;
		/// <summary>
		/// Column count from the last describe, or 4 or 7 when ExecuteDirect builds a substitute
		/// column set.
		/// </summary>
		private int m_ColCount = 0;
		/// <summary>
		/// True once parameters are defined for the current cursor, so ServerExecute skips
		/// ParameterDefine when the statement is executed again. Opening or closing a cursor clears
		/// it.
		/// </summary>
		private bool m_BindDefined = false;
		/// <summary>
		/// True when columns are already described or must not be described. ServerExecute requests
		/// a describe only while it is false.
		/// </summary>
		private bool m_SqDescribe = false;
		/// <summary>
		/// Set by ServerCancel and by some server codes after execute. While it is true,
		/// ServerPrepare skips its describe step. Prepare and ExecuteDirect clear it before calling
		/// ServerPrepare.
		/// </summary>
		private bool m_Cancelled = false;
		/// <summary>
		/// True only while the execute request is outstanding. ExecuteDirect reports a sequence
		/// error when it is set. Close compares it with the connection-wide flag to detect another
		/// statement's execution.
		/// </summary>
		private bool m_ExecInProg = false;
		/// <summary>
		/// Cleared whenever a cursor is opened or closed. ServerColDescribe accepts a server code
		/// equal to this flag as an integer, that is 0 or 1.
		/// </summary>
		private bool m_FetchEOD = false;
		/// <summary>
		/// Set by Dispose(bool). A later UciStatement constructed on the same connection closes the
		/// server cursor of each statement with this flag and removes it from the connection's
		/// list.
		/// </summary>
		private bool m_Disposed = false;

		/// <summary>
		/// Owning connection. It supplies the RPC packets, configuration, encoding and the
		/// statement list this instance joins when it is constructed.
		/// </summary>
		private UciConnection m_UciConnection = null;
		/// <summary>
		/// STATE1 is set by construction, failures and Close; STATE2 after ServerPrepare's describe
		/// path; STATE3 after ExecuteDirect. ExecuteDirect rejects STATE4, and STATE3 when the
		/// statement is a select.
		/// </summary>
		private States m_State = States.STATE1;

		internal List<UciResult> UciResultCollection
		{
			get { return m_UciResultCollection; }
			set { m_UciResultCollection = value; }

		}

		internal bool IsContinueOnException { get { return (m_IsContinueOnException); } }

		/// <summary>
		/// Enable / Disable asynchronous cursor execution
		/// </summary>
		public bool IsAsync { get { return (m_bIsAsync); } set { m_bIsAsync = value; } }

		internal int ExecNestLevel { get { return (m_ExecNestLevel); } }

		internal UciColumnCollection GetUciColumnCollection()
		{
			// Returns the live collection under the statement lock. ServerColDescribe clears and
			// refills it on each describe, and it is null after Dispose.
			lock (this)
			{
				return (m_UciColumnCollection);
			}
		}

		internal bool ExecType { get { return (m_ExecType); } set { m_ExecType = value; } }

		internal string InSql { get { return (m_InSql); } }

		/// <summary>
		/// Contains info to determine whether Statement Contains OutputParameters or not.
		/// </summary>
		public bool HasOutParams
		{
			get { return (m_HasOutParams); }
			set { m_HasOutParams = value; }
		}

		/// <summary>
		/// The setter changes which cursor number ServerFetchOutputParameters sends; the other
		/// helpers read the field directly.
		/// </summary>
		internal int CursorRefNum {get{return(m_CursRefNum);}  set { m_CursRefNum = value; }}

		/// <summary>
		/// Represent the number of rows affected by an SQL Statement Execution. 
		/// </summary>
		public int RecordsAffected {get{return(m_RecordsAffected);}  set { m_RecordsAffected = value; }}

		/// <summary>
		/// Sets the UciConnection associated with the Statement
		/// </summary>
		public UciConnection UciConnection {get{return(m_UciConnection);} set { m_UciConnection = value; }}

		internal bool FetchEOD { get { return (m_FetchEOD); } set { m_FetchEOD = value; } }

		internal bool ExecInProg { get { return (m_ExecInProg); } set { m_ExecInProg = value; } }

		internal bool CursorOpen { get { return (m_CursorOpen); } set { m_CursorOpen = value; } }

		internal bool IsBadType {get{return(m_IsBadType);}  set { m_IsBadType = value; }}

		internal SQL_ISOLATION ExecISOLevel { get { return (m_ExecISOLevel); } set { m_ExecISOLevel = value; } }

		/// <summary>
		/// Returns the Collection of Declared Output Parameters
		/// </summary>
		/// <returns></returns>
		public UciParamCollection GetUciParameterCollection()
		{
			// Returns the live collection, not a copy; changes made by the caller affect the next
			// bind. It is null after Dispose.
			lock (this)
			{
				return (m_UciParameterCollection);
			}
		}

		internal int MaxUserBind { get { return (m_MaxUserBind); } set { m_MaxUserBind = value; } }

		/// <summary>
		/// Settable from outside; ExecuteDirect and Close read it to decide whether execution is
		/// allowed and which state to fall back to.
		/// </summary>
		internal States State { get { return (m_State); } set { m_State = value; } }

		/// <summary>
		/// Overriden to provide the internal Cursor Name and SQL Statement that gets used effectively after translation.
		/// </summary>
		/// <returns>Returns the Cursor Name in the format:"Cursor #2 and SQL Stmt:{Actual SQL Stmt}"</returns>
		public override string ToString()
		{
			// m_OutSql is null before the first Prepare or ExecuteDirect, and string concatenation
			// treats null as empty, so a new statement prints 'Cursor #:0 and SQL Stmt:'.
			return "Cursor #:" + m_CursRefNum.ToString() + " and SQL Stmt:" + m_OutSql;
		}

		/// <summary>
		/// Initializes UciStatement objects with the Connection Object
		/// </summary>
		/// <param name="pUciConnection">Reference to the UciConnection</param>
		/// 
		public UciStatement(UciConnection pUciConnection)
		{
			UniTrace.EnterIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::UciStatement()");

			// The connection must be non-null, because the following lines dereference it right
			// away.
			Trace.Assert(pUciConnection != null);
			m_UciConnection = pUciConnection;
			// The connection's existing statements are scanned so that disposed ones get their
			// server cursors closed while the connection can still reach the server.
			UciStatementCollection lStmtCollection = m_UciConnection.GetUciStatements();
			int lCount = lStmtCollection.Count;
			UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "Count of lStmtCollection:" + lCount.ToString());
			// Disposed statements are collected here and removed in a second loop, so the
			// connection's collection is not changed while it is being enumerated.
			List<UciStatement> lDisposedStmtList = new List<UciStatement>();
			foreach (UciStatement lStmt in lStmtCollection)
			{
				if (lStmt.m_Disposed)
				{
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "lStmt.m_Disposed == true" );
					// CloseCursor is attempted only on a connected connection. A disposed
					// statement is removed from the list either way.
					if (m_UciConnection != null && 
						m_UciConnection.IsConnected) 
					{
						UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "m_UciConnection != null && m_UciConnection.IsConnected == true" );
						UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "Before calling lStmt.CloseCursor()" );
						// Exceptions from CloseCursor are not caught in the constructor, so a
						// failure while closing an old cursor aborts construction of the new
						// statement.
						lStmt.CloseCursor();
						UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "After calling lStmt.CloseCursor()" );
					}
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::UciStatement(), Closing Disposed Statement" + lStmt.ToString());
					lDisposedStmtList.Add(lStmt);
				}
			}
			int lDisposedStmtListCount = lDisposedStmtList.Count;
			UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "Count of lDisposedStmtList:" + lDisposedStmtListCount.ToString());
			foreach (UciStatement lsm in lDisposedStmtList)
			{
				lStmtCollection.Remove(lsm);
			}

			m_ExecInProg = false;

			// A new instance has not been published anywhere yet, so the Contains check finds
			// nothing and the statement is appended at the end of the connection's list.
			if (!m_UciConnection.GetUciStatements().Contains(this))
			{
				UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "Adding in UciStatements Collection :" + this);
				m_UciConnection.GetUciStatements().AddLast(this);
			}

			m_State = States.STATE1;

			// Both collections exist after construction, so later methods can enumerate them
			// without null checks; only CleanUp sets them back to null.
			if (m_UciParameterCollection == null)
			{
				m_UciParameterCollection = new UciParamCollection();
			}

			if (m_UciColumnCollection == null)
			{
				m_UciColumnCollection = new UciColumnCollection();
			}
			UniTrace.ExitIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::UciStatement()");

		}

		/// <summary>
		/// Frees the Unmanaged and Managed Resources and Destroys the Instance
		/// </summary>
		~UciStatement()
		{
			// Dispose(false) only sets m_Disposed and touches no collections. An
			// ObjectDisposedException on this path is swallowed so finalization itself does not
			// fail.
			try
			{
				UniTrace.EnterIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::~UciStatement()");
				Dispose(false);
				UniTrace.ExitIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::~UciStatement()()");
			}
			catch (ObjectDisposedException) {}
		}


		/// <summary>
		/// Frees up the Managed Resources that are used by the Object
		/// </summary>
		private void CleanUp()
		{
			// Clears and drops both collections under the statement lock. After this, methods that
			// enumerate the parameter collection, such as ServerExecute and
			// GetUciOutputParametersValues, must not be called on the statement.
			lock (this)
			{
				if (m_UciColumnCollection != null)
				{
					m_UciColumnCollection.Clear();
					m_UciColumnCollection = null;
				}
				
				if (m_UciParameterCollection != null)
				{
					m_UciParameterCollection.Clear();
					m_UciParameterCollection = null;
				}
			}
		}

		/// <summary>
		/// Releases the Resources used by the SQL Statement
		/// </summary>
		public void Dispose()
		{
			UniTrace.EnterIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::Dispose()");
			// Dispose(true) releases the collections, and SuppressFinalize then keeps the
			// finalizer from running Dispose(false) afterwards.
			Dispose(true);
			GC.SuppressFinalize(this);
			UniTrace.ExitIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::Dispose()");
		}


		/// <summary>
		/// Releases the Resources used by the SQL Statement
		/// </summary>
		/// <param name="disposing">Flag to refer current finalization/disposal</param>
		protected override void Dispose(bool disposing)
		{
			UniTrace.EnterIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::override protected void Dispose(bool disposing)");
			UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), m_Disposed.ToString());
			UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), disposing.ToString());
			
			// CleanUp runs only on the first call made with disposing true; repeated calls only
			// set the flag again.
			if(!this.m_Disposed)
			{
				UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::override protected void Dispose(bool disposing) + number 1");
				if(disposing)
				{
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::override protected void Dispose(bool disposing) + number 2");
					// Dispose all managed resources.
					this.CleanUp();
				}
			}
			// The flag is set on both the disposing and the finalizer path; the constructor of the
			// next statement on the same connection checks it to evict this instance.
			m_Disposed = true;
			UniTrace.ExitIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::override protected void Dispose(bool disposing)");
		}


		/// <summary>
		/// Closes any outstanding cursor that is allocated on the server for the UciStatement object
		/// </summary>
		public void Close()
		{
			lock (this)
			{
				try
				{
					UniTrace.EnterIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::Close()");
					// The connection reports an execution in progress that is not this
					// statement's, so a sequence error goes through ProcessReturnError before
					// anything is closed.
					if ((m_ExecInProg == false) && (m_UciConnection.ExecInProgress == true))
					{
						UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), "SS_FUNC_SEQ_ERR in UciStatement::Close()");
						m_UciConnection.ProcessReturnError("SS_FUNC_SEQ_ERR", 0);
					}
					// For an open cursor or a call, autocommit without TxBehavior clears the
					// transaction flag that ExecuteDirect raised.
					if (m_CursorOpen || m_IsaCall)
					{
						if (m_UciConnection.AutoCommit)
						{
							if (!m_UciConnection.UciDSConfig.TxBehavior)
							{
								m_UciConnection.IsTxStarted = false;
							}
						}
						// An executed statement (STATE3 or STATE4) falls back to STATE1 if
						// ExecuteDirect ran it, otherwise to STATE2, the state ServerPrepare
						// leaves after describing.
						if (m_State == States.STATE3 || m_State == States.STATE4)
						{
							if (m_ExecType)
							{
								m_State = States.STATE1;
							}
							else
							{
								m_State = States.STATE2;
							}
						}
					}
					else if (m_IsaDatam)
					{
						// The m_IsaDatam kind gets the same state fallback as a cursor or call,
						// but the transaction flag is left untouched.
						if (m_State == States.STATE3 || m_State == States.STATE4)
						{
							if (m_ExecType)
							{
								m_State = States.STATE1;
							}
							else
							{
								m_State = States.STATE2;
							}
						}
					}
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::Close():m_UciConnection.IsConnected " + m_UciConnection.IsConnected.ToString());
					// Only a statement with an open cursor is closed on the server and removed
					// from the connection's list; any other statement stays registered.
					if (m_CursorOpen)
					{
						if (m_UciConnection != null && 
							m_UciConnection.IsConnected) 
						{
							UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::Close() : before calling CloseCursor();");
							CloseCursor();	
							UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::Close() : after calling CloseCursor();");
						}
						UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::Close() : before m_UciConnection.GetUciStatements().Remove(this); " );																
						m_UciConnection.GetUciStatements().Remove(this); 	
						UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::Close() : after m_UciConnection.GetUciStatements().Remove(this); " );																
					}
					UniTrace.ExitIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::Close()");

				} 
				catch (ObjectDisposedException ex1)
				{
					// ObjectDisposedException is logged and not rethrown, so Close on a torn-down
					// connection returns quietly.
					string message = ex1.Message + " Source:" + ex1.Source + " TargetSite:" + ex1.TargetSite;
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), "Got ObjectDisposedException in UciStatement::Close()" + message);
				}
				catch (UniRPCConnectionException)
				{
					// RPC connection, packet and UciException failures all mark the connection as
					// not connected before they are rethrown unchanged.
					m_UciConnection.IsConnected = false;
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), "Got UniRPCConnectionException in UciStatement::Close()");
					throw;
				}
				catch (UniRPCPacketException)
				{
					m_UciConnection.IsConnected = false;
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), "Got UniRPCPacketException in UciStatement::Close()");
					throw;
				}
				catch (UciException)
				{
					m_UciConnection.IsConnected = false;
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), "Got UciException in UciStatement::Close()");
					throw;
				}
				catch(Exception ex)
				{
					m_UciConnection.IsConnected = false;
					string message = GenericErrorMessage + ex.Message;
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), message + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
					// Any other exception type is wrapped in a UciException carrying the generic
					// message prefix, after the connection is marked disconnected.
					throw(new UciException(message));
				}
			}
		}

		/// <summary>
		/// Prepares the UCI statement for repeated execution.
		/// </summary>
		/// <remarks>
		/// Usually this is done automatically by ExecuteDirect, but can be done explicitly instead. 
		/// For both ExecuteDirect and Prepare, rows affected cannot be determined and will always be set to -1
		/// </remarks>
		/// <param name="pSQL"> Uci SQL Statement like Select... or call... </param>
		public void Prepare(string pSQL)
		{
			lock (this)
			{
				try
				{
					UniTrace.EnterIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::Prepare()");
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::Prepare() and SQL Statement:" + pSQL);
					// A null SQL string surfaces as a UciException whose text includes the
					// ArgumentNullException message, not as ArgumentNullException itself.
					if (pSQL == null)
					{
						UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), "SQL Stmt is NULL in UciStatement::Prepare()");
						throw(new UciException(GenericErrorMessage+ new ArgumentNullException().Message));
					}
					
					// StripOutSchemaName first collapses newlines to spaces;
					// TranslateSQLFunctions' LEFT pattern uses '.' without single-line mode and
					// cannot match across a line break, so this order is needed.
					StripOutSchemaName(ref pSQL);
					TranslateSQLFunctions(ref pSQL);

					m_InSql = pSQL;
					// DoMarkers builds m_OutSql from m_InSql, so it must follow the assignment
					// above and come before ServerPrepare sends the text.
					DoMarkers();
					m_Cancelled = false; 
					// Unlike ExecuteDirect, Prepare runs no sequence or state checks, leaves the
					// transaction flag alone, and does not set m_State to STATE3 or m_ExecType to
					// true; m_State stays as ServerPrepare left it.
					ServerPrepare();
					ServerExecute();
					UniTrace.ExitIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::Prepare()");
				}
				catch(System.Threading.ThreadAbortException e77)
				{
					try
					{
						UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "Before this.UciConnection.DisconnectServer(); in Prepare");
						// Both in-progress flags are cleared first so later calls do not see a
						// stale execution. DisconnectServer is then attempted, and any failure is
						// ignored.
						m_ExecInProg = false;
						this.UciConnection.ExecInProgress = false;
						this.UciConnection.DisconnectServer();
						UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "After this.UciConnection.DisconnectServer(); in Prepare");
					}
					catch (Exception)
					{
					}
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "Got ThreadAbortException in public void Prepare(string pSQL)");
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "Got ThreadAbortException , setting m_UciConnection.IsConnected = false;");
					// The connection and its RPC layer are marked disconnected whether or not
					// DisconnectServer succeeded.
					m_UciConnection.IsConnected = false;
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "Got ThreadAbortException , setting m_UciConnection.UniRPCConnection.Connected = false;");
					m_UciConnection.UniRPCConnection.Connected = false;
					string message = e77.Message ;
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), message + " Source:" + e77.Source + " TargetSite:" + e77.TargetSite);
					// The abort is reported to the caller as a UciException with ErrorCode -1 and
					// the generic message prefix.
					throw(new UciException(GenericErrorMessage + e77.Message) { ErrorCode = -1 });
				}
				catch(Exception e)
				{
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "Got catch (Exception e): in public void Prepare(string pSQL)" + e.GetType().ToString());
					// Every other failure, server errors from the helpers included, is rewrapped
					// with ErrorCode -1, so the original error code does not reach callers of
					// Prepare.
					throw(new UciException(GenericErrorMessage + e.Message) { ErrorCode = -1 });
				}
			}
		}
      
		/// <summary>
		/// Creates a UciResult Object
		/// </summary>
		/// <returns>
		/// UciResult Object,that contains a collection of all dynamically bound output parameters to fetch results from.
		/// </returns>
		public UciResult CreateResultSet()
		{
			lock (this)
			{
				UniTrace.EnterIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::CreateResultSet()");
				UciResult lUciResult = new UciResult(this);
				UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciResult:" +lUciResult.ToString());
				UniTrace.ExitIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::CreateResultSet()");
				return lUciResult;
			}
		}
      
	/// <summary>
	/// Executes the UCI SQL Statement, containing from zero to nine parameter markers.
	/// </summary>
	/// <remarks>
	/// The rows affected may not always be accurate. Should not be used in conjunction with Prepare, 
	/// since the rows affected cannot be determined for Prepare, the rows affected is always set to -1.
	/// </remarks>
	/// <param name="pSQL"> Uci SQL Statement like Select... or call... </param>
	public void ExecuteDirect(string pSQL)
	{
		lock (this)
		{
			try
			{
				UniTrace.EnterIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::ExecuteDirect()");
				UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "--SQL Statement: " + pSQL);
				// As in Prepare, a null SQL string becomes a UciException rather than
				// ArgumentNullException.
				if (pSQL == null)
				{
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), "SQL Stmt is NULL in UciStatement::ExecuteDirect()");
					throw(new UciException(GenericErrorMessage + new ArgumentNullException().Message));
				}
				// ServerType is compared after upper-casing. For the UNIDATA type, 'Count(1)' and
				// 'COUNT_BIG(1)' become 'Count(*)'. The replacements are case-sensitive, so
				// 'count(1)' is left as it is.
				if (UciConnection.ServerType.ToUpper() == "UNIDATA")
				{
					pSQL = pSQL.Replace("Count(1)","Count(*)");
					pSQL = pSQL.Replace("COUNT_BIG(1)","Count(*)");
				}
				else if (UciConnection.ServerType.ToUpper() == "UNIVERSE")
				{
					// For the UNIVERSE type, ASSOC_ROW is quoted only when the text has no
					// '@ASSOC_ROW' yet, and every occurrence is replaced: 'SELECT ASSOC_ROW FROM
					// T' becomes 'SELECT "@ASSOC_ROW" FROM T'.
					if ((!pSQL.Contains("@ASSOC_ROW")) && (pSQL.Contains("ASSOC_ROW")))
					{
						pSQL = pSQL.Replace("ASSOC_ROW","\"@ASSOC_ROW\"");
					}
					pSQL = pSQL.Replace("COUNT_BIG(1)","Count(*)");
				}
				// A second execution while this statement's own execute request is outstanding is
				// reported as a function-sequence error.
				if (m_ExecInProg)
				{
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), "SS_FUNC_SEQ_ERR in UciStatement::ExecuteDirect()");
					m_UciConnection.ProcessReturnError("SS_FUNC_SEQ_ERR", 0);
				}

				// A statement still holding a select result (STATE3 with m_IsaSelect set) or in
				// STATE4 is reported as an invalid cursor. This happens after the count rewrites
				// but before schema stripping.
				if ((m_State == States.STATE3 && m_IsaSelect) ||(m_State == States.STATE4))
				{
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), "SS_INVALID_CURSOR in UciStatement::ExecuteDirect()");
					m_UciConnection.ProcessReturnError("SS_INVALID_CURSOR", 0);
				}
			
				StripOutSchemaName(ref pSQL);
				TranslateSQLFunctions(ref pSQL);
				
				m_InSql = pSQL;
				DoMarkers();
				m_Cancelled = false;
				// ServerPrepare closes any cursor still open before opening a new one, so running
				// ExecuteDirect again replaces the previous result.
				ServerPrepare();

				// The transaction flag is raised before executing. Under autocommit this happens
				// only when TxBehavior is off; outside autocommit it happens only when no
				// transaction is marked yet.
				if (m_UciConnection.AutoCommit)
				{
					if (!m_UciConnection.UciDSConfig.TxBehavior)
					{
						m_UciConnection.IsTxStarted = true;
					}
				}
				else
				{
					if (!m_UciConnection.IsTxStarted)
					{
						m_UciConnection.IsTxStarted = true;
					}
				}
				ServerExecute();
				// After executing, autocommit without TxBehavior drops the flag again unless a
				// cursor stays open; with an open result the flag remains until Close clears it.
				if (m_UciConnection.AutoCommit)
				{
					if (!m_UciConnection.UciDSConfig.TxBehavior)
					{
						if (!m_CursorOpen)
						{
							m_UciConnection.IsTxStarted = false;
						}
					}
				}
				// Success leaves STATE3 and sets m_ExecType, which later makes Close reset the
				// statement to STATE1.
				m_State = States.STATE3;
				m_ExecType = true;
				UniTrace.ExitIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::ExecuteDirect()");
			}
			catch (UciException e)
			{
				// Two specific server messages are answered with a four-column substitute result.
				// The method then returns normally with m_IsContinueOnException set, and m_State
				// stays as the failing step left it.
				if (e.Message.Contains("Illegal INFO parameter") || e.Message.Contains("You have no privilege on file _MAP_"))
				{
					// The substitute is built only while the column collection exists. After
					// CleanUp has set it to null, this error instead reaches the common handling
					// below and is rethrown.
					if (m_UciColumnCollection != null)
					{
						// The substitute columns are numbered from 1, whereas ServerColDescribe
						// numbers described columns from 0. All are SQL_VARCHAR with table name
						// 'tmp'.
						UciColumn column0 = new UciColumn(this);
						{
							column0.Name = "Column0";
							column0.ColumnNumber = 1;
							column0.SqlType = U2SqlType.SQL_VARCHAR;
							column0.Table = "tmp";
						}
						
						UciColumn column1 = new UciColumn(this);
						{
							column1.Name = "CatalogName";
							column1.ColumnNumber = 2;
							column1.SqlType = U2SqlType.SQL_VARCHAR;
							column1.Table = "tmp";
						}
						UciColumn column2 = new UciColumn(this);
						{
							column2.Name = "SchemaName";
							column2.ColumnNumber = 3;
							column2.SqlType = U2SqlType.SQL_VARCHAR;
							column2.Table = "tmp";
						}
						UciColumn column3 = new UciColumn(this);
						{
							column3.Name = "Name";
							column3.ColumnNumber = 4;
							column3.SqlType = U2SqlType.SQL_VARCHAR;
							column3.Table = "tmp";
						}
						m_UciColumnCollection.Add(column0);
						m_UciColumnCollection.Add(column1);
						m_UciColumnCollection.Add(column2);
						m_UciColumnCollection.Add(column3);
						m_ColCount = 4;
						m_IsContinueOnException = true;
						return;
					}
				}
				else if (e.Message.Contains("You have no privilege on file SQLTables") || 
						e.Message.Contains(".hs_fileinfo")|| e.Message.Contains("You have no privilege on file UD_SQLTABLES"))
				{
					// Table-listing errors get a seven-column substitute: Column0, TABLE_CAT,
					// Column1, TABLE_OWNER, TABLE_NAME, TABLE_TYPE and REMARKS, numbered 1 to 7,
					// all SQL_VARCHAR in table 'tmp'.
					UciColumn column0 = new UciColumn(this);
					{
						column0.Name = "Column0";
						column0.ColumnNumber = 1;
						column0.SqlType = U2SqlType.SQL_VARCHAR;
						column0.Table = "tmp";
					}
						
					UciColumn column1 = new UciColumn(this);
					{
						column1.Name = "TABLE_CAT";
						column1.ColumnNumber = 2;
						column1.SqlType = U2SqlType.SQL_VARCHAR;
						column1.Table = "tmp";
					}
					
					UciColumn column2 = new UciColumn(this);
					{
						column2.Name = "Column1";
						column2.ColumnNumber = 3;
						column2.SqlType = U2SqlType.SQL_VARCHAR;
						column2.Table = "tmp";
					}
					UciColumn column3 = new UciColumn(this);
					{
						column3.Name = "TABLE_OWNER";
						column3.ColumnNumber = 4;
						column3.SqlType = U2SqlType.SQL_VARCHAR;
						column3.Table = "tmp";
					}
					UciColumn column4 = new UciColumn(this);
					{
						column4.Name = "TABLE_NAME";
						column4.ColumnNumber = 5;
						column4.SqlType = U2SqlType.SQL_VARCHAR;
						column4.Table = "tmp";
					}
					UciColumn column5 = new UciColumn(this);
					{
						column5.Name = "TABLE_TYPE";
						column5.ColumnNumber = 6;
						column5.SqlType = U2SqlType.SQL_VARCHAR;
						column5.Table = "tmp";
					}
					UciColumn column6 = new UciColumn(this);
					{
						column6.Name = "REMARKS";
						column6.ColumnNumber = 7;
						column6.SqlType = U2SqlType.SQL_VARCHAR;
						column6.Table = "tmp";
					}

					m_UciColumnCollection.Add(column0);
					m_UciColumnCollection.Add(column1);
					m_UciColumnCollection.Add(column2);
					m_UciColumnCollection.Add(column3);
					m_UciColumnCollection.Add(column4);
					m_UciColumnCollection.Add(column5);
					m_UciColumnCollection.Add(column6);

					// Unlike the four-column branch, this one has no null check on the column
					// collection before adding to it.
					m_ColCount = 7;
					m_IsContinueOnException = true;
					return;
				}
				else if (e.Message.Contains("WIN32 API Error:10053") || e.Message.Contains("WIN32 API Error:10054"))
				{
					// Socket error numbers 10053 and 10054 are only logged in more detail; the
					// error still continues to the common handling below.
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), "Got Exception in ExecuteDirect(): " + e.Message + " Source:" + e.Source + " TargetSite:" + e.TargetSite);
				}

				// Every remaining UciException clears the implicit transaction flag (autocommit
				// without TxBehavior and no open cursor), resets the state to STATE1, and is
				// rethrown with its ErrorCode preserved.
				if (m_UciConnection.AutoCommit)
				{
					if (!m_UciConnection.UciDSConfig.TxBehavior)
					{
						if (!m_CursorOpen)
						{
							m_UciConnection.IsTxStarted = false;
						}
					}
				}
				m_State = States.STATE1;
				string message = e.Message;
				UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), GenericErrorMessage + message + " Source:" + e.Source + " TargetSite:" + e.TargetSite);
				throw(new UciException(GenericErrorMessage + e.Message) { ErrorCode = e.ErrorCode });
				
			}
			catch(System.Threading.ThreadAbortException abortException)
			{
				try
				{
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "Before this.UciConnection.DisconnectServer(); in ExecuteDirect()");				
					// Thread abort is handled as in Prepare: in-progress flags are cleared, a
					// disconnect is attempted and failures ignored, both connection flags are set
					// false, and ErrorCode -1 is reported.
					m_ExecInProg = false;
					this.UciConnection.ExecInProgress = false;
					this.UciConnection.DisconnectServer();
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "After this.UciConnection.DisconnectServer(); in ExecuteDirect()");				
					
				}
				catch (Exception)
				{

				}
				
				UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "Got ThreadAbortException , in ExecuteDirect()" );
				UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "Got ThreadAbortException , setting m_UciConnection.IsConnected = false;");
				m_UciConnection.IsConnected = false;
				UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "Got ThreadAbortException , setting m_UciConnection.UniRPCConnection.Connected = false;");
				m_UciConnection.UniRPCConnection.Connected = false;
				string message = abortException.Message ;
				UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), message + " Source:" + abortException.Source + " TargetSite:" + abortException.TargetSite);
				throw(new UciException(GenericErrorMessage + abortException.Message) { ErrorCode = -1 });
			}				
			
			catch(Exception e)
			{
				UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "Got Exception , e is Exception in ExeccuteDirect()" + e.GetType().ToString());
				// Exception types other than UciException and ThreadAbortException propagate
				// without wrapping.
				throw(e);
			}
			}
		}

		/// <summary>
		/// Text containing the marker 'LINQ EDM U2' is replaced by a metadata query built for the
		/// connection's DatabaseType; other text, or another database type, comes back unchanged.
		/// The schema and table values are locals, so only the rewritten SQL leaves this method.
		/// </summary>
		private string ModifySqlStringForLINQ(string pSQL)
		{
			if (pSQL.Contains("LINQ EDM U2"))
			{
				String lSchema = string.Empty;
				String lTable = string.Empty;

				if (UciConnection.DatabaseType == U2DatabaseType.Universe)
				{	
					ModifySQLStringUV(ref pSQL, ref lSchema, ref lTable);
				}
				else if (UciConnection.DatabaseType == U2DatabaseType.Unidata)
				{
					ModifySQLStringUD(ref pSQL, ref lSchema, ref lTable);
				}
			}

			return pSQL;
		}

		/// <summary>
		/// Doubles each single quote so the value can sit inside a quoted SQL literal; "it's"
		/// becomes "it''s". Null stays null, which string.Format and concatenation then print as
		/// nothing. A non-string value fails the cast with InvalidCastException.
		/// </summary>
		private static string EscapeSqlLiteral(object pValue)
		{
			String lValue = (String)pValue;
			return (lValue == null) ? null : lValue.Replace("'", "''");
		}

		/// <summary>
		/// Maps each marker request to a query on the catalog files, with filters taken from the
		/// statement's current parameter values. The checks run in a fixed order and each matching
		/// branch returns, so 'DeleteRule' wins over the column markers, and COLUMNS_VIEWS is
		/// skipped when GET TABLES also appears.
		/// </summary>
		private void ModifySQLStringUD(ref string pSQL, ref string lSchema, ref string lTable)
		{
			// Separator placed between select-list items of the generated queries: CR LF followed
			// by 36 spaces.
			string lLineBreak = "\r\n" + new String(' ', 36);

			if (pSQL.Contains("LINQ EDM U2 GET PARAMETERS_FUNCTIONS"))
			{
				// The owner filter is the first SchemaCollection entry, or empty when that
				// collection is null or has no entries.
				GetUciOutputParametersValues();
				lSchema = string.Empty;
				StringCollection schemaCollection = UciConnection.SchemaCollection;
				if (schemaCollection != null)
				{
					if (schemaCollection.Count > 0)
					{
						lSchema = schemaCollection[0];
					}
				}
				pSQL = string.Format("SELECT 1,WHO,\"@ID\",null,0,0,0,0,'arg','varchar','INOUT' from _MAP_ where WHO='{0}'", EscapeSqlLiteral(lSchema));
				return;
			}


			// Key-column request. One parameter value counts only if it is '%', and then it fills
			// both filters; any other single value leaves both empty. Two values give the schema,
			// then the table. Zero or more than two values keep the empty defaults.
			if (pSQL.Contains("DeleteRule"))
			{
				lSchema = string.Empty;
				lTable = string.Empty;
				object[] outValues = GetUciOutputParametersValues();
				if (outValues.Length == 1)
				{
					if (((String)outValues[0]) == "%")
					{
						lSchema = ((String)outValues[0]);
						lTable = ((String)outValues[0]);
					}

				}
				else if (outValues.Length == 2)
				{
					lSchema = ((String)outValues[0]);
					lTable = ((String)outValues[1]);
				}
				
				pSQL = "SELECT 1, " + lLineBreak +
					"'  ' 'TABLE_CAT'," + lLineBreak +
					"TABLE_OWNER 'Id', " + lLineBreak +
					"TABLE_NAME 'ParentId', " + lLineBreak +
					"COLUMN_NAME 'Name'," + lLineBreak +
					"'  ' 'TABLE_CAT2'," + lLineBreak +
					"TABLE_OWNER 'Id2', " + lLineBreak +
					"TABLE_NAME 'ParentId2', " + lLineBreak +
					"COLUMN_NAME 'Name2'," + lLineBreak +
					"KEY_SEQ ," + lLineBreak +
					"'  ' 'PK_NAME'," + lLineBreak +
					"TABLE_OWNER 'Id3', " + lLineBreak +
					"0" + lLineBreak +
					"FROM SQLSpecialColumns where 1=1";
				// A null filter, which arises from a null parameter value, omits its clause, while
				// an empty filter still adds LIKE ''. For example, values ('S', null) add only
				// "AND TABLE_OWNER LIKE 'S'".
				if (lSchema != null)
				{
					pSQL = pSQL + " AND TABLE_OWNER LIKE '" + EscapeSqlLiteral(lSchema) + "' ";
				}
				if (lTable != null)
				{
					pSQL = pSQL + " AND TABLE_NAME LIKE '" + EscapeSqlLiteral(lTable) + "' ";
				}
				return;
			}

				
			if (pSQL.Contains("LINQ EDM U2 GET COLUMNS_VIEWS"))
			{
				// The views branch runs only when the text does not also contain GET TABLES;
				// otherwise control goes on to the COLUMNS_TABLES and later checks.
				if (pSQL.IndexOf("LINQ EDM U2 GET TABLES") == -1)
				{
					lSchema = string.Empty;
					lTable = string.Empty;
					object[] outValues = GetUciOutputParametersValues();
					if (outValues.Length == 1)
					{
						if (((String)outValues[0]) == "%")
						{
							lSchema = ((String)outValues[0]);
							lTable = ((String)outValues[0]);
						}

					}
					else if (outValues.Length == 2)
					{
						lSchema = ((String)outValues[0]);
						lTable = ((String)outValues[1]);
					}
					else if (outValues.Length > 2)
					{
						// With more than two values, the first is the owner and every later value
						// becomes an OR-ed TABLE_NAME LIKE term. Values (S, A, B) give " AND  (
						// TABLE_NAME LIKE 'A'  OR  TABLE_NAME LIKE 'B'  )".
						lSchema = ((String)outValues[0]);
						lTable = " AND  (";
						for (int ii=1; ii < outValues.Length; ii++)
						{
							lTable = lTable + " TABLE_NAME LIKE '" + EscapeSqlLiteral(outValues[ii]) + "' ";
							if (ii < (outValues.Length-1))
							{
								lTable = lTable + " OR ";
							}
							
						}
						lTable = lTable + " )";
					}


					pSQL = "SELECT 1, " + lLineBreak +
						"'  ' 'TABLE_CAT'," + lLineBreak +
						"TABLE_OWNER, " + lLineBreak +
						"TABLE_NAME 'ParentId', " + lLineBreak +
						"COLUMN_NAME 'Name'," + lLineBreak +
						"NULLABLE 'IsNullable'," + lLineBreak +
						"DECODE(TYPE_NAME,'VARCHAR','varchar','DATE','date','INTEGER','int','FLOAT','float','TIME','time',' ') 'TypeName'," + lLineBreak +
						"LENGTH  'MaxLength', " + lLineBreak +
						"RADIX 'Precision'," + lLineBreak +
						"0 'DateTimePrecision'," + lLineBreak +
						"SCALE 'Scale'," + lLineBreak +
						"0 'CollationCatalog'," + lLineBreak +
						"0 'CollationSchema'," + lLineBreak +
						"KEY_SEQ 'IsPrimaryKey' ," + lLineBreak +
						"'  ' 'CollationName'," + lLineBreak +
						"'  ' 'CharacterSetCatalog'," + lLineBreak +
						"'  ' 'CharacterSetSchema'," + lLineBreak +
						"'  ' 'CharacterSetName'," + lLineBreak +
						"0 'IsMultiSet'," + lLineBreak +
						"0 'IsIdentity'," + lLineBreak +
						"0 'IsStoreGenerated'," + lLineBreak +
						"'  ' 'Default'" + lLineBreak +
						"FROM UD_SQLTABLES  UNNEST COLS WHERE IS_ODBC=1 AND TABLE_TYPE = 'VIEW'";
					// The prebuilt OR clause is appended as it is; with one or two values the
					// single escaped LIKE filters are used instead.
					if (outValues.Length > 2)
					{
						if (lSchema != null)
						{
							pSQL = pSQL + " AND TABLE_OWNER LIKE '" + EscapeSqlLiteral(lSchema) + "' ";
						}
						if (lTable != null)
						{
							pSQL = pSQL + lTable;
						}
					}
					else
					{
						if (lSchema != null)
						{
							pSQL = pSQL + " AND TABLE_OWNER LIKE '" + EscapeSqlLiteral(lSchema) + "' ";
						}
						if (lTable != null)
						{
							pSQL = pSQL + " AND TABLE_NAME LIKE '" + EscapeSqlLiteral(lTable) + "' ";
						}
					}
					return;
				}
			}

			// Same parameter handling and column list as the views branch, but restricted to
			// TABLE_TYPE 'TABLE'; it is also reached when the text contains both COLUMNS_VIEWS and
			// GET TABLES.
			if (pSQL.Contains("LINQ EDM U2 GET COLUMNS_TABLES"))
			{
				lSchema = string.Empty;
				lTable = string.Empty;
				object[] outValues = GetUciOutputParametersValues();
				if (outValues.Length == 1)
				{
					if (((String)outValues[0]) == "%")
					{
						lSchema = ((String)outValues[0]);
						lTable = ((String)outValues[0]);
					}
				}
				else if (outValues.Length == 2)
				{
					lSchema = ((String)outValues[0]);
					lTable = ((String)outValues[1]);
				}
				else if (outValues.Length > 2)
				{
					lSchema = ((String)outValues[0]);
					lTable = " AND  (";
					for (int ii=1; ii < outValues.Length; ii++)
					{
						lTable = lTable + " TABLE_NAME LIKE '" + EscapeSqlLiteral(outValues[ii]) + "' ";
						if (ii < (outValues.Length-1))
						{
							lTable = lTable + " OR ";
						}
						
					}
					lTable = lTable + " )";
				}


				pSQL = "SELECT 1, " + lLineBreak +
					"'  ' 'TABLE_CAT'," + lLineBreak +
					"TABLE_OWNER, " + lLineBreak +
					"TABLE_NAME 'ParentId', " + lLineBreak +
					"COLUMN_NAME 'Name'," + lLineBreak +
					"NULLABLE 'IsNullable'," + lLineBreak +
					"DECODE(TYPE_NAME,'VARCHAR','varchar','DATE','date','INTEGER','int','FLOAT','float','TIME','time',' ') 'TypeName'," + lLineBreak +
					"LENGTH  'MaxLength', " + lLineBreak +
					"RADIX 'Precision'," + lLineBreak +
					"0 'DateTimePrecision'," + lLineBreak +
					"SCALE 'Scale'," + lLineBreak +
					"0 'CollationCatalog'," + lLineBreak +
					"0 'CollationSchema'," + lLineBreak +
					"KEY_SEQ 'IsPrimaryKey' ," + lLineBreak +
					"'  ' 'CollationName'," + lLineBreak +
					"'  ' 'CharacterSetCatalog'," + lLineBreak +
					"'  ' 'CharacterSetSchema'," + lLineBreak +
					"'  ' 'CharacterSetName'," + lLineBreak +
					"0 'IsMultiSet'," + lLineBreak +
					"0 'IsIdentity'," + lLineBreak +
					"0 'IsStoreGenerated'," + lLineBreak +
					"'  ' 'Default'" + lLineBreak +
					"FROM UD_SQLTABLES  UNNEST COLS WHERE IS_ODBC=1 AND TABLE_TYPE = 'TABLE'";
				if (outValues.Length > 2)
				{
					if (lSchema != null)
					{
						pSQL = pSQL + " AND TABLE_OWNER LIKE '" + EscapeSqlLiteral(lSchema) + "' ";
					}
					if (lTable != null)
					{
						pSQL = pSQL + lTable;
					}
				}
				else
				{
					if (lSchema != null)
					{
						pSQL = pSQL + " AND TABLE_OWNER LIKE '" + EscapeSqlLiteral(lSchema) + "' ";
					}
					if (lTable != null)
					{
						pSQL = pSQL + " AND TABLE_NAME LIKE '" + EscapeSqlLiteral(lTable) + "' ";
					}
				}
				return;
			}

			// Function listing uses the same owner rule as PARAMETERS_FUNCTIONS: the first
			// SchemaCollection entry, or an empty owner.
			if (pSQL.Contains("LINQ EDM U2 GET FUNCTIONS"))
			{
				GetUciOutputParametersValues();
				lSchema = string.Empty;
				StringCollection schemaCollection = UciConnection.SchemaCollection;
				if (schemaCollection != null)
				{
					if (schemaCollection.Count > 0)
					{
						lSchema = schemaCollection[0];
					}
				}
				pSQL = string.Format("SELECT 1,' ',WHO,\"@ID\" from _MAP_ where WHO='{0}'", EscapeSqlLiteral(lSchema));
				return;
			}
			
			if (pSQL.Contains("LINQ EDM U2 GET VIEWS"))
			{
				// View listing has no owner or table filter.
				pSQL = "SELECT '  ' TABLE_CAT, 1,TABLE_OWNER, TABLE_NAME, REMARKS FROM SQLTables WHERE 1 = 1 AND TABLE_TYPE = 'VIEW'";
				return;
			}

			if (pSQL.Contains("LINQ EDM U2 GET TABLES"))
			{
				// Being the last check, this assignment is final even without a return.
				pSQL = "SELECT '  ' TABLE_CAT, 1,TABLE_OWNER, TABLE_NAME, TABLE_TYPE,REMARKS FROM SQLTables WHERE 1 = 1 AND TABLE_TYPE = 'TABLE';";
			}
		}


		/// <summary>
		/// Maps the same marker requests to *HS.OLEDBINFO calls, picking the info kind
		/// (PROCS_PARAMS, KEYS, COLS, PROCS or TABS) and filling the owner and table arguments.
		/// PARAMETERS_FUNCTIONS returns early. The remaining markers form one if/else chain, so
		/// only the first match applies.
		/// </summary>
		private void ModifySQLStringUV(ref string pSQL, ref string lSchema, ref string lTable)
		{
			if (pSQL.Contains("LINQ EDM U2 GET PARAMETERS_FUNCTIONS"))
			{
				lSchema = string.Empty;

				// The procedure-parameter listing always uses the connection's AccountName as
				// owner.
				lSchema = UciConnection.AccountName;
			
				pSQL = string.Format("call *HS.OLEDBINFO('PROCS_PARAMS', '{0}', '', '', '', '1', '', 0, 2)", EscapeSqlLiteral(lSchema)); 
				return;
			}

			if (pSQL.Contains("DeleteRule"))
			{
				// DeleteRule defaults the owner to empty, so a single parameter value becomes the
				// table with an empty owner argument.
				GetSchemaAndTableUV(string.Empty, ref lSchema, ref lTable);
				pSQL = string.Format("call *HS.OLEDBINFO('KEYS', '{0}', '{1}', '', '', '1', '', 0, 2)", EscapeSqlLiteral(lSchema), EscapeSqlLiteral(lTable));
			}
			else if (pSQL.Contains("LINQ EDM U2 GET COLUMNS_VIEWS") && pSQL.IndexOf("LINQ EDM U2 GET TABLES") == -1)
			{
				// Column requests for views default the owner to '.', which is also used whenever
				// IsU2File is set.
				GetSchemaAndTableUV(".", ref lSchema, ref lTable);
				pSQL = string.Format("call *HS.OLEDBINFO('COLS', '{0}', '{1}', '', '', '1', '', 0, 2)", EscapeSqlLiteral(lSchema), EscapeSqlLiteral(lTable));
			}
			else if (pSQL.Contains("LINQ EDM U2 GET COLUMNS_TABLES"))
			{
				lSchema = string.Empty;
				lTable = string.Empty;
				object[] outValues = GetUciOutputParametersValues();
				if (outValues != null)
				{
					// With IsU2File the owner is '.', and a lone '%' becomes the table. More than
					// two values are joined with trailing commas, the first value included, so (S,
					// A, B) gives 'S,A,B,'. Exactly two values use the second as the table.
					if (UciConnection.IsU2File)
					{
						if (outValues.Length == 1)
						{
							if (((String)outValues[0]) == "%")
							{
								lSchema = ".";
								lTable = EscapeSqlLiteral(outValues[0]);
							}
						}
						else
						{
							lSchema = ".";
							int lLen = outValues.Length;
							if (lLen > 2)
							{
								for (int ii=0; ii < lLen; ii++)
								{
									lTable = lTable + EscapeSqlLiteral(outValues[ii]) + ",";
								}
							}
							else
							{
								lTable = EscapeSqlLiteral(outValues[1]);
							}
						}
					}
					else
					{
						// Without IsU2File, a lone '%' pairs with AccountName as owner; otherwise
						// the first value is the owner, and the table is built the same way as
						// above.
						if (outValues.Length == 1)
						{
							if (((String)outValues[0]) == "%")
							{
								lSchema = UciConnection.AccountName;
								lTable = EscapeSqlLiteral(outValues[0]);
							}
						}
						else
						{
							lSchema = ((String)outValues[0]);
							int lLen = outValues.Length;
							if (lLen > 2)
							{
								for (int ii=0; ii < lLen; ii++)
								{
									lTable = lTable + EscapeSqlLiteral(outValues[ii]) + ",";
								}
							}
							else
							{
								lTable = EscapeSqlLiteral(outValues[1]);
							}
						}
					}
					// lTable goes in without another escape because each part was escaped as it
					// was built; only the owner is escaped here.
					pSQL = string.Format("call *HS.OLEDBINFO('COLS', '{0}', '{1}', '', 'TABLE', '1', '', 0, 2)", EscapeSqlLiteral(lSchema), lTable); 
				}
				else
				{
					pSQL = "call *HS.OLEDBINFO('COLS', '.', '', '', 'TABLE', '1', '', 0, 2)";
				}

			}
			else if (pSQL.Contains("LINQ EDM U2 GET FUNCTIONS"))
			{
				lSchema = string.Empty;
				lSchema = UciConnection.AccountName;
			
				pSQL = string.Format("call *HS.OLEDBINFO('PROCS', '{0}', '', '', '', '1', '', 0, 2)", EscapeSqlLiteral(lSchema)); 
			}
			
			else if (pSQL.Contains("LINQ EDM U2 GET VIEWS"))
			{
				// View listing passes no owner, so views of every owner are requested.
				pSQL = "call *HS.OLEDBINFO('TABS', '', '', '', 'VIEW', '1', '', 0, 2)";
			}
			else if (pSQL.Contains("LINQ EDM U2 GET TABLES"))
			{
				lSchema = string.Empty;
				// Table listing uses owner '.' when IsU2File is set, otherwise the connection's
				// AccountName.
				if (UciConnection.IsU2File)
				{
					lSchema = ".";
				}
				else
				{
					lSchema = UciConnection.AccountName;
				}
				pSQL = string.Format("call *HS.OLEDBINFO('TABS', '{0}', '', '', 'TABLE', '1', '', 0, 2)", EscapeSqlLiteral(lSchema)); 
			}
		}

		/// <summary>
		/// With two or more values the owner is the first value, except under IsU2File, where
		/// pDefaultSchema is kept. The table is the second value, the only value when there is one,
		/// or empty when there is none. For example (S, T) with default '.' gives S and T, or '.'
		/// and T under IsU2File.
		/// </summary>
		private void GetSchemaAndTableUV(string pDefaultSchema, ref string lSchema, ref string lTable)
		{
			object[] outValues = GetUciOutputParametersValues();
			lSchema = (outValues.Length >= 2 && !UciConnection.IsU2File) ? (String)outValues[0] : pDefaultSchema;
			lTable = (outValues.Length >= 2) ? (String)outValues[1] : ((outValues.Length == 1) ? (String)outValues[0] : string.Empty);
		}

		/// <summary>
		/// Copies the text, deleting square brackets only from the parts that precede an EVAL "..."
		/// match, and keeps each match verbatim. The case-insensitive pattern ends at the first
		/// closing double quote after EVAL. For example, [A] EVAL "X[1]" [B] becomes A EVAL "X[1]"
		/// [B].
		/// </summary>
		private string StripBracketNotInQuoting(string pSQL)
		{
			string strText = pSQL;
			string strPattern = @"EVAL\s*"".*?,?.*?""";

			Regex objRegex = new Regex(strPattern, RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled);

			Match objMatch = objRegex.Match(strText);
			StringBuilder objNewText = new StringBuilder();
			// intAppended counts how much input has been copied. Each pass copies the gap before
			// the match with brackets removed, then the match itself, and the search resumes after
			// the match.
			int intAppended = 0;
			while (objMatch.Success)
			{
				int intMatchBegin = objMatch.Index;
				int intMatchLength = objMatch.Length;
				string strProcessedText = strText.Substring(intAppended, intMatchBegin - intAppended)
					.Replace("[", "")
					.Replace("]", "");
				objNewText.Append(strProcessedText);
				objNewText.Append(objMatch.Value);
				intAppended = intMatchBegin + intMatchLength;
				objMatch = objRegex.Match(strText, intAppended);
			}
			// The tail after the last match is copied as it is, and so is the whole text when
			// nothing matches.
			objNewText.Append(strText.Substring(intAppended));

			return objNewText.ToString();
		}


		/// <summary>
		/// Normalises SQL before it is sent. Every newline with its surrounding whitespace becomes
		/// one space, brackets are handled by StripBracketNotInQuoting, and, unless the connection
		/// supports schema.table names, qualified table and procedure names are reduced by rules
		/// that depend on IsU2File and DatabaseType.
		/// </summary>
		private void StripOutSchemaName(ref string pSQL)
		{
			// The pattern takes spaces around an optional CR before LF, so 'SELECT A\r\n   FROM T'
			// becomes 'SELECT A FROM T'.
			string strPatternSplit = @"\s*\r?\n\s*";
			pSQL = Regex.Replace(pSQL, strPatternSplit, " ");

			pSQL = StripBracketNotInQuoting(pSQL);

			// With IsSchemaDotTableSupported only the newline and bracket steps above apply;
			// qualifiers are kept.
			if (UciConnection.IsSchemaDotTableSupported)
				return;

			bool lFileStatementHandled = false;
			if (m_UciConnection.IsU2File)
			{
				// The keyword test is case-sensitive in three spellings each, so a form such as
				// 'sElEcT' does not qualify. A qualifying statement also skips the call-rewriting
				// block that follows.
				if (pSQL.Contains("SELECT") || pSQL.Contains("INSERT") || 
					pSQL.Contains("DELETE") || pSQL.Contains("UPDATE") || 
					pSQL.Contains("select") || pSQL.Contains("insert") || 
					pSQL.Contains("Select") || pSQL.Contains("Insert") || 
					pSQL.Contains("Delete") || pSQL.Contains("Update") ||
					pSQL.Contains("delete") || pSQL.Contains("update"))
				{
					lFileStatementHandled = true;
					String tableName = string.Empty;
					// Qualifiers are searched only when a dot occurs after the first character.
					if (pSQL.IndexOf(".") > 0)
					{
						String lAcct = m_UciConnection.AccountName;
						// A dotted AccountName is treated as a path. The part after the last
						// backslash, or the whole name when there is none, has its dots turned
						// into underscores, so x\my.acct gives the prefix my_acct.
						if (lAcct.Contains("."))
						{
							if (lAcct.Contains(@"\"))
							{
								Int32 lStr = lAcct.LastIndexOf('\\');
								if (lStr > 0)
								{
									tableName = lAcct.Substring(lStr+1).Replace('.','_');
								}
							}
							else
							{
								tableName = lAcct.Replace('.','_');
							}
							// For each known table T, the spellings prefix.T, prefix."T" and
							// "prefix"."T" are tried in that order, and only the first one present
							// is replaced by T.
							foreach (String lFile in m_UciConnection.TableCollection)
							{
								string acct_normalQuote = tableName + '.' + lFile;
								string acct_lessQuote_inTable = tableName + ".\"" + lFile + "\"";
								string acct_fullquote = "\"" + tableName + "\".\"" + lFile + "\"";
								if (pSQL.Contains(acct_normalQuote))
								{
									pSQL = pSQL.Replace(acct_normalQuote, lFile);
								}
								else if (pSQL.Contains(acct_lessQuote_inTable))
								{
									pSQL = pSQL.Replace(acct_lessQuote_inTable, lFile);
								}
								else if (pSQL.Contains(acct_fullquote))
								{
									pSQL = pSQL.Replace(acct_fullquote, lFile);
								}
							}
						}
						else
						{
							// An AccountName without dots is used unchanged as the prefix in the
							// same three spellings.
							foreach (String lFile in m_UciConnection.TableCollection)
							{
								string acct_normalQuote = lAcct + '.' + lFile;
								string acct_lessQuote_inTable = lAcct + ".\"" + lFile + "\"";
								string acct_fullquote = "\"" + lAcct + "\".\"" + lFile + "\"";
								if (pSQL.Contains(acct_normalQuote))
								{
									pSQL = pSQL.Replace(acct_normalQuote, lFile);
								}
								else if (pSQL.Contains(acct_lessQuote_inTable))
								{
									pSQL = pSQL.Replace(acct_lessQuote_inTable, lFile);
								}
								else if (pSQL.Contains(acct_fullquote))
								{
									pSQL = pSQL.Replace(acct_fullquote, lFile);
								}
							}
						}
					}
				}
			}

			// Calls that the file branch did not handle (with 'call' in either case) are rewritten
			// only for the Universe database type.
			if (!lFileStatementHandled && (pSQL.Contains("call") || pSQL.Contains("CALL")))
			{
				if (UciConnection.DatabaseType == U2DatabaseType.Universe)
				{	
					// For HS.OLEDBINFO calls on an IsU2File connection, the dotted account name
					// written with underscores is replaced by '.', so my_acct inside the call
					// becomes '.'.
					if (m_UciConnection.IsU2File && pSQL.Contains("HS.OLEDBINFO"))
					{
						string lAcct = m_UciConnection.AccountName;
						if (lAcct.Contains("."))
						{
							String newAcct = lAcct.Replace('.','_');
							if (pSQL.Contains(newAcct))
							{
								pSQL = pSQL.Replace(newAcct, ".");
							}
						}

					}
					else
					{
						// If the first dot in the text is followed by a double quote or '*', the
						// characters from index 5 through that dot are removed. This assumes a
						// five-character prefix such as 'CALL ': 'CALL S."P"(1)' becomes 'CALL
						// "P"(1)'.
						String lTemp = pSQL;
						Int32 lAt = lTemp.IndexOf('.', 0);
						if (lAt != -1)
						{
							if (lTemp.Substring(lAt+1,1) == @"""" || lTemp.Substring(lAt+1,1) == "*")
							{
								pSQL = lTemp.Remove(5,((lAt+1)-5));
							}
						}
					}
				}
			}
			// On Unidata, schema prefixes are removed from every call. The owner is the first
			// SchemaCollection entry, otherwise AccountName. "S". is stripped before S.;
			// AccountName and the literal 'root.' serve as fallbacks.
			if (UciConnection.DatabaseType == U2DatabaseType.Unidata)
			{
				if (pSQL.Contains("call") || pSQL.Contains("CALL"))
				{
					String lSchema = string.Empty;
					if (m_UciConnection.SchemaCollection.Count > 0)
					{
						lSchema = m_UciConnection.SchemaCollection[0];
					}
					else
					{
						lSchema = m_UciConnection.AccountName;
					}
					if (pSQL.Contains(lSchema))
					{
						String lSchemaQuote = "\"" + lSchema + "\".";
						pSQL = pSQL.Replace(lSchemaQuote, string.Empty);
						if (pSQL.Contains(lSchema))
						{
							String lSchemaNormal = lSchema + ".";
							pSQL = pSQL.Replace(lSchemaNormal, string.Empty);
						}
					}
					else if (pSQL.Contains(m_UciConnection.AccountName))
					{
						String lSchemaQuote = "\"" + m_UciConnection.AccountName + "\".";
						pSQL = pSQL.Replace(lSchemaQuote, string.Empty);
						if (pSQL.Contains(m_UciConnection.AccountName))
						{
							String lSchemaNormal = m_UciConnection.AccountName + ".";
							pSQL = pSQL.Replace(lSchemaNormal, string.Empty);
						}
					}
					else if (pSQL.Contains("root."))
					{
						pSQL = pSQL.Replace("root.", string.Empty);
					}

				}
				else
				{
					// Statements other than calls on this database type lose every double quote,
					// so SELECT "A" FROM "T" becomes SELECT A FROM T.
					StringBuilder st = new StringBuilder(pSQL);
					pSQL = st.Replace("\"", string.Empty).ToString();
				}
			}

		}

		/// <summary>
		/// Only appends the statement terminator. The number of parameter markers comes back from
		/// the server in AssociateServerCursor.
		/// </summary>
		private void DoMarkers()
		{
			m_OutSql = m_InSql + ";";
		}
		
      
		/// <summary>
		/// Opens a fresh server cursor for m_OutSql and classifies the statement. A cursor still
		/// open is closed first, OpenServerCursor obtains a cursor number, and
		/// AssociateServerCursor sends the text and returns the parameter count and statement kind.
		/// Depending on DescB4Exec and the kind, columns are described now, left for ServerExecute,
		/// or not described.
		/// </summary>
		private void ServerPrepare()
		{
			lock (this)
			{
				try
				{
					UniTrace.EnterIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::ServerPrepare()");
					
					if (m_CursorOpen)
					{
						// The flag is cleared even when the connection is down and CloseCursor is
						// skipped.
						m_CursorOpen = false;
						if (m_UciConnection != null && 
							m_UciConnection.IsConnected) 
						{
							CloseCursor();		
						}
					}

					OpenServerCursor();
					m_CursorOpen = true;
					// A new cursor needs its parameters defined and its columns described again,
					// so these flags restart.
					m_BindDefined = false;
					m_SqDescribe = false;
					m_FetchEOD = false;

					int lCallFlag = 0;
					AssociateServerCursor(out lCallFlag);

					// Flags 1, 2 and 3 select m_IsaCall, m_IsaSelect and m_IsaDatam; any other
					// value, 0 included, leaves all three false.
					m_IsaCall = ((lCallFlag == 1) ? true:false);
					m_IsaSelect = ((lCallFlag == 2) ? true:false);
					m_IsaDatam = ((lCallFlag == 3) ? true:false);

					// Selects and unclassified statements seed the row count with -1 and all other
					// kinds with 0, before ServerExecuteSql adds the server's count.
					if (m_IsaSelect || lCallFlag==0)
					{
						m_RecordsAffected = -1;
					}
					else
					{
						m_RecordsAffected = 0;
					}

					// Without DescB4Exec, or for a call, the method returns here. The kind flags
					// stay set, m_State is unchanged, and ServerExecute describes after executing
					// because m_SqDescribe is still false.
					if (!m_UciConnection.UciDSConfig.DescB4Exec || m_IsaCall)
					{
						return;
					}
					// If m_Cancelled is set at this point, no describe happens and m_SqDescribe
					// stays false, so ServerExecute describes after executing.
					if (!m_Cancelled)
					{
						// m_IsaDatam statements, and on Universe any statement of no known kind,
						// are marked as already described, so no describe is requested for them on
						// this path; all others are described before execution.
						if (m_IsaDatam || (m_UciConnection.DatabaseType == U2DatabaseType.Universe && !m_IsaCall && !m_IsaSelect && !m_IsaDatam))
						{
							m_SqDescribe = true;
						}
						else
						{
							ServerColDescribe();
						}
					}
					// On this path the kind flags are cleared, so Close and ExecuteDirect see none
					// of them, and the state becomes STATE2.
					m_IsaCall = false;
					m_IsaSelect = false;
					m_IsaDatam = false;
					m_State = States.STATE2;
					UniTrace.ExitIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::ServerPrepare()");
				}
				catch (UniRPCConnectionException ex)
				{	
					// Each failure returns the statement to STATE1. A connection failure also
					// marks the connection and its RPC layer disconnected; packet errors and
					// UciException leave those flags alone.
					m_State = States.STATE1;
					String lerrmssg = GenericErrorMessage + ex.Message;
					if (ex.InnerException != null)
					{
						lerrmssg = lerrmssg + " Inner Exception:" + ex.InnerException.Message;
					}
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), "Got UniRPCConnectionException in ServerPrepare()" + lerrmssg + " TargetSite:" + ex.TargetSite);
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "Got UniRPCConnectionException , setting m_UciConnection.IsConnected = false;");
					m_UciConnection.IsConnected = false;
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "Got UniRPCConnectionException , setting m_UciConnection.UniRPCConnection.Connected = false;");
					m_UciConnection.UniRPCConnection.Connected = false;
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
					throw(new UciException(lerrmssg));
				}
				catch (UniRPCPacketException ex)
				{
					m_State = States.STATE1;
					String lerrmssg = GenericErrorMessage + ex.Message;
					if (ex.InnerException != null)
					{
						lerrmssg = lerrmssg + " Inner Exception:" + ex.InnerException.Message;
					}
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
					throw(new UciException(lerrmssg, ex));
				}
				catch (UciException ex)
				{
					m_State = States.STATE1;
					String lerrmssg = ex.Message;
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
					throw (ex);
				}
				catch (System.Threading.ThreadAbortException ex)
				{
					// Thread abort is rethrown unwrapped so the ThreadAbortException handlers in
					// Prepare and ExecuteDirect can tear the connection down.
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "Got ThreadAbortException , in ServerPrepare()");
					throw (ex);
				}
				catch (Exception ex)
				{
					m_State = States.STATE1;
					String lerrmssg = GenericErrorMessage + ex.Message;
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
					throw(new UciException(lerrmssg));
				}
			}
		}
		
      
		/// <summary>
		/// Asks the server to release m_CursRefNum and, when both reply codes are zero, clears the
		/// open, bind, describe and end-of-data flags. The monitor on the shared outgoing message
		/// keeps statements of one connection from mixing their arguments, and the finally block
		/// releases it on every path.
		/// </summary>
		private void CloseCursor()
		{
			lock (this)
			{
				UniTrace.EnterIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::CloseCursor()");
				
				UniRPCPacket inPacket = m_UciConnection.UniRPCConnection.InPacket;
				UniRPCPacket outPacket = m_UciConnection.UniRPCConnection.OutPacket;
				Monitor.Enter(outPacket.UniRPCPMessage);
				int lRetCode = 0;
				int lServerCode = 0;
				try
				{

					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "Cursor #:" + m_CursRefNum.ToString() + "--SQL Statement in UciStatement::CloseCursor(): " + m_InSql);
					// Arguments are written by position: the cursor number in slot 0, then the
					// fixed request values.
					outPacket.UniRPCPMessage.WriteInteger(0,m_CursRefNum);
					outPacket.UniRPCPMessage.WriteInteger(1,3);
					outPacket.UniRPCPMessage.WriteInteger(2,0);
					if (m_bIsAsync)
					{
						m_UciConnection.UniRPCConnection.Call();
					}
					else
					{
						m_UciConnection.UniRPCConnection.Call();
					}
					// Reply slot 0 holds the RPC return code and slot 1 the server code. Non-zero
					// codes go to the connection's error handling, and if that throws, the cursor
					// flags keep their previous values.
					lRetCode = inPacket.UniRPCPMessage.ReadInteger(0);
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "lReturnCode in UciStatement::CloseCursor(): " + lRetCode.ToString());
					lServerCode = inPacket.UniRPCPMessage.ReadInteger(1);
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "lServerCode in UciStatement::CloseCursor(): " + lServerCode.ToString());
					if (lRetCode != 0)
					{
						m_UciConnection.ProcessReturnError("SS_RPC_ERR", lRetCode);
					}
					if (lServerCode != 0)
					{
						m_UciConnection.ProcessServerError("SS_SERVER", lServerCode, this);
					}

					m_CursorOpen = false;
					m_BindDefined = false;
					m_SqDescribe = false;
					m_FetchEOD = false;

					UniTrace.ExitIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::CloseCursor()");
				}
				catch (UniRPCConnectionException ex)
				{
					String lerrmssg = GenericErrorMessage + " UciStatement::CloseCursor():UniRPCConnectionException Exception";
					if (ex.InnerException != null)
					{
						lerrmssg = lerrmssg + " Inner Exception:" + ex.InnerException.Message;
					}
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::CloseCursor()");
					throw(new UciException(lerrmssg));
				}
				catch (UniRPCPacketException ex)
				{
					String lerrmssg = GenericErrorMessage + " UciStatement::CloseCursor():UniRPCPacketException Exception";
					if (ex.InnerException != null)
					{
						lerrmssg = lerrmssg + " Inner Exception:" + ex.InnerException.Message;
					}
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::CloseCursor()");
					throw(new UciException(lerrmssg, ex));
				}
				catch (UciException ex )
				{
					// A UciException is rethrown as it is; the prefixed text only goes to the
					// trace.
					String lerrmssg = GenericErrorMessage + " UciStatement::CloseCursor():UciException Exception" + ex.Message;
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::CloseCursor()");
					throw ex;

				}
				catch (Exception ex )
				{
					String lerrmssg = GenericErrorMessage + " UciStatement::CloseCursor():Exception Exception";
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::CloseCursor() Exception Type:" + ex.GetType().ToString());
					// Other exception types become a UciException with a fixed message, and the
					// original message is not included.
					throw(new UciException(lerrmssg));
				}
				finally
				{
					Monitor.Exit(outPacket.UniRPCPMessage);
				}
			}	
		}
      
		/// <summary>
		/// Runs the cursor. Parameters are defined once per cursor and their current values bound
		/// on every call. The statement is then executed, columns are described if ServerPrepare
		/// left that open, and output values are fetched when any parameter is an output.
		/// </summary>
		private void ServerExecute()
		{
			lock (this)
			{
				try
				{
					UniTrace.EnterIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::()ServerExecute");
					// Parameters are handled only when the server reported markers. Values are
					// bound again on every execution, even when the definitions are reused.
					if (m_ParamCount > 0)
					{
						if (!m_BindDefined)
						{
							// Each collection entry is defined with its own number, types,
							// precision, scale and direction, including the entries
							// AssociateServerCursor added.
							foreach (UciParameter lParam in this.m_UciParameterCollection)
							{
								
								ParameterDefine(lParam.ParameterNumber, lParam.Dtype, lParam.Sqltype, 
									lParam.Prec, lParam.Scale, lParam.Paramtype);
								if ((lParam.Paramtype == ParamType.SQL_PARAM_OUTPUT) || (lParam.Paramtype == ParamType.SQL_PARAM_INPUT_OUTPUT))
								{
									m_HasOutParams = true;
								}
							}
							m_BindDefined = true;
						}
						ParameterBind();
					}
					// With no parameters, an open cursor still gets m_BindDefined set.
					if (m_CursorOpen && !m_BindDefined)
					{
						m_BindDefined = true;
					}

					m_ExecNestLevel = m_UciConnection.TxNextLevel;
					ServerExecuteSql();
					// Statements that ServerPrepare left undescribed are described only after the
					// execute request.
					if (!m_SqDescribe)
					{
						ServerColDescribe();
					}
					// m_HasOutParams may still be true from an earlier execution or from the
					// public setter, and output values are fetched whenever it is set.
					if (m_HasOutParams)
					{
						ServerFetchOutputParameters();
					}
					UniTrace.ExitIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::()ServerExecute");
				}
				catch(System.Threading.ThreadAbortException e33)
				{
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "Got ThreadAbortException , in ServerExecute()");
					throw (e33);
				}
				
				catch(Exception e3)
				{
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "Got catch (Exception e): private void ServerExecute()" + e3.GetType().ToString());
					// Every other failure, UciException included, is rewrapped with ErrorCode -1
					// and the generic prefix.
					throw(new UciException(GenericErrorMessage + e3.Message) { ErrorCode = -1 });
				}
			}
		}

		/// <summary>
		/// Requests the output values for the cursor and assigns them, in order, to the output and
		/// input/output parameters, as strings decoded with the connection encoding.
		/// </summary>
		private void ServerFetchOutputParameters()
		{
			lock (this)
			{
				UniTrace.EnterIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::ServerFetchOutputParameters()");
				UniRPCPacket inPacket = m_UciConnection.UniRPCConnection.InPacket;
				UniRPCPacket outPacket = m_UciConnection.UniRPCConnection.OutPacket;
				Monitor.Enter(outPacket.UniRPCPMessage);
				try
				{
					outPacket.UniRPCPMessage.WriteInteger(0,CursorRefNum);
					// The full parameter count is sent, inputs included, not just the number of
					// outputs.
					int lParamIndex = this.GetUciParameterCollection().Count;
					outPacket.UniRPCPMessage.WriteInteger(1,lParamIndex);
					outPacket.UniRPCPMessage.WriteInteger(2,17);
					outPacket.UniRPCPMessage.WriteInteger(3,0);
					if (m_bIsAsync)
					{
						m_UciConnection.UniRPCConnection.Call();
					}
					else
					{
						m_UciConnection.UniRPCConnection.Call();
					}
					int lRetCode = inPacket.UniRPCPMessage.ReadInteger(0);
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "lReturnCode in UciStatement::ServerFetchOutputParameters(): " + lRetCode.ToString());
					int lServerCode = inPacket.UniRPCPMessage.ReadInteger(1);
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "lServerCode in UciStatement::ServerFetchOutputParameters(): " + lServerCode.ToString());
					if (lRetCode != 0)
					{
						m_UciConnection.ProcessReturnError("HSTMT_TRANS_ERR", lRetCode);
					}
					if (lServerCode != 0)
					{
						m_UciConnection.ProcessServerError("SS_SERVER", lServerCode, this);
					}
					int lArgCount = inPacket.UniRPCPMessage.ReadInteger(2);
					// A reply with zero values is only logged, and the parameters keep their
					// previous values.
					if (lArgCount == 0)
					{
						String message = GetGenericMessage("Number of Output Parameters = 0", "UciStatement" ,"ServerFetchOutputParameters");
						UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), message);
						return;
					}
					
					// Values start at reply slot 3, after the return code, server code and count,
					// with one byte array per value.
					Array lValues = Array.CreateInstance(typeof(Byte[]),lArgCount);
					for (int i = 0 ; i < lArgCount; i++)
					{
						byte[] lParamVal = inPacket.UniRPCPMessage.ReadByteArray(i+3);
						lValues.SetValue(lParamVal, i);
					}

					// loutCol pairs the nth returned value with the nth output-type parameter in
					// collection order: parameters (in, out, inout) take values 0 and 1. Fewer
					// values than output parameters makes GetValue throw, which surfaces as a
					// UciException.
					int loutCol = 0;
					foreach (UciParameter lpar in this.GetUciParameterCollection())
					{
						if ((lpar.Paramtype == ParamType.SQL_PARAM_OUTPUT) || (lpar.Paramtype == ParamType.SQL_PARAM_INPUT_OUTPUT))
						{
							lpar.ParamValue = ByteArrayToUniCodeString((byte[])lValues.GetValue(loutCol), m_UciConnection.UciEncoding);
							loutCol++;
						}
					}
					UniTrace.ExitIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::ServerFetchOutputParameters()");
				}
				catch (UniRPCConnectionException ex)
				{
					String lerrmssg = GenericErrorMessage+ex.Message;
					if (ex.InnerException != null)
					{
						lerrmssg = lerrmssg + " Inner Exception:" + ex.InnerException.Message;
					}
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::ServerFetchOutputParameters()");
					throw(new UciException(lerrmssg));
				}
				catch (UniRPCPacketException ex)
				{
					String lerrmssg = GenericErrorMessage+ex.Message;
					if (ex.InnerException != null)
					{
						lerrmssg = lerrmssg + " Inner Exception:" + ex.InnerException.Message;
					}
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::ServerFetchOutputParameters()");
					throw(new UciException(lerrmssg, ex));
				}

				catch (Exception ex)
				{
					String lerrmssg = GenericErrorMessage+ex.Message;
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::ServerFetchOutputParameters() Exception Type:" + ex.GetType().ToString());
					throw(new UciException(lerrmssg));
				}
				finally
				{
					Monitor.Exit(outPacket.UniRPCPMessage);
				}
			}
		}
      
		/// <summary>
		/// Sends one parameter definition: cursor, parameter number, data type code, SQL type,
		/// precision, scale and parameter type as integers in slots 0 to 6, followed by two fixed
		/// values.
		/// </summary>
		private void ParameterDefine(int pParameterNumber, int pDtype, U2SqlType pSqltype, 
			int pPrec, int pScale, ParamType pParamtype)
		{
			lock (this)
			{
				UniTrace.EnterIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::ParameterDefine()");
				
				UniRPCPacket inPacket = m_UciConnection.UniRPCConnection.InPacket;
				UniRPCPacket outPacket = m_UciConnection.UniRPCConnection.OutPacket;
				Monitor.Enter(outPacket.UniRPCPMessage);
				try
				{
					outPacket.UniRPCPMessage.WriteInteger(0,m_CursRefNum);
					outPacket.UniRPCPMessage.WriteInteger(1,pParameterNumber);
					outPacket.UniRPCPMessage.WriteInteger(2,pDtype);
					outPacket.UniRPCPMessage.WriteInteger(3,(int)pSqltype);
					outPacket.UniRPCPMessage.WriteInteger(4,pPrec);
					outPacket.UniRPCPMessage.WriteInteger(5,pScale);
					outPacket.UniRPCPMessage.WriteInteger(6,(int)pParamtype);
					outPacket.UniRPCPMessage.WriteInteger(7,6);	
					outPacket.UniRPCPMessage.WriteInteger(8,0);	
					if (m_bIsAsync)
					{
						m_UciConnection.UniRPCConnection.Call();
					}
					else
					{
						m_UciConnection.UniRPCConnection.Call();
					}
					int lRetCode = inPacket.UniRPCPMessage.ReadInteger(0);
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "lReturnCode in UciStatement::ParameterDefine(): " + lRetCode.ToString());
					int lServerCode = inPacket.UniRPCPMessage.ReadInteger(1);
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "lServerCode in UciStatement::ParameterDefine(): " + lServerCode.ToString());
					if (lRetCode != 0)
					{
						m_UciConnection.ProcessReturnError("HSTMT_TRANS_ERR", lRetCode);
					}
					if (lServerCode != 0)
					{
						m_UciConnection.ProcessServerError("SS_SERVER",lServerCode, this);
					}
					
					UniTrace.ExitIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciParameter::ParameterDefine()");
				}
				catch (UniRPCConnectionException ex)
				{
					// Unlike most helpers here, these messages carry no GenericErrorMessage
					// prefix, and non-RPC failures keep the original exception as the inner
					// exception.
					String lerrmssg = ex.Message;
					if (ex.InnerException != null)
					{
						lerrmssg = lerrmssg + " Inner Exception:" + ex.InnerException.Message;
					}
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), "Got UniRPCConnectionException UciStatement::ParameterDefine()");
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::ParameterDefine()");
					throw(new UciException(lerrmssg));
				}

				catch (UniRPCPacketException ex)
				{
					String lerrmssg = ex.Message;
					if (ex.InnerException != null)
					{
						lerrmssg = lerrmssg + " Inner Exception:" + ex.InnerException.Message;
					}
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), "Got UniRPCPacketException UciStatement::ParameterDefine()");
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::ParameterDefine()");
					throw(new UciException(lerrmssg, ex));
				}

				catch (Exception ex)
				{
					String lerrmssg = ex.Message;
					if (ex.InnerException != null)
					{
						lerrmssg = lerrmssg + " Inner Exception:" + ex.InnerException.Message;
					}
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::ParameterDefine() Exception Type:" + ex.GetType().ToString());
					throw(new UciException(lerrmssg, ex));
				}
				finally
				{
					Monitor.Exit(outPacket.UniRPCPMessage);
				}
			}
		}

		/// <summary>
		/// Sends the current value of every parameter as a byte array in collection order, after
		/// the cursor number and the parameter count, followed by two fixed trailing integers.
		/// </summary>
		private void ParameterBind()
		{
			lock (this)
			{
				UniTrace.EnterIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::ParameterBind()");
				
				UniRPCPacket inPacket = m_UciConnection.UniRPCConnection.InPacket;
				UniRPCPacket outPacket = m_UciConnection.UniRPCConnection.OutPacket;
				Monitor.Enter(outPacket.UniRPCPMessage);
				try
				{
					outPacket.UniRPCPMessage.WriteInteger(0,m_CursRefNum);
					outPacket.UniRPCPMessage.WriteInteger(1,this.m_UciParameterCollection.Count);
					int i = 0;
					
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::ParameterBind() UciParameterCollection Count :" + 
															this.m_UciParameterCollection.Count.ToString());
					foreach(UciParameter lParam in this.m_UciParameterCollection)
					{
						Byte[] lSendBytes = null;
						// For calls, a null value sends an empty array and DBNull a single SqlNul
						// byte. A byte[] is transcoded from UTF-16 to the connection encoding;
						// anything else is converted to a string and encoded.
						if (m_IsaCall)
						{
							if (lParam.ParamValue == null)
							{
								lSendBytes = new Byte[0];
							}
							else if (lParam.ParamValue == System.DBNull.Value)
							{
								lSendBytes = new Byte[1];
								lSendBytes[0] = m_UciConnection.SqlNul;
							}
							else if (lParam.ParamValue is byte[])
							{
								lSendBytes = System.Text.Encoding.Convert(System.Text.Encoding.Unicode, 
									m_UciConnection.UciEncoding, (byte[])lParam.ParamValue);
								ByteArrayToUniCodeString(lSendBytes, m_UciConnection.UciEncoding);
							}
							else
							{
								lSendBytes = UniCodeStringToByteArray(Convert.ToString(lParam.ParamValue), m_UciConnection.UciEncoding);
							}
						}
						else
						{
							// For other statements, a byte[] is sent unchanged and DBNull as a
							// single SqlNul byte. Null takes the string path, where
							// Convert.ToString returns an empty string for non-date types.
							String lParamString = string.Empty;
							
							if (lParam.ParamValue is byte[])
							{
								lSendBytes = (Byte[])lParam.ParamValue;
							}
							else if (lParam.ParamValue == System.DBNull.Value)
							{
								lSendBytes = new Byte[1];
								lSendBytes[0] = m_UciConnection.SqlNul;
							}
							else
							{
								if (lParam.Sqltype == U2SqlType.SQL_DATE)
								{
									// On Universe, a SQL_DATE value is parsed from its string form
									// and sent as the internal day number from
									// UciDateTime.DateTimeToInternal.
									if (UciConnection.DatabaseType == U2DatabaseType.Universe)
									{
										DateTime ldt = Convert.ToDateTime(Convert.ToString(lParam.ParamValue));
										lParamString = Convert.ToString(UciDateTime.DateTimeToInternal(ldt.Year, ldt.Month, ldt.Day));
									}
									else
									{
										// On other database types, string dates pass through,
										// reformatted as MM/dd/yyyy only when ConvertDateFormat is
										// set and the text parses; text that does not parse is
										// sent as it is.
										if (lParam.ParamValue is String)
										{
											lParamString = (String)lParam.ParamValue;

											if (m_UciConnection.ConvertDateFormat)
											{
												try
												{
													DateTime ldt = Convert.ToDateTime(lParamString);
													lParamString = String.Format("{0:MM/dd/yyyy}", ldt);
												}
												catch(Exception)
												{

												}
											}
										}
										else
										{
											// A non-string date must be a DateTime; anything else
											// raises InvalidCastException, reported below as a
											// UciException. It becomes MM/dd/yyyy with
											// ConvertDateFormat, otherwise the yyyy-MM-dd part of
											// the 'u' format.
											DateTime ldt = (DateTime)lParam.ParamValue;
											if (m_UciConnection.ConvertDateFormat)
											{
												lParamString = String.Format("{0:MM/dd/yyyy}", ldt);
											}
											else
											{
												lParamString = ldt.ToString("u").Split(new char[] {' '})[0];
											}
										}
									}
								}
								else if (lParam.Sqltype == U2SqlType.SQL_TIME)
								{
									// SQL_TIME values are parsed as date-times and sent as the
									// internal value built from hours, minutes and seconds, so
									// fractions of a second are dropped.
									DateTime ldt = Convert.ToDateTime(Convert.ToString(lParam.ParamValue));
									lParamString = Convert.ToString(UciDateTime.TimeSpanToInternal(ldt.Hour,ldt.Minute, ldt.Second));
								}
								else
								{
									lParamString = Convert.ToString(lParam.ParamValue);
								}

								lSendBytes = UniCodeStringToByteArray(lParamString, m_UciConnection.UciEncoding);
							}
						}
						// The decoded text feeds only the trace lines below.
						string value = ByteArrayToUniCodeString(lSendBytes, m_UciConnection.UciEncoding);
						UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::ParameterBind() Value :" + value);
						UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::ParameterBind() DataType :" + lParam.Sqltype.ToString());
						UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::ParameterBind() ParamDirection :" + lParam.ParamDirection.ToString());
						UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::ParameterBind() ParameterName :" + lParam.ParameterName);
						UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::ParameterBind() ParameterNumber :" + lParam.ParameterNumber.ToString());
						UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::ParameterBind() Paramtype :" + lParam.Paramtype.ToString());
						// Values fill slots 2 onward. With three parameters they use slots 2, 3
						// and 4, and the two trailing integers go to slots 5 and 6.
						outPacket.UniRPCPMessage.WriteByteArray(i+2, lSendBytes);
						i++;
					}

					outPacket.UniRPCPMessage.WriteInteger(i+2,1);
					outPacket.UniRPCPMessage.WriteInteger(i+3,0);
					if (m_bIsAsync)
					{
						m_UciConnection.UniRPCConnection.Call();
					}
					else
					{
						m_UciConnection.UniRPCConnection.Call();
					}
					int lRetCode = inPacket.UniRPCPMessage.ReadInteger(0);
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "lReturnCode in UciStatement::ParameterBind(): " + lRetCode.ToString());
					int lServerCode = inPacket.UniRPCPMessage.ReadInteger(1);
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "lServerCode in UciStatement::ParameterBind(): " + lServerCode.ToString());
					if (lRetCode != 0)
					{
						m_UciConnection.ProcessReturnError("SS_RPC_ERR", lRetCode);
					}
					if (lServerCode != 0)
					{
						m_UciConnection.ProcessServerError("SS_SERVER",lServerCode, this);
					}
					
					UniTrace.ExitIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::ParameterBind()");

				}
				catch (UniRPCConnectionException ex)
				{
					String lerrmssg = ex.Message;
					if (ex.InnerException != null)
					{
						lerrmssg = lerrmssg + " Inner Exception:" + ex.InnerException.Message;
					}
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), " Got UniRPCConnectionException in UciStatement::ParameterBind()");
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::ParameterBind()");
					throw(new UciException(lerrmssg, ex));
				}

				catch (UniRPCPacketException ex)
				{
					String lerrmssg = ex.Message;
					if (ex.InnerException != null)
					{
						lerrmssg = lerrmssg + " Inner Exception:" + ex.InnerException.Message;
					}
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), " Got UniRPCPacketException in UciStatement::ParameterBind()");
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::ParameterBind()");
					throw(new UciException(lerrmssg, ex));
				}

				catch (InvalidCastException ex)
				{
					// Mostly raised by the DateTime cast in the date branch above.
					String lerrmssg = GenericErrorMessage + ex.Message;
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), " Got InvalidCastException in UciStatement::ParameterBind()");
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::ParameterBind()");
					throw(new UciException(lerrmssg, ex));
				}

				catch (Exception ex)
				{
					String lerrmssg = GenericErrorMessage + ex.Message;
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::ParameterBind() Exception Type:" + ex.GetType().ToString());
					throw(new UciException(lerrmssg, ex));
				}
				finally
				{
					Monitor.Exit(outPacket.UniRPCPMessage);
				}
			}
		}
      
		/// <summary>
		/// Executes the cursor at the chosen isolation level and reads back the row count and the
		/// level actually used. ExecInProgress on the connection and m_ExecInProg on the statement
		/// are raised only around the call, and Close and ExecuteDirect check them.
		/// </summary>
		private void ServerExecuteSql()
		{
			lock (this)
			{
				UniTrace.EnterIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::ServerExecuteSql()");
				
				UniRPCPacket inPacket = m_UciConnection.UniRPCConnection.InPacket;
				UniRPCPacket outPacket = m_UciConnection.UniRPCConnection.OutPacket;
				Monitor.Enter(outPacket.UniRPCPMessage);
				int lRetCode = 0;
				int lServerCode = 0;
				try
				{
					outPacket.UniRPCPMessage.WriteInteger(0,m_CursRefNum);
					// Inside a nested transaction (TxNextLevel above 0) the current isolation is
					// requested; otherwise the connection's configured level is sent.
					if (m_UciConnection.TxNextLevel > 0)
					{
						m_ExecISOLevel = SQL_ISOLATION.SQL_TXN_CURRENT;
					}
					else
					{
						m_ExecISOLevel = m_UciConnection.ProcessIsolationLevel;
					}
					outPacket.UniRPCPMessage.WriteInteger(1,(int)m_ExecISOLevel);
					outPacket.UniRPCPMessage.WriteInteger(2,9); 
					outPacket.UniRPCPMessage.WriteInteger(3,0);
					// If Call throws, both flags stay true; the ThreadAbort handlers in Prepare
					// and ExecuteDirect clear them.
					m_UciConnection.ExecInProgress = true;
					m_ExecInProg = true;
					if (m_bIsAsync)
					{
						m_UciConnection.UniRPCConnection.Call();
					}
					else
					{
						m_UciConnection.UniRPCConnection.Call();
					}
					m_ExecInProg = false;
					m_UciConnection.ExecInProgress = false;
					lRetCode = inPacket.UniRPCPMessage.ReadInteger(0);
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "lReturnCode in UciStatement::ServerExecuteSql(): " + lRetCode.ToString());
					lServerCode = inPacket.UniRPCPMessage.ReadInteger(1);
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "lServerCode in UciStatement::ServerExecuteSql(): " + lServerCode.ToString());
					// The reply's count is added to the seed from ServerPrepare: an update seeded
					// with 0 that affects 5 rows ends at 5, while a select seeded with -1 and
					// reporting 0 stays at -1.
					m_RecordsAffected += inPacket.UniRPCPMessage.ReadInteger(2);
					Int32 lExecIso = inPacket.UniRPCPMessage.ReadInteger(3);
					// The level the server reports replaces the requested one and stays readable
					// through ExecISOLevel.
					m_ExecISOLevel = (SQL_ISOLATION)lExecIso;
					if (lRetCode != 0)
					{
						m_UciConnection.ProcessReturnError("SS_RPC_ERR", lRetCode);
					}
					// Server codes 930993 and 930992 mark the statement cancelled without raising
					// an error, and 930991 clears the mark. Any other non-zero code marks it
					// cancelled and is reported as a server error.
					if (lServerCode == 930993)
					{
						m_Cancelled = true;
					}
					else if (lServerCode == 930991)
					{
						m_Cancelled = false;
					}
					else if(lServerCode == 930992)
					{
						m_Cancelled = true;
					}
					else if (lServerCode != 0)
					{
						m_Cancelled = true;
						m_UciConnection.ProcessServerError("SS_SERVER",lServerCode, this);
					}
					// For calls on Unidata, the row count is forced to 1 whatever the server
					// reported.
					if (m_IsaCall && (UciConnection.DatabaseType == U2DatabaseType.Unidata))
					{
						m_RecordsAffected = 1;
					}
					UniTrace.ExitIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::ServerExecuteSql()");
				}
				catch (UniRPCConnectionException ex)
				{
					String lerrmssg = ex.Message;
					if (ex.InnerException != null)
					{
						lerrmssg = lerrmssg + " Inner Exception:" + ex.InnerException.Message;
					}
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "Got UniRPCConnectionException in UciStatement::ServerExcuteSql()");
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::ServerExecuteSql()");
					throw(new UciException(lerrmssg));
				}

				catch (UniRPCPacketException ex)
				{
					String lerrmssg = ex.Message;
					if (ex.InnerException != null)
					{
						lerrmssg = lerrmssg + " Inner Exception:" + ex.InnerException.Message;
					}
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "Got UniRPCPacketException in UciStatement::ServerExcuteSql()");
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::ServerExecuteSql()");
					throw(new UciException(lerrmssg, ex));
				}
				catch (System.Threading.ThreadAbortException e44)
				{
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "Got ThreadAbortException in UciStatement::ServerExcuteSql()");
					throw (e44);
				}
				catch (Exception ex)
				{
					String lerrmssg = ex.Message;
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::ServerExecuteSql()Exception Type:" + ex.GetType().ToString());
					throw(new UciException(lerrmssg));
				}

				finally
				{
					Monitor.Exit(outPacket.UniRPCPMessage);
				}
			}
		}


		/// <summary>
		/// Requests a new server cursor for the connection's LogNum, sending m_CursorName in the
		/// connection encoding. The returned number is stored in m_CursRefNum before the reply
		/// codes are checked, so even a failed open replaces the previous cursor number.
		/// </summary>
		private void OpenServerCursor()
		{
			lock (this)
			{
				UniTrace.EnterIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::OpenServerCursor()");
				UniRPCPacket inPacket = m_UciConnection.UniRPCConnection.InPacket;
				UniRPCPacket outPacket = m_UciConnection.UniRPCConnection.OutPacket;
				Monitor.Enter(outPacket.UniRPCPMessage);
				int lRetCode = 0;
				int lServerCode = 0;
				try
				{
					outPacket.UniRPCPMessage.WriteInteger(0, m_UciConnection.LogNum);
					outPacket.UniRPCPMessage.WriteByteArrayAsCHAR(1,UniCodeStringToByteArray(m_CursorName, m_UciConnection.UciEncoding));
					outPacket.UniRPCPMessage.WriteInteger(2,13);	
					outPacket.UniRPCPMessage.WriteInteger(3,0);	
					if (m_bIsAsync)
					{
						m_UciConnection.UniRPCConnection.Call();
					}
					else
					{
						m_UciConnection.UniRPCConnection.Call();
					}
					lRetCode = inPacket.UniRPCPMessage.ReadInteger(0);
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "lReturnCode in UciStatement::OpenServerCursor(): " + lRetCode.ToString());
					lServerCode = inPacket.UniRPCPMessage.ReadInteger(1);
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "lServerCode in UciStatement::OpenServerCursor(): " + lServerCode.ToString());
					m_CursRefNum = inPacket.UniRPCPMessage.ReadInteger(2);
					if (lRetCode != 0)
					{
						m_UciConnection.ProcessReturnError("SS_RPC_ERR", lRetCode);
					}
					if (lServerCode != 0)
					{
						m_UciConnection.ProcessServerError("SS_SERVER", lServerCode, this);						
					}

					string message = "Cursor #" + m_CursRefNum.ToString() + "--UciStatement::OpenServerCursor()  and SQL String::" + m_InSql;
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), message);

					UniTrace.ExitIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::OpenServerCursor()");
				}
				catch (UniRPCConnectionException ex)
				{
					String lerrmssg = ex.Message;
					if (ex.InnerException != null)
					{
						lerrmssg = lerrmssg + " Inner Exception:" + ex.InnerException.Message;
					}
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), "Got UniRPCConnectionException in OpenServerCursor()" + lerrmssg + " TargetSite:" + ex.TargetSite);
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "Got UniRPCConnectionException , setting m_UciConnection.IsConnected = false;");
					// A connection failure marks both the connection and its RPC layer
					// disconnected; the other failure types leave those flags untouched.
					m_UciConnection.IsConnected = false;
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "Got UniRPCConnectionException , setting m_UciConnection.UniRPCConnection.Connected = false;");
					m_UciConnection.UniRPCConnection.Connected = false;
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::OpenServerCursor()");
					throw(new UciException(lerrmssg));
				}

				catch (UniRPCPacketException ex)
				{
					String lerrmssg = ex.Message;
					if (ex.InnerException != null)
					{
						lerrmssg = lerrmssg + " Inner Exception:" + ex.InnerException.Message;
					}
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), "Got UniRPCPacketException in UciStatement::OpenServerCursor()");
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::OpenServerCursor()");
					throw(new UciException(lerrmssg, ex));
				}
				
				catch (UciException ex)
				{
					String lerrmssg = ex.Message;
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), "Got UciException in UciStatement::OpenServerCursor()");
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::OpenServerCursor()");
					throw (ex);
				}
				
				catch (Exception ex)
				{
					String lerrmssg = GenericErrorMessage + ex.Message;
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::OpenServerCursor()Exception Type:" + ex.GetType().ToString());
					throw(new UciException(lerrmssg));
				}
				finally
				{
					Monitor.Exit(outPacket.UniRPCPMessage);
				}
			}
		}

		/// <summary>
		/// Sends m_OutSql for the cursor and reads back the number of parameter markers (slot 2)
		/// and the statement kind flag (slot 3). pCallFlag starts at 0 so the out parameter is
		/// assigned on every path.
		/// </summary>
		private void AssociateServerCursor(out int pCallFlag)
		{
			lock (this)
			{
				UniTrace.EnterIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::AssociateServerCursor()");
				UniRPCPacket inPacket = m_UciConnection.UniRPCConnection.InPacket;
				UniRPCPacket outPacket = m_UciConnection.UniRPCConnection.OutPacket;
				Monitor.Enter(outPacket.UniRPCPMessage);
				int lRetCode = 0;
				int lServerCode = 0;
				pCallFlag = 0;
				try
				{
					outPacket.UniRPCPMessage.WriteInteger(0,m_CursRefNum);
					outPacket.UniRPCPMessage.WriteByteArrayAsCHAR(1,UniCodeStringToByteArray(m_OutSql, m_UciConnection.UciEncoding));
					outPacket.UniRPCPMessage.WriteInteger(2,0);
					outPacket.UniRPCPMessage.WriteInteger(3,0);
					if (m_bIsAsync)
					{
						m_UciConnection.UniRPCConnection.Call();
					}
					else
					{
						m_UciConnection.UniRPCConnection.Call();
					}
					lRetCode = inPacket.UniRPCPMessage.ReadInteger(0);
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "lReturnCode in UciStatement::AssociateServerCursor(): " + lRetCode.ToString());
					lServerCode = inPacket.UniRPCPMessage.ReadInteger(1);
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "lServerCode in UciStatement::AssociateServerCursor(): " + lServerCode.ToString());
					if (lRetCode != 0)
					{
						m_UciConnection.ProcessReturnError("SS_RPC_ERR", lRetCode);
					}
					if (lServerCode != 0)
					{
						m_UciConnection.ProcessServerError("SS_SERVER",lServerCode, this);
					}
					m_ParamCount = inPacket.UniRPCPMessage.ReadInteger(2);
					pCallFlag = inPacket.UniRPCPMessage.ReadInteger(3);
					// Parameters the server reports but the caller did not declare are added here.
					for (int i = 0; i < m_ParamCount; i++)
					{
						// Numbers run from 1. With three markers and only parameter 2 declared,
						// new entries numbered 1 and 3 are added; declared entries numbered above
						// the count remain in the collection.
						if (this.m_UciParameterCollection.FindUciParameter(i+1) == null)
						{
							
							UciParameter lUciParam = new UciParameter();
							lUciParam.ParameterNumber = i+1;
							m_UciParameterCollection.Add(lUciParam);
						}
					}
					UniTrace.ExitIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::AssociateServerCursor()");
				}
				catch (UniRPCConnectionException ex)
				{
					String lerrmssg = ex.Message;
					if (ex.InnerException != null)
					{
						lerrmssg = lerrmssg + " Inner Exception:" + ex.InnerException.Message;
					}
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), "Got UniRPCConnectionException in AssociateServerCursor()" + lerrmssg + " TargetSite:" + ex.TargetSite);
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "Got UniRPCConnectionException , setting m_UciConnection.IsConnected = false;");
					m_UciConnection.IsConnected = false;
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "Got UniRPCConnectionException , setting m_UciConnection.UniRPCConnection.Connected = false;");
					m_UciConnection.UniRPCConnection.Connected = false;
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), "Got UniRPCConnectionException in UciStatement::AssociateServerCursor()");
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::AssociateServerCursor()");
					throw(new UciException(lerrmssg));
				}

				catch (UniRPCPacketException ex)
				{
					String lerrmssg = ex.Message;
					if (ex.InnerException != null)
					{
						lerrmssg = lerrmssg + " Inner Exception:" + ex.InnerException.Message;
					}
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), "Got UniRPCPacketException in AssociateServerCursor()" + lerrmssg + " TargetSite:UciStatement::AssociateServerCursor()");
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "Got UniRPCPacketException , setting m_UciConnection.IsConnected = false;");
					// Unlike ServerPrepare's own handler, a packet failure here also marks the
					// connection and RPC layer disconnected.
					m_UciConnection.IsConnected = false;
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "Got UniRPCPacketException , setting m_UciConnection.UniRPCConnection.Connected = false;");
					m_UciConnection.UniRPCConnection.Connected = false;
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), "Got UniRPCPacketException in UciStatement::AssociateServerCursor()");
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
					throw(new UciException(lerrmssg, ex));
				}
				
				catch (UciException ex)
				{
					String lerrmssg = ex.Message;
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), "Got UciException in UciStatement::AssociateServerCursor()");
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::AssociateServerCursor()");
					throw (ex);
				}
				
				catch (Exception ex)
				{
					String lerrmssg = GenericErrorMessage + ex.Message;
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::AssociateServerCursor()Exception Type:" + ex.GetType().ToString());
					throw(new UciException(lerrmssg));
				}
				finally
				{
					Monitor.Exit(outPacket.UniRPCPMessage);
				}
			}
		}

      
		/// <summary>
		/// Cancels an SQL statement that was processed asynchronously.
		/// </summary>
		public void ServerCancel()
		{
			// Sends a cancel request for m_CursRefNum and sets m_Cancelled once both reply codes
			// are zero. The call takes the statement lock, so it waits while another method of
			// this statement holds it.
			lock (this)
			{
				UniRPCPacket inPacket = m_UciConnection.UniRPCConnection.InPacket;
				UniRPCPacket outPacket = m_UciConnection.UniRPCConnection.OutPacket;
				Monitor.Enter(outPacket.UniRPCPMessage);
				int lRetCode = 0;
				int lServerCode = 0;
				try
				{
					UniTrace.EnterIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::ServerCancel()");
					outPacket.UniRPCPMessage.WriteInteger(0,m_CursRefNum);
					outPacket.UniRPCPMessage.WriteInteger(1,2);
					outPacket.UniRPCPMessage.WriteInteger(2,0);
					if (m_bIsAsync)
					{
						m_UciConnection.UniRPCConnection.Call();
					}
					else
					{
						m_UciConnection.UniRPCConnection.Call();
					}
					lRetCode = inPacket.UniRPCPMessage.ReadInteger(0);
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "lReturnCode in UciStatement::ServerCancel(): " + lRetCode.ToString());
					lServerCode = inPacket.UniRPCPMessage.ReadInteger(1);
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "lServerCode in UciStatement::ServerCancel(): " + lServerCode.ToString());
					if (lRetCode != 0)
					{
						m_UciConnection.ProcessReturnError("SS_RPC_ERR", lRetCode);
					}
					if (lServerCode != 0)
					{
						m_UciConnection.ProcessServerError("SS_SERVER", lServerCode, this);
					}

					m_Cancelled = true;
					UniTrace.ExitIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::ServerCancel()");
				}
				catch (UniRPCConnectionException ex)
				{
					String lerrmssg = ex.Message;
					if (ex.InnerException != null)
					{
						lerrmssg = lerrmssg + " Inner Exception:" + ex.InnerException.Message;
					}
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), "Got UniRPCConnectionException in  UciStatement::ServerCancel()");
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::ServerCancel()");
					throw(new UciException(lerrmssg));
				}

				catch (UniRPCPacketException ex)
				{
					String lerrmssg = ex.Message;
					if (ex.InnerException != null)
					{
						lerrmssg = lerrmssg + " Inner Exception:" + ex.InnerException.Message;
					}
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), "Got UniRPCPacketException in  UciStatement::ServerCancel()");
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::ServerCancel()");
					throw(new UciException(lerrmssg, ex));
				}
				
				catch (UciException ex)
				{
					String lerrmssg = ex.Message;
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), "Got UciException in  UciStatement::ServerCancel()");
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::ServerCancel()");
					throw (ex);
				}
				
				catch (Exception ex)
				{
					String lerrmssg = GenericErrorMessage + ex.Message;
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::ServerCancel()Exception Type:" + ex.GetType().ToString());
					throw(new UciException(lerrmssg));
				}
				finally
				{
					Monitor.Exit(outPacket.UniRPCPMessage);
				}
			}
		}
      
		/// <summary>
		/// Requests column metadata for the cursor and rebuilds the column collection. Reply slot 2
		/// holds the column count, and slots 3 onward hold one metadata byte array per column,
		/// which CreateColDesc decodes.
		/// </summary>
		private void ServerColDescribe()
		{
			lock (this)
			{
				UniTrace.EnterIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::ServerColDescribe()");
				UniRPCPacket inPacket = m_UciConnection.UniRPCConnection.InPacket;
				UniRPCPacket outPacket = m_UciConnection.UniRPCConnection.OutPacket;
				Monitor.Enter(outPacket.UniRPCPMessage);
				int lRetCode = 0;
				int lServerCode = 0;
				try
				{
					outPacket.UniRPCPMessage.WriteInteger(0, m_CursRefNum);
					outPacket.UniRPCPMessage.WriteInteger(1, 16);
					outPacket.UniRPCPMessage.WriteInteger(2, 0);
					if (m_bIsAsync)
					{
						m_UciConnection.UniRPCConnection.Call();
					}
					else
					{
						m_UciConnection.UniRPCConnection.Call();
					}
					lRetCode = inPacket.UniRPCPMessage.ReadInteger(0);
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "lReturnCode in UciStatement::ServerColDescribe(): " + lRetCode.ToString());
					lServerCode = inPacket.UniRPCPMessage.ReadInteger(1);
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Info), "lServerCode in UciStatement::ServerColDescribe(): " + lServerCode.ToString());
					if (lRetCode != 0)
					{
						m_UciConnection.ProcessReturnError("SS_RPC_ERR", lRetCode);
					}
					// A server code equal to the end-of-data flag as an integer is accepted, so
					// code 1 passes while m_FetchEOD is true.
					if ((lServerCode != 0) && (lServerCode != Convert.ToInt32(m_FetchEOD)))
					{
						m_UciConnection.ProcessServerError("SS_SERVER", lServerCode, this);
					}
					m_ColCount = inPacket.UniRPCPMessage.ReadInteger(2);
					// The reply may carry at most the column count plus 4 arguments; three columns
					// allow seven, and more is treated as a failed describe.
					if (inPacket.UniRPCPMessage.ArgumentCount > m_ColCount + 4)
					{
						throw new UciException(GetGenericMessage("ArgumentCount failed", "UciStatement", "ServerColDescribe"));
					}
				
					// Each record starts with 15 integers, or 16 on Universe, where CreateColDesc
					// reads an extra auto-increment field.
					int lNumItems = 15;
					if (UciConnection.DatabaseType == U2DatabaseType.Universe)
					{
						lNumItems++;
					}
					if (m_UciColumnCollection != null)
					{
						m_UciColumnCollection.Clear();
					}
					UciColumn lColumn = null;
					for (int i=0; i < m_ColCount; i++)
					{
						Byte[] lMetadata = inPacket.UniRPCPMessage.ReadByteArray(3 + i);
						lColumn = CreateColDesc(lMetadata, lNumItems);
						if (lColumn == null)
						{
							throw new UciException(GetGenericMessage("CreateColDesc failed", "UciStatement", "ServerColDescribe"));
						}
						// Columns are numbered from 0 in reply order.
						lColumn.ColumnNumber = i;
						if (m_UciColumnCollection == null)
						{
							m_UciColumnCollection = new UciColumnCollection();
						}
						m_UciColumnCollection.Add(lColumn);
					}
					m_SqDescribe = true;
					// A describe that returns no columns leaves m_CursorOpen false, so Close and
					// ServerPrepare treat the statement as having no cursor.
					m_CursorOpen = false;
					m_IsBadType = false;
					if (m_ColCount > 0)
					{
						m_CursorOpen = true;
					}
					UniTrace.ExitIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::ServerColDescribe()");
				}
				catch (UniRPCConnectionException ex)
				{
					String lerrmssg = ex.Message;
					if (ex.InnerException != null)
					{
						lerrmssg = lerrmssg + " Inner Exception:" + ex.InnerException.Message;
					}
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), " Got UniRPCConnectionException in UciStatement::ServerColDescribe()");
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::ServerColDescribe()");
					throw(new UciException(lerrmssg));
				}

				catch (UniRPCPacketException ex)
				{
					String lerrmssg = ex.Message;
					if (ex.InnerException != null)
					{
						lerrmssg = lerrmssg + " Inner Exception:" + ex.InnerException.Message;
					}
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), " Got UniRPCPacketException in UciStatement::ServerColDescribe()");
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::ServerColDescribe()");
					throw(new UciException(lerrmssg, ex));
				}
				
				catch (UciException ex)
				{
					String lerrmssg = ex.Message;
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), " Got UciException in UciStatement::ServerColDescribe()");
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::ServerColDescribe()");
					throw (ex);
				}
				
				catch (Exception ex)
				{
					String lerrmssg = GenericErrorMessage + ex.Message;
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), lerrmssg + " Source:" + ex.Source + " TargetSite:UciStatement::ServerColDescribe()Exception Type:" + ex.GetType().ToString());
					throw(new UciException(lerrmssg));
				}
				finally
				{
					Monitor.Exit(outPacket.UniRPCPMessage);
				}
			}
		}
      
		/// <summary>
		/// Decodes one column record: 4-byte integers read by GetInt in a fixed order, then five
		/// strings whose lengths come from the last five integers. The record length must be 4
		/// times pNumItems plus those lengths plus one; 15 items with lengths 3, 3, 1, 0, 0 need 68
		/// bytes, otherwise null comes back.
		/// </summary>
		private UciColumn CreateColDesc(Byte[] pByteData, int pNumItems)
		{
			lock (this)
			{
				if (pByteData == null)
				{
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), "Byte Array is NULL in UciStatement::CreateColDesc()");
					return null;
				}
				UciColumn lColDesc = new UciColumn(this);
				int lOffSet = 0;
				lColDesc.DescListInt = GetInt(pByteData, lOffSet);
				lOffSet += 4;
				lColDesc.SqlType = (U2SqlType)GetInt(pByteData, lOffSet);
				lOffSet += 4;
				// Convert.ToUInt16 and Convert.ToInt16 throw OverflowException for out-of-range
				// values such as a negative precision, and ServerColDescribe reports that as a
				// UciException.
				lColDesc.Precision =  Convert.ToUInt16(GetInt(pByteData, lOffSet));
				lOffSet += 4;
				lColDesc.Scale = Convert.ToInt16(GetInt(pByteData, lOffSet));
				lOffSet += 4;
				lColDesc.DisplaySize = GetInt(pByteData, lOffSet);
				lOffSet += 4;
				lColDesc.IsNullable = Convert.ToBoolean(GetInt(pByteData, lOffSet));
				lOffSet += 4;
				lColDesc.DbType = GetInt(pByteData, lOffSet);
				lOffSet += 4;
				lColDesc.SqlnkType = GetInt(pByteData, lOffSet);
				lOffSet += 4;
				lColDesc.Size = GetInt(pByteData, lOffSet);
				lOffSet += 4;
				lColDesc.IsUpdatable = Convert.ToBoolean(GetInt(pByteData, lOffSet));
				lOffSet += 4;
				if (UciConnection.DatabaseType == U2DatabaseType.Universe)
				{
					lColDesc.IsAutoInc = Convert.ToBoolean(GetInt(pByteData, lOffSet));
					lOffSet += 4;
				}
				else
				{
					lColDesc.IsAutoInc = false;
				}
				lColDesc.LabelLen = GetInt(pByteData, lOffSet);
				lOffSet += 4;
				lColDesc.NameLen = GetInt(pByteData, lOffSet);
				lOffSet += 4;
				lColDesc.TableLen = GetInt(pByteData, lOffSet);
				lOffSet += 4;
				lColDesc.FormatLen = GetInt(pByteData, lOffSet);
				lOffSet += 4;
				lColDesc.ConvLen = GetInt(pByteData, lOffSet);
				lOffSet += 4;
				if (pByteData.Length != ((pNumItems*4) + lColDesc.LabelLen+lColDesc.NameLen+lColDesc.TableLen+lColDesc.FormatLen+lColDesc.ConvLen+1))
				{
					UniTrace.WriteLineIf (UniTrace.GetTraceCond(TraceLevel.Error), "String Length is not correct  in UciStatement::CreateColDesc()");
					return null;
				}
				ArraySegment<byte> labelBytes = new ArraySegment<byte>(pByteData, lOffSet, lColDesc.LabelLen);
				lColDesc.Label = ArraySegmentToUniCodeString(labelBytes, m_UciConnection.UciEncoding);
				
				// An alias such as "PRINT RESULTS" is returned with a blank in it;
				// it is replaced by "PRINTRESULTS" in both Label and Name.
				if ("PRINT RESULTS" == lColDesc.Label)
				{
					lColDesc.Label = "PRINTRESULTS";
				}

				// The strings follow each other with no separators, so every offset is advanced by
				// the length just read.
				lOffSet += lColDesc.LabelLen;				
				labelBytes = new ArraySegment<byte>(pByteData, lOffSet, lColDesc.NameLen);
				lColDesc.Name = ArraySegmentToUniCodeString(labelBytes, m_UciConnection.UciEncoding);

				if ("PRINT RESULTS" == lColDesc.Name)
				{
					lColDesc.Name = "PRINTRESULTS";
				}

				lOffSet += lColDesc.NameLen;
				labelBytes = new ArraySegment<byte>(pByteData, lOffSet, lColDesc.TableLen);
				lColDesc.Table = ArraySegmentToUniCodeString(labelBytes, m_UciConnection.UciEncoding);
				lOffSet += lColDesc.TableLen;

				labelBytes = new ArraySegment<byte>(pByteData, lOffSet, lColDesc.FormatLen);
				lColDesc.Format = ArraySegmentToUniCodeString(labelBytes, m_UciConnection.UciEncoding);
				lOffSet += lColDesc.FormatLen;

				labelBytes = new ArraySegment<byte>(pByteData, lOffSet, lColDesc.ConvLen);
				lColDesc.Conv = ArraySegmentToUniCodeString(labelBytes, m_UciConnection.UciEncoding);
				lOffSet += lColDesc.ConvLen;

				// Any column with a non-empty name is marked searchable.
				if (lColDesc.Name.Length > 0)
				{
					lColDesc.Searchable = 1;
				}
				// The SQL type sets the type name, DbType and .NET type. Character and binary
				// types take Size from Precision, while the others get fixed sizes that replace
				// the Size read from the record. Unlisted types keep the decoded values.
				if (lColDesc.SqlType == U2SqlType.SQL_CHAR)
				{
					lColDesc.DataTypeName = "CHAR";
					lColDesc.ProviderType = System.Data.DbType.String;
					lColDesc.DotNetType = System.Type.GetType("System.String");
					lColDesc.Size = lColDesc.Precision;
				}
				else if (lColDesc.SqlType == U2SqlType.SQL_NUMERIC)
				{
					lColDesc.DataTypeName = "NUMERIC";
					lColDesc.ProviderType = System.Data.DbType.Decimal;
					lColDesc.DotNetType = System.Type.GetType("System.Decimal");
					lColDesc.Size = 16;
				}
				else if (lColDesc.SqlType == U2SqlType.SQL_DECIMAL)
				{
					lColDesc.DataTypeName = "DECIMAL";
					lColDesc.ProviderType = System.Data.DbType.Decimal;
					lColDesc.DotNetType = System.Type.GetType("System.Decimal");
					lColDesc.Size = 16;
				}
				else if (lColDesc.SqlType == U2SqlType.SQL_INTEGER)
				{
					lColDesc.DataTypeName = "INTEGER";
					lColDesc.ProviderType = System.Data.DbType.Int32;
					lColDesc.DotNetType = System.Type.GetType("System.Int32");
					lColDesc.Size = 10;
				}
				else if (lColDesc.SqlType == U2SqlType.SQL_SMALLINT)
				{
					lColDesc.DataTypeName = "SMALLINT";
					lColDesc.ProviderType = System.Data.DbType.Int16;
					lColDesc.DotNetType = System.Type.GetType("System.Int16");
					lColDesc.Size = 4;
				}
				else if (lColDesc.SqlType == U2SqlType.SQL_FLOAT)
				{
					lColDesc.DataTypeName = "FLOAT";
					lColDesc.ProviderType = System.Data.DbType.Double;
					lColDesc.DotNetType = System.Type.GetType("System.Double");
					lColDesc.Size = 8;
				}
				else if (lColDesc.SqlType == U2SqlType.SQL_REAL)
				{
					lColDesc.DataTypeName = "REAL";
					lColDesc.ProviderType = System.Data.DbType.Single;
					lColDesc.DotNetType = System.Type.GetType("System.Single");
					lColDesc.Size = 4;
				}
				else if (lColDesc.SqlType == U2SqlType.SQL_DOUBLE)
				{
					lColDesc.DataTypeName = "DOUBLE";
					lColDesc.ProviderType = System.Data.DbType.Double;
					lColDesc.DotNetType = System.Type.GetType("System.Double");
					lColDesc.Size = 8;
				}
				else if (lColDesc.SqlType == U2SqlType.SQL_DATE)
				{
					lColDesc.DataTypeName = "DATE";
					lColDesc.ProviderType = System.Data.DbType.Date;
					lColDesc.DotNetType = System.Type.GetType("System.DateTime");
					lColDesc.Size = 6;
				}
				else if (lColDesc.SqlType == U2SqlType.SQL_TIME)
				{
					lColDesc.DataTypeName = "TIME";
					lColDesc.ProviderType = System.Data.DbType.Time;
					lColDesc.DotNetType = System.Type.GetType("System.TimeSpan");
					lColDesc.Size = 6;
				}
				else if (lColDesc.SqlType == U2SqlType.SQL_TIMESTAMP)
				{
					lColDesc.DataTypeName = "TIMESTAMP";
					lColDesc.ProviderType = System.Data.DbType.DateTime;
					lColDesc.DotNetType = System.Type.GetType("System.DateTime");
					lColDesc.Size = 6;
				}
				else if (lColDesc.SqlType == U2SqlType.SQL_VARCHAR)
				{
					lColDesc.DataTypeName = "VARCHAR";
					lColDesc.ProviderType = System.Data.DbType.String;
					lColDesc.DotNetType = System.Type.GetType("System.String");
					lColDesc.Size = lColDesc.Precision;
				}
				else if (lColDesc.SqlType == U2SqlType.SQL_WVARCHAR)
				{
					lColDesc.DataTypeName = "WVARCHAR";
					lColDesc.ProviderType = System.Data.DbType.String;
					lColDesc.DotNetType = System.Type.GetType("System.String");
					lColDesc.Size = lColDesc.Precision;
				}
				else if (lColDesc.SqlType == U2SqlType.SQL_WCHAR)
				{
					lColDesc.DataTypeName = "WCHAR";
					lColDesc.ProviderType = System.Data.DbType.String;
					lColDesc.DotNetType = System.Type.GetType("System.String");
					lColDesc.Size = lColDesc.Precision;
				}
				else if (lColDesc.SqlType == U2SqlType.SQL_VARBINARY)
				{
					lColDesc.DataTypeName = "VARBINARY";
					lColDesc.ProviderType = System.Data.DbType.Binary;
					lColDesc.DotNetType = System.Type.GetType("System.Byte[]");
					lColDesc.Size = lColDesc.Precision;
				}

				// The @ASSOC_ROW column is forced non-nullable and not updatable, whatever the
				// record said.
				if (lColDesc.Name == "@ASSOC_ROW")
				{
					lColDesc.IsNullable = false;
					lColDesc.IsUpdatable = false;
				}
				return lColDesc;
			}
		}

		/// <summary>
		/// Linear search by ParameterNumber that returns the first match, or null when no entry has
		/// that number.
		/// </summary>
		internal UciParameter FindParameter (int pColNumber)
		{
			lock (this)
			{
				foreach(UciParameter lParam in this.m_UciParameterCollection)
				{
					if (lParam.ParameterNumber == pColNumber)
					{
						return lParam;
					}
				}
				return null;
			}
		}
      
		/// <summary>
		/// Get the Output Parameter Collection Values.
		/// </summary>
		public object[] GetUciOutputParametersValues()
		{
			lock (this)
			{
				UniTrace.EnterIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::GetUciOutputParametersValues()");
				// Returns every parameter's value in collection order, inputs included, so (in
				// 'A', out null) gives ['A', null]. The metadata rewrites above read their filters
				// from this array.
				object[] values = new object[m_UciParameterCollection.Count];
				int i = 0;
				foreach (UciParameter lParam in m_UciParameterCollection)
				{
					values[i++] = lParam.ParamValue;
				}
				UniTrace.ExitIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::GetUciOutputParametersValues()");

				return (values);
			}
		}

		/// <summary>
		/// Get the Output Parameter Collection Values.
		/// </summary>
		public object[] GetUciOutputParametersObjects()
		{
			lock(this)
			{				
				UniTrace.EnterIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::GetUciOutputParametersValues()");
				// Returns the parameter objects themselves, so changes made through them affect
				// later binds on this statement.
				object[] values = new object[m_UciParameterCollection.Count];
				int i = 0;
				foreach (UciParameter lParam in m_UciParameterCollection)
				{
					values[i++] = lParam;
				}
				UniTrace.ExitIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::GetUciOutputParametersValues()");
				return (values);
			}
		}

		/// <summary>
		/// Remove All Parameters from Statement.
		/// </summary>
		public void RemoveAllParameters()
		{
			lock (this)
			{
				UniTrace.EnterIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::RemoveAllParameters()");
				// After clearing, the next AssociateServerCursor adds entries again for the
				// markers the server reports.
				if (m_UciParameterCollection != null)
				{
					m_UciParameterCollection.Clear();
				}
				UniTrace.ExitIf (UniTrace.GetTraceCond(TraceLevel.Info), "UciStatement::RemoveAllParameters()");

			}
		}
		
		/// <summary>
		/// Rewrites each LEFT(x, n) into the substring form of the connection's database type:
		/// SUBSTR(x, 1, n) on Unidata and SUBSTRING(x FROM 1 FOR n) otherwise. Matching ignores
		/// case, so LEFT(NAME, 3) becomes SUBSTR(NAME, 1, 3).
		/// </summary>
		private void TranslateSQLFunctions(ref string pSQL)
		{
			string lPattern = @"LEFT\s*\((?<COLNAME>.*?)\s*,\s*(?<COLLEN>.*?)\s*\)";
			string lReplaceString;
			string lColName = @"COLNAME";
			string lColLen = @"COLLEN";

			string lCommandString = pSQL;
			
			Regex lRegKeyVal = new Regex(lPattern, RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled);
			Match lMatch = lRegKeyVal.Match(lCommandString);
			// Without any LEFT call the text is left untouched.
			if (!lMatch.Success)
				return;
			if (UciConnection.DatabaseType == U2DatabaseType.Unidata)
				lReplaceString = @"SUBSTR({0}, 1, {1})";
			else 
				lReplaceString = @"SUBSTRING({0} FROM 1 FOR {1})";

			while (lMatch.Success)
			{
				string lLeftParamCaps = lMatch.Groups[lColName].Value;
				string lLeftParamLen = lMatch.Groups[lColLen].Value;
				string lIntLength = string.Format(lReplaceString, lLeftParamCaps, lLeftParamLen);
				// Only the first match is replaced, then the search starts again from the
				// beginning, so each pass rewrites one call until no LEFT call remains.
				lCommandString = lRegKeyVal.Replace(lCommandString, lIntLength, 1);
				lMatch = lRegKeyVal.Match(lCommandString);
			}

			pSQL = lCommandString;
		}
      }
}
