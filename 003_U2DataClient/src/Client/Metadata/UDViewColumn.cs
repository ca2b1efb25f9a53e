/*
 * Reads column metadata for a table from the SQLColumns catalog and turns each result row into a
 * U2Column. Both public GetColumns overloads lead to GetColumnsInternal; the three-argument one
 * first takes the schema from the connection through GetSchemaName. GetColumnsInternal builds a
 * SELECT with optional LIKE filters, runs it, and passes the open reader to PopulateCols.
 * PopulateCols also fetches the table's primary key column names, so that key columns come back as
 * not nullable. A static dictionary of column lists is shared by all instances, and ClearCache
 * empties it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using U2.Data.Client;
using U2.Data.Client.UO;
using U2.Data.Client.U2Reflection;
using U2.Data.Client.Common;


    namespace U2.Data.Client.U2Metadata
    {
        
        
       /// <summary>
       /// Sealed metadata reader for view and table columns, built on the helpers it inherits from
       /// UDRoot, such as GetSchemaName and GetItemFromReader.
       /// </summary>
       internal sealed class UDViewColumn : UDRoot
        {
            #region Statics

            /// <summary>
            /// Static, so one dictionary is shared by every instance and lives for the whole
            /// process; it is keyed by a string and holds a list of columns per key.
            /// </summary>
            private static Dictionary<string, List<U2Column>> m_CacheViewColumn = new Dictionary<string, List<U2Column>>();

            /// <summary>
            /// Empties the shared dictionary for every instance at once.
            /// </summary>
            public static void ClearCache()
            {
                m_CacheViewColumn.Clear();
            }

            #endregion


            /// <summary>
            /// Gets the columns.
            /// </summary>
            /// <param name="pCon">The connection.</param>
            /// <param name="pTableName">Name of the table.</param>
            /// <param name="pColumnName">Name of the column.</param>
            /// <returns></returns>
            public List<U2Column> GetColumns(U2Connection pCon, string pTableName, string pColumnName)
            {
                // The schema comes from the connection; if it is null or empty, no owner filter is
                // added to the query.
                string lSchema = GetSchemaName(pCon);

                return GetColumnsInternal(pCon, lSchema, pTableName, pColumnName);
            }

            /// <summary>
            /// Gets the columns.
            /// </summary>
            /// <param name="pCon">The connection.</param>
            /// <param name="pSchema">The schema.</param>
            /// <param name="pTableName">Name of the table.</param>
            /// <param name="pColumnName">Name of the column.</param>
            /// <returns></returns>
            public List<U2Column> GetColumns(U2Connection pCon, string pSchema, string pTableName, string pColumnName)
            {
                // The caller's schema is passed on unchanged, so a null or empty value means
                // columns of any owner can match.
                return GetColumnsInternal(pCon, pSchema, pTableName, pColumnName);
            }

            /// <summary>
            /// Returns the columns sorted by table name and then by column position; if no rows
            /// match, it returns an empty list rather than null.
            /// </summary>
            private List<U2Column> GetColumnsInternal(U2Connection pCon, string pSchema, string pTableName, string pColumnName)
            {
                List<U2Column> lU2Columns = new List<U2Column>();

                try
                {
                    // The command is disposed when this using block ends, after the reader has
                    // been fully consumed.
                    using (U2Command cmd = pCon.CreateCommand())
                    {
                        {
                       

                        if (pCon == null)
                        {
                            throw new ArgumentNullException("U2Connection in null.");
                        }

                        if (!pCon.IsOpen)
                        {
                            throw new Exception("U2Connection is not open");
                        }

                        // TABLE_CAT is a constant empty string. DECODE turns NULLABLE 0 into 'NO',
                        // 1 into 'YES' and any other value into ''. "WHERE 1 = 1" lets each
                        // optional filter below be appended with AND, whichever filters are
                        // present.
                        string lSQL = @"SELECT '' TABLE_CAT, TABLE_OWNER, TABLE_NAME, " +
                                        @" COLUMN_NAME, DATA_TYPE, " +
                                        @" TYPE_NAME, LENGTH, SCALE, RADIX, " +
                                        @" NULLABLE, REMARKS, COLUMN_DEFAULT," +
                                        @"CHAR_OCTET_LENGTH, COLUMN_POSITION, " +
                                        @" DECODE(NULLABLE, 0, 'NO', 1, 'YES', '') IS_NULLABLE " +
                                        @" FROM SQLColumns " +
                                        @" WHERE 1 = 1 ";

                        if (!string.IsNullOrEmpty(pSchema))
                        {
                            // Each filter is a LIKE pattern, so wildcard characters in the
                            // argument can match several names. Single quotes are doubled to stay
                            // inside the literal: AB'C becomes 'AB''C'.
                            lSQL += @" AND TABLE_OWNER LIKE '" + pSchema.Replace("'", "''") + @"' ";
                        }

                        if (!string.IsNullOrEmpty(pTableName))
                        {
                            lSQL += @" AND TABLE_NAME LIKE '" + pTableName.Replace("'", "''") + @"' ";
                        }

                        if (!string.IsNullOrEmpty(pColumnName))
                        {
                            lSQL += @" AND COLUMN_NAME LIKE '" + pColumnName.Replace("'", "''") + @"' ";
                        }

                        // The ordinals refer to the select list: column 3 is TABLE_NAME and column
                        // 14 is COLUMN_POSITION.
                        lSQL += @" ORDER BY 3, 14;";

                        string lU2SQL = lSQL;

                        cmd.CommandText = lU2SQL;


                            U2DataReader dr = null;

                            try
                            {
                                dr = cmd.ExecuteReader();

                                DataTable lAdoSchema = dr.GetSchemaTable();

                                // PopulateCols reads every row before the command is closed from
                                // the connection on the next line.
                                PopulateCols(lU2Columns, dr, pCon, pSchema, pTableName);

                                // This runs only when reading succeeds; on an error, control goes
                                // straight to the catch below.
                                cmd.CloseFromConnection();

                            }
                            catch (Exception ex)
                            {
                                // The error is traced here and rethrown, then traced a second time
                                // by the outer catch.
                                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), ex.Message + ex.StackTrace);
                                throw;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    string excp = ex.Message + ex.StackTrace;
                    U2.Data.Client.Common.UniTrace.WriteLineIf(U2.Data.Client.Common.UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), excp);
                    throw ex;
                }

                return lU2Columns;
            }


            /// <summary>
            /// Populates the columns.
            /// </summary>
            /// <param name="lU2Columns">The U2 columns.</param>
            /// <param name="dr">The dr.</param>
            /// <param name="pCon">Connection</param>
            /// <param name="pSchema">Schema</param>
            /// <param name="pTableName">Table Name</param>
            private void PopulateCols(List<U2Column> lU2Columns, U2DataReader dr, U2Connection pCon, string pSchema, string pTableName)
            {
                // Fetches the primary key column names once per call, for the same schema and
                // table as the query. Each row is later matched against this list by exact,
                // case-sensitive string equality.
                List<string> lPKColumns = pCon._dbcWrapper._mUciConnectionWrapper.GetPrimaryKeyDataTable(pSchema, pTableName).Rows.OfType<DataRow>().Select(pdr => (string)pdr["COLUMN_NAME"]).ToList();

                while (dr.Read())
                {

                    // Every column starts as not multi-set, not store-generated and nullable; the
                    // checks below may override these values.
                    U2Column lU2Column = new U2Column();
                    lU2Column.IsMultiSet = false;

                    lU2Column.IsStoreGenerated = false;
                    lU2Column.IsNullableAsBoolean = true;

                    object o = null;
                    // Reads the reader item named Column0; when it is DBNull, both Catalog and
                    // Database stay empty.
                    o = GetItemFromReader(dr, @"Column0");


                    lU2Column.Catalog = string.Empty;
                    lU2Column.Database = string.Empty;
                    if (!(o is System.DBNull))
                    {
                        lU2Column.Catalog = (string)o;
                        lU2Column.Database = (string)o;
                    }

                    o = GetItemFromReader(dr, @"TABLE_OWNER");
                    lU2Column.Schema = string.Empty;
                    if (!(o is System.DBNull))
                    {
                        lU2Column.Schema = (string)o;
                    }

                    o = GetItemFromReader(dr, @"TABLE_NAME");
                    lU2Column.TableName = string.Empty;
                    lU2Column.Table = string.Empty;
                    if (!(o is System.DBNull))
                    {
                        lU2Column.TableName = (string)o;
                        lU2Column.Table = (string)o;
                    }

                    o = GetItemFromReader(dr, @"COLUMN_NAME");
                    lU2Column.Name = string.Empty;
                    if (!(o is System.DBNull))
                    {
                        lU2Column.Name = (string)o;

                        // A primary key match marks the column as not nullable and sets
                        // IsMultiSet.
                        if (lPKColumns.Exists(p => p == lU2Column.Name)) // a primary key column cannot be NULL
                        {
                            lU2Column.IsNullableAsBoolean = false;
                            lU2Column.IsMultiSet = true;
                        }
                    }


                    o = GetItemFromReader(dr, @"DATA_TYPE");
                    // A DBNull value leaves -1 in each numeric field. The (int) casts require the
                    // reader to return boxed Int32 values.
                    lU2Column.DataTypeInt = -1;
                    if (!(o is System.DBNull))
                    {
                        lU2Column.DataTypeInt = (int)o;
                    }

                    o = GetItemFromReader(dr, @"TYPE_NAME");
                    lU2Column.DataType = string.Empty;
                    if (!(o is System.DBNull))
                    {
                        lU2Column.DataType = (string)o;
                        // The type name is lowercased and "integer" is renamed: "INTEGER" becomes
                        // "int", while "VARCHAR" becomes "varchar".
                        lU2Column.DataType = lU2Column.DataType.ToLower();
                        if (lU2Column.DataType == @"integer")
                        {
                            lU2Column.DataType = @"int";
                        }
                    }

                    o = GetItemFromReader(dr, @"LENGTH");
                    lU2Column.MaxLength = -1;
                    if (!(o is System.DBNull))
                    {
                        lU2Column.MaxLength = (int)o;
                    }

                    o = GetItemFromReader(dr, @"SCALE");
                    lU2Column.Scale = -1;
                    if (!(o is System.DBNull))
                    {
                        lU2Column.Scale = (int)o;
                    }

                    o = GetItemFromReader(dr, @"RADIX");
                    // The RADIX value is stored in Precision.
                    lU2Column.Precision = -1;
                    if (!(o is System.DBNull))
                    {
                        lU2Column.Precision = (int)o;
                    }


                    o = GetItemFromReader(dr, @"NULLABLE");
                    // Defaults to "1"; otherwise NULLABLE is cast to string, so the reader must
                    // return it as a string.
                    lU2Column.IsNullable = "1";
                    if (!(o is System.DBNull))
                    {
                        lU2Column.IsNullable = (string)o;
                    }

                    o = GetItemFromReader(dr, @"REMARKS");
                    lU2Column.Remarks = string.Empty;
                    if (!(o is System.DBNull))
                    {
                        lU2Column.Remarks = (string)o;
                    }

                    o = GetItemFromReader(dr, @"COLUMN_DEFAULT");
                    lU2Column.DefaultValue = string.Empty;
                    if (!(o is System.DBNull))
                    {
                        lU2Column.DefaultValue = (string)o;
                    }

                    o = GetItemFromReader(dr, @"CHAR_OCTET_LENGTH");
                    lU2Column.CharOctelLength = -1;
                    if (!(o is System.DBNull))
                    {
                        lU2Column.CharOctelLength = (int)o;
                    }

                    o = GetItemFromReader(dr, @"COLUMN_POSITION");
                    lU2Column.Ordinal = -1;
                    if (!(o is System.DBNull))
                    {
                        lU2Column.Ordinal = (int)o;
                    }

                    o = GetItemFromReader(dr, @"Column14");
                    bool lIsPrimaryKey = lPKColumns.Exists(p => p == lU2Column.Name);
                    lU2Column.IsNullableAsBoolean = !lIsPrimaryKey;
                    if (!(o is System.DBNull))
                    {
                        if ((string)o == @"NO" || lU2Column.Ordinal == 0)
                        {
                            lU2Column.IsNullableAsBoolean = false;
                            lU2Column.IsNullable = @"NO";
                            lU2Column.IsMultiSet = true;
                        }
                        else
                        {
                            lU2Column.IsNullableAsBoolean = !lIsPrimaryKey;
                            lU2Column.IsNullable = @"YES";
                        }
                    }


                    // Columns are appended in reader order, which follows the query's ORDER BY.
                    lU2Columns.Add(lU2Column);
                }
            }


        }

    }
