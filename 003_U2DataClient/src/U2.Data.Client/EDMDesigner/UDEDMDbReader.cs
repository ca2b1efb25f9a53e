/*
 * Answers the metadata queries of an entity-model designer: it spots marker phrases in a command's
 * text and returns an in-memory DbDataReader of tables, views, columns, foreign keys, subroutines
 * or subroutine parameters. GetDbDataReader first parses the command's parameters into a table
 * list and a schema list held in fields, then picks one builder by marker, using the native
 * variant when the connection's wrapper reports a native connection. Each builder asks a metadata
 * helper for rows, copies them into EDM row objects, turns that list into a DataTable, traces it
 * and returns the table's reader. When the text carries a WHERE NOT clause, a shared flag makes
 * builders first replace the table list with its complement over the server's objects, so
 * GetDbDataReader must set up the field state before any builder runs.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using U2.Data.Client;
using U2.Data.Client.Common;
using U2.Data.Client.U2Metadata;
using U2.Data.Client.UO;

using System.Linq;
using System.Collections.Generic;


namespace U2.Data.Client.EDMDesigner
{
	/// <summary>
	/// Implements IGetEDMDbReader by keeping per-command state in instance fields: the argument
	/// lists and the WHERE NOT flag carry information from the parse in GetDbDataReader to the
	/// builder it dispatches to, and every call overwrites the lists.
	/// </summary>
	internal class UDEDMDbReader : IGetEDMDbReader
	{
		/// <summary>
		/// Returns a reader for the first marker group found in the command text, or null when none
		/// matches. Any exception from parsing or building is traced at Error level and rethrown as
		/// the exception U2Helper.GetU2Exception builds from the message alone, so the original
		/// type and stack reach only the trace.
		/// </summary>
		public DbDataReader GetDbDataReader(U2Command pCmd)
		{
			try
			{
				UniTrace.EnterIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader");
				DbDataReader retVal=null;
				string commandText = pCmd.CommandText;
				// The WHERE NOT check is skipped when the selection type is EmptySelection. Only
				// two exact spellings are recognised, "WHERE  NOT" with two spaces and "WHERE (
				// NOT"; any other spacing leaves the flag unchanged. Nothing in this class assigns
				// false afterwards, so once set the flag stays true for later calls on the same
				// instance.
				if (pCmd.SelectionType != U2SelectionType.EmptySelection)
				{
					if (commandText.Contains("WHERE  NOT") || commandText.Contains("WHERE ( NOT"))
					{
						this.m_WHERENOT_Used = true;
					}
				}

				bool lIsNativeClient = false;
				lIsNativeClient = pCmd._connection._dbcWrapper._bIsNativeConnection;
				// The argument lists are rebuilt on each call before dispatch because every
				// builder reads them. The native and non-native parsers differ only in how a lone
				// "%" parameter fills the schema list.
				if(lIsNativeClient)
				{
					m_ArgumentTableList = GetArgumentList_Native(pCmd, Restriction.Table);
					m_ArgumentSchemaList = GetArgumentList_Native(pCmd, Restriction.Schema);
				}
				else
				{
					m_ArgumentTableList = GetArgumentList(pCmd, Restriction.Table);
					m_ArgumentSchemaList = GetArgumentList(pCmd, Restriction.Schema);
				}

					
				// The order of these tests matters: foreign-key and table-column command texts
				// also contain "LINQ EDM U2 GET TABLES", so their combined checks must run before
				// the bare tables test below, or they would be answered with a plain table list.
				if(commandText.Contains("LINQ EDM U2 GET CONSTRAINTS") && commandText.Contains("LINQ EDM U2 GET FOREIGN_KEYS_CONSTRAINTS") && commandText.Contains("LINQ EDM U2 GET TABLES") && commandText.Contains("LINQ EDM U2 GET VIEWS"))
				{
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "FOREIGN_KEYS_CONSTRAINTS is called");
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), pCmd.CommandText);
					UniTrace.ExitIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader");
					if(lIsNativeClient)
						return GetDbDataReader_ForeignKey_Native(pCmd.Connection);
					return GetDbDataReader_ForeignKey(pCmd.Connection);
				}
				// Table columns need all three markers. A text holding both column markers plus
				// GET TABLES lands here even if it also names GET VIEWS, because this test comes
				// before the view-column one.
				if(commandText.Contains("LINQ EDM U2 GET COLUMNS_TABLES") && commandText.Contains("LINQ EDM U2 GET COLUMNS_VIEWS") && commandText.Contains("LINQ EDM U2 GET TABLES"))
				{
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "Table Column is called");
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), pCmd.CommandText);
					UniTrace.ExitIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader");
					if(lIsNativeClient)
						return GetDbDataReader_Column_Native(pCmd.Connection);
					return GetDbDataReader_Column(pCmd.Connection);
				}
				if(commandText.Contains("LINQ EDM U2 GET TABLES"))
				{
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "Table  is called");
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), pCmd.CommandText);
					UniTrace.ExitIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader");
					if(lIsNativeClient)
						return GetDbDataReader_Table_Native(pCmd.Connection, "TABLE");
					return GetDbDataReader_Table(pCmd.Connection, "TABLE");
				}
				// View columns are reached only when the text fails the table-column test above,
				// that is when it lacks GET TABLES or one of the column markers.
				if(commandText.Contains("LINQ EDM U2 GET COLUMNS_VIEWS") && commandText.Contains("        LINQ EDM U2 GET COLUMNS_TABLES") && commandText.Contains("LINQ EDM U2 GET VIEWS"))
				{
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "View Column is called");
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), pCmd.CommandText);
					UniTrace.ExitIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader");
					if(lIsNativeClient)
						return GetDbDataReader_ViewColumn_Native(pCmd.Connection);
					return GetDbDataReader_ViewColumn(pCmd.Connection);
				}
				// The bare view test must follow the view-column test, since view-column text also
				// contains GET VIEWS.
				if(commandText.Contains("LINQ EDM U2 GET VIEWS"))
				{
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "View  is called");
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), pCmd.CommandText);
					UniTrace.ExitIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader");
					if(lIsNativeClient)
						return GetDbDataReader_View_Native(pCmd.Connection, "VIEW");
					return GetDbDataReader_View(pCmd.Connection, "VIEW");
				}
				// This four-marker test must come before the procedures-and-functions test below,
				// because parameter command text also holds both of those markers.
				if(commandText.Contains("LINQ EDM U2 GET PARAMETERS_FUNCTIONS") && commandText.Contains("LINQ EDM U2 GET PARAMETRS_PROCEDURES") && commandText.Contains("LINQ EDM U2 GET PROCEDURES") && commandText.Contains("LINQ EDM U2 GET FUNCTIONS"))
				{
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "Subroutine Parameter  is called");
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), pCmd.CommandText);
					UniTrace.ExitIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader");
					if(lIsNativeClient)
						return GetDbDataReader_SubroutineParameters_Native(pCmd.Connection);
					return GetDbDataReader_SubroutineParameters(pCmd.Connection);
				}
				if(commandText.Contains("LINQ EDM U2 GET PROCEDURES") && commandText.Contains("LINQ EDM U2 GET FUNCTIONS"))
				{
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "Subroutine   is called");
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), pCmd.CommandText);
					UniTrace.ExitIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader");
					if(lIsNativeClient)
						return GetDbDataReader_Subroutine_Native(pCmd.Connection);
					return GetDbDataReader_Subroutine(pCmd.Connection);
				}
				// When no marker group matches, null is returned without an exception, so callers
				// must handle a null reader.
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UNKNOWN  is called");
				UniTrace.ExitIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader");
				return retVal;
			}
			catch (System.Exception ex)
			{
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error),ex.Message + ex.StackTrace);
				throw U2Helper.GetU2Exception(ex.Message);
			}
        }

		/// <summary>
		/// Fetches every stored procedure the helper returns for the connection, with no schema
		/// argument, and copies Id, catalog, schema and name into EDM rows before building the
		/// reader.
		/// </summary>
		private DbDataReader GetDbDataReader_Subroutine_Native(U2Connection pConn)
		{
			UniTrace.EnterIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader_Subroutine");
			DbDataReader retVal=null;
			string lCatalog = string.Empty;
			if (m_ArgumentSchemaList.Count > 0)
			{
				lCatalog = string.Empty;
			}

			DataTable rawData = new DataTable("Subroutine");
			UDSubroutine udSubroutine = new UDSubroutine();
			List<U2Subroutine> lSubroutineCollection = udSubroutine.GetStoredProcedures(pConn);
			List<U2_EDM_Subroutine> edmList = new List<U2_EDM_Subroutine>();
			foreach (U2Subroutine subroutine in lSubroutineCollection)
			{
				U2_EDM_Subroutine edmSubroutine = new U2_EDM_Subroutine();
				edmSubroutine.Id = subroutine.Id;
				edmSubroutine.CatalogName = subroutine.CatalogName;
				edmSubroutine.SchemaName = subroutine.SchemaName;
				edmSubroutine.Name = subroutine.Name;
				edmList.Add(edmSubroutine);
			}
			// toDataTable turns the EDM list into a DataTable, and CreateDataReader gives a
			// DataTableReader positioned before the first row. LogMetaData reads only the table
			// and the reader's schema table, so the caller still receives every row.
			DataTable dt = edmList.toDataTable();
			retVal = dt.CreateDataReader();
			LogMetaData(dt, retVal);

			UniTrace.ExitIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader_Subroutine");
			return retVal;
		}
		
		/// <summary>
		/// Follows the same steps as the native variant, except that the first schema-list entry is
		/// passed to GetStoredProcedures as a filter, or an empty string when the list is empty.
		/// Example: a schema list of ["SALES"] returns only the procedures the helper gives for
		/// "SALES".
		/// </summary>
		private DbDataReader GetDbDataReader_Subroutine(U2Connection pConn)
		{
			UniTrace.EnterIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader_Subroutine");
			DbDataReader retVal=null;
			string lSchema = string.Empty;
			if (m_ArgumentSchemaList.Count > 0)
			{
				lSchema = m_ArgumentSchemaList[0];
			}

			DataTable rawData = new DataTable("Subroutine");
			UDSubroutine udSubroutine = new UDSubroutine();
			List<U2Subroutine> lSubroutineCollection = udSubroutine.GetStoredProcedures(pConn, lSchema);
			List<U2_EDM_Subroutine> edmList = new List<U2_EDM_Subroutine>();
			foreach (U2Subroutine subroutine in lSubroutineCollection)
			{
				U2_EDM_Subroutine edmSubroutine = new U2_EDM_Subroutine();
				edmSubroutine.Id = subroutine.Id;
				edmSubroutine.CatalogName = subroutine.CatalogName;
				edmSubroutine.SchemaName = subroutine.SchemaName;
				edmSubroutine.Name = subroutine.Name;
				edmList.Add(edmSubroutine);
			}
			DataTable dt = edmList.toDataTable();
			retVal = dt.CreateDataReader();
			LogMetaData(dt, retVal);

			UniTrace.ExitIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader_Subroutine");
			return retVal;
		}

		/// <summary>
		/// Builds one row per parameter of each routine named in the table list, skipping "%"
		/// entries. Each routine's schema is taken from the same position in the schema list.
		/// </summary>
		private DbDataReader GetDbDataReader_SubroutineParameters_Native(U2Connection pConn)
		{
			UniTrace.EnterIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader_SubroutineParameters");
			DbDataReader retVal=null;
			UDSubroutineParams subroutineParameterBO = new UDSubroutineParams();

			DataTable rawData = new DataTable("SubroutineParameters");
			List<U2SubroutineParams> lStoredProcedureParameterCollection = new List<U2SubroutineParams>();
			foreach (string lTable in m_ArgumentTableList)
			{
				if (lTable != "%")
				{
					// IndexOf returns the first occurrence, so a routine name listed twice uses
					// the first entry's schema both times. The schema list must be at least as
					// long as the table list; otherwise the indexer throws
					// ArgumentOutOfRangeException, which GetDbDataReader wraps.
					int lTableIndex = m_ArgumentTableList.IndexOf(lTable);
					string lSchemaName = m_ArgumentSchemaList[lTableIndex];
						
						
					List<U2SubroutineParams> lCollection;
					lCollection = subroutineParameterBO.GetStoredProcedureParameter(pConn,lSchemaName, lTable);
					// A routine that reports no parameters still gets a placeholder row with an
					// empty name, varchar type and INOUT mode, so every requested routine appears
					// at least once. Example: a table list of ["CALC"] with no parameters yields
					// one row whose StoredProcedure is "CALC".
					if (lCollection.Count == 0)
					{
						U2SubroutineParams lUU2SubroutineParams = new U2SubroutineParams();
						lUU2SubroutineParams.Database = "";
						lUU2SubroutineParams.SchemaName = "";
						lUU2SubroutineParams.StoredProcedure = lTable;
						lUU2SubroutineParams.ReturnDataType = "";
						lUU2SubroutineParams.IsAggregate = false;
						lUU2SubroutineParams.IsBuiltIn = false;
						lUU2SubroutineParams.IsNiladicFunction = false;
						lUU2SubroutineParams.IsComposable = false;
						lUU2SubroutineParams.Name = "";
						lUU2SubroutineParams.DataType = "varchar";
						lUU2SubroutineParams.Mode = "INOUT";
						lCollection.Add(lUU2SubroutineParams);
					}
					lStoredProcedureParameterCollection.AddRange(lCollection);
				}
			}
			List<U2_EDM_SubroutineParameter> edmList = new List<U2_EDM_SubroutineParameter>();
			foreach (U2SubroutineParams spParam in lStoredProcedureParameterCollection)
			{
				U2_EDM_SubroutineParameter edmSPParam = new U2_EDM_SubroutineParameter();
				edmSPParam.Database = spParam.Database;
				edmSPParam.SchemaName = spParam.SchemaName;
				edmSPParam.StoredProcedure = spParam.StoredProcedure;
				// The return type is always written as DBNull, whatever the helper reported.
				edmSPParam.ReturnDataType = DBNull.Value;
				edmSPParam.IsAggregate = spParam.IsAggregate;
				edmSPParam.IsBuiltIn = spParam.IsBuiltIn;
				edmSPParam.IsNiladicFunction = spParam.IsNiladicFunction;
				edmSPParam.IsComposable = spParam.IsComposable;
				edmSPParam.Name = spParam.Name;
				edmSPParam.DataType = spParam.DataType;
				edmSPParam.Mode = spParam.Mode;
				
				// Null or empty names, placeholders included, become DBNull, so the Name column
				// holds a database null rather than an empty string.
				if(string.IsNullOrEmpty(spParam.Name))
					edmSPParam.Name = DBNull.Value;

				edmList.Add(edmSPParam);
			}
			DataTable dt = edmList.toDataTable();
			System.Int32 count = 0;
			if (dt != null && dt.Rows != null)
				count = dt.Rows.Count;
			retVal = dt.CreateDataReader();
			LogMetaData(dt, retVal);

			UniTrace.ExitIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader_SubroutineParameters");
			return retVal;
		}

		/// <summary>
		/// Performs the same steps as the native parameter builder: the "%" skip, the positional
		/// schema lookup, the placeholder row for a routine with no parameters, DBNull for the
		/// return type and DBNull for empty names.
		/// </summary>
		private DbDataReader GetDbDataReader_SubroutineParameters(U2Connection pConn)
		{
			UniTrace.EnterIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader_SubroutineParameters");
			DbDataReader retVal=null;
			UDSubroutineParams subroutineParameterBO = new UDSubroutineParams();

			DataTable rawData = new DataTable("SubroutineParameters");
			List<U2SubroutineParams> lStoredProcedureParameterCollection = new List<U2SubroutineParams>();
			foreach (string lTable in m_ArgumentTableList)
			{
				if (lTable != "%")
				{
					int lTableIndex = m_ArgumentTableList.IndexOf(lTable);
					// As in the native variant, this relies on the table and schema lists being
					// aligned by position; a shorter schema list throws here.
					string lSchemaName = m_ArgumentSchemaList[lTableIndex];
						
						
					List<U2SubroutineParams> lCollection;
					lCollection = subroutineParameterBO.GetStoredProcedureParameter(pConn,lSchemaName, lTable);
					if (lCollection.Count == 0)
					{
						U2SubroutineParams lUU2SubroutineParams = new U2SubroutineParams();
						lUU2SubroutineParams.Database = "";
						lUU2SubroutineParams.SchemaName = "";
						lUU2SubroutineParams.StoredProcedure = lTable;
						lUU2SubroutineParams.ReturnDataType = "";
						lUU2SubroutineParams.IsAggregate = false;
						lUU2SubroutineParams.IsBuiltIn = false;
						lUU2SubroutineParams.IsNiladicFunction = false;
						lUU2SubroutineParams.IsComposable = false;
						lUU2SubroutineParams.Name = "";
						lUU2SubroutineParams.DataType = "varchar";
						lUU2SubroutineParams.Mode = "INOUT";
						lCollection.Add(lUU2SubroutineParams);
					}
					lStoredProcedureParameterCollection.AddRange(lCollection);
				}
			}
			List<U2_EDM_SubroutineParameter> edmList = new List<U2_EDM_SubroutineParameter>();
			foreach (U2SubroutineParams spParam in lStoredProcedureParameterCollection)
			{
				U2_EDM_SubroutineParameter edmSPParam = new U2_EDM_SubroutineParameter();
				edmSPParam.Database = spParam.Database;
				edmSPParam.SchemaName = spParam.SchemaName;
				edmSPParam.StoredProcedure = spParam.StoredProcedure;
				edmSPParam.ReturnDataType = DBNull.Value;
				edmSPParam.IsAggregate = spParam.IsAggregate;
				edmSPParam.IsBuiltIn = spParam.IsBuiltIn;
				edmSPParam.IsNiladicFunction = spParam.IsNiladicFunction;
				edmSPParam.IsComposable = spParam.IsComposable;
				edmSPParam.Name = spParam.Name;
				edmSPParam.DataType = spParam.DataType;
				edmSPParam.Mode = spParam.Mode;
				
				if(string.IsNullOrEmpty(spParam.Name))
					edmSPParam.Name = DBNull.Value;

				edmList.Add(edmSPParam);
			}
			DataTable dt = edmList.toDataTable();
			System.Int32 count = 0;
			if (dt != null && dt.Rows != null)
				count = dt.Rows.Count;
			retVal = dt.CreateDataReader();
			LogMetaData(dt, retVal);

			UniTrace.ExitIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader_SubroutineParameters");
			return retVal;
		}

		/// <summary>
		/// Produces rows in the same U2_EDM_Table shape as the table builders, with catalog and
		/// schema set to empty strings and Id and Name taken from each view.
		/// </summary>
		private DbDataReader GetDbDataReader_View_Native(U2Connection pConn, string pTableType)
		{
			UniTrace.EnterIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader_Table");
			DbDataReader retVal=null;
			string lCatalog = string.Empty;
			string lSchema = string.Empty;
			if (m_ArgumentSchemaList.Count > 0)
			{
				lSchema = m_ArgumentSchemaList[0];
			}

			DataTable rawData = new DataTable(pTableType);
			UDView viewBO = new UDView();
			List<U2View> lViewCollection = new List<U2View>();
			List<U2_EDM_Table> edmList = new List<U2_EDM_Table>();
			foreach (U2View objView in lViewCollection)
			{
				U2_EDM_Table edmTable = new U2_EDM_Table();
				edmTable.Id = objView.Id;
				edmTable.CatalogName = string.Empty;
				edmTable.SchemaName = string.Empty;
				edmTable.Name = objView.Name;
				edmList.Add(edmTable);
			}
			DataTable dt = edmList.toDataTable();
			retVal = dt.CreateDataReader();
			LogMetaData(dt,retVal);
			UniTrace.ExitIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader_Table");
			return retVal;
		}

		/// <summary>
		/// Resolves the session's account, lists its files through UDFile.GetFiles and returns one
		/// row per file. The file name serves as both Id and Name, and catalog and schema are
		/// empty.
		/// </summary>
		private DbDataReader GetDbDataReader_Table_Native(U2Connection pConn, string pTableType)
		{
			UniTrace.EnterIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader_Table");
			DbDataReader retVal=null;
			string lCatalog = string.Empty;
			string lSchema = string.Empty;
			if (m_ArgumentSchemaList.Count > 0)
			{
				lSchema = m_ArgumentSchemaList[0];
			}

			DataTable rawData = new DataTable("Tables");

			//Get Account Info
			UniSession lUniSession = pConn.UniSession;
			U2Account lU2Account = GetU2Account(lUniSession);
			// When no configured account matches the session, a bare U2Account carrying only the
			// session's account name is used, so the file listing can still go ahead.
			if(lU2Account == null)
			{
				string lEmessage = string.Format("Error::Account Name:{0} not found", lUniSession.Account);
				lU2Account = new U2Account();
				lU2Account.AccountName = lUniSession.Account;
			}

			//Get Files
			U2Schema lU2Schema = new U2Schema(lU2Account);
			UDFile lUDFile = new UDFile();
			List<U2File> lU2FileCollection = lUDFile.GetFiles(lUniSession, lU2Account, lU2Schema);
			List<U2_EDM_Table> edmList = new List<U2_EDM_Table>();
			foreach (U2File file in lU2FileCollection)
			{
				U2_EDM_Table edmTable = new U2_EDM_Table();
				edmTable.Id = file.Name;
				edmTable.CatalogName = "";
				edmTable.SchemaName = "";
				edmTable.Name = file.Name;
				edmList.Add(edmTable);
			}
			DataTable dt = edmList.toDataTable();
			retVal = dt.CreateDataReader();
			LogMetaData(dt,retVal);
			UniTrace.ExitIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader_Table");
			return retVal;
		}

		/// <summary>
		/// Lists views through UDView.GetViews, using a catalog and schema pattern taken from the
		/// schema list or the connection, and copies each view's Id, catalog, schema and name into
		/// a table-shaped row.
		/// </summary>
		private DbDataReader GetDbDataReader_View(U2Connection pConn, string pTableType)
		{
			UniTrace.EnterIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader_Table");
			DbDataReader retVal=null;
			string lCatalog = string.Empty;
			string lSchema = string.Empty;
			// The schema pattern is the first schema-list entry, or "%" when the list is empty.
			if (m_ArgumentSchemaList.Count > 0)
			{
				lSchema = m_ArgumentSchemaList[0];
			}
			else
			{
				lSchema = "%";
			}
			// The catalog also prefers the first schema-list entry. Failing that it uses the first
			// name in the connection's SchemaCollection, replaced by "." when that name is null or
			// empty; if both are empty the catalog stays an empty string. Example: an empty schema
			// list and a SchemaCollection of [""] give catalog "." and schema "%".
			if (m_ArgumentSchemaList.Count > 0)
			{
                lCatalog = m_ArgumentSchemaList[0];
			}
			else if ( pConn.SchemaCollection.Count > 0 ) 
			{
				lCatalog = pConn.SchemaCollection[0];
				if ( string.IsNullOrEmpty(lCatalog))
				{
					lCatalog = ".";
				}
			}
			// Under WHERE NOT, the table list is rewritten to the names of the catalog's views
			// that were not already in it.
			if(this.m_WHERENOT_Used)
			{
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose),"UDEDMDbReader:GetDbDataReader_View SQL Contains WHERE NOT Clause");
				this.ModifyViewListForWhereNotClause(pConn, lCatalog);

			}
			DataTable rawData = new DataTable(pTableType);
 
			UDView viewBO = new UDView();
			List<U2View> lViewCollection = new List<U2View>();
			// pTableType is "VIEW" from the dispatcher and is passed to GetViews together with the
			// derived catalog and schema pattern.
			lViewCollection = viewBO.GetViews(pConn, lCatalog, lSchema, pTableType);
			List<U2_EDM_Table> edmList = new List<U2_EDM_Table>();
			foreach (U2View objView in lViewCollection)
			{
				U2_EDM_Table edmTable = new U2_EDM_Table();
				edmTable.Id = objView.Id;
				edmTable.CatalogName = objView.CatalogName;
				edmTable.SchemaName = objView.SchemaName;
				edmTable.Name = objView.Name;
				edmList.Add(edmTable);
			}
			DataTable dt = edmList.toDataTable();
			retVal = dt.CreateDataReader();
			LogMetaData(dt,retVal);
			UniTrace.ExitIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader_Table");
			return retVal;
		}
		/// <summary>
		/// Mirrors the view builder, with the same catalog and schema derivation, but lists objects
		/// through UDTable.GetTables and runs no WHERE NOT step, so the flag does not affect this
		/// result.
		/// </summary>
		private DbDataReader GetDbDataReader_Table(U2Connection pConn, string pTableType)
		{
			UniTrace.EnterIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader_Table");
			DbDataReader retVal=null;
			string lCatalog = string.Empty;
			string lSchema = string.Empty;
			if (m_ArgumentSchemaList.Count > 0)
			{
				lSchema = m_ArgumentSchemaList[0];
			}
			else
			{
				lSchema = "%";
			}
			// Same choice as in the view builder: first schema-list entry, else the first
			// SchemaCollection name with "." for null or empty, else an empty string.
			if (m_ArgumentSchemaList.Count > 0)
			{
				lCatalog = m_ArgumentSchemaList[0];
			}
			else if ( pConn.SchemaCollection.Count > 0 )
			{
				lCatalog = pConn.SchemaCollection[0];
				if ( string.IsNullOrEmpty(lCatalog))
				{
					lCatalog = ".";
				}
			}

			DataTable rawData = new DataTable("Tables");

			UDTable tableBO = new UDTable();
			List<U2Table> lTableCollection = tableBO.GetTables(pConn, lCatalog, lSchema, pTableType);
			List<U2_EDM_Table> edmList = new List<U2_EDM_Table>();
			foreach (U2Table objView in lTableCollection)
			{
				U2_EDM_Table edmTable = new U2_EDM_Table();
				edmTable.Id = objView.Id;
				edmTable.CatalogName = objView.CatalogName;
				edmTable.SchemaName = objView.SchemaName;
				edmTable.Name = objView.Name;
				edmList.Add(edmTable);
			}
			DataTable dt = edmList.toDataTable();
			
			retVal = dt.CreateDataReader();
			LogMetaData(dt,retVal);

			UniTrace.ExitIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader_Table");
			return retVal;
		}

		private DbDataReader GetDbDataReader_ViewColumn_Native(U2Connection pConn)
		{ 
			UniTrace.EnterIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader_ViewColumn");
			DbDataReader retVal=null;
			string lCatalog = string.Empty;
			DataTable rawData = new DataTable("Columns");
			UDViewColumn viewColBO = new UDViewColumn();
			List<U2Column> lColCollection = new List<U2Column>();
			string lCatalogName = string.Empty;
			// The catalog is the first schema-list entry, or an empty string when the list is
			// empty.
			if (m_ArgumentSchemaList.Count > 0)
			{
				lCatalog = m_ArgumentSchemaList[0];
			}

			lColCollection.Clear();
			// Under WHERE NOT, the table list becomes the views of that catalog that it did not
			// already contain.
			if(this.m_WHERENOT_Used)
			{
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose),"UDEDMDbReader:GetDbDataReader_View SQL Contains WHERE NOT Clause");
				this.ModifyViewListForWhereNotClauseNative(pConn, lCatalog);

			}

			List<U2_EDM_Column> edmList = new List<U2_EDM_Column>();
			foreach (U2Column col in lColCollection)
			{
				// A column passes when the table list is exactly ["%"] or holds the column's table
				// name. Unlike the non-native builder, an empty list lets nothing through.
				if ((m_ArgumentTableList.Count == 1 && m_ArgumentTableList[0] == "%") || m_ArgumentTableList.Exists(delegate(string s) { return s.Equals(col.Table); }))
				{
					U2_EDM_Column edmCol = new U2_EDM_Column();
					edmCol.Ordinal = col.Ordinal;
					edmCol.Catalog = col.Database;
					edmCol.Schema = col.Schema;
					edmCol.Table = col.Table;
					edmCol.Name = col.Name;
					edmCol.IsNullable = col.IsNullableAsBoolean;
					edmCol.DataType = col.DataType;
					edmCol.MaxLength = col.MaxLength;
					edmCol.Precision = col.Precision;
					edmCol.SqlDatetimeSub = col.SqlDatetimeSub;
					edmCol.Scale = col.Scale;
					edmCol.IsIdentity = col.IsIdentity;
					edmCol.IsStoreGenerated = col.IsStoreGenerated;
					edmCol.IsMultiSet = col.IsMultiSet;
					edmList.Add(edmCol);
				}
			}
			DataTable dt = edmList.toDataTable();
			retVal = dt.CreateDataReader();
			LogMetaData(dt, retVal);

			UniTrace.ExitIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader_ViewColumn");
			return retVal;
		}

		/// <summary>
		/// Fetches every column of the catalog through UDViewColumn, plus the SQL table catalogue
		/// from UDRoot.GetU2SQLTAB. It keeps the columns whose table passes the name filter and is
		/// catalogued with a type other than "TABLE".
		/// </summary>
		private DbDataReader GetDbDataReader_ViewColumn(U2Connection pConn)
		{
			UniTrace.EnterIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader_ViewColumn");
			DbDataReader retVal=null;

			string lCatalog = string.Empty;

			DataTable rawData = new DataTable("Columns");

			UDViewColumn viewColBO = new UDViewColumn();
			List<U2Column> lColCollection = new List<U2Column>();
			string lCatalogName = string.Empty;
			if (m_ArgumentSchemaList.Count > 0)
			{
				lCatalog = m_ArgumentSchemaList[0];
			}

			if(this.m_WHERENOT_Used)
			{
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose),"UDEDMDbReader:GetDbDataReader_ViewColumn SQL Contains WHERE NOT Clause");
				this.ModifyViewListForWhereNotClause(pConn, lCatalog);

			}
			// The "%" table pattern asks for the columns of every table; filtering by name happens
			// in the loop below. lCatalogName is passed as an empty string.
			lColCollection = viewColBO.GetColumns(pConn, lCatalog, "%", lCatalogName);

			List<U2SQLTAB> lU2SQLTABList = UDRoot.GetU2SQLTAB(pConn, lCatalog);
			List<U2_EDM_Column> edmList = new List<U2_EDM_Column>();
			foreach (U2Column col in lColCollection)
			{
				// The filter accepts an empty table list, the single entry "%", or an exact,
				// case-sensitive match on col.Table. Example: a list of ["V1","V2"] keeps only the
				// columns of V1 and V2.
				if ( m_ArgumentTableList.Count == 0 || ((m_ArgumentTableList.Count == 1 && m_ArgumentTableList[0] == "%") || m_ArgumentTableList.Exists(delegate(string s) { return s.Equals(col.Table); })))
				{
					// Columns whose TableName has no catalogue entry are dropped, and so are those
					// typed "TABLE", which leaves views and any other catalogued types.
					U2SQLTAB lItem =
						lU2SQLTABList.Find(delegate(U2SQLTAB p)
						{
							return p.TableName == col.TableName;
						});
					if (lItem != null)
					{
						if (lItem.TableType != "TABLE")
						{
							List<U2Attribute> lCollection;
							// Attribute details are fetched again for each kept column rather than
							// once per table, so the number of calls grows with the column count.
							lCollection = UDRoot.GetColsInfoXTOOLSUB(pConn, lCatalog, col.TableName, lU2SQLTABList);
							U2_EDM_Column edmCol = new U2_EDM_Column();
							edmCol.Ordinal = col.Ordinal;
							edmCol.Catalog = col.Database;
							edmCol.Schema = col.Schema;
							edmCol.Table = col.Table;
							edmCol.Name = col.Name;
							edmCol.IsNullable = col.IsNullableAsBoolean;
							edmCol.DataType = col.DataType;
							edmCol.MaxLength = col.MaxLength;
							edmCol.Precision = col.Precision;
							edmCol.SqlDatetimeSub = col.SqlDatetimeSub;
							edmCol.Scale = col.Scale;
							edmCol.IsIdentity = col.IsIdentity;
							edmCol.IsStoreGenerated = col.IsStoreGenerated;
	
				
							if (lCollection != null)
							{
								U2Attribute lAtt = lCollection.Find(delegate(U2Attribute p)
								{
									return p.Name == col.Name;
								});
								if (lAtt != null)
								{
									// A matching attribute with FieldType "I" or "V" marks the
									// column as store-generated, overriding the helper's value;
									// any other type keeps the helper's value.
									if (!string.IsNullOrEmpty(lAtt.FieldType))
									{
										if (lAtt.FieldType == "I" || lAtt.FieldType == "V")
										{
											edmCol.IsStoreGenerated = true;
										}
									}										
								}
							}
							edmCol.IsMultiSet = col.IsMultiSet;
							edmList.Add(edmCol);
						}
					}
				}
			}
			DataTable dt = edmList.toDataTable();
			retVal = dt.CreateDataReader();
			LogMetaData(dt, retVal);

			UniTrace.ExitIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader_ViewColumn");
			return retVal;
        }
  
        private DbDataReader GetDbDataReader_ViewColumn2(U2Connection pConn)
		{
			UniTrace.EnterIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader_ViewColumn");
			DbDataReader retVal=null;
			string lCatalog = string.Empty;

			DataTable rawData = new DataTable("Columns");

			UDViewColumn viewColBO = new UDViewColumn();
			List<U2Column> lColCollection = new List<U2Column>();
			string lCatalogName = string.Empty;
			if (m_ArgumentSchemaList.Count > 0)
			{
				lCatalog = m_ArgumentSchemaList[0];
			}

			lColCollection = viewColBO.GetColumns(pConn, lCatalog, "%", lCatalogName);
	
			lColCollection.Clear();

			List<U2_EDM_Column> edmList = new List<U2_EDM_Column>();
			foreach (U2Column col in lColCollection)
			{
				if ((m_ArgumentTableList.Count == 1 && m_ArgumentTableList[0] == "%") || m_ArgumentTableList.Exists(delegate(string s) { return s.Equals(col.Table); }))
				{
					U2_EDM_Column edmCol = new U2_EDM_Column();
					edmCol.Ordinal = col.Ordinal;
					edmCol.Catalog = col.Database;
					edmCol.Schema = col.Schema;
					edmCol.Table = col.Table;
					edmCol.Name = col.Name;
					edmCol.IsNullable = col.IsNullableAsBoolean;
					edmCol.DataType = col.DataType;
					edmCol.MaxLength = col.MaxLength;
					edmCol.Precision = col.Precision;
					edmCol.SqlDatetimeSub = col.SqlDatetimeSub;
					edmCol.Scale = col.Scale;
					edmCol.IsIdentity = col.IsIdentity;
					edmCol.IsStoreGenerated = col.IsStoreGenerated;
					edmCol.IsMultiSet = col.IsMultiSet;
					edmList.Add(edmCol);
				}
			}
			DataTable dt = edmList.toDataTable();
			retVal = dt.CreateDataReader();
			LogMetaData(dt, retVal);

			UniTrace.ExitIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader_ViewColumn");
			return retVal;
		}

		/// <summary>
		/// Builds column rows from each file's attributes rather than from SQL column metadata,
		/// working through the table list file by file.
		/// </summary>
		private DbDataReader GetDbDataReader_Column_Native(U2Connection pConn)
		{
			UniTrace.EnterIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader_Column");
			DbDataReader retVal=null;
			string lCatalog = string.Empty;

			DataTable rawData = new DataTable("Columns");

			List<U2_EDM_Column> edmList = new List<U2_EDM_Column>();

			// A table list of exactly ["%"] is expanded in place into the names of every file of
			// the session's account, so the steps below, and later calls on this instance, see
			// concrete names.
			if(this.m_ArgumentTableList.Count == 1 && this.m_ArgumentTableList[0] == "%") 
			{
				UniSession lUniSession = pConn.UniSession;
				U2Account lU2Account = GetU2Account(lUniSession);
				if(lU2Account == null)
				{
					string lEmessage = string.Format("Error::Account Name:{0} not found", lUniSession.Account);
					lU2Account = new U2Account();
					lU2Account.AccountName = lUniSession.Account;
				}

				//Get Files
				U2Schema lU2Schema = new U2Schema(lU2Account);
				UDFile lUDFile = new UDFile();
				List<U2File> lU2FileCollection = lUDFile.GetFiles(lUniSession, lU2Account, lU2Schema);
				this.m_ArgumentTableList.Clear();
				foreach (U2File file in lU2FileCollection)
				{
					this.m_ArgumentTableList.Add(file.Name);
				}
			}
			// Under WHERE NOT, the list is replaced by the account's files that were not in it.
			// Example: a list of [A] with files A, B and C becomes [B, C].
			if(this.m_WHERENOT_Used)
			{
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose),"UDEDMDbReader:GetDbDataReader_Column_Native SQL Contains WHERE NOT Clause");
				this.ModifyTableListForWhereNotClauseNative(pConn, lCatalog);

			}
			foreach(string lTableName in this.m_ArgumentTableList)
			{	
				UDAttribute lUDAttribBO = new UDAttribute();
				// lCatalog is empty for every table here: it starts empty, and after each
				// GetAttributes call it is set back to empty.
				List<U2Attribute> lAtrCollection = lUDAttribBO.GetAttributes(pConn.UniSession, lCatalog, lTableName);
				string lSchemaName = string.Empty;
				lCatalog = string.Empty;
				foreach(U2Attribute col in lAtrCollection)
				{
					U2_EDM_Column edmCol = new U2_EDM_Column();
					// The ordinal is the attribute's LocationInt. MaxLength is fixed at 254,
					// SqlDatetimeSub at 0, IsIdentity at false, and the schema is empty.
					edmCol.Ordinal = col.LocationInt;
					edmCol.Catalog = col.Database;
					edmCol.Schema = "";
					edmCol.Table = col.FileName;
					edmCol.Name = col.Name;
					edmCol.IsNullable = col.IsNullableAsBoolean;
					string lTempType = col.DataType;
					edmCol.DataType = lTempType;
					edmCol.MaxLength = 254;
					edmCol.Precision = col.Precision;
					edmCol.SqlDatetimeSub = 0;
					edmCol.Scale = col.Scale;
					edmCol.IsIdentity = false;
					edmCol.IsStoreGenerated = false;

							// The lookup returns the first attribute in the same list with this
							// name, which is col itself unless two attributes share a name. A
							// FieldType of "I" or "V" sets IsStoreGenerated.
							if (lAtrCollection != null)
							{
								U2Attribute lAtt = lAtrCollection.Find(delegate(U2Attribute p)
								{
									return p.Name == col.Name;
								});
								if (lAtt != null)
								{
									if (!string.IsNullOrEmpty(lAtt.FieldType))
									{
										if (lAtt.FieldType == "I" || lAtt.FieldType == "V")
										{
											edmCol.IsStoreGenerated = true;
										}
									}										
								}
							}
					
					// Only the attribute whose LocationInt is 1 is flagged as a multiset.
					edmCol.IsMultiSet = false;
					if( col.LocationInt == 1)
						edmCol.IsMultiSet = true;
					edmList.Add(edmCol);		
				}
			}
			DataTable dt = edmList.toDataTable();
			retVal = dt.CreateDataReader();
			LogMetaData(dt, retVal);

			UniTrace.ExitIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader_Column");
			return retVal;
		}

		/// <summary>
		/// Works like the non-native view-column builder, but keeps catalogue entries whose type is
		/// not "VIEW" and applies ModifyTableListForWhereNotClause. Because the filter below has no
		/// empty-list shortcut, an empty table list matches no column.
		/// </summary>
		private DbDataReader GetDbDataReader_Column(U2Connection pConn)
		{
			UniTrace.EnterIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader_Column");
			DbDataReader retVal=null;
			string lCatalog = string.Empty;

			DataTable rawData = new DataTable("Columns");

			UDColumn columnBO = new UDColumn();
			List<U2Column> lColCollection = new List<U2Column>();
			string lCatalogName = string.Empty;
			if (m_ArgumentSchemaList.Count > 0)
			{
				lCatalog = m_ArgumentSchemaList[0];
			}
			if(this.m_WHERENOT_Used)
			{
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose),"UDEDMDbReader:GetDbDataReader_Column SQL Contains WHERE NOT Clause");
				this.ModifyTableListForWhereNotClause(pConn, lCatalog);

			}
			// This runs after the WHERE NOT rewrite, so the filter below already sees the
			// complemented table list.
			lColCollection = columnBO.GetColumns(pConn, lCatalog, "%", lCatalogName);

			List<U2SQLTAB> lU2SQLTABList = UDRoot.GetU2SQLTAB(pConn, lCatalog);
			List<U2_EDM_Column> edmList = new List<U2_EDM_Column>();
			foreach (U2Column col in lColCollection)
			{
				if ((m_ArgumentTableList.Count == 1 && m_ArgumentTableList[0] == "%") || m_ArgumentTableList.Exists(delegate(string s) { return s.Equals(col.Table); }))
				{
					U2SQLTAB lItem =
						lU2SQLTABList.Find(delegate(U2SQLTAB p)
						{
							return p.TableName == col.TableName;
						});
					if (lItem != null)
					{
						if (lItem.TableType != "VIEW")
						{
							List<U2Attribute> lCollection;
							lCollection = UDRoot.GetColsInfoXTOOLSUB(pConn, lCatalog, col.TableName, lU2SQLTABList);
							U2_EDM_Column edmCol = new U2_EDM_Column();
							edmCol.Ordinal = col.Ordinal;
							edmCol.Catalog = null;// the catalog is not used, it has been replaced with the SchemaCollection
							edmCol.Schema = col.Schema;
							edmCol.Table = col.Table;
							edmCol.Name = col.Name;
							edmCol.IsNullable = col.IsNullableAsBoolean;
							edmCol.DataType = col.DataType;
							edmCol.MaxLength = col.MaxLength;
							edmCol.Precision = col.Precision;
							edmCol.SqlDatetimeSub = col.SqlDatetimeSub;
							edmCol.Scale = col.Scale;
							edmCol.IsIdentity = col.IsIdentity;
							edmCol.IsStoreGenerated = col.IsStoreGenerated;
				
							if (lCollection != null)
							{
								U2Attribute lAtt = lCollection.Find(delegate(U2Attribute p)
								{
									return p.Name == col.Name;
								});
								if (lAtt != null)
								{
									if (!string.IsNullOrEmpty(lAtt.FieldType))
									{
										if (lAtt.FieldType == "I" || lAtt.FieldType == "V")
										{
											edmCol.IsStoreGenerated = true;
										}
									}										
								}
							}
							edmCol.IsMultiSet = col.IsMultiSet;
							edmList.Add(edmCol);
						}
					}
				}
			}
			DataTable dt = edmList.toDataTable();
			retVal = dt.CreateDataReader();
			LogMetaData(dt, retVal);

			UniTrace.ExitIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetDbDataReader_Column");
			return retVal;
		}

		private DbDataReader GetDbDataReader_ForeignKey_Native(U2Connection pConn)
		{
			UDForeignKey lForeignKeyBO = new UDForeignKey();
			List<U2ForeignKey> lForeignKeyCollection = new List<U2ForeignKey>();
            List<U2_EDM_ForeignKey> edmList = new List<U2_EDM_ForeignKey>();
			if(this.m_WHERENOT_Used)
			{
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose),"UDEDMDbReader:GetDbDataReader_ForeignKey SQL Contains WHERE NOT Clause");
				// The "." argument is passed along, but ModifyTableListForWhereNotClauseNative
				// takes its account from the connection's Database and does not read this
				// parameter.
				this.ModifyTableListForWhereNotClauseNative(pConn, ".");

			}
			if (lForeignKeyCollection != null && lForeignKeyCollection.Count > 0)
            {
                int i = 1;

                foreach (U2ForeignKey fk in lForeignKeyCollection)
                {
                    string lId = Convert.ToString(i++);
                    U2_EDM_ForeignKey edmFK = new U2_EDM_ForeignKey();
                    edmFK.Ordinal = fk.KeySeq;
                    edmFK.PK_CatalogName = "";
                    edmFK.PK_SchemaName = fk.PrimarySchema;
                    edmFK.PK_TableName = fk.PrimaryTableName;
                    edmFK.PK_ColumnName = fk.PrimaryColumnName;
                    edmFK.FK_CatalogName = "";
                    edmFK.FK_SchemaName = fk.ForeignSchema;
                    edmFK.FK_TableName = fk.ForeignTableName;
                    edmFK.FK_ColumnName = fk.ForeignColumnName;
                    edmFK.C2 = fk.PrimaryTableName + "_" + fk.ForeignTableName;
                    if (fk.ForeignColumnName != null)
                    {
                        edmFK.Id = fk.PrimaryTableName + "_" + fk.ForeignTableName;
                        edmFK.C1 = true;
						// The same inclusion rule as the non-native foreign-key builder: "%" in
						// either list keeps the key, otherwise both table names must be in the
						// table list.
						if(m_ArgumentTableList.Contains("%") || m_ArgumentSchemaList.Contains("%"))
						{
                            edmList.Add(edmFK);
						}
						else
						{
							if(m_ArgumentTableList.Contains(edmFK.PK_TableName) && m_ArgumentTableList.Contains(edmFK.FK_TableName))
							{
								edmList.Add(edmFK);
							}
						}
                    }
                }
            }
            DataTable retVal = new DataTable("ForeignKey");
            retVal = edmList.toDataTable();
            DbDataReader dr = retVal.CreateDataReader();
            LogMetaData(retVal, dr);
            return dr;
        }

        /// <summary>
        /// Loads every foreign key through UDForeignKey.GetForeignKeys, applies the WHERE NOT
        /// rewrite to the table list, then keeps the keys whose ends pass the table filter.
        /// </summary>
        private DbDataReader GetDbDataReader_ForeignKey(U2Connection pConn)
		{
            UDForeignKey lForeignKeyBO = new UDForeignKey();
            List<U2ForeignKey> lForeignKeyCollection = lForeignKeyBO.GetForeignKeys(pConn);
            List<U2_EDM_ForeignKey> edmList = new List<U2_EDM_ForeignKey>();
			if(this.m_WHERENOT_Used)
			{
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose),"UdEDMDbReader:GetDbDataReader_ForeignKey SQL Contains WHERE NOT Clause");
				// The complement is built before the filter below, so under WHERE NOT the kept
				// keys are those whose tables were absent from the original list.
				this.ModifyTableListForWhereNotClause(pConn, ".");

			}
			// A null or empty key collection leaves edmList empty, and the reader then has no
			// rows.
			if (lForeignKeyCollection != null && lForeignKeyCollection.Count > 0)
            {
                int i = 1;

                foreach (U2ForeignKey fk in lForeignKeyCollection)
                {
                    string lId = Convert.ToString(i++);
                    U2_EDM_ForeignKey edmFK = new U2_EDM_ForeignKey();
                    edmFK.Ordinal = fk.KeySeq;
                    edmFK.PK_CatalogName = null;
                    edmFK.PK_SchemaName = fk.PrimarySchema;
                    edmFK.PK_TableName = fk.PrimaryTableName;
                    edmFK.PK_ColumnName = fk.PrimaryColumnName;
                    edmFK.FK_CatalogName = null;
                    edmFK.FK_SchemaName = fk.ForeignSchema;
                    edmFK.FK_TableName = fk.ForeignTableName;
                    edmFK.FK_ColumnName = fk.ForeignColumnName;
					edmFK.C2 = fk.PrimaryTableName + "_" + fk.ForeignTableName;
					// Keys whose ForeignColumnName is null are dropped. Id and C2 are the primary
					// and foreign table names joined by "_"; for example ORDERS and ITEMS give
					// "ORDERS_ITEMS". The rows of one multi-column key share that Id and are told
					// apart by Ordinal, taken from KeySeq.
					if (fk.ForeignColumnName != null)
					{		
						
						edmFK.Id = fk.PrimaryTableName + "_" + fk.ForeignTableName;
						edmFK.C1 = true;
						// A "%" in either list keeps every key; otherwise both ends must be in the
						// table list. Example: a list of [ORDERS, ITEMS] keeps ORDERS_ITEMS but
						// drops ORDERS_CUSTOMERS.
						if(m_ArgumentTableList.Contains("%") || m_ArgumentSchemaList.Contains("%"))
						{
                            edmList.Add(edmFK);
						}
						else
						{
							if(m_ArgumentTableList.Contains(edmFK.PK_TableName) && m_ArgumentTableList.Contains(edmFK.FK_TableName))
							{
								edmList.Add(edmFK);
							}
						}
                    }
                }
            }
            DataTable retVal = new DataTable("ForeignKey");
            retVal = edmList.toDataTable();
            DbDataReader dr = retVal.CreateDataReader();
            LogMetaData(retVal, dr);
            return dr;
        }

        /// <summary>
        /// Traces the table's rows as XML and then the reader's schema table as XML, both at Info
        /// level, between header lines written at Verbose level. The XML strings are built on every
        /// call whatever the trace level; only the writing depends on it.
        /// </summary>
        private static void LogMetaData(DataTable pDataTable, DbDataReader pDbDataReader)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:LogMetaData");
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "START PRINT METADATA DATA..........");
            StringWriter txtDataWriter = new StringWriter();
            pDataTable.WriteXml(txtDataWriter);
            string output = txtDataWriter.ToString();
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info),output);
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "END PRINT METADATA DATA..........");

            //Get Metadata(DataTable) of column name, type and size of a Table

            UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "START PRINT METADATA SCHEMA ..........");
            // GetSchemaTable describes the reader's columns without moving it, so the reader
            // returned to the caller still starts before the first row.
            DataTable schemaTable = pDbDataReader.GetSchemaTable();
            StringWriter txtWriter = new StringWriter();
            schemaTable.WriteXml(txtWriter);
            string output1 = txtWriter.ToString();
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info),output1);
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "END PRINT METADATA SCHEMA..........");
            UniTrace.ExitIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:LogMetaData");
        }
        /// <summary>
        /// Set by GetDbDataReader when the command text holds a recognised WHERE NOT clause.
        /// Builders that see it rewrite m_ArgumentTableList to its complement before they filter.
        /// </summary>
        private bool m_WHERENOT_Used = false;

        /// <summary>
        /// Names of the tables, views or routines the command asked for, where "%" means all. It is
        /// replaced on each GetDbDataReader call and can then be expanded or complemented in place
        /// by the builders.
        /// </summary>
        private List<string> m_ArgumentTableList = new List<string>();
        /// <summary>
        /// Schema values parsed from the command's parameters. Builders mostly read only the first
        /// entry, while the parameter builders index it by the position of each table-list entry.
        /// </summary>
        private List<string> m_ArgumentSchemaList = new List<string>();
  
        /// <summary>
        /// Picks every parameter whose 1-based position is a multiple of the restriction's integer
        /// value. For a value of 2, positions that are also multiples of 3 are skipped. Example:
        /// with six parameters, a value of 2 takes positions 2 and 4, and a value of 3 takes
        /// positions 3 and 6.
        /// </summary>
        private static List<string> GetArgumentList_Native(U2Command pCmd, Restriction pRestriction)
		{
			UniTrace.EnterIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetArgumentList");
			List<string> retVal = new List<string>();
			try
			{
				string lTableType = string.Empty;
				string lArgument = string.Empty;
				string lArgumentFilter = string.Empty;
				U2ParameterCollection lParamCollection = pCmd.Parameters;
				int lPos = (int) pRestriction;
				// A single "%" parameter means all objects: the table list becomes ["%"] and the
				// schema list becomes [""].
				if (lParamCollection.Count == 1 && lParamCollection[0].Value.ToString() == "%")
				{
					if (pRestriction == Restriction.Table)
						retVal.Add("%");
					else if (pRestriction == Restriction.Schema)
						retVal.Add(string.Empty);
				}
				else
				{
					for (int i = 1; i < lParamCollection.Count + 1; i++)
					{
						UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), "Argument Number:" + i.ToString() + "  " + (string)lParamCollection[i - 1].Value);
						if (i % lPos == 0)
						{
							if (2 == lPos)
							{
								if ((i % 3) == 0)
									continue;
							}
							// Each selected value must be a string, otherwise the cast throws; the
							// catch traces the exception and rethrows it.
							retVal.Add((string)lParamCollection[i - 1].Value);
						}

					}
				}
				return retVal;
			}
			catch (System.Exception ex)
			{
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), ex.Message + ex.StackTrace);
				throw ex;
			}
			finally
			{
				UniTrace.ExitIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetArgumentList");
			}
		}

		/// <summary>
		/// Uses the same positional selection as the native parser. The only difference is that,
		/// for a lone "%", the schema list takes the connection's first SchemaCollection name when
		/// one exists.
		/// </summary>
		private static List<string> GetArgumentList(U2Command pCmd, Restriction pRestriction)
		{
			UniTrace.EnterIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetArgumentList");
			List<string> retVal = new List<string>();
			try
			{
				string lTableType = string.Empty;
				string lArgument = string.Empty;
				string lArgumentFilter = string.Empty;
				U2ParameterCollection lParamCollection = pCmd.Parameters;
				int lPos = (int) pRestriction;
				if (lParamCollection.Count == 1 && lParamCollection[0].Value.ToString() == "%")
				{
					if (pRestriction == Restriction.Table)
						retVal.Add("%");
					else if (pRestriction == Restriction.Schema)
					{
						// Falls back to an empty string when the connection has no
						// SchemaCollection or the collection is empty, which keeps the schema list
						// at exactly one entry.
						if(pCmd.Connection.SchemaCollection != null && pCmd.Connection.SchemaCollection.Count > 0)
							retVal.Add(pCmd.Connection.SchemaCollection[0]);
						else
							retVal.Add(string.Empty);
					}
				}
				else
				{
					for (int i = 1; i < lParamCollection.Count + 1; i++)
					{
						UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), "Argument Number:" + i.ToString() + "  " + (string)lParamCollection[i - 1].Value);
						if (i % lPos == 0)
						{
							if (2 == lPos)
							{
								if ((i % 3) == 0)
									continue;
							}
							retVal.Add((string)lParamCollection[i - 1].Value);
						}

					}
				}
				return retVal;
			}
			catch (System.Exception ex)
			{
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), ex.Message + ex.StackTrace);
				throw ex;
			}
			finally
			{
				UniTrace.ExitIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Verbose), "UDEDMDbReader:GetArgumentList");
			}
		}

		/// <summary>
		/// Returns the first configured account that matches the session, or null when none does or
		/// when listing the accounts throws; the exception is only traced.
		/// </summary>
		private U2Account GetU2Account(UniSession pUniSession)
		{
			try
			{
				U2Account lU2Account = null;
				UniSession lUniSession = pUniSession;
				UVAccount lUVAccountBO = new UVAccount();
				List<U2Account> lU2AccountPathCollection = lUVAccountBO.GetAccounts(lUniSession);
				lU2Account =
					lU2AccountPathCollection.Find(delegate(U2Account p)
					{
						// A match needs the session's account to equal the alias, path or name,
						// and the user name, password, RPC service type, server name and server
						// type all to equal the session's values.
						if (p.AccountAlias == lUniSession.Account || p.AccountPath == lUniSession.Account || p.AccountName == lUniSession.Account)
						{
							if (p.UserName == lUniSession.UserName && p.Password == lUniSession.Password && p.RpcServiceType == lUniSession.RpcServiceType && p.ServerName == lUniSession.HostName && p.ServerType == lUniSession.ServerType)
							{
								return true;
							}
							else
							{
								return false;
							}
						}
						else
						{
							return false;
						}
					});
				foreach (U2Account act in lU2AccountPathCollection)
				{
					string lTempAcctAlias = act.AccountAlias;
					string lTempAcctPath = act.AccountPath;
					string lTempAcctName = act.AccountName;
					string lCompName1 = Path.Combine(lTempAcctPath, lTempAcctAlias);
					string lCompName2 = lTempAcctPath + "/" + lTempAcctAlias;
					if (lTempAcctAlias == lUniSession.Account || lTempAcctPath == lUniSession.Account || lTempAcctName == lUniSession.Account || lCompName1 == lUniSession.Account || lCompName2 == lUniSession.Account)
					{
						string lTempUserName = act.UserName;
						string lTempPassword = act.Password;
						string lTempServerName = act.ServerName;
						string lTempServerType = act.ServerType;
						string lTempRpcServiceType = act.RpcServiceType;
					}
				}
				return lU2Account;
			}
			catch (System.Exception ex)
			{
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error),ex.Message + ex.StackTrace);
				return null;
			}
		}

		/// <summary>
		/// Replaces the table list with the names of the files, in the account named by the
		/// connection's Database, that the list did not contain. The lSchema argument is not read.
		/// </summary>
		private void ModifyTableListForWhereNotClauseNative(U2Connection pConn, string lSchema)
		{
			U2Account lU2Account = new U2Account();
			lU2Account.AccountName = pConn.Database;
			U2Schema lU2Schema = new U2Schema(lU2Account);
			UDFile lUDFile = new UDFile();
			List<U2File> lSchemaCollection = lUDFile.GetFiles(pConn.UniSession, lU2Account, lU2Schema);
			List<string> lSelectedList = new List<string>();
			List<string> lTableList = new List<string>();
			foreach (U2File schema in lSchemaCollection)
			{
				string lSchemaName = schema.Name;
				if (!m_ArgumentTableList.Contains(lSchemaName))
				{
					lSelectedList.Add(lSchemaName);
				}
			}
			// The list is cleared and refilled in place, so every later reader of
			// m_ArgumentTableList sees the complement. Example: [A] over files A, B and C becomes
			// [B, C], and an empty list becomes every file.
			m_ArgumentTableList.Clear();
			m_ArgumentTableList.AddRange(lSelectedList.ToArray());
		}

		/// <summary>
		/// Complements the table list against every object of type "TABLE" that UDTable.GetTables
		/// returns for the given schema. The match is exact and case-sensitive.
		/// </summary>
		private void ModifyTableListForWhereNotClause(U2Connection pConn, string lSchema)
		{
			UDTable lUDTableBO = new UDTable();
			List<U2Table> lTableCollection = lUDTableBO.GetTables(pConn, lSchema, "%", "TABLE");
			List<string> lTableList = new List<string>();
			List<string> lSelectedList = new List<string>();
			foreach (U2Table schema in lTableCollection)
			{
				string lSchemaName = schema.Name;
					if (!m_ArgumentTableList.Contains(lSchemaName))
					{
						lSelectedList.Add(lSchemaName);
					}
			}
			m_ArgumentTableList.Clear();
			m_ArgumentTableList.AddRange(lSelectedList.ToArray());
		}

		/// <summary>
		/// Complements the table list against the views that UDView.GetViews returns for the given
		/// schema. Names already in the list are dropped, and all other view names replace the
		/// list's contents.
		/// </summary>
		private void ModifyViewListForWhereNotClause(U2Connection pConn, string lSchema)
		{
			UDView lUDViewBO = new UDView();
			List<U2View> lViewCollection = lUDViewBO.GetViews(pConn, lSchema, "%", "VIEW");
			List<string> lSelectedList = new List<string>();
			foreach (U2View view in lViewCollection)
			{
				string lSchemaName = view.Name;
				if (!m_ArgumentTableList.Contains(lSchemaName))
				{
					lSelectedList.Add(lSchemaName);
				}
			}
			m_ArgumentTableList.Clear();
			m_ArgumentTableList.AddRange(lSelectedList.ToArray());
		}

		/// <summary>
		/// Follows the same steps as ModifyViewListForWhereNotClause: the same GetViews call, the
		/// same complement and the same in-place replacement of m_ArgumentTableList.
		/// </summary>
		private void ModifyViewListForWhereNotClauseNative(U2Connection pConn, string lSchema)
		{
			UDView lUDViewBO = new UDView();
			List<U2View> lViewCollection = lUDViewBO.GetViews(pConn, lSchema, "%", "VIEW");
			List<string> lSelectedList = new List<string>();
			foreach (U2View view in lViewCollection)
			{
				string lSchemaName = view.Name;
				if (!this.m_ArgumentTableList.Contains(lSchemaName))
				{
					lSelectedList.Add(lSchemaName);
				}
			}
			m_ArgumentTableList.Clear();
			m_ArgumentTableList.AddRange(lSelectedList.ToArray());
		}
	}

}
