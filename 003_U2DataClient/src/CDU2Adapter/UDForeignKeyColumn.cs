/*
 * Builds foreign-key column entries for a table by loading its primary-key columns through
 * UDPrimaryKey.GetPrimaryKeys and copying each one into a U2ForeignKeyColumn. The column name,
 * referenced column name and foreign-key name of each entry are all set to the primary-key column
 * name. Only first-position key columns and the column named by the requested foreign key are
 * returned, and any failure is traced at error level and rethrown.
 */
using System;
using System.Collections.Generic;
using U2.Data.Client.Common;

namespace U2.Data.Client.U2Metadata
{
    internal sealed class UDForeignKeyColumn
    {
        /// <summary>
        /// Retrieve the UDForeignKeyColumn collection
        /// </summary>
        /// <param name="pCon">U2Connection</param>
        /// <param name="pSchemaName">schema name</param>
        /// <param name="pForeignKey">foreign key</param>
        /// <param name="pTableName">table name</param>
        /// <returns>List of U2ForeignKeyColumn</returns>
        public List<U2ForeignKeyColumn> GetUDForeignKeyColumn(U2Connection pCon, string pSchemaName, string pForeignKey, string pTableName)
        {
            List<U2ForeignKeyColumn> lU2ForeignKeyColumnList = new List<U2ForeignKeyColumn>();

            try
            {
                UDPrimaryKey lU2PrimaryKeys = new UDPrimaryKey();
                // The catalog argument is an empty string, and GetPrimaryKeys filters only by
                // schema and table, dropping either filter when its value is null or empty, so an
                // empty table name can return key columns from several tables.
                List<U2PrimaryKey> lU2PrimaryKeyColumnList = lU2PrimaryKeys.GetPrimaryKeys(pCon, "", pSchemaName, pTableName);

                foreach (U2PrimaryKey item in lU2PrimaryKeyColumnList)
                {
                    U2ForeignKeyColumn lForeignKeyColumn = new U2ForeignKeyColumn();
                    lForeignKeyColumn.Table = item.Table;
                    lForeignKeyColumn.Database = item.Catalog;
                    lForeignKeyColumn.Schema = item.Schema;
                    lForeignKeyColumn.Name = item.Name;
                    lForeignKeyColumn.ReferencedColumnName = item.Name;
                    lForeignKeyColumn.Ordinal = item.Ordinal;
                    lForeignKeyColumn.ForeignKey = item.Name;// foreign key name is same

                    // Keeps first-position columns plus any name match, for example key columns A
                    // (1), B (2) and C (3) with pForeignKey "C" give A and C, while a null
                    // pForeignKey gives only A.
                    if (lForeignKeyColumn.Ordinal == 1 || pForeignKey == item.Name)
                    { 
                        lU2ForeignKeyColumnList.Add(lForeignKeyColumn);
                    }
                }

            }
            catch (Exception e)
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error),e.Message + e.StackTrace);
                throw e;
            }

            return lU2ForeignKeyColumnList;
        }
    }
}
