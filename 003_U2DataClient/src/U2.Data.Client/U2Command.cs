using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Xml;
using U2.Data.Client.Common;
using U2.Data.Client.Ucinet;
using TraceLevel = System.Diagnostics.TraceLevel;

namespace U2.Data.Client
{
	/// <summary>
	/// An SQL statement or CALL to execute on a U2 server through a U2Connection. Parameters are bound by
	/// position to the ? markers of the text. The statement runs as a UciStatement of the connection.
	/// </summary>
	public sealed class U2Command : DbCommand, ICloneable
	{
		internal U2Connection _connection;
		internal CMDWrapper _cmdWrapper;
		internal bool _isPrepared;
		internal bool _bIsXmlCommand;
		internal string _xmlRoot;
		internal int m_iRowsAffected = -1;
		internal EFInfo _EFInfo;
		internal DataSet U2CacheDataSetNative;
		internal bool _bRetValFound;
		private string m_CommandText = string.Empty;
		private CommandType m_CommandType = CommandType.Text;
		private int m_CommandTimeout = 30;
		private U2Transaction m_Transaction;
		private readonly U2ParameterCollection m_Parameters = new U2ParameterCollection();
		private UpdateRowSource m_UpdatedRowSource = UpdateRowSource.Both;
		private bool m_DesignTimeVisible = true;
		private bool m_Canceling;
		private bool m_IsAsync;
		private U2DataReader m_OpenReader;

		/// <summary>
		/// Creates a command with no text and no connection.
		/// </summary>
		public U2Command() : this(string.Empty, null)
		{
		}

		/// <summary>
		/// Creates a command with a text.
		/// </summary>
		public U2Command(string pCommandText) : this(pCommandText, null)
		{
		}

		/// <summary>
		/// Creates a command with a text, on a connection.
		/// </summary>
		public U2Command(string pCommandText, U2Connection pConnection)
		{
			// The wrapper must exist before Connection is set, because the setter writes the
			// connection into it.
			_cmdWrapper = new CMDWrapper();
			_cmdWrapper._command = this;
			m_CommandText = pCommandText ?? string.Empty;
			Connection = pConnection;
		}

		/// <summary>
		/// Creates a command with a text, on a connection, in a transaction.
		/// </summary>
		public U2Command(string pCommandText, U2Connection pConnection, U2Transaction pTransaction) : this(pCommandText, pConnection)
		{
			m_Transaction = pTransaction;
		}

		/// <summary>Gets or sets the SQL text.</summary>
		public override string CommandText
		{
			get { return m_CommandText; }
			set
			{
				m_CommandText = value ?? string.Empty;
				// The prepared mark belongs to the old text, so it is dropped with it.
				_isPrepared = false;
			}
		}

		/// <summary>Gets or sets the time to wait for the command, in seconds.</summary>
		public override int CommandTimeout
		{
			get { return m_CommandTimeout; }
			set
			{
				// Zero is accepted; only negative values throw.
				if (value < 0)
				{
					throw ADP.ArgumentOutOfRange("CommandTimeout");
				}
				m_CommandTimeout = value;
			}
		}

		/// <summary>Gets or sets how the text is read (Text or StoredProcedure, sent as CALL).</summary>
		public override CommandType CommandType
		{
			get { return m_CommandType; }
			set { m_CommandType = value; }
		}

		/// <summary>Gets or sets the connection.</summary>
		public new U2Connection Connection
		{
			get { return _connection; }
			set
			{
				// The command moves from the old connection's registry to the new one, so only the
				// new connection closes it.
				if (_connection != null)
				{
					_connection.RemoveCommand(this);
				}
				_connection = value;
				_cmdWrapper._connection = value;
				if (value != null)
				{
					value.AddCommand(this);
				}
			}
		}

		/// <summary>Gets or sets the transaction the command runs in.</summary>
		public new U2Transaction Transaction
		{
			get { return m_Transaction; }
			set { m_Transaction = value; }
		}

		/// <summary>Gets the parameters.</summary>
		public new U2ParameterCollection Parameters
		{
			get { return m_Parameters; }
		}

		/// <summary>Gets or sets whether the command shows in a designer.</summary>
		[Browsable(false)]
		public override bool DesignTimeVisible
		{
			get { return m_DesignTimeVisible; }
			set { m_DesignTimeVisible = value; }
		}

		/// <summary>Gets or sets how results update a DataRow.</summary>
		public override UpdateRowSource UpdatedRowSource
		{
			get { return m_UpdatedRowSource; }
			set { m_UpdatedRowSource = value; }
		}

		/// <summary>Gets whether the command is being cancelled.</summary>
		internal bool Canceling
		{
			get { return m_Canceling; }
			set { m_Canceling = value; }
		}

		/// <summary>Gets or sets whether the command runs asynchronously.</summary>
		internal bool IsAsync
		{
			get { return m_IsAsync; }
			set { m_IsAsync = value; }
		}

		/// <summary>Gets the reader opened by the last execution.</summary>
		internal U2DataReader OpenReader
		{
			get { return m_OpenReader; }
		}

		/// <summary>Gets the text as sent to the server: a stored procedure's name is sent as a CALL.</summary>
		internal string AdjustedCommandText
		{
			get
			{
				// For example, "MYPROC(?)" with StoredProcedure is sent as "CALL MYPROC(?)". A
				// text that already starts with CALL in any case, after leading blanks, is sent
				// unchanged.
				return m_CommandType == CommandType.StoredProcedure && !m_CommandText.TrimStart().StartsWith("CALL", StringComparison.OrdinalIgnoreCase)
					? "CALL " + m_CommandText : m_CommandText;
			}
		}

		/// <summary>Gets the rows to skip and the rows to return, or null for all rows.</summary>
		internal string[] RowsToSkipAndLimit { get; set; }

		/// <summary>
		/// Gets or sets what the command selects.
		/// </summary>
		internal U2SelectionType SelectionType { get; set; }

		/// <summary>Gets or sets the connection (DbCommand).</summary>
		protected override DbConnection DbConnection
		{
			get { return Connection; }
			set { Connection = (U2Connection)value; }
		}

		/// <summary>Gets the parameters (DbCommand).</summary>
		protected override DbParameterCollection DbParameterCollection
		{
			get { return m_Parameters; }
		}

		/// <summary>Gets or sets the transaction (DbCommand).</summary>
		protected override DbTransaction DbTransaction
		{
			get { return Transaction; }
			set { Transaction = (U2Transaction)value; }
		}

		/// <summary>
		/// Cancels the statement that is running.
		/// </summary>
		public override void Cancel()
		{
			// With no statement created yet there is nothing running and nothing is done.
			// Canceling is set before the server call so the running execution can see it.
			UciStatement lStatement = _cmdWrapper._mUciStatementWrapper;
			if (lStatement != null)
			{
				m_Canceling = true;
				lStatement.ServerCancel();
			}
		}

		/// <summary>
		/// Creates a parameter.
		/// </summary>
		public new U2Parameter CreateParameter()
		{
			return new U2Parameter();
		}

		/// <summary>
		/// Returns a copy of the command, with copies of its parameters.
		/// </summary>
		public object Clone()
		{
			// The clone is registered with the same connection. Only text, type, timeout and
			// parameters are copied; UpdatedRowSource and DesignTimeVisible keep their defaults.
			U2Command lClone = new U2Command(m_CommandText, _connection, m_Transaction);
			lClone.m_CommandType = m_CommandType;
			lClone.m_CommandTimeout = m_CommandTimeout;
			foreach (U2Parameter lParameter in m_Parameters)
			{
				lClone.Parameters.Add(new U2Parameter(lParameter.ParameterName, lParameter.U2Type, lParameter.Size, lParameter.Direction, lParameter.IsNullable,
					lParameter.Precision, lParameter.Scale, lParameter.SourceColumn, lParameter.SourceVersion, lParameter.Value));
			}
			return lClone;
		}

		/// <summary>
		/// Executes the statement and returns the rows it changed (-1 for a query).
		/// </summary>
		public override int ExecuteNonQuery()
		{
			// A stored procedure on a native connection is called as a subroutine and skips
			// ValidateCommand. UniSession still throws if the connection is not open.
			if (_connection != null && _connection._dbcWrapper._bIsNativeConnection && m_CommandType == CommandType.StoredProcedure)
			{
				return CallSubroutineNative();
			}
			using (U2DataReader lReader = ExecuteReaderObject(CommandBehavior.Default, "ExecuteNonQuery", false))
			{
				return m_iRowsAffected;
			}
		}

		/// <summary>
		/// Executes the query and returns the first column of the first row, or null.
		/// </summary>
		public override object ExecuteScalar()
		{
			using (U2DataReader lReader = ExecuteReaderObject(CommandBehavior.Default, "ExecuteScalar", true))
			{
				// With no rows the result is null.
				return lReader.Read() ? lReader.GetValue(0) : null;
			}
		}

		/// <summary>
		/// Runs a stored procedure of a native connection: the cataloged subroutine the command names, called with the
		/// parameters' values as its arguments; the arguments it leaves go back to the parameters that are not input only.
		/// </summary>
		private int CallSubroutineNative()
		{
			U2.Data.Client.UO.UniSubroutine lSubroutine = _connection.UniSession.CreateUniSubroutine(m_CommandText.Trim(), m_Parameters.Count);
			for (int i = 0; i < m_Parameters.Count; i++)
			{
				// Every argument goes as a string. Convert.ToString turns null into an empty
				// string, and turns DBNull into one too.
				lSubroutine.SetArg(i, Convert.ToString(m_Parameters[i].Value));
			}
			lSubroutine.Call();
			// Read back only after Call. Output, InputOutput and ReturnValue parameters take the
			// subroutine's argument at the same index; Input ones keep their value.
			for (int i = 0; i < m_Parameters.Count; i++)
			{
				if (m_Parameters[i].Direction != ParameterDirection.Input)
				{
					m_Parameters[i].Value = lSubroutine.GetArg(i);
				}
			}
			// No row count comes back from a subroutine call, so -1 is always returned.
			return -1;
		}

		/// <summary>
		/// Executes the query and returns a reader of its rows.
		/// </summary>
		public new U2DataReader ExecuteReader()
		{
			return ExecuteReader(CommandBehavior.Default);
		}

		/// <summary>
		/// Executes the query with a behavior and returns a reader of its rows.
		/// </summary>
		public new U2DataReader ExecuteReader(CommandBehavior pBehavior)
		{
			return ExecuteReaderObject(pBehavior, "ExecuteReader", true);
		}

		/// <summary>
		/// Executes the query and returns its rows as XML (one element per row, one per column); a statement ending
		/// in TOXML returns the XML it writes.
		/// </summary>
		public XmlReader ExecuteXmlReader()
		{
			// TOXML is matched case-insensitively after trailing blanks are trimmed.
			return CommandText.TrimEnd().EndsWith("TOXML", StringComparison.OrdinalIgnoreCase) ? XmlReader.Create(new System.IO.StringReader(ExecuteToXmlText())) : XmlReader.Create(ExecuteStream());
		}

		/// <summary>
		/// Runs a TOXML statement and returns the XML it writes: the text of its rows' first column, in order.
		/// </summary>
		internal string ExecuteToXmlText()
		{
			System.Text.StringBuilder lXml = new System.Text.StringBuilder();
			using (U2DataReader lReader = ExecuteReader())
			{
				while (lReader.Read())
				{
					// Row texts are joined with no separator, so the XML may be split across rows.
					lXml.Append(lReader.GetString(0));
				}
			}
			return lXml.ToString();
		}

		/// <summary>
		/// Executes the query and returns its rows as XML, as ExecuteXmlReader reads them, in a stream (UTF-8).
		/// </summary>
		internal System.IO.Stream ExecuteStream()
		{
			// The table name becomes the element of each row, "Row" unless _xmlRoot is set.
			DataTable lTable = new DataTable(string.IsNullOrEmpty(_xmlRoot) ? "Row" : _xmlRoot);
			using (U2DataReader lReader = ExecuteReader())
			{
				lTable.Load(lReader);
			}
			System.IO.MemoryStream lStream = new System.IO.MemoryStream();
			lTable.WriteXml(lStream);
			// Rewound so XmlReader reads from the start of what WriteXml wrote.
			lStream.Position = 0;
			return lStream;
		}

		/// <summary>
		/// Prepares the statement on the server; it runs when executed.
		/// </summary>
		public override void Prepare()
		{
			// Nothing is sent to the server here; the command is only checked and marked prepared.
			ValidateCommand("Prepare");
			_isPrepared = true;
		}

		/// <summary>
		/// Creates a parameter (DbCommand).
		/// </summary>
		protected override DbParameter CreateDbParameter()
		{
			return CreateParameter();
		}

		/// <summary>
		/// Executes the command and returns a reader (DbCommand).
		/// </summary>
		protected override DbDataReader ExecuteDbDataReader(CommandBehavior pBehavior)
		{
			return ExecuteReader(pBehavior);
		}

		/// <summary>
		/// Runs the statement: binds the parameters to its markers, executes it and opens a reader on its result.
		/// </summary>
		internal U2DataReader ExecuteReaderObject(CommandBehavior pBehavior, string pMethod, bool pNeedReader)
		{
			UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "U2Command::" + pMethod + " " + m_CommandText);
			ValidateCommand(pMethod);
			// Cleared so that a Cancel of an earlier run does not mark this one as cancelled.
			m_Canceling = false;
			// Native connections never use a UciStatement; the validation above still applies to
			// them.
			if (U2Helper.IsNativeConnection(this))
			{
				return ExecuteReaderNative(pBehavior);
			}
			UciStatement lStatement = GetStatementHandleUci(true);
			try
			{
				// The statement is kept and reused across executions, so the bindings of the
				// previous run must be dropped before binding again.
				lStatement.RemoveAllParameters();
				UciParamCollection lParameters = lStatement.GetUciParameterCollection();
				for (int i = 0; i < m_Parameters.Count; i++)
				{
					U2Parameter lParameter = m_Parameters[i];
					// A null Value is sent as DBNull, so an unset parameter binds as SQL NULL.
					object lValue = lParameter.Value ?? DBNull.Value;
					// Parameters are bound in collection order, so the n-th parameter fills the
					// n-th ? marker whatever its name. A Size of zero or less is sent as 255.
					lParameters.Add(new UciParameter(i, lParameter.ParameterName, lParameter.Direction, lParameter.DbType, lValue, lParameter.Size > 0 ? lParameter.Size : 255));
				}
				lStatement.ExecuteDirect(AdjustedCommandText);
				// Taken before the reader exists, because ExecuteNonQuery returns this count after
				// disposing the reader at once.
				m_iRowsAffected = lStatement.RecordsAffected;
				foreach (UciParameter lOut in lParameters)
				{
					if (lOut.ParamDirection != ParameterDirection.Input && lOut.ParameterNumber <= m_Parameters.Count)
					{
						m_Parameters[lOut.ParameterNumber - 1].Value = lOut.ParamValue;
					}
				}
			}
			catch (UciException e)
			{
				UniTrace.WriteExceptionIf(UniTrace.GetTraceCond(TraceLevel.Error), e);
				throw U2Helper.GetU2Exception(e.Message);
			}
			// The reader gets no native handles; its rows come only from the result set attached
			// next.
			U2DataReader lReader = new U2DataReader(IntPtr.Zero, IntPtr.Zero, this, pBehavior, _cmdWrapper, IntPtr.Zero, IntPtr.Zero);
			lReader.UciResultWrapper = lStatement.CreateResultSet();
			lReader.FirstResult();
			// Remembered so that CloseFromConnection can close this reader when the connection
			// closes.
			m_OpenReader = lReader;
			UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "U2Command::" + pMethod);
			return lReader;
		}

		/// <summary>
		/// Runs the query on a native connection through the native provider of the server type, and opens a reader
		/// on the rows it read.
		/// </summary>
		private U2DataReader ExecuteReaderNative(CommandBehavior pBehavior)
		{
			// U2_UD selects the UniData provider; every other server type selects the UniVerse
			// one.
			U2.Data.Client.NativeAccess.NativeProvider lProvider = _connection.eServerType == U2ServerTypes.U2_UD
				? new U2.Data.Client.NativeAccess.Unidata.UD_NativeProvider(this)
				: new U2.Data.Client.NativeAccess.Universe.UV_NativeProvider(this);
			U2DataReader lReader = new U2DataReader(IntPtr.Zero, IntPtr.Zero, this, pBehavior, _cmdWrapper, IntPtr.Zero, IntPtr.Zero);
			lReader.NativeDataTableReader = lProvider.ExecuteReaderNative();
			lReader.FirstResult();
			m_OpenReader = lReader;
			return lReader;
		}

		/// <summary>
		/// Returns the statement handle of the command (none on this platform).
		/// </summary>
		internal nint GetStatementHandle()
		{
			return _cmdWrapper._stmt;
		}

		/// <summary>
		/// Returns the command's UciStatement, creating it on the connection when asked and there is none.
		/// </summary>
		internal UciStatement GetStatementHandleUci(bool pCreate)
		{
			// Created on the first execution and reused until the connection, a reader or Dispose
			// releases it.
			if (_cmdWrapper._mUciStatementWrapper == null && pCreate)
			{
				_cmdWrapper._mUciStatementWrapper = _connection._dbcWrapper._mUciConnectionWrapper.CreateUciStatement();
			}
			return _cmdWrapper._mUciStatementWrapper;
		}

		/// <summary>
		/// Releases the statement when its connection closes.
		/// </summary>
		internal void CloseFromConnection()
		{
			// The open reader is closed before the statement it reads is dropped.
			if (m_OpenReader != null && !m_OpenReader.IsClosed)
			{
				m_OpenReader.Close();
			}
			_cmdWrapper._mUciStatementWrapper = null;
			m_OpenReader = null;
		}

		/// <summary>
		/// Releases the statement when the reader on it closes.
		/// </summary>
		internal void CloseFromDataReader()
		{
			m_OpenReader = null;
			_cmdWrapper._mUciStatementWrapper = null;
		}

		/// <summary>
		/// Makes the command usable again after its connection recovered; returns whether it is.
		/// </summary>
		internal bool RecoverFromConnection()
		{
			_cmdWrapper._mUciStatementWrapper = null;
			return true;
		}

		/// <summary>
		/// Releases the statement when the command is disposed.
		/// </summary>
		protected override void Dispose(bool pDisposing)
		{
			if (pDisposing)
			{
				// Runs only on explicit disposal; a finalizer call leaves the statement and the
				// registration alone.
				_cmdWrapper.DismissStatement(true);
				if (_connection != null)
				{
					_connection.RemoveCommand(this);
				}
			}
			base.Dispose(pDisposing);
		}

		private void ValidateCommand(string pMethod)
		{
			// Checked in this order: a connection, that it is open, then a non-empty text.
			if (_connection == null)
			{
				throw ADP.ConnectionRequired(pMethod);
			}
			if (_connection.State != ConnectionState.Open)
			{
				throw ADP.OpenConnectionRequired(pMethod, _connection.State);
			}
			if (string.IsNullOrEmpty(m_CommandText))
			{
				throw ADP.CommandTextRequired(pMethod);
			}
		}
	}
}
