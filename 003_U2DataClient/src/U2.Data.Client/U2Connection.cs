/*
 * Holds the connection's field state and the helpers that other parts of U2Connection call. These
 * are isolation level changes on the UCI path, schema collection lookup, registration, retrieval
 * and removal of XML schemas and DTDs in the server's XML repository, the mutex latch, TLS
 * protocol reporting and packing of trace identifiers. The repository methods share one reusable
 * command from InternalXmlSchemaCommand, refuse U2 server types, and pick z/OS or other SQL by the
 * DB2_390 bits of m_eServerType. The latch helpers come in a conditional and an unconditional
 * pair, each needing a matching release on the same thread, as Mutex requires.
 */
using System;
using System.Data;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Threading;
using System.Collections.Generic;
using U2.Data.Client.Common;
using TraceLevel = System.Diagnostics.TraceLevel;

namespace U2.Data.Client
{
	public sealed partial class U2Connection
	{
		/// <summary>
		/// Raw string as last assigned. Dispose clears it to null.
		/// </summary>
		internal string connectionString;
		/// <summary>
		/// Form produced by ReplaceConnectionStringParms and passed by reference to the pool's
		/// Open, which may rewrite it.
		/// </summary>
		private string normalizedConnStr;
		/// <summary>
		/// Cleared to false by DisposeClose on every close.
		/// </summary>
		internal bool m_bIsAsync;
		private string m_szServerType;
		private U2ServerTypes m_eServerType;
		private U2ServerTypes cached_eServerType;
		/// <summary>
		/// Bit set holding Open, Executing and Fetching. The public State property exposes only the
		/// Open bit.
		/// </summary>
		internal ConnectionState state;
		/// <summary>
		/// hidePassword makes the ConnectionString getter strip passwords. hidePasswordAlways stops
		/// a new string assignment from clearing hidePassword.
		/// </summary>
		private bool hidePassword;
		private bool hidePasswordAlways;
		internal bool _isConnFromPool;
		internal bool _bIsEnlistedInDTC;
		internal bool _bUseLocalTransaction;
		internal int _iServerCP;
		internal U2NmpSetiInfo _SetiInfoStruct;
		/// <summary>
		/// Command reused for BEGIN COMPOUND and END COMPOUND, created on the first BeginChain that
		/// gets past its checks.
		/// </summary>
		private U2Command _cmdChain;
		internal bool _bChainStarted;
		/// <summary>
		/// _iChainRequestCount drives the restart in CheckChain. _iChainRequestsCompleteCount is
		/// compared with the batch size in UpdateChain. BeginChain resets both.
		/// </summary>
		internal int _iChainRequestCount;
		internal int _iChainRequestsCompleteCount;
		internal U2ErrorCollection m_errors;
		internal U2DataAdapter m_updatebatchda;
		internal int _iRecordsAffected;
		internal bool _bLockedbyUpdateBatch;
		/// <summary>
		/// First chaining failure seen by CheckChain, or the latest one seen by UpdateChain. It is
		/// stored instead of thrown.
		/// </summary>
		internal Exception _chainExceptionRoot;
		internal int supportedSQLTypes;
		internal int testedSQLTypes;
		/// <summary>
		/// Set while error cleanup closes the connection, so nested error handling does not close
		/// it again. Open clears it.
		/// </summary>
		internal bool _bCleaningUpOnError;
		internal bool _bDebug;
		/// <summary>
		/// _bError and _bFlushPool are passed to CloseAndRelease on a normal close. They are set by
		/// native error codes in the error handlers and cleared by Open.
		/// </summary>
		internal bool _bError;
		internal bool _bFlushPool;
		/// <summary>
		/// Set by OpenNull. It routes readers to contextInternal through AddRsRef and DelRsRef.
		/// </summary>
		internal bool _bNullConnect;
		internal string _UserId;
		internal bool _bCacheData;
		internal bool _bExprNameAsEmptyStr;
		private StateChangeEventHandler stateChangeEventHandler;
		internal U2InfoMessageEventHandler infoMessageEventHandler;
		private U2Context.U2ContextInternal contextInternal;
		/// <summary>
		/// Weak reference to the open transaction. A null Target means the caller dropped it and it
		/// must be rolled back.
		/// </summary>
		internal WeakReference weakTransaction;
		/// <summary>
		/// Weak references to the commands created on this connection, filled front to back with no
		/// null gaps; see AddCommand.
		/// </summary>
		private WeakReference[] weakCommandCache;
		/// <summary>
		/// Owns the handle, pool link and UCI or UO wrapper for this connection. The constructors
		/// always create it, so it is non-null for the life of the object.
		/// </summary>
		internal DBCWrapper _dbcWrapper;
		/// <summary>
		/// Per-connection latch used by GetLatch and the configured variants.
		/// </summary>
		internal Mutex _mutex;
		internal bool _bThreadAborted;
		private U2Command _xmlSchemaCommand;
		private U2MetaDataFactory _metaData;
		private bool _bAttach;
		internal byte[] _ARMCorrelator;
		internal bool _bPopulatingPool;
		internal bool _bPopulatingXAPool;
		private bool _bResultSetAsReturnValue;
		/// <summary>
		/// Server version cache. Empty means not yet read, and DisposeClose empties it again.
		/// </summary>
		private string m_szServerVersion = string.Empty;
		/// <summary>
		/// Both levels start Unspecified. SetIsolationLevelUci compares the requested level with
		/// _current_isolevel to skip redundant changes, and DisposeClose restores _default_isolevel
		/// when the two differ.
		/// </summary>
		internal System.Data.IsolationLevel _default_isolevel = System.Data.IsolationLevel.Unspecified;
		internal System.Data.IsolationLevel _current_isolevel = System.Data.IsolationLevel.Unspecified;
		internal string _ClientUser = string.Empty;
		internal string _ClientWorkStation = string.Empty;
		internal string _ClientAccountingInformation = string.Empty;
		internal string _ClientApplicationInformation = string.Empty;
		internal string _ClientProgramName = string.Empty;
		internal string _ClientProgramID = string.Empty;
		/// <summary>
		/// Filled by ReplaceConnectionStringParms and updated by the pool during Open. Clone copies
		/// both settings objects into the clone's own instances.
		/// </summary>
		internal U2PoolManager.U2ConnSettings _connSettings = new U2PoolManager.U2ConnSettings();
		internal U2PoolManager.U2ConnSettingsInternal _settingsInternal = new U2PoolManager.U2ConnSettingsInternal();
		internal ConnSettingsFromXmlConfig _connSettingsFromXmlConfig = new ConnSettingsFromXmlConfig();
		/// <summary>
		/// Starts true. The CacheData, ExpressionColumnNameAsEmptyString, ParameterStreaming and
		/// ResultSetAsReturnValue setters clear it.
		/// </summary>
		internal bool canChangeConnUnderCovers = true;
		/// <summary>
		/// Starts true, so a connection that was never opened reports IsAlive as false. Open sets
		/// it to false.
		/// </summary>
		internal bool _connectionIsDead = true;
		internal bool _bParamStreaming = true;
		internal nint _pMemPool = IntPtr.Zero;
		private Dictionary<string, string> _baseEntitiesDict = new Dictionary<string, string>();

		internal static uint ECF_ID_CAT_INTERNAL_API = 2;
		internal static uint ECF_ID_CAT_EXTERNAL_API = 3;
		internal static uint PROD_DB2 = 3;
		internal static uint SQLT_NMP = 84;
		/// <summary>
		/// Field positions used by ECF_ID_PACK: the category starts at bit 16, the component at bit
		/// 19 and the product at bit 27. PROD_DB2 and SQLT_NMP fill the product and component
		/// fields of every identifier built here.
		/// </summary>
		internal static uint ECF_ID_CAT_SHIFT = 16;
		internal static uint ECF_ID_COMP_SHIFT = 19;
		internal static uint ECF_ID_PROD_SHIFT = 27;
		/// <summary>
		/// Every PD_TYPE code has the value 33, so the type argument that goes with traced data is
		/// the same whichever constant a caller names.
		/// </summary>
		internal static uint PD_TYPE_BOOL = 33;
		internal static uint PD_TYPE_STRING = 33;
		internal static uint PD_TYPE_SINT = 33;
		internal static uint PD_TYPE_UINT = 33;
		internal static uint PD_TYPE_PTR = 33;
		internal static uint PD_TYPE_HEXDUMP = 33;
		internal static uint PD_TYPE_DECIMAL = 33;
		internal static uint PD_TYPE_NMP_CONNECTIONSTRING = 33;

		#region Isolation levels

		internal U232.RETCODE SetIsolationLevel(System.Data.IsolationLevel isolevel)
		{
			return SetIsolationLevel(isolevel, IntPtr.Zero);
		}

		internal U232.RETCODE SetIsolationLevel(System.Data.IsolationLevel isolevel, nint hDbc)
		{
			return U232.RETCODE.SUCCESS;
		}

		internal U232.RETCODE SetIsolationLevelUci(System.Data.IsolationLevel isolevel, U2.Data.Client.Ucinet.UciConnection pUciConnectionWrapper)
		{
			U232.RETCODE retcode = U232.RETCODE.SUCCESS;
			try
			{
				U2Trace.FncEntry(1314);
				// Uses the given UCI connection, or this connection's own wrapper when null is
				// passed. Example: with the current level ReadCommitted, asking for Serializable
				// sets the server level and records it, while asking for ReadCommitted again makes
				// no call.
				U2.Data.Client.Ucinet.UciConnection uciConnection = (pUciConnectionWrapper == null) ? _dbcWrapper._mUciConnectionWrapper : pUciConnectionWrapper;
				if (U2Trace.IsTraceOn())
				{
					U2Trace.FncData(1314, 5, "Desired Isolevel=" + isolevel.ToString());
					U2Trace.FncData(1314, 6, "Current Isolevel=" + _current_isolevel.ToString());
				}
				// When both the request and the current level are Unspecified, the default level
				// is tried instead. If the default is also Unspecified, nothing is sent.
				if (_current_isolevel == System.Data.IsolationLevel.Unspecified && isolevel == System.Data.IsolationLevel.Unspecified)
				{
					isolevel = _default_isolevel;
				}
				if (isolevel != _current_isolevel && isolevel != System.Data.IsolationLevel.Unspecified)
				{
					U232.SQL_ISOLATION isolation;
					// Only the four classic levels map to server values. Chaos, Snapshot and any
					// other value throw UnsupportedIsolationLevel before the server is touched.
					switch (isolevel)
					{
						case System.Data.IsolationLevel.ReadUncommitted:
							isolation = U232.SQL_ISOLATION.READ_UNCOMMITTED;
							break;
						case System.Data.IsolationLevel.ReadCommitted:
							isolation = U232.SQL_ISOLATION.READ_COMMITTED;
							break;
						case System.Data.IsolationLevel.RepeatableRead:
							isolation = U232.SQL_ISOLATION.REPEATABLE_READ;
							break;
						case System.Data.IsolationLevel.Serializable:
							isolation = U232.SQL_ISOLATION.SERIALIZABLE;
							break;
						default:
							throw ODC.UnsupportedIsolationLevel(isolevel);
					}
					try
					{
						uciConnection.ProcessIsolationLevel = (U2.Data.Client.Ucinet.SQL_ISOLATION)isolation;
						// The level is recorded only after the server accepted it, so
						// _current_isolevel always reflects a level that was actually set.
						_current_isolevel = isolevel;
					}
					catch (Exception e)
					{
						// On failure the recorded level becomes Unspecified, so the next request
						// is sent again instead of being skipped. The error is rethrown as a
						// U2Exception carrying native error -1.
						_current_isolevel = System.Data.IsolationLevel.Unspecified;
						U2ErrorCollection errors = new U2ErrorCollection();
						errors.Add(new U2Error(e.Message, string.Empty, -1));
						throw new U2Exception(errors, U232.RETCODE.ERROR);
					}
				}
				return retcode;
			}
			finally
			{
				// The level is traced in finally, so the trace shows it after both success and
				// failure.
				U2Trace.FncData(1314, 200, "Current Isolevel=" + _current_isolevel.ToString());
				U2Trace.FncRetcode(1314);
			}
		}

		#endregion

		#region Schema

		public override DataTable GetSchema()
		{
			pdApiEntry(544);
			UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "U2Connection:GetSchema()");
			// With no name, the MetaDataCollections list is returned. Every overload ends in the
			// metadata factory, with null restrictions when none are given.
			DataTable table = GetSchema(U2MetaDataCollectionNames.MetaDataCollections, null);
			pdApiExit(544);
			return table;
		}

		public override DataTable GetSchema(string collectionName)
		{
			pdApiEntry1(548, PD_TYPE_STRING, 0, collectionName);
			UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "U2Connection:GetSchema( string collectionName ):" + collectionName);
			DataTable table = GetSchema(collectionName, null);
			pdApiExit(548);
			return table;
		}

		public override DataTable GetSchema(string collectionName, string[] restrictionValues)
		{
			pdApiEntry2(549, PD_TYPE_STRING, 0, collectionName, PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(restrictionValues));
			UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "U2Connection:GetSchema( string collectionName, string[] restrictionValues ):" + collectionName);
			if (restrictionValues != null)
			{
				foreach (string restriction in restrictionValues)
				{
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "U2Connection:GetSchema( string collectionName, string[] restrictionValues ):" + restriction);
				}
			}
			DataTable table = MetaDataFactory.GetSchema(collectionName, restrictionValues);
			pdApiExit(549);
			return table;
		}

		#endregion

		#region XML schema repository

		internal U2Command InternalXmlSchemaCommand
		{
			get
			{
				// The same command object is returned on every read, with its text and parameters
				// cleared. Each repository call must therefore finish with it before the next one
				// starts. DisposeClose closes it together with the tracked commands.
				if (null == _xmlSchemaCommand)
				{
					_xmlSchemaCommand = new U2Command(string.Empty, this);
				}
				else
				{
					_xmlSchemaCommand.CommandText = string.Empty;
					_xmlSchemaCommand.Parameters.Clear();
				}
				return _xmlSchemaCommand;
			}
		}

		internal string RegisterXmlSchema(string schema, string name, string[] schemaLocations, string[] docUrls)
		{
			pdApiEntry(621);
			string result = RegisterXmlSchema(schema, name, schemaLocations, docUrls, null, null, false);
			pdApiExit(621);
			return result;
		}

		internal string RegisterXmlSchema(string schema, string name, string[] schemaLocations, string[] docUrls, string[] docPropertyUrls, string schemaPropertyUrl, bool isUsedForDecomposition)
		{
			pdApiEntry(621);
			string result = RegisterXmlSchema(schema, name, schemaLocations, docUrls, docPropertyUrls, schemaPropertyUrl, isUsedForDecomposition);
			pdApiExit(621);
			return result;
		}

		internal string RegisterXmlSchema(string schema, string name, string[] schemaLocations, Stream[] docUrls)
		{
			pdApiEntry(621);
			string result = RegisterXmlSchema(schema, name, schemaLocations, docUrls, null, null, false);
			pdApiExit(621);
			return result;
		}

		internal string RegisterXmlSchema(string schema, string name, string[] schemaLocations, Stream[] docUrls, Stream[] docPropertyUrls, string schemaPropertyUrl, bool isUsedForDecomposition)
		{
			pdApiEntry(621);
			string result = RegisterXmlSchema(schema, name, schemaLocations, docUrls, docPropertyUrls, schemaPropertyUrl, isUsedForDecomposition);
			pdApiExit(621);
			return result;
		}

		internal string RegisterXmlSchema(string schema, string name, string[] schemaLocations, XmlReader[] docUrls)
		{
			pdApiEntry(621);
			string result = RegisterXmlSchema(schema, name, schemaLocations, docUrls, null, null, false);
			pdApiExit(621);
			return result;
		}

		internal string RegisterXmlSchema(string schema, string name, string[] schemaLocations, XmlReader[] docUrls, XmlReader[] docPropertyUrls, string schemaPropertyUrl, bool isUsedForDecomposition)
		{
			pdApiEntry(621);
			string result = RegisterXmlSchema(schema, name, schemaLocations, docUrls, docPropertyUrls, schemaPropertyUrl, isUsedForDecomposition);
			pdApiExit(621);
			return result;
		}

		private string RegisterXmlSchema(string schema, string name, string[] schemaLocations, object[] docUrls, object[] docPropertyUrls, string schemaPropertyUrl, bool isUsedForDecomposition)
		{
			pdApiEntry7(620, PD_TYPE_STRING, 0, schema, PD_TYPE_STRING, 0, name,
				PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(schemaLocations),
				PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(docUrls),
				PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(docPropertyUrls),
				PD_TYPE_STRING, 0, schemaPropertyUrl,
				PD_TYPE_BOOL, 0, isUsedForDecomposition);

			bool failed = false;
			Exception failure = null;

			// Registration runs as one transaction in three steps: XSR_REGISTER with the first
			// document, XSR_ADDSCHEMADOC for each further document, and XSR_COMPLETE. The first
			// failure skips the later steps, rolls back and is rethrown; otherwise the transaction
			// commits. BeginTransaction throws if this connection already has a live transaction.
			if (_connSettings._bIsU2ServerType)
			{
				throw ADP.NotSupported();
			}
			if (name == null)
			{
				throw ADP.ArgumentNull("Name");
			}
			// At least one document is required. An empty array is reported as a null argument.
			if (docUrls == null || docUrls.Length == 0)
			{
				throw ADP.ArgumentNull("docUrls");
			}

			int docCount = docUrls.Length;
			U2Command cmd = InternalXmlSchemaCommand;
			cmd.CommandText = "CALL SYSPROC.XSR_REGISTER(?,?,?,?,?)";
			// The schema and name are bound as VARCHAR(128) and the location as VARCHAR(1000). The
			// name is made input-output below, and its value after execution is what the method
			// returns.
			U2Parameter schemaParam = cmd.Parameters.Add("RSCHEMA", U2Type.VarChar, 128);
			U2Parameter nameParam = cmd.Parameters.Add("NAME", U2Type.VarChar, 128);
			U2Parameter locationParam = cmd.Parameters.Add("SCHEMALOC", U2Type.VarChar, 1000);
			U2Parameter contentParam = cmd.Parameters.Add("CONTENT", U2Type.Blob);
			U2Parameter docPropertyParam = cmd.Parameters.Add("DOCPROPERTY", U2Type.Blob);
			schemaParam.Value = schema;
			nameParam.Value = name;
			nameParam.Direction = ParameterDirection.InputOutput;
			// The first document gets the first schema location. Later documents use the location
			// at their own index, or null when the array is shorter.
			locationParam.Value = (schemaLocations != null && schemaLocations.Length != 0) ? schemaLocations[0] : null;

			// 1 = url, 2 = stream, 3 = xml reader
			int sourceKind = (docUrls[0] is string) ? 1 : (docUrls[0] is Stream) ? 2 : 3;
			contentParam.Value = ReadXmlSource(docUrls[0], sourceKind);
			// A property document is optional. A missing array, an empty array or a null entry
			// sends null for that document.
			if (docPropertyUrls != null && docPropertyUrls.Length != 0 && docPropertyUrls[0] != null)
			{
				docPropertyParam.Value = ReadXmlSource(docPropertyUrls[0], sourceKind);
			}
			else
			{
				docPropertyParam.Value = null;
			}

			// Nothing is executed before the transaction starts. Every later step runs inside it,
			// so one failure undoes all the registration steps.
			U2Transaction transaction = BeginTransaction();
			cmd.Transaction = transaction;
			try
			{
				cmd.ExecuteNonQuery();
			}
			catch (Exception e)
			{
				failed = true;
				failure = e;
			}

			// Further documents reuse the same parameter objects. The collection is cleared and
			// the five parameters are added back, so only their values change on each pass.
			// Example: with three documents, indices 1 and 2 each run XSR_ADDSCHEMADOC.
			if (!failed && docCount > 1)
			{
				cmd.CommandText = "CALL SYSPROC.XSR_ADDSCHEMADOC(?,?,?,?,?)";
				cmd.Parameters.Clear();
				cmd.Parameters.Add(schemaParam);
				cmd.Parameters.Add(nameParam);
				cmd.Parameters.Add(locationParam);
				cmd.Parameters.Add(contentParam);
				cmd.Parameters.Add(docPropertyParam);
				for (int i = 1; i < docCount; i++)
				{
					try
					{
						locationParam.Value = (schemaLocations != null && schemaLocations.Length > i) ? schemaLocations[i] : null;
						contentParam.Value = ReadXmlSource(docUrls[i], sourceKind);
						if (docPropertyUrls != null && docPropertyUrls.Length > i && docPropertyUrls[i] != null)
						{
							docPropertyParam.Value = ReadXmlSource(docPropertyUrls[i], sourceKind);
						}
						else
						{
							docPropertyParam.Value = null;
						}
						cmd.ExecuteNonQuery();
					}
					catch (Exception e)
					{
						failed = true;
						failure = e;
						break;
					}
				}
			}

			if (!failed)
			{
				// Completion takes the schema and name, the schema properties, and a decomposition
				// flag of 1 or 0. A null or empty property URL sends DBNull.
				cmd.CommandText = "CALL SYSPROC.XSR_COMPLETE(?,?,?,?)";
				cmd.Parameters.Clear();
				cmd.Parameters.Add(schemaParam);
				cmd.Parameters.Add(nameParam);
				U2Parameter schemaPropertyParam = cmd.Parameters.Add("SCHEMAPROPERTIES", U2Type.Blob);
				U2Parameter decompositionParam = cmd.Parameters.Add("USEDFORDECOMPOSITION", U2Type.Integer);
				decompositionParam.Value = isUsedForDecomposition ? 1 : 0;
				try
				{
					if (schemaPropertyUrl != null && schemaPropertyUrl.Length > 0)
					{
						schemaPropertyParam.Value = ConvertXmlReaderToBytes(XmlReader.Create(schemaPropertyUrl));
					}
					else
					{
						schemaPropertyParam.Value = DBNull.Value;
					}
					cmd.ExecuteNonQuery();
				}
				catch (Exception e)
				{
					failure = e;
					failed = true;
				}
			}

			if (!failed)
			{
				pdTraceCodePath(60);
				transaction.Commit();
			}
			else
			{
				// The rollback runs before the stored exception is rethrown, so a failed
				// registration leaves no partial rows behind.
				transaction.Rollback();
				if (failure != null)
				{
					throw failure;
				}
			}

			// Read back from the input-output name parameter; it is null when the value is not a
			// string.
			string registeredName = nameParam.Value as string;
			pdApiExit1(620, 0, PD_TYPE_STRING, 0, registeredName);
			return registeredName;
		}

		private static byte[] ReadXmlSource(object source, int sourceKind)
		{
			// Kind 1 treats the source as a URI or path for XmlReader.Create. Kind 2 wraps a
			// Stream in a reader that is disposed here. Kind 3 reads the caller's XmlReader
			// without disposing it. Each is normalized through XmlDocument into bytes.
			if (sourceKind == 1)
			{
				return ConvertXmlReaderToBytes(XmlReader.Create((string)source));
			}
			if (sourceKind == 2)
			{
				using (XmlReader reader = XmlReader.Create((Stream)source))
				{
					return ConvertXmlReaderToBytes(reader);
				}
			}
			return ConvertXmlReaderToBytes((XmlReader)source);
		}

		internal XmlSchemaSet GetXmlSchemaSet(string schema, string name)
		{
			pdApiEntry2(622, PD_TYPE_STRING, 0, schema, PD_TYPE_STRING, 0, name);
			// Requires the state to equal Open exactly and always asks for a schema set. The
			// result is null when the repository has no matching components.
			CheckState("GetXmlSchemaSet");
			XmlSchemaSet schemaSet = (XmlSchemaSet)GetXmlSchemaSetOrCollection(schema, name, 0, true);
			pdApiExit(622);
			return schemaSet;
		}

		internal object GetXmlSchemaSetOrCollection(string schema, string name, long iObjectId, bool bSchemaSet)
		{
			pdFncEntry4(624, PD_TYPE_STRING, 0, schema, PD_TYPE_STRING, 0, name, PD_TYPE_STRING, 0, iObjectId.ToString(), PD_TYPE_BOOL, 0, bSchemaSet);
			if (_connSettings._bIsU2ServerType)
			{
				throw ADP.NotSupported();
			}

			bool isZos = (m_eServerType & U2ServerTypes.DB2_390) == U2ServerTypes.DB2_390;
			U2Command cmd;
			// With both schema and name null, the lookup is by object id, and an id below 1
			// returns null without any query. Otherwise name is required, and schema selects the
			// owner.
			if (schema == null && name == null)
			{
				if (iObjectId < 1)
				{
					return null;
				}
				cmd = InternalXmlSchemaCommand;
				cmd.CommandText = "SELECT c.objectid, c.objectschema, c.objectname, c.targetnamespace, c.schemalocation, c.componentid, c.component, h.htype FROM syscat.xsrobjecthierarchies h, syscat.xsrobjectcomponents c  WHERE c.objectid = h.objectid AND  c.componentid = h.componentid AND (h.htype='P' OR h.htype='D') AND c.objectid = ?";
				cmd.Parameters.Add("OBJECTID", iObjectId);
				pdFncData1(624, 10, PD_TYPE_STRING, 0, cmd.CommandText);
			}
			else
			{
				if (name == null)
				{
					throw ADP.ArgumentNull("name");
				}
				cmd = InternalXmlSchemaCommand;
				StringBuilder sql = new StringBuilder();
				cmd.Parameters.Add("NAME", name);
				if (isZos)
				{
					// z/OS stores namespaces and locations as string ids, resolved here by
					// subqueries against sysibm.sysxmlstrings. Both queries return the same eight
					// columns in the same order, so one reading loop serves both.
					sql.Append("SELECT o.xsrobjectid, o.xsrobjectschema, o.xsrobjectname, case when c.targetnamespace is null then null else (select s1.string from sysibm.sysxmlstrings s1 where s1.stringid = c.targetnamespace) end as targetnamespace, case when c.schemalocation is null then null else (select s2.string from sysibm.sysxmlstrings s2 where s2.stringid = c.schemalocation) end as schemalocation, c.xsrcomponentid, c.component, h.htype FROM sysibm.xsrobjects o, sysibm.xsrobjectcomponents c, sysibm.xsrobjecthierarchies h WHERE o.xsrobjectid = h.xsrobjectid AND c.xsrcomponentid = h.xsrcomponentid AND (h.htype='P' OR h.htype='D') AND o.xsrobjectname = ? AND ");
					if (schema == null || schema.Length == 0)
					{
						// With no schema given, z/OS looks in SYSXSR, while other servers use the
						// current schema register from CurrentSchemaSqlString.
						sql.Append("o.xsrobjectschema = 'SYSXSR'");
						pdTraceCodePath(10);
					}
					else
					{
						sql.Append("o.xsrobjectschema = ?");
						cmd.Parameters.Add("RSCHEMA", schema);
					}
				}
				else
				{
					sql.Append("SELECT c.objectid, c.objectschema, c.objectname, c.targetnamespace, c.schemalocation, c.componentid, c.component, h.htype FROM syscat.xsrobjecthierarchies h, syscat.xsrobjectcomponents c WHERE c.objectid = h.objectid AND c.componentid = h.componentid AND (h.htype='P' OR h.htype='D') AND c.objectname = ? AND ");
					if (schema == null || schema.Length == 0)
					{
						sql.Append("c.objectschema = ");
						sql.Append(CurrentSchemaSqlString);
						pdTraceCodePath(10);
					}
					else
					{
						sql.Append("c.objectschema = ?");
						cmd.Parameters.Add("RSCHEMA", schema);
					}
				}
				cmd.CommandText = sql.ToString();
				pdFncData1(624, 20, PD_TYPE_STRING, 0, cmd.CommandText);
			}

			ArrayList components = new ArrayList();
			using (U2DataReader reader = cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					byte[] component = null;
					// A null buffer makes GetBytes return the column length, so the component
					// array is sized exactly before the second call copies it. A zero length
					// leaves the component null.
					long length = reader.GetBytes(6, 0, null, 0, 0);
					if (length > 0)
					{
						component = new byte[length];
						reader.GetBytes(6, 0, component, 0, (int)length);
					}
					// Ids are read as INT on z/OS and as BIGINT elsewhere, hence the two getters.
					// A null namespace or location becomes an empty string.
					U2XsrComponent xsrComponent = new U2XsrComponent(
						isZos ? reader.GetInt32(0) : reader.GetInt64(0),
						reader.GetString(1),
						reader.GetString(2),
						reader.IsDBNull(3) ? string.Empty : reader.GetString(3),
						reader.IsDBNull(4) ? string.Empty : reader.GetString(4),
						isZos ? reader.GetInt32(5) : reader.GetInt64(5),
						component,
						reader.GetString(7));
					components.Add(xsrComponent);
				}
				reader.Close();
			}

			if (U2Trace.IsTraceOn())
			{
				StringBuilder trace = new StringBuilder();
				trace.Append("Component count = " + components.Count.ToString() + ".");
				foreach (U2XsrComponent xsrComponent in components)
				{
					trace.Append(xsrComponent.ToString() + Environment.NewLine);
				}
				pdFncData1(624, 100, PD_TYPE_STRING, 0, trace.ToString());
			}

			object schemaSetOrCol = null;
			// A schema set is built only when bSchemaSet is true. Otherwise nothing is created, a
			// trace exception is written and null is returned.
			if (components.Count > 0)
			{
				U2Resolver resolver = new U2Resolver(components);
				if (bSchemaSet)
				{
					XmlSchemaSet schemaSet = new XmlSchemaSet();
					schemaSet.XmlResolver = resolver;
					schemaSetOrCol = schemaSet;
				}
				pdFncData1(624, 105, PD_TYPE_PTR, 0, schemaSetOrCol);
				if (schemaSetOrCol == null)
				{
					ADP.TraceException(new Exception("No schemaSetOrCol object created"));
				}
				else
				{
					// Primary documents are added first, then unconsumed components without a
					// target namespace, then any that are left. The consumed flag set by
					// AddXsrComponent keeps each component from being added twice, even though the
					// second loop tests it twice.
					foreach (U2XsrComponent xsrComponent in components)
					{
						pdTraceCodePath(20);
						if (!xsrComponent.IsPrimaryDoc())
						{
							pdTraceCodePath(22);
						}
						else
						{
							AddXsrComponent(schemaSetOrCol, xsrComponent, bSchemaSet, resolver);
						}
					}
					foreach (U2XsrComponent xsrComponent in components)
					{
						pdTraceCodePath(30);
						if (!xsrComponent._bConsumed && (xsrComponent._targetNamespace == null || xsrComponent._targetNamespace == string.Empty))
						{
							pdTraceCodePath(33);
							AddXsrComponent(schemaSetOrCol, xsrComponent, bSchemaSet, resolver);
						}
						if (!xsrComponent._bConsumed)
						{
							pdTraceCodePath(34);
							AddXsrComponent(schemaSetOrCol, xsrComponent, bSchemaSet, resolver);
						}
					}
				}
			}
			pdFncExit(624);
			return schemaSetOrCol;
		}

		private static void AddXsrComponent(object schemaSetOrCol, U2XsrComponent xsrComponent, bool bSchemaSet, U2Resolver resolver)
		{
			pdFncEntry(1040);
			pdFncData1(1040, 5, PD_TYPE_PTR, 0, schemaSetOrCol);
			if (schemaSetOrCol == null)
			{
				ADP.TraceException(new Exception("schemaSetOrColl == null"));
			}
			// The resolver is pointed at this component before XmlSchemaSet.Add reads it, and an
			// empty namespace is passed as null. The component is marked consumed even when no
			// schema set exists.
			resolver._currentComponent = xsrComponent;
			string targetNamespace = null;
			if (!string.IsNullOrEmpty(xsrComponent._targetNamespace))
			{
				targetNamespace = xsrComponent._targetNamespace;
			}
			pdFncData3(1040, 10, PD_TYPE_STRING, 0, targetNamespace, PD_TYPE_STRING, 0, xsrComponent._componentId.ToString(), PD_TYPE_STRING, 0, xsrComponent._schemaLocation);
			if (bSchemaSet && schemaSetOrCol != null)
			{
				((XmlSchemaSet)schemaSetOrCol).Add(targetNamespace, XmlReader.Create(xsrComponent.ComponentAsStream));
			}
			xsrComponent._bConsumed = true;
			pdFncExit(1040);
		}

		internal string RegisterDTD(string schema, string name, string systemId, string publicId, string dtdContent)
		{
			pdApiEntry5(625, PD_TYPE_STRING, 0, schema, PD_TYPE_STRING, 0, name, PD_TYPE_STRING, 0, systemId, PD_TYPE_STRING, 0, publicId, PD_TYPE_STRING, 0, dtdContent);
			// Refused for U2 server types and for z/OS. The content is required, but an empty
			// string is allowed.
			if (_connSettings._bIsU2ServerType)
			{
				throw ADP.NotSupported();
			}
			if ((m_eServerType & U2ServerTypes.DB2_390) == U2ServerTypes.DB2_390)
			{
				throw ADP.NotSupported();
			}
			if (dtdContent == null)
			{
				throw ADP.ArgumentNull("dtdContent");
			}

			U2Command cmd = InternalXmlSchemaCommand;
			cmd.CommandText = "CALL SYSPROC.XSR_DTD(?,?,?,?,?)";
			U2Parameter schemaParam = cmd.Parameters.Add("RSCHEMA", U2Type.VarChar);
			U2Parameter nameParam = cmd.Parameters.Add("NAME", U2Type.VarChar, 128);
			U2Parameter systemIdParam = cmd.Parameters.Add("SYSTEMID", U2Type.VarChar);
			U2Parameter publicIdParam = cmd.Parameters.Add("PUBLICID", U2Type.VarChar);
			U2Parameter contentParam = cmd.Parameters.Add("CONTENT", U2Type.Blob);
			schemaParam.Value = schema;
			nameParam.Value = name;
			nameParam.Direction = ParameterDirection.InputOutput;
			systemIdParam.Value = systemId;
			publicIdParam.Value = publicId;

			byte[] content;
			// A leading U+FEFF or U+FFFE character selects UTF-16 little-endian, and the marker
			// character itself is encoded into the bytes. Any other text is sent as UTF-8 without
			// a marker.
			if (dtdContent.Length > 0 && (dtdContent[0] == '\uFFFE' || dtdContent[0] == '\uFEFF'))
			{
				content = Encoding.Unicode.GetBytes(dtdContent);
			}
			else
			{
				content = Encoding.UTF8.GetBytes(dtdContent);
			}
			contentParam.Value = content;
			contentParam.U2Type = U2Type.Blob;
			cmd.ExecuteNonQuery();

			string registeredName = nameParam.Value as string;
			pdApiExit1(625, 0, PD_TYPE_STRING, 0, registeredName);
			return registeredName;
		}

		internal string GetDTD(string schema, string name)
		{
			pdApiEntry2(626, PD_TYPE_STRING, 0, schema, PD_TYPE_STRING, 0, name);
			// Refused for U2 server types and for z/OS, and the name is required. With no schema,
			// the current schema register is used.
			if (_connSettings._bIsU2ServerType)
			{
				throw ADP.NotSupported();
			}
			if ((m_eServerType & U2ServerTypes.DB2_390) == U2ServerTypes.DB2_390)
			{
				throw ADP.NotSupported();
			}
			if (name == null)
			{
				throw ADP.ArgumentNull("name");
			}

			U2Command cmd = InternalXmlSchemaCommand;
			StringBuilder sql = new StringBuilder();
			sql.Append("SELECT component FROM syscat.xsrobjectcomponents c WHERE c.objectname = ? AND ");
			cmd.Parameters.Add("NAME", name);
			if (schema == null || schema.Length == 0)
			{
				sql.Append("c.objectschema = " + CurrentSchemaSqlString);
			}
			else
			{
				sql.Append("c.objectschema = ?");
				cmd.Parameters.Add("RSCHEMA", schema);
			}
			cmd.CommandText = sql.ToString();
			pdFncData1(626, 10, PD_TYPE_STRING, 0, cmd.CommandText);

			string dtd = string.Empty;
			// SingleRow limits the read to one row. The bytes are decoded by their first two
			// bytes: FF FE as UTF-16 little-endian, FE FF as big-endian, and anything else as
			// UTF-8. The marker bytes are decoded too, so the result can start with U+FEFF. No
			// row, or a zero-length component, gives an empty string.
			U2DataReader reader = cmd.ExecuteReader(CommandBehavior.SingleRow);
			try
			{
				while (reader.Read())
				{
					pdFncData1(626, 15, PD_TYPE_BOOL, 0, reader.IsDBNull(0));
					if (reader.IsDBNull(0))
					{
						ADP.TraceException(new Exception("component cannot be null!"));
					}
					long length = reader.GetBytes(0, 0, null, 0, 0);
					if (length >= 1)
					{
						byte[] content = new byte[length];
						reader.GetBytes(0, 0, content, 0, (int)length);
						if (length >= 2 && content[0] == 0xFF && content[1] == 0xFE)
						{
							pdTraceCodePath(20);
							dtd = Encoding.Unicode.GetString(content);
						}
						else if (length >= 2 && content[0] == 0xFE && content[1] == 0xFF)
						{
							pdTraceCodePath(21);
							dtd = Encoding.BigEndianUnicode.GetString(content);
						}
						else
						{
							pdTraceCodePath(22);
							dtd = Encoding.UTF8.GetString(content);
						}
					}
				}
			}
			finally
			{
				// The reader is closed in finally, so an exception while decoding still frees the
				// internal command for the next repository call.
				reader.Close();
			}
			pdApiExit1(626, 0, PD_TYPE_STRING, 0, dtd);
			return dtd;
		}

		internal void DropDTD(string schema, string name)
		{
			pdApiEntry(627);
			// Applies the DTD-specific refusals, then removes the object through DropXmlSchema.
			if (_connSettings._bIsU2ServerType)
			{
				throw ADP.NotSupported();
			}
			if ((m_eServerType & U2ServerTypes.DB2_390) == U2ServerTypes.DB2_390)
			{
				throw ADP.NotSupported();
			}
			DropXmlSchema(schema, name);
			pdApiExit(627);
		}

		internal void DropXmlSchema(string schema, string name)
		{
			pdApiEntry2(628, PD_TYPE_STRING, 0, schema, PD_TYPE_STRING, 0, name);
			if (_connSettings._bIsU2ServerType)
			{
				throw ADP.NotSupported();
			}
			if (name == null)
			{
				throw ADP.ArgumentNull("name");
			}

			U2Command cmd = InternalXmlSchemaCommand;
			// z/OS removes the object through the XSR_REMOVE procedure with bound parameters.
			// Other servers build a DROP XSROBJECT statement, qualified by schema only when one is
			// given, and pass each identifier through QuoteIdentifier.
			if ((m_eServerType & U2ServerTypes.DB2_390) == U2ServerTypes.DB2_390)
			{
				cmd.CommandText = "CALL SYSPROC.XSR_REMOVE(?,?)";
				cmd.Parameters.Clear();
				U2Parameter schemaParam = cmd.Parameters.Add("RSCHEMA", U2Type.VarChar, 128);
				U2Parameter nameParam = cmd.Parameters.Add("NAME", U2Type.VarChar, 128);
				schemaParam.Value = schema;
				nameParam.Value = name;
			}
			else if (schema == null || schema.Length == 0)
			{
				cmd.CommandText = "DROP XSROBJECT " + QuoteIdentifier(name);
			}
			else
			{
				cmd.CommandText = "DROP XSROBJECT " + QuoteIdentifier(schema) + "." + QuoteIdentifier(name);
			}
			cmd.ExecuteNonQuery();
			pdApiExit(628);
		}

		// Plain identifiers are passed as they are; anything else is delimited so it cannot alter the statement.
		private static string QuoteIdentifier(string identifier)
		{
			// Example: MY_TAB is returned unchanged, while my tab becomes "my tab" and a"b becomes
			// "a""b", because embedded quotes are doubled inside the delimiters. A leading digit
			// also forces quoting.
			if (Regex.IsMatch(identifier, "^[A-Za-z_@#$][A-Za-z0-9_@#$]*$"))
			{
				return identifier;
			}
			return "\"" + identifier.Replace("\"", "\"\"") + "\"";
		}

		private static byte[] ConvertXmlReaderToBytes(XmlReader xmlReader)
		{
			XmlDocument document = new XmlDocument();
			document.Load(xmlReader);
			MemoryStream stream = new MemoryStream();
			document.Save(stream);
			// GetBuffer returns the whole internal buffer, so the capacity is trimmed to the
			// length first. Without that, the array would carry unused trailing bytes.
			// XmlDocument.Save reserializes the content, so the bytes can differ in formatting and
			// encoding declaration from the source.
			if (stream.Length > 0 && stream.Capacity > stream.Length)
			{
				stream.Capacity = (int)stream.Length;
			}
			return stream.GetBuffer();
		}

		#endregion

		#region Latch

		internal bool UseLatch
		{
			get
			{
				// Latching is on when the connection's static latch setting or the process-wide
				// environment setting is positive.
				if (_connSettings._iStaticLatch > 0 || U2PoolManager._iStaticLatchEnvVar > 0)
				{
					return true;
				}
				return false;
			}
		}

		internal void GetLatchIfConfigured(string callerMsg)
		{
			pdFncEntry(1271);
			// Waits only when latching is configured or UpdateBatch owns the connection.
			// ReleaseLatchIfConfigured tests the same condition, so the condition must not change
			// between the two calls, or the mutex is left held or released without being owned.
			if (UseLatch || _bLockedbyUpdateBatch)
			{
				pdFncData1(1271, 10, PD_TYPE_STRING, 0, callerMsg);
				_mutex.WaitOne();
			}
			pdFncExit(1271);
		}

		internal void GetLatch(string callerMsg)
		{
			pdFncEntry(1156);
			pdFncData1(1156, 10, PD_TYPE_STRING, 0, callerMsg);
			// Always waits on the per-connection mutex. Mutex is reentrant for its owning thread,
			// so each WaitOne needs its own ReleaseMutex on that same thread.
			_mutex.WaitOne();
			pdFncExit(1156);
		}

		internal void ReleaseLatchIfConfigured(string callerMsg)
		{
			pdFncEntry(1272);
			if (UseLatch || _bLockedbyUpdateBatch)
			{
				pdFncData1(1272, 10, PD_TYPE_STRING, 0, callerMsg);
				_mutex.ReleaseMutex();
			}
			pdFncExit(1272);
		}

		internal void ReleaseLatch(string callerMsg)
		{
			pdFncEntry(1157);
			pdFncData1(1157, 10, PD_TYPE_STRING, 0, callerMsg);
			_mutex.ReleaseMutex();
			pdFncExit(1157);
		}

		#endregion

        public string GetSslProtocol()
        {
            // The array order matches the indexes set in the switch below. The native flag decides
            // which wrapper is asked, and only an active, secure connection reports a protocol. A
            // null _dbcWrapper, or an insecure or inactive link, returns None.
            string[] sslProtocols = { "None", "Default", "Ssl2", "Ssl3", "Tls", "Tls11", "Tls12", "Tls13" };

            int index = 0;
            System.Security.Authentication.SslProtocols sslProtocolEnum = 0;

            if (this._dbcWrapper != null)
            {
                if (this._dbcWrapper._bIsNativeConnection && this._dbcWrapper._mUOConnectionWrapper.IsActive && this._dbcWrapper._mUOConnectionWrapper.IsSecure)
                {
                    sslProtocolEnum = this._dbcWrapper._mUOConnectionWrapper.UniRPCConnection.UniSslProtocols;
                }
                else if (!this._dbcWrapper._bIsNativeConnection && this._dbcWrapper._mUciConnectionWrapper.IsConnected && this._dbcWrapper._mUciConnectionWrapper.IsSecure)
                {
                    sslProtocolEnum = this._dbcWrapper._mUciConnectionWrapper.UniRPCConnection.UniSslProtocols;
                }                
            }

            // Example: Tls12 maps to index 6 and returns "Tls12". A combined value such as Tls12 |
            // Tls13 matches no single case and returns "None".
            switch (sslProtocolEnum)
            {
                case System.Security.Authentication.SslProtocols.None:
                    index = 0;
                    break;
                case System.Security.Authentication.SslProtocols.Default:
                    index = 1;
                    break;
                case System.Security.Authentication.SslProtocols.Ssl2:
                    index = 2;
                    break;
                case System.Security.Authentication.SslProtocols.Ssl3:
                    index = 3;
                    break;
                case System.Security.Authentication.SslProtocols.Tls:
                    index = 4;
                    break;
                case System.Security.Authentication.SslProtocols.Tls11:
                    index = 5;
                    break;
                case System.Security.Authentication.SslProtocols.Tls12:
                    index = 6;
                    break;
                case System.Security.Authentication.SslProtocols.Tls13:
                    index = 7;
                    break;
                default:
                    break;
            }

            return sslProtocols[index];
        }

        public bool IsFromEFcore { get; set; } //Confirm if ADO .Net or EF core is being used

        public void ClearPool()
        {
            // Delegates to this connection's wrapper, so it acts on whatever pool that wrapper is
            // bound to.
            this._dbcWrapper.ClearPool();
        }

		#region Trace helpers

		internal static uint ECF_ID_PACK(uint prod, uint comp, uint cat, uint func)
		{
			// Packs four fields into one identifier with OR: func in the low 16 bits, cat from bit
			// 16, comp from bit 19 and prod from bit 27. Example: NMP_API_ID(44) gives 402653184 +
			// 44040192 + 196608 + 44 = 446890028. func must stay below 65536 to keep the fields
			// from overlapping.
			return func | (cat << 16) | (comp << 19) | (prod << 27);
		}

		internal static uint NMP_API_ID(uint fnc)
		{
			return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_EXTERNAL_API, fnc);
		}

		internal static uint NMP_FNC_ID(uint fnc)
		{
			// Differs from NMP_API_ID only in using category 2 instead of 3. For function 44 this
			// gives 446824492.
			return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_INTERNAL_API, fnc);
		}

		internal static void pdApiEntry(uint fnc)
		{
		}

		internal static void pdApiEntry1(uint fnc, uint t1, int s1, object d1)
		{
			// The numbered pdApiEntry helpers forward NMP_API_ID(fnc) and the type, size and value
			// triples unchanged to U2Trace.
			U2Trace.PDEntry1(NMP_API_ID(fnc), t1, s1, d1);
		}

		internal static void pdApiEntry2(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2)
		{
			U2Trace.PDEntry2(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2);
		}

		internal static void pdApiEntry3(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3)
		{
			U2Trace.PDEntry3(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3);
		}

		internal static void pdApiEntry4(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4)
		{
			U2Trace.PDEntry4(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
		}

		internal static void pdApiEntry5(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4, uint t5, int s5, object d5)
		{
			U2Trace.PDEntry5(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5);
		}

		internal static void pdApiEntry7(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4, uint t5, int s5, object d5, uint t6, int s6, object d6, uint t7, int s7, object d7)
		{
			U2Trace.PDEntry7(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5, t6, s6, d6, t7, s7, d7);
		}

		internal static void pdApiExit(uint fnc)
		{
		}

		internal static void pdApiExitRC(uint fnc, int rc)
		{
			ulong data = 0;
			U2Trace.PDExit(fnc, 0, data);
		}

		internal static void pdApiExit1(uint fnc, int rc, uint t1, int s1, object d1)
		{
			ulong data = 0;
			U2Trace.PDExit1(NMP_API_ID(fnc), rc, data, t1, s1, d1);
		}

		internal static void pdApiExit2(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2)
		{
			ulong data = 0;
			U2Trace.PDExit2(NMP_API_ID(fnc), rc, data, t1, s1, d1, t2, s2, d2);
		}

		internal static void pdApiExit3(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3)
		{
			ulong data = 0;
			U2Trace.PDExit3(NMP_API_ID(fnc), rc, data, t1, s1, d1, t2, s2, d2, t3, s3, d3);
		}

		internal static void pdApiData1(uint fnc, uint probe, uint t1, int s1, object d1)
		{
			U2Trace.PDData1(NMP_API_ID(fnc), probe, t1, s1, d1);
		}

		internal static void pdApiData2(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2)
		{
			U2Trace.PDData2(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2);
		}

		internal static void pdApiData3(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3)
		{
			U2Trace.PDData3(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3);
		}

		internal static void pdApiData4(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4)
		{
			U2Trace.PDData4(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
		}

		internal static void pdFncEntry(uint fnc)
		{
			U2Trace.PDEntry(fnc);
		}

		internal static void pdFncEntry1(uint fnc, uint t1, int s1, object oData1)
		{
			// The numbered pdFncEntry and pdFncData helpers tag the call with NMP_FNC_ID, marking
			// it as internal rather than external API.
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

		internal static void pdFncExit(uint fnc)
		{
			ulong data = 0;
			U2Trace.PDExit(fnc, 0, data);
		}

		internal static void pdFncExitRC(uint fnc, int rc)
		{
			ulong data = 0;
			U2Trace.PDExit(NMP_FNC_ID(fnc), rc, data);
		}

		internal static void pdFncExit1(uint fnc, int rc, uint t1, int s1, object d1)
		{
			ulong data = 0;
			U2Trace.PDExit1(NMP_FNC_ID(fnc), rc, data, t1, s1, d1);
		}

		internal static void pdFncExit2(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2)
		{
			ulong data = 0;
			U2Trace.PDExit2(NMP_FNC_ID(fnc), rc, data, t1, s1, d1, t2, s2, d2);
		}

		internal static void pdFncData(uint fnc, uint probe)
		{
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

		internal static void pdFncStackTrace(uint fnc, uint probe)
		{
			U2Trace.PDStackTrace(NMP_API_ID(fnc), probe);
		}

		internal static void pdTraceCodePath(uint nbit)
		{
		}

		#endregion
    }
}
