/*
 * Keeps static, lock-guarded caches of U2 table and view metadata per database and of attribute
 * lists per connection, schema and base file, shared by every subclass. GetU2SQLTAB reads the
 * __V__VIEW catalog with LOWVIEWS unnested, labels each row TABLE or VIEW from its query text, and
 * caches the list under the database name. GetColsInfoXTOOLSUB uses such a list to turn a table
 * name into a base file name, then loads attributes through U2MetaData when the cache misses.
 * Failures are traced rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using U2.Data.Client.Common;

using U2.Data.Client.U2Abstract;

namespace U2.Data.Client.U2Metadata
{
    internal abstract class UDRoot : U2Root
    {
        /// <summary>
        /// Keyed by pCon.Database. The first list stored for a database stays, and nothing here
        /// removes entries.
        /// </summary>
        protected static Dictionary<string, List<U2SQLTAB>> m_U2SQLTABList = new Dictionary<string, List<U2SQLTAB>>();
        /// <summary>
        /// Keyed by the connection wrapper's string form, the schema and the base file name, so one
        /// file can hold separate entries per connection and schema.
        /// </summary>
        private static Dictionary<string, List<U2Attribute>> m_CacheU2Attribute = new Dictionary<string, List<U2Attribute>>();

        public UDRoot()
        {
            if (m_U2SQLTABList == null)
            {
                m_U2SQLTABList = new Dictionary<string, List<U2SQLTAB>>();
            }
        }
        /// <summary>
        /// Returns the first entry of SchemaCollection, or an empty string when the collection is
        /// null or empty.
        /// </summary>
        protected static string GetSchemaName(U2Connection pCon)
        {
            string lSchemaName = "";
            if (pCon.SchemaCollection != null && pCon.SchemaCollection.Count > 0)
            {
                lSchemaName = pCon.SchemaCollection[0];
            }
            return lSchemaName;
        }
        internal static List<U2SQLTAB> GetU2SQLTAB(U2Connection pCon, string pSchema)
        {
            string lDBName = pCon.Database;

            lock (m_U2SQLTABList)
            {
            // An empty cache skips the lookup and goes straight to the catalog query.
            if (m_U2SQLTABList != null && m_U2SQLTABList.Count > 0)
            {
                List<U2SQLTAB> lTemp = new List<U2SQLTAB>();

                if (m_U2SQLTABList.TryGetValue(lDBName, out lTemp) == true)
                {
                    return lTemp;
                }
            }
            }

            List<U2SQLTAB> lRowFileList = new List<U2SQLTAB>();

            try
            {
                // Column 0 is @ID, column 1 is one LOWVIEWS value per row after UNNEST, and column
                // 2 is QUERYTEXT.
                string lCommandText = @"select ""@ID"", LOWVIEWS, QUERYTEXT from __V__VIEW UNNEST LOWVIEWS;";
                U2Command lU2Command = pCon.CreateCommand();
                lU2Command.CommandText = lCommandText;
                U2DataAdapter lU2DataAdapter = new U2DataAdapter(lU2Command);
                DataSet lDataSet = new DataSet();
                lU2DataAdapter.Fill(lDataSet);

                DataTable lU2SQLTABListTable = lDataSet.Tables[0];

                // Collects the @ID values of all rows. The check below keeps a row only if its
                // BaseFileName is also some row's @ID; for example, row (V1, F1) is kept only when
                // a row with @ID F1 exists.
                List<string> lDistinctBaseFileList = lU2SQLTABListTable.Rows.OfType<DataRow>().Select(pdr => (string)pdr[0]).ToList<string>();
                foreach (DataRow lDataRow in lU2SQLTABListTable.Rows)
                {
                    U2SQLTAB lU2SQLTAB = new U2SQLTAB();

                    if (lDataRow[0] != DBNull.Value)
                    {
                        lU2SQLTAB.TableName = (string)lDataRow[0];
                    }
                    else
                    {
                        lU2SQLTAB.TableName = string.Empty;
                    }

                    if (lDataRow[1] != DBNull.Value)
                    {
                        lU2SQLTAB.BaseFileName = (string)lDataRow[1];
                    }
                    else
                    {
                        lU2SQLTAB.BaseFileName = string.Empty;
                    }

                    if (lDataRow[2] != DBNull.Value)
                    {
                        // Upper-casing makes the prefix test case-insensitive, so "create view x"
                        // gives VIEW. Text with neither prefix counts as TABLE, and null text
                        // gives an empty type.
                        string Temp = ((string)lDataRow[2]).ToUpper();
                        if (Temp.StartsWith("CREATE SUBTABLE") == true)
                        {
                            lU2SQLTAB.TableType = "TABLE";
                        }
                        else if (Temp.StartsWith("CREATE VIEW") == true)
                        {
                            lU2SQLTAB.TableType = "VIEW";
                        }
                        else
                        {
                            lU2SQLTAB.TableType = "TABLE";
                        }
                    }
                    else
                    {
                        lU2SQLTAB.TableType = string.Empty;
                    }

                    if (lDistinctBaseFileList.Contains(lU2SQLTAB.BaseFileName))
                    {
                        lRowFileList.Add(lU2SQLTAB);
                    }

                }
            }

            catch (Exception e)
            {
                // Returns the rows built so far without caching them, so a later call queries
                // again.
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), "GetU2SQLTAB:" + e.Message + e.StackTrace);
                return lRowFileList;
            }

            // Another thread may have stored this database meanwhile. Its entry is kept, but this
            // call still returns its own list.
            lock (m_U2SQLTABList)
            {
                if (!m_U2SQLTABList.ContainsKey(lDBName))
                {
                    m_U2SQLTABList.Add(lDBName, lRowFileList);
                }
            }

            return lRowFileList;
        }
        internal static List<U2Attribute> GetColsInfoXTOOLSUB(U2Connection pCon, string pSchema, string pTableName, List<U2SQLTAB> pU2SQLTABList)
        {
            List<U2Attribute> xtoolsubu2Attribute = null;

            try
            {
                U2SQLTAB lU2SQLTAB = pU2SQLTABList.Find(p => p.TableName == pTableName);
                string lBaseFileName = string.Empty;

                // A name not found in the list is used directly as the base file name.
                if (lU2SQLTAB == null)
                {
                    lBaseFileName = pTableName;
                }
                else
                {
                    lBaseFileName = lU2SQLTAB.BaseFileName;
                }

                string lKey = string.Empty;
                lKey = pCon._dbcWrapper._mUciConnectionWrapper.ToString() + string.Empty + pSchema + lBaseFileName;

                bool lFound;
                lock (m_CacheU2Attribute)
                {
                    lFound = m_CacheU2Attribute.TryGetValue(lKey, out xtoolsubu2Attribute);
                }
                // Lookup and store use separate locks, so two threads can both load the same key.
                // The later write replaces the earlier one.
                if (!lFound)
                {
                    using (U2MetaData lU2MetaData = new U2MetaData())
                    {
                        xtoolsubu2Attribute = lU2MetaData.GetAttributesUsingUci(pCon, lBaseFileName);
                        lock (m_CacheU2Attribute)
                        {
                            m_CacheU2Attribute[lKey] = xtoolsubu2Attribute;
                        }
                    }

                }
            }

            catch (Exception e)
            {
                // On failure the result is whatever the cache lookup returned, or null if the
                // error came before it.
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), "UVRoot:GetColumnsInternal" + e.Message + e.StackTrace);
            }

            return xtoolsubu2Attribute;
        }

    }
}
