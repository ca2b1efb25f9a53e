using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Threading;
using Microsoft.Win32;
using System.Text.Json;

namespace U2.Data.Client
{
    /// <summary>
    /// Passed to RowsCopied handlers. RowsCopied is fixed when the object is built; Abort is the
    /// one field a handler may change.
    /// </summary>
    public class U2RowsCopiedEventArgs : EventArgs
    {
        private bool m_Abort;
        private int m_rowsCopied;

        internal U2RowsCopiedEventArgs(int rowCopied)
        {
            m_rowsCopied = rowCopied;
        }

        /// <summary>
        /// Starts false. A handler sets it to request that the copy stop.
        /// </summary>
        public bool Abort
        {
            get
            {
                return m_Abort;
            }
            set
            {
                m_Abort = value;
            }
        }

        public int RowsCopied
        {
            get
            {
                return m_rowsCopied;
            }
        }
    }

    /// <summary>
    /// Copies rows from a DataRow array, a DataTable or an IDataReader into DestinationTableName
    /// over a U2 connection. Set the properties before calling WriteToServer; after Dispose or
    /// Close every member throws. MarshalByRefObject lets the instance be used by reference across
    /// application domains.
    /// </summary>
    internal sealed class U2BulkCopy : MarshalByRefObject, IDisposable
    {
        private U2BulkCopyColumnMappingCollection m_columnMappings;
        private U2Command m_command;
        private bool m_bMyConnection;
        private U2Connection m_connection;
        private nint m_hStmt = IntPtr.Zero;
        private U2BulkCopyOptions m_copyOptions;
        private int m_bulkCopyTimeout;
        private int m_notifyAfter;
        private string m_destinationTableName;
        private U2ErrorCollection m_errors = new U2ErrorCollection();
        private FieldNameLookup m_srcFieldNameLookup;
        private Timer m_abortTimer;
        private TimerCallback m_timerDelegate;
        private IDataReader m_srcDataReader;
        private DataRow[] m_srcDataRow;
        private DataTable m_srcDataTable;
        private DataRowState m_srcStateCheck;
        private DataRow m_dupDeletedDataRow;
        private int m_srcDataRowSize;
        private U2CommandBuilder m_commandBuilder = new U2CommandBuilder();
        private U2DataAdapter m_dataAdapter = new U2DataAdapter();
        private const int CHAR_SCRATCHBUFFER_SIZE = 4096;
        private const int BYTE_SCRATCHBUFFER_SIZE = 8192;
        /// <summary>
        /// Intervals are in milliseconds, as ABORT_RETRY_INTERVAL is passed straight to Timer as
        /// its period.
        /// </summary>
        private const int CHECK_ERROR_INTERVAL = 16000;
        private const int ABORT_RETRY_INTERVAL = 30000;

        internal static uint ECF_ID_CAT_INTERNAL_API = 2;
        internal static uint ECF_ID_CAT_EXTERNAL_API = 3;
        internal static uint PROD_DB2 = 3;
        internal static uint SQLT_NMP = 84;
        internal static uint ECF_ID_CAT_SHIFT = 16;
        internal static uint ECF_ID_COMP_SHIFT = 19;
        internal static uint ECF_ID_PROD_SHIFT = 27;
        internal static uint PD_TYPE_BOOL = 33;
        internal static uint PD_TYPE_STRING = 33;
        internal static uint PD_TYPE_SINT = 33;
        internal static uint PD_TYPE_UINT = 33;
        internal static uint PD_TYPE_PTR = 33;
        internal static uint PD_TYPE_HEXDUMP = 33;
        internal static uint PD_TYPE_DECIMAL = 33;
        internal static uint PD_TYPE_NMP_CONNECTIONSTRING = 33;
        [Flags]
        internal enum U2BulkCopyAbortTypes
        {
            NoAbort = 0,
            BulkCopyTimeout = 1,
            QueryTimeout = 2,
            UserAbort = 3,
        }

        private bool m_bIsClosed;

        private event U2RowsCopiedEventHandler m_rowsCopiedEventHandler;

        /// <summary>
        /// Opens its own connection at once and owns it, so Dispose will close it. The password is
        /// removed from the connection string before it is traced.
        /// </summary>
        public U2BulkCopy(String connString)
        {
            pdApiEntry1(682u, PD_TYPE_STRING, 0, U2Connection.RemoveConnectionStringPassword(connString, false));

            if (connString == null) throw ADP.ArgumentNull("connString");

            m_connection = new U2Connection(connString);
            m_connection.Open();
            m_bMyConnection = true;
            pdApiExit(682u);
        }

        /// <summary>
        /// Uses the caller's connection without opening it; WriteToServer requires it to be open
        /// already. Options keep their default value.
        /// </summary>
        public U2BulkCopy(U2Connection connection)
        {
            pdApiEntry(679u);

            if (connection == null) throw ADP.ArgumentNull("connection");

            m_connection = connection;
            pdApiExit1(679u, 0, PD_TYPE_STRING, 0, U2Connection.RemoveConnectionStringPassword(m_connection.ConnectionString, false));
        }

        public U2BulkCopy(String connString, U2BulkCopyOptions options)
        {
            pdApiEntry(683u);

            if (connString == null) throw ADP.ArgumentNull("connString");

            // The connection string is traced only after the null check, and with the password
            // removed.
            pdApiData2(683u, 10, PD_TYPE_STRING, 0, U2Connection.RemoveConnectionStringPassword(connString, false),
                PD_TYPE_STRING, 0, options.ToString());

            m_connection = new U2Connection(connString);
            m_connection.Open();
            m_bMyConnection = true;
            m_copyOptions = options;

            pdApiExit(683u);
        }

        /// <summary>
        /// Like the connection-only constructor, but keeps options. The caller still owns the
        /// connection.
        /// </summary>
        public U2BulkCopy(U2Connection connection, U2BulkCopyOptions options)
        {
            pdApiEntry(680u);

            if (connection == null) throw ADP.ArgumentNull("connection");
            m_connection = connection;
            m_copyOptions = options;

            pdApiData2(680u, 10, PD_TYPE_STRING, 0, U2Connection.RemoveConnectionStringPassword(m_connection.ConnectionString, false),
                PD_TYPE_STRING, 0, options.ToString());

            pdApiExit(680u);
        }

        public void Dispose()
        {
            pdApiEntry(681u);
            // Marked closed first, so every property, event accessor and WriteToServer afterwards
            // throws InvalidOperation, even if the rest of Dispose fails.
            m_bIsClosed = true;

            if (m_command != null) { m_command = null; }
            if (m_commandBuilder != null) { m_commandBuilder = null; }
            if (m_dataAdapter != null) { m_dataAdapter = null; }

            // Only a connection this instance opened itself (the string constructors) is closed
            // here. A caller-supplied connection is left as it was.
            if (m_bMyConnection && m_connection != null)
            {
                if (m_connection.State == ConnectionState.Open)
                {
                    m_connection.Close();
                }
                m_connection = null;
            }
            pdApiExitRC(681u, 0);
        }

        public String DestinationTableName
        {
            get
            {
                if (m_bIsClosed) throw ADP.InvalidOperation();

                return m_destinationTableName;
            }
            set
            {
                pdApiEntry1(686u, PD_TYPE_STRING, 0, value);

                if (m_bIsClosed) throw ADP.InvalidOperation();

                m_destinationTableName = value;
                pdApiExit(686u);
            }
        }

        public int BulkCopyTimeout
        {
            get
            {
                if (m_bIsClosed) throw ADP.InvalidOperation();

                return m_bulkCopyTimeout;
            }
            set
            {
                pdApiEntry(674u);

                if (m_bIsClosed) throw ADP.InvalidOperation();

                // Negative values are rejected; 0 means no timeout.
                if (value < 0) throw ADP.ArgumentOutOfRange("BulkCopyTimeout");

                m_bulkCopyTimeout = value;

                pdApiExit1(674u, 0, PD_TYPE_SINT, 0, value);
            }
        }


        public U2BulkCopyColumnMappingCollection ColumnMappings
        {
            get
            {
                if (m_bIsClosed) throw ADP.InvalidOperation();

                // Created on first read, so the getter never returns null, even after null was
                // assigned through the setter.
                if (m_columnMappings == null)
                    m_columnMappings = new U2BulkCopyColumnMappingCollection();

                return m_columnMappings;
            }
            set
            {
                pdApiEntry(677u);

                if (m_bIsClosed) throw ADP.InvalidOperation();

                m_columnMappings = value;

                // A null collection is traced as a count of 0.
                pdApiExit1(677u, 0, PD_TYPE_SINT, 0, value == null ? 0 : value.Count);
            }
        }

        public int NotifyAfter
        {
            get
            {
                if (m_bIsClosed) throw ADP.InvalidOperation();

                return m_notifyAfter;
            }
            set
            {
                pdApiEntry(689u);

                if (m_bIsClosed) throw ADP.InvalidOperation();

                // Negative values are rejected.
                if (value < 0) throw ADP.ArgumentOutOfRange("NotifyAfter");

                m_notifyAfter = value;

                pdApiExit1(689u, 0, PD_TYPE_SINT, 0, value);
            }
        }

        public event U2RowsCopiedEventHandler DB2RowsCopied
        {
            add
            {
                if (m_bIsClosed) throw ADP.InvalidOperation();
                m_rowsCopiedEventHandler += value;
            }
            remove
            {
                if (m_bIsClosed) throw ADP.InvalidOperation();
                m_rowsCopiedEventHandler -= value;
            }
        }

        public U2ErrorCollection Errors
        {
            get
            {
                pdApiEntry(687u);

                if (m_bIsClosed) throw ADP.InvalidOperation();

                pdApiExit1(687u, 0, PD_TYPE_SINT, 0, m_errors == null ? 0 : m_errors.Count);

                return m_errors;
            }
        }

        private void OnRowsCopied(U2RowsCopiedEventArgs args)
        {
            pdApiEntry2(690u, PD_TYPE_SINT, 10, args.RowsCopied, PD_TYPE_BOOL, 20, args.Abort);

            try
            {
                if (m_rowsCopiedEventHandler != null)
                {
                    try
                    {
                        // A subscriber's exception is traced and swallowed, so a throwing handler
                        // cannot end the copy. Setting Abort on the arguments is the only signal
                        // passed back.
                        m_rowsCopiedEventHandler.Invoke(this, args);
                    }
                    catch (Exception e)
                    {
                        ADP.TraceException(e);
                    }
                }
            }
            finally
            {
                // Traces Abort as it stands after all handlers have run.
                pdApiExit1(690u, 0, PD_TYPE_BOOL, 0, args.Abort);
            }
        }

        public void WriteToServer(DataRow[] dataRow)
        {
            pdApiEntry(695u);

            try
            {
                // The closed check comes first: Dispose nulls m_connection when this instance
                // opened it, so reading State before this check could dereference null.
                if (m_bIsClosed) throw ADP.InvalidOperation();

                if (m_connection.State != ConnectionState.Open) throw ADP.OpenConnectionRequired("U2BulkCopy", m_connection.State);

                // Errors from the previous call are cleared before the arguments are validated, so
                // even a call that throws on a null argument leaves Errors empty.
                m_errors.Clear();

                if (dataRow == null) throw ADP.ArgumentNull("dataRow");

                U2Connection.U2Permission.Demand();

                m_srcDataRowSize = dataRow.Length;

                pdApiData1(695u, 10, PD_TYPE_SINT, 0, m_srcDataRowSize);

                m_srcDataRow = dataRow;
                // Reset so that the fallback below runs whenever no table lookup was built.
                m_srcFieldNameLookup = null;

                // An empty array returns before any lookup is built. The empty array is still kept
                // as the current source.
                if (m_srcDataRowSize == 0) return;

                // Column names come from the first row only. An attached row supplies its table's
                // columns; a missing table is traced, not thrown, and falls through to the
                // row-based lookup below.
                if (m_srcDataRow[0].RowState != DataRowState.Detached)
                {
                    // we have a connected DataRow
                    DataTable table = m_srcDataRow[0].Table;
                    if (table == null)
                    {
                        ADP.TraceException(new Exception("DataRow.Table return null even though RowState not DataRowState.Detached"));
                    }
                    else
                    {
                        // new FieldNameLookup uses the DataTable caching
                        m_srcFieldNameLookup = new FieldNameLookup(table.Columns, -1);
                    }
                }
                if (m_srcFieldNameLookup == null)
                {
                    m_srcFieldNameLookup = new FieldNameLookup(m_srcDataRow[0], -1);
                }

                WriteToServer();
            }
            finally
            {
                pdApiExit(695u);
            }
        }

        public void WriteToServer(DataTable dataTable)
        {
            pdApiEntry(696u);

            try
            {
                if (m_bIsClosed) throw ADP.InvalidOperation();

                if (m_connection.State != ConnectionState.Open) throw ADP.OpenConnectionRequired("U2BulkCopy", m_connection.State);

                m_errors.Clear();

                if (dataTable == null) throw ADP.ArgumentNull("dataTable");

                U2Connection.U2Permission.Demand();

                m_srcDataRowSize = dataTable.Rows.Count;

                pdApiData1(696u, 10, PD_TYPE_SINT, 0, m_srcDataRowSize);

                m_srcDataTable = dataTable;

                // new FieldNameLookup uses the DataTable caching
                m_srcFieldNameLookup = new FieldNameLookup(dataTable.Columns, -1); // we don't need the actual index anywhere

                WriteToServer();
            }
            finally
            {
                pdApiExit(696u);
            }
        }

        public void WriteToServer(DataTable dataTable, DataRowState rowState)
        {
            pdApiEntry1(697u, PD_TYPE_STRING, 0, rowState.ToString());

            try
            {
                if (m_bIsClosed) throw ADP.InvalidOperation();

                if (m_connection.State != ConnectionState.Open) throw ADP.OpenConnectionRequired("U2BulkCopy", m_connection.State);

                m_errors.Clear();

                if (dataTable == null) throw ADP.ArgumentNull("dataTable");

                U2Connection.U2Permission.Demand();

                m_srcDataRowSize = dataTable.Rows.Count;

                pdApiData1(697u, 10, PD_TYPE_SINT, 0, m_srcDataRowSize);

                m_srcDataTable = dataTable;
                m_srcStateCheck = rowState;

                // For the Deleted filter a spare row is made from the table's schema. NewRow
                // leaves it detached; it is not added to the table.
                if (m_srcStateCheck == DataRowState.Deleted)
                {
                    m_dupDeletedDataRow = dataTable.NewRow();
                }

                // new FieldNameLookup uses the DataTable caching
                m_srcFieldNameLookup = new FieldNameLookup(dataTable.Columns, -1); // we don't need the actual index anywhere

                WriteToServer();
            }
            finally
            {
                pdApiExit(697u);
            }
        }

        public void WriteToServer(IDataReader dataReader)
        {
            pdApiEntry(694u);

            try
            {
                if (m_bIsClosed) throw ADP.InvalidOperation();

                if (m_connection.State != ConnectionState.Open) throw ADP.OpenConnectionRequired("U2BulkCopy", m_connection.State);

                m_errors.Clear();

                if (dataReader == null) throw ADP.ArgumentNull("dataReader");
                // A closed reader is rejected before anything is stored.
                if (dataReader.IsClosed) throw ADP.DataReaderClosed("WriteToServer");
                // The source reader must not share this connection: its open result would collide
                // with the commands the copy issues.
                if (dataReader is U2DataReader && m_connection.IsSameConnection(((U2DataReader)dataReader).Connection)) throw ADP.DB2_ExclusiveUseOfConnection("U2BulkCopy");

                U2Connection.U2Permission.Demand();

                m_srcDataReader = dataReader;
                m_srcFieldNameLookup = new FieldNameLookup(dataReader, -1); // we don't need the actual index anywhere

                WriteToServer();
            }
            finally
            {
                pdApiExit(694u);
            }
        }

        // HELPER
        internal void WriteToServer()
        {
        }

        public void Close()
        {
            pdApiEntry1(676u, PD_TYPE_STRING, 0, m_connection.State.ToString());

            // Close is Dispose plus a trace of the connection state taken beforehand.
            Dispose();

            pdApiExit(676u);
        }

        // HELPER
        internal bool ReadSource()
        {
            pdFncEntry(691u);

            return false;
        }

        internal void Cancel()
        {
            pdFncEntry(675u);

            // A closed instance or one without a command has nothing to cancel, so the call does
            // nothing.
            if (!m_bIsClosed && m_command != null)
            {
                m_command.Cancel();
            }

            pdFncExit(675u);
        }

        internal static void AbortBulkCopy(Object state)
        {
            pdFncEntry(672u);

            // Runs on a thread-pool timer thread; state is always the instance passed when the
            // timer was created.
            U2BulkCopy bcp = (U2BulkCopy)state;

            bcp.Cancel();

            pdFncExit(672u);
        }

        internal void SetAbortTimer()
        {
            pdFncEntry1(692u, PD_TYPE_SINT, 10, m_bulkCopyTimeout);

            try
            {
                // A timeout of 0 means no limit, so no timer is created or re-armed.
                if (m_bulkCopyTimeout != 0)
                {
                    if (m_abortTimer == null)
                    {
                        // If this is first time we are setting a Timer, initialize it
                        m_timerDelegate = new TimerCallback(U2BulkCopy.AbortBulkCopy);
                        // First fire after m_bulkCopyTimeout seconds, then again every
                        // ABORT_RETRY_INTERVAL (30000 ms) until changed. Example: 45 seconds gives
                        // a due time of 45000 ms. The product is an int, so the timeout must stay
                        // at or below 2147483 seconds to be representable.
                        m_abortTimer = new Timer(m_timerDelegate, this,
                            m_bulkCopyTimeout * 1000,
                            U2BulkCopy.ABORT_RETRY_INTERVAL);
                    }
                    else
                    {
                        // A timer already exists from an earlier call, so it is re-armed rather
                        // than replaced.
                        m_abortTimer.Change(m_bulkCopyTimeout * 1000, U2BulkCopy.ABORT_RETRY_INTERVAL);
                    }
                }
            }
            finally
            {
                pdFncExit(692u);
            }
        }


        // Compress the m_listOfSrcordinalsToCopy[] and create an array which doesn't have any empty entries
        internal int[] CompressInternalColumnMapping(int[] listOfSrcOrdinalsToCopy, int newSize)
        {
            // Settings newSize to '0' simply means no mapping will be created

            int newListCounter = 0;
            int[] newListOfSrcOrdinalsToCopy = null;

            // newSize must equal the number of entries that are not -1. Fewer raises
            // IndexOutOfRangeException, more leaves trailing zeros that read as ordinal 0.
            // Example: [2, -1, 0] with newSize 2 gives [2, 0]; newSize 0 returns null.
            if (newSize != 0)
            {
                // Allocate the new appropriate size based on the number of columns to copy
                newListOfSrcOrdinalsToCopy = new int[newSize];

                // iterate through m_listofSrcordinalsToCopy[], removing all empty entries(-1)
                // i.e where the value is -1
                foreach (Int32 ordinalVal in listOfSrcOrdinalsToCopy)
                {
                    if (ordinalVal != -1)
                    {
                        newListOfSrcOrdinalsToCopy[newListCounter++] = ordinalVal;
                    }
                }
            }
            return newListOfSrcOrdinalsToCopy;
        }

        // HELPER
        internal bool BuildInternalColumnMapping(out int[] listOfSrcOrdinalsToCopy, out int numColsToCopy)
        {
            pdFncEntry(673u);

            U2DataReader destReader = null;

            int destOrdinal;
            int srcOrdinal;

            string srcColumn;
            string destColumn;

            numColsToCopy = 0;
            listOfSrcOrdinalsToCopy = null;

            int numDestOrdinals;
            int numSrcOrdinals;
            int index;

            // The finally block closes destReader on every exit, including the mapping exceptions
            // thrown below.
            try
            {
                pdFncData2(673u, 10u, PD_TYPE_SINT, 0, m_srcFieldNameLookup.Length,
                    PD_TYPE_STRING, 0, m_copyOptions.ToString());

                // Without user mappings every source column counts. With them only the mapped
                // columns count, and the count is compared against the destination width below.
                if (m_columnMappings == null || m_columnMappings.Count == 0)
                {
                    numSrcOrdinals = m_srcFieldNameLookup.Length;
                }
                else
                {
                    numSrcOrdinals = m_columnMappings.Count;
                }

                pdFncData1(673u, 20u, PD_TYPE_SINT, 0, numSrcOrdinals);

                // Requires m_command to be set and to select from the destination table. Only
                // column metadata is read; no rows are fetched.
                destReader = m_command.ExecuteReader(CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo);
                /* NOTE: We dont need schema info at base columns, yet */
                destReader.QuerySchemaForKeyInfo = false;

                // Metadata from destination table
                MetaData[] destMetaData = destReader.MetaData;

                numDestOrdinals = destReader.FieldCount;

                // Checked before the array is built. With user mappings this compares the number
                // of mappings, not source columns, so more mappings than destination columns fails
                // here before any duplicate check.
                if (numSrcOrdinals > numDestOrdinals)
                {
                    throw ADP.U2BulkCopy_NumSrcColumnsGtDest();
                }

                // KeepIdentity lets identity destination columns receive source values; without it
                // they are left out of the mapping.
                bool keepIdentity = (m_copyOptions & U2BulkCopyOptions.KeepIdentity) == U2BulkCopyOptions.KeepIdentity;

                // Parameter: listOfSrcordinalsToCopy
                listOfSrcOrdinalsToCopy = new int[numDestOrdinals];

                // Initialize list of source ordinals
                for (index = (numDestOrdinals - 1); index >= 0; index--)
                {
                    listOfSrcOrdinalsToCopy[index] = -1;
                }

                // Always, create an internal mapping. This is because we need to detect conflict at column level
                // This check is performed later where we detect mapping conflicts, which is easier to do
                // by filling in the 'listOfSrcordinalsToCopy[]'

                // If no User Define mapping was specified
                if (m_columnMappings == null || m_columnMappings.Count == 0)
                {
                    // Build Internal Mapping
                    for (srcOrdinal = 0; srcOrdinal < numSrcOrdinals; srcOrdinal++)
                    {
                        // With no user mapping the columns pair up by position: source column i
                        // goes to destination column i. An identity destination column is skipped
                        // unless KeepIdentity is set, leaving its slot at -1. Example: 4
                        // destination columns, 3 source columns, destination column 1 an identity
                        // without KeepIdentity gives [0, -1, 2, -1], numColsToCopy 2, and the
                        // method returns true.
                        if (!destMetaData[srcOrdinal].isIdentity || keepIdentity)
                        {
                            listOfSrcOrdinalsToCopy[srcOrdinal] = srcOrdinal;
                            numColsToCopy += 1;
                        }
                        else
                        {
                            pdFncData1(673u, 30u, PD_TYPE_SINT, 0, srcOrdinal);
                        }
                    }
                }
                else // Build User Defined Column Mapping
                {
                    pdFncData1(673u, 40u, PD_TYPE_STRING, 0, m_columnMappings.ToString());

                    numSrcOrdinals = m_columnMappings.Count;

                    for (index = 0; index < numSrcOrdinals; index++)
                    {
                        U2BulkCopyColumnMapping data = m_columnMappings[index];

                        // A source ordinal takes precedence over a name. When both are given they
                        // must name the same column, compared case-insensitively. A mapping with
                        // neither ordinal nor name fails with the text "null".
                        if (data.SourceOrdinal != -1)
                        {
                            // Verify the the Ordinal and name match
                            srcOrdinal = data.SourceOrdinal;
                            srcColumn = m_srcFieldNameLookup.GetColumnName(srcOrdinal);
                            if (srcColumn == null)
                                throw ADP.U2BulkCopy_SourceNotExist(srcOrdinal.ToString());

                            // If SourceColumn is also specified then verify that the ordinal and name refer to the same column
                            if (data.SourceColumn != null && String.Compare(srcColumn, data.SourceColumn, /*IgnoreCase*/ true) != 0)
                                throw ADP.U2BulkCopy_SourceNotExist(data.SourceColumn);
                        }
                        else if (data.SourceColumn != null)
                        {
                            // User wants us to locate the Ordinal of the supplied string
                            srcColumn = data.SourceColumn;
                            srcOrdinal = m_srcFieldNameLookup.IndexOf(srcColumn);
                            if (srcOrdinal == -1)
                                throw ADP.U2BulkCopy_SourceNotExist(srcColumn);
                        }
                        else
                        {
                            throw ADP.U2BulkCopy_SourceNotExist("null");
                        }

                        // Same rules for the destination side. A bad ordinal makes GetName throw,
                        // and that exception is replaced by a DestinationNotExist error naming the
                        // ordinal.
                        if (data.DestinationOrdinal != -1)
                        {
                            // Verify that the Ordinal and name match
                            destOrdinal = data.DestinationOrdinal;
                            try
                            {
                                destColumn = destReader.GetName(destOrdinal);
                            }
                            catch
                            {
                                throw ADP.U2BulkCopy_DestinationNotExist(destOrdinal.ToString());
                            }

                            // if DestinationColumn is also specified then verify that the ordinal and name refer to the same column
                            if (data.DestinationColumn != null && String.Compare(destColumn, data.DestinationColumn, /*IgnoreCase*/ true) != 0)
                                throw ADP.U2BulkCopy_DestinationNotExist(data.DestinationColumn);
                        }
                        else if (data.DestinationColumn != null)
                        {
                            // User want us to locate the Ordinal of this string
                            destColumn = data.DestinationColumn;
                            destOrdinal = destReader.GetOrdinalNoThrow(destColumn);
                            if (destOrdinal == -1)
                                throw ADP.U2BulkCopy_DestinationNotExist(destColumn);
                        }
                        else
                        {
                            throw ADP.U2BulkCopy_DestinationNotExist("null");
                        }

                        // Don't make duplicate mapping for the same column
                        if (listOfSrcOrdinalsToCopy[destOrdinal] == -1)
                        {
                            if (!destMetaData[destOrdinal].isIdentity || keepIdentity)
                            {
                                listOfSrcOrdinalsToCopy[destOrdinal] = srcOrdinal;
                                numColsToCopy += 1;
                                pdTraceCodePath(1);
                            }

                            // Traced for every accepted mapping, including an identity column that
                            // was skipped above.
                            pdFncData5(673u, 60u, PD_TYPE_SINT, 0, srcOrdinal,
                                PD_TYPE_SINT, 0, destOrdinal,
                                PD_TYPE_STRING, 0, srcColumn,
                                PD_TYPE_STRING, 0, destColumn,
                                PD_TYPE_STRING, 0, destMetaData[destOrdinal].baseColumnName);
                        }
                        else
                        {
                            // The message names the source column that first claimed this
                            // destination slot, then the one that collides with it.
                            throw ADP.U2BulkCopy_MappingConflict(m_srcFieldNameLookup[listOfSrcOrdinalsToCopy[destOrdinal]],
                                srcColumn, destColumn);
                        }
                    }
                }
                pdFncData1(673u, 70u, PD_TYPE_SINT, 0, numColsToCopy);
            }
            finally
            {
                // close destination table
                if (destReader != null) destReader.Close();
                pdFncExit(673u);
            }

            // If number of columns to copy is less than expected dest columns, we need to set mapping appropriately
            return numColsToCopy < numDestOrdinals;
        }

        /// <summary>
        /// Returns null for a null collection. Otherwise the parameter info comes from the
        /// collection alone; the ordinal list and count do not affect the result.
        /// </summary>
        internal U2ParamInfo[] GetParameters(U2ParameterCollection parameters, int[] listOfSrcOrdinalsToCopy, int numColsToCopy)
        {
            pdFncEntry(688u);

            if (parameters == null) return null;
            // User defined parameters
            return parameters.GetParamInfoList();
        } // GetParameters


        internal void CopyDataByChunks()
        {
        } //CopyDataByChunks

        #region Product/Component prefixs used in TRACE
        // Packs the components of an ECF identifier into a 32-bit value.
        //
        internal static uint ECF_ID_PACK(uint prod, uint comp, uint cat, uint func)
        {
            // Packs four fields into one id: func in bits 0-15, cat in bits 16-18, comp in bits
            // 19-26 and prod in bits 27-31. The parts are ORed, not masked, so a func of 65536 or
            // more, a cat of 8 or more, a comp of 256 or more or a prod of 32 or more spills into
            // its neighbour and gives an id that collides with another.
            return (func | (cat << (int)ECF_ID_CAT_SHIFT) |
                (comp << (int)ECF_ID_COMP_SHIFT) |
                (prod << (int)ECF_ID_PROD_SHIFT));
        }

        // Processes an Native .NET Provider (NMP) API ID, to which it sets the category flag
        // given the specified id: 32-bit API function ID value. The category flag will be
        // set to external API category.
        //
        internal static uint NMP_API_ID(uint fnc)
        {
            // Worked example: NMP_API_ID(695) = 695 | (3 << 16) | (84 << 19) | (3 << 27) = 695 +
            // 196608 + 44040192 + 402653184 = 446890679.
            return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_EXTERNAL_API, fnc);
        }

        // Processes an Native .NET Provider (NMP) function ID from 32-bit specified id
        // giving the new id, with with internal functions category flag inserted.
        //
        // 32-bit function id resulting from operation.
        internal static uint NMP_FNC_ID(uint fnc)
        {
            // Differs from NMP_API_ID only in the category field (2 instead of 3), so for the same
            // fnc the two ids are 1 << 16 = 65536 apart. NMP_FNC_ID(695) = 446824143.
            return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_INTERNAL_API, fnc);
        }
        #endregion API
        #region API entry
        // Writes API entry data to the profiling and trace facility. Represents calling of
        // public and protected API functions such as constructors and methods in this
        // class (U2BulkCopy).
        //
        internal static void pdApiEntry(uint fnc)
        {
            U2Trace.PDEntry(NMP_API_ID(fnc));
        }

        // Writes API entry data to the profiling and trace facility. Represents calling of
        // public and protected API functions such as constructors and methods in this
        // class (U2BulkCopy).
        //
        internal static void pdApiEntry1(uint fnc, uint t1, int s1, object d1)
        {
            U2Trace.PDEntry1(NMP_API_ID(fnc), t1, s1, d1);
        }

        // Writes API entry data to the profiling and trace facility. Represents calling of
        // public and protected API functions such as constructors and methods in this
        // class (U2BulkCopy).
        //
        internal static void pdApiEntry2(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2)
        {
            U2Trace.PDEntry2(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2);
        }

        // Writes API entry data to the profiling and trace facility. Represents calling of
        // public and protected API functions such as constructors and methods in this
        // class (U2BulkCopy).
        //
        internal static void pdApiEntry3(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3)
        {
            U2Trace.PDEntry3(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3);
        }

        // Writes API entry data to the profiling and trace facility. Represents calling of
        // public and protected API functions such as constructors and methods in this
        // class (U2BulkCopy).
        //
        internal static void pdApiEntry4(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4)
        {
            U2Trace.PDEntry4(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
        }

        // Writes API entry data to the profiling and trace facility. Represents calling of
        // public and protected API functions such as constructors and methods in this
        // class (U2BulkCopy).
        //
        internal static void pdApiEntry5(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4, uint t5, int s5, object d5)
        {
            U2Trace.PDEntry5(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5);
        }

        // Writes API entry data to the profiling and trace facility. Represents calling of
        // public and protected API functions such as constructors and methods in this
        // class (U2BulkCopy). Specify up to 7 arguments to be traced.
        //
        internal static void pdApiEntry7(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4, uint t5, int s5, object d5, uint t6, int s6, object d6, uint t7, int s7, object d7)
        {
            U2Trace.PDEntry7(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5, t6, s6, d6, t7, s7, d7);
        }
        #endregion
        #region API exit
        // Writes API exit data to the profiling and trace facility. Represents result returning of
        // public and protected API functions such as constructors and methods in this
        // class (U2BulkCopy).
        //
        internal static void pdApiExit(uint fnc)
        {
            // The address field of exit records is always 0 from this class.
            ulong addr = 0;
            U2Trace.PDExit(NMP_API_ID(fnc), 0, addr);
        }

        // Writes API exit data to the profiling and trace facility. Represents result returning of
        // public and protected API functions such as constructors and methods in this
        // class (U2BulkCopy).
        //
        internal static void pdApiExitRC(uint fnc, int rc)
        {
            ulong addr = 0;
            U2Trace.PDExit(NMP_API_ID(fnc), rc, addr);
        }

        // Writes API exit data to the profiling and trace facility. Represents result returning of
        // public and protected API functions such as constructors and methods in this
        // class (U2BulkCopy).
        //
        internal static void pdApiExit1(uint fnc, int rc, uint t1, int s1, object d1)
        {
            ulong addr = 0;
            U2Trace.PDExit1(NMP_API_ID(fnc), rc, addr, t1, s1, d1);
        }

        // Writes API exit data to the profiling and trace facility. Represents result returning of
        // public and protected API functions such as constructors and methods in this
        // class (U2BulkCopy).
        //
        internal static void pdApiExit2(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2)
        {
            ulong addr = 0;
            U2Trace.PDExit2(NMP_API_ID(fnc), rc, addr, t1, s1, d1, t2, s2, d2);
        }

        // Writes API exit data to the profiling and trace facility. Represents result returning of
        // public and protected API functions such as constructors and methods in this
        // class (U2BulkCopy).
        //
        internal static void pdApiExit3(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3)
        {
            ulong addr = 0;
            U2Trace.PDExit3(NMP_API_ID(fnc), rc, addr, t1, s1, d1, t2, s2, d2, t3, s3, d3);
        }
        #endregion
        #region API data
        // Trace data for API probes of external operations such as constructors and properties of this
        // class (U2BulkCopy).
        //
        internal static void pdApiData1(uint fnc, uint probe, uint t1, int s1, object d1)
        {
            U2Trace.PDData1(NMP_API_ID(fnc), probe, t1, s1, d1);
        }

        // Trace data for API probes of external operations such as constructors and properties of this
        // class (U2BulkCopy).
        //
        internal static void pdApiData2(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2)
        {
            U2Trace.PDData2(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2);
        }

        // Trace data for API probes of external operations such as constructors and properties of this
        // class (U2BulkCopy).
        //
        internal static void pdApiData3(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3)
        {
            U2Trace.PDData3(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3);
        }

        // Trace data for API probes of external operations such as constructors and properties of this
        // class (U2BulkCopy).
        //
        internal static void pdApiData4(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4)
        {
            U2Trace.PDData4(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
        }
        #endregion
        #region FNC entry
        internal static void pdFncEntry(uint fnc)
        {
            U2Trace.PDEntry(NMP_FNC_ID(fnc));
        }

        internal static void pdFncEntry1(uint fnc, uint t1, int s1, object oData1)
        {
            U2Trace.PDEntry1(NMP_FNC_ID(fnc), t1, s1, oData1);
        }

        internal static void pdFncEntry2(uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2)
        {
            U2Trace.PDEntry2(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2);
        }

        internal static void pdFncEntry3(uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2, uint t3, int s3, object oData3)
        {
            U2Trace.PDEntry3(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3);
        }

        internal static void pdFncEntry4(uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2, uint t3, int s3, object oData3, uint t4, int s4, object oData4)
        {
            U2Trace.PDEntry4(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4);
        }

        internal static void pdFncEntry5(uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2, uint t3, int s3, object oData3, uint t4, int s4, object oData4, uint t5, int s5, object oData5)
        {
            U2Trace.PDEntry5(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4, t5, s5, oData5);
        }
        #endregion
        #region FNC exit
        internal static void pdFncExit(uint fnc)
        {
            ulong addr = 0;
            U2Trace.PDExit(NMP_FNC_ID(fnc), 0, addr);
        }

        internal static void pdFncExitRC(uint fnc, int rc)
        {
            ulong addr = 0;
            U2Trace.PDExit(NMP_FNC_ID(fnc), rc, addr);
        }

        internal static void pdFncExit1(uint fnc, int rc, uint t1, int s1, object d1)
        {
            ulong addr = 0;
            U2Trace.PDExit1(NMP_FNC_ID(fnc), rc, addr, t1, s1, d1);
        }

        internal static void pdFncExit2(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2)
        {
            ulong addr = 0;
            U2Trace.PDExit2(NMP_FNC_ID(fnc), rc, addr, t1, s1, d1, t2, s2, d2);
        }
        #endregion
        #region FNC data

        internal static void pdFncData(uint fnc, uint probe)
        {
            // A probe with no payload logs the fixed marker "PROBE ONLY" so the trace record still
            // has one data field.
            U2Trace.PDData1(NMP_FNC_ID(fnc), probe, PD_TYPE_STRING, 0, "PROBE ONLY");
        }

        internal static void pdFncData1(uint fnc, uint probe, uint t1, int s1, object d1)
        {
            U2Trace.PDData1(NMP_FNC_ID(fnc), probe, t1, s1, d1);
        }

        internal static void pdFncData2(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2)
        {
            U2Trace.PDData2(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2);
        }

        internal static void pdFncData3(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3)
        {
            U2Trace.PDData3(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3);
        }

        internal static void pdFncData4(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4)
        {
            U2Trace.PDData4(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
        }

        internal static void pdFncData5(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4, uint t5, int s5, object d5)
        {
            U2Trace.PDData5(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5);
        }

        /// <summary>
        /// Unlike the other pdFnc helpers, this one builds its id with NMP_API_ID.
        /// </summary>
        internal static void pdFncStackTrace(uint fnc, uint probe)
        {
            U2Trace.PDStackTrace(NMP_API_ID(fnc), probe);
        }
        #endregion

        internal static void pdTraceCodePath(uint nbit)
        {
        }

    }
}
