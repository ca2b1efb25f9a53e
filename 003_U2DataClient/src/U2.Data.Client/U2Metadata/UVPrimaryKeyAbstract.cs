/*
 * Reads the primary key columns of a table from the server and caches them per connection, schema
 * and table in a static dictionary guarded by a lock. The two-argument overload resolves the
 * schema through GetSchemaName and delegates to the three-argument one. That method runs
 * *HS.PRIMARYKEY or *HS.OLEDBINFO depending on the connection's MDM flag and maps each row into a
 * U2PrimaryKey. ClearCache empties the cache, and EscapeLiteral doubles quotes for the procedure
 * arguments built here and in derived classes.
 */
using System.Collections.Generic;

namespace U2.Data.Client.U2Metadata
{
    using U2.Data.Client.Common;

    /// <summary>
    /// Provide methods to get the MultiValued Colum indentifier for primary keys.
    /// </summary>
    internal class UVPrimaryKeyAbstract : UVRoot
	{
        /// <summary>
        /// Gets the metadata about primary keys.
        /// </summary>
		/// <param name="pCon">A <see cref="U2.Data.Client.U2Connection"/> object that represents the connection to a Universe database.</param>
		/// <param name="pTableName">The name of the primary key table.</param>
		/// <returns>A <see cref="System.Collections.Generic.List&lt;U2.Data.Client.U2PrimaryKey&gt;"/> object that contains the metadata about the primary keys.</returns>
		public List<U2PrimaryKey> GetPrimaryKeysInternal(U2Connection pCon, string pTableName)
		{
            string lSchemaName = GetSchemaName(pCon);
            return GetPrimaryKeysInternal(pCon, lSchemaName, pTableName);
		}

		public List<U2PrimaryKey> GetPrimaryKeysInternal(U2Connection pCon, string pSchema, string pTableName)
		{
			lock (m_CachePrimaryKey)
			{
            UniTrace.EnterIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), "UVRoot:GetPrimaryKeysInternal");

				// The key is the connection wrapper text plus schema and table; the empty string
				// adds nothing to it.
				string cacheKey = pCon._dbcWrapper._mUciConnectionWrapper.ToString() + string.Empty + pSchema + pTableName;

            // Cached lists are returned as stored, so a caller that changes one also changes what
            // later calls receive.
            if (m_CachePrimaryKey.ContainsKey(cacheKey))
                return m_CachePrimaryKey[cacheKey];
            
            List<U2PrimaryKey> lresults = new List<U2PrimaryKey>();

			try
			{

					if (pCon == null) throw new System.ArgumentNullException("U2Connection in null in GetPrimaryKeysInternal().");
					if (!pCon.IsOpen) throw new System.Exception("U2Connection is not open");

					using (U2Command cmd = pCon.CreateCommand())
					{
						bool bUseMDM = pCon._connSettings._bIsUseMDM;
						string mdmSubr = string.Empty;
						// Key type "1" is passed to *HS.PRIMARYKEY and is used in MDM mode only.
						string lKey_Type = "1";
							if (bUseMDM)
							{
								mdmSubr = string.Format("CALL *HS.PRIMARYKEY('{0}', '{1}', '{2}')", EscapeLiteral(pSchema), EscapeLiteral(pTableName), lKey_Type);
							}
							else
							{
								mdmSubr = string.Format("call *HS.OLEDBINFO('KEYS', '{0}', '{1}', '', '', '1', '', 0, 1)", EscapeLiteral(pSchema), EscapeLiteral(pTableName));
							}

						cmd.CommandText = mdmSubr;
						using (U2DataReader dr = cmd.ExecuteReader())
						{
						System.Data.DataTable schemaTable = dr.GetSchemaTable();
						while (dr.Read())
						{
							U2PrimaryKey pRow = new U2PrimaryKey();
							pRow.IsUnique = true;
							pRow.IsPrimary = true;
							if (dr["TABLE_NAME"] is System.DBNull)
							{
								pRow.Table = string.Empty;
							}
							else
							{
								pRow.Table = (string)dr["TABLE_NAME"];
							}
							if (dr["TABLE_CAT"] is System.DBNull)
							{
								pRow.Catalog =string.Empty;
							}
							else
							{
								pRow.Catalog = (string)dr["TABLE_CAT"];
							}
							if (dr["TABLE_SCHEM"] is System.DBNull)
							{
								pRow.Schema = string.Empty;
							}
							else
							{
								pRow.Schema = (string)dr["TABLE_SCHEM"];
							}
							// One column name fills Name, Index and TableUniqueKey alike.
							if (dr["COLUMN_NAME"] is System.DBNull)
							{
								pRow.Name = string.Empty;
								pRow.Index = string.Empty;
								pRow.TableUniqueKey = string.Empty;
							}
							else
							{
								pRow.Name = (string)dr["COLUMN_NAME"];
								pRow.Index = (string)dr["COLUMN_NAME"];
								pRow.TableUniqueKey = (string)dr["COLUMN_NAME"]; 
							}
							if (dr["KEY_SEQ"] is System.DBNull)
							{
								// A missing KEY_SEQ becomes 255, which is what -1 wraps to as an
								// unchecked byte.
								pRow.Ordinal = unchecked((byte)-1);
							}
							else
							{
								// ToByte throws for values outside 0 to 255, and the catch turns
								// that into a new exception.
								pRow.Ordinal = System.Convert.ToByte(dr["KEY_SEQ"]);
							}
							if (dr["PK_NAME"] is System.DBNull)
							{
								pRow.PrimaryKeyName = null;
							}
							else
							{
								pRow.PrimaryKeyName = (string)dr["PK_NAME"];
							}
							lresults.Add(pRow);
						}
						}
						// Every completed read is cached, including an empty one, so a table
						// without keys is not queried again until ClearCache runs.
						m_CachePrimaryKey.Add(cacheKey, lresults);
					}
			}
			catch (System.Exception x)
			{
				string msgin = x.Message + x.StackTrace;
				msgin = GetGenericMessage(msgin, "UVRoot", "GetPrimaryKeysInternal");
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), msgin);
				// Rethrows as a plain Exception that carries the traced message; the original
				// exception type is not kept.
				throw new System.Exception(msgin);
			}
			finally
			{
				UniTrace.ExitIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), "UVRoot:GetPrimaryKeysInternal");
			}
			return lresults;
			}
		}

		/// <summary>
		/// Locks the same dictionary as the lookups, so a clear never interleaves with a read in
		/// progress.
		/// </summary>
		public static void ClearCache()
		{
			lock (m_CachePrimaryKey)
			{
				m_CachePrimaryKey.Clear();
			}
		}

		/// <summary>
		/// Doubles single quotes so that a value can be placed inside a quoted SQL literal.
		/// </summary>
		protected static string EscapeLiteral(string pValue)
		{
			// Null stays null. Example: A'B becomes A''B.
			return pValue == null ? null : pValue.Replace("'", "''");
		}

        #region Cacheing
        /// <summary>
        /// Static, so this cache is shared by every class that derives from UVPrimaryKeyAbstract.
        /// </summary>
        static Dictionary<string, List<U2PrimaryKey>> m_CachePrimaryKey = new Dictionary<string, List<U2PrimaryKey>>();
        #endregion
    }
}
