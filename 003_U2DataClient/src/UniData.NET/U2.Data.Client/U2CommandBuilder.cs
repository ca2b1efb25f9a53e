/*
 * Adapts a U2 data adapter to the ADO.NET DbCommandBuilder model. Insert, update and delete
 * commands and the quote prefix and suffix come from a lazily created inner CommandBuilder. This
 * class supplies the U2 parameter names, '?' placeholders, separators, identifier quoting and the
 * link to the adapter's RowUpdating event. Setting DataAdapter updates both the inner builder and
 * the base class, and the base then subscribes through SetRowUpdatingHandler so that each
 * RowUpdating event is forwarded to the base RowUpdatingHandler. The static DeriveParameters
 * checks a command and its open connection, picks a derivation path by command type and server
 * flag, and replaces the command's parameters with the result. The pd* helpers pack a function
 * number into a trace id and pass it to U2Trace.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Xml;

namespace U2.Data.Client
{
	public sealed class U2CommandBuilder : DbCommandBuilder
	{
		/// <summary>
		/// Created on first access through Builder and set back to null by Dispose, so a later
		/// access after Dispose would create a fresh instance.
		/// </summary>
		private CommandBuilder cmdBuilder;

		/// <summary>
		/// Holds the exact delegate instance subscribed to an adapter's RowUpdating event, so that
		/// the same instance can later be removed with -=.
		/// </summary>
		private U2RowUpdatingEventHandler _rowUpdatingHandler;

		public U2CommandBuilder()
		{
		}

		public U2CommandBuilder(U2DataAdapter adapter)
		{
			DataAdapter = adapter;
		}

		/// <summary>
		/// Lazily creates the inner builder. Every member here that delegates command generation or
		/// quote settings goes through this property rather than the field.
		/// </summary>
		private CommandBuilder Builder
		{
			get
			{
				if (cmdBuilder == null)
				{
					cmdBuilder = new CommandBuilder();
				}
				return cmdBuilder;
			}
		}

		[DefaultValue(null)]
		[U2Description("U2CommandBuilder_DataAdapter")]
		public U2DataAdapter DataAdapter
		{
			get
			{
				return (U2DataAdapter)(object)Builder.DataAdapter;
			}
			set
			{
				// The inner builder always takes the new adapter, even when it equals the current
				// one; the base class is only touched below when the adapter actually changes.
				Builder.DataAdapter = value;
				U2DataAdapter value2 = (U2DataAdapter)(object)base.DataAdapter;
				if (value2 != value)
				{
					if (value2 != null)
					{
						// Unsubscribes from the previous adapter before switching, so it stops
						// forwarding row updates to this builder.
						value2.RowUpdating -= _rowUpdatingHandler;
						_rowUpdatingHandler = null;
					}
					// Assigning the base property is what leads DbCommandBuilder to call
					// SetRowUpdatingHandler for the new adapter.
					base.DataAdapter = value;
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[U2Description("U2CommandBuilder_QuotePrefix")]
		public override string QuotePrefix
		{
			get
			{
				return Builder.QuotePrefix;
			}
			set
			{
				Builder.QuotePrefix = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[U2Description("U2CommandBuilder_QuoteSuffix")]
		public override string QuoteSuffix
		{
			get
			{
				return Builder.QuoteSuffix;
			}
			set
			{
				Builder.QuoteSuffix = value;
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Only a managed dispose releases the inner builder. Nulling the field keeps a second
			// Dispose from disposing it twice.
			if (disposing && cmdBuilder != null)
			{
				cmdBuilder.Dispose();
				cmdBuilder = null;
			}
			base.Dispose(disposing);
			GC.SuppressFinalize(this);
		}

		protected override DataTable GetSchemaTable(DbCommand sourceCommand)
		{
			DataTable schemaTable = base.GetSchemaTable(sourceCommand);
			return schemaTable;
		}

		protected override DbCommand InitializeCommand(DbCommand command)
		{
			return base.InitializeCommand(command);
		}

		protected override object GetService(Type service)
		{
			return base.GetService(service);
		}

		public override object InitializeLifetimeService()
		{
			return base.InitializeLifetimeService();
		}

		public override ISite Site
		{
			get
			{
				return base.Site;
			}
			set
			{
				base.Site = value;
			}
		}

		protected override bool CanRaiseEvents
		{
			get
			{
				return base.CanRaiseEvents;
			}
		}

		public override ConflictOption ConflictOption
		{
			get
			{
				return base.ConflictOption;
			}
			set
			{
				base.ConflictOption = value;
			}
		}

		/// <summary>
		/// Requires a Text or StoredProcedure command with non-empty text and an open connection,
		/// checked in that order. On success the command's parameter collection is replaced by the
		/// derived parameters; TableDirect and unknown types throw.
		/// </summary>
		public static void DeriveParameters(U2Command command)
		{
			U2Trace.ApiEntry(114);
			U2Connection.U2Permission.Demand();
			if (command == null)
			{
				throw ADP.ArgumentNull("command");
			}
			switch (command.CommandType)
			{
			case CommandType.Text:
			case CommandType.StoredProcedure:
			{
				if (ADP.IsEmpty(command.CommandText))
				{
					throw ADP.CommandTextRequired("DeriveParameters");
				}
				U2Connection connection = command.Connection;
				if (connection == null)
				{
					throw ADP.ConnectionRequired("DeriveParameters");
				}
				ConnectionState state = connection.State;
				if (ConnectionState.Open != state)
				{
					throw ADP.OpenConnectionRequired("DeriveParameters", state);
				}
				U2Parameter[] array = null;
				// The connection's _bIsU2ServerType flag chooses between the Uci-based and the
				// plain derivation for both command types.
				if (command.CommandType == CommandType.Text)
				{
					array = (command.Connection._connSettings._bIsU2ServerType ? DeriveParametersFromCommandTextUci(connection, command) : DeriveParametersFromCommandText(connection, command));
				}
				else if (!command.Connection._connSettings._bIsU2ServerType)
				{
					array = DeriveParametersFromStoredProcedure(connection, command);
				}
				else
				{
					array = DeriveParametersFromStoredProcedureUci(connection, command);
				}
				U2ParameterCollection parameters = command.Parameters;
				// Clearing here also removes the six GETXMLSUB helper parameters that the
				// stored-procedure lookup adds to this same collection. The derived parameters are
				// then appended in array order.
				parameters.Clear();
				int num = array.Length;
				if (0 < num)
				{
					for (int i = 0; i < array.Length; i++)
					{
						parameters.Add(array[i]);
					}
				}
				U2Trace.ApiRetcode(114);
				break;
			}
			case CommandType.TableDirect:
				throw ADP.DeriveParametersNotSupported(command);
			default:
				throw ADP.InvalidCommandType(command.CommandType);
			}
		}

		private static U2Parameter[] DeriveParametersFromCommandText(U2Connection con, U2Command cmd)
		{
			return null;
		}

		/// <summary>
		/// Prepares the command's adjusted text on the statement handle. The result has one slot
		/// when the command's _bRetValFound flag is set and zero slots otherwise.
		/// </summary>
		private static U2Parameter[] DeriveParametersFromCommandTextUci(U2Connection con, U2Command cmd)
		{
			U2Trace.ApiEntry(453);
			U2Parameter u2Parameter = null;
			Ucinet.UciStatement uciStatement = cmd.GetStatementHandleUci(false);
			string adjustedCommandText = cmd.AdjustedCommandText;
			bool bRetValFound = cmd._bRetValFound;
			U2Parameter[] result = null;
			try
			{
				// If Prepare throws, the exception propagates and _isPrepared below is left
				// unchanged; it is set only after a successful prepare.
				uciStatement.Prepare(adjustedCommandText);
				if (bRetValFound)
				{
					result = new U2Parameter[1]
					{
						u2Parameter
					};
				}
				else
				{
					result = new U2Parameter[0];
				}
			}
			catch (Exception)
			{
				throw;
			}
			cmd._isPrepared = true;
			U2Trace.ApiRetcode(453);
			return result;
		}

		private static U2Parameter[] DeriveParametersFromStoredProcedure(U2Connection connection, U2Command command)
		{
			return null;
		}

		/// <summary>
		/// Counts a stored procedure's arguments by querying the server catalog through the same
		/// command, then builds that many output parameters. The command's text and type are
		/// overwritten during the lookup and put back in the finally block.
		/// </summary>
		private static U2Parameter[] DeriveParametersFromStoredProcedureUci(U2Connection connection, U2Command command)
		{
			pdFncEntry(116u);
			U2DataReader u2DataReader = null;
			// Saved so that the finally block can restore the caller's procedure name whether or
			// not the lookup throws.
			string commandText = command.CommandText;
			ArrayList arrayList = new ArrayList();
			U2Parameter u2Parameter = null;
			U2Parameter[] array = null;
			string text = command.CommandText;
			int num2 = 0;
			command.GetStatementHandleUci(false);
			try
			{
				// The server type is compared after ToUpper, so "UniVerse" in any casing takes the
				// &MAP& query path.
				if (connection.ServerType.ToUpper() == "UNIVERSE")
				{
					string cmdText = "SELECT NAME AS PROCNAME,WHO AS PROCSCHEMA,VAR,ARGS AS PARM_COUNT,CONSTANTS FROM &MAP&";
					// Single quotes in the procedure name are doubled for the SQL literal, e.g.
					// O'Brien becomes where NAME = 'O''Brien'.
					string str = " where NAME = '" + text.Replace("'", "''") + "'";
					string text2 = cmdText + str;
					command.CommandText = text2;
					command.CommandType = CommandType.Text;
					u2DataReader = command.ExecuteReader();
					u2DataReader.FirstResult();
					while (u2DataReader.Read())
					{
						// If several rows match, the PARM_COUNT of the last row read wins. If none
						// match, the count stays 0.
						num2 = (int)u2DataReader["PARM_COUNT"];
					}
				}
				else
				{
					string text3 = "";
					num2 = 0;
					// Other server types call GETXMLSUB to list the map as XML: two inputs (the
					// command and empty options) and four outputs, of which only @xmlstr is read.
					command.CommandText = "CALL GETXMLSUB(?,?,?,?,?,?)";
					command.CommandType = CommandType.StoredProcedure;
					U2Parameter u2Parameter2 = new U2Parameter("@cmd", U2Type.VarChar);
					u2Parameter2.Direction = ParameterDirection.Input;
					u2Parameter2.Value = "LIST _MAP_ ALL";
					U2Parameter u2Parameter3 = new U2Parameter("@options", U2Type.VarChar);
					u2Parameter3.Direction = ParameterDirection.Input;
					u2Parameter3.Value = "";
					U2Parameter u2Parameter4 = new U2Parameter("@xmlstr", U2Type.VarChar);
					u2Parameter4.Direction = ParameterDirection.Output;
					u2Parameter4.Value = "";
					U2Parameter u2Parameter5 = new U2Parameter("@xsdstr", U2Type.VarChar);
					u2Parameter5.Direction = ParameterDirection.Output;
					u2Parameter5.Value = "";
					U2Parameter u2Parameter6 = new U2Parameter("@retcode", U2Type.VarChar);
					u2Parameter6.Direction = ParameterDirection.Output;
					u2Parameter6.Value = "";
					U2Parameter u2Parameter7 = new U2Parameter("@errmsg", U2Type.VarChar);
					u2Parameter7.Direction = ParameterDirection.Output;
					u2Parameter7.Value = "";
					command.Parameters.Add(u2Parameter2);
					command.Parameters.Add(u2Parameter3);
					command.Parameters.Add(u2Parameter4);
					command.Parameters.Add(u2Parameter5);
					command.Parameters.Add(u2Parameter6);
					command.Parameters.Add(u2Parameter7);
					command.ExecuteNonQuery();
					string s = (string)command.Parameters["@xmlstr"].Value;
					DataSet dataSet = new DataSet();
					System.IO.StringReader reader = new System.IO.StringReader(s);
					// DTDs are skipped and no XmlResolver is set, so the XML in @xmlstr is read
					// without fetching any external resource.
					XmlReaderSettings xmlSettings = new XmlReaderSettings();
					xmlSettings.DtdProcessing = DtdProcessing.Ignore;
					xmlSettings.XmlResolver = null;
					using (XmlReader xmlReader = XmlReader.Create(reader, xmlSettings))
					{
						dataSet.ReadXml(xmlReader);
					}
					System.Data.DataRow[] array2 = null;
					// text3 is always empty here, so the filter only matches rows whose WHO is
					// empty. Quotes in the name are doubled as in the other branch.
					string filterExpression = "_ID = '" + text.Replace("'", "''") + "' AND WHO = '" + text3 + "'";
					if (dataSet.Tables[0] != null)
					{
						array2 = dataSet.Tables[0].Select(filterExpression);
						if (array2.Length != 0)
						{
							// Only the first matching row's ARG is used, converted with
							// Convert.ToInt32.
							num2 = Convert.ToInt32(array2[0]["ARG"]);
						}
					}
					else
					{
						num2 = 0;
					}
				}
				// Builds one VarChar output parameter per argument. For example, a count of 3
				// gives pArgument1, pArgument2 and pArgument3 with OrdinalPosition 0, 1 and 2,
				// size 255 and an empty-string value.
				for (int i = 0; i < num2; i++)
				{
					u2Parameter = new U2Parameter();
					u2Parameter.ParameterName = "pArgument" + (i + 1);
					u2Parameter.Direction = ParameterDirection.Output;
					u2Parameter.U2Type = U2Type.VarChar;
					u2Parameter.Size = 255;
					u2Parameter.IsNullable = false;
					u2Parameter.OrdinalPosition = i;
					u2Parameter.Value = string.Empty;
					arrayList.Add(u2Parameter);
				}
				if (u2DataReader != null)
				{
					u2DataReader.Close();
				}
				array = new U2Parameter[arrayList.Count];
				for (int j = 0; j < arrayList.Count; j++)
				{
					array[j] = (U2Parameter)arrayList[j];
				}
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				if (u2DataReader != null)
				{
					u2DataReader.Close();
				}
				// CommandType is reset to StoredProcedure, which matches the only path in
				// DeriveParameters that calls this method.
				command.CommandText = commandText;
				command.CommandType = CommandType.StoredProcedure;
			}
			// Traces the argument count found, after the command has been restored.
			pdFncData1(116u, 150u, PD_TYPE_SINT, 0, num2);
			pdFncExit(116u);
			return array;
		}

		/// <summary>
		/// The command-generation methods delegate to the inner builder and cast its result to
		/// U2Command. The int[] overload passes a column selection through unchanged.
		/// </summary>
		public U2Command GetInsertCommand()
		{
			return (U2Command)(object)Builder.GetInsertCommand();
		}

		internal U2Command GetInsertCommand(int[] columns)
		{
			return (U2Command)(object)Builder.GetInsertCommand(columns);
		}

		public U2Command GetUpdateCommand()
		{
			return (U2Command)(object)Builder.GetUpdateCommand();
		}

		public U2Command GetDeleteCommand()
		{
			return (U2Command)(object)Builder.GetDeleteCommand();
		}

		/// <summary>
		/// Delegates to the inner builder so that its cached schema and generated commands are
		/// discarded.
		/// </summary>
		public override void RefreshSchema()
		{
			Builder.RefreshSchema();
		}

		/// <summary>
		/// The catalog always comes first, and the location cannot be changed.
		/// </summary>
		public override CatalogLocation CatalogLocation
		{
			get
			{
				return CatalogLocation.Start;
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Returns ":" when the adapter's select command has a connection whose ServerType starts
		/// with "IDS", and "." otherwise. The chained checks stop at the first null, so a builder
		/// with no adapter or no select command gets ".".
		/// </summary>
		public override string CatalogSeparator
		{
			get
			{
				if ((U2DataAdapter)(object)base.DataAdapter != null && ((U2DataAdapter)(object)base.DataAdapter).SelectCommand != null && ((U2DataAdapter)(object)base.DataAdapter).SelectCommand.Connection != null && ((U2DataAdapter)(object)base.DataAdapter).SelectCommand.Connection.ServerType != null && ((U2DataAdapter)(object)base.DataAdapter).SelectCommand.Connection.ServerType.StartsWith("IDS"))
				{
					return ":";
				}
				return ".";
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public override string SchemaSeparator
		{
			get
			{
				return ".";
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Called by the base builder for each schema row. It sets the U2 type from ProviderType
		/// when that is a boxed int; otherwise it maps the DataType column through TypeMap, and if
		/// that mapping throws ArgumentException it traces the error and resets the parameter's
		/// type.
		/// </summary>
		protected override void ApplyParameterInfo(DbParameter p, DataRow row, StatementType st, bool whereClause)
		{
			pdFncEntry(659u);
			U2Parameter u2Parameter = (U2Parameter)(object)p;
			object obj = row["ProviderType", DataRowVersion.Default];
			if (obj is int)
			{
				u2Parameter.U2Type = (U2Type)obj;
			}
			else
			{
				try
				{
					obj = row["DataType", DataRowVersion.Default];
					u2Parameter.U2Type = TypeMap.FromSystemType((Type)obj)._U2Type;
				}
				catch (ArgumentException ex)
				{
					pdFncData1(659u, 100u, PD_TYPE_STRING, 0, ex.ToString());
					u2Parameter.ResetDbType();
				}
			}
			obj = row["NumericPrecision", DataRowVersion.Default];
			if (obj != DBNull.Value)
			{
				// The unboxing expects a ushort precision and a short scale. A value of 255 in
				// either field is stored as 0, e.g. precision 255 becomes 0 while 10 stays 10.
				byte b = (byte)(ushort)obj;
				u2Parameter.m_iPrecision = ((b != byte.MaxValue) ? b : ((byte)0));
			}
			obj = row["NumericScale", DataRowVersion.Default];
			if (obj != DBNull.Value)
			{
				byte b2 = (byte)(short)obj;
				u2Parameter.m_iScale = ((b2 != byte.MaxValue) ? b2 : ((byte)0));
			}
			pdFncExit(659u);
		}

		protected override string GetParameterName(int paramOrdinal)
		{
			pdFncEntry1(663u, PD_TYPE_SINT, 0, paramOrdinal);
			pdFncExit(663u);
			return "@p" + paramOrdinal;
		}

		protected override string GetParameterName(string parameterName)
		{
			pdFncEntry1(662u, PD_TYPE_STRING, 0, parameterName);
			pdFncExit(662u);
			return "@" + parameterName;
		}

		/// <summary>
		/// Generated SQL always uses the positional "?" marker, whatever the ordinal, so parameters
		/// bind by their order in the collection.
		/// </summary>
		protected override string GetParameterPlaceholder(int paramOrdinal)
		{
			pdFncEntry1(664u, PD_TYPE_SINT, 0, paramOrdinal);
			pdFncExit(664u);
			return "?";
		}

		/// <summary>
		/// Removes any earlier subscription before adding a new one, so repeated calls on the same
		/// adapter leave exactly one subscription. A null adapter leaves the subscription
		/// unchanged.
		/// </summary>
		protected override void SetRowUpdatingHandler(DbDataAdapter adapter)
		{
			pdFncEntry(665u);
			U2DataAdapter u2DataAdapter = (U2DataAdapter)(object)adapter;
			if (u2DataAdapter != null)
			{
				if (_rowUpdatingHandler != null)
				{
					u2DataAdapter.RowUpdating -= _rowUpdatingHandler;
				}
				_rowUpdatingHandler = U2RowUpdatingHandler;
				u2DataAdapter.RowUpdating += _rowUpdatingHandler;
			}
			pdFncExit(665u);
		}

		/// <summary>
		/// Passes the U2-specific event on to the base class, which builds and assigns the commands
		/// for the row being updated.
		/// </summary>
		private void U2RowUpdatingHandler(object sender, U2RowUpdatingEventArgs ruevent)
		{
			RowUpdatingHandler(ruevent);
		}

		/// <summary>
		/// Throws for null input. With quote behaviour 0, it wraps the identifier in the quote
		/// prefix and suffix, using a double quote for either one when it is empty, and doubles
		/// embedded double quotes: ab"c becomes "ab""c". Any other behaviour returns the identifier
		/// unchanged.
		/// </summary>
		public override string QuoteIdentifier(string unquotedIdentifier)
		{
			pdApiEntry1(660u, PD_TYPE_STRING, 0, (unquotedIdentifier == null) ? "<NULL>" : unquotedIdentifier);
			string result = string.Empty;
			ADP.CheckArgumentNull(unquotedIdentifier, "QuoteIdentifier");
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			if (U2PoolManager._iQuoteBehavior == 0)
			{
				if (Builder.QuotePrefix == string.Empty)
				{
					stringBuilder.Append("\"");
				}
				else
				{
					stringBuilder.Append(Builder.QuotePrefix);
				}
				stringBuilder.Append(unquotedIdentifier.Replace("\"", "\"\""));
				if (Builder.QuoteSuffix == string.Empty)
				{
					stringBuilder.Append("\"");
				}
				else
				{
					stringBuilder.Append(Builder.QuoteSuffix);
				}
			}
			else
			{
				stringBuilder.Append(unquotedIdentifier);
			}
			result = stringBuilder.ToString();
			pdApiExit1(660u, 0, PD_TYPE_STRING, 0, result);
			return result;
		}

		/// <summary>
		/// Accepts only text of at least two characters that starts and ends with a double quote,
		/// whatever QuotePrefix is set to. It strips the outer quotes and halves doubled ones, so
		/// "ab""c" becomes ab"c.
		/// </summary>
		public override string UnquoteIdentifier(string quotedIdentifier)
		{
			pdApiEntry1(661u, PD_TYPE_STRING, 0, (quotedIdentifier == null) ? "<NULL>" : quotedIdentifier);
			string result = string.Empty;
			ADP.CheckArgumentNull(quotedIdentifier, "UnquoeIdentifier");
			if (quotedIdentifier.Length < 2 || quotedIdentifier[0] != '"' || quotedIdentifier[quotedIdentifier.Length - 1] != '"')
			{
				throw ADP.IdentifierIsNotQuoted();
			}
			result = quotedIdentifier.Substring(1, quotedIdentifier.Length - 2).Replace("\"\"", "\"");
			pdApiExit1(661u, 0, PD_TYPE_STRING, 0, result);
			return result;
		}

		internal static uint ECF_ID_CAT_INTERNAL_API = 2u;

		internal static uint ECF_ID_CAT_EXTERNAL_API = 3u;

		internal static uint PROD_DB2 = 3u;

		internal static uint SQLT_NMP = 84u;

		internal static uint ECF_ID_CAT_SHIFT = 16u;

		internal static uint ECF_ID_COMP_SHIFT = 19u;

		internal static uint ECF_ID_PROD_SHIFT = 27u;

		/// <summary>
		/// Every PD_TYPE_* field holds the same value, so the type argument passed to the trace
		/// calls is identical whichever constant is named.
		/// </summary>
		internal static uint PD_TYPE_BOOL = 33u;

		internal static uint PD_TYPE_STRING = 33u;

		internal static uint PD_TYPE_SINT = 33u;

		internal static uint PD_TYPE_UINT = 33u;

		internal static uint PD_TYPE_PTR = 33u;

		internal static uint PD_TYPE_HEXDUMP = 33u;

		internal static uint PD_TYPE_DECIMAL = 33u;

		internal static uint PD_TYPE_NMP_CONNECTIONSTRING = 33u;

		/// <summary>
		/// Packs the four parts by shifting: func sits in the low bits, cat from bit 16, comp from
		/// bit 19 and prod from bit 27. For example, prod 3, comp 84, cat 3 and func 660 give
		/// 402653184 + 44040192 + 196608 + 660 = 446890644.
		/// </summary>
		internal static uint ECF_ID_PACK(uint prod, uint comp, uint cat, uint func)
		{
			return func | (cat << 16) | (comp << 19) | (prod << 27);
		}

		/// <summary>
		/// The API form packs with ECF_ID_CAT_EXTERNAL_API and the FNC form below with
		/// ECF_ID_CAT_INTERNAL_API; the product and component parts are the same.
		/// </summary>
		internal static uint NMP_API_ID(uint fnc)
		{
			return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_EXTERNAL_API, fnc);
		}

		internal static uint NMP_FNC_ID(uint fnc)
		{
			return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_INTERNAL_API, fnc);
		}

		internal static void pdApiEntry(uint fnc)
		{
			U2Trace.PDEntry(NMP_API_ID(fnc));
		}

		internal static void pdApiEntry1(uint fnc, uint t1, int s1, object d1)
		{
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

		/// <summary>
		/// Each exit helper reports a time of 0.
		/// </summary>
		internal static void pdApiExit(uint fnc)
		{
			ulong nanoTime = 0uL;
			U2Trace.PDExit(NMP_API_ID(fnc), 0, nanoTime);
		}

		internal static void pdApiExitRC(uint fnc, int rc)
		{
			ulong nanoTime = 0uL;
			U2Trace.PDExit(NMP_API_ID(fnc), rc, nanoTime);
		}

		internal static void pdApiExit1(uint fnc, int rc, uint t1, int s1, object d1)
		{
			ulong nanoTime = 0uL;
			U2Trace.PDExit1(NMP_API_ID(fnc), rc, nanoTime, t1, s1, d1);
		}

		internal static void pdApiExit2(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2)
		{
			ulong nanoTime = 0uL;
			U2Trace.PDExit2(NMP_API_ID(fnc), rc, nanoTime, t1, s1, d1, t2, s2, d2);
		}

		internal static void pdApiExit3(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3)
		{
			ulong nanoTime = 0uL;
			U2Trace.PDExit3(NMP_API_ID(fnc), rc, nanoTime, t1, s1, d1, t2, s2, d2, t3, s3, d3);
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

		/// <summary>
		/// Both branches leave num equal to fnc, so the entry trace always receives the unpacked
		/// function number.
		/// </summary>
		internal static void pdFncEntry(uint fnc)
		{
			uint num = NMP_API_ID(fnc);
			if (num != fnc)
			{
				num = fnc;
			}
			U2Trace.PDEntry(num);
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

		/// <summary>
		/// Passes the unpacked fnc to the trace, unlike pdFncExitRC, which packs it with
		/// NMP_FNC_ID.
		/// </summary>
		internal static void pdFncExit(uint fnc)
		{
			ulong nanoTime = 0uL;
			U2Trace.PDExit(fnc, 0, nanoTime);
		}

		internal static void pdFncExitRC(uint fnc, int rc)
		{
			ulong nanoTime = 0uL;
			U2Trace.PDExit(NMP_FNC_ID(fnc), rc, nanoTime);
		}

		internal static void pdFncExit1(uint fnc, int rc, uint t1, int s1, object d1)
		{
			ulong nanoTime = 0uL;
			U2Trace.PDExit1(NMP_FNC_ID(fnc), rc, nanoTime, t1, s1, d1);
		}

		internal static void pdFncExit2(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2)
		{
			ulong nanoTime = 0uL;
			U2Trace.PDExit2(NMP_FNC_ID(fnc), rc, nanoTime, t1, s1, d1, t2, s2, d2);
		}

		/// <summary>
		/// Records only that the probe was reached, using the fixed text "PROBE ONLY" as its data.
		/// </summary>
		internal static void pdFncData(uint fnc, uint probe)
		{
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
		/// Packs with the API id, not the FNC id used by the other pdFnc helpers.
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
