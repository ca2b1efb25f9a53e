/*
 * Wraps a U2Connection in an ADO.NET DbTransaction that, when the connection's settings mark a U2
 * server type, is backed either by a UciTransaction over the connection's UCI wrapper (non-native
 * connections) or by a UniTransaction over its UniSession (native ones). BeginTransaction opens
 * the work by turning AutoCommit off on the UCI path or by calling Begin on the native wrapper.
 * Commit and Rollback finish it, and on the non-native path they also restore AutoCommit and the
 * connection's default isolation level. Both then detach from the connection and null the
 * connection field, so any later Commit, Rollback or IsolationLevel read throws
 * TransactionZombied. Dispose rolls back a UCI transaction left open and resets the isolation
 * level.
 */
using System;
using System.Data;
using System.Data.Common;
using U2.Data.Client;
using U2.Data.Client.Ucinet;
using U2.Data.Client.UO;

namespace U2.Data.Client
{
    sealed public class U2Transaction : DbTransaction, IDbTransaction

	{
		
		/// <summary>
		/// True means no UCI transaction is open; on the non-native path Commit and Rollback throw
		/// NotInTransaction while it is still true, and native transactions never clear it.
		/// </summary>
		internal bool autocommit = true;
		internal System.Data.IsolationLevel isolevel = IsolationLevel.Unspecified;
		internal U2Connection connection;
		internal UciTransaction _mUciTransactionWrapper = null;
		internal UniTransaction _mNativeTransactionWrapper = null;

		//

		internal U2Transaction(U2Connection connection)
		{
			this.connection = connection;
			// This constructor takes the connection's current isolation level, while the overload
			// below takes the caller's level.
			this.isolevel = connection._current_isolevel;
			if (connection._connSettings._bIsU2ServerType == true)
			{
				if (connection._dbcWrapper._bIsNativeConnection == false)
				{
					if (_mUciTransactionWrapper == null)
					{
						_mUciTransactionWrapper = new UciTransaction(connection._dbcWrapper._mUciConnectionWrapper,this.isolevel);
					}
				}
				else
				{
					if (_mNativeTransactionWrapper == null)
					{
						_mNativeTransactionWrapper = new UniTransaction(connection.UniSession);
					}
				}
			}
		}

		internal U2Transaction(U2Connection connection,IsolationLevel isolevel)
		{
			this.connection = connection;
			this.isolevel = isolevel;
			if (connection._connSettings._bIsU2ServerType == true)
			{
				if (connection._dbcWrapper._bIsNativeConnection == false)
				{
					if (_mUciTransactionWrapper == null)
					{
						_mUciTransactionWrapper = new UciTransaction((UciConnection)connection._dbcWrapper._mUciConnectionWrapper,this.isolevel);
					}
				}
				else
				{
					if (_mNativeTransactionWrapper == null)
					{
						_mNativeTransactionWrapper = new UniTransaction(connection.UniSession);
					}
				}
			}
		}

		//
		//---------------------------------------------------------
		//
		internal bool AutoCommit
		{
			get
			{ 
				return autocommit;
			}
			set
			{ 
				// The new value is pushed to the UCI connection wrapper only for a U2 server type,
				// but it is always stored locally.
				if (connection._connSettings._bIsU2ServerType == true)
				{
					connection._dbcWrapper._mUciConnectionWrapper.AutoCommit = value;
				}
				autocommit = value; 
			}
		} // AutoCommit

		//---------------------------------------------------------
		//
		public U2Connection Connection
		{
			get
			{ 
				return connection; 
			}
		} // Connection

		//---------------------------------------------------------
		//
		System.Data.IDbConnection IDbTransaction.Connection
		{
			get
			{
				return Connection; 
			}
		} // IDC.Connection

		//---------------------------------------------------------
		//
		protected override System.Data.Common.DbConnection DbConnection
		{
			get
			{
				return connection; 
			}
		}

		//---------------------------------------------------------
		//
		override
			public System.Data.IsolationLevel IsolationLevel
		{ 
			get
			{ 
				if (connection == null)
				{
					throw ADP.TransactionZombied(this);
				}
				// An unspecified level is resolved lazily and cached both here and in the
				// connection's _current_isolevel, so later reads return the cached value without
				// asking the wrapper again.
				if (isolevel == IsolationLevel.Unspecified)
				{
					if(connection._connSettings._bIsU2ServerType == true)
					{
						// Without a UCI wrapper the level defaults to READ_UNCOMMITTED, which maps
						// to ReadUncommitted; a wrapper reporting READ_COMMITTED yields
						// ReadCommitted instead.
						U2.Data.Client.Ucinet.SQL.SQL_ISOLATION level=U2.Data.Client.Ucinet.SQL.SQL_ISOLATION.READ_UNCOMMITTED;
						
						if (_mUciTransactionWrapper != null)
							level = (U2.Data.Client.Ucinet.SQL.SQL_ISOLATION)_mUciTransactionWrapper.IsolationLevel;

                        switch (level)
			            {
                            case U2.Data.Client.Ucinet.SQL.SQL_ISOLATION.READ_UNCOMMITTED:
                                isolevel = IsolationLevel.ReadUncommitted;
                                break;
                            case U2.Data.Client.Ucinet.SQL.SQL_ISOLATION.READ_COMMITTED:
                                isolevel = IsolationLevel.ReadCommitted;
                                break;
                            case U2.Data.Client.Ucinet.SQL.SQL_ISOLATION.REPEATABLE_READ:
                                isolevel = IsolationLevel.RepeatableRead;
                                break;
                            case U2.Data.Client.Ucinet.SQL.SQL_ISOLATION.SERIALIZABLE:
                                isolevel = IsolationLevel.Serializable;
                                break;
                            default:
                                // Any UCI level outside the four mapped values is rejected here.
                                throw ODC.UnsupportedIsolationLevel((IsolationLevel)level);
			            }
					}
					// For a non-U2 server type isolevel is still Unspecified at this point, and
					// that is what gets written back to the connection.
					connection._current_isolevel = isolevel;
				}
				return isolevel;
			} 
		}// End IsolationLevel

		//---------------------------------------------------------
		//

		internal void BeginTransaction()
		{
			// The UCI wrapper takes precedence; when neither wrapper exists, as for a non-U2
			// server type, this method does nothing.
			if(_mUciTransactionWrapper != null)
			{
				this.AutoCommit = false;
			}
			else if (_mNativeTransactionWrapper != null)
			{
				_mNativeTransactionWrapper.Begin();
			}
		} // BeginTransaction
		
		//---------------------------------------------------------
		//
		
		override
		public void Commit()
		{
			if (connection == null)
			{
				throw ADP.TransactionZombied(this);
			}
			else if (connection._dbcWrapper._bIsNativeConnection == true)
			{
				// If the connection is no longer alive, the server call is skipped, but the
				// transaction is still detached below.
				if (connection.IsAlive) {
					connection.CheckState("CommitTransaction");
					if (_mNativeTransactionWrapper != null)
					{
						_mNativeTransactionWrapper.Commit();
					}
				}
			}
			else
			{
				if (connection.IsAlive) {
					connection.CheckState("CommitTransaction");
					// This guards against committing a UCI transaction that BeginTransaction never
					// opened.
					if (true == AutoCommit) {
						throw ODC.NotInTransaction();
					}
					if (connection._connSettings._bIsU2ServerType == true)
					{
						if (_mUciTransactionWrapper != null)
						{
							_mUciTransactionWrapper.Commit();
						}
					}
					// AutoCommit is restored before the isolation level is reset, so the reset
					// runs outside the finished transaction.
					AutoCommit = true;
					if ((connection != null) &&
						isolevel != connection._default_isolevel)
					{
						// A non-U2 server type uses SetIsolationLevel; otherwise the UCI variant
						// is used, and the field is then re-read from the connection's current
						// level.
						if (connection._connSettings._bIsU2ServerType == false)
						{
							connection.SetIsolationLevel(connection._default_isolevel);
						}
						else
						{
							connection.SetIsolationLevelUci(connection._default_isolevel, null);
						}
						isolevel = connection._current_isolevel;
					}
				}
			}
			// Do not call Dispose here. We allow Rollback after commit, but before Dispose.  Likewise, we allow
			// multiple Rollbacks in a row.  The (null == connection) check handles these cases.
			connection.weakTransaction = null;
			connection._dbcWrapper._isInTransaction = false;
			// From here on the transaction counts as finished, because every public member checks
			// the connection field for null first.
			connection = null;
		}
		//
		//---------------------------------------------------------
		//

		void IDisposable.Dispose()
		{
			Dispose(true);
			// Finalization is suppressed because all cleanup runs in Dispose(true).
			GC.SuppressFinalize(this);

		}

		//---------------------------------------------------------
		//
		override protected void Dispose(bool disposing)
		{
			if (disposing)
			{
				// A rollback happens only when the transaction is still attached with AutoCommit
				// off, meaning an unfinished UCI transaction; native transactions keep AutoCommit
				// true and are not rolled back here.
				if(connection != null && AutoCommit != true)
				{
					Rollback();
				}
				
				// After a Rollback the connection is already null, so this reset only runs when no
				// rollback was needed but the level still differs from the default.
				if ((connection != null) &&
					connection.IsAlive &&
					isolevel != connection._default_isolevel)
				{
					if (connection._connSettings._bIsU2ServerType == false)
					{
						connection.SetIsolationLevel(connection._default_isolevel);
					}
					else
					{
						connection.SetIsolationLevelUci(connection._default_isolevel, null);
					}
					isolevel = connection._current_isolevel;
				}
				connection = null;
				// Clearing both fields leaves the object in its zombied state, so further calls
				// throw.
				isolevel = IsolationLevel.Unspecified;

			}
		}
		//---------------------------------------------------------
		//
		override public void Rollback()
		{
			if (connection == null)
			{
				throw ADP.TransactionZombied(this);
			}

			// The finally block detaches the transaction even when the server rollback fails or
			// NotInTransaction is thrown, so a failed Rollback still ends the transaction.
			try
			{
				if (connection._dbcWrapper._bIsNativeConnection == true)
				{
					if (connection.IsAlive) {
						connection.CheckState("RollbackTransaction");
						if (_mNativeTransactionWrapper != null)
						{
							_mNativeTransactionWrapper.Rollback();
						}
					}
				}
				else
				{
					if (connection.IsAlive) {
						connection.CheckState("RollbackTransaction");
						// Rolling back with AutoCommit still on means no UCI transaction was
						// begun.
						if (true == AutoCommit) {
							throw ODC.NotInTransaction();
						}
						if (connection._connSettings._bIsU2ServerType == true)
						{
							if (_mUciTransactionWrapper != null)
							{
								_mUciTransactionWrapper.Rollback();
							}
						}
						AutoCommit = true;
						if ((connection != null) &&
							isolevel != connection._default_isolevel)
						{
							if (connection._connSettings._bIsU2ServerType == false)
							{
								connection.SetIsolationLevel(connection._default_isolevel);
							}
							else
							{
								connection.SetIsolationLevelUci(connection._default_isolevel, null);
							}
							isolevel = connection._current_isolevel;
						}
					}
				}
			}
			finally
			{
				// Do not call Dispose here. We allow Rollback after commit, but before Dispose.  Likewise, we allow multiple
				// Rollbacks in a row.  The (null == connection) check handles these cases.
				connection.weakTransaction = null;
				connection._dbcWrapper._isInTransaction = false;
				connection = null;
			}
		} // Rollback
		//
		//---------------------------------------------------------
		//
	} // U2Transaction
} // U2.Data.Client
