/*
 * Runs transaction control for a UciConnection over its shared UniRPC connection. Each constructor
 * stores the connection and immediately starts a transaction, so creating the object is what opens
 * the transaction. StartTransaction, Commit and Rollback follow one pattern: write integers into
 * the out packet's message slots, call the server, read a return code, a server code and an
 * isolation level from the in packet, then update the connection's shared transaction state. That
 * state is IsTxStarted, TxNextLevel and ActiveIsolationLevel. Commit and Rollback also reset the
 * statements opened at the current nesting level. Every failure is rethrown as UciException with
 * the GenericErrorMessage prefix.
 */
using System;
using System.Data;

using U2.Data.Client.Unirpc;
using U2.Data.Client.Common;

using TraceLevel = System.Diagnostics.TraceLevel;

namespace U2.Data.Client.Ucinet
{
	/// <summary>
	/// Holds no transaction state of its own; nesting depth and the started flag live on the
	/// UciConnection and are shared by every transaction on it.
	/// </summary>
	public sealed class UciTransaction : U2.Data.Client.U2Abstract.U2Root
	{

		/// <summary>
		/// Connection whose LogNum, statements and transaction counters every call reads and
		/// updates.
		/// </summary>
		UciConnection	m_UciConnection;
		/// <summary>
		/// Cached from the connection at construction; its in and out packets carry every request
		/// and reply here.
		/// </summary>
		UniRPCConnection	m_RpcConnection;

        /// <summary>
        /// Starts a transaction at the connection's ProcessIsolationLevel.
        /// </summary>
        public UciTransaction(UciConnection pUciConn)
		{
			lock (this)
			{
				UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciTransaction::UciTransaction(UciConnection pUciConn)()");

				// Assign member variables
				m_UciConnection = pUciConn;

				// Unlike the SQL_ISOLATION overload, a null connection is only reported through
				// Trace.Assert here rather than raised as a U2 exception.
				System.Diagnostics.Trace.Assert(m_UciConnection != null);

				// Must be cached before StartTransaction, which reads the packets from this field.
				m_RpcConnection = m_UciConnection.UniRPCConnection;
				
				StartTransaction(m_UciConnection.ProcessIsolationLevel);

				UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciTransaction::UciTransaction(UciConnection pUciConn)()");
			}
		}

		/// <summary>
		/// Starts a transaction at an explicit server isolation level and rejects a null connection
		/// with a U2 exception before any RPC is attempted.
		/// </summary>
		public UciTransaction(UciConnection pUciConn, SQL_ISOLATION pIsoLevel)
		{
			lock (this)
			{
				UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciTransaction::UciTransaction(UciConnection pUciConn, int pIsoLevel)()");

				// Assign member variables
				m_UciConnection = pUciConn;

				if (m_UciConnection == null)
				{
					throw U2Helper.GetU2Exception("UciTransaction::UciTransaction uciConnection cannot be null");
				}

				m_RpcConnection = m_UciConnection.UniRPCConnection;

				StartTransaction(pIsoLevel);

				UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciTransaction::UciTransaction(UciConnection pUciConn, int pIsoLevel)()");
			}
		}

		/// <summary>
		/// Starts a transaction from an ADO.NET isolation level, mapped to SQL_ISOLATION first.
		/// </summary>
		public UciTransaction(UciConnection pUciConn, System.Data.IsolationLevel pIsoLevel)
		{
			lock (this)
			{
				UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciTransaction::UciTransaction(UciConnection pUciConn, int pIsoLevel)()");

				// Assign member variables
				m_UciConnection = pUciConn;

				
				System.Diagnostics.Trace.Assert(m_UciConnection != null);

				m_RpcConnection = m_UciConnection.UniRPCConnection;
				
				StartTransaction(ConvertIsolationLevelToSQL_ISOLATION(pIsoLevel));

				UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciTransaction::UciTransaction(UciConnection pUciConn, int pIsoLevel)()");
			}
		}

		/// <summary>
		/// Maps ADO.NET levels onto SQL_ISOLATION by name: for example, ReadCommitted becomes
		/// SQL_TXN_READ_COMMITTED, and any level with no case set keeps the
		/// SQL_TXN_READ_UNCOMMITTED default.
		/// </summary>
		private SQL_ISOLATION ConvertIsolationLevelToSQL_ISOLATION(System.Data.IsolationLevel pIsoLevel)
		{
			SQL_ISOLATION aSQL_ISOLATION = SQL_ISOLATION.SQL_TXN_READ_UNCOMMITTED;

			switch(pIsoLevel)
			{
				// Unspecified and Chaos fall through to the SQL_TXN_READ_UNCOMMITTED default.
				case System.Data.IsolationLevel.Unspecified:
				case System.Data.IsolationLevel.Chaos:
					break;
				case System.Data.IsolationLevel.ReadUncommitted:
					aSQL_ISOLATION = SQL_ISOLATION.SQL_TXN_READ_UNCOMMITTED;
					break;
				case System.Data.IsolationLevel.ReadCommitted:
					aSQL_ISOLATION = SQL_ISOLATION.SQL_TXN_READ_COMMITTED;
					break;
				case System.Data.IsolationLevel.RepeatableRead:
					aSQL_ISOLATION = SQL_ISOLATION.SQL_TXN_REPEATABLE_READ;
					break;
				case System.Data.IsolationLevel.Serializable:
					aSQL_ISOLATION = SQL_ISOLATION.SQL_TXN_SERIALIZABLE;
					break;
				// Snapshot also has no counterpart here and returns SQL_TXN_READ_UNCOMMITTED.
				case System.Data.IsolationLevel.Snapshot:
					break;
			}

			return aSQL_ISOLATION;
		}

		/// <summary>
		/// Sends the start request and, on success, marks the connection as in a transaction and
		/// raises its nesting depth by one.
		/// </summary>
		private void StartTransaction(SQL_ISOLATION pIsoLevel)
		{
			lock (this)
			{
				UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciTransaction::StartTransaction()");

				UniRPCPacket aInPacket = m_RpcConnection.InPacket;
				UniRPCPacket aOutPacket = m_RpcConnection.OutPacket;
				// Locks the out message so other callers sharing this RPC connection cannot
				// interleave writes with this request; the finally block releases it.
				System.Threading.Monitor.Enter(aOutPacket.UniRPCPMessage);
			
				try
				{
					// Request layout: slot 0 the connection's LogNum, slot 1 the requested level,
					// slot 2 the constant 15, slot 3 zero.
					aOutPacket.UniRPCPMessage.WriteInteger(0,
						m_UciConnection.LogNum);
					aOutPacket.UniRPCPMessage.WriteInteger(1,
						(int)pIsoLevel);
					aOutPacket.UniRPCPMessage.WriteInteger(2,
						15);
					aOutPacket.UniRPCPMessage.WriteInteger(3,
						0);

				
					// Sends the out packet and fills the in packet that the reads below consume.
					m_UciConnection.UniRPCConnection.Call();

					int lReturnCode = aInPacket.UniRPCPMessage.ReadInteger(0);
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "lReturnCode in UciTransaction::StartTransaction(): " + lReturnCode.ToString());

					int lServerCode = aInPacket.UniRPCPMessage.ReadInteger(1);
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "lServerCode in UciTransaction::StartTransaction(): " + lServerCode.ToString());

					// Both codes are checked before any state changes, so a reported failure that
					// throws leaves IsTxStarted and TxNextLevel untouched.
					if (lReturnCode != 0)
						m_UciConnection.ProcessReturnError(
							"SS_XACT_COMM_FAIL", lReturnCode);

					if (lServerCode != 0)
						m_UciConnection.ProcessServerError(
							"SS_XACT_COMM_FAIL", lServerCode);

					// Records the level from reply slot 2, which can differ from the one
					// requested.
					m_UciConnection.ActiveIsolationLevel = (SQL_ISOLATION)aInPacket.UniRPCPMessage.ReadInteger(2);
					m_UciConnection.IsTxStarted = true;
					// Depth counter: with TxNextLevel at 0, one start leaves it at 1, and a second
					// nested start leaves it at 2.
					m_UciConnection.TxNextLevel++;

					UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciTransaction::StartTransaction()");
				}
				catch (UniRPCConnectionException aUniRPCConnectionException)				
				{
					// Adds the inner exception's message, when present, to the text so it survives
					// in the UciException, which carries no inner exception here.
					string sErrMsg = GenericErrorMessage + aUniRPCConnectionException.Message;

					if (aUniRPCConnectionException.InnerException != null)
						sErrMsg += " Inner Exception:" + aUniRPCConnectionException.InnerException.Message;

                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), "Got UniRPCConnectionException in UciTransaction::StartTransaction()");
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), sErrMsg + " Source:" + aUniRPCConnectionException.Source +
						" TargetSite:UciTransaction::StartTransaction()");
					throw new UciException(sErrMsg);
				}
				catch (UniRPCPacketException aUniRPCPacketException)
				{
					string sErrMsg = GenericErrorMessage + aUniRPCPacketException.Message;

					if (aUniRPCPacketException.InnerException != null)
						sErrMsg += " Inner Exception:" + aUniRPCPacketException.InnerException.Message;

                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), "Got UniRPCPacketException in UciTransaction::StartTransaction()");
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), sErrMsg + " Source:" + aUniRPCPacketException.Source +
						" TargetSite:UciTransaction::StartTransaction()");
					throw new UciException(sErrMsg);
				}
				catch (Exception aException)
				{
					string sErrMsg = GenericErrorMessage + aException.Message;

                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), sErrMsg + " Source:" + aException.Source +
						" TargetSite:UciTransaction::StartTransaction()Exception Type:" + aException.GetType().ToString());
					throw new UciException(sErrMsg);
				}

				finally
				{
					// Runs on success and on every catch path, so the message lock is released
					// even when a UciException propagates.
					System.Threading.Monitor.Exit(aOutPacket.UniRPCPMessage);
				}
			}
		}
        #region Destructor
        /// <summary>
        /// Only traces entry and exit; it sends nothing to the server, so an unfinished transaction
        /// is not ended here.
        /// </summary>
        ~UciTransaction()
        {
            try
            {
                UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciTransaction::~UciTransaction()()");
                UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciTransaction::~UciTransaction()()");
            }
            catch (ObjectDisposedException)
            {
                return;
            }
        }
        #endregion

        /// <summary>
        /// Reports the connection's ProcessIsolationLevel, not the ActiveIsolationLevel the server
        /// returned.
        /// </summary>
        public SQL_ISOLATION IsolationLevel 
        {
			get
			{
				return m_UciConnection.ProcessIsolationLevel;
			}
		}

		/// <summary>
		/// Commits the current nesting level, resets statements opened at that level, then lowers
		/// the depth and clears IsTxStarted when it reaches zero.
		/// </summary>
		public void Commit()
		{
			lock (this)
			{
				UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciTransaction::Commit()");

				UniRPCPacket aInPacket = m_RpcConnection.InPacket;
				UniRPCPacket aOutPacket = m_RpcConnection.OutPacket;
				System.Threading.Monitor.Enter(aOutPacket.UniRPCPMessage);
			
				try
				{
					aOutPacket.UniRPCPMessage.WriteInteger(0,
						m_UciConnection.LogNum);
					// Request layout: slot 0 LogNum, slot 1 the constant 4, slot 2 zero.
					aOutPacket.UniRPCPMessage.WriteInteger(1,
						4);
					aOutPacket.UniRPCPMessage.WriteInteger(2,
						0);

					m_UciConnection.UniRPCConnection.Call();

					int lReturnCode = aInPacket.UniRPCPMessage.ReadInteger(0);
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "lReturnCode in UciTransaction::Commit(): " + lReturnCode.ToString());

					int lServerCode = aInPacket.UniRPCPMessage.ReadInteger(1);
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "lServerCode in UciTransaction::Commit(): " + lServerCode.ToString());

					if (lReturnCode != 0)
						m_UciConnection.ProcessReturnError(
							"SS_XACT_COMM_FAIL", lReturnCode);

					if (lServerCode != 0)
						m_UciConnection.ProcessServerError(
							"SS_SERVER", lServerCode);

					m_UciConnection.ActiveIsolationLevel = (SQL_ISOLATION)aInPacket.UniRPCPMessage.ReadInteger(2);
					// Runs only after both codes were checked, so statements are reset only when
					// the server reported success.
					foreach (UciStatement aUciStatement in m_UciConnection.GetUciStatements())
					{
						// Only statements whose ExecNestLevel equals the current depth are
						// touched; outer-level statements keep their cursors and states.
						if (aUciStatement.ExecNestLevel == m_UciConnection.TxNextLevel)
						{
							if (aUciStatement.CursorOpen)
							{
								// Cancels an open cursor on the server.
								aUciStatement.ServerCancel();
							}

							// Only STATE3 and STATE4 are rolled back: a statement with ExecType
							// set returns to STATE1, otherwise to STATE2; other states are left as
							// they are.
							if (aUciStatement.State == States.STATE4 
								|| aUciStatement.State == States.STATE3)
							{
								if (aUciStatement.ExecType)
								{
									aUciStatement.State = States.STATE1;
								}
								else
								{
									aUciStatement.State = States.STATE2;
								}
							}
						}
					}
				
					// The decrement follows the statement loop because the loop compares against
					// the depth before commit: with depth 2, level-2 statements are reset, the
					// depth becomes 1 and IsTxStarted stays true; from 1 it becomes 0 and
					// IsTxStarted is cleared.
					m_UciConnection.TxNextLevel--;

					if (m_UciConnection.TxNextLevel == 0)
					{
						m_UciConnection.IsTxStarted = false;
					}	
			
					UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciTransaction::Commit()");
				}
				catch (UniRPCConnectionException aUniRPCConnectionException)				
				{
					string sErrMsg = GenericErrorMessage + aUniRPCConnectionException.Message;

					if (aUniRPCConnectionException.InnerException != null)
						sErrMsg += " Inner Exception:" + aUniRPCConnectionException.InnerException.Message;

                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), "Got UniRPCConnectionException in UciTransaction::Commit()");
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), sErrMsg + " Source:" + aUniRPCConnectionException.Source +
						" TargetSite:UciTransaction::Commit()");
					throw new UciException(sErrMsg);
				}
				catch (UniRPCPacketException e)
				{
					string sErrMsg = GenericErrorMessage + e.Message;

					if (e.InnerException != null)
						sErrMsg += " Inner Exception:" + e.InnerException.Message;

                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), "Got UniRPCPacketException in UciTransaction::Commit()");
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), sErrMsg + " Source:" + e.Source +
						" TargetSite:UciTransaction::Commit()");
					throw new UciException(sErrMsg, e);
				}
				catch (System.Threading.ThreadAbortException aThreadAbortException)
				{
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Got ThreadAbortException , internal bool UciConnection::Commit()");
					try
					{
						UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), 
							"Before this.UciConnection.UniRPCConnection.Close(); in UciConnection::Commit()");
						// Close errors are swallowed so the abort is still reported as a
						// UciException.
						m_RpcConnection.Close();
						UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), 
							"After this.UciConnection.UniRPCConnection.Close(); in UciConnection::Commit()");
					}
					catch (System.Exception)
					{
					}
					
					// Assign member variables
					m_UciConnection.IsConnected = false;
					// Set even if Close failed, so the connection is not treated as usable
					// afterwards.
					m_RpcConnection.Connected = false;

					string sErrMsg = GenericErrorMessage + aThreadAbortException.Message;
					if (aThreadAbortException.InnerException != null)
						sErrMsg += " Inner Exception:" + aThreadAbortException.InnerException.Message;

                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), sErrMsg + " Source:" + aThreadAbortException.Source +
                    " StackTrace:" + aThreadAbortException.StackTrace + " TargetSite:UciTransaction::Commit()");
					throw new UciException(sErrMsg, aThreadAbortException);
				}
				catch (System.Exception aException)
				{
					string sErrMsg = GenericErrorMessage + aException.Message;

                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), sErrMsg + " Source:" + aException.Source +
						" TargetSite:UciTransaction::Commit()Exception Type:" + aException.GetType().ToString());
					throw new UciException(sErrMsg);
				}

				finally
				{
					System.Threading.Monitor.Exit(aOutPacket.UniRPCPMessage);
				}
			}
		}

		/// <summary>
		/// Same request, statement reset and depth handling as Commit; only the constant in slot 1
		/// differs.
		/// </summary>
		public void Rollback()
		{
			lock (this)
			{
				UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciTransaction::Rollback()");

				UniRPCPacket aInPacket = m_RpcConnection.InPacket;
				UniRPCPacket aOutPacket = m_RpcConnection.OutPacket;
				System.Threading.Monitor.Enter(aOutPacket.UniRPCPMessage);
			
				try
				{
					aOutPacket.UniRPCPMessage.WriteInteger(0,
						m_UciConnection.LogNum);
					// Request layout: slot 0 LogNum, slot 1 the constant 14, slot 2 zero.
					aOutPacket.UniRPCPMessage.WriteInteger(1,
						14);
					aOutPacket.UniRPCPMessage.WriteInteger(2,
						0);

					m_UciConnection.UniRPCConnection.Call();

					int lReturnCode = aInPacket.UniRPCPMessage.ReadInteger(0);
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "lReturnCode in UciTransaction::Rollback(): " + lReturnCode.ToString());

					int lServerCode = aInPacket.UniRPCPMessage.ReadInteger(1);
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "lServerCode in UciTransaction::Rollback(): " + lServerCode.ToString());

					if (lReturnCode != 0)
						m_UciConnection.ProcessReturnError(
							"SS_XACT_COMM_FAIL", lReturnCode);

					if (lServerCode != 0)
						m_UciConnection.ProcessServerError(
							"SS_SERVER", lServerCode);

					m_UciConnection.ActiveIsolationLevel = (SQL_ISOLATION)aInPacket.UniRPCPMessage.ReadInteger(2);
					// Resets statements at the current depth just as Commit does: open cursors are
					// cancelled and STATE3 or STATE4 return to STATE1 or STATE2 by ExecType.
					foreach (UciStatement aUciStatement in m_UciConnection.GetUciStatements())
					{
						if (aUciStatement.ExecNestLevel == m_UciConnection.TxNextLevel)
						{
							if (aUciStatement.CursorOpen)
							{
								aUciStatement.ServerCancel();
							}

							if (aUciStatement.State == States.STATE4 
								|| aUciStatement.State == States.STATE3)
							{
								if (aUciStatement.ExecType)
								{
									aUciStatement.State = States.STATE1;
								}
								else
								{
									aUciStatement.State = States.STATE2;
								}
							}
						}
					}
				
					// One rollback unwinds exactly one nesting level; IsTxStarted is cleared only
					// when the depth reaches zero.
					m_UciConnection.TxNextLevel--;

					if (m_UciConnection.TxNextLevel == 0)
					{
						m_UciConnection.IsTxStarted = false;
					}	
			
					UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciTransaction::Rollback()");
				}
				catch (UniRPCConnectionException aUniRPCConnectionException)				
				{
					string sErrMsg = GenericErrorMessage + aUniRPCConnectionException.Message;

					if (aUniRPCConnectionException.InnerException != null)
						sErrMsg += " Inner Exception:" + aUniRPCConnectionException.InnerException.Message;

                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), "Got UniRPCConnectionException in UciTransaction::Rollback()");
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), sErrMsg + " Source:" + aUniRPCConnectionException.Source +
						" TargetSite:UciTransaction::Rollback()");
					throw new UciException(sErrMsg);
				}
				catch (UniRPCPacketException e)
				{
					string sErrMsg = GenericErrorMessage + e.Message;

					if (e.InnerException != null)
						sErrMsg += " Inner Exception:" + e.InnerException.Message;

                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), "Got UniRPCPacketException in UciTransaction::Rollback()");
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), sErrMsg + " Source:" + e.Source +
						" TargetSite:UciTransaction::Rollback()");
					throw new UciException(sErrMsg, e);
				}
				catch (System.Threading.ThreadAbortException aThreadAbortException)
				{
					// As in Commit, the connection is closed and marked disconnected because the
					// interrupted exchange cannot be resumed.
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Got ThreadAbortException , internal bool UciConnection::Rollback()");
					try
					{
						UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), 
							"Before this.UciConnection.UniRPCConnection.Close(); in UciConnection::Rollback()");
						m_RpcConnection.Close();
						UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), 
							"After this.UciConnection.UniRPCConnection.Close(); in UciConnection::Rollback()");
					}
					catch (System.Exception)
					{
					}
					
					// Assign member variables
					m_UciConnection.IsConnected = false;
					m_RpcConnection.Connected = false;

					string sErrMsg = GenericErrorMessage + aThreadAbortException.Message;
					if (aThreadAbortException.InnerException != null)
						sErrMsg += " Inner Exception:" + aThreadAbortException.InnerException.Message;

                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), sErrMsg + " Source:" + aThreadAbortException.Source +
                    " StackTrace:" + aThreadAbortException.StackTrace + " TargetSite:UciTransaction::Rollback()");
					throw new UciException(sErrMsg, aThreadAbortException);
				}
				catch (System.Exception aException)
				{
					string sErrMsg = GenericErrorMessage + aException.Message;

                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), sErrMsg + " Source:" + aException.Source +
						" TargetSite:UciTransaction::Rollback()Exception Type:" + aException.GetType().ToString());
					throw new UciException(sErrMsg);
				}

				finally
				{
					// Releases the out message lock taken before the try, on every exit path.
					System.Threading.Monitor.Exit(aOutPacket.UniRPCPMessage);
				}
			}
		}
	}
}
