/*
 * Reads primary-key columns over an open U2Connection from the SQLSpecialColumns view, filtered by
 * schema and table patterns, and turns each row into a U2PrimaryKey flagged as unique and primary.
 * Rows come back ordered by table name and then key sequence, with database nulls mapped to empty
 * strings or ordinal 0. ClearCache empties a static dictionary shared by every instance, and
 * errors are traced at error level and rethrown.
 */
using System;
using System.Collections.Generic;
using U2.Data.Client.Common;

namespace U2.Data.Client.U2Metadata
{
    internal class UDPrimaryKey : UDRoot
    {

        /// <summary>
        /// Static, so a single dictionary keyed by string is shared across all UDPrimaryKey
        /// instances for the life of the process.
        /// </summary>
        private static Dictionary<string, List<U2PrimaryKey>> m_CachePrimaryKey = new Dictionary<string, List<U2PrimaryKey>>();

        public static void ClearCache()
        {
            m_CachePrimaryKey.Clear();
        }

        /// <summary>
        /// Retrieve the U2PrimaryKey collection
        /// </summary>
        /// <param name="pCon">U2Connection</param>
        /// <param name="pCatalog">database name</param>
        /// <param name="pSchema">schema name</param>
        /// <param name="pTableName">table name</param>
        /// <returns>List of U2PrimaryKey</returns>
        public List<U2PrimaryKey> GetPrimaryKeys(U2Connection pCon, string pCatalog, string pSchema, string pTableName)
        {
            List<U2PrimaryKey> lU2PrimaryKeyColumnList = new List<U2PrimaryKey>();

            try
            {
                // A null or closed connection raises an exception here, which the catch below
                // traces and rethrows like any other failure.
                if (pCon == null)
                {
                    throw new ArgumentNullException("U2Connection in null.");
                }

                if (pCon.IsOpen == false)
                {
                    throw new Exception("U2Connection is not open");
                }
                using (U2Command lU2Command = pCon.CreateCommand())
                {
                    // The catalog and key name are selected as empty literals with aliases, and
                    // are read back below under the names Column0 and Column5, while "WHERE 1 = 1"
                    // lets each optional filter be appended starting with AND.
                    string lCommandText = @"SELECT '' TABLE_CAT, TABLE_OWNER, TABLE_NAME,  COLUMN_NAME, KEY_SEQ, '' PK_NAME  FROM SQLSpecialColumns  WHERE 1 = 1 ";

                    // Single quotes are doubled to keep the value inside the SQL literal, so
                    // schema O'Neil becomes 'O''Neil', and because the match uses LIKE, % and _ in
                    // the value act as wildcards.
                    if (!string.IsNullOrEmpty(pSchema))
                        lCommandText += " AND TABLE_OWNER LIKE '" + pSchema.Replace("'", "''") + "' ";

                    if (!string.IsNullOrEmpty(pTableName))
                        lCommandText += " AND TABLE_NAME LIKE '" + pTableName.Replace("'", "''") + "' ";


                    // Sorting by table and then KEY_SEQ returns each table's key columns in key
                    // order.
                    lCommandText += " ORDER BY TABLE_NAME, KEY_SEQ;";

                    lU2Command.CommandText = lCommandText;

                    U2DataReader lU2DataReader = lU2Command.ExecuteReader();
                    lU2DataReader.GetSchemaTable();
                    while (lU2DataReader.Read())
                    {
                        U2PrimaryKey lPrimaryKeyColumn = new U2PrimaryKey();
                        lPrimaryKeyColumn.IsUnique = true;
                        lPrimaryKeyColumn.IsPrimary = true;

                        object lOCatalog = GetItemFromReader(lU2DataReader, "Column0");
                        // Each field defaults to an empty string and is replaced only when the
                        // reader value is not DBNull, and a non-null value that is not a string
                        // fails the cast and reaches the catch.
                        lPrimaryKeyColumn.Catalog = string.Empty;
                        if (!(lOCatalog is DBNull))
                        {
                            lPrimaryKeyColumn.Catalog = (string)lOCatalog;
                        }
                        object lOSchema = GetItemFromReader(lU2DataReader, "TABLE_OWNER");
                        lPrimaryKeyColumn.Schema = string.Empty;
                        if (!(lOSchema is DBNull))
                        {
                            lPrimaryKeyColumn.Schema = (string)lOSchema;
                        }
                        object lOTable = GetItemFromReader(lU2DataReader, "TABLE_NAME");
                        lPrimaryKeyColumn.Table = string.Empty;
                        if (!(lOTable is DBNull))
                        {
                            lPrimaryKeyColumn.Table = (string)lOTable;
                        }
                        object lOName = GetItemFromReader(lU2DataReader, "COLUMN_NAME");
                        lPrimaryKeyColumn.Name = string.Empty;
                        if (!(lOName is DBNull))
                        {
                            lPrimaryKeyColumn.Name = (string)lOName;
                        }
                        object lOKeySeq = GetItemFromReader(lU2DataReader, "KEY_SEQ");
                        lPrimaryKeyColumn.Ordinal = 0;
                        if (!(lOKeySeq is DBNull))
                        {
                            // Convert.ToByte throws OverflowException for a key sequence outside 0
                            // to 255, which aborts the whole read through the catch.
                            lPrimaryKeyColumn.Ordinal = Convert.ToByte(lOKeySeq);
                        }
                        object lOPKName = GetItemFromReader(lU2DataReader, "Column5");
                        lPrimaryKeyColumn.PrimaryKeyName = string.Empty;
                        if (!(lOPKName is DBNull))
                        {
                            lPrimaryKeyColumn.PrimaryKeyName = (string)lOPKName;
                        }
                        lU2PrimaryKeyColumnList.Add(lPrimaryKeyColumn);
                    }

                    // Reached only when every row has been read without error, since any exception
                    // leaves the block before this call.
                    lU2Command.CloseFromConnection();
                }

            }


            catch (Exception e)
            {
                string lMessage = e.Message + e.StackTrace;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), lMessage);
                throw e;
            }

            return lU2PrimaryKeyColumnList;
        }
    }
}
