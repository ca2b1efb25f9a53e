/*
 * Reads column metadata from the SQLColumns catalog over an open U2Connection and turns each row
 * into a U2Column or a U2ViewColumn. Both GetColumns overloads go through GetColumnsInternal,
 * which builds one SELECT with optional LIKE filters on owner, table and column name, runs it, and
 * hands the reader to PopulateCols. If that attempt throws, the same text is rewritten so three
 * catalog columns become literal values and is run again, and the rows are read by PopulateCols2
 * instead. GetViewColumns follows the same two-step path with PopulateViewCols and
 * PopulateViewCols2. The static column cache and m_U2SQLTABList are shared by every instance and
 * are emptied together by ClearCache.
 */
using System;
using System.Collections.Generic;
using U2.Data.Client.Common;
using U2.Data.Client.U2Metadata;
using System.Diagnostics;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace U2.Data.Client.U2Metadata
{
    /// <summary>
    /// Collection Column
    /// </summary>
    internal class UDColumn : UDRoot
    {
        #region Public Functions

        /// <summary>
        /// Empties the static column cache and drops m_U2SQLTABList. Both are static, so one call
        /// affects every UDColumn instance in the process.
        /// </summary>
        public static void ClearCache()
        {
            m_CacheColumn.Clear();
            // The list is both cleared and set to null, so after this call it reads as null, which
            // is the same state this check treats as nothing to clear; calling ClearCache twice in
            // a row is harmless.
            if (m_U2SQLTABList != null)
            {
                m_U2SQLTABList.Clear();
                m_U2SQLTABList = null;
            }
        }
        /// <summary>
        /// Gets a List of U2Columns from a U2Connection
        /// </summary>
        /// <param name="pCon">U2Connection object</param>
        /// <param name="pTableName">Filter Table Name</param>
        /// <param name="pColumnName">Filter Column Name</param>
        /// <returns>List of U2Columns</returns>
        /// 
        public List<U2Metadata.U2Column> GetColumns(U2Connection pCon, string pTableName, string pColumnName)
        {
            // The schema comes from GetSchemaName for this connection, so callers of this overload
            // cannot widen the search beyond that owner unless it returns null or empty, which
            // drops the owner filter.
            string schema = GetSchemaName(pCon);
            return(GetColumnsInternal(pCon, schema, pTableName, pColumnName));



        }
        /// <summary>
        /// Same as the other overload but with an explicit schema; a null or empty pSchema leaves
        /// TABLE_OWNER unfiltered, so columns of every owner that match the table and column
        /// patterns are returned.
        /// </summary>
        public List<U2Metadata.U2Column> GetColumns(U2Connection pCon,string pSchema, string pTableName, string pColumnName)
        {
            return(GetColumnsInternal(pCon, pSchema, pTableName, pColumnName));
        }
        /// <summary>
        /// Builds and runs the SQLColumns query, fills the list through PopulateCols, and on
        /// failure retries once with the rewritten query through PopulateCols2. The returned list
        /// is never null; it is empty when nothing matches or when both attempts fail.
        /// </summary>
        private List<U2Metadata.U2Column> GetColumnsInternal(U2Connection pCon,string pSchema, string pTableName, string pColumnName)
        {
            List<U2Column> lU2Columns = new List<U2Column>();

            try
            {
                // The null and open checks sit inside the outer try, so their exceptions are first
                // traced by the outer catch and then rethrown to the caller.
                if (pCon == null)
                {
                    throw new System.ArgumentNullException("U2Connection in null.");
                }

                if (!pCon.IsOpen)
                {
                    throw new System.Exception("U2Connection is not open");
                }

                // The using block disposes the command when the block is left, on success, on the
                // handled fallback and on a rethrown error alike.
                using (U2Command cmd = pCon.CreateCommand())
                {
                    // The selected columns, counted from 1, are TABLE_CAT, TABLE_OWNER,
                    // TABLE_NAME, COLUMN_NAME, DATA_TYPE, TYPE_NAME, LENGTH, SCALE, RADIX,
                    // NULLABLE, REMARKS, COLUMN_DEFAULT, CHAR_OCTET_LENGTH, COLUMN_POSITION and
                    // IS_NULLABLE. The populators read the computed ones under positional names
                    // counted from 0, such as Column0 for TABLE_CAT and Column14 for the DECODE
                    // result. The DECODE maps NULLABLE 0 to NO and 1 to YES, and any other value
                    // to an empty string.
                    string sel =  "SELECT '' TABLE_CAT, TABLE_OWNER, TABLE_NAME, " +
                        " COLUMN_NAME, DATA_TYPE, " +
                        " TYPE_NAME, LENGTH, SCALE, RADIX, " +
                        " NULLABLE, REMARKS, COLUMN_DEFAULT, " +
                        "CHAR_OCTET_LENGTH, COLUMN_POSITION, " +
                        " DECODE(NULLABLE, 0, 'NO', 1, 'YES', '') IS_NULLABLE " +
                        " FROM SQLColumns " +
                        " WHERE 1 = 1 " ;


                    
                    // WHERE 1 = 1 lets every filter be appended with a leading AND whether or not
                    // an earlier one was added. Each filter uses LIKE, so % and _ in an argument
                    // act as wildcards, and each single quote is doubled so the value stays inside
                    // its literal, for example CUST'S becomes 'CUST''S'. Null or empty arguments
                    // add no filter.
                    if (!string.IsNullOrEmpty(pSchema))
                        sel += " AND TABLE_OWNER LIKE '" + pSchema.Replace("'", "''") + "' ";
                    if (!string.IsNullOrEmpty(pTableName))
                        sel += " AND TABLE_NAME LIKE '" + pTableName.Replace("'", "''") + "' ";
                    if (!string.IsNullOrEmpty(pColumnName))
                        sel += " AND COLUMN_NAME LIKE '" + pColumnName.Replace("'", "''") + "' ";                    

                    // Orders by the third column, TABLE_NAME, then the fourteenth,
                    // COLUMN_POSITION, so each table's columns come out together in their stored
                    // order.
                    sel += " ORDER BY 3, 14;";

                    string sql = sel;
                    cmd.CommandText = sql;

                    U2DataReader dr = null;
                    try
                    {
                        // The first attempt reads the full catalog columns through PopulateCols,
                        // which also looks up primary keys for pSchema and pTableName.
                        dr = cmd.ExecuteReader();
                        DataTable dt_schema = dr.GetSchemaTable();
                        PopulateCols(lU2Columns, dr, pCon, pSchema, pTableName);
                        cmd.CloseFromConnection();
                    }
                    catch (Exception ex)
                    {
                        // Any failure of the first attempt, whether in the query, the reader or
                        // PopulateCols, lands here and leads to a single retry.
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, ex.Message + ex.StackTrace);
                        //if block fails runs with diff column names
                        try
                        {
                            // Each Replace swaps a catalog column for a literal with an alias: the
                            // default becomes an empty string, the octet length and position
                            // become 0. The select list keeps fifteen columns, so the positional
                            // names Column11, Column12 and Column13 used by PopulateCols2 line up
                            // with them. ORDER BY 14 now sorts on the constant 0, so rows are
                            // ordered by table name only.
                            sql = sql.Replace("COLUMN_DEFAULT", "'' COLUMN_DEF");
                            sql = sql.Replace("CHAR_OCTET_LENGTH", "0 CHAR_OCTET_LENGTH");
                            sql = sql.Replace("COLUMN_POSITION", "0 ORDINAL_POSITION");
                            cmd.CommandText = sql;
                            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "try this if MIGRATE.SQL not run" + cmd.CommandText);
                            // The command text has changed, so a new reader is opened; dr now
                            // refers to the retry's reader.
                            dr = cmd.ExecuteReader();
                            DataTable dt_schema = dr.GetSchemaTable();
                            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "rows in dt_schema" + dt_schema.Rows.Count.ToString());
                            // PopulateCols2 does no primary key lookup, lowercases no type names
                            // and numbers ordinals itself from a counter.
                            PopulateCols2(lU2Columns, dr);
                            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "rows in lU2Columns" + lU2Columns.Count.ToString());

                        }
                        catch (Exception ex2)
                        {
                            // A failure of the retry is only traced; no exception reaches the
                            // caller and the list is returned as it stands at that point.
                            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, ex2.Message + ex2.StackTrace);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, ex.Message + ex.StackTrace);
                // Errors from the argument checks and from command creation are traced here and
                // passed on to the caller.
                throw ex;
            }

            return lU2Columns;
        }

       

        /// <summary>
        /// Fetches view column metadata with the same query and filters as GetColumnsInternal, read
        /// into U2ViewColumn objects. pCatalog is accepted but takes no part in the query.
        /// </summary>
        public List<U2Metadata.U2ViewColumn> GetViewColumns(U2Connection pCon, string pCatalog, string pSchema, string pTableName, string pColumnName)
        {
            List<U2ViewColumn> lU2Columns = new List<U2ViewColumn>();

            try
            {
                if (pCon == null)
                {
                    throw new System.ArgumentNullException("U2Connection in null.");
                }

                if (!pCon.IsOpen)
                {
                    throw new System.Exception("U2Connection is not open");
                }

                using (U2Command cmd = pCon.CreateCommand())
                {
                    string sel = "SELECT '' TABLE_CAT, TABLE_OWNER, TABLE_NAME, " +
                        " COLUMN_NAME, DATA_TYPE, " +
                        " TYPE_NAME, LENGTH, SCALE, RADIX, " +
                        " NULLABLE, REMARKS, COLUMN_DEFAULT, " +
                        "CHAR_OCTET_LENGTH, COLUMN_POSITION, " +
                        " DECODE(NULLABLE, 0, 'NO', 1, 'YES', '') IS_NULLABLE " +
                        " FROM SQLColumns " +
                        " WHERE 1 = 1 " ;
                    if (!string.IsNullOrEmpty(pSchema))
                        sel += " AND TABLE_OWNER LIKE '" + pSchema.Replace("'", "''") + "' ";
                    if (!string.IsNullOrEmpty(pTableName))
                        sel += " AND TABLE_NAME LIKE '" + pTableName.Replace("'", "''") + "' ";
                    if (!string.IsNullOrEmpty(pColumnName))
                        sel += " AND COLUMN_NAME LIKE '" + pColumnName.Replace("'", "''") + "' ";

                    sel += " ORDER BY 3, 14;";


                    
                    string sql = sel;
                    cmd.CommandText = sql;

                    U2DataReader dr = null;
                    try
                    {
                        dr = cmd.ExecuteReader();
                        DataTable dt_schema = dr.GetSchemaTable();
                        // PopulateViewCols reads the catalog columns by name, including
                        // COLUMN_DEFAULT, CHAR_OCTET_LENGTH and COLUMN_POSITION.
                        PopulateViewCols(lU2Columns, dr);
                    }
                    catch (Exception ex)
                    {
                        // Unlike GetColumnsInternal, the retry here has no inner try, so if it
                        // also fails that exception goes to the outer catch, is traced and
                        // rethrown.
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), ex.Message + ex.StackTrace);
                        // The same three replacements as in GetColumnsInternal keep the select
                        // list at fifteen columns, so PopulateViewCols2 can read them as Column11
                        // to Column13.
                        sql = sql.Replace("COLUMN_DEFAULT", "'' COLUMN_DEF");
                        sql = sql.Replace("CHAR_OCTET_LENGTH", "0 CHAR_OCTET_LENGTH");
                        sql = sql.Replace("COLUMN_POSITION", "0 ORDINAL_POSITION");
                        cmd.CommandText = sql;
                        dr = cmd.ExecuteReader();
                        DataTable dt_schema = dr.GetSchemaTable();
                        PopulateViewCols2(lU2Columns, dr);
                    }
                }
            }
            catch (Exception ex)
            {
                // Traced and rethrown, covering the argument checks, command creation and a failed
                // retry.
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), ex.Message + ex.StackTrace);
                throw ex;
            }

            return lU2Columns;
        }

        #region private functions
        /// <summary>
        /// Populates the list of U2Columns from a dataReader
        /// </summary>
        /// <param name="lU2Columns">List of U2Columns</param>
        /// <param name="dr">dataReader - schema</param>
        private void PopulateViewCols(List<U2ViewColumn> lU2Columns, U2DataReader dr)
        {
            // Reads every remaining row and adds one U2ViewColumn per row; an empty result leaves
            // the list unchanged. Each field is first given a default and then overwritten only
            // when the reader value is not DBNull, so null catalog values become empty strings or
            // -1. The casts expect string and int values; any other type throws
            // InvalidCastException, which GetViewColumns treats as a failed first attempt.
            while (dr.Read())
            {
                U2ViewColumn lval = new U2ViewColumn();

                // TABLE_CAT
                Object o = GetItemFromReader(dr, "Column0");
                // Catalog and Database both take the TABLE_CAT value, read under its positional
                // name because the query selects it as a literal.
                lval.Catalog = String.Empty;
                lval.Database = String.Empty;
                if (o is DBNull == false)
                {
                    lval.Catalog = (string)o;
                    lval.Database = (string)o;
                }
                //TABLE_OWNER 
                o = GetItemFromReader(dr, "TABLE_OWNER");
                lval.Schema = String.Empty;
                if (o is DBNull == false)
                {
                    lval.Schema = (string)o;
                }

                //TABLE_NAME 
                o = GetItemFromReader(dr, "TABLE_NAME");
                lval.TableName = String.Empty;
                if (o is DBNull == false)
                {
                    // The table name is copied to both TableName and View.
                    lval.TableName = (string)o;
                    lval.View = (string)o;
                }

                //COLUMN_NAME 
                o = GetItemFromReader(dr, "COLUMN_NAME");
                lval.Name = String.Empty;
                if (o is DBNull == false)
                {
                    lval.Name = (string)o;
                }

                // DATA_TYPE
                o = GetItemFromReader(dr, "DATA_TYPE");
                // -1 marks a numeric field whose catalog value was null; the same default is used
                // for length, scale, radix, octet length and position.
                lval.DataType = -1;
                if (o is DBNull == false)
                {
                    lval.DataType = (int)o;
                }

                //TYPE_NAME 
                o = GetItemFromReader(dr, "TYPE_NAME");
                lval.TypeName = String.Empty;
                if (o is DBNull == false)
                {
                    lval.TypeName = (string)o;
                }

                // LENGTH
                o = GetItemFromReader(dr, "LENGTH");
                lval.MaxLength = -1;
                if (o is DBNull == false)
                {
                    lval.MaxLength = (int)o;
                }
               
                // SCALE
                o = GetItemFromReader(dr, "SCALE");
                lval.Scale = -1;
                if (o is DBNull == false)
                {
                    lval.Scale = (int)o;
                }

                // RADIX
                o = GetItemFromReader(dr, "RADIX");
                lval.Precision = -1;
                if (o is DBNull == false)
                {
                    // The RADIX value is stored in Precision.
                    lval.Precision= (int)o;
                }

                // NULLABLE
                o = GetItemFromReader(dr, "NULLABLE");
                // NULLABLE defaults to "1" when null and is read as a string, not an int.
                lval.Nullable = "1";
                if (o is DBNull == false)
                {
                    lval.Nullable = (string)o;
                }

                // REMARKS
                o = GetItemFromReader(dr, "REMARKS");
                lval.Remarks = String.Empty;
                if (o is DBNull == false)
                {
                    lval.Remarks = (string)o;
                }

                // COLUMN_DEFAULT
                o = GetItemFromReader(dr, "COLUMN_DEFAULT");
                lval.DefaultValue = String.Empty;
                if (o is DBNull == false)
                {
                    lval.DefaultValue = (string)o;
                }

               
                //CHAR_OCTET_LENGTH
                o = GetItemFromReader(dr, "CHAR_OCTET_LENGTH");
                lval.CharOctelLength = -1;
                if (o is DBNull == false)
                {
                    lval.CharOctelLength = (int)o;
                }

                // COLUMN_POSITION
                o = GetItemFromReader(dr, "COLUMN_POSITION");
                lval.Ordinal = -1;
                if (o is DBNull == false)
                {
                    lval.Ordinal = (int)o;
                }
                               
                 // IS_NULLABLE
                 o = GetItemFromReader(dr, "Column14");
                 lval.IsNullable = true;
                 if (o is DBNull == false)
                 {
                     // Only an exact "NO" makes the column non-nullable; "YES", the empty string
                     // from DECODE and a null value all leave IsNullable true.
                     if((string)o == "NO")
                        lval.IsNullable = false;
                     else
                        lval.IsNullable = true;
                 }

                lU2Columns.Add(lval);
            }
        }
        private void PopulateCols(List<U2Column> lU2Columns, U2DataReader dr, U2Connection pCon, string pSchema, string pTableName)
        {
            // Fetches primary key column names once, for the schema and table the caller passed,
            // not for each row's own table. Each row's COLUMN_NAME is matched against this list by
            // exact, case-sensitive comparison.
            List<string> lst = pCon._dbcWrapper._mUciConnectionWrapper.GetPrimaryKeyDataTable(pSchema, pTableName).Rows.OfType<DataRow>().Select(pdr => (string)pdr["COLUMN_NAME"]).ToList();
            while (dr.Read())
            {
                U2Column lval = new U2Column();
                // Defaults for every row before any reader value is applied: not multi-set, not
                // store-generated, nullable.
                lval.IsMultiSet = false;
                lval.IsStoreGenerated = false;
                lval.IsNullableAsBoolean = true;

                // TABLE_CAT
                Object o = GetItemFromReader(dr, "Column0");
                // TABLE_CAT fills both Catalog and Database, and TABLE_NAME later fills both
                // TableName and Table.
                lval.Catalog = String.Empty;
                lval.Database = String.Empty;
                if (o is DBNull == false)
                {
                    lval.Catalog = (string)o;
                    lval.Database = (string)o;
                }

                //TABLE_OWNER 
                o = GetItemFromReader(dr, "TABLE_OWNER");
                lval.Schema = String.Empty;
                if (o is DBNull == false)
                {
                    lval.Schema = (string)o;
                }

                //TABLE_NAME 
                o = GetItemFromReader(dr, "TABLE_NAME");
                lval.TableName = String.Empty;
                lval.Table = String.Empty;
                if (o is DBNull == false)
                {
                    lval.TableName = (string)o;
                    lval.Table = (string)o;
                }

                //COLUMN_NAME 
                o = GetItemFromReader(dr, "COLUMN_NAME");
                lval.Name = String.Empty;
                if (o is DBNull == false)
                {
                    lval.Name = (string)o;
                    
                    // A column found among the primary keys is marked non-nullable and IsMultiSet;
                    // the nullable flag is set again by the IS_NULLABLE step below, which keeps it
                    // false for keys.
                    if (lst.Exists(p => p == lval.Name))//pk field
                    {
                        lval.IsNullableAsBoolean = false;
                        lval.IsMultiSet = true;
                    }
                }
                

                // DATA_TYPE
                o = GetItemFromReader(dr, "DATA_TYPE");
                lval.DataTypeInt = -1;
                if (o is DBNull == false)
                {
                    lval.DataTypeInt = (int)o;
                }

                //TYPE_NAME 
                o = GetItemFromReader(dr, "TYPE_NAME");
                // DataType holds the type name, while DataTypeInt holds the numeric DATA_TYPE.
                lval.DataType = String.Empty;
                if (o is DBNull == false)
                {
                    lval.DataType = (string)o;
                    // The name is lowercased and "integer" is shortened to "int"; for example
                    // INTEGER becomes int and VARCHAR becomes varchar, and no other name is
                    // rewritten.
                    lval.DataType = lval.DataType.ToLower();
                    if (lval.DataType == "integer")
                    {
                        lval.DataType = "int";
                    }
                }

                // LENGTH
                o = GetItemFromReader(dr, "LENGTH");
                lval.MaxLength = -1;
                if (o is DBNull == false)
                {
                    lval.MaxLength = (int)o;
                }
                
                // SCALE
                o = GetItemFromReader(dr, "SCALE");
                // Scale defaults to 0 here, unlike the -1 used by the other populators.
                lval.Scale = 0;
                if (o is DBNull == false)
                {
                    lval.Scale = (int)o;
                }

                // RADIX
                o = GetItemFromReader(dr, "RADIX");
                // Precision falls back to MaxLength, so LENGTH must be read before this step; with
                // LENGTH 10 and a null RADIX, Precision is 10.
                lval.Precision = lval.MaxLength;
                if (o is DBNull == false)
                {
                    lval.Precision= (int)o;
                }
                

                // NULLABLE
                o = GetItemFromReader(dr, "NULLABLE");
                // IsNullable keeps the raw NULLABLE value as a string, or "1" when it is null,
                // until the IS_NULLABLE step replaces it.
                lval.IsNullable = "1";
                if (o is DBNull == false)
                {
                    lval.IsNullable = (string) o;
                }

                // REMARKS
                o = GetItemFromReader(dr, "REMARKS");
                lval.Remarks = String.Empty;
                if (o is DBNull == false)
                {
                    lval.Remarks = (string)o;
                }

                // COLUMN_DEFAULT
                o = GetItemFromReader(dr, "COLUMN_DEFAULT");
                lval.DefaultValue = String.Empty;
                if (o is DBNull == false)
                {
                    lval.DefaultValue = (string)o;
                }

                //CHAR_OCTET_LENGTH
                o = GetItemFromReader(dr, "CHAR_OCTET_LENGTH");
                lval.CharOctelLength = -1;
                if (o is DBNull == false)
                {
                    lval.CharOctelLength = (int)o;
                }

                // COLUMN_POSITION
                o = GetItemFromReader(dr, "COLUMN_POSITION");
                lval.Ordinal = -1;
                if (o is DBNull == false)
                {
                    lval.Ordinal = (int)o;
                }

                 // IS_NULLABLE
                 o = GetItemFromReader(dr, "Column14");
                 // The nullable flag starts as the inverse of key membership, so a null
                 // IS_NULLABLE still marks key columns non-nullable.
                 bool lIsPrimaryKey = lst.Exists(p => p == lval.Name);
                 lval.IsNullableAsBoolean = !lIsPrimaryKey;
                 if (o is DBNull == false)
                 {
                     // "NO" forces non-nullable and stores "NO". Any other non-null value,
                     // including the empty DECODE result, stores "YES" but keeps key columns
                     // non-nullable; for example a key column reported as YES ends with IsNullable
                     // "YES" and IsNullableAsBoolean false.
                     if((string)o == "NO")
                     {
                        lval.IsNullableAsBoolean = false;
                        lval.IsNullable = "NO";
                     }
                     else
                     {
                        lval.IsNullableAsBoolean = !lIsPrimaryKey;
                        lval.IsNullable = "YES";
                     }
                 }

                lU2Columns.Add(lval);
            }
        }

        /// <summary>
        /// Populates the list of U2Columns from a dataReader
        /// </summary>
        /// <param name="lU2Columns">List of U2Columns</param>
        /// <param name="dr">dataReader - schema</param>
        private void PopulateViewCols2(List<U2ViewColumn> lU2Columns, U2DataReader dr)
        {
            // The counter numbers ordinals in reader order, starting at 0 and rising only on rows
            // whose Column13 is not null, and it runs across the whole result rather than
            // restarting per table.
            int counter = 0;
            while (dr.Read())
            {
                U2ViewColumn lval = new U2ViewColumn();

                // TABLE_CAT
                Object o = GetItemFromReader(dr, "Column0");
                // Unlike PopulateViewCols, only Catalog is set from TABLE_CAT and TableName from
                // TABLE_NAME; Database and View are left as the new object holds them.
                lval.Catalog = String.Empty;
                if (o is DBNull == false)
                {
                    lval.Catalog = (string)o;
                }
                //TABLE_OWNER 
                o = GetItemFromReader(dr, "TABLE_OWNER");
                lval.Schema = String.Empty;
                if (o is DBNull == false)
                {
                    lval.Schema = (string)o;
                }

                //TABLE_NAME 
                o = GetItemFromReader(dr, "TABLE_NAME");
                lval.TableName = String.Empty;
                if (o is DBNull == false)
                {
                    lval.TableName = (string)o;
                }

                //COLUMN_NAME 
                o = GetItemFromReader(dr, "COLUMN_NAME");
                lval.Name = String.Empty;
                if (o is DBNull == false)
                {
                    lval.Name = (string)o;
                }

                // DATA_TYPE
                o = GetItemFromReader(dr, "DATA_TYPE");
                lval.DataType = -1;
                if (o is DBNull == false)
                {
                    lval.DataType = (int)o;
                }

                //TYPE_NAME 
                o = GetItemFromReader(dr, "TYPE_NAME");
                lval.TypeName = String.Empty;
                if (o is DBNull == false)
                {
                    lval.TypeName = (string)o;
                }

                // LENGTH
                o = GetItemFromReader(dr, "LENGTH");
                lval.MaxLength = -1;
                if (o is DBNull == false)
                {
                    lval.MaxLength = (int)o;
                }

                // SCALE
                o = GetItemFromReader(dr, "SCALE");
                lval.Scale = -1;
                if (o is DBNull == false)
                {
                    lval.Scale = (int)o;
                }

                // RADIX
                o = GetItemFromReader(dr, "RADIX");
                lval.Precision = -1;
                if (o is DBNull == false)
                {
                    lval.Precision = (int)o;
                }

                // NULLABLE
                o = GetItemFromReader(dr, "NULLABLE");
                lval.Nullable = "1";
                if (o is DBNull == false)
                {
                    lval.Nullable = (string)o;
                }

                // REMARKS
                o = GetItemFromReader(dr, "REMARKS");
                lval.Remarks = String.Empty;
                if (o is DBNull == false)
                {
                    lval.Remarks = (string)o;
                }

                // COLUMN_DEFAULT
                o = GetItemFromReader(dr, "Column11");
                // In the rewritten query the default, octet length and position are literal
                // expressions, so they are read by positional names, Column11 to Column13, instead
                // of by their aliases.
                lval.DefaultValue = String.Empty;
                if (o is DBNull == false)
                {
                    lval.DefaultValue = (string)o;
                }


                //CHAR_OCTET_LENGTH
                o = GetItemFromReader(dr, "Column12");
                lval.CharOctelLength = -1;
                if (o is DBNull == false)
                {
                    lval.CharOctelLength = (int)o;
                }

                // COLUMN_POSITION
                o = GetItemFromReader(dr, "Column13");
                lval.Ordinal = -1;
                if (o is DBNull == false)
                {
                    // The literal 0 read from Column13 is ignored; the running counter supplies
                    // the ordinal, so the first three rows read get 0, 1 and 2.
                    lval.Ordinal = counter;
                    counter++;
                }

                // IS_NULLABLE
                o = GetItemFromReader(dr, "Column14");
                // Only an exact "NO" clears IsNullable; any other value or a null keeps it true.
                lval.IsNullable = true;
                if (o is DBNull == false)
                {
                    if ((string)o == "NO")
                        lval.IsNullable = false;
                    else
                        lval.IsNullable = true;
                }

                lU2Columns.Add(lval);
            }
        }
        private void PopulateCols2(List<U2Column> lU2Columns, U2DataReader dr)
        {
            // The counter works as in PopulateViewCols2: ordinals are given in reader order from 0
            // and are not restarted for a new table.
            int counter = 0;
            while (dr.Read())
            {
                U2Column lval = new U2Column();

                // TABLE_CAT
                Object o = GetItemFromReader(dr, "Column0");
                // Only Catalog, Schema and TableName come from the row; Database and Table are not
                // set here, and IsMultiSet and IsStoreGenerated keep what the new U2Column holds.
                lval.Catalog = String.Empty;
                if (o is DBNull == false)
                {
                    lval.Catalog = (string)o;
                }

                //TABLE_OWNER 
                o = GetItemFromReader(dr, "TABLE_OWNER");
                lval.Schema = String.Empty;
                if (o is DBNull == false)
                {
                    lval.Schema = (string)o;
                }

                //TABLE_NAME 
                o = GetItemFromReader(dr, "TABLE_NAME");
                lval.TableName = String.Empty;
                if (o is DBNull == false)
                {
                    lval.TableName = (string)o;
                }

                //COLUMN_NAME 
                o = GetItemFromReader(dr, "COLUMN_NAME");
                lval.Name = String.Empty;
                if (o is DBNull == false)
                {
                    lval.Name = (string)o;
                }


                // DATA_TYPE
                o = GetItemFromReader(dr, "DATA_TYPE");
                lval.DataTypeInt = -1;
                if (o is DBNull == false)
                {
                    lval.DataTypeInt = (int)o;
                }

                //TYPE_NAME 
                o = GetItemFromReader(dr, "TYPE_NAME");
                // The type name is stored exactly as returned, without the lowercasing and integer
                // rewrite done by PopulateCols.
                lval.DataType = String.Empty;
                if (o is DBNull == false)
                {
                    lval.DataType = (string)o;
                }

                // LENGTH
                o = GetItemFromReader(dr, "LENGTH");
                lval.MaxLength = -1;
                if (o is DBNull == false)
                {
                    lval.MaxLength = (int)o;
                }

                // SCALE
                o = GetItemFromReader(dr, "SCALE");
                // Scale and Precision default to -1 here, and Precision does not fall back to
                // MaxLength.
                lval.Scale = -1;
                if (o is DBNull == false)
                {
                    lval.Scale = (int)o;
                }

                // RADIX
                o = GetItemFromReader(dr, "RADIX");
                lval.Precision = -1;
                if (o is DBNull == false)
                {
                    lval.Precision = (int)o;
                }

                // NULLABLE
                o = GetItemFromReader(dr, "NULLABLE");
                lval.IsNullable = "1";
                if (o is DBNull == false)
                {
                    lval.IsNullable = (string)o;
                }

                // REMARKS
                o = GetItemFromReader(dr, "REMARKS");
                lval.Remarks = String.Empty;
                if (o is DBNull == false)
                {
                    lval.Remarks = (string)o;
                }

                // COLUMN_DEFAULT
                o = GetItemFromReader(dr, "Column11");
                // Reads the literal default from the rewritten query by its positional name.
                lval.DefaultValue = String.Empty;
                if (o is DBNull == false)
                {
                    lval.DefaultValue = (string)o;
                }


                //CHAR_OCTET_LENGTH
                o = GetItemFromReader(dr, "Column12");
                lval.CharOctelLength = -1;
                if (o is DBNull == false)
                {
                    lval.CharOctelLength = (int)o;
                }

                // COLUMN_POSITION
                o = GetItemFromReader(dr, "Column13");
                lval.Ordinal = -1;
                if (o is DBNull == false)
                {
                    // Ordinals come from the counter, not from the literal 0 the rewritten query
                    // returns.
                    lval.Ordinal = counter;
                    counter++;
                }

                // IS_NULLABLE
                o = GetItemFromReader(dr, "Column14");
                // Only IsNullableAsBoolean is set from IS_NULLABLE; IsNullable keeps the raw
                // NULLABLE string or "1". No primary key check is made, so key columns count as
                // nullable unless the catalog reports NO.
                lval.IsNullableAsBoolean = true;
                if (o is DBNull == false)
                {
                    if ((string)o == "NO")
                        lval.IsNullableAsBoolean = false;
                    else
                        lval.IsNullableAsBoolean = true;
                }

                lU2Columns.Add(lval);
            }
        }
        #endregion
        #endregion

        #region Private Variables


        /// <summary>
        /// Static dictionary of column lists keyed by string, shared by every instance; ClearCache
        /// empties it but never replaces it, so it is never null.
        /// </summary>
        private static Dictionary<String, List<U2Column>> m_CacheColumn = new Dictionary<string, List<U2Column>>();


        #endregion

        #region Constructor
        
        /// <summary>
        /// Constructor for the UDColumn class
        /// </summary>
        public UDColumn()
        {
        }

        #endregion

    }
}
