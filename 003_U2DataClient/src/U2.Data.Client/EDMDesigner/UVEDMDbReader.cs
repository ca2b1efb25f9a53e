/*
 * Answers the metadata commands that an entity-model designer sends to a U2 connection. It
 * recognises marker phrases in the command text and builds in-memory data readers of tables,
 * views, columns, foreign keys, subroutines or subroutine parameters. GetDbDataReader first parses
 * the command parameters into two instance lists of table and schema names, then picks a reader
 * method, taking the native variant when the connection's wrapper reports a native connection. The
 * reader methods gather rows from the U2Metadata helper classes, or from account files and
 * attributes on a native session, and copy them into U2_EDM_* row objects. They turn that list
 * into a DataTable with U2MapUtil.toDataTable and return the table's reader after tracing its
 * content and schema. The readers read the shared argument lists, and some rewrite them, so they
 * must run after GetDbDataReader has filled the lists for the same command.
 */
using System;
using System.IO;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Collections.Generic;

using U2.Data.Client;
using U2.Data.Client.UO;
using U2.Data.Client.Common;
using U2.Data.Client.U2Metadata;

namespace U2.Data.Client.EDMDesigner
{
    /// <summary>
    /// Per-command state lives in the fields, so one instance serves one command at a time; a
    /// concurrent second GetDbDataReader call would replace the argument lists while the first
    /// call's reader is still using them.
    /// </summary>
    class UVEDMDbReader : IGetEDMDbReader
    {
        /// <summary>
        /// Filled in parameter order and replaced on every GetDbDataReader call. The column and
        /// foreign-key readers also rewrite it in place when a WHERE NOT clause or a lone "%" is
        /// seen.
        /// </summary>
        private List<string> m_ArgumentTableList = new List<string>(); //user store the paramter of table name
        /// <summary>
        /// Paired with m_ArgumentTableList by index in the subroutine-parameter and foreign-key
        /// readers, so its length must cover every index used there.
        /// </summary>
        private List<string> m_ArgumentSchemaList = new List<string>(); //user store the paramter of table name
        /// <summary>
        /// Set by GetDbDataReader when the command text holds a negated WHERE. The column and
        /// foreign-key readers then swap the table list for its complement.
        /// </summary>
        private bool m_WHERENOT_Used = false;

        /// <summary>
        /// Classifies the command by its marker phrases and returns the matching metadata reader,
        /// or null when no marker set matches.
        /// </summary>
        public DbDataReader GetDbDataReader(U2Command pCmd)
        {
            try
            {
                UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader");

                DbDataReader dr = null;
                // A null CommandText makes the first Contains call throw, and the catch below
                // turns that into a U2 exception.
                String lSQLText = pCmd.CommandText;
                Boolean l_bIsNativeConnection_flag = false;

                // Only the exact spellings "WHERE  NOT" (two spaces) and "WHERE ( NOT" are
                // matched; any other spacing leaves the flag as it was.
                if ((lSQLText.Contains("WHERE  NOT")) || (lSQLText.Contains("WHERE ( NOT")))
                {
                    m_WHERENOT_Used = true;
                }

                foreach (U2Parameter tempParam in pCmd.Parameters)
                {
                    // The null-conditional keeps a parameter with a null Value from throwing here;
                    // string concatenation then logs it with an empty value.
                    UniTrace.Write("param name" + tempParam.ParameterName + "=>param value" + tempParam.Value?.ToString());
                }

                // The native-session flag is read from the connection's internal wrapper, and
                // every branch below uses it to choose between the native reader and the SQL-based
                // reader.
                l_bIsNativeConnection_flag = pCmd._connection._dbcWrapper._bIsNativeConnection;

                if (l_bIsNativeConnection_flag)
                {
                    // Both lists are rebuilt before dispatch because the readers below read them.
                    // The two parsers differ only in which schema a lone "%" parameter maps to.
                    m_ArgumentTableList = GetArgumentList_Native(pCmd, (Restriction.Table));
                    m_ArgumentSchemaList = GetArgumentList_Native(pCmd, (Restriction.Schema));

                }
                else
                {
                    m_ArgumentTableList = GetArgumentList(pCmd, (Restriction.Table));
                    m_ArgumentSchemaList = GetArgumentList(pCmd, (Restriction.Schema));
                }

                // The branches are tested in order and the first match wins. The foreign-key set
                // contains "GET TABLES", which the plain table branch further down would also
                // match, so this branch must stay ahead of it.
                if (lSQLText.Contains("LINQ EDM U2 GET CONSTRAINTS")
                    && lSQLText.Contains("LINQ EDM U2 GET FOREIGN_KEYS_CONSTRAINTS")
                    && lSQLText.Contains("LINQ EDM U2 GET TABLES")
                    && lSQLText.Contains("LINQ EDM U2 GET VIEWS"))
                {

                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "FOREIGN_KEYS_CONSTRAINTS is called");
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), pCmd.CommandText);
                    UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader");
                    if (l_bIsNativeConnection_flag)
                    {
                        return GetDbDataReader_ForeignKey_Native(pCmd.Connection);

                    }
                    else
                        return GetDbDataReader_ForeignKey(pCmd.Connection);

                }
                else if (lSQLText.Contains("LINQ EDM U2 GET COLUMNS_TABLES")
             && lSQLText.Contains("LINQ EDM U2 GET COLUMNS_VIEWS")
             && lSQLText.Contains("LINQ EDM U2 GET TABLES"))
                {
                    // Reached when the text holds both column markers and "GET TABLES". Such a
                    // text lands here even if it also names views.
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Table Column is called");
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), pCmd.CommandText);
                    UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader");
                    if (l_bIsNativeConnection_flag)
                    {
                        return GetDbDataReader_Column_Native(pCmd.Connection);

                    }
                    else
                        return GetDbDataReader_Column(pCmd.Connection);

                }
                else if (lSQLText.Contains("LINQ EDM U2 GET TABLES"))
                {
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Table  is called");
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), pCmd.CommandText);
                    UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader");
                    // The table type is passed on to the SQL-based table lookup; the view branch
                    // below uses "VIEW" instead.
                    const String cTableType = "TABLE";
                    if (l_bIsNativeConnection_flag)
                    {
                        return GetDbDataReader_Table_Native(pCmd.Connection, cTableType);

                    }
                    else
                        return GetDbDataReader_Table(pCmd.Connection, cTableType);


                }
                else if (lSQLText.Contains("LINQ EDM U2 GET COLUMNS_VIEWS")
      && lSQLText.Contains("        LINQ EDM U2 GET COLUMNS_TABLES")
      && lSQLText.Contains("LINQ EDM U2 GET VIEWS"))
                {
                    // Reached only when the text lacks "LINQ EDM U2 GET TABLES", because an
                    // earlier branch takes any text that has it. Matching is literal, so the
                    // COLUMNS_TABLES test here requires eight spaces before the marker.
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "View Column is called");
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), pCmd.CommandText);
                    UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader");
                    if (l_bIsNativeConnection_flag)
                    {
                        return GetDbDataReader_ViewColumn_Native(pCmd.Connection);

                    }
                    else
                        return GetDbDataReader_ViewColumn(pCmd.Connection);
                }
                else if (lSQLText.Contains("LINQ EDM U2 GET VIEWS"))
                {
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "View  is called");
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), pCmd.CommandText);
                    UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader");
                    const String cTableType = "VIEW";
                    if (l_bIsNativeConnection_flag)
                    {
                        return GetDbDataReader_View_Native(pCmd.Connection, cTableType);

                    }
                    else
                        return GetDbDataReader_View(pCmd.Connection, cTableType);

                }
                else if (lSQLText.Contains("LINQ EDM U2 GET PARAMETERS_FUNCTIONS")
              && lSQLText.Contains("LINQ EDM U2 GET PARAMETRS_PROCEDURES")
              && lSQLText.Contains("LINQ EDM U2 GET PROCEDURES")
              && lSQLText.Contains("LINQ EDM U2 GET FUNCTIONS"))
                {
                    // All four subroutine markers must be present, and the procedure-parameter
                    // marker is matched literally as PARAMETRS_PROCEDURES. This branch must
                    // precede the procedure/function branch, whose two markers it also contains.
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Subroutine Parameter  is called");
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), pCmd.CommandText);
                    UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader");
                    if (l_bIsNativeConnection_flag)
                    {
                        return GetDbDataReader_SubroutineParameters_Native(pCmd.Connection);
                    }
                    else
                        return GetDbDataReader_SubroutineParameters(pCmd.Connection);


                }
                else if (lSQLText.Contains("LINQ EDM U2 GET PROCEDURES")
              && lSQLText.Contains("LINQ EDM U2 GET FUNCTIONS"))
                {
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Subroutine   is called");
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), pCmd.CommandText);
                    UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader");
                    if (l_bIsNativeConnection_flag)
                    {
                        return GetDbDataReader_Subroutine_Native(pCmd.Connection);
                    }
                    else
                        return GetDbDataReader_Subroutine(pCmd.Connection);


                }
                // No marker set matched, so the caller receives a null reader rather than an
                // exception.
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "UNKNOWN  is called");
                UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader");
                return dr;
            }
            catch (Exception ex)
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), ex.Message + ex.StackTrace);
                // Every failure is traced with its stack and rethrown as a U2 exception that
                // carries only the original message. This includes a null command text and a
                // failing metadata call.
                throw U2Helper.GetU2Exception(ex.Message);
            }

        }


        /// <summary>
        /// Lists subroutines for the native session and returns them sorted. It always passes an
        /// empty schema to GetStoredProcedures, whatever the schema arguments hold.
        /// </summary>
        private DbDataReader GetDbDataReader_Subroutine_Native(U2Connection pConn)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader_Subroutine");

            DbDataReader dr = null;

            String lSchema = String.Empty;
            DataTable dt = new DataTable("Subroutine");

            UVSubroutine uvSub = new UVSubroutine();

            List<U2Subroutine> lU2SubroutineList = uvSub.GetStoredProcedures(pConn, lSchema); 
            List<U2_EDM_Subroutine> lU2_EDM_SubroutineList = new List<U2_EDM_Subroutine>();

            // Only the id, catalog, schema and name of each subroutine are copied into the
            // designer row type.
            foreach (U2Subroutine lU2Subroutine in lU2SubroutineList)
            {
                U2_EDM_Subroutine lU2_EDM_Subroutine = new U2_EDM_Subroutine();
                lU2_EDM_Subroutine.Id = lU2Subroutine.Id;
                lU2_EDM_Subroutine.CatalogName = lU2Subroutine.CatalogName;
                lU2_EDM_Subroutine.SchemaName = lU2Subroutine.SchemaName;
                lU2_EDM_Subroutine.Name = lU2Subroutine.Name;
                lU2_EDM_SubroutineList.Add(lU2_EDM_Subroutine);
            }
            DataView lSorter = U2MapUtil.toDataTable<U2_EDM_Subroutine>(lU2_EDM_SubroutineList).DefaultView;
            // Sorts by SchemaName, then Name. ASC binds only to Name, but DataView sort keys
            // default to ascending, so both keys sort upward; ToTable materialises the rows in
            // that order for CreateDataReader.
            String s = "SchemaName,Name ASC";
            lSorter.Sort = s;
            DataTable lDataTableSorted = lSorter.ToTable();

            dr = lDataTableSorted.CreateDataReader();

            LogMetaData(lDataTableSorted, dr);
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader_Subroutine");
            return dr;
        }

        /// <summary>
        /// The SQL-path counterpart passes the first schema argument when one exists, else an empty
        /// schema, and sorts the result the same way.
        /// </summary>
        private DbDataReader GetDbDataReader_Subroutine(U2Connection pConn)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader_Subroutine");

            DbDataReader dr = null;

            String lSchema = String.Empty;
            DataTable dt = new DataTable("Subroutine");

            // Only the first schema argument is used. For a lone "%" parameter, GetArgumentList
            // has placed the connection's first schema collection entry there, or an empty string
            // when there is none.
            if (m_ArgumentSchemaList.Count > 0)
            {
                lSchema = m_ArgumentSchemaList[0];
            }

            UVSubroutine uvSub = new UVSubroutine();

            List<U2Subroutine> lU2SubroutineList = uvSub.GetStoredProcedures(pConn, lSchema);
            List<U2_EDM_Subroutine> lU2_EDM_SubroutineList = new List<U2_EDM_Subroutine>();

            foreach (U2Subroutine lU2Subroutine in lU2SubroutineList)
            {
                U2_EDM_Subroutine lU2_EDM_Subroutine = new U2_EDM_Subroutine();
                lU2_EDM_Subroutine.Id = lU2Subroutine.Id;
                lU2_EDM_Subroutine.CatalogName = lU2Subroutine.CatalogName;
                lU2_EDM_Subroutine.SchemaName = lU2Subroutine.SchemaName;
                lU2_EDM_Subroutine.Name = lU2Subroutine.Name;
                lU2_EDM_SubroutineList.Add(lU2_EDM_Subroutine);
            }
            DataView lSorter = U2MapUtil.toDataTable<U2_EDM_Subroutine>(lU2_EDM_SubroutineList).DefaultView;
            String s = "SchemaName,Name ASC";
            lSorter.Sort = s;
            DataTable lDataTableSorted = lSorter.ToTable();

            dr = lDataTableSorted.CreateDataReader();

            LogMetaData(lDataTableSorted, dr);
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader_Subroutine");
            return dr;
        }


        /// <summary>
        /// Builds one parameter list covering every procedure or function named in the table
        /// argument list, skips the "%" wildcard entry, and maps the result to designer parameter
        /// rows.
        /// </summary>
        private DbDataReader GetDbDataReader_SubroutineParameters_Native(U2Connection pConn)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader_SubroutineParameters");

            DbDataReader dr = null;
            UVSubroutineParams lUVSubroutineParams = new UVSubroutineParams();
            DataTable dt = new DataTable("SubroutineParameters");

            List<U2SubroutineParams> lU2SubroutineParamsList = new List<U2SubroutineParams>();
            foreach (String tempTableName in m_ArgumentTableList)
            {
                if (tempTableName != "%")
                {
                    // IndexOf returns the first position of the name, so a name listed twice takes
                    // the schema paired with its first occurrence both times. The schema list must
                    // be longer than that position, or the indexer throws.
                    int index = m_ArgumentTableList.IndexOf(tempTableName);
                    String schemaName = m_ArgumentSchemaList[index];
                    List<U2SubroutineParams> lU2SubroutineParams = lUVSubroutineParams.GetStoredProcedureParameter(pConn, schemaName, tempTableName);

                    // A subroutine reported with no parameters still gets one placeholder row,
                    // with an empty name, varchar type and INOUT mode, so its name still appears
                    // in the parameter result.
                    if (lU2SubroutineParams.Count == 0)
                    {
                        U2SubroutineParams u2SubroutineParams = new U2SubroutineParams();
                        u2SubroutineParams.Database = "";
                        u2SubroutineParams.SchemaName = "";
                        u2SubroutineParams.StoredProcedure = tempTableName;
                        u2SubroutineParams.ReturnDataType = "";
                        u2SubroutineParams.IsAggregate = false;
                        u2SubroutineParams.IsBuiltIn = false;
                        u2SubroutineParams.IsNiladicFunction = false;
                        u2SubroutineParams.IsComposable = false;
                        u2SubroutineParams.Name = "";
                        u2SubroutineParams.DataType = "varchar";
                        u2SubroutineParams.Mode = "INOUT";
                        lU2SubroutineParams.Add(u2SubroutineParams);
                    }

                    // AddRange keeps the helper's parameter order within each subroutine and the
                    // argument order across subroutines.
                    lU2SubroutineParamsList.AddRange(lU2SubroutineParams);

                }

            }

            List<U2_EDM_SubroutineParameter> lU2_EDM_SubroutineParameterList = new List<U2_EDM_SubroutineParameter>();
            foreach (U2SubroutineParams ltempU2SubroutineParams in lU2SubroutineParamsList)
            {
                U2_EDM_SubroutineParameter lU2_EDM_SubroutineParameter = new U2_EDM_SubroutineParameter();
                lU2_EDM_SubroutineParameter.Database = ltempU2SubroutineParams.Database;
                lU2_EDM_SubroutineParameter.SchemaName = ltempU2SubroutineParams.SchemaName;
                lU2_EDM_SubroutineParameter.StoredProcedure = ltempU2SubroutineParams.StoredProcedure;
                // The return type is always written as DBNull, whatever the helper reported.
                lU2_EDM_SubroutineParameter.ReturnDataType = DBNull.Value;
                lU2_EDM_SubroutineParameter.IsAggregate = ltempU2SubroutineParams.IsAggregate;
                lU2_EDM_SubroutineParameter.IsBuiltIn = ltempU2SubroutineParams.IsBuiltIn;
                lU2_EDM_SubroutineParameter.IsNiladicFunction = ltempU2SubroutineParams.IsNiladicFunction;
                lU2_EDM_SubroutineParameter.IsComposable = ltempU2SubroutineParams.IsComposable;
                lU2_EDM_SubroutineParameter.Name = ltempU2SubroutineParams.Name;
                lU2_EDM_SubroutineParameter.DataType = ltempU2SubroutineParams.DataType;
                lU2_EDM_SubroutineParameter.Mode = ltempU2SubroutineParams.Mode;
                // A null or empty parameter name, such as the placeholder row's, is replaced by
                // DBNull, so that column holds a database null rather than an empty string.
                if (String.IsNullOrEmpty(ltempU2SubroutineParams.Name))
                {
                    lU2_EDM_SubroutineParameter.Name = DBNull.Value;
                }
                lU2_EDM_SubroutineParameterList.Add(lU2_EDM_SubroutineParameter);

            }
            DataTable lDataTable = U2MapUtil.toDataTable<U2_EDM_SubroutineParameter>(lU2_EDM_SubroutineParameterList);
            Int32 lRowCount = lDataTable.Rows.Count;

            dr = lDataTable.CreateDataReader();

            LogMetaData(lDataTable, dr);

            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader_SubroutineParameters");

            return dr;
        }

        /// <summary>
        /// Works like the native variant, except that a "%" table argument is not skipped here and
        /// is sent to GetStoredProcedureParameter as a name. For a lone "%" parameter, the schema
        /// paired with it is the connection's first schema or an empty string.
        /// </summary>
        private DbDataReader GetDbDataReader_SubroutineParameters(U2Connection pConn)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader_SubroutineParameters");

            DbDataReader dr = null;
            UVSubroutineParams lUVSubroutineParams = new UVSubroutineParams();
            DataTable dt = new DataTable("SubroutineParameters");

            List<U2SubroutineParams> lU2SubroutineParamsList = new List<U2SubroutineParams>();
            foreach (String tempTableName in m_ArgumentTableList)
            {

                // The same first-occurrence schema pairing and list-length precondition apply as
                // in the native variant.
                int index = m_ArgumentTableList.IndexOf(tempTableName);
                String schemaName = m_ArgumentSchemaList[index];
                List<U2SubroutineParams> lU2SubroutineParams = lUVSubroutineParams.GetStoredProcedureParameter(pConn, schemaName, tempTableName);

                if (lU2SubroutineParams.Count == 0)
                {
                    U2SubroutineParams u2SubroutineParams = new U2SubroutineParams();
                    u2SubroutineParams.Database = "";
                    u2SubroutineParams.SchemaName = "";
                    u2SubroutineParams.StoredProcedure = tempTableName;
                    u2SubroutineParams.ReturnDataType = "";
                    u2SubroutineParams.IsAggregate = false;
                    u2SubroutineParams.IsBuiltIn = false;
                    u2SubroutineParams.IsNiladicFunction = false;
                    u2SubroutineParams.IsComposable = false;
                    u2SubroutineParams.Name = "";
                    u2SubroutineParams.DataType = "varchar";
                    u2SubroutineParams.Mode = "INOUT";
                    lU2SubroutineParams.Add(u2SubroutineParams);
                }

                lU2SubroutineParamsList.AddRange(lU2SubroutineParams);



            }

            List<U2_EDM_SubroutineParameter> lU2_EDM_SubroutineParameterList = new List<U2_EDM_SubroutineParameter>();
            foreach (U2SubroutineParams ltempU2SubroutineParams in lU2SubroutineParamsList)
            {
                U2_EDM_SubroutineParameter lU2_EDM_SubroutineParameter = new U2_EDM_SubroutineParameter();
                lU2_EDM_SubroutineParameter.Database = ltempU2SubroutineParams.Database;
                lU2_EDM_SubroutineParameter.SchemaName = ltempU2SubroutineParams.SchemaName;
                lU2_EDM_SubroutineParameter.StoredProcedure = ltempU2SubroutineParams.StoredProcedure;
                lU2_EDM_SubroutineParameter.ReturnDataType = DBNull.Value;
                lU2_EDM_SubroutineParameter.IsAggregate = ltempU2SubroutineParams.IsAggregate;
                lU2_EDM_SubroutineParameter.IsBuiltIn = ltempU2SubroutineParams.IsBuiltIn;
                lU2_EDM_SubroutineParameter.IsNiladicFunction = ltempU2SubroutineParams.IsNiladicFunction;
                lU2_EDM_SubroutineParameter.IsComposable = ltempU2SubroutineParams.IsComposable;
                lU2_EDM_SubroutineParameter.Name = ltempU2SubroutineParams.Name;
                lU2_EDM_SubroutineParameter.DataType = ltempU2SubroutineParams.DataType;
                lU2_EDM_SubroutineParameter.Mode = ltempU2SubroutineParams.Mode;
                if (String.IsNullOrEmpty(ltempU2SubroutineParams.Name))
                {
                    lU2_EDM_SubroutineParameter.Name = DBNull.Value;
                }
                lU2_EDM_SubroutineParameterList.Add(lU2_EDM_SubroutineParameter);

            }
            DataTable lDataTable = U2MapUtil.toDataTable<U2_EDM_SubroutineParameter>(lU2_EDM_SubroutineParameterList);
            Int32 lRowCount = lDataTable.Rows.Count;

            dr = lDataTable.CreateDataReader();

            LogMetaData(lDataTable, dr);

            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader_SubroutineParameters");

            return dr;
        }

        private DbDataReader GetDbDataReader_View_Native(U2Connection pConn, String pTableType)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader_Table");

            DbDataReader dr = null;

            String lSchema = String.Empty;
            String lViewName = String.Empty;
            DataTable dt = new DataTable("Views");

            if (m_ArgumentSchemaList.Count > 0)
            {
                lSchema = m_ArgumentSchemaList[0];
            }
            else
            {
                lSchema = "%";
            }

            UVView uvView = new UVView();
            List<U2View> lU2ViewList = new List<U2View>();
            List<U2_EDM_Table> lU2_EDM_TableList = new List<U2_EDM_Table>();
            foreach (U2View lU2View in lU2ViewList)
            {
                U2_EDM_Table lU2_EDM_Table = new U2_EDM_Table();
                lU2_EDM_Table.Id = lU2View.Id;
                lU2_EDM_Table.CatalogName = string.Empty;
                lU2_EDM_Table.SchemaName = string.Empty;
                lU2_EDM_Table.Name = lU2View.Name;
                lU2_EDM_TableList.Add(lU2_EDM_Table);
            }
            DataTable lDataTable = U2MapUtil.toDataTable<U2_EDM_Table>(lU2_EDM_TableList);

            dr = lDataTable.CreateDataReader();

            LogMetaData(lDataTable, dr);
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader_Table");
            return dr;
        }


        /// <summary>
        /// Looks up views through UVView.GetViews using only the first table argument and the first
        /// schema argument, and maps each view into a U2_EDM_Table row.
        /// </summary>
        private DbDataReader GetDbDataReader_View(U2Connection pConn, String pTableType)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader_Table");

            DbDataReader dr = null;

            String lSchema = String.Empty;
            String lViewName = String.Empty;
            DataTable dt = new DataTable("Views");

            // An empty table list means all views, so "%" is passed as the name pattern. When
            // several names are listed, only the first is queried.
            if (m_ArgumentTableList.Count > 0)
            {
                lViewName = m_ArgumentTableList[0];
            }
            else
            {
                lViewName = "%";
            }

            // Without a schema argument, "." is passed as the schema. An empty string from
            // GetArgumentList is passed as it is here, whereas GetDbDataReader_Column turns it
            // into ".".
            if (m_ArgumentSchemaList.Count > 0)
            {
                lSchema = m_ArgumentSchemaList[0];
            }
            else
            {
                lSchema = ".";
            }

            UVView uvView = new UVView();
            List<U2View> lU2ViewList = uvView.GetViews(pConn, lSchema, lViewName, pTableType);
            List<U2_EDM_Table> lU2_EDM_TableList = new List<U2_EDM_Table>();
            foreach (U2View lU2View in lU2ViewList)
            {
                U2_EDM_Table lU2_EDM_Table = new U2_EDM_Table();
                lU2_EDM_Table.Id = lU2View.Id;
                lU2_EDM_Table.CatalogName = lU2View.CatalogName;
                lU2_EDM_Table.SchemaName = lU2View.SchemaName;
                lU2_EDM_Table.Name = lU2View.Name;
                lU2_EDM_TableList.Add(lU2_EDM_Table);
            }
           
            DataTable lDataTable = U2MapUtil.toDataTable<U2_EDM_Table>(lU2_EDM_TableList);
           

            dr = lDataTable.CreateDataReader();

            LogMetaData(lDataTable, dr);
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader_Table");
            return dr;
        }

        /// <summary>
        /// Lists every file of the session's account as a table row. The account is resolved with
        /// GetU2Account; when that finds nothing, a bare account carrying only the session's
        /// account name is used.
        /// </summary>
        private DbDataReader GetDbDataReader_Table_Native(U2Connection pConn, String pTableType)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader_Table");

            DbDataReader dr = null;

            String lSchema = String.Empty;
            String lTable = String.Empty;

            if (m_ArgumentSchemaList.Count > 0)
            {
                lSchema = m_ArgumentSchemaList[0];
            }

            DataTable dt = new DataTable("Tables");

            UniSession lUniSession = pConn.UniSession;
       
            U2Account lU2Account = GetU2Account(lUniSession);
            // GetU2Account also returns null when listing the accounts throws, so this fallback
            // covers both a missing match and a failed lookup.
            if (lU2Account == null)
            {
                string ltemp = String.Format("Error::Account Name:{0} not found", lUniSession.Account);
                lU2Account = new U2Account();
                lU2Account.AccountName = lUniSession.Account;
            }

            U2Schema lU2Schema = new U2Schema(lU2Account);

            UVFile lUVFile = new UVFile();
            // Every file returned by GetFiles for the account becomes a row.
            List<U2File> lU2FileList = lUVFile.GetFiles(lUniSession, lU2Account, lU2Schema);
            List<U2_EDM_Table> lU2_EDM_TableList = new List<U2_EDM_Table>();
            foreach (U2File lU2File in lU2FileList)
            {
                U2_EDM_Table lU2_EDM_Table = new U2_EDM_Table();
                // The file name serves as both Id and Name, and catalog and schema are left empty
                // on native rows.
                lU2_EDM_Table.Id = lU2File.Name;
                lU2_EDM_Table.CatalogName = string.Empty;
                lU2_EDM_Table.SchemaName = string.Empty;
                lU2_EDM_Table.Name = lU2File.Name;
                lU2_EDM_TableList.Add(lU2_EDM_Table);
            }
            DataTable lDataTable = U2MapUtil.toDataTable<U2_EDM_Table>(lU2_EDM_TableList);

            dr = lDataTable.CreateDataReader();

            LogMetaData(lDataTable, dr);
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader_Table");
            return dr;
        }

        /// <summary>
        /// The SQL-path table listing uses the same first-argument defaults as the view reader ("%"
        /// for the name, "." for the schema) and passes the given table type.
        /// </summary>
        private DbDataReader GetDbDataReader_Table(U2Connection pConn, String pTableType)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader_Table");

            DbDataReader dr = null;

            String lSchema = String.Empty;
            String lTable = String.Empty;
            DataTable dt = new DataTable("Tables");

            if (m_ArgumentTableList.Count > 0)
            {
                lTable = m_ArgumentTableList[0];
            }
            else
            {
                lTable = "%";
            }

            if (m_ArgumentSchemaList.Count > 0)
            {
                lSchema = m_ArgumentSchemaList[0];
            }
            else
            {
                lSchema = ".";
            }

            UVTable lUVTable = new UVTable();
            List<U2Table> lU2TableList = lUVTable.GetTables(pConn, lSchema, lTable, pTableType);
            List<U2_EDM_Table> lU2_EDM_TableList = new List<U2_EDM_Table>();
            foreach (U2Table lU2Table in lU2TableList)
            {
                U2_EDM_Table lU2_EDM_Table = new U2_EDM_Table();
                lU2_EDM_Table.Id = lU2Table.Id;
                // The helper's catalog and schema values are carried through, whereas the native
                // listing leaves them empty.
                lU2_EDM_Table.CatalogName = lU2Table.CatalogName;
                lU2_EDM_Table.SchemaName = lU2Table.SchemaName;
                lU2_EDM_Table.Name = lU2Table.Name;
                lU2_EDM_TableList.Add(lU2_EDM_Table);
            }
            DataTable lDataTable = U2MapUtil.toDataTable<U2_EDM_Table>(lU2_EDM_TableList);

            dr = lDataTable.CreateDataReader();

            LogMetaData(lDataTable, dr);
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader_Table");
            return dr;
        }

        private DbDataReader GetDbDataReader_ViewColumn_Native(U2Connection pConn)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader_Column");

            DbDataReader dr = null;

            String lSchema = String.Empty;

            DataTable dt = new DataTable("Columns");
            UVViewColumn lUVViewColumn = new UVViewColumn();
            List<U2Column> unfilteredColumnsList = new List<U2Column>();
            String tableType = string.Empty;

            unfilteredColumnsList.Clear();
            List<U2_EDM_Column> lU2_EDM_ColumnList = new List<U2_EDM_Column>();

            foreach (U2Column lU2Column in unfilteredColumnsList)
            {
                if ((m_ArgumentTableList.Count == 1 && m_ArgumentTableList[0] == "%")
               || (m_ArgumentTableList.Exists(delegate(String s)
                            {
                                return s.Equals(lU2Column.Table);
                            })))
                {
                    U2_EDM_Column lU2_EDM_Column = new U2_EDM_Column();
                    lU2_EDM_Column.Ordinal = lU2Column.Ordinal;
                    lU2_EDM_Column.Catalog = lU2Column.Database;
                    lU2_EDM_Column.Schema = lU2Column.Schema;
                    lU2_EDM_Column.Table = lU2Column.Table;
                    lU2_EDM_Column.Name = lU2Column.Name;
                    lU2_EDM_Column.IsNullable = lU2Column.IsNullableAsBoolean;
                    lU2_EDM_Column.DataType = lU2Column.DataType;
                    lU2_EDM_Column.MaxLength = lU2Column.MaxLength;
                    lU2_EDM_Column.Precision = lU2Column.Precision;
                    lU2_EDM_Column.SqlDatetimeSub = lU2Column.SqlDatetimeSub;
                    lU2_EDM_Column.Scale = lU2Column.Scale;
                    lU2_EDM_Column.IsIdentity = lU2Column.IsIdentity;
                    lU2_EDM_Column.IsStoreGenerated = lU2Column.IsStoreGenerated;
                    lU2_EDM_Column.IsMultiSet = lU2Column.IsMultiSet;
                    lU2_EDM_ColumnList.Add(lU2_EDM_Column);
                }
            }
            DataTable lDataTable = U2MapUtil.toDataTable<U2_EDM_Column>(lU2_EDM_ColumnList);

            dr = lDataTable.CreateDataReader();

            LogMetaData(lDataTable, dr);
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader_Column");
            return dr;
        }

        /// <summary>
        /// Fetches the columns of every view in the schema, using the "%" pattern and an empty
        /// table type, then keeps only the columns whose table appears in the table argument list.
        /// </summary>
        private DbDataReader GetDbDataReader_ViewColumn(U2Connection pConn)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader_Column");

            DbDataReader dr = null;

            String lSchema = String.Empty;

            DataTable dt = new DataTable("Columns");
            UVViewColumn lUVViewColumn = new UVViewColumn();
            // Only the first schema argument counts; with none, an empty schema is passed.
            if (m_ArgumentSchemaList.Count > 0)
            {
                lSchema = m_ArgumentSchemaList[0];
            }
            String tableType = string.Empty;
            List<U2Column> unfilteredColumnsList = lUVViewColumn.GetColumns(pConn, lSchema, "%", tableType);

            List<U2_EDM_Column> lU2_EDM_ColumnList = new List<U2_EDM_Column>();

            foreach (U2Column lU2Column in unfilteredColumnsList)
            {

                // A table list of exactly one "%" keeps every column. Otherwise a column survives
                // only if its Table equals a listed name under case-sensitive ordinal comparison,
                // and an empty list keeps nothing. Example: with the list [ORDERS] and columns
                // from ORDERS and ITEMS, only the ORDERS columns remain.
                if ((m_ArgumentTableList.Count == 1 && m_ArgumentTableList[0] == "%")
                || (m_ArgumentTableList.Exists(delegate(String s)
                            {
                                return s.Equals(lU2Column.Table);
                            })))
                {
                    U2_EDM_Column lU2_EDM_Column = new U2_EDM_Column();
                    lU2_EDM_Column.Ordinal = lU2Column.Ordinal;
                    lU2_EDM_Column.Catalog = lU2Column.Database;
                    lU2_EDM_Column.Schema = lU2Column.Schema;
                    lU2_EDM_Column.Table = lU2Column.Table;
                    lU2_EDM_Column.Name = lU2Column.Name;
                    lU2_EDM_Column.IsNullable = lU2Column.IsNullableAsBoolean;
                    lU2_EDM_Column.DataType = lU2Column.DataType;
                    lU2_EDM_Column.MaxLength = lU2Column.MaxLength;
                    lU2_EDM_Column.Precision = lU2Column.Precision;
                    lU2_EDM_Column.SqlDatetimeSub = lU2Column.SqlDatetimeSub;
                    lU2_EDM_Column.Scale = lU2Column.Scale;
                    lU2_EDM_Column.IsIdentity = lU2Column.IsIdentity;
                    lU2_EDM_Column.IsStoreGenerated = lU2Column.IsStoreGenerated;
                    lU2_EDM_Column.IsMultiSet = lU2Column.IsMultiSet;
                    lU2_EDM_ColumnList.Add(lU2_EDM_Column);
                }

            }
            DataTable lDataTable = U2MapUtil.toDataTable<U2_EDM_Column>(lU2_EDM_ColumnList);

            dr = lDataTable.CreateDataReader();

            LogMetaData(lDataTable, dr);
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader_Column");
            return dr;
        }

        /// <summary>
        /// Builds column rows from file attributes, fetching one attribute list per table name.
        /// Before that, a "%" wildcard is expanded to every file of the account, and for WHERE NOT
        /// commands the names are replaced by their complement.
        /// </summary>
        private DbDataReader GetDbDataReader_Column_Native(U2Connection pConn)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader_Column");

            DbDataReader dr = null;
            String lSchema = String.Empty;
            
            DataTable dt = new DataTable("Columns");

            // A lone "%" is replaced, in the shared field itself, by all account file names, so
            // the WHERE NOT step and the loop below both work on concrete names.
            if ((m_ArgumentTableList.Count == 1 && m_ArgumentTableList[0] == "%"))
            {
                UniSession lUniSession = pConn.UniSession;
                U2Account lU2Account = GetU2Account(lUniSession);
                if (lU2Account == null)
                {
                    string ltemp = String.Format("Error::Account Name:{0} not found", lUniSession.Account);
                    lU2Account = new U2Account();
                    lU2Account.AccountName = lUniSession.Account;
                }

                U2Schema lU2Schema = new U2Schema(lU2Account);

                UVFile lUVFile = new UVFile();
                List<U2File> lU2FileList = lUVFile.GetFiles(lUniSession, lU2Account, lU2Schema);
                m_ArgumentTableList.Clear();
                foreach (U2File lU2File in lU2FileList)
                {
                    m_ArgumentTableList.Add(lU2File.Name);
                }

            }
            List<U2_EDM_Column> lU2_EDM_ColumnList = new List<U2_EDM_Column>();

            if (m_WHERENOT_Used)
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader_Column SQL Contains WHERE NOT Clause");
                // Runs after the wildcard expansion and takes the complement against the files of
                // the account named by pConn.Database. Example: the list [A] with files A, B and C
                // becomes [B, C].
                ModifyTableListForWhereNotClauseNative(pConn, lSchema);
            }
            foreach (String s in m_ArgumentTableList)
            {
                UVAttribute lUVAttribute = new UVAttribute();
                // lSchema is empty on every call, including the first, because it starts empty and
                // is only ever reset to empty after each call.
                List<U2Attribute> lU2Attribute = lUVAttribute.GetAttributes(pConn.UniSession, lSchema, s);
                String ltemp = String.Empty;
                lSchema = String.Empty;
                foreach (U2Attribute lU2Column in lU2Attribute)
                {
                    U2_EDM_Column lU2_EDM_Column = new U2_EDM_Column();
                    // Ordinal comes from the attribute's integer location, and the same value
                    // decides IsMultiSet below.
                    lU2_EDM_Column.Ordinal = lU2Column.LocationInt;
                    lU2_EDM_Column.Catalog = lU2Column.Database;
                    lU2_EDM_Column.Schema = "";
                    lU2_EDM_Column.Table = lU2Column.FileName;
                    lU2_EDM_Column.Name = lU2Column.Name;
                    lU2_EDM_Column.IsNullable = lU2Column.IsNullableAsBoolean;
                    string lDataType = lU2Column.DataType;
                    lU2_EDM_Column.DataType = lDataType;
                    // Native rows get fixed values rather than values from the attribute: 254 for
                    // the maximum length, 0 for the datetime subtype and false for identity.
                    lU2_EDM_Column.MaxLength = 254;
                    lU2_EDM_Column.Precision = lU2Column.Precision;
                    lU2_EDM_Column.SqlDatetimeSub = 0;
                    lU2_EDM_Column.Scale = lU2Column.Scale;
                    lU2_EDM_Column.IsIdentity = false;
                    lU2_EDM_Column.IsStoreGenerated = false;

                    if (lU2Attribute != null)
                    {
                        // Find searches this same attribute list by name and returns the first
                        // match. When two attributes share a name, the first one's FieldType
                        // decides IsStoreGenerated for both.
                        U2Attribute tempAttribute = lU2Attribute.Find(delegate(U2Attribute p) { return p.Name == lU2Column.Name; });
                        if (tempAttribute != null)
                        {
                            if (!String.IsNullOrEmpty(tempAttribute.FieldType))
                            {
                                // A FieldType of "I" or "V" marks the column as store-generated;
                                // any other type, or an empty one, leaves the flag false.
                                if ((tempAttribute.FieldType == "I") || (tempAttribute.FieldType == "V"))
                                {
                                    lU2_EDM_Column.IsStoreGenerated = true;
                                }
                            }
                        }
                    }
                    lU2_EDM_Column.IsMultiSet = false;
                    // Only a location of exactly 1 marks the column as multi-set; every other
                    // location, 0 included, leaves it false.
                    if (lU2Column.LocationInt == 1)
                    {
                        lU2_EDM_Column.IsMultiSet = true;
                    }
                    lU2_EDM_ColumnList.Add(lU2_EDM_Column);
                }

            }
            DataTable lDataTable = U2MapUtil.toDataTable<U2_EDM_Column>(lU2_EDM_ColumnList);
            dr = lDataTable.CreateDataReader();

            LogMetaData(lDataTable, dr);
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader_Column");
            return dr;
        }


        /// <summary>
        /// Gathers columns through UVColumn, either table by table or for all tables at once when
        /// the list is a lone "%". It then filters them against the table list with the same rule
        /// as the view-column reader.
        /// </summary>
        private DbDataReader GetDbDataReader_Column(U2Connection pConn)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader_Column");

            DbDataReader dr = null;
            String lSchema = String.Empty;
            
            DataTable dt = new DataTable("Columns");
            UVColumn lUVColumn = new UVColumn();

            if (m_ArgumentSchemaList.Count > 0)
            {
                lSchema = m_ArgumentSchemaList[0];
            }
            // A missing schema argument and an empty one both become ".", so a lone "%" parameter
            // with no schema collection entry still queries ".".
            if (String.IsNullOrEmpty(lSchema))
            {
                lSchema = ".";
            }
            List<U2Column> unfilteredColumnsList = new List<U2Column>();

            if (m_WHERENOT_Used)
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader_Column SQL Contains WHERE NOT Clause");
                // Runs before the column lookups, so the loop below fetches the complement tables.
                // Contains compares literally, so a lone "%" is not treated as a wildcard there;
                // the complement then holds every table GetTables returns, except one literally
                // named "%".
                ModifyTableListForWhereNotClause(pConn, lSchema);
            }

            foreach (String s in m_ArgumentTableList)
            {
                // The wildcard test looks at the whole list and holds only for a one-entry list.
                // So at most one GetColumnsForAllTables call happens, with "%" as its table
                // argument.
                if ((m_ArgumentTableList.Count == 1 && m_ArgumentTableList[0] == "%"))
                {
                    List<U2Column> tempColumnsList = lUVColumn.GetColumnsForAllTables(pConn, lSchema, s, "");
                    unfilteredColumnsList.AddRange(tempColumnsList);
                }
                else
                {
                    List<U2Column> tempColumnsList = lUVColumn.GetColumns(pConn, lSchema, s, "");
                    unfilteredColumnsList.AddRange(tempColumnsList);
                }
            }

            List<U2_EDM_Column> lU2_EDM_ColumnList = new List<U2_EDM_Column>();
            foreach (U2Column lU2Column in unfilteredColumnsList)
            {
                if ((m_ArgumentTableList.Count == 1 && m_ArgumentTableList[0] == "%")
                || (m_ArgumentTableList.Exists(delegate(String s)
                            {
                                return s.Equals(lU2Column.Table);
                            })))
                {
                    U2_EDM_Column lU2_EDM_Column = new U2_EDM_Column();
                    lU2_EDM_Column.Ordinal = lU2Column.Ordinal;
                    // Catalog is left null on SQL-path rows, while native rows carry the
                    // attribute's database instead.
                    lU2_EDM_Column.Catalog = null;
                    lU2_EDM_Column.Schema = lU2Column.Schema;
                    lU2_EDM_Column.Table = lU2Column.Table;
                    lU2_EDM_Column.Name = lU2Column.Name;
                    lU2_EDM_Column.IsNullable = lU2Column.IsNullableAsBoolean;
                    lU2_EDM_Column.DataType = lU2Column.DataType;
                    lU2_EDM_Column.MaxLength = lU2Column.MaxLength;
                    lU2_EDM_Column.Precision = lU2Column.Precision;
                    lU2_EDM_Column.SqlDatetimeSub = lU2Column.SqlDatetimeSub;
                    lU2_EDM_Column.Scale = lU2Column.Scale;
                    lU2_EDM_Column.IsIdentity = lU2Column.IsIdentity;
                    lU2_EDM_Column.IsStoreGenerated = lU2Column.IsStoreGenerated;
                    lU2_EDM_Column.IsMultiSet = lU2Column.IsMultiSet;
                    lU2_EDM_ColumnList.Add(lU2_EDM_Column);
                }
            }
            DataTable lDataTable = U2MapUtil.toDataTable<U2_EDM_Column>(lU2_EDM_ColumnList);

            dr = lDataTable.CreateDataReader();

            LogMetaData(lDataTable, dr);
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader_Column");
            return dr;
        }

        /// <summary>
        /// Replaces the table argument list with every TABLE-type table in lSchema whose name is
        /// not already in the list, turning a negated table filter into a positive one. Example:
        /// the list [A] with tables A, B and C becomes [B, C]. Duplicate names returned by
        /// GetTables are kept.
        /// </summary>
        private void ModifyTableListForWhereNotClause(U2Connection pConn, String lSchema)
        {
            UVTable lUVTable = new UVTable();
            List<U2Table> allT = lUVTable.GetTables(pConn, lSchema, "%", "TABLE");
            List<string> allTables = new List<string>();
            foreach (U2Table Tbl in allT)
            {
                string U2TableName = Tbl.Name;
                if (!this.m_ArgumentTableList.Contains(U2TableName))
                {
                    allTables.Add(U2TableName);
                }

            }
            // The list is cleared in place and refilled rather than reassigned, so every holder of
            // the same list object sees the new names.
            this.m_ArgumentTableList.Clear();
            this.m_ArgumentTableList.AddRange(allTables.ToArray());

        }

        /// <summary>
        /// Applies the same complement rule over the files of the account named by pConn.Database,
        /// rather than the account found through GetU2Account.
        /// </summary>
        private void ModifyTableListForWhereNotClauseNative(U2Connection pConn, String lSchema)
        {
            UniSession lUniSession = pConn.UniSession;
            U2Account lU2Account = new U2Account();
            lU2Account.AccountName = pConn.Database;

            U2Schema lU2Schema = new U2Schema(lU2Account);

            UVFile lUVFile = new UVFile();
            List<U2File> lU2FileList = lUVFile.GetFiles(lUniSession, lU2Account, lU2Schema);
            List<string> allTables = new List<string>();
            foreach (U2File Tbl in lU2FileList)
            {
                string U2TableName = Tbl.Name;
                if (!this.m_ArgumentTableList.Contains(U2TableName))
                {
                    allTables.Add(U2TableName);
                }

            }
            this.m_ArgumentTableList.Clear();
            this.m_ArgumentTableList.AddRange(allTables.ToArray());

        }

        private DbDataReader GetDbDataReader_ForeignKey_Native(U2Connection pConn)
        {
            UVForeignKey lUVForeignKey = new UVForeignKey();

            List<U2ForeignKey> lU2ForeignKeyList = new List<U2ForeignKey>();
            List<U2_EDM_ForeignKey> lU2_EDM_ForeignKeyList = new List<U2_EDM_ForeignKey>();

            if (m_WHERENOT_Used)
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader_ForeignKey SQL Contains WHERE NOT Clause");
                ModifyTableListForWhereNotClauseNative(pConn, ".");
            }
            if (lU2ForeignKeyList != null && lU2ForeignKeyList.Count > 0)
            {
                foreach (U2ForeignKey lU2ForeignKey in lU2ForeignKeyList)
                {
                    U2_EDM_ForeignKey lU2_EDM_ForeignKey = new U2_EDM_ForeignKey();

                    lU2_EDM_ForeignKey.Ordinal = lU2ForeignKey.KeySeq;
                    lU2_EDM_ForeignKey.PK_CatalogName = lU2ForeignKey.PrimaryCatalog;
                    lU2_EDM_ForeignKey.PK_SchemaName = lU2ForeignKey.PrimarySchema;
                    lU2_EDM_ForeignKey.PK_TableName = lU2ForeignKey.PrimaryTableName;

                    lU2_EDM_ForeignKey.PK_ColumnName = lU2ForeignKey.PrimaryColumnName;

                    lU2_EDM_ForeignKey.FK_CatalogName = lU2ForeignKey.ForeignCatalog;
                    lU2_EDM_ForeignKey.FK_SchemaName = lU2ForeignKey.ForeignSchema;
                    lU2_EDM_ForeignKey.FK_TableName = lU2ForeignKey.ForeignTableName;
                    lU2_EDM_ForeignKey.FK_ColumnName = lU2ForeignKey.ForeignColumnName;
                    lU2_EDM_ForeignKey.C2 = lU2ForeignKey.PrimaryTableName + "_" + lU2ForeignKey.ForeignTableName;

                    if (lU2ForeignKey.ForeignColumnName != null)
                    {
                        lU2_EDM_ForeignKey.Id = lU2ForeignKey.PrimaryTableName + "_" + lU2ForeignKey.ForeignTableName;
                        lU2_EDM_ForeignKey.C1 = true;
                        if (m_ArgumentTableList.Contains("%") || m_ArgumentSchemaList.Contains("%"))
                        {
                            lU2_EDM_ForeignKeyList.Add(lU2_EDM_ForeignKey);
                        }
                        else if (m_ArgumentTableList.Contains(lU2_EDM_ForeignKey.PK_TableName) && m_ArgumentTableList.Contains(lU2_EDM_ForeignKey.FK_TableName))
                        {
                            lU2_EDM_ForeignKeyList.Add(lU2_EDM_ForeignKey);
                        }
                    }

                }
            }
            DataTable lDataTable1 = new DataTable("ForeignKey");
            lDataTable1 = U2MapUtil.toDataTable<U2_EDM_ForeignKey>(lU2_EDM_ForeignKeyList);
            DbDataReader dr = lDataTable1.CreateDataReader();

            LogMetaData(lDataTable1, dr);

            return dr;

        }
        /// <summary>
        /// Has two paths. When a schema-wide GetForeignKeys call returns keys, they are filtered
        /// against the argument lists and returned. Otherwise the table list is split into a PK
        /// half and an FK half, and every cross pair of distinct names is queried.
        /// </summary>
        private DbDataReader GetDbDataReader_ForeignKey(U2Connection pConn)
        {
            UVForeignKey lUVForeignKey = new UVForeignKey();

            // The result of this schema-wide lookup decides which path runs: a null or empty list
            // falls through to the pair lookups below.
            List<U2ForeignKey> lU2ForeignKeyList = lUVForeignKey.GetForeignKeys(pConn, "");
            List<U2_EDM_ForeignKey> lU2_EDM_ForeignKeyList = new List<U2_EDM_ForeignKey>();

            if (m_WHERENOT_Used)
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetDbDataReader_ForeignKey SQL Contains WHERE NOT Clause");
                // The complement is applied before filtering, so the filter below tests the
                // rewritten list. "." is used as the schema here, whatever the schema arguments
                // hold.
                ModifyTableListForWhereNotClause(pConn, ".");
            }


            if (lU2ForeignKeyList != null && lU2ForeignKeyList.Count > 0)
            {
                foreach (U2ForeignKey lU2ForeignKey in lU2ForeignKeyList)
                {
                    U2_EDM_ForeignKey lU2_EDM_ForeignKey = new U2_EDM_ForeignKey();

                    lU2_EDM_ForeignKey.Ordinal = lU2ForeignKey.KeySeq;
                    lU2_EDM_ForeignKey.PK_CatalogName = null;
                    lU2_EDM_ForeignKey.PK_SchemaName = lU2ForeignKey.PrimarySchema;
                    lU2_EDM_ForeignKey.PK_TableName = lU2ForeignKey.PrimaryTableName;

                    lU2_EDM_ForeignKey.PK_ColumnName = lU2ForeignKey.PrimaryColumnName;

                    lU2_EDM_ForeignKey.FK_CatalogName = null;
                    lU2_EDM_ForeignKey.FK_SchemaName = lU2ForeignKey.ForeignSchema;
                    lU2_EDM_ForeignKey.FK_TableName = lU2ForeignKey.ForeignTableName;
                    lU2_EDM_ForeignKey.FK_ColumnName = lU2ForeignKey.ForeignColumnName;
                    // On this path C2, and Id for kept rows, take the form PKTABLE_FKTABLE; for
                    // example, ORDERS and ITEMS give "ORDERS_ITEMS". The pair path below uses the
                    // foreign column name instead.
                    lU2_EDM_ForeignKey.C2 = lU2ForeignKey.PrimaryTableName + "_" + lU2ForeignKey.ForeignTableName;

                    // Keys without a foreign column name are dropped. A remaining key is kept when
                    // either list holds "%", or when both its primary and its foreign table are in
                    // the table list; a key that touches only one listed table is left out.
                    if (lU2ForeignKey.ForeignColumnName != null)
                    {
                        lU2_EDM_ForeignKey.Id = lU2ForeignKey.PrimaryTableName + "_" + lU2ForeignKey.ForeignTableName;
                        lU2_EDM_ForeignKey.C1 = true;
                        if (m_ArgumentTableList.Contains("%") || m_ArgumentSchemaList.Contains("%"))
                        {
                            lU2_EDM_ForeignKeyList.Add(lU2_EDM_ForeignKey);
                        }
                        else if (m_ArgumentTableList.Contains(lU2_EDM_ForeignKey.PK_TableName) && m_ArgumentTableList.Contains(lU2_EDM_ForeignKey.FK_TableName))
                        {
                            lU2_EDM_ForeignKeyList.Add(lU2_EDM_ForeignKey);
                        }
                    }

                }
                DataTable lDataTable = new DataTable("ForeignKey");
                lDataTable = U2MapUtil.toDataTable<U2_EDM_ForeignKey>(lU2_EDM_ForeignKeyList);
                DbDataReader dr = lDataTable.CreateDataReader();

                LogMetaData(lDataTable, dr);

                return dr;
            }
            DbDataReader dr11 = null;
            string lSchema = String.Empty;
            string lTable = String.Empty;

            int nTableCountPKTable = m_ArgumentTableList.Count;
            // Integer halving makes the first half of the table arguments the primary-key tables
            // and the next half the foreign-key tables. With five names, nTableCount is 2, so
            // names 0 and 1 are PK, names 2 and 3 are FK, and the fifth is ignored.
            int nTableCount = m_ArgumentTableList.Count / 2;
            List<String> lArgumentTableList_PK = m_ArgumentTableList.GetRange(0, nTableCount);
            List<String> lArgumentTableList_FK = m_ArgumentTableList.GetRange(nTableCount, nTableCount);
            if (lArgumentTableList_PK.Count != lArgumentTableList_FK.Count)
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Error in private DbDataReader GetDbDataReader_ForeignKey(U2Connection pConn)lArgumentTableList_PK.Count are not equal  lArgumentTableList_FK.Count");
            }

            // The schema list must hold at least nTableCount entries here and twice that below, or
            // GetRange throws. With one or no table names, nTableCount is 0, both ranges are empty
            // and no pair lookups run.
            List<String> lArgumentSchemaList_PK = m_ArgumentSchemaList.GetRange(0, nTableCount);
            List<String> lArgumentSchemaList_FK = new List<string>();
            if (m_ArgumentSchemaList.Count == 1 && nTableCount == 1)
            {
                // When there is exactly one schema and a single pair, the FK side reuses that
                // schema instead of reading a second entry.
                lArgumentSchemaList_FK = m_ArgumentSchemaList.GetRange(0, nTableCount);
                
            }
            else
            {
                lArgumentSchemaList_FK = m_ArgumentSchemaList.GetRange(nTableCount, nTableCount);
            }
            if (lArgumentSchemaList_PK.Count != lArgumentSchemaList_FK.Count)
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Error in private DbDataReader GetDbDataReader_ForeignKey(U2Connection pConn)lArgumentSchemaList_PK.Count are not equal lArgumentSchemaList_FK.Count");
            }

            List<U2_EDM_ForeignKey> lU2_EDM_ForeignKey_N_tries = new List<U2_EDM_ForeignKey>();

            // The pair lookups need an open connection. A null or Closed connection raises
            // ConnectionRequired, and any other state that is not Open raises
            // OpenConnectionRequired.
            if (pConn == null || pConn.State == ConnectionState.Closed)
            {
                throw (ADP.ConnectionRequired("Cancel"));

            }

            if (pConn.State != ConnectionState.Open)
            {
                throw ADP.OpenConnectionRequired("Cancel", pConn.State);

            }

            // Every PK name is paired with every FK name, skipping equal names. Example: tables
            // [A, B, C, D] give PK [A, B], FK [C, D] and four lookups: A–C, A–D, B–C and B–D.
            // Schemas are paired through each name's first index, as in the subroutine readers.
            foreach (String lTable_PK in lArgumentTableList_PK)
            {

                int indexIntable_PK = lArgumentTableList_PK.IndexOf(lTable_PK);
                String lSchemaNAme_PK = lArgumentSchemaList_PK[indexIntable_PK];

                foreach (String lTable_FK in lArgumentTableList_FK)
                {
                    int indexIntable_FK = lArgumentTableList_FK.IndexOf(lTable_FK);
                    String lSchemaNAme_FK = lArgumentSchemaList_FK[indexIntable_FK];


                    if (lTable_PK != lTable_FK)
                    {
                        UVForeignKey lUVForeignKey1 = new UVForeignKey();
                        List<U2ForeignKey> lU2ForeignKeyList1 = lUVForeignKey1.GetForeignKeys(pConn, "", lSchemaNAme_PK, lTable_PK, "", lSchemaNAme_FK, lTable_FK);

                        if (lU2ForeignKeyList1 != null)
                        {
                            foreach (U2ForeignKey lU2ForeignKey in lU2ForeignKeyList1)
                            {
                                U2_EDM_ForeignKey lU2_EDM_ForeignKey = new U2_EDM_ForeignKey();

                                lU2_EDM_ForeignKey.Ordinal = lU2ForeignKey.KeySeq;
                                lU2_EDM_ForeignKey.PK_CatalogName = lU2ForeignKey.PrimaryCatalog;
                                lU2_EDM_ForeignKey.PK_SchemaName = lU2ForeignKey.PrimarySchema;
                                lU2_EDM_ForeignKey.PK_TableName = lU2ForeignKey.PrimaryTableName;

                                lU2_EDM_ForeignKey.PK_ColumnName = lU2ForeignKey.PrimaryColumnName;

                                lU2_EDM_ForeignKey.FK_CatalogName = lU2ForeignKey.ForeignCatalog;
                                lU2_EDM_ForeignKey.FK_SchemaName = lU2ForeignKey.ForeignSchema;
                                lU2_EDM_ForeignKey.FK_TableName = lU2ForeignKey.ForeignTableName;
                                lU2_EDM_ForeignKey.FK_ColumnName = lU2ForeignKey.ForeignColumnName;
                                // Here C2 and Id take the foreign column name, and no
                                // argument-list filter is applied, since the lookup was already
                                // limited to this table pair.
                                lU2_EDM_ForeignKey.C2 = lU2ForeignKey.ForeignColumnName;

                                if (lU2ForeignKey.ForeignColumnName != null)
                                {
                                    lU2_EDM_ForeignKey.Id = lU2ForeignKey.ForeignColumnName;
                                    lU2_EDM_ForeignKey.C1 = true;
                                    // Rows go into the same list the first path fills. That list
                                    // is still empty here, because the first path returns whenever
                                    // its lookup had rows.
                                    lU2_EDM_ForeignKeyList.Add(lU2_EDM_ForeignKey);
                                }
                            }
                        }
                    }

                }
            }
            // When no pair produced keys, a reader over zero rows is returned.
            DataTable lDataTable1 = new DataTable("ForeignKey");

            lDataTable1 = U2MapUtil.toDataTable<U2_EDM_ForeignKey>(lU2_EDM_ForeignKeyList);
            dr11 = lDataTable1.CreateDataReader();

            LogMetaData(lDataTable1, dr11);

            return dr11;
        }


        /// <summary>
        /// Traces the row data and the reader's schema table as XML at Verbose level, between start
        /// and end markers written at Info level. It only calls GetSchemaTable and never reads
        /// rows, so callers still get the reader before its first row.
        /// </summary>
        private static void LogMetaData(DataTable pDataTable, DbDataReader pDbDataReader)
        {

            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:LogMetaData");
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "START PRINT METADATA DATA..........");
            StringWriter sw = new StringWriter();
            // Both XML strings are built on every call; the trace level only decides whether they
            // are written out.
            pDataTable.WriteXml(sw);
            string result = sw.ToString();
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), result);
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "END PRINT METADATA DATA..........");
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "START PRINT METADATA SCHEMA ..........");
            DataTable schemaTable = pDbDataReader.GetSchemaTable();
            StringWriter sw1 = new StringWriter();
            schemaTable.WriteXml(sw1);
            string result1 = sw1.ToString();
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), result1);
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "END PRINT METADATA SCHEMA..........");
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:LogMetaData");
        }


        /// <summary>
        /// Picks the arguments for one restriction out of the command's flat parameter list by
        /// their position.
        /// </summary>
        private static List<String> GetArgumentList_Native(U2Command pCmd, Restriction pRestriction)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetArgumentList");
            List<String> lArgumentList = new List<String>();


            try
            {
                String lCatalog = String.Empty;
                String lSchema = String.Empty;
                String lTableName = String.Empty;

                U2ParameterCollection lParameterCollection = pCmd.Parameters;
                int lSchemaRestriction = (int)pRestriction;
                // A single "%" parameter means everything: the table list gets "%", the schema
                // list gets an empty string, and any other restriction gets an empty list. A null
                // Value on that single parameter makes ToString throw, which is traced and
                // rethrown.
                if (lParameterCollection.Count == 1 && lParameterCollection[0].Value.ToString() == "%")
                {
                    if (pRestriction == Restriction.Table)
                    {
                        lArgumentList.Add("%");

                    }
                    else if (pRestriction == Restriction.Schema)
                    {
                        lArgumentList.Add(String.Empty);
                    }
                }
                else
                {
                    // For a restriction value r, 1-based position j is kept when j is a multiple
                    // of r, except that multiples of 3 are dropped when r is 2. Example: r = 2
                    // over eight parameters keeps positions 2, 4 and 8 and drops 6; r = 3 over six
                    // parameters keeps 3 and 6.
                    for (int j = 1; j < lParameterCollection.Count + 1; j++)
                    {
                        // The (string) cast, here and when adding, throws InvalidCastException for
                        // a Value that is not a string, and the catch below then ends the parse.
                        // This per-parameter trace is written at Error level.
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), "Argument Number:" + j + "  " + (string)lParameterCollection[j - 1].Value);

                        if ((j % (lSchemaRestriction) == 0))
                        {
                            if ((lSchemaRestriction != 2) || (j % 3 != 0))
                            {
                                lArgumentList.Add((String)lParameterCollection[j - 1].Value);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), ex.Message + ex.StackTrace);
                // Failures are traced and rethrown to GetDbDataReader, which wraps them; the
                // finally block still traces the exit.
                throw ex;
            }
            finally
            {
                UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetArgumentList");
            }
            return lArgumentList;
        }


        /// <summary>
        /// Works like the native parser except for the schema chosen for a lone "%" parameter.
        /// </summary>
        private static List<String> GetArgumentList(U2Command pCmd, Restriction pRestriction)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetArgumentList");
            List<String> lArgumentList = new List<String>();


            try
            {
                String lCatalog = String.Empty;
                String lSchema = String.Empty;
                String lTableName = String.Empty;

                U2ParameterCollection lParameterCollection = pCmd.Parameters;
                int lSchemaRestriction = (int)pRestriction;
                if (lParameterCollection.Count == 1 && lParameterCollection[0].Value.ToString() == "%")
                {
                    if (pRestriction == Restriction.Table)
                    {
                        lArgumentList.Add("%");

                    }
                    else if (pRestriction == Restriction.Schema)
                    {
                        // A lone "%" gives the schema list the connection's first SchemaCollection
                        // entry when there is one, and otherwise an empty string, which
                        // GetDbDataReader_Column later turns into ".".
                        if (pCmd.Connection.SchemaCollection != null && pCmd.Connection.SchemaCollection.Count > 0)
                        {
                            lArgumentList.Add(pCmd.Connection.SchemaCollection[0]);
                        
                        }
                        else
                        {
                            lArgumentList.Add(String.Empty);
                        }
                    }
                }
                else
                {
                    for (int j = 1; j < lParameterCollection.Count + 1; j++)
                    {
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), "Argument Number:" + j + "  " + (string)lParameterCollection[j - 1].Value);

                        if ((j % (lSchemaRestriction) == 0))
                        {
                            if ((lSchemaRestriction != 2) || (j % 3 != 0))
                            {
                                lArgumentList.Add((String)lParameterCollection[j - 1].Value);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), ex.Message + ex.StackTrace);
                throw ex;
            }
            finally
            {
                UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UVEDMDbReader:GetArgumentList");
            }
            return lArgumentList;
        }

        /// <summary>
        /// Finds the account that matches the session. The account's alias, path or name must equal
        /// the session's Account, and its user name, password, host name, server type and RPC
        /// service type must all be equal. Returns the first match, or null when none matches or
        /// when anything throws, after tracing the error.
        /// </summary>
        private U2Account GetU2Account(UniSession pUniSession)
        {
            try
            {
                U2Account lU2Account = null;
                UniSession lUniSession = pUniSession;
                UVAccount lUVAccount = new UVAccount();
                List<U2Account> lU2AccountList = lUVAccount.GetAccounts(lUniSession);
                lU2Account = lU2AccountList.Find(delegate(U2Account p)
                {
                    if ((p.AccountAlias == lUniSession.Account || p.AccountPath == lUniSession.Account || p.AccountName == lUniSession.Account) && p.UserName == lUniSession.UserName && p.Password == lUniSession.Password && p.ServerName == lUniSession.HostName && p.ServerType == lUniSession.ServerType && p.RpcServiceType == lUniSession.RpcServiceType)
                        return true;
                    return false;
                });
                foreach (U2Account accounta in lU2AccountList)
                {
                    String A1, A11, A, A21, A22;
                    A1 = accounta.AccountAlias;
                    A11 = accounta.AccountPath;
                    A = accounta.AccountName;
                    A21 = System.IO.Path.Combine(A11, A1);
                    A22 = A11 + "/" + A1;
                    if (A1 == lUniSession.Account || A11 == lUniSession.Account || A == lUniSession.Account || A21 == lUniSession.Account || A22 == lUniSession.Account)
                    {
                    }
                    string U = accounta.UserName;
                    string pas = accounta.Password;
                    string h = accounta.ServerName;
                    string st = accounta.ServerType;
                    string r = accounta.RpcServiceType;

                }

                return lU2Account;
            }
            catch (Exception ex)
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), ex.Message + ex.StackTrace);
                return null;
            }

        }

    }

}
