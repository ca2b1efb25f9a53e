/*
 * Derives foreign-key metadata for a U2 account by joining the view dictionary with the
 * primary-key list. The __V__VIEW listing gives, for each table, the name of the table it
 * references. A foreign key is reported when that referenced table has a primary-key column with
 * the same name. The overload without filters fills in the connection's first schema and forwards
 * to the full overload. A static dictionary of lists is kept, which ClearCache empties, and
 * GetForeignKeys2 only validates the connection and returns one blank row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using U2.Data.Client.Common;
using System.Data;

namespace U2.Data.Client.U2Metadata
{
    internal class UDForeignKey : UDRoot
    {
        private static Dictionary<string, List<U2ForeignKey>> m_CacheForeignKey = new Dictionary<string, List<U2ForeignKey>>();

        /// <summary>
        /// Empties the dictionary shared by every instance of this class.
        /// </summary>
        public static void ClearCache()
        {
            m_CacheForeignKey.Clear();
        }
        
        public List<U2ForeignKey> GetForeignKeys(U2Connection pCon)
        {
            string lSchemaName = string.Empty;

            if (pCon.SchemaCollection != null && pCon.SchemaCollection.Count > 0)
            {
                lSchemaName = pCon.SchemaCollection[0];
            }

            // With no schemas on the connection the schema stays empty, and the empty table
            // filters then match every table through MatchesTable.
            return GetForeignKeys(pCon, "", lSchemaName, "", "", lSchemaName, "");
        }

        public List<U2ForeignKey> GetForeignKeys(U2Connection pCon, string pPKCatalog, string pPKSchema, string pPKTableName, string pFKCatalog, string pFKSchema, string pFKTableName)
        {
            string MethodName = "UDForeignKey:GetForeignKeys()";
            UniTrace.EnterIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), MethodName);
            List<U2ForeignKey> lU2ForeignKeyTableList = new List<U2ForeignKey>();

            try
            {
                // The whole view dictionary is read in one command and filled through the XML
                // path; the fill yields a __V__VIEW table plus an association table looked up by
                // name.
                DataSet lDataSet = new DataSet();
                U2Command lU2Command = pCon.CreateCommand();
                lU2Command.CommandText = "LIST __V__VIEW ALL";
                U2DataAdapter lU2DataAdapter = new U2DataAdapter(lU2Command);
                lU2DataAdapter.FillWithTOXML(lDataSet);

                DataTable lViewTable = lDataSet.Tables["__V__VIEW"];
                DataTable lAssocTable = lDataSet.Tables["KEY_ASSOC_MV"];

                // The reader side is closed right after the fill, but the command is closed from
                // the connection only after the loop, and that second close is skipped when an
                // exception is thrown.
                lU2Command.CloseFromDataReader();

                UDPrimaryKey lUDPrimaryKey = new UDPrimaryKey();
                // Primary keys of every table ("%") in the primary-key schema, one entry per key
                // column; the same list supplies both the candidate foreign-key columns and the
                // lookup for referenced keys.
                List<U2PrimaryKey> lU2PrimaryKeyTableList = lUDPrimaryKey.GetPrimaryKeys(pCon, "", pPKSchema, "%");

                foreach (U2PrimaryKey item in lU2PrimaryKeyTableList)
                {
                    // Single quotes are doubled so table names containing apostrophes stay valid
                    // in the Select filter; a null table name formats as an empty pattern.
                    string lPKColumn = string.Format("_ID LIKE '{0}'", item.Table == null ? null : item.Table.Replace("'", "''"));
                    DataRow[] lDataRows = lViewTable.Select(lPKColumn);

                    if (lDataRows != null && lDataRows.Count() > 0)
                    {
                        string lPKTable = string.Empty;

                        // Only the first matching view row is used; a DBNull REFERENCING leaves
                        // the referenced table empty, which then only matches a primary key whose
                        // table name is empty.
                        object lREFERENCING = lDataRows[0]["REFERENCING"];

                        lPKTable = string.Empty;

                        if (lREFERENCING is DBNull)
                        {
                            lPKTable = string.Empty;
                        }
                        else
                        {
                            lPKTable = (string)lDataRows[0]["REFERENCING"];
                        }


                        // Example: item ORDERS.CUST_ID, view row ORDERS with REFERENCING
                        // CUSTOMERS; if CUSTOMERS has a key column named CUST_ID, the row
                        // ORDERS.CUST_ID -> CUSTOMERS.CUST_ID is produced, otherwise nothing is
                        // added.
                        U2PrimaryKey lPK = lU2PrimaryKeyTableList.FirstOrDefault(p => p.Table == lPKTable && p.Name == item.Name);

                        // The table filters apply only after the match: pPKTableName is checked
                        // against the referenced table and pFKTableName against the referencing
                        // table.
                        if ((lPK != null) && MatchesTable(pPKTableName, lPKTable) && MatchesTable(pFKTableName, item.Table))
                        {
                            U2ForeignKey lForeignKeyTable = new U2ForeignKey();

                            lForeignKeyTable.PrimaryCatalog = null;
                            lForeignKeyTable.PrimarySchema = pPKSchema;
                            lForeignKeyTable.PrimaryTableName = lPKTable;
                            lForeignKeyTable.PrimaryColumnName = item.Name;
                            lForeignKeyTable.ForeignCatalog = pFKCatalog;
                            lForeignKeyTable.ForeignSchema = pFKSchema;
                            lForeignKeyTable.ForeignTableName = item.Table;
                            lForeignKeyTable.ForeignColumnName = item.Name;
                            // Convert.ToInt16 throws for ordinals above 32767, and the catch below
                            // then returns only the rows gathered so far.
                            lForeignKeyTable.KeySeq = Convert.ToInt16(item.Ordinal);
                            // Update and delete rules are fixed at 1 and deferrability at 0 for
                            // every row, and both key names take the referencing table's
                            // primary-key name.
                            lForeignKeyTable.UPDATE_RULE = 1;
                            lForeignKeyTable.DELETE_RULE = 1;
                            lForeignKeyTable.ForeignKeyName = item.PrimaryKeyName;
                            lForeignKeyTable.PrimaryKeyName = item.PrimaryKeyName;
                            lForeignKeyTable.DEFERRABILITY = 0;
                            lU2ForeignKeyTableList.Add(lForeignKeyTable);
                        }
                    }
                }
                lU2Command.CloseFromConnection();
            }


            catch (Exception e)
            {
                // Errors are logged, not rethrown, so callers receive a possibly partial list
                // instead of an exception.
                string lMessage = e.Message + e.StackTrace;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), lMessage);
            }
            UniTrace.ExitIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), MethodName);
            return lU2ForeignKeyTableList;
        }


        /// <summary>
        /// Null, empty or a lone "%" accept any table; anything else needs an exact, case-sensitive
        /// match, so "CUST%" matches only a table literally named CUST%.
        /// </summary>
        private static bool MatchesTable(string pFilter, string pTable)
        {
            return string.IsNullOrEmpty(pFilter) || pFilter == "%" || pFilter == pTable;
        }

        /// <summary>
        /// Validates the connection, then returns one U2ForeignKey whose every field is null or
        /// zero, whatever the filter arguments; validation errors are logged and rethrown.
        /// </summary>
        public List<U2ForeignKey> GetForeignKeys2(U2Connection pCon, string pPKCatalog, string pPKSchema, string pPKTableName, string pFKCatalog, string pFKSchema, string pFKTableName)
        {
            List<U2ForeignKey> lU2ForeignKeyTableList = new List<U2ForeignKey>();

            try
            {
                if (pCon == null)
                {
                    throw new ArgumentNullException("U2Connection in null.");
                }

                if (pCon.IsOpen == false)
                {
                    throw new Exception("U2Connection is not open");
                }

                
                 U2ForeignKey lForeignKeyTable = new U2ForeignKey();

                 lForeignKeyTable.PrimaryCatalog = null;
                 lForeignKeyTable.PrimarySchema = null;
                 lForeignKeyTable.PrimaryTableName = null;
                 lForeignKeyTable.PrimaryColumnName = null;
                 lForeignKeyTable.ForeignCatalog = null;
                 lForeignKeyTable.ForeignSchema = null;
                 lForeignKeyTable.ForeignTableName = null;
                 lForeignKeyTable.ForeignColumnName = null;
                 lForeignKeyTable.KeySeq = 0;
                 lForeignKeyTable.UPDATE_RULE = 0;
                 lForeignKeyTable.DELETE_RULE = 0;
                 lForeignKeyTable.ForeignKeyName = null;
                 lForeignKeyTable.PrimaryKeyName = null;
                 lForeignKeyTable.DEFERRABILITY = 0;
                 lU2ForeignKeyTableList.Add(lForeignKeyTable);
                
            }

            catch (Exception e)
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), e.Message + e.StackTrace);
                throw e;
            }
            return lU2ForeignKeyTableList;
        }
    }
}
