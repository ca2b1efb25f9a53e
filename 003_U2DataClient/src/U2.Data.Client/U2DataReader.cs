/*
 * Serves the rows of one result through one of three sources. For non-U2 server types, a
 * U2DataBuffer fetches rows into a U2DataWrapperCollection laid out by U2DataDescriptor objects.
 * For U2 server types, rows come from a native DataTableReader or from a UciResult wrapper. Nearly
 * every accessor first requires a current row (_isRead), then branches on _bIsU2ServerType and
 * U2Helper.IsNativeConnection(Command). FirstResult must run before Read or HasRows can return
 * rows. Close and Dispose release the command, optional connection, mutex and LOB references;
 * GetSchemaTable builds and caches column metadata; static helpers at the end pack trace ids.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Text;
using System.ComponentModel;
using System.IO;
using U2.Data.Client;
using U2.Data.ClientTypes;
using U2.Data.Client.Common;
using U2.Data.Client.U2Metadata;
using U2.Data.Client.Ucinet;
using static U2.Data.Client.U232;
using U2.Data.Client.NativeAccess;
using U2.Data.Client.NativeAccess.Universe;
using System.Linq;

// U2DataReader maintains state about where the data came from
//	it knows to reset things that need to be reset if the data
//	comes from a parent as opposed to the immediate result set
//	It creates internal wrappers on the data
//  - Caches the connection so some operations do not have to do a deref.
// If is a forward only non scrolling cursor one row buffer is created
// If it is a scrolling cursor a rowset buffer is created

/// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Comments/*'/>
namespace U2.Data.Client {
    // Due to the methods as per the methods defined DbDataReader class
    // cannot make the class and interface IDataReader explicit
    /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/ClassU2DataReader/*'/>
    public sealed class U2DataReader :	DbDataReader, 
        IDataReader, IEnumerable
    {
        //-----------------------
        // protected/private
        //-----------------------
        private bool _bIsU2ServerType = false;
        /// <summary>
        /// Set by the main constructor when the connection's ServerType starts with "IDS".
        /// GetBoolean then converts every column through GetInt16 and ignores the override table.
        /// </summary>
        private bool _bIsIDSServerType = false;
        private U2Command command;
        /// <summary>
        /// Flags tested through IsBehavior. GetBaseTableName and GetQuotedQualifiedBaseTableName OR
        /// KeyInfo into it before building metadata, so the value can change after construction.
        /// </summary>
        internal CommandBehavior commandBehavior;
        /// <summary>
        /// Built lazily by GetOrdinal and GetOrdinalNoThrow. NextResult and Dispose drop it, so the
        /// next result's names are looked up afresh.
        /// </summary>
        private FieldNameLookup _fieldNameLookup = null;
        private bool _isClosed = false;
        /// <summary>
        /// Holds the result of conn.AddRsRef from the main constructor. Close calls DelRsRef only
        /// while it is true; CloseSP clears it first so that path leaves the connection's reference
        /// count alone.
        /// </summary>
        private bool _bNullConnect = false;
        /// <summary>
        /// True while a row is current. Every getter and setter tests it and throws
        /// DataReaderNoData when it is false. The descriptor-only constructor starts it at true
        /// because its descriptors already hold a row.
        /// </summary>
        private bool _isRead;
        /// <summary>
        /// Set only by FirstResult when the result has at least one column. Read, HasRows and Fetch
        /// all return false while it is false.
        /// </summary>
        private bool _isRowReturningResult;
        /// <summary>
        /// Once true, HasRows, Read and Fetch return false and GetSchemaTable returns null.
        /// Dispose, MaterializeDataAndClose and the UCI branch of NextResult set it.
        /// </summary>
        private bool _noMoreResults;
        private bool _isDisposing;
        private bool m_moreResults;
        /// <summary>
        /// Marks a row that HasRows or FetchPage already loaded into the wrappers but has not yet
        /// handed out. The next Read delivers it without fetching, then clears the flag.
        /// </summary>
        private bool m_bFirstRowRetrieved;
        private IntPtr _stmt;	// this data reader's generated statement
        private IntPtr _keyinfostmt;	// this data reader's generated statement
        private MetaData[] metadata;	// for GetSchemaTable
        /// <summary>
        /// Cleared by NextResult, Dispose and MaterializeDataAndClose, so each result rebuilds its
        /// own table on the first GetSchemaTable call.
        /// </summary>
        private System.Data.DataTable schemaTable; //Fix bug 33277, cache the schema table

        private CMDWrapper _cmdWrapper;
        /// <summary>
        /// Created only when the server type is not U2. Members that dereference it directly, such
        /// as CursorType, CursorName, CurrentRowHandle, IsBOF and Fetch, assume that path.
        /// </summary>
        private U2DataBuffer m_dataBuffer; // holds the row data returned from rowset fetches...
        /// <summary>
        /// One wrapper per column, resized by FirstResult to FieldCount. The statement-based
        /// getters and setters read and write values through it; Dispose sets it to null.
        /// </summary>
        private U2DataWrapperCollection m_dataWrappers;
        private U2DataDescriptor m_outputDD;
        private U2DataDescriptor m_colInfoDD;
        /// <summary>
        /// Preferred descriptors chosen by SetDataDescriptors. When only one of output and column
        /// info exists, both preferences point at it. FieldCount and the index checks in the
        /// getters use the output preference.
        /// </summary>
        private U2DataDescriptor m_sqlddPrefOutput;
        private U2DataDescriptor m_sqlddPrefColInfo;
        private String _RootTagStart, _RootTagEnd;
        /// <summary>
        /// Held around command.CloseFromDataReader in Dispose when _bUseLatch is set. It is closed
        /// and nulled at the end of Dispose.
        /// </summary>
        internal Mutex _mutexDispose;
        /// <summary>
        /// Copied from the connection's UseLatch. When true, Read, GetValue, GetString, GetBytes
        /// and GetChars hold the connection latch for the call, and Dispose holds _mutexDispose
        /// while closing the command.
        /// </summary>
        internal bool _bUseLatch = false;
        /// <summary>
        /// Reused by GetCachedXmlSchemaCommand, so repeated schema lookups share one command on the
        /// connection.
        /// </summary>
        private U2Command _xmlSchemaCommand;
        /// <summary>
        /// ForwardOnly selects the single-row fetch path in Read and HasRows. Any other type uses
        /// rowset fetches and the scrollable Fetch method.
        /// </summary>
        private U2CursorType m_cursorType;
        private bool m_updatable;
	    /// <summary>
	    /// When true, Fetch steps past rows the buffer reports as deleted. The constructor passes
	    /// it to the buffer only for Keyset cursors; the CursorType setter forces it on for
	    /// Dynamic.
	    /// </summary>
	    private bool m_skipDeleted;

        // if we are owned by another, then we don't need latch.
        private bool m_isResultSet;
        /// <summary>
        /// Set by OnTermDisposeCommand. Dispose then disposes the command as well and clears the
        /// flag.
        /// </summary>
        private bool m_bDisposeCommand;
        /// <summary>
        /// Copied from the connection in the main constructor. The CacheData setter forwards it to
        /// the wrappers.
        /// </summary>
        internal bool m_bCacheData;
        /// <summary>
        /// Set by MaterializeDataAndClose. While true, IsClosed reports false even though _isClosed
        /// is set, so the materialized row stays reachable.
        /// </summary>
        private bool m_bIsU2Record;
        private int m_iMaxRows;
        /// <summary>
        /// Maps a column index to a TypeCode. GetValue and GetBoolean honor only TypeCode.Boolean
        /// and throw InvalidCast for any other code stored for that column.
        /// </summary>
        Hashtable m_overrideColumnReturnTypes;
        /// <summary>
        /// Sized to FieldCount on first use. Weak references let LOB objects be collected while the
        /// reader can still flag live ones as out of scope.
        /// </summary>
        WeakReference[] m_db2LobObjects;  // want to ensure lifetime of one command get tied to lifetime of the datareader.
        #pragma warning disable 649
        /// <summary>
        /// Result source for U2 servers on non-native connections; assigned through
        /// UciResultWrapper.
        /// </summary>
        UciResult _mUciResultWrapper;
        private DataTableReader m_DataTableReader = null; // to store the Native DataTableReader instance
        #pragma warning restore 649

        /// <summary>
        /// -1 means no count yet. UpdateRecordsAffected replaces it on the first call and adds to
        /// it afterwards.
        /// </summary>
        private int m_iRecordsAffected = -1;
        /// <summary>
        /// Tri-state cache for HasRows: -1 unknown, 0 no rows, 1 rows. Read, Fetch and FetchPage
        /// fill it. NextResult, Dispose and MaterializeDataAndClose reset it to -1.
        /// </summary>
        private int m_hasRows = -1;
        private bool m_bQrySchemaForKeyInfo = true;
        /// <summary>
        /// -1 until HasKeysForValuesConcurrency computes it, then 1 or 0 for the rest of the
        /// reader's life.
        /// </summary>
        private int m_hasKeysForValuesConcurrency = -1;
        //RDS   for FetchRows execution we will get only first row so we need to wait till we get an response for remaining rows send with async read
        internal int m_rowsToSkip = -1;
        /// <summary>
        /// Both default to -1, which disables skipping and limiting. m_rowsToSkip rows are
        /// discarded before the first delivered row. m_rowsToLimit counts down once per delivered
        /// row until Read returns false at zero. Dispose restores both to -1.
        /// </summary>
        internal int m_rowsToLimit = -1;
        /// <summary>
        /// Raw get and set of the metadata array, without the lazy build that MetaData performs.
        /// </summary>
        internal MetaData[] Metadata { get { return metadata; } set { metadata = value; } }

        // Obsolete constructor
        internal U2DataReader(IntPtr stmt, IntPtr keyinfostmt, U2Command command, CommandBehavior commandbehavior, CMDWrapper cmdWrapper, IntPtr pOutputDD, IntPtr pColInfoDD) :
            this(stmt, keyinfostmt, command, commandbehavior, cmdWrapper, U2CursorType.ForwardOnly, false, false)

        { 
            // The chained constructor builds a forward-only reader with skipDeleted and
            // isResultSet false. This line then gives it a new wrapper collection for the
            // command's connection.
            m_dataWrappers = new U2DataWrapperCollection(command._connection);
        }

        /// <summary>
        /// Main constructor for statement-based readers. For non-U2 servers it creates a row
        /// buffer, resets it as scrollable unless the cursor is ForwardOnly, and registers the
        /// reader with the connection through AddRsRef so Close can later call DelRsRef. The
        /// server-type flags are read from command._connection, so command must be non-null.
        /// </summary>
        internal U2DataReader(IntPtr stmt, IntPtr keyinfostmt, U2Command command, CommandBehavior commandbehavior, CMDWrapper cmdWrapper,
                              U2CursorType cursorType, bool skipDeleted, bool isResultSet)
        { 
            pdFncEntry1(249, PD_TYPE_PTR, 0, command);

            m_dataWrappers = new U2DataWrapperCollection(command._connection);

            // Uses the Command property rather than the field, so the wrapper collection created
            // just above also receives the command.
            this.Command= command;
            commandBehavior= commandbehavior;
            _stmt = stmt;
            _keyinfostmt = keyinfostmt;

           _cmdWrapper= cmdWrapper;
            _mutexDispose= new Mutex();
            m_cursorType= cursorType;
            m_skipDeleted= skipDeleted;
            m_isResultSet= isResultSet;

            if (command == null)
            {

                ADP.TraceException(new Exception("Command null on U2DataReader ctor"));
            }
            _bIsU2ServerType = command._connection._connSettings._bIsU2ServerType;
            // Prefix test: any ServerType beginning with "IDS" sets the flag that GetBoolean
            // checks.
            if (command._connection.ServerType.StartsWith("IDS"))
                 _bIsIDSServerType = true;
            
            U2Connection conn = null;
            if (_cmdWrapper != null)
            {
                conn = _cmdWrapper._connection;
                if (conn != null)
                {
                    // The cache setting follows the connection that owns the command wrapper. With
                    // no wrapper it stays false.
                    CacheData = conn.CacheData;
                }
            }
            if (!_bIsU2ServerType)
            {
                m_dataBuffer= new U2DataBuffer(command);
                // First argument: scrollable for every cursor type except ForwardOnly. Second: the
                // buffer skips deleted rows only for Keyset cursors, so a Dynamic cursor passes
                // false here even though its m_skipDeleted may be set.
                m_dataBuffer.Reset(m_cursorType != U2CursorType.ForwardOnly,
                    m_cursorType == U2CursorType.Keyset? m_skipDeleted: false);

                if (_cmdWrapper != null)
                {

                    // The AddRsRef result decides whether Close will later release the reference
                    // with DelRsRef.
                    _bNullConnect = conn.AddRsRef(this);
                    // Latching follows the connection's setting, so GetValue, Read and the stream
                    // getters lock the same latch as other users of that connection.
                    _bUseLatch = conn.UseLatch;
                }
                else
                {
                    _bNullConnect = false;
                }
          
            }
            else
            {
                // U2 server types never register with the connection, so Close never calls
                // DelRsRef for them.
                _bNullConnect = false;
            }
            pdFncExit(249);
        }

        /// <summary>
        /// Lightweight constructor. It sets only the behavior, command, server-type flag, wrapper
        /// collection and dispose mutex. The result source is attached later through
        /// NativeDataTableReader or UciResultWrapper.
        /// </summary>
        internal U2DataReader(U2Command pCommand, CommandBehavior commandbehavior)
        {
            commandBehavior = commandbehavior;
            // Assigns the field, not the Command property. The wrapper collection is created
            // afterwards and so does not receive the command here.
            command = pCommand;
            // Code from constructor which is being moved to run time
            _bIsU2ServerType = command._connection._connSettings._bIsU2ServerType;
            
            m_dataWrappers = new U2DataWrapperCollection(command._connection);
            _mutexDispose = new Mutex();
        }

        /// <summary>
        /// Builds a reader over descriptors that already hold a row, with no command or statement
        /// handle. _isRead starts true so getters work at once. The column-info descriptor, when
        /// present, sets the wrapper data types; otherwise the output descriptor does.
        /// </summary>
        internal U2DataReader(U2DataDescriptor outputDD, U2DataDescriptor colInfoDD, MetaData[] inMetaData, U2Connection conn)
        {

            pdFncEntry(731);
            m_dataWrappers = new U2DataWrapperCollection(conn);

            Command= null;
            _stmt= IntPtr.Zero;
            _keyinfostmt= IntPtr.Zero;
            m_outputDD= outputDD;
            m_colInfoDD = colInfoDD;		// newly added so we can use this for materializing records.

            // Both preferences mirror the supplied descriptors directly. Unlike
            // SetDataDescriptors, a missing column-info descriptor is not replaced by the output
            // one, so m_sqlddPrefColInfo can be null here.
            m_sqlddPrefOutput= m_outputDD;
            m_sqlddPrefColInfo = m_colInfoDD;
            metadata= inMetaData;
            _isRead = true;

            if (m_sqlddPrefColInfo != null)
            {
                m_dataWrappers.SetDataType(m_colInfoDD);
            }
            else
            {
                m_dataWrappers.SetDataType(m_outputDD);
            }
            pdFncExit(249);
            
        }
        /// <summary>
        /// Finalizer path. Dispose(false) skips the command, connection and field cleanup; it only
        /// drops the command wrapper reference and suppresses further finalization.
        /// </summary>
        ~U2DataReader()
        {
            pdFncEntry(129);
            
            Dispose(false);	// WebBug #50614 U2DataReader::Dispose() sometimes tries to finalise twice
            pdFncExit(129);
        }

        /// <summary>
        /// Derived from the command wrapper, so it becomes null once Dispose clears _cmdWrapper.
        /// Dispose reads it for CloseConnection before that point.
        /// </summary>
        internal U2Connection Connection
        {
            get { return _cmdWrapper !=null ? _cmdWrapper._connection : null; }
        }


        internal U2Command Command
        {
            get
            {
                return command;
            }

            // Keeps the wrapper collection's command in step. The null check covers readers whose
            // collection has already been released by Dispose.
            set
            {
                command = value;
                    
                if (m_dataWrappers != null)
                {
                    m_dataWrappers.Command= value;
                }
            }
        }

        internal IntPtr Statement
        {
            get
            {
                return _stmt;
            }
        }

        internal U2CursorType CursorType
        {
            get
            {
                return m_cursorType;
            }
            // Also updates the buffer, so the setter requires the non-U2 path where m_dataBuffer
            // exists. Setting Dynamic turns deleted-row skipping on; switching away from Dynamic
            // leaves m_skipDeleted as it was.
            set
            {
                m_cursorType= value;
                m_dataBuffer.CursorType= value;
                if (m_cursorType == U2CursorType.Dynamic) 
                {
                    m_skipDeleted= true;
                }
            }
        }
        /// <summary>
        /// Read from the row buffer, so this and CurrentRowHandle are available only on the non-U2
        /// path.
        /// </summary>
        internal string CursorName
        {
            get
            {
                return m_dataBuffer.CursorName;
            }
        }
                
        internal IntPtr CurrentRowHandle
        {
            get
            {
                return m_dataBuffer.CurrentRowHandle;
            }
        }

        internal bool Updatable
        {
            get
            {
                return m_updatable;
            }

            set
            {
                m_updatable= value;
            }
        }

        /// <summary>
        /// Source for U2 servers on native connections. FieldCount and the getters read it
        /// directly, so it must be set before FirstResult on that path.
        /// </summary>
        internal DataTableReader NativeDataTableReader
        {
            get
            {
                return m_DataTableReader;
            }
            set
            {
                m_DataTableReader = value;
            }
        }
        /// <summary>
        /// Every U2, non-native accessor reads through this wrapper, FieldCount included, so it
        /// must be set before FirstResult on that path.
        /// </summary>
        internal UciResult UciResultWrapper
        { 
            get { return _mUciResultWrapper; }
            set { _mUciResultWrapper = value;} 
        } 

        /// <summary>
        /// A column is updatable only when all of these hold: the reader is Updatable, the current
        /// row is not an added row, the column metadata is neither read-only nor generated, the
        /// cursor is Dynamic, and HasKeysForValuesConcurrency is true. For example, on an updatable
        /// Dynamic reader a read-only column returns false before the key check runs. The metadata
        /// array must already be built because it is indexed directly.
        /// </summary>
        internal bool IsColumnUpdatable(int iCol)
        {
            bool canBeUpdated = false;

            if (m_updatable && !IsAddedRow &&
                !metadata[iCol].isReadOnly &&
                !metadata[iCol].isGenerated &&
                m_cursorType == U2CursorType.Dynamic)
            {
                canBeUpdated= HasKeysForValuesConcurrency;
            }

            return canBeUpdated;
        }

        /// <summary>
        /// False when there is no buffer, so U2 server readers never report an added row.
        /// </summary>
        internal bool IsAddedRow
        {
            get
            {
                return ((m_dataBuffer != null) && (m_dataBuffer.IsAddedRow));
            }
        }

	    internal bool SkipDeleted
	    {
		    get
		    {
		        return m_skipDeleted;
		    }

	    }

        internal U2DataWrapperCollection DataWrappers
        {

            get
            {
                return m_dataWrappers;
            }
        }

        internal Hashtable OverrideColumnReturnTypes                        
        {
            get
            {                
                return m_overrideColumnReturnTypes;
            }

            set
            {                
                m_overrideColumnReturnTypes= value;
            }
        }

        /// <summary>
        /// Wraps the native descriptor pointers for the current result and picks the preferred
        /// ones. Both zero clears all four fields. Both present keeps each in its own preference.
        /// Only an output pointer also serves as column info, and only a column-info pointer also
        /// serves as output. The wrappers are then initialized, and the buffer receives the raw
        /// output descriptor, which can be null.
        /// </summary>
        private void SetDataDescriptors(IntPtr pOutputDD, IntPtr pColInfoDD)
        {
            if ((pOutputDD == IntPtr.Zero) && (pColInfoDD == IntPtr.Zero)) 
            {
                
                m_outputDD= null;
                m_colInfoDD= null;
                m_sqlddPrefOutput= null;
                m_sqlddPrefColInfo= null;
            }
            else if ((pOutputDD != IntPtr.Zero) && (pColInfoDD != IntPtr.Zero)) 
            {
                m_outputDD= new U2DataDescriptor(pOutputDD, Connection);
                m_colInfoDD= new U2DataDescriptor(pColInfoDD, Connection);
                m_sqlddPrefOutput= m_outputDD;
                m_sqlddPrefColInfo= m_colInfoDD;
            }
            else if (pOutputDD != IntPtr.Zero) 
            {
                m_outputDD= new U2DataDescriptor(pOutputDD, Connection);
                m_colInfoDD= null;
                m_sqlddPrefOutput= m_outputDD;
                m_sqlddPrefColInfo= m_outputDD;
            }
            else if (pColInfoDD != IntPtr.Zero) 
            {
                m_outputDD= null;
                m_colInfoDD = new U2DataDescriptor(pColInfoDD, Connection);
                m_sqlddPrefOutput= m_colInfoDD;
                m_sqlddPrefColInfo= m_colInfoDD;
            }

            // The column-info preference wins when both are set. With both pointers zero, neither
            // call runs and the wrappers keep their previous layout. The second argument tells the
            // wrappers whether the cursor is Dynamic.
            if (m_sqlddPrefColInfo != null)
            {
                m_dataWrappers.Initialize(m_sqlddPrefColInfo,
                    m_cursorType == U2CursorType.Dynamic);
            }
            else if (m_sqlddPrefOutput != null) 
            {
                m_dataWrappers.Initialize(m_sqlddPrefOutput,
                    m_cursorType == U2CursorType.Dynamic);
            }
            
            m_dataBuffer.m_outputDD= m_outputDD;
        }       

        /// <summary>
        /// Throws DataReaderNoData when no output descriptor has been chosen, so callers get a
        /// reader error instead of a null descriptor.
        /// </summary>
        internal U2DataDescriptor sqlddDefOutput 
        {
            get
            {
                if (m_sqlddPrefOutput == null)
                {
                    throw ADP.DataReaderNoData();
                }
                return m_sqlddPrefOutput;
            }
        }

        internal U2DataDescriptor sqlddDefColInfo 
        {
            get
            {
                if (m_sqlddPrefColInfo == null)
                {
                    throw ADP.DataReaderNoData();
                }
                return m_sqlddPrefColInfo;
            }
        }

        #region "Lob Objects Methods"
        /// <summary>
        /// Records a weak reference to a LOB object handed out for column i, so the next Read or
        /// Dispose can mark it out of scope. The array is created on first use with FieldCount
        /// slots, so i must be below FieldCount at that time. An existing slot's WeakReference is
        /// retargeted instead of replaced.
        /// </summary>
        internal void AddDb2LobObjectToList(int i, Object db2LobObject)
        {
            if (m_db2LobObjects == null)
            {
                m_db2LobObjects= new WeakReference[FieldCount];
                for (int ii= 0; ii < m_db2LobObjects.Length; ii++)
                {
                    m_db2LobObjects[ii]= null;
                }
            }
            // If the weak reference is non-null, we can reuse it.
            if (m_db2LobObjects[i] != null)
            {
                m_db2LobObjects[i].Target= db2LobObject;
            }
            else
            {
                m_db2LobObjects[i]= new WeakReference(db2LobObject);
            }
        }

        /// <summary>
        /// Called at the start of each statement-based Read and from FreeLobObjectsList. Every
        /// still-alive U2Xml, U2Clob or U2Blob gets OutOfScope set, and its slot's target is
        /// cleared while the WeakReference is kept for reuse. Any other object type is only traced.
        /// </summary>
        internal void MarkLobObjectsOutOfScope()
        {
            if (m_db2LobObjects != null)
            {
                for (int ii= 0; ii < m_db2LobObjects.Length; ii++)
                {
                    if (m_db2LobObjects[ii] != null)
                    {
                        Object db2LobObject= m_db2LobObjects[ii].Target;
                        //As weak reference may have been set to null when retriving lobs										
                        if (m_db2LobObjects[ii].IsAlive && (db2LobObject != null))
                        {
                            if (db2LobObject is U2Xml)
                            {
                                ((U2Xml)db2LobObject).OutOfScope= true;
                            }
                            else if (db2LobObject is U2Clob)
                            {
                                ((U2Clob)db2LobObject).OutOfScope= true;
                            }
                            else if (db2LobObject is U2Blob)
                            {
                                ((U2Blob)db2LobObject).OutOfScope= true;
                            }
                            else
                            {
                                ADP.TraceException(new Exception("Unexpected object in list"));
                            }
                            m_db2LobObjects[ii].Target= null;
                        }
                    }
                }
            }
        }

        // This function is called in Dispose.  Will dispose all weak references to Lob objects and set the list to null.									
        internal void FreeLobObjectsList()
        {
            // Marks before dropping the array, so objects still held by callers are flagged before
            // the reader forgets them.
            if (m_db2LobObjects != null)
            {
                MarkLobObjectsOutOfScope();
                m_db2LobObjects= null;
            }
        }

        #endregion

        //--------------------------
        // public
        //--------------------------
        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/Depth/*'/>
        public override int Depth 
        { 
            // Reports 0 for every open reader; a closed one throws DataReaderClosed.
            get {
                if (IsClosed) {
                    throw DataReaderClosed("Depth");
                }
                return 0;
            }
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/FieldCount/*'/>
        public override int FieldCount 
        { 
            // The source depends on the path: the preferred output descriptor's value count for
            // non-U2 servers (0 when none is set), the DataTableReader for native connections, and
            // the UCI result otherwise. FirstResult, GetSchemaTable and both metadata builders
            // size their loops from this value.
            get {
                if (IsClosed) {
                    throw DataReaderClosed("FieldCount");
                }
                // Asp.Net 27473 We need to return m_outputDD.NumVals instead of executing "SELECT 1"
                // FieldCount is used to render columns in ObjectDataSource widget
                if (!_bIsU2ServerType)
                {
                    if (m_sqlddPrefOutput == null) return 0;
                    return m_sqlddPrefOutput.numVals;
                }
                if (U2Helper.IsNativeConnection(Command))
                {
                    return m_DataTableReader.FieldCount; 
                }
                return _mUciResultWrapper.FieldCount;
                
            }
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/HasRows/*'/>
        // HasRows is optimized to avoid large column fetches for result columns.
        public override bool HasRows 
        { 
            // Answered once per result and cached in m_hasRows. It may fetch. A forward-only
            // statement cursor reads the first row into the wrappers and sets
            // m_bFirstRowRetrieved, so the next Read returns that row instead of fetching past it.
            // A scrollable cursor fetches First and then Previous, ending positioned before the
            // first row.
            get {
                if (IsClosed) {
                    throw DataReaderClosed("HasRows");
                }
                if (m_hasRows == -1) {
                    if ( ((command != null) && command.Canceling) ||
                        (_noMoreResults  || IsBehavior(CommandBehavior.SchemaOnly) || 
                        !_isRowReturningResult)) {
                        return false;
                    }
                    if (!_bIsU2ServerType)
                    {
                        if (m_cursorType == U2CursorType.ForwardOnly)
                        {
                            if (m_dataBuffer.Fetch())
                            {
                                m_bFirstRowRetrieved = m_dataBuffer.GetRowData(m_dataWrappers,
                                   m_dataBuffer.m_outputDD);
                            }
                            m_hasRows = (m_bFirstRowRetrieved) ? 1 : 0;
                        }
                        else
                        {
                            bool isDeleted;
                            //RDS to get values we need to fetch first
                            _isRead = Fetch(FetchDirection.First, 0, out isDeleted);
                            m_hasRows = (_isRead) ? 1 : 0;
                            _isRead = Fetch(FetchDirection.Previous, 0, out isDeleted);
                        }
                    }
                    else
                    {
                        // Native connections ask the DataTableReader. The UCI path fetches through
                        // the result wrapper. Either way the outcome is stored in _isRead as well
                        // as in the cache.
                        if (U2Helper.IsNativeConnection(Command))
                        {
                            _isRead = m_DataTableReader.HasRows;
                            m_hasRows = (_isRead) ? 1 : 0;
                        }
                        else
                        {
                            _isRead = _mUciResultWrapper.Fetch(false,false);
                            m_hasRows = (_isRead) ? 1 : 0;
                        }
                    }
                }
                return (m_hasRows > 0);
            }
        }

        /// <summary>
        /// True only when every bit of behavior is set. For example, flags of CloseConnection plus
        /// SequentialAccess (32 | 16 = 48) tested for CloseConnection give 48 &amp; 32 = 32, so
        /// true. Testing Default (0) is always true.
        /// </summary>
        internal bool IsBehavior(CommandBehavior behavior)
        {
            return ((commandBehavior & behavior) == behavior);
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/IsClosed/*'/>
        public override bool IsClosed 
        { 
            // Reports closed only when _isClosed is set and the reader has not been materialized
            // by MaterializeDataAndClose.
            get { return _isClosed && !m_bIsU2Record;}
        }

        internal Exception DataReaderClosed(string method)
        {
            if (!m_isResultSet)
            {
                return ADP.DataReaderClosed(method);
            }
            else
            {
                return ADP.CursorClosed(method);
            }
        }

        /// <summary>
        /// The first call replaces the -1 sentinel; later calls add to the total. For example: -1,
        /// then 3 gives 3, then 2 gives 5. A negative argument is traced but still stored or added.
        /// </summary>
        internal void UpdateRecordsAffected(int iRecordsAffected)
        {

            if (iRecordsAffected < 0)
            {
                ADP.TraceException(new Exception("iRecordsAffected < 0"));
            }
            if (m_iRecordsAffected == -1)
            {
                m_iRecordsAffected= iRecordsAffected;
            }
            else
            {
                m_iRecordsAffected+= iRecordsAffected;
            }
        }
        
        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/RecordsAffected/*'/>
        public override int RecordsAffected 
        { 
            // We need return readRecordsAffected for Select also...so removing QueryType check
            get {

                // Statement-based readers report the accumulated m_iRecordsAffected. U2 readers
                // ask the DataTableReader or the UCI result while a command is attached, and fall
                // back to the stored count once Dispose has cleared the command.
                if(!_bIsU2ServerType)
                {
                    return m_iRecordsAffected;
                }
                if(Command != null)
                {
                    if (U2Helper.IsNativeConnection(Command))
                    {
                        return m_DataTableReader.RecordsAffected; 
                    }
                    return _mUciResultWrapper.RecordsAffected;
                }
                return m_iRecordsAffected;
                
            }
        }

        internal bool MoreResults
        {
            get
            {
                return m_moreResults;
            }

            set
            {
                m_moreResults= value;
            }
        }

        // Implementation of IDataRecord

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/ItemI/*'/>
        public override object this[int i] 
        { 
            get {
                return GetValue(i);
            }
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/ItemValue/*'/>
        public override object this[string value] 
        { 
            // Resolves the name through GetOrdinal, then applies the same latch, row and range
            // handling as the integer indexer.
            get {
                return GetValue(GetOrdinal(value)); 
            }
        }

        internal bool CacheData
        {
            get
            {
                return m_bCacheData;
            }
            // Forwards the value to the wrappers, so it must not be set after Dispose has released
            // m_dataWrappers.
            set
            {
                m_bCacheData= value;
                m_dataWrappers.CacheData= value;
            }
        }

        internal int MaxRows
        {
            get
            {
                return m_iMaxRows;
            }
            set
            {
                m_iMaxRows= value;
            }
        }

        internal bool IsValidRow
        {
            get 
            {
                return _isRead;
            }
        }

        /// <summary>
        /// The setter wraps the name in angle brackets, so setting "rows" stores "&lt;rows&gt;".
        /// The getter returns the stored tag.
        /// </summary>
        internal String RootTagStart {
            get {
                pdFncEntry(402);
                pdFncExit(402);
                return _RootTagStart;
            }
            set { 
                pdFncEntry(403);
                pdFncData1(403, 10, PD_TYPE_STRING, 0, value);
                _RootTagStart = "<" + value + ">";
                pdFncExit(403);
            }
        }

        internal String RootTagEnd {
            get {
                pdFncEntry(404);
                pdFncExit(404);
                return _RootTagEnd;
            }
            // Builds a closing tag, so "rows" becomes "</rows>". The write happens only when value
            // differs from the stored tag text.
            set {
                pdFncEntry(405);
                if (_RootTagEnd != value)
                {
                    pdFncData1(405, 10, PD_TYPE_STRING, 0, value);
                    _RootTagEnd = "</" + value + ">";
                }
                pdFncExit(405);
            }
        }
        
        /// <summary>
        /// Delegates to the row buffer, so it is valid only on the non-U2 path.
        /// </summary>
        internal bool IsBOF()
        {
            return m_dataBuffer.IsBOF();
        }

        /// <summary>
        /// Closes without releasing the connection reference: clearing _bNullConnect first makes
        /// Close skip DelRsRef.
        /// </summary>
        internal void CloseSP()
        {
            
           pdFncEntry(257);
            _bNullConnect = false;		
            Close();
            pdFncExit(257);
            
        }
        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/ClassU2DataReaderClose/*'/>
        public override void Close() {
            pdFncEntry(130);

            // DelRsRef runs before Dispose, while _cmdWrapper still points at the connection.
            // Dispose sets _cmdWrapper to null, so after it this call could no longer reach the
            // connection.
            if (_bNullConnect && _cmdWrapper != null) 
            {
                // We need to pass this parameter only if _bNullConnect is true which is executed only while Removing RsRef
                _cmdWrapper._connection.DelRsRef(this);	// if we refcounted the conn, remove it
            }
            // This datareader could be synchronously processing a reset.
            // We might deadlock waiting for this dispose.
            // This intweraction should only happen with non-null command.
            Dispose(true);
            // Dispose(true) normally sets this already. The extra assignment also covers the case
            // where Dispose's cleanup block stopped early and the error was handled inside
            // Dispose.
            _isClosed = true;
            pdFncExit(130);
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/OnTermDisposeCommand/*'/>
        internal void OnTermDisposeCommand() 
        {
            // Hands ownership of the command to the reader; the next Dispose(true) disposes it.
            m_bDisposeCommand= true;
        }

        // Dispose in the U2DataReader will release U2 Statement handle and internal resources.  This function, unlike close, doesn't wait for pending asynchronous I/O operations to complete.                       
        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/Dispose/*'/>
        void IDisposable.Dispose() 
        {
            //Do not Call GC.SuppressFinalize, this is called in the function Dispose called here.

            Dispose(true);
        }
        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/Dispose/*'/>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing) 
        {
            // Managed cleanup runs only when disposing is true. It closes the command (under
            // _mutexDispose when latching), optionally disposes the command, and closes the
            // connection under CloseConnection. It then clears all per-result state, the mutex and
            // LOB references, and for U2 servers closes the UCI statement wrapper. Exceptions go
            // to U2PoolManager.HandleUnknownErrors, and finalization is suppressed in every case.
            pdFncEntry(100);
            bool traceOff = false;
            if (disposing)
            {
                _isDisposing= true;
            }
            try 
            {
                Exception exc= null;
                bool bHaveStmt= IntPtr.Zero != _stmt;
                bool bHaveKeyInfoStmt = IntPtr.Zero != _keyinfostmt;

                if (disposing) 
                {
                    U2Trace.FncData(100, 81, "Closed both stmt and keyinfostmt");

                   // With a command, closing goes through the command. Without one, the command
                   // wrapper dismisses the statement directly.
                   if (command != null)
                    {
                        if (_bUseLatch)   // we are externally owned, so just cancel the connection to abort the reset processing.
                        {
                                // Waits for _mutexDispose. The finally below releases it under the
                                // same _bUseLatch test, so the pair stays balanced even if
                                // CloseFromDataReader throws.
                                _mutexDispose.WaitOne();
                        }
                        try
                        {
                            if (command != null )
                            {
                                command.CloseFromDataReader();

                                // Only a command handed over through OnTermDisposeCommand is
                                // disposed here. Otherwise the caller keeps it, closed but
                                // reusable.
                                if (m_bDisposeCommand)
                                {
                                    command.Dispose();
                                    m_bDisposeCommand= false;  // Original flag setting
                                    Command= null;
                                }
                            }
                        }
                        finally
                        {
                            if (_bUseLatch)   // we are externally owned, so just cancel the connection to abort the reset processing.
                            {
                                _mutexDispose.ReleaseMutex();

                            }
                        }
                        // Under CloseConnection the parameter bindings are invalidated first, then
                        // the connection is closed. Connection is read through _cmdWrapper, which
                        // is still set at this point.
                        if (IsBehavior(CommandBehavior.CloseConnection)) 
                        {
                            U2Trace.FncData(100, 91, Connection != null);
                            // command include reset before the connection is reset because the output 
                            // parameters are invalid now, we have to clear them to be null
                            if (command != null)
                            {
                                command.Parameters.BindingIsValid = false;
                            }

                            if (Connection != null)
                            {
                                Connection.Close();
                            }
                            else
                            {
                                ADP.TraceException(new Exception("null cmd connection"));
                            }
                        }
                    }
                    else if (_cmdWrapper != null)
                    {
                        U2Trace.FncData(100, 92, "Closed both stmt and keyinfostmt");
                        // DismissStatement receives true because this branch runs only when
                        // disposing.
                        _cmdWrapper.DismissStatement(disposing);
                    }

                    // After this block, IsClosed reports true unless the reader was materialized.
                    // Getters that test _isRead throw DataReaderNoData, and GetOrdinal throws
                    // because the command is null.
                    Command= null;
                    _isClosed = true;
                    metadata = null;
                    schemaTable = null; //Fix bug 33277

                    m_dataBuffer= null;
                    m_dataWrappers= null;
                    m_overrideColumnReturnTypes= null;
                    m_rowsToSkip = -1;  // RDS
                    m_rowsToLimit = -1;  // RDS
                    _isRead= false;
                    m_hasRows= -1;
                    _isRowReturningResult= false;
                    _noMoreResults= true;
                    _fieldNameLookup= null;

                    if (_mutexDispose != null)
                    {
                        _mutexDispose.Close(); // The mutex holds the connection on the owner.
                        _mutexDispose= null;
                    }
                    // Flags any LOB objects still held by callers as out of scope before the
                    // reader lets go of them.
                    FreeLobObjectsList();

                    if ((exc != null) && (! _isDisposing))
                    {	// only dbexceptions possible, not updating _isDisposing so they know a previous worked
                        throw exc;
                    }
                }

                // We need to Close the NonMT's NativeDataReader Object  at the time of Dispose
                if (_bIsU2ServerType)
                {
                    // Only the disposing path closes the UCI statement; the finalizer path just
                    // drops the wrapper reference.
                    if (disposing && _cmdWrapper != null && _cmdWrapper._mUciStatementWrapper != null)
                    {
                        _cmdWrapper._mUciStatementWrapper.Close();
                    }
                    _cmdWrapper = null;
                }
                else
                {
                    _cmdWrapper = null;
                }
               
                // Keeps the reader reachable until the cleanup above has finished.
                GC.KeepAlive(this);
            }
            catch (Exception errDR)
            {
                if (traceOff == true)
                {
                    U2Trace.FncData(100, 201, "Closed both stmt and keyinfostmt");
                    throw errDR;
                }
                else
                {
                    U2PoolManager.HandleUnknownErrors("U2DataReader.Dispose(" + disposing + ")",errDR,true);
                }
            }
            finally 
            {
                // Runs even when cleanup threw, so the finalizer never repeats this work after an
                // explicit Dispose.
                GC.SuppressFinalize(this);
            }
            pdFncExit(100);
        }

        /// <summary>
        /// Reads one row, pulls any streamed column data into memory, then closes the command side
        /// while keeping that row readable. Setting m_bIsU2Record makes IsClosed report false
        /// although _isClosed is set, so the getters still reach the materialized values. Later
        /// Reads return false because _noMoreResults is set.
        /// </summary>
        internal void MaterializeDataAndClose()
        {
            pdFncEntry(736);

            Exception exc= null;
        
            Read();
            // Read has normally set m_hasRows already, so HasRows answers from its cache without
            // fetching again.
            if (HasRows)
            {
                for (int index= 0; index < m_dataWrappers.Length; index++)				
                {
                    m_dataWrappers[index].MaterializeStream();
                }
            }

            m_bIsU2Record= true;

            bool bHaveStmt= IntPtr.Zero != _stmt;

            // Same command-or-statement choice as Dispose, but the wrappers, buffer and command
            // wrapper are kept so the row stays readable.
            if (command != null )
            {
                   command.CloseFromDataReader();
            }
            else if (_cmdWrapper != null)
            {
                _cmdWrapper.DismissStatement(true);
            }

            _isClosed= true;
            metadata= null;
            schemaTable= null; 

            m_hasRows= -1;
            _isRowReturningResult= false;
            _noMoreResults= true;
            
            if (exc != null)
            {	// only dbexceptions possible, not updating _isDisposing so they know a previous worked
                throw exc;
            }
            GC.KeepAlive(this);

            pdFncExit(736);
        }

        // Implementation of IDataReader
        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetDataI/*'/>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)] // MDAC 81448
        public new DbDataReader GetData(int i) {
            // Nested readers are not offered; every call throws NotSupported.
            throw ADP.NotSupported();
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetDataTypeName/*'/>
        /// <param name="i"></param>
        public override string GetDataTypeName(int i) {
            // Throws InvalidOperation once the command is gone after Dispose. The statement path
            // returns an empty name for every column; U2 paths ask the DataTableReader or the UCI
            // result.
            if (command == null) {
                throw ADP.InvalidOperation();
            }
            if (!_bIsU2ServerType)
            {
                return "";

            }
            if (U2Helper.IsNativeConnection(Command))
            {
                return m_DataTableReader.GetDataTypeName(i);

            }
            return _mUciResultWrapper.GetDataTypeName(i);
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetEnumerator/*'/>
        public override System.Collections.IEnumerator GetEnumerator() {
            return GetEnumeratorInternal();
        }
        IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return GetEnumeratorInternal();
        }

        /// <summary>
        /// DbEnumerator reads rows through this reader. Its second argument asks it to close the
        /// reader when enumeration ends, and is true only when CloseConnection is among the
        /// behavior flags.
        /// </summary>
        private IEnumerator GetEnumeratorInternal() {
            // if its a non-shared datareader, close when enumerator goes away
            return new System.Data.Common.DbEnumerator((IDataReader)this, (CommandBehavior.CloseConnection & commandBehavior)!= 0 );
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetFieldType/*'/>
        /// <param name="i"></param>
        public override Type GetFieldType(int i) {
            // Both the statement path and the UCI fallback ask the UCI result for the type. Only
            // native connections use the DataTableReader.
            if (command == null) {
                throw ADP.InvalidOperation();
            }
            if (!_bIsU2ServerType)
            {
                return _mUciResultWrapper.GetUciFieldType(i);

            }
            if (U2Helper.IsNativeConnection(Command))
            {
                return m_DataTableReader.GetFieldType(i);
            }
            return _mUciResultWrapper.GetUciFieldType(i);
        }

        /// <summary>
        /// Returns U2Type.BigInt for every column index.
        /// </summary>
        internal U2Type GetU2Type(int i) {
            U2Type b = U2Type.BigInt;
          return b;
        }
       
        
        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetName/*'/>
        /// <param name="i"></param>
        public override string GetName(int i) {
            // Same source choice as GetFieldType: the UCI result unless the connection is native.
            if (command == null)
            {
                throw ADP.InvalidOperation();
            }
            if (!_bIsU2ServerType)
            {
                return _mUciResultWrapper.GetName(i);
            }
            if (U2Helper.IsNativeConnection(Command))
            {
                return m_DataTableReader.GetName(i);
            }
            return _mUciResultWrapper.GetName(i);
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetOrdinal/*'/>
        /// <param name="value"></param>
        public override int GetOrdinal(string value) 
        { 
            if (command == null) { // GetOrdinal works on a closed datareader, it just doesn't work on a disposed one
                throw ADP.DataReaderNoData();
            }
            if (!_bIsU2ServerType)
            {
                // The lookup is built once per result from this reader and cached until NextResult
                // or Dispose. A missing output descriptor means there is no result, reported as
                // DataReaderNoData.
                if (_fieldNameLookup == null) {
                    if (m_sqlddPrefOutput == null) {
                        throw ADP.DataReaderNoData();
                    }
                    _fieldNameLookup = new FieldNameLookup(this, -1);
                }
                return _fieldNameLookup.GetOrdinal(value);
            }
            if (U2Helper.IsNativeConnection(Command))
            {
                return m_DataTableReader.GetOrdinal(value);
            }
            return _mUciResultWrapper.GetOrdinal(value);
        }

        /// <summary>
        /// Builds the same cached lookup as GetOrdinal but skips the command and descriptor checks,
        /// and asks the lookup's IndexOf instead of its GetOrdinal.
        /// </summary>
        internal int GetOrdinalNoThrow(string value) {
            if (_fieldNameLookup == null) {
                _fieldNameLookup = new FieldNameLookup(this, -1);
                        }
            return _fieldNameLookup.IndexOf(value);
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetValue/*'/>
        /// <param name="i"></param>
        public override object GetValue(int i)
        {
            // Holds the connection latch for the whole call when latching is on. The finally
            // releases it only if it was taken here. Column overrides are resolved before the
            // normal source is read.
            bool releaseConnectionLatch = false;
            pdApiEntry1(117, PD_TYPE_SINT, 0, i);
            
            try
            {
                if (_bUseLatch && Connection != null)
                {
                    Connection.GetLatchIfConfigured("U2DataReader._getValue");
                    releaseConnectionLatch = true;
                }

                if (_isRead)
                {
                    if (!_bIsU2ServerType)
                    {
                        // Valid indexes run from 0 to numVals - 1 of the preferred output
                        // descriptor. With 3 columns, index 3 or -1 throws
                        // IndexOutOfRangeException.
                        if ((i < 0) || (i >= m_sqlddPrefOutput.numVals))

                            throw new IndexOutOfRangeException();

                        if (OverrideColumnReturnTypes != null && OverrideColumnReturnTypes.Contains(i))
                        {
                            if (((TypeCode)OverrideColumnReturnTypes[i]) == TypeCode.Boolean)
                            {
                                // The statement path converts the wrapper's value with
                                // Convert.ToBoolean.
                                return Convert.ToBoolean(m_dataWrappers[i].GetValue());
                            }
                            else
                            {
                                throw ADP.InvalidCast();
                            }
                        }
                        return m_dataWrappers[i].GetValue();
                    }
                    else
                    {
                        // The override check comes before the native branch, so overridden columns
                        // on native connections are read from the UCI result as well.
                        if (OverrideColumnReturnTypes != null && OverrideColumnReturnTypes.Contains(i))
                        {
                            if (((TypeCode)OverrideColumnReturnTypes[i]) == TypeCode.Boolean)
                            {
                                object objBool = _mUciResultWrapper.GetUciValue(i);
                                // DBNull or any string becomes 0 and therefore false. Other values
                                // go through Int16: 5 gives true and 0 gives false.
                                if (objBool is System.DBNull || objBool is System.String)
                                {
                                    objBool = 0; //port around, general client bug RC2#41
                                }
                                return Convert.ToBoolean(Convert.ToInt16(objBool));
                            }
                            else
                            {
                                throw ADP.InvalidCast();
                            }
                        }

                        if (U2Helper.IsNativeConnection(Command))
                        {
                            return m_DataTableReader.GetValue(i);
                        }
                        return _mUciResultWrapper.GetUciValue(i);
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
                
            }
            finally
            {
                if (Connection != null && releaseConnectionLatch)
                    Connection.ReleaseLatchIfConfigured("U2DataReader._getValue");
            }
        }

        /// <summary>
        /// Writes through the column's wrapper after the same range check as GetValue. A column
        /// that fails IsColumnUpdatable throws ColumnNotUpdatable.
        /// </summary>
        internal void SetValue(int i, object value) {
            pdApiEntry1(770, PD_TYPE_SINT, 0, i);
            try
            {
                if (_isRead) {
                    if ((i < 0) || (i >= m_sqlddPrefOutput.numVals)) {
                        throw new IndexOutOfRangeException();
                    }
                    if (IsColumnUpdatable(i))
                    {
                        m_dataWrappers[i].SetValue(value);
                    }
                    else
                    {
                        throw ADP.ColumnNotUpdatable("");
                    }
                }
                else 
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                    pdApiExit(770);
            }
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetValues/*'/>
        /// <param name="values"></param>
        public override int GetValues(object[] values)
        {
            // Copies min(values.Length, column count) values and returns that count. A 10-slot
            // array over 4 columns fills 4 and returns 4; a 2-slot array returns 2. The statement
            // path counts columns from m_outputDD, not from the preferred descriptor.
            if (_isRead)
            {
                if (!_bIsU2ServerType)
                {
                    if (m_outputDD == null)
                    {
                        ADP.TraceException(new Exception("m_outputDD == null"));
                    }
                    int count = Math.Min(values.Length, m_outputDD.numVals);
                    for (int i = 0; i < count; ++i)
                    {
                        values[i] = m_dataWrappers[i].GetValue();
                    }
                    return count;
                }
                if (U2Helper.IsNativeConnection(Command))
                {
                    return m_DataTableReader.GetValues(values);
                }
                return _mUciResultWrapper.GetUciValues(values);
            }
            else {
                throw ADP.DataReaderNoData();
            }
        }

        /// <summary>
        /// Returns the wrapper's provider-typed value. LOB values (U2Clob, U2Blob, U2Xml) are
        /// registered, so the next Read marks them out of scope.
        /// </summary>
        internal object GetDB2Value(int i) {
            
            pdApiEntry(733);

            try
            {
                if (_isRead)
                {
                    if ((i < 0) || (i >= m_sqlddPrefOutput.numVals))
                    {

                        throw new IndexOutOfRangeException();

                    }
                    object db2Value;
                    db2Value = m_dataWrappers[i].GetDB2Value();
                    if (db2Value is U2Clob || db2Value is U2Blob || db2Value is U2Xml)
                    {
                        AddDb2LobObjectToList(i, db2Value);
                    }

                    return db2Value;
                }
                else 
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(733);
            }
        }
        

        /// <summary>
        /// Same count rule as GetValues: min(array length, m_outputDD column count) provider-typed
        /// values.
        /// </summary>
        internal int GetDB2Values(object[] values) {
            
            pdApiEntry(734);

            try
            {
                if (_isRead) {
                                        
                    pdApiData1(734, 10, PD_TYPE_PTR, 0, m_outputDD);
                    if (m_outputDD == null)
                    {
                        ADP.TraceException(new Exception("m_outputDD == null"));
                    }
                    int count= Math.Min(values.Length, m_outputDD.numVals);

                    for (int i= 0; i < count; ++i)
                    {

                        values[i]= m_dataWrappers[i].GetDB2Value();
                    }
                    return count;
                }
                else {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(734);
            }
        }


        /// <summary>
        /// Entries that are null, or whose column fails IsColumnUpdatable, are skipped without
        /// error. For example, {1, null, "x"} over three updatable columns writes columns 0 and 2.
        /// Entries beyond the column count are ignored.
        /// </summary>
        internal void SetValues(Object[] values) {

            if (_isRead) {
                int count= Math.Min(values.Length, m_outputDD.numVals);
                for (int i= 0; i < count; ++i)
                {
                    if (values[i] != null && IsColumnUpdatable(i))
                    {
                        m_dataWrappers[i].SetValue(values[i]);
                    }
                }
            }
            else {
                throw ADP.DataReaderNoData();
            }
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/IsDBNull/*'/>
        /// <param name="i"></param>
        public override bool IsDBNull(int i)
        {
            // Many typed getters call this after their own range check to decide whether to return
            // their provider Null value.
            if (_isRead)
            {
                if (!_bIsU2ServerType)
                {
                    if ((i < 0) || (i >= m_sqlddPrefOutput.numVals))

                        throw new IndexOutOfRangeException();


                    return m_dataWrappers[i].DBNull;
                }
                if (U2Helper.IsNativeConnection(Command))
                    return m_DataTableReader.IsDBNull(i);
                return _mUciResultWrapper.IsDBNull(i);
            }
            else
            {
                throw ADP.DataReaderNoData();
            }
        }

        /// <summary>
        /// Marks the column's wrapper as DB null when a row is current and the column is updatable;
        /// otherwise throws DataReaderNoData.
        /// </summary>
        internal void SetNull(int i) {
            if (_isRead && IsColumnUpdatable(i))
            {
                if (IsColumnUpdatable(i))
                {
                    m_dataWrappers[i].DBNull = true;
                }
                else
                {
                    throw ADP.ColumnNotUpdatable("");
                }
            }
            else
            {
                throw ADP.DataReaderNoData(); ;
            }
        }

        /// <summary>
        /// Asks the wrapper whether the column is marked to take the server default. Requires a
        /// current row.
        /// </summary>
        internal bool IsSetAsDefault(int i)
        {
            if (_isRead)
            {
                return m_dataWrappers[i].IsSetAsDefault();
            }
            else
            {
                throw ADP.DataReaderNoData();
            }
        }

        /// <summary>
        /// Marks the column to take the server default. For the DB2_390 server type it is refused
        /// with InvalidOperation below major version 9: version 8 throws and version 9 proceeds.
        /// Other server types always proceed. The connection is read from _cmdWrapper, so a command
        /// wrapper must be attached.
        /// </summary>
        internal void SetDefault(int i)
        {
            if (_isRead)
            {
                if (IsColumnUpdatable(i))
                {
                    U2Connection conn = _cmdWrapper._connection;
                    // The version test applies only to DB2_390; any other eServerType passes the
                    // first operand.
                    if (conn.eServerType != U2ServerTypes.DB2_390 || conn.ServerMajorVersion >= 9)
                    {
                        m_dataWrappers[i].SetDefault();
                    }
                    else
                    {
                        throw ADP.InvalidOperation("SetDefault");
                    }
                }
                else
                {
                    throw ADP.ColumnNotUpdatable("");
                }
            }
            else
            {
                throw ADP.DataReaderNoData();
            }
        }

                
        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetByte/*'/>
        /// <param name="i"></param>
        public override byte GetByte(int i) 
        {
                // Every call throws InvalidCast after the trace calls; no byte value is produced.
                pdApiEntry1(166, PD_TYPE_SINT, 0, i);
                pdApiExit(166);
                
                throw ADP.InvalidCast();

        }

        /// <summary>
        /// Every call throws InvalidCast; byte values cannot be written through this reader.
        /// </summary>
        internal void SetByte(int i, byte value) {
                pdApiEntry1(738, PD_TYPE_SINT, 0, i);
                pdApiExit(738);
                
                throw ADP.InvalidCast();
            
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetChar/*'/>
        /// <param name="i"></param>
        public override char GetChar(int i) 
        {   
                // The statement path returns the wrapper's character value after a range check. U2
                // paths ask the DataTableReader or the UCI result.
                pdApiEntry1(165, PD_TYPE_SINT, 0, i);
                pdApiExit(165);

                if (_isRead)
                {
                    if (!_bIsU2ServerType)
                    {
                        if ((i < 0) || (i >= m_sqlddPrefOutput.numVals))

                            throw new IndexOutOfRangeException();


                        return m_dataWrappers[i].GetCharValue();


                    }
                    else
                    {
                        if (U2Helper.IsNativeConnection(Command))
                            return m_DataTableReader.GetChar(i);
                        return _mUciResultWrapper.GetUciChar(i);
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }

        }

        /// <summary>
        /// Follows the pattern shared by the typed setters below: require a current row, then an
        /// updatable column, then write through the wrapper's checked setter for that type.
        /// </summary>
        internal void SetChar(int i, char value) {
            
            pdApiEntry1(740, PD_TYPE_SINT, 0, i);
                try
                {

                    if (_isRead)
                    {
                        if (IsColumnUpdatable(i))
                        {
                            m_dataWrappers[i].SetCharValueChecked(value);
                        }
                        else
                        {
                            throw ADP.ColumnNotUpdatable("");
                        }
                    }
                    else
                    {
                        throw ADP.DataReaderNoData();
                    }
                }
                finally
                {
                    pdApiExit(740);
                }


        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetInt16/*'/>
        /// <param name="i"></param>
        public override short GetInt16(int i) 
        {
                // On U2 servers this reads from the UCI result for every connection kind.
                // GetBoolean and the IDS branch build on this method.
                pdApiEntry1(153, PD_TYPE_SINT, 0, i);
                try
                {

                    if (_isRead)
                    {
                        if (!_bIsU2ServerType)
                        {
                            if ((i < 0) || (i >= m_sqlddPrefOutput.numVals))
                            {

                                throw new IndexOutOfRangeException();

                            }
                            return m_dataWrappers[i].Int16Value;


                        }
                        else
                        {
                            return _mUciResultWrapper.GetUciShort(i);
                        }
                    }
                    else
                    {
                        throw ADP.DataReaderNoData();
                    }
                }
                finally
                {
                     pdApiExit(153);
                }


        }

        internal void SetInt16(int i, short value) {
            
            
            pdApiEntry1(763, PD_TYPE_SINT, 0, i);
                try
                {

                    if (_isRead)
                    {
                        if (IsColumnUpdatable(i))
                        {
                            m_dataWrappers[i].SetInt16ValueChecked(value);
                        }
                        else
                        {
                            throw ADP.ColumnNotUpdatable("");
                        }
                    }
                    else
                    {
                        throw ADP.DataReaderNoData(); ;
                    }
                }
                finally
                {
                    pdApiExit(763);
                }
            
        
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetU2Int16/*'/>
        /// <param name="i"></param>
        public U2Int16 GetU2Int16(int i) 
        {
                // A null column yields U2Int16.Null only when the wrapper's type is Int16; a null
                // of any other type throws InvalidCast. Non-null values come from the wrapper's
                // Int16Value. This method reads the wrappers directly and so serves the statement
                // path.
                pdApiEntry1(640, PD_TYPE_SINT, 0, i);
                try
                {
                    if (_isRead)
                    {
                        if ((i < 0) || (i >= m_sqlddPrefOutput.numVals))
                        {

                            throw new IndexOutOfRangeException();

                        }
                        if (IsDBNull(i))
                        {
                            if (m_dataWrappers[i].DWType == DWTypes.Int16)
                            {
                                return U2Int16.Null;

                            }
                            else
                            {
                                throw ADP.InvalidCast();
                            }
                        }
                        return new U2Int16(m_dataWrappers[i].Int16Value);
                    }
                    else
                    {
                        throw ADP.DataReaderNoData();
                    }
                }
                finally
                {
                    pdApiExit(640);
                }
            
        }

        internal void SetU2Int16(int i, U2Int16 value) {
            
            
            pdApiEntry1(747, PD_TYPE_SINT, 0, i);

                try
                {

                    if (_isRead)
                    {
                        if (IsColumnUpdatable(i))
                        {
                            m_dataWrappers[i].SetU2Int16ValueChecked(value);
                        }
                        else
                        {
                            throw ADP.ColumnNotUpdatable("");
                        }
                    }
                    else
                    {
                        throw ADP.DataReaderNoData();
                    }
                }
                finally
                {
                    pdApiExit(747);
                }
         }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetInt32/*'/>
        /// <param name="i"></param>
        public override int GetInt32(int i) 
        {

            pdApiEntry1(154, PD_TYPE_SINT, 0, i);
            
            try
            {

                if (_isRead)
                {
                    if (!_bIsU2ServerType)
                    {
                        if ((i < 0) || (i >= m_sqlddPrefOutput.numVals))
                        {

                            throw new IndexOutOfRangeException();

                        }
                        return m_dataWrappers[i].Int32Value;
                    }
                    else
                    {
                        if (U2Helper.IsNativeConnection(Command))
                        {
                            // Native columns typed as string are parsed with Convert.ToInt32, so
                            // "42" gives 42 and a non-numeric string throws FormatException.
                            if (m_DataTableReader.GetFieldType(i) == typeof(string)) return (Convert.ToInt32(m_DataTableReader.GetString(i)));
                            return m_DataTableReader.GetInt32(i);
                        }
                        return _mUciResultWrapper.GetUciInt(i);
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(154);
            }
            
        }

        internal void SetInt32(int i, int value) {
            pdApiEntry1(764, PD_TYPE_SINT, 0, i);
            try
            {

                if (_isRead)
                {
                    if (IsColumnUpdatable(i))
                    {
                        m_dataWrappers[i].SetInt32ValueChecked(value);
                    }
                    else
                    {
                        throw ADP.ColumnNotUpdatable("");
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(764);
            }
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetU2Int32/*'/>
        /// <param name="i"></param>
        public U2Int32 GetU2Int32(int i) 
        {
                // Same null rule as GetU2Int16, with DWTypes.Int32 as the only type allowed to be
                // null.
                pdApiEntry1(641, PD_TYPE_SINT, 0, i);
                try
                {
                    if (_isRead)
                    {
                        if ((i < 0) || (i >= m_sqlddPrefOutput.numVals))
                        {

                            throw new IndexOutOfRangeException();

                        }
                        if (IsDBNull(i))
                        {
                            if (m_dataWrappers[i].DWType == DWTypes.Int32)
                            {
                                return U2Int32.Null;

                            }
                            else
                            {
                                throw ADP.InvalidCast();
                            }
                        }
                        return new U2Int32(m_dataWrappers[i].Int32Value);
                    }
                    else
                    {
                        throw ADP.DataReaderNoData();
                    }
                }
                finally
                {
                    pdApiExit(641);
                }
            
        }

        internal void SetU2Int32(int i, U2Int32 value) {
            
            
            pdApiEntry1(748, PD_TYPE_SINT, 0, i);
                try
                {

                    if (_isRead)
                    {
                        if (IsColumnUpdatable(i))
                        {
                            m_dataWrappers[i].SetU2Int32ValueChecked(value);
                        }
                        else
                        {
                            throw ADP.ColumnNotUpdatable("");
                        }
                    }
                    else
                    {
                        throw ADP.DataReaderNoData();
                    }
                }
                finally
                {
                    pdApiExit(748);
                }
         }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetInt64/*'/>
        /// <param name="i"></param>
        public override long GetInt64(int i) 
        {
            pdApiEntry1(155, PD_TYPE_SINT, 0, i);

            try
            {
                if (_isRead) 
                {
                    if (!_bIsU2ServerType)
                    {
                        if ((i < 0) || (i >= m_sqlddPrefOutput.numVals))
                        {

                            throw new IndexOutOfRangeException();

                        }
                        
                        return m_dataWrappers[i].Int64Value;
                    }
                    else {
                        if (U2Helper.IsNativeConnection(Command))
                        {
                            // Native string columns are parsed with Convert.ToInt64, as GetInt32
                            // does with Convert.ToInt32.
                            if (m_DataTableReader.GetFieldType(i) == typeof(string)) return (Convert.ToInt64(m_DataTableReader.GetString(i)));
                            return m_DataTableReader.GetInt64(i);
                        }
                        return _mUciResultWrapper.GetUciInt64(i);
                    }
                }
                else {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(155);
            }
            
        }

        internal void SetInt64(int i, long value) {
            
            
            pdApiEntry1(765, PD_TYPE_SINT, 0, i);
                try
                {

                    if (_isRead)
                    {
                        if (IsColumnUpdatable(i))
                        {
                            m_dataWrappers[i].SetInt64ValueChecked(value);
                        }
                        else
                        {
                            throw ADP.ColumnNotUpdatable("");
                        }
                    }
                    else
                    {
                        throw ADP.DataReaderNoData(); ;
                    }
                }
                finally
                {
                    pdApiExit(765);
                }
        
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetU2Int64/*'/>
        /// <param name="i"></param>
        public U2Int64 GetU2Int64(int i) 
        {
                // Same null rule as GetU2Int16, with DWTypes.Int64 as the only type allowed to be
                // null.
                pdApiEntry1(642, PD_TYPE_SINT, 0, i);
                try
                {
                    if (_isRead)
                    {
                        if ((i < 0) || (i >= m_sqlddPrefOutput.numVals))
                        {

                            throw new IndexOutOfRangeException();

                        }
                        if (IsDBNull(i))
                        {
                            if (m_dataWrappers[i].DWType == DWTypes.Int64)
                            {
                                return U2Int64.Null;

                            }
                            else
                            {
                                throw ADP.InvalidCast();
                            }
                        }
                        return new U2Int64(m_dataWrappers[i].Int64Value);
                    }
                    else
                    {
                        throw ADP.DataReaderNoData();
                    }
                }
                finally
                {
                    pdApiExit(642);
                }
            
        }

        internal void SetU2Int64(int i, U2Int64 value) {
            
            
            pdApiEntry1(749, PD_TYPE_SINT, 0, i);
                
                try
                {

                    if (_isRead)
                    {
                        if (IsColumnUpdatable(i))
                        {
                            m_dataWrappers[i].SetU2Int64ValueChecked(value);
                        }
                        else
                        {
                            throw ADP.ColumnNotUpdatable("");
                        }
                    }
                    else
                    {
                        throw ADP.DataReaderNoData();
                    }
                }
                finally
                {
                    pdApiExit(749);
                }

         }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetBoolean/*'/>
        /// <param name="i"></param>
        public override bool GetBoolean(int i) 
        { 
            pdApiEntry1(164, PD_TYPE_SINT, 0, i);

            try
            {
                // IDS servers convert GetInt16 directly, so any nonzero value is true. Exceptions
                // from GetInt16 are not caught on this branch.
                if (_bIsIDSServerType)
                    return Convert.ToBoolean(GetInt16(i));
                else
                {
                    if (OverrideColumnReturnTypes != null && OverrideColumnReturnTypes.Contains(i))
                    {
                        if (((TypeCode)OverrideColumnReturnTypes[i]) == TypeCode.Boolean)
                        {
                            // An override must be TypeCode.Boolean. Negative values then give
                            // false, 0 gives false and positive values give true: -1 is false and
                            // 3 is true.
                            short output = GetInt16(i);
                            bool convertedOutput = Convert.ToBoolean(output);

                            //If the output returned from Datawrappers return a out of range error for short, return false.
                            if (output < 0)
                                return false;

                            return (convertedOutput); // due to implicit cast, this can raise an exception.
                        }
                        else
                        {
                            throw ADP.InvalidCast();
                        }
                    }
                    //Changed to handle decimal fields as well.
                    //previously for MvDialect Boolean type, casting to short was causing exceptions
                    
                    try
                    {
                        // Without an override, any nonzero value is true, and any exception from
                        // GetInt16 yields false instead of propagating.
                        int i2;
                        if (GetInt16(i) == 0)
                            i2 = 0;
                        else
                            i2 = 1;
                        return Convert.ToBoolean(i2);
                    }
	                catch(Exception)
	                {	
		                return false;
	                }
                }
            }
            finally
            {
               pdApiExit(164);
            }
        }

        /// <summary>
        /// Every call throws InvalidCast; boolean values cannot be written through this reader.
        /// </summary>
        internal void SetBoolean(int i, bool value) {
            
            pdApiEntry1(737, PD_TYPE_SINT, 0, i);

                pdApiExit(737);
                
                throw ADP.InvalidCast();

        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetFloat/*'/>
        /// <param name="i"></param>
        public override float GetFloat(int i)
        {
            pdApiEntry1(156, PD_TYPE_SINT, 0, i);

            try
            {

                if (_isRead)
                {
                    if (!_bIsU2ServerType)
                    {
                        if ((i < 0) || (i >= m_sqlddPrefOutput.numVals))
                        {

                            throw new IndexOutOfRangeException();

                        }
                        return m_dataWrappers[i].SingleValue;
                    }
                    else
                    {
                        if (U2Helper.IsNativeConnection(Command))
                        {
                            // Native string columns are parsed with Convert.ToSingle. The UCI
                            // value is cast to Single before it is returned.
                            if (m_DataTableReader.GetFieldType(i) == typeof(string)) return (Convert.ToSingle(m_DataTableReader.GetString(i)));
                            return m_DataTableReader.GetFloat(i);
                        }
                        return (Single)_mUciResultWrapper.GetUciFloat(i);
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }

            finally
            {
                pdApiExit(156);
            }

        }

        internal void SetFloat(int i, float value) {
            pdApiEntry1(761, PD_TYPE_SINT, 0, i);
            try
            {

                if (_isRead)
                {
                    if (IsColumnUpdatable(i))
                    {
                        m_dataWrappers[i].SetSingleValueChecked(value);
                    }
                    else
                    {
                        throw ADP.ColumnNotUpdatable("");
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(761);
            }
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetU2Real/*'/>
        /// <param name="i"></param>
        internal U2Real GetU2Real(int i) 
        {
            // Unlike the integer variants, the type is checked on both branches: only
            // DWTypes.Single columns are accepted, whether null or not.
            pdApiEntry1(643, PD_TYPE_SINT, 0, i);

            try
            {
                if (_isRead)
                {
                    if ((i < 0) || (i >= m_sqlddPrefOutput.numVals))
                    {

                        throw new IndexOutOfRangeException();

                    }
                    if (IsDBNull(i))
                    {
                        if (m_dataWrappers[i].DWType == DWTypes.Single)
                        {

                            return U2Real.Null;

                        }
                        else
                        {
                            throw ADP.InvalidCast();
                        }
                    }
                    else
                    {
                        if (m_dataWrappers[i].DWType == DWTypes.Single)
                        {
                            return new U2Real(m_dataWrappers[i].SingleValue);
                        }
                        else
                        {
                            throw ADP.InvalidCast();
                        }

                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(643);
            }

        }

        internal void SetU2Real(int i, U2Real value) {
            pdApiEntry1(750, PD_TYPE_SINT, 0, i);

            try
            {

                if (_isRead)
                {
                    if (IsColumnUpdatable(i))
                    {
                        m_dataWrappers[i].SetU2RealValueChecked(value);
                    }
                    else
                    {
                        throw ADP.ColumnNotUpdatable("");
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(750);
            }
        }

        /// <summary>
        /// There is no range check here. On the statement path IsDBNull performs it before the type
        /// test.
        /// </summary>
        internal U2Real370 GetU2Real370(int i) 
        {
            pdApiEntry1(1097, PD_TYPE_SINT, 0, i);

            try
            {
                if (_isRead)
                {

                    if (IsDBNull(i))
                    {
                        if (m_dataWrappers[i].DWType == DWTypes.U2Real370)
                        {
                            return U2Real370.Null;
                        }
                        else
                        {
                            throw ADP.InvalidCast();
                        }
                    }
                    else
                    {
                        return m_dataWrappers[i].U2Real370Value;
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(1097);
            }


        }

        internal void SetU2Real370(int i, U2Real370 value) 
        {
            pdApiEntry1(1098, PD_TYPE_SINT, 0, i);

            try
            {

                if (_isRead)
                {
                    if (IsColumnUpdatable(i))
                    {
                        m_dataWrappers[i].SetU2Real370ValueChecked(value);
                    }
                    else
                    {
                        throw ADP.ColumnNotUpdatable("");
                    }

                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(1098);
            }
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetDateI/*'/>
        /// <param name="i"></param>
        public DateTime GetDate(int i) 
        {
            // The statement path accepts only DateTime wrappers and throws InvalidCast otherwise.
            // U2 paths return the source's DateTime without that test.
            pdApiEntry1(159, PD_TYPE_SINT, 0, i);
            try
            {

                if (_isRead)
                {
                    if (!_bIsU2ServerType)
                    {
                        if ((i < 0) || (i >= m_sqlddPrefOutput.numVals))
                        {

                            throw new IndexOutOfRangeException();

                        }

                        if (m_dataWrappers[i].DWType == DWTypes.DateTime)
                        {
                            return m_dataWrappers[i].DateTimeValue;
                        }
                        else
                        {
                            throw ADP.InvalidCast();
                        }
                    }
                    else
                    {
                        if (U2Helper.IsNativeConnection(Command))
                        {
                            return m_DataTableReader.GetDateTime(i);
                        }
                        return _mUciResultWrapper.GetUciDateTime(i);
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(159);
            }

        }

        /// <summary>
        /// Adds a DateTime wrapper-type check after the updatable check, which SetDateTime does not
        /// make.
        /// </summary>
        internal void SetDate(int i, DateTime value) {
            pdApiEntry1(756, PD_TYPE_SINT, 0, i);
            try
            {

                if (_isRead)
                {
                    if (IsColumnUpdatable(i))
                    {
                        if (m_dataWrappers[i].DWType == DWTypes.DateTime)
                        {
                            m_dataWrappers[i].SetDateTimeValueChecked(value);
                        }
                        else
                        {
                            throw ADP.InvalidCast();
                        }
                    }
                    else
                    {
                        throw ADP.ColumnNotUpdatable("");
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(756);
            }
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetU2Date/*'/>
        /// <param name="i"></param>
        public U2Date GetU2Date(int i) 
        {
	        // A null column yields U2Date.Null only for DateTime wrappers; non-null values come
	        // from the wrapper's U2DateValue.
	        pdApiEntry1(646, PD_TYPE_SINT, 0, i);

            try
            {

                if (_isRead)
                {
                    if ((i < 0) || (i >= m_sqlddPrefOutput.numVals))
                    {

                        throw new IndexOutOfRangeException();

                    }
                    if (IsDBNull(i))
                    {
                        if (m_dataWrappers[i].DWType == DWTypes.DateTime)
                        {

                            return U2Date.Null;

                        }
                        else
                        {
                            throw ADP.InvalidCast();
                        }
                    }
                    else
                    {
                        return m_dataWrappers[i].U2DateValue;

                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(646);
            }
            
        }

        internal void SetU2Date(int i, U2Date value) {
	        pdApiEntry1(744, PD_TYPE_SINT, 0, i);
            try
            {

                if (_isRead)
                {
                    if (IsColumnUpdatable(i))
                    {
                        m_dataWrappers[i].SetU2DateValueChecked(value);
                    }
                    else
                    {
                        throw ADP.ColumnNotUpdatable("");
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(744);
            }
         }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetDateTime/*'/>
        /// <param name="i"></param>
        public override DateTime GetDateTime(int i) 
        {
	        // Same sources as GetDate, but the statement path has no wrapper-type test, so any
	        // column the wrapper can convert is returned.
	        pdApiEntry1(161, PD_TYPE_SINT, 0, i );

            try
            {

                if (_isRead)
                {
                    if (!_bIsU2ServerType)
                    {
                        if ((i < 0) || (i >= m_sqlddPrefOutput.numVals))
                        {

                            throw new IndexOutOfRangeException();

                        }
                        return m_dataWrappers[i].DateTimeValue;
                    }
                    else
                    {
                        if (U2Helper.IsNativeConnection(Command))
                        {
                            return m_DataTableReader.GetDateTime(i);
                        }
                        return _mUciResultWrapper.GetUciDateTime(i);
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(161);
            }
            
        }

        /// <summary>
        /// Writes any DateTime through the wrapper's checked setter, with no wrapper-type test,
        /// unlike SetDate.
        /// </summary>
        internal void SetDateTime(int i, DateTime value) {
	        pdApiEntry1(757, PD_TYPE_SINT, 0, i);
            try
            {

                if (_isRead)
                {
                    if (IsColumnUpdatable(i))
                    {
                        m_dataWrappers[i].SetDateTimeValueChecked(value);
                    }
                    else
                    {
                        throw ADP.ColumnNotUpdatable("");
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(757);
            }
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetU2TimeStamp/*'/>
        /// <param name="i"></param>
        public U2TimeStamp GetU2TimeStamp(int i) 
        {
	        // A null is accepted for both U2TimeStamp and U2TimeStampExt wrappers; any other null
	        // column throws InvalidCast.
	        pdApiEntry1(648, PD_TYPE_SINT, 0, i);
            try
            {

                if (_isRead)
                {
                    if ((i < 0) || (i >= m_sqlddPrefOutput.numVals))
                    {

                        throw new IndexOutOfRangeException();

                    }
                    if (IsDBNull(i))
                    {
                        if ((m_dataWrappers[i].DWType == DWTypes.U2TimeStamp) || (m_dataWrappers[i].DWType == DWTypes.U2TimeStampExt))
                        {

                            return U2TimeStamp.Null;

                        }
                        else
                        {
                            throw ADP.InvalidCast();
                        }
                    }
                    else
                    {
                        return m_dataWrappers[i].U2TimeStampValue;

                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(648);
            }
        }

        internal void SetU2TimeStamp(int i, U2TimeStamp value) {
	        pdApiEntry1(743, PD_TYPE_SINT, 0, i);
            try
            {

                if (_isRead)
                {
                    if (IsColumnUpdatable(i))
                    {
                        m_dataWrappers[i].SetU2TimeStampValueChecked(value);
                    }
                    else
                    {
                        throw ADP.ColumnNotUpdatable("");
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(743);
            }
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetDecimal/*'/>
        /// <param name="i"></param>
        public override decimal GetDecimal(int i) 
        {
	        pdApiEntry1(158, PD_TYPE_SINT, 0, i);
            try
            {

                if (_isRead)
                {
                    if (!_bIsU2ServerType)
                    {
                        if ((i < 0) || (i >= m_sqlddPrefOutput.numVals))
                        {

                            throw new IndexOutOfRangeException();

                        }
                        // .NetDevTick: Returns inaccurate decimal values due to conversion.
                        //Bug3278 - Execute Scalar returns only 4 decimal points
                        U2Decimal decValue = m_dataWrappers[i].U2DecimalValue;
                        // Returns the U2Decimal's ValueApproximate; GetU2Decimal returns the
                        // U2Decimal itself.
                        return decValue.ValueApproximate;
                    }
                    else
                    {
                        if (U2Helper.IsNativeConnection(Command))
                        {
                            // Native string columns are parsed with Convert.ToDecimal.
                            if (m_DataTableReader.GetFieldType(i) == typeof(string)) return (Convert.ToDecimal(m_DataTableReader.GetString(i)));
                            return m_DataTableReader.GetDecimal(i);
                        }
                        return _mUciResultWrapper.GetUciDecimal(i);
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(158);
            }
        }

        internal void SetDecimal(int i, decimal value) {
	        pdApiEntry1(758, PD_TYPE_SINT, 0, i);

            try
            {

                if (_isRead)
                {
                    if (IsColumnUpdatable(i))
                    {
                        m_dataWrappers[i].SetDecimalValueChecked(value);
                    }
                    else
                    {
                        throw ADP.ColumnNotUpdatable("");
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
             finally
            {
                pdApiExit(758);
            }
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetU2Decimal/*'/>
        /// <param name="i"></param>
        public U2Decimal GetU2Decimal(int i) 
        {
	        // A null column yields U2Decimal.Null only for U2Decimal wrappers; other nulls throw
	        // InvalidCast.
	        pdApiEntry1(645, PD_TYPE_SINT, 0, i);

            try
            {

                if (_isRead)
                {
                    if ((i < 0) || (i >= m_sqlddPrefOutput.numVals))
                    {

                        throw new IndexOutOfRangeException();

                    }
                    if (IsDBNull(i))
                    {
                        if (m_dataWrappers[i].DWType == DWTypes.U2Decimal)
                        {

                            return U2Decimal.Null;

                        }
                        else
                        {
                            throw ADP.InvalidCast();
                        }
                    }
                    else
                    {
                        return m_dataWrappers[i].U2DecimalValue;

                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(645);
            }
            
        }

        internal void SetU2Decimal(int i, U2Decimal value) {
	        pdApiEntry1(745, PD_TYPE_SINT, 0, i);
            try
            {

                if (_isRead)
                {
                    if (IsColumnUpdatable(i))
                    {
                        m_dataWrappers[i].SetU2DecimalValueChecked(value);
                    }
                    else
                    {
                        throw ADP.ColumnNotUpdatable("");
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(745);
            }

        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetU2DecimalFloat/*'/>
        /// <param name="i"></param>
        public U2DecimalFloat GetU2DecimalFloat(int i) 
        {
	        // Out-of-range indexes throw ADP.IndexOutOfRange(i), which receives the index, instead
	        // of the plain IndexOutOfRangeException used by the other getters.
	        pdApiEntry1(1215, PD_TYPE_SINT, 0, i);

            try
            {

                if (_isRead)
                {
                    if ((i < 0) || (i >= m_sqlddPrefOutput.numVals))
                    {

                        throw ADP.IndexOutOfRange(i);

                    }
                    if (IsDBNull(i))
                    {
                        if (m_dataWrappers[i].DWType == DWTypes.U2DecimalFloat)
                        {

                            return U2DecimalFloat.Null;

                        }
                        else
                        {
                            throw ADP.InvalidCast();
                        }
                    }
                    else
                    {
                        return m_dataWrappers[i].U2DecimalFloatValue;

                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(1215);
            }
            
        }

        internal void SetU2DecimalFloat(int i, U2DecimalFloat value) {
	        pdApiEntry1(1216, PD_TYPE_SINT, 0, i);
            try
            {

                if (_isRead)
                {
                    if (IsColumnUpdatable(i))
                    {
                        m_dataWrappers[i].SetU2DecimalFloatValueChecked(value);
                    }
                    else
                    {
                        throw ADP.ColumnNotUpdatable("");
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(1216);
            }
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetDouble/*'/>
        /// <param name="i"></param>
        public override double GetDouble(int i) 
        {
	        pdApiEntry1(157, PD_TYPE_SINT, 0, i);
            try
            {

                if (_isRead)
                {
                    if (!_bIsU2ServerType)
                    {
                        if ((i < 0) || (i >= m_sqlddPrefOutput.numVals))
                        {

                            throw new IndexOutOfRangeException();

                        }
                     
                        return m_dataWrappers[i].DoubleValue;
                    }
                    else
                    {
                        if (U2Helper.IsNativeConnection(Command))
                        {
                            if (m_DataTableReader.GetFieldType(i) == typeof(string)) return (Convert.ToDouble(m_DataTableReader.GetString(i)));
                            return m_DataTableReader.GetDouble(i);
                        }
                        return _mUciResultWrapper.GetUciDouble(i);
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(157);
            }
        }

        internal void SetDouble(int i, double value) {
	        pdApiEntry1(760, PD_TYPE_SINT, 0, i);
            try
            {

                if (_isRead)
                {
                    if (IsColumnUpdatable(i))
                    {
                        m_dataWrappers[i].SetDoubleValueChecked(value);
                    }
                    else
                    {
                        throw ADP.ColumnNotUpdatable("");
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                 pdApiExit(760);
            }
        }

    public U2Double GetU2Double(int i) 
    {
        // A null is accepted for Double, U2DecimalFloat and U2Real370 wrappers. A non-null value
        // goes through DoubleValue, so decimal-float and Real370 values also come back as doubles.
        pdApiEntry1(644, PD_TYPE_SINT, 0, i);

        try
        {
            if (_isRead)
            {
                if ((i < 0) || (i >= m_sqlddPrefOutput.numVals))
                {

                    throw new IndexOutOfRangeException();

                }
                if (IsDBNull(i))
                {
                    if ((m_dataWrappers[i].DWType == DWTypes.Double) || 
                        (m_dataWrappers[i].DWType == DWTypes.U2DecimalFloat) || 
                        (m_dataWrappers[i].DWType == DWTypes.U2Real370))
                    {

                        return U2Double.Null;

                    }
                    else
                    {
                        throw ADP.InvalidCast();
                    }
                }
                else
                {
                    return new U2Double(m_dataWrappers[i].DoubleValue);

                }
            }
            else
            {
                throw ADP.DataReaderNoData();
            }
        }
        finally
        {
            pdApiExit(644);
        }

    }

    internal void SetU2Double(int i, U2Double value) {
        pdApiEntry1(746, PD_TYPE_SINT, 0, i);
        try
        {

            if (_isRead)
            {
                if (IsColumnUpdatable(i))
                {
                    m_dataWrappers[i].SetU2DoubleValueChecked(value);
                }
                else
                {
                    throw ADP.ColumnNotUpdatable("");
                }
            }
            else
            {
                throw ADP.DataReaderNoData();
            }
        }
        finally
        {
             pdApiExit(746);
        }

        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetGuid/*'/>
        /// <param name="i"></param>
        public override Guid GetGuid(int i) 
        {
	        // Every call throws InvalidCast after the trace calls; GUID values are not produced.
	        pdApiEntry1(162, PD_TYPE_SINT, 0, i);
            pdApiExit(162);
            
            throw ADP.InvalidCast();
        }

        internal void SetGuid(int i, Guid value) {
	        pdApiEntry1(762, PD_TYPE_SINT, 0, i);
            pdApiExit(762);
            
            throw ADP.InvalidCast();
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetStringI/*'/>
        /// <param name="i"></param>
        public override string GetString(int i) {
            // Holds the latch like GetValue. On the statement path, XML columns are serialized
            // through their U2Xml value and other columns go through the wrapper's string
            // conversion. On native connections a null column yields string.Empty instead of an
            // exception.
            pdApiEntry1(163, PD_TYPE_SINT, 0, i);
            bool releaseConnectionLatch = false;

            try
            {
                if (_bUseLatch && Connection != null)
                {
                    Connection.GetLatchIfConfigured("U2DataReader.GetString");
                                        releaseConnectionLatch= true;
                }
                if (_isRead) {
                    if (!_bIsU2ServerType)
                    {
                        if ((i < 0) || (i >= m_sqlddPrefOutput.numVals))
                        {

                            throw new IndexOutOfRangeException();

                        }
                        string retVal = null;
                        if ((m_dataWrappers[i].DWType == DWTypes.XmlBytes) ||
                            (m_dataWrappers[i].DWType == DWTypes.XmlStream))
                        {
                            retVal = m_dataWrappers[i].U2XmlValue().GetString();
                        }
                        else
                        {
                            retVal = GetString(i, "GetString");
                        }
                        return retVal;
                    }
                    else {
                        if (U2Helper.IsNativeConnection(Command))
                        {
                            if (m_DataTableReader.IsDBNull(i))
                                return string.Empty;
                            return (m_DataTableReader.GetString(i));
                        }
                        return _mUciResultWrapper.GetUciString(i);
                    }
                }
                else {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                if (Connection != null && releaseConnectionLatch)
                                    Connection.ReleaseLatchIfConfigured("U2DataReader.GetString");
                pdApiExit(163);
            }
        }

        /// <summary>
        /// Passes the caller's name, "GetString" or "GetU2String", through to the wrapper's
        /// conversion.
        /// </summary>
        private string GetString(int i, string calledFrom)
        {
            return m_dataWrappers[i].GetStringValue(calledFrom);
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetU2String/*'/>
        /// <param name="i"></param>
        public U2String GetU2String(int i) {
	        // Any null column gives U2String.Null regardless of type. Other values use the
	        // wrapper's string conversion, with no XML special case.
	        pdApiEntry1(649, PD_TYPE_SINT, 0, i);
            try
            {
                if (_isRead)
                {
                    if ((i < 0) || (i >= m_sqlddPrefOutput.numVals))
                    {

                        throw new IndexOutOfRangeException();

                    }
                    if (IsDBNull(i))
                    {
                        return U2String.Null;
                    }
                    return new U2String(GetString(i, "GetU2String"));
                }
                else {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(649);
            }
        }

        internal void SetString(int i, string value) {
	        pdApiEntry1(767, PD_TYPE_SINT, 0, i);
            try
            {

                if (_isRead)
                {
                    if (IsColumnUpdatable(i))
                    {
                        m_dataWrappers[i].SetStringValueChecked(value);
                    }
                    else
                    {
                        throw ADP.ColumnNotUpdatable("");
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(767);
            }
         }

        internal void SetU2String(int i, U2String value) {
            
	        pdApiEntry1(751, PD_TYPE_SINT, 0, i);
            try
            {

                if (_isRead)
                {
                    if (IsColumnUpdatable(i))
                    {
                    }
                    else
                    {
                        throw ADP.ColumnNotUpdatable("");
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(751);
            }
            
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetTimeI/*'/>
        /// <param name="i"></param>
        public TimeSpan GetTime(int i) 
        {
	        pdApiEntry1(160, PD_TYPE_SINT, 0, i);
            try
            {

                if (_isRead)
                {
                    if (!_bIsU2ServerType)
                    {
                        if ((i < 0) || (i >= m_sqlddPrefOutput.numVals))
                        {

                            throw new IndexOutOfRangeException();

                        }
                        return m_dataWrappers[i].TimeSpanValue;
                    }
                    else
                    {
                        if (U2Helper.IsNativeConnection(Command))
                        {
                            // Native values arrive as DateTime and only hour, minute and second
                            // are kept. 14:05:09.750 on any date becomes 14:05:09, so fractions
                            // and the date are dropped.
                            DateTime d1 = m_DataTableReader.GetDateTime(i);
                            TimeSpan t1 = new TimeSpan(d1.Hour, d1.Minute, d1.Second);
                            return t1;
                        }
                        return _mUciResultWrapper.GetUciTimeSpan(i);
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(160);
            }
            
        }

        internal void SetTime(int i, TimeSpan value) {
	        pdApiEntry1(768, PD_TYPE_SINT, 0, i);
            try
            {
                if (_isRead)
                {
                    if (IsColumnUpdatable(i))
                    {
                        m_dataWrappers[i].SetTimeSpanValueChecked(value);
                    }
                    else
                    {
                        throw ADP.ColumnNotUpdatable("");
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(768);
            }
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetU2Time/*'/>
        /// <param name="i"></param>
        public U2Time GetU2Time(int i) 
        {
	        pdApiEntry1(647, PD_TYPE_SINT, 0, i);

            try
            {

                if (_isRead)
                {
                    if ((i < 0) || (i >= m_sqlddPrefOutput.numVals))
                    {

                        throw new IndexOutOfRangeException();

                    }
                    if (IsDBNull(i))
                    {
                        if (m_dataWrappers[i].DWType == DWTypes.TimeSpan)
                        {

                            return U2Time.Null;

                        }
                        else
                        {
                            throw ADP.InvalidCast();
                        }
                    }
                    else
                    {
                        return new U2Time(m_dataWrappers[i].TimeSpanValue);

                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(647);
            }
            
        }

        internal void SetU2Time(int i, U2Time value) {
	        pdApiEntry1(752, PD_TYPE_SINT, 0, i);
            try
            {

                if (_isRead)
                {
                    if (IsColumnUpdatable(i))
                    {
                        m_dataWrappers[i].SetU2TimeValueChecked(value);
                    }
                    else
                    {
                        throw ADP.ColumnNotUpdatable("");
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(752);
            }
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetTimeSpanI/*'/>
        /// <param name="i"></param>
        public TimeSpan GetTimeSpan(int i) 
        {
	        // Same sources and conversions as GetTime, including the native reduction to hour,
	        // minute and second.
	        pdApiEntry1(191, PD_TYPE_SINT, 0, i);
            try
            {

                if (_isRead)
                {
                    if (!_bIsU2ServerType)
                    {
                        if ((i < 0) || (i >= m_sqlddPrefOutput.numVals))
                        {

                            throw new IndexOutOfRangeException();

                        }
                        return m_dataWrappers[i].TimeSpanValue;
                    }
                    else
                    {
                        if (U2Helper.IsNativeConnection(Command))
                        {
                            DateTime d1 = m_DataTableReader.GetDateTime(i);
                            TimeSpan t1 = new TimeSpan(d1.Hour, d1.Minute, d1.Second);
                            return t1;
                        }
                        return _mUciResultWrapper.GetUciTimeSpan(i);
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(191);
            }
        }

        internal void SetTimeSpan(int i, TimeSpan value) {
	        pdApiEntry1(769, PD_TYPE_SINT, 0, i);
            try
            {
                if (_isRead)
                {
                    if (IsColumnUpdatable(i))
                    {
                        m_dataWrappers[i].SetTimeSpanValueChecked(value);
                    }
                    else
                    {
                        throw ADP.ColumnNotUpdatable("");
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(769);
            }
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetBytes/*'/>
        /// <param name="i"></param>
        /// <param name="dataIndex"></param>
        /// <param name="buffer"></param>
        /// <param name="bufferIndex"></param>
        /// <param name="length"></param>
        public override long GetBytes(int i, long dataIndex, byte[] buffer, int bufferIndex, int length) {
            // Follows the IDataRecord.GetBytes convention: a null buffer returns the column's
            // total length; otherwise up to length bytes from dataIndex are copied to buffer at
            // bufferIndex. Checks run in this order: closed, no row, DB null (InvalidCast),
            // dataIndex above Int32.MaxValue, then negative bufferIndex or length. All of them run
            // before the latch is taken.
            pdApiEntry1(168, PD_TYPE_STRING, 0, "i = " + i.ToString() + "; dataIndex = " + dataIndex.ToString() + "; buffer = " + ((buffer == null) ? null : buffer.ToString()) + "; bufferIndex = " + bufferIndex.ToString() + "; length = " + length.ToString());

            bool releaseConnectionLatch = false;
                        
            try
            {
                if (IsClosed) {
                    throw ADP.DataReaderNoData();
                }
                // don't check _isRead or GetSchemaTable consistency
                if (!_isRead) {
                            throw ADP.DataReaderNoData();
                        }
                if (IsDBNull(i))
                {
                        throw ADP.InvalidCast();
                }

                if (dataIndex > Int32.MaxValue) {
                    throw ADP.InvalidSourceBufferIndex(0, dataIndex);
                }
                if (bufferIndex < 0) {
                    throw ADP.ArgumentOutOfRange("bufferIndex");
                }
                if (length < 0) {
                    throw ADP.ArgumentOutOfRange("length");
                }

                if (_bUseLatch && Connection != null)
                {
                    Connection.GetLatchIfConfigured("U2DataReader.GetBytes");

                    releaseConnectionLatch = true;
                }
                if (!_bIsU2ServerType)
                {
                    if ((i < 0) || (i >= m_sqlddPrefOutput.numVals))
                    {
                        
                        throw new IndexOutOfRangeException();
                        
                    }
                    // Binary streams, byte columns and row ids are read through a U2Blob and XML
                    // types through a U2Xml. Any other wrapper type throws InvalidCast.
                    if ((m_dataWrappers[i].DWType == DWTypes.BinaryStream) ||
                        (m_dataWrappers[i].DWType == DWTypes.Bytes) ||
                        (m_dataWrappers[i].DWType == DWTypes.RowId))
                    {

                        U2Blob u2Blob = m_dataWrappers[i].U2BlobValue();

                        // Outside SequentialAccess the LOB is asked to cache its data; under
                        // SequentialAccess it is read without that request.
                        if (!IsBehavior(CommandBehavior.SequentialAccess))
                        {
                            u2Blob.RequestCacheData();
                        }
                            
                        if (buffer == null)
                        {
                            return u2Blob.Length;
                        }
                        else
                        {

                            // A zero length returns 0 without touching the LOB, whatever dataIndex
                            // is.
                            if (length == 0) return 0;

                            return u2Blob.GetBytes(dataIndex, buffer, bufferIndex,length);
                        }

                    } 

                    else if ((m_dataWrappers[i].DWType == DWTypes.XmlStream) ||
                        (m_dataWrappers[i].DWType == DWTypes.XmlBytes))
                    {
                        U2Xml u2Xml = m_dataWrappers[i].U2XmlValue();

                        if (!IsBehavior(CommandBehavior.SequentialAccess))
                        {
                            u2Xml.RequestCacheData();
                        }
                            
                        if (buffer == null)
                        {
                            return u2Xml.Length;
                        }
                        else
                        {

                            if (length == 0) return 0;

                            return u2Xml.GetBytes(dataIndex, buffer, bufferIndex,length);
                        }

                    } 

                    else 
                    {
                        throw ADP.InvalidCast();
                    }

                }
                else
                {
                    // U2 servers hand the whole request, with every argument, to the UCI result.
                    return _mUciResultWrapper.GetUciBytes(i, dataIndex, buffer, bufferIndex, length);

                }
            }
            finally
            {
                if ((Connection != null) && releaseConnectionLatch)
                    Connection.ReleaseLatchIfConfigured("U2DataReader.GetBytes");
                pdApiExit(168);
                
            }
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetU2Binary/*'/>
        /// <param name="i"></param>
        private U2Binary GetU2Binary(int i) {
	        pdApiEntry1(650, PD_TYPE_SINT, 0, i);

            try
            {

                if (_isRead)
                {
                    if ((i < 0) || (i >= m_sqlddPrefOutput.numVals))
                    {

                        throw new IndexOutOfRangeException();

                    }
                }
                throw ADP.DataReaderNoData();
            }
            finally
            {
                pdApiExit(650);
            }
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetU2RowId/*'/>
        /// <param name="i"></param>
        public U2RowId GetU2RowId(int i) {
	        // Only RowId wrappers qualify, and the type is tested before the null check. A null
	        // row-id column returns U2RowId.Null, while a null column of any other type throws
	        // InvalidCast.
	        pdApiEntry1(1105, PD_TYPE_SINT, 0, i);
            try
            {

                if (_isRead)
                {
                    if (m_dataWrappers[i].DWType == DWTypes.RowId)
                    {
                        if (IsDBNull(i))
                        {
                            return U2RowId.Null;
                        }
                        return new U2RowId(m_dataWrappers[i].GetBytesValue());
                    }                    
                    else
                    {
                        throw ADP.InvalidCast();
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(1105);
            }
        }

        internal void SetBytes(int i, byte[] value) {
            pdApiEntry1(739, PD_TYPE_SINT, 0, i);
            try
            {
                if (_isRead)
                {
                    if (IsColumnUpdatable(i))
                    {
                    }
                    else
                    {
                        throw ADP.ColumnNotUpdatable("");
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                 pdApiExit(739);
            }
        }

        internal void SetU2Binary(int i, U2Binary value) {
	        pdApiEntry1(742, PD_TYPE_SINT, 0, i);
            try
            {

                if (_isRead)
                {
                    if (IsColumnUpdatable(i))
                    {
                    }
                    else
                    {
                        throw ADP.ColumnNotUpdatable("");
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(742);
            }
         }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetChars/*'/>
        /// <param name="i"></param>
        /// <param name="dataIndex"></param>
        /// <param name="buffer"></param>
        /// <param name="bufferIndex"></param>
        /// <param name="length"></param>
        public override long GetChars(int i, long dataIndex, char[] buffer, int bufferIndex, int length)
        {
            
            // Same conventions and check order as GetBytes, for character data read through a
            // U2Clob; CharacterStream and String wrappers qualify. The latch is taken only on the
            // statement path, after the range check.
            pdApiEntry1(167, PD_TYPE_STRING, 0, "i = " + i.ToString() + "; dataIndex = " + dataIndex.ToString() + "; buffer = " + ((buffer == null) ? null : buffer.ToString()) + "; bufferIndex = " + bufferIndex.ToString() + "; length = " + length.ToString());
                        
            bool releaseConnectionLatch = false;
            
            try
            {
                if (IsClosed) {
                    throw ADP.DataReaderNoData();
                }
                // don't check _isRead or GetSchemaTable consistency
                if (!_isRead) {
                    throw ADP.DataReaderNoData();
                }
                if (IsDBNull(i))
                {
                    throw ADP.InvalidCast();
                }
                if (dataIndex > Int32.MaxValue) 
                {
                    throw ADP.InvalidSourceBufferIndex(0, dataIndex);
                }
                if (bufferIndex < 0) 
                {
                    throw ADP.ArgumentOutOfRange("bufferIndex");
                }
                if (length < 0) 
                {
                    throw ADP.ArgumentOutOfRange("length");
                }
                if (!_bIsU2ServerType)
                {
                    if ((i < 0) || (i >= m_sqlddPrefOutput.numVals))
                    {

                        throw new IndexOutOfRangeException();
                    }
                    if (_bUseLatch && Connection != null)
                    {
                        Connection.GetLatchIfConfigured("U2DataReader.GetChars");
                        releaseConnectionLatch = true;
                    }
                    if ((m_dataWrappers[i].DWType == DWTypes.CharacterStream) ||
                        (m_dataWrappers[i].DWType == DWTypes.String))
                    {

                        U2Clob u2Clob = m_dataWrappers[i].U2ClobValue();

                        if (!IsBehavior(CommandBehavior.SequentialAccess))
                        {  
                            u2Clob.RequestCacheData();
                        }
                    
                        if (buffer == null)
                        {
                            return u2Clob.Length;
                        }
                        else
                        {
                           
                            if (length == 0) return 0;

                            return u2Clob.GetChars(dataIndex, buffer, bufferIndex,length);
                        }

                    } 

                    else 
                    {
                        throw ADP.InvalidCast();
                    }

                }
                else
                {
                    return _mUciResultWrapper.GetUciChars(i, dataIndex, buffer, bufferIndex, length);
                }
            }

            finally
            {
                if ((Connection != null) && releaseConnectionLatch)
                        Connection.ReleaseLatchIfConfigured("U2DataReader.GetChars");
                pdApiExit(167);
                
            }
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetXmlReader/*'/>
        /// <param name="column"></param>
        public XmlReader GetXmlReader (int column)
        {
            // Range-checks the column against whichever source is in use, then asks the internal
            // overload for a non-SAX reader that does not close this data reader.
            pdApiEntry1(296, PD_TYPE_SINT, 0, column);
            try
            {
                if (_isRead)
                {
                    if (!_bIsU2ServerType)
                    {
                        if ((column < 0) || (column >= m_sqlddPrefOutput.numVals))
                        {

                            throw new IndexOutOfRangeException();
                        }
                    }
                    else
                    {
                        if (U2Helper.IsNativeConnection(Command))
                        {
                            if ((column < 0) || (column >= m_DataTableReader.FieldCount))
                            {

                                throw new IndexOutOfRangeException();
                            }
                        }
                        else if ((column < 0) || (column >= _mUciResultWrapper.FieldCount))
                        {

                            throw new IndexOutOfRangeException();
                        }
                    }
                    return GetXmlReader(column, false, false);
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(296);
            }
        }

        internal void SetChars(int i, char[] value) {
            pdApiEntry1(741, PD_TYPE_SINT, 0, i);
            try
            {
                if (_isRead)
                {
                    if (IsColumnUpdatable(i))
                    {
                        m_dataWrappers[i].SetCharsValueChecked(value);
                    }
                    else
                    {
                        throw ADP.ColumnNotUpdatable("");
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                 pdApiExit(741);
            }
        }

        // Users should use the public XmlReader GetXmlReader(int).
        internal XmlReader GetXmlSaxReader (int i)
        {
            // Asks the internal overload for its SAX variant without closing this reader.
            pdApiEntry(383);
            
            XmlReader r= GetXmlReader(i,true, false);
            pdApiExit(383);
            
            return r;
        }
        /// <summary>
        /// A closed reader, no current row or a DB null column all throw DataReaderNoData. On the
        /// statement path, byte-array columns are streamed through U2Stream into a U2XmlTextReader;
        /// other columns go through a U2TextReader. bCloseDR is passed on to the stream or text
        /// reader.
        /// </summary>
        internal XmlReader GetXmlReader (int column, bool bSax, bool bCloseDR)
        {
            pdApiEntry(457);
            
                XmlReader r= null;

                if ((_isClosed) || (!_isRead) || (IsDBNull(column))) {
                throw ADP.DataReaderNoData();
                }
                if (!_bIsU2ServerType)
                {
                    // GetU2Type reports BigInt for every column, so only a byte[] field type
                    // selects the stream branch.
                    if (((GetFieldType(column) == typeof(System.Byte[])) ||
                        (GetU2Type(column) == U2Type.Xml))) 
                    {
                        pdTraceCodePath(5);
                        r= new U2XmlTextReader(
                            new U2Stream(this, column, bCloseDR, m_dataWrappers[column].IsXml));
                    }
                    else
                    {
                        U2TextReader twReader= new U2TextReader(this, column, bCloseDR);
                        if (bSax == false) {
                            pdTraceCodePath(10);
                            r= new U2XmlTextReader(twReader);	
                        }
                        else {
                            pdTraceCodePath(15);
                        }
                    }
                }
                else
                {
                    // GetValues with a one-slot array fills only slot 0, and that value must be a
                    // byte array for the cast to succeed.
                    Object[] obj= new Object[1];
                    GetValues(obj);
                    r = new U2XmlTextReader(new U2Stream((byte[])obj[0]));
                }
            
            pdApiExit(457);
            return r;
        }

        /// <summary>
        /// Wraps the column in a U2Stream that reads through this reader. bCloseDR is handed to the
        /// stream, and the wrapper's IsXml flag tells the stream whether the data is XML.
        /// </summary>
        internal Stream GetStream(int i, bool bCloseDR) {
            pdApiEntry(407);
            try
            {
                if (this.IsClosed || (!_isRead)) {
                    throw ADP.DataReaderNoData();
                }
                return new U2Stream(this, i, bCloseDR, m_dataWrappers[i].IsXml);
            }
            finally
            {
                pdApiExit(407);
            }
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetStreamI/*'/>
        /// <param name="column"></param>
        public Stream GetStream(int column) {
            
            if (_isRead)
            {
                if ((column < 0) || (column >= m_sqlddPrefOutput.numVals))
                {

                    throw new IndexOutOfRangeException();

                }
            }
            throw ADP.DataReaderNoData();
        }

        //Methods for LOB
        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetU2Xml/*'/>
        /// <param name="column"></param>
        internal U2Xml GetU2Xml(int column) {
            // Copies the wrapper's test flag onto the returned U2Xml. When the value is not null,
            // it is registered so the next Read or Dispose marks it out of scope.
            pdApiEntry1(654, PD_TYPE_SINT, 0, column);
            U2Xml returnVal;
            if (_isRead)
            {
                if ((column < 0) || (column >= m_sqlddPrefOutput.numVals))
                {

                    throw new IndexOutOfRangeException();

                }

                returnVal = m_dataWrappers[column].U2XmlValue();
                returnVal.m_testFlag= m_dataWrappers[column].m_testFlag;
                if (!returnVal.IsNull)
                {
                    AddDb2LobObjectToList(column, returnVal);
                }
            }
            else
            {
                throw ADP.DataReaderNoData();
            }
            pdApiExit(654);
            return returnVal;
        }
        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetU2Xml/*'/>
        /// <param name="column"></param>
        internal U2Xml GetU2XmlForReturn(int column) {
            // Same as GetU2Xml, except that the value is asked to cache its data before being
            // returned and the test flag is not copied.
            pdApiEntry1(654, PD_TYPE_SINT, 0, column);
            U2Xml returnVal;
            if (_isRead)
            {
                if ((column < 0) || (column >= m_sqlddPrefOutput.numVals))
                {

                    throw new IndexOutOfRangeException();

                }

                returnVal = m_dataWrappers[column].U2XmlValue();
                returnVal.RequestCacheData();
                if (!returnVal.IsNull)
                {
                    AddDb2LobObjectToList(column, returnVal);
                }
            }
            else
            {
                throw ADP.DataReaderNoData();
            }
            pdApiExit(1282);
            return returnVal;
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/SetU2Xml/*'/>
        /// <param name="column"></param>
        /// <param name="value"></param>
        internal void SetU2Xml(int column, U2Xml value)
        {
            pdApiEntry1(755, PD_TYPE_SINT, 0, column);
            try
            {
                if (_isRead && !IsColumnUpdatable(column))
                {
                    throw ADP.ColumnNotUpdatable("");
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(755);
            }
            
        }

        internal U2Blob GetU2Blob(int i) 
        {
            pdApiEntry1(1225, PD_TYPE_SINT, 0, i);
            U2Blob returnVal= null;
            try
            {

                if (_isRead)
                {
                    if ((i < 0) || (i >= m_sqlddPrefOutput.numVals))
                    {

                        throw new IndexOutOfRangeException();

                    }
                }
                else
                { 
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(1225);
            }
            return returnVal;
        }
        internal U2Clob GetU2Clob(int i) {
            pdApiEntry1(1226, PD_TYPE_SINT, 0, i);
            U2Clob returnVal= null;
            try
            {
                if (_isRead)
                {

                    if ((i < 0) || (i >= m_sqlddPrefOutput.numVals))
                    {

                        throw new IndexOutOfRangeException();

                    }
                }
                else
                { 
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(1226);
            }
            return returnVal;
        }

        /// <summary>
        /// Creates the command on the connection on first use. Later calls clear its text and
        /// parameters, so each caller starts from an empty command. An attached connection is
        /// required.
        /// </summary>
        internal U2Command GetCachedXmlSchemaCommand()
        {
            if (_xmlSchemaCommand == null)
            {
                _xmlSchemaCommand= Connection.CreateCommand();
            }
            else
            {
                _xmlSchemaCommand.CommandText= String.Empty;
                _xmlSchemaCommand.Parameters.Clear();
            }
            return _xmlSchemaCommand;
        }

        /// <summary>
        /// Casts the shared helper's result to XmlSchemaSet. All three overloads pass true for
        /// bSchemaSet.
        /// </summary>
        internal XmlSchemaSet GetXmlSchemaSet(int column)
        {
            pdApiEntry1(631, PD_TYPE_SINT, 0, column);
            XmlSchemaSet retVal= (XmlSchemaSet)GetXmlSchemaSetOrCollection(column, true);            
            pdApiExit(631);
            return retVal;
        }

        internal XmlSchemaSet GetXmlSchemaSet(Int64 xsrObjectId)
        {
            pdApiEntry1(632, PD_TYPE_STRING, 0, xsrObjectId.ToString());
            XmlSchemaSet retVal= (XmlSchemaSet)GetXmlSchemaSetOrCollection(xsrObjectId, true);            
            pdApiExit(632);
            return retVal;
        }

        internal XmlSchemaSet GetXmlSchemaSet(U2XsrObjectId xsrObjectId)
        {
            pdApiEntry1(633, PD_TYPE_STRING, 0, xsrObjectId.Value.ToString());
            XmlSchemaSet retVal= (XmlSchemaSet)GetXmlSchemaSetOrCollection(xsrObjectId, true);            
            pdApiExit(633);
            return retVal;
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetU2XsrObjectId/*'/>
        /// <param name="column"></param>
        internal U2XsrObjectId GetU2XsrObjectId(int column)
        {
            // A null column gives an empty U2XsrObjectId only when the wrapper type is Int64; any
            // other null throws InvalidCast. Non-null values come from GetInt64.
            pdApiEntry1(637, PD_TYPE_SINT, 0, column);

            try
            {

                if (_isRead)
                {
                    if ((column < 0) || (column >= m_sqlddPrefOutput.numVals))
                    {

                        throw new IndexOutOfRangeException();
                    }
                    if (IsDBNull(column))
                    {
                        if (m_dataWrappers[column].DWType == DWTypes.Int64)
                        {
                            pdTraceCodePath(10);
                            return new U2XsrObjectId();
                        }
                        else
                        {
                            throw ADP.InvalidCast();
                        }
                    }
                    else
                    {
                        pdTraceCodePath(15);
                        return (new U2XsrObjectId(GetInt64(column)));
                    }
                }
                else
                {
                    throw ADP.DataReaderNoData();
                }
            }
            finally
            {
                pdApiExit(637);
            }
            
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetXmlSchemaSetOrCollection/*'/>
        /// <param name="col"></param>
        /// <param name="bSchemaSet"></param>
        private Object GetXmlSchemaSetOrCollection(int col, Boolean bSchemaSet)
        {
                return null;
        }

        private Object GetXmlSchemaSetOrCollection(Int64 id, Boolean bSchemaSet)
        {

            // Not supported on U2 servers or on the DB2_390 server type. Otherwise a positive id
            // is looked up through the connection and any other id returns null: id 0 or -5 gives
            // null without a server call.
            pdFncEntry2(652, 
                PD_TYPE_STRING, 0, id.ToString(),
                PD_TYPE_BOOL,0, bSchemaSet);
            if (_bIsU2ServerType)
            {
                throw ADP.NotSupported();  //IF010 NonMT Fix
            }
            if (Connection.eServerType != U2ServerTypes.DB2_390) {
                Object retval= null;
                if (id > 0)
                {
                    retval= Connection.GetXmlSchemaSetOrCollection(null,null,id, bSchemaSet);
                }
                pdFncExit(652);
                return retval;
            }
            else
            {
                throw ADP.NotSupported();
            }
        }

        private Object GetXmlSchemaSetOrCollection(U2XsrObjectId xsrObjectId, Boolean bSchemaSet)
        {
            // A null id throws InvalidCast and a zero value returns null without a server call.
            // Every other value, negatives included, is looked up through the connection, unlike
            // the Int64 overload.
            pdFncEntry2(653, 
                PD_TYPE_STRING, 0, xsrObjectId.Value.ToString(),
                PD_TYPE_BOOL,0, bSchemaSet);

            if (_bIsU2ServerType)
	        {
		        throw ADP.NotSupported();  //IF010 NonMT Fix
	        }

            if (Connection.eServerType != U2ServerTypes.DB2_390) {
                Object retVal= null;
                if (xsrObjectId.IsNull)
                {
                    throw ADP.InvalidCast();
                }
                if (xsrObjectId.Value != 0) 
                {
                    retVal= Connection.GetXmlSchemaSetOrCollection(null, null, xsrObjectId.Value, bSchemaSet);
                }
                pdFncExit(653);
                return retVal;
            }
            else
            {
                throw ADP.NotSupported();
            }
        }
        // not exposed string "" for now
        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetColAttributeStr/*'/>
        /// <param name="i"></param>
        /// <param name="v3FieldId"></param>
        /// <param name="handler"></param>
        private string GetColAttributeStr(int i, U232.SQL_DESC v3FieldId, U232.HANDLER handler)
        {

            return String.Empty;
            
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/ReadInternal/*'/>
        private bool ReadInternal() {
             
                // Advances to the next row and returns whether one is current. Canceled commands,
                // exhausted results, SchemaOnly, and results without columns return false before
                // any fetch. The chosen path updates _isRead and the m_hasRows cache. The
                // forward-only, native skip-and-limit and UCI paths also apply the m_rowsToSkip
                // and m_rowsToLimit counters.
                bool releaseConnectionLatch = false;
                Task taskPriorityOld = (new TaskCompletionSource<bool>()).Task;
                try {
                    if (_bUseLatch && Connection != null)
                    {
                        Connection.GetLatchIfConfigured("U2DataReader.Read");
                        releaseConnectionLatch= true;
                    }
                    if (IsClosed)
                    {
                        throw DataReaderClosed("Read");
                    }
                    
                    if (((command != null) && command.Canceling) ||
                        (_noMoreResults || IsBehavior(CommandBehavior.SchemaOnly) || 
                        !_isRowReturningResult)) 
                    {
                        return false;
                    }
                    // With SingleRow, once a row has been read every later call returns false.
                    if (IsBehavior(CommandBehavior.SingleRow))
                    {
                        if (_isRead)
                        {
                            return false;
                        }
                    }
                    try {
                        if (!_bIsU2ServerType)
                        {
                            // LOB objects handed out for the previous row are flagged before the
                            // wrappers are overwritten.
                            MarkLobObjectsOutOfScope();
                            if (m_cursorType == U2CursorType.ForwardOnly)
                            {
                                // Worked example with m_rowsToSkip 2: the first pass reads row 1
                                // and leaves 1, the second reads row 2 and leaves 0, and the third
                                // reads row 3 and leaves -1. The loop ends on row 3, so two rows
                                // were skipped. With the default -1 the counter drops to -2 after
                                // one pass, so exactly one row is read.
                                do
                                {
                                    if (m_rowsToLimit == 0)
                                    {
                    	                _isRead = false;
                    	                break; //done fetching
                                    }
                                    // First Read when HasRows has not run: fetch now and fill the
                                    // cache.
                                    if (m_hasRows == -1)
                                    {
                                        if (m_dataBuffer.Fetch())
                                        {
                                            _isRead = m_dataBuffer.GetRowData(m_dataWrappers,
                                            m_dataBuffer.m_outputDD);
                                        }
                                        m_hasRows= (_isRead) ? 1 : 0;
                                    }
                                    else if (m_bFirstRowRetrieved)
                                    {
                                        // Hands out the row that HasRows or FetchPage already
                                        // loaded, without another fetch.
                                        _isRead= true;
                                        m_bFirstRowRetrieved= false;
                                    }
                                    else if (_isRead)
                                    {
                                        // Following rows come from the buffer. Once a row is
                                        // missing, _isRead stays false and later Reads take none
                                        // of these branches.
                                        _isRead = m_dataBuffer.GetRowData(m_dataWrappers,
                                        m_dataBuffer.m_outputDD);
                                    }
                                    //RDS
                                    m_rowsToSkip--;
                                    //isRead set when _isRead (First SR fetch row)
                                    //loop runs again as long as we didn't get a response for all rows and has not reached the NumberOfRows to send.
                                } while ((m_rowsToSkip > -1) && _isRead);

                                //decrement row counter after processing current row.  Work around for 15683
                                if (_isRead)
                                {
                                    // Counts down each delivered row. With m_rowsToLimit 2, two
                                    // Reads succeed and the third sees 0 and returns false. A
                                    // value of -1 is never decremented, so it means no limit.
                                    if (m_rowsToLimit > 0)
                                         m_rowsToLimit--;
                                }
                            }
                            else
                            {
                                // Scrollable cursors walk the current rowset and fetch the next
                                // rowset only when EndOfRowset reports its end. With no current
                                // row, FetchNext starts the next rowset directly.
                                if (!m_bFirstRowRetrieved)
                                {
                                    if (_isRead)
                                    {
                                        if (!m_dataBuffer.EndOfRowset())
                                        {
                                            _isRead = m_dataBuffer.GetRowData(m_dataWrappers,
                                            m_dataBuffer.m_outputDD);
                                        }
                                        else
                                        {
                                            _isRead= (m_dataBuffer.FetchNext());
                                            if (_isRead)
                                            {
                                                _isRead = m_dataBuffer.GetRowData(m_dataWrappers,
                                                m_dataBuffer.m_outputDD);
                                            }
                                        }
                                    }
                                    else 
                                    {
                                        _isRead = m_dataBuffer.FetchNext();
                                        if (_isRead)
                                        {
                                            _isRead = m_dataBuffer.GetRowData(m_dataWrappers,
                                            m_dataBuffer.m_outputDD);
                                        }
                                    }
                                }
                                else
                                {
                                    m_bFirstRowRetrieved= false;
                                    _isRead= true;
                                }
                                // Only the first Read of a result fills the cache on this path.
                                if (m_hasRows == -1)
                                {
                                    m_hasRows= (_isRead) ? 1 : 0;
                                }
                            }
                        }
                        else
                        {
                            if (U2Helper.IsNativeConnection(Command))
                            {
                                // for select with offset and limit of rows, need to fetch one row , to fetch all rows
                                if (command.RowsToSkipAndLimit != null)
                                {
                                    // Both strings are parsed with Convert.ToInt32, so a
                                    // non-numeric entry raises an exception before any row is
                                    // read.
                                    string startRow = command.RowsToSkipAndLimit[0];
                                    int desiredRows = Convert.ToInt32(command.RowsToSkipAndLimit[1]);
                                    int iStartRow = Convert.ToInt32(startRow);

                                    do
                                    {
                                        if (m_rowsToLimit == 0)
                                        {
                                            _isRead = false;
                                            break; //done fetching
                                        }
                                        _isRead = m_DataTableReader.Read();
                                        m_hasRows = (_isRead) ? 1 : 0;
                                        m_rowsToSkip--;
                                    } while ((m_rowsToSkip > -1) && _isRead);
                                    if (_isRead)
                                    {
                                        if (m_rowsToLimit > 0)
                                            m_rowsToLimit--;
                                    }
                                }
                                else
                                {
                                    // Without skip and limit, the native reader is read directly
                                    // and the counters are left untouched.
                                    _isRead = m_DataTableReader.Read();
                                    m_hasRows = (_isRead) ? 1 : 0;
                                    return _isRead;
                                }
                            }
                            else
                            {
                                do
                                {
                                    if (m_rowsToLimit == 0)
                                    {
                                        _isRead = false;
                                        break; //done fetching
                                    }

                                    if (command.IsAsync || command.Connection.m_bIsAsync)
                                    {//If command is async then Asyn ReadRequest is called else Normal Read Request is called
                                        _isRead = _mUciResultWrapper.Fetch(false, true);
                                    }
                                    else
                                    {
                                        _isRead = _mUciResultWrapper.Fetch(false, true);
                                    }
                                    m_hasRows = (_isRead) ? 1 : 0;
                                    m_rowsToSkip--;
                                } while ((m_rowsToSkip > -1) && _isRead);

                                if (_isRead)
                                {
                                    //decrement row counter after processing current row.  Work around for 15683
                                    if (m_rowsToLimit > 0)
                                        m_rowsToLimit--;
                                }
                            }
                        }
                    }
                    catch(Exception e)
                    {
                        // A U2Exception passes through unchanged. A UciException is wrapped in a
                        // U2Exception holding one U2Error with its message and error code and
                        // RETCODE.ERROR. Other exceptions go to U2PoolManager.HandleUnknownErrors.
                        if (e is U2Exception) throw e;
                        else if (e is UciException)
                        {
                            string errorMessage= e.Message;
                            UciException ucie = (UciException)e;
                            U2Exception ucie2 = new U2Exception(new U2ErrorCollection() { new U2Error(errorMessage, Convert.ToString(ucie.ErrorCode), 0) }, RETCODE.ERROR, errorMessage, e);
                            throw ucie2;
                        }
                        else
                            U2PoolManager.HandleUnknownErrors("U2DataReader.Read()",e,true);
                    }
                    GC.KeepAlive(this);

                    return _isRead;
                }
                finally
                {
                    // Releases only a latch taken at the top, even when an exception escapes.
                    U2Trace.FncData(106, 900, _isRead);
                    if (Connection != null && releaseConnectionLatch)
                        Connection.ReleaseLatchIfConfigured("U2DataReader.Read");
                }
            
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/Read/*'/>
        public override bool Read() {
            return ReadInternal();
        }
        // upon any next results this has to be set to -1;
        internal bool HasKeysForValuesConcurrency
        {
            // Computed once. When the column-info descriptor reports keys, the answer is 1 unless
            // some key column cannot be used in a WHERE clause, in which case it is 0. If the
            // descriptor reports no keys, the cache stays -1 and false is returned each time. A
            // column-info descriptor (sqlddDefColInfo throws otherwise) and built metadata are
            // required.
            get
            {

                if (m_hasKeysForValuesConcurrency == -1 && sqlddDefColInfo.HasKeys)
                {
                    m_hasKeysForValuesConcurrency= 1;
                    for (int i= FieldCount - 1; i >= 0; i--)
                    {
                        if (metadata[i].isKeyColumn &&
                            !metadata[i].ColumnCanBeUsedInWhereClause)
                        {
                            m_hasKeysForValuesConcurrency = 0;
                            break;
                        }
                    }
                }
                return m_hasKeysForValuesConcurrency == 1;
            }
        }
        // will not work on forward only cursors due to deletion fetch algo.
        internal bool Fetch(FetchDirection direction, long offset, out bool isDeleted)
        {
            // Scrollable positioning used by HasRows and by callers with a non-forward cursor.
            // Under SequentialAccess only one successful fetch is allowed. Deleted rows found
            // after the fetch are either skipped, by stepping again in the direction of travel, or
            // returned with isDeleted true when skipping is off.
            RETCODE retc  = RETCODE.SUCCESS;
            pdFncEntry2(732, 
                PD_TYPE_STRING, 0, direction.ToString(),
                PD_TYPE_STRING, 0, offset.ToString());
            isDeleted= false;
            try
            {

                if (IsClosed)
                {
                    throw DataReaderClosed("Read");
                }
                if (((command != null) && command.Canceling) ||
                    (_noMoreResults || IsBehavior(CommandBehavior.SchemaOnly) || 
                    !_isRowReturningResult)) 
                {
                    return false;
                }
                if (IsBehavior(CommandBehavior.SequentialAccess))
                {
                    if (_isRead)
                    {
                        return false;
                    }
                }
                switch(direction)
                {
                    case FetchDirection.First :
                        _isRead= m_dataBuffer.FetchScroll(FetchType.First, 0, 1);
                        break;
                    case FetchDirection.Last :
                        _isRead= m_dataBuffer.FetchScroll(FetchType.Last, 0, 1);
                        break;
                    case FetchDirection.Next :
                        _isRead= m_dataBuffer.FetchNext();
                        break;
                    case FetchDirection.Previous :
                        _isRead= m_dataBuffer.FetchPrevious();
                        break;
                    case FetchDirection.Relative :
                        _isRead= m_dataBuffer.FetchRelative(offset);
                        break;
                    case FetchDirection.Absolute :
                        // Absolute offsets are 1-based and FetchScroll positions 0-based, so
                        // Absolute 1 asks for position 0 and Absolute 10 for position 9.
                        _isRead= m_dataBuffer.FetchScroll(FetchType.Absolute, offset-1, 1);
                        break;
                }

                if (m_hasRows == -1 && _isRead)
                {
                    m_hasRows= 1;
                }

                //Unfortunant loop is here to allow us to skip deleted rows
                while (_isRead)
                {
                    U2DataDescriptor outputDD;

                    // Rows added through the cursor are described by the buffer's inserted-rows
                    // descriptor instead of the output descriptor.
                    if (! m_dataBuffer.IsAddedRow)
                    {
                        outputDD = m_dataBuffer.m_outputDD;
                    }
                    else
                    {
                        outputDD = m_dataBuffer.InsertedRowsDD;
                    }

                    // Reset before GetRowData, so the flag reflects only the row being loaded now.
                    m_dataBuffer.IsDeletedRow= false;
                    _isRead = m_dataBuffer.GetRowData(m_dataWrappers, outputDD);

                    isDeleted= m_dataBuffer.IsDeletedRow;
                    if (!isDeleted)
                    {
                        // A live row was found: prepare the wrappers for this cursor type and stop
                        // looking.
                        m_dataWrappers.InitForResultSet(m_cursorType);
                        break;
                    }

                    if (m_skipDeleted) 
                    {
                        pdFncData1(732, 95,
                            PD_TYPE_SINT, 0, m_dataBuffer.RowSetSize);
                        if (m_dataBuffer.RowSetSize != 1)
                        {
                            ADP.TraceException(new Exception("Current skip deleted logic only works with rowsetsize == 1"));
                        }
                        // First, Next and Relative step forward with FetchNext; Last and Previous
                        // step back. Absolute follows the sign of the offset, so offset 5 steps
                        // forward and -5 steps back. The loop repeats until a live row is found or
                        // a fetch fails.
                        switch(direction) 
                        {
                            case FetchDirection.First :
                            case FetchDirection.Next :
                            case FetchDirection.Relative :
                                _isRead= m_dataBuffer.FetchNext();
                                break;
                            case FetchDirection.Absolute :
                                if (offset >= 0)
                                {
                                    _isRead= m_dataBuffer.FetchNext();
                                }
                                else
                                {
                                    _isRead= m_dataBuffer.FetchPrevious();
                                }
                                break;
                            case FetchDirection.Last :
                            case FetchDirection.Previous :
                                _isRead= m_dataBuffer.FetchPrevious();
                                break;
                        }
                        continue;
                    }
                    break;
                }
                //Method ends
                pdFncData1(732, 100,
                    PD_TYPE_BOOL, 0, isDeleted);
                GC.KeepAlive(this);
                return _isRead;
            }
            finally
            {
                pdFncExitRC(732, (int)retc);
            }
        }

        // How many bytes will _isread return?  for the lr, where there is no IRD
        // there can never be meta data
        internal int GuessRowSize()
        {
            int rowSize= 0;

            if (m_outputDD != null)
            {
                return rowSize;
            }
            return rowSize;
        }

        // otherwise _isread returns garbage and conrols whether _isread is true
        internal bool FetchPage(int startRow, int numRows)
        {
            // Positions a fresh result at startRow and preloads one row so the next Read returns
            // it. Scrollable cursors fetch a page of numRows rows, at most 32767. Forward-only
            // cursors skip rows in the buffer instead.
            pdFncEntry2(1072,
                    PD_TYPE_SINT, 0, startRow,
                    PD_TYPE_SINT, 0, numRows);
            pdFncData3(1072, 10,
                    PD_TYPE_SINT, 0, m_hasRows,
                    PD_TYPE_BOOL, 0, m_bFirstRowRetrieved,
                    PD_TYPE_BOOL, 0, _isRead);
            if ((m_hasRows != -1) || (m_bFirstRowRetrieved) || (_isRead))
            {
                ADP.TraceException(new Exception("U2DataReader not in expected state."));
            }
            bool bRowDataRetrieved;
            if (m_cursorType != U2CursorType.ForwardOnly)
            {
                // numRows 0 means the page is sized from GuessRowSize. A row size of 100 gives
                // 32767 / 100 = 327 rows; a size of 0 gives 0, which is raised to 1.
                if (numRows == 0)
                {
                    int rowSize = GuessRowSize();
                    numRows = (rowSize > 0) ? 32767 / rowSize : 0;
                    if (numRows == 0)
                    {
                        numRows = 1;
                    }
                }
                // Larger requests are capped, so 50000 becomes 32767.
                if (numRows > 32767)
                {
                    numRows = 32767;
                }
                bRowDataRetrieved = m_dataBuffer.FetchPage(startRow, numRows);
            }
            else
            {
                bRowDataRetrieved = m_dataBuffer.SkipRowData(startRow);
            }

            if (bRowDataRetrieved)
            {
                m_bFirstRowRetrieved = m_dataBuffer.GetRowData(m_dataWrappers,
                   m_dataBuffer.m_outputDD);
                // The loaded row waits in the wrappers, flagged by m_bFirstRowRetrieved. _isRead
                // stays false until Read hands the row out.
                _isRead = false;
            }
            m_hasRows = (m_bFirstRowRetrieved) ? 1 : 0;
            pdFncExit1(1072, 0, PD_TYPE_SINT, 0, m_hasRows);
            return (m_hasRows > 0);
        }
        /// <summary>
        /// Must run once after construction. It sizes the wrapper collection to FieldCount and, for
        /// a result with columns, sets _isRowReturningResult; without that flag Read and HasRows
        /// return false. A result with no columns moves straight on through NextResult.
        /// </summary>
        internal void FirstResult() 
        {
            pdFncEntry(101);
            
            
            int fc= FieldCount;
            m_dataWrappers.Length= fc;

            if (fc == 0)
            {
                NextResult();
            }
            else
            {
                _isRowReturningResult= true;
            }
            pdFncExit(101);
            
        }

        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/NextResult/*'/>
        public override bool NextResult() {
            // Clears the per-result state (row flag, name lookup, metadata, cached schema and the
            // HasRows cache) before looking for another result. The HasRows cache is reset even
            // when the reader turns out to be closed.
            pdFncEntry(102);
            RETCODE retc  = RETCODE.SUCCESS;
            try
            {

                m_hasRows= -1;
                if (IsClosed) {
                    throw DataReaderClosed("NextResult");
                }
                if ((command != null) && command.Canceling) {
                    return false;
                }
                if (_noMoreResults) {
                    return false;
                }
                _isRead= false;
                _fieldNameLookup = null;
                metadata = null;
                schemaTable= null;

                // Native connections delegate to the DataTableReader. The UCI path marks
                // _noMoreResults and returns false, so later Reads return false. The statement
                // path returns true.
                if (_bIsU2ServerType)
                {//If Next result tables then only we can have further Result tables
                    if (U2Helper.IsNativeConnection(Command))
                    {
                        return m_DataTableReader.NextResult();
                    }
                    _noMoreResults = true;
                    GC.KeepAlive(this);
                    return false;
                }
                if ((retc != RETCODE.SUCCESS) && (retc != RETCODE.SUCCESS_WITH_INFO))
                {
                    return false;
                }
                return true;
            }
            finally
            {
                pdFncExitRC(102, (int)retc);
            }
        }

        internal bool QuerySchemaForKeyInfo
        {
            set
            {
                m_bQrySchemaForKeyInfo= value;
            }
        }
        
        // hide expensive meta data retrieval behind the only accessors code should use - GetSchemaTable works on closed datareaders,
        // just not disposed ones
        internal MetaData[] MetaData {get {
            // Builds metadata on first access through BuildMetaDataInfo and returns the cached
            // array afterwards, until NextResult or Dispose clears it.
            if (metadata == null) {
                BuildMetaDataInfo();
            }
            return metadata;
        }}

        // The backend usually does not include DISPLAYSIZE, PRECISION, and PRECISION in 
        // the IRD.  For this reason GetColumnInfo returns the native type size.  GetField's 
        // method ValueByteLength returns the client side buffer length needed to accommodate 
        // the column's natural or overidden client side data.  So that charactor data
        // can be converted w/no truncation. The ArrayByteLength method of IFLDTYPEINFO 
        // does not return a sufficient value to ensure truncation free character conversion.  
        internal U2DataDescriptor ColumnDDInfo
        {
            get {
                return m_colInfoDD;
            }
        }


        internal void BuildMetaDataInfo() {
        }


        /// <summary>
        /// Builds one MetaData per column for native connections, from the command's
        /// NativeCommandInfo field list and its dictionary attributes. The entries are placed in
        /// this.metadata in field-list order, with each ordinal taken from the DataTableReader.
        /// </summary>
        internal void BuildMetaDataInfoNative()
        {
            int fieldcount = FieldCount;
            MetaData[] metadata = new MetaData[fieldcount];
            bool gettable = IsBehavior(CommandBehavior.KeyInfo);
            String tablename = String.Empty;

            for (int i = 0; i < fieldcount; ++i)
            {
                MetaData md = new MetaData();
                NativeCommandInfo nci = command._cmdWrapper.m_NativeCommandInfo;
                string lFieldName = nci.Fields[i];
                int colordinal= m_DataTableReader.GetOrdinal(lFieldName);
                md.ordinal = colordinal; //No need to +1 as the field count or ordinal returned as per the native data table
                string datatype = m_DataTableReader.GetDataTypeName(colordinal);
                U2SqlType uniSqlType = U2SqlType.SQL_VARCHAR;
                
                // The DataTableReader's type name picks the SQL type: Int32 maps to SQL_INTEGER,
                // DateTime to SQL_DATE, and anything else, String included, to SQL_VARCHAR.
                if (datatype == "Int32")
                {
                    uniSqlType = U2SqlType.SQL_INTEGER;
                }
                else if (datatype == "String")
                {
                    uniSqlType = U2SqlType.SQL_VARCHAR;
                }
                else if (datatype == "DateTime")
                {
                    uniSqlType = U2SqlType.SQL_DATE;
                }
                else
                {
                    uniSqlType = U2SqlType.SQL_VARCHAR;
                }

                #region "Find the Dictionary item"

                // get datatype from the dictionary item.
                U2Attribute colInfo = nci.U2AttributeList.Find(
                    delegate(U2Attribute p)
                    {
                        return p.Name == lFieldName;
                    }
                );

                #endregion
                // The record key field Z_MV_KEY with no dictionary entry becomes a read-only,
                // non-null, unique identity key column of maximum size.
                if (colInfo == null && lFieldName == "Z_MV_KEY")
                {
                    md.typemap = TypeMap.FromU2Type(uniSqlType);
                    md.size = Int32.MaxValue;
                    md.precision = 0;
                    md.scale = 0;
                    md.isAutoIncrement = false;
                    md.isReadOnly = true;
                    md.isIdentity = true;
                    md.isNullable = false;
                    md.isKeyColumn = true;
                    md.isUnique = true;
                }
                else
                {
                    md.typemap = TypeMap.FromU2Type(uniSqlType);
                    // String columns get size and precision 254. Other types take length and
                    // precision from the dictionary attribute.
                    if (datatype == "String")  //Fix for bug 32181 by removing the parsing as it is not required for U2 database (All HB flavors)
                    {
                        md.size = 254;
                        md.precision = 254;
                    }
                    else
                    {
                        md.size = colInfo.MaxLength;
                        md.precision = (ushort)colInfo.Precision;
                    }
                    
                    md.scale = (short)colInfo.Scale;
                    md.isAutoIncrement = false;
                    
                    // A dictionary attribute with LocationInt 1 marks the key column: unique,
                    // non-null and identity, but still writable.
                    if (colInfo.LocationInt == 1)
                    {
                        md.isReadOnly = false;
                        md.isIdentity = true;
                        md.isNullable = false;
                        md.isKeyColumn = true;
                        md.isUnique = true;
                    }
                    else
                    {
                        md.isReadOnly = false;
                        md.isIdentity = false;
                        md.isNullable = true;
                        md.isKeyColumn = false;
                        md.isUnique = false;
                    }

                }

                String fieldName = lFieldName;
                md.isLong = false;
                md.baseColumnName = fieldName;
                // Every column takes its base table name from the command's FileName.
                md.baseTableName = nci.FileName;

                md.baseColumnName = fieldName;
                md.baseTableName = nci.FileName;

                metadata[i] = md; // metadata has an ordinal field
            }


            this.metadata = metadata;
        }
     

        // build metadata from Uci connection (V12.2)
        internal void BuildMetaDataInfoUci()
        {
            // Builds metadata from the UCI result column by column. With KeyInfo, it then marks
            // primary-key columns from the connection's primary-key table.
            pdFncEntry(1323);
            int fieldcount = FieldCount;
            MetaData[] metadata = new MetaData[fieldcount];
            bool gettable = IsBehavior(CommandBehavior.KeyInfo);
            String tablename = String.Empty;

            for (int i = 0; i < fieldcount; ++i)
            {

                MetaData md = new MetaData();
                md.ordinal = _mUciResultWrapper.GetColumnNumber(i);
                U2SqlType uniSqlType = (U2SqlType)_mUciResultWrapper.GetSqlType(i);
                md.typemap = TypeMap.FromU2Type(uniSqlType);
                md.size = _mUciResultWrapper.GetSize(i);
                md.precision = _mUciResultWrapper.GetPrecision(i);
                md.scale = _mUciResultWrapper.GetScale(i);
                md.isAutoIncrement = _mUciResultWrapper.GetAutoInc(i);

                // Non-updatable columns are marked read-only and identity. Identity columns later
                // lose their base names if key rows are found.
                if (_mUciResultWrapper.GetUpdatable(i))
                {
                    md.isReadOnly = false;
                    md.isIdentity = false;
                }
                else
                {
                    md.isReadOnly = true;
                    md.isIdentity = true;
                }

                md.isNullable = _mUciResultWrapper.GetNullable(i);

                String fieldName = _mUciResultWrapper.GetName(i);
                // Schema-name columns are kept writable whatever the UCI updatable flag says.
                if (fieldName == "TABLE_SCHEM" || fieldName == "TABSCHEMA")
                    md.isReadOnly = false;

                // Single quotes are stripped, so 'ORDERS' becomes ORDERS. After the loop,
                // tablename holds the last column's table, and that is the table used for the key
                // lookup below.
                tablename = _mUciResultWrapper.GetTableName(i);
                if (tablename.IndexOf("'") != -1)
                    tablename = tablename.Replace("'", "");

                md.isLong = false;

                md.baseColumnName = fieldName;
                md.baseTableName = tablename;

                metadata[i] = md; // metadata has an ordinal field

            }

            if (metadata.Length > 0)
            {

                DataTable keyinfo = new DataTable();
                String CommandTableName = String.Empty;
                String CommandSchemaName = String.Empty;
                if (IsBehavior(CommandBehavior.KeyInfo))
                {
                    // The schema is the current one, or the first entry of the connection's schema
                    // collection when no current schema is set.
                    string schema = Connection._dbcWrapper._mUciConnectionWrapper.CurrentVSSchema;
                    if (String.IsNullOrEmpty(schema) && Connection._dbcWrapper._mUciConnectionWrapper.SchemaCollection.Count > 0)
                        schema = Connection._dbcWrapper._mUciConnectionWrapper.SchemaCollection[0];
                    keyinfo = Connection._dbcWrapper._mUciConnectionWrapper.GetPrimaryKeyDataTable(schema, tablename);

                    if (keyinfo.Rows.Count > 0)
                    {

                        // Each column is compared against every key row, and a matching
                        // COLUMN_NAME makes it a unique, non-null, writable key. Catalog and
                        // schema names are copied on every pass, so the last key row visited
                        // supplies them.
                        foreach (MetaData d in metadata)
                        {
                            foreach (DataRow dr in keyinfo.Rows)
                            {
                                if (keyinfo.Columns.Contains("TABLE_CATALOG"))
                                {
                                    if (dr["TABLE_CATALOG"] == DBNull.Value)
                                    {
                                        d.baseCatalogName = String.Empty;
                                    }
                                    else
                                        d.baseCatalogName = (String)dr["TABLE_CATALOG"];
                                }
                                else
                                    d.baseSchemaName = String.Empty;

                                if (keyinfo.Columns.Contains("TABLE_SCHEMA"))
                                {
                                    if (dr["TABLE_SCHEMA"] == DBNull.Value)
                                    {
                                        d.baseSchemaName = String.Empty;
                                    }
                                    else
                                        d.baseSchemaName = (String)dr["TABLE_SCHEMA"];
                                }
                                else if (keyinfo.Columns.Contains("TABLE_OWNER"))
                                {
                                    if (dr["TABLE_OWNER"] == DBNull.Value)
                                    {
                                        d.baseSchemaName = String.Empty;
                                    }
                                    else
                                        d.baseSchemaName = (String)dr["TABLE_OWNER"];
                                }
                                else
                                    d.baseSchemaName = String.Empty;

                                if (d.baseColumnName.Equals((String)dr["COLUMN_NAME"]))
                                {
                                    d.isKeyColumn = true;
                                    d.isUnique = true;
                                    d.isNullable = false;
                                    d.isReadOnly = false;
                                }
                            }
                            if (d.isIdentity == true) //the one with ROWID(MV_KEY) must has isIndentity == true
                            {
                                // Identity columns end with empty base column and table names.
                                d.baseColumnName = String.Empty;
                                d.baseTableName = String.Empty;
                            }
                        }
                    }
                    else
                    {
                        // With no primary-key rows, the first column is taken as the key.
                        metadata[0].isKeyColumn = true;
                        metadata[0].isUnique = true;
                        metadata[0].isNullable = false;
                        metadata[0].isReadOnly = false;
                    }
                }
            }

            this.metadata = metadata;
            pdFncExit(1323);
        }

        // create a datatable with the standard columns
        private DataTable NewSchemaTable()
        {
            // Creates the empty schema table with the 18 columns GetSchemaTable fills, reserving
            // room for FieldCount rows.
            DataTable dataTableSchema = new DataTable("SchemaTable");
            
            // minimum capacity that needs to be there is the FieldCount
            dataTableSchema.MinimumCapacity = FieldCount;

            // we can drop generated and gernerationexpression from MetaData
            DataColumnCollection colCollInSchemaTable = dataTableSchema.Columns;
            colCollInSchemaTable.Add(new DataColumn("ColumnName", typeof(string)));
            colCollInSchemaTable.Add(new DataColumn("ColumnOrdinal", typeof(int)));
            colCollInSchemaTable.Add(new DataColumn("ColumnSize", typeof(int)));
            colCollInSchemaTable.Add(new DataColumn("NumericPrecision", typeof(ushort)));
            colCollInSchemaTable.Add(new DataColumn("NumericScale", typeof(short)));
            colCollInSchemaTable.Add(new DataColumn("DataType", typeof(object)));
            colCollInSchemaTable.Add(new DataColumn("ProviderType", typeof(int)));
            colCollInSchemaTable.Add(new DataColumn("IsLong", typeof(bool)));
            colCollInSchemaTable.Add(new DataColumn("AllowDBNull", typeof(bool)));
            colCollInSchemaTable.Add(new DataColumn("IsReadOnly", typeof(bool)));
            colCollInSchemaTable.Add(new DataColumn("IsRowVersion", typeof(bool)));
            colCollInSchemaTable.Add(new DataColumn("IsUnique", typeof(bool)));
            colCollInSchemaTable.Add(new DataColumn("IsKey", typeof(bool)));
            colCollInSchemaTable.Add(new DataColumn("IsAutoIncrement", typeof(bool)));
            colCollInSchemaTable.Add(new DataColumn("BaseSchemaName", typeof(string)));
            colCollInSchemaTable.Add(new DataColumn("BaseCatalogName", typeof(string)));
            colCollInSchemaTable.Add(new DataColumn("BaseTableName", typeof(string)));
            colCollInSchemaTable.Add(new DataColumn("BaseColumnName", typeof(string)));

            return dataTableSchema;
        }
       
        /// <summary>
        /// Given a valid reference to a stmt, returns meta data based upon supplied column numbers
        /// </summary>        
        public DataTable GetSchemaTableNative() 
        {
            // Builds the same 18-column layout as NewSchemaTable and runs BuildMetaDataInfoNative,
            // whose result lands in this.metadata.
            DataTable schemaTable = new DataTable("SchemaTable");  
                      
            // we can drop generated and gernerationexpression from MetaData
            DataColumnCollection colColl = schemaTable.Columns;
            colColl.Add(new DataColumn("ColumnName", typeof(string)));
            colColl.Add(new DataColumn("ColumnOrdinal", typeof(int)));
            colColl.Add(new DataColumn("ColumnSize", typeof(int)));
            colColl.Add(new DataColumn("NumericPrecision", typeof(ushort)));
            colColl.Add(new DataColumn("NumericScale", typeof(short)));
            colColl.Add(new DataColumn("DataType", typeof(object)));
            colColl.Add(new DataColumn("ProviderType", typeof(int)));
            colColl.Add(new DataColumn("IsLong", typeof(bool)));
            colColl.Add(new DataColumn("AllowDBNull", typeof(bool)));
            colColl.Add(new DataColumn("IsReadOnly", typeof(bool)));
            colColl.Add(new DataColumn("IsRowVersion", typeof(bool)));
            colColl.Add(new DataColumn("IsUnique", typeof(bool)));
            colColl.Add(new DataColumn("IsKey", typeof(bool)));
            colColl.Add(new DataColumn("IsAutoIncrement", typeof(bool)));
            colColl.Add(new DataColumn("BaseSchemaName", typeof(string)));
            colColl.Add(new DataColumn("BaseCatalogName", typeof(string)));
            colColl.Add(new DataColumn("BaseTableName", typeof(string)));
            colColl.Add(new DataColumn("BaseColumnName", typeof(string)));

            BuildMetaDataInfoNative();
            DataColumn colName = schemaTable.Columns["ColumnName"];
            DataColumn colOrdinal = schemaTable.Columns["ColumnOrdinal"];
            DataColumn colSize = schemaTable.Columns["ColumnSize"];
            DataColumn colPrecision = schemaTable.Columns["NumericPrecision"];
            DataColumn colScale = schemaTable.Columns["NumericScale"];
            DataColumn colDataType = schemaTable.Columns["DataType"];
            DataColumn colProviderType = schemaTable.Columns["ProviderType"];
            DataColumn colIsLong = schemaTable.Columns["IsLong"];
            DataColumn colAllowNull = schemaTable.Columns["AllowDBNull"];
            DataColumn colReadOnly = schemaTable.Columns["IsReadOnly"];
            DataColumn colIsRowVersion = schemaTable.Columns["IsRowVersion"];
            DataColumn colIsUnique = schemaTable.Columns["IsUnique"];
            DataColumn colIsKey = schemaTable.Columns["IsKey"];
            DataColumn colIsAutoIncrement = schemaTable.Columns["IsAutoIncrement"];
            DataColumn colBaseSchemaName = schemaTable.Columns["BaseSchemaName"];
            DataColumn colBaseCatalogName = schemaTable.Columns["BaseCatalogName"];
            DataColumn colBaseTableName = schemaTable.Columns["BaseTableName"];
            DataColumn colBaseColumnName = schemaTable.Columns["BaseColumnName"];
            return schemaTable;
        }

        /// <summary>
        /// Given a valid reference to a stmt, returns meta data based upon supplied column numbers
        /// </summary>        
        /// <include file='CAPI_DotNet_Overview.xml' path='CAPI_DotNet_Overall/Classes/U2DataReader/Methods/GetSchemaTable/*'/>
        public override DataTable GetSchemaTable() 
        {
            // Returns one row per column describing it. A closed reader throws. An exhausted
            // result returns null, as does a statement result with no descriptor or no columns.
            // Missing metadata is built first: BuildMetaDataInfo on the statement path,
            // UV_NativeProvider or UD_NativeProvider chosen by server type on native connections,
            // and BuildMetaDataInfoUci otherwise.
            pdFncEntry(250);
            
            if (IsClosed)
            {
                throw DataReaderClosed("GetSchemaTable");
            }
            if (_noMoreResults)
            {
                return null;
            }
            if (!_bIsU2ServerType)
            {
                if ((m_sqlddPrefOutput == null) || (m_sqlddPrefOutput.numVals == 0)) {
                    return null;
                }
            }

            // A table built earlier for this result is returned as is.
            if (schemaTable != null)
            {
                return schemaTable;
            }

            DataTable dataTableSchema= NewSchemaTable();

            if (metadata == null)
            {
                if(!_bIsU2ServerType)
                    BuildMetaDataInfo();
                else
                {
                    if (U2Helper.IsNativeConnection(Command))
                    {
                        U2.Data.Client.NativeAccess.NativeProvider nativeProvider = null;
                        if (command.Connection.eServerType == U2ServerTypes.U2_UV)
                            nativeProvider = new U2.Data.Client.NativeAccess.Universe.UV_NativeProvider(command);
                        else if (command.Connection.eServerType == U2ServerTypes.U2_UD)
                            nativeProvider = new U2.Data.Client.NativeAccess.Unidata.UD_NativeProvider(command);

                        nativeProvider.BuildMetaDataInfoNative(this);
                    }
                    else
                        BuildMetaDataInfoUci();
                }
            }

            DataColumn colName = dataTableSchema.Columns["ColumnName"];
            DataColumn colOrdinal = dataTableSchema.Columns["ColumnOrdinal"];
            DataColumn colSize = dataTableSchema.Columns["ColumnSize"];
            DataColumn colPrecision = dataTableSchema.Columns["NumericPrecision"];
            DataColumn colScale = dataTableSchema.Columns["NumericScale"];
            DataColumn colDataType = dataTableSchema.Columns["DataType"];
            DataColumn colProviderType = dataTableSchema.Columns["ProviderType"];
            DataColumn colIsLong = dataTableSchema.Columns["IsLong"];
            DataColumn colAllowNull = dataTableSchema.Columns["AllowDBNull"];
            DataColumn colReadOnly = dataTableSchema.Columns["IsReadOnly"];
            DataColumn colIsRowVersion = dataTableSchema.Columns["IsRowVersion"];
            DataColumn colIsUnique = dataTableSchema.Columns["IsUnique"];
            DataColumn colIsKey = dataTableSchema.Columns["IsKey"];
            DataColumn colIsAutoIncrement = dataTableSchema.Columns["IsAutoIncrement"];
            DataColumn colBaseSchemaName = dataTableSchema.Columns["BaseSchemaName"];
            DataColumn colBaseCatalogName = dataTableSchema.Columns["BaseCatalogName"];
            DataColumn colBaseTableName = dataTableSchema.Columns["BaseTableName"];
            DataColumn colBaseColumnName = dataTableSchema.Columns["BaseColumnName"];

            int numFields= FieldCount;
            pdFncData1(250, 10,
                PD_TYPE_SINT, 0, numFields);

            for (int i= 0; i < numFields; ++i) {
                DataRow r = dataTableSchema.NewRow();

                MetaData metadata = this.metadata[i];

                // The name comes from GetName; every other value comes from the metadata entry
                // with the same index.
                r[colName] = GetName(i);
                r[colOrdinal] = i;  //changed from i+1.  Saw bug # 1903 (array index out of range)
                                    //with List, Net7 
                r[colSize] = metadata.size;
                r[colPrecision] = metadata.precision;
                r[colScale] = metadata.scale;
                r[colDataType] = metadata.typemap._type;
                r[colProviderType] = metadata.typemap._U2Type;
                r[colIsLong] = metadata.isLong;

                r[colAllowNull] = metadata.isNullable;
                r[colReadOnly] = metadata.isReadOnly;
                r[colIsRowVersion] = metadata.isRowVersion;
                r[colIsUnique] = metadata.isUnique;
                r[colIsKey] = metadata.isKeyColumn;
                r[colIsAutoIncrement] = metadata.isAutoIncrement;
                r[colBaseSchemaName] = metadata.baseSchemaName;
                r[colBaseCatalogName]= metadata.baseCatalogName; 
                r[colBaseTableName] = metadata.baseTableName;
                r[colBaseColumnName] = metadata.baseColumnName;
                
                dataTableSchema.Rows.Add(r);
                r.AcceptChanges(); //Set the row state to be unchanged so that subsequent changes to the row (if any) are tracked.
            }
            // Later calls return this table until NextResult or Dispose clears it.
            schemaTable= dataTableSchema;   // cache it

            pdFncExit(250);

            // The whole table, with its schema, is written as XML for the trace. The writer is
            // filled on every call, while PrintOutput emits it only at Info level.
            StringWriter writer= new StringWriter();
            dataTableSchema.WriteXml(writer, XmlWriteMode.WriteSchema, true);
            PrintOutput(writer, "schematable WriteXml");

            return dataTableSchema;
        }

        /// <summary>
        /// Each line is written only when the Info trace condition holds: a separator, the caption,
        /// another separator, then the writer's text.
        /// </summary>
        private static void PrintOutput(TextWriter writer, string caption)
        {
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), "==============================");
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), caption);
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), "==============================");
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), writer.ToString());
        }

        internal void RetrieveKeyInfo(bool needKeyInfo, string schemaName, string tableName) 
        {
                       
        }

        internal void RetrieveKeyInfoFromStatistics(string schemaName, string tableName) 
        {

        }

        /// <summary>
        /// True when the current index name is non-empty, equals indexname, and ordinal is exactly
        /// ncols + 1. ("IX1", "IX1", 3, 2) is true, ("IX1", "IX1", 2, 2) is false, and an empty
        /// current name is always false.
        /// </summary>
        internal static bool SameIndexColumn(string currentindexname, string indexname, int ordinal, int ncols) 
        {
            if (currentindexname.Length == 0)
            {
                return false;
            }
            if ((currentindexname == indexname) && (ordinal == (ncols+1)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Searches without a table filter.
        /// </summary>
        internal int GetOrdinalFromBaseColName(string columnName)
        {
            return GetOrdinalFromBaseColName(columnName, String.Empty);
        }

        /// <summary>
        /// An empty name returns -1. With metadata built, the first column whose base column name
        /// matches wins, and a non-empty tableName must also match the base table name, so a column
        /// ID in ORDERS is not returned when CUSTOMERS is asked for. Without a match it falls back
        /// to GetOrdinal on the result column names.
        /// </summary>
        internal int GetOrdinalFromBaseColName(string columnName, string tableName) 
        {
            if (columnName.Length == 0)
            {
                return -1;
            }
            
            if (metadata != null) {
                int fieldCount= FieldCount;
                for (int i= 0; i < fieldCount; i++)
                {
                    if (metadata[i].baseColumnName != null && columnName == metadata[i].baseColumnName)
                    {
                        if (tableName.Length != 0)
                        {
                            if (tableName == metadata[i].baseTableName)
                            {
                                return i;
                            }
                        }
                        else
                        {
                            return i;
                        }
                    }
                }
            }
            return GetOrdinal(columnName);
        }

        // For DbSchemaTable support
        internal string GetTableNameFromCommandText()
        {
            // Guesses the target table from the command text for schema support. TableDirect
            // returns the text as is. Otherwise the keyword the name follows is located: FROM for
            // queries and any statement containing a SELECT token, INTO for INSERT, the
            // tokenizer's current position for UPDATE, and FROM for DELETE. Unquoted names are
            // uppercased, so "select a from orders where" gives ORDERS.
            if (command == null) {
                return null;
            }
            
            if (command.CommandType == CommandType.TableDirect) {
                return command.CommandText;
            }

            string sql= command.CommandText;
            if (sql.Length == 0)
            {
                return null;
            }
            
            string name;
            CStringTokenizer csTok= new CStringTokenizer();
            csTok.Statement= sql;
            // Do not localize the keywords
            int index;
            if (csTok.StartsWith("select", true))
            {
                index= csTok.FindTokenIndex("from", true);
            }
            else
            {
                index= csTok.FindTokenIndex("select", true);
                if (index != -1)
                {
                    index= csTok.FindTokenIndex("from", true);
                }
                else if (csTok.StartsWith("insert", true))
                {
                    index= csTok.FindTokenIndex("into", true);
                }
                else if (csTok.StartsWith("update", true))
                {
                    index= csTok.CurrentPosition;
                }
                else if (csTok.StartsWith("delete", true))
                {
                    index= csTok.FindTokenIndex("from", true);
                }
                else
                {
                    index= -1;
                }
            } 
            if (index == -1)
            {
                return null;
            }
            // at first, we always assume that the table name is not quoted
            // and then we guess it depending on the situation.
            bool toUpper= true;
            name= csTok.NextToken();
            // An ODBC escape such as {oj ...} is stepped over and the name keeps its case.
            if (name == "{")
            {
                name= csTok.NextToken();
                if (name == "oj")
                {
                    name= csTok.NextToken();
                }
                toUpper= false;
            }
            // A double-quoted name is rebuilt from the tokens up to the closing quote and keeps
            // its case, so "MyTable" stays MyTable.
            if (name == "\"") 
            {
                string tmpName= csTok.NextToken();
                StringBuilder tmpStr= new StringBuilder();
                while (tmpName != null && tmpName != "\"")
                {
                    tmpStr.Append(tmpName);
                    tmpName= csTok.NextToken();
                }

                name= tmpStr.ToString();
                toUpper= false;
            }

            if (toUpper)
            {
                name= name.ToUpper();
            }
            return name;
        }

        /// <summary>
        /// Fills the base table name only for columns that have none. Metadata must already be
        /// built.
        /// </summary>
        internal void SetBaseTableNames(string tabname)
        {
            int fieldcount= metadata.Length;
            for (int i= 0; i < fieldcount ; ++i)
            {
                if (metadata[i].baseTableName == null)
                {
                    metadata[i].baseTableName = tabname;
                    // else we leave it alone (e.g. a base table name found for this column already
                    // in PreProcessResultsAndGetkeyInf)
                }
            }
        }

        // Get Base Table Name for ordinal column
        internal string GetBaseTableName(int ordinal)
        {
            // Adds KeyInfo to the behavior before building missing metadata, so key columns are
            // marked in it. U2 servers build through BuildMetaDataInfoUci whatever the connection
            // kind.
            if (metadata == null)
            {
                commandBehavior |= CommandBehavior.KeyInfo;
                
                if (!_bIsU2ServerType)
                    BuildMetaDataInfo();
                else
                    BuildMetaDataInfoUci();
            }
            if (metadata != null)
            {
                return metadata[ordinal].baseTableName;
            }
            return null;
        }

        // Get Quoted Base Table Name for ordinal column
        internal string GetQuotedQualifiedBaseTableName(int ordinal)
        {
            // Quotes each part: schema SALES and table ORDERS give "SALES"."ORDERS"; with no
            // schema only "ORDERS" is returned. Missing metadata is built through
            // BuildMetaDataInfo after adding KeyInfo.
            if (metadata == null) 
            {
                commandBehavior |= CommandBehavior.KeyInfo;
                BuildMetaDataInfo();
            }
            if (metadata != null) {
                string schemaPrefix;
                if (metadata[ordinal].baseSchemaName != null && metadata[ordinal].baseSchemaName.Length != 0)
                {
                    schemaPrefix= String.Format("\"{0}\".", metadata[ordinal].baseSchemaName);
                }
                else {
                    schemaPrefix= String.Empty;
                }
                return String.Format("{0}\"{1}\"",schemaPrefix, metadata[ordinal].baseTableName);
            }
            return null;
        }

        // strip away the schema if any from the qualified name
        // just get the table name
        // Schemas can be specified in three ways
        //  schema.table  => Table will have a dot at some pos
        //  "schema".table => Table will have a Quote and dot
        // 	"schema.table" => Table will have a Quote then a dot and a quote at the end

        internal static string GetTableNameFromQualifiedName(string QualifiedName)
        {
            // Keeps the text after the last dot, so SALES.ORDERS and "SALES".ORDERS both give
            // ORDERS. A name with no dot, a null name or an empty name returns null.
            if (QualifiedName == null ||  QualifiedName.Length == 0)
                return null;

            // find the last index of '.'
            int index = QualifiedName.LastIndexOf('.');
            if (index !=  -1 && index < QualifiedName.Length)
                return QualifiedName.Remove(0,index+ 1 );
            else
                return null;
        }

        /// <summary>
        /// Field values for ECF_ID_PACK: the category ids, product and component codes, and the bit
        /// positions, which match the literal shifts used inside ECF_ID_PACK.
        /// </summary>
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

        /// <summary>
        /// Packs the four parts into one id: func in the low bits, cat from bit 16, comp from bit
        /// 19, prod from bit 27. For example, NMP_API_ID(1) packs prod 3, comp 84, cat 3 and func 1
        /// into 446889985. A func of 65536 or more would overlap the cat bits.
        /// </summary>
        internal static uint ECF_ID_PACK(uint prod, uint comp, uint cat, uint func)
        {
            return (func | (cat<<16) | (comp<<19) |
                (prod<<27));
        }
        /// <summary>
        /// API ids use the external category and function ids (NMP_FNC_ID) the internal one; both
        /// carry the same product and component codes.
        /// </summary>
        internal static uint NMP_API_ID(uint fnc)
        {
            return (ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_EXTERNAL_API, fnc));
        }
        internal static uint NMP_FNC_ID(uint fnc)
        {
            return (ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_INTERNAL_API, fnc));
        }

        // Wrapper classes for API and Function Tracing.
        internal static void pdApiEntry(uint fnc)
        {
        }
        /// <summary>
        /// The API entry, exit and data helpers that take values pack fnc with NMP_API_ID before
        /// handing those values to U2Trace.
        /// </summary>
        internal static void pdApiEntry1(uint fnc, uint t1, int s1, object d1)
        {
            U2Trace.PDEntry1(NMP_API_ID(fnc), t1, s1, d1);
        }
        internal static void pdApiEntry2(uint fnc, uint t1, int s1, object d1,
            uint t2, int s2, object d2)
        {
            U2Trace.PDEntry2(NMP_API_ID(fnc), t1, s1, d1, t2, s2,d2);
        }
        internal static void pdApiEntry3(uint fnc, uint t1, int s1, object d1,
            uint t2, int s2, object d2, uint t3, int s3, object d3)
        {
            U2Trace.PDEntry3(NMP_API_ID(fnc), t1, s1, d1, t2, s2,d2,
                t3, s3,d3);
        }
        internal static void pdApiEntry4(uint fnc, uint t1, int s1, object d1,
            uint t2, int s2, object d2,
            uint t3, int s3, object d3,
            uint t4, int s4, object d4)
        {
            U2Trace.PDEntry4(NMP_API_ID(fnc), t1, s1, d1, t2, s2,d2,
                t3, s3, d3, t4, s4, d4);
        }
        internal static void pdApiEntry5(uint fnc, uint t1, int s1, object d1,
            uint t2, int s2, object d2,
            uint t3, int s3, object d3,
            uint t4, int s4, object d4,
            uint t5, int s5, object d5)
        {
            U2Trace.PDEntry5(NMP_API_ID(fnc), t1, s1, d1, t2, s2,d2,
                t3, s3,d3, t4, s4, d4, t5, s5, d5);
        }
        // BugId 48295: Trace Enhancment Phase 1
        internal static void pdApiEntry7(uint fnc, uint t1, int s1, object d1,
            uint t2, int s2, object d2,
            uint t3, int s3, object d3,
            uint t4, int s4, object d4,
            uint t5, int s5, object d5,
            uint t6, int s6, object d6,
            uint t7, int s7, object d7)
        {
            U2Trace.PDEntry7(NMP_API_ID(fnc), t1, s1, d1, t2, s2,d2,
                t3, s3,d3, t4, s4, d4, t5, s5, d5, t6, s6, d6, t7, s7, d7);
        }
        internal static void pdApiExit(uint fnc)
        {
        }
        /// <summary>
        /// The exit helpers pass a zero timing value to U2Trace along with the return code.
        /// </summary>
        internal static void pdApiExitRC(uint fnc, int rc)
        {
            UInt64 td= 0;
            U2Trace.PDExit(NMP_API_ID(fnc), rc, td);
        }
        internal static void pdApiExit1(uint fnc, int rc, uint t1, int s1, object d1)
        {
            UInt64 td= 0;
            U2Trace.PDExit1(NMP_API_ID(fnc), rc, td,
                t1, s1, d1);
        }
        internal static void pdApiExit2(uint fnc, int rc, 
            uint t1, int s1, object d1, 
            uint t2, int s2, object d2)
        {
            UInt64 td= 0;
            U2Trace.PDExit2(NMP_API_ID(fnc), rc, td,
                t1, s1, d1, t2, s2, d2);
        }
        internal static void pdApiExit3(uint fnc, int rc, 
            uint t1, int s1, object d1,
            uint t2, int s2, object d2,
            uint t3, int s3, object d3)
        {
            UInt64 td= 0;
            U2Trace.PDExit3(NMP_API_ID(fnc), rc, td,
                t1, s1, d1,
                t2, s2, d2,
                t3, s3, d3);
        }
        internal static void pdApiData1(uint fnc, uint probe, 
            uint t1, int s1, object d1)
        {
            U2Trace.PDData1(NMP_API_ID(fnc), probe, 
                t1, s1, d1);
        }
        internal static void pdApiData2(uint fnc, uint probe, 
            uint t1, int s1, object d1,
            uint t2, int s2, object d2)
        {
            U2Trace.PDData2(NMP_API_ID(fnc), probe, 
                t1, s1, d1,
                t2, s2, d2);
        }
        internal static void pdApiData3(uint fnc, uint probe, 
            uint t1, int s1, object d1,
            uint t2, int s2, object d2,
            uint t3, int s3, object d3)
        {
            U2Trace.PDData3(NMP_API_ID(fnc), probe, 
                t1, s1, d1, t2, s2, d2, t3, s3, d3);
        }
        internal static void pdApiData4(uint fnc, uint probe,
            uint t1, int s1, object d1,
            uint t2, int s2, object d2,
            uint t3, int s3, object d3,
            uint t4, int s4, object d4)
        {
            U2Trace.PDData4(NMP_API_ID(fnc), probe, 
                t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
        }

        /// <summary>
        /// Passes fnc to U2Trace as given, whereas pdFncEntry1 to pdFncEntry5 pack it with
        /// NMP_FNC_ID first.
        /// </summary>
        internal static void pdFncEntry(uint fnc)
        {
            U2Trace.PDEntry(fnc);
        }
        internal static void pdFncEntry1(uint fnc, uint t1, int s1, object oData1)
        {
            U2Trace.PDEntry1(NMP_FNC_ID(fnc), t1, s1, oData1);
        }
        internal static void pdFncEntry2(uint fnc, uint t1, int s1, object oData1, 
            uint t2, int s2, object oData2)
        {
            U2Trace.PDEntry2(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2);
        }
		internal static void pdFncEntry3(uint fnc, uint t1, int s1, object oData1,
                                  uint t2, int s2, object oData2,
                                  uint t3, int s3, object oData3)
        {
            U2Trace.PDEntry3(NMP_FNC_ID(fnc), t1, s1, oData1,
                t2, s2, oData2, t3, s3, oData3);

        }
        internal static void pdFncEntry4(uint fnc, uint t1, int s1, object oData1,
                                  uint t2, int s2, object oData2,
                                  uint t3, int s3, object oData3,
                                  uint t4, int s4, object oData4)
        {
         U2Trace.PDEntry4(NMP_FNC_ID(fnc), t1, s1, oData1, 
            t2, s2, oData2, t3, s3, oData3, t4, s4, oData4);
        }
        internal static void pdFncEntry5(uint fnc, uint t1, int s1, object oData1,
                                  uint t2, int s2, object oData2,
                                  uint t3, int s3, object oData3,
                                  uint t4, int s4, object oData4,
                                  uint t5, int s5, object oData5)
        {
            U2Trace.PDEntry5(NMP_FNC_ID(fnc), t1, s1, oData1,
                t2, s2, oData2, t3, s3, oData3, t4, s4, oData4, t5, s5, oData5);
        }

        /// <summary>
        /// Passes fnc unpacked with return code 0 and timing 0. pdFncExitRC does the same with the
        /// caller's return code, while pdFncExit1 and pdFncExit2 pack fnc first.
        /// </summary>
        internal static void pdFncExit(uint fnc)
        {
            UInt64 td= 0;
            U2Trace.PDExit(fnc, 0, td);
        }
        internal static void pdFncExitRC(uint fnc, int rc)
        {
            UInt64 td= 0;
            U2Trace.PDExit(fnc, rc, td);
        }
        internal static void pdFncExit1(uint fnc, int rc,
            uint t1, int s1, object d1)
        {
            UInt64 td= 0;
            U2Trace.PDExit1(NMP_FNC_ID(fnc), rc, td,
                t1, s1, d1);
        }
        internal static void pdFncExit2(uint fnc, int rc,
            uint t1, int s1, object d1, uint t2, int s2, object d2)
        {
            UInt64 td= 0;
            U2Trace.PDExit2(NMP_FNC_ID(fnc), rc, td,
                t1, s1, d1, t2, s2, d2);
        }
        /// <summary>
        /// Records a probe whose only value is the fixed text "PROBE ONLY".
        /// </summary>
        internal static void pdFncData(uint fnc, uint probe)
        {
            U2Trace.PDData1(NMP_FNC_ID(fnc), probe, 
                PD_TYPE_STRING, 0, "PROBE ONLY");
        }
        internal static void pdFncData1(uint fnc, uint probe,
            uint t1, int s1, object d1)
        {
            U2Trace.PDData1(NMP_FNC_ID(fnc), probe, 
                t1, s1, d1);
        }
        internal static void pdFncData2(uint fnc, uint probe,
            uint t1, int s1, object d1,
            uint t2, int s2, object d2)
        {
            U2Trace.PDData2(NMP_FNC_ID(fnc), probe, 
                t1, s1, d1, t2, s2, d2);
        }
        internal static void pdFncData3(uint fnc, uint probe,
            uint t1, int s1, object d1,
            uint t2, int s2, object d2,
            uint t3, int s3, object d3)
        {
            U2Trace.PDData3(NMP_FNC_ID(fnc), probe, 
                t1, s1, d1,
                t2, s2, d2,
                t3, s3, d3);
        }
        internal static void pdFncData4(uint fnc, uint probe,
            uint t1, int s1, object d1,
            uint t2, int s2, object d2,
            uint t3, int s3, object d3,
            uint t4, int s4, object d4)
        {
            U2Trace.PDData4(NMP_FNC_ID(fnc), probe,
                t1, s1, d1,
                t2, s2, d2,
                t3, s3, d3,
                t4, s4, d4);
        }
    
        internal static void pdFncData5(uint fnc, uint probe,
                                 uint t1, int s1, object d1,
                                 uint t2, int s2, object d2,
                                 uint t3, int s3, object d3,
                                 uint t4, int s4, object d4,
                                 uint t5, int s5, object d5)
        {
            U2Trace.PDData5(NMP_FNC_ID(fnc), probe, 
                t1, s1, d1,
                t2, s2, d2,
                t3, s3, d3,
                t4, s4, d4,
                t5, s5, d5);
        }
        /// <summary>
        /// Packs fnc with NMP_API_ID before asking U2Trace for a stack trace at the given probe.
        /// </summary>
        internal static void pdFncStackTrace(uint fnc, uint probe)
        {
            U2Trace.PDStackTrace(NMP_API_ID(fnc), probe);
        }
        internal static void pdTraceCodePath(uint nbit)
        {
        }


    }
}
